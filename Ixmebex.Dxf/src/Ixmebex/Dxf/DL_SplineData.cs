/*
 * Header record for a spline entity: its degree, knot count, control point count and flags. Knot
 * values and control points live in separate objects, so this class stores no coordinates. Offset
 * does nothing, and CalculateExtent leaves the six outputs as the caller passed them.
 */
using System;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_SplineData : DL_Entity
    {
        /// <summary>
        /// The constructor which sets the spline's data
        /// </summary>
        /// <param name="pDegree">Degree of the spline curve</param>
        /// <param name="pNKnots">Number of knots</param>
        /// <param name="pNControl">Number of control points</param>
        /// <param name="pFlags">Flags</param>
        public DL_SplineData(int pDegree, int pNKnots, int pNControl, int pFlags)
        {
            this.Degree = pDegree;
            // The counts are stored as given; nothing here checks them against the knot or control
            // point objects that actually exist.
            this.NKnots = pNKnots;
            this.NControl = pNControl;
            this.Flags = pFlags;
        }

        // The degree of the spline curve
        public int Degree { get; set; }
        // Number of knots
        public int NKnots { get; set; }
        // Number of control points
        public int NControl { get; set; }
        // Flags
        public int Flags { get; set; }

        /// <summary>
        /// With no coordinates stored, a shift has nothing to move.
        /// </summary>
        public override void Offset(double ox, double oy, double oz)
        {
        }

        /// <summary>
        /// The extent of the spline is not calculated
        /// </summary>
        public override void CalculateExtent(ref double dMinX, ref double dMinY, ref double dMinZ,
            ref double dMaxX, ref double dMaxY, ref double dMaxZ)
        {
            if (String.Compare(this.Attributes.LineType, "HIDDEN", StringComparison.OrdinalIgnoreCase) == 0) return;
        }
    }
}
