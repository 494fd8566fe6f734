/*
 * The alarm manager as screens see it: the live alarms, the status counts, acknowledging, and
 * subscriptions to alarm, new-alarm, severest-alarm, state-change, status and alarm-data updates.
 */
using System.Collections.Generic;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.AlarmModel
{
    public interface IAlarmManagerClientUI
    {
        IAlarm GetAlarm(DataObjectUID AlarmUID);

        List<IAlarm> GetAlarms();

        DataObjectUID GetAlarms(eDataRetrievalMethod RetrieveMethod, int BufferSize, BaseSuperDelegate del);

        IAlarmManagerStatus GetAlarmManagerStatus();

        void AcknowledgeAlarm(DataObjectUID AlarmUID);

        void SubscribeToAlarmsUpdate(BaseSuperDelegate del);
        IAlarm SubscribeToLatestSeverestAlarmsUpdate(BaseSuperDelegate del);
        IAlarm SubscribeToNewAlarmsUpdate(BaseSuperDelegate del);
        void SubscribeToAlarmStateChangesUpdate(BaseSuperDelegate del);
        void SubscribeToAlarmManagerStatusUpdate(BaseSuperDelegate del);
        void SubscribeToAlarmDataUpdate(BaseSuperDelegate del);

        void UnSubscribeToAlarmsUpdate(BaseSuperDelegate del);
        void UnSubscribeToLatestSeverestAlarmsUpdate(BaseSuperDelegate del);
        void UnSubscribeToNewAlarmsUpdate(BaseSuperDelegate del);
        void UnSubscribeToAlarmStateChangesUpdate(BaseSuperDelegate del);
        void UnSubscribeToAlarmManagerStatusUpdate(BaseSuperDelegate del);
        void UnSubscribeToAlarmDataUpdate(BaseSuperDelegate del);
    }
}
