/*
 * One recorded move of an alarm from one state to another, with the alarm's UID, type, severity
 * and owner, and whether the move was the purge of a cleared alarm.
 */
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.AlarmModel
{
    public interface IAlarmStateChange : IDataItem
    {
        DataObjectUID alarmUID { get; set; }
        int AlarmTypeID { get; set; }
        eSeverity Severity { get; set; }
        eState PreviousState { get; set; }
        eState NewState { get; set; }
        ReferenceFrameUID Owner { get; set; }
        bool AlarmPurged { get; set; }
    }
}
