/*
 * The hemisphere plan view of arrival bearings with the elevation gauge of the mean bearing
 * beneath it, as one control: HemisphereDisplay fills the top, ElevationDisplay a quarter of the
 * height at the bottom.
 */
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class CombinedElevationHemisphere : UserControl
    {
        public CombinedElevationHemisphere()
        {
            Controls.Add(HemisphereDisplay);
            Controls.Add(ElevationDisplay);
        }

        // Made before the base constructor runs, as OnResize may be called from it.
        public HemisphereCtrl HemisphereDisplay { get; } = new HemisphereCtrl { Dock = DockStyle.Fill };

        public ElevationCtrl ElevationDisplay { get; } = new ElevationCtrl { Dock = DockStyle.Bottom };

        protected override void OnResize(System.EventArgs e)
        {
            ElevationDisplay.Height = Height / 4;
            base.OnResize(e);
        }
    }
}
