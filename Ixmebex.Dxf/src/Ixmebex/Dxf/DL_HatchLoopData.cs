/*
 * Holds the edge count of one hatch boundary loop. The default constructor leaves NumEdges at 0,
 * and the other stores the given count without any range check.
 */
using System;

namespace Ixmebex.Dxf
{
    /// <para>
    /// Hatch Boundry path
    /// </para>
    [Serializable]
    public class DL_HatchLoopData : DL_Entity
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public DL_HatchLoopData() : base() { }

        /// <summary>
        /// Constructor
        /// </summary>
        public DL_HatchLoopData(int hNumEdges)
        {
            NumEdges = hNumEdges;
        }

        /// <summary>
        /// Number of edges in this boundry path - DXF: 93
        /// </summary>
        public int NumEdges { get; set; }

        #region Methods

        public override void Offset(double ox, double oy, double oz)
        {
        }

        #endregion
    }
}
