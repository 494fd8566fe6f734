/*Common is used for SQLServerDataItemLog and SQLiteDataItemLog.We are using common functions of both*/
using System;
using System.Collections.Generic;
using System.Text;
using Ixmebex.Observations;
using Ixmebex.UID;
using System.Data.SqlClient;
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using System.Data.SQLite;
using Ixmebex.AlarmModel;
using System.Threading;
using System.Diagnostics;

namespace Ixmebex.NLogger.Repository
{
    #region Data Item Log
    [Serializable]
    internal class DataItemLog
    {
        #region Data members

        /// <summary>
        /// Every statement generator copies DataLimits.SchemaVersion into this field, and the
        /// repository constructor gives it its starting value. The column, ordering and timestamp
        /// choices compare Repository.Version.SchemaVersion instead, so a change to this field
        /// alone does not change the SQL that is produced.
        /// </summary>
        private string m_SchemaVersion;
        /// <summary>
        /// Copied from the repository when the object is built. ReadSQLServerDataCount and
        /// ReadSQLiteDataCount each open a new SqlConnection from it on every call. The SQLite
        /// constructor leaves it null.
        /// </summary>
        private String m_ConnectionString;
        #region TSQL members

        /// <summary>
        /// Connection shared by the two count readers. Each call creates it, opens it, then closes
        /// it and sets it back to null, so it only holds a value while a count query is running.
        /// </summary>
        private SqlConnection m_SqlCon;
        private SqlCommand m_Cmd;
        /// <summary>
        /// Every ExtractRecordsDataValue overload, every ExtractNullable* method and
        /// ExtractRecordsDataItem read the current row of this reader. Nothing in this class
        /// assigns it, so the code that runs the query must set it through the Reader property and
        /// move it onto a row before any extraction.
        /// </summary>
        private SqlDataReader m_rdr;
        
        #endregion

        #region SQLite members
        /// <summary>
        /// Set by the second constructor or through SQLiteCon. GetConnection returns a connection
        /// but never stores it here.
        /// </summary>
        private System.Data.SQLite.SQLiteConnection m_SQLiteCon;
        private System.Data.SQLite.SQLiteTransaction m_SQLiteTransaction;
        private System.Data.SQLite.SQLiteCommand m_SQLiteCmd;
        /// <summary>
        /// The ExtractSQLite* methods read the current row of this reader by column ordinal. It has
        /// to be on a row before they run, because GetOrdinal and the typed getters read from the
        /// current position.
        /// </summary>
        private System.Data.SQLite.SQLiteDataReader m_SQLiteRdr;
        /// <summary>
        /// Flag to ensure we don't try to close NLogger until after the commit is completed
        /// </summary>
        private ManualResetEvent m_CommitCompletionEvent;
       /// <summary>
       /// Con_Commit adds one to this count on every call and writes it to the trace output.
       /// Nothing in this class resets it, so it counts every commit seen over the life of the
       /// instance.
       /// </summary>
       public int m_nCommitHandled=0;
       /// <summary>
       /// Label that Con_Commit writes into its trace line. It is an empty string unless a caller
       /// sets it.
       /// </summary>
       public string m_sCommitCaller ="";
        #endregion
        /// <summary>
        /// Decides which dialect ReadDataCount, GenerateSQLStatement and GenerateCountSQLStatement
        /// use. Any value other than SQLSERVERTSQL or SQLITE matches neither branch, so those
        /// methods return 0 or an empty string without logging anything.
        /// </summary>
        private eRepositoryType m_RepositoryType;
        /// <summary>
        /// Supplies the schema version that GetOrderBySQL, GetSelectedColumnsSQL and
        /// ExtractRecordsDataItem compare against. It stays null after the SQLite constructor, and
        /// then those methods throw a NullReferenceException that their own catch blocks, or their
        /// callers' catch blocks, log.
        /// </summary>
        private IRepositoryDetails m_Repository;
        /// <summary>
        /// RaiseBoundsCheckAlarm uses this alarm manager. While it is null no alarm is raised and
        /// bucket.BoundsCheckAlarm stays null, so every later failing check tries again.
        /// </summary>
        private IAlarmsAndEvents m_AlarmEventMgrs;
        
        #endregion

        #region Delegates

        /// <summary>
        /// Marked NonSerialized, so a deserialized instance has a null handler. The SQLite
        /// constructor also leaves it null, and RxDataHandler then returns null.
        /// </summary>
        [NonSerialized]
        public SuperDelegate m_RxDataHandler;

        #endregion

        #region Constructors
        /// <summary>
        /// Takes the connection string and repository type from the repository so the dispatch
        /// methods can pick a dialect, creates the receive handler and sets SchemaVersion to its
        /// starting value. A null repository throws at the first property read, and no object is
        /// built.
        /// </summary>
        public DataItemLog(IRepositoryDetails repository)
        {
            this.Repository = repository;

            this.ConnectionString = repository.ConnectionString;                    
            this.RepositoryType = repository.RepositoryType;

            this.m_RxDataHandler = new SuperDelegate("m_RxDataHandler");
            this.SchemaVersion = "1.00.00.01";
        }

        

        /// <summary>
        /// For a caller that already holds a SQLite connection and transaction. It fixes
        /// RepositoryType to SQLITE but leaves Repository, ConnectionString, SchemaVersion and the
        /// receive handler unset. Any path that reads Repository.Version, such as ordering, column
        /// selection or row extraction, therefore fails on an object built this way.
        /// </summary>
        public DataItemLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTrans)
        {
            SQLiteCon = sqliteCon;
            this.SQLiteTrans = sqliteTrans;
            this.RepositoryType = eRepositoryType.SQLite;
        }

        #endregion

        #region Read Data

        /// <summary>
        /// Returns all matching records in databuffer based on a SQL statement string
        /// </summary>
        /// <param name="sSQL"></param>
        /// <param name="RetMethod"></param>
        /// <param name="nBufferSize"></param>
        /// <param name="bLastRepository"></param>
        /// <param name="bReducedSet"></param>
        /// <param name="databuffer"></param>
        /// <returns></returns>
        public virtual int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> databuffer)
        {            
            // The base version returns 0 and leaves databuffer unchanged. Rows only come back if a
            // derived class overrides this method.
            return 0;
        }

        /// <summary>
        /// Returns the count of records held in the repository attached to this DataItemLog object.
        /// based on a SQL statement string.
        /// </summary>
        /// <param name="sSQL"></param>
        /// <returns></returns>
        public int ReadDataCount(string sSQL)
        {
            // Stays 0 for an unknown repository type and when the chosen reader fails inside its
            // own try, so the result alone does not separate an empty table from an error.
            int nRecordCount = 0;

            try
            {
                // Each branch opens and closes its own connection from ConnectionString, so no
                // connection has to be open before this call.
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    nRecordCount = ReadSQLServerDataCount(sSQL);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    nRecordCount = ReadSQLiteDataCount(sSQL);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "LOG]:[DIL] Unexpected exception thrown when reading data count (2).", 51468);
            }

            return nRecordCount;
        }

        /// <summary>
        /// Called in order to generate an appropriate SQL statement based on the repository type.
        /// </summary>
        /// <param name="sTable"></param>
        /// <param name="Sources"></param>
        /// <param name="Parents"></param>
        /// <param name="Associations"></param>
        /// <param name="DataLimits"></param>
        /// <returns></returns>
        public string GenerateSQLStatement(string sTable, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeRecordCount)
        {
            string sSQL = string.Empty;

            try
            {
                // Both generators build the same WHERE fragments from the same helpers. The T-SQL
                // form puts SET NOCOUNT ON and TOP n in front, and the SQLite form adds LIMIT n
                // after ORDER BY.
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    sSQL = GenerateTSQLStatement(sTable, Sources, Parents, Associations, DataLimits, CumulativeRecordCount);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    sSQL = GenerateSQLiteSQLStatement(sTable, Sources, Parents, Associations, DataLimits, CumulativeRecordCount);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[DI] Unexpected exception thrown when calling DataItems GenerateSQLStatement.", 51780);
            }

            // Empty when the repository type is neither dialect or when generation failed. Check
            // for an empty string before running the query.
            return sSQL;
        }

        public virtual string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeRecordCount)
        {
            // The version without a table name returns an empty string here. Through a base
            // reference it gives no statement unless a derived class overrides it.
            return "";
        }

        /// <summary>
        /// Called in order to generate an appropriate count SQL statement based on the repository type.
        /// </summary>
        /// <param name="sTable"></param>
        /// <param name="Sources"></param>
        /// <param name="Parents"></param>
        /// <param name="Associations"></param>
        /// <param name="DataLimits"></param>
        /// <returns></returns>
        public string GenerateCountSQLStatement(string sTable, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            string sSQL = string.Empty;

            try
            {
                // Count statements leave out TopN, ORDER BY and decimation, so the count covers
                // every row that matches the filters, not the capped or sampled set that the read
                // statement returns.
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    sSQL = GenerateCountTSQLStatement(sTable, Sources, Parents, Associations, DataLimits);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    sSQL = GenerateCountSQLiteSQLStatement(sTable, Sources, Parents, Associations, DataLimits);
                }                
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }

        /// <summary>
        /// Adds the SourceUIDType and ParentUIDType filters to the count. Each type list is
        /// optional, and a null or empty list adds no condition.
        /// </summary>
        public string GenerateCountSQLStatement(string sTable, List<PhysicalObjectUID> Sources, List<int> SourceTypes, List<ReferenceFrameUID> Parents, List<int> ParentTypes,
                                                List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            string sSQL = string.Empty;

            try
            {
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    // Passes the type lists through with the UID lists. Each non-empty one becomes
                    // its own AND group, so a row must match a listed source UID and also a listed
                    // source type.
                    sSQL = GenerateCountTSQLStatement(sTable, Sources, SourceTypes, Parents, ParentTypes, Associations, DataLimits);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    sSQL = GenerateCountSQLiteSQLStatement(sTable, Sources, SourceTypes, Parents, ParentTypes, Associations, DataLimits);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }

        public virtual string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            // Returns an empty string in this base class, in the same way as the read version
            // above.
            return "";
        }

        /// <summary>
        /// If is a device stream but need to get the right relayer from the devices dictionary
        /// </summary>
        /// <param name="timestampnanosec"></param>
        /// <param name="devices"></param>
        /// <returns></returns>
        protected PhysicalObjectUID GetSelectedDevice(long timestampnanosec, Dictionary<long, PhysicalObjectUID> devices)
        {
            // Scans the entries in enumeration order and keeps the value of each key strictly
            // below timestampnanosec, stopping at the first key at or above it. Example: keys 100,
            // 200 and 300 mapped to A, B and C with a timestamp of 250 give B. A timestamp of 200
            // gives A, because an equal key stops the scan. A timestamp of 50 or a null dictionary
            // gives null. The result is only right if the dictionary enumerates its keys in
            // ascending order.
            PhysicalObjectUID relayer = null;

            try
            {

                if (devices != null)
                {
                    foreach (KeyValuePair<long, PhysicalObjectUID> device in devices)
                    {
                        long datetime = device.Key;
                        if (timestampnanosec <= datetime)
                        {
                            break;
                        }
                        else
                        {
                            relayer = device.Value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return relayer;
        }

        /// <summary>
        /// Sets the data item to its default values.
        /// </summary>
        /// <param name="di"></param>
        protected void SetDataItemDefaults(DataItem di)
        {
            // Clears every field the extraction methods fill. A DataItem used for several rows
            // then never carries a UID, name or timestamp over from the previous row when the new
            // row lacks that column or holds null there. A null item is ignored.
            if (di != null)
            {
                di.ObsUID = null;
                di.SourceUID = null;
                di.ParentUID = null;
                di.AssocUID = null;
                di.SourceName = string.Empty;
                di.ParentName = string.Empty;
                di.TimeStamp = InstrumentTime.MinValue;
                di.FilterUID = null;
                di.FixNumber = 0;
            }
        }

        #region Shared

        /// <summary>
        /// Generates the ORDER BY part of the SQL statement.
        /// </summary>
        /// <param name="DataLimits"></param>
        /// <returns></returns>
        protected string GetOrderBySQL(IReadDataLimits DataLimits,string sAlias="")
        {
            // The alias is placed directly before the bracketed column name, so it must include
            // its own trailing dot: "t." gives "ORDER BY t.[CommonTimeStampTicks] DESC". This
            // method has no try block, so a null Repository or Version throws to the calling
            // generator, whose catch leaves the statement empty.
            string OrderDirection = GetOrderDirection(DataLimits);
            string OrderByTimeStamp;

            //Use CommonTimeStampTicks if > 2.00.00.20
            if (RepositoryVersion.CompareVersionNumbers("2.00.00.21", this.Repository.Version.SchemaVersion) >= 0)
            {
                // The version comparison chooses between the tick column and the nanosecond
                // column. GetSelectedColumnsSQL and ExtractRecordsDataItem make the same
                // comparison, so all three stay on the same column layout for a given repository.
                OrderByTimeStamp = "ORDER BY " + sAlias + "[CommonTimeStampTicks] " + OrderDirection;
            }
            //else use TimeStampNanoSeconds
            else
            {
                OrderByTimeStamp = "ORDER BY " + sAlias + "[TimeStampNanoSeconds] " + OrderDirection;
            }

            return OrderByTimeStamp;

        }

        /// <summary>
        /// Builds the selected columns portion of the SQL statement.
        /// </summary>
        /// <param name="DataLimits"></param>
        /// <returns></returns>
        protected string GetSelectedColumnsSQL(IReadDataLimits DataLimits)
        {
            string sSelectedColumns = "";

            try
            {
                // A null or empty Fields list selects every column with *. The leading and
                // trailing spaces keep the text apart from SELECT, TOP and FROM when the pieces
                // are joined.
                if (DataLimits.Fields == null || (DataLimits.Fields != null && DataLimits.Fields.Count == 0))
                {
                    sSelectedColumns = " * ";
                }
                else
                {
                    //SE-125 - Add the Nano second values so we can distinguish between the streams values correctly
                    if (RepositoryVersion.CompareVersionNumbers("2.00.00.21", this.Repository.Version.SchemaVersion) >= 0)
                    {
                        // A reduced selection always includes the timestamp columns that
                        // ExtractRecordsDataItem reads for this schema branch, so a caller that
                        // asks only for value fields still gets times back. Example: Fields [Temp]
                        // on the tick branch gives " [TimeStamp], [CommonTimeStampTicks],
                        // [InstrumentTimeStampTicks], [TimeOriginatorUID], Temp ".
                        sSelectedColumns = " [TimeStamp], [CommonTimeStampTicks], [InstrumentTimeStampTicks], [TimeOriginatorUID]";
                    }
                    else
                    {
                        sSelectedColumns = " [TimeStamp], [TimeStampNanoSeconds], [PtpTimeStampNanoSeconds]";
                    }
                    foreach (string field in DataLimits.Fields)
                    {
                        // Field names are appended exactly as given, with no brackets, so a name
                        // that needs quoting must arrive already bracketed.
                        sSelectedColumns += ", " + field;
                    }

                    sSelectedColumns += " ";
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[DI] Unexpected exception thrown when calling DataItems GetSelectedColumnsSQL helper function.", 51780);
                
                // On any failure, including a null DataLimits whose Fields read throws, this falls
                // back to selecting all columns. An empty column list would leave an invalid
                // SELECT.
                sSelectedColumns = " * ";
            }

            return sSelectedColumns;
        }

        /// <summary>
        /// Called to check that the where clause passed in is valid. For example, valid where clause fragments include
        /// 'TimeStamp >= GETDATE()' and 'TimeStamp = @fromDate AND TimeStamp = @toDate'. This function contains some 
        /// defensive programming.
        /// </summary>
        /// <param name="WhereList"></param>
        /// <param name="sWhere"></param>
        /// <returns></returns>
        protected bool AddWhereClauseToList(ref List<string> WhereList, string sWhere)
        {
            // Creates the list when it is null, which is why the list is passed by ref. A null or
            // empty fragment is skipped and the method returns false; a non-empty fragment is
            // added and the method returns true.
            bool bSuccess = false;

            try
            {
                if (WhereList == null)
                {
                    WhereList = new List<string>();
                }
                if (!string.IsNullOrEmpty(sWhere))
                {
                    WhereList.Add(sWhere);
                    bSuccess = true;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[DI] Unexpected exception thrown when calling DataItems AddWhereClauseToList helper function.", 51780);
                bSuccess = true;
            }

            return bSuccess;
        }

        /// <summary>
        /// Called to convert a list of items into a complete where clause for the SQL statement.
        /// </summary>
        /// <param name="WhereList"></param>
        /// <returns></returns>
        protected string GetWhereClauseFromList(List<string> WhereList)
        {
            // Each fragment goes inside its own parentheses and the fragments are joined with AND,
            // so the OR chains from the GetSelected helpers cannot combine with neighbouring
            // conditions. Example: ["A", "B OR C"] gives "WHERE (A) AND (B OR C) ". An empty list
            // gives a single space. A null list throws inside the try and also gives a space, so
            // the statement then has no WHERE at all.
            string sWhereClause = " ";

            try
            {
                int count = WhereList.Count;
                if (count > 0)
                {
                    sWhereClause = "WHERE ";

                    for (int i = 0; i < count; i++)
                    {
                        if (i == 0)
                        {
                            sWhereClause = string.Format("{0}({1}) ", sWhereClause, WhereList[i]);
                        }
                        else
                        {
                            sWhereClause = string.Format("{0}AND ({1}) ", sWhereClause, WhereList[i]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[DI] Unexpected exception thrown when calling DataItems GetWhereClauseFromList helper function.", 51780);
                sWhereClause = " ";
            }

            return sWhereClause;
        }

        protected string GetSelectedSources(List<PhysicalObjectUID> Sources,string sAlias="")
        {
            // Builds one OR chain of quoted UID values. Sources 5 and 7 give "(SourceUID = '5') OR
            // (SourceUID = '7') ". Each element is cast to BaseUID to read its Value. A null
            // element throws, and the whole filter becomes empty, which removes the source
            // condition from the query. As in GetOrderBySQL, the alias must carry its own dot.
            string sSelectedSources = "";

            try
            {
                if (Sources != null && Sources.Count > 0)
                {
                    for (int i = 0; i < Sources.Count; i++)
                    {
                        if (i == 0)
                        {
                            sSelectedSources = string.Format("({1}SourceUID = '{0}') ", ((BaseUID)Sources[i]).Value.ToString(),sAlias);
                        }
                        else
                        {
                            sSelectedSources = string.Format("{0}OR ({2}SourceUID = '{1}') ", sSelectedSources, ((BaseUID)Sources[i]).Value.ToString(),sAlias);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[DI] Unexpected exception thrown when calling DataItems GetSelectedSources helper function.", 51780);
                sSelectedSources = "";
            }

            return sSelectedSources;
        }

        /// <summary>
        /// Builds the same OR chain as GetSelectedSources but over ParentUID and without an alias.
        /// A null or empty list, or a null element, gives an empty string, and then no parent
        /// condition is added.
        /// </summary>
        protected string GetSelectedParents(List<ReferenceFrameUID> Parents)
        {
            string sSelectedParents = "";

            try
            {
                if (Parents != null && Parents.Count > 0)
                {
                    for (int i = 0; i < Parents.Count; i++)
                    {
                        if (i == 0)
                        {
                            sSelectedParents = string.Format("(ParentUID = '{0}') ", ((BaseUID)Parents[i]).Value.ToString());
                        }
                        else
                        {
                            sSelectedParents = string.Format("{0}OR (ParentUID = '{1}') ", sSelectedParents, ((BaseUID)Parents[i]).Value.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[DI] Unexpected exception thrown when calling DataItems GetSelectedParents helper function.", 51780);
                sSelectedParents = "";
            }

            return sSelectedParents;
        }

        /// <summary>
        /// Builds an OR chain over AssocUID in the same way. Parents 3 and 9 would give "(AssocUID
        /// = '3') OR (AssocUID = '9') " if they were associations, and a failure or an empty list
        /// drops the association filter.
        /// </summary>
        protected string GetSelectedAssociations(List<AssociationUID> Associations)
        {
            string sSelectedAssociations = "";

            try
            {
                if (Associations != null && Associations.Count > 0)
                {
                    for (int i = 0; i < Associations.Count; i++)
                    {
                        if (i == 0)
                        {
                            sSelectedAssociations = string.Format("(AssocUID = '{0}') ", ((BaseUID)Associations[i]).Value.ToString());
                        }
                        else
                        {
                            sSelectedAssociations = string.Format("{0}OR (AssocUID = '{1}') ", sSelectedAssociations, ((BaseUID)Associations[i]).Value.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[DI] Unexpected exception thrown when calling DataItems GetSelectedAssociations helper function.", 51780);
                sSelectedAssociations = "";
            }
            
            return sSelectedAssociations;
        }

        /// <summary>
        /// Compares the named column with each integer, quoted as text. Types [3, 4] with
        /// "SourceUIDType" give "(SourceUIDType = '3') OR (SourceUIDType = '4') ". The column name
        /// goes in exactly as given, and a null or empty list gives no condition.
        /// </summary>
        protected string GetSelectedTypes(List<int> Types, string sTypeName)
        {
            string sSelectedTypes = "";

            try
            {
                if (Types != null && Types.Count > 0)
                {
                    for (int i = 0; i < Types.Count; i++)
                    {
                        if (i == 0)
                        {
                            sSelectedTypes = string.Format("({0} = '{1}') ", sTypeName, Types[i].ToString());
                        }
                        else
                        {
                            sSelectedTypes = string.Format("{0}OR ({1} = '{2}') ", sSelectedTypes, sTypeName, Types[i].ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[DI] Unexpected exception thrown when calling DataItems GetSelectedTypes helper function.", 51780);
                sSelectedTypes = "";
            }

            return sSelectedTypes;
        }

        /// <summary>
        /// Keeps one row in every OrderOfDecimation by testing RecordUID modulo that order. An
        /// order of 5 keeps RecordUID 5, 10, 15 and so on. An order of 0 or 1, or a null
        /// DataLimits, adds no filter.
        /// </summary>
        protected string GetDecimation(IReadDataLimits DataLimits)
        {
            string sDecimation = "";

            try
            {
                if (DataLimits != null && DataLimits.OrderOfDecimation > 1)
                {
                    //This is a local indexing number (not an adjusted number)
                    sDecimation = string.Format("((RecordUID % {0}) = 0) ", DataLimits.OrderOfDecimation.ToString());
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[DI] Unexpected exception thrown when calling DataItems GetDecimation helper function.", 51780);
                sDecimation = "";
            }

            return sDecimation;
        }

        /// <summary>
        /// Adds CumulativeRecordCount to RecordUID before the modulo, which shifts which rows
        /// survive. Example: order 4 with a cumulative count of 10 gives "(((10 + RecordUID) % 4) =
        /// 0) ", which keeps RecordUID 2, 6 and 10 because 12, 16 and 20 divide by 4. A count of 0
        /// behaves like the overload without a count.
        /// </summary>
        protected string GetDecimation(IReadDataLimits DataLimits, int CumulativeRecordCount)
        {
            string sDecimation = "";

            try
            {
                if (DataLimits != null && DataLimits.OrderOfDecimation > 1)
                {
                    //This is an adjusted number.
                    sDecimation = string.Format("((({1} + RecordUID) % {0}) = 0) ", DataLimits.OrderOfDecimation.ToString(), CumulativeRecordCount.ToString());
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[DI] Unexpected exception thrown when calling DataItems GetDecimation helper function.", 51780);
                sDecimation = "";
            }

            return sDecimation;
        }

        /// <summary>
        /// The result is ASC unless DataLimits is present with Direction set to Descending or asks
        /// for the TopN most recent records, so a null DataLimits gives ascending order.
        /// </summary>
        protected string GetOrderDirection(IReadDataLimits DataLimits)
        {
            string OrderDirection = "ASC";

            try
            {
                if (DataLimits != null && (DataLimits.Direction == eDirection.Descending || DataLimits.DataTypeRetrieval == eDataTypeRetrieval.TopNRecords))
                {
                    OrderDirection = "DESC";
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[DI] Unexpected exception thrown when calling DataItems GetOrderDirection helper function.", 51780);
                OrderDirection = "ASC";
            }

            return OrderDirection;
        }

        /// <summary>
        /// Returns one select-list item, trailing comma included, named after sValueName. The item
        /// adds a value interpolated from rows of sTableName to this.[value]. Those rows are the
        /// ones whose SourceUID equals the outer row's ParentUID and whose Filteruid matches the
        /// outer row's. The outer query must give its table the alias this. If either name is empty
        /// the item is the constant "0, ".
        /// </summary>
        protected string GetInterpolatedFloatValue(string sTableName, string sValueName)
        {
            string sSelectLine = "0, ";
            string sTimeStampName = "CommonTimeStampTicks";

            if (!string.IsNullOrEmpty(sTableName) && !string.IsNullOrEmpty(sValueName))
            {
                // prev is the latest row at or before this row's tick and next is the earliest row
                // at or after it. If one of them is missing the other's value is used, equal ticks
                // use prev, and otherwise the value is interpolated linearly. Example: prev at
                // tick 100 with value 10, next at tick 200 with value 20, and this at tick 150
                // give 10 + 10 × 50 / 100 = 15. The inner WHERE keeps a result only when next or
                // prev lies within 100000000 ticks of this row. Otherwise no row comes back, and
                // ISNULL makes the added amount 0.
                sSelectLine = string.Format("this.[{0}] + ISNULL((SELECT CASE " +
                                    "WHEN next.[{2}] IS NULL THEN prev.[{0}] " +
                                    "            WHEN prev.[{2}] IS NULL THEN next.[{0}] " +
                                    "            WHEN next.[{2}] = prev.[{2}] THEN prev.[{0}] " +
                                    "            ELSE prev.[{0}] + ((next.[{0}] - prev.[{0}]) * (this.[{2}] - prev.[{2}]) / (next.[{2}] - prev.[{2}])) " +
                                    "       END " +
                                    "FROM " +
                                    "(SELECT TOP 1 [{2}], [{0}] FROM {1} " +
                                    "    WHERE [{2}] <= this.[{2}] and this.ParentUID = SourceUID AND this.Filteruid = Filteruid " +
                                    "    ORDER BY [{2}] DESC " +
                                    ") AS prev " +
                                    "FULL OUTER JOIN " +
                                    "(SELECT TOP 1 [{2}], [{0}] FROM {1} " +
                                    "    WHERE [{2}] >= this.[{2}] and this.ParentUID = SourceUID AND this.Filteruid = Filteruid " +
                                    "    ORDER BY [{2}] ASC " +
                                    ") AS next " +
                                    "ON (prev.[{2}] <= next.[{2}]) " +
                                    "WHERE (next.[{2}] - this.[{2}] < 100000000) or" +
                                    "(this.[{2}] - prev.[{2}] < 100000000) " +
                                    "), 0) AS [{0}], ", sValueName, sTableName, sTimeStampName);
            }

            return sSelectLine;
        }

        #endregion

        #region TSQL

        /// <summary>
        /// Returns the number of records for a given SQL statement from SQL Server
        /// </summary>
        /// <param name="sSQL"></param>
        /// <returns></returns>
        public int ReadSQLServerDataCount(string sSQL)
        {
            int nRecordCount = 0;

            try
            {
                // Opens a new connection from ConnectionString for this single scalar query with a
                // 60-second command timeout, then casts the first column of the first row to int.
                // COUNT(*) comes back as int on SQL Server, so the cast holds for the count
                // statements built here. A null or bigint scalar throws, is logged, and gives 0.
                Connection = new SqlConnection(ConnectionString);
                Command = new SqlCommand();

                if (Connection != null && Command != null)
                {
                    Command.Connection = Connection;

                    Command.CommandType = System.Data.CommandType.Text;
                    Command.CommandText = sSQL;
                    Command.CommandTimeout = 60;

                    try
                    {
                        Connection.Open();
                        nRecordCount = (int)Command.ExecuteScalar();
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "[LOG]:[DIL] Unexpected exception thrown when reading data count.", 51467);

                        nRecordCount = 0;
                    }

                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "LOG]:[DIL] Unexpected exception thrown when reading data count (2).", 51468);
            }
            finally
            {
                // Closing in finally and clearing the shared field releases the connection whether
                // or not the query failed. The next call builds a new connection.
                if (Connection != null)
                {
                    Connection.Close();
                    Connection = null;
                }
            }

            return nRecordCount;
        }

        /// <summary>
        /// This function creates a Transact-SQL statement based on the incoming request criteria and repository type.
        /// </summary>
        /// <param name="DataLimits"></param>
        /// <returns></returns>
        public string GenerateTSQLStatement(string sTable, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeRecordCount)
        {
            string sSQL = "";

            // The statement string is only assigned in the last step, so an exception in any
            // helper leaves it empty rather than half built.
            List<string> WhereList = new List<string>();

            if (DataLimits != null)
            {
                // Copies the request's schema version onto this object. The shape of the SQL still
                // comes from Repository.Version.SchemaVersion.
                this.SchemaVersion = DataLimits.SchemaVersion;
            }

            try
            {
                // SET NOCOUNT ON at the start of the batch turns off the rows-affected messages,
                // so the SELECT that follows is the only result the reader sees.
                string sSetNoCount = "SET NOCOUNT ON ";
                string sTopN = GetTopN(DataLimits);
                string sSelectedColumns = GetSelectedColumnsSQL(DataLimits);
                // sTopN has no trailing space, but the column text starts with one. "TOP 5" and "
                // * " therefore join as "SELECT TOP 5 * ", and without TopN the text is "SELECT  *
                // ".
                string sSelectFrom = "SELECT " + sTopN + sSelectedColumns;
                // sTable goes in exactly as given, so it must already be a valid table reference,
                // quoted if it needs to be.
                string sFromTable = "FROM " + sTable + " ";
                
                //WHERE clause formation
                string sDateClause = GenerateTSQLWhereDateClause(DataLimits,"", false);
                string sSelectedSources = GetSelectedSources(Sources,"");
                string sSelectedParents = GetSelectedParents(Parents);
                string sSelectedAssociations = GetSelectedAssociations(Associations);
                string sDecimation = GetDecimation(DataLimits, CumulativeRecordCount);

                // Fragments are added in a fixed order: date, sources, parents, associations,
                // decimation. Empty fragments are skipped, so the WHERE never contains an empty
                // pair of parentheses.
                if (!string.IsNullOrEmpty(sDateClause))
                {
                    WhereList.Add(sDateClause);
                }
                if (!string.IsNullOrEmpty(sSelectedSources))
                {
                    WhereList.Add(sSelectedSources);
                }
                if (!string.IsNullOrEmpty(sSelectedParents))
                {
                    WhereList.Add(sSelectedParents);
                }
                if (!string.IsNullOrEmpty(sSelectedAssociations))
                {
                    WhereList.Add(sSelectedAssociations);
                }
                if (!string.IsNullOrEmpty(sDecimation))
                {
                    WhereList.Add(sDecimation);
                }

                // Example on the tick branch, with one source of value 5, no date, TopN 0 and
                // table T: "SET NOCOUNT ON SELECT  * FROM T WHERE ((SourceUID = '5') ) ORDER BY
                // [CommonTimeStampTicks] ASC".
                string sWhere = GetWhereClauseFromList(WhereList);

                //ORDER BY
                string sOrderBy = GetOrderBySQL(DataLimits,"");

                //Complete SQL statement
                sSQL = sSetNoCount + sSelectFrom + sFromTable + sWhere + sOrderBy;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[DI] Unexpected exception thrown when calling DataItems GenerateSQLStatement.", 51780);
            }

            return sSQL;
        }

        /// <summary>
        /// Generates count SQL statment.
        /// </summary>
        /// <param name="sTable"></param>
        /// <param name="Sources"></param>
        /// <param name="Parents"></param>
        /// <param name="Associations"></param>
        /// <param name="DataLimits"></param>
        /// <returns></returns>
        public string GenerateCountTSQLStatement(string sTable, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            string sSQL = string.Empty;

            try
            {
                List<string> WhereList = new List<string>();

                if (DataLimits != null)
                {
                    // Copies the schema version in the same way as the read generator. The count
                    // text itself does not depend on the version, because it uses neither
                    // timestamp columns nor ORDER BY.
                    this.SchemaVersion = DataLimits.SchemaVersion;
                }

                // Count statements have no TopN, ORDER BY or decimation, so they count every row
                // that matches the date, source, parent and association filters.
                string sSetNoCount = "SET NOCOUNT ON ";
                string sSelectFrom = "SELECT COUNT(*) ";
                string sFromTable = "FROM " + sTable + " ";

                //WHERE clause formation
                string sDateClause = GenerateTSQLWhereDateClause(DataLimits, "", false);
                string sSelectedSources = GetSelectedSources(Sources, "");
                string sSelectedParents = GetSelectedParents(Parents);
                string sSelectedAssociations = GetSelectedAssociations(Associations);


                if (!string.IsNullOrEmpty(sDateClause))
                {
                    WhereList.Add(sDateClause);
                }
                if (!string.IsNullOrEmpty(sSelectedSources))
                {
                    WhereList.Add(sSelectedSources);
                }
                if (!string.IsNullOrEmpty(sSelectedParents))
                {
                    WhereList.Add(sSelectedParents);
                }
                if (!string.IsNullOrEmpty(sSelectedAssociations))
                {
                    WhereList.Add(sSelectedAssociations);
                }

                // With no filters at all the statement is "SET NOCOUNT ON SELECT COUNT(*) FROM T
                // ", which counts the whole table.
                string sWhere = GetWhereClauseFromList(WhereList);

                //Complete SQL statement
                sSQL = sSetNoCount + sSelectFrom + sFromTable + sWhere;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }

        /// <summary>
        /// Unlike the other T-SQL count, this one has no SET NOCOUNT ON, and the text starts
        /// directly at SELECT COUNT(*). The source-type and parent-type filters each become a
        /// separate AND group.
        /// </summary>
        public string GenerateCountTSQLStatement(string sTable, List<PhysicalObjectUID> Sources, List<int> SourceTypes, List<ReferenceFrameUID> Parents, List<int> ParentTypes,
                                                 List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            string sSQL = string.Empty;

            try
            {
                List<string> WhereList = new List<string>();

                if (DataLimits != null)
                {
                    this.SchemaVersion = DataLimits.SchemaVersion;
                }

                string sSelectFrom = "SELECT COUNT(*) ";
                string sFromTable = "FROM " + sTable + " ";

                //WHERE clause formation
                string sDateClause = GenerateTSQLWhereDateClause(DataLimits, "", false);
                string sSelectedSources = GetSelectedSources(Sources, "");
                // The column names passed here, SourceUIDType and ParentUIDType, are inserted
                // unchanged into the comparison.
                string sSelectSourceTypes = GetSelectedTypes(SourceTypes, "SourceUIDType");
                string sSelectedParents = GetSelectedParents(Parents);
                string sSelectParentTypes = GetSelectedTypes(ParentTypes, "ParentUIDType");
                string sSelectedAssociations = GetSelectedAssociations(Associations);


                if (!string.IsNullOrEmpty(sDateClause))
                {
                    WhereList.Add(sDateClause);
                }
                if (!string.IsNullOrEmpty(sSelectedSources))
                {
                    WhereList.Add(sSelectedSources);
                }
                if (!string.IsNullOrEmpty(sSelectSourceTypes))
                {
                    WhereList.Add(sSelectSourceTypes);
                }
                if (!string.IsNullOrEmpty(sSelectedParents))
                {
                    WhereList.Add(sSelectedParents);
                }
                if (!string.IsNullOrEmpty(sSelectParentTypes))
                {
                    WhereList.Add(sSelectParentTypes);
                }
                if (!string.IsNullOrEmpty(sSelectedAssociations))
                {
                    WhereList.Add(sSelectedAssociations);
                }

                string sWhere = GetWhereClauseFromList(WhereList);

                //Complete SQL statement
                sSQL = sSelectFrom + sFromTable + sWhere;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }

        /// <summary>
        /// Picks one of four forms from DataLimits.From and DataLimits.To, treating
        /// CommonTime.MinValue as unset. Both set and different gives a closed range; only From set
        /// gives &gt;= From; only To set gives &lt;= To; and From equal to To, when set, gives an
        /// exact match. Both unset, or a null DataLimits, gives an empty string, which means no
        /// time filter.
        /// </summary>
        protected string GenerateTSQLWhereDateClause(IReadDataLimits DataLimits, string sUNIONAlias = "", bool bCompareTicks=false)
        {
            string sWhereClause = "";
            string sAlias = "";

            if (!string.IsNullOrEmpty(sUNIONAlias))
            {
                // A non-empty alias gets a dot added here, unlike GetOrderBySQL and
                // GetSelectedSources, where the caller must supply the dot.
                sAlias = string.Format("{0}.", sUNIONAlias);
            }

            try
            {
                // With bCompareTicks set, the Ticks values of From and To are compared against
                // CommonTimeStampTicks. The generators in this class pass false, so they filter on
                // the TimeStamp column.
                if (bCompareTicks)
                {
                    if (DataLimits != null && DataLimits.To != DataLimits.From && DataLimits.From != CommonTime.MinValue && DataLimits.To != CommonTime.MinValue)
                    {
                        sWhereClause = string.Format("({0}[CommonTimeStampTicks] >= '{1}') AND ({0}[CommonTimeStampTicks] <= '{2}')", sAlias, DataLimits.From.Ticks.ToString(), DataLimits.To.Ticks.ToString());
                    }
                    else if (DataLimits != null && DataLimits.To != DataLimits.From && DataLimits.From != CommonTime.MinValue && DataLimits.To == CommonTime.MinValue)
                    {
                        sWhereClause = string.Format("({0}[CommonTimeStampTicks] >= '{1}')", sAlias, DataLimits.From.Ticks.ToString());
                    }
                    else if (DataLimits != null && DataLimits.To != DataLimits.From && DataLimits.To != CommonTime.MinValue && DataLimits.From == CommonTime.MinValue)
                    {
                        sWhereClause = string.Format("({0}[CommonTimeStampTicks] <= '{1}')", sAlias, DataLimits.To.Ticks.ToString());
                    }
                    else if (DataLimits != null && DataLimits.To == DataLimits.From && DataLimits.To != CommonTime.MinValue)
                    {
                        sWhereClause = string.Format("({0}[CommonTimeStampTicks] = '{1}')", sAlias, DataLimits.To.Ticks.ToString());
                    }
                }
                else
                {
                    if (DataLimits != null && DataLimits.To != DataLimits.From && DataLimits.From != CommonTime.MinValue && DataLimits.To != CommonTime.MinValue)
                    {
                        // Bounds are written as quoted strings in the form yyyyMMdd HH:mm:ss.FFF,
                        // and SQL Server converts them to compare with TimeStamp. The SQLite
                        // version wraps a yyyy-MM-dd form in Datetime() instead.
                        sWhereClause = string.Format("({0}[TimeStamp] >= '{1}') AND ({0}[TimeStamp] <= '{2}')", sAlias, DataLimits.From.ToString("yyyyMMdd HH:mm:ss.FFF"), DataLimits.To.ToString("yyyyMMdd HH:mm:ss.FFF"));
                    }
                    else if (DataLimits != null && DataLimits.To != DataLimits.From && DataLimits.From != CommonTime.MinValue && DataLimits.To == CommonTime.MinValue)
                    {
                        sWhereClause = string.Format("({0}[TimeStamp] >= '{1}')", sAlias, DataLimits.From.ToString("yyyyMMdd HH:mm:ss.FFF"));
                    }
                    else if (DataLimits != null && DataLimits.To != DataLimits.From && DataLimits.To != CommonTime.MinValue && DataLimits.From == CommonTime.MinValue)
                    {
                        sWhereClause = string.Format("({0}[TimeStamp] <= '{1}')", sAlias, DataLimits.To.ToString("yyyyMMdd HH:mm:ss.FFF"));
                    }
                    else if (DataLimits != null && DataLimits.To == DataLimits.From && DataLimits.To != CommonTime.MinValue)
                    {
                        // From equal to To gives an exact timestamp match, so only rows stored at
                        // that exact time come back.
                        sWhereClause = string.Format("({0}[TimeStamp] = '{1}')", sAlias, DataLimits.To.ToString("yyyyMMdd HH:mm:ss.FFF"));
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[DI] Unexpected exception thrown when calling DataItems GenerateTSQLWhereDateClause.", 51780);
                sWhereClause = "";
            }

            return sWhereClause;
        }

        /// <summary>
        /// Returns "TOP n" with no space on either side. A TopN of 0 or less, or a null DataLimits,
        /// gives an empty string and no row cap.
        /// </summary>
        protected string GetTopN(IReadDataLimits DataLimits)
        {
            string sTopN = "";

            try
            {
                if (DataLimits != null && DataLimits.TopN > 0)
                {
                    sTopN = "TOP " + DataLimits.TopN.ToString();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[DI] Unexpected exception thrown when calling DataItems GetTopN helper function.", 51780);
                sTopN = "";
            }

            return sTopN;
        }

        protected Dictionary<string, string> GetRetrievedDataColumnInfo()
        {
            // Keys and values both hold the column name. The first column of the schema table
            // holds each result column's name. These are the ColumnNames that the extractors check
            // when bReducedSet is true.
            Dictionary<string, string> ColumnNames = new Dictionary<string, string>();
            if (Reader != null)
            {
                System.Data.DataTable tSchema = Reader.GetSchemaTable();

                foreach (System.Data.DataRow fieldInfo in tSchema.Rows)
                {
                    System.Data.DataColumn columnName = tSchema.Columns[0];
                    // Dictionary.Add throws on a repeated name, and this method has no try block,
                    // so a result set with two columns of the same name makes the call fail in the
                    // caller. Lookups use the default case-sensitive comparer, so later checks
                    // must use the exact column names.
                    ColumnNames.Add((string)fieldInfo[columnName], (string)fieldInfo[columnName]);
                }
            }

            return ColumnNames;
        }

        /// <summary>
        /// Extracts records from the Reader object and places those values into a new instance of the IDataItem returned to the caller.
        /// </summary>
        /// <returns>IDataItem</returns>
        protected void ExtractRecordsDataItem(DataItem retDataItem, bool bReducedSet, Dictionary<string, string> ColumnNames, out CommonTime commonTime, DataItemType diType = DataItemType.UnknownDataItemType)
        {
            // commonTime starts at MinValue. It is replaced only when a nonzero common tick count
            // is read, or by the TimeStamp column if building a time object throws.
            commonTime = CommonTime.MinValue;

            // Defaults are applied first, so any column skipped below leaves a known empty value
            // instead of whatever the item held before.
            SetDataItemDefaults(retDataItem);

            long nTimeStampTicks = 0;
            long nCommonTimeStampTicks = 0;

            try
            {
                // Each ExtractRecordsDataValue call picks its overload from the type of the
                // default it is given: 0L selects Int64, 0 selects Int32 and (decimal)0 selects
                // decimal. The default's type must match the column's stored type, or the unboxing
                // cast fails and the default comes back. ObsUID is read without the reduced-set
                // check.
                retDataItem.ObsUID = new ObservationUID(ExtractRecordsDataValue("ObsUID", 0L));

                if (!bReducedSet || ColumnNames.ContainsKey("SourceUID"))
                {
                    // diType None builds a PhysicalObjectUID and diType Data builds a
                    // DataObjectUID, each from the stored type code and value through
                    // GenerateUIDFromHashCode. Any other diType leaves SourceUID null. If the type
                    // code yields a UID of a different class, the cast throws, and the outer catch
                    // stops extraction for this row with the later fields left at their defaults.
                    if (diType == DataItemType.UnknownDataItemType)
                    {
                        retDataItem.SourceUID = (PhysicalObjectUID)BaseUID.GenerateUIDFromHashCode(ExtractRecordsDataValue("SourceUIDType", 0), ExtractRecordsDataValue("SourceUID", 0L));
                    }
                    else if (diType == DataItemType.UnknownDataItemType)
                    {
                        retDataItem.SourceUID = (DataObjectUID)BaseUID.GenerateUIDFromHashCode(ExtractRecordsDataValue("SourceUIDType", 0), ExtractRecordsDataValue("SourceUID", 0L));
                    }
                }

                // FixNumber passes bReducedSet as true whatever the caller asked, so it is read
                // only when ColumnNames lists it. A null ColumnNames makes the inner lookup throw
                // and return 0. Convert.ToUInt32 rounds a decimal fraction and throws for negative
                // values or values above UInt32.MaxValue, which sends control to the outer catch.
                retDataItem.FixNumber = Convert.ToUInt32(ExtractRecordsDataValue("FixNumber", (decimal)0, true, ColumnNames));

                // The originator starts at 1 and is replaced only on the tick branch, so rows read
                // on the nanosecond branch build their InstrumentTime with originator 1.
                long timeOriginatorUID = 1; 
                // Same version comparison as GetOrderBySQL and GetSelectedColumnsSQL. The tick
                // layout stores instrument ticks, originator and common ticks, and the older
                // layout stores two nanosecond columns. Both layouts load into the same two
                // variables.
                if (RepositoryVersion.CompareVersionNumbers("2.00.00.21", this.Repository.Version.SchemaVersion) >= 0)
                {
                    nTimeStampTicks = ExtractRecordsDataValue("InstrumentTimeStampTicks", 0L, bReducedSet, ColumnNames);
                    timeOriginatorUID = ExtractRecordsDataValue("TimeOriginatorUID", 0L, bReducedSet, ColumnNames);
                    nCommonTimeStampTicks = ExtractRecordsDataValue("CommonTimeStampTicks", 0L, bReducedSet, ColumnNames);
                }
                else
                {
                    nTimeStampTicks = ExtractRecordsDataValue("TimeStampNanoSeconds", 0L, bReducedSet, ColumnNames);
                    nCommonTimeStampTicks = ExtractRecordsDataValue("PtpTimeStampNanoSeconds", 0L, bReducedSet, ColumnNames);

                }
                try
                {
                    // A zero count counts as missing. TimeStamp then keeps InstrumentTime.MinValue
                    // from the defaults, and commonTime keeps MinValue.
                    if (nTimeStampTicks != 0)
                    {
                        retDataItem.TimeStamp = new InstrumentTime(nTimeStampTicks, timeOriginatorUID);
                    }
                    if (nCommonTimeStampTicks != 0)
                    {
                        commonTime = new CommonTime(nCommonTimeStampTicks);

                    }


                }
                catch (Exception ex)
                {
                   
                    WindowsEvent.Log(ex, "[LOG]:[HOL] Unexpected exception thrown when creating timestamp from ticks count (2).", 51508);


                    // The fallback reads the TimeStamp column, which every reduced selection
                    // includes. If this read throws too, the exception leaves the inner catch, and
                    // the outer catch skips the parent, association and filter columns.
                    commonTime = new CommonTime((DateTime)Reader["TimeStamp"]);



                }

                // ContainsKey is checked before Reader["ParentUID"], so a reduced set without that
                // column never reaches the indexer. The type and value reads here ignore
                // bReducedSet, and a missing ParentUIDType column makes its read log and return 0.
                if (ColumnNames.ContainsKey("ParentUID") && Reader["ParentUID"] != System.DBNull.Value)
                {
                    retDataItem.ParentUID = (ReferenceFrameUID)BaseUID.GenerateUIDFromHashCode(ExtractRecordsDataValue("ParentUIDType", 0), ExtractRecordsDataValue("ParentUID", 0L));
                }

                if (ColumnNames.ContainsKey("AssocUID") && Reader["AssocUID"] != System.DBNull.Value)
                {
                    // AssocUID is built only when the column exists and holds a value. Otherwise
                    // it stays null from the defaults.
                    retDataItem.AssocUID = new AssociationUID(ExtractRecordsDataValue("AssocUID", 0L, bReducedSet, ColumnNames));
                }

                if (ColumnNames.ContainsKey("FilterUID") && Reader["FilterUID"] != System.DBNull.Value)
                {
                    // FilterUID is always built as a DataObjectUID from the stored value alone,
                    // with no type code.
                    retDataItem.FilterUID = new DataObjectUID(ExtractRecordsDataValue("FilterUID", 0L, bReducedSet, ColumnNames));
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

        }

        #region SQL Server Extraction functions
        /// <summary>
        /// Called to extract a decimal value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected decimal ExtractRecordsDataValue(string sColumnName, decimal nDefault = 0, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            decimal ret = nDefault;

            try
            {
                // The pattern used by every overload below: the default is returned when
                // bReducedSet is true and the column is not listed, when the value is DBNull, or
                // when any step throws. With bReducedSet true and a null ColumnNames, ContainsKey
                // throws, is logged, and the default comes back.
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (Reader[sColumnName] != System.DBNull.Value)
                    {
                        // Unboxing to decimal only works when the column value is a decimal. A
                        // float or integer column throws, is logged, and returns the default.
                        ret = (decimal)Reader[sColumnName];
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Decimal ExtractRecordsDataValue() exception for " + sColumnName);
                ret = nDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a Int64 value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected long ExtractRecordsDataValue(string sColumnName, long nDefault = 0, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            long ret = nDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (Reader[sColumnName] != System.DBNull.Value)
                    {
                        // Unboxing to long needs a bigint value. An int column throws here and
                        // gives the default, which the UID builders above would then wrap as a UID
                        // of the default value.
                        ret = (long)Reader[sColumnName];
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Int64 ExtractRecordsDataValue() exception for " + sColumnName);
                ret = nDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a UInt64 value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected ulong ExtractRecordsDataValue(string sColumnName, ulong nDefault = 0, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            ulong ret = nDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (Reader[sColumnName] != System.DBNull.Value)
                    {
                        // Unboxing to ulong needs the reader to return a boxed UInt64. Any other
                        // boxed type gives the default.
                        ret = (ulong)Reader[sColumnName];
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "UInt64 ExtractRecordsDataValue() exception for " + sColumnName);
                ret = nDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a Int32 value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected int ExtractRecordsDataValue(string sColumnName, int nDefault = 0, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            int ret = nDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (Reader[sColumnName] != System.DBNull.Value)
                    {
                        // Unboxing to int needs an int column. A smallint or bigint value throws
                        // and returns the default.
                        ret = (int)Reader[sColumnName];
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Int32 ExtractRecordsDataValue() exception for " + sColumnName);
                ret = nDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a UInt32 value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected uint ExtractRecordsDataValue(string sColumnName, uint nDefault = 0, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            uint ret = nDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (Reader[sColumnName] != System.DBNull.Value)
                    {
                        // Unboxing to uint needs the reader to return a boxed UInt32. Any other
                        // boxed type gives the default.
                        ret = (uint)Reader[sColumnName];
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "UInt32 ExtractRecordsDataValue() exception for " + sColumnName);
                ret = nDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a Int16 value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected short ExtractRecordsDataValue(string sColumnName, short nDefault = 0, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            short ret = nDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (Reader[sColumnName] != System.DBNull.Value)
                    {
                        // Unboxing to short matches a smallint column. An int value throws and
                        // returns the default.
                        ret = (short)Reader[sColumnName];
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Int16 ExtractRecordsDataValue() exception for " + sColumnName);
                ret = nDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a UInt16 value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected ushort ExtractRecordsDataValue(string sColumnName, ushort nDefault = 0, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            ushort ret = nDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (Reader[sColumnName] != System.DBNull.Value)
                    {
                        // Unboxing to ushort needs a boxed UInt16. Any other boxed type gives the
                        // default.
                        ret = (ushort)Reader[sColumnName];
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "UInt16 ExtractRecordsDataValue() exception for " + sColumnName);
                ret = nDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a Double value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected double ExtractRecordsDataValue(string sColumnName, double dDefault = 0, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            double ret = dDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (Reader[sColumnName] != System.DBNull.Value)
                    {
                        ret = Convert.ToDouble(Reader[sColumnName]);
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Double ExtractRecordsDataValue() exception for " + sColumnName);
                ret = dDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a boolean value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected bool ExtractRecordsDataValue(string sColumnName, bool bDefault = false, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            bool ret = bDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (Reader[sColumnName] != System.DBNull.Value)
                    {
                        // Unboxing to bool matches a bit column. A numeric 0 or 1 stored in
                        // another type throws and returns the default.
                        ret = (bool)Reader[sColumnName];
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Boolean ExtractRecordsDataValue() exception for " + sColumnName);
                ret = bDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a string value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected string ExtractRecordsDataValue(string sColumnName, string sDefault = "", bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            string ret = sDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (Reader[sColumnName] != System.DBNull.Value)
                    {
                        // Casting to string matches the character column types. A non-string value
                        // throws and returns the default, which is an empty string unless the
                        // caller gives another.
                        ret = (string)Reader[sColumnName];
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "String ExtractRecordsDataValue() exception for " + sColumnName);
                ret = sDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a byte value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected byte ExtractRecordsDataValue(string sColumnName, byte byDefault = 0x00, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            byte ret = byDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (Reader[sColumnName] != System.DBNull.Value)
                    {
                        // Unboxing to byte matches a tinyint column. Wider integer types throw and
                        // return the default.
                        ret = (byte)Reader[sColumnName];
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Byte ExtractRecordsDataValue() exception for " + sColumnName);
                ret = byDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a DateTime value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected DateTime ExtractRecordsDataValue(string sColumnName, DateTime dtDefault, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            // This overload has no optional default, so callers must pass the value to use for a
            // missing, null or unreadable column.
            DateTime ret = dtDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (Reader[sColumnName] != System.DBNull.Value)
                    {
                        ret = (DateTime)Reader[sColumnName];
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "DateTime ExtractRecordsDataValue() exception for " + sColumnName);
                ret = dtDefault;
            }

            return ret;
        }

        protected DeviceUID ExtractNullableDeviceUID(string sColumnName, bool bReducedSet, Dictionary<string, string> ColumnNames)
        {
            DeviceUID ret = null;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (Reader[sColumnName] != System.DBNull.Value)
                    {
                        // Reads the column again through the Int64 overload, this time without the
                        // reduced-set check. If the value is not a bigint, that inner call logs
                        // and returns 0, and the UID is built from 0 rather than being null.
                        ret = new DeviceUID(ExtractRecordsDataValue(sColumnName, 0L));
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "DeviceUID ExtractNullableDeviceUID() exception for " + sColumnName);
                ret = null;
            }

            return ret;
        }

        protected PhysicalObjectUID ExtractNullablePhysicalObjectUID(string sColumnName, bool bReducedSet, Dictionary<string, string> ColumnNames)
        {
            PhysicalObjectUID ret = null;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (Reader[sColumnName] != System.DBNull.Value)
                    {
                        // As with the DeviceUID reader, a non-bigint value produces a
                        // PhysicalObjectUID of 0. Only a missing or null column produces null.
                        ret = new PhysicalObjectUID(ExtractRecordsDataValue(sColumnName, 0L));
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "PhysicalObjectUID ExtractNullablePhysicalObjectUID() exception for " + sColumnName);
                ret = null;
            }

            return ret;
        }

        protected AssociationUID ExtractNullableAssociationUID(string sColumnName, bool bReducedSet, Dictionary<string, string> ColumnNames)
        {
            AssociationUID ret = null;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (Reader[sColumnName] != System.DBNull.Value)
                    {
                        // Null or missing columns give null, and a value of an unreadable type
                        // gives an AssociationUID of 0.
                        ret = new AssociationUID(ExtractRecordsDataValue(sColumnName, 0L));
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "AssociationUID ExtractNullableAssociationUID() exception for " + sColumnName);
                ret = null;
            }

            return ret;
        }

        protected ReferenceFrameUID ExtractNullableReferenceFrameUID(string sColumnName, bool bReducedSet, Dictionary<string, string> ColumnNames)
        {
            ReferenceFrameUID ret = null;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (Reader[sColumnName] != System.DBNull.Value)
                    {
                        // Null or missing columns give null, and a value of an unreadable type
                        // gives a ReferenceFrameUID of 0.
                        ret = new ReferenceFrameUID(ExtractRecordsDataValue(sColumnName, 0L));
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "ReferenceFrameUID ExtractNullableReferenceFrameUID() exception for " + sColumnName);
                ret = null;
            }

            return ret;
        }

        protected TimeSpan ExtractNullableTimeSpan(string sColumnName, bool bReducedSet, Dictionary<string, string> ColumnNames)
        {
            TimeSpan ret = new TimeSpan(0);

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (Reader[sColumnName] != System.DBNull.Value)
                    {
                        // The stored Int64 is used as a TimeSpan tick count. A missing, null or
                        // unreadable column gives a zero TimeSpan rather than null.
                        ret = new TimeSpan(ExtractRecordsDataValue(sColumnName, 0L));
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "TimeSpan ExtractNullableTimeSpan() exception for " + sColumnName);
                ret = new TimeSpan(0);
            }

            return ret;
        }
        #endregion

        #endregion

        #region SQLite
        /// <summary>
        /// Needs to be overridden by subclass to support bulk inserts
        /// </summary>
        /// <param name="bucket"></param>
        /// <returns></returns>
        public virtual bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            // The base version does nothing and returns false.
            return false;
        }

        protected void Con_Commit(object sender, EventArgs e)
        {
            // Has the shape of an event handler. Each call adds one to the counter and writes a
            // trace line. If CommitCompletionEvent is set, the call signals it so that a thread
            // waiting on it can continue.
            m_nCommitHandled++;
            Trace.WriteLine(string.Format ("Con_Commit called for {0} the {1} time !", m_sCommitCaller, m_nCommitHandled));
            if (CommitCompletionEvent != null)
            {
                // A ManualResetEvent stays signalled after Set until someone resets it. Every wait
                // after this point therefore returns at once until it is reset.
                CommitCompletionEvent.Set();
            }
            
        }
        /// <summary>
        /// Returns the number of records for a given SQL statement from SQLite
        /// </summary>
        /// <param name="sSQL"></param>
        /// <returns></returns>
        public int ReadSQLiteDataCount(string sSQL)
        {
            int nRecordCount = 0;

            try
            {
                // Opens the log's SQLite connection read-only and runs the statement in the same
                // way as ReadSQLServerDataCount: 60-second timeout, scalar converted to int (SQLite
                // counts come back as Int64), 0 on failure, and the connection closed and cleared
                // in finally.
                SQLiteCon = GetConnection(this.Repository, true, SQLiteDatabaseOptions.fReadOnly);
                SQLiteCmd = new SQLiteCommand(sSQL, SQLiteCon);

                if (SQLiteCon != null && SQLiteCmd != null)
                {
                    SQLiteCmd.CommandTimeout = 60;

                    try
                    {
                        nRecordCount = Convert.ToInt32(SQLiteCmd.ExecuteScalar());
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "[LOG]:[DIL] Unexpected exception thrown when reading data count.", 51467);
                        
                        nRecordCount = 0;
                    }

                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "LOG]:[DIL] Unexpected exception thrown when reading data count (2).", 51468);
            }
            finally 
            {
                if (SQLiteCon != null)
                {
                    SQLiteCon.Close();
                    SQLiteCon = null;
                }
            }

            return nRecordCount;
        }

        /// <summary>
        /// This function creates an SQLite statement based on the incoming request criteria.
        /// </summary>
        /// <param name="DataLimits"></param>
        /// <returns></returns>
        public string GenerateSQLiteSQLStatement(string sTable, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeRecordCount)
        {
            string sSQL = "";

            List<string> WhereList = new List<string>();

            if (DataLimits != null)
            {
                this.SchemaVersion = DataLimits.SchemaVersion;
            }

            try
            {
                // SQLite puts LIMIT after ORDER BY, so the limit is computed here but added at the
                // very end of the statement.
                string sLIMIT = GetLIMIT(DataLimits);
                string sSelectedColumns = GetSelectedColumnsSQL(DataLimits);
                // There is no TOP and no SET NOCOUNT here, so the only row cap is sLIMIT. The
                // bracketed names from the shared helpers are also accepted as identifier quotes
                // by SQLite.
                string sSelectFrom = "SELECT " + sSelectedColumns;
                string sFromTable = "FROM " + sTable + " ";

                //WHERE clause formation
                string sDateClause = GenerateSQLiteWhereDateClause(DataLimits,"");
                string sSelectedSources = GetSelectedSources(Sources, "");
                string sSelectedParents = GetSelectedParents(Parents);
                string sSelectedAssociations = GetSelectedAssociations(Associations);
                // Uses the same decimation with the cumulative offset as the T-SQL generator, so
                // both dialects keep the same RecordUID rows for the same order and count.
                string sDecimation = GetDecimation(DataLimits, CumulativeRecordCount);
                

                if (!string.IsNullOrEmpty(sDateClause))
                {
                    WhereList.Add(sDateClause);
                }
                if (!string.IsNullOrEmpty(sSelectedSources))
                {
                    WhereList.Add(sSelectedSources);
                }
                if (!string.IsNullOrEmpty(sSelectedParents))
                {
                    WhereList.Add(sSelectedParents);
                }
                if (!string.IsNullOrEmpty(sSelectedAssociations))
                {
                    WhereList.Add(sSelectedAssociations);
                }
                if (!string.IsNullOrEmpty(sDecimation))
                {
                    WhereList.Add(sDecimation);
                }

                // Example on the nanosecond branch with no filters, TopN 10 and table T: "SELECT
                // * FROM T  ORDER BY [TimeStampNanoSeconds] ASC LIMIT 10 ".
                string sWhere = GetWhereClauseFromList(WhereList);

                //ORDER BY
                string sOrderBy = GetOrderBySQL(DataLimits, "");

                //Complete SQL statement
                sSQL = sSelectFrom + sFromTable + sWhere + sOrderBy + " " + sLIMIT;

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[DI] Unexpected exception thrown when calling DataItems GenerateSQLStatement.", 51780);
            }

            return sSQL;
        }


        /// <summary>
        /// Generates count SQL statment.
        /// </summary>
        /// <param name="sTable"></param>
        /// <param name="Sources"></param>
        /// <param name="Parents"></param>
        /// <param name="Associations"></param>
        /// <param name="DataLimits"></param>
        /// <returns></returns>
        public string GenerateCountSQLiteSQLStatement(string sTable, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            string sSQL = string.Empty;

            try
            {
                List<string> WhereList = new List<string>();

                if (DataLimits != null)
                {
                    // Copies the schema version, which the count text does not depend on.
                    this.SchemaVersion = DataLimits.SchemaVersion;
                }

                // As in the T-SQL count, there is no LIMIT, ORDER BY or decimation, so every
                // matching row is counted.
                string sSelectFrom = "SELECT COUNT(*) ";
                string sFromTable = "FROM " + sTable + " ";

                //WHERE clause formation
                string sDateClause = GenerateSQLiteWhereDateClause(DataLimits, "");
                string sSelectedSources = GetSelectedSources(Sources, "");
                string sSelectedParents = GetSelectedParents(Parents);
                string sSelectedAssociations = GetSelectedAssociations(Associations);


                if (!string.IsNullOrEmpty(sDateClause))
                {
                    WhereList.Add(sDateClause);
                }
                if (!string.IsNullOrEmpty(sSelectedSources))
                {
                    WhereList.Add(sSelectedSources);
                }
                if (!string.IsNullOrEmpty(sSelectedParents))
                {
                    WhereList.Add(sSelectedParents);
                }
                if (!string.IsNullOrEmpty(sSelectedAssociations))
                {
                    WhereList.Add(sSelectedAssociations);
                }

                string sWhere = GetWhereClauseFromList(WhereList);

                //Complete SQL statement
                sSQL = sSelectFrom + sFromTable + sWhere;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }

        /// <summary>
        /// Adds source-type and parent-type filters to the SQLite count. The statement has the same
        /// structure as the T-SQL type-filtered count and also has no SET NOCOUNT.
        /// </summary>
        public string GenerateCountSQLiteSQLStatement(string sTable, List<PhysicalObjectUID> Sources, List<int> SourceTypes, List<ReferenceFrameUID> Parents, List<int> ParentTypes,
                                                      List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            string sSQL = string.Empty;

            try
            {
                List<string> WhereList = new List<string>();

                if (DataLimits != null)
                {
                    this.SchemaVersion = DataLimits.SchemaVersion;
                }

                string sSelectFrom = "SELECT COUNT(*) ";
                string sFromTable = "FROM " + sTable + " ";

                //WHERE clause formation
                string sDateClause = GenerateSQLiteWhereDateClause(DataLimits);
                string sSelectedSources = GetSelectedSources(Sources, "");
                string sSelectSourceTypes = GetSelectedTypes(SourceTypes, "SourceUIDType");
                string sSelectedParents = GetSelectedParents(Parents);
                string sSelectParentTypes = GetSelectedTypes(ParentTypes, "ParentUIDType");
                string sSelectedAssociations = GetSelectedAssociations(Associations);


                if (!string.IsNullOrEmpty(sDateClause))
                {
                    WhereList.Add(sDateClause);
                }
                if (!string.IsNullOrEmpty(sSelectedSources))
                {
                    WhereList.Add(sSelectedSources);
                }
                if (!string.IsNullOrEmpty(sSelectSourceTypes))
                {
                    WhereList.Add(sSelectSourceTypes);
                }
                if (!string.IsNullOrEmpty(sSelectedParents))
                {
                    WhereList.Add(sSelectedParents);
                }
                if (!string.IsNullOrEmpty(sSelectParentTypes))
                {
                    WhereList.Add(sSelectParentTypes);
                }
                if (!string.IsNullOrEmpty(sSelectedAssociations))
                {
                    WhereList.Add(sSelectedAssociations);
                }

                string sWhere = GetWhereClauseFromList(WhereList);

                //Complete SQL statement
                sSQL = sSelectFrom + sFromTable + sWhere;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sSQL;
        }

        /// <summary>
        /// Builds the Where component of the SQL line
        /// </summary>
        /// <param name="DataLimits"></param>
        /// <returns></returns>
        protected string GenerateSQLiteWhereDateClause(IReadDataLimits DataLimits, string sUNIONAlias="")
        {
            // Uses the same four cases as the T-SQL date clause, with MinValue meaning unset and
            // an empty string when neither bound is set. Here each bound goes through SQLite's
            // Datetime() with a yyyy-MM-dd HH:mm:ss.FFF string, and there is no tick comparison
            // option.
            string sWhereClause = "";
            string sAlias = "";

            if (!string.IsNullOrEmpty(sUNIONAlias))
            {
                sAlias = string.Format("{0}.", sUNIONAlias);
            }

            try
            {
                if (DataLimits != null && DataLimits.To != DataLimits.From && DataLimits.From != CommonTime.MinValue && DataLimits.To != CommonTime.MinValue)
                {
                    // The column is compared with the text that Datetime() returns for the bound,
                    // so the match depends on how TimeStamp is stored in the SQLite table.
                    sWhereClause = string.Format("({0}[TimeStamp] >= Datetime('{1}')) AND ({0}[TimeStamp] <= Datetime('{2}'))", sAlias, DataLimits.From.ToString("yyyy-MM-dd HH:mm:ss.FFF"), DataLimits.To.ToString("yyyy-MM-dd HH:mm:ss.FFF"));
                }
                else if (DataLimits != null && DataLimits.To != DataLimits.From && DataLimits.From != CommonTime.MinValue && DataLimits.To == CommonTime.MinValue)
                {
                    sWhereClause = string.Format("({0}[TimeStamp] >= Datetime('{1}'))", sAlias, DataLimits.From.ToString("yyyy-MM-dd HH:mm:ss.FFF"));
                }
                else if (DataLimits != null && DataLimits.To != DataLimits.From && DataLimits.To != CommonTime.MinValue && DataLimits.From == CommonTime.MinValue)
                {
                    sWhereClause = string.Format("({0}[TimeStamp] <= Datetime('{1}'))", sAlias, DataLimits.To.ToString("yyyy-MM-dd HH:mm:ss.FFF"));
                }
                else if (DataLimits != null && DataLimits.To == DataLimits.From && DataLimits.To != CommonTime.MinValue)
                {
                    sWhereClause = string.Format("({0}[TimeStamp] = Datetime('{1}'))", sAlias, DataLimits.To.ToString("yyyy-MM-dd HH:mm:ss.FFF"));
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[DI] Unexpected exception thrown when calling DataItems GenerateSQLiteWhereDateClause.", 51780);
                sWhereClause = "";
            }

            return sWhereClause;
        }
        
        protected string GetLIMIT(IReadDataLimits DataLimits)
        {
            // Unlike GetTopN, the result ends with a space. A TopN of 0 or less, or a null
            // DataLimits, gives no LIMIT.
            string sLimit = "";

            try
            {
                if (DataLimits != null && DataLimits.TopN > 0)
                {
                    sLimit = "LIMIT " + DataLimits.TopN.ToString() + " ";
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[DI] Unexpected exception thrown when calling DataItems GetLIMIT helper function.", 51780);
                sLimit = "";
            }

            return sLimit;
        }

        public SQLiteParameter CreateSQLiteParamWithValues(SQLiteCommand Cmd, string sName, System.Data.DbType dbTyp, bool bDBNull = false)
        {
            SQLiteParameter sqlparam = null;
            try
            {
                // CreateParameter only creates the parameter. It is not added to Cmd.Parameters
                // here, so the caller must add it. The Value is left unset unless bDBNull is true,
                // in which case it is DBNull. A null Cmd returns null.
                if (Cmd != null)
                {
                    sqlparam = Cmd.CreateParameter();
                    if (sqlparam != null)
                    {
                        sqlparam.ParameterName = sName;
                        sqlparam.DbType = dbTyp;
                        if (bDBNull)
                        {
                            sqlparam.Value = System.DBNull.Value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string sDetails = string.Format("[LOG]:[DI] Unexpected exception thrown creating SQLite parameter {0}.", sName);
                WindowsEvent.Log(ex, sDetails, 51780);
            }

            return sqlparam;
        }

        /// <summary>
        /// Resets the node parameters of a Nodes insert before each observation. Slots one and two
        /// start at -1 for ID, type and TAT, so an observation with fewer nodes writes -1 there.
        /// The associations and the slot three and four values start as null, so no value carries
        /// over from the previous observation.
        /// </summary>
        protected static void ResetNodeParameters(SQLiteCommand Cmd)
        {
            for (int j = 1; j <= 4; j++)
            {
                object oStart = (j <= 2) ? (object)(-1) : System.DBNull.Value;
                Cmd.Parameters[$"@NodeID{j}"].Value = oStart;
                Cmd.Parameters[$"@NodeID{j}Type"].Value = oStart;
                Cmd.Parameters[$"@TAT{j}"].Value = oStart;
                Cmd.Parameters[$"@TxAssocUID{j}"].Value = System.DBNull.Value;
                Cmd.Parameters[$"@RxAssocUID{j}"].Value = System.DBNull.Value;
            }
        }

        public object ExtractUIDValueAllowingNulls(BaseUID uidValue)
        {
            // Returns the boxed Value, or DBNull.Value for a null UID, so the result can go
            // straight into a parameter for a nullable column.
            if (uidValue != null)
            {
                return uidValue.Value;
            }
            else
            {
                return DBNull.Value;
            }
        }

        public long ExtractUIDValueNoNulls(BaseUID uidValue)
        {
            // A null UID becomes -1, for columns that cannot hold NULL.
            if (uidValue != null)
            {
                return uidValue.Value;
            }
            else
            {
                return -1;
            }

        }

        public object ExtractUIDTypeAllowingNulls(BaseUID uidValue)
        {
            // Writes GetStaticHashCode as the stored UID type code. ExtractRecordsDataItem passes
            // the same code to GenerateUIDFromHashCode when it rebuilds the UID from a row.
            if (uidValue != null)
            {
                return uidValue.GetStaticHashCode();
            }
            else
            {
                return DBNull.Value;
            }
        }

        public int ExtractUIDTypeNoNulls(BaseUID uidValue)
        {
            // Returns -1 for a null UID in place of a type code, for non-nullable type columns.
            if (uidValue != null)
            {
                return uidValue.GetStaticHashCode();
            }
            else
            {
                return -1;
            }
        }


        /// <summary>
        /// Check for non'sens
        /// </summary>
        /// <param name="dValue"></param>
        /// <param name="sVarName"></param>
        /// <param name="FailedVarList"></param>
        /// <returns></returns>
        public double ExtractDoubleNoNulls(double dValue, string sVarName, List<string> FailedVarList)
        {
            // NaN returns SqlDouble.MinValue / 2 at once without going through CheckBounds. It is
            // therefore not added to FailedVarList and does not lead to an alarm. Every other
            // value goes to CheckBounds.
            double dRetVal = (double)System.Data.SqlTypes.SqlDouble.MinValue/2;
            if (!double.IsNaN(dValue))
            {
                dRetVal = CheckBounds(dValue, sVarName, FailedVarList);
            }
            return dRetVal;
        }

        public double CheckBounds(double value, string sVarName, List<string> FailedVarList)
        {
            try
            {
               // Prevent "Number Overflow from being triggered by double/decimal variables which   need to stay within appripriate bounds for either DBNull
                double defDblValVerySmallPosNumThreshold = 2.23E-308;
                // Nonzero values closer to zero than these thresholds become 0 and are not
                // reported. For example, 1E-310 and -1E-310 both return 0 and leave FailedVarList
                // unchanged, while values at or beyond the thresholds pass through unchanged.
                double defDblValVerySmallNegNumThreshold = -2.23E-308;

                // NaN and the infinities are handled first, so the casts to SqlDouble further down
                // only see finite values. Each failed check appends the variable name with a
                // reason suffix. For example, speed at positive infinity becomes
                // SqlDouble.MaxValue and adds "speed(IsPositiveInfinity)".
                if (double.IsNaN(value))
                {
                    // NaN becomes half of SqlDouble.MinValue, the same value ExtractDoubleNoNulls
                    // returns, and is recorded as "(NaN)".
                    value = (double)(System.Data.SqlTypes.SqlDouble.Divide(System.Data.SqlTypes.SqlDouble.MinValue, 2));

                    FailedVarList.Add(sVarName + "(NaN)");
                }
                else if (double.IsNegativeInfinity(value))
                {
                    value = (double)System.Data.SqlTypes.SqlDouble.MinValue;

                    FailedVarList.Add(sVarName + "(IsNegativeInfinity)");
                }
                else if (double.IsPositiveInfinity(value))
                {
                    value = (double)System.Data.SqlTypes.SqlDouble.MaxValue;

                    FailedVarList.Add(sVarName + "(IsPositiveInfinity)");
                }
                else if ((System.Data.SqlTypes.SqlDouble)value > System.Data.SqlTypes.SqlDouble.MaxValue)
                {
                    // Values above the SqlDouble maximum are set to that maximum and recorded with
                    // "(>MaxValue)". The next branch does the same at the minimum with
                    // "(<MinValue)".
                    value = (double)System.Data.SqlTypes.SqlDouble.MaxValue;

                    FailedVarList.Add(sVarName + "(>MaxValue)");
                }
                else if ((System.Data.SqlTypes.SqlDouble)value < System.Data.SqlTypes.SqlDouble.MinValue)
                {
                    value = (double)System.Data.SqlTypes.SqlDouble.MinValue;

                    FailedVarList.Add(sVarName + "(<MinValue)");
                }                            
                else if (value > 0 && value < defDblValVerySmallPosNumThreshold)
                {
                    //prevent small positive doubles overflowing
                    value = 0;
                    // don't bother logging failed checkbounds for small value
                }
                else if (value < 0 && value > defDblValVerySmallNegNumThreshold)
                {
                   // prevent small negative doubles overflowing
                    value = 0;
                    //don't bother logging failed checkbounds for small value
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when calling CheckBounds.");
                // Any exception here, including Add on a null FailedVarList, makes the method
                // return 0.
                value = 0;
            }
            return value;
        }


        public void CheckWhetherToRaiseCheckBoundsAlarm(ApplicationDataTable bucket, List<string> FailedVarList)
        {
            // Marks the bucket with NewBoundsCheckError on every call that has failures. It builds
            // and raises an alarm only while bucket.BoundsCheckAlarm is null, so repeated failures
            // on one bucket raise a single alarm. A null or empty list changes nothing.
            if (bucket != null && FailedVarList != null && FailedVarList.Count > 0)
            {
                
                    bucket.NewBoundsCheckError = true;
               
                

                if (bucket.BoundsCheckAlarm == null)
                {
                    StringBuilder sVariables = new StringBuilder();

                    string sConjunction = string.Empty;

                    // The loop counts from 1, so i equals the count exactly at the last item,
                    // which is where the separator becomes " and ". The first item gets no prefix
                    // because sConjunction is still empty. ["a"] gives "a", ["a", "b"] gives "a
                    // and b", and ["a", "b", "c"] gives "a, b and c".
                    for (int i = 1; i <= FailedVarList.Count; i++)
                    {
                        string sVariable = FailedVarList[i - 1];

                        if (i > 1)
                        {
                            if (FailedVarList.Count == i)
                            {
                                sConjunction = " and ";
                            }
                            else
                            {
                                sConjunction = ", ";
                            }
                        }
                        sVariables.Append(sConjunction + sVariable);
                    }

                    RaiseBoundsCheckAlarm(bucket, sVariables.ToString());
                }
            }
        }

        private void RaiseBoundsCheckAlarm(ApplicationDataTable bucket,string sFailedVariables)
        {
            try
            {
                // Raises only when an alarm manager is present and the bucket holds no alarm yet.
                // The returned alarm is stored on the bucket, and that stored alarm is what
                // prevents later raises.
                if (AlarmEventMgrs != null && bucket.BoundsCheckAlarm == null)
                                   
                {
                    int alarmID = 5009;
                    // The parameter list holds the table name twice, followed by the joined
                    // variable list.
                    List<string> AlarmParams = new List<string>();
                    AlarmParams.Add(bucket.TableName);
                    AlarmParams.Add(bucket.TableName);
                    AlarmParams.Add(sFailedVariables);

                    // The alarm is raised with WARNING severity against a PhysicalObjectUID built
                    // from the bucket's ObsUID value. A null ObsUID throws here and is logged,
                    // which leaves BoundsCheckAlarm null so the next failing batch tries again.
                    bucket.BoundsCheckAlarm = AlarmEventMgrs.RaiseAlarm(new PhysicalObjectUID((long)((BaseUID)(bucket.ObsUID)).Value),
                                                                        null,
                                                                        null,                                                                     
                                                                        eSeverity.Warning,
                                                                        alarmID,
                                                                        AlarmParams);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when raising batch update invalid data alarm.", 51428);
            }
        }

        #region Connection

        protected SQLiteConnection GetConnection(IRepositoryDetails rep, bool bOpenConnection = false, SQLiteDatabaseOptions DBOptions = SQLiteDatabaseOptions.fDefault)
        {
            SQLiteConnection Con = null;

            string sConnOptions = "";
            // CREATE_NEW is tested first, so it wins when both flags are set. The suffix is added
            // without any check for a separator, so the repository's connection string must end
            // where a new key can start.
            if ((DBOptions & SQLiteDatabaseOptions.fCreateNew) != 0)
            {
                //drop any existing sqlite DB in same place
                sConnOptions = " New=True;";
            }
            else if ((DBOptions & SQLiteDatabaseOptions.fReadOnly) != 0)
            {
                sConnOptions = " Read Only=True;";
            }

            if (rep.Connection != null)
            {
                // The repository's shared connection (kept by the administrator) is not handed
                // out: each read disposes the connection it gets, so it opens its own.
                Con = new System.Data.SQLite.SQLiteConnection(rep.ConnectionString + sConnOptions);
            }
            else if (rep.eConnectionType == eConnectionStringType.eTrustedConnection)
            {
                //open up from directory created by tank                
                Con = new System.Data.SQLite.SQLiteConnection(rep.ConnectionString + sConnOptions);
            }
            else if (rep.eConnectionType == eConnectionStringType.eUserConnection)
            {                
                // All three construction branches build the same string, so the connection type
                // only matters when rep.Connection is null.
                Con = new System.Data.SQLite.SQLiteConnection(rep.ConnectionString + sConnOptions);
            }
            else
            {
                Con = new System.Data.SQLite.SQLiteConnection(rep.ConnectionString + sConnOptions);
            }

            // Opens only when the caller asked and the connection is not already open. A newly
            // built connection is otherwise returned closed.
            if (bOpenConnection && Con != null && Con.State != System.Data.ConnectionState.Open)
            {
                Con.Open();
            }

            return Con;
        }

        #endregion

        protected Dictionary<string, string> GetRetrievedSQLiteDataColumnInfo()
        {
            // Builds the same name-to-name lookup as GetRetrievedDataColumnInfo, but from
            // SQLiteReader. A repeated column name throws to the caller, and a null reader gives
            // an empty dictionary.
            Dictionary<string, string> ColumnNames = new Dictionary<string, string>();
            if (SQLiteReader != null)
            {
                System.Data.DataTable tSchema = SQLiteReader.GetSchemaTable();

                foreach (System.Data.DataRow fieldInfo in tSchema.Rows)
                {
                    System.Data.DataColumn columnName = tSchema.Columns[0];
                    ColumnNames.Add((string)fieldInfo[columnName], (string)fieldInfo[columnName]);
                }
            }

            return ColumnNames;
        }

        /// <summary>
        /// Extracts records from the Reader object and places those values into a new instance of the IDataItem returned to the caller.
        /// </summary>
        /// <returns>IDataItem</returns>
        protected void ExtractSQLiteRecordsDataItem(DataItem retDataItem, bool bReducedSet, Dictionary<string, string> ColumnNames, out CommonTime commonTime, DataItemType diType = DataItemType.UnknownDataItemType)
        {
            // Follows ExtractRecordsDataItem for SQLiteReader. Nulls are checked with IsDBNull on
            // the column ordinal, and there is no schema-version branch. commonTime is the row's
            // TimeStamp, the record time the writer stamps it with.
            SetDataItemDefaults(retDataItem);
            commonTime = CommonTime.MinValue;

            long nTimeStampTicks = 0;           

            try
            {
                // ObsUID is read as Int64 without the reduced-set check. A missing column makes
                // GetOrdinal throw inside the extractor, so the ObservationUID is built from 0.
                retDataItem.ObsUID = new ObservationUID(ExtractSQLiteRecordsDataValue("ObsUID", 0L));

                if (!bReducedSet || ColumnNames.ContainsKey("SourceUID"))
                {
                    if (diType == DataItemType.UnknownDataItemType)
                    {
                        retDataItem.SourceUID = (PhysicalObjectUID)BaseUID.GenerateUIDFromHashCode(ExtractSQLiteRecordsDataValue("SourceUIDType", 0), ExtractSQLiteRecordsDataValue("SourceUID", 0L));
                    }
                    else if (diType == DataItemType.UnknownDataItemType)
                    {
                        retDataItem.SourceUID = (DataObjectUID)BaseUID.GenerateUIDFromHashCode(ExtractSQLiteRecordsDataValue("SourceUIDType", 0), ExtractSQLiteRecordsDataValue("SourceUID", 0L));
                    }
                }



                // As on the SQL Server side, FixNumber is read only when ColumnNames lists it.
                // Convert.ToUInt32 rounds a fraction and throws for negative or oversized values,
                // which stops extraction through the outer catch.
                retDataItem.FixNumber = Convert.ToUInt32(ExtractSQLiteRecordsDataValue("FixNumber", (decimal)0, true, ColumnNames));

                nTimeStampTicks = ExtractSQLiteRecordsDataValue("TimeStampNanoSeconds", 0L, bReducedSet, ColumnNames);
                if (nTimeStampTicks != 0)
                {
                    retDataItem.TimeStamp = new InstrumentTime(nTimeStampTicks, 1);
                }
                ExtractSQLiteRecordsDataValue("PtpTimeStampNanoSeconds", 0L, bReducedSet, ColumnNames);
                commonTime = new CommonTime(ExtractSQLiteRecordsDataValue("TimeStamp", DateTime.MinValue, bReducedSet, ColumnNames));

                // GetOrdinal throws for a missing column. The && stops at ContainsKey when the
                // column is absent, so the check order must stay as it is.
                if (ColumnNames.ContainsKey("ParentUID") && !SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal("ParentUID")))
                {
                    retDataItem.ParentUID = (ReferenceFrameUID)BaseUID.GenerateUIDFromHashCode(ExtractSQLiteRecordsDataValue("ParentUIDType", 0), ExtractSQLiteRecordsDataValue("ParentUID", 0L));
                }
                if (ColumnNames.ContainsKey("AssocUID") && !SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal("AssocUID")))
                {
                    retDataItem.AssocUID = new AssociationUID(ExtractSQLiteRecordsDataValue("AssocUID", 0L, bReducedSet, ColumnNames));
                }
                if (ColumnNames.ContainsKey("FilterUID") && !SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal("FilterUID")))
                {
                    // FilterUID is built as a DataObjectUID from the stored value alone, in the
                    // same way as on the SQL Server side.
                    retDataItem.FilterUID = new DataObjectUID(ExtractSQLiteRecordsDataValue("FilterUID", 0L, bReducedSet, ColumnNames));
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

        }

        #region SQLite Extraction functions

        /// <summary>
        /// Called to extract a decimal value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected decimal ExtractSQLiteRecordsDataValue(string sColumnName, decimal nDefault = 0, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            decimal ret = nDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    // The pattern used by every SQLite extractor: GetOrdinal throws when the
                    // column is missing, and the typed getter throws when the stored value cannot
                    // be read as that type. Both end in the catch, which returns the default.
                    if (!SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal(sColumnName)))
                    {
                        ret = (decimal)SQLiteReader.GetDecimal((SQLiteReader.GetOrdinal(sColumnName)));
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Decimal ExtractSQLiteRecordsDataValue() exception for " + sColumnName);
                ret = nDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a Int64 value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected long ExtractSQLiteRecordsDataValue(string sColumnName, long nDefault = 0, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            long ret = nDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (!SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal(sColumnName)))
                    {
                        // GetInt64 already returns a long, so the cast changes nothing.
                        ret = (long)SQLiteReader.GetInt64((SQLiteReader.GetOrdinal(sColumnName)));
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Int64 ExtractSQLiteRecordsDataValue() exception for " + sColumnName);
                ret = nDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a UInt64 value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected ulong ExtractSQLiteRecordsDataValue(string sColumnName, ulong nDefault = 0, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            ulong ret = nDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (!SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal(sColumnName)))
                    {
                        // GetInt64 is followed by a cast to ulong, which in the default unchecked
                        // context turns a stored -1 into 18446744073709551615.
                        ret = (ulong)SQLiteReader.GetInt64((SQLiteReader.GetOrdinal(sColumnName)));
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "UInt64 ExtractSQLiteRecordsDataValue() exception for " + sColumnName);
                ret = nDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a Int32 value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected int ExtractSQLiteRecordsDataValue(string sColumnName, int nDefault = 0, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            int ret = nDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (!SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal(sColumnName)))
                    {
                        // GetInt32 reads the column as a 32-bit value. The cast changes nothing.
                        ret = (int)SQLiteReader.GetInt32((SQLiteReader.GetOrdinal(sColumnName)));
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Int32 ExtractSQLiteRecordsDataValue() exception for " + sColumnName);
                ret = nDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a UInt32 value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected uint ExtractSQLiteRecordsDataValue(string sColumnName, uint nDefault = 0, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            uint ret = nDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (!SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal(sColumnName)))
                    {
                        // GetInt32 is followed by a cast to uint, which in the default unchecked
                        // context turns a stored -1 into 4294967295.
                        ret = (uint)SQLiteReader.GetInt32((SQLiteReader.GetOrdinal(sColumnName)));
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "UInt32 ExtractSQLiteRecordsDataValue() exception for " + sColumnName);
                ret = nDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a Int16 value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected short ExtractSQLiteRecordsDataValue(string sColumnName, short nDefault = 0, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            short ret = nDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (!SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal(sColumnName)))
                    {
                        // GetInt16 reads the column as a 16-bit value.
                        ret = (short)SQLiteReader.GetInt16((SQLiteReader.GetOrdinal(sColumnName)));
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Int16 ExtractSQLiteRecordsDataValue() exception for " + sColumnName);
                ret = nDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a UInt16 value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected ushort ExtractSQLiteRecordsDataValue(string sColumnName, ushort nDefault = 0, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            ushort ret = nDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (!SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal(sColumnName)))
                    {
                        // GetInt16 is followed by a cast to ushort, which in the default unchecked
                        // context turns a stored -1 into 65535.
                        ret = (ushort)SQLiteReader.GetInt16((SQLiteReader.GetOrdinal(sColumnName)));
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "UInt16 ExtractSQLiteRecordsDataValue() exception for " + sColumnName);
                ret = nDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a Double value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected double ExtractSQLiteRecordsDataValue(string sColumnName, double dDefault = 0, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            double ret = dDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (!SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal(sColumnName)))
                    {
                        // GetDouble reads the column as a double, and any failure returns the
                        // default.
                        ret = (double)SQLiteReader.GetDouble((SQLiteReader.GetOrdinal(sColumnName)));
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Double ExtractSQLiteRecordsDataValue() exception for " + sColumnName);
                ret = dDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a boolean value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected bool ExtractSQLiteRecordsDataValue(string sColumnName, bool bDefault = false, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            bool ret = bDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (!SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal(sColumnName)))
                    {
                        // GetBoolean reads the column as a bool, and any failure returns the
                        // default.
                        ret = (bool)SQLiteReader.GetBoolean((SQLiteReader.GetOrdinal(sColumnName)));
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Boolean ExtractSQLiteRecordsDataValue() exception for " + sColumnName);
                ret = bDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a string value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected string ExtractSQLiteRecordsDataValue(string sColumnName, string sDefault = "", bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            string ret = sDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (!SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal(sColumnName)))
                    {
                        // GetString reads the column as text. A failure returns the default, which
                        // is an empty string unless the caller gives another.
                        ret = (string)SQLiteReader.GetString((SQLiteReader.GetOrdinal(sColumnName)));
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "String ExtractSQLiteRecordsDataValue() exception for " + sColumnName);
                ret = sDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a byte value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected byte ExtractSQLiteRecordsDataValue(string sColumnName, byte byDefault = 0x00, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            byte ret = byDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (!SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal(sColumnName)))
                    {
                        // GetByte reads a single byte value, and any failure returns the default.
                        ret = (byte)SQLiteReader.GetByte((SQLiteReader.GetOrdinal(sColumnName)));
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Byte ExtractSQLiteRecordsDataValue() exception for " + sColumnName);
                ret = byDefault;
            }

            return ret;
        }

        /// <summary>
        /// Called to extract a DateTime value based on a column name.
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        protected DateTime ExtractSQLiteRecordsDataValue(string sColumnName, DateTime dtDefault, bool bReducedSet = false, Dictionary<string, string> ColumnNames = null)
        {
            DateTime ret = dtDefault;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (!SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal(sColumnName)))
                    {
                        // GetDateTime reads the column as a DateTime. The caller must pass a
                        // default because this overload has no optional one.
                        ret = (DateTime)SQLiteReader.GetDateTime((SQLiteReader.GetOrdinal(sColumnName)));
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "DateTime ExtractSQLiteRecordsDataValue() exception for " + sColumnName);
                ret = dtDefault;
            }

            return ret;
        }

        protected DeviceUID ExtractSQLiteNullableDeviceUID(string sColumnName, bool bReducedSet, Dictionary<string, string> ColumnNames)
        {
            DeviceUID ret = null;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (!SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal(sColumnName)))
                    {
                        // After the null check, the Int64 extractor reads the value again. An
                        // unreadable value makes that inner call return 0, and a DeviceUID of 0
                        // comes back rather than null.
                        ret = new DeviceUID(ExtractSQLiteRecordsDataValue(sColumnName, 0L));
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "DeviceUID ExtractSQLiteNullableDeviceUID() exception for " + sColumnName);
                ret = null;
            }

            return ret;
        }

        protected PhysicalObjectUID ExtractSQLiteNullablePhysicalObjectUID(string sColumnName, bool bReducedSet, Dictionary<string, string> ColumnNames)
        {
            PhysicalObjectUID ret = null;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (!SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal(sColumnName)))
                    {
                        // Gives null for a missing or null column, and a PhysicalObjectUID of 0
                        // when the inner Int64 read fails.
                        ret = new PhysicalObjectUID(ExtractSQLiteRecordsDataValue(sColumnName, 0L));
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "PhysicalObjectUID ExtractSQLiteNullablePhysicalObjectUID() exception for " + sColumnName);
                ret = null;
            }

            return ret;
        }

        protected AssociationUID ExtractSQLiteNullableAssociationUID(string sColumnName, bool bReducedSet, Dictionary<string, string> ColumnNames)
        {
            AssociationUID ret = null;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (!SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal(sColumnName)))
                    {
                        // Gives null for a missing or null column, and an AssociationUID of 0 when
                        // the inner Int64 read fails.
                        ret = new AssociationUID(ExtractSQLiteRecordsDataValue(sColumnName, 0L));
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "AssociationUID ExtractSQLiteNullableAssociationUID() exception for " + sColumnName);
                ret = null;
            }

            return ret;
        }

        protected ReferenceFrameUID ExtractSQLiteNullableReferenceFrameUID(string sColumnName, bool bReducedSet, Dictionary<string, string> ColumnNames)
        {
            ReferenceFrameUID ret = null;

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (!SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal(sColumnName)))
                    {
                        // Gives null for a missing or null column, and a ReferenceFrameUID of 0
                        // when the inner Int64 read fails.
                        ret = new ReferenceFrameUID(ExtractSQLiteRecordsDataValue(sColumnName, 0L));
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "ReferenceFrameUID ExtractSQLiteNullableReferenceFrameUID() exception for " + sColumnName);
                ret = null;
            }

            return ret;
        }

        protected TimeSpan ExtractSQLiteNullableTimeSpan(string sColumnName, bool bReducedSet, Dictionary<string, string> ColumnNames)
        {
            TimeSpan ret = new TimeSpan(0);

            try
            {
                if (!bReducedSet || ColumnNames.ContainsKey(sColumnName))
                {
                    if (!SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal(sColumnName)))
                    {
                        // The stored Int64 becomes a TimeSpan tick count. A missing, null or
                        // unreadable column gives a zero TimeSpan.
                        ret = new TimeSpan(ExtractSQLiteRecordsDataValue(sColumnName, 0L));
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "TimeSpan ExtractSQLiteNullableTimeSpan() exception for " + sColumnName);
                ret = new TimeSpan(0);
            }

            return ret;
        }
        #endregion

        #endregion

        #endregion

        #region Data Accessors

        /// <summary>
        /// Each statement generator writes this from DataLimits. The SQL shape is decided by
        /// Repository.Version.SchemaVersion, not by this property.
        /// </summary>
        public string SchemaVersion
        {
            get
            {
                return this.m_SchemaVersion;
            }
            set
            {
                this.m_SchemaVersion = value;
            }
        }
        #region Common
        public String ConnectionString
        {
            get
            {
                return this.m_ConnectionString;
            }
            set
            {
                this.m_ConnectionString = value;
            }
        }

        #endregion

        #region TSQL

        /// <summary>
        /// The count readers replace this on each call and reset it to null when they finish, so it
        /// is null between calls.
        /// </summary>
        public SqlConnection Connection
        {
            get
            {
                return this.m_SqlCon;
            }
            set
            {
                this.m_SqlCon = value;
            }
        }

        public SqlCommand Command
        {
            get
            {
                return this.m_Cmd;
            }
            set
            {
                this.m_Cmd = value;
            }
        }

        /// <summary>
        /// Callers must assign the open reader and advance it to a row before calling
        /// ExtractRecordsDataItem or any SQL Server extractor.
        /// </summary>
        public SqlDataReader Reader
        {
            get
            {
                return this.m_rdr;
            }
            set
            {
                this.m_rdr = value;
            }
        }

        #endregion

        #region SQLite

        public System.Data.SQLite.SQLiteConnection SQLiteCon
        {
            get
            {
                return this.m_SQLiteCon;
            }
            set
            {
                this.m_SQLiteCon = value;
            }
        }
        public System.Data.SQLite.SQLiteTransaction SQLiteTrans
        {
            get
            {
                return this.m_SQLiteTransaction;
            }
            set
            {
                this.m_SQLiteTransaction = value;
            }
        }

        public System.Data.SQLite.SQLiteCommand SQLiteCmd
        {
            get
            {
                return this.m_SQLiteCmd;
            }
            set
            {
                this.m_SQLiteCmd = value;
            }
        }

        /// <summary>
        /// Callers must assign the reader and advance it to a row before calling
        /// ExtractSQLiteRecordsDataItem or any SQLite extractor.
        /// </summary>
        public System.Data.SQLite.SQLiteDataReader SQLiteReader
        {
            get
            {
                return this.m_SQLiteRdr;
            }
            set
            {
                this.m_SQLiteRdr = value;
            }
        }
        /// <summary>
        /// Con_Commit signals this event. It must be assigned before the commit callback fires,
        /// because a null event is skipped and anyone waiting would never be released.
        /// </summary>
        public ManualResetEvent CommitCompletionEvent
        {
            get
            {
                return this.m_CommitCompletionEvent;
            }
            set
            {
                this.m_CommitCompletionEvent = value;
            }
        }
        #endregion

        /// <summary>
        /// The dispatch methods compare only against SQLSERVERTSQL and SQLITE. The SQLite
        /// constructor sets this to SQLITE.
        /// </summary>
        public eRepositoryType RepositoryType
        {
            get
            {
                return this.m_RepositoryType;
            }
            set
            {
                this.m_RepositoryType = value;
            }
        }

        /// <summary>
        /// Must be set, with a non-null Version, before generating SQL or extracting rows, because
        /// the schema comparisons read Repository.Version.SchemaVersion.
        /// </summary>
        public IRepositoryDetails Repository
        {
            get
            {
                return this.m_Repository;
            }
            set
            {
                this.m_Repository = value;
            }
        }     
        /// <summary>
        /// Assign this before running bounds checks if an alarm should be raised. While it is null,
        /// failures only set NewBoundsCheckError on the bucket.
        /// </summary>
        public IAlarmsAndEvents AlarmEventMgrs
        {
            get
            {
                return this.m_AlarmEventMgrs;
            }
            set
            {
                this.m_AlarmEventMgrs = value;
            }
        }

        #region Callback Handlers

        /// <summary>
        /// Read-only. It returns null on objects built by the SQLite constructor and after
        /// deserialization, because the field is NonSerialized.
        /// </summary>
        public SuperDelegate RxDataHandler
        {
            get
            {
                return this.m_RxDataHandler;
            }
        }
                
        #endregion

        #endregion
    }

    #endregion
}
