/*
 * Builds a Color from HSV. The public int overload wraps hue into 0–359 and clamps saturation and
 * value to 0–255, then scales s and v to 0–1. The private float overload checks those ranges and
 * applies the six-sector HSV-to-RGB conversion. The result always has alpha 1.
 */
using UnityEngine;
using System;

namespace SELLEVIK.Chopin
{
    public static class ColorHSV
    {
        public static Color FromHsv(int h, int s, int v)
        {
            // The loops run once per 360 of excess, e.g. 725 → 365 → 5, and -30 → 330.
            while (h >= 360)
            {
                h -= 360;
            }

            while (h < 0)
            {
                h += 360;
            }

            if (s > 255)
            {
                s = 255;
            }

            if (s < 0)
            {
                s = 0;
            }

            if (v > 255)
            {
                v = 255;
            }

            if (v < 0)
            {
                v = 0;
            }

            // After the normalisation above, the range checks in the float overload cannot throw
            // on this path.
            return FromHsv((float)h, s / 255f, v / 255f);
        }


        /// <summary>
        /// Set Color value by HSV value.
        /// </summary>
        /// <param name="h">Hue is [0～360].</param>
        /// <param name="s">Saturation is [0.0～1.0].</param>
        /// <param name="v">Value is [0.0～1.0].</param>
        private static Color FromHsv(float h, float s, float v)
        {
            // Values outside the ranges throw ArgumentOutOfRangeException; a hue of exactly 360 is
            // accepted and lands in sector 0 through the modulo below.
            if (h > 360)
            {
                throw new ArgumentOutOfRangeException("h", h, "0～360で指定してください。");
            }

            if (h < 0)
            {
                throw new ArgumentOutOfRangeException("h", h, "0～360で指定してください。");
            }

            if (s > 1)
            {
                throw new ArgumentOutOfRangeException("s", s, "0.0～1.0で指定してください。");
            }

            if (s < 0)
            {
                throw new ArgumentOutOfRangeException("s", s, "0.0～1.0で指定してください。");
            }

            if (v > 1)
            {
                throw new ArgumentOutOfRangeException("v", v, "0.0～1.0で指定してください。");
            }

            if (v < 0)
            {
                throw new ArgumentOutOfRangeException("v", v, "0.0～1.0で指定してください。");
            }

            Color color = Color.clear;

            // The sector is the hue's 60-degree slice, e.g. h=200 gives floor(3.33)=3; % 6 folds
            // h=360 into sector 0.
            int type = (int)(Mathf.Floor(h / 60) % 6);
            // f is the position inside the sector, 0.33 for h=200.
            float f = h / 60 - type;
            // p is the smallest component, q falls and t rises across the sector; for h=200, s=1,
            // v=1 they are p=0, q=0.67, t=0.33, so case 3 yields r=0, g=0.67, b=1.
            float p = v * (1 - s);
            float q = v * (1 - f * s);
            float t = v * (1 - (1 - f) * s);

            float r = 0;
            float g = 0;
            float b = 0;
            switch (type)
            {
                case 0:
                    r = v;
                    g = t;
                    b = p;
                    break;
                case 1:
                    r = q;
                    g = v;
                    b = p;
                    break;
                case 2:
                    r = p;
                    g = v;
                    b = t;
                    break;
                case 3:
                    r = p;
                    g = q;
                    b = v;
                    break;
                case 4:
                    r = t;
                    g = p;
                    b = v;
                    break;
                case 5:
                    r = v;
                    g = p;
                    b = q;
                    break;
                default:
                    break;
            }

            // The three-argument constructor sets alpha to 1.
            color = new Color(r, g, b);
            return color;
        }
    }
}
