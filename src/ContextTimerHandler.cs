/*
 * Callback type that receives the current game time and an untyped context object.
 */
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    public delegate void ContextTimerHandler(GameTime gameTime, object context);
}
