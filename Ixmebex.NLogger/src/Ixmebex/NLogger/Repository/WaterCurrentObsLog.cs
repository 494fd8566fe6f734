/*
 * Reads water-current observations from a SQL Server or SQLite repository, and writes batches of
 * them into SQLite. Each row maps to one observation that holds three beams of amplitude, velocity
 * and standard deviation. ReadData picks a reader by repository type. Both readers run a query
 * built by the shared statement generators, rebuild each row into an observation and append it to
 * a list owned by the caller. When a listener is subscribed and streaming is requested, each full
 * batch is handed to the listener and replaced by a fresh list, and the last repository sends a
 * closing event. Bulk insert reuses one parameterised command for every sample, inside the
 * connection and transaction given to the second constructor.
 */
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.Helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Log for the WaterCurrentObs table. The base class DataItemLog provides the connection,
    /// command and reader fields, the column extraction helpers and the RxDataHandler event used
    /// for streaming.
    /// </summary>
    [Serializable]
    class WaterCurrentObsLog : DataItemLog
    {
        /// <summary>
        /// Constructor used for reading. A null handler is allowed and leaves the log without a
        /// subscriber. In that case reads never stream batches, and both readers return a count of
        /// zero because their counting happens only inside the handler checks.
        /// </summary>
        public WaterCurrentObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler) : base(repository)
        {
            if (receivedDataHandler != null)
                RxDataHandler.SubscribeTo(receivedDataHandler);
        }

        /// <summary>
        /// Constructor used for writing. SQLiteBulkInsert runs its inserts on this connection and
        /// transaction. Nothing in this class commits or rolls back the transaction, so that stays
        /// with whoever supplied it.
        /// </summary>
        public WaterCurrentObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran) : base(sqliteCon, sqliteTran) { }

        /// <summary>
        /// Returns the number of items this call counted for the listener. Repository types other
        /// than MSSQLServer and SQLite match neither branch and return 0. RetrievedData is passed
        /// by ref because the readers may create it when it is null and replace it after each
        /// streamed batch.
        /// </summary>
        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nCount = 0;
            try
            {
                if (RepositoryType == eRepositoryType.SQLServer)
                    nCount = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                else if (RepositoryType == eRepositoryType.SQLite)
                    nCount = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData); 

            }
            catch (Exception ex) { WindowsEvent.Log(ex, "[LOG]:[AOL] Unexpected exception thrown when reading data.", 51435); }

            return nCount;
        }

        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, 
                                                    List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            // Only the table name is specific to this log; the sources, parents, associations,
            // limits and cumulative count go unchanged to the shared overload.
            return GenerateSQLStatement("WaterCurrentObs", Sources, Parents, Associations, DataLimits, CumulativeDataCount);            
        }

        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents,
                                                        List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            // Uses the same table name and filters as GenerateSQLStatement, but passes no
            // CumulativeDataCount.
            return GenerateCountSQLStatement("WaterCurrentObs", Sources, Parents, Associations, DataLimits);
        }

        /// <summary>
        /// Reads rows from SQL Server into RetrievedData. Returns the count of new items from full
        /// streamed batches plus the final remainder.
        /// </summary>
        private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, 
                                      bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nCount = 0;
            // Baseline of items already in the list from earlier repositories, so only rows added
            // by this call are counted. Example: entering with 30 items and a buffer size of 100,
            // the first batch fires after 70 rows and adds 70 to the count, not 100.
            int nLocalRetrievedDataCount = 0;

            if (RetrievedData != null)
                nLocalRetrievedDataCount = RetrievedData.Count;

            try
            {
                // The connection is kept in the inherited Connection field and disposed when this
                // block ends. Command and Reader are also kept in fields rather than locals.
                using (Connection = new System.Data.SqlClient.SqlConnection(ConnectionString))
                {
                    Command = new System.Data.SqlClient.SqlCommand();
                    if (Connection != null && Command != null)
                    {
                        Command.Connection = Connection;
                        Command.CommandType = CommandType.Text;
                        Command.CommandText = sSQL;
                        // Seconds allowed for the query before SqlClient raises a timeout. The
                        // timeout lands in the outer catch, which returns the count reached so
                        // far.
                        Command.CommandTimeout = 60;
                                                
                        // Tells listeners which data type an event carries; the same list goes
                        // with every batch and with the closing event.
                        List<DataItemType> RequestedTypes = new List<DataItemType>();
                        RequestedTypes.Add(DataItemType.WaterCurrentObs);       

                        Connection.Open();
                        Reader = Command.ExecuteReader();
                        // With no rows, a RetrievedData that was passed in as null stays null.
                        if (Reader.HasRows)
                        {
                            if (RetrievedData == null) RetrievedData = new List<ILoggerDataItem>();

                            Dictionary<string,string> ColumnInfo = GetRetrievedDataColumnInfo();
                            // One DataItem is reused for every row. It is refilled from the
                            // current row by ExtractRecordsDataItem before its UIDs, timestamp and
                            // fix number are copied into the new observation.
                            DataItem DataItem = new DataItem();
                            
                            CommonTime TimeMark = CommonTime.MinValue;
                            while (Reader.Read())              
                            {
                                // Also yields TimeMark, which is stored beside the observation in
                                // its LoggerDataItem.
                                ExtractRecordsDataItem(DataItem, bReducedSet, ColumnInfo, out TimeMark, DataItemType.UnknownDataItemType);

                                // A failure anywhere in this block is logged and that row is
                                // skipped, so only fully built rows reach the list; the loop then
                                // continues to the batch check.
                                try
                                {
                                    // The second argument is the default value and also fixes the
                                    // generic return type, so each literal must match its target:
                                    // false for bool, 0 for int, (byte)0 for byte columns and 0.0
                                    // for double.
                                    bool bValid = ExtractRecordsDataValue("Valid", false, bReducedSet, ColumnInfo);
                                    bool bAvailble = ExtractRecordsDataValue("Available", false, bReducedSet, ColumnInfo);
                                    int nAge = ExtractRecordsDataValue("Age", 0, bReducedSet, ColumnInfo);
                                    byte nNumberOfSamples = ExtractRecordsDataValue("NumberOfSamples", (byte)0, bReducedSet, ColumnInfo);
                                    byte nAmplitude1 = ExtractRecordsDataValue("Amplitude1", (byte)0, bReducedSet, ColumnInfo);
                                    byte nAmplitude2 = ExtractRecordsDataValue("Amplitude2", (byte)0, bReducedSet, ColumnInfo);
                                    byte nAmplitude3 = ExtractRecordsDataValue("Amplitude3", (byte)0, bReducedSet, ColumnInfo);
                                    double fVelocity1 = ExtractRecordsDataValue("Velocity1", 0.0, bReducedSet, ColumnInfo);
                                    double fVelocity2 = ExtractRecordsDataValue("Velocity2", 0.0, bReducedSet, ColumnInfo);
                                    double fVelocity3 = ExtractRecordsDataValue("Velocity3", 0.0, bReducedSet, ColumnInfo);
                                    double fStdDev1 = ExtractRecordsDataValue("StdDev1", 0.0, bReducedSet, ColumnInfo);
                                    double fStdDev2 = ExtractRecordsDataValue("StdDev2", 0.0, bReducedSet, ColumnInfo);
                                    double fStdDev3 = ExtractRecordsDataValue("StdDev3", 0.0, bReducedSet, ColumnInfo);
                                    
                                    // A row without an ObsUID still produces an observation, using
                                    // a UID built by the parameterless constructor.
                                    WaterCurrentObsUID UID = null;
                                    if (DataItem.ObsUID != null)
                                        UID = new WaterCurrentObsUID(DataItem.ObsUID.Value);
                                    else
                                        UID = new WaterCurrentObsUID();

                                    WaterCurrentObs Sample = new WaterCurrentObs(UID, DataItem.SourceUID, DataItem.ParentUID, DataItem.AssocUID, DataItem.TimeStamp);
                                    if (Sample != null)
                                    {
                                        // The three beams go in order 1, 2, 3. SQLiteBulkInsert
                                        // reads them back as Current[0], Current[1] and
                                        // Current[2], so reordering them here would swap beams on
                                        // a write-then-read round trip.
                                        WaterCurrentSensorDataCollection WaterCurrentSensorDataCollection = new WaterCurrentSensorDataCollection(
                                                                                                               new WaterCurrentSensorData[]
                                                                                                               {
                                                                                                                  new WaterCurrentSensorData(nAmplitude1, fVelocity1, fStdDev1),
                                                                                                                  new WaterCurrentSensorData(nAmplitude2, fVelocity2, fStdDev2),
                                                                                                                  new WaterCurrentSensorData(nAmplitude3, fVelocity3, fStdDev3)
                                                                                                               }, bValid); 
                                        WaterCurrentSensorDataCollection.Available = bAvailble;
                                        WaterCurrentSensorDataCollection.Valid = bValid;
                                        WaterCurrentSensorDataCollection.NumberOfSamples = nNumberOfSamples;
                                        WaterCurrentSensorDataCollection.Age = nAge;

                                        Sample.WaterCurrentSensorDataCollection = WaterCurrentSensorDataCollection;

                                        Sample.FixNumber = DataItem.FixNumber;

                                        RetrievedData.Add(new LoggerDataItem(Sample, TimeMark));
                                    }
                                }
                                catch (Exception ex) { WindowsEvent.Log(ex, "[LOG]:[AOL] Unexpected exception thrown when extracting obs data.", 51434); }
                                
                                // Streaming happens only with a subscriber and StreamAsynch;
                                // otherwise every row accumulates in a single list.
                                if (RxDataHandler != null)
                                {
                                    if (RetMethod == eDataRetrievalMethod.Buffered)
                                    {
                                        // A batch is sent only when the count exactly equals
                                        // nBufferSize. The check runs after every row, including
                                        // rows that were skipped because extraction failed.
                                        if (RetrievedData.Count == nBufferSize)
                                        {
                                            RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, RequestedTypes, false));
                                            nCount += (RetrievedData.Count - nLocalRetrievedDataCount);
                                            // A new list is created instead of clearing the old
                                            // one, so the list just passed to the event is left
                                            // untouched. The baseline resets to zero because the
                                            // new list holds nothing from earlier repositories.
                                            RetrievedData = new List<ILoggerDataItem>();                                           
                                            nLocalRetrievedDataCount = 0;
                                        }
                                    }
                                }
                            }                             

                        }


                        // The reader is closed before the final event and before the connection
                        // closes.
                        Reader.Close();

                        if (RxDataHandler != null)
                        {
                            // Only the last repository sends the event flagged true. Earlier
                            // repositories leave their remainder in RetrievedData, and the next
                            // repository's read keeps filling that list.
                            if (bLastRepository)
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, RequestedTypes, true));
                   
                            // The remainder is counted only inside the handler check. With no
                            // subscriber the method returns 0, even when rows were added to
                            // RetrievedData.
                            if (RetrievedData != null)
                                nCount += RetrievedData.Count - nLocalRetrievedDataCount;
                        }
                    }

                    Connection.Close();
                }
            }
            catch (Exception ex) { WindowsEvent.Log(ex, "[LOG]:[AOL] Unexpected exception thrown when reading data.", 51435); }

            // After a logged exception, rows added before the failure stay in RetrievedData and
            // the count reached so far is returned.
            return nCount;
        }

        /// <summary>
        /// Inserts every sample in bucket.DataBuffer with one reusable command. Returns true when
        /// every row and the bounds check succeed; any exception is rethrown, so false never
        /// reaches the caller.
        /// </summary>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            bool bRet = false;
            try
            {
                // This list is passed to ExtractDoubleNoNulls for each velocity and spread value,
                // and then to CheckWhetherToRaiseCheckBoundsAlarm. Whatever the loop adds to it is
                // therefore seen by the alarm check.
                List<string> SQLStatements = new List<string>();
                using (SQLiteCommand cmd = new SQLiteCommand(SQLiteCon))
                {
                    // Parameters are created once. Only their Value changes per row, so the
                    // command text and parameter set are the same for every sample.
                    SQLiteParameter pObsUID = CreateSQLiteParamWithValues(cmd, "@ObsUID", DbType.Int64);
                    SQLiteParameter pSourceUID = CreateSQLiteParamWithValues(cmd, "@SourceUID", DbType.Int64);
                    SQLiteParameter pSourceUIDType = CreateSQLiteParamWithValues(cmd, "@SourceUIDType", DbType.Int64);
                    SQLiteParameter pParentUID = CreateSQLiteParamWithValues(cmd, "@ParentUID", DbType.Int64);
                    SQLiteParameter pParentUIDType = CreateSQLiteParamWithValues(cmd, "@ParentUIDType", DbType.Int64);
                    SQLiteParameter pAssocUID = CreateSQLiteParamWithValues(cmd, "@AssocUID", DbType.Int64);
                    SQLiteParameter pTimeStamp = CreateSQLiteParamWithValues(cmd, "@TimeStamp", DbType.DateTime2);
                    SQLiteParameter pTimeStampNanoSeconds = CreateSQLiteParamWithValues(cmd, "@TimeStampNanoSeconds", DbType.Int64);
                    SQLiteParameter pPtpTimeStampNanoSeconds = CreateSQLiteParamWithValues(cmd, "@PtpTimeStampNanoSeconds", DbType.Int64);
                    SQLiteParameter pFixNumber = CreateSQLiteParamWithValues(cmd, "@FixNumber", DbType.UInt32);
                    SQLiteParameter pAvailable = CreateSQLiteParamWithValues(cmd, "@Available", DbType.Double);
                    SQLiteParameter pAge = CreateSQLiteParamWithValues(cmd, "@Age", DbType.Double);
                    SQLiteParameter pNumberOfSamples = CreateSQLiteParamWithValues(cmd, "@NumberOfSamples", DbType.Double);
                    SQLiteParameter pAmplitude1 = CreateSQLiteParamWithValues(cmd, "@Amplitude1", DbType.Int32);
                    SQLiteParameter pVelocity1 = CreateSQLiteParamWithValues(cmd, "@Velocity1", DbType.Double);
                    SQLiteParameter pStdDev1 = CreateSQLiteParamWithValues(cmd, "@StdDev1", DbType.Double);
                    SQLiteParameter pAmplitude2 = CreateSQLiteParamWithValues(cmd, "@Amplitude2", DbType.Int32);
                    SQLiteParameter pVelocity2 = CreateSQLiteParamWithValues(cmd, "@Velocity2", DbType.Double);
                    SQLiteParameter pStdDev2 = CreateSQLiteParamWithValues(cmd, "@StdDev2", DbType.Double);
                    SQLiteParameter pAmplitude3 = CreateSQLiteParamWithValues(cmd, "@Amplitude3", DbType.Int32);
                    SQLiteParameter pVelocity3 = CreateSQLiteParamWithValues(cmd, "@Velocity3", DbType.Double);
                    SQLiteParameter pStdDev3 = CreateSQLiteParamWithValues(cmd, "@StdDev3", DbType.Double);

                    // Every @name in this text is matched to one of the parameters added below.
                    cmd.CommandText = "INSERT INTO WaterCurrentObs (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, Available, Age, NumberOfSamples, Amplitude1, Velocity1, StdDev1, Amplitude2, Velocity2, StdDev2, Amplitude3, Velocity3, StdDev3 ) VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, @Available, @Age, @NumberOfSamples, @Amplitude1, @Velocity1, @StdDev1, @Amplitude2, @Velocity2, @StdDev2, @Amplitude3, @Velocity3, @StdDev3);";

                    // Binds every insert to the supplied transaction, so all rows commit or roll
                    // back together under the control of whoever owns it.
                    cmd.Transaction = SQLiteTrans;
                    cmd.Parameters.Add(pObsUID);
                    cmd.Parameters.Add(pSourceUID);
                    cmd.Parameters.Add(pSourceUIDType);
                    cmd.Parameters.Add(pParentUID);
                    cmd.Parameters.Add(pParentUIDType);
                    cmd.Parameters.Add(pAssocUID);
                    cmd.Parameters.Add(pTimeStamp);
                    cmd.Parameters.Add(pTimeStampNanoSeconds);
                    cmd.Parameters.Add(pPtpTimeStampNanoSeconds);
                    cmd.Parameters.Add(pFixNumber);
                    cmd.Parameters.Add(pAvailable);
                    cmd.Parameters.Add(pAge);
                    cmd.Parameters.Add(pNumberOfSamples);
                    cmd.Parameters.Add(pAmplitude1);
                    cmd.Parameters.Add(pVelocity1);
                    cmd.Parameters.Add(pStdDev1);
                    cmd.Parameters.Add(pAmplitude2);
                    cmd.Parameters.Add(pVelocity2);
                    cmd.Parameters.Add(pStdDev2);
                    cmd.Parameters.Add(pAmplitude3);
                    cmd.Parameters.Add(pVelocity3);
                    cmd.Parameters.Add(pStdDev3);

                    // Every buffer entry is cast to WaterCurrentObs. Any other type raises
                    // InvalidCastException and stops the loop, after earlier rows have already run
                    // in the transaction.
                    foreach (WaterCurrentObs oSample in bucket.DataBuffer)
                    {

                        pObsUID.Value = ExtractUIDValueNoNulls(oSample.ObsUID);
                        pSourceUID.Value = ExtractUIDValueNoNulls(oSample.SourceUID);
                        pSourceUIDType.Value = ExtractUIDTypeNoNulls(oSample.SourceUID);
                        pParentUID.Value = ExtractUIDValueAllowingNulls(oSample.ParentUID);
                        pParentUIDType.Value = ExtractUIDTypeAllowingNulls(oSample.ParentUID);
                        pAssocUID.Value = ExtractUIDValueAllowingNulls(oSample.AssocUID);
                        pTimeStampNanoSeconds.Value = oSample.TimeStamp.Ticks;
                        pFixNumber.Value = oSample.FixNumber;
                        pAvailable.Value = oSample.WaterCurrentSensorDataCollection.Available;
                        pAge.Value = oSample.WaterCurrentSensorDataCollection.Age;
                        pNumberOfSamples.Value = oSample.WaterCurrentSensorDataCollection.NumberOfSamples;
                        // Indexes 0 to 2 correspond to beams 1 to 3 as the readers build them, so
                        // a non-null Current must hold at least three entries. A sample without
                        // readings (a status or no-data reply) has a null Current: its nine beam
                        // columns are written empty, as on SQL Server.
                        if (oSample.WaterCurrentSensorDataCollection.Current != null)
                        {
                            pAmplitude1.Value = oSample.WaterCurrentSensorDataCollection.Current[0].Amplitude;
                            pVelocity1.Value = ExtractDoubleNoNulls(oSample.WaterCurrentSensorDataCollection.Current[0].Velocity, "Velocity1", SQLStatements);
                            pStdDev1.Value = ExtractDoubleNoNulls(oSample.WaterCurrentSensorDataCollection.Current[0].StdDev, "StdDev1", SQLStatements);
                            pAmplitude2.Value = oSample.WaterCurrentSensorDataCollection.Current[1].Amplitude;
                            pVelocity2.Value = ExtractDoubleNoNulls(oSample.WaterCurrentSensorDataCollection.Current[1].Velocity, "Velocity2", SQLStatements);
                            pStdDev2.Value = ExtractDoubleNoNulls(oSample.WaterCurrentSensorDataCollection.Current[1].StdDev, "StdDev2", SQLStatements);
                            pAmplitude3.Value = oSample.WaterCurrentSensorDataCollection.Current[2].Amplitude;
                            pVelocity3.Value = ExtractDoubleNoNulls(oSample.WaterCurrentSensorDataCollection.Current[2].Velocity, "Velocity3", SQLStatements);
                            pStdDev3.Value = ExtractDoubleNoNulls(oSample.WaterCurrentSensorDataCollection.Current[2].StdDev, "StdDev3", SQLStatements);
                        }
                        else
                        {
                            pAmplitude1.Value = pVelocity1.Value = pStdDev1.Value = DBNull.Value;
                            pAmplitude2.Value = pVelocity2.Value = pStdDev2.Value = DBNull.Value;
                            pAmplitude3.Value = pVelocity3.Value = pStdDev3.Value = DBNull.Value;
                        }

                        // Executed once per sample. If a later row fails, the rows already
                        // executed remain in the open transaction for its owner to commit or roll
                        // back.
                        cmd.ExecuteNonQuery();
                    }

                    bRet = true;
                }

                // Runs only after every row has been inserted, with everything the extraction
                // calls collected in SQLStatements.
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, SQLStatements);

            }
            catch (Exception ex)
            {
                bRet = false;

                Trace.WriteLine(ex.ToString());
                // The exception is written to trace and rethrown, so the false set above is never
                // returned.
                throw ex;
            }
            return bRet;
        }

                
        /// <summary>
        /// SQLite version of ReadSQLServerData, with the same batching and counting rules. It
        /// differs in how it connects, in having no command timeout, and in getting no time mark
        /// from its item extractor.
        /// </summary>
        private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, 
                                            bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nCount = 0;
            int nLocalRetrievedDataCount = 0;

            if (RetrievedData != null)
                nLocalRetrievedDataCount = RetrievedData.Count;

            try
            {
                // Opens the repository read-only and stores the connection in the SQLiteCon field,
                // which the using block disposes when reading ends.
                using (SQLiteCon = (SQLiteConnection)GetConnection(this.Repository, true, SQLiteDatabaseOptions.fReadOnly))
                {
                    SQLiteCmd = SQLiteCon.CreateCommand();
                    if (SQLiteCon != null && SQLiteCmd != null)
                    {
                        SQLiteCmd.CommandType = CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;

                        List<DataItemType> RequestedTypes = new List<DataItemType>();
                        RequestedTypes.Add(DataItemType.WaterCurrentObs);

                        SQLiteReader = (SQLiteDataReader)SQLiteCmd.ExecuteReader();
                        // With no rows, a RetrievedData that was passed in as null stays null.
                        if (SQLiteReader.HasRows)
                        {
                            if (RetrievedData == null) RetrievedData = new List<ILoggerDataItem>();

                            Dictionary<string, string> ColumnInfo = GetRetrievedSQLiteDataColumnInfo();
                            DataItem DataItem = new DataItem();

                            // ExtractSQLiteRecordsDataItem sets TimeMark to each row's record
                            // time.
                            CommonTime TimeMark = CommonTime.MinValue;
                            while (SQLiteReader.Read())
                            {
                                ExtractSQLiteRecordsDataItem(DataItem, bReducedSet, ColumnInfo, out TimeMark, DataItemType.UnknownDataItemType);

                                // A failed row is logged and skipped, as in the SQL Server reader,
                                // and the loop moves on to the batch check.
                                try
                                {
                                    bool bValid = ExtractSQLiteRecordsDataValue("Valid", false, bReducedSet, ColumnInfo);
                                    // Available, Age and NumberOfSamples are REAL columns, so they
                                    // are read as doubles and converted.
                                    bool bAvailble = ExtractSQLiteRecordsDataValue("Available", 0.0, bReducedSet, ColumnInfo) != 0;
                                    int nAge = (int)ExtractSQLiteRecordsDataValue("Age", 0.0, bReducedSet, ColumnInfo);
                                    byte nNumberOfSamples = (byte)ExtractSQLiteRecordsDataValue("NumberOfSamples", 0.0, bReducedSet, ColumnInfo);
                                    byte nAmplitude1 = ExtractSQLiteRecordsDataValue("Amplitude1", (byte)0, bReducedSet, ColumnInfo);
                                    byte nAmplitude2 = ExtractSQLiteRecordsDataValue("Amplitude2", (byte)0, bReducedSet, ColumnInfo);
                                    byte nAmplitude3 = ExtractSQLiteRecordsDataValue("Amplitude3", (byte)0, bReducedSet, ColumnInfo);
                                    double fVelocity1 = ExtractSQLiteRecordsDataValue("Velocity1", 0.0, bReducedSet, ColumnInfo);
                                    double fVelocity2 = ExtractSQLiteRecordsDataValue("Velocity2", 0.0, bReducedSet, ColumnInfo);
                                    double fVelocity3 = ExtractSQLiteRecordsDataValue("Velocity3", 0.0, bReducedSet, ColumnInfo);
                                    double fStdDev1 = ExtractSQLiteRecordsDataValue("StdDev1", 0.0, bReducedSet, ColumnInfo);
                                    double fStdDev2 = ExtractSQLiteRecordsDataValue("StdDev2", 0.0, bReducedSet, ColumnInfo);
                                    double fStdDev3 = ExtractSQLiteRecordsDataValue("StdDev3", 0.0, bReducedSet, ColumnInfo);
                                    
                                    // A row without an ObsUID gets a UID from the parameterless
                                    // constructor.
                                    WaterCurrentObsUID UID = null;
                                    if (DataItem.ObsUID != null)
                                        UID = new WaterCurrentObsUID(DataItem.ObsUID.Value);
                                    else
                                        UID = new WaterCurrentObsUID();

                                    WaterCurrentObs Sample = new WaterCurrentObs(UID, DataItem.SourceUID, DataItem.ParentUID, DataItem.AssocUID, DataItem.TimeStamp);
                                    if (Sample != null)
                                    {
                                        // Beams are kept in order 1, 2, 3 to match the Current
                                        // indexes that SQLiteBulkInsert writes.
                                        WaterCurrentSensorDataCollection WaterCurrentSensorDataCollection = new WaterCurrentSensorDataCollection(
                                                                                                               new WaterCurrentSensorData[]
                                                                                                               {
                                                                                                                  new WaterCurrentSensorData(nAmplitude1, fVelocity1, fStdDev1),
                                                                                                                  new WaterCurrentSensorData(nAmplitude2, fVelocity2, fStdDev2),
                                                                                                                  new WaterCurrentSensorData(nAmplitude3, fVelocity3, fStdDev3)
                                                                                                               }, bValid); 
                                        WaterCurrentSensorDataCollection.Available = bAvailble;
                                        WaterCurrentSensorDataCollection.Valid = bValid;
                                        WaterCurrentSensorDataCollection.NumberOfSamples = nNumberOfSamples;
                                        WaterCurrentSensorDataCollection.Age = nAge;

                                        Sample.WaterCurrentSensorDataCollection = WaterCurrentSensorDataCollection;

                                        Sample.FixNumber = DataItem.FixNumber;

                                        RetrievedData.Add(new LoggerDataItem(Sample, TimeMark));
                                    }
                                }
                                catch (Exception ex) { WindowsEvent.Log(ex, "[LOG]:[AOL] Unexpected exception thrown when extracting obs data.", 51434); }

                                if (RxDataHandler != null)
                                {
                                    if (RetMethod == eDataRetrievalMethod.Buffered)
                                    {
                                        // Same batch rule as the SQL Server reader. Example: with
                                        // a buffer of 100 and an empty starting list, events fire
                                        // after rows 100, 200 and so on, and each adds 100 to the
                                        // count.
                                        if (RetrievedData.Count == nBufferSize)
                                        {
                                            RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, RequestedTypes, false));
                                            nCount += (RetrievedData.Count - nLocalRetrievedDataCount);
                                            // A fresh list leaves the batch just sent untouched;
                                            // the baseline resets because the new list starts
                                            // empty.
                                            RetrievedData = new List<ILoggerDataItem>();
                                            nLocalRetrievedDataCount = 0;
                                        }
                                    }
                                }
                            }
                        }


                        SQLiteReader.Close();

                        if (RxDataHandler != null)
                        {
                            // Only the last repository sends the closing event. It carries a null
                            // list if nothing was read and no list was passed in.
                            if (bLastRepository)
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, RequestedTypes, true));

                            // As in the SQL Server reader, the remainder is counted only when a
                            // handler is subscribed.
                            if (RetrievedData != null)
                                nCount += RetrievedData.Count - nLocalRetrievedDataCount;
                        }
                    }
                }
            }
            catch (Exception ex) { WindowsEvent.Log(ex, "[LOG]:[AOL] Unexpected exception thrown when reading data.", 51435); }


            // Exceptions, including a failed open or query, are logged, and the count reached so
            // far is returned.
            return nCount;
        }
    }
}
