/*
 * The operational riser-profiling (MRAMS) measurements as the measurement scheduler drives them
 * each cycle: on a device change it re-reads the riser beacons and their timing from the
 * reference frame manager, it is due when the riser scheduler may measure, and running it books
 * the next riser task.
 */
namespace Ixmebex.Scheduler
{
    internal class OperationalMRAMS : RPSScheduler
    {
        public OperationalMRAMS(ISystemInterface pISystem, AcousticTimeline pAcousticTimeline)
            : base(pISystem, pAcousticTimeline)
        {
        }

        public void UpdateComsCalls()
        {
            GetBeaconProfileTiming();
        }

        public bool IsDueForMeasurement()
        {
            return CanIDoMeasurement();
        }

        public void RunAcoustics()
        {
            AcousticsOccurredAllowed();
        }
    }
}
