/*
 * Each test builds a scene with PlayAlone, adds entities at world positions with Place or
 * PlaceWaypoint, and drives the player with taps converted from world to screen positions. Checks
 * measure entity centres taken from bounding rectangles. Effects are awaited with StepUntil, which
 * fails the test at its frame limit. Several tests step fixed frame counts between actions, and
 * their outcomes depend on those counts and on the spacing of taps.
 */
extern alias MonoGame;
using System;
using System.Linq;
using MonoGame::Microsoft.Xna.Framework;
using MustEatBrains;
using Xunit;

namespace MustEatBrains.Tests
{
    /// <summary>
    /// The player, the AI and the pick-ups, played on the defense map with its allies and spawns
    /// taken away, so only what a test places acts.
    /// </summary>
    public class PlayerTests
    {
        [Fact]
        public void PlayerWalksWhereTheFingerPresses()
        {
            using (var harness = PlayAlone())
            {
                var player = harness.Game.Player;
                var start = Center(player);
                var screen = harness.Game.TransformIntoScreenSpace(start);

                // The finger is held 200 pixels right of the player on screen for 30 frames.
                harness.Hold(screen.X + 200, screen.Y, 30);

                // The player must end more than 40 units right of its start and within 2 units of
                // its starting height.
                Assert.True(Center(player).X - start.X > 40);
                Assert.InRange(Center(player).Y - start.Y, -2, 2);
                Assert.Contains(harness.Game.Entities, e => e.Name == "FP:L");

                // Wherever it goes, the view follows.
                player.ForceMoveTo(new Vector2(600, 1100));
                harness.Step();
                // After a jump to (600, 1100), one frame must bring the player back into screen
                // rows 0 to 480.
                Assert.InRange(harness.Game.TransformIntoScreenSpace(Center(player)).Y, 0, 480);
            }
        }

        [Fact]
        public void WithClickToMovePlayerWalksToTheTappedPlace()
        {
            using (var harness = PlayAlone(clickToMove: true))
            {
                var player = harness.Game.Player;
                // The target is 150 units right of the player's centre.
                var place = Center(player) + new Vector2(150, 0);

                Tap(harness, place);
                Assert.Contains(harness.Game.Entities, e => e.Name == "Ping");

                // The player is within reach once its centre is no further from the target than
                // one Speed.
                harness.StepUntil(() => Vector2.Distance(Center(player), place) <= player.Speed, 120);
                // Ten more frames check that it stays there rather than moving on.
                harness.Step(10);
                Assert.True(Vector2.Distance(Center(player), place) <= player.Speed);
            }
        }

        [Fact]
        public void PlayerKillsAnEnemyHandToHand()
        {
            using (var harness = PlayAlone())
            {
                // The zombie is placed 30 right and 20 up from the player's centre, within reach
                // of a hand attack.
                var zombie = Place(harness, new AI(harness.Game, AIProfileType.Zombie), Center(harness.Game.Player) + new Vector2(30, -20));

                Tap(harness, Center(zombie));
                // One blow leaves the zombie at 1 health.
                Assert.Equal(1, zombie.Health);
                // The second blow comes 70 frames later.
                harness.Step(70);
                Tap(harness, Center(zombie));

                Assert.Equal(AnimationState.Death, zombie.AnimationState);
            }
        }

        [Fact]
        public void PlayerShootsUntilOutOfBulletsThenFightsHandToHand()
        {
            using (var harness = PlayAlone())
            {
                var player = harness.Game.Player;
                player.PrimaryWeapon = WeaponType.Pistol;
                player.Bullets = 2;
                // Invincibility for 60 seconds keeps the zombie from ending the test early.
                player.BecomeInvincible(harness.Game.LastKnownGameTime, TimeSpan.FromSeconds(60));
                var zombie = Place(harness, new AI(harness.Game, AIProfileType.Zombie), Center(player) + new Vector2(250, -20));

                // A shot at nothing leaves a hole.
                DoubleTap(harness, Center(player) - new Vector2(100, 0));
                // The double tap 100 units left of the player fires one shot, so bullets go from 2
                // to 1.
                Assert.Equal(1, player.Bullets);
                Assert.Contains(harness.Game.Entities, e => e.Name == "Hole");

                harness.Step(130);
                // The last bullet hits the zombie 250 units away and leaves it at 1 health.
                DoubleTap(harness, Center(zombie));
                Assert.Equal(0, player.Bullets);
                Assert.Equal(1, zombie.Health);

                harness.Step(70);
                // With no bullets, the player waits for the zombie to come within 50 units before
                // striking by hand.
                harness.StepUntil(() => Vector2.Distance(Center(zombie), Center(player)) < 50, 300);
                Tap(harness, Center(zombie));
                Assert.Equal(AnimationState.Death, zombie.AnimationState);
                // Bullets stay at 0 after the blow, so it was fought by hand.
                Assert.Equal(0, player.Bullets);

                // An automatic weapon fires on while the finger stays down after a double tap.
                player.PrimaryWeapon = WeaponType.AssaultRifle;
                // The assault rifle starts with 10 bullets.
                player.Bullets = 10;
                harness.Step(70);
                // The aim is 150 units above the player.
                var aim = harness.Game.TransformIntoScreenSpace(Center(player) - new Vector2(0, 150));
                // The Tap is the first tap. Hold's press, two frames later, is the second, and it
                // is held for 90 frames.
                Tap(harness, Center(player) - new Vector2(0, 150));
                harness.Hold(aim.X, aim.Y, 90);
                // At most 8 bullets may remain, so the held finger fired at least twice.
                Assert.InRange(player.Bullets, 0, 8);
            }
        }

        [Fact]
        public void PlayerLosesHealthToEnemiesDiesAndStops()
        {
            using (var harness = PlayAlone())
            {
                var player = harness.Game.Player;
                // One zombie stands close to the player's right and a fat zombie 70 to its left.
                // Nothing else acts.
                Place(harness, new AI(harness.Game, AIProfileType.Zombie), Center(player) + new Vector2(30, -20));
                Place(harness, new AI(harness.Game, AIProfileType.FatZombie), Center(player) - new Vector2(70, 20));

                // The first wound must come within 120 frames, and death within a further 600.
                harness.StepUntil(() => player.Health < 5, 120);
                harness.StepUntil(() => player.Health <= 0, 600);
                Assert.Equal(AnimationState.Death, player.AnimationState);

                var dead = player.Position;
                var screen = harness.Game.TransformIntoScreenSpace(Center(player));
                // A 30-frame hold 150 pixels below the dead player must not move it.
                harness.Hold(screen.X, screen.Y + 150, 30);
                Assert.Equal(dead, player.Position);
            }
        }

        [Fact]
        public void UndeadChaseTheNearestLivingWhoFlee()
        {
            using (var harness = PlayAlone())
            {
                // The zombie is 150 units from the near human at x 450 and 250 from the far one at
                // x 850.
                var zombie = Place(harness, new AI(harness.Game, AIProfileType.Zombie), new Vector2(600, 1000));
                var near = Place(harness, new AI(harness.Game, AIProfileType.UnarmedHuman), new Vector2(450, 1000));
                var far = Place(harness, new AI(harness.Game, AIProfileType.UnarmedHuman), new Vector2(850, 1000));

                harness.Step(30);

                // After 30 frames the zombie must have moved at least 10 units left. Each human
                // must have moved 10 units further away from it.
                Assert.True(zombie.Position.X < 590, "the zombie goes for the nearer of the living");
                Assert.True(near.Position.X < 440 && far.Position.X > 860, "the unarmed run from it");
                Assert.Contains(harness.Game.Entities, e => e.Name == "SpeechBrains");
            }
        }

        [Fact]
        public void ATargetComingBackIntoSightIsNotGreetedAgain()
        {
            using (var harness = PlayAlone())
            {
                // The zombie starts 300 units right of the player. Moving it SightRange further
                // puts it 300 plus SightRange away, beyond that range.
                var near = Center(harness.Game.Player) + new Vector2(300, 0);
                var zombie = Place(harness, new AI(harness.Game, AIProfileType.Zombie), near);
                harness.Step();
                zombie.ForceMoveTo(near + new Vector2(AI.SightRange, 0));
                harness.Step();
                zombie.ForceMoveTo(near);
                harness.Step();

                // After it returns, only the first speech bubble may exist.
                Assert.Single(harness.Game.Entities, e => e.Name == "SpeechBrains");
            }
        }

        [Fact]
        public void ArmedLivingFightTheUndead()
        {
            using (var harness = PlayAlone())
            {
                // The brawler starts above-left of the zombie and the gunman below-left, both at x
                // 550.
                var zombie = Place(harness, new AI(harness.Game, AIProfileType.Zombie), new Vector2(800, 1050));
                var brawler = Place(harness, new AI(harness.Game, AIProfileType.BrawlerHuman), new Vector2(550, 980));
                var gunman = Place(harness, new AI(harness.Game, AIProfileType.PistolHuman), new Vector2(550, 1120));

                harness.Step(20);
                // In 20 frames the brawler must move more than 10 units toward the zombie.
                Assert.True(brawler.Position.X > 560, "the brawler closes in");

                harness.StepUntil(() => zombie.Health <= 0, 300);
                // The gunman must stay exactly where placed while the zombie dies.
                Assert.Equal(new Vector2(550, 1120), gunman.Position);
            }
        }

        [Fact]
        public void WithNothingInSightTheyFollowTheirWaypointsInOrder()
        {
            using (var harness = PlayAlone())
            {
                // Waypoint 7 needs 0, and waypoint 8 needs 7. Waypoint 9 needs 3, which no
                // waypoint here has, and the walker is expected to end at 8 rather than 9.
                var first = PlaceWaypoint(harness, 7, 0, new Vector2(900, 900));
                var second = PlaceWaypoint(harness, 8, 7, new Vector2(300, 1100));
                PlaceWaypoint(harness, 9, 3, new Vector2(900, 1100));
                var walker = Place(harness, new AI(harness.Game, AIProfileType.UnarmedHuman), new Vector2(600, 1100));

                // The walker starts at (600, 1100). It must reach the centre of waypoint 7 within
                // 300 frames, then waypoint 8 within a further 600.
                harness.StepUntil(() => first.BoundingRectangle.Contains(Center(walker)), 300);
                harness.StepUntil(() => second.BoundingRectangle.Contains(Center(walker)), 600);
                // At the last waypoint it stays about it.
                harness.Step(120);
                // After 120 more frames it must stay within 80 units of waypoint 8's centre.
                Assert.True(Vector2.Distance(Center(walker), Center(second)) < 80);
            }
        }

        [Fact]
        public void OnlyThePlayerPicksUpAndEachPickUpDoesWhatItsHelpPageSays()
        {
            using (var harness = PlayAlone())
            {
                var player = harness.Game.Player;
                // The player is wounded by 2 so the healing pick-ups have something to restore.
                player.TakeDamage(harness.Game.LastKnownGameTime, null, 2);
                var bystander = Place(harness, new AI(harness.Game, AIProfileType.BrawlerHuman), new Vector2(600, 1000));
                // A medkit placed on the bystander must still exist at the end, since only the
                // player picks up.
                var left = Place(harness, new PowerUp(harness.Game, TextureId.Medkit), bystander.Position);

                PickUp(harness, TextureId.HeartCartoon);
                // The heart brings health to 4, and the medkit then to 5.
                Assert.Equal(4, player.Health);
                PickUp(harness, TextureId.Medkit);
                Assert.Equal(5, player.Health);
                PickUp(harness, TextureId.Brains);
                Assert.True(player.Invincible);
                PickUp(harness, TextureId.Supplies);
                Assert.Equal(PowerUp.SupplyBullets, player.Bullets);
                PickUp(harness, TextureId.Shotgun);
                Assert.Equal(WeaponType.Shotgun, player.PrimaryWeapon);
                PickUp(harness, TextureId.AssaultRifle);
                Assert.Equal(WeaponType.AssaultRifle, player.PrimaryWeapon);
                PickUp(harness, TextureId.Rifle);
                Assert.Equal(WeaponType.Rifle, player.PrimaryWeapon);
                // The supplies and the three weapons together must give four times SupplyBullets.
                Assert.Equal(PowerUp.SupplyBullets * 4, player.Bullets);

                Assert.Contains(left, harness.Game.Entities);
            }
        }

        [Fact]
        public void SavedPlayerAIAndPickUpsCarryOnWhereTheyWere()
        {
            using (var harness = PlayAlone(clickToMove: true))
            {
                var game = harness.Game;
                // The player has 7 bullets before saving.
                game.Player.Bullets = 7;
                var place = Center(game.Player) + new Vector2(200, 0);
                // The shotgun lies 20 units up and left of the click target, so the player walking
                // there reaches it.
                Place(harness, new PowerUp(game, TextureId.Shotgun), place - new Vector2(20, 20));
                var first = PlaceWaypoint(harness, 7, 0, new Vector2(900, 900));
                PlaceWaypoint(harness, 8, 7, new Vector2(300, 1100));
                // The walker starts at (850, 1000). It reaches waypoint 7 and walks 40 frames on
                // before the save.
                var walker = Place(harness, new AI(game, AIProfileType.UnarmedHuman), new Vector2(850, 1000));
                harness.StepUntil(() => first.BoundingRectangle.Contains(Center(walker)), 120);
                harness.Step(40);
                // The tap sets the click-to-move target that must survive the save.
                Tap(harness, place);

                game.SaveGame();
                // The save is loaded back into the same game, and Resume leaves the pause that
                // loading starts in.
                Assert.True(game.ResumeSavedGame());
                game.Resume();
                var player = game.Player;
                // Player and the AI are read again after loading, so the checks use the entities
                // the game now holds.
                walker = game.Entities.OfType<AI>().Single();
                var resumedAt = walker.Position;
                harness.Step(30);

                // Waypoint 8 lies at (300, 1100), left of and below the walker, so it must move
                // left and down.
                Assert.True(walker.Position.X < resumedAt.X && walker.Position.Y > resumedAt.Y, "the AI keeps on to its next waypoint");
                harness.StepUntil(() => player.PrimaryWeapon == WeaponType.Shotgun, 120);
                // The shotgun reached after resuming adds SupplyBullets to the 7 kept through the
                // save.
                Assert.Equal(7 + PowerUp.SupplyBullets, player.Bullets);
            }
        }

        /// <summary>
        /// ClickToMove is set on Save before Play, so the game starts with it.
        /// </summary>
        private static GameHarness PlayAlone(bool clickToMove = false)
        {
            var harness = new GameHarness();
            harness.Game.Save.ClickToMove = clickToMove;
            harness.Play(GameType.Defense);
            // Neither the allies nor the graveyard's spawns take part, nor what they left, such as
            // their speech bubbles.
            foreach (var entity in harness.Game.Entities.Where(e => e is AI || e is SpawnArea || e is TemporaryEntity).ToList())
            {
                harness.Game.RemoveEntity(entity);
            }
            // A first tap within a quarter second of the start would count as a double tap.
            harness.Step(20);
            // The caller owns the harness and disposes it through its using block.
            return harness;
        }

        private static T Place<T>(GameHarness harness, T entity, Vector2 position) where T : Entity
        {
            // The entity is moved before it is added, so it enters the game already at its place.
            entity.ForceMoveTo(position);
            harness.Game.AddEntity(entity);
            return entity;
        }

        private static AIWaypoint PlaceWaypoint(GameHarness harness, int id, int prerequisite, Vector2 position)
        {
            // Waypoints are for the Living faction and are 60 by 60 units. A walker counts as
            // arrived once its centre lies inside this square.
            var waypoint = new AIWaypoint(harness.Game) { WaypointId = id, PrerequisiteWaypointId = prerequisite, Faction = Faction.Living };
            waypoint.Size = new Vector2(60, 60);
            return Place(harness, waypoint, position);
        }

        private static void PickUp(GameHarness harness, TextureId kind)
        {
            // The pick-up is put at the player's Position, not its centre. Two frames must be
            // enough for it to leave the game.
            var powerUp = Place(harness, new PowerUp(harness.Game, kind), harness.Game.Player.Position);
            harness.Step(2);
            Assert.DoesNotContain(powerUp, harness.Game.Entities);
        }

        private static Vector2 Center(Entity entity)
        {
            // Centres come from bounding rectangles, so measured distances do not depend on where
            // Position sits on the entity.
            return Helpers.RectangleCenter(entity.BoundingRectangle);
        }

        /// <summary>
        /// Taps the screen where the game place is shown.
        /// </summary>
        private static void Tap(GameHarness harness, Vector2 place)
        {
            // World positions go through TransformIntoScreenSpace, so the tap lands where the
            // place is drawn under the current view.
            var screen = harness.Game.TransformIntoScreenSpace(place);
            // The press lasts one frame, and there is no 20-frame wait before it, unlike the
            // harness's Tap.
            harness.Hold(screen.X, screen.Y, 1);
        }

        private static void DoubleTap(GameHarness harness, Vector2 place)
        {
            // Each tap takes two frames, so the second press comes two frames after the first and
            // counts as a double tap.
            Tap(harness, place);
            Tap(harness, place);
        }
    }
}
