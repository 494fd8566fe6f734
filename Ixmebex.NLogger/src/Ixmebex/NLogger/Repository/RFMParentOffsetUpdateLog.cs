/*
 * Reads, builds queries for and bulk-writes RFMParentOffsetUpdate rows against either a SQL Server
 * or a SQLite repository. Each row holds X/Y/Z offsets, pitch/roll/heading, a validity flag for
 * each of those six values and three variances. The public overrides ReadData,
 * GenerateSQLStatement and GenerateCountSQLStatement switch on the inherited RepositoryType and
 * hand off to the matching private method, so a caller builds a statement first and then passes it
 * back into ReadData. Both readers wrap each row in a LoggerDataItem and can deliver results in
 * fixed-size batches to the RxDataHandler subscribed by the first constructor. SQLiteBulkInsert
 * instead writes through the SQLite connection and transaction given to the second constructor,
 * reusing one parameterised command for every record.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Data.SqlClient;

using System.Data.SQLite;

using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Data.Tracker;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Connections, commands, readers and the handler are inherited fields of DataItemLog, which
    /// the methods here assign and reuse rather than declaring their own.
    /// </summary>
    [Serializable]
    internal class RFMParentOffsetUpdateLog : DataItemLog
    {
        //a) CTORs
        public RFMParentOffsetUpdateLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler)
            : base(repository)
        {
            // The handler is optional; when it is null nothing is subscribed here, and the read
            // methods still fill the caller's list.
            if (receivedDataHandler != null)
                RxDataHandler.SubscribeTo(receivedDataHandler, 0);
        }

        /// <summary>
        /// Used for writing: SQLiteBulkInsert runs its command on this connection and enlists it in
        /// this transaction, so opening, committing or rolling back, and disposing them stay with
        /// the caller.
        /// </summary>
        public RFMParentOffsetUpdateLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
            :
            base(sqliteCon, sqliteTran)
        {
        }

        //b) ILoggerData overrides
        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nRetrieved = 0;

            try
            {
                // Only these two store types are handled; any other RepositoryType falls through,
                // returns 0 and leaves RetrievedData untouched.
                if (RepositoryType == eRepositoryType.SQLServer)
                    nRetrieved = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                else if (RepositoryType == eRepositoryType.SQLite)
                    nRetrieved = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
            }
            catch (Exception appEx)
            {
                // Errors are logged rather than thrown, so the return value alone does not tell a
                // failed read from an empty one.
                WindowsEvent.Log(appEx, "[LOG]:[RPOUL] Unexpected exception thrown when reading data.", 0xc978);
            }

            return nRetrieved;
        }

        /// <summary>
        /// Returns an empty string for an unknown RepositoryType or when building fails, because
        /// both cases leave the initial value in place.
        /// </summary>
        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            string strRetSQLStatment = "";

            try
            {
                // The two builders differ in dialect: the T-SQL one prefixes SET NOCOUNT ON and
                // puts the row limit straight after SELECT, while the SQLite one appends its limit
                // after ORDER BY.
                switch (RepositoryType)
                {
                    case eRepositoryType.SQLServer:
                        strRetSQLStatment = GenerateTSQLStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount);
                        break;

                    case eRepositoryType.SQLite:
                        strRetSQLStatment = GenerateSQLiteStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount);
                        break;
                }
            }
            catch (Exception appEx)
            {
                WindowsEvent.Log(appEx);
            }

            return strRetSQLStatment;
        }

        /// <summary>
        /// Builds a row count with source, parent and date filters but no ordering or row limit, so
        /// the count covers every matching row; the result is an empty string for an unknown store
        /// type or on failure.
        /// </summary>
        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            String strRetSQLStatment = String.Empty;

            try
            {
                switch (RepositoryType)
                {
                    case eRepositoryType.SQLServer:
                        strRetSQLStatment = GenerateCountTSQLStatement(Sources, Parents, Associations, DataLimits);
                        break;

                    case eRepositoryType.SQLite:
                        strRetSQLStatment = GenerateCountSQLiteStatement(Sources, Parents, Associations, DataLimits);
                        break;
                }
            }
            catch (Exception appEx)
            {
                WindowsEvent.Log(appEx);
            }

            return strRetSQLStatment;
        }

        //d) SQL Server Data retrievals
        private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // Running total of rows delivered during this call only, built up each time a batch
            // fires and once more at the end.
            int nRetriveved = 0;
            // Items already in a caller-supplied list are excluded from the count. Example: a list
            // arriving with 3 items and nBufferSize 10 fires after 7 rows are read, adding 10 - 3
            // = 7 to the total.
            int nInitialCount = 0;
            // RetrievedData is passed by ref, so the caller may supply a list that still carries
            // rows from an earlier repository, or null.
            if (RetrievedData != null)
                nInitialCount = RetrievedData.Count;

            try
            {
                // The using assigns the inherited Connection field, so after this block ends the
                // field refers to a disposed connection.
                using (Connection = new SqlConnection(ConnectionString))
                {
                    Command = new SqlCommand();

                    if ((Connection != null) && (Command != null))
                    {
                        Command.Connection = Connection;
                        Command.CommandType = CommandType.Text;
                        Command.CommandText = sSQL;
                        // ADO.NET measures CommandTimeout in seconds, so a query running past a
                        // minute throws; the outer catch logs it and the method returns what was
                        // counted so far.
                        Command.CommandTimeout = 60;

                        // Sent with every event so that listeners can tell which record type a
                        // batch holds.
                        List<DataItemType> dataItemTypes = new List<DataItemType>();
                        dataItemTypes.Add(DataItemType.RFMParentOffsetUpdate);

                        Connection.Open();
                        Reader = Command.ExecuteReader();

                        // With no rows the loop is skipped; RetrievedData is only created inside
                        // this branch, so a null list passed in is still null at the final
                        // callback.
                        if (Reader.HasRows)
                        {
                            if (RetrievedData == null)
                                RetrievedData = new List<ILoggerDataItem>();

                            // Column info is fetched once and passed to every extract call
                            // together with bReducedSet, so each field is looked up by name for
                            // this result set.
                            Dictionary<string, string> headerInfo = GetRetrievedDataColumnInfo();

                            // A single DataItem is refilled for every row; SourceUID, ParentUID
                            // and TimeStamp are read from it into the new record before the next
                            // row overwrites it.
                            DataItem dataItem = new DataItem();
                            CommonTime creationTime = CommonTime.MinValue;

                            // Each Read advances one row, and every extract call below reads from
                            // the current row of the inherited Reader.
                            while (Reader.Read())
                            {
                                //Read The Common bits
                                ExtractRecordsDataItem(dataItem, bReducedSet, headerInfo, out creationTime, DataItemType.UnknownDataItemType);

                                #region One
                                // A row that fails here is logged and skipped, yet the batch check
                                // below still runs, so one bad row does not end the read.
                                try //~1
                                {
                                    //Extract The Data Bits
                                    double d1 = ExtractRecordsDataValue("X", Double.NaN, bReducedSet, headerInfo);
                                    // The second argument is the fallback handed to the helper:
                                    // NaN for measurements and false for validity flags.
                                    double d2 = ExtractRecordsDataValue("Y", Double.NaN, bReducedSet, headerInfo);
                                    double d3 = ExtractRecordsDataValue("Z", Double.NaN, bReducedSet, headerInfo);
                                    bool b1 = ExtractRecordsDataValue("XValid", false, bReducedSet, headerInfo);
                                    bool b2 = ExtractRecordsDataValue("YValid", false, bReducedSet, headerInfo);
                                    bool b3 = ExtractRecordsDataValue("ZValid", false, bReducedSet, headerInfo);
                                    double d4 = ExtractRecordsDataValue("Pitch", Double.NaN, bReducedSet, headerInfo);
                                    double d5 = ExtractRecordsDataValue("Roll", Double.NaN, bReducedSet, headerInfo);
                                    double d6 = ExtractRecordsDataValue("Heading", Double.NaN, bReducedSet, headerInfo);
                                    bool b4 = ExtractRecordsDataValue("PitchValid", false, bReducedSet, headerInfo);
                                    bool b5 = ExtractRecordsDataValue("RollValid", false, bReducedSet, headerInfo);
                                    bool b6 = ExtractRecordsDataValue("HeadingValid", false, bReducedSet, headerInfo);
                                    double d7 = ExtractRecordsDataValue("VarianceX", Double.NaN, bReducedSet, headerInfo);
                                    double d8 = ExtractRecordsDataValue("VarianceY", Double.NaN, bReducedSet, headerInfo);
                                    double d9 = ExtractRecordsDataValue("VarianceZ", Double.NaN, bReducedSet, headerInfo);

                                    // Arguments go in the order source, parent, timestamp, X/Y/Z,
                                    // their three flags, pitch/roll/heading, their three flags,
                                    // then the three variances; the creation time travels
                                    // separately on the LoggerDataItem.
                                    ILoggerDataItem RetrievedRecord = new LoggerDataItem(
                                        new RFMParentOffsetUpdate(dataItem.SourceUID, dataItem.ParentUID, dataItem.TimeStamp,
                                        d1, d2, d3,
                                        b1, b2, b3,
                                        d4, d5, d6,
                                        b4, b5, b6,
                                        d7, d8, d9),
                                        creationTime);

                                    RetrievedData.Add(RetrievedRecord);
                                }
                                catch (Exception appEx) //~1
                                {
                                    WindowsEvent.Log(appEx, "[LOG]:[RPOUL] Unexpected exception thrown when extracting obs data (2).", 0xc977);
                                }//~1
                                #endregion One

                                #region Call Back and Reset
                                //Fire the recieved data event
                                if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    // A batch fires only in eOnTheFly mode, only with a handler,
                                    // and exactly when the list reaches nBufferSize. The test is
                                    // equality, so with a zero or negative size, or a caller list
                                    // already larger than the size, nothing fires mid-read and
                                    // every row waits for the final callback.
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, dataItemTypes, false));

                                    nRetriveved += (RetrievedData.Count - nInitialCount);   //Only add on the amount added since the last read wa required
                                    // A new list replaces the delivered one instead of Clear()
                                    // being called on it, so this code never modifies the list
                                    // object after handing it to the listener.
                                    RetrievedData = new List<ILoggerDataItem>();    //reset the list...
                                    // The fresh list holds no caller items, so later counts
                                    // subtract nothing.
                                    nInitialCount = 0;
                                }
                                #endregion Call Back and Reset
                            }
                        }
                        // The reader is closed whether or not rows arrived, and the final event
                        // below still runs for an empty result.
                        Reader.Close();

                        #region Final call back
                        //Fire the recieved data event for the last time
                        if (RxDataHandler != null)
                        {
                            // Only the last repository sends the closing batch flagged true;
                            // earlier repositories leave the remainder in RetrievedData, which
                            // returns to the caller through the ref parameter.
                            if (bLastRepository)
                            {
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, dataItemTypes, true));   //Mark as last...
                                // Setting the list to null makes the next check skip, so the rows
                                // in this final batch are not added to the returned total.
                                RetrievedData = null;   //...and clear the list
                            }

                            // For a repository that is not the last, the rows added since the last
                            // batch fired are counted here.
                            if (RetrievedData != null)
                                nRetriveved += (RetrievedData.Count - nInitialCount);   //Only add on the amount added since the last read wa required
                        }
                        #endregion Final call back
                    }

                    Connection.Close();
                }
            }
            catch (Exception appEx)
            {
                // Connection, query and reader failures all end here and return the partial total;
                // rows already added stay in RetrievedData.
                WindowsEvent.Log(appEx, "[LOG]:[RPOUL] Unexpected exception thrown when reading data.", 0xc978);
            }

            return nRetriveved;
        }

        /// <summary>
        /// Concatenates SET NOCOUNT ON, SELECT with the row limit and column list, FROM
        /// RFMParentOffsetUpdate, an optional WHERE and an ORDER BY. It adds no separators of its
        /// own, which is why the literal pieces end in a space.
        /// </summary>
        private string GenerateTSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            string strRetSQLStatment = "";

            try
            {
                List<string> whereClauses = new List<string>();

                // The limit fragment goes straight after SELECT, ahead of the column list.
                string strTopN = GetTopN(DataLimits);

                // Stops SQL Server from sending row-count messages, so the first result the reader
                // sees is the SELECT's rows.
                string saveSQL = "SET NOCOUNT ON ";

                //Built the Select and From portions
                string strColumnsName = GetSelectedColumnsSQL(DataLimits);
                string strSelect = "SELECT " + strTopN + strColumnsName;

                string strFrom = "FROM RFMParentOffsetUpdate ";

                //Where
                string dateClause = GenerateTSQLWhereDateClause(DataLimits, "", false);
                // Filters are collected in turn (date, sources, then parents), and
                // GetWhereClauseFromList joins whatever was collected into the WHERE text.
                AddWhereClauseToList(ref whereClauses, dateClause);
                string strSourceSelect = GetSelectedSources(Sources, "");
                AddWhereClauseToList(ref whereClauses, strSourceSelect);
                string strParentSelect = GetSelectedParents(Parents);
                AddWhereClauseToList(ref whereClauses, strParentSelect);

                string strWhere = GetWhereClauseFromList(whereClauses);

                //Get Data Sorted By Time, Which ever that time is.
                string strOrderBy = GetOrderBySQL(DataLimits, "");

                //Return
                strRetSQLStatment = (saveSQL + strSelect + strFrom + strWhere + strOrderBy);
            }
            catch (Exception appEx)
            {
                WindowsEvent.Log(appEx);
            }

            return strRetSQLStatment;
        }

        /// <summary>
        /// Uses the same filters as the data query but counts RecordUID, with no row limit or
        /// ordering, so the result is a single number covering every matching row.
        /// </summary>
        private string GenerateCountTSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            string strRetSQLStatment = String.Empty;

            try
            {
                List<string> whereClauses = new List<string>();

                // The same prefix keeps row-count messages from arriving ahead of the count
                // result.
                string saveSQL = "SET NOCOUNT ON ";

                //Built the Select and From portions
                string strSelect = "SELECT COUNT(RecordUID) ";

                string strFrom = "FROM RFMParentOffsetUpdate ";

                //Where
                string dateClause = GenerateTSQLWhereDateClause(DataLimits, "", false);
                AddWhereClauseToList(ref whereClauses, dateClause);
                string strSourceSelect = GetSelectedSources(Sources, "");
                AddWhereClauseToList(ref whereClauses, strSourceSelect);
                string strParentSelect = GetSelectedParents(Parents);
                AddWhereClauseToList(ref whereClauses, strParentSelect);

                string strWhere = GetWhereClauseFromList(whereClauses);

                //Return
                strRetSQLStatment = (saveSQL + strSelect + strFrom + strWhere);
            }
            catch (Exception appEx)
            {
                WindowsEvent.Log(appEx);
            }

            return strRetSQLStatment;
        }

        //f) Data Get and Set
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            // Only set true after every record has executed; on any failure the catch rethrows, so
            // a caller sees either true or an exception.
            bool bInserted = false;

            try
            {
                // Shared by every record in the bucket and passed to the alarm check once the loop
                // ends, so it gathers column names from the whole batch.
                List<string> nullColumnNames = new List<string>();

                // Bound to the connection from the second constructor, which must already be open
                // because nothing here opens it.
                using (SQLiteCommand insertCommand = new SQLiteCommand(SQLiteCon))
                {
                    //create the parameters that will need to be set up
                    SQLiteParameter ObsUID = CreateSQLiteParamWithValues(insertCommand, "@ObsUID", DbType.Int64, false);
                    // Each parameter is created once and only its Value is rewritten per record,
                    // so one command text serves the whole bucket.
                    SQLiteParameter SourceUID = CreateSQLiteParamWithValues(insertCommand, "@SourceUID", DbType.Int64, false);
                    SQLiteParameter SourceUIDType = CreateSQLiteParamWithValues(insertCommand, "@SourceUIDType", DbType.Int64, false);
                    //00716: Ported across the new Parent and Transducer records.
                    SQLiteParameter ParentUID = CreateSQLiteParamWithValues(insertCommand, "@ParentUID", DbType.Int64, false);
                    SQLiteParameter ParentUIDType = CreateSQLiteParamWithValues(insertCommand, "@ParentUIDType", DbType.Int64, false);
                    SQLiteParameter AssocUID = CreateSQLiteParamWithValues(insertCommand, "@AssocUID", DbType.Int64, false);
                    SQLiteParameter TimeStamp = CreateSQLiteParamWithValues(insertCommand, "@TimeStamp", DbType.DateTime2, false);
                    SQLiteParameter TimeStampNanoSeconds = CreateSQLiteParamWithValues(insertCommand, "@TimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter PtpTimeStampNanoSeconds = CreateSQLiteParamWithValues(insertCommand, "@PtpTimeStampNanoSeconds", DbType.Int64, false);

                    SQLiteParameter x = CreateSQLiteParamWithValues(insertCommand, "@X", DbType.Double, false);
                    SQLiteParameter y = CreateSQLiteParamWithValues(insertCommand, "@Y", DbType.Double, false);
                    SQLiteParameter z = CreateSQLiteParamWithValues(insertCommand, "@Z", DbType.Double, false);
                    SQLiteParameter xValid = CreateSQLiteParamWithValues(insertCommand, "@XValid", DbType.Boolean, false);
                    SQLiteParameter yValid = CreateSQLiteParamWithValues(insertCommand, "@YValid", DbType.Boolean, false);
                    SQLiteParameter zValid = CreateSQLiteParamWithValues(insertCommand, "@ZValid", DbType.Boolean, false);

                    SQLiteParameter pitch = CreateSQLiteParamWithValues(insertCommand, "@Pitch", DbType.Double, false);
                    SQLiteParameter roll = CreateSQLiteParamWithValues(insertCommand, "@Roll", DbType.Double, false);
                    SQLiteParameter heading = CreateSQLiteParamWithValues(insertCommand, "@Heading", DbType.Double, false);
                    SQLiteParameter pitchValid = CreateSQLiteParamWithValues(insertCommand, "@PitchValid", DbType.Boolean, false);
                    SQLiteParameter rollValid = CreateSQLiteParamWithValues(insertCommand, "@RollValid", DbType.Boolean, false);
                    SQLiteParameter headingValid = CreateSQLiteParamWithValues(insertCommand, "@HeadingValid", DbType.Boolean, false);

                    SQLiteParameter varianceX = CreateSQLiteParamWithValues(insertCommand, "@VarianceX", DbType.Double, false);
                    SQLiteParameter varianceY = CreateSQLiteParamWithValues(insertCommand, "@VarianceY", DbType.Double, false);
                    SQLiteParameter varianceZ = CreateSQLiteParamWithValues(insertCommand, "@VarianceZ", DbType.Double, false);

                    // Every @name in this text needs a parameter with the same name added below,
                    // and the column list must stay in step with the VALUES list.
                    insertCommand.CommandText = "INSERT INTO RFMParentOffsetUpdate (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, X, Y, Z, XValid, YValid, ZValid, Pitch, Roll, Heading, PitchValid, RollValid, HeadingValid, VarianceX, VarianceY, VarianceZ ) VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @X, @Y, @Z, @XValid, @YValid, @ZValid, @Pitch, @Roll, @Heading, @PitchValid, @RollValid, @HeadingValid, @VarianceX, @VarianceY, @VarianceZ);";

                    // Every insert joins the caller's transaction, so the whole bucket is
                    // committed or rolled back by whoever supplied it to the second constructor.
                    insertCommand.Transaction = SQLiteTrans;

                    // The parameters are added after the text is set; they are matched by name,
                    // not by the order of these Add calls.
                    insertCommand.Parameters.Add(ObsUID);
                    insertCommand.Parameters.Add(SourceUID);
                    insertCommand.Parameters.Add(SourceUIDType);
                    //00716: Ported across the new Parent and Transducer records.
                    insertCommand.Parameters.Add(ParentUID);
                    insertCommand.Parameters.Add(ParentUIDType);
                    insertCommand.Parameters.Add(AssocUID);
                    insertCommand.Parameters.Add(TimeStamp);
                    insertCommand.Parameters.Add(TimeStampNanoSeconds);
                    insertCommand.Parameters.Add(PtpTimeStampNanoSeconds);

                    insertCommand.Parameters.Add(x);
                    insertCommand.Parameters.Add(y);
                    insertCommand.Parameters.Add(z);
                    insertCommand.Parameters.Add(xValid);
                    insertCommand.Parameters.Add(yValid);
                    insertCommand.Parameters.Add(zValid);

                    insertCommand.Parameters.Add(pitch);
                    insertCommand.Parameters.Add(roll);
                    insertCommand.Parameters.Add(heading);
                    insertCommand.Parameters.Add(pitchValid);
                    insertCommand.Parameters.Add(rollValid);
                    insertCommand.Parameters.Add(headingValid);

                    insertCommand.Parameters.Add(varianceX);
                    insertCommand.Parameters.Add(varianceY);
                    insertCommand.Parameters.Add(varianceZ);

                    //insert data
                    foreach (RFMParentOffsetUpdate rdo in bucket.DataBuffer)
                    {
                        // foreach casts each buffer entry to RFMParentOffsetUpdate, so an entry of
                        // another type throws InvalidCastException, and rows inserted before it
                        // stay in the open transaction when the catch rethrows.
                        ObsUID.Value = base.ExtractUIDValueNoNulls(rdo.ObsUID);
                        // Each UID fills two columns, a value and a type, read by separate helpers
                        // from the same object.
                        SourceUID.Value = base.ExtractUIDValueNoNulls(rdo.SourceUID);
                        SourceUIDType.Value = base.ExtractUIDTypeNoNulls(rdo.SourceUID);
                        ParentUID.Value = base.ExtractUIDValueNoNulls(rdo.ParentUID);
                        ParentUIDType.Value = base.ExtractUIDTypeNoNulls(rdo.ParentUID);
                        AssocUID.Value = base.ExtractUIDValueNoNulls(rdo.AssocUID);
                        TimeStampNanoSeconds.Value = rdo.TimeStamp.Ticks;

                        // Each double is passed with its column name and the shared
                        // nullColumnNames list, which the alarm check reads after the loop.
                        x.Value = base.ExtractDoubleNoNulls(rdo.X, "X", nullColumnNames);
                        y.Value = base.ExtractDoubleNoNulls(rdo.Y, "Y", nullColumnNames);
                        z.Value = base.ExtractDoubleNoNulls(rdo.Z, "Z", nullColumnNames);
                        // Validity flags are assigned as they are, with no null handling, and
                        // bound as DbType.Boolean.
                        xValid.Value = rdo.XValid;
                        yValid.Value = rdo.YValid;
                        zValid.Value = rdo.ZValid;

                        pitch.Value = base.ExtractDoubleNoNulls(rdo.Pitch, "Pitch", nullColumnNames);
                        roll.Value = base.ExtractDoubleNoNulls(rdo.Roll, "Roll", nullColumnNames);
                        heading.Value = base.ExtractDoubleNoNulls(rdo.Heading, "Heading", nullColumnNames);
                        pitchValid.Value = rdo.PitchValid;
                        rollValid.Value = rdo.RollValid;
                        headingValid.Value = rdo.HeadingValid;

                        varianceX.Value = base.ExtractDoubleNoNulls(rdo.VarianceX, "VarianceX", nullColumnNames);
                        varianceY.Value = base.ExtractDoubleNoNulls(rdo.VarianceY, "VarianceY", nullColumnNames);
                        varianceZ.Value = base.ExtractDoubleNoNulls(rdo.VarianceZ, "VarianceZ", nullColumnNames);

                        // One statement runs per record; an empty buffer inserts nothing and still
                        // returns true.
                        insertCommand.ExecuteNonQuery();
                    }

                    // Set before the alarm check below, which runs only if every insert succeeded;
                    // an exception from the check still reaches the catch and is rethrown.
                    bInserted = true;
                }

                //raise check bound alarm
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, nullColumnNames);
            }
            catch (Exception appEx)
            {
                // Written to Trace and rethrown, so the caller handles the error and decides what
                // happens to the transaction.
                bInserted = false;
                Trace.WriteLine(appEx.ToString());
                throw appEx;
            }

            return bInserted;
        }

        /// <summary>
        /// Mirrors ReadSQLServerData over SQLite with the same batching, counting and
        /// final-callback rules; differences are noted below.
        /// </summary>
        private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nRetriveved = 0;
            int nInitialCount = 0;
            if (RetrievedData != null)
                nInitialCount = RetrievedData.Count;

            try
            {
                // Opens its own connection with eExclusiveReadWrite and stores it in the inherited
                // SQLiteCon field; the using disposes it, so a connection given to the second
                // constructor is replaced on this path.
                using (SQLiteCon = GetConnection(Repository, true, SQLiteDatabaseOptions.fDefault))
                {
                    // No CommandTimeout is set here, so the provider's default applies.
                    SQLiteCmd = SQLiteCon.CreateCommand();

                    if ((SQLiteCon != null) && (SQLiteCmd != null))
                    {
                        SQLiteCmd.CommandType = CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;

                        List<DataItemType> dataItemTypes = new List<DataItemType>();
                        dataItemTypes.Add(DataItemType.RFMParentOffsetUpdate);

                        // The statement must be in SQLite dialect, as GenerateSQLiteStatement
                        // builds it; ReadData picks this reader by RepositoryType, not by the
                        // text.
                        SQLiteReader = SQLiteCmd.ExecuteReader();

                        if (SQLiteReader.HasRows)
                        {
                            if (RetrievedData == null)
                                RetrievedData = new List<ILoggerDataItem>();

                            Dictionary<string, string> headerInfo = GetRetrievedSQLiteDataColumnInfo();

                            DataItem dataItem = new DataItem();
                            CommonTime creationTime = CommonTime.MinValue;

                            while (SQLiteReader.Read())
                            {
                                //Read The Common bits
                                ExtractSQLiteRecordsDataItem(dataItem, bReducedSet, headerInfo, out creationTime, DataItemType.UnknownDataItemType);

                                #region One
                                // As on the SQL Server path, a row that throws is logged and
                                // dropped while the loop continues.
                                try //~1
                                {
                                    //Extract The Data Bits
                                    double d1 = ExtractSQLiteRecordsDataValue("X", Double.NaN, bReducedSet, headerInfo);
                                    double d2 = ExtractSQLiteRecordsDataValue("Y", Double.NaN, bReducedSet, headerInfo);
                                    double d3 = ExtractSQLiteRecordsDataValue("Z", Double.NaN, bReducedSet, headerInfo);
                                    bool b1 = ExtractSQLiteRecordsDataValue("XValid", false, bReducedSet, headerInfo);
                                    bool b2 = ExtractSQLiteRecordsDataValue("YValid", false, bReducedSet, headerInfo);
                                    bool b3 = ExtractSQLiteRecordsDataValue("ZValid", false, bReducedSet, headerInfo);
                                    double d4 = ExtractSQLiteRecordsDataValue("Pitch", Double.NaN, bReducedSet, headerInfo);
                                    double d5 = ExtractSQLiteRecordsDataValue("Roll", Double.NaN, bReducedSet, headerInfo);
                                    double d6 = ExtractSQLiteRecordsDataValue("Heading", Double.NaN, bReducedSet, headerInfo);
                                    bool b4 = ExtractSQLiteRecordsDataValue("PitchValid", false, bReducedSet, headerInfo);
                                    bool b5 = ExtractSQLiteRecordsDataValue("RollValid", false, bReducedSet, headerInfo);
                                    bool b6 = ExtractSQLiteRecordsDataValue("HeadingValid", false, bReducedSet, headerInfo);
                                    double d7 = ExtractSQLiteRecordsDataValue("VarianceX", Double.NaN, bReducedSet, headerInfo);
                                    double d8 = ExtractSQLiteRecordsDataValue("VarianceY", Double.NaN, bReducedSet, headerInfo);
                                    double d9 = ExtractSQLiteRecordsDataValue("VarianceZ", Double.NaN, bReducedSet, headerInfo);

                                    // Same argument order as the SQL Server path, built as a local
                                    // before wrapping.
                                    RFMParentOffsetUpdate rfmPar = new RFMParentOffsetUpdate(dataItem.SourceUID, dataItem.ParentUID, dataItem.TimeStamp,
                                        d1, d2, d3,
                                        b1, b2, b3,
                                        d4, d5, d6,
                                        b4, b5, b6,
                                        d7, d8, d9);

                                    ILoggerDataItem RetrievedRecord = new LoggerDataItem(rfmPar, creationTime);
                                    RetrievedData.Add(RetrievedRecord);
                                }
                                catch (Exception appEx) //~1
                                {
                                    WindowsEvent.Log(appEx, "[LOG]:[RPOUL] Unexpected exception thrown when extracting obs data (2).", 0xc977);
                                }//~1
                                #endregion One

                                //Fire the recieved data event
                                if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    // Fires each time the list reaches exactly nBufferSize rows,
                                    // then starts a new list, counting only rows added during this
                                    // call.
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, dataItemTypes, false));

                                    nRetriveved += (RetrievedData.Count - nInitialCount);   //Only add on the amount added since the last read wa required
                                    RetrievedData = new List<ILoggerDataItem>();    //reset the list...
                                    nInitialCount = 0;
                                }
                            }
                        }
                        // The final callback below runs after the reader closes, even when no rows
                        // were read.
                        SQLiteReader.Close();

                        //Fire the recieved data event for the last time
                        if (RxDataHandler != null)
                        {
                            if (bLastRepository)
                            {
                                // For the last repository the final batch is flagged true and the
                                // list is set to null, so these rows are not added to the total.
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, dataItemTypes, true));   //Mark as last...
                                RetrievedData = null;   //...and clear the list
                            }

                            if (RetrievedData != null)
                                nRetriveved += (RetrievedData.Count - nInitialCount);   //Only add on the amount added since the last read wa required
                        }
                    }
                }
            }
            catch (Exception appEx)
            {
                // All failures, including opening the exclusive connection, are logged here and
                // the partial total is returned.
                WindowsEvent.Log(appEx, "[LOG]:[RPOUL] Unexpected exception thrown when reading data.", 0xc978);
            }

            return nRetriveved;
        }

        /// <summary>
        /// SQLite takes its limit as a trailing clause, so the statement is SELECT columns FROM
        /// RFMParentOffsetUpdate, WHERE, ORDER BY, then a space and the limit text, with no NOCOUNT
        /// prefix.
        /// </summary>
        private string GenerateSQLiteStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            string strRetSQLStatment = "";

            try
            {
                List<string> whereClauses = new List<string>();

                // Holds the LIMIT fragment, which is placed at the end of the statement rather
                // than after SELECT.
                string strTopN = GetLIMIT(DataLimits);

                //Built the Select and From portions
                string strColumnsName = GetSelectedColumnsSQL(DataLimits);
                string strSelect = "SELECT " + strColumnsName;

                string strFrom = "FROM RFMParentOffsetUpdate ";

                //Where
                string dateClause = GenerateSQLiteWhereDateClause(DataLimits, "");
                AddWhereClauseToList(ref whereClauses, dateClause);
                string strSourceSelect = GetSelectedSources(Sources, "");
                AddWhereClauseToList(ref whereClauses, strSourceSelect);
                string strParentSelect = GetSelectedParents(Parents);
                AddWhereClauseToList(ref whereClauses, strParentSelect);

                string strWhere = GetWhereClauseFromList(whereClauses);

                //Get Data Sorted By Time, Which ever that time is.
                string strOrderBy = GetOrderBySQL(DataLimits, "");

                //Return
                strRetSQLStatment = (strSelect + strFrom + strWhere + strOrderBy + " " + strTopN);
            }
            catch (Exception appEx)
            {
                WindowsEvent.Log(appEx);
            }

            return strRetSQLStatment;
        }

        /// <summary>
        /// SQLite count: no NOCOUNT prefix and no LIMIT, with the date filter taken from
        /// GenerateSQLiteWhereDateClause.
        /// </summary>
        private string GenerateCountSQLiteStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            string strRetSQLStatment = String.Empty;

            try
            {
                List<string> whereClauses = new List<string>();

                //Built the Select and From portions (the SQLite table has no RecordUID column)
                string strSelect = "SELECT COUNT(*) ";

                string strFrom = "FROM RFMParentOffsetUpdate ";

                //Where
                string dateClause = GenerateSQLiteWhereDateClause(DataLimits, "");
                AddWhereClauseToList(ref whereClauses, dateClause);
                string strSourceSelect = GetSelectedSources(Sources, "");
                AddWhereClauseToList(ref whereClauses, strSourceSelect);
                string strParentSelect = GetSelectedParents(Parents);
                AddWhereClauseToList(ref whereClauses, strParentSelect);

                string strWhere = GetWhereClauseFromList(whereClauses);

                //Return
                strRetSQLStatment = (strSelect + strFrom + strWhere);
            }
            catch (Exception appEx)
            {
                // Failures are logged and an empty string is returned.
                WindowsEvent.Log(appEx);
            }

            return strRetSQLStatment;
        }

    }
}
