namespace MustEatBrains
{
    public class AmmoHUDElement : HUDElement
    {
        public AmmoHUDElement(ZombieGame game)
            : base(game)
        { }
    }
}
