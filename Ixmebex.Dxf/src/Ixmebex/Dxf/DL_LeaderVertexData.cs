/*
 * Holds one leader vertex as an x, y, z triple in OCS coordinates, per the property comments. Each
 * constructor argument defaults to 0.0, so new DL_LeaderVertexData() gives the origin and new
 * DL_LeaderVertexData(1, 2) gives (1, 2, 0).
 */
using System;

namespace Ixmebex.Dxf
{
    /// <para>
    /// Leader Vertex
    /// </para>
    [Serializable]
    public class DL_LeaderVertexData : DL_Entity
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DL_LeaderVertexData(double px = 0.0, double py = 0.0, double pz = 0.0)
        {
            X = px;
            Y = py;
            Z = pz;
        }

        /// <summary>
        /// 10 - The x-coordinate of the vertex in OCS
        /// </summary>
        public double X { get; set; }
        /// <summary>
        /// 20 - The y-coordinate of the vertex in OCS
        /// </summary>
        public double Y { get; set; }
        /// <summary>
        /// 30 - The z-coordinate of the vertex in OCS
        /// </summary>
        public double Z { get; set; }

        #region Methods

        public override void Offset(double ox, double oy, double oz)
        {
        }
        #endregion
    }
}
