namespace MustEatBrains
{
    public class HealthHUDElement : HUDElement
    {
        public HealthHUDElement(ZombieGame game)
            : base(game)
        { }
    }
}
