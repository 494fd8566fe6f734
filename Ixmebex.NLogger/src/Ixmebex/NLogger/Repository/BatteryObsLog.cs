/*
 * Reads battery observation rows from SQL Server or SQLite into LoggerDataItem wrappers, and
 * writes buckets of BatteryObs into SQLite. ReadData picks a reader from RepositoryType. Each
 * reader fills the shared base fields through the inherited extractors, adds voltage, count and
 * their two validity flags, and may pass full buffers to the subscribed RxDataHandler. When this
 * is the last repository, the reader fires a final event. The second constructor takes a caller's
 * SQLite connection and transaction, and SQLiteBulkInsert enlists its command in that transaction,
 * so commit and rollback stay with the caller. After the inserts, the bucket goes through the
 * alarm bounds check.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Diagnostics;

using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
  /// <summary>
  /// Battery-specific DataItemLog: the base class supplies the connection, command and reader
  /// members, the row extractors and the SQL builders used here.
  /// </summary>
  [Serializable]
  class BatteryObsLog : DataItemLog
  {

    #region Constructors

    /// <summary>
    /// Read-side constructor; a handler is subscribed only when one is given, with 0L passed as the
    /// second argument.
    /// </summary>
    public BatteryObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler) : base( repository )
    {
      if( receivedDataHandler != null ) 
      {
        RxDataHandler.SubscribeTo( receivedDataHandler, 0L );
      }
    }

    /// <summary>
    /// Write-side constructor; the connection and transaction belong to the caller, who must begin
    /// the transaction before SQLiteBulkInsert and commit or roll it back afterwards.
    /// </summary>
    public BatteryObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran) : base( sqliteCon, sqliteTran )
    { 
    }

    #endregion

    #region " SPECIALISED READ OPERATIONS "

    /// <summary>
    /// Read a row of data from the repository
    /// </summary>
    /// <param name="sSQL">The SQL statement</param>
    /// <param name="RetMethod">How will the data be retrieved? One record at a time or as populated buffers (used in conjunction with a RxData Handler)</param>
    /// <param name="nBufferSize">If RxHandler delegate available, how many records should be in each buffer</param>
    /// <param name="bLastRepository">Is this the last repository to be interogated?</param>
    /// <param name="bReducedSet">Is the result SQL set a reduced one e.g. Customised rather than generic - Meaning only certain fields are selected/returned. TRUE = only selected fields returned, FALSE = Generic returned </param>
    /// <param name="RetrievedData">List of retrieved data records</param>
    /// <returns>Number of records retrieved</returns>
    public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
    {
      // Any exception is logged and swallowed, so callers get 0 or a partial count rather than an
      // error; repository types other than SQL Server and SQLite also return 0.
      int nRetrievedCnt = 0;

      try
      {
        switch( RepositoryType )
        {
          case eRepositoryType.SQLServer:
            nRetrievedCnt = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
            break;
          case eRepositoryType.SQLite:
            nRetrievedCnt = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
            break;
        }
      }
      catch( Exception exc )
      {
        WindowsEvent.Log( exc, "[LOG]:[AOL] Unexpected exception thrown when reading data.", 51435 );
      }

      return nRetrievedCnt;
    }


    /// <summary>
    /// Generate the sql string
    /// </summary>
    /// <param name="Sources">List of Physical object sources</param>
    /// <param name="Parents">List of Reference frame parents</param>
    /// <param name="Associations">List of association objects</param>
    /// <param name="DataLimits">Limits to retrieve data</param>
    /// <param name="CumulativeDataCount"></param>
    /// <returns>The SQL string</returns>
    public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, Int32 CumulativeDataCount)
    {
      // The table name "BatteryObs" must match the table that SQLiteBulkInsert writes to.
      return GenerateSQLStatement( "BatteryObs", Sources, Parents, Associations, DataLimits, CumulativeDataCount );
    }

    /// <summary>
    /// Count how many records/rows will be returned for this query
    /// </summary>
    /// <param name="Sources">List of Physical object sources</param>
    /// <param name="Parents">List of Reference frame parents</param>
    /// <param name="Associations">List of association objects</param>
    /// <param name="DataLimits">Limits to retrieve data</param>
    /// <returns>The count of records resulting from the sql string</returns>
    public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
    {
      // Uses the same table name as GenerateSQLStatement, so the count and the data query cover
      // the same rows.
      return GenerateCountSQLStatement( "BatteryObs", Sources, Parents, Associations, DataLimits );
    }
    #endregion

    #region " SQL SERVER READ OPERATIONS "


    /// <summary>
    /// Read a row of BatteryObs data from the database
    /// </summary>
    /// <param name="sSQL">The SQL statement</param>
    /// <param name="RetMethod">How will the data be retrieved? One record at a time or as populated buffers (used in conjunction with a RxData Handler)</param>
    /// <param name="nBufferSize">If RxHandler delegate available, how many records should be in each buffer</param>
    /// <param name="bLastRepository">Is this the last repository to be interogated?</param>
    /// <param name="bReducedSet">Is the result SQL set a reduced one e.g. Customised rather than generic - Meaning only certain fields are selected/returned. TRUE = only selected fields returned, FALSE = Generic returned </param>
    /// <param name="RetrievedData">List of retrieved data records</param>
    /// <returns>Number of records retrieved</returns>
    private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
    {
      int nRetrievedCnt = 0;
      // Items already in the caller's list are excluded from the count; e.g. a list holding 5 that
      // grows to 8 reports 3 retrieved.
      int nPreAddCnt = 0;

      if( RetrievedData != null ) 
      { 
        nPreAddCnt = RetrievedData.Count; 
      }

      try
      {
        // Connection is an inherited member reassigned on every call; the using block disposes it
        // even when the read throws.
        using( Connection = new SqlConnection( this.ConnectionString ) )
        {
          Command = new SqlCommand();

          if( Connection != null && Command != null )
          {
            Command.Connection = Connection;
            Command.CommandType = CommandType.Text;
            Command.CommandText = sSQL;
            // The timeout is in seconds, as ADO.NET's CommandTimeout defines it.
            Command.CommandTimeout = 60;

            // Tells subscribers that every buffer from this reader holds only BatteryObs items.
            List<DataItemType> DataTypeList = new List<DataItemType>();

            DataTypeList.Add( DataItemType.BatteryObs );

            Connection.Open();

            Reader = Command.ExecuteReader();

            if( Reader.HasRows == true )
            {
              // The list is created only when rows exist, so a null list passed in stays null for
              // an empty result.
              if( RetrievedData == null )
              { 
                RetrievedData = new List<ILoggerDataItem>(); 
              }

              Dictionary<string,string> ColumnDictionary = GetRetrievedDataColumnInfo();

              // One DataItem is reused for every row; ExtractRecordsDataItem overwrites its fields
              // before each row's values are read.
              DataItem  pcLogItem     = new DataItem();
              CommonTime pcLoggedTime = CommonTime.MinValue;

              while( Reader.Read() )
              {
                // Extract base class DataItem information from the row of data...
                ExtractRecordsDataItem( pcLogItem, bReducedSet, ColumnDictionary, out pcLoggedTime, DataItemType.UnknownDataItemType );

                // Now extract the subclass specific DataItem information...
                try
                {
                  // These column names must match the columns written by SQLiteBulkInsert.
                  double   nBatteryVoltage = ExtractRecordsDataValue("Voltage",      0.0,   bReducedSet, ColumnDictionary);
                  int      nBatteryCount   = ExtractRecordsDataValue("Count",         0,    bReducedSet, ColumnDictionary);
                  bool     bVoltageValid   = ExtractRecordsDataValue("VoltageValid", false, bReducedSet, ColumnDictionary);
                  bool     bCountValid     = ExtractRecordsDataValue("CountValid",   false, bReducedSet, ColumnDictionary);

                  BatteryObsUID pcObsUID=null;
                  // The row's stored ObsUID is kept when present; otherwise a new BatteryObsUID is
                  // built.
                  if( pcLogItem.ObsUID != null )
                  { 
                    pcObsUID = new BatteryObsUID(pcLogItem.ObsUID.Value); 
                  }
                  else
                  { 
                    pcObsUID = new BatteryObsUID(); 
                  }

                  BatteryObs pcDataItem = new BatteryObs( pcObsUID, pcLogItem.SourceUID, pcLogItem.ParentUID, pcLogItem.AssocUID, pcLogItem.TimeStamp );

                  if( pcDataItem != null )
                  {
                    pcDataItem.Voltage       = nBatteryVoltage;
                    pcDataItem.Count         = nBatteryCount;
                    pcDataItem.VoltageValid  = bVoltageValid;
                    pcDataItem.CountValid    = bCountValid;

                    ILoggerDataItem pcLoggerItem = new LoggerDataItem( pcDataItem, pcLoggedTime);

                    pcDataItem.FixNumber = pcLogItem.FixNumber;

                    RetrievedData.Add( pcLoggerItem );
                  }
                }
                catch( Exception dataExc )
                {
                  // A row that fails here is logged and skipped, and the loop moves on to the next
                  // row.
                  WindowsEvent.Log( dataExc, "[LOG]:[AOL] Unexpected exception thrown when extracting obs data.", 51434 );
                }

                // A buffer fires only when the list size equals nBufferSize exactly. E.g. with
                // nBufferSize 100 and 30 caller items, it fires after 70 new rows and counts 70.
                // If the list already holds more than nBufferSize items, equality is never reached
                // and nothing fires mid-read.
                if( RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize )
                {
                  // The false flag marks this as an intermediate buffer; the final one is sent
                  // after the reader closes.
                  RxDataHandler.Fire( this, new ReceivedLoggerDataEventArgs( RetrievedData, DataTypeList, false ) );

                  nRetrievedCnt += RetrievedData.Count - nPreAddCnt;

                  // A fresh list is used so the subscriber keeps the one just fired. nPreAddCnt
                  // resets because the new list holds no caller items, and through ref the caller
                  // ends up with this latest list.
                  RetrievedData = new List<ILoggerDataItem>(); nPreAddCnt = 0;
                }
              }
            }

            Reader.Close();

            if( RxDataHandler != null ) 
            {
              if( bLastRepository == true )
              { 
                // The closing event, flagged true, is sent only for the last repository and
                // carries whatever is left: a partial buffer, an empty list or null.
                RxDataHandler.Fire( this, new ReceivedLoggerDataEventArgs( RetrievedData, DataTypeList, true ) ); 
              }

              if( RetrievedData != null )
              { 
                // Adds the rows left over since the last buffer, leaving out any caller items
                // still in the list.
                nRetrievedCnt += RetrievedData.Count - nPreAddCnt; 
              }
            }
          }

          // The connection is closed explicitly before the using block disposes it.
          Connection.Close();
        }
      }
      catch( Exception exc )
      {
        WindowsEvent.Log( exc, "[LOG]:[AOL] Unexpected exception thrown when reading data.", 51435 );
      }

      return nRetrievedCnt;
    }

    #endregion

    #region " SQLITE WRITE OPERATIONS "

    ///<Summary>
    /// Perform the SQLite insert transaction for the incoming bucket of data. Rollback on failure.
    ///</Summary>
    public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
    {
      // The command and its parameters are built once and reused; each item only reassigns the
      // parameter values and runs one INSERT.
      bool bSuccessfulInsert = false;

      try
      {
        // Collects field names reported by ExtractDoubleNoNulls while the rows are written, then
        // passes them to the bounds alarm check.
        List<String> userLoggedFieldNames = new List<string>();
        using (SQLiteCommand cmd = new SQLiteCommand(this.SQLiteCon))
        {
          SQLiteParameter objDataUIDParam = CreateSQLiteParamWithValues(cmd, "@ObsUID", DbType.Int64, false);
          SQLiteParameter objSourceUIDParam = CreateSQLiteParamWithValues(cmd, "@SourceUID", DbType.Int64, false);
          SQLiteParameter objSourceUIDTypeParam = CreateSQLiteParamWithValues(cmd, "@SourceUIDType", DbType.Int64, false);
          SQLiteParameter objParentUIDParam = CreateSQLiteParamWithValues(cmd, "@ParentUID", DbType.Int64, false);
          SQLiteParameter objParentUIDTypeParam = CreateSQLiteParamWithValues(cmd, "@ParentUIDType", DbType.Int64, false);
          SQLiteParameter objAssocUIDParam = CreateSQLiteParamWithValues(cmd, "@AssocUID", DbType.Int64, false);
          SQLiteParameter objTimeStampParam = CreateSQLiteParamWithValues(cmd, "@TimeStamp", DbType.DateTime2, false);
          SQLiteParameter objTimeStampNanoSecondsParam = CreateSQLiteParamWithValues(cmd, "@TimeStampNanoSeconds", DbType.Int64, false);
          SQLiteParameter objPtpTimeStampNanoSecondsParam = CreateSQLiteParamWithValues(cmd, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
          SQLiteParameter objFixNumberParam = CreateSQLiteParamWithValues(cmd, "@FixNumber", DbType.UInt32, false);
          SQLiteParameter objVoltageParam = CreateSQLiteParamWithValues(cmd, "@Voltage", DbType.Double, false);
          SQLiteParameter objCountParam = CreateSQLiteParamWithValues(cmd, "@Count", DbType.Int32, false);
          SQLiteParameter objVoltageValidParam = CreateSQLiteParamWithValues(cmd, "@VoltageValid", DbType.Boolean, false);
          SQLiteParameter objCountValidParam = CreateSQLiteParamWithValues(cmd, "@CountValid", DbType.Boolean, false);

          // Column order in the statement has no effect because values bind by parameter name, but
          // every name here must match a parameter added below.
          cmd.CommandText = "INSERT INTO BatteryObs (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, Voltage, Count, VoltageValid, CountValid) VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, @Voltage, @Count, @VoltageValid, @CountValid);";
          // Enlisting in the caller's transaction means no commit happens here; a throw lets the
          // caller roll back the whole bucket.
          cmd.Transaction = this.SQLiteTrans;
          cmd.Parameters.Add(objDataUIDParam);
          cmd.Parameters.Add(objSourceUIDParam);
          cmd.Parameters.Add(objSourceUIDTypeParam);
          cmd.Parameters.Add(objParentUIDParam);
          cmd.Parameters.Add(objParentUIDTypeParam);
          cmd.Parameters.Add(objAssocUIDParam);
          cmd.Parameters.Add(objTimeStampParam);
          cmd.Parameters.Add(objTimeStampNanoSecondsParam);
          cmd.Parameters.Add(objPtpTimeStampNanoSecondsParam);
          cmd.Parameters.Add(objFixNumberParam);
          cmd.Parameters.Add(objVoltageParam);
          cmd.Parameters.Add(objCountParam);
          cmd.Parameters.Add(objVoltageValidParam);
          cmd.Parameters.Add(objCountValidParam);

          // Every buffer entry is cast to BatteryObs, so a bucket holding another type throws
          // InvalidCastException, which reaches the catch and is rethrown.
          foreach (BatteryObs item in bucket.DataBuffer)
          {
            // ObsUID and SourceUID go through the NoNulls helpers, while ParentUID and AssocUID
            // use the AllowingNulls helpers.
            objDataUIDParam.Value = ExtractUIDValueNoNulls(item.ObsUID);
            objSourceUIDParam.Value = ExtractUIDValueNoNulls(item.SourceUID);
            objSourceUIDTypeParam.Value = ExtractUIDTypeNoNulls(item.SourceUID);
            objParentUIDParam.Value = ExtractUIDValueAllowingNulls(item.ParentUID);
            objParentUIDTypeParam.Value = ExtractUIDTypeAllowingNulls(item.ParentUID);
            objAssocUIDParam.Value = ExtractUIDValueAllowingNulls(item.AssocUID);
            objTimeStampNanoSecondsParam.Value = item.TimeStamp.Ticks;
            objFixNumberParam.Value = item.FixNumber;
            objVoltageParam.Value = ExtractDoubleNoNulls(item.Voltage, "Voltage", userLoggedFieldNames);
            objCountParam.Value = item.Count;
            objVoltageValidParam.Value = item.VoltageValid;
            objCountValidParam.Value = item.CountValid;
            cmd.ExecuteNonQuery();
          }

          bSuccessfulInsert = true;
        }

        // Runs only after every row has been inserted and the command disposed; a failed insert
        // skips the alarm check.
        this.CheckWhetherToRaiseCheckBoundsAlarm(bucket, userLoggedFieldNames);
      }
      catch (Exception ex)
      {
        bSuccessfulInsert = false;
        Trace.WriteLine(ex.ToString());
        // Rethrowing means the method either returns true or throws, and the caller's transaction
        // handling decides the rollback.
        throw ex;
      }
      
      return bSuccessfulInsert;
    }

    #endregion

    #region " SQLITE READ OPERATIONS "

    /// <summary>
    /// Read a row of BatteryObs data from the SQLite database
    /// </summary>
    /// <param name="sSQL">The SQL statement</param>
    /// <param name="RetMethod">How will the data be retrieved? One record at a time or as populated buffers (used in conjunction with a RxData Handler)</param>
    /// <param name="nBufferSize">If RxHandler delegate available, how many records should be in each buffer</param>
    /// <param name="bLastRepository">Is this the last repository to be interogated?</param>
    /// <param name="bReducedSet">Is the result SQL set a reduced one e.g. Customised rather than generic - Meaning only certain fields are selected/returned. TRUE = only selected fields returned, FALSE = Generic returned </param>
    /// <param name="RetrievedData">List of retrieved data records</param>
    /// <returns>Number of records retrieved</returns>
    private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
    {
      // Same counting scheme as the SQL Server reader: rows already in the caller's list are
      // subtracted from the count.
      int nRetrievedCnt = 0;
      int nPreAddCnt = 0;

      if (RetrievedData != null)
      {
        nPreAddCnt = RetrievedData.Count;
      }

      try
      {
        // Use any existing Write connection if available. If not, a new connecion will be instantiated by GetConnection(...)
        using (this.SQLiteCon = GetConnection(this.Repository, true, SQLiteDatabaseOptions.fReadOnly))
        {
          this.SQLiteCmd = this.SQLiteCon.CreateCommand();

          if (this.SQLiteCon != null && this.SQLiteCmd != null)
          {
            SQLiteCmd.CommandType = CommandType.Text;
            SQLiteCmd.CommandText = sSQL;

            List<DataItemType> DataTypeList = new List<DataItemType>();

            DataTypeList.Add(DataItemType.BatteryObs);

            // SQLiteReader is an inherited member reassigned on every call, like SQLiteCmd above.
            SQLiteReader = SQLiteCmd.ExecuteReader();

            if (SQLiteReader.HasRows == true)
            {
              // As with SQL Server, the list is created only when rows come back.
              if (RetrievedData == null)
              {
                RetrievedData = new List<ILoggerDataItem>();
              }

              Dictionary<string, string> ColumnDictionary = GetRetrievedSQLiteDataColumnInfo();

              // The DataItem is reused for every row; each row's base fields overwrite those of
              // the previous row.
              DataItem pcLogItem = new DataItem();
              CommonTime pcLoggedTime = CommonTime.MinValue;

              while (SQLiteReader.Read())
              {
                // Extract base class DataItem information from the row of data...
                ExtractSQLiteRecordsDataItem(pcLogItem, bReducedSet, ColumnDictionary, out pcLoggedTime, DataItemType.UnknownDataItemType);

                // Now extract the subclass specific DataItem information...
                try
                {
                  // These column names must match the BatteryObs columns written by
                  // SQLiteBulkInsert.
                  double nBatteryVoltage = ExtractSQLiteRecordsDataValue("Voltage", 0.0, bReducedSet, ColumnDictionary);
                  int nBatteryCount = ExtractSQLiteRecordsDataValue("Count", 0, bReducedSet, ColumnDictionary);
                  bool bVoltageValid = ExtractSQLiteRecordsDataValue("VoltageValid", false, bReducedSet, ColumnDictionary);
                  bool bCountValid = ExtractSQLiteRecordsDataValue("CountValid", false, bReducedSet, ColumnDictionary);

                  BatteryObsUID pcObsUID = null;
                  // The stored ObsUID is kept when present; otherwise a new BatteryObsUID is
                  // built.
                  if (pcLogItem.ObsUID != null)
                  {
                    pcObsUID = new BatteryObsUID(pcLogItem.ObsUID.Value);
                  }
                  else
                  {
                    pcObsUID = new BatteryObsUID();
                  }

                  BatteryObs pcDataItem = new BatteryObs(pcObsUID, pcLogItem.SourceUID, pcLogItem.ParentUID, pcLogItem.AssocUID, pcLogItem.TimeStamp);

                  if (pcDataItem != null)
                  {
                    pcDataItem.Voltage = nBatteryVoltage;
                    pcDataItem.Count = nBatteryCount;
                    pcDataItem.VoltageValid = bVoltageValid;
                    pcDataItem.CountValid = bCountValid;
                    pcDataItem.FixNumber = pcLogItem.FixNumber;
                  }

                  // Each row is wrapped with the shared logged time before it is added to the
                  // list.
                  RetrievedData.Add(new LoggerDataItem(pcDataItem, pcLoggedTime));
                }
                catch (Exception dataExc)
                {
                  // A failing row is logged and skipped; the reading loop continues.
                  WindowsEvent.Log(dataExc, "[LOG]:[AOL] Unexpected exception thrown when extracting obs data.", 51434);
                }

                // Same exact-size buffer rule as the SQL Server reader: an intermediate buffer
                // fires when the list reaches nBufferSize.
                if (RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize)
                {
                  RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataTypeList, false));

                  nRetrievedCnt += RetrievedData.Count - nPreAddCnt;

                  // A new list is started so the subscriber keeps the fired buffer, and the caller
                  // sees the latest list through ref.
                  RetrievedData = new List<ILoggerDataItem>(); nPreAddCnt = 0;
                }
              }
            }

            // The reader is closed before the final event fires.
            SQLiteReader.Close();

            if (RxDataHandler != null)
            {
              if (bLastRepository == true)
              {
                // Only the last repository sends the closing event, flagged true, with the
                // leftover items.
                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataTypeList, true));
              }

              if (RetrievedData != null)
              {
                // Adds rows gathered since the last fired buffer, leaving out any caller items
                // still in the list.
                nRetrievedCnt += RetrievedData.Count - nPreAddCnt;
              }
            }
          }
        }
      }
      catch (Exception exc)
      {
        WindowsEvent.Log(exc, "[LOG]:[AOL] Unexpected exception thrown when reading data.", 51435);
      }

      return nRetrievedCnt;
    }

    #endregion
  }
}
