/*
 * Writes a fixed string in the game's font at the top-left of the entity's on-screen rectangle, in
 * its style color after the shared flash and fade effects.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    public class TextEntityPainter : EntityPainter
    {
        public string _value;
        public StyleId _color;
        public Vector2 _offset;

        public TextEntityPainter(string value, StyleId color, Vector2 offset)
        {
            _value = value;
            _color = color;
            _offset = offset;
        }

        public TextEntityPainter()
        {
        }


        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime, Entity entity, ref object cache)
        {
            Color color = Styles.GetColor(_color);
            EntityPainterHelper.ProcessDrawEffects(gameTime, entity, ref color);

            Rectangle boundingRectangle = entity.BoundingRectangle;
            boundingRectangle = entity.Game.TransformIntoScreenSpace(boundingRectangle);

            // The offset is added after the transform, so it is in screen units rather than world
            // units.
            Vector2 point = boundingRectangle.RectangleTopLeft() + _offset;

            Helpers.DrawString(spriteBatch, entity.Game.GameContent.Font, _value, color, 1f, ref point);
        }
    }
}
