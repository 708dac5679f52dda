using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    /// <summary>
    /// Playback of a flipbook for one entity. Setting a different animation starts it from its
    /// first frame.
    /// </summary>
    public class FlipbookState
    {
        private Flipbook _animation;
        private int _frameIndex;
        private TimeSpan? _frameStart;
        private bool _finished;

        public Flipbook Animation
        {
            get
            {
                return _animation;
            }
            set
            {
                if (!object.ReferenceEquals(_animation, value))
                {
                    _animation = value;
                    _frameIndex = 0;
                    _frameStart = null;
                    _finished = false;
                }
            }
        }

        public Frame CurrentFrame
        {
            get
            {
                if (_animation == null || _animation.Frames.Count == 0)
                {
                    return null;
                }
                return _animation.Frames[_frameIndex];
            }
        }

        /// <summary>
        /// Advances by the time passed since the frame began and draws the current frame.
        /// wasBoundary is true when the last frame ended in this call; a looping animation then
        /// starts again, another one stays on its last frame.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, GameTime gameTime, Rectangle position, Color color, bool flip, out bool wasBoundary)
        {
            wasBoundary = false;
            var frame = CurrentFrame;
            if (frame == null)
            {
                return;
            }

            var now = gameTime.TotalGameTime;
            if (_frameStart == null)
            {
                _frameStart = now;
            }
            while (!_finished && frame.Duration > TimeSpan.Zero && now - _frameStart.Value >= frame.Duration)
            {
                _frameStart += frame.Duration;
                if (_frameIndex + 1 < _animation.Frames.Count)
                {
                    _frameIndex++;
                }
                else
                {
                    wasBoundary = true;
                    if (_animation.Loop)
                    {
                        _frameIndex = 0;
                    }
                    else
                    {
                        _finished = true;
                    }
                }
                frame = CurrentFrame;
            }

            spriteBatch.Draw(frame.Texture, frame.GetPaintBounds(position, flip), null, color, 0, Vector2.Zero,
                             flip ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0);
        }
    }
}
