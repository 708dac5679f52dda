namespace MustEatBrains
{
    public class PowerUp : Trigger
    {
        public PowerUp(ZombieGame game, TextureId kind)
            : base(game)
        { }

        public PowerUp(ZombieGame game, SerializedEntity serialized)
            : base(game, serialized)
        { }
    }
}
