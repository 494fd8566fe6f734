using System.Collections.Generic;
using Ixmebex.UID;
using Ixmebex.Time;

namespace Ixmebex.TrackerObservations
{
    /// <summary>
    /// Info about a filter update.
    /// Includes original observation, the filter UIDs output and a pointer to the 
    /// time converter at the time of filtering
    /// </summary>
    public class FilterUpdateInfo
    {
        /// <summary>
        /// Observations that STARTED the update.
        /// </summary>
        public List<ITrackerObservation> Observations; //all observations that cased the update
        /// <summary>
        /// Filter UIDs that the update produced.
        /// </summary>
        public List<ReferenceFrameUID> FilterUpdateIds = null;
        /// <summary>
        /// Time converter. Especially for range observations
        /// </summary>
        public ITimeConverter TimeConverter;
    }
}
