/*
 * Builds the three playable levels as lists of entity descriptions, each placed by its top-left
 * corner and size in map units. Each loader creates its Map with a fresh list as Entities and then
 * keeps adding to that same list, so everything added after the Map is built still ends up in the
 * map. The loaders share three builders. CreateHouse lays out a walled house with a door, floor
 * and roof; AddGraveyard lays a team-2 spawn under rows of tombs; AddScatteredScenery fills the
 * map with jittered columns. CreateHouse is public and is also used by Cursor for its house brush.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
	public static class Maps
	{
		/// <summary>
		/// Lays out six houses in two rows of three, an enemy spawn, the player, four armed allies,
		/// four waypoints and an end objective. With an example standard size of 20 by 20, tiles
		/// are 30 by 40, houses 90 by 100 and the border 50 by 30. Row 1 houses start at x 50, 140
		/// and 230. Row 2 starts at y 130 with x 0, 90 and 230, which leaves a 50-wide gap before
		/// its last house.
		/// </summary>
		public static void LoadLevelWithHouses(Point standardEntitySize, out Map map)
		{
			Point gameSize = new Point(1200, 1200);

			var entities = new List<EntityDescription>();
			map = new Map
			{
				GameSize = gameSize,
				Entities = entities
			};

			#region graveyards
			// Only the Y of graveyardBottomRight is used here, so the enemy spawn sits in the
			// bottom-left corner. In the 20-unit example it is an 80 square at (0, 1120).
			Vector2 graveyardSize = new Vector2(standardEntitySize.X * 4, standardEntitySize.Y * 4);
			Vector2 graveyardBottomRight = new Vector2(gameSize.X - graveyardSize.X, gameSize.Y - graveyardSize.Y);
			#endregion

			#region start locations
			var playerTest = new Vector2(gameSize.X / 2 - standardEntitySize.X / 2, gameSize.Y / 2 - standardEntitySize.Y / 2);
			#endregion

			#region houses
			Vector2 houseTileSize = new Vector2(standardEntitySize.X * 1.5f, standardEntitySize.Y * 2);
			Vector2 houseSize = houseTileSize * new Vector2(3, 2.5f);
			Vector2 borderSize = new Vector2(standardEntitySize.X * 2.5f, standardEntitySize.Y * 1.5f);
			float topOfHome = 0;

			// row 1
			CreateHouse(entities, new Vector2(borderSize.X, topOfHome), houseSize, houseTileSize, Direction.Down);
			CreateHouse(entities, new Vector2(borderSize.X + houseSize.X * 1, topOfHome), houseSize, houseTileSize, Direction.Down);
			CreateHouse(entities, new Vector2(borderSize.X + houseSize.X * 2, topOfHome), houseSize, houseTileSize, Direction.Down);

			// row 2
			float topOfRow2 = topOfHome + houseSize.Y + borderSize.Y;
			CreateHouse(entities, new Vector2(0, topOfRow2), houseSize, houseTileSize, Direction.Down);
			CreateHouse(entities, new Vector2(houseSize.X * 1, topOfRow2), houseSize, houseTileSize, Direction.Down);
			CreateHouse(entities, new Vector2(borderSize.X + houseSize.X * 2, topOfRow2), houseSize, houseTileSize, Direction.Down);

			#endregion

			// enemy spawn
			entities.Add(new EntityDescription(EntityType.Spawn, "Enemy Spawn", new Vector2(0, graveyardBottomRight.Y), graveyardSize, 2));
			entities.Add(new EntityDescription(EntityType.Scenery, "Enemy Spawn", new Vector2(0, graveyardBottomRight.Y), graveyardSize, (int)TextureId.Tombstones, 1, 0));

			#region player
			// Only the X of playerTest is used. Y is the middle of the gap between the rows: 130 -
			// 15 = 115 in the example.
			entities.Add(new EntityDescription(EntityType.Player, "Player", new Vector2(playerTest.X, topOfRow2 - borderSize.Y / 2), Vector2.Zero));
			#endregion
			// allies
			entities.Add(new EntityDescription(EntityType.AI, "Ally1", new Vector2(borderSize.X + (houseSize.X * 0.7f), topOfHome + houseSize.Y * 0.75f), Vector2.Zero, 1, (int)WeaponType.Pistol));
			entities.Add(new EntityDescription(EntityType.AI, "Ally2", new Vector2(borderSize.X + (houseSize.X * 1.7f), topOfHome + houseSize.Y * 0.75f), Vector2.Zero, 1, (int)WeaponType.Rifle));
			entities.Add(new EntityDescription(EntityType.AI, "Ally3", new Vector2(houseSize.X * 0.7f, topOfRow2 + houseSize.Y * 0.25f), Vector2.Zero, 1, (int)WeaponType.Shotgun));
			entities.Add(new EntityDescription(EntityType.AI, "Ally4", new Vector2(houseSize.X * 1.7f, topOfRow2 + houseSize.Y * 0.75f), Vector2.Zero, 1, (int)WeaponType.Pistol));

			// waypoints
			var waypointSize = new Vector2(borderSize.X / 3, borderSize.Y / 2);
			// margin centres a waypoint in a cell of borderSize; in the example, waypoints are
			// about 16.7 by 15 with margins of about 16.7 and 7.5. Of the trailing numbers, the
			// first counts 1 to 4 and the second is one lower. WP1 lies below row 2 and WP4 in the
			// top-left corner.
			var margin = new Vector2((borderSize.X - waypointSize.X) / 2, (borderSize.Y - waypointSize.Y) / 2);
			entities.Add(new EntityDescription(EntityType.Waypoint, "WP1", new Vector2(margin.X + houseSize.X * 2, margin.Y + topOfRow2 + houseSize.Y + borderSize.Y / 2), waypointSize, 1, 0, 2));
			entities.Add(new EntityDescription(EntityType.Waypoint, "WP2", new Vector2(margin.X + houseSize.X * 2, margin.Y + topOfRow2 - houseTileSize.Y / 2), waypointSize, 2, 1, 2));
			entities.Add(new EntityDescription(EntityType.Waypoint, "WP3", new Vector2(margin.X + 0, margin.Y + topOfRow2 - houseTileSize.Y / 2), waypointSize, 3, 2, 2));
			entities.Add(new EntityDescription(EntityType.Waypoint, "WP4", new Vector2(margin.X + 0, margin.Y + 0), waypointSize, 4, 3, 2));

			#region objectives
			// The End objective covers the same border-sized cell at the origin that WP4 is
			// centred in.
			entities.Add(new EntityDescription(EntityType.GameRulesObjective, "End", new Vector2(0, 0), borderSize));
			#endregion
		}


		/// <summary>
		/// A 640-square level with graveyards in the top-left and bottom-right corners. It also has
		/// living spawns outside the side edges, a waypoint covering the map inset by one entity
		/// size, a centred player, a horizon band above the map and four layers of scattered
		/// plants.
		/// </summary>
		public static void LoadZombieFFALevel(Point standardEntitySize, out Map map)
		{
			Point gameSize = new Point(640, 640);

			var entities = new List<EntityDescription>();
			map = new Map();
			map.GameSize = gameSize;
			map.Entities = entities;
			// The horizon height scales 250 by the map width over 800 in float, then truncates: a
			// width of 640 gives 200.
			map.HorizonSize = (int)((map.GameSize.X / 800f) * 250);

			Vector2 graveyardSize = new Vector2(standardEntitySize.X * 3, standardEntitySize.Y * 3);
			Vector2 graveyardTopLeft = new Vector2(0, 0);
			Vector2 graveyardBottomRight = new Vector2(gameSize.X - graveyardSize.X, gameSize.Y - graveyardSize.Y);

			// start locations
			var playerTest = new Vector2(gameSize.X / 2 - standardEntitySize.X / 2, gameSize.Y / 2 - standardEntitySize.Y / 2);

			#region graveyards
			AddGraveyard(entities, graveyardTopLeft, graveyardSize, standardEntitySize.Y, "TL");
			AddGraveyard(entities, graveyardBottomRight, graveyardSize, standardEntitySize.Y, "BR");
			#endregion

			// living spawns
			entities.Add(new EntityDescription(EntityType.Spawn, "SP-Liv-L", new Vector2(0 - graveyardSize.X, 0), new Vector2(graveyardSize.X, gameSize.Y), 1));
			// The left living strip starts one graveyard width left of x 0 and the right one
			// starts at the map width, so both run the full height outside the map.
			entities.Add(new EntityDescription(EntityType.Spawn, "SP-Liv-R", new Vector2(gameSize.X, 0), new Vector2(graveyardSize.X, gameSize.Y), 1));
			entities.Add(new EntityDescription(EntityType.Waypoint, "WP-Liv", new Vector2(standardEntitySize.X, standardEntitySize.Y), new Vector2(gameSize.X - standardEntitySize.X * 2, gameSize.Y - standardEntitySize.Y * 2), 1, 0, 1));
			// player
			entities.Add(new EntityDescription(EntityType.Player, "Player", new Vector2(playerTest.X, playerTest.Y), Vector2.Zero));

			// Both horizon layers cover the same band, from y -HorizonSize up to 0, directly above
			// the map. They differ only in texture and style colour.
			entities.Add(new EntityDescription(EntityType.Scenery, "Horizon", new Vector2(0, -map.HorizonSize), new Vector2(gameSize.X, map.HorizonSize), (int)TextureId.HorizonBase, 0, 0, StyleId.BackgroundColor));
			entities.Add(new EntityDescription(EntityType.Scenery, "Horizon", new Vector2(0, -map.HorizonSize), new Vector2(gameSize.X, map.HorizonSize), (int)TextureId.Horizon, 0, 0, StyleId.SceneryColor));
			entities.Add(new EntityDescription(EntityType.Scenery, "Grass", new Vector2(0, 0), Helpers.VectorFromPoint(gameSize), (int)TextureId.Grass, 1, 0, StyleId.GroundCoverColor));

			#region scenery
			// Only trees are obstacles, and only small plants are not foreground. All four layers
			// use 30 by 15 pieces, with spans from 300 by 125 down to 150 by 80.
			AddScatteredScenery(entities, gameSize, new Vector2(30, 15), new Vector2(200, 200), 0.5f, TextureId.Trees, true, true, "Trees");
			AddScatteredScenery(entities, gameSize, new Vector2(30, 15), new Vector2(300, 125), 0.5f, TextureId.LargePlants, true, false, "LargePlants");
			AddScatteredScenery(entities, gameSize, new Vector2(30, 15), new Vector2(200, 100), 0.5f, TextureId.MediumPlants, true, false, "MediumPlants");
			AddScatteredScenery(entities, gameSize, new Vector2(30, 15), new Vector2(150, 80), 0.5f, TextureId.SmallPlants, false, false, "SmallPlants");

			#endregion
		}

		/// <summary>
		/// Fills the map with columns every averageSpan.X. Within a column, y starts near zero and
		/// steps by a draw between minSpan.Y and maxSpan.Y, and each piece's x is nudged by
		/// averageSpan.X minus a draw in the X range. For a span of 200 and variance 0.5 the bounds
		/// are 150 and 250, so steps run 150 to 250 and nudges -50 to 50. minSpan stays positive
		/// only while averageSpan is positive and variance is below 2.
		/// </summary>
		static private void AddScatteredScenery(List<EntityDescription> entities, Point gameSize, Vector2 size, Vector2 averageSpan, float variance, TextureId texture, bool foreground, bool obstacle, string friendlyName)
		{
			Vector2 varianceRange = (averageSpan * variance);
			Vector2 minSpan = averageSpan - varianceRange * 0.5f;
			Vector2 maxSpan = averageSpan + varianceRange * 0.5f;

			int xIndex = 0;
			int yIndex = 0;
			for (float x = 0; x < gameSize.X; x += averageSpan.X)
			{
				for (float y = averageSpan.Y - Helpers.RandomInRange(minSpan.Y, maxSpan.Y); y < gameSize.Y; y += Helpers.RandomInRange(minSpan.Y, maxSpan.Y))
				{
					float xVariance = averageSpan.X - Helpers.RandomInRange(minSpan.X, maxSpan.X);
					entities.Add(new EntityDescription(obstacle ? EntityType.Obstacle : EntityType.Scenery, string.Format("{0}{1}-{2}", friendlyName, xIndex, yIndex), new Vector2(x + xVariance, y), size, (int)texture, 0, foreground ? 1 : 0, obstacle ? StyleId.ObstacleColor : StyleId.SceneryColor));
					// yIndex isn't reset per column, so it counts every piece and each generated
					// name is distinct.
					yIndex++;
				}
				xIndex++;
			}
		}

		/// <summary>
		/// Adds a team-2 spawn over the whole area, then tomb rows of rowHeight from the top while
		/// a row's top is still inside the area. If size.Y isn't a multiple of rowHeight, the last
		/// row extends past the bottom: an area 100 high with 32-high rows gives rows at 0, 32, 64
		/// and 96.
		/// </summary>
		static private void AddGraveyard(List<EntityDescription> entities, Vector2 position, Vector2 size, float rowHeight, string name)
		{
			entities.Add(new EntityDescription(EntityType.Spawn, "Spawn" + name, position, size, 2));
			for (float y = position.Y; y < position.Y + size.Y; y += rowHeight)
				entities.Add(new EntityDescription(EntityType.Scenery, "Tomb" + name, new Vector2(position.X, y), new Vector2(size.X, rowHeight), (int)TextureId.Tombstones, 1, 1));
		}


		/// <summary>
		/// The same layout as LoadZombieFFALevel, but with a graveyard in each of the four corners
		/// and only small plants, at 20 by 10.
		/// </summary>
		static public void LoadLivingVsDeadLevel(Point standardEntitySize, out Map map)
		{
			Point gameSize = new Point(640, 640);

			var entities = new List<EntityDescription>();
			map = new Map
			{
				GameSize = gameSize,
				Entities = entities
			};
			map.HorizonSize = (int)((map.GameSize.X / 800f) * 250);

			#region graveyards
			Vector2 graveyardSize = new Vector2(standardEntitySize.X * 3, standardEntitySize.Y * 3);
			Vector2 graveyardBottomRight = new Vector2(gameSize.X - graveyardSize.X, gameSize.Y - graveyardSize.Y);
			Vector2 graveyardTopLeft = new Vector2(0, 0);
			// Each corner takes its X and Y from either graveyardTopLeft or graveyardBottomRight.
			// The names TL, BL, BR and TR end up in the spawn and tomb names.
			AddGraveyard(entities, new Vector2(graveyardTopLeft.X, graveyardTopLeft.Y), graveyardSize, standardEntitySize.Y, "TL");
			AddGraveyard(entities, new Vector2(graveyardTopLeft.X, graveyardBottomRight.Y), graveyardSize, standardEntitySize.Y, "BL");
			AddGraveyard(entities, new Vector2(graveyardBottomRight.X, graveyardBottomRight.Y), graveyardSize, standardEntitySize.Y, "BR");
			AddGraveyard(entities, new Vector2(graveyardBottomRight.X, graveyardTopLeft.Y), graveyardSize, standardEntitySize.Y, "TR");
			#endregion

			#region start locations
			var playerTest = new Vector2(gameSize.X / 2 - standardEntitySize.X / 2, gameSize.Y / 2 - standardEntitySize.Y / 2);
			#endregion

			// living spawns
			entities.Add(new EntityDescription(EntityType.Spawn, "SP-Liv-L", new Vector2(0 - graveyardSize.X, 0), new Vector2(graveyardSize.X, gameSize.Y), 1));
			entities.Add(new EntityDescription(EntityType.Spawn, "SP-Liv-R", new Vector2(gameSize.X, 0), new Vector2(graveyardSize.X, gameSize.Y), 1));
			entities.Add(new EntityDescription(EntityType.Waypoint, "WP-Liv", new Vector2(standardEntitySize.X, standardEntitySize.Y), new Vector2(gameSize.X - standardEntitySize.X * 2, gameSize.Y - standardEntitySize.Y * 2), 1, 0, 1));

			// player
			entities.Add(new EntityDescription(EntityType.Player, "Player", new Vector2(playerTest.X, playerTest.Y), Vector2.Zero));

			#region map

			entities.Add(new EntityDescription(EntityType.Scenery, "Horizon", new Vector2(0, -map.HorizonSize), new Vector2(gameSize.X, map.HorizonSize), (int)TextureId.HorizonBase, 0, 0, StyleId.BackgroundColor));
			entities.Add(new EntityDescription(EntityType.Scenery, "Horizon", new Vector2(0, -map.HorizonSize), new Vector2(gameSize.X, map.HorizonSize), (int)TextureId.Horizon, 0, 0, StyleId.SceneryColor));
			entities.Add(new EntityDescription(EntityType.Scenery, "Grass", new Vector2(0, 0), Helpers.VectorFromPoint(gameSize), (int)TextureId.Grass, 1, 0, StyleId.GroundCoverColor));
			
			AddScatteredScenery(entities, gameSize, new Vector2(20, 10), new Vector2(150, 80), 0.5f, TextureId.SmallPlants, false, false, "SmallPlants");

			#endregion
		}

		/// <summary>
		/// Lays a ring of wall tiles around the house area, with one door tile on the doorPosition
		/// side, then a floor and a roof. Take tiles of 30 by 40 and a house of 90 by 100 at the
		/// origin: bottomRightTile is (60, 60). That gives one middle tile at x 30 on the top and
		/// bottom, and one at y 40 on each side. The bottom row at y 60 overlaps that side tile by
		/// half a tile.
		/// </summary>
		static public void CreateHouse(List<EntityDescription> entities, Vector2 topLeft, Vector2 size, Vector2 tileSize, Direction doorPosition)
		{
			var bottomRight = topLeft + size;

			var wallTopLeft = topLeft + tileSize;
			// The top-left of the bottom-right tile: its X is the right column of the house and its
			// Y is the bottom row.
			var bottomRightTile = bottomRight - tileSize;

			// corners
			entities.Add(new EntityDescription(EntityType.Wall, "Wall-TL", topLeft, tileSize, (int)WallPiece.TopLeft, (int)WallType.Window));
			entities.Add(new EntityDescription(EntityType.Wall, "Wall-TR", new Vector2(bottomRightTile.X, topLeft.Y), tileSize, (int)WallPiece.TopRight, (int)WallType.Window));
			entities.Add(new EntityDescription(EntityType.Wall, "Wall-BL", new Vector2(topLeft.X, bottomRightTile.Y), tileSize, (int)WallPiece.BottomLeft, (int)WallType.Window));
			entities.Add(new EntityDescription(EntityType.Wall, "Wall-BR", bottomRightTile, tileSize, (int)WallPiece.BottomRight, (int)WallType.Window));
			// door
			float doorSize = 0.5f;
			// The door is the tile whose start falls in the tile-sized range ending at the house
			// midpoint. In the example doorTopLeft is (15, 10), so the x range 15 to 45 picks the
			// tile at 30 and the y range 10 to 50 picks the tile at 40.
			Vector2 doorTopLeft = topLeft + new Vector2(size.X * doorSize - tileSize.X, size.Y * doorSize - tileSize.Y);
			Vector2 doorBottomRight = doorTopLeft + tileSize;
			// top and bottom
			for (float x = wallTopLeft.X; x < bottomRightTile.X; x += tileSize.X)
			{
				var isDoor = x >= doorTopLeft.X && x < doorBottomRight.X;
				var topType = (isDoor && doorPosition == Direction.Up) ? WallType.Door : WallType.Window;
				var bottomType = (isDoor && doorPosition == Direction.Down) ? WallType.Door : WallType.Window;
				entities.Add(new EntityDescription(EntityType.Wall, "Wall-T", new Vector2(x, topLeft.Y), tileSize, (int)WallPiece.Top, (int)topType));
				entities.Add(new EntityDescription(EntityType.Wall, "Wall-B", new Vector2(x, bottomRightTile.Y), tileSize, (int)WallPiece.Bottom, (int)bottomType));
			}
			// left and right
			for (float y = wallTopLeft.Y; y < bottomRightTile.Y; y += tileSize.Y)
			{
				var isDoor = y >= doorTopLeft.Y && y < doorBottomRight.Y;
				var leftType = (isDoor && doorPosition == Direction.Left) ? WallType.Door : WallType.Window;
				var rightType = (isDoor && doorPosition == Direction.Right) ? WallType.Door : WallType.Window;
				entities.Add(new EntityDescription(EntityType.Wall, "Wall-L", new Vector2(topLeft.X, y), tileSize, (int)WallPiece.Left, (int)leftType));
				entities.Add(new EntityDescription(EntityType.Wall, "Wall-R", new Vector2(bottomRightTile.X, y), tileSize, (int)WallPiece.Right, (int)rightType));
			}
			
			// floor
			Vector2 floorTopLeft = new Vector2(topLeft.X, topLeft.Y + (tileSize.Y * 0.9f));
			// The floor starts 0.9 of a tile below the top and is one tile shorter than the house,
			// running from y 36 to 96 in the example. The roof covers the same strip extended one
			// tile upward, from y -4.
			Vector2 floorSize = size - new Vector2(0, tileSize.Y * 1f);
			entities.Add(new EntityDescription(EntityType.Scenery, "Floor", floorTopLeft, floorSize, (int)TextureId.WoodFloor));
			entities.Add(new EntityDescription(EntityType.Roof, "Roof", floorTopLeft - new Vector2(0,tileSize.Y), floorSize + new Vector2(0, tileSize.Y) ));
		}
	}
}
