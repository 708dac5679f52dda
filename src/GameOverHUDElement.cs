using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    public class GameOverHUDElement : HUDElement
    {
        public GameOverHUDElement(ZombieGame game)
            : base(game)
        { }

        public override void Update(GameTime gameTime, HUD hud)
        {
            // The lock keeps the tap that ended the game, or the one that left the high scores,
            // from moving on again at once.
            if (Game.HasGameStateTransitionCompleted(gameTime))
            {
                if (Game.Input.MenuSelect)
                {
                    Game.SetGameStateIfReady(gameTime, GameState.GameOverScores);
                }
                else if (Game.Input.MenuCancel)
                {
                    Game.ExitToMenu();
                }
            }
            base.Update(gameTime, hud);
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args)
        {
            // The final score is the one recorded in the high scores when the game ended.
            PausedHUDElement.DrawScreen(spriteBatch, hud, args, "GAME OVER",
                string.Format("SCORE: {0}", Game.LastHighScore.Score),
                "TAP for the high scores.");
            base.Draw(spriteBatch, gameTime, hud, args);
        }
    }
}
