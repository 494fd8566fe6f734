/*
 * Reads and writes speed observations for a single repository. ReadData picks a SQL Server or
 * SQLite reader based on RepositoryType. Each reader runs the SQL it is given, rebuilds every row
 * as a SpeedObs wrapped in a LoggerDataItem, and appends it to a list passed by reference.
 * RxDataHandler is fired each time the list reaches nBufferSize, and once more with the final flag
 * when bLastRepository is set. Because the list is passed by reference, a partial batch left by
 * one repository carries into the call for the next. SQLiteBulkInsert writes a bucket through the
 * SQLiteCon and SQLiteTrans fields supplied by the shared-connection constructor, then runs the
 * bounds alarm check on notes gathered during the insert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;

using Ixmebex.Observations;
using Ixmebex.Helpers;
using Ixmebex.ApplicationSettings;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using System.Diagnostics;

namespace Ixmebex.NLogger.Repository
{
    [Serializable]
    class SpeedObsLog : DataItemLog
    {
        #region constructors and destructor
        /// <summary>
        /// This constructor takes the details of the repository and an optional
        /// handler for received data. It calls the same constructor in the base
        /// class and subscribes the handler to the received data events.
        /// </summary>
        public SpeedObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler)
            : base(repository)
        {
            // A null handler is simply not subscribed, and construction still succeeds; the second
            // argument is passed through as given.
            if (receivedDataHandler != null)
            {
                this.RxDataHandler.SubscribeTo(receivedDataHandler, 0);
            }
        }

        /// <summary>
        /// This version is for instantiating a new instance with a common connection
        /// and transaction.
        /// </summary>
        public SpeedObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
            : base(sqliteCon, sqliteTran)
        {
        }

        #endregion constructors and destructor

        /// <summary>
        /// This function reads data from the database and passes it back to the
        /// caller in chunks of nBufferSize records. These chunks are returned to
        /// the caller when either all of the data is read from the database or a
        /// fixed number of records have been read. The function returns the total
        /// number of records read. A parameter called sSQL allows the caller to
        /// tailor the search criteria on a one-off basis.
        /// </summary>
        /// <returns></returns>
        public override int ReadData(string sSQL,
                                     eDataRetrievalMethod RetMethod,
                                     int nBufferSize,
                                     bool bLastRepository,
                                     bool bReducedSet,
                                     ref List<ILoggerDataItem> RetrievedData)
        {
            // Stays 0 when RepositoryType is neither SQLServer nor SQLite, so an unsupported
            // repository reads nothing and raises no error.
            int nDataCount = 0;

            try
            {
                if (RepositoryType == eRepositoryType.SQLServer)
                    nDataCount = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, 
                                                   bReducedSet, ref RetrievedData);
                else if (RepositoryType == eRepositoryType.SQLite)
                    nDataCount = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, 
                                                bReducedSet, ref RetrievedData);
            }
            catch (Exception e)
            {
                // Any exception is logged and swallowed, so the caller receives the count gathered
                // so far instead of an exception.
                WindowsEvent.Log(e, "[LOG]:[SpOL] Unexpected exception thrown when reading data.", 51607);
            }

            return nDataCount;

        }

        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents,
                                                    List<UID.AssociationUID> Associations, IReadDataLimits DataLimits,
                                                    int CumulativeDataCount)
        {
            // Supplies the SpeedObs table name to the shared base-class builder; filtering by
            // sources, parents, associations and limits is done there.
            return base.GenerateSQLStatement("SpeedObs", Sources, Parents, Associations, DataLimits, CumulativeDataCount);
        }

        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents,
                                                             List<UID.AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            // Same table name as the data query, so the count matches the rows the data query
            // would select.
            return base.GenerateCountSQLStatement("SpeedObs", Sources, Parents, Associations, DataLimits);
        }

        private int ReadSQLServerData(string sSQL, 
                                      eDataRetrievalMethod RetMethod,
                                      int nBufferSize,
                                      bool bLastRepository,
                                      bool bReducedSet,
                                      ref List<ILoggerDataItem> RetrievedData)
        {
            int nDataCount = 0;
            // Items already in a list handed in by an earlier repository must not be counted
            // again. For example, with 3 items already present and nBufferSize 10, the first batch
            // fires after 7 rows and adds 10 - 3 = 7 to the count.
            int nInitialRetrievedDataCount = 0;
            if (RetrievedData != null)
                nInitialRetrievedDataCount = RetrievedData.Count;

            try
            {
                // The using statement assigns the base-class Connection field, so that field
                // refers to a disposed connection once the block ends.
                using (Connection = new SqlConnection(ConnectionString))
                {
                    Command = new SqlCommand();
                    if ((Connection != null) && (Command != null))
                    {
                        Command.Connection = Connection;
                        Command.CommandType = CommandType.Text;
                        Command.CommandText = sSQL;
                        // The timeout is in seconds, so a query running longer than a minute
                        // throws and ends in the outer catch.
                        Command.CommandTimeout = 60;

                        // Tells subscribers which data types each event carries; for this class
                        // that is always just SpeedObs.
                        List<DataItemType> DataItemTypes = new List<DataItemType>();
                        DataItemTypes.Add(DataItemType.SpeedObs);

                        // Open SQL connection and execute statement
                        Connection.Open();
                        Reader = Command.ExecuteReader();
                        if (Reader.HasRows == true)
                        {
                            if (RetrievedData == null)
                                RetrievedData = new List<ILoggerDataItem>();

                            // Column info is fetched once per query and reused for every row, so
                            // the extract helpers can look up columns by name.
                            Dictionary<string, string> Columns = GetRetrievedDataColumnInfo();

                            // A single DataItem is refilled for each row, so its fields must be
                            // read into the SpeedObs within the same loop pass.
                            DataItem DataItem = new DataItem();
                            CommonTime ReceivedTime = CommonTime.MinValue;

                            while (Reader.Read())
                            {
                                // First of all, get the data item that's common to all data types
                                ExtractRecordsDataItem(DataItem, bReducedSet, Columns, out ReceivedTime, DataItemType.UnknownDataItemType);

                                // A row that fails to convert is logged and skipped, and the loop
                                // carries on with the next row instead of ending the read.
                                try
                                {
                                    double dSpeed = ExtractRecordsDataValue("Speed", 0.0, bReducedSet, Columns);
                                    bool bSpeedValid = ExtractRecordsDataValue("SpeedValid", false, bReducedSet, Columns);

                                    SpeedObsUID ObsUID = null;
                                    // A missing ObsUID is replaced by a freshly constructed
                                    // SpeedObsUID, so the SpeedObs constructor never receives a
                                    // null UID.
                                    if (DataItem.ObsUID != null)
                                        ObsUID = new SpeedObsUID(DataItem.ObsUID.Value);
                                    else
                                        ObsUID = new SpeedObsUID();

                                    SpeedObs SpeedObs = new SpeedObs(ObsUID, DataItem.SourceUID, DataItem.ParentUID, DataItem.AssocUID, 
                                                                     DataItem.TimeStamp, dSpeed, bSpeedValid);
                                    if (SpeedObs != null)
                                    {
                                        SpeedObs.FixNumber = DataItem.FixNumber;
                                        RetrievedData.Add(new LoggerDataItem(SpeedObs, ReceivedTime));
                                    }

                                }
                                catch (Exception e)
                                {
                                    WindowsEvent.Log(e, "[LOG]:[SpOL] Unexpected exception thrown when extracting obs data.",
                                                        51606);
                                }

                                // Send any data buffers if requested
                                if (RxDataHandler != null)
                                {
                                    // Batches are cut only on exact equality and only in Data
                                    // mode. With nBufferSize 10 and an empty starting list, rows
                                    // 10, 20 and so on each fire a batch. A list that arrives
                                    // already holding 10 or more items never matches.
                                    if ((RetMethod == eDataRetrievalMethod.Buffered) &&
                                        (RetrievedData.Count == nBufferSize))
                                    {
                                        RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItemTypes, false));
                                        // Only the rows added by this query are counted, so items
                                        // carried over from the previous repository are left out
                                        // of this call's total.
                                        nDataCount += RetrievedData.Count - nInitialRetrievedDataCount;
                                        RetrievedData = new List<ILoggerDataItem>();
                                        // The new list holds only this query's rows, so later
                                        // batches use a baseline of zero and count every item.
                                        nInitialRetrievedDataCount = 0;
                                    }
                                }
                            }

                        }

                        // Close SQL reader
                        Reader.Close();

                        // Send any remaining data buffers
                        if (RxDataHandler != null)
                        {
                            // When this is not the last repository, leftover rows stay in
                            // RetrievedData for the caller to pass on. The last repository fires
                            // with the final flag even if the list is empty, or null when no rows
                            // were read and no list was given.
                            if (bLastRepository == true)
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItemTypes, true));
                            // The tally is only kept when RxDataHandler exists, so without a
                            // handler the method returns 0 even though rows were appended to
                            // RetrievedData.
                            if (RetrievedData != null)
                                nDataCount += RetrievedData.Count - nInitialRetrievedDataCount;
                        }
                    }

                    Connection.Close();
                }

            }
            catch (Exception e)
            {
                // Connection or query failures are logged and swallowed, and whatever count had
                // been built up before the failure is returned.
                WindowsEvent.Log(e, "[LOG]:[SpOL] Unexpected exception thrown when reading data.", 51607);
            }

            return nDataCount;

        }

        /// <summary>
        /// Writes every SpeedObs in the bucket with a single parameterised INSERT on the shared
        /// connection. It returns true only when every row executed, and rethrows on failure.
        /// </summary>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            bool bRetVal = false;

            try
            {
                // Collects notes produced while converting speed values; it is handed to the
                // bounds alarm check after all rows are written.
                List<string> LocalStateNotesToCheck = new List<string>();

                // Create the env to save an obs record to a SQLite database
                using (SQLiteCommand SqliteCommand = new SQLiteCommand(this.SQLiteCon))
                {
                    // The parameters are created once and attached to the command. Only their
                    // values change for each row, so one command serves the whole bucket.
                    SQLiteParameter SQLiteParamObsUID = CreateSQLiteParamWithValues(SqliteCommand, "@ObsUID", DbType.Int64, false);
                    SQLiteParameter SQLiteParamSourceUID = CreateSQLiteParamWithValues(SqliteCommand, "@SourceUID", DbType.Int64, false);
                    SQLiteParameter SQLiteParamSourceUIDType = CreateSQLiteParamWithValues(SqliteCommand, "@SourceUIDType", DbType.Int64, false);
                    SQLiteParameter SQLiteParamParentUID = CreateSQLiteParamWithValues(SqliteCommand, "@ParentUID", DbType.Int64, false);
                    SQLiteParameter SQLiteParamParentUIDType = CreateSQLiteParamWithValues(SqliteCommand, "@ParentUIDType", DbType.Int64, false);
                    SQLiteParameter SQLiteParamAssocUID = CreateSQLiteParamWithValues(SqliteCommand, "@AssocUID", DbType.Int64, false);
                    SQLiteParameter SQLiteParamTimeStampTicks = CreateSQLiteParamWithValues(SqliteCommand, "@TimeStamp", DbType.DateTime2, false);
                    SQLiteParameter SQLiteParamTimeStampNanoSeconds = CreateSQLiteParamWithValues(SqliteCommand, "@TimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter SQLiteParamPtpTimeStampNanoSeconds = CreateSQLiteParamWithValues(SqliteCommand, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter SQLiteParamFixNumer = CreateSQLiteParamWithValues(SqliteCommand, "@FixNumber", DbType.UInt32, false); 
                    SQLiteParameter SQLiteParamSpeed = CreateSQLiteParamWithValues(SqliteCommand, "@Speed", DbType.Double, false);
                    SQLiteParameter SQLiteParamSpeedValid = CreateSQLiteParamWithValues(SqliteCommand, "@SpeedValid", DbType.Boolean, false);

                    SqliteCommand.CommandText = "INSERT INTO SpeedObs (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, " +
                                                "TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, Speed, SpeedValid ) VALUES " +
                                                "(@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, " +
                                                "@PtpTimeStampNanoSeconds, @FixNumber, @Speed, @SpeedValid);";

                    // The command is enlisted in the shared transaction, and this method never
                    // commits or rolls back. The rows last only once whoever owns SQLiteTrans
                    // commits it.
                    SqliteCommand.Transaction = this.SQLiteTrans;

                    // Add DB parameters
                    SqliteCommand.Parameters.Add(SQLiteParamObsUID);
                    SqliteCommand.Parameters.Add(SQLiteParamSourceUID);
                    SqliteCommand.Parameters.Add(SQLiteParamSourceUIDType);
                    SqliteCommand.Parameters.Add(SQLiteParamParentUID);
                    SqliteCommand.Parameters.Add(SQLiteParamParentUIDType);
                    SqliteCommand.Parameters.Add(SQLiteParamAssocUID);
                    SqliteCommand.Parameters.Add(SQLiteParamTimeStampTicks);
                    SqliteCommand.Parameters.Add(SQLiteParamTimeStampNanoSeconds);
                    SqliteCommand.Parameters.Add(SQLiteParamPtpTimeStampNanoSeconds);
                    SqliteCommand.Parameters.Add(SQLiteParamFixNumer);
                    SqliteCommand.Parameters.Add(SQLiteParamSpeed);
                    SqliteCommand.Parameters.Add(SQLiteParamSpeedValid);

                    // foreach casts each buffer item to SpeedObs, so an item of any other type
                    // throws InvalidCastException and ends the whole insert.
                    foreach (SpeedObs SpeedObs in bucket.DataBuffer)
                    {
                        SQLiteParamObsUID.Value = ExtractUIDValueNoNulls(SpeedObs.ObsUID);
                        SQLiteParamSourceUID.Value = ExtractUIDValueNoNulls(SpeedObs.SourceUID);
                        SQLiteParamSourceUIDType.Value = ExtractUIDTypeNoNulls(SpeedObs.SourceUID);
                        // Parent and association UIDs go through the null-allowing helpers, while
                        // ObsUID and SourceUID go through the NoNulls variants.
                        SQLiteParamParentUID.Value = ExtractUIDValueAllowingNulls(SpeedObs.ParentUID);
                        SQLiteParamParentUIDType.Value = ExtractUIDTypeAllowingNulls(SpeedObs.ParentUID);
                        SQLiteParamAssocUID.Value = ExtractUIDValueAllowingNulls(SpeedObs.AssocUID);
                        SQLiteParamTimeStampNanoSeconds.Value = SpeedObs.TimeStamp.Ticks;
                        SQLiteParamFixNumer.Value = SpeedObs.FixNumber;
                        // The column name and the notes list are passed along so that the speed
                        // conversion can record what the later bounds check should look at.
                        SQLiteParamSpeed.Value = ExtractDoubleNoNulls(SpeedObs.Speed, "Speed", LocalStateNotesToCheck);
                        SQLiteParamSpeedValid.Value = SpeedObs.Valid;

                        SqliteCommand.ExecuteNonQuery();
                    }

                    // Reached only after every row has executed without throwing.
                    bRetVal = true;
                }

                // The alarm check runs once per bucket and only after all inserts have succeeded;
                // an exception skips it.
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, LocalStateNotesToCheck);

            }
            catch (Exception e)
            {
                bRetVal = false;
                Trace.WriteLine(e.ToString());
                // Rethrowing lets the caller react to the failure, for example by abandoning the
                // shared transaction. The false assigned above is never returned on this path.
                throw e;
            }

            return bRetVal;
        }

        private int ReadSQLiteData(string sSQL,
                                   eDataRetrievalMethod RetMethod,
                                   int nBufferSize,
                                   bool bLastRepository,
                                   bool bReducedSet,
                                   ref List<ILoggerDataItem> RetrievedData)
        {
            int nDataCount = 0;
            // Same carry-over baseline as the SQL Server path, so counts match across both
            // repository types.
            int nInitialRetrievedDataCount = 0;
            if (RetrievedData != null)
                nInitialRetrievedDataCount = RetrievedData.Count;

            try
            {
                // Assigns the SQLiteCon field and disposes it at the end of the block. A read on
                // an instance therefore replaces any shared connection that SQLiteBulkInsert would
                // later use through that field.
                using (SQLiteCon = GetConnection(Repository, true, SQLiteDatabaseOptions.fDefault))
                {
                    SQLiteCmd = SQLiteCon.CreateCommand();
                    if ((SQLiteCon != null) && (SQLiteCmd != null))
                    {
                        SQLiteCmd.CommandType = CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;

                        List<DataItemType> DataItemTypes = new List<DataItemType>();
                        DataItemTypes.Add(DataItemType.SpeedObs);

                        // Execute statement
                        SQLiteReader = SQLiteCmd.ExecuteReader();
                        if (SQLiteReader.HasRows == true)
                        {
                            if (RetrievedData == null)
                                RetrievedData = new List<ILoggerDataItem>();

                            Dictionary<string, string> Columns = GetRetrievedSQLiteDataColumnInfo();

                            DataItem DataItem = new DataItem();
                            // The SQLite extractor sets ReceivedTime to each row's record time.
                            CommonTime ReceivedTime = CommonTime.MinValue;

                            while (SQLiteReader.Read())
                            {
                                // First of all, get the data item that's common to all data types
                                ExtractSQLiteRecordsDataItem(DataItem, bReducedSet, Columns, out ReceivedTime, DataItemType.UnknownDataItemType);

                                // As on the server path, a row that fails to convert is logged and
                                // skipped without stopping the read.
                                try
                                {
                                    double dSpeed = ExtractSQLiteRecordsDataValue("Speed", 0.0, bReducedSet, Columns);
                                    bool bSpeedValid = ExtractSQLiteRecordsDataValue("SpeedValid", false, bReducedSet, Columns);

                                    SpeedObsUID ObsUID = null;
                                    // A missing ObsUID becomes a new SpeedObsUID, keeping the UID
                                    // non-null for the SpeedObs constructor.
                                    if (DataItem.ObsUID != null)
                                        ObsUID = new SpeedObsUID(DataItem.ObsUID.Value);
                                    else
                                        ObsUID = new SpeedObsUID();

                                    SpeedObs SpeedObs = new SpeedObs(ObsUID, DataItem.SourceUID, DataItem.ParentUID, DataItem.AssocUID, 
                                                                     DataItem.TimeStamp, dSpeed, bSpeedValid);
                                    if (SpeedObs != null)
                                        SpeedObs.FixNumber = DataItem.FixNumber;
                                    RetrievedData.Add(new LoggerDataItem(SpeedObs, ReceivedTime));
                                }
                                catch (Exception e)
                                {
                                    WindowsEvent.Log(e, "[LOG]:[SpOL] Unexpected exception thrown when extracting obs data.", 51606);
                                }

                                // Send any data buffers if requested
                                if (RxDataHandler != null)
                                {
                                    // Same batching rule as the server path: the batch is fired,
                                    // counted net of carried-over items, and replaced by a fresh
                                    // list.
                                    if ((RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                    {
                                        RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItemTypes, false));
                                        nDataCount += RetrievedData.Count - nInitialRetrievedDataCount;
                                        RetrievedData = new List<ILoggerDataItem>();
                                        nInitialRetrievedDataCount = 0;
                                    }
                                }
                            }

                        }

                        // Close SQL reader
                        SQLiteReader.Close();

                        // Send any remaining data buffers
                        if (RxDataHandler != null)
                        {
                            // Leftover rows are delivered only by the last repository; otherwise
                            // they stay in the reference list for the next call.
                            if (bLastRepository == true)
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItemTypes, true));
                            if (RetrievedData != null)
                                nDataCount += RetrievedData.Count - nInitialRetrievedDataCount;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // Failures to open, query or read the SQLite database are logged and swallowed
                // rather than passed back to ReadData.
                WindowsEvent.Log(e, "[LOG]:[SpOL] Unexpected exception thrown when reading data.", 51607);
            }

            // Without a handler this stays 0, whatever was appended to RetrievedData.
            return nDataCount;
        }

    }

}
