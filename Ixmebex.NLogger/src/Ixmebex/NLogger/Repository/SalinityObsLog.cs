/*
 * Reads salinity observations from a SQL Server or SQLite logging table into logger data items,
 * and bulk-inserts them into SQLite. ReadData picks a reader by repository type. Both readers run
 * the caller's SQL, rebuild one SalinityObs per row with the shared column extraction helpers, and
 * append it to the caller's list, which is passed by ref. In buffer mode each full batch is fired
 * to the subscribed handler and swapped for a fresh list. The final partial batch is fired only
 * for the last repository, so a caller reading several repositories in turn carries leftover
 * records forward through the same list. SQLiteBulkInsert writes a buffered table of SalinityObs
 * rows through one reused parameterized command on the connection and transaction held by the base
 * class.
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
    /// <summary>
    /// Logs salinity data items
    /// </summary>
    [Serializable]
    class SalinityObsLog : DataItemLog
    {
        /// <summary>
        /// Creates a salinity log for the given repository, optionally subscribing a received data handler.
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="receivedDataHandler"></param>
        public SalinityObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler) : base(repository)
        {
            // A null handler leaves RxDataHandler without this subscription, so the readers below
            // never fire batches for it.
            if (receivedDataHandler != null)
            {
                RxDataHandler.SubscribeTo(receivedDataHandler);
            }
        }
        /// <summary>
        /// Use this constructor for arbitrary database access (external to the logging task).
        /// </summary>
        /// <param name="sqliteCon"></param>
        /// <param name="sqliteTran"></param>
        public SalinityObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran) : base(sqliteCon, sqliteTran)
        {
        }
        /// <summary>
        /// Reads Salinity data from the logging database.
        /// </summary>
        /// <param name="sSQL"></param>
        /// <param name="RetMethod"></param>
        /// <param name="nBufferSize"></param>
        /// <param name="bLastRepository"></param>
        /// <param name="bReducedSet"></param>
        /// <param name="RetrievedData"></param>
        /// <returns></returns>
        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet,
                                               ref List<ILoggerDataItem> RetrievedData)
        {
            // Stays 0 when the repository type is neither SQL Server nor SQLite, because neither
            // branch runs.
            int nCumulativeDataCount = 0;

            try
            {
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    nCumulativeDataCount = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    nCumulativeDataCount = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
            }
            catch (Exception ex)
            {
                // Both readers catch their own exceptions, so this mainly covers failures in the
                // type check or dispatch; the count is then 0.
                WindowsEvent.Log(ex, "[LOG]:[SOL] Unexpected exception thrown when reading data.", 51595);
            }

            return nCumulativeDataCount;
        }

        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations,
                                                                    IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            // Fixes the table name so the shared base generator builds the query against the
            // SalinityObs table.
            return GenerateSQLStatement("SalinityObs", Sources, Parents, Associations, DataLimits, CumulativeDataCount);
        }

        /// <summary>
        /// Generates an SQL statement based on the arguments.
        /// </summary>
        /// <param name="Sources"></param>
        /// <param name="Parents"></param>
        /// <param name="Associations"></param>
        /// <param name="DataLimits"></param>
        /// <returns></returns>
        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            // Same table name as the data query, so the count and the read cover the same rows.
            return GenerateCountSQLStatement("SalinityObs", Sources, Parents, Associations, DataLimits);
        }

        /// <summary>
        /// Reads SQLServer data from the logging database in line with the required method.
        /// </summary>
        /// <param name="sSQL"></param>
        /// <param name="RetMethod"></param>
        /// <param name="nBufferSize"></param>
        /// <param name="bLastRepository"></param>
        /// <param name="bReducedSet"></param>
        /// <param name="RetrievedData"></param>
        /// <returns></returns>
        private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, 
                                                         bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nCumulativeDataCount = 0;
            // Records already in the caller's list are excluded from this call's count. For
            // example, with 3 items passed in and 4 rows read, the count is 7 - 3 = 4.
            int nStartingDataCount = 0;

            if (RetrievedData != null)
            {
                nStartingDataCount = RetrievedData.Count;
            }

            try
            {
                // The connection field is disposed when this block exits, even if reading throws.
                using (Connection = new SqlConnection(ConnectionString))
                {
                    Command = new SqlCommand();

                    if ((Connection != null) && (Command != null))
                    {
                        Command.Connection = Connection;
                        Command.CommandType = CommandType.Text;
                        Command.CommandText = sSQL;
                        // Sixty seconds; a slower query throws and is logged by the outer catch,
                        // returning whatever was counted so far.
                        Command.CommandTimeout = 60;

                        // Every batch fired from this method reports only the Salinity data type.
                        List<DataItemType> RetrievedDataItemTypes = new List<DataItemType>();
                        RetrievedDataItemTypes.Add(DataItemType.SalinityObs);

                        Connection.Open();

                        Reader = Command.ExecuteReader();

                        if (Reader.HasRows)
                        {
                            // The list is created only when rows exist, so an empty result with a
                            // null list leaves RetrievedData null.
                            if (RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            Dictionary<string, string> dictRetrievedDataCols = GetRetrievedDataColumnInfo();
                            // One DataItem is reused for all rows and refilled by the extraction
                            // call on each read.
                            DataItem dataItem = new DataItem();
                            CommonTime timeStampToggle = CommonTime.MinValue;

                            while (Reader.Read())
                            {
                                // Also outputs the time stamp toggle that is stored with each
                                // logger data item below.
                                ExtractRecordsDataItem(dataItem, bReducedSet, dictRetrievedDataCols, out timeStampToggle, DataItemType.UnknownDataItemType);

                                // A row that fails to convert is logged and skipped, and the loop
                                // goes on to the next row.
                                try
                                {
                                    // The second argument is the default type and value passed to
                                    // the extractor, 0 for salinity and false for validity.
                                    double Salinity = ExtractRecordsDataValue("Salinity", 0d, bReducedSet, dictRetrievedDataCols);
                                    bool SalinityValid = ExtractRecordsDataValue("SalinityValid", false, bReducedSet, dictRetrievedDataCols);

                                    SalinityObsUID salinityObsUID = null;

                                    // Keeps the stored observation UID when one was read;
                                    // otherwise a new SalinityObsUID is made.
                                    if (dataItem.ObsUID != null)
                                    {
                                        salinityObsUID = new SalinityObsUID(dataItem.ObsUID.Value);
                                    }
                                    else
                                    {
                                        salinityObsUID = new SalinityObsUID();
                                    }

                                    SalinityObs salinityObs = new SalinityObs(salinityObsUID, dataItem.SourceUID, dataItem.ParentUID, dataItem.AssocUID,
                                                                              dataItem.TimeStamp, Salinity, SalinityValid);

                                    if (salinityObs != null)
                                    {
                                        salinityObs.FixNumber = dataItem.FixNumber;

                                        // Wraps the observation with this row's toggle value
                                        // before it joins the current batch.
                                        RetrievedData.Add(new LoggerDataItem(salinityObs, timeStampToggle));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log(ex, "[LOG]:[SOL] Unexpected exception thrown when extracting obs data.", 51594);
                                }

                                // The test is for equality with the buffer size, checked after
                                // every row, even one that failed to convert. Example: buffer size
                                // 100 and 40 items passed in; the first batch fires after 60 new
                                // rows.
                                if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, RetrievedDataItemTypes, false));

                                    // Only the records added during this call are counted. After
                                    // the swap below, the starting count is 0, so later batches
                                    // count in full.
                                    nCumulativeDataCount += (RetrievedData.Count - nStartingDataCount);

                                    // The fired list belongs to the subscriber from here on. The
                                    // caller's ref variable now holds this new list, not the one
                                    // it passed in.
                                    RetrievedData = new List<ILoggerDataItem>();
                                    nStartingDataCount = 0;
                                }
                            }
                        }

                        // The reader is closed before the final batch fires, so handlers run with
                        // no open reader.
                        Reader.Close();

                        // The last partial batch is added to the returned count only in this
                        // block. With no handler, rows are still appended to RetrievedData, but
                        // only counts from earlier fires are added.
                        if (RxDataHandler != null)
                        {
                            if (bLastRepository == true)
                            {
                                // The true flag marks the final batch. Without a buffered read it
                                // carries everything read, and it may be empty or null when no
                                // rows came back.
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, RetrievedDataItemTypes, true));
                            }

                            // When this is not the last repository, the remainder stays in
                            // RetrievedData for the caller to pass to the next repository's read,
                            // and only its new records are counted here.
                            if (RetrievedData != null)
                            {
                                nCumulativeDataCount += (RetrievedData.Count - nStartingDataCount);
                            }
                        }
                    }

                    Connection.Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[SOL] Unexpected exception thrown when reading data.", 51595);
            }

            // A thrown exception logs and returns the count reached so far, while RetrievedData
            // keeps whatever rows were appended.
            return nCumulativeDataCount;
        }

        /// <summary>
        /// Needs SQLiteCon and SQLiteTrans to be set, for example by the connection-and-transaction
        /// constructor. Rows are written inside that transaction, and committing it is left to the
        /// code that owns it.
        /// </summary>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            bool bResult = false;

            try
            {
                // Passed to the salinity extraction for each row and then to the bounds alarm
                // check.
                List<string> ident = new List<string>();

                using (SQLiteCommand CreateCmd = new SQLiteCommand(this.SQLiteCon))
                {
                    // Each parameter is created once and reused, with its value overwritten for
                    // every row in the loop.
                    SQLiteParameter ParamObsUID = CreateSQLiteParamWithValues(CreateCmd, "@ObsUID", DbType.Int64, false);
                    SQLiteParameter ParamSourceUID = CreateSQLiteParamWithValues(CreateCmd, "@SourceUID", DbType.Int64, false);
                    SQLiteParameter ParamSourceUIDType = CreateSQLiteParamWithValues(CreateCmd, "@SourceUIDType", DbType.Int64, false);
                    SQLiteParameter ParamParentUID = CreateSQLiteParamWithValues(CreateCmd, "@ParentUID", DbType.Int64, false);
                    SQLiteParameter ParamParentUIDType = CreateSQLiteParamWithValues(CreateCmd, "@ParentUIDType", DbType.Int64, false);
                    SQLiteParameter ParamAssocUID = CreateSQLiteParamWithValues(CreateCmd, "@AssocUID", DbType.Int64, false);
                    SQLiteParameter ParamTimeStamp = CreateSQLiteParamWithValues(CreateCmd, "@TimeStamp", DbType.DateTime2, false);
                    SQLiteParameter ParamTimeStampNanoSeconds = CreateSQLiteParamWithValues(CreateCmd, "@TimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter ParamPtpTimeStampNanoSeconds = CreateSQLiteParamWithValues(CreateCmd, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter ParamFixNumber = CreateSQLiteParamWithValues(CreateCmd, "@FixNumber", DbType.UInt32, false);
                    SQLiteParameter ParamSalinity = CreateSQLiteParamWithValues(CreateCmd, "@Salinity", DbType.Double, false);
                    SQLiteParameter ParamSalinityValid = CreateSQLiteParamWithValues(CreateCmd, "@SalinityValid", DbType.Boolean, false);

                    // WARNING! - the ORDER of the inserted parameters, _MUST_ match the order of the table's columns
                    // that are being inserted in the command's text.
                    CreateCmd.CommandText = "INSERT INTO " +
                                                "SalinityObs (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, " +
                                                            "TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, " +
                                                            "Salinity, SalinityValid ) " +
                                                "VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, " +
                                                            "@TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, " +
                                                            "@Salinity, @SalinityValid);";

                    // Every insert joins the caller's transaction, so a rollback there undoes the
                    // whole bucket.
                    CreateCmd.Transaction = this.SQLiteTrans;
                    CreateCmd.Parameters.Add(ParamObsUID);
                    CreateCmd.Parameters.Add(ParamSourceUID);
                    CreateCmd.Parameters.Add(ParamSourceUIDType);
                    CreateCmd.Parameters.Add(ParamParentUID);
                    CreateCmd.Parameters.Add(ParamParentUIDType);
                    CreateCmd.Parameters.Add(ParamAssocUID);
                    CreateCmd.Parameters.Add(ParamTimeStamp);
                    CreateCmd.Parameters.Add(ParamTimeStampNanoSeconds);
                    CreateCmd.Parameters.Add(ParamPtpTimeStampNanoSeconds);
                    CreateCmd.Parameters.Add(ParamFixNumber);
                    CreateCmd.Parameters.Add(ParamSalinity);
                    CreateCmd.Parameters.Add(ParamSalinityValid);

                    // Each buffer entry is cast to SalinityObs, so an entry of any other type
                    // throws and ends the insert partway through.
                    foreach (SalinityObs item in bucket.DataBuffer)
                    {
                        // Observation and source UIDs use the NoNulls extractors, while parent and
                        // association UIDs use the AllowingNulls ones.
                        ParamObsUID.Value = ExtractUIDValueNoNulls(item.ObsUID);
                        ParamSourceUID.Value = ExtractUIDValueNoNulls(item.SourceUID);
                        ParamSourceUIDType.Value = ExtractUIDTypeNoNulls(item.SourceUID);
                        ParamParentUID.Value = ExtractUIDValueAllowingNulls(item.ParentUID);
                        ParamParentUIDType.Value = ExtractUIDTypeAllowingNulls(item.ParentUID);
                        ParamAssocUID.Value = ExtractUIDValueAllowingNulls(item.AssocUID);
                        // The time stamp's Ticks value goes into the nanoseconds column.
                        ParamTimeStampNanoSeconds.Value = item.TimeStamp.Ticks;
                        ParamFixNumber.Value = item.FixNumber;
                        ParamSalinity.Value = ExtractDoubleNoNulls(item.Salinity, "Salinity", ident);
                        ParamSalinityValid.Value = item.Valid;

                        // One insert per item, each using the parameter values just set.
                        CreateCmd.ExecuteNonQuery();
                    }
                    bResult = true;
                }
                // Runs only after every row is inserted without an exception, using the
                // identifiers gathered in ident.
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, ident);
            }
            catch(Exception ex)
            {
                bResult = false;

                Trace.WriteLine(ex.ToString());
                // The exception is rethrown after tracing, so a failure never returns false to the
                // caller.
                throw ex;
            }

            return bResult;
        }

        /// <summary>
        /// Reads SQLite data from the logging database.
        /// </summary>
        /// <param name="sSQL"></param>
        /// <param name="RetMethod"></param>
        /// <param name="nBufferSize"></param>
        /// <param name="bLastRepository"></param>
        /// <param name="bReducedSet"></param>
        /// <param name="RetrievedData"></param>
        /// <returns></returns>
        private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, 
                                               bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nCumulativeDataCount = 0;
            int nStartingDataCount = 0;

            // Same starting-count rule as the SQL Server reader: records already in the list are
            // not counted.
            if (RetrievedData != null)
            {
                nStartingDataCount = RetrievedData.Count;
            }

            try
            {
                // The connection options are combined with a bitwise AND before being passed. The
                // using block disposes the connection when reading ends.
                using (SQLiteCon = GetConnection(Repository, true, SQLiteDatabaseOptions.fDefault &
                                                                   SQLiteDatabaseOptions.fDefault))
                {
                    SQLiteCmd = SQLiteCon.CreateCommand();

                    if ((SQLiteCon != null) && (SQLiteCmd != null))
                    {
                        SQLiteCmd.CommandType = CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;
								
                        List<DataItemType> RetrievedDataItemTypes = new List<DataItemType>();
                        RetrievedDataItemTypes.Add(DataItemType.SalinityObs);

                        // No command timeout is set here, unlike the SQL Server reader.
                        SQLiteReader = SQLiteCmd.ExecuteReader();

                        if (SQLiteReader.HasRows)
                        {
                            if (RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            Dictionary<string, string> dictRetrievedDataCols = GetRetrievedSQLiteDataColumnInfo();
                            DataItem dataItem = new DataItem();
                            CommonTime timeStampToggle = CommonTime.MinValue;

                            while (SQLiteReader.Read())
                            {
                                // Like the SQL Server extractor, this call returns the row's record
                                // time as the toggle value.
                                ExtractSQLiteRecordsDataItem(dataItem, bReducedSet, dictRetrievedDataCols, out timeStampToggle, 
                                                             DataItemType.UnknownDataItemType);

                                try
                                {
                                    double Salinity = ExtractSQLiteRecordsDataValue("Salinity", 0d, bReducedSet, dictRetrievedDataCols);
                                    bool SalinityValid = ExtractSQLiteRecordsDataValue("SalinityValid", false, bReducedSet, dictRetrievedDataCols);

                                    SalinityObsUID salinityObsUID = null;

                                    if (dataItem.ObsUID != null)
                                    {
                                        salinityObsUID = new SalinityObsUID(dataItem.ObsUID.Value);
                                    }
                                    else
                                    {
                                        salinityObsUID = new SalinityObsUID();
                                    }

                                    SalinityObs salinityObs = new SalinityObs(salinityObsUID, dataItem.SourceUID, dataItem.ParentUID,
                                                                              dataItem.AssocUID, dataItem.TimeStamp, Salinity, SalinityValid);

                                    if (salinityObs != null)
                                    {
                                        salinityObs.FixNumber = dataItem.FixNumber;

                                        RetrievedData.Add(new LoggerDataItem(salinityObs, timeStampToggle));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log(ex, "[LOG]:[SOL] Unexpected exception thrown when extracting obs data.", 51594);
                                }

                                // Same batching rule as the SQL Server reader: fire when the list
                                // reaches the buffer size, count the new records, then start a
                                // fresh list.
                                if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, RetrievedDataItemTypes, false));

                                    nCumulativeDataCount += (RetrievedData.Count - nStartingDataCount);

                                    RetrievedData = new List<ILoggerDataItem>();
                                    nStartingDataCount = 0;
                                }
                            }
                        }

                        SQLiteReader.Close();

                        // As in the SQL Server reader, the remainder is counted only when a
                        // handler is subscribed, and fired only for the last repository.
                        if (RxDataHandler != null)
                        {
                            if (bLastRepository == true)
                            {
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, RetrievedDataItemTypes, true));
                            }

                            if (RetrievedData != null)
                            {
                                nCumulativeDataCount += (RetrievedData.Count - nStartingDataCount);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[SOL] Unexpected exception thrown when reading data.", 51595);
            }

            // Exceptions are logged above, so the caller gets a partial or zero count instead of
            // an exception.
            return nCumulativeDataCount;
        }
    }
}
