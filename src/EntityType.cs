/*
 * Kinds of entity, from the player and AI through walls, waypoints, roofs and obstacles.
 */
namespace MustEatBrains
{
    public enum EntityType
    {
        Player,
        AI,
        Spawn,
        Wall,
        Scenery,
        Doodad,
        Waypoint,
        DamageField,
        GameRulesObjective,
        Roof,
        Obstacle
    }
}
