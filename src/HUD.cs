/*
 * Keeps a list of HUD elements, each registered with the game states in which it is shown, and
 * drives them every frame. The constructor registers all built-in elements and applies visibility
 * for the current state, and LoadContent hands the HUD to each element. Update watches the game's
 * state and recomputes each registration's Visible flag only when that state changes; the flag
 * notifies its element through OnVisibilityChanged. Only visible elements are updated and drawn,
 * and always in registration order.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    public class HUD
    {
        /// <summary>
        /// Pairs one element with the states that show it and tracks whether it is currently shown.
        /// </summary>
        private class HUDRegistration
        {
            public HUDElement Element;
            public List<GameState> States;
            /// <summary>
            /// Starts false, so the first visibility pass notifies only the elements that become
            /// visible.
            /// </summary>
            private bool _visible;

            public HUDRegistration(HUDElement element, params GameState[] states)
            {
                Element = element;
                States = new List<GameState>(states);
            }

            public bool Visible
            {
                get
                {
                    return _visible;
                }
                set
                {
                    // Notifies the element only on a real change, so assigning the same value
                    // again raises no further OnVisibilityChanged call.
                    if (_visible != value)
                    {
                        _visible = value;
                        Element.OnVisibilityChanged(value);
                    }
                }
            }
        }

        private ZombieGame _game;
        /// <summary>
        /// Seeded with Paused; if the real state differs, the first Update recomputes visibility,
        /// which changes nothing because the constructor has already applied it.
        /// </summary>
        private GameState _lastKnownGameState;
        private List<HUDRegistration> _uniqueHudElements;
        /// <summary>
        /// Computed once in the constructor from the screen size at that time and passed unchanged
        /// to every Draw call.
        /// </summary>
        private HUDElementDrawArguments _args;

        public HUD(ZombieGame game)
        {
            _game = game;

            _uniqueHudElements = new List<HUDRegistration>();
            // Reads the Game property, which returns _game, so _game has to be assigned before
            // this line.
            _args = new HUDElementDrawArguments(Game);
            _lastKnownGameState = GameState.Paused;

            // An element may list several states; for example, the score element stays visible
            // while Playing, Paused and on both game-over screens.
            RegisterHUDElement(new PlayingHUDElement(game), GameState.Playing);
            RegisterHUDElement(new ScoreHUDElement(game), GameState.Playing, GameState.GameOver, GameState.GameOverScores, GameState.Paused);
            RegisterHUDElement(new HealthHUDElement(game), GameState.Playing, GameState.GameOver, GameState.GameOverScores);
            RegisterHUDElement(new AmmoHUDElement(game), GameState.Playing, GameState.GameOver, GameState.GameOverScores, GameState.Paused);
            RegisterHUDElement(new GameRulesHUD(game), GameState.Playing, GameState.GameOver, GameState.GameOverScores);
            RegisterHUDElement(new PausedHUDElement(game), GameState.Paused);
            RegisterHUDElement(new GameOverHUDElement(game), GameState.GameOver);
            RegisterHUDElement(new HighScoresHUDElement(game), GameState.Scores, GameState.GameOverScores);

            RegisterHUDElement(new TitleHUDElement(game), GameState.Title);
            // The title menu element is shown both on the title menu and in the Resume state.
            RegisterHUDElement(new TitleMenuHUDElement(game), GameState.TitleMenu, GameState.Resume);
            RegisterHUDElement(new HelpMenuHUDElement(game), GameState.HelpMenu);
            RegisterHUDElement(new DirectionsHUDElement(game), GameState.Directions);
            RegisterHUDElement(new NewGameMenuHUDElement(game), GameState.GameTypeSelection);
            RegisterHUDElement(new FlipbookViewerHUDElement(game), GameState.FlipbookViewer);
            RegisterHUDElement(new SettingsHUDElement(game), GameState.Settings);

            // Applies visibility for the current state straight away, so elements are notified
            // before the first Update.
            UpdateVisible();
        }

        public ZombieGame Game
        {
            get
            {
                return _game;
            }
        }
        public SpriteFont Font
        {
            get
            {
                return _game.GameContent.Font;
            }
        }
        public SpriteFont LargeFont
        {
            get
            {
                return _game.GameContent.LargeFont;
            }
        }
        public SpriteFont TitleFont
        {
            get
            {
                return _game.GameContent.TitleFont;
            }
        }
        public Texture2D OverlayTexture
        {
            get
            {
                // Looked up in the game content on every read; nothing is cached here.
                return _game.GameContent.GetTexture(TextureId.OverlayGradient).Texture;
            }
        }

        /// <summary>
        /// Calls each registered element's LoadContent with this HUD, in registration order.
        /// </summary>
        public void LoadContent()
        {
            foreach (HUDRegistration item in _uniqueHudElements)
            {
                item.Element.LoadContent(this);
            }
        }

        /// <summary>
        /// Adds a new registration; an element registered twice gets two independent entries and is
        /// updated and drawn twice when both are visible, and an element given no states is never
        /// visible.
        /// </summary>
        public void RegisterHUDElement(HUDElement element, params GameState[] states)
        {
            _uniqueHudElements.Add(new HUDRegistration(element, states));
        }

        /// <summary>
        /// Single-state overload; C# picks it over the params form when exactly one state is
        /// passed.
        /// </summary>
        public void RegisterHUDElement(HUDElement element, GameState state)
        {
            _uniqueHudElements.Add(new HUDRegistration(element, state));
        }

        /// <summary>
        /// Visibility is settled first, so within one frame every element updates under the new
        /// state's visibility.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (_lastKnownGameState != Game.GameState)
            {
                _lastKnownGameState = Game.GameState;
                UpdateVisible();
            }
            foreach (HUDRegistration item in _uniqueHudElements)
            {
                if (item.Visible)
                {
                    item.Element.Update(gameTime, this);
                }
            }
        }

        /// <summary>
        /// Each registration's Visible becomes whether its states include the current game state;
        /// the setter fires OnVisibilityChanged only for elements whose visibility flips.
        /// </summary>
        private void UpdateVisible()
        {
            foreach (HUDRegistration item in _uniqueHudElements)
            {
                item.Visible = item.States.Contains(Game.GameState);
            }
        }

        /// <summary>
        /// Draws visible elements in registration order with the shared arguments; visibility comes
        /// from the last Update or from the constructor and is not rechecked here.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            foreach (HUDRegistration item in _uniqueHudElements)
            {
                if (item.Visible)
                {
                    item.Element.Draw(spriteBatch, gameTime, this, _args);
                }
            }
        }
    }
}
