/*
 * An entity that other entities pass through, carrying a waypoint id and a prerequisite waypoint
 * id. Both numbers live in a nested state object that is handed to the base serializer, so they
 * survive a save and restore.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    public class AIWaypoint : Entity
    {
        public AIWaypoint(ZombieGame game)
            : base(game)
        {
            // Incorporeal entities are skipped by FindCollidingEntities, so a waypoint never
            // blocks anyone's movement.
            Incorporeal = true;
            _serializableState = new AIWaypointSerializableState();
        }
        public AIWaypoint(ZombieGame game, SerializedEntity serialized)
            : base(game, serialized)
        {
            _serializableState = (AIWaypointSerializableState)serialized.GetAdditionalState(typeof(AIWaypointSerializableState));
            // When no waypoint state comes back from the saved entity, fresh state is used, so
            // both ids read as zero instead of failing on first access.
            if (_serializableState == null)
            {
                _serializableState = new AIWaypointSerializableState();
            }
        }

        protected override void SerializeEntity(List<AdditionalSerializableEntityState> extraState)
        {
            // Puts the waypoint state into the list that Entity.SerializeEntity() turns into the
            // extra-state array of the SerializedEntity.
            extraState.Add(_serializableState);
            base.SerializeEntity(extraState);
        }

        public class AIWaypointSerializableState : AdditionalSerializableEntityState
        {
            public int WaypointId;
            public int PrerequisiteWaypointId;
        }

        private AIWaypointSerializableState _serializableState;

        public int WaypointId
        {
            get
            {
                return _serializableState.WaypointId;
            }
            set
            {
                _serializableState.WaypointId = value;
            }
        }
        public int PrerequisiteWaypointId
        {
            get
            {
                return _serializableState.PrerequisiteWaypointId;
            }
            set
            {
                _serializableState.PrerequisiteWaypointId = value;
            }
        }

        /// <summary>
        /// Entity.Faction is protected; this member hides it with a public property that reads and
        /// writes the same saved state.
        /// </summary>
        public Faction Faction
        {
            get
            {
                return base.Faction;
            }
            set
            {
                base.Faction = value;
            }
        }

    }
}
