/*
 * Represents a line through P0 and P1, parameterized as P0 + t·(P1 − P0), so t = 0 gives P0 and t
 * = 1 gives P1. Vector and UnitVector are recomputed from the two points on every access.
 */
using CenterSpace.NMath.Core;

namespace Ixmebex.UIControls
{
    public class Line3D
    {
        #region Data Members
        public Point3D P0 { get; set; }
        public Point3D P1 { get; set; }

        public DoubleVector Vector { get { return ((DoubleVector.Subtract(P1,P0))); } }
        public DoubleVector UnitVector { get { return((Vector/Vector.TwoNorm())); } }

        #region Constructors and Destructors
        public Line3D(Point3D p0, Point3D p1)
        {
            this.P0 = p0;
            this.P1 = p1;
        }

        public Line3D(Point3D p0, DoubleVector vector )
        {
            this.P0 = p0;
            // P1 is the tip of vector placed at p0, so t = 1 lands at p0 + vector.
            DoubleVector v1 = p0 + vector;
            this.P1 = new Point3D(v1[0], v1[1], v1[2]);
        }
        #endregion

        #endregion

        #region Methods
    
        // For a given T, get the point
        public Point3D PointOnLineFromT(double tParameter)
        {
            DoubleVector vector = P0 + tParameter * (P1 - P0);
            // The returned point is fully valid whatever the flags on P0 and P1.
            return new Point3D(vector[0], vector[1], vector[2]);
        }

        public Point3D PointOnLineFromZ(double z)
        {
            // Solves for the t whose Z equals z. For example, with P0.Z = 0, P1.Z = -10 and z =
            // -5, t is 0.5, which gives the midpoint.
            double dT = (z - P0.Z) / (P1.Z - P0.Z);
            return PointOnLineFromT(dT);
        }
        #endregion
    }
}
