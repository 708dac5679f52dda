using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// The game type selection screen: one item per game type.
    /// </summary>
    public class NewGameMenuHUDElement : MenuHUDElement
    {
        /// <summary>
        /// The names shown for the game types, in the order of the GameType values.
        /// </summary>
        private static readonly string[] s_gameTypeNames = { "UNDEAD", "LIVING", "DEFENSE", "MAP EDITOR" };

        public NewGameMenuHUDElement(ZombieGame game)
            : base(game, "NEW GAME")
        { }

        protected override List<MenuItem> GetItems()
        {
            var items = new List<MenuItem>();
            for (int i = 0; i < s_gameTypeNames.Length; i++)
            {
                GameType gameType = (GameType)i;
                items.Add(new MenuItem(s_gameTypeNames[i], (gameTime) => Game.PlayGameType(gameType)));
            }
            return items;
        }
    }
}
