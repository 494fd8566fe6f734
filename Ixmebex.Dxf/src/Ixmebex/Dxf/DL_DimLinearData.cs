/*
 * Extra data for a linear dimension: two extension points, the rotation angle of the dimension
 * line and an oblique angle, both in degrees. All values are stored as given. Offset has an empty
 * body, so nothing moves when entities are shifted.
 */
using System;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_DimLinearData : DL_Entity
    {
        /// <summary>
        /// The constructor which sets the dimension's data
        /// </summary>
        /// <param name="ddpx1">Extension point 1 coordinates</param>
        /// <param name="ddpy1">Extension point 1 coordinates</param>
        /// <param name="ddpz1">Extension point 1 coordinates</param>
        /// <param name="ddpx2">Extension point 2 coordinates</param>
        /// <param name="ddpy2">Extension point 2 coordinates</param>
        /// <param name="ddpz2">Extension point 2 coordinates</param>
        /// <param name="dAngle">Rotation angle in degrees (direction of the dimension line)</param>
        /// <param name="dOblique">Oblique angle in degrees</param>
        public DL_DimLinearData(double ddpx1, double ddpy1, double ddpz1,
			double ddpx2, double ddpy2, double ddpz2,
			double dAngle, double dOblique)
        {
            this.ExtensionPointX1 = ddpx1;
            this.ExtensionPointY1 = ddpy1;
            this.ExtensionPointZ1 = ddpz1;
            this.ExtensionPointX2 = ddpx2;
            this.ExtensionPointY2 = ddpy2;
            this.ExtensionPointZ2 = ddpz2;
            // Both angles are kept in degrees with no conversion or range check.
            this.AngleDegrees = dAngle;
            this.ObliqueAngleDegrees = dOblique;
        }

        // Measurement extension coordinates
        public double ExtensionPointX1 { get; set; }
        public double ExtensionPointY1 { get; set; }
        public double ExtensionPointZ1 { get; set; }
        public double ExtensionPointX2 { get; set; }
        public double ExtensionPointY2 { get; set; }
        public double ExtensionPointZ2 { get; set; }
        /// <summary>
        /// AngleDegrees gives the dimension line's direction, and ObliqueAngleDegrees is a separate
        /// value; neither is used in any computation here.
        /// </summary>
        public double AngleDegrees { get; set; }
        public double ObliqueAngleDegrees { get; set; }

        /// <summary>
        /// The empty body means neither extension point moves with an offset.
        /// </summary>
        public override void Offset(double ox, double oy, double oz)
        {
        }
    }
}
