// Stand-in for the phone's touch screen and Back key, which MonoGame's desktop build does not
// give. The left mouse button is one finger, reported in the game's 800x480 screen space
// whatever the window's size, and the Escape key is player one's Back button. These classes
// take the place of MonoGame's TouchPanel and GamePad inside this program.
using System.Reflection;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.Input.Touch
{
    public static class TouchPanel
    {
        static readonly Point s_screenSize = new Point(800, 480);
        static bool s_wasDown;
        static bool? s_fedDown;
        static Vector2 s_fedPosition;

        public static TouchCollection GetState()
        {
            bool down;
            Vector2 position;
            if (s_fedDown.HasValue)
            {
                down = s_fedDown.Value;
                position = s_fedPosition;
            }
            else
            {
                var mouse = Mouse.GetState();
                var window = GetWindowSize();
                down = mouse.LeftButton == ButtonState.Pressed;
                position = new Vector2(mouse.X * s_screenSize.X / (float)window.X, mouse.Y * s_screenSize.Y / (float)window.Y);
            }

            TouchLocationState state;
            if (down)
            {
                state = s_wasDown ? TouchLocationState.Moved : TouchLocationState.Pressed;
            }
            else if (s_wasDown)
            {
                state = TouchLocationState.Released;
            }
            else
            {
                return new TouchCollection(new TouchLocation[0]);
            }
            s_wasDown = down;
            return new TouchCollection(new[] { new TouchLocation(1, state, position) });
        }

        /// <summary>
        /// Lets a test hold a finger down at a place on the screen, or lift it; null gives the
        /// mouse back.
        /// </summary>
        public static void Feed(bool? down, Vector2 position)
        {
            s_fedDown = down;
            s_fedPosition = position;
        }

        static Point GetWindowSize()
        {
            var instance = typeof(Game).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static);
            var game = instance == null ? null : instance.GetValue(null) as Game;
            if (game == null || game.Window.ClientBounds.Width == 0)
            {
                return s_screenSize;
            }
            return new Point(game.Window.ClientBounds.Width, game.Window.ClientBounds.Height);
        }
    }
}

namespace Microsoft.Xna.Framework.Input
{
    public static class GamePad
    {
        static bool? s_fedBack;

        public static GamePadState GetState(PlayerIndex playerIndex, GamePadDeadZone deadZone)
        {
            bool back = s_fedBack ?? Keyboard.GetState().IsKeyDown(Keys.Escape);
            if (playerIndex != PlayerIndex.One || !back)
            {
                return new GamePadState();
            }
            return new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.Back);
        }

        /// <summary>
        /// Lets a test hold player one's Back button down or let it go; null gives the keyboard
        /// back.
        /// </summary>
        public static void Feed(bool? back)
        {
            s_fedBack = back;
        }
    }
}
