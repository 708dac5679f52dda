namespace MustEatBrains
{
    public class ZombieFFAGameRules : GameRules
    {
        public ZombieFFAGameRules(ZombieGame game)
            : base(game)
        { }

        public ZombieFFAGameRules(ZombieGame game, SerializedGameRules serialized)
            : base(game, serialized)
        { }
    }
}
