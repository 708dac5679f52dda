/*
 * Covers an entity's rectangle with a grid of fixed-size tiles, each drawn with a frame from the
 * same texture id. Frames are kept per tile index in a list stored in the caller's cache, so each
 * grid position reuses the frame fetched for it the first time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    public class TileTextureEntityPainter : EntityPainter
    {
        public TextureId _textures;
        public StyleId _color;
        public Point _tileSize;

        public TileTextureEntityPainter(TextureId textures, StyleId color, Point tileSize)
        {
            _textures = textures;
            _color = color;
            _tileSize = tileSize;
        }

        public TileTextureEntityPainter()
        {
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime,
            Entity entity, ref object cache)
        {
            List<Frame> cachedFrames = cache as List<Frame>;
            if (cachedFrames == null)
            {
                cachedFrames = new List<Frame>();
                cache = cachedFrames;
            }

            Color color = Styles.GetColor(_color);
            EntityPainterHelper.ProcessDrawEffects(gameTime, entity, ref color);

            Rectangle frame = entity.BoundingRectangle;
            int index = 0;

            // Columns form the outer loop and rows the inner one, so the index runs down each
            // column. Tiles are not clipped: a width of 100 with a tile width of 32 gives x = 0,
            // 32, 64 and 96, and the last column reaches 128.
            for (int x = 0; x < frame.Width; x += _tileSize.X)
            {
                for (int y = 0; y < frame.Height; y += _tileSize.Y)
                {
                    Rectangle tileFrame = new Rectangle(x, y, _tileSize.X, _tileSize.Y);
                    tileFrame.Offset(new Point(frame.X, frame.Y));

                    Frame cached;
                    if (index >= cachedFrames.Count)
                    {
                        cached = entity.Game.GameContent.GetTexture(_textures);
                        if (cached == null)
                        {
                            // The break leaves only this column. The index is not advanced, so the
                            // next column retries the lookup for the same slot.
                            break;
                        }

                        cachedFrames.Add(cached);
                    }

                    cached = cachedFrames[index];
                    index++;

                    // Paint bounds are computed in world space and then transformed, the reverse
                    // of the order the single-texture painter uses.
                    Rectangle destination = cached.GetPaintBounds(tileFrame, false);
                    destination = entity.Game.TransformIntoScreenSpace(destination);
                    spriteBatch.Draw(cached.Texture, destination, null, color);
                }
            }
        }
    }
}
