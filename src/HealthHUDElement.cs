using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    public class HealthHUDElement : HUDElement
    {
        /// <summary>
        /// Height of a row in the band on the right; a heart is drawn 4 smaller than this.
        /// </summary>
        public const int RowHeight = 36;

        public HealthHUDElement(ZombieGame game)
            : base(game)
        { }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args)
        {
            // The map editor has no player. Health below zero draws no hearts.
            if (Game.Player != null)
            {
                Vector2 heartSize = args.Scale(RowHeight - 4, RowHeight - 4);
                float top = GetRowTop(args, Game.Save.HUDOnBottom, 0);
                for (int i = 0; i < Game.Player.Health; i++)
                {
                    // Hearts run leftwards from the right edge, one row height apart.
                    Vector2 position = new Vector2(args.ScreenRect.Width - args.Margins - args.Scale(RowHeight) * (i + 1), top);
                    Helpers.DrawFrame(spriteBatch, hud.Game.GameContent.GetTexture(TextureId.HeartCartoon, 0), position, heartSize,
                        Styles.GetColor(StyleId.HUDHealthColor));
                }
            }
            base.Draw(spriteBatch, gameTime, hud, args);
        }

        /// <summary>
        /// The top of a row in the band on the right, which keeps clear of the score band in the
        /// left corner. Rows count down from the top of the screen, or up from the bottom with the
        /// HUD on the bottom: row 0 on a 480-high screen with margins of 4 is at y = 4, or at
        /// 480 - 4 - 36 = 440 on the bottom.
        /// </summary>
        public static float GetRowTop(HUDElementDrawArguments args, bool onBottom, int row)
        {
            float top = args.Margins + args.Scale(RowHeight) * row;
            return onBottom ? args.ScreenRect.Height - top - args.Scale(RowHeight) : top;
        }
    }
}
