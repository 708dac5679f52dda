namespace MustEatBrains
{
    public class AI : LivingEntity
    {
        public AI(ZombieGame game)
            : base(game)
        { }

        public AI(ZombieGame game, SerializedEntity serialized)
            : base(game, serialized)
        { }

        public class AISerializableState : AdditionalSerializableEntityState
        {
        }
    }
}
