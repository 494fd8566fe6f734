/*
 * Reads and writes displacement observations, each holding sway, surge and heave values with a
 * validity flag per axis. Writes take a buffered batch and insert it row by row through one reused
 * parameterised SQLite command, inside a transaction the caller owns. Reads run a caller-supplied
 * SELECT against SQL Server or SQLite and build a DisplacementObs for every record. Finished items
 * are pushed to the subscribed handler in buffer-sized batches or in one final batch. The
 * RetrievedData list is passed by reference so that items left over from one repository can carry
 * into the read of the next.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Diagnostics;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
	[Serializable]
	internal class DisplacementObsLog : DataItemLog
	{
        #region CONSTRUCTION
        /// <summary>
        /// Hold the repository details that we've been provided with along with the receive data handler (so that any retrieved logger data can be passed around).
        /// Do not forget to call the base DataItemLog constructor which will store the repository details we've been given and decipher the database version number 
        /// for the repository, making sure we're compatible.
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="receivedDataHandler"></param>
        public DisplacementObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler) : base(repository)
        {
            // If the received data handler is not null, register it with the event handler.
            if (receivedDataHandler != null)
            {
                // The handler is only subscribed when one is given. Without a subscriber the read
                // methods still fill RetrievedData, but they never fire and their returned count
                // stays zero.
                RxDataHandler.SubscribeTo(receivedDataHandler);
            }
        }

        /// <summary>
        /// Store a reference to the SQLite connection and transaction provided, jumping into the base DataItemLog class to do this initialising.
        /// Following that we're all set to create SQLiteCommand and SQLiteParameter objects for unique repositories.
        /// </summary>
        /// <param name="sqliteCon"></param>
        /// <param name="sqliteTran"></param>
        public DisplacementObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran) : base(sqliteCon, sqliteTran)
        {
            // Nothing more to do, its all taken care of in the base class.
        }
        #endregion

        #region PUBLIC INTERFACE
        /// <summary>
        /// Work out the type of repository we're accessing before calling the specific method to read the data from.
        /// </summary>
        /// <param name="sSQL">The SQL Select statement to use when reading our DataItems from the database.</param>
        /// <param name="RetMethod">Whether to call back once everything has been read or in increments of the buffer size.</param>
        /// <param name="nBufferSize">The buffer size we want to limit ourselves to, and read data in increments of.</param>
        /// <param name="bLastRepository">Whether this is the last repository from which we are to read data.</param>
        /// <param name="bReducedSet">If true, just read a few columns of data from their corresponding database tables (usually the {object}UID and TimeStamp columns).</param>
        /// <param name="RetrievedData">The reference to the list of retrieved ILoggerDataItems we'll use to pass back data to our callback.</param>
        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // Stays zero when the repository type is neither SQL Server nor SQLite3, because then
            // no read is attempted.
            int nCallbackCount = 0;

            // Both read methods catch and log their own exceptions, so this catch only sees
            // failures raised outside them.
            try
            {
                // RepositoryType comes from the base class, which derives it from the repository
                // details given to the first constructor.
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    nCallbackCount = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    nCallbackCount = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
            }
            catch (Exception e)
            {
                // Event id 51478 is the same one the read methods use for whole-read failures.
                // Per-record failures use 51477 instead.
                WindowsEvent.Log(e, "[LOG]:[DiOL] Unexpected exception thrown when reading data.", 51478);
            }

            // The value is the number of items this call added toward the callbacks, as worked out
            // in the read methods. It is not the number of Fire calls.
            return nCallbackCount;
        }

        /// <summary>
        /// Build an SQL statement using some filtering on sources, parents, assocs and time to read data with.
        /// </summary>
        /// <param name="Sources"></param>
        /// <param name="Parents"></param>
        /// <param name="Associations"></param>
        /// <param name="DataLimits"></param>
        /// <returns></returns>
        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            // Passes the base builder the DisplacementObs table name. All of the source, parent,
            // association and time filtering is done by the base class.
            return GenerateSQLStatement("DisplacementObs", Sources, Parents, Associations, DataLimits, CumulativeDataCount);
        }

        /// <summary>
        /// Build an SQL statement using some filtering on sources, parents, assocs and time to count data with.
        /// </summary>
        /// <param name="Sources"></param>
        /// <param name="Parents"></param>
        /// <param name="Associations"></param>
        /// <param name="DataLimits"></param>
        /// <returns></returns>
        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            // Builds the counting query against the same DisplacementObs table, with the same
            // filters as the SELECT builder but without the cumulative count.
            return GenerateCountSQLStatement("DisplacementObs", Sources, Parents, Associations, DataLimits);
        }

        #region SQL SERVER WRITE/READ DATA
        /// <summary>
        /// Mirrors ReadSQLiteData. Here the common columns are read through the SqlClient helpers,
        /// and the nanosecond part of the PTP timestamp is also taken from each record.
        /// </summary>
        private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // The count covers only the items added by this call. Items already in RetrievedData
            // when the call starts are subtracted through nExistingDataCount.
            int nCallbackCount = 0;
            // Example: the list arrives holding 3 items from an earlier repository and nBufferSize
            // is 5. After 2 rows the list reaches 5 and is fired, and 5 - 3 = 2 is added to the
            // count. A later batch of 4 adds 4 - 0, giving 6, which equals the rows read here.
            int nExistingDataCount = 0;
            if (RetrievedData != null)
            {
                nExistingDataCount = RetrievedData.Count;
            }

            // Any failure while opening, executing or reading is logged. The method then returns
            // the count gathered so far instead of throwing.
            try
            {
                // Assigns the base class's Connection member, which the using block disposes at
                // the end of the read.
                using (Connection = new SqlConnection(ConnectionString))
                {
                    Command = new SqlCommand();
                    // Both objects were created just above, so this check does not filter out a
                    // failed open. Opening happens afterwards.
                    if ((Connection != null) && (Command != null))
                    {
                        // Setup our command object 
                        Command.Connection = Connection;
                        // CommandTimeout is given in seconds, so a single query may run for up to
                        // one minute before SqlClient abandons it.
                        Command.CommandType = System.Data.CommandType.Text;
                        Command.CommandText = sSQL;
                        Command.CommandTimeout = 60;

                        // Setup the enum we're to fire our callback 
                        List<DataItemType> DataItemTypes = new List<DataItemType>();
                        // The same single-entry type list goes with every event fired by this
                        // read, whether it is an intermediate or a final batch.
                        DataItemTypes.Add(DataItemType.DisplacementObs);

                        // Open the connection
                        Connection.Open();

                        // Finally, execute the reader
                        Reader = Command.ExecuteReader();
                        // When no rows come back, a null RetrievedData stays null and is handed
                        // as-is to the final callback.
                        if (Reader.HasRows)
                        {
                            // Allocate room for our data
                            if (RetrievedData == null)
                            {
                                // Only allocated when the caller passed null. An existing list is
                                // appended to, so the caller's earlier items are kept.
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            // Get a dictionary of column information - key = column_name, value = column_type
                            Dictionary<string, string> dict = GetRetrievedDataColumnInfo();

                            // One DataItem instance is refilled by ExtractRecordsDataItem for
                            // every record, instead of creating a new one per row.
                            DataItem dataItem = new DataItem();
                            // Overwritten through the out parameter on every record before it is
                            // stored with the item.
                            CommonTime NanoSecondPartOfPtpTimeStamp = CommonTime.MinValue;

                            // Read through the data records
                            while (Reader.Read())
                            {
                                // Called outside the inner try. A failure reading the common
                                // columns therefore reaches the outer catch and ends the whole
                                // read, not just this record.
                                ExtractRecordsDataItem(dataItem, bReducedSet, dict, out NanoSecondPartOfPtpTimeStamp);

                                // A failure building one observation is logged with id 51477, and
                                // the loop moves on to the next record.
                                try
                                {
                                    // Extract the displacement obs specific data values
                                    double dSway = ExtractRecordsDataValue("Sway", 0.0d, bReducedSet, dict);
                                    // bReducedSet is passed through to each helper call, together
                                    // with the column dictionary built from the reader.
                                    double dSurge = ExtractRecordsDataValue("Surge", 0.0d, bReducedSet, dict);
                                    double dHeave = ExtractRecordsDataValue("Heave", 0.0d, bReducedSet, dict);
                                    // The second argument is false here, where the three
                                    // displacement values used 0.0d.
                                    bool bSwayValid = ExtractRecordsDataValue("SwayValid", false, bReducedSet, dict);
                                    bool bSurgeValid = ExtractRecordsDataValue("SurgeValid", false, bReducedSet, dict);
                                    bool bHeaveValid = ExtractRecordsDataValue("HeaveValid", false, bReducedSet, dict);

                                    // Create a new DisplacementObs object using the UIDs to link it to aparent, etc and also its timestamp
                                    DisplacementObsUID dou = null;
                                    // A record without an ObsUID still produces an observation. It
                                    // gets a UID from the parameterless constructor instead of the
                                    // stored value.
                                    if (dataItem.ObsUID != null)
                                    {
                                        // ObsUID is read through .Value, so it is a nullable value
                                        // checked just above.
                                        dou = new DisplacementObsUID(dataItem.ObsUID.Value);
                                    }
                                    else
                                    {
                                        dou = new DisplacementObsUID();
                                    }
                                    // Maps the stored columns onto the constructor's axes: surge
                                    // to fore/aft, heave to vertical and sway to port. Each axis
                                    // keeps its own validity flag.
                                    DisplacementObs dispObs = new DisplacementObs(dou, dataItem.SourceUID, dataItem.ParentUID, dataItem.AssocUID, dataItem.TimeStamp,
                                                                        dSurge: dSurge, surgeValid: bSurgeValid, dHeave: dHeave, heaveValid: bHeaveValid, dSway: dSway, swayValid: bSwayValid);

                                    // Insert the modified fix number if we managed to create a new displacementobs object
                                    if (dispObs != null)
                                    {
                                        // Place the fix number back into the object we've just created
                                        dispObs.FixNumber = dataItem.FixNumber;

                                        // Add it to our data to return later
                                        RetrievedData.Add(new LoggerDataItem(dispObs, NanoSecondPartOfPtpTimeStamp));
                                    }
                                }
                                catch (Exception e)
                                {
                                    // The record is dropped, but the buffer check below still runs
                                    // for this iteration.
                                    WindowsEvent.Log(e, "[LOG]:[DiOL] Unexpected exception thrown when extracting obs data.", 51477);
                                }

                                // While we're in the loop, call back the callback if we've been given one and we're to call back in increments of our buffer size.
                                if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    // The false flag marks an intermediate batch. The final batch,
                                    // sent after the reader closes, carries true.
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItemTypes, false));
                                    // Update our returned count so that we can use it
                                    nCallbackCount += RetrievedData.Count - nExistingDataCount;
                                    // Create a new list, ready to be populated
                                    RetrievedData = new List<ILoggerDataItem>();
                                    // The new list holds nothing from earlier repositories, so
                                    // every later item in it counts toward this call's total.
                                    nExistingDataCount = 0;
                                }
                            }
                        }
                        // The reader is closed before the final callback. The connection stays
                        // open until the end of the using block.
                        Reader.Close();

                        // If we have finished the read and have a callback then either call it back with all of the data we've retrieved, or, if 
                        // we've been working in increments of the buffer size and we've been asked to perform a final callback, call it back with
                        // the final dregs.
                        if (RxDataHandler != null)
                        {
                            // When this is not the last repository, nothing is fired here. Any
                            // remaining items stay in RetrievedData and reach the caller by
                            // reference, ready to be continued by the next repository's read.
                            if (bLastRepository == true)
                            {
                                // With ByIncrements this sends the remainder that never reached
                                // nBufferSize. Otherwise it sends everything read, in one batch.
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItemTypes, true));
                            }
                            // Update the number of items we've called back
                            if (RetrievedData != null)
                            {
                                // Added whenever a handler exists, whether or not the final batch
                                // was fired, so items left over for the next repository are
                                // already counted here.
                                nCallbackCount += RetrievedData.Count - nExistingDataCount;
                            }
                        }
                    }
                    // Closes the connection explicitly before the using block disposes it.
                    Connection.Close();
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[DiOL] Unexpected exception thrown when reading data.", 51478);
            }

            // Zero when no handler is subscribed, since every count update sits behind the
            // RxDataHandler check.
            return nCallbackCount;
        }
        #endregion

        #region SQLITE WRITE/READ DATA
        /// <summary>
        /// Insert each record of the given data buffer into the SQLite table named DisplacementObs
        /// using the current transaction.
        /// </summary>
        /// <param name="bucket"></param>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            // Set to true only after every row in the bucket has been inserted. Any failure throws
            // instead of returning false.
            bool bSuccess = false;

            // Try to bulk dump the buffered data
            try
            {
                // Collects entries written by ExtractDoubleNoNulls for the three displacement
                // values. The list is then handed to CheckWhetherToRaiseCheckBoundsAlarm once the
                // whole batch is written.
                List<string> SrcObjTables = new List<string>();

                // Uses the connection stored by the SQLite constructor, which must be set and open
                // before this is called.
                using (SQLiteCommand sqlCmd = new SQLiteCommand(SQLiteCon))
                {
                    // Create out SQL Parameters
                    SQLiteParameter spObsUID = CreateSQLiteParamWithValues(sqlCmd, "@ObsUID", DbType.Int64);
                    // Each parameter is created once and reused for every row. Only its Value
                    // changes inside the loop.
                    SQLiteParameter spSourceUID = CreateSQLiteParamWithValues(sqlCmd, "@SourceUID", DbType.Int64);
                    SQLiteParameter spSourceUIDType = CreateSQLiteParamWithValues(sqlCmd, "@SourceUIDType", DbType.Int64);
                    SQLiteParameter spParentUID = CreateSQLiteParamWithValues(sqlCmd, "@ParentUID", DbType.Int64);
                    SQLiteParameter spParentUIDType = CreateSQLiteParamWithValues(sqlCmd, "@ParentUIDType", DbType.Int64);
                    SQLiteParameter spAssocUID = CreateSQLiteParamWithValues(sqlCmd, "@AssocUID", DbType.Int64);
                    // Sixteen parameters are created here to match the sixteen columns and
                    // placeholders of the INSERT below.
                    SQLiteParameter spTimeStamp = CreateSQLiteParamWithValues(sqlCmd, "@TimeStamp", DbType.DateTime2);
                    SQLiteParameter spTimeStampNanoSeconds = CreateSQLiteParamWithValues(sqlCmd, "@TimeStampNanoSeconds", DbType.Int64);
                    SQLiteParameter spPtpTimeStampNanoSeconds = CreateSQLiteParamWithValues(sqlCmd, "@PtpTimeStampNanoSeconds", DbType.Int64);
                    SQLiteParameter spFixNumber = CreateSQLiteParamWithValues(sqlCmd, "@FixNumber", DbType.UInt32);
                    SQLiteParameter spSway = CreateSQLiteParamWithValues(sqlCmd, "@Sway", DbType.Double);
                    SQLiteParameter spSurge = CreateSQLiteParamWithValues(sqlCmd, "@Surge", DbType.Double);
                    SQLiteParameter spHeave = CreateSQLiteParamWithValues(sqlCmd, "@Heave", DbType.Double);
                    SQLiteParameter spSwayValid = CreateSQLiteParamWithValues(sqlCmd, "@SwayValid", DbType.Boolean);
                    SQLiteParameter spSurgeValid = CreateSQLiteParamWithValues(sqlCmd, "@SurgeValid", DbType.Boolean);
                    SQLiteParameter spHeaveValid = CreateSQLiteParamWithValues(sqlCmd, "@HeaveValid", DbType.Boolean);

                    // SQLite binds the parameters by name, so each @name must match a parameter
                    // created above exactly.
                    sqlCmd.CommandText = "INSERT INTO DisplacementObs (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, " +
                                            "TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, Sway, Surge, Heave, SwayValid, SurgeValid, HeaveValid) " +
                                            "VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, " +
                                            "@PtpTimeStampNanoSeconds, @FixNumber, @Sway, @Surge, @Heave, @SwayValid, @SurgeValid, @HeaveValid);";
                    // Every insert runs inside the caller's transaction. Committing or rolling
                    // back stays with the caller, so nothing is durable until it commits.
                    sqlCmd.Transaction = SQLiteTrans;
                    // Parameters are added in the same order as the column list, which keeps the
                    // two easy to compare.
                    sqlCmd.Parameters.Add(spObsUID);
                    sqlCmd.Parameters.Add(spSourceUID);
                    sqlCmd.Parameters.Add(spSourceUIDType);
                    sqlCmd.Parameters.Add(spParentUID);
                    sqlCmd.Parameters.Add(spParentUIDType);
                    sqlCmd.Parameters.Add(spAssocUID);
                    sqlCmd.Parameters.Add(spTimeStamp);
                    sqlCmd.Parameters.Add(spTimeStampNanoSeconds);
                    sqlCmd.Parameters.Add(spPtpTimeStampNanoSeconds);
                    sqlCmd.Parameters.Add(spFixNumber);
                    sqlCmd.Parameters.Add(spSway);
                    sqlCmd.Parameters.Add(spSurge);
                    sqlCmd.Parameters.Add(spHeave);
                    sqlCmd.Parameters.Add(spSwayValid);
                    sqlCmd.Parameters.Add(spSurgeValid);
                    sqlCmd.Parameters.Add(spHeaveValid);


                    // Check through our bucket adding rows as we go so that the data in the table matches
                    // up exactly with the columns we've just setup.  No extra bits or bobs.
                    // Check every data item that it is not null itself first and that its member valriables are not null!
                    foreach (DisplacementObs dd in bucket.DataBuffer)
                    {
                        // Provide values as expected
                        spObsUID.Value = ExtractUIDValueNoNulls(dd.ObsUID);
                        // The source UID and its type use the NoNulls helpers. The parent and
                        // association UIDs below use the AllowingNulls variants, because those
                        // links may be absent.
                        spSourceUID.Value = ExtractUIDValueNoNulls(dd.SourceUID);
                        spSourceUIDType.Value = ExtractUIDTypeNoNulls(dd.SourceUID);
                        spParentUID.Value = ExtractUIDValueAllowingNulls(dd.ParentUID);
                        spParentUIDType.Value = ExtractUIDTypeAllowingNulls(dd.ParentUID);
                        spAssocUID.Value = ExtractUIDValueAllowingNulls(dd.AssocUID);
                        // Because we're going to create a value DateTime column in SQLServer which can support precise nano/100's nanoseconds, we must supply another column
                        // holding the nanoseconds part of the TimeStamp
                        spTimeStampNanoSeconds.Value = dd.TimeStamp.Ticks;
                        // FixNumber was declared as a UInt32 parameter.
                        spFixNumber.Value = dd.FixNumber;
                        // Each displacement value passes through ExtractDoubleNoNulls together
                        // with its column name and the shared list, so the bounds check can see
                        // which values were flagged.
                        spSway.Value = ExtractDoubleNoNulls(dd.Sway, "Sway", SrcObjTables);
                        spSurge.Value = ExtractDoubleNoNulls(dd.Surge, "Surge", SrcObjTables);
                        spHeave.Value = ExtractDoubleNoNulls(dd.Heave, "Heave", SrcObjTables);
                        spSwayValid.Value = dd.SwayValid;
                        spSurgeValid.Value = dd.SurgeValid;
                        spHeaveValid.Value = dd.HeaveValid;

                        // and write to the repository
                        sqlCmd.ExecuteNonQuery();
                    }
                    // Reached only after the loop finishes, so an empty bucket still reports
                    // success and inserts nothing.
                    bSuccess = true;
                }

                // Runs after the command is disposed and only when every insert succeeded.
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, SrcObjTables);
            }
            catch (Exception e)
            {
                // The exception is rethrown rather than swallowed, so the caller can stop logging
                // and decide what to do with its transaction.
                bSuccess = false;
                // An exception has been thrown so force the logging service to stop
                Trace.WriteLine(e.ToString());
                throw (e);
            }

            return bSuccess;
        }

        /// <summary>
        /// Follows the same batching and counting rules as ReadSQLServerData, but reads through a
        /// SQLite connection obtained from the repository details.
        /// </summary>
        private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // Counts only the items this call adds toward callbacks. Items the caller passed in
            // are subtracted through nExistingDataCount.
            int nCallbackCount = 0;
            int nExistingDataCount = 0;
            if (RetrievedData != null)
            {
                // Captured before any rows are read, so it reflects only what the caller passed
                // in.
                nExistingDataCount = RetrievedData.Count;
            }

            // Errors are logged with id 51478, and the count so far is returned.
            try
            {
                // Assigns the base class's SQLiteCon member, which the using block disposes once
                // the read is done.
                using (SQLiteCon = GetConnection(Repository, true))
                {
                    // The command is created from the connection before the null check, so that
                    // check only guards the command.
                    SQLiteCmd = SQLiteCon.CreateCommand();
                    if ((SQLiteCon != null) && (SQLiteCmd != null))
                    {
                        // Setup our command object 
                        SQLiteCmd.CommandType = System.Data.CommandType.Text;
                        // No timeout is set here, unlike the SQL Server path.
                        SQLiteCmd.CommandText = sSQL;

                        // Setup the enum we're to fire our callback 
                        List<DataItemType> DataItemTypes = new List<DataItemType>();
                        // The single-entry type list accompanies every event fired by this read.
                        DataItemTypes.Add(DataItemType.DisplacementObs);

                        // Finally, execute the reader
                        SQLiteReader = SQLiteCmd.ExecuteReader();
                        // When no rows come back and the caller passed null, RetrievedData stays
                        // null and is given as-is to the final callback.
                        if (SQLiteReader.HasRows)
                        {
                            // Allocate room for our data
                            if (RetrievedData == null)
                            {
                                // Caller-supplied lists are appended to, so leftovers from an
                                // earlier repository come first.
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            // Get a dictionary of column information - key = column_name, value = column_type
                            Dictionary<string, string> dict = GetRetrievedSQLiteDataColumnInfo();

                            // A single DataItem is refilled for each record by
                            // ExtractSQLiteRecordsDataItem.
                            DataItem dataItem = new DataItem();
                            // The helper sets this to each row's record time, which is given to
                            // its LoggerDataItem.
                            CommonTime NanoSecondPartOfPtpTimeStamp = CommonTime.MinValue;

                            // Read through the data records
                            while (SQLiteReader.Read())
                            {
                                // Outside the inner try. A failure here ends the whole read
                                // through the outer catch.
                                ExtractSQLiteRecordsDataItem(dataItem, bReducedSet, dict, out NanoSecondPartOfPtpTimeStamp);

                                // A failure on one record is logged with id 51477, and reading
                                // continues with the next row.
                                try
                                {
                                    // Extract the displacement obs specific data values
                                    double dSway = ExtractSQLiteRecordsDataValue("Sway", 0.0d, bReducedSet, dict);
                                    // Uses the same column names and values passed to the helper
                                    // as the SQL Server path, through the SQLite helper.
                                    double dSurge = ExtractSQLiteRecordsDataValue("Surge", 0.0d, bReducedSet, dict);
                                    double dHeave = ExtractSQLiteRecordsDataValue("Heave", 0.0d, bReducedSet, dict);
                                    bool bSwayValid = ExtractSQLiteRecordsDataValue("SwayValid", false, bReducedSet, dict);
                                    bool bSurgeValid = ExtractSQLiteRecordsDataValue("SurgeValid", false, bReducedSet, dict);
                                    bool bHeaveValid = ExtractSQLiteRecordsDataValue("HeaveValid", false, bReducedSet, dict);

                                    // Create a new DisplacementObs object using the UIDs to link it to aparent, etc and also its timestamp
                                    DisplacementObsUID dou = null;
                                    // A missing ObsUID produces a fresh UID instead of skipping
                                    // the record.
                                    if (dataItem.ObsUID != null)
                                    {
                                        dou = new DisplacementObsUID(dataItem.ObsUID.Value);
                                    }
                                    else
                                    {
                                        dou = new DisplacementObsUID();
                                    }
                                    // Surge maps to fore/aft, heave to vertical and sway to port,
                                    // matching the SQL Server read.
                                    DisplacementObs dispObs = new DisplacementObs(dou, dataItem.SourceUID, dataItem.ParentUID, dataItem.AssocUID, dataItem.TimeStamp,
                                                                        dSurge: dSurge, surgeValid: bSurgeValid, dHeave: dHeave, heaveValid: bHeaveValid, dSway: dSway, swayValid: bSwayValid);

                                    // Insert the modified fix number if we managed to create a new displacementobs object
                                    if (dispObs != null)
                                    {
                                        // FixNumber comes from the common columns extracted into
                                        // dataItem.
                                        dispObs.FixNumber = dataItem.FixNumber;
                                    }

                                    // Add it to our data to return later
                                    RetrievedData.Add(new LoggerDataItem(dispObs, NanoSecondPartOfPtpTimeStamp));
                                }
                                catch (Exception e)
                                {
                                    // The batch-size check below still runs after a failed record.
                                    WindowsEvent.Log(e, "[LOG]:[DiOL] Unexpected exception thrown when extracting obs data.", 51477);
                                }

                                // While we're in the loop, call back the callback if we've been given one and we're to call back in increments of our buffer size.
                                if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    // An intermediate batch, flagged false. The list is then
                                    // replaced, so handlers receive a separate list object for
                                    // every batch.
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItemTypes, false));
                                    // Update our returned count so that we can use it
                                    nCallbackCount += RetrievedData.Count - nExistingDataCount;
                                    // Create a new list, ready to be populated
                                    RetrievedData = new List<ILoggerDataItem>();
                                    // Reset because the fresh list contains only items read by
                                    // this call.
                                    nExistingDataCount = 0;
                                }
                            }
                        }
                        // Closed before the final callback, while the connection is still inside
                        // its using block.
                        SQLiteReader.Close();

                        // If we have finished the read and have a callback then either call it back with all of the data we've retrieved, or, if 
                        // we've been working in increments of the buffer size and we've been asked to perform a final callback, call it back with
                        // the final dregs.
                        if (RxDataHandler != null)
                        {
                            // When this is not the last repository, nothing is fired here. The
                            // leftover items return through the ref parameter for the next read.
                            if (bLastRepository == true)
                            {
                                // Sends the remainder after incremental batches, or the whole
                                // result when reading everything in one go.
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItemTypes, true));
                            }
                            // Update the number of items we've called back
                            if (RetrievedData != null)
                            {
                                // Counted whenever a handler is subscribed, including items held
                                // back for the next repository.
                                nCallbackCount += RetrievedData.Count - nExistingDataCount;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The connection is still disposed by the using block before this catch runs.
                WindowsEvent.Log(e, "[LOG]:[DiOL] Unexpected exception thrown when reading data.", 51478);
            }

            // Zero when no handler is subscribed.
            return nCallbackCount;
        }
        #endregion
        #endregion
    }
}
