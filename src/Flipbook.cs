using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// An animation: frames shown in turn for their durations, once or in a loop.
    /// </summary>
    public class Flipbook
    {
        public Flipbook(ZombieGame game)
            : this(game, new List<Frame>(), false)
        { }

        public Flipbook(ZombieGame game, List<Frame> frames, bool loop)
        {
            Game = game;
            Frames = frames;
            Loop = loop;
        }

        public ZombieGame Game { get; private set; }
        public List<Frame> Frames { get; set; }
        public bool Loop { get; set; }

        /// <summary>
        /// The bounds of the given frame, or of the first frame when none is given.
        /// </summary>
        public Rectangle GetVisualBounds(Rectangle position, Frame frame)
        {
            if (frame == null)
            {
                if (Frames.Count == 0)
                {
                    return position;
                }
                frame = Frames[0];
            }
            return frame.GetVisualBounds(position);
        }
    }
}
