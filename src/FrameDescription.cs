/*
 * Plain data for one image frame: an image name, an offset, an OriginalSize vector and a duration.
 * The constructor takes the duration as a float and stores it as a double.
 */
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    public class FrameDescription
    {
        public FrameDescription()
        {
        }
        public FrameDescription(string image, Vector2 offset, Vector2 originalSize, float duration)
        {
            Image = image;
            Offset = offset;
            OriginalSize = originalSize;
            Duration = duration;
        }
        public string Image;
        public Vector2 Offset;
        public Vector2 OriginalSize;
        public double Duration;
    }
}
