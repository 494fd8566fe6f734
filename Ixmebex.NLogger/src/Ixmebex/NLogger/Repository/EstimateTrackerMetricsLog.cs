/*
 * Reads and writes per-fix tracker metric records in the EstimateTrackerMetrics table. ReadData
 * picks the server reader or the SQLite reader by repository type. Both readers run the same loop:
 * fill the common columns of a reused DataItem, read the metric columns, build an
 * EstimateTrackerMetrics and append it to the caller's list. When streaming, each full batch is
 * handed to RxDataHandler, and a final event flags the end of the last repository.
 * SQLiteBulkInsert binds one parameterised INSERT to the shared SQLite transaction and runs it
 * once per bucket row.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Timers;
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.Data.Tracker;

namespace Ixmebex.NLogger.Repository
{
    [Serializable]
    class EstimateTrackerMetricsLog : DataItemLog
    {
        /// <summary>
        /// Reading constructor. A non-null handler is subscribed to RxDataHandler, so it receives
        /// the batches and the final end-of-data event that the readers fire.
        /// </summary>
        public EstimateTrackerMetricsLog(IRepositoryDetails repository, Generic.DataTypes.Primitives.BaseSuperDelegate receivedDataHandler)
            : base(repository)
        {
            if (receivedDataHandler != null)
                RxDataHandler.SubscribeTo(receivedDataHandler);
        }

        /// <summary>
        /// Writing constructor. SQLiteBulkInsert runs its inserts through SQLiteCon and
        /// SQLiteTrans, which this form passes to the base.
        /// </summary>
        public EstimateTrackerMetricsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran) : base(sqliteCon, sqliteTran)
        {
        }
        #region Public Methods

        /// <summary>
        /// Returns the number of records counted during this call, measured from the list's length
        /// on entry. A repository type that is neither SQLServer nor SQLite reads nothing and
        /// returns 0. The readers catch their own exceptions, so this catch only logs what escapes
        /// the dispatch.
        /// </summary>
        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nTotalRecordCount = 0;

            try
            {
                if (RepositoryType == eRepositoryType.SQLServer)
                    nTotalRecordCount = this.ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                else if (RepositoryType == eRepositoryType.SQLite)
                    nTotalRecordCount = this.ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
            }
            catch (Exception EX)
            {
                WindowsEvent.Log(EX, "[LOG]:[ETML] Unexpected exception thrown when reading data.", 51484);
            }

            return nTotalRecordCount;
        }

        /// <summary>
        /// Supplies this log's table name to the shared base builder, so every filter in the query
        /// applies to EstimateTrackerMetrics.
        /// </summary>
        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            return this.GenerateSQLStatement("EstimateTrackerMetrics", Sources, Parents, Associations, DataLimits, CumulativeDataCount);
        }

        /// <summary>
        /// Builds the matching row-count query for the same table and filters, minus the running
        /// count used by the data query.
        /// </summary>
        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            return this.GenerateCountSQLStatement("EstimateTrackerMetrics", Sources, Parents, Associations, DataLimits);
        }

        #endregion

        #region DB Access

        #region SQLServer

        /// <summary>
        /// Reads rows from the server into RetrievedData, streaming full batches when asked.
        /// Connection, Command and Reader are inherited members, not locals. A row that fails to
        /// convert is logged and skipped, and the loop goes on to the next row.
        /// </summary>
        private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nTotalRecordCount = 0;
            // Records already in the caller's list are not counted. Example: the list holds 10 on
            // entry and nBufferSize is 100. The first flush at Count 100 adds 90, then the count
            // base resets to 0, so every later full batch adds 100.
            int nCountBefore = 0;

            if (RetrievedData != null)
                nCountBefore = RetrievedData.Count;

            try
            {
                // The using block disposes the connection even when a read throws, because the
                // outer catch sits outside it.
                using (Connection = new SqlConnection(ConnectionString))
                {
                    Command = new SqlCommand();
                    // Sent with every event so the listener knows which data type each batch
                    // holds.
                    List<DataItemType> LoggedType = new List<DataItemType> { DataItemType.EstimateTrackerMetrics };

                    if (Connection != null && Command != null)
                    {
                        Command.Connection = Connection;
                        Command.CommandType = CommandType.Text;
                        Command.CommandText = sSQL;
                        Command.CommandTimeout = 60;   // Bigger time out for SQL Server.

                        Connection.Open();
                        Reader = Command.ExecuteReader();

                        // When no rows come back, RetrievedData stays as passed in, which may be
                        // null, and the final event below carries it unchanged.
                        if (Reader.HasRows == true)
                        {
                            // The list is created only once rows exist, so a caller passing null
                            // still gets a usable list back through the ref parameter.
                            if (RetrievedData == null)
                                RetrievedData = new List<ILoggerDataItem>();

                            // Column information used by the extraction helpers to locate each
                            // named field in the current row.
                            Dictionary<string, string> DataColumnInfo = this.GetRetrievedDataColumnInfo();
                            // One DataItem is refilled for every row. Its fields are passed to a
                            // new EstimateTrackerMetrics before the next Read overwrites them.
                            DataItem Record = new DataItem();
                            CommonTime RxTime = CommonTime.MinValue;

                            while (Reader.Read())
                            {
                                try
                                {
                                    // Fills the common columns (UIDs, timestamp, fix number) into
                                    // Record and outputs the receive time stored with each item.
                                    ExtractRecordsDataItem(Record, bReducedSet, DataColumnInfo, out RxTime, DataItemType.EstimateTrackerMetrics);

                                    // The second argument is the fallback handed to the helper for
                                    // this column: -1 for the estimate type and 0 for the UIDs and
                                    // doubles.
                                    DataItemType nEstimateType = (DataItemType)Convert.ToInt32(ExtractRecordsDataValue("EstimateType", -1, bReducedSet, DataColumnInfo));
                                    ObservationUID nEstimateUID = new ObservationUID(Convert.ToInt64(ExtractRecordsDataValue("EstimateUID", 0L, bReducedSet, DataColumnInfo)));
                                    DataObjectUID nFilterUID = new DataObjectUID(Convert.ToInt64(ExtractRecordsDataValue("FilterUID", 0L, bReducedSet, DataColumnInfo)));
                                    double dWeight = Convert.ToDouble(ExtractRecordsDataValue("Weight", 0d, bReducedSet, DataColumnInfo));
                                    double dPredicted = Convert.ToDouble(ExtractRecordsDataValue("Predicted", 0d, bReducedSet, DataColumnInfo));
                                    double dMDE = Convert.ToDouble(ExtractRecordsDataValue("MDE", 0d, bReducedSet, DataColumnInfo));
                                    double dWTest = Convert.ToDouble(ExtractRecordsDataValue("WTest", 0d, bReducedSet, DataColumnInfo));

                                    EstimateTrackerMetrics EstimateHistory = new EstimateTrackerMetrics(
                                        Record.ObsUID as ObservationUID, Record.SourceUID, Record.ParentUID, Record.AssocUID, Record.TimeStamp,
                                        nEstimateType, nEstimateUID, nFilterUID, dWeight, dPredicted, dMDE, dWTest);

                                    if (EstimateHistory != null)
                                    {
                                        ILoggerDataItem RecordItem = new LoggerDataItem(EstimateHistory, RxTime);

                                        // FixNumber is not a constructor argument, so it is copied
                                        // from the common columns after construction.
                                        EstimateHistory.FixNumber = Record.FixNumber;

                                        RetrievedData.Add(RecordItem);
                                    }
                                }
                                catch (Exception EX)
                                {
                                    WindowsEvent.Log(EX, "[LOG]:[ETML] Unexpected exception thrown when extracting obs data.", 51483);
                                }

                                // Checked after every row, so a batch is flushed as soon as the
                                // list reaches exactly nBufferSize items while streaming with a
                                // listener.
                                if (RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize)
                                {
                                    // The listener receives this list object itself. The fresh
                                    // list assigned next keeps later rows out of the batch already
                                    // handed over.
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, LoggedType, false));
                                    nTotalRecordCount += (RetrievedData.Count - nCountBefore);
                                    // Because RetrievedData is a ref parameter, after streaming
                                    // the caller's variable holds only the rows since the last
                                    // flush.
                                    RetrievedData = new List<ILoggerDataItem>();
                                    nCountBefore = 0;
                                }
                            }
                        }

                        Reader.Close();
                    }

                    // Remaining rows are counted only when a listener exists. Example: 250 new
                    // rows with a buffer of 100 gives two flushes of 100, and this adds the last
                    // 50 for a total of 250.
                    if (RxDataHandler != null)
                    {
                        if (bLastRepository == true)
                        {
                            // The end-of-data flag is sent only for the last repository, carrying
                            // the leftover partial batch, which may be empty or null. Earlier
                            // repositories leave their leftovers in the caller's list to be
                            // combined with the next read.
                            RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, LoggedType, true));
                        }

                        if (RetrievedData != null)
                            nTotalRecordCount += (RetrievedData.Count - nCountBefore);
                    }

                    // Closed explicitly before the using block disposes it. Both steps are reached
                    // only when no exception is thrown.
                    Connection.Close();
                } // End of using...
            }
            catch (Exception EX)
            {
                // Any connection, command or reader failure ends the read here. The method then
                // returns whatever was counted before the failure.
                WindowsEvent.Log(EX, "[LOG]:[ETML] Unexpected exception thrown when reading data.", 51484);
            }

            return nTotalRecordCount;
        }

        #endregion

        #region SQLite

        /// <summary>
        /// Inserts every bucket row with one prepared command inside the caller's transaction,
        /// which this method does not commit. It returns true once all rows are executed. A
        /// SQLiteException is logged and swallowed, and any other exception is traced and rethrown.
        /// </summary>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            bool bOutcome = false;

            try
            {
                // Collects the names of double fields that ExtractDoubleNoNulls reports, so the
                // bounds-alarm check at the end can act on them.
                List<string> badStreamsList = new List<string>();
                // The expected row count, compared with the rows actually inserted once the loop
                // ends.
                int m_nDataItemCount = bucket.RowCount;
                int nDataItemsInserted = 0;

                // Reset for each bulk insert
                CommitCompletionEvent = new System.Threading.ManualResetEvent(false);
                // Con_Commit runs when the connection commits. The event, caller name and handled
                // counter set around it form the state that handler works with for this insert.
                SQLiteCon.Commit += new SQLiteCommitHandler(this.Con_Commit);

                m_sCommitCaller = "EstimateTrackerMetricsLog";
                m_nCommitHandled = 0;

                // Disposing the command at the end of the block does not end the transaction,
                // which belongs to the caller.
                using (SQLiteCommand command = new SQLiteCommand(SQLiteCon))
                {
                    // Define the parameters.
                    SQLiteParameter prmObsUID = this.CreateSQLiteParamWithValues(command, "@ObsUID", DbType.Int64, false);
                    SQLiteParameter prmSourceUID = this.CreateSQLiteParamWithValues(command, "@SourceUID", DbType.Int64, false);
                    SQLiteParameter prmSourceUIDType = this.CreateSQLiteParamWithValues(command, "@SourceUIDType", DbType.Int64, false);
                    SQLiteParameter prmParentUID = this.CreateSQLiteParamWithValues(command, "@ParentUID", DbType.Int64, false);
                    SQLiteParameter prmParentUIDType = this.CreateSQLiteParamWithValues(command, "@ParentUIDType", DbType.Int64, false);
                    SQLiteParameter prmAssocUID = this.CreateSQLiteParamWithValues(command, "@AssocUID", DbType.Int64, false);
                    SQLiteParameter prmTimeStamp = this.CreateSQLiteParamWithValues(command, "@TimeStamp", DbType.DateTime2, false);
                    SQLiteParameter prmTimeStampNanoSeconds = this.CreateSQLiteParamWithValues(command, "@TimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter prmPtpTimeStampNanoSeconds = this.CreateSQLiteParamWithValues(command, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter prmFixNumber = this.CreateSQLiteParamWithValues(command, "@FixNumber", DbType.UInt32, false);
                    SQLiteParameter prmEstimateType = this.CreateSQLiteParamWithValues(command, "@EstimateType", DbType.Int32, false);
                    SQLiteParameter prmEstimateUID = this.CreateSQLiteParamWithValues(command, "@EstimateUID", DbType.Int64, false);
                    SQLiteParameter prmFilterUID = this.CreateSQLiteParamWithValues(command, "@FilterUID", DbType.Int64, false);
                    SQLiteParameter prmWeight = this.CreateSQLiteParamWithValues(command, "@Weight", DbType.Double, false);
                    SQLiteParameter prmPredicted = this.CreateSQLiteParamWithValues(command, "@Predicted", DbType.Double, false);
                    SQLiteParameter prmMDE = this.CreateSQLiteParamWithValues(command, "@MDE", DbType.Double, false);
                    SQLiteParameter prmWTest = this.CreateSQLiteParamWithValues(command, "@WTest", DbType.Double, false);

                    // Create the INSERT command...
                    command.CommandText = "INSERT INTO EstimateTrackerMetrics" +
                        " (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, EstimateType, EstimateUID, FilterUID, Weight, Predicted, MDE, WTest)" +
                        " VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, @EstimateType, @EstimateUID, @FilterUID, @Weight, @Predicted, @MDE, @WTest);";
                    // Every insert joins the caller's transaction, so the rows become durable only
                    // when that transaction commits.
                    command.Transaction = SQLiteTrans;

                    // Define the parameters and add them to the command...
                    command.Parameters.Add(prmObsUID);
                    command.Parameters.Add(prmSourceUID);
                    command.Parameters.Add(prmSourceUIDType);
                    command.Parameters.Add(prmParentUID);
                    command.Parameters.Add(prmParentUIDType);
                    command.Parameters.Add(prmAssocUID);
                    command.Parameters.Add(prmTimeStamp);
                    command.Parameters.Add(prmTimeStampNanoSeconds);
                    command.Parameters.Add(prmPtpTimeStampNanoSeconds);
                    command.Parameters.Add(prmFixNumber);
                    command.Parameters.Add(prmEstimateType);
                    command.Parameters.Add(prmEstimateUID);
                    command.Parameters.Add(prmFilterUID);
                    command.Parameters.Add(prmWeight);
                    command.Parameters.Add(prmPredicted);
                    command.Parameters.Add(prmMDE);
                    command.Parameters.Add(prmWTest);

                    // Each DataBuffer element is cast to EstimateTrackerMetrics. An element of
                    // another type throws InvalidCastException, which the general catch below
                    // traces and rethrows.
                    foreach (EstimateTrackerMetrics streamData in bucket.DataBuffer)
                    {
                        // ExtractUIDValue is a helper method because of the requirements in our 
                        // SQLite table. Do not set the parameters directly from their
                        // source due to this fact.

                        // None nullable values
                        prmObsUID.Value = ExtractUIDValueNoNulls(streamData.ObsUID);
                        prmSourceUID.Value = ExtractUIDValueNoNulls(streamData.SourceUID);
                        prmSourceUIDType.Value = ExtractUIDTypeNoNulls(streamData.SourceUID);

                        // None nullable values allowing nulls, don't have to allow as set to -1 earlier when recorded if null
                        prmParentUID.Value = ExtractUIDValueAllowingNulls(streamData.ParentUID);
                        prmParentUIDType.Value = ExtractUIDTypeAllowingNulls(streamData.ParentUID);
                        prmAssocUID.Value = ExtractUIDValueAllowingNulls(streamData.AssocUID);
                         
                        // None nullable values
                        prmTimeStampNanoSeconds.Value = streamData.TimeStamp.Ticks;

                        // None nullable values allowing nulls, don't have to allow as set to 0 earlier when recorded if null
                        prmFixNumber.Value = streamData.FixNumber;

                        // None nullable values
                        prmEstimateType.Value = streamData.EstimateType;
                        // The raw UID values are stored without the null-handling helpers used for
                        // the columns above.
                        prmEstimateUID.Value = streamData.EstimateUID.Value;
                        prmFilterUID.Value = streamData.FilterUID.Value;

                        // None nullable values allowing nulls, doubles are easy, 
                        prmWeight.Value = ExtractDoubleNoNulls(streamData.Weight, "Weight", badStreamsList);
                        prmPredicted.Value = ExtractDoubleNoNulls(streamData.Predicted, "Predicted", badStreamsList);
                        prmMDE.Value = ExtractDoubleNoNulls(streamData.MDE, "MDE", badStreamsList);
                        prmWTest.Value = ExtractDoubleNoNulls(streamData.WTest, "WTest", badStreamsList);

                        // Execute the SQL...
                        nDataItemsInserted += command.ExecuteNonQuery();
                    }
                    // Flag success...
                    bOutcome = true;


                }

                // If not all the stream data rows were actually written to the file, let's log that fact
                if (m_nDataItemCount != nDataItemsInserted)
                {
                    // Example: a bucket of 500 rows where only 498 inserts report a row affected
                    // produces this warning with 498 and 500.
                    string sEvent = String.Format("Inserted {0} EstimateTrackerMetrics observations, when the bucket contained {1}", nDataItemsInserted, m_nDataItemCount);
                    System.Diagnostics.Trace.WriteLine(sEvent);
                    WindowsEvent.Log(sEvent, System.Diagnostics.EventLogEntryType.Warning);
                }

                // Runs after every completed loop, even when the counts match, so flagged values
                // raise an alarm whatever the insert count.
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, badStreamsList);
            }
            catch (SQLiteException EX)
            {
                // bOutcome is set true only after the loop, so a SQLiteException during the
                // inserts leaves it false and the caller sees failure without an exception.
                WindowsEvent.Log(EX, "[LOG]:[WD] SQLiteException ???", 51342);
            }
            catch (Exception EX)
            {
                // Any other failure is traced and passed to the caller instead of being turned
                // into a false result.
                bOutcome = false;
                System.Diagnostics.Trace.WriteLine(EX.ToString());
                throw;
            }

            return bOutcome;
        }

        /// <summary>
        /// Same read and streaming flow as the server reader, against a SQLite file opened for
        /// reading. There is no explicit Open call or command timeout. Rows whose object is null
        /// are still returned.
        /// </summary>
        private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nTotalRecordCount = 0;
            int nCountBefore = 0;

            if (RetrievedData != null)
                nCountBefore = RetrievedData.Count;

            try
            {
                // The connection from GetConnection is assigned to both the local and SQLiteCon,
                // and the using block disposes it when reading ends.
                using (SQLiteConnection connection = SQLiteCon = GetConnection(Repository, true, SQLiteDatabaseOptions.fReadOnly))
                {
                    // The command and reader go into inherited members SQLiteCmd and SQLiteReader
                    // rather than locals.
                    SQLiteCmd = SQLiteCon.CreateCommand();
                    List<DataItemType> LoggedType = new List<DataItemType> { DataItemType.EstimateTrackerMetrics };

                    if (SQLiteCon != null && SQLiteCmd != null)
                    {
                        SQLiteCmd.CommandType = CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;

                        SQLiteReader = SQLiteCmd.ExecuteReader();

                        if (SQLiteReader.HasRows == true)
                        {
                            if (RetrievedData == null)
                                RetrievedData = new List<ILoggerDataItem>();

                            // Column information used by the SQLite extraction helpers to find
                            // each named field in the current row.
                            Dictionary<string, string> DataColumnInfo = this.GetRetrievedSQLiteDataColumnInfo();
                            DataItem Record = new DataItem();
                            CommonTime RxTime = CommonTime.MinValue;

                            while (SQLiteReader.Read())
                            {
                                try
                                {
                                    // This helper sets RxTime to the row's record time.
                                    this.ExtractSQLiteRecordsDataItem(Record, bReducedSet, DataColumnInfo, out RxTime, DataItemType.EstimateTrackerMetrics);

                                    // The fallbacks are the same as in the server reader: -1 for
                                    // the estimate type, 0 for the UIDs and doubles.
                                    DataItemType nEstimateType = (DataItemType)Convert.ToInt32(this.ExtractSQLiteRecordsDataValue("EstimateType", -1, bReducedSet, DataColumnInfo));
                                    ObservationUID nEstimateUID = new ObservationUID(Convert.ToInt64(this.ExtractSQLiteRecordsDataValue("EstimateUID", 0L, bReducedSet, DataColumnInfo)));
                                    DataObjectUID nFilterUID = new DataObjectUID(Convert.ToInt64(this.ExtractSQLiteRecordsDataValue("FilterUID", 0L, bReducedSet, DataColumnInfo)));
                                    double dWeight = Convert.ToDouble(this.ExtractSQLiteRecordsDataValue("Weight", 0d, bReducedSet, DataColumnInfo));
                                    double dPredicted = Convert.ToDouble(this.ExtractSQLiteRecordsDataValue("Predicted", 0d, bReducedSet, DataColumnInfo));
                                    double dMDE = Convert.ToDouble(this.ExtractSQLiteRecordsDataValue("MDE", 0d, bReducedSet, DataColumnInfo));
                                    double dWTest = Convert.ToDouble(this.ExtractSQLiteRecordsDataValue("WTest", 0d, bReducedSet, DataColumnInfo));
                                    
                                    EstimateTrackerMetrics EstimateHistory = new EstimateTrackerMetrics(
                                        Record.ObsUID as ObservationUID, Record.SourceUID, Record.ParentUID, Record.AssocUID, Record.TimeStamp,
                                        nEstimateType, nEstimateUID, nFilterUID, dWeight, dPredicted, dMDE, dWTest);

                                    // Some DB tables can contain records that are corrupt (i.e. de-serialisation failures)
                                    // We still want the records returned (even though they are corrupt), so we can see the issue with a helper app
                                    // No test here for null = expecting possible nulls and want records returned
                                    if (EstimateHistory != null)
                                        EstimateHistory.FixNumber = Record.FixNumber;

                                    // Added even when the object is null, so corrupt rows still
                                    // show up in the returned data.
                                    RetrievedData.Add(new LoggerDataItem(EstimateHistory, RxTime));
                                }
                                catch (Exception EX)
                                {
                                    WindowsEvent.Log(EX, "[LOG]:[ETML] Unexpected exception thrown when extracting obs data.", 51483);
                                }

                                // Same batch rule as the server reader: flush at exactly
                                // nBufferSize items, hand the list to the listener, then start a
                                // new one.
                                if (RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize)
                                {
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, LoggedType, false));
                                    nTotalRecordCount += (RetrievedData.Count - nCountBefore);
                                    RetrievedData = new List<ILoggerDataItem>();
                                    nCountBefore = 0;
                                }
                            }
                        }

                        SQLiteReader.Close();
                    }

                    if (RxDataHandler != null)
                    {
                        if (bLastRepository == true)
                        {
                            // As in the server reader, the end flag goes out only for the last
                            // repository, carrying the leftover rows or a null list.
                            RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, LoggedType, true));
                        }

                        // Adds the rows not yet counted by a flush, relative to the count base.
                        if (RetrievedData != null)
                            nTotalRecordCount += (RetrievedData.Count - nCountBefore);
                    }

                } // End of using...
            }
            catch (Exception EX)
            {
                // A failure to open the file or run the query lands here. Rows already added stay
                // in the caller's list.
                WindowsEvent.Log(EX, "[LOG]:[ETML] Unexpected exception thrown when reading data.", 51484);
            }

            return nTotalRecordCount;
        }

        #endregion

        #endregion
    }
}
