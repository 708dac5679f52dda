/*
 * Paints one texture frame into an entity's rectangle, optionally rotated to its facing direction,
 * inset by margins and fitted to the frame's aspect ratio. The frame is looked up once by texture
 * id and kept in the caller's cache object. GetVisualBounds uses the same cache, which may hold an
 * entity instead of a frame before the first draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    public class TextureEntityPainter : EntityPainter
    {
        public TextureId _texture;
        public StyleId _color;
        public bool _rotateToFacing;
        public Vector4 _margins;
        public bool _fitToConstraint;

        public TextureEntityPainter(TextureId texture, StyleId color)
        {
            _texture = texture;
            _color = color;
        }

        public TextureEntityPainter()
        {
        }

        public TextureEntityPainter(TextureId texture, StyleId color, bool rotateToFacing)
            : this(texture, color)
        {
            _rotateToFacing = rotateToFacing;
        }


        public TextureId Texture
        {
            get { return _texture; }
            set { _texture = value; }
        }

        public StyleId Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public Vector4 Margins
        {
            get { return _margins; }
            set { _margins = value; }
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime, Entity entity, ref object cache)
        {
            Color color = Styles.GetColor(_color);
            EntityPainterHelper.ProcessDrawEffects(gameTime, entity, ref color);

            float rotation = 0f;
            if (_rotateToFacing)
            {
                // Atan2(X, -Y) gives an angle of 0 when facing up (0,-1) and a quarter turn when
                // facing right (1,0). With a zero origin, the sprite turns about the destination's
                // top-left corner.
                rotation = (float)Math.Atan2(entity.FacingDirection.X, -entity.FacingDirection.Y);
            }

            // Margins are applied in world space before the transform; fitting and paint bounds
            // then work in screen pixels.
            Rectangle boundingRectangle = entity.BoundingRectangle;
            boundingRectangle = Helpers.InsetRectangle(boundingRectangle, _margins).ToRectangle();
            boundingRectangle = entity.Game.TransformIntoScreenSpace(boundingRectangle);
            Frame frame = GetFromCache(entity.Game, ref cache);
            if (_fitToConstraint)
            {
                boundingRectangle = FitRectangleUniformly(boundingRectangle, frame.OriginalSize);
            }
            boundingRectangle = frame.GetPaintBounds(boundingRectangle, false);
            spriteBatch.Draw(frame.Texture, boundingRectangle, null, color, rotation, Vector2.Zero, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Scales size by the smaller of its width and height ratios, so it fits without
        /// distortion, then centres it. For a 200x100 constraint and a 50x50 size, the ratios are 4
        /// and 2, the scale is 2, and the 100x100 result sits 50 pixels in from the left edge.
        /// </summary>
        private static Rectangle FitRectangleUniformly(Rectangle constraint, Vector2 size)
        {
            Vector2 max = new Vector2(constraint.Width / size.X, constraint.Height / size.Y) ;
            // After these two checks both components hold the smaller ratio.
            if (max.X > max.Y)
            {
                max.X = max.Y;
            }
            if (max.Y > max.X)
            {
                max.Y = max.X;
            }

            Vector2 area = size * max;
            Vector2 destinationSpace = new Vector2(constraint.Width - area.X, constraint.Height - area.Y);

            FloatRectangle destination = new FloatRectangle(
                constraint.X + destinationSpace.X / 2,
                constraint.Y + destinationSpace.Y / 2,
                area.X,
                area.Y);

            return destination.ToRectangle();
        }

        /// <summary>
        /// Returns the cached frame if there is one. Otherwise it fetches the frame by texture id,
        /// taking the game from an entity in the cache when none is given, and stores the frame
        /// back in the cache. It returns null when no game or frame is found and leaves the cache
        /// as it was.
        /// </summary>
        private Frame GetFromCache(ZombieGame game, ref object cache)
        {
            Frame frame = cache as Frame;
            if (frame == null)
            {
                if (game == null)
                {
                    Entity entity = cache as Entity;
                    if (entity != null)
                    {
                        game = entity.Game;
                    }
                }
                if (game != null)
                {
                    frame = game.GameContent.GetTexture(_texture);
                }

                if (frame != null)
                {
                    cache = frame;
                }
            }

            return frame;
        }


        public override Rectangle GetVisualBounds(Rectangle position, object cache)
        {
            // The cache is passed by value here, so a frame found through an entity is not kept
            // for the caller.
            Frame frame = GetFromCache(null, ref cache);
            if (frame == null)
            {
                return position;
            }
            return frame.GetVisualBounds(position);
        }
    }
}
