/*
 * The logger's write side: observations, events, alarms, alarm state changes and jobs, each
 * handed to the repository on its own path.
 */
using System.Collections.Generic;
using Ixmebex.Observations;

namespace Ixmebex.NLogger
{
    public interface IWrite
    {
        void Log(IEnumerable<ILoggerDataItem> data);

        void LogEvent(ILoggerDataItem anEvent);

        void LogAlarm(ILoggerDataItem anAlarm);

        void LogAlarmStateChange(ILoggerDataItem anAlarm);

        void LogJob(ILoggerDataItem aJob);
    }
}
