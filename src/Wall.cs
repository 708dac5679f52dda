/*
 * Wall segment entity that draws one piece of a wall texture and carries custom bounding boxes 10%
 * of its size thick along some of its edges. The piece and texture are stored in a nested
 * serializable state object, so saving adds that object to the extra state and restoring reads it
 * back. The boxes are not saved; they are rebuilt from size and position in OnPositionChanged. The
 * wall type chooses the texture and permeability, and doors are also incorporeal.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    public class Wall : Entity
    {
        /// <summary>
        /// Backing store for _piece and _texture; both properties read and write this object, so
        /// the constructors create it before either is set.
        /// </summary>
        private WallSerializableState _serializableState;

        #region Source
        public Wall(ZombieGame game, WallPiece piece, WallType type)
            : base(game)
        {
            _serializableState = new WallSerializableState();
            this._piece = piece;
            // Walls default to corporeal; only the Door case makes them incorporeal, and only
            // Solid sets NotPermeable.
            this.Incorporeal = false;
            // A type outside the three cases leaves the texture and NotPermeable as they were.
            switch (type)
            {
                case WallType.Solid:
                    this._texture = TextureId.Wall;
                    this.NotPermeable = true;
                    break;
                case WallType.Door:
                    this._texture = TextureId.WallWithDoor;
                    this.NotPermeable = false;
                    this.Incorporeal = true;
                    break;
                case WallType.Window:
                    this._texture = TextureId.WallWithWindow;
                    this.NotPermeable = false;
                    break;
            }
            // Both branches assign Characters, so every piece paints on that layer.
            switch (piece)
            {
                case WallPiece.Top:
                case WallPiece.TopLeft:
                case WallPiece.TopRight:
                    this.PaintOrder = PaintOrder.Characters;
                    break;
                default:
                    this.PaintOrder = PaintOrder.Characters;
                    break;
            }
            // Fixed at 100x100, so the edge boxes are Round(100 * 0.1) = 10 units thick.
            Size = new Vector2(100, 100);
            // Starts empty; OnPositionChanged is what fills it.
            CustomBoundingBox = new List<BoundingBox>();
        }
        #endregion

        #region Save/Restore
        public Wall(ZombieGame game, SerializedEntity serialized)
            : base(game, serialized)
        {
            // Fetches the wall state by exact type; an entity saved without one gets a new state,
            // which leaves piece and texture at their defaults.
            _serializableState = (WallSerializableState)serialized.GetAdditionalState(typeof(WallSerializableState));
            if (_serializableState == null)
            {
                _serializableState = new WallSerializableState();
            }
            // The strips are not saved; they are made again at the restored position.
            CustomBoundingBox = new List<BoundingBox>();
            // Builds the boxes from the restored position and size, and also runs the base
            // position handling.
            OnPositionChanged();
        }

        /// <summary>
        /// Adds this wall's piece and texture state before the base adds its own;
        /// GetAdditionalState matches by type, so the order in the array does not affect lookup.
        /// </summary>
        protected override void SerializeEntity(List<AdditionalSerializableEntityState> extraState)
        {
            extraState.Add(_serializableState);
            base.SerializeEntity(extraState);
        }
        #endregion

        #region Specifics
        /// <summary>
        /// Rebuilds every box from scratch: one horizontal box for top or bottom pieces, then one
        /// vertical box for left or right pieces. Example: a 100x100 BottomLeft at (0,0) gets
        /// (0,90,100,10) and (0,0,10,100), while a TopLeft gets only the horizontal one.
        /// </summary>
        protected override void OnPositionChanged()
        {
            base.OnPositionChanged();

            // Clearing first keeps boxes from earlier positions from piling up.
            CustomBoundingBox.Clear();

            const float boundsPercentage = 0.1f;
            // Thickness is 10% of size rounded to whole units; Math.Round rounds halves to even,
            // so a width of 45 gives 4.5, which rounds to 4.
            Point portion = new Point((int)System.Math.Round(Size.X * boundsPercentage), (int)System.Math.Round(Size.Y * boundsPercentage));

            Rectangle r = BoundingRectangle;
            // Top and bottom pieces alike get a box along the lower edge of the rectangle.
            switch (_piece)
            {
                case WallPiece.TopLeft:
                case WallPiece.Top:
                case WallPiece.TopRight:
                    {
                        CustomBoundingBox.Add(Helpers.BoundingBoxFromRectangle(new Rectangle(r.X, r.Y + (r.Height - portion.Y),
                            r.Width, portion.Y)));
                    }
                    break;
                case WallPiece.BottomLeft:
                case WallPiece.Bottom:
                case WallPiece.BottomRight:
                    {
                        CustomBoundingBox.Add(Helpers.BoundingBoxFromRectangle(new Rectangle(r.X, r.Y + (r.Height - portion.Y),
                            r.Width, portion.Y)));
                    }
                    break;
            }
            // Left and Right pieces get only this side box, and the top corner pieces get none
            // here.
            switch (_piece)
            {
                case WallPiece.Left:
                case WallPiece.BottomLeft:
                    {
                        CustomBoundingBox.Add(Helpers.BoundingBoxFromRectangle(new Rectangle(r.X, r.Y,
                            portion.X, r.Height)));
                    } break;
                case WallPiece.Right:
                case WallPiece.BottomRight:
                    {
                        CustomBoundingBox.Add(Helpers.BoundingBoxFromRectangle(new Rectangle(r.X + (r.Width - portion.Y), r.Y,
                            portion.X, r.Height)));
                    } break;
            }
        }

        /// <summary>
        /// Converts the world bounding rectangle to screen space and draws the piece only when its
        /// texture is found; the base Draw runs afterwards either way.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            Rectangle r = Game.TransformIntoScreenSpace(BoundingRectangle);

            Frame f = Game.GameContent.GetTexture(_texture);
            if (f != null)
            {
                Helpers.DrawWall(spriteBatch, _piece, new Vector2(r.X, r.Y), new Vector2(r.Width, r.Height), f.Texture);
            }
            base.Draw(spriteBatch, gameTime);
        }

        /// <summary>
        /// Private properties over the serializable state, so the piece and texture in use are the
        /// same values that get saved.
        /// </summary>
        private WallPiece _piece
        {
            get
            {
                return _serializableState.Piece;
            }
            set
            {
                _serializableState.Piece = value;
            }
        }
        private TextureId _texture
        {
            get
            {
                return _serializableState.Texture;
            }
            set
            {
                _serializableState.Texture = value;
            }
        }

        /// <summary>
        /// Extra state saved with each wall and fetched back by exact type in the restore
        /// constructor.
        /// </summary>
        public class WallSerializableState : AdditionalSerializableEntityState
        {
            public WallPiece Piece;
            public TextureId Texture;
        }
        #endregion
    }
}
