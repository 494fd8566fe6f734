/*
 * Four-cornered trace entity whose corners are held in three parallel arrays, so that X[i], Y[i]
 * and Z[i] form corner i, plus a thickness. Both constructors allocate the arrays with exactly
 * four slots, and Offset adds the shift to each of the four corners. CalculateExtent computes
 * nothing: hidden or not, it returns without touching its six outputs, so the caller's values pass
 * through.
 */
using System;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_TraceData : DL_Entity
    {
        /// <summary>
        /// The default constructor which sets default values
        /// </summary>
        public DL_TraceData()
        {
            this.X = new double[4];
            this.Y = new double[4];
            this.Z = new double[4];
            this.Thickness = 0;
            // The loop writes zeros into slots that new double[4] already holds as zero, so a
            // default trace has all four corners at the origin and a thickness of 0.
            for (int i = 0; i < 4; i++)
            {
                this.X[i] = 0;
                this.Y[i] = 0;
                this.Z[i] = 0;
            }
        }

        /// <summary>
        /// The constructor which sets the trace's positions
        /// </summary>
        /// <param name="sx1">Corner coordinates</param>
        /// <param name="sy1">Corner coordinates</param>
        /// <param name="sz1">Corner coordinates</param>
        /// <param name="sx2">Corner coordinates</param>
        /// <param name="sy2">Corner coordinates</param>
        /// <param name="sz2">Corner coordinates</param>
        /// <param name="sx3">Corner coordinates</param>
        /// <param name="sy3">Corner coordinates</param>
        /// <param name="sz3">Corner coordinates</param>
        /// <param name="sx4">Corner coordinates</param>
        /// <param name="sy4">Corner coordinates</param>
        /// <param name="sz4">Corner coordinates</param>
        public DL_TraceData(double sx1, double sy1, double sz1,
            double sx2, double sy2, double sz2,
            double sx3, double sy3, double sz3,
            double sx4, double sy4, double sz4,
            double sthickness = 0)
        {
            this.X = new double[4];
            this.Y = new double[4];
            this.Z = new double[4];
            this.Thickness = sthickness;
            // Parameter corner n goes to index n-1: (sx1, sy1, sz1) becomes X[0], Y[0], Z[0], and
            // so on up to index 3.
            X[0] = sx1;
            Y[0] = sy1;
            Z[0] = sz1;

            X[1] = sx2;
            Y[1] = sy2;
            Z[1] = sz2;

            X[2] = sx3;
            Y[2] = sy3;
            Z[2] = sz3;

            X[3] = sx4;
            Y[3] = sy4;
            Z[3] = sz4;
        }

        // Trace thickness
        public double Thickness { get; set; }
        // Trace corner positions
        public double[] X { get; set; }
        public double[] Y { get; set; }
        public double[] Z { get; set; }

        public override void Offset(double ox, double oy, double oz)
        {
            // The bound is fixed at 4, so any array assigned later through the setters must hold
            // at least four elements or Offset throws IndexOutOfRangeException; elements beyond
            // index 3 are not shifted.
            for (int i = 0; i < 4; i++)
            {
                this.X[i] += ox;
                this.Y[i] += oy;
                this.Z[i] += oz;
            }
        }

        /// <summary>
        /// The extent of the trace is not calculated
        /// </summary>
        public override void CalculateExtent(ref double dMinX, ref double dMinY, ref double dMinZ,
            ref double dMaxX, ref double dMaxY, ref double dMaxZ)
        {
            // The early return and falling off the end have the same effect: the outputs are left
            // untouched.
            if (String.Compare(this.Attributes.LineType, "HIDDEN", StringComparison.OrdinalIgnoreCase) == 0) return;
        }
    }
}
