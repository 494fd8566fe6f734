/*
 * Circular arc entity given by a centre, a radius and start and end angles in degrees. Offset
 * moves only the centre, since the radius and angles do not depend on position. The 2-D extent is
 * found numerically. The arc is built as a GDI+ path around the origin, mirrored so that Y points
 * up, moved to the centre and flattened to line segments, and the bounding box of the resulting
 * points is reported. The Z outputs are not changed.
 */
using System;
using System.Linq;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_ArcData : DL_Entity
    {
        /// <summary>
        /// The constructor which sets the arc's position, radius and start/end angles
        /// </summary>
        /// <param name="acx">Arc centre point coordinates</param>
        /// <param name="acy">Arc centre point coordinates</param>
        /// <param name="acz">Arc centre point coordinates</param>
        /// <param name="aRadius">Arc radius</param>
        /// <param name="aAngle1">Angle to arc start (degrees)</param>
        /// <param name="aAngle2">Angle to arc end (degrees)</param>
        public DL_ArcData(double acx, double acy, double acz,
			double aRadius, double aAngle1, double aAngle2)
        {
            this.CentreX = acx;
            this.CentreY = acy;
            this.CentreZ = acz;
            this.Radius = aRadius;
            this.StartAngleDegrees = aAngle1;
            this.EndAngleDegrees = aAngle2;
        }

        // Arc centre point coordinates
        public double CentreX { get; set; }
        public double CentreY { get; set; }
        public double CentreZ { get; set; }
        // Arc radius
        public double Radius { get; set; }
        // Arc start/end angles (degrees)
        public double StartAngleDegrees { get; set; }
        public double EndAngleDegrees { get; set; }

        public override void Offset(double ox, double oy, double oz)
        {
            this.CentreX += ox;
            this.CentreY += oy;
            this.CentreZ += oz;
        }

        /// <summary>
        /// Calculates the 2-D extent of the arc
        /// </summary>
        /// <param name="dMinX">Left </param>
        /// <param name="dMinY">Bottom</param>
        /// <param name="dMinZ">Not changed</param>
        /// <param name="dMaxX">Right</param>
        /// <param name="dMaxY">Top</param>
        /// <param name="dMaxZ">Not changed</param>
        public override void CalculateExtent(ref double dMinX, ref double dMinY, ref double dMinZ,
            ref double dMaxX, ref double dMaxY, ref double dMaxZ)
        {
            if (String.Compare(this.Attributes.LineType, "HIDDEN", StringComparison.OrdinalIgnoreCase) == 0) return;

            // The bounding square is centred on the origin, so the later translation alone places
            // the arc at its centre; radius 2 gives a square from (-2,-2) with side 4.
            System.Drawing.RectangleF rc = new System.Drawing.RectangleF((float)(0 - this.Radius),
                (float)(0 - this.Radius), (float)(this.Radius * 2), (float)(this.Radius * 2));
            System.Drawing.Drawing2D.GraphicsPath pth = new System.Drawing.Drawing2D.GraphicsPath();
            try
            {
            // Both the start angle and the sweep are negated, and Y is mirrored below. Example
            // with radius 2, start 0 and end 90: the path runs from (2,0) to (0,-2), and the
            // mirror turns the end into (0,2).
            double sweep = this.EndAngleDegrees - this.StartAngleDegrees;
            if (sweep < 0) sweep += 360;
            pth.AddArc(rc, (float)(-this.StartAngleDegrees), (float)(-sweep));
            // The matrix (1,0,0,-1,0,0) maps (x,y) to (x,-y).
            System.Drawing.Drawing2D.Matrix mty = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, 0);
            pth.Transform(mty);
            mty.Dispose();
            System.Drawing.Drawing2D.Matrix mtrans = new System.Drawing.Drawing2D.Matrix();
            // The translation comes after the mirror, so CentreY is added in the Y-up frame; with
            // centre (10,5) the 0..90 arc of radius 2 ends up spanning X 10..12 and Y 5..7.
            mtrans.Translate((float)this.CentreX, (float)this.CentreY);
            pth.Transform(mtrans);
            mtrans.Dispose();
            // GraphicsPath stores an arc as Bézier curves; Flatten replaces them with line
            // segments, so the box is taken over points on the arc and not over control points
            // that lie off it.
            pth.Flatten();

            System.Drawing.Drawing2D.PathData pthd = pth.PathData;
            // The X and Y sentinels are replaced by the first path point; the results carry float
            // precision because of the casts above.
            dMinX = System.Double.MaxValue;
            dMinY = System.Double.MaxValue;
            dMaxX = System.Double.MinValue;
            dMaxY = System.Double.MinValue;
            for (int i = 0; i < pthd.Points.Length; i++)
            {
                double dx = pthd.Points[i].X;
                double dy = pthd.Points[i].Y;
                dMinX = Math.Min(dx, dMinX);
                dMaxX = Math.Max(dx, dMaxX);
                dMinY = Math.Min(dy, dMinY);
                dMaxY = Math.Max(dy, dMaxY);
            }
            }
            finally
            {
                pth.Dispose();
            }
        }
    }
}
