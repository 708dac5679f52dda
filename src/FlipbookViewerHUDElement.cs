using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    /// <summary>
    /// Plays a character's animations straight from the editor folder, one state at a time, so
    /// new art can be checked without building it into the game. A tap shows the next state.
    /// </summary>
    public class FlipbookViewerHUDElement : HUDElement
    {
        // The frame index and the animations file have these names in the editor folder.
        private const string IndexFile = "Frames.npng";
        private const string AnimationsFile = "Animations.xml";

        private Dictionary<AnimationState, Dictionary<Direction, Flipbook>> _animations;
        private Selection<AnimationState> _states;
        private FlipbookState _flipbookState;

        public FlipbookViewerHUDElement(ZombieGame game)
            : base(game)
        { }

        public override void OnVisibilityChanged(bool visible)
        {
            if (visible)
            {
                // The files are read each time the viewer opens, so edited art shows on the next
                // visit, and playback starts again from the first state.
                _states = new Selection<AnimationState>(new List<AnimationState>(Helpers.AnimationStates));
                _flipbookState = new FlipbookState();
                _animations = null;
                try
                {
                    var frames = LoadFlipbookFromFile.LoadOffsetFrames(Game, IndexFile);
                    _animations = LoadFlipbookFromFile.LoadAnimation(Game, frames, AnimationsFile);
                }
                catch (IOException)
                {
                    // A missing folder, file or image leaves no animations, and Draw says what
                    // the viewer needs instead.
                }
            }
            base.OnVisibilityChanged(visible);
        }

        public override void Update(GameTime gameTime, HUD hud)
        {
            if (Game.Input.MenuSelect)
            {
                // After the last state the selection wraps around to the first.
                _states.Next();
            }
            if (Game.Input.MenuCancel)
            {
                Game.SetGameStateIfReady(gameTime, GameState.Settings);
            }

            base.Update(gameTime, hud);
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args)
        {
            Helpers.DrawVignette(spriteBatch, hud, args, false);

            Vector2 offset = args.ReferenceOffset;
            Color color = Styles.GetColor(StyleId.UIColor);
            if (_animations == null)
            {
                Helpers.DrawStrings(spriteBatch, hud.Font, color, args.UIScale, ref offset,
                    "NO ANIMATION TO SHOW",
                    "Put " + IndexFile + ", " + AnimationsFile,
                    "and their images in the folder",
                    LoadFlipbookFromFile.AnimationPath);
            }
            else
            {
                Helpers.DrawString(spriteBatch, hud.TitleFont, _states.Current.ToString().ToUpper(), color, args.UIScale, ref offset);

                // The editor folder holds one facing, which LoadAnimation attaches to every
                // direction. A state the animations file leaves out has no flipbook and shows
                // nothing.
                _flipbookState.Animation = _animations[_states.Current][Direction.Right];
                // The frames are placed around a character's collision box, as in the game, at
                // three times the size and in their own colours.
                Vector2 size = args.Scale(Game.StandardLivingEntityCollisionSize) * 3;
                bool wasBoundary;
                _flipbookState.Draw(spriteBatch, gameTime, Helpers.RectangleFromPositionAndSize(args.Center - size / 2, size), Color.White, false, out wasBoundary);
            }

            base.Draw(spriteBatch, gameTime, hud, args);
        }
    }
}
