/*
 * Carries a list of filter states to state-change handlers; the list is shared by reference, so
 * handlers see the sender's own list.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.Filters
{
    /// <summary>
    /// Event fired when the states being tracked in a filter change
    /// </summary>
    [Serializable]
    public class FilterStateChangeEventArgs : EventArgs
    {
        private readonly List<FilterState> m_FilterStates;

        public FilterStateChangeEventArgs(List<FilterState> FilterStates)
            : base()
        {
            m_FilterStates = FilterStates;
        }

        public List<FilterState> FilterStates
        {
            get { return m_FilterStates; }
        }
    }
}
