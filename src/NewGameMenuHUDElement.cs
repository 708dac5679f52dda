namespace MustEatBrains
{
    public class NewGameMenuHUDElement : HUDElement
    {
        public NewGameMenuHUDElement(ZombieGame game)
            : base(game)
        { }
    }
}
