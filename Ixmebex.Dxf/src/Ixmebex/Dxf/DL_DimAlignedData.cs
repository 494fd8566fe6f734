/*
 * Extra data for an aligned dimension: two extension points, stored as given. Offset has an empty
 * body, so neither point moves when entities are shifted, and no extent code is declared here.
 */
using System;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_DimAlignedData : DL_Entity
    {
        /// <summary>
        /// The constructor which sets the dimension's data
        /// </summary>
        /// <param name="depx1">Extension point x ordinate</param>
        /// <param name="depy1">Extension point y ordinate</param>
        /// <param name="depz1">Extension point z ordinate</param>
        /// <param name="depx2">Extension point x ordinate</param>
        /// <param name="depy2">Extension point y ordinate</param>
        /// <param name="depz2">Extension point z ordinate</param>
        public DL_DimAlignedData(double depx1, double depy1, double depz1,
			double depx2, double depy2, double depz2)
        {
            // The first three parameters fill the X1..Z1 point and the last three fill the X2..Z2
            // point.
            this.ExtensionPointX1 = depx1;
            this.ExtensionPointY1 = depy1;
            this.ExtensionPointZ1 = depz1;
            this.ExtensionPointX2 = depx2;
            this.ExtensionPointY2 = depy2;
            this.ExtensionPointZ2 = depz2;
        }

        // Fixed point location
        public double ExtensionPointX1 { get; set; }
        public double ExtensionPointY1 { get; set; }
        public double ExtensionPointZ1 { get; set; }
        // Point location where the secound arrow is placed
        public double ExtensionPointX2 { get; set; }
        public double ExtensionPointY2 { get; set; }
        public double ExtensionPointZ2 { get; set; }

        /// <summary>
        /// The empty body means neither extension point moves with an offset.
        /// </summary>
        public override void Offset(double ox, double oy, double oz)
        {
        }
    }
}
