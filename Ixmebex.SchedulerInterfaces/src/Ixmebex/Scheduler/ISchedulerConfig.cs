/*
 * The scheduler's configuration as the screens follow it: a subscriber is told, at most once per
 * given number of milliseconds, whenever a scheduler setting changes; the remote control reads and
 * sets the time-synchronisation window and the acoustic suspension through it.
 */
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.Scheduler
{
    public interface ISchedulerConfig
    {
        void SubscribeTo_SchedulerConfigChanged(BaseSuperDelegate del, long nMaxNotifyRateMs);

        void UnSubscribeTo_SchedulerConfigChanged(BaseSuperDelegate del);

        double TimeSyncWindowSeconds { get; set; }

        double TimeSyncWindowOffsetSeconds { get; set; }

        bool SuspendAllAcoustics { get; set; }

        bool IsTimeSynchronised { get; set; }

        bool Simulate { get; set; }

        bool CanPingStack { get; set; }

        SchedulerConfigData Data { get; }
    }
}
