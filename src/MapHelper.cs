/*
 * Builds game entities from map descriptions. ProcessLevelDescription hands each description, in
 * list order, to ProcessEntityDescription. That method picks the entity class from the
 * description's type and reads the numbered arguments in the way that type needs. It then applies
 * the name, size and location and hands the entity to the game. GetFaction turns team numbers into
 * factions for spawn areas, AI, waypoints and damage fields.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// Turns map descriptions into entities in the game. Teams in the arguments are 1 for the
    /// living and 2 for the undead.
    /// </summary>
    public static class MapHelper
    {
        public static void ProcessLevelDescription(ZombieGame game, GameTime gameTime, List<EntityDescription> entities)
        {
            foreach (var description in entities)
            {
                // Entities are added in list order; a list that holds more than one player
                // description calls SetPlayer once for each of them.
                ProcessEntityDescription(game, gameTime, description);
            }
        }

        /// <summary>
        /// Makes the described entity, places it at the location with the size (a zero size keeps
        /// the entity's own) and adds it to the game; the player becomes the game's player.
        /// </summary>
        public static void ProcessEntityDescription(ZombieGame game, GameTime gameTime, EntityDescription description)
        {
            Entity entity;
            switch (description.Type)
            {
                case EntityType.Player:
                    entity = new Player(game);
                    break;

                case EntityType.AI:
                    // Argument2 is the weapon: the living carry theirs, unarmed or hand to hand
                    // when it is no firearm; the undead always fight as zombies.
                    var weapon = (WeaponType)description.Argument2;
                    // The faction is checked before the weapon, so an undead AI ignores Argument2
                    // entirely. A team other than 1 or 2 gives Neutral, which takes the weapon
                    // branches below like the living.
                    if (GetFaction(description.Argument1) == Faction.Undead)
                    {
                        entity = new AI(game, AIProfileType.Zombie);
                    }
                    else if (Weapon.IsRanged(Weapon.GetWeapon(weapon)))
                    {
                        var ai = new AI(game, AIProfileType.PistolHuman);
                        // Only this ranged branch sets PrimaryWeapon from the description; the
                        // other branches set no weapon here.
                        ai.PrimaryWeapon = weapon;
                        entity = ai;
                    }
                    else
                    {
                        // An Argument2 of Unarmed gives the unarmed profile; any other weapon that
                        // is not ranged gives the brawler profile.
                        entity = new AI(game, weapon == WeaponType.Unarmed ? AIProfileType.UnarmedHuman : AIProfileType.BrawlerHuman);
                    }
                    break;

                case EntityType.Spawn:
                    entity = new SpawnArea(game, GetFaction(description.Argument1));
                    break;

                case EntityType.Wall:
                    entity = new Wall(game, (WallPiece)description.Argument1, (WallType)description.Argument2);
                    break;

                case EntityType.Scenery:
                case EntityType.Obstacle:
                    // Argument1 is the texture, Argument2 1 tiles it, Argument3 1 puts it among
                    // the characters instead of under them.
                    entity = new Entity(game);
                    // Scenery is made incorporeal and an obstacle is not; apart from that, both
                    // follow the same painting rules below.
                    entity.Incorporeal = description.Type == EntityType.Scenery;
                    entity.PaintOrder = description.Argument3 == 1 ? PaintOrder.Characters : PaintOrder.Scenery;
                    if (description.Argument2 == 1)
                    {
                        entity.Painter = new TileTextureEntityPainter((TextureId)description.Argument1, description.Style, game.StandardEntitySize);
                    }
                    else
                    {
                        entity.Painter = new TextureEntityPainter((TextureId)description.Argument1, description.Style);
                    }
                    break;

                case EntityType.Doodad:
                    entity = new PowerUp(game, (TextureId)description.Argument1);
                    break;

                case EntityType.Waypoint:
                    var waypoint = new AIWaypoint(game);
                    // Argument1 becomes the waypoint's id, Argument2 its prerequisite id and
                    // Argument3 its team.
                    waypoint.WaypointId = description.Argument1;
                    waypoint.PrerequisiteWaypointId = description.Argument2;
                    waypoint.Faction = GetFaction(description.Argument3);
                    entity = waypoint;
                    break;

                case EntityType.DamageField:
                    entity = new DamageField(game, GetFaction(description.Argument1));
                    break;

                case EntityType.GameRulesObjective:
                    entity = new GameRulesObjective(game);
                    break;

                case EntityType.Roof:
                // Roof and any type not listed above fall through to an incorporeal roof texture,
                // so every type still yields an entity.
                default:
                    entity = new Entity(game);
                    entity.Incorporeal = true;
                    entity.PaintOrder = PaintOrder.Roof;
                    entity.Painter = new TextureEntityPainter(TextureId.Roof, description.Style);
                    break;
            }

            entity.Name = description.Name;
            // A single non-zero component is enough: a size of (64, 0) is applied as given, zero
            // height included.
            if (description.Size != Vector2.Zero)
            {
                entity.Size = description.Size;
            }
            entity.ForceMoveTo(description.Location);

            if (entity is Player)
            {
                game.SetPlayer((Player)entity, gameTime);
            }
            else
            {
                game.AddEntity(entity);
            }
        }

        /// <summary>
        /// Any other team number, including 0 and negatives, gives Neutral rather than failing.
        /// </summary>
        public static Faction GetFaction(int team)
        {
            switch (team)
            {
                case 1:
                    return Faction.Living;
                case 2:
                    return Faction.Undead;
                default:
                    return Faction.Neutral;
            }
        }
    }
}
