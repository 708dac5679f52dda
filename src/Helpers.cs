using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    /// <summary>
    /// Shared maths, random and drawing helpers. Drawing helpers that take the offset by ref move
    /// it past what they drew, so the next call starts where this one ended.
    /// </summary>
    public static class Helpers
    {
        public static readonly Random Random = new Random();

        /// <summary>
        /// Every animation state, in declaration order.
        /// </summary>
        public static readonly AnimationState[] AnimationStates = (AnimationState[])Enum.GetValues(typeof(AnimationState));

        public static void Trace(string format, params object[] args)
        {
            Debug.WriteLine(format, args);
        }

        public static float RandomInRange(float min, float max)
        {
            return min + (float)Random.NextDouble() * (max - min);
        }

        /// <summary>
        /// True with the given probability, e.g. 0.5 for a coin toss.
        /// </summary>
        public static bool RandomLessThan(double probability)
        {
            return Random.NextDouble() < probability;
        }

        public static Frame RandomTexture(List<Frame> frames)
        {
            return frames[Random.Next(frames.Count)];
        }

        #region Vectors and rectangles
        public static Vector3 Vector2to3(Vector2 vector)
        {
            return new Vector3(vector, 0);
        }

        public static Vector2 VectorFromPoint(Point point)
        {
            return new Vector2(point.X, point.Y);
        }

        /// <summary>
        /// The screen direction nearest to the vector; the horizontal wins a tie, and a zero
        /// vector faces right.
        /// </summary>
        public static Direction VectorDirection(this Vector2 vector)
        {
            if (Math.Abs(vector.X) >= Math.Abs(vector.Y))
            {
                return vector.X < 0 ? Direction.Left : Direction.Right;
            }
            return vector.Y < 0 ? Direction.Up : Direction.Down;
        }

        public static Rectangle RectangleFromPoints(Vector2 topLeft, Vector2 bottomRight)
        {
            return new Rectangle((int)topLeft.X, (int)topLeft.Y, (int)(bottomRight.X - topLeft.X), (int)(bottomRight.Y - topLeft.Y));
        }

        public static Rectangle RectangleFromPositionAndSize(Vector2 position, Vector2 size)
        {
            return RectangleFromPoints(position, position + size);
        }

        public static Vector2 RectangleCenter(Rectangle rectangle)
        {
            return new Vector2(rectangle.X + rectangle.Width / 2f, rectangle.Y + rectangle.Height / 2f);
        }

        public static Vector2 RectangleSize(Rectangle rectangle)
        {
            return new Vector2(rectangle.Width, rectangle.Height);
        }

        public static Vector2 RectangleTopLeft(this Rectangle rectangle)
        {
            return new Vector2(rectangle.X, rectangle.Y);
        }

        public static Rectangle RectangleFromBoundingBox(BoundingBox box)
        {
            return FloatRectangleFromBoundingBox(box).ToRectangle();
        }

        /// <summary>
        /// The game is flat, so every box lies at Z = 0.
        /// </summary>
        public static BoundingBox BoundingBoxFromRectangle(Rectangle rectangle)
        {
            return new BoundingBox(new Vector3(rectangle.Left, rectangle.Top, 0), new Vector3(rectangle.Right, rectangle.Bottom, 0));
        }

        public static FloatRectangle FloatRectangleFromBoundingBox(BoundingBox box)
        {
            return new FloatRectangle(box.Min.X, box.Min.Y, box.Max.X - box.Min.X, box.Max.Y - box.Min.Y);
        }

        /// <summary>
        /// The margins are fractions of the rectangle's size taken off the left, top, right and
        /// bottom sides.
        /// </summary>
        public static FloatRectangle InsetRectangle(Rectangle rectangle, Vector4 margins)
        {
            return new FloatRectangle(rectangle.X + rectangle.Width * margins.X,
                                      rectangle.Y + rectangle.Height * margins.Y,
                                      rectangle.Width * (1 - margins.X - margins.Z),
                                      rectangle.Height * (1 - margins.Y - margins.W));
        }
        #endregion

        #region Drawing
        public static void DrawFrame(SpriteBatch spriteBatch, Frame frame, Rectangle destination, Color color)
        {
            spriteBatch.Draw(frame.Texture, destination, color);
        }

        /// <summary>
        /// Draws the frame at its original size.
        /// </summary>
        public static void DrawFrame(SpriteBatch spriteBatch, Frame frame, Vector2 position, Color color)
        {
            DrawFrame(spriteBatch, frame, position, frame.OriginalSize, color);
        }

        public static void DrawFrame(SpriteBatch spriteBatch, Frame frame, Vector2 position, Vector2 size, Color color)
        {
            DrawFrame(spriteBatch, frame, RectangleFromPositionAndSize(position, size), color);
        }

        /// <summary>
        /// Moves the offset right by the frame's width.
        /// </summary>
        public static void DrawFrameHorizontally(SpriteBatch spriteBatch, Frame frame, ref Vector2 offset, Vector2 size, Color color)
        {
            DrawFrame(spriteBatch, frame, offset, size, color);
            offset.X += size.X;
        }

        /// <summary>
        /// Moves the offset down by the frame's height.
        /// </summary>
        public static void DrawFrameVertically(SpriteBatch spriteBatch, Frame frame, ref Vector2 offset, Vector2 size, Color color)
        {
            DrawFrame(spriteBatch, frame, offset, size, color);
            offset.Y += size.Y;
        }

        /// <summary>
        /// Moves the offset down by one line of the font.
        /// </summary>
        public static void DrawString(SpriteBatch spriteBatch, SpriteFont font, string text, Color color, float scale, ref Vector2 offset)
        {
            spriteBatch.DrawString(font, text, offset, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            offset.Y += font.LineSpacing * scale;
        }

        public static void DrawStrings(SpriteBatch spriteBatch, SpriteFont font, Color color, float scale, ref Vector2 offset, params string[] lines)
        {
            foreach (var line in lines)
            {
                DrawString(spriteBatch, font, line, color, scale, ref offset);
            }
        }

        public static void DrawColorFill(SpriteBatch spriteBatch, ZombieGame game, Rectangle rectangle, Color color)
        {
            DrawFrame(spriteBatch, game.GameContent.GetTexture(TextureId.Empty), rectangle, color);
        }

        /// <summary>
        /// The outline is drawn inside the rectangle.
        /// </summary>
        public static void DrawOutline(SpriteBatch spriteBatch, ZombieGame game, Rectangle rectangle, int thickness, Color color)
        {
            DrawColorFill(spriteBatch, game, new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, thickness), color);
            DrawColorFill(spriteBatch, game, new Rectangle(rectangle.X, rectangle.Bottom - thickness, rectangle.Width, thickness), color);
            DrawColorFill(spriteBatch, game, new Rectangle(rectangle.X, rectangle.Y, thickness, rectangle.Height), color);
            DrawColorFill(spriteBatch, game, new Rectangle(rectangle.Right - thickness, rectangle.Y, thickness, rectangle.Height), color);
        }

        /// <summary>
        /// The textures are the line's start, middle and end pieces: the start and end are drawn
        /// square at each end, and the middle is stretched between them.
        /// </summary>
        public static void DrawLine(SpriteBatch spriteBatch, List<Frame> textures, Vector2 start, Vector2 end, float thickness, Color color)
        {
            Vector2 line = end - start;
            float length = line.Length();
            float rotation = (float)Math.Atan2(line.Y, line.X);
            float cap = Math.Min(thickness, length / 2);
            float[] from = { 0, cap, length - cap };
            float[] span = { cap, length - cap * 2, cap };
            for (int i = 0; i < 3 && i < textures.Count; i++)
            {
                var texture = textures[i].Texture;
                var position = start + Vector2.Normalize(line) * from[i];
                var scale = new Vector2(span[i] / texture.Width, thickness / texture.Height);
                spriteBatch.Draw(texture, position, null, color, rotation, new Vector2(0, texture.Height / 2f), scale, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// The building texture is a three by three sheet of wall pieces; each piece is drawn from
        /// its cell, the centre cell is not used.
        /// </summary>
        public static void DrawWall(SpriteBatch spriteBatch, WallPiece piece, Vector2 position, Vector2 size, Texture2D texture)
        {
            int[] columns = { 0, 1, 2, 0, 2, 0, 1, 2 };
            int[] rows = { 0, 0, 0, 1, 1, 2, 2, 2 };
            var cell = new Point(texture.Width / 3, texture.Height / 3);
            var source = new Rectangle(columns[(int)piece] * cell.X, rows[(int)piece] * cell.Y, cell.X, cell.Y);
            spriteBatch.Draw(texture, RectangleFromPositionAndSize(position, size), source, Styles.GetColor(StyleId.ObstacleColor));
        }

        /// <summary>
        /// Lays the overlay gradient over the whole screen: the HUD colour over a game in progress,
        /// the UI colour over the menus.
        /// </summary>
        public static void DrawVignette(SpriteBatch spriteBatch, HUD hud, HUDElementDrawArguments args, bool overGame)
        {
            var color = overGame ? Styles.GetColor(StyleId.HUDGradientColor) * 0.75f : Styles.GetColor(StyleId.UIGradientColor);
            spriteBatch.Draw(hud.OverlayTexture, args.ScreenRect, color);
        }

        /// <summary>
        /// Draws a score as tally marks: one frame of five for each five, then the frame for the
        /// rest (frame 0 is one mark, frame 4 is five). Groups are 38 apart, five to a row, and
        /// rows go down from the position, or up when drawn at the bottom of the screen.
        /// </summary>
        public static void DrawHashNumbers(SpriteBatch spriteBatch, HUD hud, HUDElementDrawArguments args, int score, Vector2 position, bool upwards, Color color)
        {
            const float step = 38.0f;
            const int groupsPerRow = 5;
            for (int group = 0; group * 5 < score; group++)
            {
                int marks = Math.Min(5, score - group * 5);
                var offset = position + args.Scale(new Vector2(group % groupsPerRow, (upwards ? -1 : 1) * (group / groupsPerRow)) * step);
                DrawFrame(spriteBatch, hud.Game.GameContent.GetTexture(TextureId.Numbers, marks - 1), offset, args.Scale(new Vector2(step, step)), color);
            }
        }
        #endregion
    }
}
