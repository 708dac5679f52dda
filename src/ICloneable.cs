/*
 * Project-local cloning interface whose Clone returns an untyped object.
 */
namespace MustEatBrains
{
    public interface ICloneable
    {
        object Clone();
    }
}
