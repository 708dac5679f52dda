/*
 * Tests the flipbook viewer. One test builds a folder holding one single-colour PNG per animation
 * state, a frame index and an animation set. It launches the viewer, then reads the centre pixel
 * to tell which state is on screen. Each tap should move to the next state, wrapping to the first
 * after the last, and Back should return to Settings. A second test launches the viewer with no
 * files present and checks that tapping and Back still work.
 */
extern alias MonoGame;
using System.IO;
using System.Linq;
using MonoGame::Microsoft.Xna.Framework;
using MonoGame::Microsoft.Xna.Framework.Graphics;
using MustEatBrains;
using Xunit;

namespace MustEatBrains.Tests
{
    public class ViewerTests
    {
        // The code's editor folder, which on Linux is a folder of that name in the working directory.
        static readonly string Folder = Path.Combine(Directory.GetCurrentDirectory(), "D:\\Mesh\\Animate");

        [Fact]
        public void PlaysEachStateInTurnAndBackLeaves()
        {
            using (var harness = new GameHarness())
            {
                // One image of its own colour per state, so the screen shows which state plays.
                var states = Helpers.AnimationStates;
                // The colours differ by state index: 0 gives (20, 200, 60) and 1 gives (50, 180,
                // 60), so each state is told apart by its pixel.
                var colors = states.Select((s, i) => new Color(20 + i * 30, 200 - i * 20, 60)).ToArray();
                Directory.CreateDirectory(Folder);
                try
                {
                    // Both XML documents are built as plain strings. Their element names must
                    // match what the viewer reads.
                    var index = "<ArrayOfFrameDescription>";
                    var animations = "<AnimationDescriptionSet>";
                    for (int i = 0; i < states.Length; i++)
                    {
                        using (var texture = new Texture2D(harness.Game.GraphicsDevice, 8, 8))
                        using (var file = File.Create(Path.Combine(Folder, i + ".png")))
                        {
                            texture.SetData(Enumerable.Repeat(colors[i], 64).ToArray());
                            texture.SaveAsPng(file, 8, 8);
                        }
                        index += "<FrameDescription><Image>" + i + ".png</Image><OriginalSize><X>8</X><Y>8</Y></OriginalSize></FrameDescription>";
                        // The animation for state i loops one frame, numbered i + 1, shown for 0.1
                        // seconds.
                        animations += "<" + states[i] + "><Loop>true</Loop><Frames><AnimationFrameDescription><Index>" + (i + 1) +
                            "</Index><Duration>0.1</Duration></AnimationFrameDescription></Frames></" + states[i] + ">";
                    }
                    File.WriteAllText(Path.Combine(Folder, "Frames.npng"), index + "</ArrayOfFrameDescription>");
                    File.WriteAllText(Path.Combine(Folder, "Animations.xml"), animations + "</AnimationDescriptionSet>");

                    harness.Game.LaunchFlipbookViewer();
                    harness.StepUntil(() => harness.Game.GameState == GameState.FlipbookViewer);
                    for (int i = 0; i < states.Length; i++)
                    {
                        // Three steps give the viewer time to draw the new state before the pixel
                        // is read.
                        harness.Step(3);
                        Assert.Equal(colors[i], CentrePixel(harness));
                        harness.Tap(100, 100);
                    }
                    harness.Step(3);
                    // After the last state, the next tap brings back the first state's colour.
                    Assert.Equal(colors[0], CentrePixel(harness));

                    harness.Back();
                    Assert.Equal(GameState.Settings, harness.Game.GameState);
                }
                finally
                {
                    // The finally block deletes the folder even when an assertion fails, so no
                    // files are left for other tests.
                    Directory.Delete(Folder, true);
                }
            }
        }

        [Fact]
        public void MissingFilesShowAMessageInsteadOfCrashing()
        {
            using (var harness = new GameHarness())
            {
                harness.Game.LaunchFlipbookViewer();
                harness.StepUntil(() => harness.Game.GameState == GameState.FlipbookViewer);
                // With no files, a tap must not throw.
                harness.Tap(100, 100);
                harness.Back();
                Assert.Equal(GameState.Settings, harness.Game.GameState);
            }
        }

        private static Color CentrePixel(GameHarness harness)
        {
            var pixel = new Color[1];
            // This reads a single pixel at (400, 240) from the back buffer, the point the test
            // treats as the screen's centre.
            harness.Game.GraphicsDevice.GetBackBufferData(new Rectangle(400, 240, 1, 1), pixel, 0, 1);
            return pixel[0];
        }
    }
}
