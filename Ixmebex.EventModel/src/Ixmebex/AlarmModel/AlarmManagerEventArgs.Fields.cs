/*
 * The lists and status object the alarm manager's event arguments carry, set once by their
 * constructors.
 */
using System.Collections.Generic;
using Ixmebex.Observations;

namespace Ixmebex.AlarmModel
{
    public partial class ReceivedAlarmsEventArgs
    {
        private List<IAlarm> m_Alarms;
    }

    public partial class ReceivedAlarmStateChangesEventArgs
    {
        private List<AlarmStateChange> m_AlarmStateChanges;
    }

    public partial class ReceivedAlarmManagerStatusEventArgs
    {
        private IAlarmManagerStatus m_AlarmManagerStatus;
    }

    public partial class ReceivedAlarmDataEventArgs
    {
        private List<IDataItem> m_AlarmData;
    }
}
