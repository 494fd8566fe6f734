/*
 * Moves heading observations between HeadingObs tables and HeadingObs objects, and every public
 * entry point picks the SQL Server or SQLite path from RepositoryType. A read starts with
 * GenerateSQLStatement, or GenerateCountSQLStatement for a row count. Either one builds a query
 * from WHERE fragments for date range, raw or estimate data, sources, parents, associations,
 * decimation and filter, and ReadData then runs the finished text. ReadData turns each row into a
 * HeadingObs wrapped in a LoggerDataItem and appends it to a list the caller owns. In Practical
 * mode it also fires each full batch through RxDataHandler and starts a new list. Writes go
 * through SQLiteBulkInsert only, and the read and insert paths both assign shared base-class
 * fields such as the connection, command and reader, so calls on one instance have to run one
 * after another.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Data;

using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Heading-specific log repository: the column names, the HeadingType cast and the HeadingObs
    /// construction are the only heading-aware parts, and the query fragments and the column
    /// extraction come from DataItemLog.
    /// </summary>
    [Serializable]
    class HeadingObsLog : DataItemLog
    {
        #region Constructor

        /// <summary>
        /// Used for reading. A handler is subscribed only when it is non-null, and the batches
        /// fired by ReadSQLServerData and ReadSQLiteData reach the caller through that
        /// subscription.
        /// </summary>
        public HeadingObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler) : base(repository)
        {
            if (receivedDataHandler != null)
                RxDataHandler.SubscribeTo(receivedDataHandler, 0);
        }

        /// <summary>
        /// Used for writing. It subscribes no handler and hands the caller's open connection and
        /// transaction to the base, and SQLiteBulkInsert later reads them back as SQLiteCon and
        /// SQLiteTrans.
        /// </summary>
        public HeadingObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran) : base(sqliteCon, sqliteTran)
        {
        }

        #endregion

        #region Q Analyzer Routines

        /// <summary>
        /// Called to read the required data from the database.
        /// Will, depending on the buffer size that is passed, either
        /// return all the requested data, or data in buffer sizes that
        /// have just been read.
        /// The list of data that's passed may already contain data, if the method is
        /// being called sequentially. For example, call the method to read the data
        /// as buffers in excess of 20,000 items, then call it once more to read the
        /// remaining data that hasn't been read, and indicate that we're reading the last
        /// repository.
        /// </summary>
        /// <param name="sSQL">Select statement to be executed in order to retrieve the requested data.</param>
        /// <param name="RetMethod">The method which we want to use to retrieve the data, from all of the data, or buffered data.</param>
        /// <param name="nBufferSize">The number of rows we want to buffer into an analyzer data list.</param>
        /// <param name="bLastRepository">Flag indicating whether we're reading the last repository or not.</param>
        /// <param name="bReducedSet">Indication on whether or not we're retrieving a reduced set of data.</param>
        /// <param name="RetrievedData">ref list of buffered logger data items that have already been read and will form part of the retrieved data.</param>
        /// <returns>Returns the number of rows of data that have been read.</returns>
        public override int ReadData(String sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // Stays 0 when RepositoryType is neither SQL Server nor SQLite, so an unsupported
            // repository reads as an empty result rather than an error.
            int nDataRead = 0;

            try
            {
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    nDataRead = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    nDataRead = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
            }
            catch (Exception e)
            {
                // Failures are logged, not rethrown. The method then returns 0, because nDataRead
                // is only assigned after the chosen reader returns.
                WindowsEvent.Log(e, "[LOG]:[HOL] Unexpected exception thrown when reading data.", 51510);
            }

            return nDataRead;
        }

        /// <summary>
        /// Build the sql statement used to read the relevant data from the tables
        /// </summary>
        /// <param name="Sources">List of sources limit the data retrieved to.</param>
        /// <param name="Parents">List of parents limit the data retrieved to.</param>
        /// <param name="Associations">List of  associations limit the data retrieved to.</param>
        /// <param name="DataLimits">Object that holds information regarding user's selections to limit the data retrieved.</param>
        /// <param name="CumulativeDataCount">Cumulative amount of data retrieved. Is used to decimate the data retrieved.</param>
        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            // Stays empty for an unsupported repository type or when building fails, so callers
            // must treat an empty string as "no query" and not execute it.
            string sSQL = string.Empty;

            try
            {
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    sSQL = GenerateTSQLStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    sSQL = GenerateSQLiteStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return sSQL;
        }

        /// <summary>
        /// Builds a COUNT(*) query with the same date, data-type, source, parent, association and
        /// filter conditions as GenerateSQLStatement, but without the decimation, row limit or
        /// ordering. It returns an empty string under the same conditions as GenerateSQLStatement.
        /// </summary>
        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            string sSQL = string.Empty;

            try
            {
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    sSQL = GenerateCountTSQLStatement(Sources, Parents, Associations, DataLimits);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    sSQL = GenerateCountSQLiteStatement(Sources, Parents, Associations, DataLimits);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return sSQL;
        }

        /// <summary>
        /// WHERE clause to only extract the selected set of data source heading observations
        /// </summary>
        /// <param name="DataLimits">IReadDataLimits that holds the information.</param>
        /// <returns>string containing the WHERE clause</returns>
        private string GetSelectedHeadingDataType(IReadDataLimits DataLimits)
        {
            string sWhereClause = "";

            try
            {
                // RAW selects rows with no FilterUID and Estimate selects rows that have one. A
                // null DataLimits or any other retrieval type leaves the clause empty, so both
                // kinds are read.
                if (DataLimits != null && DataLimits.DataTypeRetrieval == eDataTypeRetrieval.Raw)
                {
                    sWhereClause = string.Format("(FilterUID IS NULL) ");
                }
                else if (DataLimits != null && DataLimits.DataTypeRetrieval == eDataTypeRetrieval.Estimates)
                {
                    sWhereClause = string.Format("(FilterUID IS NOT NULL) ");
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return sWhereClause;
        }

        /// <summary>
        /// Returns the WHERE clause to filter on the filter uid
        /// </summary>
        private string GetSelectedFilter(IReadDataLimits DataLimits)
        {
            string sWhereClause = "";

            try
            {
                // Adds a condition only for Estimate retrieval with a non-zero filter UID. For
                // example, EstimateFilterUID 7 yields "(FilterUID = 7) ", which the statement
                // builders combine with the "FilterUID IS NOT NULL" condition from
                // GetSelectedHeadingDataType.
                if (DataLimits != null && DataLimits.DataTypeRetrieval == eDataTypeRetrieval.Estimates && DataLimits.EstimateFilterUID != 0)
                {
                    sWhereClause = string.Format("(FilterUID = {0}) ", DataLimits.EstimateFilterUID.ToString());
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return sWhereClause;
        }
        #endregion

        #region SQL Server Specific Routines 
        /// <summary>
        /// Executes an SQL select query passed to it to read observation values from the Heading Obs in the database
        /// </summary>
        private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nDataRead = 0;
            // Counts rows already in the caller's list so they are not counted again. Example: the
            // list arrives with 5 items and nBufferSize is 20. After 15 new rows the batch fires
            // and nDataRead becomes 20 - 5 = 15. If 7 more rows follow, the tail adds 7 - 0,
            // giving 22.
            int nDataReadSinceLastSend = 0;

            if (RetrievedData != null)
            {
                nDataReadSinceLastSend = RetrievedData.Count;
            }

            try
            {
                // Assigns the shared Connection field, and the using block disposes it when the
                // read ends, even after an exception.
                using (Connection = new SqlConnection(ConnectionString))
                {
                    Command = new SqlCommand();
                    if (Connection != null && Command != null)
                    {
                        Command.Connection = Connection;
                        Command.CommandType = CommandType.Text;
                        Command.CommandText = sSQL;
                        // Sixty seconds; a query that runs longer throws and ends in the outer
                        // catch, and the method returns the rows counted so far.
                        Command.CommandTimeout = 60;

                        // Sent with every fired batch so receivers can tell that the items are
                        // heading data.
                        List<DataItemType> eDataTypes = new List<DataItemType>();
                        eDataTypes.Add(DataItemType.HeadingObs);

                        Connection.Open();

                        Reader = Command.ExecuteReader();
                        // With no rows the caller's list is left untouched, and a null list stays
                        // null, before the final fire below.
                        if (Reader.HasRows)
                        {
                            // Created lazily so that a caller passing null gets a list back
                            // through the ref parameter once there is data.
                            if (RetrievedData == null)
                                RetrievedData = new List<ILoggerDataItem>();

                            // Fetched once per query and handed, together with bReducedSet, to
                            // every per-row extraction call.
                            Dictionary<string, string> RetrievedColumns = GetRetrievedDataColumnInfo();

                            // One DataItem is created before the loop and passed to the extraction
                            // for every row, so its fields must be read before the next row is
                            // extracted.
                            DataItem PhysObsUIDArray = new DataItem();

                            // Overwritten through the out parameter on every row and stored with
                            // that row's LoggerDataItem.
                            CommonTime ctTimeReLeapSec = CommonTime.MinValue;

                            while (Reader.Read())
                            {
                                ExtractRecordsDataItem(PhysObsUIDArray, bReducedSet, RetrievedColumns, out ctTimeReLeapSec, DataItemType.UnknownDataItemType);

                                #region Actual Values
                                // Per-row guard: a row that fails to convert is logged under event
                                // 51509 and skipped, and the loop goes on with the next row.
                                try
                                {
                                    double HeadingVal = ExtractRecordsDataValue("Heading", 0.0, bReducedSet, RetrievedColumns);
                                    // Read as a byte with default 0 and then cast to HeadingType.
                                    HeadingType HeadType = (HeadingType)ExtractRecordsDataValue("HeadingType", (byte)0, bReducedSet, RetrievedColumns);
                                    bool bValid = ExtractRecordsDataValue("HeadingValid", false, bReducedSet, RetrievedColumns);
                                    double HeadingSD = ExtractRecordsDataValue("HeadingSD", 0.0, bReducedSet, RetrievedColumns);

                                    HeadingObsUID HeadingObsUIDArray = null;

                                    // Keeps the stored observation UID when the row has one;
                                    // otherwise the observation gets a default-constructed
                                    // HeadingObsUID.
                                    if (PhysObsUIDArray.ObsUID != null)
                                    {
                                        HeadingObsUIDArray = new HeadingObsUID(PhysObsUIDArray.ObsUID.Value);
                                    }
                                    else
                                    {
                                        HeadingObsUIDArray = new HeadingObsUID();
                                    }

                                    // Standard deviation, filter UID and fix number are not
                                    // constructor arguments, so they are set on the object after
                                    // it is built.
                                    HeadingObs HeadingObs = new HeadingObs(HeadingObsUIDArray,
                                        PhysObsUIDArray.SourceUID,
                                        PhysObsUIDArray.ParentUID,
                                        PhysObsUIDArray.AssocUID,
                                        PhysObsUIDArray.TimeStamp,
                                        HeadingVal,
                                        bValid,
                                        HeadType);

                                    if (HeadingObs != null)
                                    {
                                        ILoggerDataItem loggerData = new LoggerDataItem(HeadingObs, ctTimeReLeapSec);
                                        HeadingObs.HeadingSD = HeadingSD;
                                        HeadingObs.FilterUID = PhysObsUIDArray.FilterUID;
                                        HeadingObs.FixNumber = PhysObsUIDArray.FixNumber;

                                        RetrievedData.Add(loggerData);
                                    }
                                }
                                catch (Exception e)
                                {
                                    WindowsEvent.Log(e, "[LOG]:[HOL] Unexpected exception thrown when extracting obs data.", 51509);
                                }
                                #endregion
                                // Batching happens only in Practical mode with a handler present.
                                // Otherwise every row builds up in one list that the caller
                                // receives through the ref parameter.
                                if (RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered)
                                {
                                    // Fires when the list reaches exactly nBufferSize items,
                                    // counting items that were already in the list when the call
                                    // started.
                                    if (RetrievedData.Count == nBufferSize)
                                    {
                                        RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, eDataTypes, false));
                                        nDataRead += (RetrievedData.Count - nDataReadSinceLastSend);
                                        // A new list is assigned rather than cleared, so the list
                                        // handed to the event is not changed by rows read
                                        // afterwards.
                                        RetrievedData = new List<ILoggerDataItem>();
                                        nDataReadSinceLastSend = 0;
                                    }
                                }
                            }
                        }
                        // The reader is closed before the final fire, so the handler runs with no
                        // open result set on this connection.
                        Reader.Close();

                        if (RxDataHandler != null)
                        {
                            // Only the last repository fires the final batch, with the last flag
                            // set to true. For earlier repositories the leftover rows stay in
                            // RetrievedData so the next call can keep filling the same list.
                            if (bLastRepository)
                            {
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, eDataTypes, true));
                            }
                            // Adds the rows read since the last fire. This is the only count taken
                            // when no batch was fired during the loop.
                            if (RetrievedData != null)
                                nDataRead += (RetrievedData.Count - nDataReadSinceLastSend);
                        }
                    }
                    Connection.Close();
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[HOL] Unexpected exception thrown when reading data.", 51510);
            }
            return nDataRead;
        }

        /// <summary>
        /// Builds the SQL Server SELECT by adding one WHERE fragment after another and then joining
        /// them.
        /// </summary>
        private string GenerateTSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            string sSQL = string.Empty;

            try
            {
                List<string> WhereClauseComponents = new List<string>();

                // Placed straight after SELECT, where T-SQL expects a TOP clause; the SQLite
                // builder puts its row limit at the end of the statement instead.
                string topN = GetTopN(DataLimits);

                // SET NOCOUNT ON stops SQL Server from sending row-count messages, so the reader's
                // first result is the SELECT.
                string sNoCountMessages = "SET NOCOUNT ON ";
                string columns = GetSelectedColumnsSQL(DataLimits);
                string sSelect = "SELECT " + topN + columns;
                string sFrom = "FROM HeadingObs ";           

                string sStrWhereDateRange = GenerateTSQLWhereDateClause(DataLimits, "", false);
                // The fragments are added in a fixed order. The order changes only the text of the
                // statement, because the fragments are joined into one WHERE clause.
                AddWhereClauseToList(ref WhereClauseComponents, sStrWhereDateRange);

                string sStrSelectedHeadingDataType = GetSelectedHeadingDataType(DataLimits);
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedHeadingDataType);

                String sStrSelectedSources = GetSelectedSources(Sources, "");
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedSources);

                string sStrSelectedParents = GetSelectedParents(Parents);
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedParents);

                string sStrSelectedAssociations = GetSelectedAssociations(Associations);
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedAssociations);

                // Decimation depends on CumulativeDataCount as well as on DataLimits, so the same
                // limits can give different thinning for different cumulative counts.
                string sStrWhereClauseDecimation = GetDecimation(DataLimits, CumulativeDataCount);
                AddWhereClauseToList(ref WhereClauseComponents, sStrWhereClauseDecimation);

                string sStrSelectedFilter = GetSelectedFilter(DataLimits);
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedFilter);

                string sWhereClauses = GetWhereClauseFromList(WhereClauseComponents);

                string sOrderBySQL = GetOrderBySQL(DataLimits, "");

                // The parts are joined as NOCOUNT, SELECT with TOP and columns, FROM, WHERE and
                // ORDER BY. Each part carries its own trailing space.
                sSQL = sNoCountMessages + sSelect + sFrom + sWhereClauses + sOrderBySQL;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return sSQL;
        }

        /// <summary>
        /// Leaves out TOP, decimation and ORDER BY, so the result counts every matching row before
        /// thinning. For example, 10,000 matching rows count as 10,000 even if the read itself is
        /// decimated.
        /// </summary>
        private string GenerateCountTSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            string sSQL = string.Empty;

            try
            {
                List<string> WhereClauseComponents = new List<string>();

                string sNoCountMessages = "SET NOCOUNT ON ";
                string sSelectCount = "SELECT COUNT(*) ";
                string sFrom = "FROM HeadingObs ";

                string sStrWhereDateRange = GenerateTSQLWhereDateClause(DataLimits, "", false);
                AddWhereClauseToList(ref WhereClauseComponents, sStrWhereDateRange);

                string sStrSelectedHeadingDataType = GetSelectedHeadingDataType(DataLimits);
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedHeadingDataType);

                String sStrSelectedSources = GetSelectedSources(Sources, "");
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedSources);

                string sStrSelectedParents = GetSelectedParents(Parents);
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedParents);

                string sStrSelectedAssociations = GetSelectedAssociations(Associations);
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedAssociations);

                string sStrSelectedFilter = GetSelectedFilter(DataLimits);
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedFilter);

                string sWhereClauses = GetWhereClauseFromList(WhereClauseComponents);

                // Same NOCOUNT prefix as the read statement, so the count is the first result
                // returned.
                sSQL = sNoCountMessages + sSelectCount
                    + sFrom + sWhereClauses;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return sSQL;
        }



        #endregion
        #region SQLite Specific Routines

        /// <summary>
        /// Writes every HeadingObs in the bucket with one reused parameterised INSERT inside
        /// SQLiteTrans, and returns true once all rows have executed without throwing.
        /// </summary>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            bool bInserted = false;

            try
            {
                // Filled by ExtractDoubleNoNulls during the row loop and checked once after all
                // rows have been written.
                List<string> eDataTypeList = new List<string>();

                // The expected insert count, compared below with the rows actually affected.
                int nCount = bucket.RowCount;
                int nCountProcessed = 0;

                // The completion event, Con_Commit subscription, caller name and handled counter
                // are set up before any row is written, so the commit handler starts from fresh
                // state for this bucket.
                CommitCompletionEvent = new System.Threading.ManualResetEvent(false);
                SQLiteCon.Commit += new SQLiteCommitHandler(Con_Commit);
                m_sCommitCaller = "HeadingObs";
                m_nCommitHandled = 0;

                // The command is disposed at the end of the block, while the connection and
                // transaction stay open for the caller.
                using (SQLiteCommand sqliteCmd = new SQLiteCommand(SQLiteCon))
                {
                    #region SQLiteParameters

                    // Parameters are created once and only their values change per row, so the
                    // same statement runs once per observation.
                    SQLiteParameter ObsUIDParam = CreateSQLiteParamWithValues(sqliteCmd, "@ObsUID", DbType.Int64, false);
                    SQLiteParameter SourceUIDParam = CreateSQLiteParamWithValues(sqliteCmd, "@SourceUID", DbType.Int64, false);
                    SQLiteParameter SourceUIDTypeParam = CreateSQLiteParamWithValues(sqliteCmd, "@SourceUIDType", DbType.Int64, false);
                    SQLiteParameter ParentUIDParam = CreateSQLiteParamWithValues(sqliteCmd, "@ParentUID", DbType.Int64, false);
                    SQLiteParameter ParentUIDTypeParam = CreateSQLiteParamWithValues(sqliteCmd, "@ParentUIDType", DbType.Int64, false);
                    SQLiteParameter AssocUIDParam = CreateSQLiteParamWithValues(sqliteCmd, "@AssocUID", DbType.Int64, false);
                    SQLiteParameter TimeStampParam = CreateSQLiteParamWithValues(sqliteCmd, "@TimeStamp", DbType.DateTime2, false);
                    SQLiteParameter TimeStampNanoSecondsParam = CreateSQLiteParamWithValues(sqliteCmd, "@TimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter PtpTimeStampNanoSecondsParam = CreateSQLiteParamWithValues(sqliteCmd, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter FixNumberParam = CreateSQLiteParamWithValues(sqliteCmd, "@FixNumber", DbType.UInt32, false);
                    SQLiteParameter FilterUIDParam = CreateSQLiteParamWithValues(sqliteCmd, "@FilterUID", DbType.Int64, false);
                    SQLiteParameter HeadingParam = CreateSQLiteParamWithValues(sqliteCmd, "@Heading", DbType.Double, false);
                    SQLiteParameter HeadingTypeParam = CreateSQLiteParamWithValues(sqliteCmd, "@HeadingType", DbType.Int16, false);
                    SQLiteParameter HeadingSDParam = CreateSQLiteParamWithValues(sqliteCmd, "@HeadingSD", DbType.Double, false);
                    SQLiteParameter HeadingValidParam = CreateSQLiteParamWithValues(sqliteCmd, "@HeadingValid", DbType.Boolean, false);

                    #endregion

                    // The columns and the @-names match one to one and in the same order. Adding a
                    // column means adding a parameter, a Parameters.Add call and a value
                    // assignment in the loop.
                    sqliteCmd.CommandText = "INSERT INTO HeadingObs " +
                                        "(ObsUID, " +
                                        "SourceUID, " +
                                        "SourceUIDType, " +
                                        "ParentUID, " +
                                        "ParentUIDType, " +
                                        "AssocUID, " +
                                        "TimeStamp, " +
                                        "TimeStampNanoSeconds, " +
                                        "PtpTimeStampNanoSeconds, " +
                                        "FixNumber, " +
                                        "FilterUID, " +
                                        "Heading, " +
                                        "HeadingType, " +
                                        "HeadingSD, " +
                                        "HeadingValid) " +
                                        "VALUES " +
                                        "(@ObsUID, " +
                                        "@SourceUID, " +
                                        "@SourceUIDType, " +
                                        "@ParentUID, " +
                                        "@ParentUIDType, " +
                                        "@AssocUID, " +
                                        "@TimeStamp, " +
                                        "@TimeStampNanoSeconds, " +
                                        "@PtpTimeStampNanoSeconds, " +
                                        "@FixNumber, " +
                                        "@FilterUID, " +
                                        "@Heading, " +
                                        "@HeadingType, " +
                                        "@HeadingSD, " +
                                        "@HeadingValid);";

                    // Every insert runs in the transaction passed to the two-argument constructor,
                    // so nothing is committed here.
                    sqliteCmd.Transaction = SQLiteTrans;
                    sqliteCmd.Parameters.Add(ObsUIDParam);
                    sqliteCmd.Parameters.Add(SourceUIDParam);
                    sqliteCmd.Parameters.Add(SourceUIDTypeParam);
                    sqliteCmd.Parameters.Add(ParentUIDParam);
                    sqliteCmd.Parameters.Add(ParentUIDTypeParam);
                    sqliteCmd.Parameters.Add(AssocUIDParam);
                    sqliteCmd.Parameters.Add(TimeStampParam);
                    sqliteCmd.Parameters.Add(TimeStampNanoSecondsParam);
                    sqliteCmd.Parameters.Add(PtpTimeStampNanoSecondsParam);
                    sqliteCmd.Parameters.Add(FixNumberParam);
                    sqliteCmd.Parameters.Add(FilterUIDParam);
                    sqliteCmd.Parameters.Add(HeadingParam);
                    sqliteCmd.Parameters.Add(HeadingTypeParam);
                    sqliteCmd.Parameters.Add(HeadingSDParam);
                    sqliteCmd.Parameters.Add(HeadingValidParam);

                    // Each buffer entry is cast to HeadingObs. An entry of any other type throws
                    // InvalidCastException, which the general catch below rethrows.
                    foreach (HeadingObs ObsData in bucket.DataBuffer)
                    {

                        // Observation and source UIDs go through the NoNulls extractors, while
                        // parent and association use the AllowingNulls variants.
                        ObsUIDParam.Value = ExtractUIDValueNoNulls(ObsData.ObsUID);
                        SourceUIDParam.Value = ExtractUIDValueNoNulls(ObsData.SourceUID);
                        SourceUIDTypeParam.Value = ExtractUIDTypeNoNulls(ObsData.SourceUID);
                        ParentUIDParam.Value = ExtractUIDValueAllowingNulls(ObsData.ParentUID);
                        ParentUIDTypeParam.Value = ExtractUIDTypeAllowingNulls(ObsData.ParentUID);
                        AssocUIDParam.Value = ExtractUIDValueAllowingNulls(ObsData.AssocUID);
                        // The TimeStampNanoSeconds column receives the timestamp's Ticks value.
                        TimeStampNanoSecondsParam.Value = ObsData.TimeStamp.Ticks;
                        FixNumberParam.Value = ObsData.FixNumber;
                        // A missing FilterUID is written as DBNull.Value, which gives SQL NULL. A
                        // RAW read selects exactly these rows with "FilterUID IS NULL".
                        if (ObsData.FilterUID != null)
                        {
                            FilterUIDParam.Value = ObsData.FilterUID.Value;
                        }
                        else
                        {
                            FilterUIDParam.Value = DBNull.Value;
                        }

                        // Besides returning the value, the call receives the column name and
                        // eDataTypeList, which is later passed to the bounds-alarm check.
                        HeadingParam.Value = ExtractDoubleNoNulls(ObsData.Heading, "Heading", eDataTypeList);
                        // The HeadingType enum is stored through an Int16 parameter, and the read
                        // path converts it back from a byte.
                        HeadingTypeParam.Value = ObsData.HeadingType;
                        HeadingSDParam.Value = ExtractDoubleNoNulls(ObsData.HeadingSD, "HeadingSD", eDataTypeList);
                        HeadingValidParam.Value = ObsData.Valid;

                        // Adds the rows affected, which is 1 for each successful single-row
                        // insert.
                        nCountProcessed += sqliteCmd.ExecuteNonQuery();
                    }
                    // Reached only after every row has executed, so any exception in the loop
                    // leaves bInserted false.
                    bInserted = true;
                }
                // Example: a bucket of 100 rows with 98 rows affected writes "Inserted 98 Heading
                // observations, when the bucket contained 100" to the trace and to the event log
                // as a warning.
                if (nCount != nCountProcessed)
                {
                    string sMessage = string.Format("Inserted {0} Heading observations, when the bucket contained {1}", nCountProcessed, nCount);
                    System.Diagnostics.Trace.WriteLine(sMessage);
                    WindowsEvent.Log(sMessage, System.Diagnostics.EventLogEntryType.Warning);
                }

                // Runs after all rows are written, with the names collected across the whole
                // bucket.
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, eDataTypeList);
            }
            catch (SQLiteException e)
            {
                // A SQLiteException is logged under event 51342 and not rethrown, so the caller
                // sees only the returned flag.
                WindowsEvent.Log(e, "[LOG]:[WD] SQLiteException ???", 51342);
            }
            catch (Exception e)
            {
                // Any other exception is traced and rethrown, so the caller's transaction handling
                // can react to it.
                bInserted = false;

                System.Diagnostics.Trace.WriteLine(e.ToString());
                throw e;
            }

            return bInserted;
        }



        /// <summary>
        /// SQLite counterpart of ReadSQLServerData with the same batching and counting rules. It
        /// differs in using a read-only connection, setting no command timeout and reading no
        /// leap-second time from rows.
        /// </summary>
        private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nDataRead = 0;
            int nDataReadSinceLastSend = 0;

            if (RetrievedData != null)
            {
                nDataReadSinceLastSend = RetrievedData.Count;
            }

            try
            {
                // Opens a read-only connection into the shared SQLiteCon field, the same field the
                // bulk insert uses, and disposes it at the end of the using block.
                using (SQLiteCon = GetConnection(this.Repository, true, SQLiteDatabaseOptions.fReadOnly))
                {
                    // The command comes from the connection, so it is already bound to it and
                    // needs no Connection assignment.
                    SQLiteCmd = SQLiteCon.CreateCommand();
                    if (SQLiteCon != null && SQLiteCmd != null)
                    {
                        SQLiteCmd.CommandType = CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;

                        List<DataItemType> eDataTypes = new List<DataItemType>();
                        eDataTypes.Add(DataItemType.HeadingObs);

                        SQLiteReader = SQLiteCmd.ExecuteReader();
                        if (SQLiteReader.HasRows)
                        {
                            if (RetrievedData == null)
                                RetrievedData = new List<ILoggerDataItem>();

                            Dictionary<string, string> RetrievedColumns = GetRetrievedSQLiteDataColumnInfo();

                            DataItem PhysObsUIDArray = new DataItem();

                            // The extraction call sets this to each row's record time.
                            CommonTime ctTimeReLeapSec = CommonTime.MinValue;


                            while (SQLiteReader.Read())
                            {
                                // As on the SQL Server path, this call gives out the time.
                                ExtractSQLiteRecordsDataItem(PhysObsUIDArray, bReducedSet, RetrievedColumns, out ctTimeReLeapSec, DataItemType.UnknownDataItemType);

                                #region Actual Values
                                // Read out the Heading Obs results
                                try
                                {
                                    double HeadingVal = ExtractSQLiteRecordsDataValue("Heading", 0.0, bReducedSet, RetrievedColumns);
                                    HeadingType HeadType = (HeadingType)ExtractSQLiteRecordsDataValue("HeadingType", (byte)0, bReducedSet, RetrievedColumns);
                                    bool bValid = ExtractSQLiteRecordsDataValue("HeadingValid", false, bReducedSet, RetrievedColumns);
                                    double HeadingSD = ExtractSQLiteRecordsDataValue("HeadingSD", 0.0, bReducedSet, RetrievedColumns);

                                    HeadingObsUID HeadingObsUIDArray = null;

                                    // Keeps the stored observation UID when there is one;
                                    // otherwise a default-constructed HeadingObsUID is used.
                                    if (PhysObsUIDArray.ObsUID != null)
                                    {
                                        HeadingObsUIDArray = new HeadingObsUID(PhysObsUIDArray.ObsUID.Value);
                                    }
                                    else
                                    {
                                        HeadingObsUIDArray = new HeadingObsUID();
                                    }

                                    HeadingObs HeadingObs = new HeadingObs(HeadingObsUIDArray,
                                        PhysObsUIDArray.SourceUID,
                                        PhysObsUIDArray.ParentUID,
                                        PhysObsUIDArray.AssocUID,
                                        PhysObsUIDArray.TimeStamp,
                                        HeadingVal,
                                        bValid,
                                        HeadType);

                                    if (HeadingObs != null)
                                    {
                                        // These are set before the item is added to the list, so a
                                        // batch fired afterwards already carries them.
                                        HeadingObs.HeadingSD = HeadingSD;
                                        HeadingObs.FilterUID = PhysObsUIDArray.FilterUID;
                                        HeadingObs.FixNumber = PhysObsUIDArray.FixNumber;

                                        RetrievedData.Add(new LoggerDataItem(HeadingObs, ctTimeReLeapSec));
                                    }
                                }
                                catch (Exception e)
                                {
                                    WindowsEvent.Log(e, "[LOG]:[HOL] Unexpected exception thrown when extracting obs data.", 51509);
                                }
                                #endregion
                                // Same rule as the SQL Server path: in Practical mode with a
                                // handler, a batch fires when the list holds exactly nBufferSize
                                // items, and a new list is started.
                                if (RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered)
                                {
                                    if (RetrievedData.Count == nBufferSize)
                                    {
                                        RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, eDataTypes, false));
                                        nDataRead += (RetrievedData.Count - nDataReadSinceLastSend);
                                        RetrievedData = new List<ILoggerDataItem>();
                                        nDataReadSinceLastSend = 0;
                                    }
                                }
                            }
                        }
                        SQLiteReader.Close();

                        if (RxDataHandler != null)
                        {
                            if (bLastRepository)
                            {
                                // Only the last repository sends the final batch; otherwise the
                                // leftover items stay in the ref list for the next call.
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, eDataTypes, true));
                            }
                            // Adds the rows read since the last fire, without counting items the
                            // list held on entry.
                            if (RetrievedData != null)
                                nDataRead += (RetrievedData.Count - nDataReadSinceLastSend);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[HOL] Unexpected exception thrown when reading data.", 51510);
            }
            return nDataRead;
        }
        /// <summary>
        /// SQLite form of the SELECT: it has no NOCOUNT prefix and no TOP, and the row limit comes
        /// from GetLIMIT at the end.
        /// </summary>
        private string GenerateSQLiteStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            string sSQL = string.Empty;

            try
            {
                List<string> WhereClauseComponents = new List<string>();

                // Built first but appended last, because SQLite expects LIMIT after ORDER BY.
                string Limit = GetLIMIT(DataLimits);
                String columns = GetSelectedColumnsSQL(DataLimits);
                string sSelect = "SELECT " + columns;
                string sFrom = "FROM HeadingObs ";

                // Uses the SQLite date-clause builder. The remaining fragments are the same
                // helpers, in the same order, as the SQL Server statement.
                string sStrWhereDateRange = GenerateSQLiteWhereDateClause(DataLimits, "");
                AddWhereClauseToList(ref WhereClauseComponents, sStrWhereDateRange);

                string sStrSelectedHeadingDataType = GetSelectedHeadingDataType(DataLimits);
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedHeadingDataType);

                String sStrSelectedSources = GetSelectedSources(Sources, "");
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedSources);

                string sStrSelectedParents = GetSelectedParents(Parents);
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedParents);

                string sStrSelectedAssociations = GetSelectedAssociations(Associations);
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedAssociations);

                string sStrWhereClauseDecimation = GetDecimation(DataLimits, CumulativeDataCount);
                AddWhereClauseToList(ref WhereClauseComponents, sStrWhereClauseDecimation);

                string sStrSelectedFilter = GetSelectedFilter(DataLimits);
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedFilter);

                string sWhereClauses = GetWhereClauseFromList(WhereClauseComponents);

                string sOrderBySQL = GetOrderBySQL(DataLimits, "");

                // An explicit space is inserted before the limit text, so it stays separate from
                // the ORDER BY text.
                sSQL = sSelect + sFrom + sWhereClauses + sOrderBySQL
                    + " " + Limit;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return sSQL;
        }
        /// <summary>
        /// SQLite form of the count query. Like the SQL Server version, it has no decimation, limit
        /// or ordering, so it counts every matching row.
        /// </summary>
        private string GenerateCountSQLiteStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            string sSQL = string.Empty;

            try
            {
                List<string> WhereClauseComponents = new List<string>();

                string sSelectCount = "SELECT COUNT(*) ";
                string sFrom = "FROM HeadingObs ";

                string sStrWhereDateRange = GenerateSQLiteWhereDateClause(DataLimits, "");
                AddWhereClauseToList(ref WhereClauseComponents, sStrWhereDateRange);

                string sStrSelectedHeadingDataType = GetSelectedHeadingDataType(DataLimits);
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedHeadingDataType);

                String sStrSelectedSources = GetSelectedSources(Sources, "");
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedSources);

                string sStrSelectedParents = GetSelectedParents(Parents);
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedParents);

                string sStrSelectedAssociations = GetSelectedAssociations(Associations);
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedAssociations);

                string sStrSelectedFilter = GetSelectedFilter(DataLimits);
                AddWhereClauseToList(ref WhereClauseComponents, sStrSelectedFilter);

                string sWhereClauses = GetWhereClauseFromList(WhereClauseComponents);

                // Differs from the SQL Server count only in the missing SET NOCOUNT prefix.
                sSQL = sSelectCount + sFrom + sWhereClauses;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return sSQL;
        }

        #endregion
    }
}
