/*
 * Status flags of the riser-profiling measurement scheduler. A user request is pending until the
 * scheduler books it, then runs in fast mode until every queued beacon is serviced or the request
 * is cancelled; a single beacon measurement sets its own flag while it runs, whether a user asked
 * for it or the automatic schedule did. The screens treat only the pending and fast-mode flags as
 * a user measurement in progress.
 */
using System;

namespace Ixmebex.Scheduler
{
    [Flags]
    public enum RPSStatus
    {
        RPS_DOING_MEASUREMENT = 1,
        RPS_PENDING_MEASUREMENT = 2,
        RPS_DOING_MEAS_IN_FAST_MODE = 4,
        RPS_PENDING_GROUNDED = 8,
        DataAcquisitionRequested = RPS_PENDING_MEASUREMENT,
        DataAcquisitionActive = RPS_DOING_MEAS_IN_FAST_MODE
    }
}
