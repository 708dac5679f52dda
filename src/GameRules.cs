using System;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// The rules of a game: who the player is, who spawns where and how fast, what scores and what
    /// ends the game. These plain rules serve the map editor; each mode derives its own. Score and
    /// difficulty are kept in the serializable state so a suspended game resumes with them.
    /// </summary>
    public class GameRules
    {
        /// <summary>
        /// Seconds of play for each rise in difficulty.
        /// </summary>
        private const double DifficultyPeriod = 30;
        /// <summary>
        /// Seconds between spawns at difficulty level 1; each level divides it.
        /// </summary>
        private const double SpawnPeriod = 8;

        private SerializableGameRuleState _state;

        public GameRules(ZombieGame game)
        {
            Game = game;
            _state = new SerializableGameRuleState();
        }

        /// <summary>
        /// A map's rules hold no state until the game starts, so a missing state keeps the fresh one.
        /// </summary>
        public GameRules(ZombieGame game, SerializedGameRules serialized)
            : this(game)
        {
            if (serialized.State != null)
            {
                _state = serialized.State;
            }
        }

        public ZombieGame Game { get; private set; }

        public int Score
        {
            get
            {
                return _state.Score;
            }
            protected set
            {
                _state.Score = value;
            }
        }

        public int DifficultyLevel
        {
            get
            {
                return _state.DifficultyLevel;
            }
            private set
            {
                _state.DifficultyLevel = value;
            }
        }

        /// <summary>
        /// The mode's name as the HUD shows it.
        /// </summary>
        protected virtual string Mode
        {
            get
            {
                return "MAP EDITOR";
            }
        }

        public virtual void StartGame(GameTime gameTime)
        {
            Score = 0;
            DifficultyLevel = 1;
        }

        public virtual void GameOver()
        {
        }

        public virtual int GetFinalScore(GameTime gameTime)
        {
            return Score;
        }

        public virtual void GetScoreDisplay(out string mode, out int score)
        {
            mode = Mode;
            score = Score;
        }

        /// <summary>
        /// Computer players never hurt their own side; the player's blows and the damage fields
        /// hurt whoever they hit.
        /// </summary>
        public virtual void FilterDamage(Entity source, LivingEntity target, ref int damage)
        {
            var ai = source as AI;
            if (ai != null && ai.Faction == target.Faction && damage > 0)
            {
                damage = 0;
            }
        }

        /// <summary>
        /// The player's death ends the game; the player's kills score the points the mode gives for
        /// them, and a kill that scores may leave a pick-up behind.
        /// </summary>
        public virtual void NotifyEntityKilled(GameTime gameTime, LivingEntity killed, Entity killer)
        {
            if (killed == Game.Player)
            {
                Game.GameOver(gameTime);
            }
            else if (killer != null && killer == Game.Player)
            {
                int points = GetPoints(killed);
                Score += points;
                if (points > 0)
                {
                    Drop(killed, ChooseDrop());
                }
            }
        }

        public virtual void OnGameRulesObjectiveTouched(GameTime gameTime, GameRulesObjective objective, LivingEntity entity)
        {
        }

        /// <summary>
        /// Brings in one computer player of the faction at a random spot inside the spawner and
        /// gives the seconds until the spawner should ask again. The difficulty rises a level for
        /// each period of play; each level shortens the wait and lets more of the player's enemies
        /// live at once (four at level 1, six at level 2), while the player's own side grows by one
        /// a level. A spawn area that finds its side at that count spawns nothing; anything else
        /// that asks, such as a corpse rising, always spawns.
        /// </summary>
        public virtual bool Spawn(GameTime gameTime, Entity spawner, Faction faction, string name, out double delay)
        {
            DifficultyLevel = Math.Max(DifficultyLevel, 1 + (int)(Game.ElapsedTime / DifficultyPeriod));
            // A quarter either way, so the spawners do not march in step.
            delay = SpawnPeriod / DifficultyLevel * Helpers.RandomInRange(0.75f, 1.25f);

            if (spawner is SpawnArea)
            {
                var playerFaction = Game.Player != null ? Game.Player.Faction : Faction.Neutral;
                int limit = faction == playerFaction ? DifficultyLevel : 2 + 2 * DifficultyLevel;
                int count = 0;
                foreach (var entity in Game.Entities)
                {
                    var ai = entity as AI;
                    if (ai != null && ai.Faction == faction && ai.Health > 0)
                    {
                        count++;
                    }
                }
                if (count >= limit)
                {
                    return false;
                }
            }

            var spawned = new AI(Game, GetSpawnProfile(faction));
            spawned.Name = name;
            var area = spawner.BoundingRectangle;
            spawned.ForceMoveTo(new Vector2(
                Helpers.RandomInRange(area.Left, Math.Max(area.Left, area.Right - spawned.Size.X)),
                Helpers.RandomInRange(area.Top, Math.Max(area.Top, area.Bottom - spawned.Size.Y))));
            Game.AddEntity(spawned);
            return true;
        }

        public SerializedGameRules SerializeGameRules()
        {
            return new SerializedGameRules(_state, GetType());
        }

        /// <summary>
        /// The points the player earns (or loses) for a kill; none here.
        /// </summary>
        protected virtual int GetPoints(LivingEntity killed)
        {
            return 0;
        }

        /// <summary>
        /// The pick-up a scoring kill leaves; Null for none.
        /// </summary>
        protected virtual TextureId ChooseDrop()
        {
            return TextureId.Null;
        }

        /// <summary>
        /// A quarter of the undead are fat; the living come unarmed, brawling or with a pistol.
        /// </summary>
        protected virtual AIProfileType GetSpawnProfile(Faction faction)
        {
            if (faction == Faction.Undead)
            {
                return Helpers.RandomLessThan(0.25) ? AIProfileType.FatZombie : AIProfileType.Zombie;
            }
            return (AIProfileType)Helpers.Random.Next((int)AIProfileType.UnarmedHuman, (int)AIProfileType.PistolHuman + 1);
        }

        /// <summary>
        /// Sets the player up as the mode has it: side, weapon, bullets and looks.
        /// </summary>
        protected void SetUpPlayer(Faction faction, WeaponType weapon, int bullets, AnimationId animation)
        {
            var player = Game.Player;
            if (player != null)
            {
                player.Faction = faction;
                player.PrimaryWeapon = weapon;
                player.Bullets = bullets;
                player.Painter = new FlipbookEntityPainter(animation, StyleId.PlayerEntityColor);
            }
        }

        private void Drop(LivingEntity killed, TextureId kind)
        {
            if (kind != TextureId.Null)
            {
                // Centred where the entity fell.
                var powerUp = new PowerUp(Game, kind);
                powerUp.ForceMoveTo(Helpers.RectangleCenter(killed.BoundingRectangle) - powerUp.Size / 2);
                Game.AddEntity(powerUp);
            }
        }
    }
}
