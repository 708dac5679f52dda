using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    /// <summary>
    /// The title screen; a tap anywhere goes on to the title menu.
    /// </summary>
    public class TitleHUDElement : HUDElement
    {
        public TitleHUDElement(ZombieGame game)
            : base(game)
        { }

        public override void Update(GameTime gameTime, HUD hud)
        {
            if (Game.Input.MenuSelect)
            {
                Game.SetGameStateIfReady(gameTime, GameState.TitleMenu);
            }

            base.Update(gameTime, hud);
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args)
        {
            Helpers.DrawVignette(spriteBatch, hud, args, false);

            // The title sits a third of the way down the reference area, the prompt under it.
            Vector2 offset = args.ReferenceOffset + new Vector2(0, args.ReferenceSize.Y / 3);
            MenuHUDElement.DrawCentered(spriteBatch, hud.TitleFont, "ZOMBIE GAME", Styles.GetColor(StyleId.UIHighlightText), args, ref offset);
            offset.Y += args.Scale(k_promptGap);
            MenuHUDElement.DrawCentered(spriteBatch, hud.Font, "TAP TO BEGIN", Styles.GetColor(StyleId.UIColor), args, ref offset);

            base.Draw(spriteBatch, gameTime, hud, args);
        }

        private const int k_promptGap = 40;
    }
}
