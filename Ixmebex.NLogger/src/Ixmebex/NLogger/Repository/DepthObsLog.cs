/*
 * Reads and writes depth observation rows for one repository, choosing a server or a local SQLite
 * path by the repository type. Reads run a caller-built query (the statement generators hand the
 * DepthObs table name to base-class builders). Each row is rebuilt into a DepthObs, wrapped in a
 * LoggerDataItem and appended to a list passed by reference. In buffered retrieval each full batch
 * is fired to RxDataHandler and replaced with a fresh list, and a final event marks the last
 * repository. Writes reuse one parameterised insert on the inherited connection and transaction,
 * and collect out-of-range names for a single alarm check at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Diagnostics;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;

using Ixmebex.NLogger;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// The connection, command, reader and transaction members used here are inherited and
    /// overwritten by each read, so one instance should not run two reads at once.
    /// </summary>
    [Serializable]
    class DepthObsLog : DataItemLog
    {
        #region Constructor
        /// <summary>
        /// Builds a log for a repository described by its details. A non-null handler is attached
        /// so that batches fired from the read methods reach it; with a null handler nothing is
        /// subscribed.
        /// </summary>
        public DepthObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler) : base(repository)
        {
            // Subscribe the DOLog's receive handler so that it will get 
            // documented whenever it receives an obs item.
            if (receivedDataHandler != null)
            {
                this.RxDataHandler.SubscribeTo(receivedDataHandler, 0);
            }
        }

        // For the memory repository
        public DepthObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran) : base(sqliteCon, sqliteTran)
        {
        }
        #endregion

        #region Public methods overriden for this repository
        /// <summary>
        /// Read the data sets for this type of repository
        /// </summary>
        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository,
                                     bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // Stays 0 when the repository type is neither server nor SQLite, or when an exception
            // escapes before a reader returns.
            int nReturn = 0;
            try
            {
                if (this.RepositoryType == eRepositoryType.SQLServer)
                {
                    nReturn = this.ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
                else if (this.RepositoryType == eRepositoryType.SQLite)
                {
                    nReturn = this.ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
            }
            catch (Exception ex)
            {
                // The private readers log their own failures with the same event id, so this catch
                // only sees errors outside them; the method then returns 0.
                WindowsEvent.Log(ex, "[LOG]:[DOL] Unexpected exception thrown when reading data.", 51472);
            }
            return nReturn;
        }

        /// <summary>
        /// Generate a valid SQL statement for retrieving obs data from the database.
        /// </summary>
        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, 
                                                    List<ReferenceFrameUID> Parents, 
                                                    List<AssociationUID> Associations, 
                                                    IReadDataLimits DataLimits,
                                                    int CumulativeDataCount)
        {
            // The shared base builder gets the DepthObs table name, and the filters, limits and
            // CumulativeDataCount pass through unchanged.
            return base.GenerateSQLStatement("DepthObs", Sources, Parents, Associations, DataLimits, CumulativeDataCount);
        }

        /// <summary>
        /// Generate a valid SQL statement count query string for the DepthObs table.
        /// </summary>
        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, 
                                                         List<ReferenceFrameUID> Parents, 
                                                         List<AssociationUID> Associations, 
                                                         IReadDataLimits DataLimits)
        {
            // Same as GenerateSQLStatement but for the count query, which takes no running count.
            return base.GenerateCountSQLStatement("DepthObs", Sources, Parents, Associations, DataLimits);
        }
        #endregion

        #region Private methods for this repository type
        /// <summary>
        /// Read the Obs data from the Repository.
        /// </summary>
        private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository,
                                      bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // Return value
            int nReturn = 0;

            // The offset to keep track of what's already been sent
            int offset = 0;

            // See how many items have been supplied to this method.
            if (RetrievedData != null) offset = RetrievedData.Count;
            
            // offset holds how many items were already in a carried-over list, so they are not
            // counted again. Example: the caller passes 3 items and nBufferSize is 5. After 2 rows
            // the list reaches 5, a batch fires and nReturn becomes 5 - 3 = 2. Four more rows then
            // add 4 at the end, giving 6, the number of rows read by this call.
            try
            {
                // Create the connection
                using (SqlConnection Connection = this.Connection = new SqlConnection(this.ConnectionString))
                {
                    // Create the command for SQL queries
                    this.Command = new SqlCommand();
                    // This single-type list is sent with every event so that handlers know the
                    // items are depth observations.
                    List<DataItemType> DataType = new List<DataItemType>();
                    DataType.Add(DataItemType.DepthObs);

                    // Set Command properties
                    if (Connection != null && Command != null)
                    {
                        this.Command.Connection = Connection;
                        this.Command.CommandType = CommandType.Text;
                        this.Command.CommandText = sSQL;
						// The timeout is in seconds. If it is exceeded the command throws, and the
						// outer catch logs the error and returns the count reached so far.
						this.Command.CommandTimeout = 60;
                        // Open the connection and execute the command.
                        this.Connection.Open();
                        // The reader is kept in the inherited Reader member. The using block
                        // disposes the connection even when reading throws.
                        this.Reader = this.Command.ExecuteReader();

                        // Read the rows.
                        if (Reader.HasRows)
                        {
                            // The list of data items being returned
                            if (RetrievedData == null) RetrievedData = new List<ILoggerDataItem>();
                            // Column information is fetched once before the loop and passed, with
                            // bReducedSet, to every extractor call for every row.
                            Dictionary<String, String> colInfo = this.GetRetrievedDataColumnInfo();
                            // One DataItem is reused for all rows. Its values are taken into each
                            // new DepthObs before the next row refills it.
                            DataItem retrievedDataItem = new DataItem();
                            CommonTime StoreTime = CommonTime.MinValue;
                            while (Reader.Read())
                            {
                                // Fills the shared item's identity, time stamp and fix fields for
                                // this row, and returns the row's store time, which becomes the
                                // wrapped item's world time.
                                this.ExtractRecordsDataItem(retrievedDataItem, bReducedSet, colInfo, out StoreTime);
                                try
                                {
                                    // Now extract the DepthObs
                                    double nDepth = this.ExtractRecordsDataValue("Depth", 0.0D, bReducedSet, colInfo);
                                    double nDepthSD = this.ExtractRecordsDataValue("DepthSD", 0.0D, bReducedSet, colInfo);
                                    // The defaults 0.0D and false also fix the type of value each
                                    // extractor call returns.
                                    bool bValid = this.ExtractRecordsDataValue("DepthValid", false, bReducedSet, colInfo);
									DepthObsUID DepthObsUid = null;
									// A row without an ObsUID gets a UID from the parameterless
									// DepthObsUID constructor instead of failing.
									if (retrievedDataItem.ObsUID != null)
									{
										DepthObsUid = new DepthObsUID(retrievedDataItem.ObsUID.Value);
									}
									else
									{
										DepthObsUid = new DepthObsUID();
									}
                                    // The constructor takes only depth and validity, so SD and
                                    // FixNumber are assigned afterwards.
                                    DepthObs DepthObsValue = new DepthObs(DepthObsUid, retrievedDataItem.SourceUID,
                                                                          retrievedDataItem.ParentUID,
                                                                          retrievedDataItem.AssocUID,
                                                                          retrievedDataItem.TimeStamp,
                                                                          nDepth, bValid);
                                    
                                    if (DepthObsValue != null)
                                    {
                                        // Set the world time of this item.
                                        LoggerDataItem DepthObsItem = new LoggerDataItem(DepthObsValue, StoreTime);
                                        
                                        DepthObsValue.SD = nDepthSD;
                                        DepthObsValue.FixNumber = retrievedDataItem.FixNumber;

                                        // Return the new listing of events
                                        RetrievedData.Add(new LoggerDataItem(DepthObsValue, StoreTime));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A row that fails to extract is logged and not added. It
                                    // counts neither toward the return value nor toward the batch
                                    // size, and reading continues with the next row.
                                    WindowsEvent.Log(ex, "[LOG]:[DOL] Unexpected exception thrown when extracting obs data.", 51471);
                                }

                                // Fire the received event?
                                if (this.RxDataHandler != null &&
                                    RetMethod == eDataRetrievalMethod.Buffered &&
                                    RetrievedData.Count == nBufferSize)
                                {
                                    // A batch fires only when the count exactly equals
                                    // nBufferSize, so a carried-over list already longer than
                                    // nBufferSize never triggers one. After firing, the handler
                                    // keeps the fired list and a new list is started, so the fired
                                    // items are not appended to again. offset resets because the
                                    // new list holds no carried-over items.
                                    this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataType, false));
                                    nReturn += RetrievedData.Count - offset;
                                    RetrievedData = new List<ILoggerDataItem>();
                                    offset = 0;
                                }
                            }
                        }

                        // Close the reader.
                        this.Reader.Close();
                    }

                    // Fire the data retrieved event if last repository if this is asked for.
                    if (this.RxDataHandler != null)
                    {
                        // For the last repository, the remainder (possibly fewer than nBufferSize
                        // items) is fired with the final flag true. Otherwise it stays in
                        // RetrievedData and returns to the caller by reference, where a later call
                        // can continue filling it.
                        if (bLastRepository) this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataType, true));
                        if (RetrievedData != null) nReturn += RetrievedData.Count - offset;
                    }

                    // Close the connection.
                    this.Connection.Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[DOL] Unexpected exception thrown when reading data.", 51472);
            }
            // Returns the number of items added by this call, not the list's total.
            return nReturn;
        }

        /// <summary>
        /// Bulk Insert the DepthObs bucket into a sqlite database
        /// </summary>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            // Runs on the inherited SQLiteCon and SQLiteTrans, which must already be set up, for
            // example by the memory-repository constructor. It never commits; committing or
            // rolling back is left to the transaction's owner.
            bool bInserted = false;

            // boundsSDOutOfRange collects names reported by ExtractDoubleNoNulls across every row,
            // so the alarm check after the loop runs once for the whole bucket rather than once
            // per row.
            try
            {
                // Get the bounds arrays for the data values.
                List<String> boundsSDOutOfRange = new List<String>();

                // The command and its parameters are built once. The loop only reassigns parameter
                // values and executes again, so no row builds a new command.
                using (SQLiteCommand ins_cmd = new SQLiteCommand(this.SQLiteCon))
                {
                    // Each parameter name must match a placeholder in the INSERT text set below.
                    SQLiteParameter p_ObsUID = CreateSQLiteParamWithValues(ins_cmd, "@ObsUID", DbType.Int64, false);
                    SQLiteParameter p_SourceUID = CreateSQLiteParamWithValues(ins_cmd, "@SourceUID", DbType.Int64, false);
                    SQLiteParameter p_SourceUIDType = CreateSQLiteParamWithValues(ins_cmd, "@SourceUIDType", DbType.Int64, false);
                    SQLiteParameter p_ParentUID = CreateSQLiteParamWithValues(ins_cmd, "@ParentUID", DbType.Int64, false);
                    SQLiteParameter p_ParentUIDType = CreateSQLiteParamWithValues(ins_cmd, "@ParentUIDType", DbType.Int64, false);
                    SQLiteParameter p_AssocUID = CreateSQLiteParamWithValues(ins_cmd, "@AssocUID", DbType.Int64, false);
                    SQLiteParameter p_TimeStamp = CreateSQLiteParamWithValues(ins_cmd, "@TimeStamp", DbType.DateTime2, false);
                    SQLiteParameter p_TimeStampNanoSeconds = CreateSQLiteParamWithValues(ins_cmd, "@TimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter p_PtpTimeStampNanoSeconds = CreateSQLiteParamWithValues(ins_cmd, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter p_FixNumber = CreateSQLiteParamWithValues(ins_cmd, "@FixNumber", DbType.UInt32, false);
                    SQLiteParameter p_Depth = CreateSQLiteParamWithValues(ins_cmd, "@Depth", DbType.Double, false);
                    SQLiteParameter p_DepthSD = CreateSQLiteParamWithValues(ins_cmd, "@DepthSD", DbType.Double, false);
                    SQLiteParameter p_Valid = CreateSQLiteParamWithValues(ins_cmd, "@DepthValid", DbType.Boolean, false);

                    // Insert statement
                    ins_cmd.CommandText =
                            "INSERT INTO DepthObs (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, " +
                                                      "TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, " +
                                                      "Depth, DepthSD, DepthValid) " +
                            "VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, " +
                                        "@TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, " +
                                        "@Depth, @DepthSD, @DepthValid);";                    
                    
                    // Insert transaction
                    ins_cmd.Transaction = this.SQLiteTrans;

                    // Add parameters
                    ins_cmd.Parameters.Add(p_ObsUID);
                    ins_cmd.Parameters.Add(p_SourceUID);
                    ins_cmd.Parameters.Add(p_SourceUIDType);
                    ins_cmd.Parameters.Add(p_ParentUID);
                    ins_cmd.Parameters.Add(p_ParentUIDType);
                    ins_cmd.Parameters.Add(p_AssocUID);
                    ins_cmd.Parameters.Add(p_TimeStamp);
                    ins_cmd.Parameters.Add(p_TimeStampNanoSeconds);
                    ins_cmd.Parameters.Add(p_PtpTimeStampNanoSeconds);
                    ins_cmd.Parameters.Add(p_FixNumber);
                    ins_cmd.Parameters.Add(p_Depth);
                    ins_cmd.Parameters.Add(p_DepthSD);
                    ins_cmd.Parameters.Add(p_Valid);

                    // The foreach casts every element of DataBuffer to DepthObs. Any other element
                    // type throws InvalidCastException, leaving the earlier rows executed inside
                    // the uncommitted transaction.
                    foreach(DepthObs depthObs in bucket.DataBuffer)
                    {
                        p_ObsUID.Value = ExtractUIDValueNoNulls(depthObs.ObsUID);
                        p_SourceUID.Value = ExtractUIDValueNoNulls(depthObs.SourceUID);
                        p_SourceUIDType.Value = ExtractUIDTypeNoNulls(depthObs.SourceUID);
                        p_ParentUID.Value = ExtractUIDValueAllowingNulls(depthObs.ParentUID);
                        p_ParentUIDType.Value = ExtractUIDTypeAllowingNulls(depthObs.ParentUID);
                        p_AssocUID.Value = ExtractUIDValueAllowingNulls(depthObs.AssocUID);
                        p_TimeStampNanoSeconds.Value = depthObs.TimeStamp.Ticks;
                        p_FixNumber.Value = depthObs.FixNumber;
                        // Depth and SD go through the same bounds helper, each labelled with its
                        // column name, and both report into the shared list.
                        p_Depth.Value = ExtractDoubleNoNulls(depthObs.Depth, "Depth", boundsSDOutOfRange);
                        p_DepthSD.Value = ExtractDoubleNoNulls(depthObs.SD, "DepthSD", boundsSDOutOfRange);
                        p_Valid.Value = depthObs.Valid;
                        ins_cmd.ExecuteNonQuery();
                    }
                    // Reached only after every row has executed. An empty bucket still returns
                    // true with nothing inserted.
                    bInserted = true;
                }

                // Raise alarms if overall bounds were exceeded.
                this.CheckWhetherToRaiseCheckBoundsAlarm(bucket, boundsSDOutOfRange);
            }
            catch (Exception ex)
            {
                bInserted = false;
                Trace.WriteLine(ex.ToString());
                // The exception is written to the trace and rethrown, so the method either returns
                // true or throws; a false result never reaches the caller.
                throw ex;
            }

            return bInserted;
        }

        /// <summary>
        /// Read the DepthObs table from a SQLite database.
        /// </summary>
        private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository,
                                   bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // Return value
            int nReturn = 0;

            // The offset to keep track of what's already been sent
            int offset = 0;

            // See how many items have been supplied to this method.
            if (RetrievedData != null) offset = RetrievedData.Count;

            // Opens a read-only connection through the base helper and follows the same batching
            // and counting rules as the server reader. offset again excludes items carried over in
            // RetrievedData.
            try
            {
                // Use base class method to create the connection
                using (SQLiteConnection con = SQLiteCon = GetConnection(this.Repository, true, SQLiteDatabaseOptions.fReadOnly))
                {
                    // Create the command for SQL queries
                    SQLiteCmd = new SQLiteCommand(SQLiteCon);
                    List<DataItemType> DataType = new List<DataItemType>();
                    DataType.Add(DataItemType.DepthObs);

                    // Set Command properties
                    if (SQLiteCon != null && SQLiteCmd != null)
                    {
                        SQLiteCmd.CommandType = CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;

                        // Execute the command.
                        SQLiteReader = SQLiteCmd.ExecuteReader();

                        // Read the rows.
                        if (SQLiteReader.HasRows)
                        {
                            // The list of data items being returned
                            if (RetrievedData == null) RetrievedData = new List<ILoggerDataItem>();
                            // As in the server reader, column information is fetched once and
                            // shared by every extractor call in the loop.
                            Dictionary<String, String> colInfo = this.GetRetrievedSQLiteDataColumnInfo();
                            DataItem retrievedDataItem = new DataItem();
                            // The SQLite item extractor fills StoreTime with the row's record
                            // time, the wrapped item's world time.
                            CommonTime StoreTime = CommonTime.MinValue;
                            while (SQLiteReader.Read())
                            {
                                // Refills the shared DataItem in place for this row and returns its
                                // store time, as the server version does.
                                this.ExtractSQLiteRecordsDataItem(retrievedDataItem, bReducedSet, colInfo, out StoreTime);
                                try
                                {
                                    // Now extract the DepthObs
                                    double nDepth = this.ExtractSQLiteRecordsDataValue("Depth", 0.0D, bReducedSet, colInfo);
                                    double nDepthSD = this.ExtractSQLiteRecordsDataValue("DepthSD", 0.0D, bReducedSet, colInfo);
                                    bool bValid = this.ExtractSQLiteRecordsDataValue("DepthValid", false, bReducedSet, colInfo);
                                    DepthObsUID DepthObsUid = null;
                                    if (retrievedDataItem.ObsUID != null)
                                    {
                                        DepthObsUid = new DepthObsUID(retrievedDataItem.ObsUID.Value);
                                    }
                                    else
                                    {
                                        DepthObsUid = new DepthObsUID();
                                    }
                                    DepthObs DepthObsValue = new DepthObs(DepthObsUid, retrievedDataItem.SourceUID,
                                                                          retrievedDataItem.ParentUID,
                                                                          retrievedDataItem.AssocUID,
                                                                          retrievedDataItem.TimeStamp,
                                                                          nDepth, bValid);

                                    if (DepthObsValue != null)
                                    {
                                        DepthObsValue.SD = nDepthSD;
                                        DepthObsValue.FixNumber = retrievedDataItem.FixNumber;
                                    }

                                    // Return the new listing of events
                                    RetrievedData.Add(new LoggerDataItem(DepthObsValue, StoreTime));
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log(ex, "[LOG]:[DOL] Unexpected exception thrown when extracting obs data.", 51471);
                                }

                                // Fire the received event?
                                if (this.RxDataHandler != null &&
                                    RetMethod == eDataRetrievalMethod.Buffered &&
                                    RetrievedData.Count == nBufferSize)
                                {
                                    // Same exact-size batch rule as the server reader: fire the
                                    // batch, count its new items, then start a fresh list with
                                    // offset reset.
                                    this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataType, false));
                                    nReturn += RetrievedData.Count - offset;
                                    RetrievedData = new List<ILoggerDataItem>();
                                    offset = 0;
                                }
                            }
                        }

                        // Close the reader.
                        SQLiteReader.Close();
                    }

                    // Fire the data retrieved event if last repository if this is asked for.
                    if (this.RxDataHandler != null)
                    {
                        // The final event fires only for the last repository. Otherwise the
                        // partial list returns to the caller by reference.
                        if (bLastRepository) this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataType, true));
						                        if (RetrievedData != null) nReturn += RetrievedData.Count - offset;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[DOL] Unexpected exception thrown when reading data.", 51472);
            }
            // The using block has disposed the read-only connection on every path, including
            // exceptions caught above, before the count is returned.
            return nReturn;
        }
        #endregion
    }
}
