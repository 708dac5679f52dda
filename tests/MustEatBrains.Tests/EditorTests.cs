/*
 * Tests the map editor through simulated touches. Each test enters editor mode through the
 * harness, taps the screen centre to place the current brush, and changes brush with double taps
 * at a chosen x. The game keeps the chosen brush between taps, so the order of taps in a test
 * decides what each placement makes.
 */
extern alias MonoGame;
using System.Collections.Generic;
using System.Linq;
using MonoGame::Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using MustEatBrains;
using Xunit;

namespace MustEatBrains.Tests
{
    public class EditorTests
    {
        [Fact]
        public void EachBrushCanBeChosenAndPlaced()
        {
            using (var harness = new GameHarness())
            {
                harness.Play(GameType.MapEditor);
                // The brushes in their order; a double tap on the right half chooses the next.
                var placed = new[] { typeof(AI), typeof(AI), typeof(Player), typeof(Wall), typeof(PowerUp), typeof(Entity),
                                     typeof(SpawnArea), typeof(SpawnArea), typeof(DamageField), typeof(DamageField) };
                // Each pass snapshots the entities, places one brush at the centre, checks the new
                // entities, then double taps at x 600 to move on to the next brush.
                foreach (var type in placed)
                {
                    var before = harness.Game.Entities.ToList();
                    harness.Tap(400, 240);
                    // Except keeps only entities added by this tap, and Any also accepts a brush
                    // that adds several. The type name is the failure message.
                    Assert.True(harness.Game.Entities.Except(before).Any(e => e.GetType() == type), type.Name);
                    // The player steps aside, or it would pick up the pick-up placed under it.
                    harness.Game.Player?.ForceMoveTo(new Vector2(100, 1000));
                    // The null-conditional covers passes where the game has no player.
                    DoubleTap(harness, 600);
                }
            }
        }

        [Fact]
        public void DamageFieldHurtsThePlacedEnemy()
        {
            using (var harness = new GameHarness())
            {
                harness.Play(GameType.MapEditor);
                harness.Tap(400, 240);
                // Single fails if the first brush added anything but exactly one AI.
                var enemy = harness.Game.Entities.OfType<AI>().Single();
                Assert.Equal(Faction.Undead, enemy.Faction);
                int health = enemy.Health;

                // Back from the first brush, past the ally field, to the enemy field.
                DoubleTap(harness, 200);
                DoubleTap(harness, 200);
                // The field brush is placed at the same screen centre where the enemy was placed.
                harness.Tap(400, 240);
                // StepUntil fails the test if the enemy's health has not dropped within 60 frames.
                harness.StepUntil(() => enemy.Health < health, 60);
            }
        }

        [Fact]
        public void PlacedHouseWallsBlock()
        {
            using (var harness = new GameHarness())
            {
                harness.Play(GameType.MapEditor);
                // Three double taps move from brush index 0 to index 3, which is Wall in the order
                // listed in the first test.
                for (int i = 0; i < 3; i++)
                {
                    DoubleTap(harness, 600);
                }
                harness.Tap(400, 240);

                // Of the walls this brush adds, only the one named Wall-L is checked.
                var wall = harness.Game.Entities.OfType<Wall>().First(w => w.Name == "Wall-L");
                // The walker is never added to the game; it only serves to query movement.
                var walker = new Entity(harness.Game);
                // It starts 200 units left of the wall.
                walker.ForceMoveTo(wall.Position + new Vector2(-200, 0));
                List<Entity> colliding;
                // Moving onto the wall's own position must be refused, and the wall must be among
                // the colliders reported through the out list.
                Assert.False(walker.CanMoveTo(wall.Position, null, out colliding));
                Assert.Contains(wall, colliding);
            }
        }

        /// <summary>
        /// Two taps well within the double tap time.
        /// </summary>
        private static void DoubleTap(GameHarness harness, float x)
        {
            // The 20 frames wait out the same lock as the harness's Tap. Each tap is then down for
            // one frame and up for one, so the second press comes two frames after the first.
            harness.Step(20);
            for (int i = 0; i < 2; i++)
            {
                TouchPanel.Feed(true, new Vector2(x, 240));
                harness.Step();
                TouchPanel.Feed(false, new Vector2(x, 240));
                harness.Step();
            }
        }
    }
}
