namespace MustEatBrains
{
    public class Player : LivingEntity
    {
        public Player(ZombieGame game)
            : base(game)
        { }

        public Player(ZombieGame game, SerializedEntity serialized)
            : base(game, serialized)
        { }

        public class PlayerSerializableState : AdditionalSerializableEntityState
        {
        }
    }
}
