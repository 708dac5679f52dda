namespace MustEatBrains
{
    public class LivingVsDeadGameRules : GameRules
    {
        public LivingVsDeadGameRules(ZombieGame game)
            : base(game)
        { }

        public LivingVsDeadGameRules(ZombieGame game, SerializedGameRules serialized)
            : base(game, serialized)
        { }
    }
}
