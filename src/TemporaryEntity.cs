using System;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// A short-lived effect such as blood or a tracer. It removes itself when its countdown ends
    /// and then goes back to the TemporaryEntityCache for reuse.
    /// </summary>
    public class TemporaryEntity : Entity
    {
        private Func<GameTime, Entity, double> _tempThink;
        private TimerHandler _removeHandler;
        private Entity _follow;
        private Vector2 _followOffset;

        public TemporaryEntity(ZombieGame game)
            : base(game)
        {
        }

        public void StartCountdown(GameTime gameTime, double seconds, bool fade)
        {
            StartCountdown(gameTime, seconds, fade, false, null);
        }

        /// <summary>
        /// Removes the entity after the given seconds, fading it out first if asked; with a fast
        /// fade the seconds are the fade itself. The handler, if any, runs on removal.
        /// </summary>
        public void StartCountdown(GameTime gameTime, double seconds, bool fade, bool fastFade, TimerHandler handler)
        {
            _removeHandler = handler;
            ScheduleRemove(gameTime, seconds, fade, fastFade);
        }

        /// <summary>
        /// Thinks first at the given game time; each think returns the seconds to the next.
        /// </summary>
        public void SetTempThink(Func<GameTime, Entity, double> think, TimeSpan firstThink)
        {
            _tempThink = think;
            SetThink(TempThink, firstThink);
        }

        private void TempThink(GameTime gameTime)
        {
            ThinkRate = _tempThink(gameTime, this);
        }

        /// <summary>
        /// Keeps the entity at the offset from the parent's position.
        /// </summary>
        public void SetFollow(Entity parent, Vector2 offset)
        {
            _follow = parent;
            _followOffset = offset;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (_follow != null)
            {
                ForceMoveTo(_follow.Position + _followOffset);
            }
        }

        protected override void OnRemove(GameTime gameTime)
        {
            if (_removeHandler != null)
            {
                _removeHandler(gameTime);
            }
            // What one effect set up must not carry over to the next use.
            _removeHandler = null;
            _tempThink = null;
            _follow = null;
            Painter = null;
            OverlayPainter = null;
            ThinkRate = 1;
            ClearFadeTimer();
            Game.TemporaryEntityCache.ReturnTemporaryEntity(this);
        }
    }
}
