/*
 * Defines the read side of the logger. Each read method returns a DataObjectUID instead of its
 * results; the results go to the BaseSuperDelegate handler, and the UID is what ReadThreadCancel
 * takes to stop a long-running read. The filters follow one rule throughout: a null list or null
 * UID applies no filter on that dimension. IReadDataLimits narrows the request by time window and
 * count. The set, event and alarm reads also choose a retrieval method and a buffer size.
 */
using Ixmebex.NLogger.Helper;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.Generic.DataTypes.Primitives;
using System.Collections.Generic;
using Ixmebex.EventModel;
using Ixmebex.AlarmModel;

namespace Ixmebex.NLogger.Repository
{
   public interface IReadData
   {
      //#####################################################################################################
      //#####################################   DATA RETRIVAL   #############################################
      //#####################################################################################################
      /// <summary>
      /// Retrieve the min and max date time of data logged
      /// </summary>
      /// <param name="DataItemTypes">Data items to search</param>
      /// <param name="Sources">List of data sources (null = all)</param>
      /// <param name="DateTimeHandler">Callback function to be notified when the dates have been calculated</param>
      DataObjectUID ReadDateTimeRange(List<DataItemType> DataItemTypes, List<PhysicalObjectUID> Sources, BaseSuperDelegate DateTimeHandler);

      /// <summary>
      /// Retrieve the count of data based on dates, source, parents and associations
      /// </summary>
      /// <param name="dataItemType">Data item to search</param>
      /// <param name="Sources">List of data sources to filter by (null = all)</param>
      /// <param name="Parents">List of reference frames to filter by (null = all)</param>
      /// <param name="Associations">List of associations to filter by (null = all)</param>
      /// <param name="DataLimits">Optional data retrieval limits that to search between</param>
      /// <param name="DataHandler">Callback function to be notified when the count data is available</param>
      DataObjectUID ReadDataCount(DataItemType dataItemType, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, BaseSuperDelegate DataHandler);

      /// <summary>
      /// Read log data based on the source, parent, association and dates
      /// </summary>
      /// <param name="dataItemType">The data item types that should be returned</param>
      /// <param name="Source">Data object that must be used to filter the results (null = all)</param>
      /// <param name="Parent">Reference frame that must be used to filter the results (null = all)</param>
      /// <param name="Association">Association to filter results by (null = all)</param>
      /// <param name="DataLimits">Optional data retrieval limits that details the date range to search between</param>
      /// <param name="RetrievalMethod">Retrieval method to use (Async or Block)</param>
      /// <param name="BufferSize">Buffer size for Async only</param>
      /// <param name="DataHandler">Callback function to be notified when the data is available</param>
      DataObjectUID ReadDataSet(DataItemType dataItemType, PhysicalObjectUID Source, ReferenceFrameUID Parent, AssociationUID Association, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler);

      /// <summary>
      /// Read log data based on the source, parent, association and dates
      /// </summary>
      /// <param name="DataItemTypes">The data item types that should be returned</param>
      /// <param name="Sources">Data objects that must be used to filter the results (null = all)</param>
      /// <param name="Parents">Reference frames that must be used to filter the results (null = all)</param>
      /// <param name="Associations">Associations to filter results by (null = all)</param>
      /// <param name="DataLimits">Optional data retrieval limits that details the date range to search between</param>
      /// <param name="RetrievalMethod">Retrieval method to use (Async or Block)</param>
      /// <param name="BufferSize">Buffer size for Async only</param>
      /// <param name="DataHandler">Callback function to be notified when the data is available</param>
      DataObjectUID ReadDataSet(List<DataItemType> DataItemTypes, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler);

      /// <summary>
      /// Read event logs based on the source, parent, association and dates
      /// </summary>
      /// <param name="Sources">List of data objects that must be used to filter the results (null = all)</param>
      /// <param name="Parents">Reference frames that must be used to filter the results (null = all)</param>
      /// <param name="Associations">List of associations to filter results by (null = all)</param>
      /// <param name="DataLimits">Optional data retrieval limits that details the date range to search between</param>
      /// <param name="RetrievalMethod">Retrieval method to use (Async or Block)</param>
      /// <param name="BufferSize">Buffer size for Async only</param>
      /// <param name="DataHandler">Callback function to be notified when the data is available</param>
      DataObjectUID ReadEvents(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler);

      /// <summary>
      /// Read alarm logs based on the source, parent, association, severity and dates
      /// </summary>
      /// <param name="Sources">List of data objects that must be used to filter the results (null = all)</param>
      /// <param name="Parents">Reference frames that must be used to filter the results (null = all)</param>
      /// <param name="Associations">List of associations to filter results by (null = all)</param>
      /// <param name="Severities">Alarm severities that requirs to be shown (null = all)</param>
      /// <param name="DataLimits">Optional data retrieval limits that details the date range to search between</param>
      /// <param name="RetrievalMethod">Retrieval method to use (Async or Block)</param>
      /// <param name="BufferSize">Buffer size for Async only</param>
      /// <param name="DataHandler">Callback function to be notified when the data is available</param>
      DataObjectUID ReadAlarms(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<eSeverity> Severities, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler);

      /// <summary>
      /// Read alarm logs based on the source, parent, association, severity and dates
      /// </summary>
      /// <param name="Sources">List of data objects that must be used to filter the results (null = all)</param>
      /// <param name="Parents">Reference frames that must be used to filter the results (null = all)</param>
      /// <param name="Associations">List of associations to filter results by (null = all)</param>
      /// <param name="AlarmUIDs">Alarm UID of the alarm to filter results by (null = all)</param>
      /// <param name="Severities">Alarm severities that requirs to be shown (null = all)</param>
      /// <param name="DataLimits">Optional data retrieval limits that details the date range to search between</param>
      /// <param name="RetrievalMethod">Retrieval method to use (Async or Block)</param>
      /// <param name="BufferSize">Buffer size for Async only</param>
      /// <param name="DataHandler">Callback function to be notified when the data is available</param>
      DataObjectUID ReadAlarmStateChanges(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, List<DataObjectUID> AlarmUIDs, List<eSeverity> Severities, IReadDataLimits DataLimits, eDataRetrievalMethod RetrievalMethod, int BufferSize, BaseSuperDelegate DataHandler);

      /// <summary>
      /// Read generic data from the database. User can specify the table, columns and parameters with data limits
      /// </summary>
      /// <param name="DataLimits">Contain the data limits of the search</param>
      /// <param name="GenData">The interface to be used to specify the Table name, Columns and the Parameters</param>
      /// <param name="DataHandler">Call back handler</param>
      DataObjectUID ReadGenericData(IReadDataLimits DataLimits, IGenericData GenData, BaseSuperDelegate DataHandler);

      /// <summary>
      /// Cancel the specified long running ReadxxxData method call, for example if request is taking too long (perhaps too many records)
      /// </summary>
      /// <param name="threadtocancelUID"></param>
      void ReadThreadCancel(DataObjectUID threadtocancelUID);

   }

}
