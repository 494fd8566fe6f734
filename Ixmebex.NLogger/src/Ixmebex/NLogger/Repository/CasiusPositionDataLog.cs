/*
 * Reads position fixes from either a SQL Server or a SQLite repository, choosing the back end from
 * the repository type. GenerateSQLStatement builds a SELECT over LatLongObs from time limits,
 * source, parent and association filters plus a latitude/longitude validity filter. ReadData runs
 * such a statement and turns each valid row into a CasiusPositionData wrapped in a LoggerDataItem.
 * Rows collect in a caller-owned list passed by reference; in buffered mode each full buffer is
 * fired to the subscribed handler and replaced, and only the last repository sends the end-of-data
 * event. Failures are logged rather than thrown, so callers see an empty string or a reduced count
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using Ixmebex.Data.Casius;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Connection, command and reader fields used below are inherited from DataItemLog; this class
    /// supplies the LatLongObs query text and the row-to-object mapping.
    /// </summary>
    [Serializable]
    internal class CasiusPositionDataLog : DataItemLog
    {
        #region << Constructor >>

        /// <summary>
        /// Passes the repository details to the base class. Subscribing the handler is what routes
        /// batches from the read methods back to the caller; a null handler is simply not
        /// subscribed.
        /// </summary>
        public CasiusPositionDataLog( IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler )
            : base(repository)
        {
            // Subscribe the supplied handler (if any) so that it receives the position data read back.
            if (receivedDataHandler != null)
            {
                RxDataHandler.SubscribeTo(receivedDataHandler);
            }
        }

        /// <summary>
        /// Builds on an existing SQLite connection and transaction handed to the base class; no
        /// data handler is subscribed here.
        /// </summary>
        public CasiusPositionDataLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
            : base(sqliteCon, sqliteTran)
        {
        }

        #endregion

        #region << Read Data>>

        /// <summary>
        /// Dispatches to the SQL Server or SQLite reader by RepositoryType and returns how many
        /// rows this call added. Any other repository type leaves the count at zero, and an
        /// exception escaping a reader is logged here. sSQL should come from GenerateSQLStatement
        /// for the same repository type, since the readers look columns up by name.
        /// </summary>
        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nDataCount = 0;

            try
            {
                switch (RepositoryType)
                {
                    case eRepositoryType.SQLServer: nDataCount = this.ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData); break;
                    case eRepositoryType.SQLite: nDataCount = this.ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData); break;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[CPDL] Unexpected exception thrown when reading data.", 51466);
            }

            return nDataCount;
        }
        #endregion

        #region << SQL Generation >>

        /// <summary>
        /// Returns the repository-specific SELECT text. The result is an empty string for an
        /// unknown repository type, or when generation throws, because the exception is logged and
        /// swallowed. CumulativeDataCount is forwarded unchanged to the chosen builder.
        /// </summary>
        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            string sSQL = "";

            try
            {
                switch (RepositoryType)
                {
                    case eRepositoryType.SQLServer: sSQL = GenerateTSQLStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount); break;
                    case eRepositoryType.SQLite: sSQL = GenerateSQLiteStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount); break;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }

        /// <summary>
        /// Counts against the same LatLongObs table that the SELECT builders read, passing the
        /// filters on to the shared base implementation.
        /// </summary>
        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            return base.GenerateCountSQLStatement("LatLongObs", Sources, Parents, Associations, DataLimits);
        }
        #endregion

        #region << TSQL Functions >>
        /// <summary>
        /// Builds the T-SQL text in this order: SET NOCOUNT, SELECT with the TOP fragment from
        /// GetTopN, the column list, FROM, the merged WHERE, then ORDER BY. Each filter helper's
        /// fragment is handed to AddWhereClauseToList, and GetWhereClauseFromList joins whatever
        /// the list holds. The validity fragment is always passed in last.
        /// </summary>
        private string GenerateTSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            string sSQL = "";

            try
            {
                List<string> WhereClauses = new List<string>();

                // Generate the parts of the SQL command.
                string sTopN = this.GetTopN(DataLimits);
                // SET NOCOUNT ON stops SQL Server sending row-count messages, so the data reader
                // sees only the result set.
                string sNoCountOption = "SET NOCOUNT ON ";
                string sSelectClause = "SELECT " + sTopN + " ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, ";

                if (RepositoryVersion.CompareVersionNumbers("2.00.00.21", this.Repository.Version.SchemaVersion) >= 0)
                {
                    sSelectClause += "[TimeStamp], [CommonTimeStampTicks], [InstrumentTimeStampTicks], [TimeOriginatorUID], ";
                }
                else
                {
                    sSelectClause += "[TimeStamp], [TimeStampNanoSeconds], [PtpTimeStampNanoSeconds], ";
                }

                // AltitudeValid is selected, but only LatitudeValid and LongitudeValid take part
                // in the filter below, so a fix with an invalid altitude is still returned.
                sSelectClause += "Latitude, Longitude, Altitude, LatitudeValid, LongitudeValid, AltitudeValid ";
                string sFromClause = "FROM LatLongObs ";

                // Time date range.
                // ================
                string sWhereClause = this.GenerateTSQLWhereDateClause(DataLimits);
                this.AddWhereClauseToList(ref WhereClauses, sWhereClause);

                // Instrument IDs.
                // ===============
                string sWhereClause1 = this.GetSelectedSources(Sources);
                this.AddWhereClauseToList(ref WhereClauses, sWhereClause1);

                // Sensor IDs.
                // ===========
                string sWhereClause2 = this.GetSelectedParents(Parents);
                this.AddWhereClauseToList(ref WhereClauses, sWhereClause2);

                // Association IDs.
                // ================
                string sWhereClause3 = this.GetSelectedAssociations(Associations);
                this.AddWhereClauseToList(ref WhereClauses, sWhereClause3);

                // Validity
                // ========
                string sWhereClause4 = "(LatitudeValid = 1) AND (LongitudeValid = 1) ";
                // The reader applies this same latitude/longitude test again to each row it reads.
                this.AddWhereClauseToList(ref WhereClauses, sWhereClause4);

                // Merge the required where clauses into one.
                string sWhereAllClause = this.GetWhereClauseFromList(WhereClauses);

                // Order by
                string sOrderBy = this.GetOrderBySQL(DataLimits);

                // Build the complete SQL statement.
                sSQL = sNoCountOption + sSelectClause + sFromClause + sWhereAllClause + sOrderBy;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }

        /// <summary>
        /// Executes sSQL on a new SqlConnection and returns how many valid rows this call appended,
        /// excluding any already in RetrievedData on entry. In buffered mode RetrievedData may be
        /// replaced with a new list several times. After the call, the caller's reference therefore
        /// points at the final buffer.
        /// </summary>
        private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nDataCount = 0;
            // Rows already in RetrievedData on entry came from an earlier call, such as a previous
            // repository whose partial buffer was carried over, and must not be counted again.
            // This holds their number until the first flush.
            int nDataCountAtStart = 0;

            // Store the number of records in the 'RetrievedData' list at start.
            if (RetrievedData != null)
            {
                nDataCountAtStart = RetrievedData.Count;
            }

            try
            {
                // The connection is stored in the inherited Connection field and disposed when the
                // using block ends, even if reading throws.
                using (Connection = new SqlConnection(this.ConnectionString))
                {
                    Command = new SqlCommand();

                    if ((Connection != null) && (Command != null))
                    {
                        Command.Connection = Connection;
                        Command.CommandType = CommandType.Text;
                        Command.CommandText = sSQL;
                        Command.CommandTimeout = 60; // Lower to 60 seconds.

                        // Describe the data we are about to return.
                        List<DataItemType> DataTypes = new List<DataItemType>();
                        // This list is sent with every event so receivers know each batch holds
                        // only CasiusPositionDataItem entries.
                        DataTypes.Add(DataItemType.CasiusPositionData);

                        // Open the connection to the data store.
                        Connection.Open();

                        // Execute the SQL command and obtain the results as we go.
                        Reader = Command.ExecuteReader();

                        // Are there any data items to return?
                        if (Reader.HasRows)
                        {
                            // The list is created only when the query returns rows, so a null list
                            // passed in stays null for an empty result.
                            if (RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            // Get info on all columns in the data reader.
                            // Which help us verify we're obtaining the correct data.
                            Dictionary<string, string> ColumnInfo = GetRetrievedDataColumnInfo();

                            // Holder for common logger data components.
                            DataItem Di_CasiusPositionData = new DataItem();
                            // One DataItem is reused for every row. ExtractRecordsDataItem refills
                            // it per row and also sets CtTimeStamp, which is paired with the
                            // position in its LoggerDataItem.
                            CommonTime CtTimeStamp = CommonTime.MinValue;

                            // Buffered example: with nBufferSize 10 and 3 items carried in, the
                            // event fires once 7 valid rows have been added. nDataCount becomes 10
                            // - 3 = 7, a new list replaces the sent one, and the carried-in count
                            // resets to 0. If 4 more valid rows follow, the end adds 4 - 0 = 4,
                            // returning 11. The size check runs after every row, including rows
                            // that were filtered out or failed.
                            while (Reader.Read())
                            {
                                try
                                {
                                    // Fills the shared DataItem with this row's observation,
                                    // source, parent and association identifiers and its
                                    // timestamp. The same bReducedSet and ColumnInfo are passed to
                                    // every extraction call for the row.
                                    ExtractRecordsDataItem(Di_CasiusPositionData, bReducedSet, ColumnInfo, out CtTimeStamp);

                                    // Extract field specific data.
                                    // ============================
                                    double dLatitude = ExtractRecordsDataValue("Latitude", 0.0, bReducedSet, ColumnInfo);
                                    double dLongitude = ExtractRecordsDataValue("Longitude", 0.0, bReducedSet, ColumnInfo);
                                    double dAltitude = ExtractRecordsDataValue("Altitude", 0.0, bReducedSet, ColumnInfo);

                                    // Validity is checked again here because ReadData accepts any
                                    // SQL text, not only the statement built above with its
                                    // validity filter.
                                    bool bLatitudeValid = ExtractRecordsDataValue("LatitudeValid", false, bReducedSet, ColumnInfo);
                                    bool bLongitudeValid = ExtractRecordsDataValue("LongitudeValid", false, bReducedSet, ColumnInfo);
                                    bool bAltitudeValid = ExtractRecordsDataValue("AltitudeValid", false, bReducedSet, ColumnInfo);

                                    // Store if all coordinates are valid.
                                    if ((bLatitudeValid == true) && (bLongitudeValid == true))
                                    {
                                        // Observation and source IDs are cast with as, so an
                                        // identifier of another type arrives as null instead of
                                        // throwing; parent and association IDs are passed as
                                        // stored.
                                        CasiusPositionData CPd1 = new CasiusPositionData(Di_CasiusPositionData.ObsUID as ObservationUID,
                                                                                         Di_CasiusPositionData.SourceUID as PhysicalObjectUID,
                                                                                         Di_CasiusPositionData.ParentUID,
                                                                                         Di_CasiusPositionData.AssocUID,
                                                                                         Di_CasiusPositionData.TimeStamp,
                                                                                         dLatitude, dLongitude, dAltitude);

                                        if (CPd1 != null)
                                        {
                                            ILoggerDataItem LdiCPd1 = new LoggerDataItem(CPd1, CtTimeStamp);
                                            // FixNumber is taken from the current row's DataItem
                                            // and set on the position object.
                                            CPd1.FixNumber = Di_CasiusPositionData.FixNumber;
                                            RetrievedData.Add(LdiCPd1);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failed row is logged and skipped. Reading continues with
                                    // the next row, and the buffer check below still runs.
                                    WindowsEvent.Log(ex, "[LOG]:[CPDL] Unexpected exception thrown when extracting obs data.", 51465);
                                }

                                // Have we got sufficient data to send?
                                if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    // Yes, send it back...
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataTypes, false));

                                    // Track the cumulative number of records returned.
                                    nDataCount += RetrievedData.Count - nDataCountAtStart;

                                    // Re-create buffer.
                                    RetrievedData = new List<ILoggerDataItem>();

                                    // Reset 'nDataCountAtStart' to zero indicating that
                                    // we have sent the previous contents of the 'RetrievedData' list.
                                    nDataCountAtStart = 0;
                                }
                            }
                        }

                        // Execute the cleanup code under the uncertainty
                        // that there may not have been any returned results.
                        // (The reader needs to be closed before output parameters can be used)
                        Reader.Close();

                        // Notify user we've reached the end of data.
                        if (RxDataHandler != null)
                        {
                            // Only the last repository sends the end-of-data event. It carries
                            // whatever remains in the buffer, which may be empty, or null if no
                            // rows were ever returned. For earlier repositories the remainder
                            // stays in RetrievedData, so the caller can pass it to the next read.
                            if (bLastRepository == true)
                            {
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataTypes, true));
                            }

                            // Track the cumulative number of records returned.
                            if (RetrievedData != null)
                            {
                                // Adds the rows left in the final buffer, minus any that were
                                // carried in and never flushed.
                                nDataCount += RetrievedData.Count - nDataCountAtStart;
                            }
                        }
                    }

                    Connection.Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[CPDL] Unexpected exception thrown when reading data.", 51466);
            }

            return nDataCount;
        }
        #endregion

        #region << SQLite Functions>>

        /// <summary>
        /// Uses the same filter sequence as the T-SQL builder, with two differences. SQLite takes
        /// its row limit from GetLIMIT as a trailing clause after ORDER BY instead of a TOP prefix,
        /// and there is no SET NOCOUNT prefix.
        /// </summary>
        private string GenerateSQLiteStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            string sSQL = "";

            try
            {
                List<string> WhereClauses = new List<string>();

                // Generate the parts of the SQL command.
                string sLimit = this.GetLIMIT(DataLimits);
                // A single fixed column list with the nanosecond timestamp columns is used here,
                // with no schema-version switch.
                string sSelectClause = "SELECT ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, [TimeStamp], [TimeStampNanoSeconds], [PtpTimeStampNanoSeconds], Latitude, Longitude, Altitude, LatitudeValid, LongitudeValid, AltitudeValid ";
                string sFromClause = "FROM LatLongObs ";

                // Time date range.
                // ================
                string sWhereClause = this.GenerateSQLiteWhereDateClause(DataLimits);
                this.AddWhereClauseToList(ref WhereClauses, sWhereClause);

                // Instrument IDs.
                // ===============
                string sWhereClause1 = this.GetSelectedSources(Sources);
                this.AddWhereClauseToList(ref WhereClauses, sWhereClause1);

                // Sensor IDs.
                // ===========
                string sWhereClause2 = this.GetSelectedParents(Parents);
                this.AddWhereClauseToList(ref WhereClauses, sWhereClause2);

                // Association IDs.
                // ================
                string sWhereClause3 = this.GetSelectedAssociations(Associations);
                this.AddWhereClauseToList(ref WhereClauses, sWhereClause3);

                // Validity
                // ========
                string sWhereClause4 = "(LatitudeValid = 1) AND (LongitudeValid = 1) ";
                this.AddWhereClauseToList(ref WhereClauses, sWhereClause4);

                // Merge the required where clauses into one.
                string sWhereAllClause = this.GetWhereClauseFromList(WhereClauses);

                // Order by
                string sOrderBy = this.GetOrderBySQL(DataLimits);

                // Build the complete SQL statement.
                sSQL = sSelectClause + sFromClause + sWhereAllClause + sOrderBy + " " + sLimit;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }

        /// <summary>
        /// Mirrors ReadSQLServerData over SQLite: the same carry-over counting, lazy list creation,
        /// per-row validity test, buffered flushes and end-of-data event. The connection comes from
        /// GetConnection and is stored in the inherited SQLiteCon field.
        /// </summary>
        private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nDataCount = 0;
            int nDataCountAtStart = 0;

            // Store the number of records in the 'RetrievedData' list at start.
            if (RetrievedData != null)
            {
                nDataCountAtStart = RetrievedData.Count;
            }

            try
            {
                // The connection is disposed at the end of the using block. No Open call is made
                // here; the connection is used as GetConnection returns it.
                using (SQLiteCon = this.GetConnection(this.Repository, true, SQLiteDatabaseOptions.fDefault))
                {
                    SQLiteCmd = SQLiteCon.CreateCommand();

                    if ((SQLiteCon != null) && (SQLiteCmd != null))
                    {
                        SQLiteCmd.CommandType = CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;

                        // Describe the data we are about to return.
                        List<DataItemType> DataTypes = new List<DataItemType>();
                        DataTypes.Add(DataItemType.CasiusPositionData);

                        // Execute the SQL command and obtain the results as we go.
                        SQLiteReader = SQLiteCmd.ExecuteReader();

                        // Are there any data items to return?
                        if (SQLiteReader.HasRows)
                        {
                            if (RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            // Get info on all columns in the data reader.
                            // Which help us verify we're obtaining the correct data.
                            Dictionary<string, string> ColumnInfo = GetRetrievedSQLiteDataColumnInfo();

                            // Holder for common logger data components.
                            DataItem Di_CasiusPositionData = new DataItem();
                            // ExtractSQLiteRecordsDataItem below sets CtTimeStamp to each row's
                            // record time.
                            CommonTime CtTimeStamp = CommonTime.MinValue;

                            while (SQLiteReader.Read())
                            {
                                try
                                {
                                    // Refills the shared DataItem with this row's identifiers and
                                    // timestamp before the position values are read.
                                    ExtractSQLiteRecordsDataItem(Di_CasiusPositionData, bReducedSet, ColumnInfo, out CtTimeStamp);

                                    // Extract field specific data.
                                    // ============================
                                    double dLatitude = ExtractSQLiteRecordsDataValue("Latitude", 0.0, bReducedSet, ColumnInfo);
                                    double dLongitude = ExtractSQLiteRecordsDataValue("Longitude", 0.0, bReducedSet, ColumnInfo);
                                    double dAltitude = ExtractSQLiteRecordsDataValue("Altitude", 0.0, bReducedSet, ColumnInfo);

                                    bool bLatitudeValid = ExtractSQLiteRecordsDataValue("LatitudeValid", false, bReducedSet, ColumnInfo);
                                    bool bLongitudeValid = ExtractSQLiteRecordsDataValue("LongitudeValid", false, bReducedSet, ColumnInfo);
                                    bool bAltitudeValid = ExtractSQLiteRecordsDataValue("AltitudeValid", false, bReducedSet, ColumnInfo);

                                    // Store if position is valid.
                                    if ((bLatitudeValid == true) && (bLongitudeValid == true))
                                    {
                                        CasiusPositionData CPd1 = new CasiusPositionData(Di_CasiusPositionData.ObsUID as ObservationUID,
                                                                                         Di_CasiusPositionData.SourceUID as PhysicalObjectUID,
                                                                                         Di_CasiusPositionData.ParentUID,
                                                                                         Di_CasiusPositionData.AssocUID,
                                                                                         Di_CasiusPositionData.TimeStamp,
                                                                                         dLatitude, dLongitude, dAltitude);

                                        // Wraps the position with CtTimeStamp and appends it to
                                        // the current buffer.
                                        RetrievedData.Add(new LoggerDataItem(CPd1, CtTimeStamp));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log(ex, "[LOG]:[CPDL] Unexpected exception thrown when extracting obs data.", 51465);
                                }

                                // Have we got sufficient data to send?
                                if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    // Yes, send it back...
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataTypes, false));

                                    // Track the cumulative number of records returned.
                                    nDataCount += RetrievedData.Count - nDataCountAtStart;

                                    // Re-create buffer.
                                    RetrievedData = new List<ILoggerDataItem>();

                                    // Reset 'nDataCountAtStart' to zero indicating that
                                    // we have sent the previous contents of the 'RetrievedData' list.
                                    nDataCountAtStart = 0;
                                }
                            }
                        }

                        // Execute the cleanup code under the uncertainty
                        // that there may not have been any returned results.
                        // (The reader needs to be closed before output parameters can be used)
                        SQLiteReader.Close();

                        // Notify user we've reached the end of data.
                        if (RxDataHandler != null)
                        {
                            if (bLastRepository == true)
                            {
                                // As in the SQL Server reader, only the last repository fires the
                                // end-of-data event; otherwise the remainder is left in
                                // RetrievedData.
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataTypes, true));
                            }

                            // Track the cumulative number of records returned.
                            if (RetrievedData != null)
                            {
                                nDataCount += RetrievedData.Count - nDataCountAtStart;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[CPDL] Unexpected exception thrown when reading data.", 51466);
            }

            // After a logged exception, this returns only the rows counted up to the last flush,
            // even though later rows may already have been added to RetrievedData.
            return nDataCount;
        }

        #endregion
    }
}
