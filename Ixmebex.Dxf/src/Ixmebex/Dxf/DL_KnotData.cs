/*
 * Holds one spline knot value. The parameterless constructor leaves K at 0 and the other sets it;
 * there is no entity behaviour.
 */
using System;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_KnotData
    {
        /// <summary>
        /// The default constructor which sets default spline's data
        /// </summary>
        public DL_KnotData() { }

        /// <summary>
        /// The constructor which sets the spline's data from the knot values.
        /// (Control points are added as a separate entity within the container).
        /// </summary>
        public DL_KnotData(double pk)
        {
            this.K = pk;
        }

        // Spline knot value
        public double K { get; set; }
    }
}
