/*
 * Accepts alarms, alarm state changes, data sets, events and job files from callers. Each one is
 * queued in a LoggingDataContainer tagged with its LoggingType and later sent by that tag to a
 * writer for its type. The data-set writer walks each batch, gives items without a source UID an
 * ID of 0, and tests every item against a series of interface checks, so one item can be stored by
 * several table writers. Each table writer takes that table's write lock and, depending on
 * RepositoryType, either fills a DataRow in DataTableBuffer or keeps the object itself in
 * DataBuffer, adding to RowCount in both cases. Calibration events are also appended as text to a
 * CSV file under a ManualResetEvent, and job logging raises or clears a job alarm after every
 * attempt.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Ixmebex;
using Ixmebex.AlarmModel;
using Ixmebex.Data;
using Ixmebex.Data.Calibration;
using Ixmebex.Data.Tracker;
using Ixmebex.EventModel;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
  public partial class WriteData : EverlastingMarshalByRefObject, IWriteData, IWriteDataConfig
  {
    /// <summary>
    /// Appends one text record for aDataItem to the repository's .csv file, creating the file if
    /// needed. The text comes from the item's "log" format with its time stamp converted to common
    /// time. Writers take turns through a ManualResetEvent: a caller waits up to 1000 for it to be
    /// signalled, resets it while writing, and sets it again in the finally block whenever it took
    /// the event, including when nothing was written.
    /// </summary>
    private void WriteRecord(IDataItem aDataItem, IRepositoryDetails repository)
    {
      ManualResetEvent wait = null;
      bool bHaveEvent = false;

      // Calibration-event repositories use their own event, so calibration CSV writes and all
      // other writes wait on different signals. A null repository falls through to the general
      // event, so wait is never null when the finally block calls Set.
      if ((repository != null) && (repository.LogType == eLogType.eCalEventLog))
      {
        wait = m_CalEventUpdateEvent;
      }
      else
      {
        wait = m_EventUpdateEvent;
      }

      try
      {
        // Pre-requisites...
        if ((aDataItem != null) && (repository != null))
        {
          // [PPR#2621]: We can have multiple instances of WriteData so we must ensure that only one is writing to the .csv
          // files at a time
          bHaveEvent = wait.WaitOne(1000, false);
          if (bHaveEvent)
          {
            // Resetting right after a successful wait makes the next waiter block until this
            // call's finally block sets the event again.
            wait.Reset();

            // Does the file already exist?
            bool bFileAlreadyExists = true;
            // The existence check has to come before the FileStream opens, because OpenOrCreate
            // creates a missing file and would hide whether it was new.
            if (!File.Exists(repository.PathName + ".csv"))
            {
              bFileAlreadyExists = false;
            }

            // Declared outside the try so the finally block can close a stream that was left open
            // when an exception was thrown.
            FileStream fileWriter = null;

            try
            {
              // OpenOrCreate followed by a seek to the end appends without truncating earlier
              // records. FileShare.ReadWrite lets other handles read or write the file while this
              // one is open. The last argument is the buffer size.
              fileWriter = new FileStream(repository.PathName + ".csv", FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite, 1024);
              fileWriter.Seek(0, SeekOrigin.End);

              string data = aDataItem.ToString("log", m_TimeProvider.ConvertToCommonTime(aDataItem.TimeStamp));
              // GetBytes never emits a byte order mark, so each appended record is plain UTF-8
              // placed directly after the previous one.
              byte[] bytes = new System.Text.UTF8Encoding().GetBytes(data);

              fileWriter.Write(bytes, 0, bytes.Length);
              fileWriter.Flush();
              fileWriter.Close();
              // Setting the stream to null after Close tells the finally block there is nothing
              // left to close. If Write or Flush throws, the stream is still set, and the finally
              // block closes it instead.
              fileWriter = null;
            }
            catch(System.Exception e2)
            {
              // Not sure if FileStream throws any exceptions, but just in case...
              WindowsEvent.Log(e2, "[LOG]:[WD] Unexpected exception thrown by FileStream when writing a record to '" + repository.PathName + ".csv'.", 51348);
            }
            finally
            {
              // Reached only when an exception skipped the normal Close above.
              if (fileWriter != null)
              {
                fileWriter.Close();
                fileWriter = null;
              }
            }

            // True only when this call created the file, so permissions are applied once per new
            // file rather than on every append. m_bCheckCSVLogSecurity is then replaced by the
            // result of CheckAndSetFileSecurity, so once that call returns false, later new files
            // are not checked at all.
            if (!bFileAlreadyExists && File.Exists(repository.PathName + ".csv"))
            {
              // A file to write to has just been created!
              try
              {
                // Set the Ad-Hoc file and folder permissions for all users (previously the Supervisor...)
                if (m_bCheckCSVLogSecurity)
                m_bCheckCSVLogSecurity = SystemSecurity.CheckAndSetFileSecurity(repository.PathName + ".csv", true, true);
              }
              catch (System.Exception eSec)
              {
                WindowsEvent.Log(eSec, "Unexpected exception occurred when calling SetFileUserSecurity() in WriteData.WriteRecord().");
              }
            }
          }
          else
          {
            // On a timeout the record is dropped without a retry, and only this log entry shows
            // that it was lost.
            WindowsEvent.Log("Timed out waiting for ManualResetEvent for Calibration Event Log");
          }
        }
      }
      catch (System.Exception e)
      {
        // Catches failures outside the FileStream block, such as the File.Exists checks, so no
        // exception from this method reaches its caller.
        WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown when writing a record.", 51348);
      }
      finally
      {
        // ... and finally, signal event so the other WriteData instance can write it's details
        if (bHaveEvent)
        {
          wait.Set();
        }
      }
    }

    /// <summary>
    /// Sends one dequeued container to the writer for its LoggingType, passing ObjectToLog
    /// unchanged. The result depends only on whether the type matched a case: true for the five
    /// known types and false for any other, whatever the chosen writer then does.
    /// </summary>
    private bool ServiceLoggerWriteQueue(LoggingDataContainer dataToLog)
    {
      bool bSuccessful = true;

      switch (dataToLog.LoggingType)
      {
        case LoggingType.Alarm:
          WriteAlarmThread(dataToLog.ObjectToLog);
          break;
        case LoggingType.AlarmStateChange:
          WriteAlarmStateChangeThread(dataToLog.ObjectToLog);
          break;
        case LoggingType.Data:
          WriteDataSetThread(dataToLog.ObjectToLog);
          break;
        case LoggingType.Event:
          WriteEventThread(dataToLog.ObjectToLog);
          break;
        case LoggingType.Job:
          WriteJobThread(dataToLog.ObjectToLog);
          break;
        default:
          bSuccessful = false;
          break;
      }

      return bSuccessful;
    }

    /// <summary>
    /// Only enqueues the batch. The rows are stored later, when the container reaches
    /// ServiceLoggerWriteQueue tagged LoggingType.Data. Returns false without queuing while
    /// ReadOnly or JobClosing is set, or when QueueItem throws, so true means the batch was
    /// accepted for writing, not that it was written.
    /// </summary>
    public virtual bool WriteDataSet(IEnumerable<ILoggerDataItem> dataset)
    {
      bool bSuccessful = false;

      try
      {
        // The ReadOnly and JobClosing gate is read once per call, so anything queued before
        // JobClosing became set is still in the queue.
        if (!ReadOnly && !JobClosing)
        {
          //Queue the dataset to be written
          m_WriteDataThreadQueue.QueueItem(new LoggingDataContainer(dataset, LoggingType.Data));
          bSuccessful = true;
        }
      }
      catch (System.Exception e)
      {
        WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown when writing a data set.", 51349);
      }

      return bSuccessful;
    }

    /// <summary>
    /// Uses the same gate and queue path as WriteDataSet, tagged LoggingType.Event. WriteAlarm and
    /// WriteAlarmStateChange below differ only in their tag and log text.
    /// </summary>
    public virtual bool WriteEvent(ILoggerDataItem anEvent)
    {
      bool bSuccessful = false;
      try
      {
        if (!ReadOnly && !JobClosing)
        {
          //Queue the event to be written
          m_WriteDataThreadQueue.QueueItem(new LoggingDataContainer(anEvent, LoggingType.Event));
          bSuccessful = true;
        }
      }
      catch (System.Exception e)
      {
        WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown when writing an event.", 51350);
      }
      return bSuccessful;
    }

    public virtual bool WriteAlarm(ILoggerDataItem anAlarm)
    {
      bool bSuccessful = false;
      try
      {
        if (!ReadOnly && !JobClosing)
        {
          //Queue the alarm to be written
          m_WriteDataThreadQueue.QueueItem(new LoggingDataContainer(anAlarm, LoggingType.Alarm));
          bSuccessful = true;
        }
      }
      catch (System.Exception e)
      {
        WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown when writing an alarm.", 51351);
      }
      return bSuccessful;
    }

    public virtual bool WriteAlarmStateChange(ILoggerDataItem anAlarmStateChange)
    {
      bool bSuccessful = false;
      try
      {
        if (!ReadOnly && !JobClosing)
        {
          //Queue the alarm state change to be written
          m_WriteDataThreadQueue.QueueItem(new LoggingDataContainer(anAlarmStateChange, LoggingType.AlarmStateChange));
          bSuccessful = true;
        }
      }
      catch (System.Exception e)
      {
        WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown when writing an alarm stste change.", 51352);
      }
      return bSuccessful;
    }

    /// <summary>
    /// Tagged LoggingType.Job, so the item goes to WriteJobThread rather than through
    /// WriteDataSetThread, where IJobData items reach WriteDataSetThread_JobData instead.
    /// </summary>
    public virtual bool WriteJob(ILoggerDataItem aJob)
    {
      bool bSuccessful = false;
      try
      {
        if (!ReadOnly && !JobClosing)
        {
          //Queue the job to be written
          m_WriteDataThreadQueue.QueueItem(new LoggingDataContainer(aJob, LoggingType.Job));
          bSuccessful = true;
        }
      }
      catch (System.Exception e)
      {
        WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown when writing a job.", 51353);
      }
      return bSuccessful;
    }

    /// <summary>
    /// Stores every item of one queued batch. dataobj must be an
    /// IEnumerable&lt;ILoggerDataItem&gt;; anything else is ignored without a log entry. Null
    /// entries are skipped and counted, and a single log entry reports the count after the loop.
    /// The try wraps the whole loop, so an exception that escapes a pre-check ends the rest of the
    /// batch and skips the null-count report.
    /// </summary>
    private void WriteDataSetThread(object dataobj)  // e.g. multiple obs from receiver
    {
      try
      {
        IEnumerable<ILoggerDataItem> observations = dataobj as IEnumerable<ILoggerDataItem>;
        int iNullDataItemCount = 0;

        if (observations != null)
        {

          foreach (ILoggerDataItem loggerData in observations)
          {
            // #21292 [various log file diagnostic PPRs]
            // Null Observation check

            if (loggerData != null)
            {
              // Each writer below reads loggerData.DataItem again itself, so changes made here,
              // such as the replaced SourceUID, are what those writers see.
              IDataItem dataItem = loggerData.DataItem;
              bool bListDataItemProcessed = false;

              // Runs for every non-null item before any writer, using the item's common time and
              // its concrete type name for diagnostics.
              CheckForValidPTPDateTime(loggerData.CommonTime, "WriteDataSetThread", dataItem.GetType().Name);
              KeepSQLiteRecordTime(loggerData);

              // Job data and events do not need a source UID. Any other item with a null SourceUID
              // is given UID 0, so it is still written and can be picked out later by that value.
              if ((!(dataItem is IJobData)) && (!(dataItem is IEvent)) && (dataItem.SourceUID == null))
              {
                // Create a new invalid UID because if data is written and source UID is null, it gets completely dropped from the logs.
                // This way we can write all of the data to the logs, but we can spot it's invalid since it's source UID will be 0.
                long iLongInvalidValue = 0;
                dataItem.SourceUID = new PhysicalObjectUID(iLongInvalidValue);

                // The alarm is raised only while m_InvalidSrcUIDAlarm is null, so repeat alarms
                // are suppressed as long as that field holds one. Every such item is still given
                // UID 0.
                if (null == m_InvalidSrcUIDAlarm)
                {
                  string sClassName = dataItem.GetType().ToString();
                  RaiseInvalidSrcUIDAlarm(sClassName);
                }
              }

              // This section is ordered so that 'most derived' variants of similar types are written first.
              // For reference, the 'ISomeDataType' interface inherits the 'ISomeOtherDataType' types, so where the same data (e.g. a vector) is
              // used in multiple types, the column names may become unclear if the inherited type is written first.
              // e.g. IRangeCPUTime substitutes 'Range' for 'IRange' type.

              // Vector, Range and Bearing
              if (dataItem is IUSBLRangeObsExternalAttitude)
              {
                // Each if / else-if chain picks at most one writer per group, and the groups are
                // independent. An item that is both IDepthObs and IPressureObs therefore gets a
                // row in both tables, while an IUSBLRangeObsExternalAttitude stops at this first
                // branch and never reaches the IUSBLRangeObs writer. bListDataItemProcessed is
                // handed to each writer and replaced by the value it returns.
                bListDataItemProcessed = WriteDataSetThread_USBLRangeObsExternalAttitude(loggerData, bListDataItemProcessed);
              }
              else if (dataItem is IUSBLRangeObs)
              {
                bListDataItemProcessed = WriteDataSetThread_USBLRangeObs(loggerData, bListDataItemProcessed);
              }
              else if (dataItem is IUSBLVectorObs)
              {
                bListDataItemProcessed = WriteDataSetThread_USBLVectorObs(loggerData, bListDataItemProcessed);
              }
              else if (dataItem is ILBLRangeObs)
              {
                bListDataItemProcessed = WriteDataSetThread_LBLRangeObs(loggerData, bListDataItemProcessed);
              }
              else if (dataItem is IRangeObs)
              {
                bListDataItemProcessed = WriteDataSetThread_RangeObs(loggerData, bListDataItemProcessed);
              }

              // Pitch, Roll and Heading
              if (dataItem is IPitchRollHeadingObs)
              {
                // As in the vector group, IPitchRollHeadingObs is tested before IPitchRollObs and
                // IHeadingObs, so an item matching several of them is written once, by the first
                // matching branch.
                bListDataItemProcessed = WriteDataSetThread_PitchRollHeadingObs(loggerData, bListDataItemProcessed);
              }
              else if (dataItem is IPitchRollObs)
              {
                bListDataItemProcessed = WriteDataSetThread_PitchRollObs(loggerData, bListDataItemProcessed);
              }
              else if (dataItem is IHeadingObs)
              {
                bListDataItemProcessed = WriteDataSetThread_HeadingObs(loggerData, bListDataItemProcessed);
              }

              // Latitude and Longitude
              if (dataItem is IGPSLatLongObs)
              {
                bListDataItemProcessed = WriteDataSetThread_GPSLatLongObs(loggerData, bListDataItemProcessed);
              }
              else if (dataItem is ILatLongObs)
              {
                bListDataItemProcessed = WriteDataSetThread_LatLongObs(loggerData, bListDataItemProcessed);
              }

              // Grid Position - which has Eastings and Northings, so may have been derived from Lat and Long
              if (dataItem is IGridPositionObs)
              {
                // Grid position is its own group, so an item that is both IGPSLatLongObs and
                // IGridPositionObs is stored by both writers.
                bListDataItemProcessed = WriteDataSetThread_GridPositionObs(loggerData, bListDataItemProcessed);
              }

              // Acceleration
              if (dataItem is IAccelerationObs)
              {
                bListDataItemProcessed = WriteDataSetThread_AccelerationObs(loggerData, bListDataItemProcessed);
              }

              // Displacement
              if (dataItem is IDisplacementObs)
              {
                bListDataItemProcessed = WriteDataSetThread_DisplacementObs(loggerData, bListDataItemProcessed);
              }

              // Depth
              if (dataItem is IDepthObs)
              {
                bListDataItemProcessed = WriteDataSetThread_DepthObs(loggerData, bListDataItemProcessed);
              }

              // Sound Speed
              if (dataItem is ISoundSpeedObs)
              {
                bListDataItemProcessed = WriteDataSetThread_SoundSpeedObs(loggerData, bListDataItemProcessed);
              }

              // Pressure
              if (dataItem is IPressureObs)
              {
                bListDataItemProcessed = WriteDataSetThread_PressureObs(loggerData, bListDataItemProcessed);
              }

              // Salinity
              if (dataItem is ISalinityObs)
              {
                bListDataItemProcessed = WriteDataSetThread_SalinityObs(loggerData, bListDataItemProcessed);
              }

              // Speed
              if (dataItem is ISpeedObs)
              {
              bListDataItemProcessed = WriteDataSetThread_SpeedObs(loggerData, bListDataItemProcessed);
              }

              // Temperature
              if (dataItem is ITemperatureObs)
              {
                bListDataItemProcessed = WriteDataSetThread_TemperatureObs(loggerData, bListDataItemProcessed);
              }

              // Velocity
              if (dataItem is IVelocityObs)
              {
                bListDataItemProcessed = WriteDataSetThread_VelocityObs(loggerData, bListDataItemProcessed);
              }

              // Navigation Quality
              if (dataItem is INavigationQualityObs)
              {
                bListDataItemProcessed = WriteDataSetThread_NavigationQualityObs(loggerData, bListDataItemProcessed);
              }

              // DX Matrix
              if (dataItem is IDXMatrixObs)
              {
                bListDataItemProcessed = WriteDataSetThread_DXMatrixObs(loggerData, bListDataItemProcessed);
              }

              // MOD-USBL [PPR#96880]
              if (dataItem is IMUSBLObs)
              {
                bListDataItemProcessed = WriteDataSetThread_MUSBLObs(loggerData, bListDataItemProcessed);
              }

              // Battery [PPR#100325]
              if (dataItem is IBatteryObs)
              {
                bListDataItemProcessed = WriteDataSetThread_BatteryObs(loggerData, bListDataItemProcessed);
              }

              // Water Current [PPR#102340]
              if (dataItem is IWaterCurrentObs)
              {
                bListDataItemProcessed = WriteDataSetThread_WaterCurrentObs(loggerData, bListDataItemProcessed);
              }

              // Event / Alarm / StateChange
              if (dataItem is IEvent)
              {
                // An item that is both IEvent and IAlarm is written only as an event. The alarm
                // state change writer is reached only when neither earlier test matches.
                bListDataItemProcessed = WriteDataSetThread_Event(loggerData, bListDataItemProcessed);
              }
              else if (dataItem is IAlarm)
              {
                bListDataItemProcessed = WriteDataSetThread_Alarm(loggerData, bListDataItemProcessed);
              }
              else if (dataItem is IAlarmStateChange)
              {
                bListDataItemProcessed = WriteDataSetThread_AlarmStateChange(loggerData, bListDataItemProcessed);
              }

              // 'Other' Types
              if (dataItem is IObsTrackerMetrics)
              {
                bListDataItemProcessed = WriteDataSetThread_ObsTrackerMetric(loggerData, bListDataItemProcessed);
              }

              if (dataItem is IEstimateTrackerMetrics)
              {
                bListDataItemProcessed = WriteDataSetThread_EstimateTrackerMetric(loggerData, bListDataItemProcessed);
              }

              if (dataItem is IPRHCorrectionData)
              {
                bListDataItemProcessed = WriteDataSetThread_PRHCorrectionData(loggerData, bListDataItemProcessed);
              }

              // PreDeployment Calibrations
              if (dataItem is ICalibrationEvent)
              {
                // Besides its table row, a calibration event is also appended to the calibration
                // CSV file by this writer.
                bListDataItemProcessed = WriteDataSetThread_CalibrationEvent(loggerData, bListDataItemProcessed);
              }

              if (dataItem is IJobData)
              {
                // This writer and the two after it take no processed flag and return nothing, so
                // bListDataItemProcessed keeps the value set by earlier writers.
                WriteDataSetThread_JobData(loggerData);
              }

              if (dataItem is IRFMParentOffsetUpdate)
              {
                WriteDataSetThread_RFMParentOffsetUpdate(loggerData);
              }

              if (dataItem is INameUIDMap)
              {
                WriteDataSetThread_NameUIDMap(loggerData);
              }
            }
            else
            {
              ++iNullDataItemCount;
            }
          }
        }

        // Null entries are reported once per batch with their count, e.g. 3 nulls in a batch of 20
        // give one entry saying 3, while the other 17 are still written.
        if (iNullDataItemCount > 0)
        {
          WindowsEvent.Log(String.Format("[LOG]:[WD] Unexpected null data items requested to be logged. {0} nulls in this batch were requested.", iNullDataItemCount), 51779);
        }
      }
      catch (System.Exception e)
      {
        WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown when calling WriteDataSetThread.", 51779);
      }
    }

    #region Subsidiary Methods Called by WriteDataSetThread.....

    // "Other Type Section" - Placed named internal methods here.

    private void WriteDataSetThread_RFMParentOffsetUpdate(ILoggerDataItem loggerData)
    {
      // Stores one RFM parent offset update. The UID checks run before the table lookup, so they
      // report even when no table exists. In Database mode, SetDataRowsDataItemData fills the
      // common columns, and the offsets, attitudes, validity flags and variances are copied into
      // named columns. In FlatFile mode the object itself is buffered. When the buffer for the
      // current mode is null, nothing is stored and RowCount does not change.
      try
      {
        IRFMParentOffsetUpdate rFMParentOffsetUpdate = loggerData.DataItem as IRFMParentOffsetUpdate;
        // Collects names passed to the Extract calls below. The list goes to
        // CheckWhetherToRaiseCheckBoundsAlarm after the lock is released.
        List<string> exceptions = new List<string>();
        
        CheckForInvalidObsUID(rFMParentOffsetUpdate, "WriteDataSetThread_RFMParentOffsetUpdate", "RFMParentOffsetUpdate");
        CheckForInvalidSourceUID(rFMParentOffsetUpdate, "WriteDataSetThread_RFMParentOffsetUpdate", "RFMParentOffsetUpdate");
        
        ApplicationDataTable applicationDataTable = GetApplicationDataTable(ApplicationTables.RFMParentOffsetUpdate);

        if(applicationDataTable != null)
        {
          // The write lock covers both the buffer change and the RowCount increment, so the two
          // stay consistent for other code using the same ApplicationDataTable.
          using (applicationDataTable.Lock.EnterWrite(33000))
          {
            try
            {
              if (RepositoryType == eRepositoryType.SQLServer && applicationDataTable.DataTableBuffer != null)
              {
                System.Data.DataRow newRow = applicationDataTable.DataTableBuffer.NewRow();

                SetDataRowsDataItemData(ref newRow, loggerData, ApplicationTables.RFMParentOffsetUpdate, false); 

                // X, Y and Z use ExtractDoubleNoNulls, while the attitudes and variances use
                // ExtractDoubleAllowingNulls. Every call adds to the same exceptions list under
                // its column name.
                newRow["X"] = ExtractDoubleNoNulls(rFMParentOffsetUpdate.X, "X", exceptions);
                newRow["Y"] = ExtractDoubleNoNulls(rFMParentOffsetUpdate.Y, "Y", exceptions);
                newRow["Z"] = ExtractDoubleNoNulls(rFMParentOffsetUpdate.Z, "Z", exceptions);
                newRow["XValid"] = rFMParentOffsetUpdate.XValid;
                newRow["YValid"] = rFMParentOffsetUpdate.YValid;
                newRow["ZValid"] = rFMParentOffsetUpdate.ZValid;
                newRow["Pitch"] = ExtractDoubleAllowingNulls(rFMParentOffsetUpdate.Pitch, "Pitch", exceptions);
                newRow["Roll"] = ExtractDoubleAllowingNulls(rFMParentOffsetUpdate.Roll, "Roll", exceptions);
                newRow["Heading"] = ExtractDoubleAllowingNulls(rFMParentOffsetUpdate.Heading, "Heading", exceptions);
                newRow["PitchValid"] = rFMParentOffsetUpdate.PitchValid;
                newRow["RollValid"] = rFMParentOffsetUpdate.RollValid;
                newRow["HeadingValid"] = rFMParentOffsetUpdate.HeadingValid;
                newRow["VarianceX"] = ExtractDoubleAllowingNulls(rFMParentOffsetUpdate.VarianceX, "VarianceX", exceptions);
                newRow["VarianceY"] = ExtractDoubleAllowingNulls(rFMParentOffsetUpdate.VarianceY, "VarianceY", exceptions);
                newRow["VarianceZ"] = ExtractDoubleAllowingNulls(rFMParentOffsetUpdate.VarianceZ, "VarianceZ", exceptions);

                applicationDataTable.DataTableBuffer.Rows.Add(newRow);
                // RowCount is increased only after Rows.Add succeeds, so a row that fails to build
                // is neither added nor counted.
                ++applicationDataTable.RowCount;
              }
              else if (RepositoryType == eRepositoryType.SQLite && applicationDataTable.DataBuffer != null)
              {
                applicationDataTable.DataBuffer.Add(rFMParentOffsetUpdate);
                ++applicationDataTable.RowCount;
              }
            }
            catch (System.Exception e)
            {
              WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_RFMParentOffsetUpdate (1).", 51408);
            }
          }
		  
		  // Runs after the using block, so the bounds alarm check never holds the table lock. If
		  // row building threw part way, it sees only the names added before the exception.
		  CheckWhetherToRaiseCheckBoundsAlarm(applicationDataTable, exceptions);
        }
      }
      catch (System.Exception e)
      {
        WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_RFMParentOffsetUpdate (2).", 51409);
      }
    }

    // "Other Type Section" - Placed named internal methods here.

    // JobData
    private void WriteDataSetThread_JobData(ILoggerDataItem loggerData)
    {
      // Stores one job file, then raises or clears the job alarm. Success is set after a Database
      // row is added with a non-empty JobXML or after flat-file buffering, so every other outcome,
      // including a missing table, leaves it false. sJobLogFileError stays "unknown" unless one
      // of the failures below replaces it.
      bool bJobTableWriteSuccess = false;  // #27199
      string sJobLogFileError = "unknown";

      try
      {
        IJobData jobData = loggerData.DataItem as IJobData;

        ApplicationDataTable applicationDataTable = GetApplicationDataTable(ApplicationTables.Job);

        if (applicationDataTable != null)
        {
          using (applicationDataTable.Lock.EnterWrite(33000))
          {
            try
            {
              if (RepositoryType == eRepositoryType.SQLServer && applicationDataTable.DataTableBuffer != null)
              {
                System.Data.DataRow newRow = applicationDataTable.DataTableBuffer.NewRow();

                // Uses SetTimeRowsDataItemData, where the other writers here use
                // SetDataRowsDataItemData, and then adds only JobFile.
                SetTimeRowsDataItemData(ref newRow, loggerData);

                newRow["JobFile"] = jobData.JobXML;

                // The row is added before the empty check below, so an empty job file is still
                // stored as a row, but the attempt can then be marked as failed.
                applicationDataTable.DataTableBuffer.Rows.Add(newRow);
                ++applicationDataTable.RowCount;

                bJobTableWriteSuccess = true;

                if (String.IsNullOrEmpty(jobData.JobXML) && null != m_AlarmEventMgrs)
                {
                  WindowsEvent.Log("WriteDataSetThread_JobData() unexpectedly asked to log an empty job file.");
                  // Raises the same alarm-manager event as the failure paths below, but with no
                  // argument list, and logs the empty job file as the reason for the job alarm.
                  m_AlarmEventMgrs.RaiseEvent(null, null, null, 50061, null);
                  sJobLogFileError = "WriteDataSetThread_JobData given empty job file string.";
                  bJobTableWriteSuccess = false;
                }
              }
              else if (RepositoryType == eRepositoryType.SQLite && applicationDataTable.DataBuffer != null)
              {
                // Buffering the job counts as a successful write, so the code after the try
                // clears any active job alarm.
                applicationDataTable.DataBuffer.Add(jobData);
                ++applicationDataTable.RowCount;

                bJobTableWriteSuccess = true;
              }
            }
            catch (System.Exception e)
            {
              WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_JobData (1).", 51406);

              if (null != m_AlarmEventMgrs)
              {
                List<string> argList = new List<string>();

                argList.Add("WriteDataSetThread_JobData");
                argList.Add(e.Message.ToString());

                // The argument list holds this method's name and the exception message, in that
                // order.
                m_AlarmEventMgrs.RaiseEvent(null, null, null, 50061, argList);
                sJobLogFileError = "Exception in WriteDataSetThread_JobData (1).";
                bJobTableWriteSuccess = false;
              }
            }
          }
        }
      }
      catch (System.Exception e)
      {
        // Covers failures outside the lock, such as the table lookup or a timeout in EnterWrite.
        // It repeats the inner handler's alarm-manager event with a different error text.
        WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_JobData (1).", 51407);
        if (null != m_AlarmEventMgrs)
        {
          List<string> argList = new List<string>();

          argList.Add("WriteDataSetThread_JobData");
          argList.Add(e.Message.ToString());

          m_AlarmEventMgrs.RaiseEvent(null, null, null, 50061, argList);
          sJobLogFileError = "Exception in WriteDataSetThread_JobData (2).";
          bJobTableWriteSuccess = false;
        }
      }
      // A failure calls RaiseLogJobAlarm only while m_LogJobAlarm is null, and a success calls
      // ClearLogJobAlarm only while it is set, so the alarm state is checked again on every job
      // write.
      if (false == bJobTableWriteSuccess)
      {
        if (null == m_LogJobAlarm)
        {
          RaiseLogJobAlarm(sJobLogFileError);
        }
      }
      else
      {
        if (null != m_LogJobAlarm)
        {
          ClearLogJobAlarm();
        }
      }
    }

    // "Other Type Section" - Placed named internal methods here.

    // NameUIDMap
    private void WriteDataSetThread_NameUIDMap(ILoggerDataItem loggerData)
    {
      // Stores one name-to-UID mapping: the common columns plus Name. Unlike the other writers
      // here, it runs no UID checks and collects no bounds exceptions.
      try
      {
        INameUIDMap nameUIDMap = loggerData.DataItem as INameUIDMap;
        
        ApplicationDataTable applicationDataTable = GetApplicationDataTable(ApplicationTables.NameUIDMap);

        if (applicationDataTable != null)
        {
          using (applicationDataTable.Lock.EnterWrite(33000))
          {
            try
            {
              if (RepositoryType == eRepositoryType.SQLServer && applicationDataTable.DataTableBuffer != null)
              {
                System.Data.DataRow newRow = applicationDataTable.DataTableBuffer.NewRow();
                
                SetDataRowsDataItemData(ref newRow, loggerData, ApplicationTables.NameUIDMap, false);

                newRow["Name"] = nameUIDMap.Name;

                // The Name column gets an empty string for a null name and the first 255
                // characters of a longer one. A 300-character name is stored as its characters 0
                // to 254, while a name of exactly 255 is unchanged. The flat-file branch buffers
                // the object with its name as given.
                if(nameUIDMap.Name == null)
                {
                  newRow["Name"] = "";
                }
                else if (nameUIDMap.Name.Length > 255)
                {
                  newRow["Name"] = nameUIDMap.Name.Substring(0, 255);
                }

                applicationDataTable.DataTableBuffer.Rows.Add(newRow);
                ++applicationDataTable.RowCount;
              }
              else if (RepositoryType == eRepositoryType.SQLite && applicationDataTable.DataBuffer != null)
              {
                applicationDataTable.DataBuffer.Add(nameUIDMap);
                ++applicationDataTable.RowCount;
              }
            }
            catch (System.Exception e)
            {
              WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_NameUIDMap (1).", 51406);
            }
          }
        }
      }
      catch (System.Exception e)
      {
        WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_NameUIDMap (1).", 51407);
      }
    }


    // CalibrationEvent ([PPR#4614 & #3860])
    private bool WriteDataSetThread_CalibrationEvent(ILoggerDataItem loggerData, bool bListDataItemProcessed)
    {
      // Stores a calibration event in the CalibrationEvents table and then appends it to the
      // calibration CSV through WriteRecord. The CSV write happens even when the table is missing
      // or adding the row threw. Only the observation UID is checked. The returned flag becomes
      // true only when a row or buffer entry was added; otherwise the caller's value is returned.
      try
      {
        ICalibrationEvent calibrationEvent = loggerData.DataItem as ICalibrationEvent;
        CheckForInvalidObsUID(calibrationEvent, "WriteDataSetThread_CalibrationEvent", "CalibrationEvent");

        ApplicationDataTable applicationDataTable = GetApplicationDataTable(ApplicationTables.CalibrationEvents);

        if (applicationDataTable != null)
        {
          using (applicationDataTable.Lock.EnterWrite(33000))
          {
            try
            {
              if (RepositoryType == eRepositoryType.SQLServer && applicationDataTable.DataTableBuffer != null)
              {
                System.Data.DataRow newRow = applicationDataTable.DataTableBuffer.NewRow();

                SetDataRowsDataItemData(ref newRow, loggerData, ApplicationTables.CalibrationEvents, false);

                // CalibrationType is the only value added beyond the common columns.
                newRow["Type"] = calibrationEvent.CalibrationType;

                applicationDataTable.DataTableBuffer.Rows.Add(newRow);
                ++applicationDataTable.RowCount;

                bListDataItemProcessed = true;
              }
              else if (RepositoryType == eRepositoryType.SQLite && applicationDataTable.DataBuffer != null)
              {
                applicationDataTable.DataBuffer.Add(calibrationEvent);
                ++applicationDataTable.RowCount;

                bListDataItemProcessed = true;
              }
            }
            catch (System.Exception e)
            {
              WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_CalibrationEvent (1).", 51404);
            }
          }
        }
        //[PPR#31318]
        string sJobName = m_iLogger?.LoggerAdminInterface?.JobName ?? string.Empty;//[PPR#92092]
        // The null-conditional chain gives an empty string when the logger, its admin interface or
        // the job name is null. These path checks only log warnings; the CSV write below goes
        // ahead whatever they find.
        if (!m_CalibrationRepository.Path.Contains(sJobName))
        {
          WindowsEvent.Log("[PPR#31318 diagnostic info in WriteDataSetThread_CalibrationEvent]. Job Name: " + sJobName + " does not match Calibration Events file path: " + m_CalibrationRepository.Path, EventLogEntryType.Warning);
        }
        // Same check for the installation name taken from ProductSettings.
        if (!m_CalibrationRepository.Path.Contains(ProductSettings.InstallName))
        {
          WindowsEvent.Log("[PPR#31318 diagnostic info in WriteDataSetThread_CalibrationEvent]. Installation Name: " + ProductSettings.InstallName + " does not match Calibration Events file path: " + m_CalibrationRepository.Path, EventLogEntryType.Warning);
        }
        //[PPR#31318]
        WriteRecord(calibrationEvent, m_CalibrationRepository);
      }
      catch (System.Exception e)
      {
        WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_CalibrationEvent (2).", 51405);
      }

      return bListDataItemProcessed;
    }


    // "Other Type Section" - Placed named internal methods here.

    private bool WriteDataSetThread_PRHCorrectionData(ILoggerDataItem loggerData, bool bListDataItemProcessed)
    {
      // Stores pitch, roll and heading corrections. Besides the observation and source UIDs, it
      // also checks the associated UID. All three angles use ExtractDoubleAllowingNulls into one
      // exceptions list, which is checked after the lock is released. The flag becomes true when a
      // row or buffer entry is added.
      try
      {
        IPRHCorrectionData pRHCorrectionData = loggerData.DataItem as IPRHCorrectionData;
        List<string> exceptions = new List<string>();
        
        CheckForInvalidObsUID(pRHCorrectionData, "WriteDataSetThread_PRHCorrectionData", "PRHCorrectionData");
        CheckForInvalidSourceUID(pRHCorrectionData, "WriteDataSetThread_PRHCorrectionData", "PRHCorrectionData");

        CheckForInvalidAssocUID(pRHCorrectionData, "WriteDataSetThread_PRHCorrectionData", "PRHCorrectionData");

        ApplicationDataTable applicationDataTable = GetApplicationDataTable(ApplicationTables.PRHCorrectionData);

        if (applicationDataTable != null)
        {
          using (applicationDataTable.Lock.EnterWrite(33000))
          {
            try
            {
              if (RepositoryType == eRepositoryType.SQLServer && applicationDataTable.DataTableBuffer != null)
              {
                System.Data.DataRow newRow = applicationDataTable.DataTableBuffer.NewRow();

                SetDataRowsDataItemData(ref newRow, loggerData, ApplicationTables.PRHCorrectionData, false);

                newRow["Pitch"] = ExtractDoubleAllowingNulls(pRHCorrectionData.Pitch, "Pitch", exceptions);
                newRow["Roll"] = ExtractDoubleAllowingNulls(pRHCorrectionData.Roll, "Roll", exceptions);
                newRow["Heading"] = ExtractDoubleAllowingNulls(pRHCorrectionData.Heading, "Heading", exceptions);

                applicationDataTable.DataTableBuffer.Rows.Add(newRow);
                ++applicationDataTable.RowCount;

                bListDataItemProcessed = true;
              }
              else if (RepositoryType == eRepositoryType.SQLite && applicationDataTable.DataBuffer != null)
              {
                applicationDataTable.DataBuffer.Add(pRHCorrectionData);
                ++applicationDataTable.RowCount;
                
                bListDataItemProcessed = true;
              }
            }
            catch (System.Exception e)
            {
              WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_PRHCorrectionData (1).", 51402);
            }
          }
		  
		  // Like the other writers, the bounds alarm check runs only when a table was found, even
		  // if no row was added.
		  CheckWhetherToRaiseCheckBoundsAlarm(applicationDataTable, exceptions);
        }
      }
      catch (System.Exception e)
      {
        WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_PRHCorrectionData (2).", 51403);
      }

      return bListDataItemProcessed;
    }

    // "Other Type Section" - Placed named internal methods here.

    // EstimateTrackerMetrics
    private bool WriteDataSetThread_EstimateTrackerMetric(ILoggerDataItem loggerData, bool bListDataItemProcessed)
    {
      // Stores estimate tracker metrics. It passes true as the last argument to
      // SetDataRowsDataItemData, where every other writer here passes false.
      try
      {
        IEstimateTrackerMetrics estimateTrackerMetrics = loggerData.DataItem as IEstimateTrackerMetrics;
        List<string> exceptions = new List<string>();
        
        CheckForInvalidObsUID(estimateTrackerMetrics, "WriteDataSetThread_EstimateTrackerMetric", "EstimateTrackerMetrics");
        CheckForInvalidSourceUID(estimateTrackerMetrics, "WriteDataSetThread_EstimateTrackerMetric", "EstimateTrackerMetrics");

        ApplicationDataTable applicationDataTable = GetApplicationDataTable(ApplicationTables.EstimateTrackerMetrics);

        if (applicationDataTable != null)
        {
          using (applicationDataTable.Lock.EnterWrite(33000))
          {
            try
            {
              if (RepositoryType == eRepositoryType.SQLServer && applicationDataTable.DataTableBuffer != null)
              {
                System.Data.DataRow newRow = applicationDataTable.DataTableBuffer.NewRow();

                SetDataRowsDataItemData(ref newRow, loggerData, ApplicationTables.EstimateTrackerMetrics, true);

                newRow["EstimateType"] = estimateTrackerMetrics.EstimateType;
                // EstimateUID and FilterUID are read through .Value directly. If either is null,
                // the access throws before Rows.Add, the inner catch logs it, and the item gets no
                // row.
                newRow["EstimateUID"] = estimateTrackerMetrics.EstimateUID.Value;
                newRow["FilterUID"] = estimateTrackerMetrics.FilterUID.Value;
                // Weight and Predicted use ExtractDoubleNoNulls, while MDE and WTest use
                // ExtractDoubleAllowingNulls. All four add to the exceptions list passed to the
                // bounds check after the lock.
                newRow["Weight"] = ExtractDoubleNoNulls(estimateTrackerMetrics.Weight, "Weight", exceptions);
                newRow["Predicted"] = ExtractDoubleNoNulls(estimateTrackerMetrics.Predicted, "Predicted", exceptions);
                newRow["MDE"] = ExtractDoubleAllowingNulls(estimateTrackerMetrics.MDE, "MDE", exceptions);
                newRow["WTest"] = ExtractDoubleAllowingNulls(estimateTrackerMetrics.WTest, "WTest", exceptions);

                applicationDataTable.DataTableBuffer.Rows.Add(newRow);
                ++applicationDataTable.RowCount;

                bListDataItemProcessed = true;
              }
              else if (RepositoryType == eRepositoryType.SQLite && applicationDataTable.DataBuffer != null)
              {
                applicationDataTable.DataBuffer.Add(estimateTrackerMetrics);
                ++applicationDataTable.RowCount;

                bListDataItemProcessed = true;
              }
            }
            catch (System.Exception e)
            {
              WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_EstimateTrackerMetric.", 51400);
            }
          }
		  
		  CheckWhetherToRaiseCheckBoundsAlarm(applicationDataTable, exceptions);
        }
      }
      catch (System.Exception e)
      {
        WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_EstimateTrackerMetric (2).", 51401);
      }

      return bListDataItemProcessed;
    }

    #endregion Subsidiary Methods Called by WriteDataSetThread.....
  }
}
