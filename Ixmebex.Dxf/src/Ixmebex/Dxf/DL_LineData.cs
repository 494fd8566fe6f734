/*
 * Line segment entity with two 3-D end points. Offset shifts both ends by the same amount, so the
 * segment's length and direction never change. The extent is the axis-aligned box spanned by the
 * two ends and is written to all six outputs, overwriting whatever the caller passed in. A hidden
 * line leaves the outputs as they were.
 */
using System;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_LineData : DL_Entity
    {
        /// <summary>
        /// The constructor which sets the line's start and end positions
        /// </summary>
        /// <param name="lx1">Line vertex coordinates</param>
        /// <param name="ly1">Line vertex coordinates</param>
        /// <param name="lz1">Line vertex coordinates</param>
        /// <param name="lx2">Line vertex coordinates</param>
        /// <param name="ly2">Line vertex coordinates</param>
        /// <param name="lz2">Line vertex coordinates</param>
        public DL_LineData(double lx1, double ly1, double lz1,
			double lx2, double ly2, double lz2)
        {
            this.X1 = lx1;
            this.Y1 = ly1;
            this.Z1 = lz1;
            this.X2 = lx2;
            this.Y2 = ly2;
            this.Z2 = lz2;
        }

        // Line vertex coordinates
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double Z1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
        public double Z2 { get; set; }

        public override void Offset(double ox, double oy, double oz)
        {
            // Both end points move together; moving only one would change the segment instead of
            // translating it.
            this.X1 += ox;
            this.Y1 += oy;
            this.Z1 += oz;
            this.X2 += ox;
            this.Y2 += oy;
            this.Z2 += oz;
        }

        /// <summary>
        /// Calculates the extent of the line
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
            // A null LineType makes String.Compare return nonzero, so such a line is measured like
            // a visible one.
            if (String.Compare(this.Attributes.LineType, "HIDDEN", StringComparison.OrdinalIgnoreCase) == 0) return;

            // Math.Min and Math.Max per axis make the box independent of which end comes first:
            // (5,1,0) to (2,3,0) gives X 2..5, Y 1..3, Z 0..0.
            dMinX = Math.Min(this.X1, this.X2);
            dMaxX = Math.Max(this.X1, this.X2);
            dMinY = Math.Min(this.Y1, this.Y2);
            dMaxY = Math.Max(this.Y1, this.Y2);
            dMinZ = Math.Min(this.Z1, this.Z2);
            dMaxZ = Math.Max(this.Z1, this.Z2);
        }
    }
}
