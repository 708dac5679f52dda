using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// A pick-up lying on the ground, known by its texture. Only the player takes it, by walking
    /// over it: hearts and first aid heal one unit, brains make the player invulnerable for a
    /// while, supplies give bullets, and a rifle, shotgun or assault rifle becomes the player's
    /// weapon, with bullets.
    /// </summary>
    public class PowerUp : Trigger
    {
        /// <summary>
        /// Bullets in a box of supplies, and with a new gun.
        /// </summary>
        public const int SupplyBullets = 10;

        /// <summary>
        /// Seconds of invulnerability a brain gives.
        /// </summary>
        public const double BrainsInvincibility = 10;

        private PowerUpSerializableState _serializableState;

        public PowerUp(ZombieGame game, TextureId kind)
            : base(game)
        {
            _serializableState = new PowerUpSerializableState();
            _serializableState.Kind = kind;

            PaintOrder = PaintOrder.PowerUps;
            Size = Helpers.VectorFromPoint(game.StandardLivingEntityCollisionSize);

            StyleId color;
            switch (kind)
            {
                case TextureId.HeartCartoon:
                    color = StyleId.HeartColor;
                    break;
                case TextureId.Medkit:
                    color = StyleId.MedkitColor;
                    break;
                case TextureId.Brains:
                    color = StyleId.BrainColor;
                    break;
                case TextureId.Supplies:
                    color = StyleId.AmmoColor;
                    break;
                default:
                    color = StyleId.WeaponColor;
                    break;
            }
            Painter = new TextureEntityPainter(kind, color);
        }

        public PowerUp(ZombieGame game, SerializedEntity serialized)
            : base(game, serialized)
        {
            _serializableState = (PowerUpSerializableState)serialized.GetAdditionalState(typeof(PowerUpSerializableState));
        }

        protected override void SerializeEntity(List<AdditionalSerializableEntityState> extraState)
        {
            extraState.Add(_serializableState);
            base.SerializeEntity(extraState);
        }

        protected override void Touch(GameTime gameTime, LivingEntity entity)
        {
            if (entity != Game.Player)
            {
                return;
            }

            var kind = _serializableState.Kind;
            switch (kind)
            {
                case TextureId.HeartCartoon:
                case TextureId.Medkit:
                    // Negative damage heals.
                    entity.TakeDamage(gameTime, this, -1);
                    break;
                case TextureId.Brains:
                    entity.BecomeInvincible(gameTime, TimeSpan.FromSeconds(BrainsInvincibility));
                    break;
                case TextureId.Supplies:
                    entity.Bullets += SupplyBullets;
                    break;
                default:
                    // A gun's texture and its weapon share a name.
                    entity.PrimaryWeapon = (WeaponType)Enum.Parse(typeof(WeaponType), kind.ToString());
                    entity.Bullets += SupplyBullets;
                    break;
            }

            RemoveFromGame(gameTime);
        }

        public class PowerUpSerializableState : AdditionalSerializableEntityState
        {
            public TextureId Kind;
        }
    }
}
