/*
 * Carries the outcome of a filter's state update: the state descriptions, the updated state vector
 * X, a tracker type code and an OK flag. The constructor stores the list and vector references
 * without copying them.
 */
using System;
using System.Collections.Generic;
using CenterSpace.NMath.Core;


namespace Ixmebex.Filters
{
	/// <summary>
	/// Event fired when the states being tracked in a filter update using the Kalman gain vector
	/// </summary>
    [Serializable]
    public class FilterXUpdateEventArgs : EventArgs
    {
        private readonly List<StateInfo> m_states;
        private readonly DoubleVector m_X;
        /// <summary>
        /// Passed through unchanged; nothing here interprets the number.
        /// </summary>
        private readonly int m_nTrackerType;
        /// <summary>
        /// The constructor always sets this from bOK, so handlers should test OK before trusting X.
        /// </summary>
        private readonly bool m_bOK = true;

        public FilterXUpdateEventArgs(List<StateInfo> states, DoubleVector x, int ttype, bool bOK)
            : base()
        {
            m_states = states;
            m_X = x;
            m_nTrackerType = ttype;
            m_bOK = bOK;
        }

        public List<StateInfo> FilterStates
        {
            get { return m_states; }
        }

        public int TrackerType
        {
            get { return m_nTrackerType; }
        }

        /// <summary>
        /// This is the same vector object the sender holds, so changing its entries changes the
        /// sender's state.
        /// </summary>
        public DoubleVector X
        {
            get { return m_X; }
        }

        /// <summary>
        /// There will be times when X will be updated but only to bleat to anyone who cares 
        /// that something has gone wrong. Typical scenarios include getting a notification that 
        /// X has updated, only to find that X is, say, a 1 x 1 matrix indicating an error, and 
        /// you'll have covariances tagged to X that reflect this.
        /// 
        /// Arguably the number of NAN's content of X should also be checked as the whole thing
        /// will otherwise fall apart in ObservationManager.
        /// </summary>
        public bool OK
        {
            get { return m_bOK; }
        }


    }
}
