using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    public class AmmoHUDElement : HUDElement
    {
        public AmmoHUDElement(ZombieGame game)
            : base(game)
        { }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args)
        {
            // Only a firearm has bullets to show; melee weapons and no player draw nothing.
            Weapon weapon = Game.Player == null ? null : Weapon.GetWeapon(Game.Player.PrimaryWeapon);
            if (Weapon.IsRanged(weapon))
            {
                // The row under the hearts, or above them with the HUD on the bottom: the count
                // against the right edge, the weapon's icon to its left.
                string count = Game.Player.Bullets.ToString();
                Vector2 countSize = hud.LargeFont.MeasureString(count) * args.UIScale;
                float rowHeight = args.Scale(HealthHUDElement.RowHeight);
                float top = HealthHUDElement.GetRowTop(args, Game.Save.HUDOnBottom, 1);
                Vector2 countPosition = new Vector2(args.ScreenRect.Width - args.Margins - countSize.X, top + (rowHeight - countSize.Y) / 2);
                Color color = Styles.GetColor(StyleId.HUDText);

                Helpers.DrawFrame(spriteBatch, hud.Game.GameContent.GetTexture(weapon.UITexture),
                    new Vector2(countPosition.X - args.Scale(4) - rowHeight, top), new Vector2(rowHeight, rowHeight), color);
                spriteBatch.DrawString(hud.LargeFont, count, countPosition, color, 0, Vector2.Zero, args.UIScale, SpriteEffects.None, 0);
            }
            base.Draw(spriteBatch, gameTime, hud, args);
        }
    }
}
