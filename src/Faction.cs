/*
 * Sides an entity can belong to; resurrection corpses spawn as Undead.
 */
namespace MustEatBrains
{
    public enum Faction
    {
        Neutral,
        Living,
        Undead
    }
}
