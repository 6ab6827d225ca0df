/*
 * Extension methods on UnityEngine Color that turn its 0–1 RGB components into integer HSV. Hue is
 * in degrees and saturation and value are scaled to 0–255. Offset shifts all three and rebuilds a
 * colour through ColorHSV.FromHsv, which wraps hue and clamps the other two. ToString2 prints both
 * the RGB and HSV views.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public static class ColorExtension
    {
        /// <summary>
        /// Red-Green-Blue値の最大値と最小値からhue(色相)を求める
        /// </summary>
        public static int h(this Color c)
        {
            float min = Mathf.Min(c.r, c.g, c.b);
            float max = Mathf.Max(c.r, c.g, c.b);
            // Black, white and grey all get hue 0; the max == min check also keeps the divisions
            // below from dividing by zero.
            if (max == 0) { return 0; }
            if (min >= 1) { return 0; }
            if (max == min) { return 0; }
            float hue = 0.0f;
            // Example: r=1, g=0.5, b=0 gives max=r and hue = 60*0.5/1 = 30; with r=1, g=0, b=0.5
            // the result is -30, which becomes 330 below.
            if (max == c.r)
            {
                hue = 60f * (c.g - c.b) / (max - min);
            }
            else if (max == c.g)
            {
                hue = (60f * (c.b - c.r) / (max - min)) + 120f;
            }
            else if (max == c.b)
            {
                hue = (60f * (c.r - c.g) / (max - min)) + 240f;
            }

            if (hue < 0.0f)
            {
                hue += 360.0f;
            }

            // Rounding can turn a hue just under 360 into 360; FromHsv wraps that back to 0.
            return (int)Mathf.Round(hue);
        }


        /// <summary>
        /// Red-Green-Blue値の最大値と最小値からsaturation(飽和度)を求める
        /// </summary>
        public static int s(this Color c)
        {
            float min = Mathf.Min(c.r, c.g, c.b);
            float max = Mathf.Max(c.r, c.g, c.b);

            if (max == 0) { return 0; }

            // The int cast truncates: with max 0.8 and min 0.2, 255*0.6/0.8 = 191.25 becomes 191.
            return (int)(255 * (max - min) / max);
        }

        /// <summary>
        /// Red-Green-Blue値の最大値からvalue(明度)を求める
        /// </summary>
        public static int v(this Color c)
        {
            // Components above 1 give a value above 255, which FromHsv clamps.
            return (int)(255 * Mathf.Max(c.r, c.g, c.b));
        }

        public static Color Offset(this Color c, int offsetH, int offsetS, int offsetV)
        {
            // Sums can leave the valid ranges; FromHsv wraps h and clamps s and v, and the integer
            // round trip can shift a colour slightly even with zero offsets.
            int h = c.h() + offsetH;
            int s = c.s() + offsetS;
            int v = c.v() + offsetV;
            return ColorHSV.FromHsv(h, s, v);
        }

        public static string ToString2(this Color c)
        {
            return string.Format("R={0}, G={1}, B={2}, H={3}, S={4}, V={5}", c.r, c.g, c.b, c.h(), c.s(), c.v());
        }
    }
}
