extern alias MonoGame;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using MonoGame::Microsoft.Xna.Framework;
using MustEatBrains;
using Xunit;

namespace MustEatBrains.Tests
{
    public class SuspendTests
    {
        /// <summary>
        /// Does what MonoGame's desktop platform does when the window loses or regains the focus:
        /// it sets its IsActive, which calls Game.OnDeactivated or OnActivated. Under Xvfb without
        /// a window manager a test cannot take the focus from the window itself.
        /// </summary>
        private static void SetActive(ZombieGame game, bool active)
        {
            object platform = typeof(ZombieGame).BaseType.GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
            platform.GetType().GetProperty("IsActive").SetValue(platform, active);
        }

        private static string Xml(object value)
        {
            var writer = new StringWriter();
            new XmlSerializer(value.GetType()).Serialize(writer, value);
            return writer.ToString();
        }

        /// <summary>
        /// The game's state, its rules and every entity a save keeps, as they would be saved.
        /// </summary>
        private static List<string> Snapshot(ZombieGame game)
        {
            var state = typeof(ZombieGame).GetField("_state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
            var result = new List<string> { Xml(state), Xml(game.Rules.SerializeGameRules()) };
            result.AddRange(game.Entities.Where(e => !(e is TemporaryEntity)).Select(e => Xml(e.SerializeEntity())));
            return result;
        }

        /// <summary>
        /// Adds, as a map would, the kinds of entity the Defense map lacks: a damage field, an
        /// obstacle and a trigger.
        /// </summary>
        private static void AddOtherKinds(GameHarness harness)
        {
            var game = harness.Game;
            game.PostUpdateCallback(gameTime =>
            {
                MapHelper.ProcessEntityDescription(game, gameTime, new EntityDescription(EntityType.DamageField, "Field", new Vector2(700, 900), new Vector2(100, 100), 2));
                MapHelper.ProcessEntityDescription(game, gameTime, new EntityDescription(EntityType.Obstacle, "Rock", new Vector2(900, 1000), Vector2.Zero, (int)TextureId.Roof, 1, 1, StyleId.ObstacleColor));
                var trigger = new Trigger(game);
                trigger.ForceMoveTo(new Vector2(300, 1000));
                game.AddEntity(trigger);
            });
            harness.Step();
        }

        [Fact]
        public void ASuspendedGameComesBackAfterARestartPausedAsItWasAndANewGameDiscardsIt()
        {
            var harness = new GameHarness();
            try
            {
                harness.Play(GameType.Defense);
                AddOtherKinds(harness);
                harness.Step(150);
                SetActive(harness.Game, false);
                // The world is taken as the save holds it: the paused frame after it may still
                // end an animation as it is drawn (a walk's loop turns to Idle).
                var saved = Snapshot(harness.Game);
                harness.Step();
                Assert.Equal(GameState.Paused, harness.Game.GameState);
                var before = Snapshot(harness.Game).Take(1).Concat(saved.Skip(1)).ToList();
                harness.Dispose();

                harness = new GameHarness(clearStorage: false);
                Assert.Equal(GameState.Resume, harness.Game.GameState);
                // RESUME is the first item of the title menu.
                harness.Tap(400, 128);
                Assert.Equal(GameState.Paused, harness.Game.GameState);
                Assert.Equal(before, Snapshot(harness.Game));
                harness.Tap(400, 240);
                Assert.Equal(GameState.Playing, harness.Game.GameState);

                SetActive(harness.Game, false);
                SetActive(harness.Game, true);
                Assert.True(harness.Game.HaveSavedGame);
                harness.Back();
                Assert.Equal(GameState.TitleMenu, harness.Game.GameState);
                harness.Play(GameType.Defense);
                harness.Dispose();

                harness = new GameHarness(clearStorage: false);
                Assert.Equal(GameState.TitleMenu, harness.Game.GameState);
            }
            finally
            {
                harness.Dispose();
            }
        }

        private static List<BoundingBox> WallBounds(ZombieGame game)
        {
            return game.Entities.OfType<Wall>().SelectMany(w => w.GetBounds(false)).ToList();
        }

        [Fact]
        public void RestoredWallsKeepTheirStripsAndAnEntityPartlyOutOfBoundsCanStillMoveIn()
        {
            using (var harness = new GameHarness())
            {
                harness.Play(GameType.Defense);
                var game = harness.Game;
                // Forced from inside across the left bound, which is 20 units in from the edge, it
                // can still move back in.
                var stray = new Entity(game) { Name = "Stray", Incorporeal = true };
                stray.ForceMoveTo(new Vector2(600, 600));
                stray.ForceMoveTo(new Vector2(0, 600));
                game.AddEntity(stray);
                Assert.True(stray.Move(new Vector2(1, 0)));
                var walls = WallBounds(game);

                game.SaveGame();
                Assert.True(game.ResumeSavedGame());
                Assert.Equal(walls, WallBounds(game));
                Assert.True(game.Entities.Single(e => e.Name == "Stray").Move(new Vector2(1, 0)));
            }
        }

        [Fact]
        public void WithTheTrialAllowanceUsedUpAGameEndsAfterThirtySecondsOfPlay()
        {
            using (var harness = new GameHarness())
            {
                var game = harness.Game;
                game.Save.TrialsExpended += game.Save.TrialsRemaining;
                var expended = game.Save.TrialsExpended;
                harness.Play(GameType.Defense);
                // Without spawns or enemies nothing but the trial limit ends this game.
                game.Entities.RemoveAll(e => e is SpawnArea || e is AI);

                harness.StepUntil(() => game.ElapsedTime > 29.9, 1800);
                Assert.Equal(GameState.Playing, game.GameState);
                harness.StepUntil(() => game.GameState == GameState.GameOver, 10);
                Assert.InRange(game.ElapsedTime, 30, 30.1);
                // A game cut off by the limit is too short to count against the allowance.
                Assert.Equal(expended, game.Save.TrialsExpended);
            }
        }
    }
}
