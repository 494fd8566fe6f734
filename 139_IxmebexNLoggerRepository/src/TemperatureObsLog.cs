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
      int num = 0;
      try
      {
        switch (this.RepositoryType)
        {
          case eRepositoryType.SQLServer:
            num = this.ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
            break;
          case eRepositoryType.SQLite:
            num = this.ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
            break;
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[TOL] Unexpected exception thrown when reading data.", (EventLogEntryCodes) 51613);
      }
      return num;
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
    /// num2 is the number of items already in RetrievedData on entry, so they are not counted as
    /// new. For example, with 3 items on entry and nBufferSize 5, a batch fires after 2 rows and
    /// adds 5-3=2. The list is then replaced and num2 reset to 0. If 4 more rows follow, the final
    /// tally adds 4, and the method returns 6.
    /// </summary>
    private int ReadSQLServerData(
  string sSQL,
  eDataRetrievalMethod RetMethod,
  int nBufferSize,
  bool bLastRepository,
  bool bReducedSet,
  ref List<ILoggerDataItem> RetrievedData)
    {
      int num1 = 0;
      int num2 = 0;
      if (RetrievedData != null)
        num2 = RetrievedData.Count;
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
              Dictionary<string, string> dictionary = this.GetRetrievedDataColumnInfo();
              DataItem dataItem = new DataItem();
              while (this.Reader.Read())
              {
                CommonTime timeStamp;
                this.ExtractRecordsDataItem(dataItem, bReducedSet, dictionary, out timeStamp, DataItemType.UnknownDataItemType);
                // A row whose temperature fields fail to convert is logged and skipped, and
                // reading carries on with the next row.
                try
                {
                  double recValue = this.ExtractRecordsDataValue("Temperature", (double)0.0, bReducedSet, dictionary);
                  bool recValid = this.ExtractRecordsDataValue("TemperatureValid", (bool)false, bReducedSet, dictionary);
                  // A row with no ObsUID still gets an observation, with a default-constructed
                  // TemperatureObsUID.
                  TemperatureObsUID tempObsUID = dataItem.ObsUID == null ? new TemperatureObsUID() : new TemperatureObsUID(dataItem.ObsUID.Value);
                  TemperatureObs temperatureObs = new TemperatureObs(tempObsUID, dataItem.SourceUID, dataItem.ParentUID, dataItem.AssocUID, dataItem.TimeStamp, recValue, recValid);
                  if (temperatureObs != null)
                  {
                    ((DataItem) temperatureObs).FixNumber = dataItem.FixNumber;
                    RetrievedData.Add((ILoggerDataItem) new LoggerDataItem((IDataItem) temperatureObs, timeStamp));
                  }
                }
                catch (Exception ex)
                {
                  WindowsEvent.Log(ex, "[LOG]:[TOL] Unexpected exception thrown when extracting obs data.", (EventLogEntryCodes) 51612);
                }
                // Checked after every row, including skipped ones. Because it tests equality, an
                // nBufferSize of zero or less never triggers a batch.
                if (this.RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize)
                {
                  this.RxDataHandler.Fire((object) this, (EventArgs) new ReceivedLoggerDataEventArgs(RetrievedData, recDataItemTypes, false));
                  num1 += RetrievedData.Count - num2;
                  // A new list is created after firing, so the listener keeps the batch it
                  // received and later rows go into a fresh list.
                  RetrievedData = new List<ILoggerDataItem>();
                  num2 = 0;
                }
              }
            }
            this.Reader.Close();
            if (this.RxDataHandler != null)
            {
              // Only the last repository sends the completion flag with its leftover rows. For
              // earlier repositories the leftover stays in the ref list, and the next read
              // continues filling it. That carried-over list is why num2 exists.
              if (bLastRepository)
                this.RxDataHandler.Fire((object) this, (EventArgs) new ReceivedLoggerDataEventArgs(RetrievedData, recDataItemTypes, true));
              if (RetrievedData != null)
                num1 += RetrievedData.Count - num2;
            }
          }
          this.Connection.Close();
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[TOL] Unexpected exception thrown when reading data.", (EventLogEntryCodes) 51613);
      }
      return num1;
    }

    /// <summary>
    /// Returns true once every item in the bucket has been executed. Any exception is traced and
    /// rethrown, so the caller holding the transaction sees the failure.
    /// </summary>
    public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
    {
      bool flag = false;
      try
      {
        // Shared with ExtractDoubleNoNulls for every row. It is then handed once to
        // CheckWhetherToRaiseCheckBoundsAlarm, so the alarm decision covers the whole bucket.
        List<string> stringList = new List<string>();
        using (SQLiteCommand cmd = new SQLiteCommand(this.SQLiteCon))
        {
          SQLiteParameter paramObj1 = this.CreateSQLiteParamWithValues(cmd, "@ObsUID", DbType.Int64);
          SQLiteParameter paramObj2 = this.CreateSQLiteParamWithValues(cmd, "@SourceUID", DbType.Int64);
          SQLiteParameter paramObj3 = this.CreateSQLiteParamWithValues(cmd, "@SourceUIDType", DbType.Int64);
          SQLiteParameter paramObj4 = this.CreateSQLiteParamWithValues(cmd, "@ParentUID", DbType.Int64);
          SQLiteParameter paramObj5 = this.CreateSQLiteParamWithValues(cmd, "@ParentUIDType", DbType.Int64);
          SQLiteParameter paramObj6 = this.CreateSQLiteParamWithValues(cmd, "@AssocUID", DbType.Int64);
          SQLiteParameter paramObj7 = this.CreateSQLiteParamWithValues(cmd, "@TimeStamp", DbType.DateTime2);
          SQLiteParameter paramObj8 = this.CreateSQLiteParamWithValues(cmd, "@TimeStampNanoSeconds", DbType.Int64);
          SQLiteParameter paramObj9 = this.CreateSQLiteParamWithValues(cmd, "@PtpTimeStampNanoSeconds", DbType.Int64);
          SQLiteParameter paramObj10 = this.CreateSQLiteParamWithValues(cmd, "@FixNumber", DbType.UInt32);
          SQLiteParameter paramObj11 = this.CreateSQLiteParamWithValues(cmd, "@Temperature", DbType.Double);
          SQLiteParameter paramObj12 = this.CreateSQLiteParamWithValues(cmd, "@TemperatureValid", DbType.Boolean);
          // The placeholder names here must match the parameters created above, or the bind fails
          // at execution.
          cmd.CommandText = "INSERT INTO TemperatureObs (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, Temperature, TemperatureValid ) VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, @Temperature, @TemperatureValid);";
          // Binding to SQLiteTrans makes every row part of the caller's transaction, so the whole
          // bucket commits or rolls back together.
          cmd.Transaction = this.SQLiteTrans;
          cmd.Parameters.Add(paramObj1);
          cmd.Parameters.Add(paramObj2);
          cmd.Parameters.Add(paramObj3);
          cmd.Parameters.Add(paramObj4);
          cmd.Parameters.Add(paramObj5);
          cmd.Parameters.Add(paramObj6);
          cmd.Parameters.Add(paramObj7);
          cmd.Parameters.Add(paramObj8);
          cmd.Parameters.Add(paramObj9);
          cmd.Parameters.Add(paramObj10);
          cmd.Parameters.Add(paramObj11);
          cmd.Parameters.Add(paramObj12);
          // The foreach casts each DataBuffer element to TemperatureObs. Any other element type
          // throws InvalidCastException, which is rethrown after earlier rows were already
          // executed in the transaction.
          foreach (TemperatureObs dataBuffer in bucket.DataBuffer)
          {
            // ObsUID and SourceUID use the no-null extractors. ParentUID and AssocUID use the
            // null-allowing ones. Only the source and parent store a UID type, because there is no
            // AssocUID type column.
            paramObj1.Value = (object) this.ExtractUIDValueNoNulls(dataBuffer.ObsUID);
            paramObj2.Value = (object) this.ExtractUIDValueNoNulls(dataBuffer.SourceUID);
            paramObj3.Value = (object) this.ExtractUIDTypeNoNulls(dataBuffer.SourceUID);
            paramObj4.Value = (object) this.ExtractUIDValueAllowingNulls(dataBuffer.ParentUID);
            paramObj5.Value = (object) this.ExtractUIDTypeAllowingNulls(dataBuffer.ParentUID);
            paramObj6.Value = (object) this.ExtractUIDValueAllowingNulls(dataBuffer.AssocUID);
            paramObj8.Value = (object) dataBuffer.TimeStamp.Ticks;
            paramObj10.Value = (object) dataBuffer.FixNumber;
            paramObj11.Value = (object) this.ExtractDoubleNoNulls(dataBuffer.Temperature, "Temperature", stringList);
            paramObj12.Value = (object) dataBuffer.Valid;
            cmd.ExecuteNonQuery();
          }
          flag = true;
        }
        // Reached only when every row was inserted; after a failure the alarm check does not run.
        this.CheckWhetherToRaiseCheckBoundsAlarm(bucket, stringList);
      }
      catch (Exception ex)
      {
        flag = false;
        Trace.WriteLine(ex.ToString());
        throw ex;
      }
      return flag;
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
      int num1 = 0;
      int num2 = 0;
      if (RetrievedData != null)
        num2 = RetrievedData.Count;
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
              Dictionary<string, string> dictionary = this.GetRetrievedSQLiteDataColumnInfo();
              DataItem dataItem = new DataItem();
              while (this.SQLiteReader.Read())
              {
                // ExtractSQLiteRecordsDataItem gives out the row's record time for its
                // LoggerDataItem.
                CommonTime timeStamp = CommonTime.MinValue;
                this.ExtractSQLiteRecordsDataItem(dataItem, bReducedSet, dictionary, out timeStamp, DataItemType.UnknownDataItemType);
                try
                {
                  double recValue = this.ExtractSQLiteRecordsDataValue("Temperature", (double)0.0, bReducedSet, dictionary);
                  bool recValid = this.ExtractSQLiteRecordsDataValue("TemperatureValid", (bool)false, bReducedSet, dictionary);
                  TemperatureObsUID tempObsUID = dataItem.ObsUID == null ? new TemperatureObsUID() : new TemperatureObsUID(dataItem.ObsUID.Value);
                  TemperatureObs temperatureObs = new TemperatureObs(tempObsUID, dataItem.SourceUID, dataItem.ParentUID, dataItem.AssocUID, dataItem.TimeStamp, recValue, recValid);
                  if (temperatureObs != null)
                    ((DataItem) temperatureObs).FixNumber = dataItem.FixNumber;
                  // Any failure before this line, in extraction or construction, skips only this
                  // row.
                  RetrievedData.Add((ILoggerDataItem) new LoggerDataItem((IDataItem) temperatureObs, timeStamp));
                }
                catch (Exception ex)
                {
                  WindowsEvent.Log(ex, "[LOG]:[TOL] Unexpected exception thrown when extracting obs data.", (EventLogEntryCodes) 51612);
                }
                // Same equality test as the server reader; full batches are fired and the list
                // restarted.
                if (this.RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize)
                {
                  this.RxDataHandler.Fire((object) this, (EventArgs) new ReceivedLoggerDataEventArgs(RetrievedData, recDataItemTypes, false));
                  num1 += RetrievedData.Count - num2;
                  RetrievedData = new List<ILoggerDataItem>();
                  num2 = 0;
                }
              }
            }
            this.SQLiteReader.Close();
            if (this.RxDataHandler != null)
            {
              // Completion is signalled only from the last repository, with whatever rows remain,
              // possibly none.
              if (bLastRepository)
                this.RxDataHandler.Fire((object) this, (EventArgs) new ReceivedLoggerDataEventArgs(RetrievedData, recDataItemTypes, true));
              if (RetrievedData != null)
                num1 += RetrievedData.Count - num2;
            }
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[TOL] Unexpected exception thrown when reading data.", (EventLogEntryCodes) 51613);
      }
      return num1;
    }
  }
}
