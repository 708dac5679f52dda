namespace MustEatBrains
{
    public class HelpMenuHUDElement : HUDElement
    {
        public HelpMenuHUDElement(ZombieGame game)
            : base(game)
        { }
    }
}
