/*
 * The four directions an entity can face or move: up, down, left and right.
 */
namespace MustEatBrains
{
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right
    }
}
