/*
 * Elliptical arc entity described by a centre, the major-axis end vector relative to the centre,
 * the minor-to-major ratio, and start and end parameters in radians. Offset moves only the centre,
 * because the axis vector is relative to it. The extent is computed the same way as for the arc.
 * An axis-aligned elliptical arc is built around the origin with GDI+, rotated to the major-axis
 * direction, mirrored so that Y points up, moved to the centre, flattened and bounded.
 * CalcAngleDegrees turns each parameter into a polar angle in degrees before it reaches AddArc.
 * The Z outputs are not changed.
 */
using System;
using System.Linq;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_EllipseData : DL_Entity
    {
        /// <summary>
        /// The constructor which sets the ellipse's data
        /// </summary>
        /// <param name="ecx">Centre point coordinates</param>
        /// <param name="ecy">Centre point coordinates</param>
        /// <param name="ecz">Centre point coordinates</param>
        /// <param name="emx">World X coordinate of the endpoint of the major axis relative to the centre point</param>
        /// <param name="emy">World Y coordinate of the endpoint of the major axis relative to the centre point</param>
        /// <param name="emz">World Z coordinate of the endpoint of the major axis relative to the centre point</param>
        /// <param name="eRatio">ratio</param>
        /// <param name="eAngle1">Start angle. For a full ellipse this value is zero</param>
        /// <param name="eAngle2">End angle. For a full elipse this value is 2pi (=360 degrees)</param>
        public DL_EllipseData(double ecx, double ecy, double ecz,
			double emx, double emy, double emz,
			double eRatio, double eAngle1, double eAngle2)
        {
            this.CentreX = ecx;
            this.CentreY = ecy;
            this.CentreZ = ecz;
            this.MajorAxisVectorX = emx;
            this.MajorAxisVectorY = emy;
            this.MajorAxisVectorZ = emz;
            this.MinorToMajorRatio = eRatio;
            this.StartRadians = eAngle1;
            this.EndRadians = eAngle2;
        }

        // Centre point coordinates
        public double CentreX { get; set; }
        public double CentreY { get; set; }
        public double CentreZ { get; set; }
        // World coordinates of the endpoint of the major axis relative to the centre point
        public double MajorAxisVectorX { get; set; }
        public double MajorAxisVectorY { get; set; }
        public double MajorAxisVectorZ { get; set; }
        // Ratio of minor to major axis
        public double MinorToMajorRatio { get; set; }
        // Start angle. For a full ellipse this value is zero
        public double StartRadians { get; set; }
        // End angle. For a full elipse this value is 2pi (=360 degrees)
        public double EndRadians { get; set; }

        public override void Offset(double ox, double oy, double oz)
        {
            this.CentreX += ox;
            this.CentreY += oy;
            this.CentreZ += oz;
        }

        /// <summary>
        /// Returns the direction, in degrees within 0..360, from the centre to the point (a·cos t,
        /// b·sin t) on the unrotated ellipse, where a is the major half-axis and b = ratio·a;
        /// resultRadians holds degrees, computed as 180·atan2/π. Example: a = 4, ratio 0.5 so b =
        /// 2, and t = π/4 give x = 2.83 and y = 1.41, and atan2 gives 26.57°.
        /// </summary>
        private double CalcAngleDegrees(double tParameterRadians)
        {
            double resultRadians = 0;
            // Only the X and Y components of the axis vector are used; its Z component is ignored,
            // so the ellipse is measured in the XY plane.
            float halfLength = (float)Math.Sqrt(this.MajorAxisVectorX * this.MajorAxisVectorX + this.MajorAxisVectorY * this.MajorAxisVectorY);
            float halfWidth = (float)(halfLength * this.MinorToMajorRatio);
            double x1 = halfLength * Math.Cos(tParameterRadians);
            double y1 = halfWidth * Math.Sin(tParameterRadians);
            resultRadians = ((180 * Math.Atan2(y1, x1)) / Math.PI);
            // Atan2 in degrees lies in −180..180; adding 360 moves it into 180..540, and the
            // modulo folds it back into 0..360: −90 becomes 270, and 45 becomes 405 and then 45.
            if (resultRadians < 360) resultRadians += 360;
            resultRadians = resultRadians % 360;
            return resultRadians;
        }

        /// <summary>
        /// Calculates the 2-D extent of the ellipse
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

            float halfLength = (float)Math.Sqrt(this.MajorAxisVectorX * this.MajorAxisVectorX + this.MajorAxisVectorY * this.MajorAxisVectorY);
            float halfWidth = (float)(halfLength * this.MinorToMajorRatio);
            // The rectangle is centred on the origin with its major axis along X, which the
            // rotation below relies on; a = 4 and b = 2 give a rectangle at (−4,−2) of size 8×4.
            System.Drawing.RectangleF r1 = new System.Drawing.RectangleF(0 - halfLength, 0 - halfWidth, halfLength * 2, halfWidth * 2);
            float startAngle = (float)this.CalcAngleDegrees(this.StartRadians);
            // The sweep is the end polar angle minus the start polar angle: with a = 4, b = 2,
            // start π/4 and end 3π/4, the angles are 26.57 and 153.43, giving a sweep of 126.87.
            float sweepAngle = (float)this.CalcAngleDegrees(this.EndRadians) - startAngle;
            if (sweepAngle <= 0) sweepAngle += 360;
            System.Drawing.Drawing2D.GraphicsPath pth = new System.Drawing.Drawing2D.GraphicsPath();
            try
            {
            // Both angles are negated for the same reason as in the arc, because Y is mirrored
            // below.
            pth.AddArc(r1, -startAngle, -sweepAngle);
            // angleRotationRadians also holds degrees; it is the direction of the major-axis
            // vector, moved into 0..360 and then negated.
            double angleRotationRadians = (180 * Math.Atan2(this.MajorAxisVectorY, this.MajorAxisVectorX)) / System.Math.PI;
            if (angleRotationRadians < 0) angleRotationRadians = angleRotationRadians + 360;
            angleRotationRadians = -angleRotationRadians;
            System.Drawing.Drawing2D.Matrix mr = new System.Drawing.Drawing2D.Matrix();
            // Example: axis (0,3) gives 90, negated to −90. Rotate(−90) maps (4,0) to (0,−4), and
            // the mirror below takes that to (0,4), along +Y as the vector says. Rotating first,
            // then mirroring, then translating keeps the rotation about the origin and CentreY in
            // the Y-up frame.
            mr.Rotate((float)angleRotationRadians);
            pth.Transform(mr);
            mr.Dispose();
            System.Drawing.Drawing2D.Matrix mty = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, 0);
            pth.Transform(mty);
            mty.Dispose();
            System.Drawing.Drawing2D.Matrix mtrans = new System.Drawing.Drawing2D.Matrix();
            mtrans.Translate((float)this.CentreX, (float)this.CentreY);
            pth.Transform(mtrans);
            mtrans.Dispose();
            // Flatten turns the Bézier segments into lines, so the box is taken over points that
            // lie on the curve.
            pth.Flatten();
            System.Drawing.Drawing2D.PathData pthd = pth.PathData;
            // The X and Y sentinels are replaced by the first path point; the results carry float
            // precision.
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
