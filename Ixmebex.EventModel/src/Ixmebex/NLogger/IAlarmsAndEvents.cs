/*
 * What the logger's own parts (admin, monitors, housekeeping, export, UDP listeners) use to raise
 * and clear the logger's alarms and raise its events under the logger's component UID.
 */
using System.Collections.Generic;
using Ixmebex.AlarmModel;
using Ixmebex.EventModel;
using Ixmebex.UID;

namespace Ixmebex.NLogger
{
    public interface IAlarmsAndEvents
    {
        DataObjectUID ComponentUID { get; }

        DataObjectUID RaiseAlarm(PhysicalObjectUID SourceUID, ReferenceFrameUID OriginatorUID, DataObjectUID Category, eSeverity Severity, int AlarmTypeID, List<string> Params);

        void ClearAlarm(DataObjectUID alarmUID, PhysicalObjectUID SourceUID, int AlarmTypeID);

        void RaiseEvent(PhysicalObjectUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, int EventID, List<string> Params);

        void RaiseEvent(IEvent evt);
    }
}
