/*
 * Draws a straight line of the given thickness and color between two fixed points, converting both
 * into screen space through the entity's game. Only the entity's game and tint effects are used;
 * its own position plays no part, and the cache is left untouched.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    public class LineEntityPainter : EntityPainter
    {
        public TextureId _textures;
        public Color _color;
        public float _thickness;
        public Vector2 _start;
        public Vector2 _end;

        public LineEntityPainter(TextureId textures, Vector2 start, Vector2 end, Color color, float thickness)
        {
            _textures = textures;
            _color = color;
            _thickness = thickness;
            _start = start;
            _end = end;
        }

        public LineEntityPainter()
        {
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime,
            Entity entity, ref object cache)
        {
            // Working on a copy keeps the configured color from being altered by the flash and
            // fade.
            Color color = _color;
            EntityPainterHelper.ProcessDrawEffects(gameTime, entity, ref color);

            Helpers.DrawLine(spriteBatch,
                entity.Game.GameContent.GetTextures(_textures),
                entity.Game.TransformIntoScreenSpace(_start),
                entity.Game.TransformIntoScreenSpace(_end),
                _thickness,
                color);
        }
    }
}
