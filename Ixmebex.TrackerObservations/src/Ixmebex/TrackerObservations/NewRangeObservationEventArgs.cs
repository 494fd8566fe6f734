/*
 * Event arguments that carry one range observation to subscribers; the constructor stores the
 * reference as given and the property returns it unchanged.
 */
using System;
using Ixmebex.Observations;

namespace Ixmebex.TrackerObservations
{
    /// <summary>
    /// Used for reporting a new range observation
    /// </summary>
    [Serializable]
    public class NewRangeObservationEventArgs : EventArgs
    {
        private IRangeObs m_data;

        public NewRangeObservationEventArgs(IRangeObs data)
        { m_data = data; }

        public IRangeObs RangeObservation
        {
            get { return m_data; }
        }
    }
}
