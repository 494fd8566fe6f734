/*
 * What the tracker offers its parts for reporting: events by type and text or by registered ID
 * (with parameters), and tracker alarms raised and cleared per source object.
 */
using System.Collections.Generic;
using Ixmebex.AlarmModel;
using Ixmebex.EventModel;
using Ixmebex.NTracker;
using Ixmebex.UID;

namespace Ixmebex.Helpers
{
    public interface IEventAndAlarm
    {
        void RaiseEvent(eEventType eventType, string sMessage);

        void RaiseEvent(int EventID);

        void RaiseEvent(int EventID, params string[] sParam);

        void RaiseAlarm(PhysicalObjectUID SourceUID, eTrackerAlarms alarmTypeID, eSeverity severity, List<string> Params);

        void ClearAlarm(PhysicalObjectUID SourceUID, eTrackerAlarms alarmTypeID);
    }
}
