/*
 * The logger as its callers use it: write items; read observations, generic (stored-procedure or
 * XPath) data, events, alarms and alarm state changes; count items, find the time range of logged
 * items, cancel a read; export logged data and cancel an export; reach the logger's administrator
 * and repository. Reads return the retrieval UID and deliver their results to the
 * handler. Partial, so the logger's own members are declared beside the logger.
 */
using System.Collections.Generic;
using Ixmebex.AlarmModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Admin;
using Ixmebex.NLogger.Helper;
using Ixmebex.NLogger.Repository;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.NLogger
{
    public partial interface ILogger
    {
        DataObjectUID ComponentUID { get; }

        ILoggerAdmin LoggerAdminInterface { get; }

        ILoggerRepository LoggerRepositoryInterface { get; }

        void Log(IEnumerable<ILoggerDataItem> data);

        DataObjectUID ReadDateTimeRange(List<DataItemType> DataItemTypes, List<PhysicalObjectUID> Sources, BaseSuperDelegate DateTimeHandler);

        DataObjectUID ReadDataCount(DataItemType dataItemType, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, BaseSuperDelegate DataHandler);

        DataObjectUID ReadEvents(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler);

        DataObjectUID ReadAlarms(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<eSeverity> Severities, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler);

        DataObjectUID ReadAlarmStateChanges(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<DataObjectUID> AlarmUIDs, List<eSeverity> Severities, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler);

        void CancelReadThread(DataObjectUID threadToCancelUID);

        DataObjectUID Read(DataItemType dataItemType, PhysicalObjectUID Source, ReferenceFrameUID Parent, AssociationUID Association, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler);

        DataObjectUID Read(List<DataItemType> DataItemTypes, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler);

        DataObjectUID ReadGenericData(IReadDataLimits DataLimits, IGenericData SPData, BaseSuperDelegate DataHandler);

        DataObjectUID ExportData(object exportparams);

        void CancelExport(DataObjectUID exportUID);
    }
}
