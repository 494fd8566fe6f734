/*
 * Turns rows of the MUSBLObs table into MUSBLObs observations wrapped as logger items, and writes
 * batches of those observations into a local SQLite table. ReadData picks the SQL Server or SQLite
 * reader by RepositoryType. Both readers run the caller's SQL and build one observation per row
 * from the shared UID and time columns plus BeaconAddr, RejectAcoustic and RejectCode, appending
 * each to the caller's list. In bulk mode a full list is fired to RxDataHandler and replaced, and
 * the last repository fires a final end notice. SQLiteBulkInsert works through the connection and
 * transaction given to the second constructor.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Data;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Diagnostics;

namespace Ixmebex.NLogger.Repository
{
    [Serializable]
    internal class MUSBLObsLog : DataItemLog
    {
        /// <summary>
        /// Reading constructor. A non-null handler is subscribed to RxDataHandler so that batches
        /// fired by the read methods reach it; with null, nothing is subscribed here.
        /// </summary>
        public MUSBLObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler)
            : base(repository)
        {
            if (receivedDataHandler != null)
            {
                RxDataHandler.SubscribeTo(receivedDataHandler, 0);
            }
        }

        /// <summary>
        /// Writing constructor. It keeps the caller's connection and transaction, which
        /// SQLiteBulkInsert uses as SQLiteCon and SQLiteTrans, so every insert runs inside that
        /// transaction.
        /// </summary>
        public MUSBLObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
            : base(sqliteCon, sqliteTran)
        {
        }

        /// <summary>
        /// Any RepositoryType other than the two handled leaves rowCount at 0 and RetrievedData
        /// untouched. The value returned is the row count reported by the chosen private reader.
        /// </summary>
        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository,
            bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int rowCount = 0;

            try
            {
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
                // Errors that escape the readers are logged and swallowed, so callers get 0
                // instead of an exception.
                WindowsEvent.Log(e, "[LOG]:[AOL] Unexpected exception thrown when reading data.", (int)WindowsEvent.EventIDs.eLoggerDbReadError);
            }

            return rowCount;
        }

        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources,
            List<ReferenceFrameUID> Parents,
            List<AssociationUID> Associations,
            IReadDataLimits DataLimits,
            int CumulativeDataCount)
        {
            // Uses the same table name that SQLiteBulkInsert writes to.
            return GenerateSQLStatement("MUSBLObs", Sources, Parents, Associations, DataLimits, CumulativeDataCount);
        }

        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources,
            List<ReferenceFrameUID> Parents,
            List<AssociationUID> Associations,
            IReadDataLimits DataLimits)
        {
            return GenerateCountSQLStatement("MUSBLObs", Sources, Parents, Associations, DataLimits);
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
            int rowCount = 0;
            // nStartingSize holds how many items the caller's list already had, for example rows
            // from an earlier repository, so that only rows added by this call are counted.
            int nStartingSize = 0;

            if (RetrievedData != null)
                nStartingSize = RetrievedData.Count;

            try
            {
                // Assigns the shared Connection field; the using block disposes it when reading
                // ends, including on an exception.
                using (Connection = new SqlConnection(ConnectionString))
                {
                    Command = new SqlCommand();
                    if ((Connection != null) && (Command != null))
                    {
                        Command.Connection = Connection;
                        Command.CommandType = CommandType.Text;
                        Command.CommandText = sSQL;
                        Command.CommandTimeout = 60;

                        // Every batch fired from this method carries this one item type.
                        List<DataItemType> RetrievedDataTypes = new List<DataItemType> { DataItemType.MUSBLObs };

                        Connection.Open();

                        Reader = Command.ExecuteReader();

                        // With no rows, RetrievedData stays as passed, possibly null, and only the
                        // closing notification below runs.
                        if (Reader.HasRows == true)
                        {
                            if (RetrievedData == null)
                                RetrievedData = new List<ILoggerDataItem>();

                            Dictionary<string, string> dicColumns = GetRetrievedDataColumnInfo();

                            // One DataItem is reused for every row. Each observation is built from
                            // its values right after extraction, so nothing reads it across rows.
                            DataItem item = new DataItem();
                            CommonTime received = CommonTime.MinValue;

                            while (Reader.Read())
                            {
                                // Read data from common columns
                                ExtractRecordsDataItem(item, bReducedSet, dicColumns, out received, DataItemType.UnknownDataItemType);

                                // Only the type-specific part is guarded here. A failure is logged
                                // and drops just this row, and the buffer check below still runs.
                                // A failure in the common-column extraction above is outside this
                                // try and ends the whole read through the outer catch.
                                try
                                {
                                    //The type specific data item for this item type
                                    int addr = ExtractRecordsDataValue("BeaconAddr", 0, bReducedSet, dicColumns);
                                    // The second argument is the default handed to the helper and
                                    // also fixes the result type: int for the address and code,
                                    // bool for the flag.
                                    bool rejAcoustic = ExtractRecordsDataValue("RejectAcoustic", false, bReducedSet, dicColumns);
                                    int rejCode = ExtractRecordsDataValue("RejectCode", 0, bReducedSet, dicColumns);

                                    MUSBLObsUID oUid = null;
                                    // Keeps the stored observation id when the row had one;
                                    // otherwise a new MUSBLObsUID is made with the parameterless
                                    // constructor.
                                    if(item.ObsUID != null)
                                        oUid = new MUSBLObsUID(item.ObsUID.Value);
                                    else
                                        oUid = new MUSBLObsUID();                                        
                                    MUSBLObs obs = new MUSBLObs(oUid, item.SourceUID, item.ParentUID, item.AssocUID, item.TimeStamp);

                                    if (obs != null)
                                    {
                                        ILoggerDataItem recd = new LoggerDataItem(obs, received);
                                        // The ushort cast keeps the low 16 bits in the default
                                        // unchecked context. For example, 70000 becomes 4464,
                                        // while values from 0 to 65535 pass unchanged. The same
                                        // applies to RejectCode.
                                        obs.BeaconAddr = (ushort)addr;
                                        obs.RejectAcoustic = rejAcoustic;
                                        obs.RejectCode = (ushort)rejCode;
                                        // FixNumber comes from the common columns, not from the
                                        // type-specific ones.
                                        obs.FixNumber = item.FixNumber;

                                        RetrievedData.Add(recd);
                                    }
                                }
                                catch (Exception tEx)
                                {
                                    WindowsEvent.Log(tEx, "[LOG]:[AOL] Unexpected exception thrown when extracting obs data.", (int)WindowsEvent.EventIDs.eLoggerDbReadError2);
                                }

                                // Data buffer size limit?
                                if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    // A full list is sent with the end flag false and then
                                    // replaced, so the listener keeps the list it was given. The
                                    // size test counts items present on entry. With 3 items
                                    // already present and nBufferSize 100, the first flush comes
                                    // after 97 new rows and adds 97 to rowCount; later flushes add
                                    // 100 each.
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, RetrievedDataTypes, false));
                                    rowCount += RetrievedData.Count - nStartingSize;
                                    RetrievedData = new List<ILoggerDataItem>();
                                    // Reset because the new list holds only rows from this call.
                                    nStartingSize = 0;
                                }
                            }
                        }

                        // The reader is closed before listeners are told that the read has ended.
                        Reader.Close();

                        // Notify listeners when the last message has been sent
                        if (RxDataHandler != null)
                        {
                            // Only the last repository sends the end flag, with whatever is left,
                            // which may be empty or null. Otherwise the remainder stays in
                            // RetrievedData, and the next repository's read appends to it.
                            if (bLastRepository)
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, RetrievedDataTypes, true));

                            // Remaining rows are added only inside this handler branch. With no
                            // handler, the method returns 0 even when RetrievedData was filled.
                            if (RetrievedData != null)
                                rowCount += RetrievedData.Count - nStartingSize;
                        }
                    }
                    Connection.Close();
                }
            }
            catch (Exception e)
            {
                // Logs and returns the rows counted up to the failure.
                WindowsEvent.Log(e, "[LOG]:[AOL] Unexpected exception thrown when reading data.", (int)WindowsEvent.EventIDs.eLoggerDbReadError);
            }

            return rowCount;
        }

        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            // Parameter names are fixed in the SQL text and bound below, so row values never
            // become part of the statement. The RejectAcoustic column is bound through the
            // @RejectAcoustics name, which must match the name given to its parameter.
            bool retVal = false;

            // SonarNET(S2077) Query parameters are generated. DO NOT FIX
            string sqliteInsert = "INSERT INTO MUSBLObs (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, BeaconAddr, RejectAcoustic, RejectCode) VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, @BeaconAddr, @RejectAcoustics, @RejectCode);";

            try
            {
                // Runs on SQLiteCon and SQLiteTrans from the writing constructor. One command and
                // one set of parameters serve every row; only their values change per row.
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
                    SQLiteParameter paramFixNumber = CreateSQLiteParamWithValues(command, "@FixNumber", DbType.UInt32, false);
                    SQLiteParameter paramAddr = CreateSQLiteParamWithValues(command, "@BeaconAddr", DbType.Int32, false);
                    SQLiteParameter paramRejAcoustics = CreateSQLiteParamWithValues(command, "@RejectAcoustics", DbType.Int32, false);
                    SQLiteParameter paramRejCode = CreateSQLiteParamWithValues(command, "@RejectCode", DbType.Int32, false);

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
                    command.Parameters.Add(paramFixNumber);
                    command.Parameters.Add(paramAddr);
                    command.Parameters.Add(paramRejAcoustics);
                    command.Parameters.Add(paramRejCode);

                    // foreach casts every DataBuffer item to MUSBLObs. An item of any other type
                    // throws InvalidCastException, which is traced and rethrown below.
                    foreach (MUSBLObs obs in bucket.DataBuffer)
                    {
                        // ObsUID and SourceUID, with its type, use the no-null extractors.
                        // ParentUID, its type and AssocUID use the variants that allow nulls, so a
                        // row without a parent or association still inserts.
                        paramObsUID.Value = ExtractUIDValueNoNulls(obs.ObsUID);
                        paramSourceUID.Value = ExtractUIDValueNoNulls(obs.SourceUID);
                        paramSourceUIDType.Value = ExtractUIDTypeNoNulls(obs.SourceUID);
                        paramParentUID.Value = ExtractUIDValueAllowingNulls(obs.ParentUID);
                        paramParentUIDType.Value = ExtractUIDTypeAllowingNulls(obs.ParentUID);
                        paramAssocUID.Value = ExtractUIDValueAllowingNulls(obs.AssocUID);
                        // The TimeStampNanoSeconds column receives TimeStamp.Ticks.
                        paramTimeStampNanoSeconds.Value = obs.TimeStamp.Ticks;
                        paramFixNumber.Value = obs.FixNumber;
                        paramAddr.Value = obs.BeaconAddr;
                        paramRejAcoustics.Value = obs.RejectAcoustic;
                        paramRejCode.Value = obs.RejectCode;

                        // Each row is a separate execution. If one fails, the rows before it have
                        // already run inside the caller's transaction.
                        command.ExecuteNonQuery();
                    }

                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                // The exception is traced and rethrown, so false is never returned; the caller
                // sees either true or an exception.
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

            if (RetrievedData != null)
                nStartingSize = RetrievedData.Count;

            try
            {
                // Stores a freshly opened read connection in the shared SQLiteCon field, the same
                // field SQLiteBulkInsert uses. The using block disposes it when this read ends.
                using (SQLiteCon = GetConnection(this.Repository, true, SQLiteDatabaseOptions.fDefault))
                {
                    SQLiteCmd = SQLiteCon.CreateCommand();
                    if ((SQLiteCon != null) && (SQLiteCmd != null))
                    {
                        SQLiteCmd.CommandType = CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;

                        List<DataItemType> RetrievedDataTypes = new List<DataItemType> { DataItemType.MUSBLObs };

                        // Column info is fetched once below and reused for every row.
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
                                // Read data from common columns
                                ExtractSQLiteRecordsDataItem(item, bReducedSet, dicColumns, out received, DataItemType.UnknownDataItemType);

                                // As in the SQL Server reader, only the type-specific part is
                                // guarded, so a failure in the common extraction ends the read
                                // through the outer catch.
                                try
                                {
                                    //The type specific data item for this item type
                                    int addr = ExtractSQLiteRecordsDataValue("BeaconAddr", 0, bReducedSet, dicColumns);
                                    bool rejAcoustic = ExtractSQLiteRecordsDataValue("RejectAcoustic", false, bReducedSet, dicColumns);
                                    int rejCode = ExtractSQLiteRecordsDataValue("RejectCode", 0, bReducedSet, dicColumns);

                                    MUSBLObsUID oUid = null;
                                    if (item.ObsUID != null)
                                        oUid = new MUSBLObsUID(item.ObsUID.Value);
                                    else
                                        oUid = new MUSBLObsUID();
                                    MUSBLObs obs = new MUSBLObs(oUid, item.SourceUID, item.ParentUID, item.AssocUID, item.TimeStamp);

                                    if (obs != null)
                                    {
                                        ILoggerDataItem recd = new LoggerDataItem(obs, received);
                                        obs.BeaconAddr = (ushort)addr;
                                        obs.RejectAcoustic = rejAcoustic;
                                        obs.RejectCode = (ushort)rejCode;
                                        obs.FixNumber = item.FixNumber;

                                        RetrievedData.Add(recd);
                                    }
                                }
                                catch (Exception tEx)
                                {
                                    WindowsEvent.Log(tEx, "[LOG]:[AOL] Unexpected exception thrown when extracting obs data.", (int)WindowsEvent.EventIDs.eLoggerDbReadError2);
                                }

                                // Data buffer size limit?
                                if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    // Same flush rule as the SQL Server reader: a full list is
                                    // fired with the end flag false, its new rows are counted, and
                                    // an empty list takes its place.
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
                            // The final end notice is sent only by the last repository; otherwise
                            // leftovers stay in RetrievedData for the next read.
                            if (bLastRepository)
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, RetrievedDataTypes, true));

                            if (RetrievedData != null)
                                rowCount += RetrievedData.Count - nStartingSize;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Logs and returns the rows counted so far instead of throwing.
                WindowsEvent.Log(e, "[LOG]:[AOL] Unexpected exception thrown when reading data.", (int)WindowsEvent.EventIDs.eLoggerDbReadError);
            }

            return rowCount;
        }
    }
}
