/*
 * Holds the header values of a leader: the arrow, path, creation and hookline flags, the text
 * annotation size and the vertex count. The flags are kept as raw integers, not enums, so values
 * other than those listed in the property comments pass through unchanged. NumberVertices only
 * stores the count it is given, and no vertex coordinates are held in this class.
 */
using System;

namespace Ixmebex.Dxf
{
    /// <para>
    /// Leader Type and Creation Flags (in parent DL_Leader Entity)
    /// </para>
    [Serializable]
    public class DL_LeaderData : DL_Entity
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DL_LeaderData(int lArrowHeadFlag, int lLeaderPathType, int lLeaderCreationFlag, int lHooklineDirectionFlag, int lHooklineFlag, 
                            double lTextAnnotationHeight, double lTextAnnotationWidth, int lNumber)
        {
            // Parameters map one to one onto the properties in order, and the last one, lNumber,
            // becomes NumberVertices. No range check is made on any flag or size.
            ArrowHeadFlag = lArrowHeadFlag;
            LeaderPathType = lLeaderPathType;
            LeaderCreationFlag = lLeaderCreationFlag;
            HooklineDirectionFlag = lHooklineDirectionFlag;
            HooklineFlag = lHooklineFlag;
            TextAnnotationHeight = lTextAnnotationHeight;
            TextAnnotationWidth = lTextAnnotationWidth;
            NumberVertices = lNumber;
        }

        /// <summary>
        /// 71 - Arrow head flag (0=disabled, 1=enabled)
        /// </summary>
        public int ArrowHeadFlag{ get; set; }
        
        /// <summary>
        /// 72 - Leader path type (0=straight line segments, 1=spline)
        /// </summary>
        public int LeaderPathType{ get; set; }
        
        /// <summary>
        /// 73 - Leader creation flag
        /// </summary>
        public int LeaderCreationFlag{ get; set; }
        
        /// <summary>
        /// 74 - Hookline direction flag
        /// </summary>
        public int HooklineDirectionFlag{ get; set; }
        
        /// <summary>
        /// 75 - Hookline flag (0=no hook, 1=hookline attached)
        /// </summary>
        public int HooklineFlag{ get; set; }
        
        /// <summary>
        /// 40 - Text annotation height
        /// </summary>
        public double TextAnnotationHeight{ get; set; }
        
        /// <summary>
        /// 41 - Text annotation width
        /// </summary>
        public double TextAnnotationWidth{ get; set; }
        
        /// <summary>
        /// 76 - total number of vertices in leader
        /// </summary>
        public int NumberVertices{ get; set; }

        #region Methods

        public override void Offset(double ox, double oy, double oz)
        {
        }
        #endregion
    }
}
