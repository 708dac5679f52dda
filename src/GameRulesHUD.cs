namespace MustEatBrains
{
    public class GameRulesHUD : HUDElement
    {
        public GameRulesHUD(ZombieGame game)
            : base(game)
        { }
    }
}
