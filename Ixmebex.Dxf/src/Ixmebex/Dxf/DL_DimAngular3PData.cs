/*
 * Holds the three definition points of a three-point angular dimension as plain settable doubles,
 * one X, Y and Z property per point. Per the property comments, point 1 is the apex of the angle
 * and points 2 and 3 lie on its two sides. The class has no logic of its own: the constructor
 * copies its nine arguments as given. Anyone editing or swapping points must keep point 1 as the
 * apex, because the other two only mean something as the ends of rays drawn from it.
 */
using System;

namespace Ixmebex.Dxf
{
    /// <para>
    /// Dimension 3Point Angular
    /// </para>
    [Serializable]
    public class DL_DimAngular3PData : DL_Entity
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DL_DimAngular3PData(double ddpx1, double ddpy1, double ddpz1,
                                    double ddpx2, double ddpy2, double ddpz2,
                                    double ddpx3, double ddpy3, double ddpz3)
        {
            // Arguments arrive grouped by point: x, y, z for point 1, then point 2, then point 3.
            // Passing the groups in another order changes which point is taken as the apex. No
            // value is checked, so NaN or coincident points are stored as given.
            DefinitionPointX1 = ddpx1;
            DefinitionPointY1 = ddpy1;
            DefinitionPointZ1 = ddpz1;
            DefinitionPointX2 = ddpx2;
            DefinitionPointY2 = ddpy2;
            DefinitionPointZ2 = ddpz2;
            DefinitionPointX3 = ddpx3;
            DefinitionPointY3 = ddpy3;
            DefinitionPointZ3 = ddpz3;
        }

        /// <summary>
        /// Definition point x coordinate in World coordinates - X value of apex of angle in local Block coordinates - DXF: 13, 14, 15
        /// </summary>
        public double DefinitionPointX1 { get; set; }
        /// <summary>
        /// Definition point y coordinate in World coordinates - Y value of apex of angle in local Block coordinates - DXF: 23, 24, 25
        /// </summary>
        public double DefinitionPointY1 { get; set; }
        /// <summary>
        /// Definition point z coordinate in World coordinates - Z value of apex of angle in local Block coordinates - DXF: 33, 34, 35
        /// </summary>
        public double DefinitionPointZ1 { get; set; }

        /// <summary>
        /// Definition point x coordinate in World coordinates - X value of end point of one side of angle in local Block coordinates - DXF: 13, 14, 15
        /// </summary>
        public double DefinitionPointX2 { get; set; }
        /// <summary>
        /// Definition point y coordinate in World coordinates - Y value of end point of one side of angle in local Block coordinates - DXF: 23, 24, 25
        /// </summary>
        public double DefinitionPointY2 { get; set; }
        /// <summary>
        /// Definition point z coordinate in World coordinates - Z value of end point of one side of angle in local Block coordinates - DXF: 33, 34, 35
        /// </summary>
        public double DefinitionPointZ2 { get; set; }
        
        /// <summary>
        /// Definition point x coordinate in World coordinates - X value of end point of other side of angle in local Block coordinates - DXF: 13, 14, 15
        /// </summary>
        public double DefinitionPointX3 { get; set; }
        /// <summary>
        /// Definition point y coordinate in World coordinates - Y value of end point of other side of angle in local Block coordinates - DXF: 23, 24, 25
        /// </summary>
        public double DefinitionPointY3 { get; set; }
        /// <summary>
        /// Definition point z coordinate in World coordinates - Z value of end point of other side of angle in local Block coordinates - DXF: 33, 34, 35
        /// </summary>
        public double DefinitionPointZ3 { get; set; }

        #region Methods

        public override void Offset(double ox, double oy, double oz)
        {
        }

        #endregion
    }
}
