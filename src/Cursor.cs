/*
 * Acts as an in-game placement cursor. Each Update moves it by the input direction. A tap stamps
 * copies of the current brush's entity templates into the map at the cursor's position, and a
 * quick second tap switches brush instead. The brush list is built once in the constructor;
 * _brushes then decides what each tap places and what DrawOverlays shows. The view is scrolled to
 * the cursor only when its position changes, which _lastScrolledPosition tracks.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace MustEatBrains
{
	public class Cursor : Entity
	{
		private Map _map;
		private Vector2 _lastScrolledPosition;
		/// <summary>
		/// Game time of the latest tap. It starts at zero, so a tap within k_doubleTapMs of the
		/// start of game time also counts as a double tap.
		/// </summary>
		private TimeSpan _lastTap;

		public Cursor(ZombieGame game, Map map)
			: base(game)
		{
			_map = map;
			// The cursor starts in the middle of the map. Left at the corner, outside the playable
			// area, every move would cross its edge and the cursor could never leave.
			ForceMoveTo(new Vector2(map.GameSize.X, map.GameSize.Y) / 2);

			// The house is built at the origin, so its wall, floor and roof locations are offsets
			// that the tap handler later shifts by the cursor position. The sizes match the houses
			// of Maps.LoadLevelWithHouses: a tile of 1.5 by 2 entity sizes and a house of 3 by 2.5
			// tiles.
			var houseTileSize = new Vector2(Game.StandardEntitySize.X * 1.5f, Game.StandardEntitySize.Y * 2);
			var houseSize = houseTileSize * new Vector2(3, 2.5f);
			var houseEntities = new List<EntityDescription>();
			Maps.CreateHouse(houseEntities, Vector2.Zero, houseSize, houseTileSize, Direction.Down);

			// The order of this list is the order a double tap steps through. Each Entities list
			// holds templates whose locations are relative to the cursor.
			_brushes = new Selection<EntityBrush>(new List<EntityBrush>() {
				// Enemy reinforcement
				{
					new EntityBrush()
					{
						Label = "Enemy",
						Texture = Game.GameContent.GetFlipbook(AnimationId.Zombie, AnimationState.Idle, Direction.Down).Frames[0],
						Color = new Color(255, 200, 200),
						Entities = new List<EntityDescription>()
						{
							new EntityDescription(EntityType.AI)
							{
								Argument1 = 2 // enemy team
							}
						}
					}
				},
				// Ally reinforcement
				{
					new EntityBrush()
					{
						Label = "Ally",
						Texture = Game.GameContent.GetFlipbook(AnimationId.OldMan, AnimationState.Idle, Direction.Right).Frames[0],
						Color = new Color(200, 200, 255),
						Entities = new List<EntityDescription>()
						{
							new EntityDescription(EntityType.AI)
							{
								Argument1 = 1 // ally team
							}
						}
					}
				},
				// Player
				{
					new EntityBrush()
					{
						Label = "Player",
						Texture = Game.GameContent.GetFlipbook(AnimationId.HatMan, AnimationState.Attack, Direction.Down).Frames[0],
						Color = new Color(200, 200, 255),
						Entities = new List<EntityDescription>()
						{
							new EntityDescription(EntityType.Player)
						}
					}
				},
				// House placer
				{
					new EntityBrush()
					{
						Label = "House",
						Texture = Game.GameContent.GetTexture(TextureId.Wall),
						Color = Styles.GetColor(StyleId.EntityColor),
						Entities = houseEntities
					}
				},
				// Doodad
				{
					new EntityBrush()
					{
						Label = "Doodad",
						Texture = Game.GameContent.GetTexture(TextureId.Medkit),
						Color = Styles.GetColor(StyleId.ObstacleColor),
						Entities = new List<EntityDescription>
						{
							new EntityDescription(EntityType.Doodad)
							{
								// For the Doodad and Scenery brushes, Argument1 carries a texture
								// id as an int.
								Argument1 = (int)TextureId.Medkit
							}
						}
					}
				},
				// Scenery
				{
					new EntityBrush()
					{
						Label = "Scenery",
						Texture = Game.GameContent.GetTexture(TextureId.Bones, 0),
						Color = Styles.GetColor(StyleId.SceneryColor),
						Entities = new List<EntityDescription>
						{
							new EntityDescription(EntityType.Scenery)
							{
								Argument1 = (int)TextureId.Bones
							}
						}
					}
				},
				// Enemy spawn
				{
					new EntityBrush()
					{
						Label = "Enemy Spawn",
						Texture = Game.GameContent.GetTexture(TextureId.Tombstones, 0),
						Color = new Color(255, 200, 200),
						Entities = new List<EntityDescription>
						{
							new EntityDescription(EntityType.Spawn)
							{
								Argument1 = 2 // team 2
							}
						}
					}
				},
				// Ally spawn
				{
					new EntityBrush()
					{
						Label = "Ally Spawn",
						Texture = Game.GameContent.GetTexture(TextureId.Tombstones, 0),
						Color = new Color(200, 200, 255),
						Entities = new List<EntityDescription>
						{
							new EntityDescription(EntityType.Spawn)
							{
								Argument1 = 1 // team 1
							}
						}
					}
				},
				// Enemy damage field
				{
					new EntityBrush()
					{
						// Resizeable makes a placed field take the cursor's own Size instead of
						// the template's.
						Label = "Damage Enemy Field",
						Texture = Game.GameContent.GetTexture(TextureId.Empty),
						Color = new Color(255, 200, 200),
						Resizeable = true,
						Entities = new List<EntityDescription>
						{
							new EntityDescription(EntityType.DamageField)
							{
								Argument1 = 2
							}
						}
					}
				},
				// Ally damage field
				{
					new EntityBrush()
					{
						Label = "Damage Ally Field",
						Texture = Game.GameContent.GetTexture(TextureId.Empty),
						Color = new Color(200, 200, 255),
						Resizeable = true,
						Entities = new List<EntityDescription>
						{
							new EntityDescription(EntityType.DamageField)
							{
								Argument1 = 1
							}
						}
					}
				}
			});
			Incorporeal = true;
			// Painter must be a TextureEntityPainter before UpdateForCurrentBrush runs, because
			// that method casts it.
			Painter = new TextureEntityPainter(TextureId.Empty, StyleId.UITextShadow);
			Speed = 10;
			// A position off the map, so the first Update sees a change and scrolls the view to
			// the cursor.
			_lastScrolledPosition = new Vector2(-1, -1);

			UpdateForCurrentBrush();
		}

		public override void Update(GameTime gameTime)
		{
			var input = Game.Input;

			var direction = input.Direction;
			Move(direction);

			// A second tap as quick as InputState's double tap changes the brush instead: to the
			// previous one on the left half of the screen and to the next one on the right half.
			// The first tap has placed the old brush. Input.Attack can't tell, since with a
			// hand-to-hand player every tap is an attack.
			var doubleTap = input.MenuSelect && (gameTime.TotalGameTime - _lastTap).TotalMilliseconds < InputState.k_doubleTapMs;
			if (input.MenuSelect)
				_lastTap = gameTime.TotalGameTime;
			if (doubleTap)
			{
				// ClickLocation is compared with half the screen width. On an 800-wide screen, a
				// tap at x 300 goes back one brush and a tap at 500 goes forward.
				if (input.ClickLocation.X < Game.ScreenSize.X / 2)
					PreviousBrush();
				else
					NextBrush();
			}
			// create new entity
			else if (input.MenuSelect)
			{
				foreach (EntityDescription d in CurrentBrush.Entities)
				{
					// Cloning leaves the brush's templates at their relative locations for the
					// next tap. Adding Position then moves the copy: a house wall at (30, 0) lands
					// at (130, 50) with the cursor at (100, 50).
					var desc = (EntityDescription)d.Clone();
					desc.Location += Position;
					if(CurrentBrush.Resizeable)
						desc.Size = Size;

					MapHelper.ProcessEntityDescription(Game, gameTime, desc);
					_map.Entities.Add(desc);
				}
			}

			// Scrolling only on change leaves the view alone while the cursor stands still.
			if (Position != _lastScrolledPosition)
			{
				_lastScrolledPosition = Position;
				Game.ScrollIntoView(BoundingRectangle);
			}

			base.Update(gameTime);
		}

		public override void DrawOverlays(SpriteBatch spriteBatch, GameTime gameTime)
		{
			// The brush's own picture and colour fill the cursor, under its label and outline.
			Helpers.DrawFrame(spriteBatch, CurrentBrush.Texture, Game.TransformIntoScreenSpace(BoundingRectangle), CurrentBrush.Color);
			// The label sits 20 world units above Position before the transform to screen space.
			spriteBatch.DrawString(Game.GameContent.Font, CurrentBrush.Label, Game.TransformIntoScreenSpace(Position + new Vector2(0, -20)), Styles.GetColor(StyleId.UITextShadow));
			Helpers.DrawOutline(spriteBatch, Game, Game.TransformIntoScreenSpace(BoundingRectangle), 1, Styles.GetColor(StyleId.UITextShadow));

			base.DrawOverlays(spriteBatch, gameTime);
		}
		
		/// <summary>
		/// One placeable choice: what DrawOverlays shows for it (Label, Texture, Color) and the
		/// entity templates a tap adds.
		/// </summary>
		class EntityBrush
		{
			public string Label;
			public Frame Texture;
			public Color Color;
			public bool Resizeable = false;
			public List<EntityDescription> Entities = new List<EntityDescription>();
		}

		private Selection<EntityBrush> _brushes;

		private void NextBrush()
		{
			_brushes.Next();
			UpdateForCurrentBrush();
		}
		private void PreviousBrush()
		{
			_brushes.Previous();
			UpdateForCurrentBrush();
		}
		EntityBrush CurrentBrush { get { return _brushes.Current; } }

		/// <summary>
		/// Sets the painter colour to StyleId.UIColor. It runs at construction and after every
		/// brush change.
		/// </summary>
		private void UpdateForCurrentBrush()
		{
			var entityPainter = (TextureEntityPainter)Painter;
			entityPainter.Color = StyleId.UIColor;
		}
	}
}
