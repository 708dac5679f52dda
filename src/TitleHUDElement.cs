namespace MustEatBrains
{
    public class TitleHUDElement : HUDElement
    {
        public TitleHUDElement(ZombieGame game)
            : base(game)
        { }
    }
}
