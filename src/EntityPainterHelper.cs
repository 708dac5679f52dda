/*
 * Adjusts an entity's tint before painting: an invincible living entity loses some green and blue
 * by an amount that ramps with the clock. Then every channel, alpha included, is scaled by the
 * entity's fade percentage.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    public static class EntityPainterHelper
    {
        public static void ProcessDrawEffects(GameTime gameTime, Entity entity, ref Color color)

        {
            LivingEntity livingEntity = entity as LivingEntity;
            if (livingEntity != null && livingEntity.Invincible)
            {
                // Flash while invincible.
                int time = gameTime.TotalGameTime.Milliseconds % 128;
                // Halving keeps the cut within 0..63. At 100 ms the cut is 50, so a G of 255
                // becomes 205.
                time /= 2;
                // The int overload clamps, so a channel below the subtraction amount stops at 0,
                // and alpha is kept.
                color = new Color(color.R, color.G - time, color.B - time, color.A);
            }

            float fadePercentage = entity.GetFadePercentage(gameTime);
            // This runs after the flash, so the fade scales the flashed color; a fade of 0.5 turns
            // a channel of 200 into 100.
            if (fadePercentage != 1)
            {
                color = new Color(
                    (byte)(color.R * fadePercentage),
                    (byte)(color.G * fadePercentage),
                    (byte)(color.B * fadePercentage),
                    (byte)(color.A * fadePercentage));
            }
        }
    }
}
