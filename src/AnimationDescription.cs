/*
 * Plain data describing an animation as an ordered array of frames, each with an index and a
 * duration, plus whether it loops. The parameterless constructors allow creation by serializers.
 */
using System;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    public class AnimationDescription
    {
        public AnimationDescription()
        {
        }
        public AnimationDescription(bool loop, AnimationFrameDescription[] frames)
        {
            Loop = loop;
            Frames = frames;
        }
        public bool Loop;
        public AnimationFrameDescription[] Frames;
    }
    public class AnimationFrameDescription
    {
        public AnimationFrameDescription()
        {
        }
        public AnimationFrameDescription(int index, double duration)
        {
            Index = index;
            Duration = duration;
        }
        public int Index;
        public double Duration;
    }
}
