using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    /// <summary>
    /// Shows the rules' mode and difficulty level in the right corner on the side away from the
    /// health and score.
    /// </summary>
    public class GameRulesHUD : HUDElement
    {
        public GameRulesHUD(ZombieGame game)
            : base(game)
        { }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args)
        {
            string mode;
            int score;
            Game.Rules.GetScoreDisplay(out mode, out score);
            string text = string.Format("{0}  LEVEL {1}", mode, Game.Rules.DifficultyLevel);
            Vector2 size = hud.Font.MeasureString(text) * args.UIScale;
            // With the HUD on top this is the bottom right, e.g. y = 480 - 4 - the line height.
            Vector2 offset = new Vector2(args.ScreenRect.Width - args.Margins - size.X,
                Game.Save.HUDOnBottom ? args.Margins : args.ScreenRect.Height - args.Margins - size.Y);
            // A shadow one pixel down and right keeps the text readable on any ground.
            Vector2 shadowOffset = offset + Vector2.One;
            Helpers.DrawString(spriteBatch, hud.Font, text, Styles.GetColor(StyleId.UITextShadow), args.UIScale, ref shadowOffset);
            Helpers.DrawString(spriteBatch, hud.Font, text, Styles.GetColor(StyleId.HUDText), args.UIScale, ref offset);
            base.Draw(spriteBatch, gameTime, hud, args);
        }
    }
}
