/*
 * Reads and writes temperature observations in the TemperatureObs table, on either a SQL Server or
 * a SQLite repository. ReadData picks the reader from RepositoryType. Each reader turns every row
 * into a TemperatureObs wrapped in a LoggerDataItem. When streaming, it hands full batches to
 * RxDataHandler and returns how many rows it added. SQLiteBulkInsert writes a bucket of
 * observations with one parameterised command on SQLiteCon under SQLiteTrans. It never commits,
 * rolls back or disposes that transaction, so the caller owns the outcome.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Diagnostics;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
namespace Ixmebex.NLogger.Repository
{
  /// <summary>
  /// Serializable, so an instance can be serialised along with any state it holds.
  /// </summary>
  [Serializable]
  internal class TemperatureObsLog : DataItemLog
  {
    /// <summary>
    /// Used for reads. A null handler skips the subscription, so reads then only fill the ref list
    /// and nothing is fired from this constructor's input.
    /// </summary>
    public TemperatureObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler)
      : base(repository)
    {
      if (receivedDataHandler == null)
        return;
      this.RxDataHandler.SubscribeTo(receivedDataHandler);
    }

    /// <summary>
    /// Used for bulk inserts on a connection and transaction supplied by the caller. It subscribes
    /// no handler.
    /// </summary>
    public TemperatureObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
      : base(sqliteCon, sqliteTran)
    {
    }

    /// <summary>
    /// Returns the count reported by the chosen reader. A RepositoryType other than the two handled
    /// cases reads nothing and returns 0.
    /// </summary>
    public override int ReadData(
      string sSQL,
      eDataRetrievalMethod RetMethod,
      int nBufferSize,
      bool bLastRepository,
      bool bReducedSet,
      ref List<ILoggerDataItem> RetrievedData)
    {
      int nCumulativeDataCount = 0;
      try
      {
        switch (this.RepositoryType)
        {
          case eRepositoryType.SQLServer:
            nCumulativeDataCount = this.ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
            break;
          case eRepositoryType.SQLite:
            nCumulativeDataCount = this.ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
            break;
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[TOL] Unexpected exception thrown when reading data.", 51613);
      }
      return nCumulativeDataCount;
    }

    /// <summary>
    /// Passes the fixed table name "TemperatureObs" to the shared base overload, with every filter
    /// and CumulativeDataCount unchanged.
    /// </summary>
    public override string GenerateSQLStatement(
      List<PhysicalObjectUID> Sources,
      List<ReferenceFrameUID> Parents,
      List<AssociationUID> Associations,
      IReadDataLimits DataLimits,
      int CumulativeDataCount)
    {
      return this.GenerateSQLStatement("TemperatureObs", Sources, Parents, Associations, DataLimits, CumulativeDataCount);
    }

    /// <summary>
    /// Same table name as the data query, so the count matches the rows the data query would
    /// select.
    /// </summary>
    public override string GenerateCountSQLStatement(
      List<PhysicalObjectUID> Sources,
      List<ReferenceFrameUID> Parents,
      List<AssociationUID> Associations,
      IReadDataLimits DataLimits)
    {
      return this.GenerateCountSQLStatement("TemperatureObs", Sources, Parents, Associations, DataLimits);
    }

    /// <summary>
    /// nStartingDataCount is the number of items already in RetrievedData on entry, so they are
    /// not counted as new. For example, with 3 items on entry and nBufferSize 5, a batch fires
    /// after 2 rows and adds 5-3=2. The list is then replaced and nStartingDataCount reset to 0.
    /// If 4 more rows follow, the final tally adds 4, and the method returns 6.
    /// </summary>
    private int ReadSQLServerData(
  string sSQL,
  eDataRetrievalMethod RetMethod,
  int nBufferSize,
  bool bLastRepository,
  bool bReducedSet,
  ref List<ILoggerDataItem> RetrievedData)
    {
      int nCumulativeDataCount = 0;
      int nStartingDataCount = 0;
      if (RetrievedData != null)
        nStartingDataCount = RetrievedData.Count;
      try
      {
        // The connection is stored in the Connection field as well as the local. The using block
        // disposes it even when an exception escapes to the outer catch.
        using (SqlConnection connection = this.Connection = new SqlConnection(this.ConnectionString))
        {
          this.Command = new SqlCommand();
          if (this.Connection != null && this.Command != null)
          {
            this.Command.Connection = this.Connection;
            this.Command.CommandType = CommandType.Text;
            this.Command.CommandText = sSQL;
            // SqlCommand timeouts are in seconds, so a query may run for up to a minute before
            // failing.
            this.Command.CommandTimeout = 60;
            // Sent with every batch so the listener knows the batch holds only temperature
            // observations.
            List<DataItemType> recDataItemTypes = new List<DataItemType>();
            recDataItemTypes.Add(DataItemType.TemperatureObs);
            this.Connection.Open();
            this.Reader = this.Command.ExecuteReader();
            if (this.Reader.HasRows)
            {
              // The list is created only when rows exist. With no rows and a null input,
              // RetrievedData stays null through the final fire.
              if (RetrievedData == null)
                RetrievedData = new List<ILoggerDataItem>();
              // The column map is built once per result set. The single dataItem is refilled on
              // every Read, so each row's values are taken from it before the loop advances.
              Dictionary<string, string> dictRetrievedDataCols = this.GetRetrievedDataColumnInfo();
              DataItem dataItem = new DataItem();
              while (this.Reader.Read())
              {
                CommonTime timeStamp;
                this.ExtractRecordsDataItem(dataItem, bReducedSet, dictRetrievedDataCols, out timeStamp, DataItemType.UnknownDataItemType);
                // A row whose temperature fields fail to convert is logged and skipped, and
                // reading carries on with the next row.
                try
                {
                  double recValue = this.ExtractRecordsDataValue("Temperature", 0.0, bReducedSet, dictRetrievedDataCols);
                  bool recValid = this.ExtractRecordsDataValue("TemperatureValid", false, bReducedSet, dictRetrievedDataCols);
                  // A row with no ObsUID still gets an observation, with a default-constructed
                  // TemperatureObsUID.
                  TemperatureObsUID tempObsUID = dataItem.ObsUID == null ? new TemperatureObsUID() : new TemperatureObsUID(dataItem.ObsUID.Value);
                  TemperatureObs temperatureObs = new TemperatureObs(tempObsUID, dataItem.SourceUID, dataItem.ParentUID, dataItem.AssocUID, dataItem.TimeStamp, recValue, recValid);
                  if (temperatureObs != null)
                  {
                    temperatureObs.FixNumber = dataItem.FixNumber;
                    RetrievedData.Add(new LoggerDataItem(temperatureObs, timeStamp));
                  }
                }
                catch (Exception ex)
                {
                  WindowsEvent.Log(ex, "[LOG]:[TOL] Unexpected exception thrown when extracting obs data.", 51612);
                }
                // Checked after every row, including skipped ones. Because it tests equality, an
                // nBufferSize of zero or less never triggers a batch.
                if (this.RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize)
                {
                  this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, recDataItemTypes, false));
                  nCumulativeDataCount += RetrievedData.Count - nStartingDataCount;
                  // A new list is created after firing, so the listener keeps the batch it
                  // received and later rows go into a fresh list.
                  RetrievedData = new List<ILoggerDataItem>();
                  nStartingDataCount = 0;
                }
              }
            }
            this.Reader.Close();
            if (this.RxDataHandler != null)
            {
              // Only the last repository sends the completion flag with its leftover rows. For
              // earlier repositories the leftover stays in the ref list, and the next read
              // continues filling it. That carried-over list is why nStartingDataCount exists.
              if (bLastRepository)
                this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, recDataItemTypes, true));
              if (RetrievedData != null)
                nCumulativeDataCount += RetrievedData.Count - nStartingDataCount;
            }
          }
          this.Connection.Close();
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[TOL] Unexpected exception thrown when reading data.", 51613);
      }
      return nCumulativeDataCount;
    }

    /// <summary>
    /// Returns true once every item in the bucket has been executed. Any exception is traced and
    /// rethrown, so the caller holding the transaction sees the failure.
    /// </summary>
    public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
    {
      bool bSuccess = false;
      try
      {
        // Shared with ExtractDoubleNoNulls for every row. It is then handed once to
        // CheckWhetherToRaiseCheckBoundsAlarm, so the alarm decision covers the whole bucket.
        List<string> FailedVarList = new List<string>();
        using (SQLiteCommand cmd = new SQLiteCommand(this.SQLiteCon))
        {
          SQLiteParameter ParamObsUID = this.CreateSQLiteParamWithValues(cmd, "@ObsUID", DbType.Int64);
          SQLiteParameter ParamSourceUID = this.CreateSQLiteParamWithValues(cmd, "@SourceUID", DbType.Int64);
          SQLiteParameter ParamSourceUIDType = this.CreateSQLiteParamWithValues(cmd, "@SourceUIDType", DbType.Int64);
          SQLiteParameter ParamParentUID = this.CreateSQLiteParamWithValues(cmd, "@ParentUID", DbType.Int64);
          SQLiteParameter ParamParentUIDType = this.CreateSQLiteParamWithValues(cmd, "@ParentUIDType", DbType.Int64);
          SQLiteParameter ParamAssocUID = this.CreateSQLiteParamWithValues(cmd, "@AssocUID", DbType.Int64);
          SQLiteParameter ParamTimeStamp = this.CreateSQLiteParamWithValues(cmd, "@TimeStamp", DbType.DateTime2);
          SQLiteParameter ParamTimeStampNanoSeconds = this.CreateSQLiteParamWithValues(cmd, "@TimeStampNanoSeconds", DbType.Int64);
          SQLiteParameter ParamPtpTimeStampNanoSeconds = this.CreateSQLiteParamWithValues(cmd, "@PtpTimeStampNanoSeconds", DbType.Int64);
          SQLiteParameter ParamFixNumber = this.CreateSQLiteParamWithValues(cmd, "@FixNumber", DbType.UInt32);
          SQLiteParameter ParamTemperature = this.CreateSQLiteParamWithValues(cmd, "@Temperature", DbType.Double);
          SQLiteParameter ParamTemperatureValid = this.CreateSQLiteParamWithValues(cmd, "@TemperatureValid", DbType.Boolean);
          // The placeholder names here must match the parameters created above, or the bind fails
          // at execution.
          cmd.CommandText = "INSERT INTO TemperatureObs (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, Temperature, TemperatureValid ) VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, @Temperature, @TemperatureValid);";
          // Binding to SQLiteTrans makes every row part of the caller's transaction, so the whole
          // bucket commits or rolls back together.
          cmd.Transaction = this.SQLiteTrans;
          cmd.Parameters.Add(ParamObsUID);
          cmd.Parameters.Add(ParamSourceUID);
          cmd.Parameters.Add(ParamSourceUIDType);
          cmd.Parameters.Add(ParamParentUID);
          cmd.Parameters.Add(ParamParentUIDType);
          cmd.Parameters.Add(ParamAssocUID);
          cmd.Parameters.Add(ParamTimeStamp);
          cmd.Parameters.Add(ParamTimeStampNanoSeconds);
          cmd.Parameters.Add(ParamPtpTimeStampNanoSeconds);
          cmd.Parameters.Add(ParamFixNumber);
          cmd.Parameters.Add(ParamTemperature);
          cmd.Parameters.Add(ParamTemperatureValid);
          // The foreach casts each DataBuffer element to TemperatureObs. Any other element type
          // throws InvalidCastException, which is rethrown after earlier rows were already
          // executed in the transaction.
          foreach (TemperatureObs dataBuffer in bucket.DataBuffer)
          {
            // ObsUID and SourceUID use the no-null extractors. ParentUID and AssocUID use the
            // null-allowing ones. Only the source and parent store a UID type, because there is no
            // AssocUID type column.
            ParamObsUID.Value = this.ExtractUIDValueNoNulls(dataBuffer.ObsUID);
            ParamSourceUID.Value = this.ExtractUIDValueNoNulls(dataBuffer.SourceUID);
            ParamSourceUIDType.Value = this.ExtractUIDTypeNoNulls(dataBuffer.SourceUID);
            ParamParentUID.Value = this.ExtractUIDValueAllowingNulls(dataBuffer.ParentUID);
            ParamParentUIDType.Value = this.ExtractUIDTypeAllowingNulls(dataBuffer.ParentUID);
            ParamAssocUID.Value = this.ExtractUIDValueAllowingNulls(dataBuffer.AssocUID);
            ParamTimeStampNanoSeconds.Value = dataBuffer.TimeStamp.Ticks;
            ParamFixNumber.Value = dataBuffer.FixNumber;
            ParamTemperature.Value = this.ExtractDoubleNoNulls(dataBuffer.Temperature, "Temperature", FailedVarList);
            ParamTemperatureValid.Value = dataBuffer.Valid;
            cmd.ExecuteNonQuery();
          }
          bSuccess = true;
        }
        // Reached only when every row was inserted; after a failure the alarm check does not run.
        this.CheckWhetherToRaiseCheckBoundsAlarm(bucket, FailedVarList);
      }
      catch (Exception ex)
      {
        bSuccess = false;
        Trace.WriteLine(ex.ToString());
        throw ex;
      }
      return bSuccess;
    }

    /// <summary>
    /// Mirrors ReadSQLServerData: same batching, count baseline and completion rules. It uses a
    /// connection from GetConnection, disposed by the using block, and sets no command timeout.
    /// </summary>
    private int ReadSQLiteData(
  string sSQL,
  eDataRetrievalMethod RetMethod,
  int nBufferSize,
  bool bLastRepository,
  bool bReducedSet,
  ref List<ILoggerDataItem> RetrievedData)
    {
      int nCumulativeDataCount = 0;
      int nStartingDataCount = 0;
      if (RetrievedData != null)
        nStartingDataCount = RetrievedData.Count;
      try
      {
        using (this.SQLiteCon = this.GetConnection(this.Repository, true))
        {
          this.SQLiteCmd = this.SQLiteCon.CreateCommand();
          if (this.SQLiteCon != null && this.SQLiteCmd != null)
          {
            this.SQLiteCmd.CommandType = CommandType.Text;
            this.SQLiteCmd.CommandText = sSQL;
            List<DataItemType> recDataItemTypes = new List<DataItemType>();
            recDataItemTypes.Add(DataItemType.TemperatureObs);
            this.SQLiteReader = this.SQLiteCmd.ExecuteReader();
            if (this.SQLiteReader.HasRows)
            {
              if (RetrievedData == null)
                RetrievedData = new List<ILoggerDataItem>();
              Dictionary<string, string> dictRetrievedDataCols = this.GetRetrievedSQLiteDataColumnInfo();
              DataItem dataItem = new DataItem();
              while (this.SQLiteReader.Read())
              {
                // ExtractSQLiteRecordsDataItem gives out the row's record time for its
                // LoggerDataItem.
                CommonTime timeStamp = CommonTime.MinValue;
                this.ExtractSQLiteRecordsDataItem(dataItem, bReducedSet, dictRetrievedDataCols, out timeStamp, DataItemType.UnknownDataItemType);
                try
                {
                  double recValue = this.ExtractSQLiteRecordsDataValue("Temperature", 0.0, bReducedSet, dictRetrievedDataCols);
                  bool recValid = this.ExtractSQLiteRecordsDataValue("TemperatureValid", false, bReducedSet, dictRetrievedDataCols);
                  TemperatureObsUID tempObsUID = dataItem.ObsUID == null ? new TemperatureObsUID() : new TemperatureObsUID(dataItem.ObsUID.Value);
                  TemperatureObs temperatureObs = new TemperatureObs(tempObsUID, dataItem.SourceUID, dataItem.ParentUID, dataItem.AssocUID, dataItem.TimeStamp, recValue, recValid);
                  if (temperatureObs != null)
                    temperatureObs.FixNumber = dataItem.FixNumber;
                  // Any failure before this line, in extraction or construction, skips only this
                  // row.
                  RetrievedData.Add(new LoggerDataItem(temperatureObs, timeStamp));
                }
                catch (Exception ex)
                {
                  WindowsEvent.Log(ex, "[LOG]:[TOL] Unexpected exception thrown when extracting obs data.", 51612);
                }
                // Same equality test as the server reader; full batches are fired and the list
                // restarted.
                if (this.RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize)
                {
                  this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, recDataItemTypes, false));
                  nCumulativeDataCount += RetrievedData.Count - nStartingDataCount;
                  RetrievedData = new List<ILoggerDataItem>();
                  nStartingDataCount = 0;
                }
              }
            }
            this.SQLiteReader.Close();
            if (this.RxDataHandler != null)
            {
              // Completion is signalled only from the last repository, with whatever rows remain,
              // possibly none.
              if (bLastRepository)
                this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, recDataItemTypes, true));
              if (RetrievedData != null)
                nCumulativeDataCount += RetrievedData.Count - nStartingDataCount;
            }
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[TOL] Unexpected exception thrown when reading data.", 51613);
      }
      return nCumulativeDataCount;
    }
  }
}
