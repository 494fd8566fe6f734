/*
 * The logger's read side. Each read returns the UID of its retrieval and delivers the results to
 * the handler; CancelReadThread stops a retrieval by that UID.
 */
using System.Collections.Generic;
using Ixmebex.AlarmModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Helper;
using Ixmebex.NLogger.Repository;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.NLogger
{
    public interface IRead
    {
        DataObjectUID ReadDateTimeRange(List<DataItemType> DataItemTypes, List<PhysicalObjectUID> Sources, BaseSuperDelegate DateTimeHandler);

        DataObjectUID ReadDataCount(DataItemType dataItemType, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, BaseSuperDelegate DataHandler);

        DataObjectUID Read(DataItemType dataItemType, PhysicalObjectUID Source, ReferenceFrameUID Parent, AssociationUID Association, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler);

        DataObjectUID Read(List<DataItemType> DataItemTypes, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler);

        DataObjectUID ReadAlarms(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<eSeverity> Severities, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler);

        DataObjectUID ReadAlarmStateChanges(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<DataObjectUID> AlarmUIDs, List<eSeverity> Severities, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler);

        DataObjectUID ReadEvents(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler);

        DataObjectUID ReadGenericData(IReadDataLimits DataLimits, IGenericData SPData, BaseSuperDelegate DataHandler);

        void CancelReadThread(DataObjectUID threadToCancelUID);
    }
}
