/*
 * Extra data for an angular dimension: four definition points, the first two being definition
 * points, the third an arc definition point and the fourth a dimension line definition point. All
 * are stored as given. Offset has an empty body, so none of them moves when entities are shifted,
 * and no extent code is declared here.
 */
using System;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_DimAngularData : DL_Entity
    {
        /// <summary>
        /// The constructor which sets the dimension's data
        /// </summary>
        /// <param name="ddpx1">Definition point 1</param>
        /// <param name="ddpy1">Definition point 1</param>
        /// <param name="ddpz1">Definition point 1</param>
        /// <param name="ddpx2">Definition point 2</param>
        /// <param name="ddpy2">Definition point 2</param>
        /// <param name="ddpz2">Definition point 2</param>
        /// <param name="ddpx3">Arc definition point</param>
        /// <param name="ddpy3">Arc definition point</param>
        /// <param name="ddpz3">Arc definition point</param>
        /// <param name="ddpx4">Dimline Definition point</param>
        /// <param name="ddpy4">Dimline Definition point</param>
        /// <param name="ddpz4">Dimline Definition point</param>        
        public DL_DimAngularData(double ddpx1, double ddpy1, double ddpz1,
			double ddpx2, double ddpy2, double ddpz2,
			double ddpx3, double ddpy3, double ddpz3,
			double ddpx4, double ddpy4, double ddpz4)
        {
            // The parameters are consumed in triples: (ddpx1, ddpy1, ddpz1) fills point 1, and so
            // on up to (ddpx4, ddpy4, ddpz4), which fills point 4.
            this.DefinitionPointX1 = ddpx1;
            this.DefinitionPointY1 = ddpy1;
            this.DefinitionPointZ1 = ddpz1;
            this.DefinitionPointX2 = ddpx2;
            this.DefinitionPointY2 = ddpy2;
            this.DefinitionPointZ2 = ddpz2;
            this.DefinitionPointX3 = ddpx3;
            this.DefinitionPointY3 = ddpy3;
            this.DefinitionPointZ3 = ddpz3;
            this.DefinitionPointX4 = ddpx4;
            this.DefinitionPointY4 = ddpy4;
            this.DefinitionPointZ4 = ddpz4;
        }

        public double DefinitionPointX1 { get; set; }
        public double DefinitionPointY1 { get; set; }
        public double DefinitionPointZ1 { get; set; }
        public double DefinitionPointX2 { get; set; }
        public double DefinitionPointY2 { get; set; }
        public double DefinitionPointZ2 { get; set; }
        /// <summary>
        /// Point 3 holds the arc definition point, and point 4 below holds the dimension line
        /// definition point.
        /// </summary>
        public double DefinitionPointX3 { get; set; }
        public double DefinitionPointY3 { get; set; }
        public double DefinitionPointZ3 { get; set; }
        public double DefinitionPointX4 { get; set; }
        public double DefinitionPointY4 { get; set; }
        public double DefinitionPointZ4 { get; set; }

        /// <summary>
        /// The empty body means none of the four points moves with an offset.
        /// </summary>
        public override void Offset(double ox, double oy, double oz)
        {
        }
    }
}
