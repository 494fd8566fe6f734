/*
 * Turns pitch/roll attitude rows from a SQL Server or SQLite repository into PitchRollObs items,
 * and writes buckets of them back to SQLite. ReadData chooses a reader by repository type. Each
 * reader walks its result set row by row, unpacks the common data-item columns and then the
 * attitude columns, and adds a LoggerDataItem to the caller's ref list. In stream mode that list
 * is handed to RxDataHandler each time it reaches the buffer size and is then replaced with a new
 * one. SQLiteBulkInsert reuses one parameterised INSERT inside the base class's SQLite
 * transaction, then checks the inserted row count and the bounds records gathered during
 * extraction.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Data;
using System.Data.SQLite;
using System.Data.Common;
using System.Data.SqlClient;
using Ixmebex.Generic.DataTypes;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;


namespace Ixmebex.NLogger.Repository
{
  /// <summary>
  /// For retrieving and subsequent storage of pitch/roll observations.
  /// </summary>
  [Serializable]
  class PitchRollObsLog : DataItemLog
  {
    /// <summary>
    /// Constructor for a parent logger.
    /// </summary>
    /// <param name="repository">The repository details.</param>
    /// <param name="receivedDataHandler">Where the logger fires an event when data is received.</param>
    public PitchRollObsLog (IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler)
      : base (repository)
    {
      // Only a non-null handler is subscribed to RxDataHandler, the event source that both readers
      // fire through.
      if (receivedDataHandler != null)
        RxDataHandler.SubscribeTo (receivedDataHandler);
    }

    /// <summary>
    /// Constructor for utility purposes only
    /// </summary>
    /// <param name="sqliteCon"></param>
    /// <param name="sqliteTran"></param>
    public PitchRollObsLog (SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
      : base (sqliteCon, sqliteTran)
    {
    }

    /// <summary>
    /// Reads the pitch/roll observation details from the repository.
    /// </summary>
    /// <param name="sSQL">The SQL Statement that will be used to obtain data</param>
    /// <param name="RetMethod">The methodology for the retrieval of data."/></param>
    /// <param name="nBufferSize">Buffer size used for the data set.</param>
    /// <param name="bLastRepository">Is this the last repository in a set?</param>
    /// <param name="bReducedSet"></param>
    /// <param name="RetrievedData">The extracted logger data, in IPitchRollObs form</param>
    /// <returns>The number of data items written per request.</returns>
    public override int ReadData (string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet,
                                  ref List<ILoggerDataItem> RetrievedData)
    {
      // Stays zero for any repository type other than SQL Server or SQLite, and when the chosen
      // reader throws.
      int nTotal = 0;
      try
      {
        if (RepositoryType == eRepositoryType.SQLServer)
        {
          nTotal = ReadSQLServerData (sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
        }
        else if (RepositoryType == eRepositoryType.SQLite)
        {
          nTotal = ReadSQLiteData (sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
        }
      }
      catch (Exception Main)
      {
        // Exceptions are logged here and not rethrown, so the caller always gets a count back.
        WindowsEvent.Log (Main, "[LOG]:[RPOL] Unexpected exception thrown when reading data.", 51589);
      }
      return nTotal;
    }

    public override string GenerateSQLStatement (List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents,
      List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
    {
      // Passes the PitchRollObs table name to the shared base builder; SQLiteBulkInsert writes to
      // the same table.
      return GenerateSQLStatement ("PitchRollObs", Sources, Parents, Associations, DataLimits, CumulativeDataCount);
    }

    public override string GenerateCountSQLStatement (List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents,
      List<AssociationUID> Associations, IReadDataLimits DataLimits)
    {
      // Builds the row-count query for the same table, with the same source, parent, association
      // and limit filters as the data query.
      return GenerateCountSQLStatement ("PitchRollObs", Sources, Parents, Associations, DataLimits);
    }


    /// <summary>
    /// Reads the data from the repository.
    /// </summary>
    /// <param name="sSQL">The SQL Statement that will be used to obtain data</param>
    /// <param name="RetMethod">The methodology for the retrieval of data."/></param>
    /// <param name="nBufferSize">Buffer size used for the data set.</param>
    /// <param name="bLastRepository">Is this the last repository in a set?</param>
    /// <param name="bReducedSet"></param>
    /// <param name="RetrievedData">The extracted logger data, in IPitchRollObs form</param>
    /// <returns>The number of data items written per request.</returns>
    private int ReadSQLServerData (string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, 
                                   ref List<ILoggerDataItem> RetrievedData)
    {
      int nTotal = 0;
      // Items already in the caller's list are left out of the total. For example, with 30 items
      // passed in, a buffer size of 100 and 250 rows read: the first event fires at 100 items (70
      // new, nTotal 70), the next at 100 (nTotal 170), and the last 80 items bring nTotal to 250.
      int nCumulativeCount = 0;
      if (RetrievedData != null)
        nCumulativeCount = RetrievedData.Count;
      try
      {
        // Connection and Command are shared fields. The using block disposes the connection on
        // exit, even when reading throws.
        using (Connection = new SqlConnection (ConnectionString))
        {
          Command = new SqlCommand ();
          if ((null != Connection) && (null != Command))
          {
            Command.Connection = Connection;
            Command.CommandType = CommandType.Text;
            Command.CommandText = sSQL;
            // SqlCommand measures this timeout in seconds.
            Command.CommandTimeout = 60;

            // The same one-entry type list goes with every event this reader fires.
            List<DataItemType> expectedTypes = new List<DataItemType> ();
            expectedTypes.Add (DataItemType.PitchRollObs);

            Connection.Open ();
            Reader = Command.ExecuteReader ();
            // An empty result leaves RetrievedData as it was, possibly null. Only the final event
            // can then fire.
            if (Reader.HasRows)
            {
              if (RetrievedData == null)
                RetrievedData = new List<ILoggerDataItem> ();

              // The column map is built once per result set and reused for every row.
              Dictionary<string, string> ColumnNames = GetRetrievedDataColumnInfo ();
              // One DataItem is reused for every row. Its values must go into the new observation
              // before the next Read overwrites them.
              DataItem DataItemUnpacker = new DataItem ();
              CommonTime TimeOrSample = CommonTime.MinValue;
              while (Reader.Read ())
              {
                // The row's time or sample value comes out through TimeOrSample and is paired with
                // the observation in its LoggerDataItem.
                ExtractRecordsDataItem (DataItemUnpacker, bReducedSet, ColumnNames, out TimeOrSample);

                // Now acquire the data values, which are present in both LatestOnly and HistoricSet datasets...
                try
                {
                  // The default argument also sets the return type: 0.0 gives a double, false a
                  // bool, and (byte)0xFF a byte that is later cast to AttitudeType.
                  double dPitch = ExtractRecordsDataValue ("Pitch", 0.0, bReducedSet, ColumnNames);
                  double dRoll = ExtractRecordsDataValue ("Roll", 0.0, bReducedSet, ColumnNames);
                  bool pitchValid = ExtractRecordsDataValue ("PitchValid", false, bReducedSet, ColumnNames);
                  bool rollValid = ExtractRecordsDataValue ("RollValid", false, bReducedSet, ColumnNames);
                  
                  double attitudeSD = ExtractRecordsDataValue ("AttitudeSD", 0.0, bReducedSet, ColumnNames);
                  AttitudeType attitudeType = (AttitudeType)ExtractRecordsDataValue ("AttitudeType", (byte)0xFF, bReducedSet, ColumnNames);
                  // A stored value equal to eLastAttitudeType is reported as eUnknownAttitudeType,
                  // so that value never reaches the observation.
                  if (attitudeType == (AttitudeType)0xFF)
                    attitudeType = AttitudeType.Unknown;

                  PitchRollObsUID Uid = null;
                  // A row without an ObsUID gets one from the parameterless PitchRollObsUID
                  // constructor.
                  if (DataItemUnpacker.ObsUID != null)
                    Uid = new PitchRollObsUID (DataItemUnpacker.ObsUID.Value);
                  else
                    Uid = new PitchRollObsUID ();

                  PitchRollObs UnpackedObs = new PitchRollObs (Uid, DataItemUnpacker.SourceUID, DataItemUnpacker.ParentUID, DataItemUnpacker.AssocUID, DataItemUnpacker.TimeStamp,
                                                               dPitch, pitchValid, dRoll, rollValid);
                  if (UnpackedObs != null)
                  {
                    // The constructor takes no attitude type, SD or fix number, so these are set
                    // afterwards.
                    UnpackedObs.AttitudeType = attitudeType;
                    UnpackedObs.AttitudeSD = attitudeSD;
                    UnpackedObs.FixNumber = DataItemUnpacker.FixNumber;
                    RetrievedData.Add (new LoggerDataItem (UnpackedObs, TimeOrSample));
                  }
                }
                catch (Exception Main)
                {
                  // A row that fails to unpack is logged and dropped. The loop goes on to the next
                  // row, and the buffer check below still runs.
                  WindowsEvent.Log (Main, "[LOG]:[RPOL] Unexpected exception thrown when extracting obs data.", 51588);
                }

                // Fire off any cumulative events, if configured to do so...
                if ((null != RxDataHandler) && (eDataRetrievalMethod.Buffered == RetMethod))
                {
                  // Equality is tested after every row, so each event carries exactly nBufferSize
                  // items, counting any the caller passed in. The handler keeps the full list and
                  // the ref parameter gets a fresh one. nCumulativeCount is reset to zero because
                  // the new list holds only rows from this call.
                  if (RetrievedData.Count == nBufferSize)
                  {
                    RxDataHandler.Fire (this, new ReceivedLoggerDataEventArgs (RetrievedData, expectedTypes, false));
                    nTotal = nTotal + (RetrievedData.Count - nCumulativeCount);
                    RetrievedData = new List<ILoggerDataItem> ();
                    nCumulativeCount = 0;
                  }
                }
              }
            }
            Reader.Close ();
            if (null != RxDataHandler)
            {
              // The closing event, flagged true, fires only for the last repository. Otherwise the
              // leftover items stay in RetrievedData, and a later call given the same list counts
              // them as already present.
              if (bLastRepository) 
                RxDataHandler.Fire (this, new ReceivedLoggerDataEventArgs (RetrievedData, expectedTypes, true));
              // RetrievedData is still null here when the caller passed null and the query
              // returned no rows.
              if (null != RetrievedData)
                nTotal = nTotal + (RetrievedData.Count - nCumulativeCount);
            }
          }
          // Closes the connection before the using block disposes it.
          Connection.Close ();
        }
      }
      catch (Exception Main)
      {
        WindowsEvent.Log (Main, "[LOG]:[RPOL] Unexpected exception thrown when reading data.", 51589);
      }
      return nTotal;
    }

    public override bool SQLiteBulkInsert (ApplicationDataTable bucket)
    {
      // Becomes true only after every row in the bucket has been executed.
      bool retVal = false;
      try
      {
        List<string> sCommands = new List<string> ();
        // The expected count is taken from the bucket before any insert runs and is compared with
        // the summed results afterwards.
        int rowsInserted = bucket.RowCount;
        int totalRowsInserted = 0;

        // The commit event, the caller name and the handled count are reset before inserting. They
        // are shared with Con_Commit, which is attached to the connection's Commit event here.
        CommitCompletionEvent = new ManualResetEvent (false);
        SQLiteCon.Commit += Con_Commit;
        m_sCommitCaller = "RollPitchObs";
        m_nCommitHandled = 0;

        // Parameters are created once and their values overwritten for each observation, so a
        // single command serves the whole bucket.
        using (SQLiteCommand cmd = new SQLiteCommand (SQLiteCon))
        {
          // The @TimeStamp and @PtpTimeStampNanoSeconds parameters are not given values
          // for this observation type, so nulls are written in those positions.
          SQLiteParameter SQLiteObsUIDParam = CreateSQLiteParamWithValues (cmd, "@ObsUID", DbType.Int64);
          SQLiteParameter SQLiteSourceUIDParam = CreateSQLiteParamWithValues (cmd, "@SourceUID", DbType.Int64);
          SQLiteParameter SQLiteSourceUIDTypeParam = CreateSQLiteParamWithValues (cmd, "@SourceUIDType", DbType.Int64);
          SQLiteParameter SQLiteParentUIDParam = CreateSQLiteParamWithValues (cmd, "@ParentUID", DbType.Int64);
          SQLiteParameter SQLiteParentUIDTypeParam = CreateSQLiteParamWithValues (cmd, "@ParentUIDType", DbType.Int64);
          SQLiteParameter SQLiteAssocUIDParam = CreateSQLiteParamWithValues (cmd, "@AssocUID", DbType.Int64);
          SQLiteParameter SQLiteTimeStampParam = CreateSQLiteParamWithValues (cmd, "@TimeStamp", DbType.DateTime2);
          SQLiteParameter SQLiteTimeStampToParam = CreateSQLiteParamWithValues (cmd, "@TimeStampNanoSeconds", DbType.Int64);
          SQLiteParameter SQLitePtpTimeStampToParam = CreateSQLiteParamWithValues (cmd, "@PtpTimeStampNanoSeconds", DbType.Int64);
          SQLiteParameter sqliteFixNumberParam = CreateSQLiteParamWithValues (cmd, "@FixNumber", DbType.UInt32);
          SQLiteParameter SQLitePitchParam = CreateSQLiteParamWithValues (cmd, "@Pitch", DbType.Double);
          SQLiteParameter SQLiteRollParam = CreateSQLiteParamWithValues (cmd, "@Roll", DbType.Double);
          SQLiteParameter sqlitePitchValidParam = CreateSQLiteParamWithValues (cmd, "@PitchValid", DbType.Boolean);
          SQLiteParameter sqliteRollValidParam = CreateSQLiteParamWithValues (cmd, "@RollValid", DbType.Boolean);
          SQLiteParameter sqliteAttitudeSD = CreateSQLiteParamWithValues (cmd, "@AttitudeSD", DbType.Double);
          SQLiteParameter sqliteAttitudeType = CreateSQLiteParamWithValues (cmd, "@AttitudeType", DbType.Int16);
            
          cmd.CommandText = "INSERT INTO PitchRollObs " +
                            "(ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, " + 
                            "TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, Pitch, Roll, PitchValid, RollValid, AttitudeSD, AttitudeType ) " + 
                            "VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, " +
                            "@TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, @Pitch, @Roll, @PitchValid, @RollValid, @AttitudeSD, @AttitudeType);";
          // The inserts join the transaction held by the base class. This method never commits, so
          // the rows persist only when SQLiteTrans is committed elsewhere.
          cmd.Transaction = SQLiteTrans;
          cmd.Parameters.Add (SQLiteObsUIDParam);
          cmd.Parameters.Add (SQLiteSourceUIDParam);
          cmd.Parameters.Add (SQLiteSourceUIDTypeParam);
          cmd.Parameters.Add (SQLiteParentUIDParam);
          cmd.Parameters.Add (SQLiteParentUIDTypeParam);
          cmd.Parameters.Add (SQLiteAssocUIDParam);
          cmd.Parameters.Add (SQLiteTimeStampParam);
          cmd.Parameters.Add (SQLiteTimeStampToParam);
          cmd.Parameters.Add (SQLitePtpTimeStampToParam);
          cmd.Parameters.Add (sqliteFixNumberParam);
          cmd.Parameters.Add (SQLitePitchParam);
          cmd.Parameters.Add (SQLiteRollParam);
          cmd.Parameters.Add (sqlitePitchValidParam);
          cmd.Parameters.Add (sqliteRollValidParam);
          cmd.Parameters.Add (sqliteAttitudeSD);
          cmd.Parameters.Add (sqliteAttitudeType);

          // Build up SQL Statements for each observation...
          foreach (PitchRollObs Obs in bucket.DataBuffer)
          {
            SQLiteObsUIDParam.Value = ExtractUIDValueNoNulls (Obs.ObsUID);
            SQLiteSourceUIDParam.Value = ExtractUIDValueNoNulls (Obs.SourceUID);
            SQLiteSourceUIDTypeParam.Value = ExtractUIDTypeNoNulls (Obs.SourceUID);
            SQLiteParentUIDParam.Value = ExtractUIDValueAllowingNulls (Obs.ParentUID);
            SQLiteParentUIDTypeParam.Value = ExtractUIDTypeAllowingNulls (Obs.ParentUID);
            SQLiteAssocUIDParam.Value = ExtractUIDValueAllowingNulls (Obs.AssocUID);
            // TimeStampNanoSeconds receives the observation's TimeStamp.Ticks value.
            SQLiteTimeStampToParam.Value = Obs.TimeStamp.Ticks;
            sqliteFixNumberParam.Value = Obs.FixNumber;
            // Each double extraction is given sCommands. The same list is later passed to
            // CheckWhetherToRaiseCheckBoundsAlarm.
            SQLitePitchParam.Value = ExtractDoubleNoNulls (Obs.Pitch, "Pitch", sCommands);
            SQLiteRollParam.Value = ExtractDoubleNoNulls (Obs.Roll, "Roll", sCommands);
            sqlitePitchValidParam.Value = Obs.PitchValid;
            sqliteRollValidParam.Value = Obs.RollValid;
            sqliteAttitudeSD.Value = ExtractDoubleNoNulls (Obs.AttitudeSD, "AttitudeSD", sCommands);
            sqliteAttitudeType.Value = Obs.AttitudeType;
            // Adds up the rows reported by each execution, normally one per observation.
            totalRowsInserted += cmd.ExecuteNonQuery ();
          }
          retVal = true;
        }

        // Did we insert the expected number of rows?
        if (rowsInserted != totalRowsInserted)
        {
          // For example, if the bucket's RowCount is 50 and one execution reports 0 rows, the
          // warning reads "Inserted 49 PitchRoll observations, when the bucket contained 50".
          string sMsg = String.Format ("Inserted {0} PitchRoll observations, when the bucket contained {1}", totalRowsInserted, rowsInserted);
          Trace.WriteLine (sMsg);
          WindowsEvent.Log (sMsg, EventLogEntryType.Warning);
        }

        // Runs whether or not the counts matched, using whatever the extractions added to
        // sCommands.
        CheckWhetherToRaiseCheckBoundsAlarm (bucket, sCommands);
      }
      catch (SQLiteException SQLiteMain)
      {
        // A SQLiteException is logged and not rethrown. The method then returns retVal, which is
        // false when the exception came from the insert loop.
        WindowsEvent.Log (SQLiteMain, "[LOG]:[WD] SQLiteException ???", 51342);
      }
      catch (Exception Main)
      {
        // Any other failure is traced and rethrown to the caller after retVal is cleared.
        retVal = false;
        Trace.WriteLine (Main.ToString ());
        throw Main;
      }
      return retVal;
    }

    /// <summary>
    /// Reads the data from the repository.
    /// </summary>
    /// <param name="sSQL">The SQL Statement that will be used to obtain data</param>
    /// <param name="RetMethod">The methodology for the retrieval of data."/></param>
    /// <param name="nBufferSize">Buffer size used for the data set.</param>
    /// <param name="bLastRepository">Is this the last repository in a set?</param>
    /// <param name="bReducedSet"></param>
    /// <param name="RetrievedData">The extracted logger data, in IPitchRollObs form</param>
    /// <returns>The number of data items written per request.</returns>
    private int ReadSQLiteData (string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize,
                                bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
    {
      int nTotal = 0;
      // Uses the same rule as the SQL Server reader: items already in the caller's list are
      // excluded from the returned total.
      int nCumulativeCount = 0;
      if (RetrievedData != null)
        nCumulativeCount = RetrievedData.Count;
      try
      {
        // Reassigns the shared SQLiteCon field, which SQLiteBulkInsert also uses. The using block
        // disposes that connection when the block exits.
        using (SQLiteCon = GetConnection (Repository, true))
        {
          SQLiteCmd = SQLiteCon.CreateCommand ();
          if ((null != SQLiteCon) && (null != SQLiteCmd))
          {
            SQLiteCmd.CommandType = CommandType.Text;
            SQLiteCmd.CommandText = sSQL;

            List<DataItemType> expectedTypes = new List<DataItemType> ();
            expectedTypes.Add (DataItemType.PitchRollObs);

            SQLiteReader = SQLiteCmd.ExecuteReader ();
            if (SQLiteReader.HasRows)
            {
              if (RetrievedData == null)
                RetrievedData = new List<ILoggerDataItem> ();

              Dictionary<string, string> ColumnNames = GetRetrievedSQLiteDataColumnInfo();
              DataItem DataItemUnpacker = new DataItem (); 
              // The extraction sets TimeOrSample to each row's record time.
              CommonTime TimeOrSample = CommonTime.MinValue;
              while (SQLiteReader.Read ())
              {
                // Like the SQL Server extraction, this call refills the reused DataItem and
                // returns the time.
                ExtractSQLiteRecordsDataItem (DataItemUnpacker, bReducedSet, ColumnNames, out TimeOrSample);

                // Now acquire the data values, which are present in both LatestOnly and HistoricSet datasets...
                try
                {
                  // As in the SQL Server reader, each default argument fixes the type of the value
                  // returned.
                  double dPitch = ExtractSQLiteRecordsDataValue ("Pitch", 0.0, bReducedSet, ColumnNames);
                  double dRoll = ExtractSQLiteRecordsDataValue ("Roll", 0.0, bReducedSet, ColumnNames);
                  bool pitchValid = ExtractSQLiteRecordsDataValue ("PitchValid", false, bReducedSet, ColumnNames);
                  bool rollValid = ExtractSQLiteRecordsDataValue ("RollValid", false, bReducedSet, ColumnNames);
                  double attitudeSD = ExtractSQLiteRecordsDataValue ("AttitudeSD", 0.0, bReducedSet, ColumnNames);
                  AttitudeType attitudeType = (AttitudeType)ExtractSQLiteRecordsDataValue ("AttitudeType", (byte)0xFF, bReducedSet, ColumnNames);
                  // Same mapping as the SQL Server reader: eLastAttitudeType is reported as
                  // eUnknownAttitudeType.
                  if (attitudeType == (AttitudeType)0xFF)
                    attitudeType = AttitudeType.Unknown;

                  PitchRollObsUID Uid = null;
                  if (DataItemUnpacker.ObsUID != null)
                    Uid = new PitchRollObsUID (DataItemUnpacker.ObsUID.Value);
                  else
                    Uid = new PitchRollObsUID ();

                  PitchRollObs UnpackedObs = new PitchRollObs (Uid, DataItemUnpacker.SourceUID, DataItemUnpacker.ParentUID, DataItemUnpacker.AssocUID, DataItemUnpacker.TimeStamp,
                                                               dPitch, pitchValid, dRoll, rollValid);
                  if (UnpackedObs != null)
                  {
                    UnpackedObs.AttitudeType = attitudeType;
                    UnpackedObs.AttitudeSD = attitudeSD;
                    UnpackedObs.FixNumber = DataItemUnpacker.FixNumber;
                  }
                  // Unlike the SQL Server reader, this add sits outside the null check on
                  // UnpackedObs.
                  RetrievedData.Add (new LoggerDataItem (UnpackedObs, TimeOrSample));
                }
                catch (Exception Main)
                {
                  // A failing row is logged and skipped, and the buffer check below still runs for
                  // it.
                  WindowsEvent.Log (Main, "[LOG]:[RPOL] Unexpected exception thrown when extracting obs data.", 51588);
                }

                // Fire off any cumulative events, if configured to do so...
                if ((null != RxDataHandler) && (eDataRetrievalMethod.Buffered == RetMethod))
                {
                  // Same batching as the SQL Server reader. A full list goes to the handler with
                  // the flag false and is replaced by an empty one, and nCumulativeCount is reset
                  // to zero.
                  if (RetrievedData.Count == nBufferSize)
                  {
                    RxDataHandler.Fire (this, new ReceivedLoggerDataEventArgs (RetrievedData, expectedTypes, false));
                    nTotal = nTotal + (RetrievedData.Count - nCumulativeCount);
                    RetrievedData = new List<ILoggerDataItem> ();
                    nCumulativeCount = 0;
                  }
                }
              }
            }
            SQLiteReader.Close ();
            if (null != RxDataHandler)
            {
              // The closing event fires only for the last repository. Leftover items otherwise
              // stay in RetrievedData for a later call.
              if (bLastRepository)
                RxDataHandler.Fire (this, new ReceivedLoggerDataEventArgs (RetrievedData, expectedTypes, true));
              if (null != RetrievedData)
                nTotal = nTotal + (RetrievedData.Count - nCumulativeCount);
            }
          }
        }
      }
      catch (Exception Main)
      {
        WindowsEvent.Log (Main, "[LOG]:[RPOL] Unexpected exception thrown when reading data.", 51589);
      }
      return nTotal;
    }
  }
}
