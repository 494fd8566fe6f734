/*
 * Reads velocity observations (X, Y and Z values, each with a validity flag) from a SQL Server or
 * SQLite repository, and writes buffered ones into SQLite. ReadData picks a reader by
 * RepositoryType. Each reader runs the caller's SQL and rebuilds a VelocityObs per row using the
 * inherited extraction helpers. It hands full batches to the RxDataHandler subscriber, and a final
 * batch only when reading the last repository. Connection, Command, Reader, SQLiteCon, SQLiteCmd
 * and SQLiteReader are inherited fields that each read reassigns and disposes. Bulk insert instead
 * writes through the connection and transaction given to the second constructor, and commits
 * nothing itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Diagnostics;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
    // The VelocityObsLog class provides the low-level mechanisms necessary to perform basic inserts and read
    // operations on a Velocity Observation based repository
    [Serializable]
    class VelocityObsLog : DataItemLog
    {
        // ============================
        // === Velocity Obs Log Class ===
        // ============================
        public VelocityObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler)
            : base(repository)
        {
            // If we have a receiver handler that won't get called during reading further down the pipe
            // Of course any such receivers won't get called when writing so take note
            if (receivedDataHandler != null)
                RxDataHandler.SubscribeTo(receivedDataHandler, 0);
        }

        /// <summary>
        /// This constructor serves writing: SQLiteBulkInsert issues its inserts through this
        /// connection and transaction, and no receiver is subscribed here.
        /// </summary>
        public VelocityObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran) :
            base(sqliteCon, sqliteTran)
        {
        }

        // The ReadData method can be used to read data from the logger in a single call
        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // Repository types other than SQLSERVER and SQLITE match neither branch, so 0 is
            // returned and RetrievedData is left untouched.
            int nTotalRetrievedCount = 0;

            try
            {
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    nTotalRetrievedCount = this.ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    nTotalRetrievedCount = this.ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
            }
            catch (Exception ex)
            {
                // If an exception escapes a reader, it is logged with id 51631 and 0 is returned,
                // even if some batches were already fired.
                WindowsEvent.Log(ex, "[LOG]:[VOL] Unexpected exception thrown when reading data.", 51631);
            }

            return nTotalRetrievedCount;
        }

        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            // Supplies the VelocityObs table name to the base builder and passes the filters and
            // CumulativeDataCount through unchanged.
            return GenerateSQLStatement("VelocityObs", Sources, Parents, Associations, DataLimits, CumulativeDataCount);
        }

        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            // Uses the same table name as GenerateSQLStatement, so the count query and the data
            // query address the same table.
            return GenerateCountSQLStatement("VelocityObs", Sources, Parents, Associations, DataLimits);
        }

        private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nTotalRetrievedCount = 0;
            // nInitialBufferSize holds the number of items already in the caller's list, so those
            // items are not counted as retrieved by this call. When bLastRepository is false,
            // leftover items stay in that list through the ref parameter and can start the next
            // call.
            int nInitialBufferSize = 0;

            if (RetrievedData != null)
                nInitialBufferSize = RetrievedData.Count;

            try
            {
                // Create a new connection & command
                Connection = new System.Data.SqlClient.SqlConnection(ConnectionString);

                // The using block disposes the Connection field on every exit, including
                // exceptions caught below, so the explicit Close is reached only on success.
                using (Connection)
                {
                    Command = new System.Data.SqlClient.SqlCommand();

                    if (Connection != null && Command != null)
                    {
                        // The connection we're using
                        Command.Connection = Connection;

                        // Our command is SQLServer Query
                        Command.CommandType = System.Data.CommandType.Text;

                        // Set the command text (stored procedure name or SQL statement)
                        Command.CommandText = sSQL;

                        // Set the time out
                        Command.CommandTimeout = 60;

                        // Allocation what types of RxData we can handle
                        List<DataItemType> DataItemTypes = new List<DataItemType>();
                        // This one-entry list tells the subscriber which item type each
                        // ReceivedLoggerDataEventArgs carries; the same list is reused for every
                        // batch of this read.
                        DataItemTypes.Add(DataItemType.VelocityObs);

                        // Open the Connection
                        Connection.Open();

                        // The extraction helpers below take no reader argument and are called once
                        // per Read, while Reader is positioned on the current row.
                        Reader = Command.ExecuteReader();

                        // The SqlDataReader provides a means of reading a forward-only stream of 
                        // rows from a SQL Server database 
                        if (Reader.HasRows)
                        {
                            // The list is created only when rows exist. If the result is empty and
                            // the caller passed null, RetrievedData stays null, and the final
                            // batch fired below can carry a null list.
                            if (RetrievedData == null)
                                RetrievedData = new List<ILoggerDataItem>();

                            // Returns The .NET type name. 
                            Dictionary<string, string> RetrievedDataColumnInfo = GetRetrievedDataColumnInfo();

                            // One DataItem is refilled for each row, and its fields are copied
                            // into the new VelocityObs straight away, before the next row reuses
                            // it.
                            DataItem GenericDataItem = new DataItem();

                            // Replaced for each row through the out parameter and stamped on the
                            // LoggerDataItem next to the observation.
                            CommonTime CTTime = CommonTime.MinValue;

                            while (Reader.Read())
                            {
                                // This call sits outside the inner try, so an exception here ends
                                // the whole read at the outer catch instead of skipping the row.
                                ExtractRecordsDataItem(GenericDataItem, bReducedSet, RetrievedDataColumnInfo, out CTTime);

                                try
                                {
                                    // The second argument is a default of the wanted type: 0.0 for
                                    // the axis values and false for the validity flags below.
                                    double dXValue = ExtractRecordsDataValue("X", 0.0, bReducedSet, RetrievedDataColumnInfo);
                                    double dYValue = ExtractRecordsDataValue("Y", 0.0, bReducedSet, RetrievedDataColumnInfo);
                                    double dZValue = ExtractRecordsDataValue("Z", 0.0, bReducedSet, RetrievedDataColumnInfo);

                                    bool bXValid = ExtractRecordsDataValue("XValid", false, bReducedSet, RetrievedDataColumnInfo);
                                    bool bYValid = ExtractRecordsDataValue("YValid", false, bReducedSet, RetrievedDataColumnInfo);
                                    bool bZValid = ExtractRecordsDataValue("ZValid", false, bReducedSet, RetrievedDataColumnInfo);

                                    VelocityObsUID ObsUID = null;
                                    if (GenericDataItem.ObsUID != null)
                                    {
                                        // A stored ObsUID is kept; a row without one gets a
                                        // VelocityObsUID from the parameterless constructor
                                        // instead of failing.
                                        ObsUID = new VelocityObsUID(GenericDataItem.ObsUID.Value);
                                    }
                                    else
                                        ObsUID = new VelocityObsUID();

                                    VelocityObs V6Obs = new VelocityObs(ObsUID, GenericDataItem.SourceUID, GenericDataItem.ParentUID, GenericDataItem.AssocUID, GenericDataItem.TimeStamp,
                                                           dXValue, bXValid, dYValue, bYValid, dZValue, bZValid);

                                    if (V6Obs != null)
                                    {
                                        // FixNumber is not a constructor argument, so it is copied
                                        // after construction.
                                        V6Obs.FixNumber = GenericDataItem.FixNumber;
                                        RetrievedData.Add(new LoggerDataItem(V6Obs, CTTime) as ILoggerDataItem);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failure in one row is logged with id 51630 and that row is
                                    // dropped. Reading continues with the next row, and the buffer
                                    // check below still runs.
                                    WindowsEvent.Log(ex, "[LOG]:[VOL] Unexpected exception thrown when extracting obs data.", 51630);
                                }

                                //Needed as we may not have finished filling the buffer
                                if (RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize)
                                {
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItemTypes, false));

                                    // Example with nBufferSize 3 and one item carried in: two rows
                                    // fill the list to 3, a batch is fired and the total rises by
                                    // 3 - 1 = 2. The next three rows fire again and add 3, making
                                    // 5. One last row leaves a list of 1, which is added after the
                                    // loop, so 6 rows read give a total of 6.
                                    nTotalRetrievedCount += (RetrievedData.Count - nInitialBufferSize);
                                    // Need to clear off what we've used and reset nInitialBufferSize
                                    RetrievedData = new List<ILoggerDataItem>();
                                    // A new list is assigned instead of calling Clear, so the list
                                    // just handed to the subscriber is left intact; from here on,
                                    // every item in the list belongs to this call.
                                    nInitialBufferSize = 0;
                                }
                            }
                        }

                        Reader.Close();

                        // The count for the last partial batch is added only when a handler is
                        // subscribed. With no RxDataHandler, the method returns 0 even though rows
                        // were added to RetrievedData.
                        if (RxDataHandler != null)
                        {
                            // Only the last repository fires the remaining items with the final
                            // flag true; otherwise they stay in RetrievedData for the caller.
                            if (bLastRepository == true)
                            {
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItemTypes, true));
                            }
                            if (RetrievedData != null)
                            {
                                nTotalRetrievedCount += (RetrievedData.Count - nInitialBufferSize);
                            }
                        }
                    }
                    Connection.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure while opening, executing or reading is logged with id 51631 and the
                // count accumulated so far is returned. Batches already fired remain delivered.
                WindowsEvent.Log(ex, "[LOG]:[VOL] Unexpected exception thrown when reading data.", 51631);
            }

            return nTotalRetrievedCount;
        }

        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            bool bRetVal = false;

            try
            {
                // Keep track of data coming from below the inter-system cut-off date
                // and raise an alarm periodically if data from below is detected
                List<string> SourcesBelowCutOffDate = new List<string>();

                // The command uses the SQLiteCon field from the second constructor and is disposed
                // after the bucket; disposing a command does not close its connection.
                using (SQLiteCommand SQLiteCmd = new SQLiteCommand(SQLiteCon))
                {
                    // Create parameters for insert and assign outside of the loop!
                    SQLiteParameter paramObsUID = CreateSQLiteParamWithValues(SQLiteCmd, "@ObsUID", DbType.Int64, false);
                    SQLiteParameter paramSourceUID = CreateSQLiteParamWithValues(SQLiteCmd, "@SourceUID", DbType.Int64, false);
                    SQLiteParameter paramSourceUIDType = CreateSQLiteParamWithValues(SQLiteCmd, "@SourceUIDType", DbType.Int64, false);
                    SQLiteParameter paramParentUID = CreateSQLiteParamWithValues(SQLiteCmd, "@ParentUID", DbType.Int64, false);
                    SQLiteParameter paramParentUIDType = CreateSQLiteParamWithValues(SQLiteCmd, "@ParentUIDType", DbType.Int64, false);
                    SQLiteParameter paramAssocUID = CreateSQLiteParamWithValues(SQLiteCmd, "@AssocUID", DbType.Int64, false);
                    SQLiteParameter paramTimeStamp = CreateSQLiteParamWithValues(SQLiteCmd, "@TimeStamp", DbType.DateTime2, false);
                    SQLiteParameter paramNTPTimeStamp = CreateSQLiteParamWithValues(SQLiteCmd, "@TimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter paramPTPTimeStamp = CreateSQLiteParamWithValues(SQLiteCmd, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter paramFixNumber = CreateSQLiteParamWithValues(SQLiteCmd, "@FixNumber", DbType.UInt32, false);
                    SQLiteParameter paramXValue = CreateSQLiteParamWithValues(SQLiteCmd, "@X", DbType.Double, false);
                    SQLiteParameter paramYValue = CreateSQLiteParamWithValues(SQLiteCmd, "@Y", DbType.Double, false);
                    SQLiteParameter paramZValue = CreateSQLiteParamWithValues(SQLiteCmd, "@Z", DbType.Double, false);
                    SQLiteParameter paramXValid = CreateSQLiteParamWithValues(SQLiteCmd, "@XValid", DbType.Boolean, false);
                    SQLiteParameter paramYValid = CreateSQLiteParamWithValues(SQLiteCmd, "@YValid", DbType.Boolean, false);
                    SQLiteParameter paramZValid = CreateSQLiteParamWithValues(SQLiteCmd, "@ZValid", DbType.Boolean, false);

                    // Statement to be used each time thru the loop below - data items gets inserted
                    SQLiteCmd.CommandText = "INSERT INTO VelocityObs (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, X, Y, Z, XValid, YValid, ZValid ) VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, @X, @Y, @Z, @XValid, @YValid, @ZValid);";

                    // Joining SQLiteTrans makes every row of the bucket part of the caller's
                    // transaction; nothing is committed or rolled back in this method.
                    SQLiteCmd.Transaction = SQLiteTrans;

                    // Add the parameters to the command
                    SQLiteCmd.Parameters.Add(paramObsUID);
                    SQLiteCmd.Parameters.Add(paramSourceUID);
                    SQLiteCmd.Parameters.Add(paramSourceUIDType);
                    SQLiteCmd.Parameters.Add(paramParentUID);
                    SQLiteCmd.Parameters.Add(paramParentUIDType);
                    SQLiteCmd.Parameters.Add(paramAssocUID);
                    SQLiteCmd.Parameters.Add(paramTimeStamp);
                    SQLiteCmd.Parameters.Add(paramNTPTimeStamp);
                    SQLiteCmd.Parameters.Add(paramPTPTimeStamp);
                    SQLiteCmd.Parameters.Add(paramFixNumber);
                    SQLiteCmd.Parameters.Add(paramXValue);
                    SQLiteCmd.Parameters.Add(paramYValue);
                    SQLiteCmd.Parameters.Add(paramZValue);
                    SQLiteCmd.Parameters.Add(paramXValid);
                    SQLiteCmd.Parameters.Add(paramYValid);
                    SQLiteCmd.Parameters.Add(paramZValid);


                    // The foreach casts each buffer item to VelocityObs. An item of any other type
                    // throws InvalidCastException, which ends the loop and reaches the catch
                    // below, while rows already executed remain in the uncommitted transaction.
                    foreach (VelocityObs velObs in bucket.DataBuffer)
                    {
                        paramObsUID.Value = ExtractUIDValueNoNulls(velObs.ObsUID);
                        paramSourceUID.Value = ExtractUIDValueNoNulls(velObs.SourceUID);
                        paramSourceUIDType.Value = ExtractUIDTypeNoNulls(velObs.SourceUID);
                        paramParentUID.Value = ExtractUIDValueAllowingNulls(velObs.ParentUID);
                        paramParentUIDType.Value = ExtractUIDTypeAllowingNulls(velObs.ParentUID);
                        paramAssocUID.Value = ExtractUIDValueAllowingNulls(velObs.AssocUID);
                        // The observation timestamp's Ticks go into the TimeStampNanoSeconds
                        // column unchanged.
                        paramNTPTimeStamp.Value = velObs.TimeStamp.Ticks;
                        paramFixNumber.Value = velObs.FixNumber;
                        // The same SourcesBelowCutOffDate list is passed for every axis of every
                        // row, so it gathers entries across the whole bucket before the single
                        // alarm check after the loop.
                        paramXValue.Value = ExtractDoubleNoNulls(velObs.X, "X", SourcesBelowCutOffDate);
                        paramYValue.Value = ExtractDoubleNoNulls(velObs.Y, "Y", SourcesBelowCutOffDate);
                        paramZValue.Value = ExtractDoubleNoNulls(velObs.Z, "Z", SourcesBelowCutOffDate);
                        paramXValid.Value = velObs.XValid;
                        paramYValid.Value = velObs.YValid;
                        paramZValid.Value = velObs.ZValid;

                        // Runs one INSERT per observation with the current parameter values; a
                        // failing row throws out of the loop.
                        SQLiteCmd.ExecuteNonQuery();
                    }
                    // Reached only when every row executed, so true means the whole bucket went
                    // into the transaction.
                    bRetVal = true;
                }

                // Runs only after all inserts succeeded, and checks once with the list gathered
                // over the whole bucket.
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, SourcesBelowCutOffDate);

            }
            catch (Exception ex)
            {
                // Any failure is written to Trace and rethrown, so callers see the exception
                // rather than a false return; the method either returns true or throws.
                bRetVal = false;
                Trace.WriteLine(ex.ToString());
                throw ex;
            }

            return bRetVal;
        }

        /// <summary>
        /// Follows ReadSQLServerData for a SQLite repository with the same batching and counting
        /// rules; the differences are noted where they occur.
        /// </summary>
        private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nTotalRetrievedCount = 0;
            int nInitialBufferSize = 0;

            if (RetrievedData != null)
                nInitialBufferSize = RetrievedData.Count;

            try
            {
                // Create a new connection & command
                SQLiteCon = base.GetConnection(this.Repository, true, SQLiteDatabaseOptions.fReadOnly);
                // GetConnection is asked for a READ_ONLY connection, which replaces the SQLiteCon
                // field that SQLiteBulkInsert also writes through; the using block disposes it on
                // exit.
                using (SQLiteCon)
                {
                    // No CommandTimeout is set here, unlike the SQL Server path, so the provider's
                    // default applies.
                    SQLiteCmd = SQLiteCon.CreateCommand();

                    if (SQLiteCon != null && SQLiteCmd != null)
                    {
                        // Our command is a text query
                        SQLiteCmd.CommandType = System.Data.CommandType.Text;

                        // Set the command text (stored procedure name or SQL statement)
                        SQLiteCmd.CommandText = sSQL;

                        // Allocation what types of RxData we can handle
                        List<DataItemType> DataItemTypes = new List<DataItemType>();
                        DataItemTypes.Add(DataItemType.VelocityObs);

                        SQLiteReader = SQLiteCmd.ExecuteReader();

                        // The data reader provides a means of reading a forward-only stream of 
                        // rows from the database 
                        if (SQLiteReader.HasRows)
                        {
                            if (RetrievedData == null)
                                RetrievedData = new List<ILoggerDataItem>();

                            // Returns The .NET type name. 
                            Dictionary<string, string> RetrievedDataColumnInfo = GetRetrievedSQLiteDataColumnInfo();

                            DataItem GenericDataItem = new DataItem();

                            // ExtractSQLiteRecordsDataItem sets CTTime to each row's record
                            // time.
                            CommonTime CTTime = CommonTime.MinValue;

                            while (SQLiteReader.Read())
                            {
                                // As in the SQL Server reader, this call is outside the inner try,
                                // so an exception here ends the whole read instead of skipping the
                                // row.
                                ExtractSQLiteRecordsDataItem(GenericDataItem, bReducedSet, RetrievedDataColumnInfo, out CTTime);

                                try
                                {
                                    double dXValue = ExtractSQLiteRecordsDataValue("X", 0.0, bReducedSet, RetrievedDataColumnInfo);
                                    double dYValue = ExtractSQLiteRecordsDataValue("Y", 0.0, bReducedSet, RetrievedDataColumnInfo);
                                    double dZValue = ExtractSQLiteRecordsDataValue("Z", 0.0, bReducedSet, RetrievedDataColumnInfo);

                                    bool bXValid = ExtractSQLiteRecordsDataValue("XValid", false, bReducedSet, RetrievedDataColumnInfo);
                                    bool bYValid = ExtractSQLiteRecordsDataValue("YValid", false, bReducedSet, RetrievedDataColumnInfo);
                                    bool bZValid = ExtractSQLiteRecordsDataValue("ZValid", false, bReducedSet, RetrievedDataColumnInfo);

                                    VelocityObsUID ObsUID = null;
                                    if (GenericDataItem.ObsUID != null)
                                    {
                                        ObsUID = new VelocityObsUID(GenericDataItem.ObsUID.Value);
                                    }
                                    else
                                        ObsUID = new VelocityObsUID();

                                    VelocityObs V6Obs = new VelocityObs(ObsUID, GenericDataItem.SourceUID, GenericDataItem.ParentUID, GenericDataItem.AssocUID, GenericDataItem.TimeStamp,
                                                            dXValue, bXValid, dYValue, bYValid, dZValue, bZValid);

                                    if (V6Obs != null)
                                    {
                                        V6Obs.FixNumber = GenericDataItem.FixNumber;
                                    }
                                    RetrievedData.Add(new LoggerDataItem(V6Obs, CTTime) as ILoggerDataItem);
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log(ex, "[LOG]:[VOL] Unexpected exception thrown when extracting obs data.", 51630);
                                }

                                //Needed as we may not have finished filling the buffer
                                if (RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize)
                                {
                                    // Batching works as in the SQL Server reader: fire at exactly
                                    // nBufferSize, add this call's share to the total, then start
                                    // a new list.
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItemTypes, false));
                                    nTotalRetrievedCount += (RetrievedData.Count - nInitialBufferSize);
                                    // Need to clear off what we've used and reset nInitialBufferSize
                                    RetrievedData = new List<ILoggerDataItem>();
                                    nInitialBufferSize = 0;
                                }
                            }
                        }

                        SQLiteReader.Close();

                        if (RxDataHandler != null)
                        {
                            if (bLastRepository == true)
                            {
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItemTypes, true));
                            }
                            if (RetrievedData != null)
                            {
                                // Counts only the items this call added; with no handler
                                // subscribed, the total stays 0 here too.
                                nTotalRetrievedCount += (RetrievedData.Count - nInitialBufferSize);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged with the same id 51631 as the SQL Server reader; by this point the using
                // block has already disposed SQLiteCon.
                WindowsEvent.Log(ex, "[LOG]:[VOL] Unexpected exception thrown when reading data.", 51631);
            }

            return nTotalRetrievedCount;
        }

    }
}
