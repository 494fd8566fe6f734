/*
 * The logger as the event and alarm models use it: write items, read events, alarms and alarm
 * state changes, count items, find the time range of logged items, cancel a read and reach the
 * logger's administrator. Reads return the retrieval UID and deliver their results to the
 * handler. Partial, so the logger's own members are declared beside the logger.
 */
using System.Collections.Generic;
using Ixmebex.AlarmModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Admin;
using Ixmebex.NLogger.Repository;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.NLogger
{
    public partial interface ILogger
    {
        DataObjectUID ComponentUID { get; }

        ILoggerAdmin LoggerAdminInterface { get; }

        void Log(IEnumerable<ILoggerDataItem> data);

        DataObjectUID ReadDateTimeRange(List<DataItemType> DataItemTypes, List<PhysicalObjectUID> Sources, BaseSuperDelegate DateTimeHandler);

        DataObjectUID ReadDataCount(DataItemType dataItemType, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, BaseSuperDelegate DataHandler);

        DataObjectUID ReadEvents(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler);

        DataObjectUID ReadAlarms(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<eSeverity> Severities, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler);

        DataObjectUID ReadAlarmStateChanges(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<DataObjectUID> AlarmUIDs, List<eSeverity> Severities, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler);

        void CancelReadThread(DataObjectUID threadToCancelUID);
    }
}
