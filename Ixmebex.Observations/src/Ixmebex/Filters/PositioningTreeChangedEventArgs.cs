/*
 * Event data announcing a new positioning hierarchy. The constructor stores two tree descriptions
 * by reference, and the read-only properties hand the same instances to handlers. No copy is made,
 * so any later change the raiser makes to either list is seen by every handler still holding these
 * args.
 */
using System;
using System.Collections.Generic;
using Ixmebex.UID;

namespace Ixmebex.Filters
{
    /// <summary>
    /// Class defining arguments for Positioning Tree changed event
    /// </summary>
    [Serializable]
    public class PositioningTreeChangedEventArgs : EventArgs
    {
        #region Fields
        /// <summary>
        /// Positioning Tree supplied with this event
        /// </summary>
        private List<HashSet<ReferenceFrameUID>> m_PositioningTree;
        /// <summary>
        /// Filtered Positioning Tree supplied with this event
        /// </summary>
        private List<List<ReferenceFrameUID>> m_FilteredPositioningTree;
        #endregion

        #region Key Code
        #region Public Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="positioningTree">Tree describing the positioning hierarchy within the system</param>
        /// <param name="filteredPositioningTree">Tree describing the positioning hierarchy supported by Filters</param>
        public PositioningTreeChangedEventArgs(List<HashSet<ReferenceFrameUID>> positioningTree,
                                               List<List<ReferenceFrameUID>> filteredPositioningTree)
        {
            // Neither argument is checked, so null is stored as is.
            m_PositioningTree = positioningTree;
            m_FilteredPositioningTree = filteredPositioningTree;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The positioning tree described by these args
        /// </summary>
        public List<HashSet<ReferenceFrameUID>> PositioningTree
        {
            // Each entry is a HashSet of frame UIDs, so the frames within one entry are unordered
            // and unique.
            get { return m_PositioningTree; }
        }
        /// <summary>
        /// The filtered positioning tree described by these args
        /// </summary>
        public List<List<ReferenceFrameUID>> FilteredPositioningTree
        {
            // Entries here are ordered lists, so unlike PositioningTree the frames within an entry
            // keep their order and may repeat.
            get { return m_FilteredPositioningTree; }
        }
        #endregion

        #endregion
    }
}
