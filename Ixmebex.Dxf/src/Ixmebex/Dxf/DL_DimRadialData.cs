/*
 * Extra data for a radial dimension: a definition point and a leader length, stored as given.
 * Offset has an empty body, so the point stays put when entities are shifted.
 */
using System;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_DimRadialData : DL_Entity
    {
        /// <summary>
        /// The constructor which sets the dimension's data
        /// </summary>
        /// <param name="ddpx">Definition point x ordinate</param>
        /// <param name="ddpy">Definition point y ordinate</param>
        /// <param name="ddpz">Definition point z ordinate</param>
        /// <param name="dleader">Leader Length</param>
        public DL_DimRadialData(double ddpx, double ddpy, double ddpz, double dleader)
        {
            this.DefinitionPointX = ddpx;
            this.DefinitionPointY = ddpy;
            this.DefinitionPointZ = ddpz;
            // The leader length is stored unchecked; a negative or zero value is accepted.
            this.LeaderLength = dleader;
        }

        public double DefinitionPointX { get; set; }
        public double DefinitionPointY { get; set; }
        public double DefinitionPointZ { get; set; }
        public double LeaderLength { get; set; }

        /// <summary>
        /// The empty body means the definition point does not move with an offset.
        /// </summary>
        public override void Offset(double ox, double oy, double oz)
        {
        }
    }
}
