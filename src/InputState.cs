/*
 * Reads four gamepads each frame, keeping the previous and current states so that presses can be
 * detected as changes. It also turns touch input into a synthetic first-player gamepad state. A
 * touch becomes a left-stick direction from the player's screen centre toward the finger, with A
 * pressed on a fresh touch and A plus B when an attack fires (a double tap, attack on touch down,
 * or a held attack). The menu and movement properties query these states, so Update must run once
 * per frame before they are read.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using TouchLocation = Microsoft.Xna.Framework.Input.Touch.TouchLocation;
using TouchLocationState = Microsoft.Xna.Framework.Input.Touch.TouchLocationState;

namespace MustEatBrains
{
    /// <summary>
    /// A helper for reading input from gamepad and touch input. This class 
    /// tracks both the current and previous state of the input devices, and implements 
    /// query methods for high level input actions such as "move up through the menu"
    /// or "pause the game".
    /// </summary>
    public class InputState
    {
        public const int MaxInputs = 4;
        public readonly GamePadState[] CurrentGamePadStates;
        public readonly GamePadState[] LastGamePadStates;
        /// <summary>
        /// Two new touch presses less than this many milliseconds apart count as a double tap.
        /// </summary>
        public const int k_doubleTapMs = 250;

        public InputState()
        {
            CurrentGamePadStates = new GamePadState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];
        }
        public static bool UseTouchInput
        {
            get
            {
                return true;
            }
        }
        public static bool ClickToMove
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Menu actions use IsNewButtonPress, which accepts a press on any of the four pads this
        /// frame; gameplay actions use IsButtonDown on the first pad only.
        /// </summary>
        public bool MenuUp
        {
            get
            {
                return IsNewButtonPress(Buttons.DPadUp) ||
                        IsNewButtonPress(Buttons.LeftThumbstickUp);
            }
        }
        public bool MenuDown
        {
            get
            {
                return IsNewButtonPress(Buttons.DPadDown) ||
                        IsNewButtonPress(Buttons.LeftThumbstickDown);
            }
        }
        public bool MenuSelect
        {
            get
            {
                return IsNewButtonPress(Buttons.A) ||
                        IsNewButtonPress(Buttons.B) ||
                        IsNewButtonPress(Buttons.Start);
            }
        }
        public bool MenuCancel
        {
            get
            {
                return IsNewButtonPress(Buttons.Back);
            }
        }
        public bool PauseGame
        {
            get
            {
                return IsNewButtonPress(Buttons.Back) ||
                        IsNewButtonPress(Buttons.Start);
            }
        }
        public bool Attack
        {
            get
            {
                return IsButtonDown(Buttons.B);
            }
        }
        public bool Up
        {
            get
            {
                return IsButtonDown(Buttons.DPadUp) ||
                        IsButtonDown(Buttons.LeftThumbstickUp);
            }
        }
        public bool Down
        {
            get
            {
                return IsButtonDown(Buttons.DPadDown) ||
                        IsButtonDown(Buttons.LeftThumbstickDown);
            }
        }
        public bool Left
        {
            get
            {
                return IsButtonDown(Buttons.DPadLeft) ||
                        IsButtonDown(Buttons.LeftThumbstickLeft);
            }
        }
        public bool Right
        {
            get
            {
                return IsButtonDown(Buttons.DPadRight) ||
                        IsButtonDown(Buttons.LeftThumbstickRight);
            }
        }
        /// <summary>
        /// Sums the stick, d-pad and keyboard vectors without normalizing, so stick (1, 0) plus
        /// d-pad right gives (2, 0).
        /// </summary>
        public Vector2 Direction
        {
            get
            {
                // This could all be combined into a single expression, but separating it out will make it
                // easy for this to include other input sources.
                var left = CurrentGamePadStates[0].ThumbSticks.Left;
                // Stick Y grows upward while screen Y grows downward; negating it matches the
                // d-pad's up, which is (0, -1).
                left.Y = -left.Y;
                var dpad = GetDPadVector(CurrentGamePadStates[0].DPad);
                var kb = GetKeyboardVector();
                return left + dpad + kb;
            }
        }
        public Point ClickLocation
        {
            get
            {
                return _clickLocation;
            }
        }
        public bool Clicking
        {
            get
            {
                return _clicking;
            }
        }
        private Vector2 GetDPadVector(GamePadDPad dpad)
        {
            return GetDirectionVector(dpad.Up == ButtonState.Pressed,
                                       dpad.Down == ButtonState.Pressed,
                                       dpad.Left == ButtonState.Pressed,
                                       dpad.Right == ButtonState.Pressed);
        }
        /// <summary>
        /// Opposite directions cancel, and diagonals have length √2; for example, up and right give
        /// (1, -1).
        /// </summary>
        private Vector2 GetDirectionVector(bool up, bool down, bool left, bool right)
        {
            Vector2 combined = Vector2.Zero;
            if (up)
            {
                combined += new Vector2(0, -1);
            }
            if (down)
            {
                combined += new Vector2(0, 1);
            }
            if (left)
            {
                combined += new Vector2(-1, 0);
            }
            if (right)
            {
                combined += new Vector2(1, 0);
            }
            return combined;
        }
        /// <summary>
        /// Always zero, so the keyboard adds nothing to Direction.
        /// </summary>
        private Vector2 GetKeyboardVector()
        {
            return Vector2.Zero;
        }

        public void Update(GameTime gameTime, Point screenSize, Vector2 playerCenterInScreenCoordinates, bool attackOnDown, bool attackOnHold, GameWindow window)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                // Current states move to last before the new reading, so IsNewButtonPress compares
                // this frame with the previous one.
                LastGamePadStates[i] = CurrentGamePadStates[i];
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i, GamePadDeadZone.IndependentAxes);


            }
            bool singleTouch = false;
            bool doubleTouch = false;

            bool anyTouch = false;
            TouchCollection touchCollection = TouchPanel.GetState();
            // Only the first touch that is Pressed or Moved is used; singleTouch ends true only
            // when that touch was Pressed this frame.
            for (int i = 0; i < touchCollection.Count; ++i)
            {
                var touch = touchCollection[i];
                singleTouch = touch.State == TouchLocationState.Pressed;
                if (singleTouch || touch.State == TouchLocationState.Moved)
                {
                    _clickLocation = new Point((int)touch.Position.X, (int)touch.Position.Y);
                    anyTouch = true;
                    break;
                }
            }

            var oldClicking = _clicking;
            // A new click is a fresh press made while not already clicking.
            var newClick = singleTouch && oldClicking == false;
            if (!singleTouch)
            {
                doubleTouch = false;
            }
            if (newClick)
            {
                // Touches at 1.00 s and 1.20 s are 200 ms apart, under 250, so the second is a
                // double tap. _lastClickDown starts at zero, so a first tap within 250 ms of game
                // start also counts.
                if ((gameTime.TotalGameTime - _lastClickDown).TotalMilliseconds < k_doubleTapMs)
                {
                    doubleTouch = true;
                }
                _lastClickDown = gameTime.TotalGameTime;
            }

            // singleTouch implies anyTouch, so this is true whenever a touch was pressed or moved.
            _clicking = singleTouch || anyTouch;

            if (_clicking)
            {
                // The held-attack latch survives while the finger stays down and holding is
                // allowed. Otherwise it is released here, before being reapplied below.
                if (!anyTouch || !attackOnHold)
                {
                    _holdingAttack = false;
                }
                if (_holdingAttack)
                {
                    // A held attack is treated as a repeated double tap, keeping A and B down
                    // every frame.
                    doubleTouch = true;
                }
                bool attack = doubleTouch || (attackOnDown && newClick);
                // The latch is set only when an attack fires and holding is allowed.
                _holdingAttack = attack && attackOnHold;
                Buttons[] buttons;
                if (attack)
                {
                    buttons = new Buttons[] { Buttons.A, Buttons.B };
                }
                else if (singleTouch)
                {
                    buttons = new Buttons[] { Buttons.A };
                }
                else
                {
                    buttons = new Buttons[] { };
                }
                // Points from the player's screen centre toward the touch, with Y flipped into
                // stick convention; a touch 30 px right of and 40 px above the centre gives (30,
                // 40), normalized to (0.6, 0.8).
                Vector2 dir = new Vector2(_clickLocation.X, _clickLocation.Y) - playerCenterInScreenCoordinates;
                dir.Y = -dir.Y;
                // Touches within 2 pixels of the centre give no direction, which also keeps a zero
                // vector from being normalized.
                if (dir.Length() < 2)
                {
                    dir = Vector2.Zero;
                }
                else
                {
                    dir.Normalize();
                }
                GamePadState fakeState = new GamePadState(dir, Vector2.Zero, 0, 0, buttons);
                // Replaces pad 0's real reading for this frame, so touch input overrides a
                // connected first gamepad. Next frame this state becomes the last state, so press
                // detection works for touch presses.
                CurrentGamePadStates[0] = fakeState;

            }
            else
            {
                // Lifting the finger always drops the held attack; pad 0 then keeps its real
                // reading.
                _holdingAttack = false;
            }
        }
        /// <summary>
        /// Checks for a new press of the button from any player.
        /// </summary>
        public bool IsNewButtonPress(Buttons button)
        {
            for (int i = 0; i < MaxInputs; ++i)
            {
                if (IsNewButtonPress(button, (PlayerIndex)i))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks for a new press of the button from the specified player.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex playerIndex)
        {
            return (CurrentGamePadStates[(int)playerIndex].IsButtonDown(button) &&
                    LastGamePadStates[(int)playerIndex].IsButtonUp(button));
        }

        /// <summary>
        /// Checks for a continual input action from the first player.
        /// </summary>
        public bool IsButtonDown(Buttons button)
        {
            // Reads pad 0 only, which holds the synthetic state while a touch is active.
            return CurrentGamePadStates[0].IsButtonDown(button);
        }

        private bool _clicking;
        private Point _clickLocation;
        /// <summary>
        /// Game time of the last new touch press, used for double-tap timing.
        /// </summary>
        private TimeSpan _lastClickDown;
        private bool _holdingAttack;
    }
}
