/*
 * Event IDs that the scheduler raises on a reference frame on the tracker's behalf; numbered on
 * from eTrackerEvents so that both sets share one ID space.
 */
using System;

namespace Ixmebex.NTracker
{
    [Serializable]
    public enum TrackerEvents
    {
        MEASUREMENT_TIMEOUT_RETRYING = 7
    }
}
