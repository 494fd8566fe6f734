/*
 * Holds one numeric-axis marker: its value, its pixel position, its style and whether a label is
 * drawn for it.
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
            Units = units;
            Pixels = pixels;
            Style = style;
            ShowLabel = bShowLabel;
        }

        /// <summary>
        /// Debug text showing the value to four significant digits and the pixel position in
        /// round-trip form.
        /// </summary>
        public override string ToString()
        {
            return " Units=" + Units.ToString("G4") + " Pixels=" + Pixels.ToString("R") + " Style=" + Style.ToString() + " Label=" + ShowLabel.ToString();
        }
    }

}
