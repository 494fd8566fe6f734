/*
 * Reads and writes alarm state change records in the AlarmStateChanges table, on top of the shared
 * DataItemLog base class. Queries are built as plain text: a public overload picks the T-SQL or
 * SQLite builder by RepositoryType, and each builder takes column, time, source, parent,
 * association, decimation, ordering and row-limit fragments from inherited helpers, then adds its
 * own alarm-UID and severity OR chains. ReadData runs that text through the matching reader. The
 * reader turns each row into an AlarmStateChange wrapped in a LoggerDataItem, then either hands
 * full batches to RxDataHandler or leaves them in the caller's list. Writes go through
 * SQLiteBulkInsert, which reuses one parameterised INSERT for every item in a bucket inside the
 * transaction held in SQLiteTrans.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.AlarmModel;
using ObsData = Ixmebex.AlarmModel.AlarmStateChange;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Alarm-specific log over the inherited connection, command, reader and event members, which
    /// are fields shared by every method here. A read therefore replaces whatever connection or
    /// command a previous call left in them.
    /// </summary>
    [Serializable]
    internal class AlarmStateChangesLog : DataItemLog
    {
        /// <summary>
        /// Constructor. Initializes some internal class members with provided parameters and 
        /// registers the caller to the received data event.
        /// </summary>
        /// <param name="repository">Repository info.</param>
        /// <param name="receivedDataHandler">Method to be called (if not null) when data is received. Will have a signature taking 
        /// (IDataStore sender, IRetrievedDataEventArgs e) as its parameters.</param>
        public AlarmStateChangesLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler) : base(repository)
        {
            // With a null handler nothing is subscribed, and the readers only raise batch and
            // final events when RxDataHandler is non-null.
            if (receivedDataHandler != null)
            {
                RxDataHandler.SubscribeTo(receivedDataHandler);
            }
        }


        /// <summary>
        /// Constructor. Initializes some internal class members with provided parameters.
        /// </summary>
        /// <param name="sqliteCon">SQLite repository connection.</param>
        /// <param name="sqliteTran">SQLite repository database transaction.</param>
        public AlarmStateChangesLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran) : base(sqliteCon, sqliteTran)
        {
            // Nothing else to do here.
        }


        /// <summary>
        /// Called to retrieve data using the sql statement passed in the sSQL arg.
        /// </summary>
        /// <param name="sSQL">SQL statement to be used to retrieve the data.</param>
        /// <param name="RetMethod">Indicates which method will be used to retrieve the data.</param>
        /// <param name="nBufferSize">Indicates the number of data items which will be retrieved per 
        /// RetrievedDataEvent.</param>
        /// <param name="bLastRepository">Indicates whether this is the last repository being read from.</param>
        /// <param name="bReducedSet">Indicates whether a complete set of data items is required, or a
        /// reduced set with only a few essential data items.</param>
        /// <param name="RetrievedData">Reference to a list where retrieved data is stored. Created if null.
        /// </param>
        /// <returns>The number of records retrieved.</returns>
        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, 
            ref List<ILoggerDataItem> RetrievedData)
        {
            // Stays 0 when RepositoryType is neither SQL Server nor SQLite, and when a reader
            // throws, because the exception is logged here rather than passed to the caller.
            int nTotalRecordsRead = 0;

            try
            {
                // The text in sSQL must come from the builder for the same repository type, since
                // T-SQL uses SET NOCOUNT and TOP while SQLite uses LIMIT.
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    nTotalRecordsRead = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    nTotalRecordsRead = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);                                         
                }
            }
            catch (Exception ex)
            {                
                WindowsEvent.Log(ex, "[LOG]:[AscOL] Unexpected exception thrown when reading data.", 51447);
            }
            
            return nTotalRecordsRead;
        }


        /// <summary>
        /// Gathers info from the passed parameters and calls the appropriate GenerateSQLStatement 
        /// method to construct the SQL.
        /// Overriding this method in order to avoid any dependency on cathegory types when building the SQL statement.
        /// </summary>
        /// <param name="Sources">Collection of source UIDs to be used with the where clause. Can be null.</param>
        /// <param name="Parents">Collection of entity parent UIDs to be used with the where clause. Can be null.</param>
        /// <param name="Associations">Collection of association UIDs to be used with the where clause. Can be null.</param>
        /// <param name="DataLimits">Read data limits used to create the where clause. Can be null or empty.</param>
        /// <param name="CumulativeDataCount">Indicates whether a cumulative data read is required. In that case, the double
        /// where clause will be generated replacing the select columns by a count clause</param>
        /// <returns>Appropriate SQL statement.</returns>
        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, 
            List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {            
            // Hands the table name to the inherited overload, so this path filters only by
            // sources, parents, associations and limits. Alarm UID and severity filters exist only
            // in the six-list overload below.
            return GenerateSQLStatement("AlarmStateChanges", Sources, Parents, Associations, DataLimits, CumulativeDataCount);
        }


        /// <summary>
        /// Generates the SQL statement used to read alarm state changes from the repository, 
        /// filtered by the provided parameters.
        /// </summary>
        /// <param name="Sources">Collection of source UIDs to be used with the where clause. Can be null.</param>
        /// <param name="Parents">Collection of entity parent UIDs to be used with the where clause. Can be null.</param>
        /// <param name="Associations">Collection of association UIDs to be used with the where clause. Can be null.</param>
        /// <param name="AlarmUIDs">Collection of Alarm Entity UIDs to be used with the where clause. Can be null.</param>
        /// <param name="Severities">Collection of Alarm Severities to be used with the where clause. Can be null.</param>
        /// <param name="DataLimits">Read data limits used to create the where clause. Can be null or empty.</param>
        /// <returns>Appropriate SQL statement.</returns>
        public string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, 
            List<DataObjectUID> AlarmUIDs, List<eSeverity> Severities, IReadDataLimits DataLimits)
        {           
            // An empty string is returned for an unknown repository type or when a builder throws,
            // so callers get no SQL text in those cases.
            string sSQL = string.Empty;
            try
            {
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    sSQL = GenerateTSQLStatement(Sources, Parents, Associations, AlarmUIDs, Severities, DataLimits);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    sSQL = GenerateSQLiteSQLStatement(Sources, Parents, Associations, AlarmUIDs, Severities, DataLimits);
                }               
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }


        /// <summary>
        /// Overriden from base class to keep compilation.
        /// </summary>
        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, 
            List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            // Delegates to the inherited count builder with this table's name. No alarm or
            // severity filter is applied to counts.
            return GenerateCountSQLStatement("AlarmStateChanges", Sources, Parents, Associations, DataLimits);
        }


        /// <summary>
        /// Gets the section of the SQL statements where the user selected alarm UIDs
        /// to filter by are defined.
        /// </summary>
        /// <param name="AlarmUIDs">User selected alarm UIDs to filter by.</param>
        /// <returns>SQL section defining any selected alarm UIDs to filter by.</returns>
        private string GetSelectedAlarms(List<DataObjectUID> AlarmUIDs)
        {
            // An empty result means no alarm filter; a null or empty list gives this value.
            string sWhereClause = "";

            try
            {
                // Builds a bare OR chain with no outer parentheses. For UID values 7 and 9 the
                // result is "(AlarmUID = '7') OR (AlarmUID = '9') ", including the trailing space.
                if (AlarmUIDs != null && AlarmUIDs.Count > 0)
                {
                    for (int i = 0; i < AlarmUIDs.Count; ++i)
                    {
                        if (i == 0)
                        {
                            // The UID's numeric value is written into the text as a quoted
                            // literal, so the values are part of the SQL string itself rather than
                            // bound parameters.
                            sWhereClause = string.Format("(AlarmUID = '{0}') ", ((BaseUID)AlarmUIDs[i]).Value.ToString());
                        }
                        else
                        {
                            sWhereClause = string.Format("{0}OR (AlarmUID = '{1}') ", sWhereClause, ((BaseUID)AlarmUIDs[i]).Value.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                // Resetting on failure drops the whole alarm filter instead of returning a
                // half-built chain.
                sWhereClause = "";
            }

            return sWhereClause;
        }


        /// <summary>
        /// Gets the section of the SQL statements where the user selected alarm severities
        /// to filter by are defined.
        /// </summary>
        /// <param name="Severities">User selected alarm severities to filter by.</param>
        /// <returns>SQL section defining any selected alarm severities to filter by.</returns>
        private string GetSelectedSeverities(List<eSeverity> Severities)
        {
            string sWhereClause = "";

            try
            {
                // Same shape as the alarm chain. If two severities cast to 2 and 3, the result is
                // "(Severity = '2') OR (Severity = '3') ".
                if (Severities != null && Severities.Count > 0)
                {
                    for (int i = 0; i < Severities.Count; ++i)
                    {
                        // The enum's integer value is what gets stored and compared, not its name.
                        int nSev = (int)Severities[i];
                        if (i == 0)
                        {
                            sWhereClause = string.Format("(Severity = '{0}') ", nSev.ToString());
                        }
                        else
                        {
                            sWhereClause = string.Format("{0}OR (Severity = '{1}') ", sWhereClause, nSev.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                // Any failure drops the severity filter as a whole.
                sWhereClause = "";
            }

            return sWhereClause;
        }


        /// <summary>
        /// Generates the SQL statement to be used to retrieve the data from 
        /// a table.
        /// </summary>
        /// <param name="Sources">Collection of source UIDs to be used as a "where: clause</param>
        /// <param name="Parents">Collection of entity parent UIDs to be used as a "where" clause. </param>
        /// <param name="Associations">Collection of association UIDs to be used as a "where" clause. </param>
        /// <param name="AlarmUIDs">Collection of Alarm Entity UIDs to be used with the where clause. Can be null.</param>
        /// <param name="Severities">Collection of Alarm Severities to be used with the where clause. Can be null.</param>
        /// <param name="DataLimits">Read data limits used to create the where clause.</param>
        /// <returns>SQL statement to be used to retrieve the data.</returns>
        private string GenerateTSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations,
            List<DataObjectUID> AlarmUIDs, List<eSeverity> Severities, IReadDataLimits DataLimits)
        {
            string sSQL = string.Empty;
            try
            {
                // Collects each filter fragment in order; GetWhereClauseFromList later turns the
                // list into one WHERE clause.
                List<string> SQLItems = new List<string>();
                // T-SQL limits rows with TOP, which must sit directly after SELECT, unlike the
                // trailing LIMIT in the SQLite builder.
                string sTopN = GetTopN(DataLimits);
                // Prefixed so the server does not send row-count messages ahead of the result set
                // the reader expects.
                string sNoCount = "SET NOCOUNT ON ";

                string sReadColumns = GetSelectedColumnsSQL(DataLimits);
                string sSelect = "SELECT " + sTopN + sReadColumns;

                string sFrom = "FROM AlarmStateChanges ";        

                // The time range goes first, then alarm, severity, source, parent, association and
                // decimation fragments, the same order the SQLite builder uses.
                string sWhereTimeClause = GenerateTSQLWhereDateClause(DataLimits, "", false);
                AddWhereClauseToList(ref SQLItems, sWhereTimeClause);

                string sWhereClauseAlarments = GetSelectedAlarms(AlarmUIDs);
                AddWhereClauseToList(ref SQLItems, sWhereClauseAlarments);

                string sWhereClauseSeverities = GetSelectedSeverities(Severities);
                AddWhereClauseToList(ref SQLItems, sWhereClauseSeverities);
                
                string sWhereSource = GetSelectedSources(Sources, "");
                AddWhereClauseToList(ref SQLItems, sWhereSource);

                string sWhereParent = GetSelectedParents(Parents);
                AddWhereClauseToList(ref SQLItems, sWhereParent);

                string sWhereAssociation = GetSelectedAssociations(Associations);
                AddWhereClauseToList(ref SQLItems, sWhereAssociation);
                
                // Decimation, taken from DataLimits, is added as one more WHERE fragment next to
                // the filters.
                string sDecimationClause = GetDecimation(DataLimits);
                AddWhereClauseToList(ref SQLItems, sDecimationClause);

                string sWhere = GetWhereClauseFromList(SQLItems);

                string sOrderBy = GetOrderBySQL(DataLimits, "");

                // The result is SET NOCOUNT, SELECT with TOP and columns, FROM, WHERE, then ORDER
                // BY. sFrom ends in a space so the WHERE text does not run into the table name.
                sSQL = sNoCount + sSelect + sFrom + sWhere + sOrderBy;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }


        /// <summary>
        /// Reads the data from a SQL server repository table into a collection.
        /// </summary>
        /// <param name="sSQL">The SQL statement to be used to retrieve the data.</param>
        /// <param name="RetMethod">Indicates which method will be used to retrieve the data. "Bulk" manner will return 
        /// all the data in one call, where as "Streamed" will return by raising RetrievedData events.</param>
        /// <param name="nBufferSize">Indicates the number of data items which will be retrieved per 
        /// RetrievedData event when reading data in a streamed manner.</param>
        /// <param name="bLastRepository">Indicates whether this is the last repository being read from.</param>
        /// <param name="bReducedSet">Indicates whether a complete set of data items is required, or a
        /// reduced set with only a few essential data items.</param>
        /// <param name="RetrievedData">Reference to a list where retrieved data is stored. Created if null.
        /// </param>
        /// <returns>The number of records successfully read.</returns>
        private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, 
            ref List<ILoggerDataItem> RetrievedData)
        {
            int nTotalRecordsRead = 0;
            // Items already in the caller's list, such as leftovers from an earlier repository,
            // are not counted. With 30 items passed in and a buffer of 100, the first flush
            // happens after 70 rows and adds 70 to the total.
            int nStartOfRetrievedData = 0;
            if (RetrievedData != null)
            {
                nStartOfRetrievedData = RetrievedData.Count;
            }
            try
            {
                // Assigns the inherited Connection field, so the using block disposes the object
                // that field still refers to afterwards.
                using (Connection = new SqlConnection(ConnectionString))
                {
                    Command = new SqlCommand();
                    if (Connection != null && Command != null)
                    {
                        Command.Connection = Connection;
                        Command.CommandType = System.Data.CommandType.Text;
                        Command.CommandText = sSQL;
                        // SqlCommand timeouts are in seconds, so the query may run for up to a
                        // minute before failing into the outer catch.
                        Command.CommandTimeout = 60;

                        // Sent with every event so the handler knows the batch holds alarm state
                        // changes.
                        List<DataItemType> ReceivedDataItems = new List<DataItemType>();
                        ReceivedDataItems.Add(DataItemType.AlarmStateChange);                      
                        Connection.Open();
                        Reader = Command.ExecuteReader();
                        // With no rows the list is not created, so a null list passed in stays
                        // null through to the final event.
                        if (Reader.HasRows)
                        {
                            if (RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }
                            // The same DataItem instance is refilled for every row. Its values
                            // must be passed into the new observation before the next Read
                            // overwrites them.
                            Dictionary<string, string> ColInfo = GetRetrievedDataColumnInfo();
                            DataItem ObsCommonInfo = new DataItem();
                            CommonTime InsertTime = CommonTime.MinValue;

                            while (Reader.Read())
                            {
                                // Fills the common fields such as UIDs and timestamp, and returns
                                // the row's insert time through InsertTime.
                                ExtractRecordsDataItem(ObsCommonInfo, bReducedSet, ColInfo, out InsertTime, DataItemType.UnknownDataItemType);
                                
                                // A row that fails to convert is logged and skipped, and the batch
                                // check below still runs for it.
                                try
                                {                                    
                                    // Alarm, type, severity, states
                                    ReferenceFrameUID TmpSysID = null; // Not used in this version.
                                    // The raw column values are cast to eSeverity and eState when
                                    // the observation is built below.
                                    long TmpAlarmUID = ExtractRecordsDataValue("AlarmUID", 0L, bReducedSet, ColInfo);
                                    int TmpAlarmTypeID = ExtractRecordsDataValue("AlarmTypeID", 0, bReducedSet, ColInfo);
                                    short TmpSeverity = ExtractRecordsDataValue("Severity", (byte)0, bReducedSet, ColInfo);                                    
                                    short TmpPreviousState = ExtractRecordsDataValue("PreviousState", (byte)0, bReducedSet, ColInfo);
                                    short TmpNewState = ExtractRecordsDataValue("NewState", (byte)0, bReducedSet, ColInfo);

                                    AlarmUID AlarmObjUID = new AlarmUID(TmpAlarmUID);
                                    AlarmStateChangeUID StateUID = null;
                                    // A row without an observation UID gets a default-constructed
                                    // AlarmStateChangeUID instead of failing.
                                    if (ObsCommonInfo.ObsUID != null)
                                    {
                                        StateUID = new AlarmStateChangeUID((long)ObsCommonInfo.ObsUID.Value);
                                    }
                                    else
                                    {
                                        StateUID = new AlarmStateChangeUID();
                                    }
                                    ObsData AlarmData = new ObsData(StateUID, ObsCommonInfo.SourceUID, ObsCommonInfo.ParentUID, ObsCommonInfo.AssocUID, ObsCommonInfo.TimeStamp,
                                                                     AlarmObjUID, TmpAlarmTypeID, (eSeverity)TmpSeverity, (eState)TmpPreviousState, 
                                                                     (eState)TmpNewState, TmpSysID);
                                                                                                  
                                    // Add the data item to the collection of collected data.
                                    ILoggerDataItem LogObj = new LoggerDataItem(AlarmData, InsertTime);
                                    RetrievedData.Add(LogObj);
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log(ex, "[LOG]:[AscOL] Unexpected exception thrown when extracting obs data.", 51446);
                                }

                                // Raise retrieved data event if we need to.
                                if (RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize)
                                {
                                    // The false flag marks this as an intermediate batch.
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, ReceivedDataItems, false));
                                    nTotalRecordsRead += (RetrievedData.Count - nStartOfRetrievedData);
                                    // A fresh list is started so the handler keeps the batch it
                                    // received. The caller's ref ends up holding only the rows
                                    // after the last flush. Example: 250 rows from an empty start
                                    // with buffer 100 flush twice and leave 50.
                                    RetrievedData = new List<ILoggerDataItem>();
                                    nStartOfRetrievedData = 0;
                                }
                            }
                        }
                        // Closed before the final event, so the handler never runs while this
                        // reader is still open.
                        Reader.Close();

                        // Signal the final "last" event.
                        if (RxDataHandler != null)
                        {
                            if (bLastRepository)
                            {
                                // Only the last repository sends the true flag. For earlier ones
                                // the leftover items stay in RetrievedData for the next read to
                                // keep filling, and that read's start offset excludes them.
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, ReceivedDataItems, true));
                            }
                            if (RetrievedData != null)
                            {
                                // Adds the rows collected since the last flush. For the 30-start,
                                // 250-row, 100-buffer case this adds 80, for a total of 70 + 100 +
                                // 80 = 250.
                                nTotalRecordsRead += (RetrievedData.Count - nStartOfRetrievedData);
                            }
                        }
                    }
                    // Closes before the using block disposes; any exception above skips this and
                    // still goes through disposal.
                    Connection.Close();
                }
            }
            catch (Exception ex)
            {                
                WindowsEvent.Log(ex, "[LOG]:[AscOL] Unexpected exception thrown when reading data.", 51447);
            }

            return nTotalRecordsRead;
        }
        

        /// <summary>
        /// Executes a pre-prepared transactional batch 'insert' into a SQLite database.
        /// </summary>
        /// <returns>True if ok, false if not.</returns>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            // Stays false unless every item in the bucket has been executed.
            bool bRet = false;                     
            try
            {                               
                // The command is built on the inherited SQLiteCon, so that connection must be open
                // and owned by the transaction's caller before this runs.
                using (SQLiteCommand SQlCmd = new SQLiteCommand(SQLiteCon))
                {
                    // Each parameter is created once and its Value is overwritten per item, which
                    // keeps one prepared INSERT for the whole bucket.
                    SQLiteParameter SQLiteParamObsUID = CreateSQLiteParamWithValues(SQlCmd, "@ObsUID", DbType.Int64);
                    SQLiteParameter SQLiteParamSourceUID = CreateSQLiteParamWithValues(SQlCmd, "@SourceUID", DbType.Int64);
                    SQLiteParameter SQLiteParamSourceTypeID = CreateSQLiteParamWithValues(SQlCmd, "@SourceUIDType", DbType.Int64);
                    SQLiteParameter SQLiteParamParentUID = CreateSQLiteParamWithValues(SQlCmd, "@ParentUID", DbType.Int64);
                    SQLiteParameter SQLiteParamParentTypeID = CreateSQLiteParamWithValues(SQlCmd, "@ParentUIDType", DbType.Int64);
                    SQLiteParameter SQLiteParamAssocUID = CreateSQLiteParamWithValues(SQlCmd, "@AssocUID", DbType.Int64);                    
                    SQLiteParameter SQLiteParamTimeStamp = CreateSQLiteParamWithValues(SQlCmd, "@TimeStamp", DbType.DateTime2);
                    SQLiteParameter SQLiteParamTimeStampNanoSeonds = CreateSQLiteParamWithValues(SQlCmd, "@TimeStampNanoSeconds", DbType.Int64);
                    SQLiteParameter SQLiteParamPtpTimeStampNanoSeconds = CreateSQLiteParamWithValues(SQlCmd, "@PtpTimeStampNanoSeconds", DbType.Int64);
                    SQLiteParameter SQLiteAlarmUID = CreateSQLiteParamWithValues(SQlCmd, "@AlarmUID", DbType.Int64);
                    SQLiteParameter SQLiteAlarmTypeID = CreateSQLiteParamWithValues(SQlCmd, "@AlarmTypeID", DbType.Int16);
                    SQLiteParameter SQLiteSeverity = CreateSQLiteParamWithValues(SQlCmd, "@Severity", DbType.Int16);
                    SQLiteParameter SQLitePrevState = CreateSQLiteParamWithValues(SQlCmd, "@PreviousState", DbType.Int16);
                    SQLiteParameter SQLiteNewState = CreateSQLiteParamWithValues(SQlCmd, "@NewState", DbType.Int16);
                    SQLiteParameter SQLiteOwner = CreateSQLiteParamWithValues(SQlCmd, "@Owner", DbType.Int64);
                                                                                    
                    // Create the SQLite sql statement with insert parameters.
                    SQlCmd.CommandText = "INSERT INTO AlarmStateChanges (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, " +                         
                        "TimeStampNanoSeconds, PtpTimeStampNanoSeconds, AlarmUID, AlarmTypeID, Severity, PreviousState, NewState, Owner) VALUES " +
                        "(@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, " +
                        "@PtpTimeStampNanoSeconds, @AlarmUID, @AlarmTypeID, @Severity, @PreviousState, @NewState, @Owner);";

                    // Every insert joins SQLiteTrans. Nothing here commits or rolls back, so the
                    // owner of the transaction decides whether the batch persists.
                    SQlCmd.Transaction = SQLiteTrans;

                    SQlCmd.Parameters.Add(SQLiteParamObsUID);
                    SQlCmd.Parameters.Add(SQLiteParamSourceUID);
                    SQlCmd.Parameters.Add(SQLiteParamSourceTypeID);
                    SQlCmd.Parameters.Add(SQLiteParamParentUID);
                    SQlCmd.Parameters.Add(SQLiteParamParentTypeID);
                    SQlCmd.Parameters.Add(SQLiteParamAssocUID);
                    SQlCmd.Parameters.Add(SQLiteParamTimeStamp);
                    SQlCmd.Parameters.Add(SQLiteParamTimeStampNanoSeonds);
                    SQlCmd.Parameters.Add(SQLiteParamPtpTimeStampNanoSeconds);
                    SQlCmd.Parameters.Add(SQLiteAlarmUID);
                    SQlCmd.Parameters.Add(SQLiteAlarmTypeID);
                    SQlCmd.Parameters.Add(SQLiteSeverity);
                    SQlCmd.Parameters.Add(SQLitePrevState);
                    SQlCmd.Parameters.Add(SQLiteNewState);
                    SQlCmd.Parameters.Add(SQLiteOwner);
                                      
                    // foreach casts each buffer element to AlarmStateChange; any other item type
                    // throws InvalidCastException into the general catch below.
                    foreach (ObsData AlarmObs in bucket.DataBuffer)
                    {
                        // Set the insert parameters based on the current received data item.
                        SQLiteParamObsUID.Value = ExtractUIDValueNoNulls(AlarmObs.ObsUID);
                        // Observation UID, source and alarm go through the NoNulls helpers, while
                        // parent, association and owner use the AllowingNulls ones.
                        SQLiteParamSourceUID.Value = ExtractUIDValueNoNulls(AlarmObs.SourceUID);
                        SQLiteParamSourceTypeID.Value = ExtractUIDTypeNoNulls(AlarmObs.SourceUID);
                        SQLiteParamParentUID.Value = ExtractUIDValueAllowingNulls(AlarmObs.ParentUID);
                        SQLiteParamParentTypeID.Value = ExtractUIDTypeAllowingNulls(AlarmObs.ParentUID);
                        SQLiteParamAssocUID.Value = ExtractUIDValueAllowingNulls(AlarmObs.AssocUID);
                        SQLiteParamTimeStampNanoSeonds.Value = AlarmObs.TimeStamp.Ticks;
                        SQLiteAlarmUID.Value = ExtractUIDValueNoNulls(AlarmObs.alarmUID);
                        SQLiteAlarmTypeID.Value = AlarmObs.AlarmTypeID;
                        // Enums are stored as their integer values, matching how
                        // GetSelectedSeverities writes severity filters.
                        SQLiteSeverity.Value = (int)AlarmObs.Severity;
                        SQLitePrevState.Value = (int)AlarmObs.PreviousState;
                        SQLiteNewState.Value = (int)AlarmObs.NewState;
                        SQLiteOwner.Value = ExtractUIDValueAllowingNulls(AlarmObs.Owner);
                        
                        // One statement per item. Rows executed before a failure remain in the
                        // open transaction.
                        SQlCmd.ExecuteNonQuery();
                    }

                    // Reached only when the whole buffer was inserted; an empty buffer also
                    // returns true.
                    bRet = true;
                }
            }
            catch (SQLiteException ex)
            {
                // SQLite errors are logged and the method returns false instead of throwing.
                WindowsEvent.Log(ex, "[LOG]:[WD] SQLiteException ???", 51342);
            }
            catch (Exception ex)
            {
                // Other exceptions are traced and passed on to the caller.
                bRet = false;
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                throw ex;
            }

            return bRet;
        }


        /// <summary>
        /// Generates the SQL statement to be used to retrieve the data from 
        /// a table.
        /// </summary>
        /// <param name="Sources">Collection of source UIDs to be used as a "where: clause</param>
        /// <param name="Parents">Collection of entity parent UIDs to be used as a "where" clause. </param>
        /// <param name="Associations">Collection of association UIDs to be used as a "where" clause. </param>
        /// <param name="DataLimits">Read data limits used to create the where clause.</param>
        /// <returns>SQL statement to be used to retrieve the data.</returns>
        private string GenerateSQLiteSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations,
            List<DataObjectUID> AlarmUIDs, List<eSeverity> Severities, IReadDataLimits DataLimits)
        {
            string sSQL = string.Empty;
            try
            {
                List<string> SQLItems = new List<string>();
                // SQLite limits rows with a LIMIT clause at the end of the statement, rather than
                // TOP after SELECT.
                string sLimit = GetLIMIT(DataLimits);

                string sReadColumns = GetSelectedColumnsSQL(DataLimits);
                string sSelect = "SELECT " + sReadColumns;

                string sFrom = "FROM AlarmStateChanges ";

                // Builds the fragments in the same order as the T-SQL builder, with the SQLite
                // form of the time clause.
                string sWhereTimeClause = GenerateSQLiteWhereDateClause(DataLimits, "");
                AddWhereClauseToList(ref SQLItems, sWhereTimeClause);

                string sWhereClauseAlarments = GetSelectedAlarms(AlarmUIDs);
                AddWhereClauseToList(ref SQLItems, sWhereClauseAlarments);

                string sWhereClauseSeverities = GetSelectedSeverities(Severities);
                AddWhereClauseToList(ref SQLItems, sWhereClauseSeverities);

                string sWhereSource = GetSelectedSources(Sources, "");
                AddWhereClauseToList(ref SQLItems, sWhereSource);

                string sWhereParent = GetSelectedParents(Parents);
                AddWhereClauseToList(ref SQLItems, sWhereParent);

                string sWhereAssociation = GetSelectedAssociations(Associations);
                AddWhereClauseToList(ref SQLItems, sWhereAssociation);

                string sDecimationClause = GetDecimation(DataLimits);
                AddWhereClauseToList(ref SQLItems, sDecimationClause);

                string sWhere = GetWhereClauseFromList(SQLItems);

                string sOrderBy = GetOrderBySQL(DataLimits, "");

                // No SET NOCOUNT here. The space before sLimit keeps LIMIT apart from the ORDER BY
                // text.
                sSQL = sSelect + sFrom + sWhere + sOrderBy + " " + sLimit;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }


        /// <summary>
        /// Reads the data from a SQLite repository table into a collection.
        /// </summary>
        /// <param name="sSQL">The SQL statement to be used to retrieve the data.</param>
        /// <param name="RetMethod">Indicates which method will be used to retrieve the data. "Bulk" manner will return 
        /// all the data in one call, where as "Streamed" will return by raising RetrievedData events.</param>
        /// <param name="nBufferSize">Indicates the number of data items which will be retrieved per 
        /// RetrievedData event when reading data in a streamed manner.</param>
        /// <param name="bLastRepository">Indicates whether this is the last repository being read from.</param>
        /// <param name="bReducedSet">Indicates whether a complete set of data items is required, or a
        /// reduced set with only a few essential data items.</param>
        /// <param name="RetrievedData">Reference to a list where retrieved data is stored. Created if null.
        /// </param>
        /// <returns>The number of records successfully read.</returns>
        private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet,
            ref List<ILoggerDataItem> RetrievedData)
        {
            int nTotalRecordsRead = 0;
            // Same start-offset rule as the SQL Server reader: items already in the caller's list
            // are excluded from the count.
            int nStartOfRetrievedData = 0;
            if (RetrievedData != null)
            {
                nStartOfRetrievedData = RetrievedData.Count;
            }
            try
            {
                // Opens read-only through GetConnection and stores it in the shared SQLiteCon
                // field. After the block, that field refers to a disposed connection, so a later
                // SQLiteBulkInsert needs it set again.
                using (SQLiteCon = GetConnection(Repository, true, SQLiteDatabaseOptions.fReadOnly))
                {
                    // No command timeout is set, so the library default applies, unlike the 60
                    // seconds used for SQL Server.
                    SQLiteCmd = SQLiteCon.CreateCommand();
                    if (SQLiteCon != null && SQLiteCmd != null)
                    {
                        SQLiteCmd.CommandType = System.Data.CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;

                        List<DataItemType> ReceivedDataItems = new List<DataItemType>();
                        ReceivedDataItems.Add(DataItemType.AlarmStateChange);
                        SQLiteReader = SQLiteCmd.ExecuteReader();
                        // With no rows, a null list passed in stays null through to the final
                        // event.
                        if (SQLiteReader.HasRows)
                        {
                            if (RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }
                            Dictionary<string, string> ColInfo = GetRetrievedSQLiteDataColumnInfo();
                            DataItem ObsCommonInfo = new DataItem();
                            CommonTime InsertTime = CommonTime.MinValue;

                            while (SQLiteReader.Read())
                            {
                                // As on the server path, the row's record time comes back as its
                                // insert time.
                                ExtractSQLiteRecordsDataItem(ObsCommonInfo, bReducedSet, ColInfo, out InsertTime, DataItemType.UnknownDataItemType);

                                // A row that fails to convert is logged and skipped without
                                // stopping the read.
                                try
                                {                                  
                                    // Alarm, type, severity, states
                                    ReferenceFrameUID TmpSysID = null; // Not used in this version.
                                    long TmpAlarmUID = ExtractSQLiteRecordsDataValue("AlarmUID", 0L, bReducedSet, ColInfo);
                                    int TmpAlarmTypeID = ExtractSQLiteRecordsDataValue("AlarmTypeID", 0, bReducedSet, ColInfo);
                                    short TmpSeverity = ExtractSQLiteRecordsDataValue("Severity", (byte)0, bReducedSet, ColInfo);                                    
                                    short TmpPreviousState = ExtractSQLiteRecordsDataValue("PreviousState", (byte)0, bReducedSet, ColInfo);
                                    short TmpNewState = ExtractSQLiteRecordsDataValue("NewState", (byte)0, bReducedSet, ColInfo);
                                    
                                    AlarmUID AlarmObjUID = new AlarmUID(TmpAlarmUID);
                                    AlarmStateChangeUID StateUID = null;
                                    // A missing observation UID falls back to a default
                                    // AlarmStateChangeUID.
                                    if (ObsCommonInfo.ObsUID != null)
                                    {
                                        StateUID = new AlarmStateChangeUID((long)ObsCommonInfo.ObsUID.Value);
                                    }
                                    else
                                    {
                                        StateUID = new AlarmStateChangeUID();
                                    }
                                    ObsData AlarmData = new ObsData(StateUID, ObsCommonInfo.SourceUID, ObsCommonInfo.ParentUID, ObsCommonInfo.AssocUID, ObsCommonInfo.TimeStamp,
                                                                     AlarmObjUID, TmpAlarmTypeID, (eSeverity)TmpSeverity, (eState)TmpPreviousState, (eState)TmpNewState,
                                                                     TmpSysID);

                                    // Add the data item to the collection of collected data.
                                    ILoggerDataItem LogObj = new LoggerDataItem(AlarmData, InsertTime);
                                    RetrievedData.Add(LogObj);
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log(ex, "[LOG]:[AscOL] Unexpected exception thrown when extracting obs data.", 51446);
                                }

                                // Raise retrieved data event if we need to.
                                if (RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize)
                                {
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, ReceivedDataItems, false));
                                    nTotalRecordsRead += (RetrievedData.Count - nStartOfRetrievedData);
                                    RetrievedData = new List<ILoggerDataItem>();
                                    nStartOfRetrievedData = 0;
                                }
                            }
                        }
                        // Closed before the final event is raised.
                        SQLiteReader.Close();

                        // Signal the final "last" event.
                        if (RxDataHandler != null)
                        {
                            // Only the last repository sends the completion event; otherwise the
                            // leftover items stay in RetrievedData.
                            if (bLastRepository)
                            {
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, ReceivedDataItems, true));
                            }
                            if (RetrievedData != null)
                            {
                                // Adds the rows since the last flush, using the same offset
                                // arithmetic as the server reader.
                                nTotalRecordsRead += (RetrievedData.Count - nStartOfRetrievedData);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[AscOL] Unexpected exception thrown when reading data.", 51447);
            }

            return nTotalRecordsRead;
        }
    }
}
