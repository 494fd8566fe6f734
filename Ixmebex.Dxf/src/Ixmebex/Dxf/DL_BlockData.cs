/*
 * Holds one named block: its flags, its base point and a container of the entities that belong to
 * it. The container is created empty in the constructor, so callers can add entities at once.
 * Offset and CalculateExtent do no geometry of their own; both pass the call on to that container,
 * so moving or measuring a block moves or measures every entity in it. A block whose line type is
 * HIDDEN, in any letter case, reports no extent and leaves the caller's values as they were.
 */
using System;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_BlockData : DL_Entity
    {
        /// <summary>
        /// The constructor which sets the block's name, flags and base point.
        /// </summary>
        /// <param name="bName">Block name</param>
        /// <param name="bFlags">Block type flags</param>
        /// <param name="bbpx">X base point in OCS</param>
        /// <param name="bbpy">Y base point in OCS</param>
        /// <param name="bbpz">Z base point in OCS</param>
        public DL_BlockData(string bName, int bFlags,
			double bbpx, double bbpy, double bbpz)
        {
            this.Name = bName;
            this.Flags = bFlags;
            this.Bpx = bbpx;
            this.Bpy = bbpy;
            this.Bpz = bbpz;
            // The container exists from construction, so Offset and CalculateExtent can call it
            // directly, unless a caller later assigns null to the property.
            this.EntityContainer = new DL_EntityContainer();
        }

        // The container of the entities belonging to the block
        public DL_EntityContainer EntityContainer { get; set; }
        public string Name { get; set; }
        public int Flags { get; set; }
        /// <summary>
        /// The base point is only stored; Offset does not move it, it moves only the contained
        /// entities.
        /// </summary>
        public double Bpx { get; set; }
        public double Bpy { get; set; }
        public double Bpz { get; set; }

        public override void Offset(double ox, double oy, double oz)
        {
            this.EntityContainer.Offset(ox, oy, oz);
        }

        /// <summary>
        /// Calculates the 2-D extent of the drawing by examining all of the entities contained by the group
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
            // OrdinalIgnoreCase makes "hidden" and "Hidden" match as well; a null LineType
            // compares unequal to "HIDDEN", so the extent is still computed.
            if (String.Compare(this.Attributes.LineType, "HIDDEN", StringComparison.OrdinalIgnoreCase) == 0) return;

            this.EntityContainer.CalculateExtent(ref dMinX, ref dMinY, ref dMinZ, ref dMaxX, ref dMaxY, ref dMaxZ);
        }
    }
}
