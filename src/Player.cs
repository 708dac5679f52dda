using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// The entity the finger drives. It walks where the finger presses, or with click to move to
    /// the tapped place, attacks toward a tap with its weapon and keeps itself in view. It reads
    /// the input at every update, and stops when it dies, as death replaces its think.
    /// </summary>
    public class Player : LivingEntity
    {
        private PlayerSerializableState _serializableState;

        public Player(ZombieGame game)
            : base(game)
        {
            MaxHealth = 5;
            Health = MaxHealth;
            Faction = Faction.Living;
            PrimaryWeapon = WeaponType.LivingMelee;
            Painter = new FlipbookEntityPainter(AnimationId.HatMan, StyleId.PlayerEntityColor);
            // The player outruns the undead and the living alike.
            Speed = 2;
            ThinkRate = 0;

            _serializableState = new PlayerSerializableState();
        }

        public Player(ZombieGame game, SerializedEntity serialized)
            : base(game, serialized)
        {
            ThinkRate = 0;

            // A map may leave out the walk in progress, which then starts as no walk.
            _serializableState = (PlayerSerializableState)serialized.GetAdditionalState(typeof(PlayerSerializableState));
            if (_serializableState == null)
            {
                _serializableState = new PlayerSerializableState();
            }
        }

        protected override void SerializeEntity(List<AdditionalSerializableEntityState> extraState)
        {
            extraState.Add(_serializableState);
            base.SerializeEntity(extraState);
        }

        protected override void Think(GameTime gameTime)
        {
            var input = Game.Input;
            var touch = Game.TransformIntoGameSpace(Helpers.VectorFromPoint(input.ClickLocation));

            if (input.Attack)
            {
                AttackToward(gameTime, touch);
            }

            Vector2 way = input.Direction;
            if (Game.Save.ClickToMove)
            {
                // A tap that is no attack is the new place to walk to, marked with a ping.
                if (input.MenuSelect && !input.Attack)
                {
                    var pingSize = Helpers.VectorFromPoint(Game.StandardLivingEntityCollisionSize);
                    Game.TemporaryEntityCache.CreatePing(gameTime, Helpers.RectangleFromPositionAndSize(touch - pingSize / 2, pingSize));

                    _serializableState.Destination = touch;
                    _serializableState.Walking = true;
                }

                way = Vector2.Zero;
                if (_serializableState.Walking)
                {
                    way = _serializableState.Destination - Helpers.RectangleCenter(BoundingRectangle);
                    // The place is reached when one more step would pass it.
                    if (way.Length() <= Speed)
                    {
                        way = Vector2.Zero;
                    }
                }
            }

            // The walk ends at the place, or where the way is blocked.
            _serializableState.Walking = Walk(gameTime, way) && Game.Save.ClickToMove;

            Game.ScrollIntoView(BoundingRectangle);
        }

        /// <summary>
        /// A shot costs a bullet; with none left the player fights hand to hand.
        /// </summary>
        private void AttackToward(GameTime gameTime, Vector2 place)
        {
            var weapon = Weapon.GetWeapon(PrimaryWeapon);
            if (!weapon.Melee && Bullets <= 0)
            {
                weapon = Weapon.LivingMelee;
            }

            FacingDirection = place - Helpers.RectangleCenter(BoundingRectangle);

            bool hit;
            if (Attack(gameTime, place - GetAttackSource(), weapon, out hit) && !weapon.Melee)
            {
                Bullets--;
            }
        }

        public class PlayerSerializableState : AdditionalSerializableEntityState
        {
            public bool Walking;
            public Vector2 Destination;
        }
    }
}
