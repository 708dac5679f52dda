using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    public class GameRules
    {
        public GameRules(ZombieGame game)
        {
            Game = game;
        }

        public GameRules(ZombieGame game, SerializedGameRules serialized)
            : this(game)
        { }

        public ZombieGame Game { get; private set; }

        public virtual void StartGame(GameTime gameTime)
        {
        }

        public virtual void GameOver()
        {
        }

        public virtual int GetFinalScore(GameTime gameTime)
        {
            return 0;
        }

        public virtual void GetScoreDisplay(out string mode, out int score)
        {
            mode = "";
            score = 0;
        }

        public virtual void FilterDamage(Entity source, LivingEntity target, ref int damage)
        {
        }

        public virtual void NotifyEntityKilled(GameTime gameTime, LivingEntity killed, Entity killer)
        {
        }

        public virtual void OnGameRulesObjectiveTouched(GameTime gameTime, GameRulesObjective objective, LivingEntity entity)
        {
        }

        public virtual bool Spawn(GameTime gameTime, Entity spawner, Faction faction, string name, out double delay)
        {
            delay = 0;
            return false;
        }

        public SerializedGameRules SerializeGameRules()
        {
            return new SerializedGameRules(new SerializableGameRuleState(), GetType());
        }
    }
}
