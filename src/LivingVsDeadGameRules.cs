using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// LIVING: the player stands alone with a pistol and few bullets against the undead from the
    /// graveyards. A point for each undead laid to rest, a point lost for each innocent killed;
    /// supplies, first aid and guns drop.
    /// </summary>
    public class LivingVsDeadGameRules : GameRules
    {
        private static readonly TextureId[] Guns = { TextureId.Rifle, TextureId.Shotgun, TextureId.AssaultRifle };

        public LivingVsDeadGameRules(ZombieGame game)
            : base(game)
        { }

        public LivingVsDeadGameRules(ZombieGame game, SerializedGameRules serialized)
            : base(game, serialized)
        { }

        protected override string Mode
        {
            get
            {
                return "LIVING";
            }
        }

        public override void StartGame(GameTime gameTime)
        {
            base.StartGame(gameTime);
            SetUpPlayer(Faction.Living, WeaponType.Pistol, 12, AnimationId.HatMan);
        }

        protected override int GetPoints(LivingEntity killed)
        {
            return killed.Faction == Faction.Undead ? 1 : -1;
        }

        /// <summary>
        /// Three in ten kills leave supplies, three in twenty first aid and one in twenty a gun.
        /// </summary>
        protected override TextureId ChooseDrop()
        {
            double roll = Helpers.Random.NextDouble();
            if (roll < 0.3)
            {
                return TextureId.Supplies;
            }
            if (roll < 0.45)
            {
                return TextureId.Medkit;
            }
            return roll < 0.5 ? Guns[Helpers.Random.Next(Guns.Length)] : TextureId.Null;
        }
    }
}
