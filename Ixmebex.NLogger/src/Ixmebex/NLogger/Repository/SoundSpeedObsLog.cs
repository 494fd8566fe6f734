/*
 * Reads sound speed observations from either a SQL Server database or a read-only SQLite file, and
 * bulk-inserts them into SQLite through a caller-supplied connection and transaction. ReadData
 * picks the reader by RepositoryType. Each reader rebuilds SoundSpeedObs objects row by row into
 * RetrievedData. With progressive retrieval and a subscribed RxDataHandler, each reader hands full
 * batches of nBufferSize to the handler and then one final batch. Reads and bulk inserts share the
 * SQLiteCon field, so a SQLite read on the same instance replaces and disposes the connection that
 * SQLiteBulkInsert would otherwise use.
 */
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Sound Speed Observation Log.
    /// </summary>
    [Serializable()]
    internal class SoundSpeedObsLog : DataItemLog
    {
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="repository">Repository details.</param>
        /// <param name="receivedDataHandler">Handle to data received event.</param>
        public SoundSpeedObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler)
            : base(repository)
        {
            // A null handler leaves nothing subscribed here. The readers then skip every
            // RxDataHandler.Fire call, and RetrievedData simply accumulates all rows.
            if (receivedDataHandler != null)
            {
                // The handler is subscribed at high priority. It is the only path by which
                // progressive batches and the final batch leave the readers.
                RxDataHandler.SubscribeTo(receivedDataHandler, PriorityLevel.High);
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sqliteCon">SQLite connection.</param>
        /// <param name="sqliteTran">SQLite transaction.</param>
        public SoundSpeedObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
            : base(sqliteCon, sqliteTran)
        {
        }

        #endregion Constructor

        #region Read

        /// <summary>
        /// Read data.
        /// </summary>
        /// <param name="sSQL">Retrieval SQL statement to execute.</param>
        /// <param name="RetMethod">Method of data retrieval.</param>
        /// <param name="nBufferSize">Data read buffer size.</param>
        /// <param name="bLastRepository">Indicates if this is the last repository to process.</param>
        /// <param name="bReducedSet">If true loads a reduced set of data.</param>
        /// <param name="RetrievedData">Collection of retrieved data values.</param>
        /// <returns>Count of records retrieved.</returns>
        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // Stays 0 when RepositoryType is neither SQLserver nor SQLite, or when the chosen
            // reader throws.
            int retVal = 0;

            // Each reader already catches and logs its own failures with event 51601. This catch
            // covers anything that escapes the dispatch itself.
            try
            {
                // Only two repository types are handled. Any other type returns 0 without touching
                // RetrievedData.
                if (this.RepositoryType == eRepositoryType.SQLServer)
                {
                    //Reading from SQL server powering NLogger.
                    retVal = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
                else if (this.RepositoryType == eRepositoryType.SQLite)
                {
                    //Reading from separate SQLite file.
                    retVal = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
            }
            catch (Exception ex)
            {
                //Handle exception
                WindowsEvent.Log(ex, "[LOG]:[SSOL] Unexpected exception thrown when reading data.", 51601);
            }

            // The value is the number of new rows the reader counted. Rows already in
            // RetrievedData when the call began are excluded.
            return retVal;
        }

        /// <summary>
        /// Generate the SQL statement required to retrieve the results specified.
        /// </summary>
        /// <param name="Sources">Sources.</param>
        /// <param name="Parents">Parents.</param>
        /// <param name="Associations">Associations.</param>
        /// <param name="DataLimits">Data range limitations.</param>
        /// <param name="CumulativeDataCount">Cumulative number of rows in query.</param>
        /// <returns>SQL statement.</returns>
        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            // The shared base generator is given the table name SoundSpeedObs. The selection by
            // sources, parents, associations, limits and cumulative count is all built there.
            return GenerateSQLStatement("SoundSpeedObs", Sources, Parents, Associations, DataLimits, CumulativeDataCount);
        }

        /// <summary>
        /// Generate the SQL COUNT statement required to retrieve the results specified.
        /// </summary>
        /// <param name="Sources">Sources.</param>
        /// <param name="Parents">Parents.</param>
        /// <param name="Associations">Associations.</param>
        /// <param name="DataLimits">Data range limitations.</param>
        /// <returns>SQL statement.</returns>
        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            // Same table name as the select statement. This keeps the COUNT consistent with the
            // rows that GenerateSQLStatement would return.
            return GenerateCountSQLStatement("SoundSpeedObs", Sources, Parents, Associations, DataLimits);
        }

        /// <summary>
        /// Read data.
        /// </summary>
        /// <param name="sSQL">SQL statement to execute.</param>
        /// <param name="RetMethod">Method of data retrieval.</param>
        /// <param name="nBufferSize">Data read buffer size.</param>
        /// <param name="bLastRepository">Indicates if this is the last repository to process.</param>
        /// <param name="bReducedSet">If true loads a reduced set of data.</param>
        /// <param name="RetrievedData">Collection of retrieved data values.</param>
        /// <returns>Count of records retrieved.</returns>
        private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            //Read data in a synchronous method.
            int nOutputCount = 0;
            // This holds the number of entries already in RetrievedData, so they are not counted
            // as rows read. Example: the caller passes 3 items and 4 rows are added; the count is
            // 7 − 3 = 4.
            int nActualCount = 0;

            // A null list is allowed. It is created later, and only if the query returns rows.
            if (RetrievedData != null)
            {
                nActualCount = RetrievedData.Count;
            }

            try
            {
                // The Connection field is assigned inside the using, so it is disposed when the
                // block ends, even on an exception.
                using (Connection = new SqlConnection(this.ConnectionString))
                {
                    // The Command field is replaced on every call; nothing from a previous read is
                    // reused.
                    Command = new SqlCommand();

                    if ((Connection != null) && (Command != null))
                    {
                        //Prepare the retrieval command.
                        Command.Connection = Connection;
                        Command.CommandType = System.Data.CommandType.Text;
                        Command.CommandText = sSQL;
                        // SqlCommand.CommandTimeout is in seconds, so a query running longer than
                        // a minute throws. The outer catch then logs it.
                        Command.CommandTimeout = 60;

                        // Every batch handed to RxDataHandler is labelled with this single data
                        // type.
                        List<DataItemType> lDataType = new List<DataItemType>() { DataItemType.SoundSpeedObs };

                        //Prepare and execute the retrieval command.
                        Connection.Open();
                        // The Reader field holds the open reader. The Extract helpers below are
                        // called without a reader argument.
                        Reader = Command.ExecuteReader();

                        //Retrieve the data.
                        if (Reader.HasRows)
                        {
                            // The list is created only once there is at least one row. With no
                            // rows a null RetrievedData stays null, including in the final Fire.
                            if (RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            // Fetched once per query and passed to every extraction call, together
                            // with bReducedSet.
                            Dictionary<string, string> dcRetrievedDataColumnInfo = GetRetrievedDataColumnInfo();
                            // This one DataItem is reused for every row. ExtractRecordsDataItem
                            // overwrites its fields each time, and the new observation copies what
                            // it needs from it.
                            DataItem diObs = new DataItem();
                            // Receives each row's committed timestamp through the out parameter.
                            // It is stored alongside the observation in LoggerDataItem.
                            CommonTime ctLocalCommittedTS = CommonTime.MinValue;

                            // Each iteration either appends one observation or logs a failure. It
                            // then checks whether a progressive batch is full.
                            while (Reader.Read())
                            {
                                // This call sits outside the per-row try. If it throws, the outer
                                // catch takes over, the whole read stops, and rows gathered so far
                                // are neither fired nor counted.
                                ExtractRecordsDataItem(diObs, bReducedSet, dcRetrievedDataColumnInfo, out ctLocalCommittedTS);

                                // A failure in the value extraction or in construction skips only
                                // this row, logging event 51600, and the loop carries on with the
                                // next row.
                                try
                                {
                                    // The second argument is the fallback value, and its type
                                    // selects the double or bool overload. Numeric columns fall
                                    // back to 0.0.
                                    double dSpeed = ExtractRecordsDataValue("Speed", 0.0, bReducedSet, dcRetrievedDataColumnInfo);
                                    double dDepth = ExtractRecordsDataValue("Depth", 0.0, bReducedSet, dcRetrievedDataColumnInfo);
                                    double dPressure = ExtractRecordsDataValue("Pressure", 0.0, bReducedSet, dcRetrievedDataColumnInfo);
                                    double dTemperature = ExtractRecordsDataValue("Temperature", 0.0, bReducedSet, dcRetrievedDataColumnInfo);
                                    double dSalinity = ExtractRecordsDataValue("Salinity", 0.0, bReducedSet, dcRetrievedDataColumnInfo);
                                    // Validity flags fall back to false. A column that cannot be
                                    // read therefore yields a value marked not valid.
                                    bool bSpeedValid = ExtractRecordsDataValue("SpeedValid", false, bReducedSet, dcRetrievedDataColumnInfo);
                                    bool bDepthValid = ExtractRecordsDataValue("DepthValid", false, bReducedSet, dcRetrievedDataColumnInfo);
                                    bool bPressureValid = ExtractRecordsDataValue("PressureValid", false, bReducedSet, dcRetrievedDataColumnInfo);
                                    bool bTemperatureValid = ExtractRecordsDataValue("TemperatureValid", false, bReducedSet, dcRetrievedDataColumnInfo);
                                    bool bSalinityValid = ExtractRecordsDataValue("SalinityValid", false, bReducedSet, dcRetrievedDataColumnInfo);

                                    SoundSpeedObsUID soundSpeedObsUid = null;

                                    // The stored ObsUID is preserved when present. Otherwise a UID
                                    // is built with the parameterless constructor.
                                    if (diObs.ObsUID != null)
                                    {
                                        soundSpeedObsUid = new SoundSpeedObsUID(diObs.ObsUID.Value);
                                    }
                                    else
                                    {
                                        // Reached when the row yields no ObsUID.
                                        soundSpeedObsUid = new SoundSpeedObsUID();
                                    }

                                    SoundSpeedObs retobs = new SoundSpeedObs(soundSpeedObsUid, diObs.SourceUID, diObs.ParentUID, diObs.AssocUID, diObs.TimeStamp,
                                        dSpeed, bSpeedValid, dDepth, bDepthValid, dPressure, bPressureValid, dTemperature, bTemperatureValid, dSalinity, bSalinityValid);
                                    // FixNumber is not a constructor argument, so it is set after
                                    // construction.
                                    if (retobs != null)
                                    {
                                        // The fix number comes from the reused DataItem that was
                                        // filled for this row.
                                        retobs.FixNumber = diObs.FixNumber;
                                        RetrievedData.Add(new LoggerDataItem(retobs, ctLocalCommittedTS));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    //Handle exception
                                    WindowsEvent.Log(ex, "[LOG]:[SSOL] Unexpected exception thrown when extracting obs data.", 51600);
                                }

                                //Check if progressive delivery enabled and data count has been hit. Only fire if not shutting down.
                                if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    // Passing false marks this as an intermediate batch; only the
                                    // final Fire passes true.
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, lDataType, false));
                                    // Only rows added since the last reset are counted. Example:
                                    // the caller passed 3 items and nBufferSize is 5; the first
                                    // batch adds 5 − 3 = 2.
                                    nOutputCount += (RetrievedData.Count - nActualCount);
                                    // A new list is started, so the list object already handed to
                                    // the handler is not modified afterwards. The caller's ref
                                    // variable ends up pointing at the latest list.
                                    RetrievedData = new List<ILoggerDataItem>();
                                    // Every entry in the new list is from this read, so nothing
                                    // needs to be subtracted any more.
                                    nActualCount = 0;
                                }
                            }
                        }

                        //Tidy up SQL server connection and reader.
                        Reader.Close();

                        //Raise reduced data event if not shutting down and the buffer has been filled.
                        if (RxDataHandler != null)
                        {
                            // The completion event with true is raised only for the last
                            // repository. For earlier repositories the leftover rows stay in
                            // RetrievedData for the caller, to be carried into the next read.
                            if (bLastRepository == true)
                            {
                                // This may be a partial batch, an empty list, or null when no rows
                                // were ever returned.
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, lDataType, true));
                            }

                            // The remainder is added only inside the RxDataHandler block. With no
                            // handler, rows left in RetrievedData are not part of the returned
                            // count.
                            if (RetrievedData != null)
                            {
                                // Example: 12 new rows with nBufferSize 5 fire two batches, adding
                                // 10, and the remaining 2 are added here, giving 12.
                                nOutputCount += (RetrievedData.Count - nActualCount);
                            }
                        }
                    }

                    //Ensure closed
                    Connection.Close();
                }
            }
            catch (Exception ex)
            {
                //Handle exception
                WindowsEvent.Log(ex, "[LOG]:[SSOL] Unexpected exception thrown when reading data.", 51601);
            }

            //Return the count read in from the database.
            return nOutputCount;
        }

        #endregion Read

        #region SQLite Record Processing

        /// <summary>
        /// Introduced to improve performance.
        /// </summary>
        /// <param name="bucket">Application DataTable</param>
        /// <returns></returns>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            // Set to true only after every row has been inserted. Failures are rethrown rather
            // than reported as false.
            bool bRetVal = false;
            
            try
            {
                // ExtractDoubleNoNulls appends column names to this list. After all rows are
                // written, the list is handed to CheckWhetherToRaiseCheckBoundsAlarm.
                List<String> alarmsThatMustBeDeleted = new List<String>();
                // The command is bound to the SQLiteCon field, which the second constructor sets.
                // The caller owns that connection and its transaction.
                using (SQLiteCommand cmd = new SQLiteCommand(this.SQLiteCon))
                {
                    // The parameters are created once and their values are overwritten per row. A
                    // single prepared insert therefore serves the whole bucket.
                    SQLiteParameter objectUid = CreateSQLiteParamWithValues(cmd, "@ObsUID", DbType.Int64, false);
                    SQLiteParameter sourceUid = CreateSQLiteParamWithValues(cmd, "@SourceUID", DbType.Int64, false);
                    SQLiteParameter sourceUidType = CreateSQLiteParamWithValues(cmd, "@SourceUIDType", DbType.Int64, false);
                    SQLiteParameter parentUid = CreateSQLiteParamWithValues(cmd, "@ParentUID", DbType.Int64, false);
                    SQLiteParameter parentUidType = CreateSQLiteParamWithValues(cmd, "@ParentUIDType", DbType.Int64, false);
                    SQLiteParameter associationUid = CreateSQLiteParamWithValues(cmd, "@AssocUID", DbType.Int64, false);
                    // The DateTime2 type is given for this parameter, while the nanosecond and
                    // fix-number parameters use Int64 and UInt32.
                    SQLiteParameter timeStamp = CreateSQLiteParamWithValues(cmd, "@TimeStamp", DbType.DateTime2, false);
                    SQLiteParameter timeStampNS = CreateSQLiteParamWithValues(cmd, "@TimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter ptpTimeStampNS = CreateSQLiteParamWithValues(cmd, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter fixNumber = CreateSQLiteParamWithValues(cmd, "@FixNumber", DbType.UInt32, false);
                    SQLiteParameter speed = CreateSQLiteParamWithValues(cmd, "@Speed", DbType.Double, false);
                    SQLiteParameter depth = CreateSQLiteParamWithValues(cmd, "@Depth", DbType.Double, false);
                    SQLiteParameter pressure = CreateSQLiteParamWithValues(cmd, "@Pressure", DbType.Double, false);
                    SQLiteParameter temperature = CreateSQLiteParamWithValues(cmd, "@Temperature", DbType.Double, false);
                    SQLiteParameter salinity = CreateSQLiteParamWithValues(cmd, "@Salinity", DbType.Double, false);
                    SQLiteParameter speedValid = CreateSQLiteParamWithValues(cmd, "@SpeedValid", DbType.Boolean, false);
                    SQLiteParameter depthValid = CreateSQLiteParamWithValues(cmd, "@DepthValid", DbType.Boolean, false);
                    SQLiteParameter pressureValid = CreateSQLiteParamWithValues(cmd, "@PressureValid", DbType.Boolean, false);
                    SQLiteParameter temperatureValid = CreateSQLiteParamWithValues(cmd, "@TemperatureValid", DbType.Boolean, false);
                    SQLiteParameter salinityValid = CreateSQLiteParamWithValues(cmd, "@SalinityValid", DbType.Boolean, false);

                    // Each @ name in the VALUES list must match a parameter added below. The
                    // column list and the values list must stay in the same order.
                    cmd.CommandText = "INSERT INTO SoundSpeedObs (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, Speed, Depth, Pressure, Temperature, Salinity, SpeedValid, DepthValid, PressureValid, TemperatureValid, SalinityValid ) VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, @Speed, @Depth, @Pressure, @Temperature, @Salinity, @SpeedValid, @DepthValid, @PressureValid, @TemperatureValid, @SalinityValid);";
                    // Every insert joins the caller's transaction, so nothing is committed here.
                    // Commit or rollback is up to whoever supplied SQLiteTrans.
                    cmd.Transaction = this.SQLiteTrans;

                    // Parameters are matched by name, but all twenty must be added before the
                    // first ExecuteNonQuery.
                    cmd.Parameters.Add(objectUid);
                    cmd.Parameters.Add(sourceUid);
                    cmd.Parameters.Add(sourceUidType);
                    cmd.Parameters.Add(parentUid);
                    cmd.Parameters.Add(parentUidType);
                    cmd.Parameters.Add(associationUid);
                    cmd.Parameters.Add(timeStamp);
                    cmd.Parameters.Add(timeStampNS);
                    cmd.Parameters.Add(ptpTimeStampNS);
                    cmd.Parameters.Add(fixNumber);
                    cmd.Parameters.Add(speed);
                    cmd.Parameters.Add(depth);
                    cmd.Parameters.Add(pressure);
                    cmd.Parameters.Add(temperature);
                    cmd.Parameters.Add(salinity);
                    cmd.Parameters.Add(speedValid);
                    cmd.Parameters.Add(depthValid);
                    cmd.Parameters.Add(pressureValid);
                    cmd.Parameters.Add(temperatureValid);
                    cmd.Parameters.Add(salinityValid);

                    // The foreach casts each element of DataBuffer to SoundSpeedObs. Any other
                    // item type throws InvalidCastException, which the catch below rethrows.
                    foreach (SoundSpeedObs tStage in bucket.DataBuffer)
                    {
                        // ObsUID and SourceUID go through the NoNulls helpers.
                        objectUid.Value = ExtractUIDValueNoNulls(tStage.ObsUID);
                        sourceUid.Value = ExtractUIDValueNoNulls(tStage.SourceUID);
                        sourceUidType.Value = ExtractUIDTypeNoNulls(tStage.SourceUID);
                        // ParentUID and AssocUID go through the AllowingNulls helpers instead,
                        // unlike the source and observation IDs.
                        parentUid.Value = ExtractUIDValueAllowingNulls(tStage.ParentUID);
                        parentUidType.Value = ExtractUIDTypeAllowingNulls(tStage.ParentUID);
                        associationUid.Value = ExtractUIDValueAllowingNulls(tStage.AssocUID);
                        // The TimeStampNanoSeconds column receives the timestamp's Ticks value.
                        timeStampNS.Value = tStage.TimeStamp.Ticks;
                        fixNumber.Value = tStage.FixNumber;

                        // Each reading is passed with its column name and the shared alarm list,
                        // which the helper can add that name to.
                        speed.Value = ExtractDoubleNoNulls(tStage.Speed, "Speed", alarmsThatMustBeDeleted);
                        depth.Value = ExtractDoubleNoNulls(tStage.Depth, "Depth", alarmsThatMustBeDeleted);
                        pressure.Value = ExtractDoubleNoNulls(tStage.Pressure, "Pressure", alarmsThatMustBeDeleted);
                        temperature.Value = ExtractDoubleNoNulls(tStage.Temperature, "Temperature", alarmsThatMustBeDeleted);
                        salinity.Value = ExtractDoubleNoNulls(tStage.Salinity, "Salinity", alarmsThatMustBeDeleted);
                        
                        // The validity flags are written as they are, with no conversion.
                        speedValid.Value = tStage.ValidSpeed;
                        depthValid.Value = tStage.ValidDepth;
                        pressureValid.Value = tStage.ValidPressure;
                        temperatureValid.Value = tStage.ValidTemperature;
                        salinityValid.Value = tStage.ValidSalinity;

                        // Runs one insert per observation inside the caller's transaction. Any
                        // failure stops the loop and leaves earlier rows pending in that
                        // transaction.
                        cmd.ExecuteNonQuery();
                    }

                    //Mark result as true
                    bRetVal = true;
                }
                // Runs only after every row has been inserted without an exception.
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, alarmsThatMustBeDeleted);
            }
            catch (Exception ex)
            {
                // The exception is rethrown below, so this false value is never returned to the
                // caller.
                bRetVal = false;
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                // The failure is traced and then rethrown, so the caller sees it and can roll back
                // its transaction.
                throw ex;
            }

            return bRetVal;
        }

        /// <summary>
        /// Read data.
        /// </summary>
        /// <param name="sSQL">SQL statement to execute.</param>
        /// <param name="RetMethod">Method of data retrieval.</param>
        /// <param name="nBufferSize">Data read buffer size.</param>
        /// <param name="bLastRepository">Indicates if this is the last repository to process.</param>
        /// <param name="bReducedSet">If true loads a reduced set of data.</param>
        /// <param name="RetrievedData">Collection of retrieved data values.</param>
        /// <returns>Count of records retrieved.</returns>
        private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            //Read data in a synchronous method.
            int nOutputCount = 0;
            // Same accounting as the SQL Server reader: entries the caller already had are
            // excluded from the returned count.
            int nActualCount = 0;

            // A null list is allowed; it is created only when rows exist.
            if (RetrievedData != null)
            {
                nActualCount = RetrievedData.Count;
            }

            try
            {
                // The connection is opened read-only and assigned to the shared SQLiteCon field.
                // When the using ends, that field's connection is disposed.
                using (SQLiteCon = GetConnection(Repository, true, SQLiteDatabaseOptions.fReadOnly))
                {
                    // The command comes from the connection itself. Unlike the SQL Server path, no
                    // separate Connection assignment or Open call appears here.
                    SQLiteCmd = SQLiteCon.CreateCommand();

                    // The SQLite path sets no CommandTimeout, unlike the SQL Server path.
                    if ((SQLiteCon != null) && (SQLiteCmd != null))
                    {
                        //Prepare the retrieval command.
                        SQLiteCmd.CommandType = System.Data.CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;

                        // Same single-type label used for every batch this reader fires.
                        List<DataItemType> lDataType = new List<DataItemType>() { DataItemType.SoundSpeedObs };

                        //Prepare and execute the retrieval command.
                        SQLiteReader = SQLiteCmd.ExecuteReader();

                        //Retrieve the data.
                        if (SQLiteReader.HasRows)
                        {
                            // With no rows, RetrievedData stays as passed, possibly null, and that
                            // is what the final Fire receives.
                            if (RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            // Same column info and reduced-set handling as the SQL Server reader,
                            // but extracted through the SQLite-specific helpers.
                            Dictionary<string, string> dcRetrievedDataColumnInfo = GetRetrievedSQLiteDataColumnInfo();
                            DataItem diObs = new DataItem();
                            // ExtractSQLiteRecordsDataItem sets this to each row's record time,
                            // its committed time.
                            CommonTime ctLocalCommittedTS = CommonTime.MinValue;

                            while (SQLiteReader.Read())
                            {
                                // This call sits outside the per-row try. If it throws, the outer
                                // catch logs 51601 and the read ends without delivering the rows
                                // gathered so far.
                                ExtractSQLiteRecordsDataItem(diObs, bReducedSet, dcRetrievedDataColumnInfo, out ctLocalCommittedTS);

                                // An extraction or construction failure drops only this row,
                                // logging 51600.
                                try
                                {
                                    // Same fallbacks as the server reader: 0.0 for the readings
                                    // and false for the flags.
                                    double dSpeed = ExtractSQLiteRecordsDataValue("Speed", 0.0, bReducedSet, dcRetrievedDataColumnInfo);
                                    double dDepth = ExtractSQLiteRecordsDataValue("Depth", 0.0, bReducedSet, dcRetrievedDataColumnInfo);
                                    double dPressure = ExtractSQLiteRecordsDataValue("Pressure", 0.0, bReducedSet, dcRetrievedDataColumnInfo);
                                    double dTemperature = ExtractSQLiteRecordsDataValue("Temperature", 0.0, bReducedSet, dcRetrievedDataColumnInfo);
                                    double dSalinity = ExtractSQLiteRecordsDataValue("Salinity", 0.0, bReducedSet, dcRetrievedDataColumnInfo);
                                    bool bSpeedValid = ExtractSQLiteRecordsDataValue("SpeedValid", false, bReducedSet, dcRetrievedDataColumnInfo);
                                    bool bDepthValid = ExtractSQLiteRecordsDataValue("DepthValid", false, bReducedSet, dcRetrievedDataColumnInfo);
                                    bool bPressureValid = ExtractSQLiteRecordsDataValue("PressureValid", false, bReducedSet, dcRetrievedDataColumnInfo);
                                    bool bTemperatureValid = ExtractSQLiteRecordsDataValue("TemperatureValid", false, bReducedSet, dcRetrievedDataColumnInfo);
                                    bool bSalinityValid = ExtractSQLiteRecordsDataValue("SalinityValid", false, bReducedSet, dcRetrievedDataColumnInfo);

                                    SoundSpeedObsUID soundSpeedObsUid = null;

                                    // A missing ObsUID falls back to a UID built with the
                                    // parameterless constructor, as in the server reader.
                                    if (diObs.ObsUID != null)
                                    {
                                        soundSpeedObsUid = new SoundSpeedObsUID(diObs.ObsUID.Value);
                                    }
                                    else
                                    {
                                        soundSpeedObsUid = new SoundSpeedObsUID();
                                    }

                                    SoundSpeedObs retobs = new SoundSpeedObs(soundSpeedObsUid, diObs.SourceUID, diObs.ParentUID, diObs.AssocUID, diObs.TimeStamp,
                                        dSpeed, bSpeedValid, dDepth, bDepthValid, dPressure, bPressureValid, dTemperature, bTemperatureValid, dSalinity, bSalinityValid);
                                    if (retobs != null)
                                    {
                                        retobs.FixNumber = diObs.FixNumber;
                                        RetrievedData.Add(new LoggerDataItem(retobs, ctLocalCommittedTS));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    //Handle exception
                                    WindowsEvent.Log(ex, "[LOG]:[SSOL] Unexpected exception thrown when extracting obs data.", 51600);
                                }

                                //Check if progressive delivery enabled and data count has been hit. Only fire if not shutting down.
                                if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    // Intermediate batch, flagged false. It fires when the list
                                    // count reaches nBufferSize.
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, lDataType, false));
                                    nOutputCount += (RetrievedData.Count - nActualCount);
                                    // A new list is started so that the batch already handed to
                                    // the handler is left untouched.
                                    RetrievedData = new List<ILoggerDataItem>();
                                    nActualCount = 0;
                                }
                            }
                        }

                        //Tidy up reader.
                        SQLiteReader.Close();

                        //Raise reduced data event if not shutting down and the buffer has been filled.
                        if (RxDataHandler != null)
                        {
                            // Only the last repository raises the completion batch. Otherwise the
                            // leftovers remain in the caller's list.
                            if (bLastRepository == true)
                            {
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, lDataType, true));
                            }

                            if (RetrievedData != null)
                            {
                                // As in the server reader, the leftover rows are counted only when
                                // RxDataHandler is not null.
                                nOutputCount += (RetrievedData.Count - nActualCount);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                //Handle exception
                WindowsEvent.Log(ex, "[LOG]:[SSOL] Unexpected exception thrown when reading data.", 51601);
            }

            //Return the count read in from the database.
            return nOutputCount;
        }

        #endregion SQLite Record Processing
    }
}
