using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// The main menu, also shown at start-up when a suspended game can be resumed.
    /// </summary>
    public class TitleMenuHUDElement : MenuHUDElement
    {
        public TitleMenuHUDElement(ZombieGame game)
            : base(game, "ZOMBIE GAME")
        { }

        protected override List<MenuItem> GetItems()
        {
            var items = new List<MenuItem>();
            // Resuming leaves the game paused, so the player chooses when play goes on.
            if (Game.HaveSavedGame)
            {
                items.Add(new MenuItem("RESUME", (gameTime) => Game.ResumeSavedGame()));
            }
            items.Add(new MenuItem("NEW GAME", (gameTime) => Game.SetGameStateIfReady(gameTime, GameState.GameTypeSelection)));
            items.Add(new MenuItem("HELP", (gameTime) => Game.SetGameStateIfReady(gameTime, GameState.HelpMenu)));
            items.Add(new MenuItem("SETTINGS", (gameTime) => Game.SetGameStateIfReady(gameTime, GameState.Settings)));
            return items;
        }

        /// <summary>
        /// Back on the main menu leaves the program, as the phone's Back key does on a first page.
        /// </summary>
        protected override void OnCancel(GameTime gameTime)
        {
            Game.Exit();
        }
    }
}
