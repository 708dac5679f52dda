namespace MustEatBrains
{
    public class SettingsHUDElement : HUDElement
    {
        public SettingsHUDElement(ZombieGame game)
            : base(game)
        { }
    }
}
