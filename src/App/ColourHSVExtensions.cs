/*
 * Converts an HSV colour to RGB with the six-sector method: the hue in degrees picks a 60-degree
 * sector, and the position within that sector blends the channels.
 */
using System;
using Engine;

namespace App
{
	public static class ColourHSVExtensions
	{
        public static ColourRGB ToColourRGB(this ColourHSV col)
        {
            // The hue sector is 0 to 5, and a hue of 360 wraps to sector 0; a negative hue gives a
            // negative hi, which matches no branch below and reaches the final return.
            int hi = Convert.ToInt32(Math.Floor(col.H / 60)) % 6;
            // This is the fraction through the sector; for example, H=90 gives hi=1 and f=0.5.
            float f = col.H / 60 - (float)Math.Floor(col.H / 60);

            float V = col.V;
            // Trace for H=90, S=1, V=1: p=0, q=0.5 and t=0.5, so sector 1 returns (0.5, 1, 0).
            float p = V * (1 - col.S);
            float q = V * (1 - f * col.S);
            float t = V * (1 - (1 - f) * col.S);

            // Each channel is clamped to 0–1, so saturation or value outside that range cannot
            // produce channels outside it.
            if (V < 0f)
            {
                V = 0f;
            }
            if (V > 1f)
            {
                V = 1f;
            }
            if (p < 0f)
            {
                p = 0f;
            }
            if (p > 1f)
            {
                p = 1f;
            }
            if (q < 0f)
            {
                q = 0f;
            }
            if (q > 1f)
            {
                q = 1f;
            }
            if (t < 0f)
            {
                t = 0f;
            }
            if (t > 1f)
            {
                t = 1;
            }

            if (hi == 0)
            {
                return new ColourRGB(V, t, p);
            }
            else if (hi == 1)
            {
                return new ColourRGB(q, V, p);
            }
            else if (hi == 2)
            {
                return new ColourRGB(p, V, t);
            }
            else if (hi == 3)
            {
                return new ColourRGB(p, q, V);
            }
            else if (hi == 4)
            {
                return new ColourRGB(t, p, V);
            }
            // Sector 5 lands here.
            return new ColourRGB(V, p, q);
        }
	}
}
