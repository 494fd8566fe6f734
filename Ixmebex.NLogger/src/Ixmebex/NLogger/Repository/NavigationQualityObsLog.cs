/*
 * Converts rows of the NavigationQualityObs table into NavigationQualityObs observation objects
 * and back, for either SQL Server or SQLite. ReadData picks ReadSQLServerData or ReadSQLiteData by
 * RepositoryType. Each of those runs the caller's SQL, rebuilds one observation per row using
 * base-class extract helpers, and hands batches to RxDataHandler subscribers, returning how many
 * items the call added. GenerateSQLStatement and GenerateCountSQLStatement build their query text
 * by naming the table to the base class. SQLiteBulkInsert writes a bucket of observations through
 * one reused parameterised INSERT on the SQLiteCon and SQLiteTrans held by the base class.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.Data.SqlClient;

using System.Data.SQLite;


using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Log type for navigation-quality observations, built on DataItemLog. The base class supplies
    /// the connection, reader and command fields, the column extract helpers, RxDataHandler and the
    /// repository type that this class branches on.
    /// </summary>
    [Serializable]

    class NavigationQualityObsLog : DataItemLog
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public NavigationQualityObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler)
            : base(repository)
        {
            // A null handler is allowed and simply subscribes nothing, so the reads still run and
            // count rows but no subscriber receives the batches. The 0 is passed through to
            // SubscribeTo as it stands.
            if (receivedDataHandler != null)
                this.RxDataHandler.SubscribeTo(receivedDataHandler, 0);
        }

        /// <summary>
        /// SQLite Constructor - currently only required since a RepositoryDetails object is
        /// requried to create a NavigationQualityObsLog object
        /// </summary>
        public NavigationQualityObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
            : base(sqliteCon, sqliteTran)
        {
        }

        /// <summary>
        /// Read in NavigationQualityObs data from a previously opened repository
        ///
        /// Method to read in NavigationQualityObs data from a previous opened repository, based on the given SQL statement
        ///
        /// The IRepository returned data can then be written to the output(s), using the standard foreach process
        /// </summary>
        /// <param name="sSQL">The SQL required to retrieve required dat</param>
        /// <param name="RetMethod">Defines how to retrieve data from a log file (it is either retrieved as a whole or piece by piece)</param>
        /// <param name="nBufferSize">The number of items defining a buffer limit, ie the number of records retrieved from the log file at once</param>
        /// <param name="bLastRepository"></param>
        /// <param name="RetrievedData">List of type BaseLoggerData into which the data is retrieved</param>
        public override int ReadData(
            string sSQL,
            eDataRetrievalMethod RetMethod,
            int nBufferSize,
            bool bLastRepository,
            bool bReducedSet,
            ref List<ILoggerDataItem> RetrievedData)
        {
            // We need to be able to keep track of number of items read, to determine when the buffer limit is reached
            int nNumItemsRead = 0;

            // Any exception escaping the repository-specific reader is logged here rather than
            // thrown, so callers always get a count back, which is 0 on failure.
            try
            {
                // Only the SQLServer and SQLite repository types are handled; any other type reads
                // nothing and returns 0.
                if (RepositoryType == eRepositoryType.SQLServer)
                    nNumItemsRead = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                else if (RepositoryType == eRepositoryType.SQLite)
                    nNumItemsRead = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
            }
            catch (Exception ex)
            {
                // The event id 51701 is also used by both readers for their own connection-level
                // failures, so all read failures from this log share one id.
                WindowsEvent.Log(ex, "[LOG]:[NQOL] Unexpected exception thrown when reading data.", 51701);
            }

            // This is the count of items added by this call and sent or left for subscribers, not
            // the total size of RetrievedData.
            return nNumItemsRead;
        }


        /// <summary>
        /// Method to generate the required SQL statement, given a number of different
        /// parameters, that are related to the data columns within this Type of log
        /// </summary>
        /// <returns></returns>
        public override string GenerateSQLStatement(
            List<PhysicalObjectUID> Sources,
            List<ReferenceFrameUID> Parents,
            List<AssociationUID> Associations,
            IReadDataLimits DataLimits,
            int CumulativeDataCount)
        {
            // Passes the table name to the base overload, which builds the filtered SELECT. It is
            // the same table that SQLiteBulkInsert writes to, so a rename must change both places.
            return GenerateSQLStatement("NavigationQualityObs",
                Sources, Parents, Associations, DataLimits, CumulativeDataCount);
        }

        /// <summary>
        /// Method to generate a COUNT-based SQL query, given a number of different
        /// parameters, that are related to the data columns within this Type of log
        /// </summary>
        /// <returns></returns>
        public override string GenerateCountSQLStatement(
            List<PhysicalObjectUID> Sources,
            List<ReferenceFrameUID> Parents,
            List<AssociationUID> Associations,
            IReadDataLimits DataLimits)
        {
            // Same table name as the SELECT builder above, so a count matches the rows a read with
            // the same filters would return.
            return GenerateCountSQLStatement("NavigationQualityObs",
                Sources, Parents, Associations, DataLimits);
        }

        /// <summary>
        /// Method to read data from the SQL repository
        /// </summary>
        /// <param name="ssql">The SQL required to retrieve required data</param>
        /// <param name="RetMethod">Defines how to retreive data from a log file (it is either retrieved as a whole or piece by peice)</param>
        /// <param name="nBufferSize">The number of items defining a buffer limit, ie the number of records retrieved from the log file at once</param>
        /// <param name="RetrievedData">List of type NavigationQualityObs into which the data is retrieved</param>
        private int ReadSQLServerData(
            string ssql,
            eDataRetrievalMethod RetMethod,
            int nBufferSize,
            bool bLastRepository,
            bool bReducedSet,
            ref List<ILoggerDataItem> RetrievedData)
        {
            // Running total of items handed out by this call. It grows at each full buffer and
            // once more at the end.
            int nDataItemsSent = 0;
            // Baseline of items the caller's list already held before this call, so that
            // pre-existing items are not counted as sent by this read. Example: with 3 items
            // passed in and nBufferSize 5, the first batch fires after 2 more rows and adds 5 - 3
            // = 2 to the total.
            int nCurrentRetrievedDataCount = 0;

            // A null list means no baseline; the list is created lazily only when the query
            // returns rows.
            if (RetrievedData != null)
                nCurrentRetrievedDataCount = RetrievedData.Count;

            try
            {
                // A fresh SqlConnection is made on every call and disposed in the finally block,
                // so no connection outlives a read even when an exception is thrown.
                Connection = new SqlConnection(ConnectionString);

                // If we have a successful connection ...
                Command = new SqlCommand();
				
				
                if (this.Connection != null && this.Command != null)
                {
                    // The command text is the caller's SQL, run as plain text, usually the output
                    // of GenerateSQLStatement.
                    this.Command.Connection = this.Connection;
                    this.Command.CommandType = CommandType.Text;

                    this.Command.CommandText = ssql;
                    // CommandTimeout is in seconds, so a query running longer than one minute
                    // raises an exception, which is logged below and returns the count reached so
                    // far.
                    this.Command.CommandTimeout = 60;

                    // Tags every batch fired below as holding only NavigationQualityObs items, so
                    // subscribers can tell which data type arrived.
                    List<DataItemType> ObsDataItems = new List<DataItemType>();
                    ObsDataItems.Add(DataItemType.NavigationQualityObs);

                    // The connection must be open before ExecuteReader; the reader holds it until
                    // it is closed after the loop.
                    this.Connection.Open();
                    this.Reader = Command.ExecuteReader();

                    // With no rows the list is neither created nor changed, so the caller's
                    // RetrievedData may still be null when the end-of-read event fires.
                    if (Reader.HasRows)
                    {
                        if (RetrievedData == null)
                            RetrievedData = new List<ILoggerDataItem>();

                        // Column info is fetched once per query and shared by every extract call,
                        // together with bReducedSet, to locate each named column in the row.
                        Dictionary<string, string> RetrievedDataColumnInfo = GetRetrievedDataColumnInfo();

                        // One DataItem is reused for all rows and refilled by
                        // ExtractRecordsDataItem on each Read, so its values are only valid for
                        // the current row.
                        DataItem DataItemInfo = new DataItem();
                        CommonTime RecordedDataTimeStamp = CommonTime.MinValue;

                        // to process the query results, we iterate on successive records from the data 
                        // reader, while HasRows is true.
                        while (Reader.Read())
                        {
                            // First: extract the very basic DataItem information
                            ExtractRecordsDataItem(DataItemInfo, bReducedSet, RetrievedDataColumnInfo, out RecordedDataTimeStamp, DataItemType.UnknownDataItemType);

                            // Each row is guarded on its own: a failure while building one
                            // observation logs event 51700 and skips only that row, and the loop
                            // moves on to the next record.
                            try
                            {
                                // Second: extract NavigationQualityObs specific data items,
                                //         which will then be the information required to add a new record
                                double dPositionMajor = ExtractRecordsDataValue("PositionErrorMajor", Double.NaN, bReducedSet, RetrievedDataColumnInfo);
                                // Every field uses Double.NaN as its fallback, so an observation
                                // built from a row that lacks a value carries NaN rather than zero
                                // for that error.
                                double dPositionMinor = ExtractRecordsDataValue("PositionErrorMinor", Double.NaN, bReducedSet, RetrievedDataColumnInfo);
                                double dPositionDirectionMajor = ExtractRecordsDataValue("PositionErrorDirectionMajor", Double.NaN, bReducedSet, RetrievedDataColumnInfo);
                                double dNorthLevel = ExtractRecordsDataValue("NorthLevelError", Double.NaN, bReducedSet, RetrievedDataColumnInfo);
                                double dEastLevel = ExtractRecordsDataValue("EastLevelError", Double.NaN, bReducedSet, RetrievedDataColumnInfo);
                                double dHeading = ExtractRecordsDataValue("HeadingError", Double.NaN, bReducedSet, RetrievedDataColumnInfo);
                                double dVelocityMajor = ExtractRecordsDataValue("VelocityErrorMajor", Double.NaN, bReducedSet, RetrievedDataColumnInfo);
                                double dVelocityMinor = ExtractRecordsDataValue("VelocityErrorMinor", Double.NaN, bReducedSet, RetrievedDataColumnInfo);
                                double dPosDirectionMajor = ExtractRecordsDataValue("VelocityErrorDirectionMajor", Double.NaN, bReducedSet, RetrievedDataColumnInfo);
                                double dVelocityDown = ExtractRecordsDataValue("VelocityDownError", Double.NaN, bReducedSet, RetrievedDataColumnInfo);

                                // Third: create NavigationQualityObs object
                                NavQualityObsUID uid = null;
                                // A stored ObsUID is reused so the observation keeps its identity;
                                // rows without one get a UID from the parameterless
                                // NavQualityObsUID constructor.
                                if (DataItemInfo.ObsUID != null)
                                    uid = new NavQualityObsUID(DataItemInfo.ObsUID.Value);
                                else
                                    uid = new NavQualityObsUID();

                                // Source, parent, association and timestamp come from the shared
                                // DataItem filled for this row; only the error values are specific
                                // to this type.
                                NavigationQualityObs ThisNavigationQualityObs = new NavigationQualityObs(uid,
                                                                                                   DataItemInfo.SourceUID,
                                                                                                   DataItemInfo.ParentUID,
                                                                                                   DataItemInfo.AssocUID,
                                                                                                   DataItemInfo.TimeStamp);

                                // A constructor never returns null in C#, so this block always
                                // runs once construction succeeds; a constructor exception goes to
                                // the row catch instead.
                                if (ThisNavigationQualityObs != null)
                                {
                                    // Set individual component related data items (from ComponentData)
                                    ThisNavigationQualityObs.PositionErrorMajor = dPositionMajor;
                                    ThisNavigationQualityObs.PositionErrorMinor = dPositionMinor;
                                    ThisNavigationQualityObs.PositionErrorDirectionMajor = dPositionDirectionMajor;
                                    ThisNavigationQualityObs.NorthLevelError = dNorthLevel;
                                    ThisNavigationQualityObs.EastLevelError = dEastLevel;
                                    ThisNavigationQualityObs.HeadingError = dHeading;
                                    ThisNavigationQualityObs.VelocityErrorMajor = dVelocityMajor;
                                    ThisNavigationQualityObs.VelocityErrorMinor = dVelocityMinor;
                                    ThisNavigationQualityObs.VelocityErrorDirectionMajor = dPosDirectionMajor;
                                    ThisNavigationQualityObs.VelocityDownError = dVelocityDown;

                                    ThisNavigationQualityObs.FixNumber = DataItemInfo.FixNumber; // should fix the Windows service db write failures

                                    // Fourth: add NavigationQualityObs object to list
                                    RetrievedData.Add(new LoggerDataItem(
                                        ThisNavigationQualityObs,
                                        RecordedDataTimeStamp));

                                }
                            }
                            catch (Exception ex)
                            {
                                // The row is dropped but the buffer check below still runs, so a
                                // batch can fire on an iteration that added nothing if the count
                                // already equals nBufferSize.
                                WindowsEvent.Log(ex, "[LOG]:[NQOL] Unexpected exception thrown when extracting obs data.", 51700);
                            }

                            // Batching only happens in Buffered mode with a handler. Because the
                            // test is equality, a batch fires at the moment the list reaches
                            // exactly nBufferSize items; otherwise everything stays in one list
                            // until the end.
                            if (this.RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize)
                            {
                                // fire the event
                                this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, ObsDataItems, false));
                                // Only the items added since the baseline are counted, so items
                                // the caller passed in are sent with the first batch but not
                                // counted as this call's.
                                nDataItemsSent += (RetrievedData.Count - nCurrentRetrievedDataCount);

                                // Reset the RetrievedData variable
                                RetrievedData = new List<ILoggerDataItem>();
                                // After the first batch the list is new and empty, so later
                                // batches count all their items. The caller's ref variable now
                                // points at this new list and no longer at the one it passed in.
                                nCurrentRetrievedDataCount = 0;
                            }
                        }
                    }

                    // The reader is closed before the final event fires, so subscribers never run
                    // while the result set is still open.
                    this.Reader.Close();

                    // fire an event to signal end of read
                    if (this.RxDataHandler != null)
                    {
                        // Only the last repository of a read sends the closing event, marked by
                        // the true flag. For earlier repositories the leftover items stay in
                        // RetrievedData, so the next call can keep filling the same list, with its
                        // baseline counting what is already there.
                        if (bLastRepository == true)
                            this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, ObsDataItems, true));

                        // The remainder is counted whenever a handler exists, even when no closing
                        // event fired. Without a handler nothing at the end is added, so a read
                        // with no handler returns 0.
                        if (RetrievedData != null)
                            nDataItemsSent += (RetrievedData.Count - nCurrentRetrievedDataCount);
                    }

                } // end if connection is not null

                // Close runs only on the success path; on an exception the finally block's Dispose
                // releases the connection instead.
                this.Connection.Close();
            }
            catch (Exception ex)
            {
                // Connection, command and reader failures are logged and swallowed, so the method
                // returns the items counted before the failure.
                WindowsEvent.Log(ex, "[LOG]:[NQOL] Unexpected exception thrown when reading data.", 51701);
            }
            finally
            {
                // Dispose also closes the connection if it is still open, which covers the
                // exception path where Close was skipped.
                if (Connection != null)
                    Connection.Dispose();
            }

            // The return value counts items passed to subscribers or left in the list by this
            // call, with items passed in by the caller excluded.
            return nDataItemsSent;
        }


        /// <summary>
        /// This function is used to writes data to a log repository (of Subscriber Type SQLite).
        /// It creates a list of NavigationQualityObs objects and then fires an event with
        /// these stored in the EventArgs
        /// Overridden base class method
        /// </summary>
        /// <param name="Bucket">The collection that enables us to input data to the activity queue - within the overridden method, used to gain access to the Obs data</param>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            // Stays false unless the whole bucket is inserted; on failure the exception is
            // rethrown, so false is never actually returned from the catch path.
            bool retVal = false;

            // No commit happens here: the command joins SQLiteTrans, so whoever owns that
            // transaction decides whether the inserted rows are kept.
            try
            {
                // Collects the names of columns that ExtractDoubleNoNulls reports for any item in
                // the bucket; it is read once after all rows are inserted.
                List<string> CheckBoundsAlarmParameterName = new List<string>();

                // The command is bound to the base class's open SQLiteCon, so that connection must
                // already be open before this method is called.
                using (SQLiteCommand insertCmd = new SQLiteCommand(SQLiteCon))
                {
                    // We can minimise memory usage by only creating a SqlParameter object once,
                    // and then resetting the value of the Value property during each iteration.

                    SQLiteParameter paramObsUID = CreateSQLiteParamWithValues(insertCmd, "@ObsUID", DbType.Int64, false);
                    // Each parameter's name matches a placeholder in the INSERT text below. Adding
                    // a column needs a parameter here, a matching name in both column and VALUES
                    // lists, a Parameters.Add call and a value set in the loop.
                    SQLiteParameter paramSourceUID = CreateSQLiteParamWithValues(insertCmd, "@SourceUID", DbType.Int64, false);
                    SQLiteParameter paramSourceUIDType = CreateSQLiteParamWithValues(insertCmd, "@SourceUIDType", DbType.Int64, false);
                    SQLiteParameter paramParentUID = CreateSQLiteParamWithValues(insertCmd, "@ParentUID", DbType.Int64, false);
                    SQLiteParameter paramParentUIDType = CreateSQLiteParamWithValues(insertCmd, "@ParentUIDType", DbType.Int64, false);
                    SQLiteParameter paramAssocUID = CreateSQLiteParamWithValues(insertCmd, "@AssocUID", DbType.Int64, false);
                    SQLiteParameter paramTimeStamp = CreateSQLiteParamWithValues(insertCmd, "@TimeStamp", DbType.DateTime2, false);
                    SQLiteParameter paramTimeStampNanoSeconds = CreateSQLiteParamWithValues(insertCmd, "@TimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter paramPtpTimeStampNanoSeconds = CreateSQLiteParamWithValues(insertCmd, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
                    // FixNumber is bound as an unsigned 32-bit value, matching the FixNumber
                    // property copied from each item.
                    SQLiteParameter paramFixNumber = CreateSQLiteParamWithValues(insertCmd, "@FixNumber", DbType.UInt32, false);

                    // The ten error columns are all doubles, in the same order as the columns in
                    // the INSERT and the values set in the loop.
                    SQLiteParameter paramPositionMajor = CreateSQLiteParamWithValues(insertCmd, "@PositionErrorMajor", DbType.Double, false);
                    SQLiteParameter paramPositionMinor = CreateSQLiteParamWithValues(insertCmd, "@PositionErrorMinor", DbType.Double, false);
                    SQLiteParameter paramPosDirMajor = CreateSQLiteParamWithValues(insertCmd, "@PositionErrorDirectionMajor", DbType.Double, false);
                    SQLiteParameter paramNorthLevel = CreateSQLiteParamWithValues(insertCmd, "@NorthLevelError", DbType.Double, false);
                    SQLiteParameter paramEastLevel = CreateSQLiteParamWithValues(insertCmd, "@EastLevelError", DbType.Double, false);
                    SQLiteParameter paramHeading = CreateSQLiteParamWithValues(insertCmd, "@HeadingError", DbType.Double, false);
                    SQLiteParameter paramVelocityMajor = CreateSQLiteParamWithValues(insertCmd, "@VelocityErrorMajor", DbType.Double, false);
                    SQLiteParameter paramVelocityMinor = CreateSQLiteParamWithValues(insertCmd, "@VelocityErrorMinor", DbType.Double, false);
                    SQLiteParameter paramVelocityDirMajor = CreateSQLiteParamWithValues(insertCmd, "@VelocityErrorDirectionMajor", DbType.Double, false);
                    SQLiteParameter paramVelocityDown = CreateSQLiteParamWithValues(insertCmd, "@VelocityDownError", DbType.Double, false);

                    // Named placeholders make the column and value order independent of the order
                    // in which parameters are added, but every placeholder must have a parameter
                    // with the same name.
                    insertCmd.CommandText = "INSERT INTO " + "NavigationQualityObs" + " (" +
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

                        "PositionErrorMajor, " +
                        "PositionErrorMinor, " +
                        "PositionErrorDirectionMajor, " +
                        "NorthLevelError, " +
                        "EastLevelError, " +
                        "HeadingError, " +
                        "VelocityErrorMajor, " +
                        "VelocityErrorMinor, " +
                        "VelocityErrorDirectionMajor, " +
                        "VelocityDownError" +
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

                        "@PositionErrorMajor, " +
                        "@PositionErrorMinor, " +
                        "@PositionErrorDirectionMajor, " +
                        "@NorthLevelError, " +
                        "@EastLevelError, " +
                        "@HeadingError, " +
                        "@VelocityErrorMajor, " +
                        "@VelocityErrorMinor, " +
                        "@VelocityErrorDirectionMajor, " +
                        "@VelocityDownError" +
                        ");";

                    // Joining the shared transaction lets every row in the bucket run as one unit.
                    insertCmd.Transaction = SQLiteTrans;

                    // Parameters are added once, and the loop below only changes their Value
                    // fields, so each ExecuteNonQuery reuses the same prepared command.
                    insertCmd.Parameters.Add(paramObsUID);
                    insertCmd.Parameters.Add(paramSourceUID);
                    insertCmd.Parameters.Add(paramSourceUIDType);
                    insertCmd.Parameters.Add(paramParentUID);
                    insertCmd.Parameters.Add(paramParentUIDType);
                    insertCmd.Parameters.Add(paramAssocUID);
                    insertCmd.Parameters.Add(paramTimeStamp);
                    insertCmd.Parameters.Add(paramTimeStampNanoSeconds);
                    insertCmd.Parameters.Add(paramPtpTimeStampNanoSeconds);
                    insertCmd.Parameters.Add(paramFixNumber);

                    insertCmd.Parameters.Add(paramPositionMajor);
                    insertCmd.Parameters.Add(paramPositionMinor);
                    insertCmd.Parameters.Add(paramPosDirMajor);
                    insertCmd.Parameters.Add(paramNorthLevel);
                    insertCmd.Parameters.Add(paramEastLevel);
                    insertCmd.Parameters.Add(paramHeading);
                    insertCmd.Parameters.Add(paramVelocityMajor);
                    insertCmd.Parameters.Add(paramVelocityMinor);
                    insertCmd.Parameters.Add(paramVelocityDirMajor);
                    insertCmd.Parameters.Add(paramVelocityDown);

                    // Each element of DataBuffer is cast to NavigationQualityObs; any other
                    // element type throws InvalidCastException, which leaves the rows before it
                    // inserted within the transaction and sends the exception to the catch.
                    foreach (Observations.NavigationQualityObs item in bucket.DataBuffer)
                    {
                        // Obs and source UIDs go through the NoNulls helpers, while parent and
                        // association go through the AllowingNulls variants, so those two may be
                        // absent for an item.
                        paramObsUID.Value = ExtractUIDValueNoNulls(item.ObsUID);
                        paramSourceUID.Value = ExtractUIDValueNoNulls(item.SourceUID);
                        paramSourceUIDType.Value = ExtractUIDTypeNoNulls(item.SourceUID);
                        paramParentUID.Value = ExtractUIDValueAllowingNulls(item.ParentUID);
                        paramParentUIDType.Value = ExtractUIDTypeAllowingNulls(item.ParentUID);
                        paramAssocUID.Value = ExtractUIDValueAllowingNulls(item.AssocUID);
                        // The TimeStampNanoSeconds column receives the TimeStamp's Ticks value as
                        // it is.
                        paramTimeStampNanoSeconds.Value = item.TimeStamp.Ticks;
                        // FixNumber is copied straight from the item, the same field the readers
                        // restore from DataItemInfo.
                        paramFixNumber.Value = item.FixNumber;

                        // Each value passes through ExtractDoubleNoNulls with its column name and
                        // the shared list, so the names reported for any item across the whole
                        // bucket accumulate in that one list.
                        paramPositionMajor.Value = ExtractDoubleNoNulls(item.PositionErrorMajor, "PositionErrorMajor",CheckBoundsAlarmParameterName);
                        paramPositionMinor.Value = ExtractDoubleNoNulls(item.PositionErrorMinor, "PositionErrorMinor",CheckBoundsAlarmParameterName);
                        paramPosDirMajor.Value = ExtractDoubleNoNulls(item.PositionErrorDirectionMajor, "PositionErrorDirectionMajor",CheckBoundsAlarmParameterName);
                        paramNorthLevel.Value = ExtractDoubleNoNulls(item.NorthLevelError, "NorthLevelError",CheckBoundsAlarmParameterName);
                        paramEastLevel.Value = ExtractDoubleNoNulls(item.EastLevelError, "EastLevelError",CheckBoundsAlarmParameterName);
                        paramHeading.Value = ExtractDoubleNoNulls(item.HeadingError, "HeadingError",CheckBoundsAlarmParameterName);
                        paramVelocityMajor.Value = ExtractDoubleNoNulls(item.VelocityErrorMajor, "VelocityErrorMajor",CheckBoundsAlarmParameterName);
                        paramVelocityMinor.Value = ExtractDoubleNoNulls(item.VelocityErrorMinor, "VelocityErrorMinor",CheckBoundsAlarmParameterName);
                        paramVelocityDirMajor.Value = ExtractDoubleNoNulls(item.VelocityErrorDirectionMajor, "VelocityErrorDirectionMajor",CheckBoundsAlarmParameterName);
                        paramVelocityDown.Value = ExtractDoubleNoNulls(item.VelocityDownError, "VelocityDownError",CheckBoundsAlarmParameterName);

                        // One INSERT runs per item; an exception here stops the loop, leaving
                        // earlier rows written within the transaction.
                        insertCmd.ExecuteNonQuery();
                    }

                    // Set only after every item has been inserted, and before the bounds check
                    // runs.
                    retVal = true;
                }

                // Runs once per bucket, after every row has been written, with the accumulated
                // parameter names; it is skipped if any insert threw.
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, CheckBoundsAlarmParameterName);
            }
            catch (Exception ex)
            {
                retVal = false;
                // The full exception text goes to the trace listeners before it is rethrown to the
                // caller.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                // Rethrowing lets the owner of the transaction see that the bucket failed.
                throw ex;
            }

            return retVal;
        }


        /// <summary>
        /// Method to read data from the SQL repository
        /// </summary>
        /// <param name="ssql">The SQL required to retrieve required data</param>
        /// <param name="RetMethod">Defines how to retreive data from a log file (it is either retrieved as a whole or piece by peice)</param>
        /// <param name="nBufferSize">The number of items defining a buffer limit, ie the number of records retrieved from the log file at once</param>
        /// <param name="RetrievedData">List of type NavigationQualityObs into which the data is retrieved</param>
        private int ReadSQLiteData(
            string ssql,
            eDataRetrievalMethod RetMethod,
            int nBufferSize,
            bool bLastRepository,
            bool bReducedSet,
            ref List<ILoggerDataItem> RetrievedData)
        {
            // Running total of items handed out by this call, counted the same way as in the SQL
            // Server reader.
            int nDataItemsSent = 0;
            // Baseline of items already in the caller's list, so those are not counted as sent by
            // this call.
            int nCurrentRetrievedDataCount = 0;

            if (RetrievedData != null)
                nCurrentRetrievedDataCount = RetrievedData.Count;

            try
            {
                // The connection comes from GetConnection in read-only mode and is stored in the
                // shared SQLiteCon field, which the finally block disposes.
                SQLiteCon = GetConnection(this.Repository, true, SQLiteDatabaseOptions.fReadOnly);

                this.SQLiteCmd = this.SQLiteCon.CreateCommand();

                // If we have a successful connection ...
                if (this.SQLiteCon != null && this.SQLiteCmd != null)
                {
                    // Runs the caller's SQL text; unlike the SQL Server path, no command timeout
                    // is set here.
                    this.SQLiteCmd.CommandType = CommandType.Text;
                    this.SQLiteCmd.CommandText = ssql;

                    // Tags each fired batch as holding NavigationQualityObs items only.
                    List<DataItemType> ObsDataItems = new List<DataItemType>();
                    ObsDataItems.Add(DataItemType.NavigationQualityObs);

                    // The reader holds SQLiteCon until it is closed after the loop.
                    this.SQLiteReader = this.SQLiteCmd.ExecuteReader();

                    // With no rows the caller's list is left untouched and may still be null.
                    if (this.SQLiteReader.HasRows)
                    {
                        if (RetrievedData == null)
                            RetrievedData = new List<ILoggerDataItem>();

                        // Column info is fetched once and shared by every extract call in this
                        // query.
                        Dictionary<string, string> RetrievedDataColumnInfo = GetRetrievedSQLiteDataColumnInfo();

                        // One DataItem is reused and refilled by ExtractSQLiteRecordsDataItem for
                        // each row.
                        DataItem DataItemInfo = new DataItem();
                        CommonTime RecordedDataTimeStamp = CommonTime.MinValue;

                        // to process the query results, we iterate on successive records from the data 
                        // reader, while HasRows is true.
                        while (this.SQLiteReader.Read())
                        {
                            // First: extract the very basic DataItem information
                            ExtractSQLiteRecordsDataItem(DataItemInfo, bReducedSet, RetrievedDataColumnInfo, out RecordedDataTimeStamp, DataItemType.UnknownDataItemType);

                            // A failure while building one row is logged as event 51700 and only
                            // that row is skipped.
                            try
                            {
                                // Second: extract NavigationQualityObs specific data items,
                                //         which will then be the information required to add a new record
                                double dPositionMajor = ExtractSQLiteRecordsDataValue("PositionErrorMajor", Double.NaN, bReducedSet, RetrievedDataColumnInfo);
                                double dPositionMinor = ExtractSQLiteRecordsDataValue("PositionErrorMinor", Double.NaN, bReducedSet, RetrievedDataColumnInfo);
                                double dPositionDirectionMajor = ExtractSQLiteRecordsDataValue("PositionErrorDirectionMajor", Double.NaN, bReducedSet, RetrievedDataColumnInfo);
                                double dNorthLevel = ExtractSQLiteRecordsDataValue("NorthLevelError", Double.NaN, bReducedSet, RetrievedDataColumnInfo);
                                double dEastLevel = ExtractSQLiteRecordsDataValue("EastLevelError", Double.NaN, bReducedSet, RetrievedDataColumnInfo);
                                double dHeading = ExtractSQLiteRecordsDataValue("HeadingError", Double.NaN, bReducedSet, RetrievedDataColumnInfo);
                                double dVelocityMajor = ExtractSQLiteRecordsDataValue("VelocityErrorMajor", Double.NaN, bReducedSet, RetrievedDataColumnInfo);
                                double dVelocityMinor = ExtractSQLiteRecordsDataValue("VelocityErrorMinor", Double.NaN, bReducedSet, RetrievedDataColumnInfo);
                                double dPosDirectionMajor = ExtractSQLiteRecordsDataValue("VelocityErrorDirectionMajor", Double.NaN, bReducedSet, RetrievedDataColumnInfo);
                                double dVelocityDown = ExtractSQLiteRecordsDataValue("VelocityDownError", Double.NaN, bReducedSet, RetrievedDataColumnInfo);

                                // Third: create NavigationQualityObs object
                                NavQualityObsUID uid = null;

                                // A stored ObsUID keeps the observation's identity; otherwise a
                                // UID is made by the parameterless NavQualityObsUID constructor.
                                if (DataItemInfo.ObsUID != null)
                                    uid = new NavQualityObsUID(DataItemInfo.ObsUID.Value);
                                else
                                    uid = new NavQualityObsUID();

                                // Identity and timestamp come from the shared DataItem filled for
                                // the current row.
                                NavigationQualityObs ThisNavigationQualityObs = new NavigationQualityObs( uid,
                                                                                        DataItemInfo.SourceUID,
                                                                                        DataItemInfo.ParentUID,
                                                                                        DataItemInfo.AssocUID,
                                                                                        DataItemInfo.TimeStamp);

                                // Always true once the constructor returns; construction failures
                                // land in the row catch.
                                if (ThisNavigationQualityObs != null)
                                {
                                    // Set individual component related data items (from ComponentData)
                                    ThisNavigationQualityObs.PositionErrorMajor = dPositionMajor;
                                    ThisNavigationQualityObs.PositionErrorMinor = dPositionMinor;
                                    ThisNavigationQualityObs.PositionErrorDirectionMajor = dPositionDirectionMajor;
                                    ThisNavigationQualityObs.NorthLevelError = dNorthLevel;
                                    ThisNavigationQualityObs.EastLevelError = dEastLevel;
                                    ThisNavigationQualityObs.HeadingError = dHeading;
                                    ThisNavigationQualityObs.VelocityErrorMajor = dVelocityMajor;
                                    ThisNavigationQualityObs.VelocityErrorMinor = dVelocityMinor;
                                    ThisNavigationQualityObs.VelocityErrorDirectionMajor = dPosDirectionMajor;
                                    ThisNavigationQualityObs.VelocityDownError = dVelocityDown;

                                    ThisNavigationQualityObs.FixNumber = DataItemInfo.FixNumber; // should fix the Windows service db write failures

                                    // Fourth: add NavigationQualityObs object to list
                                    RetrievedData.Add(new LoggerDataItem(ThisNavigationQualityObs, RecordedDataTimeStamp));

                                }
                            }
                            catch (Exception ex)
                            {
                                // The buffer check below still runs after a skipped row.
                                WindowsEvent.Log(ex, "[LOG]:[NQOL] Unexpected exception thrown when extracting obs data.", 51700);
                            }

                            // Fires a batch when Buffered mode is on, a handler exists and the
                            // list holds exactly nBufferSize items.
                            if (this.RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize)
                            {
                                // fire the event
                                this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, ObsDataItems, false));

                                // Counts only items added since the baseline, which is the
                                // caller's count for the first batch and 0 for later ones.
                                nDataItemsSent += (RetrievedData.Count - nCurrentRetrievedDataCount);

                                // Reset the RetrievedData variable
                                RetrievedData = new List<ILoggerDataItem>();
                                // The caller's ref variable now refers to this new list, which
                                // holds any leftover items at the end.
                                nCurrentRetrievedDataCount = 0;
                            }
                        }
                    }

                    // Closed before the final event so subscribers do not run while the result set
                    // is open.
                    this.SQLiteReader.Close();

                    // fire an event to signal end of read
                    if (this.RxDataHandler != null)
                    {
                        // Only the last repository sends the closing event; otherwise the leftover
                        // items stay in RetrievedData for the next call.
                        if (bLastRepository == true)
                            this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, ObsDataItems, true));

                        // The remainder is counted only when a handler exists; with no handler the
                        // method returns 0.
                        if (RetrievedData != null)
                            nDataItemsSent += (RetrievedData.Count - nCurrentRetrievedDataCount);
                    }

                } // end if connection is not null
            }
            catch (Exception ex)
            {
                // Open, query and reader failures are logged and swallowed, and the count reached
                // so far is returned.
                WindowsEvent.Log(ex, "[LOG]:[NQOL] Unexpected exception thrown when reading data.", 51701);
            }
            finally
            {
                // There is no explicit Close on this path; Dispose closes and releases the
                // connection whether the read succeeded or threw.
                if (SQLiteCon != null)
                {
                    // SQLiteCon is a shared field, so after a read it refers to a disposed
                    // connection; SQLiteBulkInsert, which uses the same field, needs an open
                    // connection.
                    SQLiteCon.Dispose();
                }
            }
            // The result is counted as in the SQL Server reader: items from this call only,
            // excluding any the caller passed in.
            return nDataItemsSent;
        }
    }
}
