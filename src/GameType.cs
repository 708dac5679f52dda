/*
 * Selectable game modes, three play modes plus a map editor.
 */
namespace MustEatBrains
{
    public enum GameType
    {
        ZombieFFA,
        LivingVsDead,
        Defense,
        MapEditor
    }
}
