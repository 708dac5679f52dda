namespace MustEatBrains
{
    public class GameOverHUDElement : HUDElement
    {
        public GameOverHUDElement(ZombieGame game)
            : base(game)
        { }
    }
}
