using System;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// A rectangle with float position and size, used by the camera where whole pixels lose too
    /// much at small draw scales.
    /// </summary>
    public struct FloatRectangle
    {
        public float X;
        public float Y;
        public float Width;
        public float Height;

        public FloatRectangle(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public FloatRectangle(Rectangle rectangle)
            : this(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height)
        { }

        public FloatRectangle(Point position, Point size)
            : this(position.X, position.Y, size.X, size.Y)
        { }

        public FloatRectangle(Vector2 position, Vector2 size)
            : this(position.X, position.Y, size.X, size.Y)
        { }

        public Vector2 Position
        {
            get { return new Vector2(X, Y); }
        }

        public Vector2 Size
        {
            get { return new Vector2(Width, Height); }
        }

        public Vector2 TopLeft
        {
            get { return Position; }
        }

        public float Top
        {
            get { return Y; }
        }

        public float Right
        {
            get { return X + Width; }
        }

        public float Bottom
        {
            get { return Y + Height; }
        }

        /// <summary>
        /// Grows the rectangle by the amounts on each side, as Rectangle.Inflate does.
        /// </summary>
        public void Inflate(float horizontal, float vertical)
        {
            X -= horizontal;
            Y -= vertical;
            Width += horizontal * 2;
            Height += vertical * 2;
        }

        /// <summary>
        /// Scales position and size alike, e.g. to turn screen units into game units.
        /// </summary>
        public void Multiply(float scale)
        {
            X *= scale;
            Y *= scale;
            Width *= scale;
            Height *= scale;
        }

        public bool Intersects(Rectangle rectangle)
        {
            return rectangle.Left < Right && X < rectangle.Right && rectangle.Top < Bottom && Y < rectangle.Bottom;
        }

        public Rectangle ToRectangle()
        {
            return new Rectangle((int)Math.Round(X), (int)Math.Round(Y), (int)Math.Round(Width), (int)Math.Round(Height));
        }
    }
}
