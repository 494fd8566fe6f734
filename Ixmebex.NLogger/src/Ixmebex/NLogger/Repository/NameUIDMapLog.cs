/*
 * Turns rows of the NameUIDMap table into NameUIDMap records, each a name tied to the shared UID
 * and time columns, and writes batches of them into a local SQLite table. Reads go ahead only when
 * RepositoryVersion.CompareVersionNumbers, given the fixed version string and SchemaVersion,
 * returns zero or more; otherwise every read returns 0 and leaves the caller's list alone. After
 * that check, ReadData chooses the SQL Server or SQLite reader. Rows are appended to the caller's
 * list, bulk reads fire full lists to RxDataHandler, and the last repository fires an end notice.
 * SQLiteBulkInsert uses the connection and transaction passed to the second constructor.
 */
using Ixmebex.Data;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NLogger.Repository;
using Ixmebex.Observations;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Diagnostics;

namespace Ixmebex.NLogger.Repository
{
    [Serializable]
    internal class NameUIDMapLog : DataItemLog
    {
        /// <summary>
        /// Reading constructor. A non-null handler is subscribed so it receives the batches fired
        /// by the readers.
        /// </summary>
        public NameUIDMapLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler)
            : base(repository)
        {
            if (receivedDataHandler != null)
            {
                RxDataHandler.SubscribeTo(receivedDataHandler, 0);
            }
        }

        /// <summary>
        /// Writing constructor. The supplied connection and transaction are the ones
        /// SQLiteBulkInsert inserts through.
        /// </summary>
        public NameUIDMapLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
            : base(sqliteCon, sqliteTran)
        {
        }

        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository,
            bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // Stays 0 when the version comparison below is negative, so an older schema yields no
            // rows and the database is never opened.
            int rowCount = 0;

            // 1.17.0 introduced new log
            if (RepositoryVersion.CompareVersionNumbers("1.00.00.17", this.SchemaVersion) >= 0)
            {
                try
                {
                    // Any other repository type leaves the result at 0.
                    if (RepositoryType == eRepositoryType.SQLServer)
                    {
                        rowCount = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                    }
                    else if (RepositoryType == eRepositoryType.SQLite)
                    {
                        rowCount = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                    }
                }
                catch (Exception e)
                {
                    // Logs and swallows, so the caller gets 0 rather than an exception.
                    WindowsEvent.Log(e, "[LOG]:[NUDL] Unexpected exception thrown when reading NameUIDMap data.", (int)WindowsEvent.EventIDs.eLoggerDbReadError3);
                }
            }

            return rowCount;
        }

        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources,
            List<ReferenceFrameUID> Parents,
            List<AssociationUID> Associations,
            IReadDataLimits DataLimits,
            int CumulativeDataCount)
        {
            // Same table name that SQLiteBulkInsert writes to.
            return GenerateSQLStatement("NameUIDMap", Sources, Parents, Associations, DataLimits, CumulativeDataCount);
        }

        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources,
            List<ReferenceFrameUID> Parents,
            List<AssociationUID> Associations,
            IReadDataLimits DataLimits)
        {
            return GenerateCountSQLStatement("NameUIDMap", Sources, Parents, Associations, DataLimits);
        }

        /// <summary>
        /// Reads the observation data according to current selection criteria.
        /// </summary>
        private int ReadSQLServerData(
            string sSQL,
            eDataRetrievalMethod RetMethod,
            int nBufferSize,
            bool bLastRepository,
            bool bReducedSet,
            ref List<ILoggerDataItem> RetrievedData)
        {
            // The version gate is repeated, so this reader also returns 0 for an older schema when
            // called directly.
            int rowCount = 0;
            int nStartingSize = 0;

            // 1.17.0 introduced new log
            if (RepositoryVersion.CompareVersionNumbers("1.00.00.17", this.SchemaVersion) >= 0)
            {
                // Counts items already in the caller's list, so that rows left from an earlier
                // repository are not counted again.
                if (RetrievedData != null)
                    nStartingSize = RetrievedData.Count;

                try
                {
                    // Sets the shared Connection field; disposal at the end of the using block
                    // follows even on an exception.
                    using (Connection = new SqlConnection(ConnectionString))
                    {
                        Command = new SqlCommand();
                        if ((Connection != null) && (Command != null))
                        {
                            Command.Connection = Connection;
                            Command.CommandType = CommandType.Text;
                            Command.CommandText = sSQL;
                            Command.CommandTimeout = 60;

                            List<DataItemType> RetrievedDataTypes = new List<DataItemType> { DataItemType.NameUIDMap };

                            Connection.Open();

                            Reader = Command.ExecuteReader();

                            // With no rows, the list is neither created nor changed, and only the
                            // closing notification can run.
                            if (Reader.HasRows == true)
                            {
                                if (RetrievedData == null)
                                    RetrievedData = new List<ILoggerDataItem>();

                                Dictionary<string, string> dicColumns = GetRetrievedDataColumnInfo();

                                // One DataItem is reused for every row and read right after
                                // extraction.
                                DataItem item = new DataItem();
                                CommonTime received = CommonTime.MinValue;

                                while (Reader.Read())
                                {
                                    // Here the common-column extraction is inside the per-row try,
                                    // so any failure for a row is logged and drops only that row.
                                    try
                                    {
                                        // Read data from common columns
                                        ExtractRecordsDataItem(item, bReducedSet, dicColumns, out received, DataItemType.UnknownDataItemType);

                                        //The type specific data item for this item type
                                        string name = ExtractRecordsDataValue("Name", string.Empty, bReducedSet, dicColumns);
                                        // The name falls back to the string.Empty default given to
                                        // the helper. ObsUID is passed exactly as extracted,
                                        // including null.
                                        ILoggerDataItem recd = new LoggerDataItem(new NameUIDMap(item.ObsUID, item.SourceUID, item.ParentUID, item.AssocUID, item.TimeStamp, name), received);
                                        RetrievedData.Add(recd);
                                    }
                                    catch (Exception tEx)
                                    {
                                        WindowsEvent.Log(tEx, "[LOG]:[NUDL] Unexpected exception thrown when extracting NameUIDMap data.", (int)WindowsEvent.EventIDs.eLoggerDbReadError4);
                                    }

                                    // Data buffer size limit?
                                    if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                    {
                                        // A full list in bulk mode is fired with the end flag
                                        // false and replaced. With 5 items on entry and
                                        // nBufferSize 50, the first flush comes after 45 new rows
                                        // and counts 45.
                                        RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, RetrievedDataTypes, false));
                                        rowCount += RetrievedData.Count - nStartingSize;
                                        RetrievedData = new List<ILoggerDataItem>();
                                        // The new list holds only rows from this call.
                                        nStartingSize = 0;
                                    }
                                }
                            }

                            Reader.Close();

                            // Notify listeners when the last message has been sent
                            if (RxDataHandler != null)
                            {
                                // Only the last repository sends the end flag, with the possibly
                                // empty or null remainder; otherwise the remainder stays for the
                                // next read to extend.
                                if (bLastRepository)
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, RetrievedDataTypes, true));

                                // Leftover rows are counted only when a handler exists, so with no
                                // handler the result is 0.
                                if (RetrievedData != null)
                                    rowCount += RetrievedData.Count - nStartingSize;
                            }
                        }
                        Connection.Close();
                    }
                }
                catch (Exception e)
                {
                    // Logs and returns the rows counted before the failure.
                    WindowsEvent.Log(e, "[LOG]:[NUDL] Unexpected exception thrown when reading NameUIDMap data.", (int)WindowsEvent.EventIDs.eLoggerDbReadError3);
                }
            }

            return rowCount;
        }

        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            // Fixed parameter names in the SQL text are bound below, so the Name text never
            // becomes part of the statement itself.
            bool retVal = false;

            // SonarNET(S2077) Query parameters are generated. DO NOT FIX
            string sqliteInsert = "INSERT INTO NameUIDMap (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, Name) VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @Name);";

            try
            {
                // One command with one set of parameters runs on SQLiteCon inside SQLiteTrans;
                // only the values change per row.
                using (SQLiteCommand command = new SQLiteCommand(SQLiteCon))
                {
                    SQLiteParameter paramObsUID = CreateSQLiteParamWithValues(command, "@ObsUID", DbType.Int64, false);
                    SQLiteParameter paramSourceUID = CreateSQLiteParamWithValues(command, "@SourceUID", DbType.Int64, false);
                    SQLiteParameter paramSourceUIDType = CreateSQLiteParamWithValues(command, "@SourceUIDType", DbType.Int64, false);
                    SQLiteParameter paramParentUID = CreateSQLiteParamWithValues(command, "@ParentUID", DbType.Int64, false);
                    SQLiteParameter paramParentUIDType = CreateSQLiteParamWithValues(command, "@ParentUIDType", DbType.Int64, false);
                    SQLiteParameter paramAssocUID = CreateSQLiteParamWithValues(command, "@AssocUID", DbType.Int64, false);
                    SQLiteParameter paramTimeStamp = CreateSQLiteParamWithValues(command, "@TimeStamp", DbType.DateTime2, false);
                    SQLiteParameter paramTimeStampNanoSeconds = CreateSQLiteParamWithValues(command, "@TimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter paramPtpTimeStampNanoSeconds = CreateSQLiteParamWithValues(command, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter paramName = CreateSQLiteParamWithValues(command, "@Name", DbType.String, false);                    

                    command.CommandText = sqliteInsert;
                    command.Transaction = SQLiteTrans;

                    command.Parameters.Add(paramObsUID);
                    command.Parameters.Add(paramSourceUID);
                    command.Parameters.Add(paramSourceUIDType);
                    command.Parameters.Add(paramParentUID);
                    command.Parameters.Add(paramParentUIDType);
                    command.Parameters.Add(paramAssocUID);
                    command.Parameters.Add(paramTimeStamp);
                    command.Parameters.Add(paramTimeStampNanoSeconds);
                    command.Parameters.Add(paramPtpTimeStampNanoSeconds);
                    command.Parameters.Add(paramName);                                        

                    // Every DataBuffer item is cast to NameUIDMap. Any other type throws, and the
                    // exception is traced and rethrown below.
                    foreach (NameUIDMap mapping in bucket.DataBuffer)
                    {
                        // Observation and source ids go through the no-null extractors. Parent,
                        // parent type and association use the variants allowing nulls, so mappings
                        // without them still insert.
                        paramObsUID.Value = ExtractUIDValueNoNulls(mapping.ObsUID);
                        paramSourceUID.Value = ExtractUIDValueNoNulls(mapping.SourceUID);
                        paramSourceUIDType.Value = ExtractUIDTypeNoNulls(mapping.SourceUID);
                        paramParentUID.Value = ExtractUIDValueAllowingNulls(mapping.ParentUID);
                        paramParentUIDType.Value = ExtractUIDTypeAllowingNulls(mapping.ParentUID);
                        paramAssocUID.Value = ExtractUIDValueAllowingNulls(mapping.AssocUID);
                        // TimeStamp.Ticks goes into the TimeStampNanoSeconds column.
                        paramTimeStampNanoSeconds.Value = mapping.TimeStamp.Ticks;
                        paramName.Value = mapping.Name;

                        // Rows run one at a time inside the caller's transaction, so rows before a
                        // failing one have already executed in it.
                        command.ExecuteNonQuery();
                    }

                    retVal = true;
                }
            }
            catch(Exception ex)
            {
                // Rethrown after tracing, so the only value ever returned is true.
                retVal = false;
                Trace.WriteLine(ex.ToString());
                throw ex;
            }
            return retVal;
        }


        /// <summary>
        /// Reads the observation data according to current selection criteria.
        /// </summary>
        private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet,
            ref List<ILoggerDataItem> RetrievedData)
        {
            int rowCount = 0;
            int nStartingSize = 0;

            // 1.17.0 introduced new log
            if (RepositoryVersion.CompareVersionNumbers("1.00.00.17", this.SchemaVersion) >= 0)
            {
                if (RetrievedData != null)
                    nStartingSize = RetrievedData.Count;

                try
                {
                    // The new read connection replaces the shared SQLiteCon field that
                    // SQLiteBulkInsert also uses, and the using block disposes it when this method
                    // leaves.
                    using (SQLiteCon = GetConnection(this.Repository, true, SQLiteDatabaseOptions.fDefault))
                    {
                        SQLiteCmd = SQLiteCon.CreateCommand();
                        if ((SQLiteCon != null) && (SQLiteCmd != null))
                        {
                            SQLiteCmd.CommandType = CommandType.Text;
                            SQLiteCmd.CommandText = sSQL;

                            List<DataItemType> RetrievedDataTypes = new List<DataItemType> { DataItemType.NameUIDMap };

                            SQLiteReader = SQLiteCmd.ExecuteReader();

                            if (SQLiteReader.HasRows == true)
                            {
                                if (RetrievedData == null)
                                    RetrievedData = new List<ILoggerDataItem>();

                                Dictionary<string, string> dicColumns = GetRetrievedSQLiteDataColumnInfo();

                                DataItem item = new DataItem();
                                // The SQLite extractor sets received to each row's record time.
                                CommonTime received = CommonTime.MinValue;

                                while (SQLiteReader.Read())
                                {
                                    // Any failure in the common or Name extraction is logged and
                                    // drops only this row; the buffer check still follows.
                                    try
                                    {
                                        // Read data from common columns
                                        ExtractSQLiteRecordsDataItem(item, bReducedSet, dicColumns, out received, DataItemType.UnknownDataItemType);

                                        //The type specific data item for this item type
                                        string name = ExtractSQLiteRecordsDataValue("Name", string.Empty, bReducedSet, dicColumns);

                                        // ObsUID is passed as extracted, null included.
                                        NameUIDMap mapping = new NameUIDMap(item.ObsUID, item.SourceUID, item.ParentUID, item.AssocUID, item.TimeStamp, name);
                                        ILoggerDataItem recd = new LoggerDataItem(mapping, received);
                                        RetrievedData.Add(recd);
                                    }
                                    catch (Exception tEx)
                                    {
                                        WindowsEvent.Log(tEx, "[LOG]:[NUDL] Unexpected exception thrown when extracting NameUIDMap data.", (int)WindowsEvent.EventIDs.eLoggerDbReadError4);
                                    }

                                    // Data buffer size limit?
                                    if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                    {
                                        // Same flush rule as the SQL Server reader: fire with the
                                        // end flag false, count this call's rows, and start a new
                                        // list.
                                        RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, RetrievedDataTypes, false));
                                        rowCount += RetrievedData.Count - nStartingSize;
                                        RetrievedData = new List<ILoggerDataItem>();
                                        nStartingSize = 0;
                                    }
                                }
                            }

                            SQLiteReader.Close();

                            // Notify listeners when the last message has been sent
                            if (RxDataHandler != null)
                            {
                                // The end notice goes out only from the last repository.
                                if (bLastRepository)
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, RetrievedDataTypes, true));

                                // Rows still in the list are counted only inside this handler
                                // branch.
                                if (RetrievedData != null)
                                    rowCount += RetrievedData.Count - nStartingSize;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Logs and returns the count reached so far instead of throwing.
                    WindowsEvent.Log(e, "[LOG]:[NUDL] Unexpected exception thrown when reading NameUIDMap data.", (int)WindowsEvent.EventIDs.eLoggerDbReadError3);
                }
            }

            return rowCount;
        }
    }
}
