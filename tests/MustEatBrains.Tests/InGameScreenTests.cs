/*
 * Checks the in-game HUD by reading back the drawn frame and looking for a style's exact colour
 * inside screen rectangles. It also walks pause, resume and game-over flow with simulated Back
 * presses and taps. Every test starts a Defense game through the harness. After a value such as a
 * setting or the weapon changes, one Step draws a new frame before the pixels are read.
 */
extern alias MonoGame;
using System.Linq;
using MonoGame::Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MustEatBrains;
using Xunit;

namespace MustEatBrains.Tests
{
    public class InGameScreenTests
    {
        /// <summary>
        /// Whether the last frame shown has a pixel of the style's colour within the area.
        /// </summary>
        private static bool Shows(GameHarness harness, Rectangle area, StyleId style)
        {
            var device = harness.Game.GraphicsDevice;
            // The buffer holds every back-buffer pixel in rows, so the pixel at (x, y) sits at y
            // times the width plus x.
            var pixels = new Color[device.PresentationParameters.BackBufferWidth * device.PresentationParameters.BackBufferHeight];
            device.GetBackBufferData(pixels);
            var color = Styles.GetColor(style);
            // Matching is exact colour equality. The area must lie inside the back buffer, or the
            // index runs outside the array.
            return Enumerable.Range(area.Top, area.Height).Any(y => Enumerable.Range(area.Left, area.Width)
                .Any(x => pixels[y * device.PresentationParameters.BackBufferWidth + x] == color));
        }

        [Fact]
        public void HealthShowsAtTheTopOrWithHUDOnBottomAtTheBottom()
        {
            using (var harness = new GameHarness())
            {
                harness.Play(GameType.Defense);
                // Both areas are 200 by 40 at x 600. The top one covers rows 0 to 39, and the
                // bottom one rows 440 to 479.
                var top = new Rectangle(600, 0, 200, 40);
                var bottom = new Rectangle(600, 440, 200, 40);
                Assert.True(Shows(harness, top, StyleId.HUDHealthColor));
                Assert.False(Shows(harness, bottom, StyleId.HUDHealthColor));

                // The setting is written straight to Save, bypassing the menu; the next Step draws
                // with it.
                harness.Game.Save.HUDOnBottom = true;
                harness.Step();
                Assert.False(Shows(harness, top, StyleId.HUDHealthColor));
                Assert.True(Shows(harness, bottom, StyleId.HUDHealthColor));
            }
        }

        [Fact]
        public void AmmoShowsOnlyForAFirearm()
        {
            using (var harness = new GameHarness())
            {
                harness.Play(GameType.Defense);
                // The ammo row lies just under the top health area, rows 40 to 75.
                var ammoRow = new Rectangle(600, 40, 200, 36);
                Assert.False(Shows(harness, ammoRow, StyleId.HUDText));

                // With the starting weapon, the row shows no HUD text. A shotgun with 12 bullets
                // must make it appear on the next frame.
                harness.Game.Player.PrimaryWeapon = WeaponType.Shotgun;
                harness.Game.Player.Bullets = 12;
                harness.Step();
                Assert.True(Shows(harness, ammoRow, StyleId.HUDText));
            }
        }

        [Fact]
        public void BackPausesATapResumesAndBackFromPauseExitsToTheTitleMenu()
        {
            using (var harness = new GameHarness())
            {
                harness.Play(GameType.Defense);
                // Back waits 20 frames before pressing, so this press counts as the first after
                // play began.
                harness.Back();
                Assert.Equal(GameState.Paused, harness.Game.GameState);

                harness.Tap(400, 240);
                Assert.Equal(GameState.Playing, harness.Game.GameState);

                // A second Back within the lock after pausing must not also leave the game.
                harness.Back();
                // Back ends one frame after its release. This raw press therefore comes two frames
                // after the first one, inside the lock, and must leave the game paused.
                GamePad.Feed(true);
                harness.Step();
                GamePad.Feed(false);
                harness.Step();
                Assert.Equal(GameState.Paused, harness.Game.GameState);

                // This Back goes through the 20-frame wait, so from the pause it reaches the title
                // menu.
                harness.Back();
                Assert.Equal(GameState.TitleMenu, harness.Game.GameState);
            }
        }

        [Fact]
        public void GameOverShowsTheHighScoresWithThisGamesRecordWhichOutlastsARestart()
        {
            SaveState.ScoreRecord record;
            using (var harness = new GameHarness())
            {
                harness.Play(GameType.Defense);
                // GameOver is queued through PostUpdateCallback, so it runs with the game time of
                // an update. StepUntil then waits for the state change.
                harness.Game.PostUpdateCallback(gameTime => harness.Game.GameOver(gameTime));
                harness.StepUntil(() => harness.Game.GameState == GameState.GameOver);
                // The record kept for this game must also be in the saved Defense table.
                record = harness.Game.LastHighScore;
                Assert.Contains(record, harness.Game.Save.GetHighScores(GameType.Defense));

                harness.Tap(400, 240);
                Assert.Equal(GameState.GameOverScores, harness.Game.GameState);
                // Ended again on the scores screen, the game stays there and adds no second record.
                harness.Game.PostUpdateCallback(gameTime => harness.Game.GameOver(gameTime));
                // Two frames give the queued GameOver time to run on the scores screen.
                harness.Step(2);
                Assert.Equal(GameState.GameOverScores, harness.Game.GameState);
                // Records with zero length are left out, so the check counts only played games
                // like this one.
                Assert.Single(harness.Game.Save.GetHighScores(GameType.Defense), s => s.LengthInSeconds > 0);

                // Two Backs lead from the scores screen to the title menu.
                harness.Back();
                harness.Back();
                Assert.Equal(GameState.TitleMenu, harness.Game.GameState);
            }
            // A second game on the same storage must load the record saved by the first.
            using (var harness = new GameHarness(clearStorage: false))
            {
                Assert.Contains(record, harness.Game.Save.GetHighScores(GameType.Defense));
            }
        }
    }
}
