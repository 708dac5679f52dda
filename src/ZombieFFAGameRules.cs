using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// UNDEAD: the player is a zombie among the living, who come in from the strips beside the map.
    /// A point for each living the player kills and none for the undead; every living killed rises
    /// as undead, and hearts and brains drop.
    /// </summary>
    public class ZombieFFAGameRules : GameRules
    {
        public ZombieFFAGameRules(ZombieGame game)
            : base(game)
        { }

        public ZombieFFAGameRules(ZombieGame game, SerializedGameRules serialized)
            : base(game, serialized)
        { }

        protected override string Mode
        {
            get
            {
                return "UNDEAD";
            }
        }

        public override void StartGame(GameTime gameTime)
        {
            base.StartGame(gameTime);
            SetUpPlayer(Faction.Undead, WeaponType.ZombieMelee, 0, AnimationId.Zombie);
        }

        public override void NotifyEntityKilled(GameTime gameTime, LivingEntity killed, Entity killer)
        {
            base.NotifyEntityKilled(gameTime, killed, killer);

            // The corpse rises as an undead of the same name.
            if (killed.Faction == Faction.Living)
            {
                Game.TemporaryEntityCache.CreateResurrectionCorpse(gameTime, killed, killed.Name);
            }
        }

        protected override int GetPoints(LivingEntity killed)
        {
            return killed.Faction == Faction.Living ? 1 : 0;
        }

        /// <summary>
        /// A quarter of the kills leave a heart and one in ten brains.
        /// </summary>
        protected override TextureId ChooseDrop()
        {
            double roll = Helpers.Random.NextDouble();
            return roll < 0.25 ? TextureId.HeartCartoon : roll < 0.35 ? TextureId.Brains : TextureId.Null;
        }
    }
}
