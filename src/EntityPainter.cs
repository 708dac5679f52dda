/*
 * Defines the abstract drawing contract for entities. The XmlInclude attributes let XmlSerializer
 * read and write the five listed painter subclasses through a field typed as EntityPainter.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    [XmlInclude(typeof(FlipbookEntityPainter))]
    [XmlInclude(typeof(TextureEntityPainter))]
    [XmlInclude(typeof(TextEntityPainter))]
    [XmlInclude(typeof(TileTextureEntityPainter))]
    [XmlInclude(typeof(LineEntityPainter))]
    public abstract class EntityPainter
    {
        /// <summary>
        /// The cache is passed by ref so an implementation can create or replace state that the
        /// caller keeps between draws.
        /// </summary>
        public abstract void Draw(SpriteBatch spriteBatch, GameTime gameTime, Entity entity, ref object cache);

        /// <summary>
        /// By default the visual bounds are the position rectangle unchanged, and the cache is
        /// ignored.
        /// </summary>
        public virtual Rectangle GetVisualBounds(Rectangle position, object cache)
        {
            return position;
        }
    }
}
