namespace MustEatBrains
{
    public class TitleMenuHUDElement : HUDElement
    {
        public TitleMenuHUDElement(ZombieGame game)
            : base(game)
        { }
    }
}
