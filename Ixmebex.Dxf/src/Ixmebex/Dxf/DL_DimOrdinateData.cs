/*
 * Holds the two definition points and the axis flag of an ordinate dimension. The constructor
 * copies six coordinates and the flag straight into settable properties without checks, and the
 * class adds no behaviour beyond the base entity. As its property comment states, XType selects
 * the ordinate kind: true means the X-type and false the Y-type.
 */
using System;

namespace Ixmebex.Dxf
{
    /// <para>
    /// Dimension Ordinate (in Dimension Entity)
    /// </para>
    [Serializable]
    public class DL_DimOrdinateData : DL_Entity
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DL_DimOrdinateData(double ddpx1, double ddpy1, double ddpz1,
                                    double ddpx2, double ddpy2, double ddpz2,
                                    bool dxtype)
        {
            // Arguments are taken point by point, x, y, z of the first point before those of the
            // second, followed by the ordinate type flag.
            DefinitionPointX1 = ddpx1;
            DefinitionPointY1 = ddpy1;
            DefinitionPointZ1 = ddpz1;
            DefinitionPointX2 = ddpx2;
            DefinitionPointY2 = ddpy2;
            DefinitionPointZ2 = ddpz2;
            XType = dxtype;
        }

        /// <summary>
        /// Definition point x coordinate in World coordinates - DXF: 13, 14, 15
        /// </summary>
        public double DefinitionPointX1 { get; set; }
        /// <summary>
        /// Definition point y coordinate in World coordinates - DXF: 23, 24, 25
        /// </summary>
        public double DefinitionPointY1 { get; set; }
        /// <summary>
        /// Definition point z coordinate in World coordinates - DXF: 33, 34, 35
        /// </summary>
        public double DefinitionPointZ1 { get; set; }

        /// <summary>
        /// Definition point x coordinate in World coordinates - DXF: 13, 14, 15
        /// </summary>
        public double DefinitionPointX2 { get; set; }
        /// <summary>
        /// Definition point y coordinate in World coordinates - DXF: 23, 24, 25
        /// </summary>
        public double DefinitionPointY2 { get; set; }
        /// <summary>
        /// Definition point z coordinate in World coordinates - DXF: 33, 34, 35
        /// </summary>
        public double DefinitionPointZ2 { get; set; }
        
        /// <summary>
        /// Ordinate Type, false > Y-type, true > X-type
        /// </summary>
        public bool XType { get; set; }

        #region Methods

        public override void Offset(double ox, double oy, double oz)
        {
        }

        #endregion
    }
}
