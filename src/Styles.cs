/*
 * Global colour table keyed by StyleId, holding HSV colours that GetColor converts to RGB on
 * request. The static constructor fills the shared UI and item colours and then applies the warm
 * theme, so every key that any theme sets exists before first use. Each Load...Style method
 * overwrites the same sixteen theme keys, so switching themes replaces colours in place, while
 * keys set only in the constructor survive any switch. Looking up a key that was never set throws,
 * as Dictionary indexing does.
 */
using System.Collections.Generic;

using Color = Microsoft.Xna.Framework.Color;

namespace MustEatBrains
{
    public static class Styles
    {
        /// <summary>
        /// Shared by all callers; SetColor replaces entries, so the last write for a key wins.
        /// </summary>
        private static Dictionary<StyleId, HSVColor> _styles;

        static Styles()
        {
            _styles = new Dictionary<StyleId, HSVColor>();

            // these are shared between each theme
            SetColor(StyleId.HeartColor, new HSVColor(347, 22, 100));
            SetColor(StyleId.BrainColor, new HSVColor(347, 22, 100));
            // The ammo, medkit and weapon entries set here are replaced straight away by
            // LoadWarmStyle, and again by every other theme.
            SetColor(StyleId.AmmoColor, new HSVColor(0, 0, 100));
            SetColor(StyleId.MedkitColor, new HSVColor(0, 0, 100));
            SetColor(StyleId.WeaponColor, new HSVColor(0, 0, 100));
            SetColor(StyleId.UIColor, new HSVColor(31, 33, 100));
            SetColor(StyleId.UIEntityColor, new HSVColor(31, 33, 99));
            SetColor(StyleId.UITextShadow, new HSVColor(31, 33, 25));
            SetColor(StyleId.UITextDisabled, new HSVColor(25, 30, 70));
            SetColor(StyleId.UIHighlightText, new HSVColor(25, 30, 100));
            SetColor(StyleId.UIHighlightFill, new HSVColor(0, 100, 50));
            SetColor(StyleId.UIBackgroundColor, new HSVColor(25, 65, 25));
            SetColor(StyleId.UIGradientColor, new HSVColor(25, 30, 40));

            // Runs last, so the warm theme supplies all theme keys and overrides the three item
            // colours set above.
            LoadWarmStyle();
        }

        /// <summary>
        /// Default theme, also applied by the static constructor; calling it again restores the
        /// warm colours after another theme has been loaded.
        /// </summary>
        public static void LoadWarmStyle()
        {
            SetColor(StyleId.SkyColor, new HSVColor(255, 50, 18));
            SetColor(StyleId.BackgroundColor, new HSVColor(25, 30, 50));
            SetColor(StyleId.GroundCoverColor, new HSVColor(0, 0, 0, 32));
            SetColor(StyleId.SceneryColor, new HSVColor(25, 30, 55));
            SetColor(StyleId.ObstacleColor, new HSVColor(25, 30, 75));
            SetColor(StyleId.EntityColor, new HSVColor(31, 33, 99));
            SetColor(StyleId.PlayerEntityColor, new HSVColor(31, 33, 100));
            SetColor(StyleId.BloodColor, new HSVColor(25, 30, 100));

            SetColor(StyleId.AmmoColor, new HSVColor(23, 21, 100));
            SetColor(StyleId.MedkitColor, new HSVColor(0, 0, 100));
            SetColor(StyleId.WeaponColor, new HSVColor(23, 21, 100));

            SetColor(StyleId.HUDGradientColor, new HSVColor(25, 30, 40));
            SetColor(StyleId.HUDText, new HSVColor(31, 33, 100));
            SetColor(StyleId.HUDTextSelected, new HSVColor(31, 33, 100));
            SetColor(StyleId.HUDTextDisabled, new HSVColor(25, 30, 70));
            SetColor(StyleId.HUDHealthColor, new HSVColor(0, 100, 50));
        }

        /// <summary>
        /// Derives a whole theme from one hue and saturation: surfaces share both and vary only the
        /// third component, entity and HUD text add 2 to each, and item colours take 9 off the
        /// saturation. Example: hue 30 and sat 40 give BackgroundColor (30,40,50), EntityColor
        /// (32,42,99) and AmmoColor (30,31,100). Values reach HSVColor without clamping, so sat 5
        /// gives an ammo saturation of -4.
        /// </summary>
        public static void LoadSunsetStyle(int hue, int sat)
        {
            // The sky ignores sat and always uses full saturation with the given hue.
            SetColor(StyleId.SkyColor, new HSVColor(hue, 100, 20));
            SetColor(StyleId.BackgroundColor, new HSVColor(hue, sat, 50));
            // Ground cover and the health colour stay fixed whatever hue and saturation are
            // passed.
            SetColor(StyleId.GroundCoverColor, new HSVColor(0, 0, 0, 32));
            SetColor(StyleId.SceneryColor, new HSVColor(hue, sat, 55));
            SetColor(StyleId.ObstacleColor, new HSVColor(hue, sat, 75));
            SetColor(StyleId.EntityColor, new HSVColor(hue + 2, sat + 2, 99));
            SetColor(StyleId.PlayerEntityColor, new HSVColor(hue + 2, sat + 2, 100));
            SetColor(StyleId.BloodColor, new HSVColor(hue, sat, 100));

            SetColor(StyleId.AmmoColor, new HSVColor(hue, sat - 9, 100));
            SetColor(StyleId.MedkitColor, new HSVColor(0, 0, 100));
            SetColor(StyleId.WeaponColor, new HSVColor(hue, sat - 9, 100));

            SetColor(StyleId.HUDGradientColor, new HSVColor(hue, sat, 40));
            SetColor(StyleId.HUDText, new HSVColor(hue + 2, sat + 2, 100));
            SetColor(StyleId.HUDTextSelected, new HSVColor(hue + 2, sat + 2, 100));
            SetColor(StyleId.HUDTextDisabled, new HSVColor(hue, sat, 70));
            SetColor(StyleId.HUDHealthColor, new HSVColor(0, 100, 50));
        }

        /// <summary>
        /// Cool theme: nearly every key uses hue 243 with low saturation; blood and the health
        /// colour keep their own hues.
        /// </summary>
        public static void LoadCoolStyle()
        {
            SetColor(StyleId.SkyColor, new HSVColor(255, 100, 20));
            SetColor(StyleId.BackgroundColor, new HSVColor(243, 17, 50));
            SetColor(StyleId.GroundCoverColor, new HSVColor(243, 7, 0, 32));
            SetColor(StyleId.SceneryColor, new HSVColor(243, 17, 70));
            SetColor(StyleId.ObstacleColor, new HSVColor(243, 17, 60));
            SetColor(StyleId.EntityColor, new HSVColor(243, 8, 99));
            SetColor(StyleId.PlayerEntityColor, new HSVColor(243, 6, 100));
            SetColor(StyleId.BloodColor, new HSVColor(22, 39, 70));

            SetColor(StyleId.AmmoColor, new HSVColor(243, 7, 100));
            SetColor(StyleId.MedkitColor, new HSVColor(243, 7, 100));
            SetColor(StyleId.WeaponColor, new HSVColor(243, 7, 100));

            SetColor(StyleId.HUDGradientColor, new HSVColor(243, 10, 40));
            SetColor(StyleId.HUDText, new HSVColor(243, 13, 100));
            SetColor(StyleId.HUDTextSelected, new HSVColor(243, 13, 100));
            SetColor(StyleId.HUDTextDisabled, new HSVColor(243, 10, 70));
            SetColor(StyleId.HUDHealthColor, new HSVColor(0, 100, 50));
        }

        /// <summary>
        /// Uses the same hues and third components as the cool theme, but with higher saturation
        /// throughout.
        /// </summary>
        public static void LoadNighttimeStyle()
        {
            SetColor(StyleId.SkyColor, new HSVColor(255, 100, 20));
            SetColor(StyleId.BackgroundColor, new HSVColor(243, 57, 50));
            SetColor(StyleId.GroundCoverColor, new HSVColor(243, 27, 0, 32));
            SetColor(StyleId.SceneryColor, new HSVColor(243, 57, 70));
            SetColor(StyleId.ObstacleColor, new HSVColor(243, 57, 60));
            SetColor(StyleId.EntityColor, new HSVColor(243, 48, 99));
            SetColor(StyleId.PlayerEntityColor, new HSVColor(243, 36, 100));
            SetColor(StyleId.BloodColor, new HSVColor(22, 39, 70));

            SetColor(StyleId.AmmoColor, new HSVColor(243, 30, 100));
            SetColor(StyleId.MedkitColor, new HSVColor(243, 30, 100));
            SetColor(StyleId.WeaponColor, new HSVColor(243, 30, 100));

            SetColor(StyleId.HUDGradientColor, new HSVColor(243, 30, 40));
            SetColor(StyleId.HUDText, new HSVColor(243, 33, 100));
            SetColor(StyleId.HUDTextSelected, new HSVColor(243, 33, 100));
            SetColor(StyleId.HUDTextDisabled, new HSVColor(243, 30, 70));
            SetColor(StyleId.HUDHealthColor, new HSVColor(0, 100, 50));
        }

        /// <summary>
        /// Throws KeyNotFoundException for a StyleId that was never set; the constructor plus any
        /// Load method covers every key this class sets.
        /// </summary>
        public static HSVColor GetHSVColor(StyleId id)
        {
            return _styles[id];
        }

        public static Color GetColor(StyleId id)
        {
            // Converts through HSVColor.RGB on every call; nothing is cached.
            return GetHSVColor(id).RGB;
        }

        /// <summary>
        /// Adds or overwrites an entry, so a caller can change one colour after a theme loads; the
        /// next Load call overwrites it again if it is a theme key.
        /// </summary>
        public static void SetColor(StyleId id, HSVColor color)
        {
            _styles[id] = color;
        }
    }
}
