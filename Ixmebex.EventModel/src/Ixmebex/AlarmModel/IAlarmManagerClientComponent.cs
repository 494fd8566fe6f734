/*
 * The alarm manager as a component raising alarms sees it: register the component's alarm
 * definitions (AlarmIDResFile XML), raise alarms by type number with their parameters, clear,
 * re-activate and look up the component's alarms.
 */
using System.Collections.Generic;
using Ixmebex.UID;

namespace Ixmebex.AlarmModel
{
    public interface IAlarmManagerClientComponent
    {
        void Register(DataObjectUID ComponentUID, string ComponentName, string sAlarmResourceFile);

        DataObjectUID RaiseAlarm(DataObjectUID ComponentUID, PhysicalObjectUID SourceUID, ReferenceFrameUID OriginatorUID, DataObjectUID Category, eSeverity Severity, int AlarmTypeID, List<string> Params);

        DataObjectUID RaiseAlarm(DataObjectUID ComponentUID, PhysicalObjectUID SourceUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, ReferenceFrameUID OriginatorUID, DataObjectUID Category, eSeverity Severity, int AlarmTypeID, List<string> Params);

        void ClearAlarm(DataObjectUID ComponentUID, DataObjectUID AlarmUID, PhysicalObjectUID SourceUID, int AlarmTypeID);

        void ClearAlarms(DataObjectUID ComponentUID, PhysicalObjectUID SourceUID);

        void ClearAlarms(DataObjectUID ComponentUID, List<DataObjectUID> alarmUIDs);

        void ClearAllAlarms(DataObjectUID ComponentUID);

        bool ReActivateAlarm(DataObjectUID ComponentUID, DataObjectUID alarmUID, PhysicalObjectUID SourceUID, int AlarmTypeID, List<string> Params);

        IAlarm GetAlarm(DataObjectUID ComponentUID, DataObjectUID AlarmUID, PhysicalObjectUID SourceUID, int AlarmTypeID);

        List<IAlarm> GetAlarms(DataObjectUID ComponentUID, PhysicalObjectUID SourceUID);
    }
}
