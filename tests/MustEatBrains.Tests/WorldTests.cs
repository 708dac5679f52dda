/*
 * Checks what each game type's map loads. The checks count named entities, spawn areas, AI,
 * waypoints and objectives right after play starts, and confirm that spawns produce undead. They
 * also follow pooled temporary effects (blood, tracers, holes, bones, speech bubbles) from
 * creation through expiry to reuse by the TemporaryEntityCache. Most counts match on name prefixes
 * through Named, so renaming a map entity changes these results.
 */
extern alias MonoGame;
using System.Collections.Generic;
using System.Linq;
using MonoGame::Microsoft.Xna.Framework;
using MustEatBrains;
using Xunit;

namespace MustEatBrains.Tests
{
    public class WorldTests
    {
        /// <summary>
        /// Entities without a name are skipped. Because matching is by prefix, "Spawn" also matches
        /// any name that begins with it.
        /// </summary>
        private static List<Entity> Named(ZombieGame game, string prefix)
        {
            return game.Entities.Where(e => e.Name != null && e.Name.StartsWith(prefix)).ToList();
        }

        /// <summary>
        /// Each graveyard is expected to have three tombs: ZombieFFA's 2 graveyards give 6, and
        /// LivingVsDead's 4 give 12.
        /// </summary>
        [Theory]
        [InlineData(GameType.ZombieFFA, 2)]
        [InlineData(GameType.LivingVsDead, 4)]
        public void UndeadAndLivingMapsLoadWithTheirLevel(GameType gameType, int graveyards)
        {
            using (var harness = new GameHarness())
            {
                harness.Play(gameType);
                var game = harness.Game;

                Assert.Equal(gameType, game.GameType);
                Assert.Equal(new Point(640, 640), game.GameSize);
                Assert.Equal(1.25f, game.DrawScale);
                Assert.Equal(2, Named(game, "Horizon").Count);
                Assert.Single(Named(game, "Grass"));
                Assert.Equal(graveyards, Named(game, "Spawn").OfType<SpawnArea>().Count());
                Assert.Equal(graveyards * 3, Named(game, "Tomb").Count);
                Assert.Equal(2, Named(game, "SP-Liv").OfType<SpawnArea>().Count());
                Assert.Single(game.Entities.OfType<AIWaypoint>());
                Assert.Contains(game.Player, game.Entities);
                Assert.True(game.Player.Health > 0);
                // No scattered plants, and the graveyards spawn undead.
                Assert.Empty(Named(game, "SmallPlants"));
                // Everything whose name starts with "Spawn" and is an AI must be undead once the
                // first has appeared within ten steps.
                harness.StepUntil(() => Named(game, "Spawn").OfType<AI>().Any(), 10);
                Assert.All(Named(game, "Spawn").OfType<AI>(), ai => Assert.Equal(Faction.Undead, ai.Faction));
            }
        }

        [Fact]
        public void DefenseMapHasItsHousesAlliesWaypointsAndObjective()
        {
            using (var harness = new GameHarness())
            {
                harness.Play(GameType.Defense);
                var game = harness.Game;

                // 6 * 8 = 48 walls, alongside six floors and six roofs.
                Assert.Equal(6 * 8, game.Entities.OfType<Wall>().Count());
                Assert.Equal(6, Named(game, "Floor").Count);
                Assert.Equal(6, Named(game, "Roof").Count);
                Assert.Single(Named(game, "Enemy Spawn").OfType<SpawnArea>());
                // Only living allies that carry a weapon count toward the four.
                Assert.Equal(4, Named(game, "Ally").OfType<AI>().Count(ai => ai.Faction == Faction.Living && ai.PrimaryWeapon != WeaponType.Unarmed));
                Assert.Equal(4, game.Entities.OfType<AIWaypoint>().Count());
                Assert.Single(game.Entities.OfType<GameRulesObjective>());
                Assert.True(game.Player.Health > 0);
            }
        }

        [Fact]
        public void EditorMapIsEmptyButForItsCursor()
        {
            using (var harness = new GameHarness())
            {
                harness.Play(GameType.MapEditor);
                var game = harness.Game;
                // Assert.Single both checks that there is a single entity and returns it, so the
                // type check applies to that lone cursor.
                Assert.IsType<Cursor>(Assert.Single(game.Entities));
                Assert.Null(game.Player);

                // A spawn placed there spawns.
                MapHelper.ProcessEntityDescription(game, game.LastKnownGameTime, new EntityDescription(EntityType.Spawn) { Argument1 = 2 });
                // The spawn must produce an AI within ten steps even though the editor has no
                // player.
                harness.StepUntil(() => game.Entities.OfType<AI>().Any(), 10);
            }
        }

        [Fact]
        public void TemporaryEffectsAppearAndGoAfterTheirTime()
        {
            using (var harness = new GameHarness())
            {
                harness.Play(GameType.LivingVsDead);
                var game = harness.Game;
                harness.StepUntil(() => game.Entities.OfType<AI>().Any(), 10);
                var body = game.Entities.OfType<AI>().First();
                // Nothing else walks, shoots or spawns, so no other effect takes the pooled ones.
                foreach (var other in game.Entities.Where(e => (e is AI && e != body) || e is SpawnArea).ToList())
                {
                    game.RemoveEntity(other);
                }

                body.TakeDamage(game.LastKnownGameTime, game.Player, 10);
                game.TemporaryEntityCache.CreateBulletTracer(game.LastKnownGameTime, Vector2.Zero, new Vector2(100, 50));
                Assert.Single(Named(game, "Blood"));
                var tracer = Assert.Single(Named(game, "Tracer"));

                // A tracer lasts a fifth of a second and goes back to the cache for the next effect.
                harness.Step(20);
                // Once its time is up, the tracer leaves the entity list but stays in the cache.
                Assert.DoesNotContain(tracer, game.Entities);
                game.TemporaryEntityCache.CreateHole(game.LastKnownGameTime, new Rectangle(0, 0, 10, 10));
                // The hole reuses the same pooled object, which is why the old tracer reference is
                // back in the list.
                Assert.Contains(tracer, game.Entities);

                // The body fades for two seconds after eight, then leaves bones.
                harness.Step(9 * 60);
                Assert.Contains(body, game.Entities);
                Assert.Empty(Named(game, "Bones"));
                harness.StepUntil(() => !game.Entities.Contains(body), 90);
                Assert.Single(Named(game, "Bones"));
                // The blood from the kill is still there after the body turns to bones.
                Assert.Single(Named(game, "Blood"));

                // A speech bubble handed back leaves neither its icon nor its speaker to the
                // effect that reuses it.
                game.TemporaryEntityCache.CreateSpeechBubble(game.LastKnownGameTime, game.Player, TextureId.Brains);
                var bubble = Assert.Single(Named(game, "SpeechBrains"));
                // The bubble must expire within 150 steps before it can be reused.
                harness.StepUntil(() => !game.Entities.Contains(bubble), 150);
                game.TemporaryEntityCache.CreateHole(game.LastKnownGameTime, new Rectangle(0, 0, 10, 10));
                harness.Step();
                Assert.Contains(bubble, game.Entities);
                // After reuse as a hole, the object has no overlay painter and sits at the origin,
                // so nothing from the bubble carries over.
                Assert.Null(bubble.OverlayPainter);
                Assert.Equal(Vector2.Zero, bubble.Position);
            }
        }
    }
}
