/*
 * Reads and writes pitch, roll and heading correction records in the VRUCorrectionData table.
 * Reads enter through ReadData, which picks the SQL Server or SQLite reader by repository type.
 * Both readers turn each row into a PRHCorrectionData wrapped in a LoggerDataItem. For
 * asynchronous requests they hand full batches to RxDataHandler subscribers, and the last
 * repository sends a final event. A list passed by ref carries unsent rows from one repository
 * read to the next, so each returned count leaves out rows the list already held. Writes go
 * through SQLiteBulkInsert, using the connection and transaction given to the second constructor.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SQLite;

using Ixmebex.Data;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Generic.DataTypes;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using System.Data;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// To support logging of PRH correction data within a SQL repository.
    /// </summary>
    [Serializable]
    internal class PRHCorrectionDataLog : DataItemLog
    {
        #region CONSTRUCTOR

        /// <summary>
        /// Constructor for reading from a repository. A non-null handler is subscribed to
        /// RxDataHandler so it receives the batches and the final event fired by the readers; with
        /// a null handler nothing is subscribed.
        /// </summary>
        public PRHCorrectionDataLog (IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler)
            : base(repository)
        {
            if (receivedDataHandler != null)
                this.RxDataHandler.SubscribeTo (receivedDataHandler);
        }

        /// <summary>
        /// Constructor for bulk insertion. SQLiteBulkInsert runs every INSERT on this connection
        /// and inside this transaction, so committing or rolling back is left to whoever supplied
        /// them.
        /// </summary>
        public PRHCorrectionDataLog (SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
            : base(sqliteCon, sqliteTran)
        {
        }

        #endregion CONSTRUCTOR

        #region METHODS

        /// <see cref="ILoggerDataItemLog.ReadData (String, eDataRetrievalMethod, Int32, Boolean, Boolean, ref List &lt; ILoggerDataItem &gt;)"/>
        public override int ReadData (string           sSQL,
                                      eDataRetrievalMethod RetMethod,
                                      int              nBufferSize,
                                      bool             bLastRepository,
                                      bool             bReducedSet,
                                      ref List<ILoggerDataItem> RetrievedData)
        {
            int nDataItemCount = 0;

            try
            {
                // Only SQL Server and SQLite repositories are read; any other repository type
                // falls through and returns 0 without touching RetrievedData.
                if (this.RepositoryType == eRepositoryType.SQLServer)
                {
                    nDataItemCount = ReadSQLServerData (sSQL,
                                                        RetMethod,
                                                        nBufferSize,
                                                        bLastRepository,
                                                        bReducedSet,
                                                        ref RetrievedData);
                }
                else if (this.RepositoryType == eRepositoryType.SQLite)
                {
                    nDataItemCount = ReadSQLiteData (sSQL,
                                                     RetMethod,
                                                     nBufferSize,
                                                     bLastRepository,
                                                     bReducedSet,
                                                     ref RetrievedData);
                }
            }
            catch (Exception ex)
            {
                // Any exception escaping either reader is logged here and reported as zero items
                // read.
                WindowsEvent.Log (ex, "[LOG]:[VCDL] Unexpected exception thrown when reading data.", 51637);
                nDataItemCount = 0;
            }

            return nDataItemCount;
        }

        /// <see cref="DataItemLog.GenerateSQLStatement(List{PhysicalObjectUID},List{ReferenceFrameUID},List{AssociationUID},IReadDataLimits,int)"/>
        public override string GenerateSQLStatement (List<PhysicalObjectUID> Sources,
                                                     List<ReferenceFrameUID> Parents,
                                                     List<AssociationUID> Associations,
                                                     IReadDataLimits DataLimits,
                                                     int CumulativeDataCount)
        {
            // Uses the same table name the bulk insert writes to, so generated queries read back
            // the rows this class stores.
            return GenerateSQLStatement ("VRUCorrectionData",
                                         Sources,
                                         Parents,
                                         Associations,
                                         DataLimits,
                                         CumulativeDataCount);
        }

        /// <see cref="DataItemLog.GenerateCountSQLStatement(List{PhysicalObjectUID},List{ReferenceFrameUID},List{AssociationUID},IReadDataLimits)"/>
        public override string GenerateCountSQLStatement (List<PhysicalObjectUID> Sources,
                                                          List<ReferenceFrameUID> Parents,
                                                          List<AssociationUID> Associations,
                                                          IReadDataLimits DataLimits)
        {
            // Count queries target the same table as the read statement above, so counts and reads
            // cover the same rows.
            return GenerateCountSQLStatement ("VRUCorrectionData",
                                              Sources,
                                              Parents,
                                              Associations,
                                              DataLimits);
        }

        /// <summary>
        /// Reads SQL Server PRH correction data from the current repository. 
        /// </summary>
        /// <param name="sSQL">The fully resolved SQL statement used to retrieve data.</param>
        /// <param name="RetMethod">The method in which the data was requested (e.g. sync or async).</param>
        /// <param name="nBufferSize">For SQL Server this is number of records to read from the database per event firing.</param>
        /// <param name="bLastRepository">If true indicates the data read from this repository is the last data that will be read.</param>
        /// <param name="bReducedSet">If true indicates the retrieved data is actually a reduced data set.</param>
        /// <param name="RetrievedData">The retrieved data upon exit will be added to this ref parameter.</param>
        /// <returns>The number of observations read from the database.</returns>
        private int ReadSQLServerData (string               sSQL,
                                       eDataRetrievalMethod RetMethod,
                                       int                  nBufferSize,
                                       bool                 bLastRepository,
                                       bool                 bReducedSet,
                                       ref List<ILoggerDataItem> RetrievedData)
        {
            int nRetrievedObsCount = 0;
            // nDataBufferCount holds how many items RetrievedData already had on entry. Those
            // items are subtracted from every count, so only rows added by this call are counted.
            int nDataBufferCount = 0;

            if (RetrievedData != null)
                nDataBufferCount = RetrievedData.Count;

            try
            {
                // A new connection is made on every call, and the using block disposes it when
                // reading ends or fails.
                this.Connection = new SqlConnection (this.ConnectionString);
                using (this.Connection)
                {
                    this.Command = new SqlCommand ();
                    if (this.Connection != null && this.Command != null)
                    {
                        this.Command.Connection = this.Connection;
                        this.Command.CommandType = CommandType.Text;
                        this.Command.CommandText = sSQL;
                        this.Command.CommandTimeout = 60;   // 60 seconds

                        // The event arguments report which data type a batch holds; this list
                        // always names only PRH corrections.
                        List<DataItemType> DataItemTypes = new List<DataItemType> ();
                        DataItemTypes.Add (DataItemType.PRHCorrectionData);

                        this.Connection.Open ();
                        this.Reader = this.Command.ExecuteReader ();

                        // With no rows the loop is skipped. RetrievedData can then stay null,
                        // which the guard before the final count handles.
                        if (this.Reader.HasRows == true)
                        {
                            //Loop around reading as many obs from this repository as required
                            //Ok to read in this way as all are standard obs from the same table in the same repository
                            if (RetrievedData == null)
                                RetrievedData = new List<ILoggerDataItem> ();

                            // Column information is fetched once per query and passed, together
                            // with bReducedSet, to every extract call for each row.
                            Dictionary<string, string> ReadDataColumnInfo = GetRetrievedDataColumnInfo ();

                            // One DataItem is reused for all rows; ExtractRecordsDataItem refills
                            // it from the current row before each observation is built.
                            var Corrections = new DataItem ();
                            CommonTime timeReceived = CommonTime.MinValue;

                            while (this.Reader.Read ())
                            {
                                try
                                {
                                    // Fills the shared UIDs and timestamp and writes the row's
                                    // received time into timeReceived through the out parameter.
                                    ExtractRecordsDataItem (Corrections, bReducedSet, ReadDataColumnInfo, out timeReceived, DataItemType.UnknownDataItemType);

                                    // double.NaN is passed as the fallback value for each angle.
                                    double Pitch =   ExtractRecordsDataValue ("Pitch"  , double.NaN, bReducedSet, ReadDataColumnInfo);
                                    double Roll =    ExtractRecordsDataValue ("Roll"   , double.NaN, bReducedSet, ReadDataColumnInfo);
                                    double Heading = ExtractRecordsDataValue ("Heading", double.NaN, bReducedSet, ReadDataColumnInfo);

                                    // The `as` casts give null if the extracted UIDs are not of
                                    // the expected types.
                                    var Obs = new PRHCorrectionData (Corrections.ObsUID as ObservationUID,
                                                                     Corrections.SourceUID as PhysicalObjectUID,
                                                                     Corrections.ParentUID,
                                                                     Corrections.AssocUID,
                                                                     Corrections.TimeStamp,
                                                                     Pitch,
                                                                     Roll,
                                                                     Heading);

                                    var LoggedDataItem = new Observations.LoggerDataItem (Obs, timeReceived);
                                    RetrievedData.Add (LoggedDataItem);
                                }
                                catch (Exception ex)
                                {
                                    // A row that fails to convert is logged and skipped; reading
                                    // carries on with the next row and nothing is added for it.
                                    WindowsEvent.Log (ex, "[LOG]:[VCDL] Unexpected exception thrown when extracting obs data.", 51636);
                                }

                                // Batches are only handed out for asynchronous requests with a
                                // handler object present; otherwise every row stays in
                                // RetrievedData.
                                if (this.RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered)
                                {
                                    // Example: with nBufferSize 100 and 30 items carried in, the
                                    // event fires after 70 more rows and 100 - 30 = 70 is counted.
                                    // With the carried items gone, the next batch fires after a
                                    // full 100 rows.
                                    if (RetrievedData.Count == nBufferSize)
                                    {
                                        // The false flag marks this as an intermediate batch, not
                                        // the end of the data.
                                        this.RxDataHandler.Fire (this, new ReceivedLoggerDataEventArgs (RetrievedData, DataItemTypes, false));

                                        nRetrievedObsCount += RetrievedData.Count - nDataBufferCount;

                                        //Reset count of buffered records
                                        RetrievedData = new List<ILoggerDataItem> ();
                                        // A new list is assigned rather than clearing the old one,
                                        // so the list just handed to subscribers is not changed
                                        // afterwards. The carried-in count is zeroed because the
                                        // new list holds only rows from this repository.
                                        nDataBufferCount = 0;
                                    }
                                }
                            }
                        }

                        // The reader is closed before the final event and the final count; rows
                        // are already materialised in RetrievedData.
                        this.Reader.Close ();

                        if (this.RxDataHandler != null)
                        {
                            // Only the last repository sends the final event, flagged true.
                            // Otherwise leftover rows stay in RetrievedData and reach the caller
                            // through the ref parameter.
                            if (bLastRepository)
                                this.RxDataHandler.Fire (this, new ReceivedLoggerDataEventArgs (RetrievedData, DataItemTypes, true));

                            // Adds the rows left over after the last full batch. Example: 30
                            // carried in, then 150 rows read with nBufferSize 100 gives 70 at the
                            // flush plus 80 - 0 = 80 here, 150 in total.
                            if (RetrievedData != null)
                                nRetrievedObsCount += RetrievedData.Count - nDataBufferCount;
                        }
                    }

                    this.Connection.Close ();
                }
            }
            catch (Exception ex)
            {
                // Connection, command or reader failures are logged here and the count gathered so
                // far is returned.
                WindowsEvent.Log (ex, "[LOG]:[VCDL] Unexpected exception thrown when reading data.", 51637);
            }

            return nRetrievedObsCount;
        }

        #region OVERRIDEN METHODS

        /// <see cref="DataItemLog.SQLiteBulkInsert(ApplicationDataTable)"/>
        public override Boolean SQLiteBulkInsert (ApplicationDataTable bucket)
        {
            bool bInserted = false;

            try
            {
                // Sources is passed to each ExtractDoubleNoNulls call and then to
                // CheckWhetherToRaiseCheckBoundsAlarm after all rows are inserted, so whatever
                // those calls add to it is acted on once per bucket.
                List<String> Sources = new List<string> ();

                // One command and one set of parameters serve every row; only the parameter values
                // change inside the loop.
                using (SQLiteCommand cmd = new SQLiteCommand (this.SQLiteCon))
                {
                    // Each parameter is created with its name and DbType and added to
                    // cmd.Parameters below, where the INSERT text refers to it by the same name.
                    SQLiteParameter ObsUIDParameter =   CreateSQLiteParamWithValues (cmd, "@ObsUID",      DbType.Int64, false);
                    SQLiteParameter SourceUIDParameter =CreateSQLiteParamWithValues (cmd,"@SourceUID",    DbType.Int64, false);
                    SQLiteParameter SourceUIDType =     CreateSQLiteParamWithValues (cmd, "@SourceUIDType", DbType.Int64, false);
                    SQLiteParameter ParentUIDParameter =CreateSQLiteParamWithValues (cmd,"@ParentUID",    DbType.Int64, false);
                    SQLiteParameter ParentUIDType =     CreateSQLiteParamWithValues (cmd, "@ParentUIDType", DbType.Int64, false);
                    SQLiteParameter AssocUIDParameter = CreateSQLiteParamWithValues (cmd,"@AssocUID",     DbType.Int64, false);
                    SQLiteParameter TimeStampParameter =CreateSQLiteParamWithValues (cmd,"@TimeStamp",    DbType.DateTime2, false);
                    SQLiteParameter TicksParameter =    CreateSQLiteParamWithValues(cmd, "@TimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter PtpTicksParameter = CreateSQLiteParamWithValues(cmd, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
                    SQLiteParameter PitchParameter =    CreateSQLiteParamWithValues (cmd,"@Pitch",        DbType.Double, false);
                    SQLiteParameter RollParameter =     CreateSQLiteParamWithValues (cmd, "@Roll", DbType.Double, false);
                    SQLiteParameter HeadingParameter =  CreateSQLiteParamWithValues (cmd, "@Heading", DbType.Double, false);

                    cmd.CommandText = "INSERT INTO" +
                                              " VRUCorrectionData" +
                                              " (ObsUID," +
                                              " SourceUID," +
                                              " SourceUIDType," +
                                              " ParentUID," +
                                              " ParentUIDType," +
                                              " AssocUID," +
                                              " TimeStamp," +
                                              " TimeStampNanoSeconds," +
                                              " PtpTimeStampNanoSeconds," +
                                              " Pitch," +
                                              " Roll," +
                                              " Heading)" +
                                              " VALUES" +
                                              " (@ObsUID," +
                                              " @SourceUID," +
                                              " @SourceUIDType," +
                                              " @ParentUID," +
                                              " @ParentUIDType," +
                                              " @AssocUID," +
                                              " @TimeStamp," +
                                              " @TimeStampNanoSeconds," +
                                              " @PtpTimeStampNanoSeconds," +
                                              " @Pitch," +
                                              " @Roll," +
                                              " @Heading);";

                    // Binding the command to the shared transaction keeps each row's INSERT part
                    // of that transaction.
                    cmd.Transaction = this.SQLiteTrans;
                    cmd.Parameters.Add (ObsUIDParameter);
                    cmd.Parameters.Add (SourceUIDParameter);
                    cmd.Parameters.Add (SourceUIDType);
                    cmd.Parameters.Add (ParentUIDParameter);
                    cmd.Parameters.Add (ParentUIDType);
                    cmd.Parameters.Add (AssocUIDParameter);
                    cmd.Parameters.Add (TimeStampParameter);
                    cmd.Parameters.Add (TicksParameter);
                    cmd.Parameters.Add (PtpTicksParameter);
                    cmd.Parameters.Add (PitchParameter);
                    cmd.Parameters.Add (RollParameter);
                    cmd.Parameters.Add (HeadingParameter);

                    // Every item in the buffer is cast to PRHCorrectionData; any other type
                    // throws, which ends the insert through the catch below.
                    foreach (PRHCorrectionData item in bucket.DataBuffer)
                    {
                        // Source and parent UIDs each fill two columns, a value and a type, while
                        // observation and association UIDs fill a value column only.
                        ObsUIDParameter.Value =     ExtractUIDValueNoNulls (item.ObsUID);
                        SourceUIDParameter.Value =  ExtractUIDValueNoNulls (item.SourceUID);
                        SourceUIDType.Value =       ExtractUIDTypeNoNulls (item.SourceUID);
                        ParentUIDParameter.Value =  ExtractUIDValueAllowingNulls (item.ParentUID);
                        ParentUIDType.Value =       ExtractUIDTypeAllowingNulls (item.ParentUID);
                        AssocUIDParameter.Value =   ExtractUIDValueAllowingNulls (item.AssocUID);
                        TicksParameter.Value =      item.TimeStamp.Ticks;
                        // Each angle is checked through ExtractDoubleNoNulls with its column name
                        // and the shared Sources list before being bound.
                        PitchParameter.Value =      ExtractDoubleNoNulls (item.Pitch, "Pitch", Sources);
                        RollParameter.Value =       ExtractDoubleNoNulls (item.Roll, "Roll", Sources);
                        HeadingParameter.Value =    ExtractDoubleNoNulls (item.Heading, "Heading", Sources);

                        // Executes one INSERT per item, so a failure partway leaves earlier rows
                        // written inside the open transaction.
                        cmd.ExecuteNonQuery();
                    }

                    // Reached only after every item is inserted. An empty buffer also reports
                    // true.
                    bInserted = true;
                }

                // Runs only after a fully successful insert, using what the angle extractors
                // gathered in Sources.
                CheckWhetherToRaiseCheckBoundsAlarm (bucket, Sources);
            }
            catch (Exception ex)
            {
                // Because the exception is rethrown, a failure never returns false; callers see
                // the exception and the trace output instead.
                bInserted = false;
                System.Diagnostics.Trace.WriteLine (ex.ToString ());
                throw ex;
            }

            return bInserted;
        }

        /// <summary>
        /// Reads SQLite PRH correction data from the current repository. 
        /// </summary>
        /// <param name="sSQL">The fully resolved SQL statement used to retrieve data.</param>
        /// <param name="RetMethod">The method in which the data was requested (e.g. sync or async).</param>
        /// <param name="nBufferSize">For SQL Server this is number of records to read from the database per event firing.</param>
        /// <param name="bLastRepository">If true indicates the data read from this repository is the last data that will be read.</param>
        /// <param name="bReducedSet">If true indicates the retrieved data is actually a reduced data set.</param>
        /// <param name="RetrievedData">The retrieved data upon exit will be added to this ref parameter.</param>
        /// <returns>The number of observations read from the database.</returns>
        private int ReadSQLiteData (string               sSQL,
                                    eDataRetrievalMethod RetMethod,
                                    int                  nBufferSize,
                                    bool                 bLastRepository,
                                    bool                 bReducedSet,
                                    ref List<ILoggerDataItem> RetrievedData)
        {
            int nRetrievedObsCount = 0;
            // As in the SQL Server reader, items already in RetrievedData on entry are excluded
            // from the returned count.
            int nDataBufferCount = 0;

            if (RetrievedData != null)
                nDataBufferCount = RetrievedData.Count;

            try
            {
                //Create a new connection everytime so the same connection isn't being used in a multi-threaded environment
                this.SQLiteCon = base.GetConnection (this.Repository, true, SQLiteDatabaseOptions.fDefault);
                using (this.SQLiteCon)
                {
                    // The command comes from the fresh connection just opened, so the reader and
                    // command used here belong to this call alone.
                    this.SQLiteCmd = this.SQLiteCon.CreateCommand ();
                    if (this.SQLiteCon != null && this.SQLiteCmd != null)
                    {
                        this.SQLiteCmd.CommandType = CommandType.Text;
                        this.SQLiteCmd.CommandText = sSQL;

                        List<DataItemType> DataItemTypes = new List<DataItemType> ();
                        DataItemTypes.Add (DataItemType.PRHCorrectionData);

                        // SQLite sets no command timeout here, unlike the 60 seconds used for SQL
                        // Server.
                        this.SQLiteReader = this.SQLiteCmd.ExecuteReader ();
                        if (this.SQLiteReader.HasRows == true)
                        {
                            //Loop around reading as many obs from this repository as required
                            //Ok to read in this way as all are standard obs from the same table in the same repository
                            if (RetrievedData == null)
                                RetrievedData = new List<ILoggerDataItem> ();

                            Dictionary<string, string> ReadDataColumnInfo = GetRetrievedSQLiteDataColumnInfo();

                            var Corrections = new DataItem ();

                            // Each SQLite row's record time is its item's received time.
                            var timeReceived = CommonTime.MinValue;

                            while (this.SQLiteReader.Read ())
                            {
                                try
                                {
                                    // Refills the shared DataItem from the current row and, like the
                                    // SQL Server version, returns the received time.
                                    ExtractSQLiteRecordsDataItem (Corrections, bReducedSet, ReadDataColumnInfo, out timeReceived, DataItemType.UnknownDataItemType);

                                    double Pitch =   ExtractSQLiteRecordsDataValue ("Pitch"  , double.NaN, bReducedSet, ReadDataColumnInfo);
                                    double Roll =    ExtractSQLiteRecordsDataValue ("Roll"   , double.NaN, bReducedSet, ReadDataColumnInfo);
                                    double Heading = ExtractSQLiteRecordsDataValue ("Heading", double.NaN, bReducedSet, ReadDataColumnInfo);

                                    var Obs = new PRHCorrectionData (Corrections.ObsUID as ObservationUID,
                                                                     Corrections.SourceUID as PhysicalObjectUID,
                                                                     Corrections.ParentUID,
                                                                     Corrections.AssocUID,
                                                                     Corrections.TimeStamp,
                                                                     Pitch,
                                                                     Roll,
                                                                     Heading);

                                    var LoggedDataItem = new Observations.LoggerDataItem (Obs, timeReceived);
                                    RetrievedData.Add (LoggedDataItem);
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log (ex, "[LOG]:[VCDL] Unexpected exception thrown when extracting obs data.", 51636);
                                }

                                // Same batching rule as the SQL Server reader. A full batch fires
                                // with false, is counted minus carried-in items, and is replaced
                                // by a new list.
                                if (this.RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered)
                                {
                                    if (RetrievedData.Count == nBufferSize)
                                    {
                                        this.RxDataHandler.Fire (this, new ReceivedLoggerDataEventArgs (RetrievedData, DataItemTypes, false));

                                        nRetrievedObsCount += RetrievedData.Count - nDataBufferCount;

                                        //Reset count of buffered records
                                        RetrievedData = new List<ILoggerDataItem> ();
                                        nDataBufferCount = 0;
                                    }
                                }
                            }
                        }

                        // The reader is closed before the final event; the connection itself is
                        // disposed when the using block ends.
                        this.SQLiteReader.Close ();

                        if (this.RxDataHandler != null)
                        {
                            // Only the last repository fires the final event flagged true.
                            // Otherwise the remaining rows go back to the caller through
                            // RetrievedData.
                            if (bLastRepository)
                                this.RxDataHandler.Fire (this, new ReceivedLoggerDataEventArgs (RetrievedData, DataItemTypes, true));

                            if (RetrievedData != null)
                                nRetrievedObsCount += RetrievedData.Count - nDataBufferCount;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors here are logged and whatever count was gathered before the failure is
                // returned.
                WindowsEvent.Log (ex, "[LOG]:[VCDL] Unexpected exception thrown when reading data.", 51637);
            }

            // The result covers only rows added by this call, counted across all fired batches and
            // any remainder.
            return nRetrievedObsCount;
        }

        #endregion
        #endregion METHODS
    }
}
