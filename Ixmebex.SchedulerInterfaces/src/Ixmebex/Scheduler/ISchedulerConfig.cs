/*
 * The scheduler's configuration as the screens follow it: a subscriber is told, at most once per
 * given number of milliseconds, whenever a scheduler setting changes.
 */
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.Scheduler
{
    public interface ISchedulerConfig
    {
        void SubscribeTo_SchedulerConfigChanged(BaseSuperDelegate del, long nMaxNotifyRateMs);

        void UnSubscribeTo_SchedulerConfigChanged(BaseSuperDelegate del);
    }
}
