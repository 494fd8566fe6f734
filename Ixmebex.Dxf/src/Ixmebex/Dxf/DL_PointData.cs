/*
 * A single point entity whose X, Y and Z are public fields. Offset adds the shift to each
 * coordinate. Its extent is a degenerate box in which the minimum equals the maximum on all three
 * axes.
 */
using System;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_PointData : DL_Entity
    {
        /// <summary>
        /// The constructor which sets the point's position
        /// </summary>
        /// <param name="px">X point coordinate</param>
        /// <param name="py">Y point coordinate</param>
        /// <param name="pz">Z point coordinate</param>
        public DL_PointData(double px = 0, double py = 0, double pz = 0)
        {
            // The default parameters let new DL_PointData() place the point at the origin.
            this.X = px;
            this.Y = py;
            this.Z = pz;
        }

        // Point coordinates
        public double X;
        public double Y;
        public double Z;

        public override void Offset(double ox, double oy, double oz)
        {
            // Example: Offset(1, -2, 0) on (3, 4, 5) gives (4, 2, 5).
            this.X += ox;
            this.Y += oy;
            this.Z += oz;
        }

        /// <summary>
        /// Calculates the extent of the point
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

            // All six outputs are overwritten, not merged, so a caller that wants the union of
            // several entities must combine the results itself; for (4, 2, 5) both min and max are
            // 4, 2, 5.
            dMinX = this.X;
            dMaxX = this.X;
            dMinY = this.Y;
            dMaxY = this.Y;
            dMinZ = this.Z;
            dMaxZ = this.Z;
        }
    }
}
