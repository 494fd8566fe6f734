/*
 * Full circle entity with a centre and a radius. Offset moves only the centre. The extent is
 * computed directly as centre ± radius in X and Y, while Z collapses to the centre's Z. All six
 * outputs are overwritten unless the line type is HIDDEN.
 */
using System;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_CircleData : DL_Entity
    {
        /// <summary>
        /// The constructor which sets the circles's position, radius
        /// </summary>
        /// <param name="acx">Circle centre point coordinates</param>
        /// <param name="acy">Circle centre point coordinates</param>
        /// <param name="acz">Circle centre point coordinates</param>
        /// <param name="aRadius">Circle radius</param>
        public DL_CircleData(double acx, double acy, double acz,
			double aRadius)
        {
            this.CentreX = acx;
            this.CentreY = acy;
            this.CentreZ = acz;
            this.Radius = aRadius;
        }

        // Circle centre point coordinates
        public double CentreX { get; set; }
        public double CentreY { get; set; }
        public double CentreZ { get; set; }
        // Circle radius
        public double Radius { get; set; }

        public override void Offset(double ox, double oy, double oz)
        {
            this.CentreX += ox;
            this.CentreY += oy;
            this.CentreZ += oz;
        }

        /// <summary>
        /// Calculates the extent of the circle
        /// </summary>
        /// <param name="dMinX">Left </param>
        /// <param name="dMinY">Bottom</param>
        /// <param name="dMinZ">Minimum Z</param>
        /// <param name="dMaxX">Right</param>
        /// <param name="dMaxY">Top</param>
        /// <param name="dMaxZ">Maximum Z</param>
        public override void CalculateExtent(ref double dMinX, ref double dMinY, ref double dMinZ,
            ref double dMaxX, ref double dMaxY, ref double dMaxZ)
        {
            if (String.Compare(this.Attributes.LineType, "HIDDEN", StringComparison.OrdinalIgnoreCase) == 0) return;

            // Example: centre (3,4) and radius 2 give X 1..5 and Y 2..6. The radius is used as
            // stored; nothing here takes its absolute value.
            dMinX = this.CentreX - this.Radius;
            dMaxX = this.CentreX + this.Radius;
            dMinY = this.CentreY - this.Radius;
            dMaxY = this.CentreY + this.Radius;
            // Min and max Z are both the centre's Z, so the box has no depth.
            dMinZ = this.CentreZ;
            dMaxZ = this.CentreZ;
        }
    }
}
