/*
 * Holds a colour as hue, saturation and value, and converts it to an XNA Color each time RGB is
 * read. The constructor normalises the inputs once, so RGB can rely on a hue from 0 to 359 and on
 * the other parts being in range.
 */
using System;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// A colour as hue in degrees, saturation and value from 0 to 100, and alpha from 0 to 255.
    /// Out of range values are brought into range: the hue wraps, the others are clamped.
    /// </summary>
    public class HSVColor
    {
        public HSVColor(int hue, int saturation, int value)
            : this(hue, saturation, value, 255)
        { }

        public HSVColor(int hue, int saturation, int value, int alpha)
        {
            // Adding 360 before the second modulo keeps negative hues positive: -30 % 360 is -30,
            // then (-30 + 360) % 360 is 330.
            Hue = ((hue % 360) + 360) % 360;
            Saturation = MathHelper.Clamp(saturation, 0, 100);
            Value = MathHelper.Clamp(value, 0, 100);
            Alpha = MathHelper.Clamp(alpha, 0, 255);
        }

        public int Hue { get; private set; }
        public int Saturation { get; private set; }
        public int Value { get; private set; }
        public int Alpha { get; private set; }

        public Color RGB
        {
            get
            {
                float v = Value / 100f;
                float chroma = v * Saturation / 100f;
                float sector = Hue / 60f;
                // sector % 2 - 1 runs from -1 to 1 across each pair of sectors, so x rises and
                // falls as a triangle. For example, hue 90 gives sector 1.5, so x = chroma * (1 -
                // 0.5) = chroma * 0.5.
                float x = chroma * (1 - Math.Abs(sector % 2 - 1));
                float r = 0, g = 0, b = 0;
                switch ((int)sector)
                {
                    case 0: r = chroma; g = x; break;
                    case 1: r = x; g = chroma; break;
                    case 2: g = chroma; b = x; break;
                    case 3: g = x; b = chroma; break;
                    case 4: r = x; b = chroma; break;
                    default: r = chroma; b = x; break;
                }
                float m = v - chroma;
                return new Color(r + m, g + m, b + m, Alpha / 255f);
            }
        }
    }
}
