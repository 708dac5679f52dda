/*
 * Base type for per-subclass state saved next to an entity's common state. The XmlInclude
 * attributes let XmlSerializer write and read each listed derived type through this base type.
 */
using System.Xml.Serialization;

namespace MustEatBrains
{
    [XmlInclude(typeof(AI.AISerializableState))]
    [XmlInclude(typeof(Wall.WallSerializableState))]
    [XmlInclude(typeof(LivingEntity.LivingEntitySerializableState))]
    [XmlInclude(typeof(Player.PlayerSerializableState))]
    [XmlInclude(typeof(AIWaypoint.AIWaypointSerializableState))]
    [XmlInclude(typeof(PowerUp.PowerUpSerializableState))]
    public class AdditionalSerializableEntityState
    {
        public AdditionalSerializableEntityState()
        {
        }
    }
}
