/*
 * Checks how each game type scores kills, ends the game and paces its spawns. Every test starts a
 * GameHarness, plays a game type and steps it until computer players appear. Kills are made
 * directly through TakeDamage rather than by aiming. The assertions then read game.Rules.Score,
 * GameState or DifficultyLevel. The difficulty test also edits the saved game's XML in isolated
 * storage and resumes it, so SaveGame must come before ResumeSavedGame.
 */
extern alias MonoGame;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Xml.Linq;
using MustEatBrains;
using Xunit;

namespace MustEatBrains.Tests
{
    public class RulesTests
    {
        /// <summary>
        /// Steps until a live computer player of the faction whose name starts so is in the game.
        /// </summary>
        private static AI WaitFor(GameHarness harness, Faction faction, string name)
        {
            AI found = null;
            // The assignment inside the lambda keeps the last match, so the caller gets the entity
            // that ended the wait. Health > 0 leaves out corpses that still carry the name.
            harness.StepUntil(() => (found = harness.Game.Entities.OfType<AI>().FirstOrDefault(a => a.Faction == faction && a.Health > 0 && a.Name.StartsWith(name))) != null);
            return found;
        }

        private static void Kill(ZombieGame game, LivingEntity victim, Entity killer)
        {
            // Every test here counts on 10 damage being enough to kill its target.
            victim.TakeDamage(game.LastKnownGameTime, killer, 10);
        }

        [Fact]
        public void UndeadModeScoresTheLivingWhoRiseAsUndead()
        {
            using (var harness = new GameHarness())
            {
                harness.Play(GameType.ZombieFFA);
                var game = harness.Game;
                Assert.Equal(Faction.Undead, game.Player.Faction);
                Assert.Equal(WeaponType.ZombieMelee, game.Player.PrimaryWeapon);

                // In ZombieFFA the player is undead, so killing another undead leaves the score at
                // 0.
                Kill(game, WaitFor(harness, Faction.Undead, "Spawn"), game.Player);
                Assert.Equal(0, game.Rules.Score);
                var living = WaitFor(harness, Faction.Living, "SP-Liv");
                Kill(game, living, game.Player);
                // Only the living count here: one living kill takes the score from 0 to 1.
                Assert.Equal(1, game.Rules.Score);

                // The corpse rises ten seconds later as an undead of the same name.
                harness.StepUntil(() => game.Entities.OfType<AI>().Any(a => a.Name == living.Name && a.Faction == Faction.Undead), 11 * 60);
            }
        }

        /// <summary>
        /// Two undead kills give 2, and one living kill then brings it back to 1, so an innocent
        /// costs one point.
        /// </summary>
        [Fact]
        public void LivingModeScoresTheUndeadAndLosesForInnocents()
        {
            using (var harness = new GameHarness())
            {
                harness.Play(GameType.LivingVsDead);
                var game = harness.Game;
                Assert.Equal(Faction.Living, game.Player.Faction);
                Assert.Equal(WeaponType.Pistol, game.Player.PrimaryWeapon);
                Assert.InRange(game.Player.Bullets, 1, 20);

                Kill(game, WaitFor(harness, Faction.Undead, "Spawn"), game.Player);
                Kill(game, WaitFor(harness, Faction.Undead, "Spawn"), game.Player);
                Assert.Equal(2, game.Rules.Score);
                Kill(game, WaitFor(harness, Faction.Living, "SP-Liv"), game.Player);
                Assert.Equal(1, game.Rules.Score);
            }
        }

        [Fact]
        public void DefenseScoresTheUndeadAndEndsWhenOneReachesTheObjective()
        {
            using (var harness = new GameHarness())
            {
                harness.Play(GameType.Defense);
                var game = harness.Game;
                // After one undead and one ally are killed, the score is 1.
                Kill(game, WaitFor(harness, Faction.Undead, "Enemy Spawn"), game.Player);
                Kill(game, WaitFor(harness, Faction.Living, "Ally"), game.Player);
                Assert.Equal(1, game.Rules.Score);

                // The player at the objective is no harm; an undead there ends the game.
                var objective = game.Entities.OfType<GameRulesObjective>().Single();
                game.Player.ForceMoveTo(objective.Position);
                harness.Step(2);
                Assert.Equal(GameState.Playing, game.GameState);
                WaitFor(harness, Faction.Undead, "Enemy Spawn").ForceMoveTo(objective.Position);
                harness.Step(2);
                Assert.Equal(GameState.GameOver, game.GameState);
            }
        }

        [Fact]
        public void ThePlayersDeathEndsTheGame()
        {
            using (var harness = new GameHarness())
            {
                harness.Play(GameType.LivingVsDead);
                var game = harness.Game;
                // The undead is only named as the killer; GameOver is checked with no step in
                // between.
                Kill(game, game.Player, WaitFor(harness, Faction.Undead, "Spawn"));
                Assert.Equal(GameState.GameOver, game.GameState);
            }
        }

        [Fact]
        public void AKillScoresOnceAndComputerPlayersSpareTheirOwnSide()
        {
            using (var harness = new GameHarness())
            {
                harness.Play(GameType.LivingVsDead);
                var game = harness.Game;
                // The step cap is 10, so three undead must already exist or spawn quickly.
                harness.StepUntil(() => game.Entities.OfType<AI>().Count(a => a.Faction == Faction.Undead) >= 3, 10);
                var undead = game.Entities.OfType<AI>().Where(a => a.Faction == Faction.Undead).ToList();

                // A second shot into the body is no second kill.
                Kill(game, undead[0], game.Player);
                // The second call hits a body already dead, and the score stays at 1.
                Kill(game, undead[0], game.Player);
                Assert.Equal(1, game.Rules.Score);

                int health = undead[1].Health;
                // One undead hurting another of its own faction leaves its health unchanged.
                undead[1].TakeDamage(game.LastKnownGameTime, undead[2], 1);
                Assert.Equal(health, undead[1].Health);
            }
        }

        [Fact]
        public void EnemiesComeFasterAndMoreAsTheDifficultyRises()
        {
            using (var harness = new GameHarness())
            {
                harness.Play(GameType.LivingVsDead);
                var game = harness.Game;
                var graveyard = game.Entities.OfType<SpawnArea>().First(s => s.Name == "SpawnTL");
                double easy, hard;
                // Four undead at once at level 1: the graveyards' next spawn is refused.
                harness.StepUntil(() => game.Entities.OfType<AI>().Count(a => a.Faction == Faction.Undead) == 4, 10);
                // Spawn's out parameter is always assigned, so easy is set even though this call
                // returns false.
                Assert.False(game.Rules.Spawn(game.LastKnownGameTime, graveyard, Faction.Undead, "Extra", out easy));
                // The kill leaves three undead alive and raises the score to 1, which the resumed
                // game must keep.
                Kill(game, game.Entities.OfType<AI>().First(a => a.Faction == Faction.Undead), game.Player);

                // A game saved after 65 seconds of play resumes with its score at level 3, where
                // eight undead may live at once.
                game.SaveGame();
                var store = IsolatedStorageFile.GetUserStoreForApplication();
                XDocument saved;
                using (var stream = store.OpenFile("GameState.xml", FileMode.Open))
                {
                    saved = XDocument.Load(stream);
                }
                // Single fails unless the save holds exactly one ElapsedTimeInSeconds element. The
                // resumed game's level comes from this rewritten value, not from the time actually
                // played.
                saved.Descendants("ElapsedTimeInSeconds").Single().Value = "65";
                // FileMode.Create truncates the file, so the edited document fully replaces the
                // old one.
                using (var stream = store.OpenFile("GameState.xml", FileMode.Create))
                {
                    saved.Save(stream);
                }
                Assert.True(game.ResumeSavedGame());
                Assert.IsType<LivingVsDeadGameRules>(game.Rules);
                int more = 0;
                // The loop runs until Spawn refuses. The three survivors plus five new spawns make
                // the eight undead that level 3 allows, and hard keeps the out value from the
                // final, refused call.
                while (game.Rules.Spawn(game.LastKnownGameTime, graveyard, Faction.Undead, "Extra", out hard))
                {
                    more++;
                }
                Assert.Equal(1, game.Rules.Score);
                Assert.Equal(3, game.Rules.DifficultyLevel);
                Assert.Equal(5, more);
                // The smaller out value at level 3 is the test's measure of enemies coming faster.
                Assert.True(hard < easy);
            }
        }
    }
}
