namespace MustEatBrains
{
    public class DefenseGameRules : GameRules
    {
        public DefenseGameRules(ZombieGame game)
            : base(game)
        { }

        public DefenseGameRules(ZombieGame game, SerializedGameRules serialized)
            : base(game, serialized)
        { }
    }
}
