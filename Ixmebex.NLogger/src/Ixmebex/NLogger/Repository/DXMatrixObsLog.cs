/*
 * Turns rows of the DXMatrixObs table into DXMatrixObs observations that carry six gyro and
 * accelerometer bias values, and writes such observations back through one parameterised SQLite
 * INSERT. ReadData picks the SQL Server or SQLite reader from RepositoryType. Each reader walks
 * the result set and rebuilds every observation from the shared key columns plus the bias columns.
 * It either collects everything or hands it to RxDataHandler in batches of nBufferSize, then sends
 * a final event flagged true for the last repository. The connection, command and reader live in
 * inherited fields, so two reads running on one instance at the same time would share them.
 * SQLiteBulkInsert uses the SQLiteCon and SQLiteTrans fields that the second constructor passes to
 * the base class.
 */
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Diagnostics;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Manages the moving of Matrix observation (DXMatrixObs) data to and from a repository.
    /// </summary>
    [Serializable]
    internal class DXMatrixObsLog : DataItemLog
    {
        #region Constructors
        /// <summary>
        /// Used for reads. The repository supplies the type and connection details, and a non-null
        /// handler is subscribed to RxDataHandler so that buffered batches and the final event
        /// reach the caller. A null handler subscribes nothing.
        /// </summary>
        public DXMatrixObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler)
            : base(repository)
        {
            // Assign the data receieved delegate if one has been supplied by the caller
            if (receivedDataHandler != null)
                RxDataHandler.SubscribeTo(receivedDataHandler, 0);
        }

        /// <summary>
        /// Used for writing. It supplies the open SQLite connection and transaction that
        /// SQLiteBulkInsert enlists its command in; nothing in this class commits or rolls that
        /// transaction back.
        /// </summary>
        public DXMatrixObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
            : base(sqliteCon, sqliteTran) { }
        #endregion

        /// <summary>
        /// ReadData()
        /// Read data in the specified repository and write it into a List.
        /// </summary>
        /// <returns>Int32. The number of records read from the repository.</returns>
        /// <param name="sSQL">String. The caller supplied SQL wed to read the data.</param>
        /// <param name="RetMethod">eDataRetrievalMethod. Specifies whether the caller is in dump or buffered mode.. </param>
        /// <param name="nBufferSize">Int32. The number of records to buffer at a time.</param>
        /// <param name="bLastRepository">Boolean. Indicates if the repository to read is the last in the sequence.</param>
        /// <param name="bReducedSet">Boolean. Indicates wether to return all columns of data are a key subset.</param>
        /// <param name="RetrievedData">List<ILoggerDataItem>. Output data. The data read. When a buffered read is wanted
        /// and we are calling the repo multiple times this needs to be cleared out by the caller (to avoid re-playing data).
        /// </param>
        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet,
                                     ref List<ILoggerDataItem> RetrievedData)
        {
            int nData;
            try
            {
                // Both readers catch their own exceptions, so this outer handler only sees
                // failures outside them. A repository type other than SQL Server or SQLite yields
                // 0 and leaves RetrievedData untouched.
                switch (RepositoryType)
                {
                    case eRepositoryType.SQLServer:
                        nData = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                        break;
                    case eRepositoryType.SQLite:
                        nData = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                        break;
                    default:
                        nData = 0;
                        break;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[AOL] Unexpected exception thrown when reading data.", 51435);
                nData = 0;
            }
            return nData;
        }

        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations,
                                                    IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            // The table name is the only thing this type adds; the shared builder does the rest
            // with the sources, parents, associations, limits and cumulative count.
            string sSQL = GenerateSQLStatement("DXMatrixObs", Sources, Parents, Associations, DataLimits, CumulativeDataCount);
            return sSQL;
        }

        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations,
                                                       IReadDataLimits DataLimits)
        {
            // Same table binding for the row-count query, which takes no CumulativeDataCount.
            string sSQL = GenerateCountSQLStatement("DXMatrixObs", Sources, Parents, Associations, DataLimits);
            return sSQL;
        }

        #region SQLServer Methods
        /// <summary>
        /// ReadSQLServerData()
        /// Read the data from the SQLServer repostory.
        /// </summary>
        /// <returns>Int32. The number of records read from the repository.</returns>
        /// <param name="sSQL">String. The SQL statement to use to read the data.</param>
        /// <param name="RetMethod">eDataRetrievalMethod. Special value that specifies how the caller wishes to read the data.</param>
        /// <param name="nBufferSize">Int32. The maximum number of items to return at a time.</param>
        /// <param name="bLastRepository">Boolean. Indicates if this is the last repository to read from.</param>
        /// <param name="bReducedSet">Boolean. Indicates if all observation data or a key sbuset needs to be returned.</param>
        private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet,
                                      ref List<ILoggerDataItem> RetrievedData)
        {
            // nData counts only the records this call adds. Items already in RetrievedData on
            // entry are left out through nPreviousDataCount.
            int nData = 0;

            // Has RetrievedData been initialised?
            int nPreviousDataCount = 0;
            // A caller that passes a list already holding 3 items sets nPreviousDataCount to 3, so
            // those 3 are subtracted at the first flush or at the final count.
            if (RetrievedData != null)
                nPreviousDataCount = RetrievedData.Count;

            try
            {
                // The new connection is stored in the inherited Connection field and disposed when
                // the using block ends. Command and Reader are inherited fields too, and each call
                // overwrites them.
                using (Connection = new SqlConnection(ConnectionString))
                {
                    Command = new SqlCommand();
                    if (Connection != null && Command != null)
                    {
                        Command.Connection = Connection;
                        Command.CommandType = System.Data.CommandType.Text;
                        Command.CommandText = sSQL;
                        Command.CommandTimeout = 60; // seconds to wait for command to return results

                        // This one-entry type list goes with every event raised below, both the
                        // batch events and the final one.
                        List<DataItemType> DataBlockTypes = new List<DataItemType>();
                        DataBlockTypes.Add(DataItemType.DXMatrixObs);

                        // Open the connection and issue the SQL request
                        Connection.Open();
                        Reader = Command.ExecuteReader();

                        // With no rows, RetrievedData keeps whatever it held on entry, including
                        // null, and only the final event below can fire.
                        if (Reader.HasRows)
                        {
                            // We have data to extract so extract anc calculate fields
                            if (RetrievedData == null)
                                RetrievedData = new List<ILoggerDataItem>();

                            // Get the columns info specified in the SELECT statement
                            Dictionary<string, string> dataCol = GetRetrievedDataColumnInfo();

                            // One DataItem and one timestamp are reused for every row;
                            // ExtractRecordsDataItem fills them from the current reader row before
                            // each observation is built.
                            DataItem dataItem = new DataItem();
                            CommonTime timeStampNS = CommonTime.MinValue;

                            while (Reader.Read())
                            {
                                // Read content of Reader
                                ExtractRecordsDataItem(dataItem, bReducedSet, dataCol, out timeStampNS, DataItemType.UnknownDataItemType);

                                // A row that throws here is logged and skipped, and the loop moves
                                // on to the next row, so one bad record does not end the read.
                                try
                                {
                                    // Each bias is looked up by column name through dataCol, with
                                    // bReducedSet passed along, so the same code serves both full
                                    // and key-subset queries.
                                    double BiasGyroX = ExtractRecordsDataValue("BiasGyroX", 0.0, bReducedSet, dataCol);
                                    double BiasGyroY = ExtractRecordsDataValue("BiasGyroY", 0.0, bReducedSet, dataCol);
                                    double BiasGyroZ = ExtractRecordsDataValue("BiasGyroZ", 0.0, bReducedSet, dataCol);
                                    double BiasAccelX = ExtractRecordsDataValue("BiasAccelX", 0.0, bReducedSet, dataCol);
                                    double BiasAccelY = ExtractRecordsDataValue("BiasAccelY", 0.0, bReducedSet, dataCol);
                                    double BiasAccelZ = ExtractRecordsDataValue("BiasAccelZ", 0.0, bReducedSet, dataCol);

                                    // Create a DXMatrixObs object and push this into the List
                                    DXMatrixObsUID DXMatrixObsUID = null;

                                    // Keeps the stored observation UID when the row has one;
                                    // otherwise a DXMatrixObsUID is built with its parameterless
                                    // constructor.
                                    if (dataItem.ObsUID != null)
                                        DXMatrixObsUID = new DXMatrixObsUID(dataItem.ObsUID.Value);
                                    else
                                        DXMatrixObsUID = new DXMatrixObsUID();

                                    DXMatrixObs DXMatrixObs = new DXMatrixObs(DXMatrixObsUID, dataItem.SourceUID, dataItem.ParentUID, dataItem.AssocUID,
                                                                              dataItem.TimeStamp);
                                    if (DXMatrixObs != null)
                                    {
                                        LoggerDataItem loggerData = new LoggerDataItem(DXMatrixObs, timeStampNS);

                                        // Set the obs values
                                        DXMatrixObs.BiasGyroX = BiasGyroX;
                                        DXMatrixObs.BiasGyroY = BiasGyroY;
                                        DXMatrixObs.BiasGyroZ = BiasGyroZ;
                                        DXMatrixObs.BiasAccelX = BiasAccelX;
                                        DXMatrixObs.BiasAccelY = BiasAccelY;
                                        DXMatrixObs.BiasAccelZ = BiasAccelZ;
                                        DXMatrixObs.FixNumber = dataItem.FixNumber;

                                        // Add into list
                                        RetrievedData.Add(new LoggerDataItem(DXMatrixObs, timeStampNS));
                                    }
                                }
                                catch (Exception e)
                                {
                                    WindowsEvent.Log(e, "[LOG]:[AOL] Unexpected exception thrown when extracting obs data.", 51434);
                                }

                                // Check for the buffered read scenario that we have filled our buffer
                                if (RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize)
                                {
                                    // Send what we have onto the caller
                                    ReceivedLoggerDataEventArgs e = new ReceivedLoggerDataEventArgs(RetrievedData, DataBlockTypes, false);
                                    // Listeners get the list object itself with the flag false,
                                    // meaning more data may follow. The list is then replaced
                                    // rather than cleared, so a listener that keeps the reference
                                    // keeps its batch intact.
                                    RxDataHandler.Fire(this, e);

                                    // Keep a count of the total forwarded onto the caller
                                    nData += (RetrievedData.Count - nPreviousDataCount);

                                    // Re-initialise the list ready for the next round of records in the 
                                    // repo - all items have been sent to the caller
                                    RetrievedData = new List<ILoggerDataItem>();
                                    nPreviousDataCount = 0;
                                }
                            }
                        }

                        Reader.Close();

                        // Use a secondary data event to signal that we have read all data from the last repository in the sequence.
                        if (RxDataHandler != null)
                        {
                            // The final event carries whatever is left, with the flag true. That
                            // may be an empty list, or null if there were no rows and the caller
                            // passed null. When bLastRepository is false nothing fires, and the
                            // remainder stays in RetrievedData for the caller's read of the next
                            // repository.
                            if (bLastRepository)
                            {
                                ReceivedLoggerDataEventArgs e = new ReceivedLoggerDataEventArgs(RetrievedData, DataBlockTypes, true);
                                RxDataHandler.Fire(this, e);
                            }

                            // The remainder is counted only when a handler is subscribed, so
                            // without one the method returns 0 even though RetrievedData has been
                            // filled. Continuing the example, the 4 leftover rows add 4, giving 2
                            // + 5 + 4 = 11, one for each row read.
                            if (RetrievedData != null)
                                nData += (RetrievedData.Count - nPreviousDataCount);
                        }
                    }

                    Connection.Close();
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[AOL] Unexpected exception thrown when reading data.", 51435);
                // Any failure while connecting, executing or reading sets the returned count to 0,
                // even when batches have already been fired to listeners.
                nData = 0;
            }
            return nData;
        }
        #endregion

        #region SQLite Methods
        /// <summary>
        /// SQLiteBulkInsert()
        /// Insert a block of obs values into the repository.
        /// </summary>
        /// <param name="bucket">ApplicationDataTable. The block of obs vaules.</param>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            // The method either returns true after every observation in the bucket has been
            // executed or rethrows, so a caller never receives false.
            bool bRetuVal = false;

            try
            {
                // A list to record which parents are not export enabled and hence failed during the insert
                List<string> parentsDuringFailure = new List<string>();

                // Create our SQLite insert packet
                using (SQLiteCommand SQLiteCmd = new SQLiteCommand(SQLiteCon))
                {
                    // Set up SQLite parameters
                    SQLiteParameter dbObsUID = CreateSQLiteParamWithValues(SQLiteCmd, "@ObsUID", System.Data.DbType.Int64, false);
                    SQLiteParameter dbSourceUID = CreateSQLiteParamWithValues(SQLiteCmd, "@SourceUID", System.Data.DbType.Int64, false);
                    SQLiteParameter dbSourceUIDType = CreateSQLiteParamWithValues(SQLiteCmd, "@SourceUIDType", System.Data.DbType.Int64, false);
                    SQLiteParameter dbParentUID = CreateSQLiteParamWithValues(SQLiteCmd, "@ParentUID", System.Data.DbType.Int64, false);
                    SQLiteParameter dbParentUIDType = CreateSQLiteParamWithValues(SQLiteCmd, "@ParentUIDType", System.Data.DbType.Int64, false);
                    SQLiteParameter dbAssocUID = CreateSQLiteParamWithValues(SQLiteCmd, "@AssocUID", System.Data.DbType.Int64, false);
                    SQLiteParameter dbTimeStamp = CreateSQLiteParamWithValues(SQLiteCmd, "@TimeStamp", System.Data.DbType.DateTime2, false);
                    SQLiteParameter dbTimeStampNanoSeconds = CreateSQLiteParamWithValues(SQLiteCmd, "@TimeStampNanoSeconds", System.Data.DbType.Int64, false);
                    SQLiteParameter dbPTPTimeStampNanoSeconds = CreateSQLiteParamWithValues(SQLiteCmd, "@PtpTimeStampNanoSeconds", System.Data.DbType.Int64, false);
                    SQLiteParameter dbFixNumber = CreateSQLiteParamWithValues(SQLiteCmd, "@FixNumber", System.Data.DbType.UInt32, false);

                    // Create parameters for the biases
                    SQLiteParameter dbBiasGyroX = CreateSQLiteParamWithValues(SQLiteCmd, "@BiasGyroX", System.Data.DbType.Double, false);
                    SQLiteParameter dbBiasGyroY = CreateSQLiteParamWithValues(SQLiteCmd, "@BiasGyroY", System.Data.DbType.Double, false);
                    SQLiteParameter dbBiasGyroZ = CreateSQLiteParamWithValues(SQLiteCmd, "@BiasGyroZ", System.Data.DbType.Double, false);
                    SQLiteParameter dbBiasAccelX = CreateSQLiteParamWithValues(SQLiteCmd, "@BiasAccelX", System.Data.DbType.Double, false);
                    SQLiteParameter dbBiasAccelY = CreateSQLiteParamWithValues(SQLiteCmd, "@BiasAccelY", System.Data.DbType.Double, false);
                    SQLiteParameter dbBiasAccelZ = CreateSQLiteParamWithValues(SQLiteCmd, "@BiasAccelZ", System.Data.DbType.Double, false);

                    // The names in VALUES must match those given to CreateSQLiteParamWithValues
                    // above. System.Data.SQLite binds named parameters by name, so the order of
                    // the Parameters.Add calls does not have to follow the column list.
                    SQLiteCmd.CommandText = @"INSERT INTO DXMatrixObs (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, 
                                                                       PtpTimeStampNanoSeconds, FixNumber,
                                                                       BiasGyroX, BiasGyroY, BiasGyroZ, BiasAccelX, BiasAccelY, BiasAccelZ) 
                                                      VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, 
                                                              @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber,
                                                              @BiasGyroX, @BiasGyroY, @BiasGyroZ, @BiasAccelX, @BiasAccelY, @BiasAccelZ);";
                    // Enlisting the command in SQLiteTrans makes every row part of that
                    // transaction, so whether rows written before a failure are kept depends on
                    // how its owner commits or rolls back.
                    SQLiteCmd.Transaction = SQLiteTrans;
                    SQLiteCmd.Parameters.Add(dbObsUID);
                    SQLiteCmd.Parameters.Add(dbSourceUID);
                    SQLiteCmd.Parameters.Add(dbSourceUIDType);
                    SQLiteCmd.Parameters.Add(dbParentUID);
                    SQLiteCmd.Parameters.Add(dbParentUIDType);
                    SQLiteCmd.Parameters.Add(dbAssocUID);
                    SQLiteCmd.Parameters.Add(dbTimeStamp);
                    SQLiteCmd.Parameters.Add(dbTimeStampNanoSeconds);
                    SQLiteCmd.Parameters.Add(dbPTPTimeStampNanoSeconds);
                    SQLiteCmd.Parameters.Add(dbFixNumber);
                    SQLiteCmd.Parameters.Add(dbBiasGyroX);
                    SQLiteCmd.Parameters.Add(dbBiasGyroY);
                    SQLiteCmd.Parameters.Add(dbBiasGyroZ);
                    SQLiteCmd.Parameters.Add(dbBiasAccelX);
                    SQLiteCmd.Parameters.Add(dbBiasAccelY);
                    SQLiteCmd.Parameters.Add(dbBiasAccelZ);

                    // Process all the relevant data in the supplied bucket
                    foreach (DXMatrixObs obs in bucket.DataBuffer)
                    {
                        // Observation and source UIDs go through the NoNulls extractors, while
                        // parent and association UIDs go through the AllowingNulls ones.
                        dbObsUID.Value = ExtractUIDValueNoNulls(obs.ObsUID);
                        dbSourceUID.Value = ExtractUIDValueNoNulls(obs.SourceUID);
                        dbSourceUIDType.Value = ExtractUIDTypeNoNulls(obs.SourceUID);
                        dbParentUID.Value = ExtractUIDValueAllowingNulls(obs.ParentUID);
                        dbParentUIDType.Value = ExtractUIDTypeAllowingNulls(obs.ParentUID);
                        dbAssocUID.Value = ExtractUIDValueAllowingNulls(obs.AssocUID);
                        dbTimeStampNanoSeconds.Value = obs.TimeStamp.Ticks;
                        dbFixNumber.Value = obs.FixNumber;

                        // Sanity check the biases
                        dbBiasGyroX.Value = ExtractDoubleNoNulls(obs.BiasGyroX, "BiasGyroX", parentsDuringFailure);
                        dbBiasGyroY.Value = ExtractDoubleNoNulls(obs.BiasGyroY, "BiasGyroY", parentsDuringFailure);
                        dbBiasGyroZ.Value = ExtractDoubleNoNulls(obs.BiasGyroZ, "BiasGyroZ", parentsDuringFailure);
                        dbBiasAccelX.Value = ExtractDoubleNoNulls(obs.BiasAccelX, "AccelX", parentsDuringFailure);
                        dbBiasAccelY.Value = ExtractDoubleNoNulls(obs.BiasAccelY, "AccelY", parentsDuringFailure);
                        dbBiasAccelZ.Value = ExtractDoubleNoNulls(obs.BiasAccelZ, "AccelZ", parentsDuringFailure);

                        // Write out to the repo ...
                        SQLiteCmd.ExecuteNonQuery();
                    }
                    bRetuVal = true;
                }

                // Check alarm bounds on the bias values
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, parentsDuringFailure);
            }
            // A packet can fail due to the parent(PD) not being export enabled
            catch (Exception e)
            {
                bRetuVal = false;
                Trace.WriteLine(e.ToString());
                // The exception is traced and then rethrown, so the caller decides what happens to
                // the open transaction.
                throw e;
            }
            return bRetuVal;
        }

        /// <summary>
        /// ReadSQLiteData()
        /// Read the data from the SQLite repostory.
        /// </summary>
        /// <returns>Int32. The number of records read from the repository.</returns>
        /// <param name="sSQL">String. The SQL statement to use to read the data.</param>
        /// <param name="RetMethod">eDataRetrievalMethod. Special value that specifies how the caller wishes to read the data.</param>
        /// <param name="nBufferSize">Int32. The maximum number of items to return at a time.</param>
        /// <param name="bLastRepository">Boolean. Indicates if this is the last repository to read from.</param>
        /// <param name="bReducedSet">Boolean. Indicates if all observation data or a key sbuset needs to be returned.</param>
        private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet,
                                   ref List<ILoggerDataItem> RetrievedData)
        {
            // Counting follows ReadSQLServerData: only rows added by this call are counted, and
            // the running total grows only while a handler is subscribed.
            int nData = 0;

            // Has RetrievedData been initialised?
            int nPreviousDataCount = 0;
            if (RetrievedData != null)
                nPreviousDataCount = RetrievedData.Count;

            try
            {
                // GetConnection supplies the connection for Repository. It is stored in the
                // inherited SQLiteCon field, which the using block disposes on exit; SQLiteCmd and
                // SQLiteReader are inherited fields as well.
                using (SQLiteCon = GetConnection(Repository, true, SQLiteDatabaseOptions.fCreateNew))
                {
                    SQLiteCmd = SQLiteCon.CreateCommand();
                    if (SQLiteCon != null && SQLiteCmd != null)
                    {
                        // No CommandTimeout is set here, so the SQLite command keeps its default,
                        // unlike the 60-second timeout on the SQL Server path.
                        SQLiteCmd.CommandType = CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;

                        List<DataItemType> DataBlockTypes = new List<DataItemType>();
                        DataBlockTypes.Add(DataItemType.DXMatrixObs);

                        // Issue the SQL request
                        SQLiteReader = SQLiteCmd.ExecuteReader();

                        if (SQLiteReader.HasRows)
                        {
                            // We have data to extract so extract anc calculate fields
                            if (RetrievedData == null)
                                RetrievedData = new List<ILoggerDataItem>();

                            // Get the columns info specified in the SELECT statement
                            Dictionary<string, string> dataCol = GetRetrievedSQLiteDataColumnInfo();

                            DataItem dataItem = new DataItem();
                            CommonTime timeStampNS = CommonTime.MinValue;

                            while (SQLiteReader.Read())
                            {
                                // Read content of Reader
                                ExtractSQLiteRecordsDataItem(dataItem, bReducedSet, dataCol, out timeStampNS, DataItemType.UnknownDataItemType);
                                
                                try
                                {
                                    double BiasGyroX = ExtractSQLiteRecordsDataValue("BiasGyroX", 0.0, bReducedSet, dataCol);
                                    double BiasGyroY = ExtractSQLiteRecordsDataValue("BiasGyroY", 0.0, bReducedSet, dataCol);
                                    double BiasGyroZ = ExtractSQLiteRecordsDataValue("BiasGyroZ", 0.0, bReducedSet, dataCol);
                                    double BiasAccelX = ExtractSQLiteRecordsDataValue("BiasAccelX", 0.0, bReducedSet, dataCol);
                                    double BiasAccelY = ExtractSQLiteRecordsDataValue("BiasAccelY", 0.0, bReducedSet, dataCol);
                                    double BiasAccelZ = ExtractSQLiteRecordsDataValue("BiasAccelZ", 0.0, bReducedSet, dataCol);

                                    // Create a DXMatrixObs object and push this into the List
                                    DXMatrixObsUID DXMatrixObsUID = null;

                                    // Same UID rule as the SQL Server reader: the stored ObsUID is
                                    // kept when present, and a new UID is built otherwise.
                                    if (dataItem.ObsUID != null)
                                        DXMatrixObsUID = new DXMatrixObsUID(dataItem.ObsUID.Value);
                                    else
                                        DXMatrixObsUID = new DXMatrixObsUID();

                                    DXMatrixObs DXMatrixObs = new DXMatrixObs(DXMatrixObsUID, dataItem.SourceUID, dataItem.ParentUID, dataItem.AssocUID, dataItem.TimeStamp);
                                    if (DXMatrixObs != null)
                                    {
                                        // Set the obs values
                                        DXMatrixObs.BiasGyroX = BiasGyroX;
                                        DXMatrixObs.BiasGyroY = BiasGyroY;
                                        DXMatrixObs.BiasGyroZ = BiasGyroZ;
                                        DXMatrixObs.BiasAccelX = BiasAccelX;
                                        DXMatrixObs.BiasAccelY = BiasAccelY;
                                        DXMatrixObs.BiasAccelZ = BiasAccelZ;
                                        DXMatrixObs.FixNumber = dataItem.FixNumber;
                                    }
                                    // Add into list
                                    RetrievedData.Add(new LoggerDataItem(DXMatrixObs, timeStampNS));
                                }
                                catch (Exception e)
                                {
                                    WindowsEvent.Log(e, "[LOG]:[AOL] Unexpected exception thrown when extracting obs data.", 51434);
                                }

                                // Check for the buffered read scenario that we have filled our buffer
                                if (RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize)
                                {
                                    // Send what we have onto the caller
                                    ReceivedLoggerDataEventArgs e = new ReceivedLoggerDataEventArgs(RetrievedData, DataBlockTypes, false);
                                    RxDataHandler.Fire(this, e);

                                    // Keep a count of the total forwarded onto the caller
                                    nData += (RetrievedData.Count - nPreviousDataCount);

                                    // Re-initialise the list ready for the next round of records in the 
                                    // repo - all items have been sent to the caller
                                    RetrievedData = new List<ILoggerDataItem>();
                                    nPreviousDataCount = 0;
                                }
                            }
                        }

                        SQLiteReader.Close();

                        // Use a secondary data event to signal that we have read all data from the last repository in the sequence.
                        if (RxDataHandler != null)
                        {
                            // If bLastRepository is false, the leftover rows stay in RetrievedData
                            // and are counted here, ready to carry into the read of the next
                            // repository.
                            if (bLastRepository)
                            {
                                ReceivedLoggerDataEventArgs e = new ReceivedLoggerDataEventArgs(RetrievedData, DataBlockTypes, true);
                                RxDataHandler.Fire(this, e);
                            }

                            if (RetrievedData != null)
                                nData += (RetrievedData.Count - nPreviousDataCount);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[AOL] Unexpected exception thrown when reading data.", 51435);
                // As on the SQL Server path, a failure returns 0 whatever batches have already
                // been fired.
                nData = 0;
            }
            return nData;
        }
        #endregion
    }
}
