/*
 * Stores and reads acceleration observation rows for the logging repository, relying on the
 * DataItemLog base class for its connections, SQL builders and column extractors. ReadData chooses
 * the server reader or the file reader by RepositoryType. Both readers run a given SQL query, turn
 * each row into an AccelerationObs wrapped in a LoggerDataItem, and in Step mode hand each full
 * batch of nBufferSize items to the subscribed handler before starting a new list. The ref list
 * may already hold items on entry; those items are left out of the returned count.
 * SQLiteBulkInsert needs the connection and transaction passed to the second constructor. It runs
 * one parameterised INSERT for each acceleration observation in a bucket, then runs the base
 * bounds check over that bucket.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;
using Ixmebex;
using Ixmebex.Generic;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.Helpers;
using System.Diagnostics;
using SqlConnection = System.Data.SqlClient.SqlConnection;
using SqlCommand = System.Data.SqlClient.SqlCommand;
using SqlDataReader = System.Data.SqlClient.SqlDataReader;
using SqlDataAdapter = System.Data.SqlClient.SqlDataAdapter;
using SqlParameter = System.Data.SqlClient.SqlParameter;
using DbCommand = System.Data.Common.DbCommand;
using AccelerationObs = Ixmebex.Observations.AccelerationObs;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Handles the AccelerationObs table: the table name given to the base SQL builders, the column
    /// set read back into observations, and the column list written by the bulk insert.
    /// </summary>
    [Serializable]
    class AccelerationObsLog : DataItemLog
    {
        /// <summary>
        /// Constructor used for reading; a null handler is allowed, and then batches are never
        /// fired and only the ref list receives results.
        /// </summary>
        public AccelerationObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler) : base(repository)
        {
            //----------------------------------
            // setup handler
            //----------------------------------
            if (receivedDataHandler != null)
            {
                // Once subscribed, the handler receives every batch event and the final event that
                // the two readers fire.
                RxDataHandler.SubscribeTo(receivedDataHandler);
            }
        }

        /// <summary>
        /// Constructor used for writing; SQLiteBulkInsert later takes its connection and
        /// transaction from the base fields set here.
        /// </summary>
        public AccelerationObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
            : base(sqliteCon, sqliteTran)
        {
        }

        /// <summary>
        /// Returns the number of rows counted by the chosen reader; any repository type other than
        /// SqlServer or SQLite leaves the list untouched and returns 0.
        /// </summary>
        public override int ReadData(string sSQL,
                                     eDataRetrievalMethod RetMethod,
                                     int nBufferSize,
                                     bool bLastRepository,
                                     bool bReducedSet,
                                     ref List<ILoggerDataItem> RetrievedData)
        {
            // Stays 0 when the reader throws before returning, so the caller gets 0 after such a
            // failure is logged.
            int nCount = 0;
            try
            {
                // Both branches take the same arguments, and RetrievedData is passed by ref so the
                // reader can replace the caller's list after each batch.
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    nCount = ReadSQLServerData(sSQL,
                                               RetMethod,
                                               nBufferSize,
                                               bLastRepository,
                                               bReducedSet,
                                               ref RetrievedData);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    nCount = ReadSQLiteData(sSQL,
                                            RetMethod,
                                            nBufferSize,
                                            bLastRepository,
                                            bReducedSet,
                                            ref RetrievedData);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and not rethrown, so read failures reach the caller only
                // as a zero or partial count.
                WindowsEvent.Log(ex, "[LOG]:[AOL] Unexpected exception thrown when reading data.", WindowsEventID.LogAccelerationObs_UnexpectedReadFailure_51435);
            }

            // This is the count of rows the reader reported, which may differ from
            // RetrievedData.Count once batches have been fired and the list replaced.
            return nCount;
        }

        /// <summary>
        /// Builds the row-selection query by giving the base builder this class's table name along
        /// with the filters and the count of rows already read.
        /// </summary>
        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources,
                                                    List<ReferenceFrameUID> Parents,
                                                    List<AssociationUID> Associations,
                                                    IReadDataLimits DataLimits,
                                                    int CumulativeDataCount)
        {
            // The table name here must match the one used in the INSERT of SQLiteBulkInsert, or
            // reads and writes would use different tables.
            return GenerateSQLStatement("AccelerationObs",
                                        Sources,
                                        Parents,
                                        Associations,
                                        DataLimits,
                                        CumulativeDataCount);
        }

        /// <summary>
        /// Builds the matching row-count query over the same table and filters, without the
        /// cumulative count used for paging the data query.
        /// </summary>
        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources,
                                                    List<ReferenceFrameUID> Parents,
                                                    List<AssociationUID> Associations,
                                                    IReadDataLimits DataLimits)
        {
            // Same table name as the select builder, so both queries count and read the same rows.
            return GenerateCountSQLStatement("AccelerationObs",
                                        Sources,
                                        Parents,
                                        Associations,
                                        DataLimits);
        }

        /// <summary>
        /// Reads rows from the server database through the base Connection, Command and Reader
        /// fields; these are shared instance state, so two reads on one instance must not overlap.
        /// </summary>
        private int ReadSQLServerData(string sSQL,
                                 eDataRetrievalMethod RetMethod,
                                 int nBufferSize,
                                 bool bLastRepository,
                                 bool bReducedSet,
                                 ref List<ILoggerDataItem> RetrievedData)
        {
            // nCount gathers rows across batches; nCurrentBufferCount records how many items the
            // list held on entry, so those items are never counted as rows read here.
            int nCount = 0;
            int nCurrentBufferCount = 0;

            // For example, a list passed in with 3 items gives a starting offset of 3, and the
            // first batch then adds its size minus 3.
            if (RetrievedData != null)
            {
                nCurrentBufferCount = RetrievedData.Count;
            }

            try
            {
                // setup data reader
                using (Connection = new SqlConnection(ConnectionString))
                {
                    // The connection is opened only below, after the command is set up, and the
                    // using block disposes it when the read ends.
                    Command = new SqlCommand();

                    // Both objects were just created with new, so this guard always passes; the
                    // read logic sits inside it.
                    if ((Connection != null) && (Command != null))
                    {
                        Command.Connection = Connection;
                        Command.CommandType = CommandType.Text;
                        Command.CommandText = sSQL;
                        // Allows the server up to 60 seconds per command before the read fails
                        // into the outer catch.
                        Command.CommandTimeout = 60;

                        // reading the obs data
                        List<DataItemType> DataTypesRead = new List<DataItemType>();
                        // Every event fired by this method lists this single data type.
                        DataTypesRead.Add(DataItemType.AccelerationObs);
                        // The connection must be open before ExecuteReader, and it stays open
                        // until the using block ends.
                        Connection.Open();
                        Reader = Command.ExecuteReader();
                        // With no rows, the list is neither created nor changed; if the caller
                        // passed null, the final event and the list stay null.
                        if (Reader.HasRows)
                        {
                            // The list is created only once rows exist, so a caller that passes
                            // null can tell an empty result from an empty list.
                            if (RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            // determines which common fields to extract
                            Dictionary<string, string> dictReaderColInfo = GetRetrievedDataColumnInfo();
                            // One DataItem is reused for every row: ExtractRecordsDataItem refills
                            // it each time, and its values are copied into new UID and observation
                            // objects before the next row overwrites it.
                            DataItem column_info = new DataItem();
                            // Filled per row through the out argument of ExtractRecordsDataItem
                            // and given to each LoggerDataItem.
                            CommonTime prior_QCTimeStamp = CommonTime.MinValue;

                            // Each row runs three steps: fill the common fields, build the
                            // observation, then check whether a batch is full.
                            while (Reader.Read())
                            {
                                //--------------------------------
                                // extract the "common" values, i.e. 
                                // those contained within 'IDataItem'
                                //--------------------------------
                                ExtractRecordsDataItem(column_info, bReducedSet, dictReaderColInfo, out prior_QCTimeStamp);

                                // A failure on one row is logged and that row is skipped; the loop
                                // goes on with the next row.
                                try
                                {
                                    //--------------------------------
                                    // extract the retrieved record data
                                    //--------------------------------
                                    double dX = ExtractRecordsDataValue("X", (double)0, bReducedSet, dictReaderColInfo);
                                    double dY = ExtractRecordsDataValue("Y", (double)0, bReducedSet, dictReaderColInfo);
                                    double dZ = ExtractRecordsDataValue("Z", (double)0, bReducedSet, dictReaderColInfo);
                                    // Missing or reduced-set columns fall back to 0 for the axis
                                    // values and false for the validity flags, as given in these
                                    // calls.
                                    bool bXValid = ExtractRecordsDataValue("XValid", (bool)false, bReducedSet, dictReaderColInfo);
                                    bool bYValid = ExtractRecordsDataValue("YValid", (bool)false, bReducedSet, dictReaderColInfo);
                                    bool bZValid = ExtractRecordsDataValue("ZValid", (bool)false, bReducedSet, dictReaderColInfo);

                                    // A row carrying an ObsUID keeps its stored value; a row
                                    // without one gets an AccelerationObsUID made by the default
                                    // constructor.
                                    AccelerationObsUID ObsUID = null;
                                    if (column_info.ObsUID != null)
                                    {
                                        ObsUID = new AccelerationObsUID(column_info.ObsUID.Value);
                                    }
                                    else
                                    {
                                        // The default constructor is used whenever the row has no
                                        // stored ObsUID.
                                        ObsUID = new AccelerationObsUID();
                                    }

                                    //--------------------------------
                                    // create a new observation item
                                    //--------------------------------
                                    AccelerationObs NewObsItem = new AccelerationObs(ObsUID,
                                                                                     column_info.SourceUID,
                                                                                     column_info.ParentUID,
                                                                                     column_info.AssocUID,
                                                                                     column_info.TimeStamp,
                                                                                     dX,
                                                                                     dY,
                                                                                     dZ,
                                                                                     bXValid,
                                                                                     bYValid,
                                                                                     bZValid);

                                    //--------------------------------
                                    // if we have a new observation, 
                                    // copy the common field values.
                                    //--------------------------------
                                    if (NewObsItem != null)
                                    {
                                        // The wrapper pairs the observation with the QC timestamp
                                        // taken from this row's common fields.
                                        ILoggerDataItem DataItem = new LoggerDataItem(NewObsItem, prior_QCTimeStamp);

                                        //--------------------------------
                                        // copy the common field values
                                        //--------------------------------
                                        NewObsItem.FixNumber = column_info.FixNumber;

                                        //--------------------------------
                                        // add it to the return list
                                        //--------------------------------
                                        RetrievedData.Add(DataItem);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Logged with the per-row event ID, which differs from the
                                    // whole-read ID used further down.
                                    WindowsEvent.Log(ex, "[LOG]:[AOL] Unexpected exception thrown when extracting obs data.", WindowsEventID.LogAccelerationObs_UnexpectedReadDataFailure_51434);
                                }

                                // Fires only in Step mode with a subscriber, and only when the
                                // list size equals nBufferSize exactly. With a buffer of 10 and 3
                                // items passed in, the first batch fires after 7 rows.
                                if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataTypesRead, false));
                                    // In that example, 10 minus 3 adds 7, so the 3 items from the
                                    // caller are not counted.
                                    nCount += RetrievedData.Count - nCurrentBufferCount;
                                    // A new list is made rather than clearing the old one, because
                                    // the handler holds the old list through the event args. The
                                    // caller's ref variable ends up holding only the last, partial
                                    // batch.
                                    RetrievedData = new List<ILoggerDataItem>();
                                    nCurrentBufferCount = 0;
                                }
                            }
                        }
                        // The reader is closed before the final event fires, while the connection
                        // stays open until the using block ends.
                        Reader.Close();

                        // Both the final event and the last count step happen only when a handler
                        // is subscribed.
                        if (RxDataHandler != null)
                        {
                            // Only the last repository in a read sends the event marked as final.
                            // Earlier repositories leave their remaining items in the list for the
                            // caller to carry on.
                            if (bLastRepository)
                            {
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataTypesRead, true));
                            }

                            if (RetrievedData != null)
                            {
                                // Adds the rows in the last partial list. With a buffer of 10, 3
                                // items passed in and 15 rows read, the batch adds 7 and this step
                                // adds 8, giving 15.
                                nCount += RetrievedData.Count - nCurrentBufferCount;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures in connecting, running the command or reading are logged here; any
                // count gathered so far is still returned.
                WindowsEvent.Log(ex, "[LOG]:[AOL] Unexpected exception thrown when reading data.", WindowsEventID.LogAccelerationObs_UnexpectedReadFailure_51435);
            }

            // Rows whose extraction failed are not in the list, so they are never counted.
            return nCount;
        }

        /// <summary>
        /// Writes every AccelerationObs in the bucket inside the transaction given to the second
        /// constructor; other item types in the bucket are passed over without error.
        /// </summary>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            // Stays false if an exception occurs, but the catch rethrows, so a caller sees either
            // true or an exception.
            bool bOk = false;
            try
            {
                //----------------------------------
                // create a list of all uid's to check 
                // against each data item addition
                //----------------------------------
                List<string> checkUIDs = new List<string>();

                //----------------------------------
                // execute statement
                //----------------------------------
                using (SQLiteCommand cmd = new SQLiteCommand(SQLiteCon))
                {
                    //----------------------------------
                    // create binding parameters linked to
                    // DataItem expected keys etc
                    //----------------------------------
                    SQLiteParameter sparam_ObsUID = CreateSQLiteParamWithValues(cmd, "@ObsUID", System.Data.DbType.Int64);
                    SQLiteParameter sparam_SourceUID = CreateSQLiteParamWithValues(cmd, "@SourceUID", System.Data.DbType.Int64);
                    SQLiteParameter sparam_SourceUIDType = CreateSQLiteParamWithValues(cmd, "@SourceUIDType", System.Data.DbType.Int64);
                    SQLiteParameter sparam_ParentUID = CreateSQLiteParamWithValues(cmd, "@ParentUID", System.Data.DbType.Int64);
                    SQLiteParameter sparam_ParentUIDType = CreateSQLiteParamWithValues(cmd, "@ParentUIDType", System.Data.DbType.Int64);
                    SQLiteParameter sparam_AssocUID = CreateSQLiteParamWithValues(cmd, "@AssocUID", System.Data.DbType.Int64);
                    SQLiteParameter sparam_Timestamp = CreateSQLiteParamWithValues(cmd, "@TimeStamp", System.Data.DbType.DateTime2);
                    SQLiteParameter sparam_TimestampNanaoSeconds = CreateSQLiteParamWithValues(cmd, "@TimeStampNanoSeconds", System.Data.DbType.Int64);
                    SQLiteParameter sparam_PtpTimestampNanaoSeconds = CreateSQLiteParamWithValues(cmd, "@PtpTimeStampNanoSeconds", System.Data.DbType.Int64);
                    // The parameters are created once and reused for every row, with only their
                    // values rebound inside the loop.
                    SQLiteParameter sparam_FixNumber = CreateSQLiteParamWithValues(cmd, "@FixNumber", System.Data.DbType.UInt32);
                    SQLiteParameter sparam_X = CreateSQLiteParamWithValues(cmd, "@X", System.Data.DbType.Double);
                    SQLiteParameter sparam_Y = CreateSQLiteParamWithValues(cmd, "@Y", System.Data.DbType.Double);
                    SQLiteParameter sparam_Z = CreateSQLiteParamWithValues(cmd, "@Z", System.Data.DbType.Double);
                    SQLiteParameter sparam_XValid = CreateSQLiteParamWithValues(cmd, "@XValid", System.Data.DbType.Boolean);
                    SQLiteParameter sparam_YValid = CreateSQLiteParamWithValues(cmd, "@YValid", System.Data.DbType.Boolean);
                    SQLiteParameter sparam_ZValid = CreateSQLiteParamWithValues(cmd, "@ZValid", System.Data.DbType.Boolean);

                    // The sixteen column names and the sixteen parameter names are listed in the
                    // same order; a column added here also needs a parameter created, added and
                    // bound below.
                    cmd.CommandText = "INSERT INTO AccelerationObs" +
                                       " (" +
                                      "ObsUID, " +
                                      "SourceUID, " +
                                      "SourceUIDType, " +
                                      "ParentUID, " +
                                      "ParentUIDType, " +
                                      "AssocUID, " +
                                      "TimeStamp, " +
                                      "TimeStampNanoSeconds, " +
                                      "PtpTimeStampNanoSeconds, " +
                                      "FixNumber, " +
                                      "X, " +
                                      "Y, " +
                                      "Z, " +
                                      "XValid, " +
                                      "YValid, " +
                                      "ZValid" +

                                      ") VALUES (" +

                                      "@ObsUID, " +
                                      "@SourceUID, " +
                                      "@SourceUIDType, " +
                                      "@ParentUID, " +
                                      "@ParentUIDType, " +
                                      "@AssocUID, " +
                                      "@TimeStamp, " +
                                      "@TimeStampNanoSeconds, " +
                                      "@PtpTimeStampNanoSeconds, " +
                                      "@FixNumber, " +
                                      "@X, " +
                                      "@Y, " +
                                      "@Z, " +
                                      "@XValid, " +
                                      "@YValid, " +
                                      "@ZValid);"; 

                    // Binding to the shared transaction means the rows are committed or rolled
                    // back by whoever owns SQLiteTrans, not by this method.
                    cmd.Transaction = SQLiteTrans;

                    //----------------------------------
                    // add params to command object
                    //----------------------------------
                    cmd.Parameters.Add(sparam_ObsUID);
                    cmd.Parameters.Add(sparam_SourceUID);
                    cmd.Parameters.Add(sparam_SourceUIDType); 
                    cmd.Parameters.Add(sparam_ParentUID);
                    cmd.Parameters.Add(sparam_ParentUIDType);
                    cmd.Parameters.Add(sparam_AssocUID);
                    cmd.Parameters.Add(sparam_Timestamp);
                    cmd.Parameters.Add(sparam_TimestampNanaoSeconds);
                    cmd.Parameters.Add(sparam_PtpTimestampNanaoSeconds);
                    cmd.Parameters.Add(sparam_FixNumber);
                    cmd.Parameters.Add(sparam_X);
                    cmd.Parameters.Add(sparam_Y);
                    cmd.Parameters.Add(sparam_Z);
                    cmd.Parameters.Add(sparam_XValid);
                    cmd.Parameters.Add(sparam_YValid);
                    cmd.Parameters.Add(sparam_ZValid);

                    //----------------------------------
                    // bind the parameter objects to their corresponding values
                    // 
                    // attempt to save memory by accessing the values/fields
                    // directly (i.e. without any cast assignments)
                    //----------------------------------
                    foreach (IDataItem item in bucket.DataBuffer)
                    {
                        // The type check keeps a mixed bucket usable: only acceleration
                        // observations are written.
                        if (item is AccelerationObs)
                        {
                            AccelerationObs info = item as AccelerationObs;

                            // The source, parent and association UIDs go through the base UID
                            // extractors; the parent and association use the variants named as
                            // allowing nulls, the observation and source those named as not.
                            sparam_ObsUID.Value = ExtractUIDValueNoNulls(info.ObsUID);
                            sparam_SourceUID.Value = ExtractUIDValueNoNulls(info.SourceUID);
                            sparam_SourceUIDType.Value = ExtractUIDTypeNoNulls(info.SourceUID);
                            sparam_ParentUID.Value = ExtractUIDValueAllowingNulls(info.ParentUID);
                            sparam_ParentUIDType.Value = ExtractUIDTypeAllowingNulls(info.ParentUID);
                            sparam_AssocUID.Value = ExtractUIDValueAllowingNulls(info.AssocUID);
                            sparam_TimestampNanaoSeconds.Value = info.TimeStamp.Ticks;                    // save as "ticks" because it corresponds to DateTime and is the approach taken across Nlogger
                            sparam_FixNumber.Value = info.FixNumber;

                            // checkUIDs is passed to each axis extractor and later to the bounds
                            // check, so anything these calls record there reaches that check.
                            sparam_X.Value = ExtractDoubleNoNulls(info.X, "X", checkUIDs);
                            sparam_Y.Value = ExtractDoubleNoNulls(info.Y, "Y", checkUIDs);
                            sparam_Z.Value = ExtractDoubleNoNulls(info.Z, "Z", checkUIDs);
                            // Validity flags are written as they are, so a stored axis value can
                            // be kept even when its flag marks it invalid.
                            sparam_XValid.Value = info.XValid;
                            sparam_YValid.Value = info.YValid;
                            sparam_ZValid.Value = info.ZValid;

                            //----------------------------------
                            // execute statement
                            //----------------------------------
                            cmd.ExecuteNonQuery();
                        }
                    }

                    // Set only after every matching item has been inserted; an error on any row
                    // leaves the flag false and goes to the catch.
                    bOk = true;
                }

                //----------------------------------
                // check whether or not the data bucket 
                // forms part of a member of the configured 
                // data pools. If it does, check whether or 
                // not any of the new data bucket's values fall
                // outside of the generic bounds set in the 
                // database.
                //----------------------------------
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, checkUIDs);
            }
            catch (Exception ex)
            {
                // An exception from any single row ends the whole insert; rows already executed
                // stay in the open transaction for its owner to handle.
                bOk = false;
                Trace.WriteLine(ex.ToString());
                // The exception is written to trace output first and then passed to the caller,
                // unlike the read methods, which only log.
                throw ex;
            }

            return bOk;
        }

        /// <summary>
        /// The file-database reader follows the same steps, batch rules and counting as
        /// ReadSQLServerData, but uses the SQLite extractors and opens its connection read-only.
        /// </summary>
        int ReadSQLiteData(string sSQL,
                                 eDataRetrievalMethod RetMethod,
                                 int nBufferSize,
                                 bool bLastRepository,
                                 bool bReducedSet,
                                 ref List<ILoggerDataItem> RetrievedData)
        {
            // Same counting scheme as the server reader: the items already in the list on entry
            // are left out of the count.
            int nCount = 0;
            int nCurrentBufferCount = 0;

            // A list passed in with items makes the first batch fire after fewer new rows, for the
            // same reason as in the server reader.
            if (RetrievedData != null)
            {
                nCurrentBufferCount = RetrievedData.Count;
            }

            try
            {
                // setup data reader
                using (SQLiteCon = GetConnection(Repository, true, SQLiteDatabaseOptions.fReadOnly))
                {
                    // The command is made from the connection returned by GetConnection, which the
                    // using block disposes when the read ends.
                    SQLiteCmd = SQLiteCon.CreateCommand();

                    // The connection was already used on the line above, so this guard only wraps
                    // the read logic.
                    if ((SQLiteCon != null) && (SQLiteCmd != null))
                    {
                        SQLiteCmd.CommandType = CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;

                        // reading the obs data
                        List<DataItemType> DataTypesRead = new List<DataItemType>();
                        DataTypesRead.Add(DataItemType.AccelerationObs);
                        // No command timeout is set here, unlike the server path, so the
                        // provider's default applies.
                        SQLiteReader = SQLiteCmd.ExecuteReader();
                        // As in the server reader, with no rows the list stays as passed in, even
                        // if that is null.
                        if (SQLiteReader.HasRows)
                        {
                            if (RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            // determines which common fields to extract
                            Dictionary<string, string> dictReaderColInfo = GetRetrievedSQLiteDataColumnInfo();
                            // A single DataItem is refilled per row by
                            // ExtractSQLiteRecordsDataItem, so its values must be copied out
                            // before the next Read.
                            DataItem column_info = new DataItem();
                            CommonTime prior_QCTimeStamp = CommonTime.MinValue;

                            // Each row fills the common fields, builds the observation, then
                            // checks whether a batch is full.
                            while (SQLiteReader.Read())
                            {
                                //--------------------------------
                                // extract the "common" values, i.e. 
                                // those contained within IDataItem
                                //--------------------------------
                                ExtractSQLiteRecordsDataItem(column_info, bReducedSet, dictReaderColInfo, out prior_QCTimeStamp);

                                // A failing row is logged and skipped, and reading continues with
                                // the next row.
                                try
                                {
                                    //--------------------------------
                                    // extract the retrieved record data
                                    //--------------------------------
                                    double dX = ExtractSQLiteRecordsDataValue("X", (double)0, bReducedSet, dictReaderColInfo);
                                    double dY = ExtractSQLiteRecordsDataValue("Y", (double)0, bReducedSet, dictReaderColInfo);
                                    double dZ = ExtractSQLiteRecordsDataValue("Z", (double)0, bReducedSet, dictReaderColInfo);
                                    bool bXValid = ExtractSQLiteRecordsDataValue("XValid", (bool)false, bReducedSet, dictReaderColInfo);
                                    bool bYValid = ExtractSQLiteRecordsDataValue("YValid", (bool)false, bReducedSet, dictReaderColInfo);
                                    bool bZValid = ExtractSQLiteRecordsDataValue("ZValid", (bool)false, bReducedSet, dictReaderColInfo);

                                    //--------------------------------
                                    // create a new observation item
                                    //--------------------------------
                                    AccelerationObsUID ObsUID = null;
                                    // A stored ObsUID keeps its value; otherwise the default
                                    // AccelerationObsUID constructor supplies one.
                                    if (column_info.ObsUID != null)
                                    {
                                        ObsUID = new AccelerationObsUID(column_info.ObsUID.Value);
                                    }
                                    else
                                    {
                                        ObsUID = new AccelerationObsUID();
                                    }

                                    // The argument order matches the server reader: the three
                                    // UIDs, the timestamp, the three axis values, then the three
                                    // validity flags.
                                    AccelerationObs NewObsItem = new AccelerationObs(ObsUID,
                                                                                     column_info.SourceUID,
                                                                                     column_info.ParentUID,
                                                                                     column_info.AssocUID,
                                                                                     column_info.TimeStamp,
                                                                                     dX,
                                                                                     dY,
                                                                                     dZ,
                                                                                     bXValid,
                                                                                     bYValid,
                                                                                     bZValid);

                                    //--------------------------------
                                    // if we have a new observation, 
                                    // copy the common field values.
                                    //--------------------------------
                                    if (NewObsItem != null)
                                    {
                                        // The fix number read into the common fields is set on the
                                        // new observation before it is wrapped.
                                        NewObsItem.FixNumber = column_info.FixNumber;
                                    }

                                    //--------------------------------
                                    // add it to the return list
                                    //--------------------------------
                                    // Every item read from the file database is wrapped with
                                    // its row's record time as its QC timestamp.
                                    RetrievedData.Add(new LoggerDataItem(NewObsItem, prior_QCTimeStamp));
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log(ex, "[LOG]:[AOL] Unexpected exception thrown when extracting obs data.", WindowsEventID.LogAccelerationObs_UnexpectedReadDataFailure_51434);
                                }

                                // Same batch rule as the server reader: Step mode, a subscriber,
                                // and a list size exactly equal to nBufferSize.
                                if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataTypesRead, false));
                                    nCount += RetrievedData.Count - nCurrentBufferCount;
                                    // The fired list now belongs to the handler through the event
                                    // args; later rows go into a fresh list that starts at zero.
                                    RetrievedData = new List<ILoggerDataItem>();
                                    nCurrentBufferCount = 0;
                                }
                            }
                        }
                        // Closed before the final event, so handlers never see an open reader on
                        // this instance.
                        SQLiteReader.Close();

                        if (RxDataHandler != null)
                        {
                            if (bLastRepository)
                            {
                                // Only the last repository marks its event as final, and it
                                // delivers whatever partial batch is left.
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataTypesRead, true));
                            }

                            if (RetrievedData != null)
                            {
                                // With a handler, the total equals the rows added across all
                                // batches. For example, a buffer of 4, nothing passed in and 9
                                // rows gives 4, then 4, then 1.
                                nCount += RetrievedData.Count - nCurrentBufferCount;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged under the same whole-read event ID as the server path, so
                // either store reports the same way.
                WindowsEvent.Log(ex, "[LOG]:[AOL] Unexpected exception thrown when reading data.", WindowsEventID.LogAccelerationObs_UnexpectedReadFailure_51435);
            }

            // The count covers only rows that were added to a list, whether fired in a batch or
            // left in the final list.
            return nCount;
        }
    }
}
