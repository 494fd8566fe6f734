/*
 * Reads and writes Job records (time stamps plus a job file string) in a logging repository that
 * is either a SQL Server database or a per-session SQLite file. Callers build a query with
 * GenerateSQLStatement or GenerateCountSQLStatement, which choose a builder by RepositoryType, and
 * then pass the text to ReadData, which chooses the matching reader the same way. Each reader
 * turns every row into a LoggerDataItem wrapping a JobData. In buffered mode it fires
 * RxDataHandler each time the list reaches the buffer size, and it sends a final event flagged as
 * last. The connection, command and reader are inherited instance members that every call
 * reassigns. SQLiteBulkInsert writes a bucket of JobData through the connection and transaction
 * given to the second constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Threading;
using System.Xml.Schema;
using Ixmebex.Data;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>A class which provides an abstraction for the logging of and retrieval of Ixmebex Job files from a managed repository.</summary>
    [Serializable]
    internal class JobDataLog : DataItemLog
    {              
        /// <summary>Initialises a new instance of the <see cref="JobDataLog"/> class.</summary>
        /// <param name="repository"><see cref="IRepositoryDetails"/> reference to the managed repository.</param>
        /// <param name="receivedDataHandler">Incoming task (receive data) delegate. Defined in the <see cref="BaseSuperDelegate"/> class.</param>
        public JobDataLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler) : base(repository)
        {            
            // Only a supplied handler is subscribed to RxDataHandler, so the batches the readers
            // fire reach that handler. Items also stay in the caller's ref list either way.
            if(receivedDataHandler != null)
            {                                   
                RxDataHandler.SubscribeTo(receivedDataHandler, 0L);
            }
        }

        /// <summary>Initialises a new instance of the <see cref="JobDataLog"/> class.</summary>
        public JobDataLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran) : base(sqliteCon, sqliteTran)
        {
        }

        #region Read Data

        /// <summary>This method reads Job files from a repository</summary>
        /// <param name="sSQL">SQL string that will be used to retrieve data.</param>
        /// <param name="RetMethod">Defines how the retrieved data should be receieved by the caller. Defined in the <see cref="eDataRetrievalMethod"/> enum.</param>
        /// <param name="nBufferSize">Buffer size used when sending data.</param>
        /// <param name="RetrievedData">List of Job files placed into a logger data item as defined in the <see cref="LoggerDataItem"/> class.</param>
        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // Stays 0 when the repository type is neither SQL Server nor per-session SQLite, so
            // such repositories read nothing and report nothing.
            int nTotalSent = 0;

            // Failures are logged, not rethrown, so a caller sees a failed read only as a low
            // count plus an event log entry.
            try
            {
                // Each reader runs its own connection and result set and adds to the same ref
                // list, so results keep flowing into whatever list the caller passed.
                if(RepositoryType == eRepositoryType.SQLServer)
                {
                    nTotalSent = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
                else if(RepositoryType == eRepositoryType.SQLite)
                {
                    nTotalSent = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[JDL] Unexpected exception thrown when reading data.", 51516);
            }

            return nTotalSent;
        }
        #endregion

        #region Generate SQL Statement

        /// <summary>Generates an SQL statement based upon a set of criteria (<see cref="Sources"/>, <see cref="Parents"/>, <see cref="Associations"/>, <see cref="DataLimits"/>).</summary>
        /// <param name="Sources">Optional list of source <see cref="PhysicalObjectUID"/> UIDs to include in the generated SQL statement.</param>
        /// <param name="Parents">Optional list of Parent <see cref="ReferenceFrameUID"/> UIDs to include in the generated SQL statement.</param>
        /// <param name="Associations">Optional list of <see cref="AssociationUID"/> UIDs to include in the generated SQL statement.</param>
        /// <param name="DataLimits">A set of criteria based around time/date used to compose a WHERE clause.</param>
        /// <returns><see cref="string"/> containing a valid SQL statement.</returns>
        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            // An unknown repository type, or an exception in a builder, yields an empty string
            // rather than an exception.
            string sSQL = string.Empty;

            try
            {                
                if(RepositoryType == eRepositoryType.SQLServer)
                {
                    sSQL = GenerateTSQLStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount);
                }
                else if(RepositoryType == eRepositoryType.SQLite)
                {
                    sSQL = GenerateSQLiteStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount);
                }
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }

        /// <summary>Generates an Count SQL statement based upon a set of criteria (<see cref="Sources"/>, <see cref="Parents"/>, <see cref="Associations"/>, <see cref="DataLimits"/>).</summary>
        /// <param name="Sources">Optional list of source <see cref="PhysicalObjectUID"/> UIDs to include in the generated SQL statement.</param>
        /// <param name="Parents">Optional list of Parent <see cref="ReferenceFrameUID"/> UIDs to include in the generated SQL statement.</param>
        /// <param name="Associations">Optional list of <see cref="AssociationUID"/> UIDs to include in the generated SQL statement.</param>
        /// <param name="DataLimits">A set of criteria based around time/date used to compose a WHERE clause.</param>
        /// <returns><see cref="string"/> containing a valid SQL statement.</returns>
        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {            
            // The count builders add only the date clause: no decimation, no top-N or LIMIT, and
            // no previous or next record. The count can therefore differ from the number of rows
            // the matching select statement returns.
            string sSQL = string.Empty;

            try
            {                
                if(RepositoryType == eRepositoryType.SQLServer)
                {
                    sSQL = GenerateCountTSQLStatement(Sources, Parents, Associations, DataLimits);
                }
                else if(RepositoryType == eRepositoryType.SQLite)
                {
                    sSQL = GenerateCountSQLiteStatement(Sources, Parents, Associations, DataLimits);
                }
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }        

        #region SQL Statement Support Methods

        /// <summary>Gets a prev/post logical statement.</summary>
        /// <param name="DataLimits">A set of criteria based around time/date used to compose a WHERE clause.</param>
        /// <param name="sGreatThanOrLessThan">"Greater than" or "Less than" operator.</param>
        /// <returns><see cref="string"/> containing datetime logical statement or an empty string.</returns>
        private string GetPrePostDate(IReadDataLimits DataLimits, string sGreatThanOrLessThan)
        {            
            // Returns an empty string unless DataLimits exists, IncludePreviousRecord is set, From
            // and To differ, and From is not CommonTime.MinValue. The same test applies to both
            // the "<" and ">" calls.
            string sDate = "";

            try
            {
                if((DataLimits != null) && (DataLimits.IncludePreviousRecord) && (DataLimits.To != DataLimits.From) && (DataLimits.From != CommonTime.MinValue))
                {                    
                    // The bound is DataLimits.From for "<" and DataLimits.To otherwise, written in
                    // quotes with the format yyyyMMdd HH:mm:ss.FFF. FFF drops trailing zero digits,
                    // so a bound of 14:05:07.250 prints its time as 14:05:07.25.
                    var Bound = (sGreatThanOrLessThan == "<") ? DataLimits.From : DataLimits.To;
                    sDate = $"([TimeStamp] {sGreatThanOrLessThan} '{Bound.ToString("yyyyMMdd HH:mm:ss.FFF")}')";
                }
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sDate;            
        }

        /// <summary>Gets the pre and post record SQL for a given <see cref="IReadDataLimits"/>.</summary>
        /// <param name="DataLimits">A set of criteria based around time/date used to compose a WHERE clause.</param>
        /// <param name="sSQLPreRecord"><c>ref string</c> pre record SQL statment.</param>
        /// <param name="sSQLPostRecord"><c>ref string</c> post record SQL statment.</param>
        /// <param name="sSelectColumns">Columns to be selected.</param>
        /// <param name="sFrom">Table names sql.</param>
        /// <param name="sWherePre">Pre where clause.</param>
        /// <param name="sWherePost">Post where clause.</param>
        /// <returns><see cref="bool"/>(<see cref="true"/> = success, <see cref="false"/> = failure)</returns>
        private bool GetPreAndPostRecordTSQL(IReadDataLimits DataLimits, ref string sSQLPreRecord, ref string sSQLPostRecord, string sSelectColumns, string sFrom, string sWherePre, string sWherePost)
        {            
            // Returns false and leaves both ref strings unchanged when the range test fails or
            // neither flag is set. Callers treat false as "build the plain query".
            bool bReturn = false;

            try
            {
                // Requires a real range: From and To differ, neither is CommonTime.MinValue, and
                // From is not CommonTime.MaxValue.
                if((DataLimits != null) && (DataLimits.To != DataLimits.From) && (DataLimits.To != CommonTime.MinValue) &&
                    (DataLimits.From != CommonTime.MinValue) && (DataLimits.To != CommonTime.MinValue) && (DataLimits.From != CommonTime.MaxValue))
                {
                    // T-SQL takes "Top 1 " before the columns, SQLite takes " LIMIT 1" after the ORDER BY.
                    string sTop = RepositoryType == eRepositoryType.SQLite ? string.Empty : "Top 1 ";
                    string sLimit = RepositoryType == eRepositoryType.SQLite ? " LIMIT 1" : string.Empty;

                    if(DataLimits.IncludePreviousRecord)
                    {
                        // The TOP 1 query keeps the ORDER BY carried at the end of sWherePre.
                        // Wrapping it in a derived table lets that ordering sit inside the later
                        // UNION ALL, where T-SQL accepts an inner ORDER BY only together with TOP.
                        sSQLPreRecord = $"SELECT * FROM (SELECT {sTop}{sSelectColumns}{sFrom}{sWherePre}{sLimit}) as PreviousRecord ";
                        bReturn = true;
                    }

                    if(DataLimits.IncludePostRecord)
                    {
                        // Built like the previous record, but with sWherePost, whose ascending
                        // order makes TOP 1 the first row after the bound.
                        sSQLPostRecord = $"SELECT * FROM (SELECT {sTop}{sSelectColumns}{sFrom}{sWherePost}{sLimit}) as PostRecord ";
                        bReturn = true;
                    }
                }
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bReturn;
        }

        /// <summary>Creates a pre-where clause.</summary>
        /// <param name="WhereList">List of statements to create a where clause.</param>
        /// <param name="nWhereClauses"><c>ref int</c> total number of where clauses created.</param>
        /// <returns><see cref="string"/> pre-where clause.</returns>
        private string CreatePre(List<string> WhereList, ref int nWhereClauses)
        {
            // Builds the WHERE prefix for the previous and next queries from every clause except
            // those that mention [TimeStamp]. This drops the main range filter so the caller can
            // append its own timestamp comparison. Example: the clauses "[TimeStamp] >= ..." and
            // "X" give "WHERE (X) " with nWhereClauses set to 1.
            string sPre = "WHERE ";
            // Reset first, so a null or empty list returns the bare "WHERE " with a count of 0.
            // Callers use that count to decide whether the next comparison needs a leading AND.
            nWhereClauses = 0;

            try
            {
                if((WhereList != null) && (WhereList.Count > 0))
                {
                    bool bFirstTime = true;
                    int nByteLoops = WhereList.Count;
                    for(int nByteIndex = 0; nByteIndex < nByteLoops; nByteIndex++)
                    {
                        string sClause = WhereList[nByteIndex];

                        // The match is on the literal text "[TimeStamp]", so any clause holding
                        // that text is left out, whatever else it filters.
                        if(!sClause.Contains("[TimeStamp]"))
                        {
                            nWhereClauses++;
                            // Only the first kept clause goes without AND, which keeps the prefix
                            // valid however many clauses are skipped before it.
                            if(bFirstTime)
                            {
                                sPre += $"({sClause}) ";
                                bFirstTime = false;
                            }
                            else
                            {
                                sPre += $"AND ({sClause}) ";
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sPre;
        }

        #endregion SQL Statement Support Methods

        #region SQLServer

        /// <summary>
        /// Runs sSQL on a new SqlConnection and appends one LoggerDataItem per row to
        /// RetrievedData. Returns how many items this call added or sent.
        /// </summary>
        private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nTotalSent = 0;
            // Records how many items the caller's list already held, so they are subtracted from
            // the first batch and are never counted as read here.
            int nInitialCount = 0;

            if(RetrievedData != null)
            {
                nInitialCount = RetrievedData.Count;
            }

            try
            {
                /* Leave Connection open b4 calling ExecuteReader*/
                using(Connection = new SqlConnection(ConnectionString))
                {
                    // Stored in the inherited Command member, replacing whatever an earlier call
                    // left there.
                    Command = new SqlCommand();

                    // Create the list for notifications.
                    List<DataItemType> NotifyList = new List<DataItemType>();
                    // Tells receivers that every batch from this reader holds Job items only.
                    NotifyList.Add(DataItemType.JobData);

                    if((Connection != null) && (Command != null))
                    {
                        Command.Connection = Connection;
                        Command.CommandType = System.Data.CommandType.Text;
                        Command.CommandText = sSQL;
                        Command.CommandTimeout = 60; // The wait time for an abort is terminated.  The default is 30 seconds.

                        /* Open connection to read job data */
                        Connection.Open();
                        // The reader streams rows from the open connection until it is closed
                        // after the loop.
                        Reader = Command.ExecuteReader();

                        // With no rows, RetrievedData is not created here, so the final event
                        // below may carry a null list or the caller's untouched one.
                        if(Reader.HasRows)
                        {
                            if(RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            // Column information is fetched once before the loop and passed to
                            // every ExtractRecordsDataValue call, together with bReducedSet.
                            var returnedData = GetRetrievedDataColumnInfo();

                            while(Reader.Read())
                            {
                                try
                                {
                                    // Both times default to MinValue, so a zero tick column leaves
                                    // that time at MinValue instead of building a time from zero.
                                    InstrumentTime InstTime = InstrumentTime.MinValue;
                                    CommonTime CmnTime = CommonTime.MinValue;

                                    Int64 nInstTimeStampTicks;
                                    // Starts at 1 because older schemas have no TimeOriginatorUID
                                    // column and this default is then passed to InstrumentTime.
                                    Int64 nTimeSource = 1L;
                                    Int64 nCommonTimeStampTicks;

                                    //From schema version 2.00.00.21 of Instrument logger repository 'InstrumentTimeStamp' was added and 'TimeStampNanoSeconds' was dropped and 'CommonTimeStamp' was added and 'PtpTimeStampNanoSeconds' was dropped                                    
                                    if(RepositoryVersion.CompareVersionNumbers("2.00.00.21", this.Repository.Version.SchemaVersion) >= 0)
                                    {
                                        // The same schema version test picks which columns to read
                                        // here and which column GenerateTSQLStatement orders by,
                                        // so the two stay in step.
                                        nInstTimeStampTicks = ExtractRecordsDataValue("InstrumentTimeStampTicks", 0L, bReducedSet, returnedData);
                                        nTimeSource = ExtractRecordsDataValue("TimeOriginatorUID", 0L, bReducedSet, returnedData);
                                        nCommonTimeStampTicks = ExtractRecordsDataValue("CommonTimeStampTicks", 0L, bReducedSet, returnedData);
                                    }
                                    else
                                    {
                                        // Older schemas fill the same two variables from these
                                        // columns, and the values go to the same constructors as
                                        // the newer tick columns.
                                        nInstTimeStampTicks = ExtractRecordsDataValue("TimeStampNanoSeconds", 0L, bReducedSet, returnedData);
                                        nCommonTimeStampTicks = ExtractRecordsDataValue("PtpTimeStampNanoSeconds", 0L, bReducedSet, returnedData);
                                    }

                                    string xmldata = ExtractRecordsDataValue("JobFile", string.Empty, bReducedSet, returnedData);

                                    try
                                    {
                                        // A failure in either constructor jumps to the fallback
                                        // below. InstTime keeps any value already built, and only
                                        // CmnTime is replaced.
                                        if(nInstTimeStampTicks != 0)
                                        {
                                            InstTime = new InstrumentTime(nInstTimeStampTicks, nTimeSource);
                                        }

                                        if(nCommonTimeStampTicks != 0)
                                        {
                                            CmnTime = new CommonTime(nCommonTimeStampTicks);
                                        }
                                    }
                                    catch(Exception ex)
                                    {
                                        // The fallback builds CmnTime from the DateTime TimeStamp
                                        // column, with DateTime.MinValue as the default when that
                                        // column is absent.
                                        WindowsEvent.Log(ex, "[LOG]:[HOL] Unexpected exception thrown when creating timestamp from ticks count (2).", 51508);

                                        //use 'backup' time stamp
                                        CmnTime = new CommonTime(ExtractRecordsDataValue("TimeStamp", DateTime.MinValue, bReducedSet, returnedData));
                                    }

                                    /* Creating Job Data */
                                    JobData job = new JobData(new DataObjectUID(), InstTime, xmldata);
                                    // The row's own identifier is not read. Every item gets a
                                    // newly created DataObjectUID, and its common time travels
                                    // beside the JobData in the LoggerDataItem.
                                    RetrievedData.Add(new LoggerDataItem(job, CmnTime));
                                }
                                catch(Exception ex)
                                {
                                    // A row that fails to convert is logged and skipped, and
                                    // reading carries on with the next row.
                                    WindowsEvent.Log(ex, "[LOG]:[JDL] Unexpected exception thrown when extracting obs data.", 51515);
                                }

                                //Send Data when the buffer is full.
                                if((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    // Fires a batch that is not final when the list holds exactly
                                    // nBufferSize items. Example: with nBufferSize 100, an empty
                                    // starting list and 250 rows, batches fire at 100 and 200, and
                                    // 50 remain for the final event. Because the test is equality,
                                    // a list that already holds more than nBufferSize items, or an
                                    // nBufferSize of zero or less, never triggers a batch.
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, NotifyList, false));
                                    // On the first batch this subtracts the caller's existing
                                    // items. nInitialCount is then zeroed, because the new list
                                    // starts empty.
                                    nTotalSent += (RetrievedData.Count - nInitialCount);
                                    // Replaces the list rather than clearing it, so the receiver
                                    // keeps the items it was handed.
                                    RetrievedData = new List<ILoggerDataItem>();
                                    nInitialCount = 0;
                                }
                            }
                        }
                        // The reader is closed before the final event and the connection close.
                        Reader.Close();
                    }

                    //Data send event - the last flag indicates that there are no more data to follow.
                    if(RxDataHandler != null)
                    {
                        // Only the last repository sends the closing event with last set to true.
                        // For other repositories the remaining items stay in the ref list, and the
                        // caller gets them back there.
                        if(bLastRepository)
                        {
                            // The final list may be null or empty when no rows were read, or a
                            // partial batch smaller than nBufferSize.
                            RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, NotifyList, true));
                        }

                        if(RetrievedData != null)
                        {
                            // Leftover items are counted whether or not the final event fired.
                            nTotalSent += (RetrievedData.Count - nInitialCount);
                        }
                    }

                    // The using block would dispose the connection anyway. This closes it before
                    // the block ends.
                    Connection.Close();
                }
            }
            catch(Exception ex)
            {
                // A connection or query failure ends the whole read. Batches already fired stay
                // counted in nTotalSent, which is still returned.
                WindowsEvent.Log(ex, "[LOG]:[JDL] Unexpected exception thrown when reading data.", 51516);
            }            

            return nTotalSent;
        }

        /// <summary>Generates an SQL statement based upon a set of source <see cref="PhysicalObjectUID"/> UIDs in T-SQL formatted for Microsoft SQL Server.</summary>
        /// <param name="Sources">Optional list of source <see cref="PhysicalObjectUID"/> UIDs to include in the generated SQL statement.</param>
        /// <param name="Parents">Optional list of Parent <see cref="ReferenceFrameUID"/> UIDs to include in the generated SQL statement.</param>
        /// <param name="Associations">Optional list of <see cref="AssociationUID"/> UIDs to include in the generated SQL statement.</param>
        /// <param name="DataLimits">A set of criteria based around time/date used to compose a WHERE clause.</param>
        /// <returns><see cref="string"/> containing a valid SQL statement.</returns>
        private string GenerateTSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {            
            // Builds "SET NOCOUNT ON SELECT TOP n columns FROM Job WHERE ... ORDER BY ...". When
            // previous or next records are requested, TOP 1 queries for the row before and after
            // the range are joined to the main select with UNION ALL.
            string sSQL = string.Empty;

            try
            {
                List<string> WhereList = new List<string>();

                // In T-SQL the row limit goes straight after SELECT, so it is placed ahead of the
                // column list.
                string sTopN = GetTopN(DataLimits);
                // Stops SQL Server from sending row-count messages ahead of the result set.
                string sNoCountSQL = "SET NOCOUNT ON ";
                string sSelect_Columns_SQL = GetSelectedColumnsSQL(DataLimits);
                string sSQLSelect = $"SELECT {sTopN}{sSelect_Columns_SQL}";

                string sFrom = "FROM Job ";

                // The date clause goes into WhereList and later into the main WHERE. CreatePre
                // leaves it out of the previous and next queries by its [TimeStamp] text.
                string sWhereDateClause = GenerateTSQLWhereDateClause(DataLimits, "", false);
                AddWhereClauseToList(ref WhereList, sWhereDateClause);

                // "<" finds the record before the bound, and ">" finds the record after it.
                string sPreRecordDate = GetPrePostDate(DataLimits, "<");
                string sPostRecordDate = GetPrePostDate(DataLimits, ">");

                // AddWhereClauseToList receives the decimation text whether or not GetDecimation
                // produced one.
                string sDecimationClause = GetDecimation(DataLimits);
                AddWhereClauseToList(ref WhereList, sDecimationClause);

                // The main WHERE is built from every clause in WhereList, date and decimation
                // together.
                string sWhere = GetWhereClauseFromList(WhereList);
                // Both defaults stay as the bare "WHERE " when no previous or next record is
                // wanted. GetPreAndPostRecordTSQL then builds nothing from them.
                string sWherePre = "WHERE ";
                string sWherePost = "WHERE ";

                if((WhereList.Count > 0) && (DataLimits != null))
                {                    
                    if(DataLimits.IncludePreviousRecord || DataLimits.IncludePostRecord)
                    {
                        int nWhereClauses = 0;
                        sWherePre = CreatePre(WhereList, ref nWhereClauses);

                        // Orders by CommonTimeStampTicks or TimeStampNanoSeconds, using the same
                        // schema test as the reader, so TOP 1 picks the nearest row by the column
                        // that schema stores.
                        string sTimeStampColumn = RepositoryVersion.CompareVersionNumbers("2.00.00.21", this.Repository.Version.SchemaVersion) >= 0 ? "[CommonTimeStampTicks]" : "[TimeStampNanoSeconds]";

                        if(DataLimits.IncludePostRecord)
                        {
                            // The post clause copies the shared prefix before the pre clause gets
                            // its own suffix below. Reversing these two blocks would carry the
                            // DESC suffix into the post query.
                            sWherePost = sWherePre;

                            if(nWhereClauses > 0)
                            {
                                // Example: with a decimation clause D and the date clause in
                                // WhereList, this gives "WHERE (D) AND (([TimeStamp] > '...'))
                                // ORDER BY [CommonTimeStampTicks] ASC". Ascending order makes TOP
                                // 1 the earliest row after the bound.
                                sWherePost = $"{sWherePost}AND ({sPostRecordDate}) ORDER BY {sTimeStampColumn} ASC";
                            }
                            else
                            {
                                sWherePost = $"{sWherePost}({sPostRecordDate}) ORDER BY {sTimeStampColumn} ASC";
                            }
                        }

                        if(DataLimits.IncludePreviousRecord)
                        {
                            if(nWhereClauses > 0)
                            {
                                // Descending order makes TOP 1 the latest row before the bound.
                                sWherePre = $"{sWherePre}AND ({sPreRecordDate}) ORDER BY {sTimeStampColumn} DESC";
                            }
                            else
                            {
                                sWherePre = $"{sWherePre}({sPreRecordDate}) ORDER BY {sTimeStampColumn} DESC";
                            }
                        }
                    }
                }

                string sOrderBy = GetOrderBySQL(DataLimits, "");

                string sSQLPreRecord = string.Empty;
                string sSQLPostRecord = string.Empty;
                // Returns false when the range test fails. The plain query below is then used even
                // if the flags are set.
                bool bPrePostRecord = GetPreAndPostRecordTSQL(DataLimits, ref sSQLPreRecord, ref sSQLPostRecord, sSelect_Columns_SQL, sFrom, sWherePre, sWherePost);

                // The plain query is used when neither flag is set or no previous or next query
                // was built.
                if(!((DataLimits.IncludePreviousRecord || DataLimits.IncludePostRecord) && (bPrePostRecord)))
                {
                    sSQL = $"{sNoCountSQL}{sSQLSelect}{sFrom}{sWhere}{sOrderBy}";
                }
                else
                {
                    // The main select keeps its TOP n. The ORDER BY added at the end then sorts
                    // the whole union, not just this part.
                    sSQL = $"{sSQLSelect}{sFrom}{sWhere}";

                    if(DataLimits.IncludePreviousRecord)
                    {
                        // The previous record goes first in the union, and the post record is
                        // appended after the main select.
                        sSQL = $"{sSQLPreRecord} UNION ALL {sSQL}";
                    }

                    if(DataLimits.IncludePostRecord)
                    {
                        sSQL = $"{sSQL} UNION ALL {sSQLPostRecord}";
                    }
                    // NOCOUNT is placed once, at the very start of the combined statement.
                    sSQL = $"{sNoCountSQL}{sSQL}{sOrderBy}";
                }
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }

        /// <summary>Generates an count SQL statement based upon a set of source <see cref="PhysicalObjectUID"/> UIDs in T-SQL formatted for Microsoft SQL Server.</summary>
        /// <param name="Sources">Optional list of source <see cref="PhysicalObjectUID"/> UIDs to include in the generated SQL statement.</param>
        /// <param name="Parents">Optional list of Parent <see cref="ReferenceFrameUID"/> UIDs to include in the generated SQL statement.</param>
        /// <param name="Associations">Optional list of <see cref="AssociationUID"/> UIDs to include in the generated SQL statement.</param>
        /// <param name="DataLimits">A set of criteria based around time/date used to compose a WHERE clause.</param>
        /// <returns><see cref="string"/> containing a valid count SQL statement.</returns>
        private string GenerateCountTSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {            
            // Builds "SELECT COUNT(*) FROM Job" with only the T-SQL date clause as its WHERE.
            string sSQL = string.Empty;

            try
            {
                List<string> WhereList = new List<string>();
                
                string sFrom = "FROM Job ";
                string sWhereDateClause = GenerateTSQLWhereDateClause(DataLimits, "", false);
                AddWhereClauseToList(ref WhereList, sWhereDateClause);
                string sWhere = GetWhereClauseFromList(WhereList);
                string sCountClause = "SELECT COUNT(*) ";

                sSQL = $"{sCountClause}{sFrom}{sWhere}";
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }

        /// <summary>Writes the Job files held in a data table to a logger repository.</summary>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            // Inserts each JobData in bucket.DataBuffer with one parameterised command on
            // SQLiteCon under SQLiteTrans, both supplied by the second constructor. The
            // transaction is not committed here.
            bool bRet = false;
            try
            {
                // The bucket's row count is kept so it can be compared with the rows actually
                // inserted.
                int nTotalSent = bucket.RowCount;
                int nDataInserted = 0;

                //Wait for commit to say all have been inserted
                CommitCompletionEvent = new ManualResetEvent(false);
                // Con_Commit is attached to the connection's Commit event. It runs against
                // CommitCompletionEvent and the two commit fields set next.
                SQLiteCon.Commit += Con_Commit;

                // These values are set for Con_Commit before any row is inserted, so they are
                // ready when the transaction commits.
                m_sCommitCaller = "Job";
                m_nCommitHandled = 0;

                using(SQLiteCommand cmd = new SQLiteCommand(SQLiteCon))
                {
                    // The parameters are created once and added to the command. The loop then only
                    // replaces their values, so each row reuses the same prepared text.
                    var tsParam = CreateSQLiteParamWithValues(cmd, "@TimeStamp", DbType.DateTime2, false);
                    var instTimeTicksParam = CreateSQLiteParamWithValues(cmd, "@TimeStampNanoSeconds", DbType.Int64, false);
                    var cmnTimeTicksParam = CreateSQLiteParamWithValues(cmd, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
                    var jobXMLDataParam = CreateSQLiteParamWithValues(cmd, "@JobFile", DbType.String, false);

                    cmd.CommandText = "INSERT INTO Job (TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, JobFile) VALUES (@TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @JobFile);";
                    // Every insert joins SQLiteTrans, so the rows become permanent only when that
                    // transaction commits.
                    cmd.Transaction = SQLiteTrans;
                    cmd.Parameters.Add(tsParam);
                    cmd.Parameters.Add(instTimeTicksParam);
                    cmd.Parameters.Add(cmnTimeTicksParam);
                    cmd.Parameters.Add(jobXMLDataParam);

                    // The foreach casts each buffer item to JobData. Any other item type throws
                    // InvalidCastException, which the general catch rethrows.
                    foreach(JobData jData in bucket.DataBuffer)
                    {                        
                        // The JobData time stamp's ticks are stored in TimeStampNanoSeconds, and
                        // the job string goes into JobFile.
                        instTimeTicksParam.Value = jData.TimeStamp.Ticks;
                        jobXMLDataParam.Value = jData.JobXML;

                        // ExecuteNonQuery returns the rows affected, one for each successful
                        // insert. The running total is checked against the bucket size afterwards.
                        nDataInserted += cmd.ExecuteNonQuery();
                    }

                    // True here means the loop finished, not that every row was inserted. The
                    // mismatch check below only warns.
                    bRet = true;
                }

                // Example: a bucket of 10 rows with 9 inserted logs "Inserted 9 Job files, when
                // the bucket contained 10", and the method still returns true.
                if(nTotalSent != nDataInserted)
                {
                    var sMessage = $"Inserted {nDataInserted} Job files, when the bucket contained {nTotalSent}";
                    Trace.WriteLine(sMessage);
                    WindowsEvent.Log(sMessage, EventLogEntryType.Warning);
                }
            }
            catch(SQLiteException sqlEx)
            {
                // SQLite errors are logged and not rethrown. The method returns bRet, which is
                // still false if the failure came during the loop.
                WindowsEvent.Log(sqlEx, "[LOG]:[WD] SQLiteException ???", 51342);
            }
            catch(Exception ex)
            {
                // Any other exception is traced and passed on to the caller.
                bRet = false;
                Trace.WriteLine(ex.ToString());
                throw ex;
            }

            return bRet;
        }
        #endregion

        #region SQLite

        /// <summary>Reads a dataset from a SQLite connection.</summary>
        /// <param name="sSQL">T-SQL string to extract desired data.</param>
        /// <param name="RetMethod">Method of data extraction.</param>
        /// <param name="nBufferSize">Number of data items read from SQL before sending (or until the end of the dataset).</param>
        /// <param name="RetrievedData"><see cref="List{T}"/> of <see cref="ILoggerDataItem"/> data retrieved from the repository.</param>
        /// <returns><see cref="int"/> number of data items sent.</returns>
        private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {            
            // Works like ReadSQLServerData: the same row conversion, the same buffered sends, and
            // the same counting with nInitialCount. The difference is that it reads from a
            // read-only SQLite connection.
            int nTotalSent = 0;
            int nInitialCount = 0;

            if(RetrievedData != null)
            {
                nInitialCount = RetrievedData.Count;
            }            

            try
            {
                // The read-only connection is stored in the inherited SQLiteCon member and
                // disposed when the using block ends.
                using(SQLiteCon = GetConnection(this.Repository, true, SQLiteDatabaseOptions.fReadOnly))
                {
                    // The command comes from the connection, so it needs no separate connection
                    // assignment.
                    SQLiteCmd = SQLiteCon.CreateCommand();

                    // Create the list for notifications.
                    List<DataItemType> NotifyList = new List<DataItemType>();
                    NotifyList.Add(DataItemType.JobData);

                    if((SQLiteCon != null) && (SQLiteCmd != null))
                    {
                        SQLiteCmd.CommandType = System.Data.CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;

                        // No command timeout is set on this path, unlike the 60 seconds used for
                        // SQL Server.
                        SQLiteReader = SQLiteCmd.ExecuteReader();

                        // With no rows, RetrievedData is not created, so the final event may carry
                        // a null list or the caller's untouched one.
                        if(SQLiteReader.HasRows)
                        {
                            if(RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            var returnedData = GetRetrievedSQLiteDataColumnInfo();

                            while(SQLiteReader.Read())
                            {
                                try
                                {
                                    InstrumentTime InstTime = InstrumentTime.MinValue;
                                    CommonTime CmnTime = CommonTime.MinValue;

                                    // This path has no schema version test: the SQLite Job table
                                    // keeps the instrument ticks in TimeStampNanoSeconds and the
                                    // record time in TimeStamp, and has no originator column, so
                                    // that defaults to 0.
                                    Int64 nInstTimeStampTicks = ExtractSQLiteRecordsDataValue("TimeStampNanoSeconds", 0L, bReducedSet, returnedData);
                                    Int64 nTimeSource = ExtractSQLiteRecordsDataValue("TimeOriginatorUID", 0L, bReducedSet, returnedData);
                                    Int64 nCommonTimeStampTicks = ExtractSQLiteRecordsDataValue("TimeStamp", DateTime.MinValue, bReducedSet, returnedData).Ticks;
                                    string xmldata = ExtractSQLiteRecordsDataValue("JobFile", string.Empty, bReducedSet, returnedData);

                                    try
                                    {
                                        // Zero ticks leave the time at MinValue. A constructor
                                        // failure falls back to the TimeStamp column below.
                                        if(nInstTimeStampTicks != 0)
                                        {
                                            InstTime = new InstrumentTime(nInstTimeStampTicks, nTimeSource);
                                        }

                                        if(nCommonTimeStampTicks != 0)
                                        {
                                            CmnTime = new CommonTime(nCommonTimeStampTicks);
                                        }
                                    }
                                    catch(Exception ex)
                                    {
                                        WindowsEvent.Log(ex, "[LOG]:[HOL] Unexpected exception thrown when creating timestamp from ticks count (2).", 51508);

                                        //use 'backup' time stamp
                                        CmnTime = new CommonTime(ExtractSQLiteRecordsDataValue("TimeStamp", DateTime.MinValue, bReducedSet, returnedData));
                                    }

                                    /* Creating Job Data */
                                    JobData job = new JobData(new DataObjectUID(), InstTime, xmldata);
                                    // As on the SQL Server path, each item gets a newly created
                                    // DataObjectUID and carries its common time beside the
                                    // JobData.
                                    RetrievedData.Add(new LoggerDataItem(job, CmnTime));
                                }
                                catch(Exception ex)
                                {
                                    // A row that fails to convert is logged and skipped, and the
                                    // loop carries on.
                                    WindowsEvent.Log(ex, "[LOG]:[JDL] Unexpected exception thrown when extracting obs data.", 51515);
                                }

                                //Send Data when the buffer is full.
                                if((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    // Fires when the list holds exactly nBufferSize items and then
                                    // starts a new list, following the same batching rule as
                                    // ReadSQLServerData.
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, NotifyList, false));
                                    nTotalSent += (RetrievedData.Count - nInitialCount);
                                    RetrievedData = new List<ILoggerDataItem>();
                                    nInitialCount = 0;
                                }
                            }
                        }
                        // The reader is closed before the final event is sent.
                        SQLiteReader.Close();
                    }

                    //Data send event - the last flag indicates that there are no more data to follow.
                    if(RxDataHandler != null)
                    {
                        if(bLastRepository)
                        {
                            // Only the last repository marks its event as final. Otherwise the
                            // remaining items stay in the ref list for the caller.
                            RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, NotifyList, true));
                        }

                        if(RetrievedData != null)
                        {
                            // Leftover items are counted whether or not the final event fired.
                            nTotalSent += (RetrievedData.Count - nInitialCount);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // A failure to open or query the file ends the read, and the count reached so far
                // is returned.
                WindowsEvent.Log(ex, "[LOG]:[JDL] Unexpected exception thrown when reading data.", 51516);
            }

            return nTotalSent;
        }

        /// <summary>Generates an SQL statement based upon a set of source <see cref="PhysicalObjectUID"/> UIDs formatted for a SQLite Server Session file.</summary>
        /// <param name="Sources">Optional list of source <see cref="PhysicalObjectUID"/> UIDs to include in the generated SQL statement.</param>
        /// <param name="Parents">Optional list of Parent <see cref="ReferenceFrameUID"/> UIDs to include in the generated SQL statement.</param>
        /// <param name="Associations">Optional list of <see cref="AssociationUID"/> UIDs to include in the generated SQL statement.</param>
        /// <param name="DataLimits">A set of criteria based around time/date used to compose a WHERE clause.</param>
        /// <returns><see cref="string"/> containing a valid SQL statement.</returns>
        private string GenerateSQLiteStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {            
            // Builds the SQLite form of the select. There is no NOCOUNT prefix, the limit from
            // GetLIMIT is appended after ORDER BY, and the previous and next queries always order
            // by [TimeStampNanoSeconds].
            string sSQL = string.Empty;

            try
            {
                List<string> WhereList = new List<string>();

                // The limit text is placed at the very end of the statement, because SQLite takes
                // its row limit after ORDER BY rather than after SELECT.
                string sTopN = GetLIMIT(DataLimits);
                string sSelect_Columns_SQL = GetSelectedColumnsSQL(DataLimits);
                string sSQLSelect = $"SELECT {sSelect_Columns_SQL}";
                
                string sFrom = "FROM Job ";

                // The date clause comes from GenerateSQLiteWhereDateClause.
                string sWhereDateClause = GenerateSQLiteWhereDateClause(DataLimits, "");
                AddWhereClauseToList(ref WhereList, sWhereDateClause);

                string sPreRecordDate = GetPrePostDate(DataLimits, "<");
                string sPostRecordDate = GetPrePostDate(DataLimits, ">");

                string sDecimationClause = GetDecimation(DataLimits);
                AddWhereClauseToList(ref WhereList, sDecimationClause);

                string sWhere = GetWhereClauseFromList(WhereList);
                string sWherePre = "WHERE ";
                string sWherePost = "WHERE ";

                // Previous and next clauses are built only when WhereList has at least one entry,
                // just as in the T-SQL builder.
                if((WhereList.Count > 0) && (DataLimits != null))
                {
                    if(DataLimits.IncludePreviousRecord || DataLimits.IncludePostRecord)
                    {
                        int nWhereClauses = 0;
                        sWherePre = CreatePre(WhereList, ref nWhereClauses);
                        if(DataLimits.IncludePostRecord)
                        {
                            // The post clause copies the shared prefix before the pre clause is
                            // extended, so neither clause picks up the other's ordering.
                            sWherePost = sWherePre;

                            if(nWhereClauses > 0)
                            {
                                // Example: with only the date clause in WhereList, nWhereClauses
                                // is 0, so the post clause becomes "WHERE (([TimeStamp] > '...'))
                                // ORDER BY [TimeStampNanoSeconds] ASC".
                                sWherePost = $"{sWherePost}AND ({sPostRecordDate}) ORDER BY [TimeStampNanoSeconds] ASC";
                            }
                            else
                            {
                                sWherePost = $"{sWherePost}({sPostRecordDate}) ORDER BY [TimeStampNanoSeconds] ASC";
                            }
                        }

                        if(DataLimits.IncludePreviousRecord)
                        {
                            if(nWhereClauses > 0)
                            {
                                // Descending order puts the latest row before the bound at the top
                                // of the result.
                                sWherePre = $"{sWherePre}AND ({sPreRecordDate}) ORDER BY [TimeStampNanoSeconds] DESC";
                            }
                            else
                            {
                                sWherePre = $"{sWherePre}({sPreRecordDate}) ORDER BY [TimeStampNanoSeconds] DESC";
                            }
                        }
                    }
                }

                string sOrderBy = GetOrderBySQL(DataLimits, "");

                string sSQLPreRecord = string.Empty;
                string sSQLPostRecord = string.Empty;
                // This uses the same helper as T-SQL, which builds the previous and next queries
                // in the LIMIT 1 derived-table form for SQLite.
                bool bPrePostRecord = GetPreAndPostRecordTSQL(DataLimits, ref sSQLPreRecord, ref sSQLPostRecord, sSelect_Columns_SQL, sFrom, sWherePre, sWherePost);

                if(!((DataLimits.IncludePreviousRecord || DataLimits.IncludePostRecord) && (bPrePostRecord)))
                {
                    // Without previous or next records, the limit caps only the main select's
                    // rows.
                    sSQL = $"{sSQLSelect}{sFrom}{sWhere}{sOrderBy} {sTopN}";
                }
                else
                {
                    // The main select's limit is applied after the union, not inside it.
                    sSQL = $"{sSQLSelect}{sFrom}{sWhere}";

                    if(DataLimits.IncludePreviousRecord)
                    {
                        sSQL = $"{sSQLPreRecord} UNION ALL {sSQL}";
                    }

                    if(DataLimits.IncludePostRecord)
                    {
                        sSQL = $"{sSQL} UNION ALL {sSQLPostRecord}";
                    }

                    // After a compound select, SQLite applies ORDER BY and the limit to the whole
                    // union. The previous and next rows therefore count toward the limit.
                    sSQL = $"{sSQL}{sOrderBy} {sTopN}";
                }
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }

        /// <summary>Generates an count SQL statement based upon a set of source <see cref="PhysicalObjectUID"/> UIDs formatted for a SQLite Server Session file.</summary>
        /// <param name="Sources">Optional list of source <see cref="PhysicalObjectUID"/> UIDs to include in the generated SQL statement.</param>
        /// <param name="Parents">Optional list of Parent <see cref="ReferenceFrameUID"/> UIDs to include in the generated SQL statement.</param>
        /// <param name="Associations">Optional list of <see cref="AssociationUID"/> UIDs to include in the generated SQL statement.</param>
        /// <param name="DataLimits">A set of criteria based around time/date used to compose a WHERE clause.</param>
        /// <returns><see cref="string"/> containing a valid count SQL statement.</returns>
        private string GenerateCountSQLiteStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {            
            // Builds "SELECT COUNT(*) FROM Job" with only a date clause, and no limit or ordering.
            string sSQL = string.Empty;

            try
            {
                List<string> WhereList = new List<string>();
                string sCountClause = "SELECT COUNT(*) ";
                string sFrom = "FROM Job ";

                // The date clause here comes from GenerateSQLiteWhereDateClause, as in
                // GenerateSQLiteStatement.
                string sWhereDateClause = GenerateSQLiteWhereDateClause(DataLimits, "");
                AddWhereClauseToList(ref WhereList, sWhereDateClause);
                string sWhere = GetWhereClauseFromList(WhereList);

                sSQL = $"{sCountClause}{sFrom}{sWhere}";
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }

        #endregion
        #endregion
    }
}
