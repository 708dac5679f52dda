using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    public class PlayingHUDElement : HUDElement
    {
        public PlayingHUDElement(ZombieGame game)
            : base(game)
        { }

        public override void Update(GameTime gameTime, HUD hud)
        {
            // Back pauses. The lock after a state change stops the tap that resumed the game
            // from being followed at once by a pause.
            if (Game.Input.PauseGame && Game.HasGameStateTransitionCompleted(gameTime))
            {
                Game.Pause();
            }
            base.Update(gameTime, hud);
        }
    }
}
