using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// Lists the categories of directions; each opens that category's pages.
    /// </summary>
    public class HelpMenuHUDElement : MenuHUDElement
    {
        public HelpMenuHUDElement(ZombieGame game)
            : base(game, "HELP")
        { }

        protected override List<MenuItem> GetItems()
        {
            var items = new List<MenuItem>();
            foreach (DirectionsHUDElement.Category category in Enum.GetValues(typeof(DirectionsHUDElement.Category)))
            {
                // The directions element reads the category when it is shown, after this update.
                items.Add(new MenuItem(category.ToString().ToUpperInvariant(), (gameTime) =>
                {
                    DirectionsHUDElement.DesiredCategory = category;
                    Game.SetGameStateIfReady(gameTime, GameState.Directions);
                }));
            }
            return items;
        }
    }
}
