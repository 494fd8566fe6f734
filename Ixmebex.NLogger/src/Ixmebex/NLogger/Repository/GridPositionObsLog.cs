/*
 * Stores and retrieves grid position observations in a GridPositionObs table, held in either SQL
 * Server or SQLite, and picks the code path from the inherited RepositoryType. A query is built by
 * collecting WHERE fragments from helper methods into a list that is joined with AND, then
 * wrapping that list with a select part, an ordering and a row limit in the store's dialect. The
 * matching count queries leave out the limit, the decimation and the ordering. The read paths run
 * such a statement, rebuild a GridPositionObs for each row, and either gather every row or pass
 * each full buffer to RxDataHandler as it fills, then send a final completion event when the
 * caller marks this as the last repository. The bulk insert writes a batch through one reused
 * parameterised SQLite command inside the base class's transaction, then compares the inserted
 * count with the expected count and runs a bounds check on the batch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Threading;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// A database table of logged GridPosition observations - it's as simple as that!
    /// </summary>
    [Serializable()]
    class GridPositionObsLog : DataItemLog
    {
        #region Constructors
        /// <summary>
        /// Standard constructor
        /// </summary>
        /// <param name="repository">Reference to the repository details</param>
        public GridPositionObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler)
            : base(repository)
        {
            // A null handler is simply not subscribed. The read paths test RxDataHandler itself,
            // not this argument, before they fire buffers or accumulate counts.
            if (receivedDataHandler != null)
            {
                RxDataHandler.SubscribeTo(receivedDataHandler, 0);
            }
        }


        /// <summary>
        /// Alternative constructor for use when a staging database is required
        /// </summary>
        /// <param name="sqliteCon">existing sqlite connection for the staging database to be used</param>
        /// <param name="sqliteTran">transaction for the staging database</param>
        public GridPositionObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
            : base(sqliteCon, sqliteTran)
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Custom SQL string generation implementations
        /// </summary>
        /// <param name="sSQL">SQL statement to execute</param>
        /// <param name="RetMethod">indicates whether data should be retrieved in bulk or as a stream</param>
        /// <param name="nBufferSize">transfer buffer size to store the number of data items defined by this parameter - once populated, this will fire</param>
        /// <param name="bLastRepository">indicates whether this is the last possible repository being read, meaning that data transfer should signal completion.</param>
        /// <param name="bReducedSet"></param>
        /// <returns></returns>
        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // Stays 0 when the repository type is neither SQL Server nor SQLite, or when the
            // chosen reader throws, because it is assigned only after that call returns.
            int nDataCount = 0;
            try
            {
                // Dispatches on the store type inherited from DataItemLog. The sSQL passed in must
                // already be in the matching dialect, as built by GenerateSQLStatement on an
                // instance of the same type.
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    nDataCount = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
                else
                {
                    if (RepositoryType == eRepositoryType.SQLite)
                    {
                        nDataCount = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                    }
                }
            }
            catch (Exception ex)
            {
                // Both readers catch and log their own exceptions, so this handler only sees
                // failures raised outside them, and it logs them under the same event id 51504.
                WindowsEvent.Log(ex, "[LOG]:[GPOL] Unexpected exception thrown when reading data.", 51504);
            }
            return nDataCount;
        }


        /// <summary>
        /// Custom SQL string generation implementations
        /// </summary>
        /// <param name="Sources">An array of data sources (source serial numbers / UIDs)</param>
        /// <param name="Parents"></param>
        /// <param name="Associations"></param>
        /// <param name="DataLimits"></param>
        /// <param name="CumulativeDataCount">The cumulative total of data items retrieved so far from post processed datasets</param>
        /// <returns></returns>
        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            // Empty is returned for an unsupported repository type, for a SQL Server query mode
            // other than Date or ResolvedBeaconObs, and when any builder throws. The caller gets
            // no other signal that no statement was produced.
            string sSQL = string.Empty;

            try
            {
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    // DataLimits is dereferenced here with no null test. A null value throws, the
                    // catch below logs it, and the method returns an empty statement.
                    if (DataLimits.Query == (int)GridPositionQuery.DefaultQuery)
                    {
                        sSQL = GenerateTSQLStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount);
                    }
                    else
                    {
                        if (DataLimits.Query == (int)GridPositionQuery.ResolvedBeaconPosition)
                        {
                            // The resolved beacon query joins the table to itself so that a row
                            // can take its ParentUID from a matching parent row;
                            // GenerateResolvedBeaconTSQLStatement shows the join condition.
                            sSQL = GenerateResolvedBeaconTSQLStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount);
                        }
                    }
                }
                else
                {
                    if (RepositoryType == eRepositoryType.SQLite)
                    {
                        // SQLite has only one statement shape, so the Query mode of DataLimits is
                        // not consulted on this path.
                        sSQL = GenerateSQLiteStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }


        /// <summary>
        /// Custom SQL Count statement implementations
        /// </summary>
        /// <param name="Sources">An array of data sources (source serial numbers / UIDs)</param>
        /// <param name="Parents"></param>
        /// <param name="Associations"></param>
        /// <param name="DataLimits"></param>
        /// <returns></returns>
        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            // Count statements use the same filter helpers as the data statements, so they count
            // the rows those filters match before any row limit or decimation applies. The result
            // is empty for unsupported store types or on failure.
            string sSQL = string.Empty;

            try
            {
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    sSQL = GenerateCountTSQLStatement(Sources, Parents, Associations, DataLimits);
                }
                else
                {
                    if (RepositoryType == eRepositoryType.SQLite)
                    {
                        sSQL = GenerateCountSQLiteStatement(Sources, Parents, Associations, DataLimits);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the clause that separates observations from estimates by whether FilterUID is
        /// set. GridPositionObs gives '(FilterUID IS NULL) ' and GridPositionEstimate gives
        /// '(FilterUID IS NOT NULL) '. Any other retrieval type, or a null DataLimits, gives an
        /// empty string.
        /// </summary>
        private string GetSelectedGridPositionType(IReadDataLimits DataLimits)
        {
            string sSQL = "";

            try
            {
                if (DataLimits != null)
                {
                    if (DataLimits.DataTypeRetrieval == eDataTypeRetrieval.Raw)
                    {
                        // string.Format with no arguments returns the literal unchanged. The
                        // trailing space matches the other fragments in this file, which are
                        // joined without separators.
                        sSQL = string.Format("(FilterUID IS NULL) ");
                    }
                    else
                    {
                        if (DataLimits.DataTypeRetrieval == eDataTypeRetrieval.Estimates)
                        {
                            sSQL = string.Format("(FilterUID IS NOT NULL) ");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }

        /// <summary>
        /// Builds an equality test on one specific estimate filter. It adds text only when
        /// estimates are requested and EstimateFilterUID is non-zero; a zero id gives an empty
        /// string. For example, alias 'this' and EstimateFilterUID 7 give '(this.FilterUID = 7) '.
        /// </summary>
        private string GetSelectedFilter(IReadDataLimits DataLimits, string sAlias = "")
        {
            string sSQL = "";

            // The dot is appended only when the alias contains none, so 'this' and 'this.' both
            // become 'this.'. An alias that contains a dot anywhere is left exactly as given.
            if (!string.IsNullOrEmpty(sAlias))
                if (!sAlias.Contains(".")) sAlias += ".";

            try
            {
                if ((DataLimits != null) && (DataLimits.DataTypeRetrieval == eDataTypeRetrieval.Estimates) && (DataLimits.EstimateFilterUID != 0))
                {
                    // Placeholder {1} is the alias and {0} is the filter id, so the alias is
                    // written directly in front of the column name.
                    sSQL = string.Format("({1}FilterUID = {0}) ", DataLimits.EstimateFilterUID.ToString(), sAlias);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }

        /// <summary>
        /// Reads SQL Server Data
        /// </summary>
        /// <param name="sSQL">SQL String to execute</param>
        /// <param name="RetMethod">Data Retrieval Method</param>
        /// <param name="nBufferSize">Transfer Buffer size</param>
        /// <param name="bLastRepository">Is this the last repository being checked?</param>
        /// <param name="bReducedSet">Have we requested a reduced data query?</param>
        /// <param name="RetrievedData">Output retrieved, read list</param>
        /// <returns>Data Count</returns>
        private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nDataCount = 0;
            // Records how many items a caller-supplied list already holds, so those items are
            // subtracted later and only rows read by this call are counted.
            int nStartingDataBufferCount = 0;

            if (RetrievedData != null)
            {
                nStartingDataBufferCount = RetrievedData.Count;
            }

            try
            {
                // Connection, Command and Reader are inherited members rather than locals. The
                // using block disposes this connection at its end, including when an exception
                // leaves the block.
                using (Connection = new System.Data.SqlClient.SqlConnection(ConnectionString))
                {
                    Command = new System.Data.SqlClient.SqlCommand();

                    if ((Connection != null) && (Command != null))
                    {
                        Command.Connection = Connection;
                        Command.CommandType = CommandType.Text;
                        Command.CommandText = sSQL;
                        // Gives the query 60 seconds before SqlClient times it out. A timeout
                        // surfaces as an exception, the outer catch logs it, and the method
                        // returns whatever count it has built so far.
                        Command.CommandTimeout = 60;
                        // Tags every buffer event as carrying grid position observations. The same
                        // list object is passed with every Fire.
                        List<DataItemType> DataItems = new List<DataItemType>();
                        DataItems.Add(DataItemType.GridPositionObs);

                        Connection.Open();

                        Reader = Command.ExecuteReader();

                        // With no rows, the caller's list is left untouched, and it may be null.
                        // That same value is what the completion event below carries.
                        if (Reader.HasRows)
                        {
                            // Only create a new list if one hasn't been supplied.
                            if (RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            // Column information is fetched once per query and reused for every
                            // row lookup.
                            Dictionary<String, String> ColumnInfo = GetRetrievedDataColumnInfo();
                            // One DataItem is refilled for every row. Its values are passed into a
                            // new GridPositionObs before the next row is extracted into it.
                            DataItem dataItem = new DataItem();
                            CommonTime logTime = CommonTime.MinValue;
                            while (Reader.Read())
                            {
                                // The shared columns read later from dataItem (ObsUID, SourceUID,
                                // ParentUID, AssocUID, TimeStamp, FilterUID, FixNumber) come from
                                // this call, and the recording time comes back through logTime.
                                ExtractRecordsDataItem(dataItem, bReducedSet, ColumnInfo, out logTime, DataItemType.UnknownDataItemType);

                                // When one row fails, the error is logged and that row is dropped.
                                // The loop carries on with the next row, and the stream check
                                // below still runs for the failed row.
                                try
                                {
                                    double x = ExtractRecordsDataValue("X", 0.00, bReducedSet, ColumnInfo);
                                    double y = ExtractRecordsDataValue("Y", 0.00, bReducedSet, ColumnInfo);
                                    double z = ExtractRecordsDataValue("Z", 0.00, bReducedSet, ColumnInfo);

                                    bool xValid = ExtractRecordsDataValue("XValid", false, bReducedSet, ColumnInfo);
                                    bool yValid = ExtractRecordsDataValue("YValid", false, bReducedSet, ColumnInfo);
                                    bool zValid = ExtractRecordsDataValue("ZValid", false, bReducedSet, ColumnInfo);

                                    double horiPosSD = ExtractRecordsDataValue("HoriPosSD", 0.00, bReducedSet, ColumnInfo);
                                    double vertPosSD = ExtractRecordsDataValue("VertPosSD", 0.00, bReducedSet, ColumnInfo);

                                    string utmZone = ExtractRecordsDataValue("UTMZone", string.Empty, bReducedSet, ColumnInfo);

                                    GridPositionObsUID uid = null;

                                    // A row without an ObsUID gets a freshly constructed
                                    // GridPositionObsUID instead of null, so every rebuilt
                                    // observation carries a UID object.
                                    if (dataItem.ObsUID != null)
                                    {
                                        uid = new GridPositionObsUID(dataItem.ObsUID.Value);
                                    }
                                    else
                                    {
                                        uid = new GridPositionObsUID();
                                    }

                                    // Only X, Y, Z and their valid flags go through the
                                    // constructor. The standard deviations, UTM zone, filter UID
                                    // and fix number are set as properties afterwards.
                                    GridPositionObs obs = new GridPositionObs(uid, dataItem.SourceUID, dataItem.ParentUID, dataItem.AssocUID, dataItem.TimeStamp, x, xValid,
                                        y, yValid, z, zValid);

                                    if (obs != null)
                                    {
                                        // Time of Recording is stored and passed back down to level for display.
                                        ILoggerDataItem logItem = new LoggerDataItem(obs, logTime);

                                        obs.HorizontalPositionSD = horiPosSD;
                                        obs.VerticalPositionSD = vertPosSD;
                                        obs.UTMZone = utmZone;
                                        obs.FilterUID = dataItem.FilterUID;
                                        obs.FixNumber = dataItem.FixNumber;

                                        RetrievedData.Add(logItem);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log(ex, "[LOG]:[GPOL] Unexpected exception thrown when extracting obs data.", 51503);
                                }

                                // In stream mode a buffer is handed off whenever the list reaches
                                // exactly nBufferSize; in other modes every row stays in one list.
                                // Example: a caller list with 20 items and nBufferSize 100 fires
                                // after 80 rows, adds 80 to nDataCount and starts a new empty
                                // list. Thirty more rows then add 30 at the end, for a total of
                                // 110.
                                if (RxDataHandler != null)
                                {
                                    // Check to see if it's time to send this buffer back up to the level...
                                    if ((RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                    {
                                        // Fires with the completion flag false. This method then
                                        // stops using that list object instead of clearing it, so
                                        // the receiver keeps the items it was given.
                                        RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItems, false));

                                        nDataCount += (RetrievedData.Count - nStartingDataBufferCount);

                                        // Clear out the received data buffer
                                        RetrievedData = new List<ILoggerDataItem>();
                                        // Reset to zero because the new list holds none of the
                                        // caller's items.
                                        nStartingDataBufferCount = 0;
                                    }
                                }
                            }
                        }

                        // The reader is closed once all rows have been read, before the completion
                        // event is fired.
                        Reader.Close();

                        if (RxDataHandler != null)
                        {
                            // Only the last repository of a multi-repository read sends the
                            // completion event. That event carries whatever is left in the buffer,
                            // which may be empty or null. When this is not the last repository,
                            // the remainder stays in RetrievedData and reaches the caller through
                            // the ref parameter.
                            if (bLastRepository)
                            {
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItems, true));
                            }

                            if (RetrievedData != null)
                            {
                                // Adds the items read here that are still in the buffer, excluding
                                // any the caller supplied. The ref list the caller gets back still
                                // holds them after the final Fire.
                                nDataCount += (RetrievedData.Count - nStartingDataBufferCount);
                            }
                        }
                    }

                    Connection.Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[GPOL] Unexpected exception thrown when reading data.", 51504);
            }

            return nDataCount;
        }

        /// <summary>
        /// Generates a TSQL Statement
        /// </summary>
        /// <param name="Sources">Filter Parameter</param>
        /// <param name="Parents">Filter Paramter</param>
        /// <param name="Associations">Filter Parameter</param>
        /// <param name="DataLimits">Filter Parameter</param>
        /// <param name="CumulativeDataCount">Filter Parameter </param>
        /// <returns>TSQL String</returns>
        private string GenerateTSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            string sSQL = string.Empty;

            try
            {
                List<string> FilterList = new List<string>();

                // GetTopN is placed directly after SELECT, where T-SQL expects a TOP row limit.
                // The SQLite builder puts its limit at the end of the statement instead.
                string TopN = GetTopN(DataLimits);
                // SET NOCOUNT ON stops SQL Server from sending row-count messages ahead of the
                // result set.
                string SetNoCount = "SET NOCOUNT ON ";
                string Columns = GetSelectedColumnsSQL(DataLimits);
                string SelectStatement = "SELECT " + TopN + Columns;
                string FromClause = "FROM GridPositionObs ";
                string sDateClause = GenerateTSQLWhereDateClause(DataLimits);

                // Fragments are collected in a fixed order: date range, observation or estimate
                // type, sources, parents, associations, decimation, estimate filter.
                // GetWhereClauseFromList then joins them with AND.
                AddWhereClauseToList(ref FilterList, sDateClause);

                string GPType = GetSelectedGridPositionType(DataLimits);

                AddWhereClauseToList(ref FilterList, GPType);

                string sAssocClause = GetSelectedSources(Sources);

                // Add this additional clause
                AddWhereClauseToList(ref FilterList, sAssocClause);

                string sParentsClause = GetSelectedParents(Parents);

                // Add this additional clause
                AddWhereClauseToList(ref FilterList, sParentsClause);

                string asAssocClause = GetSelectedAssociations(Associations);

                // Add this additional clause
                AddWhereClauseToList(ref FilterList, asAssocClause);

                // Decimation receives CumulativeDataCount, the number of items already retrieved
                // from earlier post-processed datasets. The same limits can therefore produce a
                // different clause on successive calls.
                string sDecimationClause = GetDecimation(DataLimits, CumulativeDataCount);

                AddWhereClauseToList(ref FilterList, sDecimationClause);

                string EstimateFilter = GetSelectedFilter(DataLimits);

                AddWhereClauseToList(ref FilterList, EstimateFilter);

                // We want all the elements of this filter list to be ANDs
                string WhereStatement = GetWhereClauseFromList(FilterList);
                string OrderBy = GetOrderBySQL(DataLimits);

                // The fixed pieces end in a space, so plain concatenation is enough. The row limit
                // sits inside SelectStatement, and the ordering comes last.
                sSQL = SetNoCount + SelectStatement + FromClause + WhereStatement + OrderBy;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }

        /// <summary>
        /// Generates a TSQL Statement
        /// </summary>
        /// <param name="Sources">Filter Parameter</param>
        /// <param name="Parents">Filter Paramter</param>
        /// <param name="Associations">Filter Parameter</param>
        /// <param name="DataLimits">Filter Parameter</param>
        /// <param name="CumulativeDataCount">Filter Parameter </param>
        /// <returns>TSQL String</returns>
        private string GenerateResolvedBeaconTSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            string sSQL = string.Empty;

            try
            {
                List<string> FilterList = new List<string>();

                string TopN = GetTopN(DataLimits);
                string SetNoCount = "SET NOCOUNT ON ";
                // Every column is qualified with the alias 'this' because both table instances
                // share the same column names. ParentUID and ParentUIDType come from the joined
                // parent row when one matched, and ISNULL falls back to the row's own values
                // otherwise. X, Y and Z come from GetInterpolatedFloatValue for the
                // GridPositionObs table.
                string Columns = "this.[RecordUID], this.[ObsUID], this.[SourceUID], this.[SourceUIDType], ISNULL(parent.ParentUID, this.[ParentUID]) AS [ParentUID], " +
                    "ISNULL(parent.ParentUIDType, this.[ParentUIDType]) AS [ParentUIDType], this.[TimeStamp], this.[CommonTimeStampTicks], this.[InstrumentTimeStampTicks], " +
                    "this.[TimeOriginatorUID], this.[FixNumber], this.[FilterUID], " +
                    GetInterpolatedFloatValue("GridPositionObs", "X") +
                    GetInterpolatedFloatValue("GridPositionObs", "Y") +
                    GetInterpolatedFloatValue("GridPositionObs", "Z") +
                    "this.[XValid], this.[YValid], this.[ZValid], this.[HoriPosSD], this.[VertPosSD], this.[UTMZone] ";
                string SelectStatement = "SELECT " + TopN + Columns;
                string FromClause = "FROM GridPositionObs this ";
                // The LEFT OUTER JOIN keeps every 'this' row even when no parent matches. A row
                // that matches several parent rows appears once per match.
                string OuterJoinClause = "LEFT OUTER JOIN [GridPositionObs] parent ";
                // A parent row is one whose SourceUID equals this row's ParentUID and that shares
                // its FilterUID and AssocUID. A row whose FilterUID or AssocUID is NULL finds no
                // parent, because an equality with NULL is never true, so it keeps its own parent
                // values.
                string OnClause = "ON this.ParentUID = parent.SourceUID AND this.Filteruid = parent.Filteruid AND this.AssocUID = parent.AssocUID ";
                // The date range is built against the alias 'this'. An unqualified column would be
                // ambiguous between the two instances of the table.
                string DateWhereClause = GenerateTSQLWhereDateClause(DataLimits, "this", true);

                AddWhereClauseToList(ref FilterList, DateWhereClause);

                // Sources are matched against the row itself, not its parent, and the prefix is
                // passed already ending in a dot.
                string SourcesWhereClause = GetSelectedSources(Sources, "this.");

                AddWhereClauseToList(ref FilterList, SourcesWhereClause);

                string sDecimationClause = GetDecimation(DataLimits, CumulativeDataCount);

                AddWhereClauseToList(ref FilterList, sDecimationClause);

                // The estimate filter also applies to the 'this' instance. GetSelectedFilter would
                // accept 'this' as well, because it appends the missing dot.
                string EstimateFilter = GetSelectedFilter(DataLimits, "this.");

                AddWhereClauseToList(ref FilterList, EstimateFilter);

                // We want all the elements of this filter list to be ANDs
                string WhereStatement = GetWhereClauseFromList(FilterList);
                // Ordering is qualified with the same alias, for the same ambiguity reason as the
                // WHERE fragments.
                string OrderBy = GetOrderBySQL(DataLimits, "this.");

                sSQL = SetNoCount + SelectStatement + FromClause + OuterJoinClause + OnClause + WhereStatement + OrderBy;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }


        /// <summary>
        /// Genrates a Count based TSQL Statement
        /// </summary>
        /// <param name="Sources">Filter Parameter</param>
        /// <param name="Parents">Filter Parameter</param>
        /// <param name="Associations">Filter Parameter</param>
        /// <param name="DataLimits">Filter Parameter</param>
        /// <returns>TSQL string</returns>
        private string GenerateCountTSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            string sSQL = string.Empty;

            try
            {
                List<string> FilterList = new List<string>();

                // Unlike the data statement, this has no TOP, no decimation and no ORDER BY, so
                // the count covers every row the filters match.
                string SetNoCount = "SET NOCOUNT ON ";
                string SelectStatement = "SELECT COUNT(*) ";
                string FromClause = "FROM GridPositionObs ";
                string sDateClause = GenerateTSQLWhereDateClause(DataLimits);

                AddWhereClauseToList(ref FilterList, sDateClause);

                string GPType = GetSelectedGridPositionType(DataLimits);

                AddWhereClauseToList(ref FilterList, GPType);

                string sAssocClause = GetSelectedSources(Sources);

                // Add this additional clause
                AddWhereClauseToList(ref FilterList, sAssocClause);

                string sParentsClause = GetSelectedParents(Parents);

                // Add this additional clause
                AddWhereClauseToList(ref FilterList, sParentsClause);

                string asAssocClause = GetSelectedAssociations(Associations);

                // Add this additional clause
                AddWhereClauseToList(ref FilterList, asAssocClause);

                string EstimateFilter = GetSelectedFilter(DataLimits);

                AddWhereClauseToList(ref FilterList, EstimateFilter);

                // We want all the elements of this filter list to be ANDs
                string WhereStatement = GetWhereClauseFromList(FilterList);

                // The filter fragments are the same as in GenerateTSQLStatement minus decimation,
                // so the count matches the data statement's rows as they are before the row limit
                // and decimation.
                sSQL = SetNoCount + SelectStatement + FromClause + WhereStatement;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }


        /// <summary>
        /// A high speed bulk insert capability for grid position observations data
        /// </summary>
        /// <param name="bucket"></param>
        /// <returns></returns>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            // Becomes true only after every row of the batch has been executed. A SQLiteException
            // is logged and not rethrown, so the caller sees the value reached so far. Any other
            // exception is traced and rethrown.
            bool bSuccess = false;
            try
            {
                List<string> errorMsgs = new List<string>();
                // The expected row count, which is compared after the loop with the sum of rows
                // affected.
                int bucketSize = bucket.RowCount;
                int cmdExecSize = 0;
                // A fresh unsignalled event is created for each batch. Con_Commit is attached to
                // the connection's Commit event, and m_sCommitCaller and m_nCommitHandled are set
                // before any insert runs; these fields are shared with that handler.
                CommitCompletionEvent = new ManualResetEvent(false);
                SQLiteCon.Commit += new SQLiteCommitHandler(Con_Commit);
                m_sCommitCaller = "GridPositionObs";
                m_nCommitHandled = 0;

                // One command with a fixed parameter set serves the whole batch. The statement
                // text and parameters are set up once, and only the values change from row to row.
                using (SQLiteCommand command = new SQLiteCommand(SQLiteCon))
                {
                    // Each name must match an @ placeholder in CommandText below. The parameters
                    // are created here without values and filled in for each row inside the loop.
                    var ObsUID = CreateSQLiteParamWithValues(command, "@ObsUID", DbType.Int64, false);
                    var SourceUID = CreateSQLiteParamWithValues(command, "@SourceUID", DbType.Int64, false);
                    var SourceUIDType = CreateSQLiteParamWithValues(command, "@SourceUIDType", DbType.Int64, false);
                    var ParentUID = CreateSQLiteParamWithValues(command, "@ParentUID", DbType.Int64, false);
                    var ParentUIDType = CreateSQLiteParamWithValues(command, "@ParentUIDType", DbType.Int64, false);
                    var AssocUID = CreateSQLiteParamWithValues(command, "@AssocUID", DbType.Int64, false);
                    var TimeStamp = CreateSQLiteParamWithValues(command, "@TimeStamp", DbType.DateTime, false);
                    var TimeStampNanoSeconds = CreateSQLiteParamWithValues(command, "@TimeStampNanoSeconds", DbType.Int64, false);
                    var PtpTimeStampNanoSeconds = CreateSQLiteParamWithValues(command, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
                    var FixNumber = CreateSQLiteParamWithValues(command, "@FixNumber", DbType.UInt32, false);
                    var FilterUID = CreateSQLiteParamWithValues(command, "@FilterUID", DbType.Int64, false);
                    var X = CreateSQLiteParamWithValues(command, "@X", DbType.Double, false);
                    var Y = CreateSQLiteParamWithValues(command, "@Y", DbType.Double, false);
                    var Z = CreateSQLiteParamWithValues(command, "@Z", DbType.Double, false);
                    var XValid = CreateSQLiteParamWithValues(command, "@XValid", DbType.Boolean, false);
                    var YValid = CreateSQLiteParamWithValues(command, "@YValid", DbType.Boolean, false);
                    var ZValid = CreateSQLiteParamWithValues(command, "@ZValid", DbType.Boolean, false);
                    var HoriPosSD = CreateSQLiteParamWithValues(command, "@HoriPosSD", DbType.Double, false);
                    var VertPosSD = CreateSQLiteParamWithValues(command, "@VertPosSD", DbType.Double, false);
                    var UTMZone = CreateSQLiteParamWithValues(command, "@UTMZone", DbType.String, false);

                    command.CommandText = @"INSERT INTO GridPositionObs (ObsUID, SourceUID, SourceUIDType, " +
                        @"ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, FilterUID, X, Y, Z, " +
                        @"XValid, YValid, ZValid, HoriPosSD, VertPosSD, UTMZone) " +
                        @"VALUES (@ObsUID, @SourceUID, @SourceUIDType, " +
                        @"@ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, " +
                        @"@FilterUID, @X, @Y, @Z, @XValid, @YValid, @ZValid, @HoriPosSD, @VertPosSD, @UTMZone);";

                    // This method does not commit. The inserts stay pending in SQLiteTrans until
                    // its owner commits it, and that commit raises the Commit event handled by
                    // Con_Commit.
                    command.Transaction = SQLiteTrans;

                    command.Parameters.Add(ObsUID);
                    command.Parameters.Add(SourceUID);
                    command.Parameters.Add(SourceUIDType);
                    command.Parameters.Add(ParentUID);
                    command.Parameters.Add(ParentUIDType);
                    command.Parameters.Add(AssocUID);
                    command.Parameters.Add(TimeStamp);
                    command.Parameters.Add(TimeStampNanoSeconds);
                    command.Parameters.Add(PtpTimeStampNanoSeconds);
                    command.Parameters.Add(FixNumber);
                    command.Parameters.Add(FilterUID);
                    command.Parameters.Add(X);
                    command.Parameters.Add(Y);
                    command.Parameters.Add(Z);
                    command.Parameters.Add(XValid);
                    command.Parameters.Add(YValid);
                    command.Parameters.Add(ZValid);
                    command.Parameters.Add(HoriPosSD);
                    command.Parameters.Add(VertPosSD);
                    command.Parameters.Add(UTMZone);

                    // foreach casts every DataBuffer item to GridPositionObs. An item of any other
                    // type raises InvalidCastException, which the general handler traces and
                    // rethrows.
                    foreach (GridPositionObs obsItem in bucket.DataBuffer)
                    {
                        // The source UID and its type are written through the NoNulls helpers. The
                        // parent, association and filter values use the AllowingNulls helpers, so
                        // they may be stored as NULL.
                        ObsUID.Value = ExtractUIDValueNoNulls(obsItem.ObsUID);
                        SourceUID.Value = ExtractUIDValueNoNulls(obsItem.SourceUID);
                        SourceUIDType.Value = ExtractUIDTypeNoNulls(obsItem.SourceUID);
                        ParentUID.Value = ExtractUIDValueAllowingNulls(obsItem.ParentUID);
                        ParentUIDType.Value = ExtractUIDTypeAllowingNulls(obsItem.ParentUID);
                        AssocUID.Value = ExtractUIDValueAllowingNulls(obsItem.AssocUID);
                        TimeStampNanoSeconds.Value = obsItem.TimeStamp.Ticks;
                        FixNumber.Value = obsItem.FixNumber;
                        FilterUID.Value = ExtractUIDValueAllowingNulls(obsItem.FilterUID);
                        // ExtractDoubleNoNulls receives the field name and errorMsgs. The messages
                        // it collects are passed to the bounds check after the loop.
                        X.Value = ExtractDoubleNoNulls(obsItem.X, "X", errorMsgs);
                        Y.Value = ExtractDoubleNoNulls(obsItem.Y, "Y", errorMsgs);
                        Z.Value = ExtractDoubleNoNulls(obsItem.Z, "Z", errorMsgs);
                        XValid.Value = obsItem.XValid;
                        YValid.Value = obsItem.YValid;
                        ZValid.Value = obsItem.ZValid;
                        HoriPosSD.Value = ExtractDoubleNoNulls(obsItem.HorizontalPositionSD, "HorizontalPositionSD", errorMsgs);
                        VertPosSD.Value = ExtractDoubleNoNulls(obsItem.VerticalPositionSD, "VerticalPositionSD", errorMsgs);
                        UTMZone.Value = obsItem.UTMZone;

                        // ExecuteNonQuery returns the number of rows affected, which is 1 for a
                        // successful single-row INSERT, so cmdExecSize counts the inserted rows.
                        cmdExecSize += command.ExecuteNonQuery();
                    }

                    bSuccess = true;
                }

                // A mismatch is traced and logged as a warning but does not change the result. For
                // example, 500 rows in the bucket with 498 inserted produces "Inserted 498
                // GridPosition observations, when the bucket contained 500".
                if (bucketSize != cmdExecSize)
                {
                    string s = String.Format("Inserted {0} GridPosition observations, when the bucket contained {1}", cmdExecSize, bucketSize);
                    System.Diagnostics.Trace.WriteLine(s);
                    WindowsEvent.Log(s, System.Diagnostics.EventLogEntryType.Warning);
                }

                // 08-09-14 MR12 Check to see whether the obs sent within the batch insert of obs contains an infeasible or a huge outlier
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, errorMsgs);
            }
            catch (SQLiteException sex)
            {
                // SQLite errors end here without being rethrown. An error raised inside the insert
                // loop leaves the method returning false.
                WindowsEvent.Log(sex, "[LOG]:[WD] SQLiteException ???", 51342);
            }
            catch (Exception ex)
            {
                bSuccess = false;
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                throw ex;
            }

            return bSuccess;
        }


        /// <summary>
        /// Reads SQLite Data
        /// </summary>
        /// <param name="sSQL">SQL String to execute</param>
        /// <param name="RetMethod">Data Retrieval Method</param>
        /// <param name="nBufferSize">Transfer Buffer size</param>
        /// <param name="bLastRepository">Is this the last repository being checked?</param>
        /// <param name="bReducedSet">Have we requested a reduced data query?</param>
        /// <param name="RetrievedData">Output retrieved, read list</param>
        /// <returns>Data Count</returns>
        private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nDataCount = 0;
            int nStartingDataBufferCount = 0;

            if (RetrievedData != null)
            {
                nStartingDataBufferCount = RetrievedData.Count;
            }

            try
            {
                // GetConnection supplies a read-only connection for the repository and assigns it
                // to the shared SQLiteCon field, the same field SQLiteBulkInsert uses. The using
                // block disposes it when reading ends.
                using (SQLiteCon = GetConnection(Repository, true, SQLiteDatabaseOptions.fReadOnly))
                {
                    // SQLiteCmd and SQLiteReader are inherited members. Unlike the SQL Server
                    // path, no command timeout is set here.
                    SQLiteCmd = SQLiteCon.CreateCommand();

                    if ((SQLiteCon != null) && (SQLiteCmd != null))
                    {
                        SQLiteCmd.CommandType = CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;
                        List<DataItemType> DataItems = new List<DataItemType>();
                        DataItems.Add(DataItemType.GridPositionObs);

                        SQLiteReader = SQLiteCmd.ExecuteReader();

                        // Rows are rebuilt and buffered the same way as in ReadSQLServerData; that
                        // method shows the stream arithmetic.
                        if (SQLiteReader.HasRows)
                        {
                            // Only create a new list if one hasn't been supplied.
                            if (RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            Dictionary<String, String> ColumnInfo = GetRetrievedSQLiteDataColumnInfo();
                            DataItem dataItem = new DataItem();
                            CommonTime logTime = CommonTime.MinValue;
                            while (SQLiteReader.Read())
                            {
                                // This extractor sets logTime to the row's record time.
                                ExtractSQLiteRecordsDataItem(dataItem, bReducedSet, ColumnInfo, out logTime, DataItemType.UnknownDataItemType);

                                try
                                {
                                    double x = ExtractSQLiteRecordsDataValue("X", 0.00, bReducedSet, ColumnInfo);
                                    double y = ExtractSQLiteRecordsDataValue("Y", 0.00, bReducedSet, ColumnInfo);
                                    double z = ExtractSQLiteRecordsDataValue("Z", 0.00, bReducedSet, ColumnInfo);

                                    bool xValid = ExtractSQLiteRecordsDataValue("XValid", false, bReducedSet, ColumnInfo);
                                    bool yValid = ExtractSQLiteRecordsDataValue("YValid", false, bReducedSet, ColumnInfo);
                                    bool zValid = ExtractSQLiteRecordsDataValue("ZValid", false, bReducedSet, ColumnInfo);

                                    double horiPosSD = ExtractSQLiteRecordsDataValue("HoriPosSD", 0.00, bReducedSet, ColumnInfo);
                                    double vertPosSD = ExtractSQLiteRecordsDataValue("VertPosSD", 0.00, bReducedSet, ColumnInfo);

                                    string utmZone = ExtractSQLiteRecordsDataValue("UTMZone", string.Empty, bReducedSet, ColumnInfo);

                                    GridPositionObsUID uid = null;

                                    // As on the SQL Server path, a missing ObsUID becomes a new
                                    // GridPositionObsUID rather than null.
                                    if (dataItem.ObsUID != null)
                                    {
                                        uid = new GridPositionObsUID(dataItem.ObsUID.Value);
                                    }
                                    else
                                    {
                                        uid = new GridPositionObsUID();
                                    }

                                    GridPositionObs obs = new GridPositionObs(uid, dataItem.SourceUID, dataItem.ParentUID, dataItem.AssocUID, dataItem.TimeStamp, x, xValid,
                                        y, yValid, z, zValid);

                                    if (obs != null)
                                    {
                                        obs.HorizontalPositionSD = horiPosSD;
                                        obs.VerticalPositionSD = vertPosSD;
                                        obs.UTMZone = utmZone;
                                        obs.FilterUID = dataItem.FilterUID;
                                        obs.FixNumber = dataItem.FixNumber;

                                        RetrievedData.Add(new LoggerDataItem(obs, logTime));                                        
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failed row is logged and skipped without stopping the
                                    // read.
                                    WindowsEvent.Log(ex, "[LOG]:[GPOL] Unexpected exception thrown when extracting obs data.", 51503);
                                }


                                // The stream flush is identical to the SQL Server reader: it fires
                                // at exactly nBufferSize items, counts them net of the caller's
                                // starting items, then starts a new empty list.
                                if (RxDataHandler != null)
                                {
                                    // Check to see if it's time to send this buffer back up to the level...
                                    if ((RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                    {
                                        RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItems, false));

                                        nDataCount += (RetrievedData.Count - nStartingDataBufferCount);

                                        // Clear out the received data buffer
                                        RetrievedData = new List<ILoggerDataItem>();
                                        nStartingDataBufferCount = 0;
                                    }
                                }
                            }
                        }

                        SQLiteReader.Close();

                        if (RxDataHandler != null)
                        {
                            if (bLastRepository)
                            {
                                // The completion event is sent only for the last repository and
                                // carries the leftover buffer. That buffer is null if no rows came
                                // back and the caller supplied no list.
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItems, true));
                            }

                            if (RetrievedData != null)
                            {
                                // Adds the remaining rows read here. Items that were already in a
                                // caller-supplied list are excluded through
                                // nStartingDataBufferCount.
                                nDataCount += (RetrievedData.Count - nStartingDataBufferCount);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[GPOL] Unexpected exception thrown when reading data.", 51504);
            }

            return nDataCount;
        }

        /// <summary>
        /// Builds the SQLite data query from the same WHERE fragments as the T-SQL version, but the
        /// date clause comes from the SQLite builder. There is no SET NOCOUNT, and the row limit
        /// from GetLIMIT is appended after ORDER BY instead of being placed after SELECT as TOP.
        /// </summary>
        private string GenerateSQLiteStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            string sSQL = string.Empty;

            try
            {
                List<string> FilterList = new List<string>();

                // Despite its name, SelectStatement holds the GetLIMIT text, which is appended at
                // the very end of the statement below.
                string SelectStatement = GetLIMIT(DataLimits);
                string Columns = GetSelectedColumnsSQL(DataLimits);
                string SelectPart = "SELECT " + Columns;
                string FromClause = "FROM GridPositionObs ";
                string sDateClause = GenerateSQLiteWhereDateClause(DataLimits);

                AddWhereClauseToList(ref FilterList, sDateClause);

                string GPType = GetSelectedGridPositionType(DataLimits);

                AddWhereClauseToList(ref FilterList, GPType);

                string sAssocClause = GetSelectedSources(Sources);

                // Add this additional clause
                AddWhereClauseToList(ref FilterList, sAssocClause);

                string sParentsClause = GetSelectedParents(Parents);

                // Add this additional clause
                AddWhereClauseToList(ref FilterList, sParentsClause);

                string asAssocClause = GetSelectedAssociations(Associations);

                AddWhereClauseToList(ref FilterList, asAssocClause);

                string sDecimationClause = GetDecimation(DataLimits, CumulativeDataCount);

                AddWhereClauseToList(ref FilterList, sDecimationClause);

                string EstimateFilter = GetSelectedFilter(DataLimits);

                AddWhereClauseToList(ref FilterList, EstimateFilter);

                // We want all the elements of this filter list to be ANDs
                string WhereStatement = GetWhereClauseFromList(FilterList);
                string OrderBy = GetOrderBySQL(DataLimits);

                // Whatever GetLIMIT returns goes last, after the ordering and a separating space,
                // which is where a SQLite LIMIT clause belongs.
                sSQL = SelectPart + FromClause + WhereStatement + OrderBy + " " + SelectStatement;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }


        /// <summary>
        /// Counts the rows the SQLite data query would filter, without a limit, decimation or
        /// ordering. SQLite has no SET NOCOUNT, so the statement starts directly with SELECT
        /// COUNT(*).
        /// </summary>
        private string GenerateCountSQLiteStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            string sSQL = string.Empty;

            try
            {
                List<string> FilterList = new List<string>();

                string SelectPart = "SELECT COUNT(*) ";
                string FromClause = "FROM GridPositionObs ";
                string sDateClause = GenerateSQLiteWhereDateClause(DataLimits);

                AddWhereClauseToList(ref FilterList, sDateClause);

                string GPType = GetSelectedGridPositionType(DataLimits);

                AddWhereClauseToList(ref FilterList, GPType);

                string sAssocClause = GetSelectedSources(Sources);

                // Add this additional clause
                AddWhereClauseToList(ref FilterList, sAssocClause);

                string sParentsClause = GetSelectedParents(Parents);

                // Add this additional clause
                AddWhereClauseToList(ref FilterList, sParentsClause);

                string asAssocClause = GetSelectedAssociations(Associations);

                AddWhereClauseToList(ref FilterList, asAssocClause);

                // The estimate filter is added last, the same as in the other builders, so the
                // count covers the same estimate subset as the data query.
                string EstimateFilter = GetSelectedFilter(DataLimits);

                AddWhereClauseToList(ref FilterList, EstimateFilter);

                // We want all the elements of this filter list to be ANDs
                string WhereStatement = GetWhereClauseFromList(FilterList);

                sSQL = SelectPart + FromClause + WhereStatement;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }

        #endregion
    }

}
