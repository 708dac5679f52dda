using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    public class PausedHUDElement : HUDElement
    {
        public PausedHUDElement(ZombieGame game)
            : base(game)
        { }

        public override void Update(GameTime gameTime, HUD hud)
        {
            // Nothing is taken until the lock has passed, so the Back that paused the game
            // does not also leave it.
            if (Game.HasGameStateTransitionCompleted(gameTime))
            {
                if (Game.Input.MenuSelect)
                {
                    Game.Resume();
                }
                else if (Game.Input.MenuCancel)
                {
                    Game.ExitToMenu();
                }
            }
            base.Update(gameTime, hud);
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args)
        {
            DrawScreen(spriteBatch, hud, args, "PAUSED", "TAP to resume, BACK to quit.");
            base.Draw(spriteBatch, gameTime, hud, args);
        }

        /// <summary>
        /// A screen laid over the game in progress: the vignette, then the title and the lines
        /// centred across the screen, the title just above the middle.
        /// </summary>
        public static void DrawScreen(SpriteBatch spriteBatch, HUD hud, HUDElementDrawArguments args, string title, params string[] lines)
        {
            Helpers.DrawVignette(spriteBatch, hud, args, true);

            var color = Styles.GetColor(StyleId.HUDText);
            var offset = new Vector2(0, args.Center.Y - hud.TitleFont.LineSpacing * args.UIScale);
            for (int i = -1; i < lines.Length; i++)
            {
                // Index -1 stands for the title, drawn in the title font.
                var font = i < 0 ? hud.TitleFont : hud.Font;
                var text = i < 0 ? title : lines[i];
                offset.X = (float)Math.Round(args.Center.X - font.MeasureString(text).X * args.UIScale / 2);
                Helpers.DrawString(spriteBatch, font, text, color, args.UIScale, ref offset);
            }
        }
    }
}
