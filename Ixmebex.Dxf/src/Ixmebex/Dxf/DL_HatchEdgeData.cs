/*
 * Holds one edge of a hatch boundary, either a line or a circular arc, with a separate set of
 * properties for each kind. EdgeType tells which set is meaningful: the line constructor sets it
 * to 1 and fills X1 to Y2, and the arc constructor sets it to 2 and fills the centre, radius,
 * angles and direction. FullyDefinedEdge is false after the default constructor and true after
 * either typed one, so a reader can tell an edge still being filled in from a complete one.
 * Properties of the other kind stay at 0 and carry no meaning.
 */
using System;

namespace Ixmebex.Dxf
{
    /// <para>
    /// Hatch Boundry path
    /// </para>
    [Serializable]
    public class DL_HatchEdgeData : DL_Entity
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public DL_HatchEdgeData() : base() { FullyDefinedEdge = false; }

        /// <summary>
        /// Constructor for a line edge
        /// </summary>
        public DL_HatchEdgeData(double lx1, double ly1, double lx2, double ly2)
        {
            // Line edge: the arc properties are left at 0, so readers must check EdgeType before
            // using them.
            X1 = lx1;
            Y1 = ly1;
            X2 = lx2;
            Y2 = ly2;
            EdgeType = 1;
            FullyDefinedEdge = true;
        }

        /// <summary>
        /// Constructor for an arc edge
        /// </summary>
        public DL_HatchEdgeData(double acx, double acy, double aRadius, double aAngle1, double aAngle2, bool aCcw)
        {
            // Arc edge: the angles are kept in degrees exactly as given, and CCW stores the
            // direction flag as passed. X1 to Y2 stay at 0.
            CentreX = acx;
            CentreY = acy;
            Radius = aRadius;
            Angle1Degrees = aAngle1;
            Angle2Degrees = aAngle2;
            CCW = aCcw;
            EdgeType = 2;
            FullyDefinedEdge = true;
        }

        /// <summary>
        /// Boundary path edge type (1=Line; 2=Circular arc; 3=Elliptic arc; 4=Spline)
        /// </summary>
        public int EdgeType { get; set; }

        /// <summary>
        /// Indicates edge data has been fully defined
        /// </summary>
        public bool FullyDefinedEdge { get; set; }

        /// <summary>
        /// (Line Edge)`First Point - DXF: 10
        /// </summary>
        public double X1 { get; set; }
        /// <summary>
        /// (Line Edge)`First Point' - DXF: 20
        /// </summary>
        public double Y1 { get; set; }
        /// <summary>
        /// (Line Edge)`Second Point - DXF: 11
        /// </summary>
        public double X2 { get; set; }
        /// <summary>
        /// (Line Edge)`Second Point - DXF: 21
        /// </summary>
        public double Y2 { get; set; }

        /// <summary>
        /// (Circular Arc Edge) Center Point - DXF: 10
        /// </summary>
        public double CentreX { get; set; }
        /// <summary>
        /// (Circular Arc Edge) Center Point - DXF: 20
        /// </summary>
        public double CentreY { get; set; }
        /// <summary>
        /// (Circular Arc Edge) Radius - DXF: 40
        /// </summary>
        public double Radius { get; set; }
        /// <summary>
        /// (Circular Arc Edge) Start Angle - DXF: 50
        /// </summary>
        public double Angle1Degrees { get; set; }
        /// <summary>
        /// (Circular Arc Edge) End Angle - DXF: 51
        /// </summary>
        public double Angle2Degrees { get; set; }
        /// <summary>
        /// (Circular Arc Edge) Same as Is Ccw - DXF: 73
        /// </summary>
        public bool CCW { get; set; }

        public override void Offset(double ox, double oy, double oz)
        {
        }
    }
}
