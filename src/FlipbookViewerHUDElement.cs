namespace MustEatBrains
{
    public class FlipbookViewerHUDElement : HUDElement
    {
        public FlipbookViewerHUDElement(ZombieGame game)
            : base(game)
        { }
    }
}
