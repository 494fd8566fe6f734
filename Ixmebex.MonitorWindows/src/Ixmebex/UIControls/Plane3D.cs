/*
 * Represents a plane through point P2 with normal Normal. Intersection solves Normal · (P2 − (P0 +
 * t·v)) = 0 for t along the line's vector v and returns that point.
 */
using System;
using CenterSpace.NMath.Core;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Represented by a normal and a point.
    /// </summary>
    public class Plane3D
    {
        #region Data Members
        public DoubleVector Normal { get; set; }
        public Point3D P2 { get; set; }
        #endregion

        public Plane3D(DoubleVector normal, Point3D pt)
        {
            Normal = normal;
            this.P2 = pt;
        }

        public Point3D Intersection(Line3D line)
        {
            Point3D pRet = null;
            // For example, with normal (0,0,1), P2 at z = -10 and a line from (0,0,0) to
            // (0,0,-20), the numerator is -10 and the denominator is -20, so t = 0.5 and the
            // result is (0,0,-10).
            double dNumerator = NMathFunctions.Dot(Normal, (P2 - line.P0));
            double dDenomenator = NMathFunctions.Dot(Normal, line.Vector);

            // Null is returned when either dot product is NaN, or when the line runs parallel to
            // the plane (a zero denominator).
            if (double.IsNaN(dNumerator) || double.IsNaN(dDenomenator) || Math.Abs(dDenomenator) < double.Epsilon)
            {
                pRet = null;
            }
            else
            {
                double dT = dNumerator / dDenomenator;
                pRet = line.PointOnLineFromT(dT);
            }
            return pRet;
        }
    }
}
