/*
 * Logged alarm history: alarms, their state changes and alarm data read back from the logger.
 * Each read returns the logger's retrieval UID and delivers its results to the handler.
 */
using System.Collections.Generic;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Repository;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.AlarmModel
{
    public interface IAlarmManagerHistory
    {
        DataObjectUID GetAlarms(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<eSeverity> Severities, ReadDataLimits limits, eDataRetrievalMethod retMethod, int BufferSize, BaseSuperDelegate handler);

        DataObjectUID GetAlarmStateChanges(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<DataObjectUID> AlarmUIDs, List<eSeverity> Severities, ReadDataLimits limits, eDataRetrievalMethod retMethod, int BufferSize, BaseSuperDelegate handler);

        DataObjectUID GetAlarmData(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<DataObjectUID> AlarmUIDs, List<eSeverity> Severities, ReadDataLimits limits, eDataRetrievalMethod retMethod, int BufferSize, BaseSuperDelegate handler);
    }
}
