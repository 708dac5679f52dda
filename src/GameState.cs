/*
 * Every screen or mode the game can be in; HUD uses it to decide which elements are visible.
 */
namespace MustEatBrains
{
    public enum GameState
    {
        Title,
        TitleMenu,
        HelpMenu,
        Directions,
        Scores,
        GameTypeSelection,
        Playing,
        Paused,
        GameOver,
        GameOverScores,
        FlipbookViewer,
        Settings,
        Resume
    }
}
