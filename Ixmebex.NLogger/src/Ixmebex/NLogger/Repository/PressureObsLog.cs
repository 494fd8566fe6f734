/*
 * Loads pressure observations from a SQL Server or read-only SQLite database and hands them to
 * RxDataHandler subscribers in batches; it also writes PressureObs records into a SQLite table.
 * ReadData picks a reader by RepositoryType. Each reader runs the supplied SQL, turns every row
 * into a PressureObs wrapped in a LoggerDataItem, and fills the caller's ref list. In buffered
 * mode it fires an event each time the list reaches the buffer size, and it fires a closing event
 * when this is the last repository. The connection, command and reader are inherited members, so
 * each read opens and disposes its own connection. SQLiteBulkInsert depends on the connection and
 * transaction given to the second constructor, and it reports out-of-bounds pressures only after
 * every row is written.
 */
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Observations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Pressure observation log for the repository layer. The repository constructor is used for
    /// reading and subscribes the optional handler to RxDataHandler with 0L; a null handler means
    /// reads return data only through the ref list. The connection-and-transaction constructor is
    /// for SQLiteBulkInsert, which writes through exactly that connection and transaction.
    /// </summary>
    [Serializable]
    class PressureObsLog : DataItemLog
    {
        // Constructor.
        public PressureObsLog(      IRepositoryDetails                 repository,
                              BaseSuperDelegate        receivedDataHandler )  : 
                                                       base( repository )
        {
            // Is specified handler valid?
            if ( receivedDataHandler != null )
                RxDataHandler.SubscribeTo( receivedDataHandler, 0L ) ;
        }

        // Constructor.
        public PressureObsLog(      SQLiteConnection        sqliteCon,
                              SQLiteTransaction       sqliteTran )  : 
                                                      base(          sqliteCon,
                                                                    sqliteTran  )
        {
        }

        // Read all data between timestamps.
        public override int ReadData(           string                   sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet,
                                         ref List<ILoggerDataItem>       RetrievedData                                                                                       )
        {
            // Stays 0 when RepositoryType is neither SQLSERVER nor SQLITE, so callers cannot tell
            // an empty read from an unhandled repository type by the count alone.
            int iRetVal = 0 ;

            try
            {
                // What type of database are we dealing with?
                if ( RepositoryType == eRepositoryType.SQLServer )
                    iRetVal = ReadSQLServerData( sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData ) ;
                else if ( RepositoryType == eRepositoryType.SQLite )
                    iRetVal = ReadSQLiteData( sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData ) ;
            }
            catch ( Exception ex )
            {
                // Logged with 51564, the same number the readers use for their own read failures,
                // and not rethrown, so the method still returns normally.
                WindowsEvent.Log( ex, "[LOG]:[POL] Unexpected exception thrown when reading data.", 51564 ) ;
            }

            return iRetVal ;
        }

        // Generate an SQL statement containing the specified filters and return it as a string.
        public override string GenerateSQLStatement(           List<PhysicalObjectUID> Sources, List<ReferenceFrameUID>  Parents,
                                                               List<AssociationUID>    Associations, IReadDataLimits        DataLimits,
                                                    int CumulativeDataCount                                                             )
        {
            // Delegates to the shared overload with the PressureObs table name, so filters, data
            // limits and CumulativeDataCount are all handled there.
            return GenerateSQLStatement( "PressureObs", Sources, Parents, Associations, DataLimits, CumulativeDataCount ) ;
        }

        // Generate an SQL statement containing the specified filters and return it as a string for getting the total number of elements in the DB.
        public override string GenerateCountSQLStatement(          List<PhysicalObjectUID> Sources, List<ReferenceFrameUID>  Parents,
                                                                   List<AssociationUID>    Associations, IReadDataLimits       DataLimits )
        {
            // Uses the same table name as the read statement, so a count and a read built from the
            // same filters address the same rows.
            return GenerateCountSQLStatement( "PressureObs", Sources, Parents, Associations, DataLimits ) ;
        }

        // Read the necessary SQL Server data between the specified timestamps.
        int ReadSQLServerData(           string             sSQL, eDataRetrievalMethod RetMethod,   int         nBufferSize, bool bLastRepository, 
                                                                  bool  bReducedSet,
                              ref List<ILoggerDataItem> RetrievedData                                                                               )
        {
            // Counts only rows read during this call; items already in the ref list on entry are
            // excluded through nInitialBuffer.
            int nRecordsAdded  = 0 ;
            // Size of the ref list on entry, subtracted from the first batch so carried-over items
            // are not counted as new.
            int nInitialBuffer = 0 ;

            // Sanity.
            if ( RetrievedData != null )
                nInitialBuffer = RetrievedData.Count ;

            // Any failure while opening, querying or closing is logged and swallowed, so the
            // method returns whatever count was reached before the failure.
            try
            {
                // Connection is an inherited member; the using block disposes this connection at
                // the end, though the field still refers to it afterwards.
                using ( Connection = new System.Data.SqlClient.SqlConnection( ConnectionString ) )
                {
                    // Retrieve the data.
                    Command = new System.Data.SqlClient.SqlCommand() ;

                    // Sanity...
                    if ( ( Connection != null ) && ( Command != null ) )
                    {
                        Command.Connection  = Connection ;
                        Command.CommandType = CommandType.Text ;
                        Command.CommandText = sSQL ;
                        // A query running longer than 60 seconds fails with a timeout exception,
                        // which ends up in the outer catch.
                        Command.CommandTimeout = 60 ;

                        // Store what the data items that are included in the loggerdataitem...
                        List<DataItemType> lsDataTypesRetrieved = new List<DataItemType>() { DataItemType.PressureObs } ;

                        // Opened only after the command is fully configured; the same connection
                        // then serves the reader until Close.
                        Connection.Open() ;

                        // Reader is an inherited member. The column-info and extract helpers below
                        // take no reader argument and are called only while this reader is open
                        // and on a row.
                        Reader = Command.ExecuteReader() ;

                        // We use bIsReducedSet as a way to maximise database performance by allowing specification of 
                        // which information is really needed. If it is false, then we need to process every in the response.
                        if ( Reader.HasRows                                                        )  
                        {
                            // If nothing is passed in so far, then just create an empty list so we are reading the whole reduced set of database fields....
                            if ( RetrievedData == null )
                                RetrievedData = new List<ILoggerDataItem>() ;

                            // First retrieve all the column info for all the columns in the data retrieved and whether they are null or not...
                            Dictionary<string, string> dColumnInfo = GetRetrievedDataColumnInfo() ;

                            // Mutual...
                            DataItem      TempDataItem = new DataItem() ;
                            // Receives the out time from ExtractRecordsDataItem for each row and
                            // becomes the second argument of that row's LoggerDataItem.
                            CommonTime    TempIntTime  = CommonTime.MinValue ;

                            // One DataItem instance is refilled for every row, so each row's
                            // observation is built from its fields before the next Read.
                            while ( Reader.Read() )
                            {
                                // Extract the data item info.
                                ExtractRecordsDataItem( TempDataItem, bReducedSet, dColumnInfo, out TempIntTime, DataItemType.UnknownDataItemType ) ;

                                // A row that fails to convert is logged with 51563 and skipped,
                                // and the loop goes on; the buffer check below still runs after
                                // it.
                                try
                                {
                                    // Retrieve the specific data.
                                    double    Pressure      = ExtractRecordsDataValue( "Pressure",      0.0, bReducedSet, dColumnInfo ) ;
                                    bool      Valid         = ExtractRecordsDataValue( "PressureValid", false, bReducedSet, dColumnInfo ) ;

                                    // Create POL...
                                    PressureObsUID PolUID   = null ;

                                    // When the row carries no ObsUID, the parameterless
                                    // PressureObsUID constructor is used instead.
                                    if ( TempDataItem.ObsUID != null )
                                        PolUID = new PressureObsUID( TempDataItem.ObsUID.Value ) ;
                                    else
                                        PolUID = new PressureObsUID() ;

                                    PressureObs Pol         = new PressureObs( PolUID, TempDataItem.SourceUID, TempDataItem.ParentUID, 
                                                                               TempDataItem.AssocUID, TempDataItem.TimeStamp,                           
                                                                               Pressure,
                                                                               Valid          ) ;

                                    if ( Pol != null )
                                    {
                                        ILoggerDataItem Pollgr = new LoggerDataItem( Pol, TempIntTime ) ;
                                        Pol.FixNumber = TempDataItem.FixNumber ;

                                        RetrievedData.Add( Pollgr ) ;
                                    }
                                }
                                catch ( Exception ex )
                                {
                                    WindowsEvent.Log( ex, "[LOG]:[POL] Unexpected exception thrown when extracting obs data.", 51563 ) ;
                                }

                                // Check for buffer delegates...
                                if ( ( RxDataHandler                    != null          ) && 
                                     ( RetMethod                        == eDataRetrievalMethod.Buffered )   &&
                                     ( RetrievedData.Count              == nBufferSize   )                     )
                                {
                                    // Since we hare mimicking the Notebook functionality, we set out position in the database to be the timestamp 
                                    // of the most recent data item we have retrieved...
                                    RxDataHandler.Fire( this, new ReceivedLoggerDataEventArgs( RetrievedData, lsDataTypesRetrieved, false ) ) ;

                                    // Counts only this batch's new rows. Example: with nBufferSize
                                    // 100 and 30 items passed in, the event fires when the list
                                    // holds 100, adding 70; with a fresh list and nInitialBuffer
                                    // 0, the next full batch adds 100. Because the test is Count
                                    // == nBufferSize, it is met once per batch; in non-buffered
                                    // mode, or without a handler, all rows stay in one list.
                                    nRecordsAdded = nRecordsAdded + ( RetrievedData.Count - nInitialBuffer ) ;
                                    // The fired list goes to the listeners and a new list replaces
                                    // it, so the caller's ref list ends up holding only the rows
                                    // read after the last full batch.
                                    RetrievedData = new List<ILoggerDataItem>() ;
                                    nInitialBuffer = 0 ;
                                }
                            }
                        }

                        // Closed before the closing event and before the connection, so listeners
                        // run with no reader open.
                        Reader.Close() ;

                        // IMPORTANT : we have to fire this event so that any data that has only just been reach the IF threshold gets telemetried out... 
                        if ( RxDataHandler != null )
                        {
                            // Only the last repository fires the closing event, with true;
                            // otherwise the leftover partial batch stays in the ref list returned
                            // to the caller. If no list was passed in and no rows came back, this
                            // event carries a null list.
                            if ( bLastRepository == true )
                                RxDataHandler.Fire( this, new ReceivedLoggerDataEventArgs( RetrievedData, lsDataTypesRetrieved, true ) ) ;

                            // The remainder is counted whether or not the closing event fired.
                            // When RxDataHandler is null the count is never updated anywhere, so
                            // the method returns 0.
                            if ( RetrievedData != null )
                                nRecordsAdded = nRecordsAdded + ( RetrievedData.Count - nInitialBuffer ) ;
                        }
                    }

                    // Explicit close inside the using block; when an exception skips it, disposal
                    // alone closes the connection.
                    Connection.Close() ;
                }
            }
            catch ( Exception ex )
            {
                WindowsEvent.Log( ex, "[LOG]:[POL] Unexpected exception thrown when reading data.", 51564 ) ;
            }

            return nRecordsAdded ;
        }

        // Handles overridden versions of SQLiteBulkInsert.
        public override bool                SQLiteBulkInsert(           ApplicationDataTable  bucket )
        {
            // Return value.
            bool      bRetVal         = false ;

            // Any failure is traced and rethrown, so a caller sees either true or an exception,
            // never false. This method neither commits nor rolls back SQLiteTrans.
            try
            {
                // Add a bounds alarm if the measurements elements of a pol are out of bounds....
                List <string> BoundsObsUIDElements = new List<string>() ;

                // Start using the command object.
                using ( SQLiteCommand cmd = new SQLiteCommand( SQLiteCon ) )
                {
                    // Set up the command object, then...
                    // - ...create the parameters and attach them to the command
                    // - ...create the sql code that will be used to execute the query
                    // - ...set the command object's transaction to the specified one
                    SQLiteParameter         ObsUIDParam             = CreateSQLiteParamWithValues( cmd, "@ObsUID",                  DbType.Int64,     false ) ;
                    // Each parameter is created once and attached once below; the loop only
                    // changes Values, so the same INSERT text runs for every record.
                    SQLiteParameter         SourceUIDParam          = CreateSQLiteParamWithValues( cmd, "@SourceUID",               DbType.Int64,     false ) ;
                    SQLiteParameter         SourceUIDTypeParam      = CreateSQLiteParamWithValues( cmd, "@SourceUIDType",           DbType.Int64,     false ) ;
                    SQLiteParameter         ParentUIDParam          = CreateSQLiteParamWithValues( cmd, "@ParentUID",               DbType.Int64,     false ) ;
                    SQLiteParameter         ParentUIDTypeParam      = CreateSQLiteParamWithValues( cmd, "@ParentUIDType",           DbType.Int64,     false ) ;
                    SQLiteParameter         AssocUIDParam           = CreateSQLiteParamWithValues( cmd, "@AssocUID",                DbType.Int64,     false ) ;
                    SQLiteParameter         TimestampParam          = CreateSQLiteParamWithValues( cmd, "@TimeStamp",               DbType.DateTime2, false ) ;
                    SQLiteParameter         TimestampNsParam        = CreateSQLiteParamWithValues( cmd, "@TimeStampNanoSeconds",    DbType.Int64,     false ) ;
                    SQLiteParameter         PtpTimestampNsParam     = CreateSQLiteParamWithValues( cmd, "@PtpTimeStampNanoSeconds", DbType.Int64,     false ) ;
                    SQLiteParameter         FixNumberParam          = CreateSQLiteParamWithValues( cmd, "@FixNumber",               DbType.UInt32,    false ) ;
                    SQLiteParameter         PressureParam           = CreateSQLiteParamWithValues( cmd, "@Pressure",                DbType.Double,    false ) ;
                    SQLiteParameter         ValidParam              = CreateSQLiteParamWithValues( cmd, "@PressureValid",           DbType.Boolean,   false ) ;

                    // The parameter names in VALUES must match the names given to
                    // CreateSQLiteParamWithValues above, and the twelve columns follow the same
                    // order.
                    cmd.CommandText = "INSERT INTO PressureObs " +
                                                "(ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, " +
                                                "TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, Pressure, PressureValid)" +
                                           " VALUES " +
                                                "(@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, " +
                                                "@TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, @Pressure, @PressureValid);" ;

                                  // Joins the caller's transaction, so the bucket's rows commit or
                                  // roll back together with whatever else that transaction holds.
                                  cmd.Transaction = SQLiteTrans ;

                    // Parameters are attached outside the loop; attaching them per record would
                    // add duplicates to the same command.
                    cmd.Parameters.Add( ObsUIDParam         ) ;
                    cmd.Parameters.Add( SourceUIDParam      ) ;
                    cmd.Parameters.Add( SourceUIDTypeParam  ) ;
                    cmd.Parameters.Add( ParentUIDParam      ) ;
                    cmd.Parameters.Add( ParentUIDTypeParam  ) ;
                    cmd.Parameters.Add( AssocUIDParam       ) ;
                    cmd.Parameters.Add( TimestampParam      ) ;
                    cmd.Parameters.Add( TimestampNsParam    ) ;
                    cmd.Parameters.Add( PtpTimestampNsParam ) ;
                    cmd.Parameters.Add( FixNumberParam      ) ;
                    cmd.Parameters.Add( PressureParam       ) ;
                    cmd.Parameters.Add( ValidParam          ) ;

                    // Go through the contents of the passed in bucket...
                    foreach ( PressureObs pol in bucket.DataBuffer )
                    {
                        // ObsUID and SourceUID go through the NoNulls helpers while ParentUID and
                        // AssocUID go through the AllowingNulls helpers; the helper chosen here
                        // decides how each column is filled.
                        ObsUIDParam.Value            = ExtractUIDValueNoNulls    ( pol.ObsUID    ) ;
                        SourceUIDParam.Value         = ExtractUIDValueNoNulls    ( pol.SourceUID ) ;
                        SourceUIDTypeParam.Value     = ExtractUIDTypeNoNulls     ( pol.SourceUID ) ;
                        ParentUIDParam.Value         = ExtractUIDValueAllowingNulls ( pol.ParentUID ) ;
                        ParentUIDTypeParam.Value     = ExtractUIDTypeAllowingNulls( pol.ParentUID ) ;
                        AssocUIDParam.Value          = ExtractUIDValueAllowingNulls ( pol.AssocUID  ) ;
                        // Takes the Ticks of the observation's TimeStamp.
                        TimestampNsParam.Value       = pol.TimeStamp.Ticks ;
                        FixNumberParam.Value         = pol.FixNumber ;
                        // Besides returning the value, the helper receives the field name and the
                        // shared list, which is handed to CheckWhetherToRaiseCheckBoundsAlarm once
                        // all rows are inserted.
                        PressureParam.Value          = ExtractDoubleNoNulls      ( pol.Pressure, "Pressure", BoundsObsUIDElements ) ;
                        ValidParam.Value             = pol.Valid ;

                        // One INSERT per record. An error here leaves the earlier rows inside the
                        // transaction and jumps to the catch, skipping the alarm check.
                        cmd.ExecuteNonQuery() ;
                    }

                	// Reached even for an empty bucket, which inserts nothing, returns true and
                	// still runs the alarm check with an empty list.
                	bRetVal = true ;
                }


                // Raise and check any alarms...
                CheckWhetherToRaiseCheckBoundsAlarm( bucket, BoundsObsUIDElements ) ;

            }
            catch ( Exception ex )
            {
                bRetVal = false ;
                // The full exception text goes to trace listeners before the exception leaves the
                // method.
                Trace.WriteLine( ex.ToString() ) ;

                throw ex ;
            }

            return bRetVal ;
        }

        // Read the necessary SQLite data between the specified timestamps.
        int ReadSQLiteData(                string             sSQL, eDataRetrievalMethod RetMethod, int         nBufferSize, bool bLastRepository, 
                                                                      bool  bReducedSet,
                                   ref List<ILoggerDataItem> RetrievedData                                                                               )
        {
            int       nRecordsAdded     = 0 ;
            // Same entry-size accounting as ReadSQLServerData: items passed in are excluded from
            // the first batch's count.
            int       nInitialBuffer    = 0 ;

            // Sanity.
            if ( RetrievedData != null )
                nInitialBuffer = RetrievedData.Count ;

            // Errors are logged with 51564 and swallowed, as in the SQL Server path.
            try
            {
                // Opened through GetConnection with READONLY, so this path only reads. It assigns
                // the inherited SQLiteCon field that SQLiteBulkInsert also uses, and the
                // connection is disposed at the end of the block.
                using ( SQLiteCon = GetConnection( Repository, true, SQLiteDatabaseOptions.fReadOnly ) )
                {
                    // And the command we want to execute...
                    SQLiteCmd = SQLiteCon.CreateCommand() ;

                    // Sanity...
                    if ( ( SQLiteCon != null ) && ( SQLiteCmd != null ) )
                    {
                        // No CommandTimeout is set here, so the provider's default applies.
                        SQLiteCmd.CommandType     = CommandType.Text ;
                        SQLiteCmd.CommandText     = sSQL ;

                        // Store what the data items that are included in the loggerdataitem...
                        List<DataItemType> lsDataTypesRetrieved = new List<DataItemType>() { DataItemType.PressureObs } ;

                        // Unlike the SQL Server path there is no explicit Open; the reader runs on
                        // the connection as GetConnection returned it.
                        SQLiteReader = SQLiteCmd.ExecuteReader() ;

                        // We use bIsReducedSet as a way to maximise database performance by allowing specification of 
                        // which information is really needed. If it is false, then we need to process every in the response.
                        if ( SQLiteReader.HasRows )  
                        {
                            // If nothing is passed in so far, then just create an empty list so we are reading the whole reduced set of database fields....
                            if ( RetrievedData == null )
                                RetrievedData = new List<ILoggerDataItem>() ;

                            // First retrieve all the column info for all the columns in the data retrieved and whether they are null or not...
                            Dictionary<string, string> dColumnInfo = GetRetrievedSQLiteDataColumnInfo() ;

                            // Mutual...
                            DataItem      TempDataItem = new DataItem() ;
                            // ExtractSQLiteRecordsDataItem sets this to each row's record time,
                            // which its item is wrapped with.
                            CommonTime    TempIntTime  = CommonTime.MinValue ;

                            // As in the SQL Server loop, a single DataItem is refilled per row,
                            // and a failing row is logged with 51563 and skipped.
                            while ( SQLiteReader.Read() )
                            {
                                // Extract the data item info.
                                ExtractSQLiteRecordsDataItem( TempDataItem, bReducedSet, dColumnInfo, out TempIntTime, DataItemType.UnknownDataItemType ) ;

                                try
                                {
                                    // Retrieve the specific data.
                                    double    Pressure      = ExtractSQLiteRecordsDataValue( "Pressure",      0.0, bReducedSet, dColumnInfo ) ;
                                    bool      Valid         = ExtractSQLiteRecordsDataValue( "PressureValid", false, bReducedSet, dColumnInfo ) ;

                                    // Create POL...
                                    PressureObsUID PolUID   = null ;

                                    // With no ObsUID on the row, the parameterless PressureObsUID
                                    // constructor is used.
                                    if ( TempDataItem.ObsUID != null )
                                        PolUID = new PressureObsUID( TempDataItem.ObsUID.Value ) ;
                                    else
                                        PolUID = new PressureObsUID() ;

                                    PressureObs Pol         = new PressureObs( PolUID, TempDataItem.SourceUID, TempDataItem.ParentUID, 
                                                                               TempDataItem.AssocUID, TempDataItem.TimeStamp, Pressure, Valid ) ;

                                    if ( Pol != null )
                                        Pol.FixNumber = TempDataItem.FixNumber ;

                                    RetrievedData.Add( new LoggerDataItem( Pol, TempIntTime ) ) ;
                                }
                                catch ( Exception ex )
                                {
                                    WindowsEvent.Log( ex, "[LOG]:[POL] Unexpected exception thrown when extracting obs data.", 51563 ) ;
                                }


                                // Check for buffer delegates...
                                if ( ( RxDataHandler                    != null ) && 
                                     ( RetMethod                        == eDataRetrievalMethod.Buffered )   &&
                                     ( RetrievedData.Count              == nBufferSize   )                     )
                                {
                                    // Since we are mimicking the Notebook functionality, we set out position in the database to be the timestamp 
                                    // of the most recent data item we have retrieved...
                                    RxDataHandler.Fire( this, new ReceivedLoggerDataEventArgs( RetrievedData, lsDataTypesRetrieved, false ) ) ;

                                    // Same batch accounting as the SQL Server reader: only rows
                                    // read since entry or since the last batch are added.
                                    nRecordsAdded = nRecordsAdded + ( RetrievedData.Count - nInitialBuffer ) ;
                                    RetrievedData = new List<ILoggerDataItem>() ;
                                    nInitialBuffer = 0 ;
                                }
                            }
                        }

                        // Closed before the closing event; the connection then closes through the
                        // using block's disposal, with no separate Close call.
                        SQLiteReader.Close() ;

                        // IMPORTANT : we have to fire this event so that any data that has only just been reach the IF threshold gets telemetried out... 
                        if ( RxDataHandler != null )
                        {
                            // Same end-of-read rules as the SQL Server path: true only for the
                            // last repository, the remainder left in the ref list otherwise, and
                            // no counting without a handler.
                            if ( bLastRepository == true )
                                RxDataHandler.Fire( this, new ReceivedLoggerDataEventArgs( RetrievedData, lsDataTypesRetrieved, true ) ) ;

                            if ( RetrievedData != null )
                                nRecordsAdded = nRecordsAdded + ( RetrievedData.Count - nInitialBuffer ) ;
                        }
                    }
                }
            }
            catch ( Exception ex )
            {
                WindowsEvent.Log( ex, "[LOG]:[POL] Unexpected exception thrown when reading data.", 51564 ) ;
            }

            // Returns 0 when RxDataHandler is null, even if rows were read into the ref list.
            return nRecordsAdded ;
        }
    }
}
