using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    /// <summary>
    /// One image of an animation. Margins are the transparent sides trimmed from the original
    /// image, as fractions of its original size. PositionAdjust places the whole original image
    /// around an entity's collision box, as Content.GetContentMargins computes it; while it is
    /// zero the image simply fills the box.
    /// </summary>
    public class Frame
    {
        public Frame(Texture2D texture)
            : this(texture, Vector4.Zero, TimeSpan.Zero, new Vector2(texture.Width, texture.Height))
        { }

        public Frame(Texture2D texture, Vector4 margins, TimeSpan duration, Vector2 originalSize)
        {
            Texture = texture;
            Margins = margins;
            Duration = duration;
            OriginalSize = originalSize;
        }

        public Texture2D Texture { get; private set; }
        public Vector4 Margins { get; private set; }
        public TimeSpan Duration { get; set; }
        public Vector2 OriginalSize { get; private set; }
        public Vector4 PositionAdjust { get; set; }

        /// <summary>
        /// The area the original image covers for a collision box. The adjustment's left and right
        /// values are multiples of the box width measured from an anchor; the anchor lies at the
        /// same fraction of the box as of the image, so a 40x40 box under a 75x75 image anchored
        /// at (0.5, 0.9) is centred and sits 90% of the way down.
        /// </summary>
        public Rectangle GetVisualBounds(Rectangle bounds)
        {
            var adjust = PositionAdjust;
            if (adjust == Vector4.Zero)
            {
                return bounds;
            }
            var scale = new Vector2(adjust.Z - adjust.X, adjust.W - adjust.Y);
            var anchor = new Vector2(-adjust.X / scale.X, -adjust.Y / scale.Y);
            return new FloatRectangle(bounds.X + bounds.Width * (anchor.X + adjust.X),
                                      bounds.Y + bounds.Height * (anchor.Y + adjust.Y),
                                      bounds.Width * scale.X,
                                      bounds.Height * scale.Y).ToRectangle();
        }

        /// <summary>
        /// The area the trimmed texture is drawn in; a flipped image has its left and right
        /// margins swapped.
        /// </summary>
        public Rectangle GetPaintBounds(Rectangle bounds, bool flip)
        {
            var margins = Margins;
            if (flip)
            {
                margins = new Vector4(margins.Z, margins.Y, margins.X, margins.W);
            }
            return Helpers.InsetRectangle(GetVisualBounds(bounds), margins).ToRectangle();
        }
    }
}
