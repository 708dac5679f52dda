using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// Defense: the player, fighting hand to hand, and armed allies hold the houses while the undead
    /// walk the waypoints to the End objective. A point for each undead the player kills; an undead
    /// reaching the objective ends the game.
    /// </summary>
    public class DefenseGameRules : GameRules
    {
        public DefenseGameRules(ZombieGame game)
            : base(game)
        { }

        public DefenseGameRules(ZombieGame game, SerializedGameRules serialized)
            : base(game, serialized)
        { }

        protected override string Mode
        {
            get
            {
                return "DEFENSE";
            }
        }

        public override void StartGame(GameTime gameTime)
        {
            base.StartGame(gameTime);
            SetUpPlayer(Faction.Living, WeaponType.LivingMelee, 0, AnimationId.HatMan);
        }

        public override void OnGameRulesObjectiveTouched(GameTime gameTime, GameRulesObjective objective, LivingEntity entity)
        {
            if (entity.Faction == Faction.Undead)
            {
                Game.GameOver(gameTime);
            }
        }

        protected override int GetPoints(LivingEntity killed)
        {
            return killed.Faction == Faction.Undead ? 1 : 0;
        }
    }
}
