/*
 * Turns geographic position rows (latitude, longitude, altitude with their validity and the
 * horizontal position SD) from a SQL Server or SQLite repository into LatLongObs items, and writes
 * buckets of them to SQLite. Both readers walk their result set row by row, unpack the common
 * data-item columns and then the position columns, and add a LoggerDataItem to the caller's list;
 * in buffered mode the list goes to RxDataHandler each time it reaches the buffer size.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Threading;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
    [Serializable]
    class LatLongObsLog : DataItemLog
    {
        private const string TableName = "LatLongObs";

        public LatLongObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler)
            : base(repository)
        {
            if (receivedDataHandler != null)
                RxDataHandler.SubscribeTo(receivedDataHandler);
        }

        public LatLongObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
            : base(sqliteCon, sqliteTran)
        {
        }

        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet,
                                     ref List<ILoggerDataItem> RetrievedData)
        {
            int nTotal = 0;
            try
            {
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    using (Connection = new SqlConnection(ConnectionString))
                    {
                        Command = new SqlCommand(sSQL, Connection);
                        Command.CommandTimeout = 60;
                        Connection.Open();
                        Reader = Command.ExecuteReader();
                        nTotal = ReadRows(Reader, false, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                        Reader.Close();
                        Connection.Close();
                    }
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    using (SQLiteCon = GetConnection(Repository, true))
                    {
                        SQLiteCmd = SQLiteCon.CreateCommand();
                        SQLiteCmd.CommandText = sSQL;
                        SQLiteReader = SQLiteCmd.ExecuteReader();
                        nTotal = ReadRows(SQLiteReader, true, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                        SQLiteReader.Close();
                    }
                }
            }
            catch (Exception Main)
            {
                WindowsEvent.Log(Main, "[LOG]:[LLOL] Unexpected exception thrown when reading data.", 51589);
            }
            return nTotal;
        }

        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents,
            List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            return GenerateSQLStatement(TableName, Sources, Parents, Associations, DataLimits, CumulativeDataCount);
        }

        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents,
            List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            return GenerateCountSQLStatement(TableName, Sources, Parents, Associations, DataLimits);
        }

        private int ReadRows(IDataReader rdr, bool bSQLite, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet,
                             ref List<ILoggerDataItem> RetrievedData)
        {
            int nTotal = 0;
            int nCumulativeCount = (RetrievedData != null) ? RetrievedData.Count : 0;
            List<DataItemType> expectedTypes = new List<DataItemType> { DataItemType.LatLongObs };

            if (RetrievedData == null)
                RetrievedData = new List<ILoggerDataItem>();

            Dictionary<string, string> cols = bSQLite ? GetRetrievedSQLiteDataColumnInfo() : GetRetrievedDataColumnInfo();
            DataItem unpacker = new DataItem();
            while (rdr.Read())
            {
                CommonTime timeOrSample = CommonTime.MinValue;
                if (bSQLite)
                    ExtractSQLiteRecordsDataItem(unpacker, bReducedSet, cols, out timeOrSample);
                else
                    ExtractRecordsDataItem(unpacker, bReducedSet, cols, out timeOrSample);

                try
                {
                    LatLongObsUID uid = (unpacker.ObsUID != null) ? new LatLongObsUID(unpacker.ObsUID.Value) : new LatLongObsUID();
                    LatLongObs obs = new LatLongObs(uid, unpacker.SourceUID, unpacker.ParentUID, unpacker.AssocUID, unpacker.TimeStamp,
                        Dbl(bSQLite, "Latitude", bReducedSet, cols), Bool(bSQLite, "LatitudeValid", bReducedSet, cols),
                        Dbl(bSQLite, "Longitude", bReducedSet, cols), Bool(bSQLite, "LongitudeValid", bReducedSet, cols),
                        Dbl(bSQLite, "Altitude", bReducedSet, cols), Bool(bSQLite, "AltitudeValid", bReducedSet, cols));
                    obs.HorizontalPositionSD = Dbl(bSQLite, "HorizontalPosSD", bReducedSet, cols);
                    obs.FixNumber = unpacker.FixNumber;
                    RetrievedData.Add(new LoggerDataItem(obs, timeOrSample));
                }
                catch (Exception Main)
                {
                    WindowsEvent.Log(Main, "[LOG]:[LLOL] Unexpected exception thrown when extracting obs data.", 51588);
                }

                if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                {
                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, expectedTypes, false));
                    nTotal += RetrievedData.Count - nCumulativeCount;
                    RetrievedData = new List<ILoggerDataItem>();
                    nCumulativeCount = 0;
                }
            }

            if (RxDataHandler != null)
            {
                if (bLastRepository)
                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, expectedTypes, true));
                nTotal += RetrievedData.Count - nCumulativeCount;
            }
            return nTotal;
        }

        private double Dbl(bool bSQLite, string col, bool bReducedSet, Dictionary<string, string> cols)
        {
            return bSQLite ? ExtractSQLiteRecordsDataValue(col, 0.0, bReducedSet, cols) : ExtractRecordsDataValue(col, 0.0, bReducedSet, cols);
        }

        private bool Bool(bool bSQLite, string col, bool bReducedSet, Dictionary<string, string> cols)
        {
            return bSQLite ? ExtractSQLiteRecordsDataValue(col, false, bReducedSet, cols) : ExtractRecordsDataValue(col, false, bReducedSet, cols);
        }

        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            bool retVal = false;
            try
            {
                List<string> sCommands = new List<string>();
                int rowsInserted = bucket.RowCount;
                int totalRowsInserted = 0;

                CommitCompletionEvent = new ManualResetEvent(false);
                SQLiteCon.Commit += Con_Commit;
                m_sCommitCaller = TableName;
                m_nCommitHandled = 0;

                using (SQLiteCommand cmd = new SQLiteCommand(SQLiteCon))
                {
                    cmd.CommandText = "INSERT INTO LatLongObs " +
                                      "(ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, " +
                                      "Latitude, Longitude, Altitude, LatitudeValid, LongitudeValid, AltitudeValid, HorizontalPosSD) " +
                                      "VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, " +
                                      "@Latitude, @Longitude, @Altitude, @LatitudeValid, @LongitudeValid, @AltitudeValid, @HorizontalPosSD);";
                    cmd.Transaction = SQLiteTrans;
                    SQLiteParameter pObsUID = Param(cmd, "@ObsUID", DbType.Int64);
                    SQLiteParameter pSourceUID = Param(cmd, "@SourceUID", DbType.Int64);
                    SQLiteParameter pSourceUIDType = Param(cmd, "@SourceUIDType", DbType.Int64);
                    SQLiteParameter pParentUID = Param(cmd, "@ParentUID", DbType.Int64);
                    SQLiteParameter pParentUIDType = Param(cmd, "@ParentUIDType", DbType.Int64);
                    SQLiteParameter pAssocUID = Param(cmd, "@AssocUID", DbType.Int64);
                    Param(cmd, "@TimeStamp", DbType.DateTime2);
                    SQLiteParameter pTimeStampNS = Param(cmd, "@TimeStampNanoSeconds", DbType.Int64);
                    Param(cmd, "@PtpTimeStampNanoSeconds", DbType.Int64);
                    SQLiteParameter pFixNumber = Param(cmd, "@FixNumber", DbType.UInt32);
                    SQLiteParameter pLatitude = Param(cmd, "@Latitude", DbType.Double);
                    SQLiteParameter pLongitude = Param(cmd, "@Longitude", DbType.Double);
                    SQLiteParameter pAltitude = Param(cmd, "@Altitude", DbType.Double);
                    SQLiteParameter pLatitudeValid = Param(cmd, "@LatitudeValid", DbType.Boolean);
                    SQLiteParameter pLongitudeValid = Param(cmd, "@LongitudeValid", DbType.Boolean);
                    SQLiteParameter pAltitudeValid = Param(cmd, "@AltitudeValid", DbType.Boolean);
                    SQLiteParameter pHorizontalPosSD = Param(cmd, "@HorizontalPosSD", DbType.Double);

                    foreach (LatLongObs Obs in bucket.DataBuffer)
                    {
                        pObsUID.Value = ExtractUIDValueNoNulls(Obs.ObsUID);
                        pSourceUID.Value = ExtractUIDValueNoNulls(Obs.SourceUID);
                        pSourceUIDType.Value = ExtractUIDTypeNoNulls(Obs.SourceUID);
                        pParentUID.Value = ExtractUIDValueAllowingNulls(Obs.ParentUID);
                        pParentUIDType.Value = ExtractUIDTypeAllowingNulls(Obs.ParentUID);
                        pAssocUID.Value = ExtractUIDValueAllowingNulls(Obs.AssocUID);
                        pTimeStampNS.Value = Obs.TimeStamp.Ticks;
                        pFixNumber.Value = Obs.FixNumber;
                        pLatitude.Value = ExtractDoubleNoNulls(Obs.Latitude, "Latitude", sCommands);
                        pLongitude.Value = ExtractDoubleNoNulls(Obs.Longitude, "Longitude", sCommands);
                        pAltitude.Value = ExtractDoubleNoNulls(Obs.Altitude, "Altitude", sCommands);
                        pLatitudeValid.Value = Obs.LatitudeValid;
                        pLongitudeValid.Value = Obs.LongitudeValid;
                        pAltitudeValid.Value = Obs.AltitudeValid;
                        pHorizontalPosSD.Value = CheckBounds(Obs.HorizontalPositionSD, "HorizontalPositionSD", sCommands);
                        totalRowsInserted += cmd.ExecuteNonQuery();
                    }
                    retVal = true;
                }

                if (rowsInserted != totalRowsInserted)
                {
                    string sMsg = String.Format("Inserted {0} LatLong observations, when the bucket contained {1}", totalRowsInserted, rowsInserted);
                    Trace.WriteLine(sMsg);
                    WindowsEvent.Log(sMsg, EventLogEntryType.Warning);
                }
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, sCommands);
            }
            catch (SQLiteException SQLiteMain)
            {
                WindowsEvent.Log(SQLiteMain, "[LOG]:[WD] SQLiteException writing LatLongObs.", 51342);
            }
            return retVal;
        }

        private SQLiteParameter Param(SQLiteCommand cmd, string sName, DbType dbType)
        {
            SQLiteParameter p = CreateSQLiteParamWithValues(cmd, sName, dbType);
            cmd.Parameters.Add(p);
            return p;
        }
    }
}
