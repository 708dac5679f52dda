/*
 * Layout values handed to HUD elements: a margin, a reference area sized from
 * ZombieGame.ReferenceScreenSize minus the margins and centred on the actual screen, and a UI
 * scale.
 */
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    public struct HUDElementDrawArguments
    {
        public int Margins;
        public Vector2 ReferenceSize;
        public Rectangle ScreenRect;
        public Vector2 Center;
        public Vector2 ReferenceOffset;
        public float UIScale;

        public HUDElementDrawArguments(ZombieGame game)
        {
            Margins = 4;
            UIScale = 1f;
            // Example: a reference size of 800x600 gives a 792x592 area; on a 1024x768 screen
            // Center is (512,384) and ReferenceOffset is (116,88).
            ReferenceSize = new Vector2(
                ZombieGame.ReferenceScreenSize.X * UIScale - Margins * 2,
                ZombieGame.ReferenceScreenSize.Y * UIScale - Margins * 2);
            ScreenRect = new Rectangle(0, 0, game.ScreenSize.X, game.ScreenSize.Y);
            // Integer division, so an odd width such as 1025 gives a centre X of 512.
            Center = new Vector2(game.ScreenSize.X / 2, game.ScreenSize.Y / 2);
            ReferenceOffset = new Vector2(Center.X - ReferenceSize.X * 0.5f, Center.Y - ReferenceSize.Y * 0.5f);
        }

        public Vector2 Scale(Point point)
        {
            return Scale(point.X, point.Y);
        }
        public Vector2 Scale(Vector2 vector)
        {
            return vector * UIScale;
        }
        public Vector2 Scale(int x, int y)
        {
            return new Vector2(Scale(x), Scale(y));
        }
        /// <summary>
        /// Every Scale overload multiplies by UIScale; while UIScale is 1, values pass through
        /// unchanged.
        /// </summary>
        public float Scale(int value)
        {
            return value * UIScale;
        }
    }
}
