extern alias MonoGame;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.CompilerServices;
using MonoGame::Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using MustEatBrains;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MustEatBrains.Tests
{
    /// <summary>
    /// Starts ZombieGame as Program does, in a window on the X display (run under Xvfb), and steps
    /// it one frame at a time. The phone's finger and Back key are fed through the stand-ins.
    /// </summary>
    public sealed class GameHarness : IDisposable
    {
        [ModuleInitializer]
        internal static void UseOwnStorage()
        {
            // Isolated storage lives under the XDG data folder; each test run gets its own.
            var folder = Path.Combine(Path.GetTempPath(), "MustEatBrains.Tests." + Environment.ProcessId);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        }

        /// <summary>
        /// Clears settings, scores and saved games left by an earlier test.
        /// </summary>
        public static void ClearStorage()
        {
            var store = IsolatedStorageFile.GetUserStoreForApplication();
            foreach (var name in store.GetFileNames("*"))
            {
                store.DeleteFile(name);
            }
        }

        public GameHarness(bool clearStorage = true)
        {
            if (clearStorage)
            {
                ClearStorage();
            }
            TouchPanel.Feed(false, Vector2.Zero);
            GamePad.Feed(false);
            Game = new ZombieGame();
            Step();
        }

        public ZombieGame Game { get; private set; }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// Steps until the condition holds; fails after the given number of frames.
        /// </summary>
        public void StepUntil(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                Step();
            }
            Assert.True(condition(), "condition not reached in " + maxFrames + " frames");
        }

        /// <summary>
        /// Starts a game of the type as the new-game menu does, and steps until it is playing.
        /// </summary>
        public void Play(GameType gameType)
        {
            Game.PlayGameType(gameType);
            StepUntil(() => Game.GameState == GameState.Playing);
            Step();
        }

        /// <summary>
        /// Holds a finger down at the place for the given frames, then lifts it.
        /// </summary>
        public void Hold(float x, float y, int frames)
        {
            TouchPanel.Feed(true, new Vector2(x, y));
            Step(frames);
            TouchPanel.Feed(false, new Vector2(x, y));
            Step();
        }

        /// <summary>
        /// Waits out the lock after a state change, then taps the screen at the place.
        /// </summary>
        public void Tap(float x, float y)
        {
            Step(20);
            TouchPanel.Feed(true, new Vector2(x, y));
            Step();
            TouchPanel.Feed(false, new Vector2(x, y));
            Step();
        }

        /// <summary>
        /// Waits out the lock after a state change, then presses the phone's Back key.
        /// </summary>
        public void Back()
        {
            Step(20);
            GamePad.Feed(true);
            Step();
            GamePad.Feed(false);
            Step();
        }

        public void Dispose()
        {
            Game.Dispose();
            TouchPanel.Feed(null, Vector2.Zero);
            GamePad.Feed(null);
        }
    }
}
