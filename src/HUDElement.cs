using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    /// <summary>
    /// Base of every on-screen element the HUD shows; each override is called only while the
    /// element is visible.
    /// </summary>
    public class HUDElement
    {
        public HUDElement(ZombieGame game)
        {
            Game = game;
        }

        public ZombieGame Game { get; private set; }

        public virtual void LoadContent(HUD hud)
        {
        }

        public virtual void Update(GameTime gameTime, HUD hud)
        {
        }

        public virtual void Draw(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args)
        {
        }

        public virtual void OnVisibilityChanged(bool visible)
        {
        }
    }
}
