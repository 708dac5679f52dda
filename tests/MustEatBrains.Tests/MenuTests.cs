/*
 * Drives the title, new-game, help and settings menus by tapping item positions and pressing Back,
 * then checks the game state that results. Two tests restart the game on the same storage to check
 * that settings and saved games persist. Each of those disposes the first harness itself, and its
 * finally disposes whichever harness the variable last holds. Exit is detected by reflecting into
 * MonoGame's platform object, since stepping frames raises no event.
 */
using System;
using System.Linq;
using System.Reflection;
using MustEatBrains;
using Xunit;

namespace MustEatBrains.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Taps the menu item at the index: the items are centred, one under another.
        /// </summary>
        private static void TapItem(GameHarness harness, int index)
        {
            // Items are 47 pixels apart from y 128. Index 0 is tapped at y 128, 1 at 175, 2 at 222
            // and 3 at 269, always at x 400.
            harness.Tap(400, 128 + 47 * index);
        }

        /// <summary>
        /// Stepped by RunOneFrame, MonoGame raises no Exiting event; its desktop platform keeps
        /// the request in a count that ends the loop of Run, as Program calls it.
        /// </summary>
        private static bool ExitRequested(ZombieGame game)
        {
            // Platform is a non-public instance field of the Game base class. If it or _isExiting
            // is absent, GetField returns null and the next call throws.
            object platform = typeof(ZombieGame).BaseType.GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
            // The field is read as an int, and any value above zero counts as an exit request.
            return (int)platform.GetType().GetField("_isExiting", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(platform) > 0;
        }

        [Fact]
        public void TitleMenuItemsOpenTheirMenusAndBackReturns()
        {
            using (var harness = new GameHarness())
            {
                // The array order is the title menu's item order, so item i must open menus[i].
                var menus = new[] { GameState.GameTypeSelection, GameState.HelpMenu, GameState.Settings };
                for (int i = 0; i < menus.Length; i++)
                {
                    TapItem(harness, i);
                    Assert.Equal(menus[i], harness.Game.GameState);
                    harness.Back();
                    Assert.Equal(GameState.TitleMenu, harness.Game.GameState);
                }
            }
        }

        [Fact]
        public void BackOnTheTitleMenuClosesTheGame()
        {
            using (var harness = new GameHarness())
            {
                // No exit may be requested before the Back press.
                Assert.False(ExitRequested(harness.Game));
                harness.Back();
                Assert.True(ExitRequested(harness.Game));
            }
        }

        [Fact]
        public void NewGameMenuStartsTheTappedGameType()
        {
            using (var harness = new GameHarness())
            {
                TapItem(harness, 0);
                // Item 2 of the new-game menu must start Defense.
                TapItem(harness, 2);
                harness.StepUntil(() => harness.Game.GameState == GameState.Playing);
                Assert.Equal(GameType.Defense, harness.Game.GameType);
            }
        }

        [Fact]
        public void HelpMenuOpensEachCategoryWhosePagesTurnWithTapsAndBack()
        {
            using (var harness = new GameHarness())
            {
                TapItem(harness, 1);
                // Each category's numeric value is used as its item index, so the enum order must
                // match the help menu's order from 0.
                foreach (DirectionsHUDElement.Category category in Enum.GetValues(typeof(DirectionsHUDElement.Category)))
                {
                    TapItem(harness, (int)category);
                    Assert.Equal(GameState.Directions, harness.Game.GameState);
                    // The chosen category is read from a static, shared by every game in the
                    // process. The assembly disables parallel tests, so no other test changes it
                    // meanwhile.
                    Assert.Equal(category, DirectionsHUDElement.DesiredCategory);
                    // Forward to the second page and back to the first stays in the directions;
                    // Back on the first page returns to the help menu.
                    harness.Tap(400, 240);
                    harness.Back();
                    Assert.Equal(GameState.Directions, harness.Game.GameState);
                    harness.Back();
                    Assert.Equal(GameState.HelpMenu, harness.Game.GameState);
                }

                // With the category changed under the shown pages there are none to turn: a tap
                // returns to the help menu.
                TapItem(harness, 0);
                // The static is changed while the first category's pages are shown.
                DirectionsHUDElement.DesiredCategory = DirectionsHUDElement.Category.Living;
                harness.Tap(400, 240);
                Assert.Equal(GameState.HelpMenu, harness.Game.GameState);
            }
        }

        [Fact]
        public void SettingsTogglesAreSavedAndKeptAfterARestart()
        {
            var harness = new GameHarness();
            try
            {
                // Item 2 opens Settings. Items 0 to 2 there map to ClickToMove, HUDOnBottom and
                // Gore, as the checks after the restart show.
                TapItem(harness, 2);
                TapItem(harness, 0);
                TapItem(harness, 1);
                TapItem(harness, 2);
                // The first game is disposed before the second starts, so one game uses the
                // storage at a time.
                harness.Dispose();
                harness = new GameHarness(clearStorage: false);
                Assert.True(harness.Game.Save.ClickToMove);
                Assert.True(harness.Game.Save.HUDOnBottom);
                Assert.False(harness.Game.Save.Gore);

                // Without gore a wound leaves no blood.
                harness.Play(GameType.Defense);
                // On the Defense map the first AI stands in as an ally.
                var ally = harness.Game.Entities.OfType<AI>().First();
                // One point of damage with a null source is enough to test for blood.
                ally.TakeDamage(harness.Game.LastKnownGameTime, null, 1);
                // No frame is stepped, so only blood added during TakeDamage itself is checked.
                Assert.DoesNotContain(harness.Game.Entities, e => e.EntityClass == EntityClass.Blood);
            }
            finally
            {
                harness.Dispose();
            }
        }

        [Fact]
        public void HighScoresShowTheUndeadThenTheLivingTableAndReturnToSettings()
        {
            using (var harness = new GameHarness())
            {
                TapItem(harness, 2);
                // Item 3 of Settings opens the scores. One tap turns to the second table, and a
                // second tap returns to Settings.
                TapItem(harness, 3);
                Assert.Equal(GameState.Scores, harness.Game.GameState);
                harness.Tap(400, 240);
                Assert.Equal(GameState.Scores, harness.Game.GameState);
                harness.Tap(400, 240);
                Assert.Equal(GameState.Settings, harness.Game.GameState);
            }
        }

        [Fact]
        public void ASavedGameAtStartUpIsOfferedAsResumeAndResumesPaused()
        {
            var harness = new GameHarness();
            try
            {
                harness.Play(GameType.Defense);
                // The game is saved during play. The restart on the same storage must then open on
                // the Resume state.
                harness.Game.SaveGame();
                harness.Dispose();
                harness = new GameHarness(clearStorage: false);
                Assert.Equal(GameState.Resume, harness.Game.GameState);
                // Item 0 of the resume screen loads the saved game, which starts paused.
                TapItem(harness, 0);
                Assert.Equal(GameState.Paused, harness.Game.GameState);
            }
            finally
            {
                harness.Dispose();
            }
        }
    }
}
