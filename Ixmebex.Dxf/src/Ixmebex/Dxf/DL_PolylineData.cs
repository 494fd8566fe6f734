/*
 * Polyline or mesh entity that owns a list of vertices, created empty so that vertices can be
 * appended after construction. Offset shifts every vertex in place, and the extent is the box
 * around all the vertex positions. The M and N counts and the flags are only stored; nothing here
 * checks them against the number of vertices in the list.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_PolylineData : DL_Entity
    {
        /// <summary>
        /// The constructor which sets the mesh's data (vertex data can be added afterwards)
        /// </summary>
        /// <param name="pNumber">Ordinal number of mesh within the POLYLINE sequence</param>
        /// <param name="pMVerteces">Number of mesh vertices in M direction</param>
        /// <param name="pNVerteces">Number of mesh vertices in N direction</param>
        /// <param name="pFlags">Flags for this mesh</param>
        public DL_PolylineData(uint pNumber, uint pMVerteces, uint pNVerteces, int pFlags)
        {
            this.Number = pNumber;
            this.MVertices = pMVerteces;
            this.NVertices = pNVerteces;
            this.Flags = pFlags;
            // The list is never null after construction, so Offset and CalculateExtent can iterate
            // it without a check.
            this.Vertices = new List<DL_VertexData>();
        }

        // Ordinal number of mesh within the POLYLINE sequence
        public uint Number { get; set; }
        // Number of mesh vertices in M direction
        public uint MVertices { get; set; }
        // Number of mesh vertices in N direction
        public uint NVertices { get; set; }
        // Flags
        public int Flags { get; set; }
        // The list of vertices
        public List<DL_VertexData> Vertices { get; set; } 

        public override void Offset(double ox, double oy, double oz)
        {
            // Vertices are class instances, so changing v.X inside the foreach updates the stored
            // vertex; the loop does not add or remove items, which foreach would reject.
            foreach (DL_VertexData v in this.Vertices)
            {
                v.X += ox;
                v.Y += oy;
                v.Z += oz;
            }
        }

        /// <summary>
        /// Calculates the extent of the polyline by examining all of its vertices
        /// </summary>
        /// <param name="dMinX">Left </param>
        /// <param name="dMinY">Bottom</param>
        /// <param name="dMinZ">Minimum Z</param>
        /// <param name="dMaxX">Right</param>
        /// <param name="dMaxY">Top</param>
        /// <param name="dMaxZ">Maximum Z</param>
        public override void CalculateExtent(ref double dMinX, ref double dMinY, ref double dMinZ,
            ref double dMaxX, ref double dMaxY, ref double dMaxZ)
        {
            if (String.Compare(this.Attributes.LineType, "HIDDEN", StringComparison.OrdinalIgnoreCase) == 0) return;

            // Only X and Y are reset to sentinels. Z min and max start from the values the caller
            // passed in and are merged with the vertices. With vertices (1,2,5) and (4,-1,7) and
            // an incoming Z of 0..0, the result is X 1..4, Y -1..2, Z 0..7.
            dMinX = System.Double.MaxValue;
            dMinY = System.Double.MaxValue;
            dMaxX = System.Double.MinValue;
            dMaxY = System.Double.MinValue;
            // With an empty list, X and Y stay at Double.MaxValue and Double.MinValue and Z is
            // left as passed in. Bulges are not read, so the box spans only the vertex positions.
            foreach (DL_VertexData v in this.Vertices)
            {
                dMinX = Math.Min(v.X, dMinX);
                dMaxX = Math.Max(v.X, dMaxX);
                dMinY = Math.Min(v.Y, dMinY);
                dMaxY = Math.Max(v.Y, dMaxY);
                dMinZ = Math.Min(v.Z, dMinZ);
                dMaxZ = Math.Max(v.Z, dMaxZ);
            }
        }
    }
}
