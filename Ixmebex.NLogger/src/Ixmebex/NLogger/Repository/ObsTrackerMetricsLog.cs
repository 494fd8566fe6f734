/*
 * Reads and writes tracking-filter metric records (observation type and UID, filter UID,
 * measurement error, residual, innovation) for the ObsTrackerMetrics table. ReadData picks the SQL
 * Server or SQLite reader from RepositoryType; both turn each row into an ObsTrackerMetrics item
 * wrapped in a LoggerDataItem. In streamed mode they hand full buffers to RxDataHandler
 * subscribers, then send a final event flagged as end of data when this is the last repository.
 * SQLiteBulkInsert writes a bucket of items through one reused parameterised command inside the
 * transaction given to the second constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Data.Tracker;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Per-table log for ObsTrackerMetrics; the shared reading, SQL building and bulk-insert
    /// helpers it calls live in DataItemLog.
    /// </summary>
    [Serializable]
    class ObsTrackerMetricsLog : DataItemLog
    {
        #region Constructors / Destructor

        /// <summary>
        /// Used for reads: a non-null handler is subscribed so the read methods can fire
        /// ReceivedLoggerDataEventArgs, and with a null handler no events are raised.
        /// </summary>
        public ObsTrackerMetricsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler) : base(repository)
        {
            // Register data handler as we may wish to raise an RxData event...
            if (null != receivedDataHandler)
            {
                RxDataHandler.SubscribeTo(receivedDataHandler, 0);
            }
        }

        /// <summary>
        /// Used for bulk writes: the given connection and transaction are passed to the base, and
        /// SQLiteBulkInsert later uses them as SQLiteCon and SQLiteTrans.
        /// </summary>
        public ObsTrackerMetricsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran) : base(sqliteCon, sqliteTran) { }

        #endregion


        #region Public methods

        /// <summary>
        /// Returns the number of records counted by the chosen reader; any other repository type,
        /// or an exception escaping the reader, yields 0 or the count reached so far.
        /// </summary>
        public override int ReadData(string sSQL, Observations.eDataRetrievalMethod RetMethod, Int32 nBufferSize, bool bLastRepository, bool bReducedSet, ref List<Observations.ILoggerDataItem> RetrievedData)
        {
            Int32 nNumRecords = 0;
            // Both branches log with the same event id, so callers see a count and never an
            // exception from this method.
            switch (RepositoryType)
            {
                case eRepositoryType.SQLServer:
                    try
                    {
                        nNumRecords = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "[LOG]:[OTML] Unexpected exception thrown when reading data.", 51534);
                    }
                    break;
                case eRepositoryType.SQLite:
                    try
                    {
                        nNumRecords = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "[LOG]:[OTML] Unexpected exception thrown when reading data.", 51534);
                    }
                    break;
            }
            return nNumRecords;
        }

        /// <summary>
        /// Passes this log's table name into the base statement builder, so the filters and limits
        /// apply to ObsTrackerMetrics.
        /// </summary>
        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            return GenerateSQLStatement("ObsTrackerMetrics", Sources, Parents, Associations, DataLimits, CumulativeDataCount);
        }
        /// <summary>
        /// Same table name as above, so the count query matches the rows that the read statement
        /// returns.
        /// </summary>
        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            return GenerateCountSQLStatement("ObsTrackerMetrics", Sources, Parents, Associations, DataLimits);
        }
        #endregion


        #region Private methods

        /// <summary>
        /// Runs sSQL on SQL Server and appends one item per row to RetrievedData; because the list
        /// is passed by ref, the caller ends up holding the last, partly filled buffer when
        /// streaming.
        /// </summary>
        private Int32 ReadSQLServerData(string sSQL, Observations.eDataRetrievalMethod RetMethod, Int32 nBufferSize, bool bLastRepository, bool bReducedSet, ref List<Observations.ILoggerDataItem> RetrievedData)
        {
            Int32 nNumRecords = 0;
            Int32 nInitNumRecords = 0;
            // Items already in a supplied list are not counted. For example, with 30 items passed
            // in and a buffer size of 100, the first flush counts 70 new rows.
            if (null != RetrievedData)
            {
                nInitNumRecords = RetrievedData.Count;
            }

            try
            {
                // The connection is also stored in the Connection field, as are Command and Reader
                // below, so these fields are overwritten on every call to this instance.
                using (SqlConnection myConnection = Connection = new SqlConnection(ConnectionString))
                {
                    Command = new SqlCommand();
                    if ((null != Connection) && (null != Command))
                    {
                        Command.Connection = Connection;
                        Command.CommandType = CommandType.Text;
                        Command.CommandText = sSQL;
                        // SqlCommand.CommandTimeout is in seconds, so a query running past a
                        // minute throws and is logged by the outer catch.
                        Command.CommandTimeout = 60;

                        // Every event raised by this read tags its data with this single channel
                        // type.
                        List<DataItemType> _DataItemType_ = new List<DataItemType>();
                        _DataItemType_.Add(DataItemType.ObsTrackerMetrics);

                        Connection.Open();
                        Reader = Command.ExecuteReader();
                        // With no rows the list is not created, so a null RetrievedData can reach
                        // the end-of-data event below.
                        if (true == Reader.HasRows)
                        {
                            if (null == RetrievedData)
                            {
                                RetrievedData = new List<Observations.ILoggerDataItem>();
                            }

                            // Get Column info
                            Dictionary<string, string> dRetrievedDataColumnInfo = GetRetrievedDataColumnInfo();

                            // Common IDataItem stuff is stored in the following object, but needs copying to the Derived DataItem
                            Observations.DataItem CommonDataItem = new Observations.DataItem();
                            // Filled by ExtractRecordsDataItem for each row and stored with that
                            // row's LoggerDataItem.
                            CommonTime _DBLSTTimeStamp_ = CommonTime.MinValue;      // Record DB LST Timestamp for this derived class

                            // The same CommonDataItem is refilled by the base extractor for every
                            // row before the derived fields are read.
                            while (true == Reader.Read())
                            {
                                // Pass (&) on to the derived class
                                ExtractRecordsDataItem(CommonDataItem,
                                    bReducedSet, dRetrievedDataColumnInfo,
                                    out _DBLSTTimeStamp_,
                                    DataItemType.UnknownDataItemType);

                                // A row that fails to convert is logged with event id 51533 and
                                // skipped, and the loop carries on with the next row.
                                try
                                {
                                    // Derived primitive data fields first. Missing fields will be set to default i.e. zero bytes passed in LoggerTableData object
                                    DataItemType DESourceType = (DataItemType)ExtractRecordsDataValue("ObservationType", (Int32)DataItemType.UnknownDataItemType, bReducedSet, dRetrievedDataColumnInfo);
                                    ObservationUID OEUID = new ObservationUID(ExtractRecordsDataValue("ObservationUID", 0L, bReducedSet, dRetrievedDataColumnInfo));
                                    DataObjectUID OEFilterUID = new DataObjectUID(ExtractRecordsDataValue("FilterUID", 0L, bReducedSet, dRetrievedDataColumnInfo));

                                    Double DMMeasurementError = ExtractRecordsDataValue("MeasurementError", 0d, bReducedSet, dRetrievedDataColumnInfo);
                                    Double DMResidual = ExtractRecordsDataValue("Residual", 0d, bReducedSet, dRetrievedDataColumnInfo);
                                    Double DMInnovation = ExtractRecordsDataValue("Innovation", 0d, bReducedSet, dRetrievedDataColumnInfo);

                                    // Create derived class object with primitive data fields
                                    ObsTrackerMetrics DerivedData = new ObsTrackerMetrics(CommonDataItem.ObsUID as ObservationUID,
                                                                                          CommonDataItem.SourceUID as PhysicalObjectUID, CommonDataItem.ParentUID, CommonDataItem.AssocUID,
                                                                                          CommonDataItem.TimeStamp,
                                                                                          DESourceType, OEUID, OEFilterUID, DMMeasurementError,
                                                                                          DMResidual, DMInnovation
                                                                                         );
                                    // Only a built item is wrapped; FixNumber is set after
                                    // construction from the common item.
                                    if (null != DerivedData)
                                    {
                                        Observations.ILoggerDataItem LoggerData = new Observations.LoggerDataItem(DerivedData, _DBLSTTimeStamp_);
                                        ((Observations.DataItem)DerivedData).FixNumber = CommonDataItem.FixNumber;  // Set directly in construct from original common object

                                        // Collect data...
                                        RetrievedData.Add(LoggerData);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log(ex, "[LOG]:[OTML] Unexpected exception thrown when extracting obs data.", 51533);
                                }

                                // Only dispatch records if enabled..................................................
                                if ((null != RxDataHandler) && (Observations.eDataRetrievalMethod.Buffered == RetMethod))
                                {
                                    // The flush happens only when the count equals the buffer size
                                    // exactly. With size 100: 70 new rows fill a 30-item list and
                                    // are sent, then every further 100 rows are sent.
                                    if (RetrievedData.Count == nBufferSize)
                                    {
                                        // Send buffer of data to interested parties
                                        RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, _DataItemType_, false));
                                        // Only items added by this read are counted, which is why
                                        // nInitNumRecords is subtracted before the buffer is
                                        // replaced.
                                        nNumRecords += RetrievedData.Count - nInitNumRecords;

                                        // Create a new buffer for use next iteration
                                        RetrievedData = new List<Observations.ILoggerDataItem>();
                                        // The new buffer starts empty, so every later flush counts
                                        // its full size.
                                        nInitNumRecords = 0;
                                    }
                                }
                            }
                        }
                        // The reader is closed before the end marker is fired, so subscribers are
                        // not called while it is still open.
                        Reader.Close();

                        // Slight of handing here, to allow other types to send an 'End of Data Marker' to clients...
                        if (null != RxDataHandler)
                        {
                            // Only the last repository sends the end flag. Otherwise the leftover
                            // rows stay in the caller's list, which the next repository's read can
                            // keep filling.
                            if (bLastRepository)
                            {
                                // The end event carries the remaining partial buffer. With 225
                                // rows, size 100 and an empty start, it carries 25 after two full
                                // sends.
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, _DataItemType_, true));
                            }

                            // The count is updated only inside this handler block, so without a
                            // subscriber the method returns 0 even when rows were added.
                            if (null != RetrievedData)
                            {
                                // Adds the leftover rows; the traced example gives 100 + 100 + 25
                                // = 225.
                                nNumRecords += RetrievedData.Count - nInitNumRecords;
                            }
                        }
                    }
                    // The using block disposes the connection even if this line is not reached.
                    Connection.Close();
                }
            }
            catch (Exception ex)
            {
                // Failures in opening, querying or firing events are logged here, and the count
                // reached so far is returned.
                WindowsEvent.Log(ex, "[LOG]:[OTML] Unexpected exception thrown when reading data.", 51534);
            }
            return nNumRecords;
        }

        /// <summary>
        /// Writes every item in bucket.DataBuffer as one row, returning true only when all rows
        /// were inserted; any failure is rethrown to the caller.
        /// </summary>
        public override Boolean SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            Boolean bSuccessful = false;
            try
            {
                // Filled by ExtractDoubleNoNulls with metric names and then handed to the
                // bounds-alarm check after the inserts.
                List<String> LocalBypassTableList = new List<String>();
                // One command is built and reused for every row, so only parameter values change
                // inside the loop.
                using (SQLiteCommand sqliteCmd = new SQLiteCommand(SQLiteCon))
                {
                    // Create parameters...
                    SQLiteParameter paramObsUID = CreateSQLiteParamWithValues(sqliteCmd, "@ObsUID", DbType.Int64);
                    SQLiteParameter paramSourceUID = CreateSQLiteParamWithValues(sqliteCmd, "@SourceUID", DbType.Int64);
                    SQLiteParameter paramSourceUIDType = CreateSQLiteParamWithValues(sqliteCmd, "@SourceUIDType", DbType.Int64);
                    SQLiteParameter paramParentUID = CreateSQLiteParamWithValues(sqliteCmd, "@ParentUID", DbType.Int64);
                    SQLiteParameter paramParentUIDType = CreateSQLiteParamWithValues(sqliteCmd, "@ParentUIDType", DbType.Int64);
                    SQLiteParameter paramAssocUID = CreateSQLiteParamWithValues(sqliteCmd, "@AssocUID", DbType.Int64);
                    SQLiteParameter paramTimeStamp = CreateSQLiteParamWithValues(sqliteCmd, "@TimeStamp", DbType.DateTime2);
                    SQLiteParameter paramTimeStampNano = CreateSQLiteParamWithValues(sqliteCmd, "@TimeStampNanoSeconds", DbType.Int64);
                    SQLiteParameter paramTimeStampPtpNano = CreateSQLiteParamWithValues(sqliteCmd, "@PtpTimeStampNanoSeconds", DbType.Int64);
                    SQLiteParameter paramFixNumber = CreateSQLiteParamWithValues(sqliteCmd, "@FixNumber", DbType.UInt32);
                    SQLiteParameter paramObservationType = CreateSQLiteParamWithValues(sqliteCmd, "@ObservationType", DbType.Int32);
                    SQLiteParameter paramObservationUID = CreateSQLiteParamWithValues(sqliteCmd, "@ObservationUID", DbType.Int64);
                    // The four metric and filter parameters pass an extra false to the helper,
                    // unlike the parameters created above them.
                    SQLiteParameter paramFilterUID = CreateSQLiteParamWithValues(sqliteCmd, "@FilterUID", DbType.Int64,false);
                    SQLiteParameter paramMeasurementError = CreateSQLiteParamWithValues(sqliteCmd, "@MeasurementError", DbType.Double,false);
                    SQLiteParameter paramResidual = CreateSQLiteParamWithValues(sqliteCmd, "@Residual", DbType.Double,false);
                    SQLiteParameter paramInnovation = CreateSQLiteParamWithValues(sqliteCmd, "@Innovation", DbType.Double,false);

                    // Configure command details in one place, once...
                    sqliteCmd.CommandText = "INSERT INTO ObsTrackerMetrics (" +
                                                "ObsUID, " +
                                                "SourceUID, SourceUIDType, " +
                                                "ParentUID, ParentUIDType, " +
                                                "AssocUID, " +
                                                "TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, " +
                                                "ObservationType, ObservationUID, " +
                                                "FilterUID, " +
                                                "MeasurementError, Residual, Innovation" +
                                                ") VALUES (" +
                                                "@ObsUID, " +
                                                "@SourceUID, @SourceUIDType, " +
                                                "@ParentUID, @ParentUIDType, " +
                                                "@AssocUID, " +
                                                "@TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, " +
                                                "@ObservationType, @ObservationUID, " +
                                                "@FilterUID, " +
                                                "@MeasurementError, @Residual, @Innovation" + 
                                                ");";
                    // Every insert runs inside the transaction supplied to the second constructor,
                    // so committing or rolling back is left to its owner.
                    sqliteCmd.Transaction = SQLiteTrans;

                    // Add parameters to the Command........................
                    sqliteCmd.Parameters.Add(paramObsUID);
                    sqliteCmd.Parameters.Add(paramSourceUID);
                    sqliteCmd.Parameters.Add(paramSourceUIDType);
                    sqliteCmd.Parameters.Add(paramParentUID);
                    sqliteCmd.Parameters.Add(paramParentUIDType);
                    sqliteCmd.Parameters.Add(paramAssocUID);
                    sqliteCmd.Parameters.Add(paramTimeStamp);
                    sqliteCmd.Parameters.Add(paramTimeStampNano);
                    sqliteCmd.Parameters.Add(paramTimeStampPtpNano);
                    sqliteCmd.Parameters.Add(paramFixNumber);
                    sqliteCmd.Parameters.Add(paramObservationType);
                    sqliteCmd.Parameters.Add(paramObservationUID);
                    sqliteCmd.Parameters.Add(paramFilterUID);
                    sqliteCmd.Parameters.Add(paramMeasurementError);
                    sqliteCmd.Parameters.Add(paramResidual);
                    sqliteCmd.Parameters.Add(paramInnovation);

                    // Now insert rows................................
                    foreach (ObsTrackerMetrics data in bucket.DataBuffer)
                    {
                        // Source and observation UIDs use the NoNulls helpers, while parent and
                        // association UIDs use the AllowingNulls helpers.
                        paramObsUID.Value = ExtractUIDValueNoNulls(data.ObsUID);
                        paramSourceUID.Value = ExtractUIDValueNoNulls(data.SourceUID);
                        paramSourceUIDType.Value = ExtractUIDTypeNoNulls(data.SourceUID);
                        paramParentUID.Value = ExtractUIDValueAllowingNulls(data.ParentUID);
                        paramParentUIDType.Value = ExtractUIDTypeAllowingNulls(data.ParentUID);
                        paramAssocUID.Value = ExtractUIDValueAllowingNulls(data.AssocUID);
                        paramTimeStampNano.Value = data.TimeStamp.Ticks;
                        paramFixNumber.Value = data.FixNumber;
                        paramObservationType.Value = data.ObservationType;
                        paramObservationUID.Value = ExtractUIDValueAllowingNulls(data.ObservationUID);
                        paramFilterUID.Value = ExtractUIDValueAllowingNulls(data.FilterUID);
                        // Each metric goes through ExtractDoubleNoNulls, which also receives the
                        // column name and the bypass list used for the alarm check.
                        paramMeasurementError.Value = ExtractDoubleNoNulls(data.MeasurementError, "MeasurementError", LocalBypassTableList);
                        paramResidual.Value = ExtractDoubleNoNulls(data.Residual, "Residual", LocalBypassTableList);
                        paramInnovation.Value = ExtractDoubleNoNulls(data.Innovation, "Innovation", LocalBypassTableList);

                        // Execute the command...
                        sqliteCmd.ExecuteNonQuery();
                    }

                    // Reached only after every row in the bucket has been executed; an item that
                    // is not ObsTrackerMetrics makes the foreach cast throw before this point.
                    bSuccessful = true;
                } // end using
                // Runs after the command is disposed, and only when every insert has succeeded.
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, LocalBypassTableList);

            }
            catch (Exception ex)
            {
                bSuccessful = false;
                System.Diagnostics.Trace.WriteLine("" + ex);
                // The exception is traced and passed on, so the caller decides what happens to the
                // open transaction.
                throw ex;
            }

            return bSuccessful;
        }

        /// <summary>
        /// SQLite twin of ReadSQLServerData, with the same buffering, counting and end-of-data
        /// rules, but it opens its own read connection from Repository.
        /// </summary>
        Int32 ReadSQLiteData(string sSQL, Observations.eDataRetrievalMethod RetMethod, Int32 nBufferSize, bool bLastRepository, bool bReducedSet, ref List<Observations.ILoggerDataItem> RetrievedData)
        {
            Int32 nNumRecords = 0;
            Int32 nInitNumRecords = 0;
            if (null != RetrievedData)
            {
                nInitNumRecords = RetrievedData.Count;
            }

            try
            {
                // Setup connection
                using (SQLiteConnection myConnection = SQLiteCon = GetConnection(Repository, bOpenConnection: true, SQLiteDatabaseOptions.fReadOnly))
                {
                    // The connection and command are kept in the SQLiteCon and SQLiteCmd fields,
                    // replacing any connection set by the bulk-insert constructor.
                    SQLiteCmd = SQLiteCon.CreateCommand();
                    if ((null != SQLiteCon) && (null != SQLiteCmd))
                    {
                        // Setup command
                        SQLiteCmd.CommandType = CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;

                        // Create a temp list of data types that we may need to fire events for.....
                        List<DataItemType> _DataItemType_ = new List<DataItemType> { DataItemType.ObsTrackerMetrics };

                        // GO 
                        SQLiteReader = SQLiteCmd.ExecuteReader();
                        // As with SQL Server, an empty result leaves a null list unchanged, and
                        // that null list may go out with the end marker.
                        if (true == SQLiteReader.HasRows)
                        {
                            // Create storage structure, if not already supplied
                            if (null == RetrievedData)
                            {
                                RetrievedData = new List<Observations.ILoggerDataItem>();
                            }

                            // Get Column info
                            Dictionary<string, string> dRetrievedDataColumnInfo = GetRetrievedSQLiteDataColumnInfo();

                            // Common IDataItem stuff is stored in the following object, but needs copying to the Derived DataItem
                            Observations.DataItem CommonDataItem = new Observations.DataItem();
                            // The SQLite extractor sets this to each row's record time.
                            CommonTime _DBLSTTimeStamp_ = CommonTime.MinValue;      // Record DB LST Timestamp for this derived class

                            // The shared CommonDataItem is refilled by
                            // ExtractSQLiteRecordsDataItem before each row's own columns are read.
                            while (true == SQLiteReader.Read())
                            {
                                // Pass (&) on to the derived class
                                ExtractSQLiteRecordsDataItem(CommonDataItem,
                                    bReducedSet, dRetrievedDataColumnInfo, out _DBLSTTimeStamp_,
                                    DataItemType.UnknownDataItemType);

                                // Conversion errors are logged with event id 51533 and the row is
                                // skipped; this path adds the wrapped item even when the null
                                // check below fails.
                                try
                                {
                                    // Derived primitive data fields first. Missing fields will be set to default i.e. zero bytes passed in LoggerTableData object
                                    DataItemType DESourceType = (DataItemType)ExtractSQLiteRecordsDataValue("ObservationType", (Int32)DataItemType.UnknownDataItemType, bReducedSet, dRetrievedDataColumnInfo);
                                    ObservationUID OEUID = new ObservationUID(ExtractSQLiteRecordsDataValue("ObservationUID", 0L, bReducedSet, dRetrievedDataColumnInfo));
                                    DataObjectUID OEFilterUID = new DataObjectUID(ExtractSQLiteRecordsDataValue("FilterUID", 0L, bReducedSet, dRetrievedDataColumnInfo));

                                    Double DMMeasurementError = ExtractSQLiteRecordsDataValue("MeasurementError", 0d, bReducedSet, dRetrievedDataColumnInfo);
                                    Double DMResidual = ExtractSQLiteRecordsDataValue("Residual", 0d, bReducedSet, dRetrievedDataColumnInfo);
                                    Double DMInnovation = ExtractSQLiteRecordsDataValue("Innovation", 0d, bReducedSet, dRetrievedDataColumnInfo);

                                    // Create derived class object with primitive data fields
                                    ObsTrackerMetrics DerivedData = new ObsTrackerMetrics(CommonDataItem.ObsUID as ObservationUID,
                                                                                          CommonDataItem.SourceUID as PhysicalObjectUID, CommonDataItem.ParentUID, CommonDataItem.AssocUID,
                                                                                          CommonDataItem.TimeStamp,
                                                                                          DESourceType, OEUID, OEFilterUID, DMMeasurementError,
                                                                                          DMResidual, DMInnovation
                                                                                         );
                                    if (null != DerivedData)
                                    {
                                        ((Observations.DataItem)DerivedData).FixNumber = CommonDataItem.FixNumber;  // Set directly in construct from original common object
                                    }

                                    // Collect data...
                                    RetrievedData.Add(new Observations.LoggerDataItem(DerivedData, _DBLSTTimeStamp_));
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log(ex, "[LOG]:[OTML] Unexpected exception thrown when extracting obs data.", 51533);
                                }

                                // Only dispatch records if enabled..................................................
                                if ((null != RxDataHandler) && (Observations.eDataRetrievalMethod.Buffered == RetMethod))
                                {
                                    // Flushes on exact equality with nBufferSize, the same as the
                                    // SQL Server reader.
                                    if (RetrievedData.Count == nBufferSize)
                                    {
                                        // Send buffer of data to interested parties
                                        RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, _DataItemType_, false));
                                        // Counts only the rows this call added to the flushed
                                        // buffer, then the new buffer counts from zero.
                                        nNumRecords += RetrievedData.Count - nInitNumRecords;

                                        // Create a new buffer for use next iteration
                                        RetrievedData = new List<Observations.ILoggerDataItem>();
                                        nInitNumRecords = 0;
                                    }
                                }
                            }
                        }
                        // Closed before the final event, so subscribers never see an open reader.
                        SQLiteReader.Close();

                        // Slight of handing here, to allow other types to send an 'End of Data Marker' to clients...
                        if (null != RxDataHandler)
                        {
                            // A non-last repository keeps its leftover rows in the caller's ref
                            // list for the next read.
                            if (bLastRepository)
                            {
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, _DataItemType_, true));
                            }

                            if (null != RetrievedData)
                            {
                                // As in the server path, rows are counted only when a handler is
                                // subscribed.
                                nNumRecords += RetrievedData.Count - nInitNumRecords;
                            }
                        }
                    }
                }// end using
            }
            catch (Exception ex)
            {
                // Any failure in connecting, reading or firing events is logged, and the partial
                // count is returned.
                WindowsEvent.Log(ex, "[LOG]:[OTML] Unexpected exception thrown when reading data.", 51534);
            }
            return nNumRecords;
        }
        #endregion
    }
}
