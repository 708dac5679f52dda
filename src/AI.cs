using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// A computer-controlled character. The undead go for the nearest of the living in sight, the
    /// armed living for the nearest undead, and the unarmed living run from them. With nothing in
    /// sight each follows its faction's waypoints: first the one whose prerequisite is 0, then the
    /// one whose prerequisite is the one reached, and at the last it wanders about inside it.
    /// </summary>
    public class AI : LivingEntity
    {
        /// <summary>
        /// How far, in game units, an AI sees its enemies.
        /// </summary>
        public const float SightRange = 350;

        private AISerializableState _serializableState;
        private LivingEntity _target;

        public AI(ZombieGame game, AIProfileType profile)
            : base(game)
        {
            MaxHealth = 2;
            Health = MaxHealth;
            switch (profile)
            {
                case AIProfileType.Zombie:
                case AIProfileType.FatZombie:
                    Faction = Faction.Undead;
                    PrimaryWeapon = WeaponType.ZombieMelee;
                    Painter = new FlipbookEntityPainter(profile == AIProfileType.Zombie ? AnimationId.Zombie : AnimationId.FatZombie, StyleId.EntityColor);
                    break;
                case AIProfileType.UnarmedHuman:
                    Faction = Faction.Living;
                    PrimaryWeapon = WeaponType.Unarmed;
                    Painter = new FlipbookEntityPainter(AnimationId.OldMan, StyleId.EntityColor);
                    break;
                case AIProfileType.BrawlerHuman:
                    Faction = Faction.Living;
                    PrimaryWeapon = WeaponType.LivingMelee;
                    Painter = new FlipbookEntityPainter(AnimationId.ToughGirl, StyleId.EntityColor);
                    break;
                default:
                    Faction = Faction.Living;
                    PrimaryWeapon = WeaponType.Pistol;
                    Painter = new FlipbookEntityPainter(AnimationId.HatMan, StyleId.EntityColor);
                    break;
            }
            // The undead shamble; the living are quicker, but slower than the player.
            Speed = Faction == Faction.Undead ? 1 : 1.5f;
            ThinkRate = 0;

            _serializableState = new AISerializableState();
        }

        public AI(ZombieGame game, SerializedEntity serialized)
            : base(game, serialized)
        {
            ThinkRate = 0;

            // A map may leave out the route taken so far, which then starts again.
            _serializableState = (AISerializableState)serialized.GetAdditionalState(typeof(AISerializableState));
            if (_serializableState == null)
            {
                _serializableState = new AISerializableState();
            }
        }

        protected override void SerializeEntity(List<AdditionalSerializableEntityState> extraState)
        {
            extraState.Add(_serializableState);
            base.SerializeEntity(extraState);
        }

        protected override void Think(GameTime gameTime)
        {
            if (Game.DisableAI)
            {
                return;
            }

            var target = FindTarget();

            // The first sight of a target is said out loud; one that comes back into sight is not
            // greeted again.
            if (target != null && target != _target)
            {
                Game.TemporaryEntityCache.CreateSpeechBubble(gameTime, this, Faction == Faction.Undead ? TextureId.Brains : TextureId.Bones);
                _target = target;
            }

            if (target == null)
            {
                FollowWaypoints(gameTime);
                return;
            }

            var targetCenter = Helpers.RectangleCenter(target.BoundingRectangle);
            var way = targetCenter - Helpers.RectangleCenter(BoundingRectangle);
            var weapon = Weapon.GetWeapon(PrimaryWeapon);

            if (weapon == null)
            {
                Walk(gameTime, -way);
                return;
            }

            bool inRange = way.Length() <= weapon.Range;
            if (inRange)
            {
                FacingDirection = way;

                bool hit;
                Attack(gameTime, targetCenter - GetAttackSource(), weapon, out hit);
            }

            // Hand to hand fighters close in; a gunman stops to shoot once in range.
            Walk(gameTime, weapon.Melee || !inRange ? way : Vector2.Zero);
        }

        /// <summary>
        /// The nearest enemy in sight that still lives: the living for the undead, the undead for
        /// the living.
        /// </summary>
        private LivingEntity FindTarget()
        {
            var enemy = Faction == Faction.Undead ? Faction.Living : Faction.Undead;
            var center = Helpers.RectangleCenter(BoundingRectangle);

            LivingEntity nearest = null;
            float nearestDistance = SightRange;
            foreach (var entity in Game.Entities)
            {
                var living = entity as LivingEntity;
                if (living != null && living.Faction == enemy && living.Health > 0)
                {
                    float distance = (Helpers.RectangleCenter(living.BoundingRectangle) - center).Length();
                    if (distance <= nearestDistance)
                    {
                        nearest = living;
                        nearestDistance = distance;
                    }
                }
            }

            return nearest;
        }

        private void FollowWaypoints(GameTime gameTime)
        {
            int current = _serializableState.WaypointId;
            var waypoint = FindWaypoint(w => current == 0 ? w.PrerequisiteWaypointId == 0 : w.WaypointId == current);
            if (waypoint == null)
            {
                Walk(gameTime, Vector2.Zero);
                return;
            }

            var center = Helpers.RectangleCenter(BoundingRectangle);
            bool newPlace = waypoint.WaypointId != current;

            if (waypoint.BoundingRectangle.Contains(center))
            {
                var next = FindWaypoint(w => w.PrerequisiteWaypointId == waypoint.WaypointId);
                if (next != null)
                {
                    waypoint = next;
                    newPlace = true;
                }
                else
                {
                    newPlace = (_serializableState.Destination - center).Length() <= Speed;
                }
            }

            // The place walked to is anywhere inside the waypoint; a blocked way tries another.
            if (newPlace || !Walk(gameTime, _serializableState.Destination - center))
            {
                var bounds = waypoint.BoundingRectangle;
                _serializableState.WaypointId = waypoint.WaypointId;
                _serializableState.Destination = new Vector2(Helpers.RandomInRange(bounds.Left, bounds.Right), Helpers.RandomInRange(bounds.Top, bounds.Bottom));
            }
        }

        private AIWaypoint FindWaypoint(Func<AIWaypoint, bool> match)
        {
            foreach (var entity in Game.Entities)
            {
                var waypoint = entity as AIWaypoint;
                if (waypoint != null && waypoint.Faction == Faction && match(waypoint))
                {
                    return waypoint;
                }
            }

            return null;
        }

        public class AISerializableState : AdditionalSerializableEntityState
        {
            public int WaypointId;
            public Vector2 Destination;
        }
    }
}
