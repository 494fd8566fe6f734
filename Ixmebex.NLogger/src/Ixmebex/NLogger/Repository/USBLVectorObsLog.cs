/*
 * Stores USBL vector observations in the USBLVectorObs table and reads them back as logger data
 * items. ReadData picks the SQL Server or SQLite reader by RepositoryType. Each reader runs the
 * given SELECT, fills a shared DataItem header per row, adds the observation columns, and appends
 * a LoggerDataItem to the caller's list. In real-time mode, full buffers are handed to
 * RxDataHandler, and a final event is raised once the last repository has been read.
 * SQLiteBulkInsert writes a whole bucket through one reused parameterised INSERT on the connection
 * and transaction given to the second constructor. The connection, command and reader fields are
 * reassigned by every read, so reads running at the same time on one instance would share them.
 */
namespace Ixmebex.NLogger.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Data.SQLite;
    using System.Diagnostics;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Helpers;
    using Ixmebex.Observations;
    using Ixmebex.UID;

    /// <summary>
    /// The USBLVectorObs log.
    /// </summary>
    [Serializable]
    internal class USBLVectorObsLog : DataItemLog
    {
        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="USBLVectorObsLog"/> class.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="receivedDataHandler">The received data handler.</param>
        public USBLVectorObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler) : base(repository)
        {
            // When attached to one repository it doesn't really make sense to attach to multiple repositories and
            // have interleaved subscriptions (and speed isn't of the essence), so insist on a single repository only.
            if (receivedDataHandler != null)
            {
                // Only a non-null handler is subscribed; the readers raise both their batch events
                // and their final event through RxDataHandler.
                this.RxDataHandler.SubscribeTo(receivedDataHandler, 0);
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="USBLVectorObsLog"/> class.
        /// </summary>
        /// <param name="sqliteCon">The native database connection to use.</param>
        /// <param name="sqliteTran">The native database transaction to use, this can be null.</param>
        public USBLVectorObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran) : base(sqliteCon, sqliteTran)
        {
        }

        #endregion Constructors

        #region Methods

        #region DataRetrieval Methods

        /// <summary>
        /// Reads the data.
        /// </summary>
        /// <param name="sSQL">The SQL.</param>
        /// <param name="RetMethod">The retrieval method to use, if realtime or playback</param>
        /// <param name="nBufferSize">Size of the playback buffer.</param>
        /// <param name="bLastRepository">For realtime we need to know whether this repository is the last database to read</param>
        /// <param name="bReducedSet">Whether to extract all elements or just the reduced set (for local extract)</param>
        /// <param name="RetrievedData">The retrieved dataset, if available</param>
        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // Dispatches on RepositoryType; any other type leaves the count at 0 and RetrievedData
            // untouched. Both readers catch and log their own errors, and anything that escapes
            // them is logged here instead of being passed on, so callers always get a count back.
            int nRetrievedData = 0;

            try
            {
                if (this.RepositoryType == eRepositoryType.SQLServer)
                {
                    nRetrievedData = this.ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
                else if (this.RepositoryType == eRepositoryType.SQLite)
                {
                    nRetrievedData = this.ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[UVOL] Unexpected exception thrown when reading data.", 51625);
            }

            return nRetrievedData;
        }

        #endregion DataRetrieval Methods

        /// <summary>
        /// Generates the SQL statement.
        /// </summary>
        /// <returns>The generated SQL select</returns>
        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            // Hands the table name USBLVectorObs to the base builder; it must match the table that
            // SQLiteBulkInsert writes and the column names the readers extract.
            return this.GenerateSQLStatement("USBLVectorObs", Sources, Parents, Associations, DataLimits, CumulativeDataCount);
        }

        /// <summary>
        /// Generates the count SQL statement.
        /// </summary>
        /// <returns>The generated SQL count</returns>
        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            // Same table name as GenerateSQLStatement, so the count covers exactly the rows that
            // the select would return.
            return this.GenerateCountSQLStatement("USBLVectorObs", Sources, Parents, Associations, DataLimits);
        }

        #region ReadDataMethods

        /// <summary>
        /// Reads the observations data from the repository.
        /// </summary>
        /// <param name="sSQL">The SQL.</param>
        /// <param name="RetMethod">The data retrieval method.</param>
        /// <param name="nBufferSize">The buffer size of the retrieved data.</param>
        /// <param name="bLastRepository">Whether this is the last repository to retrieve data from</param>
        /// <param name="bReducedSet">Whether to extract all elements or just the reduced set (for local extract or real-time)</param>
        /// <param name="RetrievedData">The retrieved data</param>
        private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // Returns only the number of rows this call added: nExistingDataCount records the
            // items the caller already held so they are subtracted. Example with 3 items passed
            // in, nBufferSize 10, real time and 21 rows: the first flush comes after 7 rows and
            // adds 10-3=7. The list is then replaced and the baseline reset to 0, so the next
            // flush adds 10. The last 4 rows are added at the end, giving 21.
            int nRetrievedData = 0;
            int nExistingDataCount = 0;

            if (RetrievedData != null)
            {
                nExistingDataCount = RetrievedData.Count;
            }

            try
            {
                // The new connection is stored in the Connection field and disposed when the block
                // ends, even on an exception; the field still refers to the disposed instance
                // afterwards.
                using (Connection = new SqlConnection(this.ConnectionString))
                {
                    this.Command = new SqlCommand();
                    if (this.Connection != null && this.Command != null)
                    {
                        this.Command.Connection = this.Connection;
                        this.Command.CommandType = CommandType.Text;
                        this.Command.CommandText = sSQL;
                        // SqlCommand timeouts are in seconds. A query that runs longer throws, the
                        // outer catch logs it, and any count already gathered by flushes is
                        // returned.
                        this.Command.CommandTimeout = 60;

                        // Set the types of data we have retrieved for the Raising handler
                        List<DataItemType> RetrievedTypes = new List<DataItemType>();
                        // Passed with every event so consumers know that each batch holds only
                        // USBL vector observations.
                        RetrievedTypes.Add(DataItemType.USBLVectorObs);

                        this.Connection.Open();
                        this.Reader = this.Command.ExecuteReader();
                        // Built once per query, after the reader is open, and handed to every
                        // extract call so the helpers can see which columns the SELECT returned
                        // and what their types are.
                        Dictionary<string, string> DictSQLFieldNameType = this.GetRetrievedDataColumnInfo();
                        // One DataItem instance is reused for every row: ExtractRecordsDataItem
                        // fills it, and its fields are read into the new observation before the
                        // next row.
                        DataItem ObsDataItem = new DataItem();
                        // Set per row through the out parameter and stored with each
                        // LoggerDataItem.
                        CommonTime RepoTimeOffset = CommonTime.MinValue;

                        // With no rows, RetrievedData stays exactly as it was passed in, possibly
                        // null.
                        if (this.Reader.HasRows)
                        {
                            if (RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            while (this.Reader.Read())
                            {
                                // Extract the columns Data Item details for the observation frame
                                this.ExtractRecordsDataItem(ObsDataItem, bReducedSet, DictSQLFieldNameType, out RepoTimeOffset);

                                // The header extraction above sits outside this try, so a failure
                                // there ends the whole read through the outer catch. A failure
                                // while building the observation is logged and only that row is
                                // dropped, and the buffer check below still runs.
                                try
                                {
                                    // Extract the columns specific to the observation
                                    double dbKx = this.ExtractRecordsDataValue("Kx", (double)0.0, bReducedSet, DictSQLFieldNameType);
                                    double dbKy = this.ExtractRecordsDataValue("Ky", (double)0.0, bReducedSet, DictSQLFieldNameType);
                                    double dbKz = this.ExtractRecordsDataValue("Kz", (double)0.0, bReducedSet, DictSQLFieldNameType);

                                    // The type of the second argument selects what each extract
                                    // returns; here it is bool, as the three double reads above
                                    // use double.
                                    bool bKxValid = this.ExtractRecordsDataValue("KxValid", false, bReducedSet, DictSQLFieldNameType);
                                    bool bKyValid = this.ExtractRecordsDataValue("KyValid", false, bReducedSet, DictSQLFieldNameType);
                                    bool bKzValid = this.ExtractRecordsDataValue("KzValid", false, bReducedSet, DictSQLFieldNameType);
                                    bool bValid = this.ExtractRecordsDataValue("Valid", false, bReducedSet, DictSQLFieldNameType);

                                    double dbFrequencyHz = this.ExtractRecordsDataValue("FrequencyHz", (double)0.0, bReducedSet, DictSQLFieldNameType);
                                    double dbQBSum = this.ExtractRecordsDataValue("QBSum", (double)0.0, bReducedSet, DictSQLFieldNameType);
                                    // The (byte)0 argument makes the extractor return a byte,
                                    // which is widened into the int that the observation
                                    // constructor takes.
                                    int nGoodSamples = this.ExtractRecordsDataValue("GoodSamples", (byte)0, bReducedSet, DictSQLFieldNameType);
                                    double dbDirectionSD = this.ExtractRecordsDataValue("DirectionSD", (double)0.0, bReducedSet, DictSQLFieldNameType);                                    

                                    // Create the USBLVectorObs UID
                                    USBLVectorObsUID UID = null;

                                    // A row without an ObsUID still yields an observation; its UID
                                    // then comes from the parameterless constructor, not from the
                                    // database.
                                    if (ObsDataItem.ObsUID != null)
                                    {
                                        UID = new USBLVectorObsUID(ObsDataItem.ObsUID.Value);
                                    }
                                    else
                                    {
                                        UID = new USBLVectorObsUID();
                                    }

                                    // And create the Observation and its ILoggerDataItem
                                    USBLVectorObs VectorObs = new USBLVectorObs(UID, ObsDataItem.SourceUID, ObsDataItem.ParentUID, ObsDataItem.AssocUID, ObsDataItem.TimeStamp, dbKx, dbKy, dbKz, bKxValid, bKyValid, bKzValid, dbFrequencyHz, dbQBSum, nGoodSamples, dbDirectionSD);

                                    if (VectorObs != null)
                                    {
                                        // FixNumber is not a constructor argument, so it is copied
                                        // from the header after construction.
                                        VectorObs.FixNumber = ObsDataItem.FixNumber;
                                        RetrievedData.Add(new LoggerDataItem(VectorObs, RepoTimeOffset));
                                    }
                                }
                                catch (Exception e)
                                {
                                    WindowsEvent.Log(e, "[LOG]:[UVOL] Unexpected exception thrown when extracting obs data.", 51624);
                                }

                                // Do we need to raise the real-time handler due to the buffer size of data being requested?
                                if (this.RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize)
                                {
                                    // Fires only when the count equals nBufferSize exactly, and
                                    // only for real-time reads. A caller list already longer than
                                    // nBufferSize therefore reaches no mid-read flush, and all
                                    // rows wait for the end.
                                    this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, RetrievedTypes, false));

                                    // Update the retrieved data counter
                                    nRetrievedData += (RetrievedData.Count - nExistingDataCount);

                                    // Reset the buffer
                                    RetrievedData = new List<ILoggerDataItem>();
                                    // The list is replaced rather than cleared, so the batch just
                                    // fired stays intact for its consumers. Through ref, the
                                    // caller ends up seeing only the items read after the last
                                    // flush.
                                    nExistingDataCount = 0;
                                }
                            }
                        }

                        // Closed once every row has been read, before the final notification is
                        // raised.
                        this.Reader.Close();

                        // Do we need to fire the final arrival of data, when we are describing real-time
                        if (this.RxDataHandler != null)
                        {
                            // We only call this event once we have been through the entire repositories (which are full now apart from the current one). We must call this event, even if we haven't retrieved anything
                            if (bLastRepository)
                            {
                                // Raised with the last flag true and whatever is left in the
                                // buffer, even if nothing was read. When the caller passed null
                                // and no rows came back, that value is null. For earlier
                                // repositories the remainder stays in RetrievedData and returns to
                                // the caller through ref.
                                this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, RetrievedTypes, true));
                            }

                            // Guards the case where the caller passed null and the query returned
                            // no rows, so RetrievedData was never created.
                            if (RetrievedData != null)
                            {
                                // Update the retrieved data counter
                                nRetrievedData += (RetrievedData.Count - nExistingDataCount);
                            }
                        }
                    }

                    this.Connection.Close();
                }
            }
            catch (Exception e)
            {
                // Uses the same event code as the catch in ReadData. Counts from batches already
                // flushed are still returned.
                WindowsEvent.Log(e, "[LOG]:[UVOL] Unexpected exception thrown when reading data.", 51625);
            }

            return nRetrievedData;
        }

        #endregion ReadDataMethods

        #region WriteDataMethods

        /// <summary>
        /// Bulk inserts data into a database repository
        /// </summary>
        /// <param name="bucket">The data to write to the repository</param>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            // Writes every item in bucket.DataBuffer as one row, reusing a single INSERT command
            // and setting only the parameter values for each item. It runs inside SQLiteTrans when
            // that is set, and never commits or rolls back itself; whoever owns the transaction
            // decides. A failure is traced and rethrown, so true is the only value ever returned.
            bool bSuccess = false;

            try
            {
                // A list to describe where null values and error conditions were detected when processing the batch
                List<string> nullsAndErrors = new List<string>();

                // Create the Insert command.
                using (SQLiteCommand cmd = new SQLiteCommand(this.SQLiteCon))
                {
                    // Note: It's Ok to use the values NaNs etc, but it's not OK to use Double.MaxValue,Double.Max, Double.MinValue and Double.Min (for double).
                    //       as the sql library complains these are out of bounds, so we can't use these for cleared, error and init values.
                    //       CommonTime doesn't have errors or special codes
                    SQLiteParameter ParamObsUID = this.CreateSQLiteParamWithValues(cmd, "@ObsUID", DbType.Int64, false);
                    // Each parameter is created once with its DbType and reused for every row of
                    // the batch.
                    SQLiteParameter ParamSourceUID = this.CreateSQLiteParamWithValues(cmd, "@SourceUID", DbType.Int64, false);
                    SQLiteParameter ParamSourceUIDType = this.CreateSQLiteParamWithValues(cmd, "@SourceUIDType", DbType.Int64, false);
                    SQLiteParameter ParamParentUID = this.CreateSQLiteParamWithValues(cmd, "@ParentUID", DbType.Int64, false);
                    SQLiteParameter ParamParentUIDType = this.CreateSQLiteParamWithValues(cmd, "@ParentUIDType", DbType.Int64, false);
                    SQLiteParameter ParamAssocUID = this.CreateSQLiteParamWithValues(cmd, "@AssocUID", DbType.Int64, false);
                    SQLiteParameter ParamTimeStamp = this.CreateSQLiteParamWithValues(cmd, "@TimeStamp", DbType.DateTime2, false);
                    SQLiteParameter ParamTimeStampNanoSeconds = this.CreateSQLiteParamWithValues(cmd, "@TimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter ParamPtpTimeStampNanoSeconds = this.CreateSQLiteParamWithValues(cmd, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter ParamFixNumber = this.CreateSQLiteParamWithValues(cmd, "@FixNumber", DbType.UInt32, false);

                    // The observation columns; these names must match both the INSERT text below
                    // and the names the readers extract.
                    SQLiteParameter ParamKx = this.CreateSQLiteParamWithValues(cmd, "@Kx", DbType.Double, false);
                    SQLiteParameter ParamKy = this.CreateSQLiteParamWithValues(cmd, "@Ky", DbType.Double, false);
                    SQLiteParameter ParamKz = this.CreateSQLiteParamWithValues(cmd, "@Kz", DbType.Double, false);
                    SQLiteParameter ParamKxValid = this.CreateSQLiteParamWithValues(cmd, "@KxValid", DbType.Boolean, false);
                    SQLiteParameter ParamKyValid = this.CreateSQLiteParamWithValues(cmd, "@KyValid", DbType.Boolean, false);
                    SQLiteParameter ParamKzValid = this.CreateSQLiteParamWithValues(cmd, "@KzValid", DbType.Boolean, false);
                    SQLiteParameter ParamValid = this.CreateSQLiteParamWithValues(cmd, "@Valid", DbType.Boolean, false);
                    SQLiteParameter ParamFrequencyHz = this.CreateSQLiteParamWithValues(cmd, "@FrequencyHz", DbType.Double, false);
                    SQLiteParameter ParamQBSum = this.CreateSQLiteParamWithValues(cmd, "@QBSum", DbType.Double, false);
                    SQLiteParameter ParamGoodSamples = this.CreateSQLiteParamWithValues(cmd, "@GoodSamples", DbType.Int32, false);
                    SQLiteParameter ParamDirectionSD = this.CreateSQLiteParamWithValues(cmd, "@DirectionSD", DbType.Double, false);

                    // Set the insert query
                    cmd.CommandText = "INSERT INTO USBLVectorObs (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, Kx, Ky, Kz, KxValid, KyValid, KzValid, Valid, FrequencyHz, QBSum, GoodSamples, DirectionSD ) VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, @Kx, @Ky, @Kz, @KxValid, @KyValid, @KzValid, @Valid, @FrequencyHz, @QBSum, @GoodSamples, @DirectionSD);";

                    // Associate the SQLite transaction with this command.
                    cmd.Transaction = this.SQLiteTrans;

                    // Attach the parameters
                    cmd.Parameters.Add(ParamObsUID);
                    // Parameters are bound to the @ placeholders by name, so the order they are
                    // added in does not need to follow the column order.
                    cmd.Parameters.Add(ParamSourceUID);
                    cmd.Parameters.Add(ParamSourceUIDType);
                    cmd.Parameters.Add(ParamParentUID);
                    cmd.Parameters.Add(ParamParentUIDType);
                    cmd.Parameters.Add(ParamAssocUID);
                    cmd.Parameters.Add(ParamTimeStamp);
                    cmd.Parameters.Add(ParamTimeStampNanoSeconds);
                    cmd.Parameters.Add(ParamPtpTimeStampNanoSeconds);
                    cmd.Parameters.Add(ParamFixNumber);

                    // BulkInsert observation specifics:
                    cmd.Parameters.Add(ParamKx);
                    cmd.Parameters.Add(ParamKy);
                    cmd.Parameters.Add(ParamKz);
                    cmd.Parameters.Add(ParamKxValid);
                    cmd.Parameters.Add(ParamKyValid);
                    cmd.Parameters.Add(ParamKzValid);
                    cmd.Parameters.Add(ParamValid);
                    cmd.Parameters.Add(ParamFrequencyHz);
                    cmd.Parameters.Add(ParamQBSum);
                    cmd.Parameters.Add(ParamGoodSamples);
                    cmd.Parameters.Add(ParamDirectionSD);

                    // foreach casts each buffered object to USBLVectorObs. An item of any other
                    // type throws InvalidCastException, which is traced and rethrown, and rows
                    // already executed stay in the uncommitted transaction.
                    foreach (USBLVectorObs obs in bucket.DataBuffer)
                    {
                        // Write Data Item parameters
                        ParamObsUID.Value = ExtractUIDValueNoNulls(obs.ObsUID);
                        // The source UID and its type go through the NoNulls helpers, while the
                        // parent and association UIDs go through the AllowingNulls ones.
                        ParamSourceUID.Value = ExtractUIDValueNoNulls(obs.SourceUID);
                        ParamSourceUIDType.Value = ExtractUIDTypeNoNulls(obs.SourceUID);
                        ParamParentUID.Value = ExtractUIDValueAllowingNulls(obs.ParentUID);
                        ParamParentUIDType.Value = ExtractUIDTypeAllowingNulls(obs.ParentUID);
                        ParamAssocUID.Value = ExtractUIDValueAllowingNulls(obs.AssocUID);
                        ParamTimeStampNanoSeconds.Value = obs.TimeStamp.Ticks;
                        ParamFixNumber.Value = obs.FixNumber;

                        // Write the observation specific parameters
                        ParamKx.Value = ExtractDoubleNoNulls(obs.Jx, "Jx", nullsAndErrors);
                        // Each double goes through ExtractDoubleNoNulls with a field label and the
                        // shared nullsAndErrors list, so problems from the whole batch are
                        // gathered in one list that is checked after the loop.
                        ParamKy.Value = ExtractDoubleNoNulls(obs.Jy, "Jy", nullsAndErrors);
                        ParamKz.Value = ExtractDoubleNoNulls(obs.Jz, "Jz", nullsAndErrors);
                        ParamKxValid.Value = obs.JxJyJz.ValidArray[0];
                        ParamKyValid.Value = obs.JxJyJz.ValidArray[1];
                        ParamKzValid.Value = obs.JxJyJz.ValidArray[2];
                        ParamValid.Value = obs.JxJyValid;
                        ParamFrequencyHz.Value = ExtractDoubleNoNulls(obs.FrequencyHz, "FrequencyHz", nullsAndErrors);
                        ParamQBSum.Value = ExtractDoubleNoNulls(obs.QJSum, "QBSum", nullsAndErrors);
                        ParamGoodSamples.Value = obs.GoodSamples;
                        ParamDirectionSD.Value = ExtractDoubleNoNulls(obs.DirectionSD, "DirectionSD", nullsAndErrors);

                        // Write the command
                        cmd.ExecuteNonQuery();
                    }

                    // Set only after every item in the bucket has been executed without an
                    // exception.
                    bSuccess = true;
                }

                // Check to see whether we need to raise an alert about the nulls observed
                this.CheckWhetherToRaiseCheckBoundsAlarm(bucket, nullsAndErrors);
            }
            catch (Exception e)
            {
                bSuccess = false;
                // The full exception, with its original stack trace, goes to Trace first. throw
                // (e) then restarts the stack trace at this method, so callers see this method as
                // the origin.
                Trace.WriteLine(e.ToString());
                throw (e);
            }

            return bSuccess;
        }

        #endregion WriteDataMethods

        #region Local GetData
        #region SQLiteReading

        /// <summary>
        /// Reads the observations data from the repository.
        /// </summary>
        /// <param name="sSQL">The SQL.</param>
        /// <param name="RetMethod">The data retrieval method.</param>
        /// <param name="nBufferSize">The buffer size of the retrieved data.</param>
        /// <param name="bLastRepository">Whether this is the last repository to retrieve data from</param>
        /// <param name="bReducedSet">Whether to extract all elements or just the reduced set (for local extract or real-time)</param>
        /// <param name="RetrievedData">The retrieved data</param>
        private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // Follows ReadSQLServerData step for step, with the same buffering, flushing, counting
            // and final event. The differences are that the connection comes from GetConnection
            // for Repository and rows are read through the SQLite extract helpers, which give
            // each item its row's record time.
            int nRetrievedData = 0;
            int nExistingDataCount = 0;

            if (RetrievedData != null)
            {
                nExistingDataCount = RetrievedData.Count;
            }

            try
            {
                // The connection is stored in the SQLiteCon field, the same field SQLiteBulkInsert
                // uses, and disposed when the block ends; the field still refers to it afterwards.
                using (this.SQLiteCon = this.GetConnection(this.Repository, true))
                {
                    this.SQLiteCmd = this.SQLiteCon.CreateCommand();

                    if (this.SQLiteCon != null && this.SQLiteCmd != null)
                    {
                        this.SQLiteCmd.CommandType = System.Data.CommandType.Text;
                        // No CommandTimeout is set here, unlike the SQL Server path, so the
                        // SQLiteCommand default applies.
                        this.SQLiteCmd.CommandText = sSQL;

                        // Set the types of data we have retrieved for the Raising handler
                        List<DataItemType> RetrievedTypes = new List<DataItemType>();
                        // Sent with every event so consumers know that each batch holds only USBL
                        // vector observations.
                        RetrievedTypes.Add(DataItemType.USBLVectorObs);

                        this.SQLiteReader = this.SQLiteCmd.ExecuteReader();
                        // Built once per query and handed to every extract call below, as in the
                        // SQL Server path.
                        Dictionary<string, string> DictSQLFieldNameType = this.GetRetrievedSQLiteDataColumnInfo();
                        DataItem obj = new DataItem();
                        CommonTime RepoTimeOffset = CommonTime.MinValue;        // Not used and not required for local GetData, only for distributed systems

                        // With no rows, RetrievedData stays as it was passed in, possibly null.
                        if (this.SQLiteReader.HasRows)
                        {
                            if (RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            while (this.SQLiteReader.Read())
                            {
                                // Extract the columns Data Item details for the observation frame
                                this.ExtractSQLiteRecordsDataItem(obj, bReducedSet, DictSQLFieldNameType, out RepoTimeOffset);

                                // The header extraction above is outside this try, so a failure
                                // there ends the read through the outer catch. A failure here only
                                // drops this row.
                                try
                                {
                                    // Extract the columns specific to the observation
                                    double dbKx = this.ExtractSQLiteRecordsDataValue("Kx", (double)0.0, bReducedSet, DictSQLFieldNameType);
                                    double dbKy = this.ExtractSQLiteRecordsDataValue("Ky", (double)0.0, bReducedSet, DictSQLFieldNameType);
                                    double dbKz = this.ExtractSQLiteRecordsDataValue("Kz", (double)0.0, bReducedSet, DictSQLFieldNameType);

                                    bool bKxValid = this.ExtractSQLiteRecordsDataValue("KxValid", false, bReducedSet, DictSQLFieldNameType);
                                    bool bKyValid = this.ExtractSQLiteRecordsDataValue("KyValid", false, bReducedSet, DictSQLFieldNameType);
                                    bool bKzValid = this.ExtractSQLiteRecordsDataValue("KzValid", false, bReducedSet, DictSQLFieldNameType);
                                    bool bValid = this.ExtractSQLiteRecordsDataValue("Valid", false, bReducedSet, DictSQLFieldNameType);

                                    double dbFrequencyHz = this.ExtractSQLiteRecordsDataValue("FrequencyHz", (double)0.0, bReducedSet, DictSQLFieldNameType);
                                    double dbQBSum = this.ExtractSQLiteRecordsDataValue("QBSum", (double)0.0, bReducedSet, DictSQLFieldNameType);
                                    // The (byte)0 argument makes the extractor return a byte,
                                    // which is widened to int.
                                    int nGoodSamples = this.ExtractSQLiteRecordsDataValue("GoodSamples", (byte)0, bReducedSet, DictSQLFieldNameType);
                                    double dbDirectionSD = this.ExtractSQLiteRecordsDataValue("DirectionSD", (double)0.0, bReducedSet, DictSQLFieldNameType);
                                    
                                    // Create the USBLVectorObs UID
                                    USBLVectorObsUID UID = null;

                                    // A row without an ObsUID gets a UID from the parameterless
                                    // constructor.
                                    if (obj.ObsUID != null)
                                    {
                                        UID = new USBLVectorObsUID(obj.ObsUID.Value);
                                    }
                                    else
                                    {
                                        UID = new USBLVectorObsUID();
                                    }

                                    // And create the Observation and its ILoggerDataItem
                                    USBLVectorObs VectorObs = new USBLVectorObs(UID, obj.SourceUID, obj.ParentUID, obj.AssocUID, obj.TimeStamp, dbKx, dbKy, dbKz, bKxValid, bKyValid, bKzValid, dbFrequencyHz, dbQBSum, nGoodSamples, dbDirectionSD);

                                    if (VectorObs != null)
                                    {
                                        // FixNumber is copied separately because the constructor
                                        // does not take it.
                                        VectorObs.FixNumber = obj.FixNumber;
                                        RetrievedData.Add(new LoggerDataItem(VectorObs, RepoTimeOffset));
                                    }
                                }
                                catch (Exception e)
                                {
                                    WindowsEvent.Log(e, "[LOG]:[UVOL] Unexpected exception thrown when extracting obs data.", 51624);
                                }

                                // Do we need to raise the real-time handler due to the buffer size of data being requested?
                                if (this.RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize)
                                {
                                    // Fires only for real-time reads whose count equals
                                    // nBufferSize exactly, passing the same list object the
                                    // caller's items were in.
                                    this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, RetrievedTypes, false));

                                    // Update the retrieved data counter
                                    nRetrievedData += (RetrievedData.Count - nExistingDataCount);

                                    // Reset the buffer
                                    RetrievedData = new List<ILoggerDataItem>();
                                    // Replacing the list keeps the fired batch intact, and through
                                    // ref the caller is left with only the items read after the
                                    // last flush.
                                    nExistingDataCount = 0;
                                }
                            }
                        }

                        // Closed once every row has been read and before the final event is
                        // raised.
                        this.SQLiteReader.Close();

                        // Do we need to fire the final arrival of data, when we are describing real-time
                        if (this.RxDataHandler != null)
                        {
                            // We only call this event once we have been through the entire repositories (which are full now apart from the current one). We must call this event, even if we haven't retrieved anything
                            if (bLastRepository)
                            {
                                // Raised on the last repository even if nothing was read; the list
                                // passed is null when the caller passed null and no rows came
                                // back.
                                this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, RetrievedTypes, true));
                            }

                            // Guards the null list left when no rows were returned and the caller
                            // passed null.
                            if (RetrievedData != null)
                            {
                                // Update the retrieved data counter
                                nRetrievedData += (RetrievedData.Count - nExistingDataCount);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Logs with the same event code as ReadData, and the count from batches already
                // flushed is still returned.
                WindowsEvent.Log(e, "[LOG]:[UVOL] Unexpected exception thrown when reading data.", 51625);
            }

            return nRetrievedData;
        }

        #endregion SQLiteReading
        #endregion Local GetData
        #endregion Methods
    }
}
