using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MustEatBrains;

namespace MustEatBrains
{
    /// <summary>
    /// Test loader that reads frames and clips straight from the editor folder instead of the
    /// content pipeline.
    /// </summary>
    public class LoadFlipbookFromFile
    {
        // The Windows version has no sandbox so we can use an absolute path
        public const string AnimationPath = "D:\\Mesh\\Animate";

        private static ZombieGame _game;

        /// <summary>
        /// This method will load a list of Frames, but with the image and collision information offset to
        /// match the regular game information.
        /// </summary>
        public static List<Frame> LoadOffsetFrames(ZombieGame game, string assetIndexName)
        {
            // The texture callback reads _game, so it must be set before Content loads and is only
            // valid until it is cleared below.
            _game = game;
            var frames = Content.LoadFrames(assetIndexName, null,
                GetFileStream, PostProcessFrameDescriptions, LoadTextureDelegate);
            foreach (var frame in frames)
            {
                // Every frame gets the same margins, so editor images line up with game collision.
                frame.PositionAdjust = game.StandardLivingEntityCollisionMargins;
            }
            _game = null;
            return new List<Frame>(frames);
        }

        /// <summary>
        /// This method loads all of the animations with directions in the Level Editor's animation index.
        /// </summary>
        public static Dictionary<AnimationState, Dictionary<Direction, Flipbook>> LoadAnimation(ZombieGame game, List<Frame> frames,
            string animationsFile)
        {
            var result = new Dictionary<AnimationState, Dictionary<Direction, Flipbook>>();
            _game = game;
            var directions = Content.LoadAnimations(game, frames, animationsFile, GetFileStream);
            _game = null;
            // The Content calls below do not use _game, so clearing it first has no effect on
            // them.
            Content.AttachDirectionAnimation(directions, Direction.Right, result);
            Content.AttachDirectionAnimation(directions, Direction.Left, result);
            Content.AttachDirectionAnimation(directions, Direction.Up, result);
            Content.AttachDirectionAnimation(directions, Direction.Down, result);

            return result;
        }

        /// <summary>
        /// This method loads a single animation with offset frames from a file.
        /// </summary>
        public static Flipbook CreateOffsetFlipbook(ZombieGame game, string assetIndexName, double duration, bool loop)
        {
            _game = game;
            Flipbook animation = Content.CreateOffsetFlipbook(game, assetIndexName, duration, loop, null,
                GetFileStream, PostProcessFrameDescriptions, LoadTextureDelegate);
            _game = null;
            return animation;
        }

        /// <summary>
        /// Content.GetAssetStream that gets the stream from the Level Editor data directory.
        /// </summary>
        private static Stream GetFileStream(string assetName)
        {
            // Asset names are taken relative to the editor folder.
            var path = Path.Combine(AnimationPath, assetName);
            var result = new FileStream(path, FileMode.Open, FileAccess.Read);
            if (result == null)
            {
                throw new FileNotFoundException(path);
            }
            return result;
        }

        /// <summary>
        /// Content.PostProcessFrameDescriptions that appends the level editor root directory onto each
        /// frame image name.
        /// </summary>
        private static void PostProcessFrameDescriptions(FrameDescription[] frames)
        {
            foreach (var frame in frames)
            {
                // Makes each image name absolute so LoadTextureDelegate can open it as is, e.g.
                // "walk1.png" becomes "D:\Mesh\Animate\walk1.png".
                frame.Image = Path.Combine(AnimationPath, frame.Image);
            }
        }

        /// <summary>
        /// Content.LoadTextureDelegate that loads a PNG file a the level editor data directory.
        /// </summary>
        private static Texture2D LoadTextureDelegate(string name)
        {
            // The stream is disposed as soon as FromStream returns, so the texture has to be fully
            // read by then.
            using (FileStream stream = new FileStream(name, FileMode.Open, FileAccess.Read))
            {
                return Texture2D.FromStream(_game.GraphicsDevice, stream);
            }
        }
    }
}
