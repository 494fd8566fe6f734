/*
 * Holds the X, Y and Z position of one spline control point, set by the constructor; it is not an
 * entity, so nothing here shifts or measures it.
 */
using System;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_ControlPointData
    {
        /// <summary>
        /// The constructor which sets the control point's data
        /// </summary>
        public DL_ControlPointData(double px, double py, double pz)
        {
            this.X = px;
            this.Y = py;
            this.Z = pz;
        }

        // Spline control point coordinates
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
