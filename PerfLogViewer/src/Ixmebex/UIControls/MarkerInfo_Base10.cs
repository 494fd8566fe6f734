/*
 * Holds one marker of a numeric axis: its value, pixel position, style and whether to label it.
 * ToString shows the value to four significant digits and the pixel position in round-trip form.
 */
namespace Ixmebex.UIControls
{
    public class MarkerInfo_Base10
    {
        public double Units;
        public double Pixels;
        public MarkerStyle Style;
        public bool ShowLabel;

        public MarkerInfo_Base10(double units, double pixels, MarkerStyle style, bool bShowLabel)
        {
            this.Units = units;
            this.Pixels = pixels;
            this.Style = style;
            this.ShowLabel = bShowLabel;
        }

        public override string ToString()
        {
            return " Units=" + this.Units.ToString("G4") + " Pixels=" + this.Pixels.ToString("R") + " Style=" + this.Style.ToString() + " Label=" + this.ShowLabel.ToString();
        }
    }
}
