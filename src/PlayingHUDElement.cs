namespace MustEatBrains
{
    public class PlayingHUDElement : HUDElement
    {
        public PlayingHUDElement(ZombieGame game)
            : base(game)
        { }
    }
}
