namespace MustEatBrains
{
    public class PausedHUDElement : HUDElement
    {
        public PausedHUDElement(ZombieGame game)
            : base(game)
        { }
    }
}
