/*
 * Holds one marker produced by MarkerGenerator_DateTime: its time, its pixel offset from
 * StartUnits, its style and its label flag. ToString prints the time with all seven fraction
 * digits, the full tick resolution.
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
            this.Units = units;
            this.Pixels = pixels;
            this.Style = style;
            this.ShowLabel = bShowLabel;
        }

        public override string ToString()
        {
            return " Units=" + this.Units.ToString("yyyy/MM/dd HH:mm:ss.fffffff") + " Pixels=" + this.Pixels.ToString("R") + " Style=" + this.Style.ToString() + " Label=" + this.ShowLabel.ToString();
        }
    }
}
