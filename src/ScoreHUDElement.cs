/*
 * Draws the score when the rules report a positive value. A 200x200 gradient square is anchored at
 * the top-left, or at the bottom-left when HUDOnBottom is set, and the digits are drawn over it
 * before the base element draws.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    public class ScoreHUDElement : HUDElement
    {
        public ScoreHUDElement(ZombieGame game)
            : base(game)
        { }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args)
        {
            string mode;
            int score;
            hud.Game.Rules.GetScoreDisplay(out mode, out score);
            // For a score of zero or below nothing extra is drawn, but the base Draw still runs.
            if (score > 0)
            {
                Vector2 bandSize = new Vector2(200, 200);
                // With HUDOnBottom on a 720-high screen, the square starts at y = 720 - 200 = 520,
                // so it ends at the lower edge.
                Rectangle backRect = Helpers.RectangleFromPositionAndSize(new Vector2(0, Game.Save.HUDOnBottom ? args.ScreenRect.Height - bandSize.Y : 0), bandSize);
                // The gradient is flipped vertically for the bottom placement.
                spriteBatch.Draw(hud.Game.GameContent.GetTexture(TextureId.QuarterGradient).Texture, backRect, null,
                    Styles.GetColor(StyleId.HUDGradientColor), 0, Vector2.Zero,
                    Game.Save.HUDOnBottom ? SpriteEffects.FlipVertically : SpriteEffects.None, 0);
                // On the bottom, the digits sit 30 pixels above the bottom margin.
                Vector2 drawPos = new Vector2(args.Margins, Game.Save.HUDOnBottom ?
                    args.ScreenRect.Height - args.Margins - 30 : args.Margins);
                Helpers.DrawHashNumbers(spriteBatch, hud, args, score, drawPos,
                    Game.Save.HUDOnBottom, Styles.GetColor(StyleId.HUDText));
            }
            base.Draw(spriteBatch, gameTime, hud, args);
        }
    }
}
