/*
 * Holds one time-axis marker produced by MarkerGenerator_DateTime: its time, pixel position, style
 * and label flag, all as public mutable fields.
 */
using System;

namespace Ixmebex.UIControls
{
    public class MarkerInfo_DateTime
    {
        public DateTime Units;
        public double Pixels;

        public MarkerStyle Style;
        public bool ShowLabel;

        public MarkerInfo_DateTime(DateTime units, double pixels, MarkerStyle style, bool bShowLabel)
        {
            Units = units;
            Pixels = pixels;
            Style = style;
            ShowLabel = bShowLabel;
        }

        /// <summary>
        /// Prints the time to full tick precision (seven fractional digits) and the pixel position
        /// in round-trip form; the slashes follow the culture's date separator.
        /// </summary>
        public override string ToString()
        {
            return " Units=" + Units.ToString("yyyy/MM/dd HH:mm:ss.fffffff") + " Pixels=" + Pixels.ToString("R") + " Style=" + Style.ToString() + " Label=" + ShowLabel.ToString();
        }
    }
}
