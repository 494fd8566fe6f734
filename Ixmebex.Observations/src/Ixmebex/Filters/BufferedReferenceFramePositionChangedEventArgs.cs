/*
 * Event data for one batch of buffered position updates. The constructor records the reference
 * frame the batch is relative to. PositionUpdates starts as an empty list that the raiser fills
 * before handlers read it.
 */
using System;
using System.Collections.Generic;

using Ixmebex.UID;
using Ixmebex.Observations;

namespace Ixmebex.Filters
{
    /// <summary>
    /// Args for any buffered Reference Frame position update
    /// </summary>
    [Serializable]
    public class BufferedReferenceFramePositionChangedEventArgs : EventArgs
    {
        public ReferenceFrameUID WithRespectToReferenceFrameUID { get; set; }

        /// <summary>
        /// Created once per instance. The property has no setter, so callers add items to this list
        /// rather than replace it.
        /// </summary>
        private List<IDataItem> m_PositionUpdates = new List<IDataItem>();
        public List<IDataItem> PositionUpdates 
        {
            get { return m_PositionUpdates; }
        }

        /// <summary>
        /// Full constructor
        /// </summary>
        /// <param name="withRespectTo">BRF this data pertains to</param>
        public BufferedReferenceFramePositionChangedEventArgs( ReferenceFrameUID withRespectTo)
        {
            WithRespectToReferenceFrameUID = withRespectTo;
        }
    }
}
