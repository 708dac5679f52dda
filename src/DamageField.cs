/*
 * Update raises a flag for one frame in each second and Touch reads it, so an entity of the
 * field's faction that stays inside loses a unit a second rather than one each frame.
 */
using System;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// An area that hurts the living entities of its faction inside it, one unit a second.
    /// </summary>
    public class DamageField : Trigger
    {
        private TimeSpan _nextHurt;
        private bool _hurting;

        public DamageField(ZombieGame game, Faction faction)
            : base(game)
        {
            Faction = faction;
            PaintOrder = PaintOrder.Decals;
            Painter = new TextureEntityPainter(TextureId.Empty, StyleId.GroundCoverColor);
        }

        public DamageField(ZombieGame game, SerializedEntity serialized)
            : base(game, serialized)
        {
        }

        public override void Update(GameTime gameTime)
        {
            // The first Update at or after the mark opens the window, and the next mark counts
            // from that frame's time: a frame at 2.03 s sets it to 3.03 s. Since _nextHurt starts
            // at zero, the very first Update hurts.
            _hurting = gameTime.TotalGameTime >= _nextHurt;
            if (_hurting)
            {
                _nextHurt = gameTime.TotalGameTime + TimeSpan.FromSeconds(1);
            }
            base.Update(gameTime);
        }

        protected override void Touch(GameTime gameTime, LivingEntity entity)
        {
            // The flag holds whatever the latest Update set, so a touch between two hurting frames
            // deals nothing.
            if (_hurting && entity.Faction == Faction)
            {
                entity.TakeDamage(gameTime, this, 1);
            }
        }
    }
}
