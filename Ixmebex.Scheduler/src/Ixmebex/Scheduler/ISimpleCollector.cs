/*
 * A per-device data collector that the measurement scheduler polls each cycle: it says whether a
 * measurement is due, runs it, and clears its alarm when the scheduler drops it.
 */
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
    public interface ISimpleCollector
    {
        DeviceUID UID { get; }

        bool IsDueForMeasurement();

        void RunAcoustics();

        void ClearAlarm();
    }
}
