using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// The settings toggles, which are saved as soon as they change, and the way to the high
    /// scores and the flipbook viewer.
    /// </summary>
    public class SettingsHUDElement : MenuHUDElement
    {
        public SettingsHUDElement(ZombieGame game)
            : base(game, "SETTINGS")
        { }

        protected override List<MenuItem> GetItems()
        {
            var items = new List<MenuItem>();
            items.Add(Toggle("CLICK TO MOVE", Game.Save.ClickToMove, (value) => Game.Save.ClickToMove = value));
            items.Add(Toggle("HUD AT BOTTOM", Game.Save.HUDOnBottom, (value) => Game.Save.HUDOnBottom = value));
            items.Add(Toggle("GORE", Game.Save.Gore, (value) => Game.Save.Gore = value));
            items.Add(new MenuItem("HIGH SCORES", (gameTime) => Game.SetGameStateIfReady(gameTime, GameState.Scores)));
            items.Add(new MenuItem("FLIPBOOK VIEWER", (gameTime) => Game.LaunchFlipbookViewer()));
            return items;
        }

        /// <summary>
        /// An item that shows the setting's value and, when chosen, flips it and saves.
        /// </summary>
        private MenuItem Toggle(string name, bool value, Action<bool> set)
        {
            return new MenuItem(name + (value ? ": ON" : ": OFF"), (gameTime) =>
            {
                set(!value);
                Game.Save.Save();
            });
        }
    }
}
