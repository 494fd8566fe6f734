/*
 * A single polyline vertex: a position plus the bulge of the segment that leads to the next
 * vertex. It has no behaviour of its own; DL_PolylineData.Offset and CalculateExtent read and
 * write its properties directly.
 */
using System;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_VertexData
    {
        /// <summary>
        /// The constructor which sets the vertexes's position
        /// </summary>
        /// <param name="px">Vertex point coordinates</param>
        /// <param name="py">Vertex point coordinates</param>
        /// <param name="pz">Vertex point coordinates</param>
        /// <param name="pBulge">Bulge of the (polyline) vertex between this and the next vertex</param>
        public DL_VertexData(double px = 0, double py = 0, double pz = 0, double pBulge = 0)
        {
            this.X = px;
            this.Y = py;
            this.Z = pz;
            // The bulge defaults to 0 and is only stored; no extent code in these files reads it.
            this.Bulge = pBulge;
        }

        // Point coordinates
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        // Bulge of the (polyline) vertex between this and the next vertex
        public double Bulge { get; set; }
    }
}
