/*
 * Broad entity classes; the temporary entity cache marks blood decals as Blood and resets other
 * entities to Unknown.
 */
namespace MustEatBrains
{
    public enum EntityClass
    {
        Unknown,
        LivingEntity,
        Blood
    }
}
