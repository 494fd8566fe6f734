/*
 * Has the same shape as MarkerInfo_Base10 under another type name: a numeric value, pixel
 * position, style and label flag. Its ToString uses the same layout of four significant digits and
 * round-trip pixels.
 */
namespace Ixmebex.UIControls
{
	public class MarkerInfo_Base10Legend
	{
		public double Units;
		public double Pixels;
		public MarkerStyle Style;
		public bool ShowLabel;

		public MarkerInfo_Base10Legend
		(
			double units,
			double pixels,
			MarkerStyle style,
			bool bShowLabel
		)
		{
			this.Units = units;
			this.Pixels = pixels;
			this.Style = style;
			this.ShowLabel = bShowLabel;
		}

		public override string ToString()
		{
			return
			" Units=" + this.Units.ToString("G4") +
			" Pixels=" + this.Pixels.ToString("R") +
			" Style=" + this.Style.ToString() +
			" Label=" + this.ShowLabel.ToString()
			;
		}
	}
}
