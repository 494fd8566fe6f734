/*
 * Stores and retrieves GPS position fixes split across two tables joined on ObsUID: GPSLatLongObs
 * holds fix quality, satellites, timing and station data, and LatLongObs holds latitude,
 * longitude, altitude and their validity flags. ReadData and GenerateSQLStatement dispatch on
 * RepositoryType to a SQL Server or a SQLite variant. A caller first builds the query, then passes
 * it to ReadData, which turns each joined row into a GPSLatLongObs wrapped in a LoggerDataItem. In
 * streaming mode rows reach RxDataHandler in batches of nBufferSize, and only the last repository
 * sends a closing batch. SQLiteBulkInsert writes each buffered fix into both tables inside
 * SQLiteTrans, and the SQLite read path reassigns the same SQLiteCon field that the insert relies
 * on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;      // For using Microsoft SQL Server
using System.Data.SQLite;         // For using SQLite database
using System.Diagnostics;
using System.Threading;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;



namespace Ixmebex.NLogger.Repository
{
	/// <summary>
	/// Reads and writes GPS latitude/longitude observations from and to a repository.
	/// </summary>
    [Serializable]
    internal class GPSLatLongObsLog : DataItemLog
    {
        #region Constructors
        /// <summary>
        /// Used for reading. When a handler is supplied it is subscribed to RxDataHandler, so
        /// ReadData's streamed and closing batches reach it. With a null handler nothing is
        /// subscribed, and reads still fill the ref list.
        /// </summary>
        public GPSLatLongObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler) : base(repository)
        {
            if (receivedDataHandler != null)
            {
                RxDataHandler.SubscribeTo(receivedDataHandler, 0L);
            }
        }

        /// <summary>
        /// Takes an existing SQLite connection and transaction rather than repository details, and
        /// subscribes no receive handler.
        /// </summary>
        public GPSLatLongObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran) : base(sqliteCon, sqliteTran)
        {

        }
        #endregion


        #region DataOperationMethodMembers
        /// <summary>
        /// Reads data from a repository that matches the supplied SQL statement.
        /// </summary>
        /// <param name="sSQL">An SQL statement.</param>
        /// <param name="RetMethod">The retrieval method to use.</param>
        /// <param name="nBufferSize">The size of the buffer to use. If this value is zero then a default size will be used.</param>
        /// <param name="bLastRepository">True if this is the last repository being read from. If this value is true then ReadData will fire
        /// the ReceivedData event and send out any buffered data.</param>
        /// <param name="bReducedSet">If true then a reduced data item set is returned.</param>
        /// <param name="RetrievedData">A list of retrieved Loggable objects.</param>
        /// <returns>The number of Loggable items retrieved</returns>
        public override Int32 ReadData(String sSQL, eDataRetrievalMethod RetMethod, Int32 nBufferSize, Boolean bLastRepository, Boolean bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // Stays 0 when RepositoryType is neither MicrosoftSql nor SQLite, or when a failure
            // happens before either reader returns.
            Int32 NumberRetrieved = 0;

            try
            {
                // sSQL must come from GenerateSQLStatement for the same RepositoryType. The T-SQL
                // output (SET NOCOUNT, TOP) and the SQLite output (trailing LIMIT) are not
                // interchangeable.
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    NumberRetrieved = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    NumberRetrieved = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
            }
            catch(Exception ex)
            {
                 // Both private readers catch Exception themselves, so this handler only sees
                 // failures outside them. It logs with the same event id 51498 as they do.
                 WindowsEvent.Log(ex, "[LOG]:[GLLOL] Unexpected exception thrown when reading data.", 51498);
            }

            return NumberRetrieved;
        }
        #endregion

        #region SQLStatementGenerators
        /// <summary>
        /// Generates an SQL statement for the current repository based on the supplied data limits and collections of
        /// sources, parents and associations.
        /// </summary>
        /// <param name="Sources">A list of sources to filter the data by.</param>
        /// <param name="Parents">A list of parents to filter the data by.</param>
        /// <param name="Associations">A list of associations to filter the data by.</param>
        /// <param name="DataLimits">The read data limits.</param>
        /// <param name="CumulativeDataCount">The current cumulative data retrieved count.</param>
        /// <returns>An SQL statement.</returns>
        public override String GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, Int32 CumulativeDataCount)
        {
            // Returned empty when RepositoryType matches neither branch or generation throws, so
            // callers should treat an empty result as no query.
            String sSQL = "";
            try
            {
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    sSQL = GenerateTSQLStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    sSQL = GenerateSQLiteStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount);
                }
            }
            catch (Exception ex)
            {
                // Logged without a message or event id, and sSQL keeps its empty value.
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }

        /// <summary>
        /// Generates a count SQL statement against the current repository based on the supplied data limits and collections of
        /// sources, parents and associations.
        /// </summary>
        /// <param name="Sources">A list of sources to filter the data by.</param>
        /// <param name="Parents">A list of parents to filter the data by.</param>
        /// <param name="Associations">A list of associations to filter the data by.</param>
        /// <param name="DataLimits">The read data limits.</param>
        /// <returns>An SQL count statement.</returns>
        public override String GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            // Only the GPSLatLongObs table name is passed to the base helper. The LatLongObs join
            // that the data queries use is not named here.
            return GenerateCountSQLStatement("GPSLatLongObs", Sources, Parents, Associations, DataLimits);
        }
        #endregion


        #region PrivateReadDataMethods
        /// <summary>
        /// This method reads data from a Microsoft SQL repository. The method must have the same signature as the GenericReadDataDelegate.
        /// </summary>
        /// <param name="sSQL">The SQL statement to use.</param>
        /// <param name="RetMethod">The retrieval method to use.</param>
        /// <param name="nBufferSize">The buffer size to use. If this value is zero then a default size will be used.</param>
        /// <param name="bLastRepository">true if this is the last repository to be queried, false otherwise. This argument determines
        /// if any queued events are to be sent.</param>
        /// <param name="bReducedSet">If true then a reduced data item set is returned.</param>
        /// <param name="RetrievedData">Loggable data.</param>
        /// <returns>Zero or a positive number to indicate success, a negative number to indicate an failure.</returns>
        private Int32 ReadSQLServerData(String sSQL, eDataRetrievalMethod RetMethod, Int32 nBufferSize, Boolean bLastRepository, Boolean bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // NumberRetrievedInitial remembers how many items the caller's list already held, so
            // only rows read by this call are counted. Example: a list arriving with 5 items that
            // gains 7 rows without a streaming fire gives 0 + 12 - 5 = 7.
            Int32 NumberRetrieved = 0, NumberRetrievedInitial = 0;

            if (RetrievedData != null)
            {
                NumberRetrievedInitial = RetrievedData.Count;
            }

            try
            {
                // The using statement assigns the Connection field and disposes it when the block
                // ends, even on exceptions. Command and Reader are also fields, so one instance
                // should not run two reads at once.
                using (Connection = new SqlConnection(ConnectionString))
                {
                    Command = new SqlCommand();

                    if ((Connection != null) && (Command != null))
                    {
                        Command.Connection = Connection;
                        Command.CommandType = System.Data.CommandType.Text;
                        Command.CommandText = sSQL;
                        // ADO.NET timeouts are in seconds. A query running longer than a minute
                        // fails with a SqlException, which the outer catch logs.
                        Command.CommandTimeout = 60;

                        // Tells subscribers which item type each batch holds. The same list is
                        // passed with every fire in this call.
                        List<DataItemType> FilterDataItemTypes = new List<DataItemType>();
                        FilterDataItemTypes.Add(DataItemType.GPSLatLongObs);

                        // Opened only after the command is fully set up. The using block still
                        // disposes the connection if ExecuteReader throws.
                        Connection.Open();
                        Reader = Command.ExecuteReader();

                        // With no rows the list is left as the caller passed it, possibly null,
                        // which is why the closing count checks for null.
                        if (Reader.HasRows)
                        {
                            // Initialise the return data vector if it is not already done so.
                            if (RetrievedData == null)
                            {
                                // Created lazily, so a caller passing null gets a list back
                                // through the ref parameter only when rows exist.
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            // Obtain this data already just once to speed up retrieval process.
                            Dictionary<String, String> RetrievedDataColumns = GetRetrievedDataColumnInfo();

                            // One DataItem is refilled by ExtractRecordsDataItem on every row. Its
                            // ObsUID, SourceUID, ParentUID, AssocUID, TimeStamp and FixNumber must
                            // be copied into the new observation before the next Read.
                            DataItem comObject = new DataItem();
                            // Receives the record timestamp through the out argument on every row
                            // and is stored in each LoggerDataItem.
                            CommonTime ValueTimeStamp = CommonTime.MinValue;

                            while (Reader.Read())
                            {
                                // Must run before the field reads below, because comObject
                                // supplies the keys and timestamps for the new object.
                                ExtractRecordsDataItem(comObject, bReducedSet, RetrievedDataColumns, out ValueTimeStamp, DataItemType.UnknownDataItemType);

                                // A failure in one row is caught here, so that row is skipped and
                                // the loop moves on. The batch check below still runs for it.
                                try
                                {
                                    // Dependent objects.
                                    Double Latitude = this.ExtractRecordsDataValue("Latitude", 0.0, bReducedSet, RetrievedDataColumns);
                                    // Every read passes a typed default, bReducedSet and the
                                    // cached RetrievedDataColumns. Column names must match the
                                    // aliases in GenerateTSQLStatement, such as HorizontalPosSD
                                    // rather than the property name HorizontalPositionSD.
                                    Double Longitude = this.ExtractRecordsDataValue("Longitude", 0.0, bReducedSet, RetrievedDataColumns);
                                    Double Altitude = this.ExtractRecordsDataValue("Altitude", 0.0, bReducedSet, RetrievedDataColumns);
                                    Boolean LatitudeValid = this.ExtractRecordsDataValue("LatitudeValid", false, bReducedSet, RetrievedDataColumns);
                                    Boolean LongitudeValid = this.ExtractRecordsDataValue("LongitudeValid", false, bReducedSet, RetrievedDataColumns);
                                    Boolean AltitudeValid = this.ExtractRecordsDataValue("AltitudeValid", false, bReducedSet, RetrievedDataColumns);
                                    Double HorizontalPosSD = this.ExtractRecordsDataValue("HorizontalPosSD", 0.0, bReducedSet, RetrievedDataColumns);
                                    // Read with a Byte default and cast to GPSFixQuality. C# enum
                                    // casts are unchecked, so a stored value with no matching
                                    // member still converts.
                                    GPSFixQuality Quality = (GPSFixQuality)this.ExtractRecordsDataValue("Quality", (Byte)0, bReducedSet, RetrievedDataColumns);
                                    Double HDOP = this.ExtractRecordsDataValue("HDOP", 0.0, bReducedSet, RetrievedDataColumns);
                                    // Read with a Byte default and widened to UInt16 on
                                    // assignment.
                                    UInt16 Satellites = this.ExtractRecordsDataValue("Satellites", (Byte)0, bReducedSet, RetrievedDataColumns);
                                    Double GeoidalSeparation = this.ExtractRecordsDataValue("GeoidalSeparation", 0.0, bReducedSet, RetrievedDataColumns);
                                    DateTime UTCTime = this.ExtractRecordsDataValue("UTCTime", DateTime.MinValue, bReducedSet, RetrievedDataColumns);
                                    Boolean GPSValid = this.ExtractRecordsDataValue("GPSValid", false, bReducedSet, RetrievedDataColumns);
                                    Double Age = this.ExtractRecordsDataValue("Age", 0.0, bReducedSet, RetrievedDataColumns);
                                    Int32 StationID = this.ExtractRecordsDataValue("StationID", 0, bReducedSet, RetrievedDataColumns);

                                    // Without a stored ObsUID a fresh GPSLatLongObsUID comes from
                                    // its parameterless constructor. Otherwise the stored value is
                                    // wrapped, so the object keeps its database key.
                                    GPSLatLongObsUID GPS_UID = null;

                                    if (comObject.ObsUID == null)
                                    {
                                        GPS_UID = new GPSLatLongObsUID();
                                    }
                                    else
                                    {
                                        GPS_UID = new GPSLatLongObsUID(comObject.ObsUID.Value);
                                    }

                                    // HorizontalPositionSD, GeoidalSeparation, Age, StationID and
                                    // FixNumber are not constructor arguments, so they are set on
                                    // the object straight after.
                                    GPSLatLongObs NewGPSLatLongObsObj = new GPSLatLongObs(GPS_UID, comObject.SourceUID, comObject.ParentUID, comObject.AssocUID, comObject.TimeStamp, Latitude, LatitudeValid, Longitude, LongitudeValid, Altitude, AltitudeValid, Quality, HDOP, Satellites, UTCTime);

                                    // Some are not part of the constructor.
                                    if (NewGPSLatLongObsObj != null)
                                    {
                                        // Wrapped with the timestamp returned by
                                        // ExtractRecordsDataItem. comObject.TimeStamp goes into
                                        // the observation itself.
                                        ILoggerDataItem newObj = new LoggerDataItem(NewGPSLatLongObsObj, ValueTimeStamp);

                                        NewGPSLatLongObsObj.HorizontalPositionSD = HorizontalPosSD;
                                        NewGPSLatLongObsObj.GeoidalSeparation = GeoidalSeparation;
                                        NewGPSLatLongObsObj.Age = Age;
                                        NewGPSLatLongObsObj.StationID = StationID;
                                        // FixNumber comes from the base record reader, so it
                                        // relies on the FixNumber column that the select list adds
                                        // only for schemas passing the version test.
                                        NewGPSLatLongObsObj.FixNumber = comObject.FixNumber;

                                        RetrievedData.Add(newObj);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Event id 51497 marks single-row failures, apart from the
                                    // 51498 used when a whole read fails.
                                    WindowsEvent.Log(ex, "[LOG]:[GLLOL] Unexpected exception thrown when extracting obs data.", 51497);
                                }

                                // If in streaming mode DataBuffer will have a count equal to DataBufferSize.
                                if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    // false marks a mid-stream batch; the closing fire below
                                    // passes true.
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, FilterDataItemTypes, false));
                                    NumberRetrieved = NumberRetrieved + RetrievedData.Count - NumberRetrievedInitial;
                                    // Replaced rather than cleared, so this method never empties
                                    // the list it just handed to subscribers. Through ref, the
                                    // caller ends up holding the last, partial list.
                                    RetrievedData = new List<ILoggerDataItem>();
                                    NumberRetrievedInitial = 0;
                                }
                            }
                        }

                        // The reader is closed before the closing fire and count. The connection
                        // stays open until the using block ends.
                        Reader.Close();

                        if (RxDataHandler != null)
                        {
                            // Only the last repository should cause buffered events to be fired.
                            if (bLastRepository)
                            {
                                // Sends whatever is left, possibly nothing, as the closing batch.
                                // When bLastRepository is false, the leftovers stay in
                                // RetrievedData for the caller to pass to the next repository's
                                // read, whose NumberRetrievedInitial then excludes them.
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, FilterDataItemTypes, true));
                            }

                            // Count any outstanding batched data.
                            if (RetrievedData != null)
                            {
                                // Adds the rows read since the last streaming fire. Example:
                                // nBufferSize 100 and 250 rows into an empty list give fires at
                                // 100 and 200, then 50 here, 250 in all.
                                NumberRetrieved = NumberRetrieved + RetrievedData.Count - NumberRetrievedInitial;
                            }
                        }
                    }

                    Connection.Close();
                }
            }
            catch(Exception ex)
            {
                // Covers open, execute and read failures. The total already tallied from streamed
                // batches is still returned.
                WindowsEvent.Log(ex, "[LOG]:[GLLOL] Unexpected exception thrown when reading data.", 51498);
            }

            return NumberRetrieved;
        }
        #endregion


        #region PrivateSQLGeneratorMethods
        /// <summary>
        /// Returns an SQL statement to retrieve data from the current repository based on the supplied parameters.
        /// </summary>
        /// <param name="Sources">A list of sources to filter the data by.</param>
        /// <param name="Parents">A list of parents to filter the data by.</param>
        /// <param name="Associations">A list of associations to filter the data by.</param>
        /// <param name="DataLimits">The read data limits.</param>
        /// <param name="CumulativeDataCount">The current cumulative data retrieved count for use in decimation calculations.</param>
        /// <returns>An SQL Statement.</returns>
        private String GenerateTSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, Int32 CumulativeDataCount)
        {
            // Stays empty if any helper throws, and GenerateSQLStatement passes that on.
            String sSQL = "";

            try
            {
                // Collects the filter fragments that GetWhereClauseFromList later joins into one
                // WHERE clause.
                List<String> WhereClauses = new List<String>();

                // Obtain the limit clause.
                String sTOPn = GetTopN(DataLimits);

                // Prevent records affected messages.
                String sNoCountStatement = "SET NOCOUNT ON ";

                // Obtain the select elements from either the user or the known fields.
                String SelectElements = "";

                // A null or empty Fields list selects the full default column set and runs the
                // version tests below. Named fields are turned into a column list by
                // GetSelectedColumnsSQL instead.
                if ((DataLimits.Fields == null) || ((DataLimits.Fields != null) && (DataLimits.Fields.Count == 0)))
                {
                    // From version 1.00.00.17 onwards the FixNumber was placed into the base table.
                    String FixNumberSQL = "";

                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.17", DataLimits.SchemaVersion) >= 0)
                    {
                        // The leading space and trailing comma let it drop straight in between the
                        // timestamp columns and l.Latitude.
                        FixNumberSQL = " g.[FixNumber],";
                    }

                    // Key and type columns are taken from alias g. LatLongObs holds the same keys,
                    // but only g's copies are selected.
                    SelectElements = " g.ObsUID, g.SourceUID, g.SourceUIDType, g.ParentUID, g.ParentUIDType, g.AssocUID,";

                    // From schema version 1 to 2 time became CommonTime which has more components.
                    if (RepositoryVersion.CompareVersionNumbers("2.00.00.21", this.Repository.Version.SchemaVersion) >= 0)
                    {
                        // For this schema, CommonTimeStampTicks, InstrumentTimeStampTicks and
                        // TimeOriginatorUID replace the nanosecond columns.
                        SelectElements = SelectElements + " g.[TimeStamp], g.[CommonTimeStampTicks], g.[InstrumentTimeStampTicks], g.[TimeOriginatorUID],";
                    }
                    else
                    {
                        // The older schema keeps the nanosecond columns that SQLiteBulkInsert also
                        // writes.
                        SelectElements = SelectElements + " g.[TimeStamp], g.[TimeStampNanoSeconds], g.[PtpTimeStampNanoSeconds],";
                    }

                     // Position and validity fields come from l and fix details from g. The
                     // trailing space keeps the list apart from the FROM keyword that follows.
                     SelectElements = SelectElements + FixNumberSQL + " l.Latitude, l.Longitude, l.Altitude, l.LatitudeValid, l.LongitudeValid, l.AltitudeValid, l.HorizontalPosSD, g.Quality, g.HDOP, g.Satellites, g.UTCTime, g.GPSValid, g.Age, g.StationID, g.GeoidalSeparation ";
                }
                else
                {
                    SelectElements = GetSelectedColumnsSQL(DataLimits);
                }

                // In the default case SelectElements starts with a space, keeping SELECT, the
                // GetTopN fragment and the columns apart. An empty sTOPn leaves the statement with
                // no row cap.
                String SQLSelect = "SELECT " + sTOPn + SelectElements;

                // Create a join on GPSLatLongObs and LatLongObs using the ObsUID
                String SQLFrom = "FROM GPSLatLongObs g JOIN LatLongObs l ON g.ObsUID = l.ObsUID ";

                // Insert WHERE clause
                String sWhereDateClause = this.GenerateTSQLWhereDateClause(DataLimits, "g", false);
                // The date clause uses alias g, so time limits apply to GPSLatLongObs columns. The
                // JOIN just above is inner, so a fix lacking its LatLongObs row is never returned.
                AddWhereClauseToList(ref WhereClauses, sWhereDateClause);

                // Obtain the data wanted filter SQL clauses.
                String sSources = GetSelectedSources(Sources, "");
                AddWhereClauseToList(ref WhereClauses, sSources);
                String sParents = GetSelectedParents(Parents);
                AddWhereClauseToList(ref WhereClauses, sParents);
                String sAssociations = GetSelectedAssociations(Associations);
                AddWhereClauseToList(ref WhereClauses, sAssociations);

                // Decimated data clause.
                String sDecimate = GetDecimation(DataLimits, CumulativeDataCount);
                AddWhereClauseToList(ref WhereClauses, sDecimate);

                // Bring all together
                String sWhere = GetWhereClauseFromList(WhereClauses);

                // The g. prefix makes the ordering use GPSLatLongObs columns.
                String sOrderBy = GetOrderBySQL(DataLimits, "g.");

                // SET NOCOUNT ON leads the batch, so SQL Server sends no rows-affected messages
                // ahead of the result set. TOP is already placed after SELECT and ORDER BY comes
                // last.
                sSQL = sNoCountStatement + SQLSelect + SQLFrom + sWhere + sOrderBy;
            }
            catch (Exception ex)
            {
                // Logged without a message; the empty sSQL is returned.
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }
        #endregion


        #region SQLiteWriteMethods
        /// <summary>
        /// Inserts the data wrapped by the supplied ApplicationDataTable into the current repository.
        /// </summary>
        /// <param name="bucket">The object to insert.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            // Set true only after both INSERT commands have run for every item without an
            // exception.
            bool bSuccess = false;

            try
            {
                // ExtractDoubleNoNulls adds the names of flagged values here. The list goes to
                // CheckWhetherToRaiseCheckBoundsAlarm once all rows are written.
                List<String> FaultyData = new List<string>();
                // Compared with nRowsAffected afterwards to find fixes the GPSLatLongObs INSERT
                // did not write.
                int nRowCount = bucket.RowCount;
                int nRowsAffected = 0;

                // Create an event that will be fired when a commit has been done.
                CommitCompletionEvent = new ManualResetEvent(false);

                // Create an event that will fire from the SQLiteConnection Commit event.
                SQLiteCon.Commit += new SQLiteCommitHandler(Con_Commit);

                // This variable must be set before commands are executed.
                m_sCommitCaller = "GPSLatLongObs";

                // Reset the m_nCommitHandled counter to be zero.e.g. number outstanding Commit operations.
                m_nCommitHandled = 0;

                // The INSERT command objects. 'using' ensures unmanaged resources are tidied up after use.
                using (SQLiteCommand CommandInsertGPSLatLongObs = new SQLiteCommand(SQLiteCon))
                {
                    // Both commands share SQLiteCon, and the nested using blocks dispose them once
                    // the loop ends. The commit bookkeeping set just above must be in place before
                    // either executes.
                    using (SQLiteCommand CommandInsertLatLongObs = new SQLiteCommand(SQLiteCon))
                    {
						// Setup all the SQLite parameters so can be used in bulk inserts.
						SQLiteParameter GPSObsUIDParameter = CreateSQLiteParamWithValues(CommandInsertGPSLatLongObs, "@ObsUID", DbType.Int64, false);
						// Parameters are built once per call, and only their Value changes for
						// each fix, so the same two commands serve the whole bucket. Every @name
						// here must appear in the VALUES list below.
						SQLiteParameter GPSSourceUIDParameter = CreateSQLiteParamWithValues(CommandInsertGPSLatLongObs, "@SourceUID", DbType.Int64, false);
						SQLiteParameter GPSSourceUIDTypeParameter = CreateSQLiteParamWithValues(CommandInsertGPSLatLongObs, "@SourceUIDType", DbType.Int64, false);
						SQLiteParameter GPSParentUIDParameter = CreateSQLiteParamWithValues(CommandInsertGPSLatLongObs, "@ParentUID", DbType.Int64, false);
						SQLiteParameter GPSParentUIDTypeParameter = CreateSQLiteParamWithValues(CommandInsertGPSLatLongObs, "@ParentUIDType", DbType.Int64, false);
						SQLiteParameter GPSAssocUIDParameter = CreateSQLiteParamWithValues(CommandInsertGPSLatLongObs, "@AssocUID", DbType.Int64, false);
						SQLiteParameter GPSTimeStampParameter = CreateSQLiteParamWithValues(CommandInsertGPSLatLongObs, "@TimeStamp", DbType.DateTime2, false);
						SQLiteParameter GPSTimeStampNanoSecondsParameter = CreateSQLiteParamWithValues(CommandInsertGPSLatLongObs, "@TimeStampNanoSeconds", DbType.Int64, false);
						SQLiteParameter GPSPtpTimeStampNanoSecondsParameter = CreateSQLiteParamWithValues(CommandInsertGPSLatLongObs, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
						// FixNumber is written to both tables, matching the select lists that read
						// g.[FixNumber].
						SQLiteParameter GPSFixNumberParameter = CreateSQLiteParamWithValues(CommandInsertGPSLatLongObs, "@FixNumber", DbType.UInt32, false);
						SQLiteParameter GPSQualityParameter = CreateSQLiteParamWithValues(CommandInsertGPSLatLongObs, "@Quality", DbType.Int16, false);
						SQLiteParameter GPSHDOPParameter = CreateSQLiteParamWithValues(CommandInsertGPSLatLongObs, "@HDOP", DbType.Double, false);
						SQLiteParameter GPSSatellitesParameter = CreateSQLiteParamWithValues(CommandInsertGPSLatLongObs, "@Satellites", DbType.Int16, false);
						SQLiteParameter GPSUTCTimeParameter = CreateSQLiteParamWithValues(CommandInsertGPSLatLongObs, "@UTCTime", DbType.DateTime2, false);
						SQLiteParameter GPSValidParameter = CreateSQLiteParamWithValues(CommandInsertGPSLatLongObs, "@GPSValid", DbType.Boolean, false);
						SQLiteParameter GPSAgeParameter = CreateSQLiteParamWithValues(CommandInsertGPSLatLongObs, "@Age", DbType.Double, false);
						SQLiteParameter GPSStationIDParameter = CreateSQLiteParamWithValues(CommandInsertGPSLatLongObs, "@StationID", DbType.Int32, false);
						SQLiteParameter GPSGeoidalSeparation = CreateSQLiteParamWithValues(CommandInsertGPSLatLongObs, "@GeoidalSeparation", DbType.Double, false);

						// Columns and @names match one to one. Adding a column means adding a
						// parameter above, adding it to the command below and setting its Value in
						// the loop.
						CommandInsertGPSLatLongObs.CommandText = "INSERT INTO GPSLatLongObs (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, Quality, HDOP, Satellites, UTCTime, GPSValid, Age, StationID, GeoidalSeparation) VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, @Quality, @HDOP, @Satellites, @UTCTime, @GPSValid, @Age, @StationID, @GeoidalSeparation);";

						// Enlisting in SQLiteTrans makes the rows durable only when that
						// transaction commits, which Con_Commit is hooked to observe.
						CommandInsertGPSLatLongObs.Transaction = SQLiteTrans;
						CommandInsertGPSLatLongObs.Parameters.Add(GPSObsUIDParameter);
						CommandInsertGPSLatLongObs.Parameters.Add(GPSSourceUIDParameter);
						CommandInsertGPSLatLongObs.Parameters.Add(GPSSourceUIDTypeParameter);
						CommandInsertGPSLatLongObs.Parameters.Add(GPSParentUIDParameter);
						CommandInsertGPSLatLongObs.Parameters.Add(GPSParentUIDTypeParameter);
						CommandInsertGPSLatLongObs.Parameters.Add(GPSAssocUIDParameter);
						CommandInsertGPSLatLongObs.Parameters.Add(GPSTimeStampParameter);
						CommandInsertGPSLatLongObs.Parameters.Add(GPSTimeStampNanoSecondsParameter);
						CommandInsertGPSLatLongObs.Parameters.Add(GPSPtpTimeStampNanoSecondsParameter);
						CommandInsertGPSLatLongObs.Parameters.Add(GPSFixNumberParameter);
						CommandInsertGPSLatLongObs.Parameters.Add(GPSQualityParameter);
						CommandInsertGPSLatLongObs.Parameters.Add(GPSHDOPParameter);
						CommandInsertGPSLatLongObs.Parameters.Add(GPSSatellitesParameter);
						CommandInsertGPSLatLongObs.Parameters.Add(GPSUTCTimeParameter);
						CommandInsertGPSLatLongObs.Parameters.Add(GPSValidParameter);
						CommandInsertGPSLatLongObs.Parameters.Add(GPSAgeParameter);
						CommandInsertGPSLatLongObs.Parameters.Add(GPSStationIDParameter);
						CommandInsertGPSLatLongObs.Parameters.Add(GPSGeoidalSeparation);

						// Do the latlong inserts
						SQLiteParameter LatLongObsUIDParameter = CreateSQLiteParamWithValues(CommandInsertLatLongObs, "@ObsUID", DbType.Int64, false);
						// LatLongObs repeats the key, source, parent, association, time and fix
						// columns, so each row can be paired with its GPSLatLongObs row on ObsUID.
						SQLiteParameter LatLongSourceUIDParameter = CreateSQLiteParamWithValues(CommandInsertLatLongObs, "@SourceUID", DbType.Int64, false);
						SQLiteParameter LatLongSourceUIDTypeParameter = CreateSQLiteParamWithValues(CommandInsertLatLongObs, "@SourceUIDType", DbType.Int64, false);
						SQLiteParameter LatLongParentUIDParameter = CreateSQLiteParamWithValues(CommandInsertLatLongObs, "@ParentUID", DbType.Int64, false);
						SQLiteParameter LatLongParentUIDTypeParameter = CreateSQLiteParamWithValues(CommandInsertLatLongObs, "@ParentUIDType", DbType.Int64, false);
						SQLiteParameter LatLongAssocUIDParameter = CreateSQLiteParamWithValues(CommandInsertLatLongObs, "@AssocUID", DbType.Int64, false);
						SQLiteParameter LatLongTimeStampParameter = CreateSQLiteParamWithValues(CommandInsertLatLongObs, "@TimeStamp", DbType.DateTime2, false);
						SQLiteParameter LatLongTimeStampNanoSecondsParameter = CreateSQLiteParamWithValues(CommandInsertLatLongObs, "@TimeStampNanoSeconds", DbType.Int64, false);
						SQLiteParameter LatLongPtpTimeStampNanoSecondsParameter = CreateSQLiteParamWithValues(CommandInsertLatLongObs, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
						SQLiteParameter LatLongFixNumberParameter = CreateSQLiteParamWithValues(CommandInsertLatLongObs, "@FixNumber", DbType.UInt32, false);
						SQLiteParameter LatLongLatitudeParameter = CreateSQLiteParamWithValues(CommandInsertLatLongObs, "@Latitude", DbType.Double, false);
						SQLiteParameter LatLongLongitudeParameter = CreateSQLiteParamWithValues(CommandInsertLatLongObs, "@Longitude", DbType.Double, false);
						SQLiteParameter LatLongAltitudeParameter = CreateSQLiteParamWithValues(CommandInsertLatLongObs, "@Altitude", DbType.Double, false);
						SQLiteParameter LatLongLatValidParameter = CreateSQLiteParamWithValues(CommandInsertLatLongObs, "@LatitudeValid", DbType.Boolean, false);
						SQLiteParameter LatLongLongValidParameter = CreateSQLiteParamWithValues(CommandInsertLatLongObs, "@LongitudeValid", DbType.Boolean, false);
						SQLiteParameter LatLongAltValidParameter = CreateSQLiteParamWithValues(CommandInsertLatLongObs, "@AltitudeValid", DbType.Boolean, false);
						SQLiteParameter LatLongHorizontalPosSD = CreateSQLiteParamWithValues(CommandInsertLatLongObs, "@HorizontalPosSD", DbType.Double, false);

						CommandInsertLatLongObs.CommandText = "INSERT INTO LatLongObs (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, Latitude, Longitude, Altitude, LatitudeValid, LongitudeValid, AltitudeValid, HorizontalPosSD) VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, @Latitude, @Longitude, @Altitude, @LatitudeValid, @LongitudeValid, @AltitudeValid, @HorizontalPosSD);";

						// Uses the same transaction as the GPSLatLongObs command, so both rows of
						// a fix commit or roll back together.
						CommandInsertLatLongObs.Transaction = SQLiteTrans;
						CommandInsertLatLongObs.Parameters.Add(LatLongObsUIDParameter);
						CommandInsertLatLongObs.Parameters.Add(LatLongSourceUIDParameter);
						CommandInsertLatLongObs.Parameters.Add(LatLongSourceUIDTypeParameter);
						CommandInsertLatLongObs.Parameters.Add(LatLongParentUIDParameter);
						CommandInsertLatLongObs.Parameters.Add(LatLongParentUIDTypeParameter);
						CommandInsertLatLongObs.Parameters.Add(LatLongAssocUIDParameter);
						CommandInsertLatLongObs.Parameters.Add(LatLongTimeStampParameter);
						CommandInsertLatLongObs.Parameters.Add(LatLongTimeStampNanoSecondsParameter);
						CommandInsertLatLongObs.Parameters.Add(LatLongPtpTimeStampNanoSecondsParameter);
						CommandInsertLatLongObs.Parameters.Add(LatLongFixNumberParameter);
						CommandInsertLatLongObs.Parameters.Add(LatLongLatitudeParameter);
						CommandInsertLatLongObs.Parameters.Add(LatLongLongitudeParameter);
						CommandInsertLatLongObs.Parameters.Add(LatLongAltitudeParameter);
						CommandInsertLatLongObs.Parameters.Add(LatLongLatValidParameter);
						CommandInsertLatLongObs.Parameters.Add(LatLongLongValidParameter);
						CommandInsertLatLongObs.Parameters.Add(LatLongAltValidParameter);
						CommandInsertLatLongObs.Parameters.Add(LatLongHorizontalPosSD);

						// Insert the data into both tables.
						foreach (GPSLatLongObs obj in bucket.DataBuffer)
						{
							// The foreach casts each DataBuffer element to GPSLatLongObs, so the
							// bucket must hold those items. Observation and source UIDs use the
							// NoNulls helpers; parent and association use the AllowingNulls ones.
							GPSObsUIDParameter.Value = ExtractUIDValueNoNulls(obj.ObsUID);
							GPSSourceUIDParameter.Value = ExtractUIDValueNoNulls(obj.SourceUID);
							GPSSourceUIDTypeParameter.Value = ExtractUIDTypeNoNulls(obj.SourceUID);
							GPSParentUIDParameter.Value = ExtractUIDValueAllowingNulls(obj.ParentUID);
							GPSParentUIDTypeParameter.Value = ExtractUIDTypeAllowingNulls(obj.ParentUID);
							GPSAssocUIDParameter.Value = ExtractUIDValueAllowingNulls(obj.AssocUID);
							GPSTimeStampNanoSecondsParameter.Value = obj.TimeStamp.Ticks;
							GPSFixNumberParameter.Value = obj.FixNumber;
							GPSQualityParameter.Value = obj.Quality;
							// Each double goes through ExtractDoubleNoNulls with a field name, so
							// a value it flags is recorded by that name in FaultyData.
							GPSHDOPParameter.Value = ExtractDoubleNoNulls(obj.HDOP, "HDOP", FaultyData);
							GPSSatellitesParameter.Value = obj.Satellites;
							GPSUTCTimeParameter.Value = obj.UTCTime;
							GPSValidParameter.Value = obj.GPSValid;
							GPSAgeParameter.Value = ExtractDoubleNoNulls(obj.Age, "Age", FaultyData);
							GPSStationIDParameter.Value = obj.StationID;
							GPSGeoidalSeparation.Value = ExtractDoubleNoNulls(obj.GeoidalSeparation, "GeoidalSeparation", FaultyData);

							// The same key values are bound to the LatLongObs command. If they
							// differed, the read JOIN on ObsUID would not pair the two rows.
							LatLongObsUIDParameter.Value = ExtractUIDValueNoNulls(obj.ObsUID);
							LatLongSourceUIDParameter.Value = ExtractUIDValueNoNulls(obj.SourceUID);
							LatLongSourceUIDTypeParameter.Value = ExtractUIDTypeNoNulls(obj.SourceUID);
							LatLongParentUIDParameter.Value = ExtractUIDValueAllowingNulls(obj.ParentUID);
							LatLongParentUIDTypeParameter.Value = ExtractUIDTypeAllowingNulls(obj.ParentUID);
							LatLongAssocUIDParameter.Value = ExtractUIDValueAllowingNulls(obj.AssocUID);
							LatLongTimeStampNanoSecondsParameter.Value = obj.TimeStamp.Ticks;
							LatLongFixNumberParameter.Value = obj.FixNumber;
							LatLongLatitudeParameter.Value = ExtractDoubleNoNulls(obj.Latitude, "Latitude", FaultyData);
							LatLongLongitudeParameter.Value = ExtractDoubleNoNulls(obj.Longitude, "Longitude", FaultyData);
							LatLongAltitudeParameter.Value = ExtractDoubleNoNulls(obj.Altitude, "Altitude", FaultyData);
							LatLongLatValidParameter.Value = obj.LatitudeValid;
							LatLongLongValidParameter.Value = obj.LongitudeValid;
							LatLongAltValidParameter.Value = obj.AltitudeValid;
							// The label passed is the property name HorizontalPositionSD, while
							// the column is HorizontalPosSD.
							LatLongHorizontalPosSD.Value = ExtractDoubleNoNulls(obj.HorizontalPositionSD, "HorizontalPositionSD", FaultyData);

                            // The BEGIN TRANSACTION, COMMIT TRANSACTION and fire of
                            // Commit event is done by the Con_Commit event handler.
                            nRowsAffected += CommandInsertGPSLatLongObs.ExecuteNonQuery();
                            // The GPSLatLongObs insert runs first and only its affected count is
                            // summed, so nRowsAffected counts fixes, not table rows. An exception
                            // from either command leaves the loop and skips the count check.
                            CommandInsertLatLongObs.ExecuteNonQuery();
                        }

                        bSuccess = true;
                    }
                }

                // If the two values do not agree then report the extent of the difference.
                if (nRowCount != nRowsAffected)
                {
                    // Example: a bucket with RowCount 10 whose inserts report 9 affected rows logs
                    // "Inserted 9 GPSLatLong observations, when the bucket contained 10". The
                    // mismatch is only reported, and bSuccess stays true.
                    String sWarningMsg = string.Format("Inserted {0} GPSLatLong observations, when the bucket contained {1}", nRowsAffected, nRowCount);
                    Trace.WriteLine(sWarningMsg);
                    WindowsEvent.Log(sWarningMsg, EventLogEntryType.Warning);
                }

                // Discover whether we need to indicate that some elements of the inserted data is in some kind of boundary exceedence.
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, FaultyData);
            }
            catch (SQLiteException sqlBug)
            {
				// An SQLiteException is logged and not rethrown. The method returns bSuccess as it
				// stood when the exception was thrown, which is false if it came from the inserts.
				WindowsEvent.Log(sqlBug, "[LOG]:[WD] SQLiteException ???", 51342);
            }
            catch (Exception ex)
            {
                // Any other exception is traced and then rethrown to the caller rather than turned
                // into a false return.
                bSuccess = false;
                Trace.WriteLine(ex.ToString());
                throw ex;
            }

            return bSuccess;
        }
        #endregion


        #region SQLiteReadMethods
        /// <summary>
        /// This method reads data from a SQLite repository. The method must have the same signature as the GenericReadDataDelegate.
        /// </summary>
        /// <param name="sSQL">The SQL statement to use.</param>
        /// <param name="RetMethod">The retrieval method to use.</param>
        /// <param name="nBufferSize">The buffer size to use. If this value is zero then a default size will be used.</param>
        /// <param name="bLastRepository">true if this is the last repository to be queried, false otherwise. This argument determines
        /// if any queued events are to be sent.</param>
        /// <param name="bReducedSet">If true then a reduced data item set is returned.</param>
        /// <param name="RetrievedData">Loggable data.</param>
        /// <returns>Zero or a positive number to indicate success, a negative number to indicate an failure.</returns>
        private Int32 ReadSQLiteData(String sSQL, eDataRetrievalMethod RetMethod, Int32 nBufferSize, Boolean bLastRepository, Boolean bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // Counted the same way as ReadSQLServerData: items already in the caller's list are
            // left out of the total.
            Int32 NumberRetrieved = 0, NumberRetrievedInitial = 0;

            if (RetrievedData != null)
            {
                NumberRetrievedInitial = RetrievedData.Count;
            }

            try
            {
                // The using statement stores the new connection in the SQLiteCon field and
                // disposes it when the block ends, replacing whatever that field held.
                // SQLiteBulkInsert also works through SQLiteCon, so reads and writes on one
                // instance must not overlap.
                using (SQLiteCon = GetConnection(Repository, true, SQLiteDatabaseOptions.fDefault))
                {
                    // SQLiteCmd and SQLiteReader are fields too. CreateCommand binds the command
                    // to the connection, so no Connection assignment is needed.
                    SQLiteCmd = SQLiteCon.CreateCommand();

                    if ((SQLiteCon != null) && (SQLiteCmd != null))
                    {
                        // No CommandTimeout is set here, unlike the 60 seconds on the SQL Server
                        // path.
                        SQLiteCmd.CommandType = System.Data.CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;

                        List<DataItemType> FilterDataItemTypes = new List<DataItemType>();
                        FilterDataItemTypes.Add(DataItemType.GPSLatLongObs);

                        SQLiteReader = SQLiteCmd.ExecuteReader();

                        // As on the SQL Server path, a result with no rows leaves RetrievedData as
                        // passed, possibly null.
                        if (SQLiteReader.HasRows)
                        {
                            // Initialise the return data vector if it is not already done so.
                            if (RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            // Obtain this data already just once to speed up retrieval process.
                            Dictionary<String, String> RetrievedDataColumns = GetRetrievedSQLiteDataColumnInfo();

                            // Reused for every row as in ReadSQLServerData, so its fields must be
                            // copied into the new observation before the next Read.
                            DataItem comObject = new DataItem();
                            CommonTime ValueTimeStamp = CommonTime.MinValue;

                            while (SQLiteReader.Read())
                            {
                                ExtractSQLiteRecordsDataItem(comObject, bReducedSet, RetrievedDataColumns, out ValueTimeStamp, DataItemType.UnknownDataItemType);

                                try
                                {
                                    // Dependent objects.
                                    Double Latitude = this.ExtractSQLiteRecordsDataValue("Latitude", 0.0, bReducedSet, RetrievedDataColumns);
                                    // Column names must match the aliases in
                                    // GenerateSQLiteStatement's default select list.
                                    Double Longitude = this.ExtractSQLiteRecordsDataValue("Longitude", 0.0, bReducedSet, RetrievedDataColumns);
                                    Double Altitude = this.ExtractSQLiteRecordsDataValue("Altitude", 0.0, bReducedSet, RetrievedDataColumns);
                                    Boolean LatitudeValid = this.ExtractSQLiteRecordsDataValue("LatitudeValid", false, bReducedSet, RetrievedDataColumns);
                                    Boolean LongitudeValid = this.ExtractSQLiteRecordsDataValue("LongitudeValid", false, bReducedSet, RetrievedDataColumns);
                                    Boolean AltitudeValid = this.ExtractSQLiteRecordsDataValue("AltitudeValid", false, bReducedSet, RetrievedDataColumns);
                                    Double HorizontalPosSD = this.ExtractSQLiteRecordsDataValue("HorizontalPosSD", 0.0, bReducedSet, RetrievedDataColumns);
                                    // Uses the same unchecked enum cast as the SQL Server path.
                                    GPSFixQuality Quality = (GPSFixQuality)this.ExtractSQLiteRecordsDataValue("Quality", (Byte)0, bReducedSet, RetrievedDataColumns);
                                    Double HDOP = this.ExtractSQLiteRecordsDataValue("HDOP", 0.0, bReducedSet, RetrievedDataColumns);
                                    UInt16 Satellites = this.ExtractSQLiteRecordsDataValue("Satellites", (Byte)0, bReducedSet, RetrievedDataColumns);
                                    DateTime UTCTime = this.ExtractSQLiteRecordsDataValue("UTCTime", DateTime.MinValue, bReducedSet, RetrievedDataColumns);
                                    Boolean GPSValid = this.ExtractSQLiteRecordsDataValue("GPSValid", false, bReducedSet, RetrievedDataColumns);
                                    Double Age = this.ExtractSQLiteRecordsDataValue("Age", 0.0, bReducedSet, RetrievedDataColumns);
                                    Int32 StationID = this.ExtractSQLiteRecordsDataValue("StationID", 0, bReducedSet, RetrievedDataColumns);
                                    Double GeoidalSeparation = this.ExtractSQLiteRecordsDataValue("GeoidalSeparation", 0.0, bReducedSet, RetrievedDataColumns);

                                    GPSLatLongObsUID GPS_UID = null;

                                    if (comObject.ObsUID == null)
                                    {
                                        GPS_UID = new GPSLatLongObsUID();
                                    }
                                    else
                                    {
                                        GPS_UID = new GPSLatLongObsUID(comObject.ObsUID.Value);
                                    }

                                    GPSLatLongObs NewGPSLatLongObsObj = new GPSLatLongObs(GPS_UID, comObject.SourceUID, comObject.ParentUID, comObject.AssocUID, comObject.TimeStamp, Latitude, LatitudeValid, Longitude, LongitudeValid, Altitude, AltitudeValid, Quality, HDOP, Satellites, UTCTime);

                                    // Some are not part of the constructor.
                                    if (NewGPSLatLongObsObj != null)
                                    {
                                        // Sets the same extra properties as the SQL Server path,
                                        // here before the object is wrapped.
                                        NewGPSLatLongObsObj.GeoidalSeparation = GeoidalSeparation;
                                        NewGPSLatLongObsObj.HorizontalPositionSD = HorizontalPosSD;
                                        NewGPSLatLongObsObj.Age = Age;
                                        NewGPSLatLongObsObj.StationID = StationID;
                                        NewGPSLatLongObsObj.FixNumber = comObject.FixNumber;

                                        RetrievedData.Add(new LoggerDataItem(NewGPSLatLongObsObj, ValueTimeStamp));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Handled per row with event id 51497, as on the SQL Server
                                    // path; a failed row is skipped and the loop continues.
                                    WindowsEvent.Log(ex, "[LOG]:[GLLOL] Unexpected exception thrown when extracting obs data.", 51497);
                                }

                                // If in streaming mode DataBuffer will have a count equal to DataBufferSize.
                                if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    // Batches as ReadSQLServerData does: fire at exactly
                                    // nBufferSize items, add the batch's new items to the total,
                                    // then start a fresh list with NumberRetrievedInitial reset to
                                    // 0.
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, FilterDataItemTypes, false));
                                    NumberRetrieved = NumberRetrieved + RetrievedData.Count - NumberRetrievedInitial;
                                    RetrievedData = new List<ILoggerDataItem>();
                                    NumberRetrievedInitial = 0;
                                }
                            }
                        }

                        SQLiteReader.Close();

                        if (RxDataHandler != null)
                        {
                            // Only the last repository should cause buffered events to be fired.
                            if (bLastRepository)
                            {
                                // Only the last repository sends the closing batch, flagged true.
                                // Earlier repositories leave their remainder in RetrievedData for
                                // the caller.
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, FilterDataItemTypes, true));
                            }

                            // Count any outstanding batched data.
                            if (RetrievedData != null)
                            {
                                // Adds the rows read since the last streamed batch.
                                NumberRetrieved = NumberRetrieved + RetrievedData.Count - NumberRetrievedInitial;
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // An exception from GetConnection, ExecuteReader or Read ends the read. The total
                // from batches already streamed is still returned.
                WindowsEvent.Log(ex, "[LOG]:[GLLOL] Unexpected exception thrown when reading data.", 51498);
            }

            return NumberRetrieved;
        }
        #endregion


        #region SQLiteSQLGenerators
        /// <summary>
        /// Returns an SQL statement to retrieve data from the current repository based on the supplied parameters.
        /// </summary>
        /// <param name="Sources">A list of sources to filter the data by.</param>
        /// <param name="Parents">A list of parents to filter the data by.</param>
        /// <param name="Associations">A list of associations to filter the data by.</param>
        /// <param name="DataLimits">The read data limits.</param>
        /// <param name="CumulativeDataCount">The current cumulative data retrieved count for use in decimation calculations.</param>
        /// <returns>An SQL Statement.</returns>
        private String GenerateSQLiteStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, Int32 CumulativeDataCount)
        {
            // Stays empty if a helper throws, and GenerateSQLStatement returns it unchanged.
            String sSQL = "";

            try
            {
                List<String> WhereClauses = new List<String>();

                // Obtain the limit clause.
                String sLIMIT = GetLIMIT(DataLimits);

                // Obtain the select elements from either the user or the known fields.
                String SelectElements = "";

                // Same rule as the T-SQL version: a null or empty Fields list gives the default
                // columns, otherwise GetSelectedColumnsSQL builds them.
                if ((DataLimits.Fields == null) || ((DataLimits.Fields != null) && (DataLimits.Fields.Count == 0)))
                {
                    // From version 1.00.00.17 onwards the FixNumber was placed into the base table.
                    String FixNumberSQL = "";

                    // The FixNumber test matches the T-SQL version. There is no schema test for
                    // the time columns, so only the nanosecond columns that SQLiteBulkInsert
                    // writes are selected.
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.17", DataLimits.SchemaVersion) >= 0)
                    {
                        FixNumberSQL = " g.[FixNumber],";
                    }

                    // SQLite accepts bracketed names such as [TimeStamp] as quoted identifiers, so
                    // this list shares its form with the T-SQL one.
                    SelectElements = " g.ObsUID, g.SourceUID, g.SourceUIDType, g.ParentUID, g.ParentUIDType, g.AssocUID, g.[TimeStamp], g.[TimeStampNanoSeconds], g.[PtpTimeStampNanoSeconds]," + FixNumberSQL + " l.Latitude, l.Longitude, l.Altitude, l.LatitudeValid, l.LongitudeValid, l.AltitudeValid, l.HorizontalPosSD, g.Quality, g.HDOP, g.Satellites, g.UTCTime, g.GPSValid, g.Age, g.StationID, g.GeoidalSeparation ";
                }
                else
                {
                    SelectElements = GetSelectedColumnsSQL(DataLimits);
                }

                // There is no TOP here. The row limit is appended last as sLIMIT, because SQLite
                // takes LIMIT after ORDER BY.
                String SQLSelect = "SELECT " + SelectElements;

                // Create a join on GPSLatLongObs and LatLongObs using the ObsUID
                String SQLFrom = "FROM GPSLatLongObs g JOIN LatLongObs l ON g.ObsUID = l.ObsUID ";

                // Insert WHERE clause
                String sWhereDateClause = this.GenerateSQLiteWhereDateClause(DataLimits, "g");
                // The date clause comes from the SQLite helper, applied to alias g.
                AddWhereClauseToList(ref WhereClauses, sWhereDateClause);

                // Obtain the data wanted filter SQL clauses.
                String sSources = GetSelectedSources(Sources, "");
                // The source, parent and association filters and decimation come from the same
                // helpers, in the same order, as in GenerateTSQLStatement.
                AddWhereClauseToList(ref WhereClauses, sSources);
                String sParents = GetSelectedParents(Parents);
                AddWhereClauseToList(ref WhereClauses, sParents);
                String sAssociations = GetSelectedAssociations(Associations);
                AddWhereClauseToList(ref WhereClauses, sAssociations);

                // Decimated data clause.
                String sDecimate = GetDecimation(DataLimits, CumulativeDataCount);
                AddWhereClauseToList(ref WhereClauses, sDecimate);

                // Bring all together
                String sWhere = GetWhereClauseFromList(WhereClauses);

                String sOrderBy = GetOrderBySQL(DataLimits, "g.");

                // There is no SET NOCOUNT prefix, which is T-SQL only. The space before sLIMIT
                // keeps it apart from ORDER BY, and an empty sLIMIT leaves just a trailing space.
                sSQL = SQLSelect + SQLFrom + sWhere + sOrderBy + " " + sLIMIT;
            }
            catch (Exception ex)
            {
                // Logged without a message; the empty string is returned.
                WindowsEvent.Log(ex);
            }

            return sSQL;
		}
        #endregion
    }
}
