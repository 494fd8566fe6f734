/*
 * Colour helper of the chart: a colour made lighter (amount above 0, towards white) or darker
 * (amount below 0, towards black) by the given fraction, its alpha kept. The chart's day/night
 * brightness runs the amount from -0.2 to 0.2.
 */
using System;
using System.Drawing;

namespace Ixmebex.UI
{
    public static class Utilities
    {
        public static Color GetBrightenedColor(Color colour, double dAmount)
        {
            return Color.FromArgb(colour.A, Brighten(colour.R, dAmount), Brighten(colour.G, dAmount), Brighten(colour.B, dAmount));
        }

        private static int Brighten(int nComponent, double dAmount)
        {
            double dValue = dAmount >= 0 ? nComponent + (255 - nComponent) * dAmount : nComponent * (1 + dAmount);
            return (int)Math.Round(Math.Max(0, Math.Min(255, dValue)));
        }
    }
}
