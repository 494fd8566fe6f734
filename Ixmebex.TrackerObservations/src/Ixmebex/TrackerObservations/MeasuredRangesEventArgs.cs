/*
 * Event arguments that carry a list of range display entries to subscribers, and the list starts
 * out empty.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.TrackerObservations
{

    /// <summary>
    /// Used for reporting the multiple range observations that 
    /// are used in a single ANT instance (measured and inferred)
    /// </summary>
    [Serializable]
    public class MeasuredRangesEventArgs:EventArgs
    {
        /// <summary>
        /// The list is created with the arguments and handed out by reference with no setter, so
        /// senders fill it through RangeInfo after construction.
        /// </summary>
        private List<RangeDisplayInfo> m_ranges = new List<RangeDisplayInfo>();

        public MeasuredRangesEventArgs()
        {}

        public List<RangeDisplayInfo> RangeInfo
        {
            get { return m_ranges; }
        }
    }
}
