/*
 * The scheduler's settings as one record: the time-synchronisation window and its offset (s),
 * whether ranging is synchronised to that window, the number of missed replies before a beacon is
 * turned offline, simulation, the suspension of all acoustics and the fastest vehicle update rate
 * (s). The scheduler keeps one and sends it with every change notice.
 */
using System;

namespace Ixmebex.Scheduler
{
    [Serializable]
    public class SchedulerConfigData
    {
        public double TimeSyncWindowSeconds { get; set; }

        public double TimeSyncWindowOffsetSeconds { get; set; }

        public bool IsTimeSynchronised { get; set; }

        public int NoReplyOfflineThreshold { get; set; }

        public bool Simulate { get; set; }

        public bool SuspendAllAcoustics { get; set; }

        public double VehicleUpdateRate { get; set; } = double.MaxValue;

        public SchedulerConfigData(double timeSyncWindowSeconds, double timeSyncWindowOffsetSeconds, bool isTimeSynchronised,
            int noReplyOfflineThreshold, bool simulate, bool suspendAllAcoustics)
        {
            TimeSyncWindowSeconds = timeSyncWindowSeconds;
            TimeSyncWindowOffsetSeconds = timeSyncWindowOffsetSeconds;
            IsTimeSynchronised = isTimeSynchronised;
            NoReplyOfflineThreshold = noReplyOfflineThreshold;
            Simulate = simulate;
            SuspendAllAcoustics = suspendAllAcoustics;
        }
    }
}
