/*
 * Buffers alarm, alarm state change and job records into per-table ApplicationDataTable buckets,
 * switches the active data, event and calibration repositories, and raises or clears the fault
 * alarms that track logging problems. Each Write...Thread method takes an ILoggerDataItem and
 * looks up the bucket for its table. Under the bucket's write lock it appends either a DataRow
 * (EnhancedDB) or the object itself (FOBS), then increments RowCount for the later batched write.
 * SetActiveLog waits on the matching wait handle before it replaces a repository, and it may
 * rebuild the data tables through InitWriteData. Every alarm is kept, in a field or on its bucket,
 * as the UID that RaiseAlarm returned, so a non-null value means the alarm is raised and each
 * Clear method sets it back to null.
 */
using System;
using System.Collections.Generic;
using Ixmebex.AlarmModel;
using Ixmebex.Data;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using System.Data.SQLite;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Linq;

namespace Ixmebex.NLogger.Repository
{
    #region WriteData Class
    public partial class WriteData : EverlastingMarshalByRefObject, IWriteData, IWriteDataConfig 
    {
        #region Write Thread Methods
        #region Alarm
        /// <summary>
        /// Takes a single object parameter, the shape of a thread or pool callback. Anything other
        /// than an ILoggerDataItem holding an IAlarm is ignored. Three nested catch blocks each log
        /// a failure at their own level with their own message, so no exception leaves this method
        /// and a failed alarm is simply not buffered.
        /// </summary>
        private void WriteAlarmThread(Object alarmobj)
        {
            try
            {
                ILoggerDataItem parmobj = alarmobj as ILoggerDataItem;
                if (parmobj == null)
                {
                    return;
                }

                IAlarm alarm = parmobj.DataItem as IAlarm;
                if (alarm != null)
                {
                    CheckForInvalidObsUID(alarm, "WriteAlarmThread", "Alarm");
                    KeepSQLiteRecordTime(parmobj);

                    // An alarm whose source UID fails the check is still logged, but with its
                    // SourceUID replaced by UID 0. The invalid-source alarm is raised only while
                    // m_InvalidSrcUIDAlarm is null, and it stays up until ClearInvalidSrcUIDAlarm
                    // or ClearAllAlarms runs.
                    if (!CheckForInvalidSourceUID(alarm, "WriteAlarmThread", "Alarm"))
                    {
                        long lUIDValue = 0;
                        alarm.SourceUID = new PhysicalObjectUID(lUIDValue);

                        if (m_InvalidSrcUIDAlarm == null)
                        {
                            RaiseInvalidSrcUIDAlarm("Alarm");
                        }
                    }

                    try
                    {
                        // Alarms go to the Alarms bucket. When no bucket is returned, nothing is
                        // buffered and nothing is reported.
                        ApplicationDataTable bucket = GetApplicationDataTable(ApplicationTables.Alarms);
                        if (bucket != null)
                        {
                            // The write lock is held from row creation until the RowCount
                            // increment, so a batch writer that takes the same lock sees the row
                            // and its count together. Disposing the returned object at the end of
                            // the using block releases the lock.
                            using (bucket.Lock.EnterWrite(33000))
                            {
                                try
                                {
                                    // Each repository type uses one storage form. EnhancedDB
                                    // builds a DataRow in DataTableBuffer, and FOBS keeps the
                                    // IAlarm object in DataBuffer. Any other type, or a missing
                                    // buffer, adds nothing and leaves RowCount unchanged.
                                    if (this.RepositoryType == eRepositoryType.SQLServer && bucket.DataTableBuffer != null)
                                    {
                                        DataRow dr = bucket.DataTableBuffer.NewRow();
                                        // The helper receives the row by ref and fills it from
                                        // parmobj first; the alarm-specific columns are set after
                                        // it.
                                        SetDataRowsDataItemData(ref dr, parmobj, ApplicationTables.Alarms, false);
                                        dr["AlarmTypeID"] = alarm.AlarmTypeID;
                                        dr["Severity"] = alarm.Severity;
                                        dr["Originator"] = alarm.Originator;
                                        dr["Category"] = alarm.Category;
                                        dr["State"] = alarm.State;
                                        dr["Summary"] = alarm.Summary;
                                        dr["Description"] = alarm.Description;
                                        dr["URL"] = alarm.URL;
                                        // Summary and URL are first stored whole and then replaced
                                        // by their first 255 characters when they are longer. For
                                        // example, a 300-character summary is stored as characters
                                        // 0 to 254.
                                        if ((alarm.Summary != null) && (alarm.Summary.Length > 255))
                                        {
                                            dr["Summary"] = alarm.Summary.Substring(0, 255);
                                        }
                                        if ((alarm.URL != null) && (alarm.URL.Length > 255))
                                        {
                                            dr["URL"] = alarm.URL.Substring(0, 255);
                                        }
                                        bucket.DataTableBuffer.Rows.Add(dr);

                                        // RowCount counts the buffered items for the batched
                                        // writer, so it has to rise with every add in either
                                        // storage form.
                                        bucket.RowCount++;
                                    }
                                    else if (this.RepositoryType == eRepositoryType.SQLite && bucket.DataBuffer != null)
                                    {
                                        bucket.DataBuffer.Add(alarm);

                                        bucket.RowCount++;
                                    }
                                }
                                catch (Exception excpt)
                                {
                                    // Errors while building the row are caught inside the using
                                    // block, so the lock is still released and the outer handlers
                                    // are not reached.
                                    WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown in WriteAlarmThread (1).", 51413);
                                }
                            }
                        }
                    }
                    catch (Exception excpt)
                    {
                        WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown in WriteAlarmThread (2).", 51414);
                    }
                }
            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown in WriteAlarmThread (3).", 51415);
            }
        }

        /// <summary>
        /// Follows the same flow as WriteAlarmThread, but for IAlarmStateChange items written to
        /// the AlarmStateChanges bucket. Besides the item's own UIDs, the alarmUID it refers to is
        /// checked as well.
        /// </summary>
        private void WriteAlarmStateChangeThread(Object alarmstatechangeobj)
        {
            try
            {
                ILoggerDataItem parmobj = alarmstatechangeobj as ILoggerDataItem;
                if (parmobj == null)
                {
                    return;
                }

                IAlarmStateChange alarmstatechange = parmobj.DataItem as IAlarmStateChange; 
                if (alarmstatechange != null)
                {
                    CheckForInvalidObsUID(alarmstatechange, "WriteAlarmStateChangeThread", "AlarmStateChange");
                    KeepSQLiteRecordTime(parmobj);
                    CheckForInvalidUID(alarmstatechange.alarmUID, "WriteAlarmStateChangeThread", "AlarmUID");

                    // As with alarms, a bad source UID is replaced with UID 0 so the state change
                    // is still recorded. The shared invalid-source alarm is raised naming Alarm
                    // State Change if it is not already up.
                    if (!CheckForInvalidSourceUID(alarmstatechange, "WriteAlarmStateChangeThread", "AlarmStateChange"))
                    {
                        long lUIDValue = 0;
                        alarmstatechange.SourceUID = new PhysicalObjectUID(lUIDValue);

                        if (m_InvalidSrcUIDAlarm == null)
                        {
                            RaiseInvalidSrcUIDAlarm("Alarm State Change");
                        }
                    }

                    try
                    {
                        ApplicationDataTable bucket = GetApplicationDataTable(ApplicationTables.AlarmStateChanges);
                        if (bucket != null)
                        {
                            using (bucket.Lock.EnterWrite(33000))
                            {
                                try
                                {
                                    if (this.RepositoryType == eRepositoryType.SQLServer && bucket.DataTableBuffer != null)
                                    {
                                        DataRow dr = bucket.DataTableBuffer.NewRow();
                                        SetDataRowsDataItemData(ref dr, parmobj, ApplicationTables.AlarmStateChanges, false);
                                        // The alarm being changed is stored by its UID value
                                        // through ExtractUIDValueNoNulls, which links this row to
                                        // the alarm row.
                                        dr["AlarmUID"] = this.ExtractUIDValueNoNulls(alarmstatechange.alarmUID);
                                        dr["AlarmTypeID"] = alarmstatechange.AlarmTypeID;
                                        dr["Severity"] = alarmstatechange.Severity;
                                        dr["PreviousState"] = alarmstatechange.PreviousState;
                                        dr["NewState"] = alarmstatechange.NewState;
                                        dr["Owner"] = alarmstatechange.Owner;
                                        bucket.DataTableBuffer.Rows.Add(dr);

                                        bucket.RowCount++;
                                    }
                                    else if (this.RepositoryType == eRepositoryType.SQLite && bucket.DataBuffer != null)
                                    {
                                        bucket.DataBuffer.Add(alarmstatechange);

                                        bucket.RowCount++;
                                    }
                                }
                                catch (Exception excpt)
                                {
                                    WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown in WriteAlarmStateChangeThread (1).", 51416);
                                }
                            }
                        }
                    }
                    catch (Exception excpt)
                    {
                        WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown in WriteAlarmStateChangeThread (2).", 51417);
                    }
                }
            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown in WriteAlarmStateChangeThread (3).", 51418);
            }
        }
        #endregion

        #region Job
        /// <summary>
        /// Buffers a survey job file and keeps the log-job alarm in step with the result.
        /// bWriteSuccessful starts false and becomes true only after a row or object is added.
        /// Every failure path leaves a reason in sFurtherInfo for the alarm text. The alarm is
        /// raised once while m_LogJobAlarm is null and is cleared by the next successful write.
        /// </summary>
        private void WriteJobThread(Object jobobj)
        {
            bool bWriteSuccessful = false;
            string sFurtherInfo = string.Empty;
            try
            {
                ILoggerDataItem parmobj = jobobj as ILoggerDataItem;
                if (parmobj == null)
                {
                    // Returning here skips the alarm handling at the end, so an argument that is
                    // not an ILoggerDataItem neither raises nor clears the log-job alarm.
                    return;
                }

                JobData jobData = parmobj.DataItem as JobData;
                // When DataItem is not JobData, the method falls through with bWriteSuccessful
                // still false and sFurtherInfo empty, so the log-job alarm is raised with an empty
                // reason.
                if (null != jobData)
                {
                    try
                    {
                        ApplicationDataTable bucket = GetApplicationDataTable(ApplicationTables.Job);
                        if (bucket != null)
                        {
                            using (bucket.Lock.EnterWrite(33000))
                            {
                                try
                                {
                                    if (this.RepositoryType == eRepositoryType.SQLServer && bucket.DataTableBuffer != null)
                                    {
                                        DataRow dr = bucket.DataTableBuffer.NewRow();
                                        // Job rows get only the time columns, not the full data
                                        // item columns used for alarms, plus the job XML.
                                        SetTimeRowsDataItemData(ref dr, parmobj);
                                        dr["JobFile"] = jobData.JobXML;
                                        bucket.DataTableBuffer.Rows.Add(dr);

                                        bucket.RowCount++;

                                        bWriteSuccessful = true;

                                        // An empty or null JobXML is still buffered and counted.
                                        // It also sets the result back to failure, so the log-job
                                        // alarm goes up as well as the event.
                                        if (string.IsNullOrEmpty(jobData.JobXML) && m_AlarmEventMgrs != null)
                                        {
                                            // Raise an event if we have been given an empty file...
                                            m_AlarmEventMgrs.RaiseEvent(null, null, null, 50061, null);

                                            sFurtherInfo = "WriteJobThread given empty job file string." ;
                                            bWriteSuccessful = false;
                                        }
                                    }
                                    else if (this.RepositoryType == eRepositoryType.SQLite && bucket.DataBuffer != null)
                                    {
                                        // FOBS keeps the JobData object itself, and the empty-XML
                                        // check does not apply on this path.
                                        bucket.DataBuffer.Add(jobData);

                                        bucket.RowCount++;

                                        bWriteSuccessful = true;
                                    }
                                }
                                catch (Exception excpt)
                                {
                                    WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown in WriteJobThread (1).", 51419);

                                    if (m_AlarmEventMgrs != null)
                                    {
                                        // The event arguments carry the method name and the
                                        // exception message, and sFurtherInfo records which catch
                                        // level was reached.
                                        List<string> arguments = new List<string>();
                                        arguments.Add("WriteJobThread");
                                        arguments.Add(excpt.Message.ToString());
                                        m_AlarmEventMgrs.RaiseEvent(null, null, null, 50061, arguments);

                                        sFurtherInfo = "Exception in WriteJobThread (1).";
                                    }

                                    bWriteSuccessful = false;
                                }
                            }
                        }
                        else
                        {
                            // A null bucket is reported as a likely server problem. The message
                            // names m_Repository.Server when a repository is set and otherwise
                            // uses the text sql server.
                            if (m_AlarmEventMgrs != null)
                            {
                                List<string> arguments = new List<string>();
                                arguments.Add("WriteJobThread");
                                arguments.Add("Unable to obtain application data table - (Check server is running)");
                                m_AlarmEventMgrs.RaiseEvent(null, null, null, 50061, arguments);
                            }

                            string sDataBase = "sql server";
                            if(m_Repository != null)
                            {
                                sDataBase = m_Repository.Server;
                            }
                            sFurtherInfo = String.Format("Exception in WriteJobThread (4) - Unable to obtain application data table, therefore need to check {0} is running.", sDataBase);
                        }
                    }
                    catch (Exception excpt)
                    {
                        WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown in WriteJobThread (2).", 51420);

                        if (m_AlarmEventMgrs != null)
                        {
                            List<string> arguments = new List<string>();
                            arguments.Add("WriteJobThread");
                            arguments.Add(excpt.Message.ToString());
                            m_AlarmEventMgrs.RaiseEvent(null, null, null, 50061, arguments);

                            sFurtherInfo = "Exception in WriteJobThread (2).";
                        }

                        bWriteSuccessful = false;
                    }
                }

            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown in WriteJobThread (3).", 51421);

                if (m_AlarmEventMgrs != null)
                {
                    List<string> arguments = new List<string>();
                    arguments.Add("WriteJobThread");
                    arguments.Add(excpt.Message.ToString());
                    m_AlarmEventMgrs.RaiseEvent(null, null, null, 50061, arguments);

                    sFurtherInfo = "Exception in WriteJobThread (3).";
                }

                bWriteSuccessful = false;
            }

            // Raising and clearing are both guarded on m_LogJobAlarm, so repeated failures produce
            // a single alarm and repeated successes do nothing after the first clear. For example,
            // the sequence fail, fail, succeed raises the alarm on the first call and clears it on
            // the third.
            if ( !bWriteSuccessful)
            {
                if (m_LogJobAlarm == null)
                {
                    RaiseLogJobAlarm(sFurtherInfo);
                } 
            }
            else
            {
                if (m_LogJobAlarm != null)
                {
                    ClearLogJobAlarm();
                }
            }
        }
        #endregion
        #endregion

        #region External Access Methods
        /// <summary>
        /// Replaces the repository for one log type, chosen by repository.LogType. Returns true
        /// only when the replacement finished without an exception. A null repository, or any other
        /// log type, returns false and changes nothing.
        /// </summary>
        public virtual bool SetActiveLog(IRepositoryDetails repository)
        {
            bool success = false;

            if (repository != null && repository.LogType == eLogType.eDataLog)
            {
                // Blocks until m_BatchUpdateEvent is signalled before the data repository and its
                // connection string are swapped.
                m_BatchUpdateEvent.WaitOne();

                try
                {
                    string existingName;

                    if (m_Repository != null)
                    {
                        existingName = m_Repository.Name;
                    }
                    else
                    {
                        existingName = "unknown";
                    }

                    string newName;

                    if (repository != null)
                    {
                        newName = repository.Name;
                    }
                    else
                    {
                        newName = "unknown";
                    }

                    string msg = String.Format("[LOG]:Setting active data log from {0} to {1}.", existingName, newName);

                    // The cast needs the concrete RepositoryDetails type. Any other
                    // IRepositoryDetails throws here, which is logged below, leaves m_Repository
                    // unchanged and makes the method return false.
                    m_Repository = (RepositoryDetails)repository;
                    // The connection string is rebuilt from the new repository before the schema
                    // version is read or the tables are rebuilt.
                    CreateConnectionString();

                    bool bDifferentSchemaVersion = false;

                    // Defaults to 0, so a repository whose version cannot be read is compared as
                    // version 0.
                    string connDBSchemaVersion = "0";

                    RepositoryAdmin setting = new RepositoryAdmin(RepositoryType);
                    if (setting != null)
                    {
                        IRepositoryDetails rep = repository;
                        // rep is passed by ref, so the version is read from whatever object
                        // GetRepositoryVersion leaves in rep.
                        setting.GetRepositoryVersion(ref rep);

                        if (rep.Version != null)
                        {
                            connDBSchemaVersion = rep.Version.SchemaVersion;
                        }
                    }

                    //compare the current version 
                    //if they are different between the Connection DB and the current settings DB then re-create all the settings
                    if (RepositoryVersion.CompareVersionNumbers(m_sDataTablesSchemaVersion, connDBSchemaVersion) != 0)
                    {
                        bDifferentSchemaVersion = true;
                    }

                    // InitWriteData rebuilds the data tables in three cases: none exist yet, the
                    // new database reports a schema version different from the one the tables were
                    // built for (for example tables built for 3.1 against a database reporting
                    // 3.2), or some table buffer failed to be created earlier.
                    if (m_DataTables.Count == 0 || bDifferentSchemaVersion || m_FailedDataTableCreationAlarm.Count>0)
                    {
                        // No data tables!  We must have been through this method some time before
                        // as part of the wider app initialisation.  In any case, InitWriteData will
                        // do the data table initialisation that we need now so let's do that now...
                        this.InitWriteData();
                    }

                    // Batched updates are started after every successful switch, whether or not
                    // the tables were rebuilt.
                    this.StartTimerBatchedUpdates();

                    success = true;
                }
                catch (Exception excpt)
                {
                    // Any exception during the switch, including one from InitWriteData or from
                    // starting the timer, is logged and leaves success false.
                    WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown setting active data log.", 51422);
                }
            }
            else if (repository != null && repository.LogType == eLogType.eEventLog)
            {
                // Calling WaitOne and then Reset turns the event into a gate: other code waiting
                // on it stays blocked while m_EventsRepository is replaced. The Set below reopens
                // the gate even when the swap threw, because the catch does not rethrow.
                m_EventUpdateEvent.WaitOne();
                m_EventUpdateEvent.Reset();

                try
                {
                    string existingName;

                    if (m_EventsRepository != null)
                    {
                        existingName = m_EventsRepository.Name;
                    }
                    else
                    {
                        existingName = "unknown";
                    }

                    string newName;

                    if (repository != null)
                    {
                        newName = repository.Name;
                    }
                    else
                    {
                        newName = "unknown";
                    }

                    string msg = String.Format("[LOG]:Setting active event log from {0} to {1}.", existingName, newName);

                    m_EventsRepository = (RepositoryDetails)repository;

                    success = true;
                }
                catch (Exception excpt)
                {
                    WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown setting active event log.", 51423);
                }

                m_EventUpdateEvent.Set();
            }
            else if (repository != null && repository.LogType == eLogType.eCalEventLog)
            {
                // Uses the same gate pattern as the event log, with m_CalEventUpdateEvent around
                // the calibration repository swap.
                m_CalEventUpdateEvent.WaitOne();
                m_CalEventUpdateEvent.Reset();

                try
                {
                    string existingName;

                    if (m_CalibrationRepository != null)
                    {
                        existingName = m_CalibrationRepository.Name;
                    }
                    else
                    {
                        existingName = "unknown";
                    }

                    string newName;

                    if (repository != null)
                    {
                        newName = repository.Name;
                    }
                    else
                    {
                        newName = "unknown";
                    }

                    string msg = String.Format("[LOG]:Setting active calibration event log from {0} to {1}.", existingName, newName);

                    m_CalibrationRepository = (RepositoryDetails)repository;

                    success = true;
                }
                catch (Exception excpt)
                {
                    WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown setting active calibration event log.", 51424);
                }

                m_CalEventUpdateEvent.Set();
            }

            return success;
        }

        /// <summary>
        /// Returns the current repository for the given log type. Returns null when none has been
        /// set or when the type is not one of the three handled.
        /// </summary>
        public virtual IRepositoryDetails GetActiveLog(eLogType eType)
        {
            IRepositoryDetails activeLog = null;

            if ( eType == eLogType.eDataLog)
            {
                activeLog = m_Repository;
            }
            else if (eType == eLogType.eEventLog)
            {
                activeLog = m_EventsRepository;
            }
            else if (eType == eLogType.eCalEventLog)
            {
                activeLog = m_CalibrationRepository;
            }

            return activeLog;
        }

        /// <summary>
        /// Reports whether the data tables exist, using CheckDataTablesExist. An exception is
        /// logged and reported as false.
        /// </summary>
        public virtual bool VerifyActiveLogSettings()
        {
            bool success = false;

            try
            {
                success = CheckDataTablesExist();
            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "", 51425);
            }
            return success;
        }

        /// <summary>
        /// Clears every alarm this class tracks. The null arguments make the invalid-data and
        /// bounds-check clears walk all data tables rather than a single one.
        /// </summary>
        public void ClearAllAlarms()
        {
            ClearConnectionAlarm();
            ClearBatchUpdateAlarm();
            ClearInitBufferAlarm();
            ClearInvalidSrcUIDAlarm();
            ClearBatchUpdateInvalidDataAlarm(null);
            ClearBoundsCheckAlarm(null);
            ClearLogJobAlarm();
            ClearAllFailedToCreateEmptyDataTableAlarm();
        }
        #endregion

        #region Alarm Handling
        /// <summary>
        /// Each Raise/Clear pair owns one field. Raise calls RaiseAlarm only while the field is
        /// null and keeps the UID it returns. Clear acts only while the field is non-null and then
        /// sets it to null. This makes duplicate raises and clears no-ops. The connection alarm
        /// needs m_Repository to be set: with a null repository, reading its name throws, the
        /// exception is logged and no alarm is raised.
        /// </summary>
        private void RaiseConnectionAlarm()
        {
            try
            {
                if (m_AlarmEventMgrs != null && m_ConnectionAlarm == null)
                {
                    int alarmID = (int)eAlarmID.DB_CONNECTION_ALARM;
                    List<string> arguments = new List<string>();
                    arguments.Add(m_Repository.Name);   // Repository name to insert into alarm string
                    arguments.Add(m_ConnectionString);  // Connection string to be added to annotation list

                    m_ConnectionAlarm = m_AlarmEventMgrs.RaiseAlarm(null, null, null, eSeverity.Error, alarmID, arguments);
                }
            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown when raising connection alarm.", 51426);
            }
        }

        private void ClearConnectionAlarm()
        {
            try
            {
                if (m_AlarmEventMgrs != null && m_ConnectionAlarm != null)
                {
                    m_AlarmEventMgrs.ClearAlarm(m_ConnectionAlarm, null, 0);
                    m_ConnectionAlarm = null;
                }
            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown when clearing connection alarm.", 51427);
            }
        }

        /// <summary>
        /// Raised for a failed batch update against the current repository. Like the connection
        /// alarm, it reads m_Repository.Name, so a repository must be set.
        /// </summary>
        private void RaiseBatchUpdateAlarm()
        {
            try
            {
                if (m_AlarmEventMgrs != null && m_BatchUpdateAlarm == null)
                {
                    int alarmID = (int)eAlarmID.DB_UPDATE_ALARM;
                    List<string> arguments = new List<string>();
                    arguments.Add(m_Repository.Name);   // Repository name to insert into alarm string
                    
                    m_BatchUpdateAlarm = m_AlarmEventMgrs.RaiseAlarm(null, null, null, eSeverity.Error, alarmID, arguments);
                }
            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown when raising batch update alarm.", 51428);
            }
        }

        private void ClearBatchUpdateAlarm()
        {
            try
            {
                if (m_AlarmEventMgrs != null && m_BatchUpdateAlarm != null)
                {
                    m_AlarmEventMgrs.ClearAlarm(m_BatchUpdateAlarm, null, 0);
                    m_BatchUpdateAlarm = null;
                }
            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown when clearing batch update alarm.", 51429);
            }
        }

        /// <summary>
        /// Per-table variant of the batch alarm. The alarm UID is kept on the bucket, so each table
        /// can hold its own invalid-data alarm. It is raised against a PhysicalObjectUID built from
        /// the bucket's ObsUID value.
        /// </summary>
        private void RaiseBatchUpdateInvalidDataAlarm(ApplicationDataTable bucket)
        {
            try
            {
                if (m_AlarmEventMgrs != null && bucket.BatchUpdateInvalidDataAlarm == null)
                {
                    int alarmID = (int)eAlarmID.DB_UPDATE_INVALID_DATA_ALARM;
                    List<string> arguments = new List<string>();
                    arguments.Add( bucket.TableName );              // Data Type's name to insert into alarm string
                    arguments.Add(m_Repository.Name);               // Repository name to insert into alarm string
                    arguments.Add(bucket.TableName);                 // Data type (table) name to add to annotations
                    bucket.BatchUpdateInvalidDataAlarm = m_AlarmEventMgrs.RaiseAlarm(new PhysicalObjectUID(bucket.ObsUID.Value), null, null, eSeverity.Error, alarmID, arguments);
                }
            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown when raising batch update invalid data alarm.", 51428);
            }
        }

        /// <summary>
        /// Clears one table's invalid-data alarm, or, when bucket is null, clears it on every table
        /// in m_DataTables. A non-null bucket without an alarm does nothing.
        /// </summary>
        private void ClearBatchUpdateInvalidDataAlarm(ApplicationDataTable bucket)
        {
            try
            {
                if (m_AlarmEventMgrs != null && bucket != null && bucket.BatchUpdateInvalidDataAlarm != null)
                {
                    m_AlarmEventMgrs.ClearAlarm(bucket.BatchUpdateInvalidDataAlarm, null, 0);
                    bucket.BatchUpdateInvalidDataAlarm = null;
                }
                else if (m_AlarmEventMgrs != null && bucket == null)
                {
                    // Loop through the other Data Types too and clear it for all...
                    foreach (ApplicationDataTable tbucket in m_DataTables)
                    {
                        if (tbucket != null && tbucket.BatchUpdateInvalidDataAlarm != null)
                        {
                            m_AlarmEventMgrs.ClearAlarm(tbucket.BatchUpdateInvalidDataAlarm, null, 0);
                            tbucket.BatchUpdateInvalidDataAlarm = null;
                        }
                    }
                }
            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown when clearing batch update invalid data alarm.", 51429);
            }
        }

        /// <summary>
        /// Unlike the other raises, this one tolerates a missing repository and puts placeholder
        /// text in the alarm arguments instead.
        /// </summary>
        private void RaiseInitBufferAlarm()
        {
            try
            {
                if (m_AlarmEventMgrs != null && m_InitBufferAlarm == null)
                {
                    int alarmID = (int)eAlarmID.DB_DATATABLE_INIT_ALARM;
                    List<string> arguments = new List<string>();

                    if (m_Repository != null)
                        arguments.Add(m_Repository.Name);   // Repository name to insert into alarm string
                    else
                        arguments.Add("(Unknown repository)");
                    
                    m_InitBufferAlarm = m_AlarmEventMgrs.RaiseAlarm(null, null, null, eSeverity.Error, alarmID, arguments);
                }
            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown when raising init buffer alarm.", 51430);
            }
        }

        private void ClearInitBufferAlarm()
        {
            try
            {
                if (m_AlarmEventMgrs != null && m_InitBufferAlarm != null)
                {
                    m_AlarmEventMgrs.ClearAlarm(m_InitBufferAlarm, null, 0);
                    m_InitBufferAlarm = null;
                }
            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown when clearing init buffer alarm.", 51431);
            }
        }


        /// <summary>
        /// A single alarm covers every data type, so only the name given while the alarm was clear
        /// appears in it. For example, an alarm first raised for Alarm keeps that wording when a
        /// state change later hits the same problem.
        /// </summary>
        private void RaiseInvalidSrcUIDAlarm(string sDataName)
        {
            try
            {
                if (m_AlarmEventMgrs != null && m_InvalidSrcUIDAlarm == null)
                {
                    int alarmID = (int)eAlarmID.DB_DATATABLE_INVALID_SOURCE_UID_ALARM;
                    List<string> arguments = new List<string>();

                    arguments.Add(sDataName);
                    arguments.Add(sDataName);

                    m_InvalidSrcUIDAlarm = m_AlarmEventMgrs.RaiseAlarm(null, null, null, eSeverity.Error, alarmID, arguments);
                }
            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown when raising init buffer alarm.", 51519);
            }
        }

        private void ClearInvalidSrcUIDAlarm()
        {
            try
            {
                if (m_AlarmEventMgrs != null && m_InvalidSrcUIDAlarm != null)
                {
                    m_AlarmEventMgrs.ClearAlarm(m_InvalidSrcUIDAlarm, null, 0);
                    m_InvalidSrcUIDAlarm = null;
                }
            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown when clearing init buffer alarm.", 51520);
            }
        }


        /// <summary>
        /// The only argument is sFurtherInfo from WriteJobThread, which carries the reason for the
        /// failed job write into the alarm.
        /// </summary>
        private void RaiseLogJobAlarm(string sFurtherInfo)
        {
            try
            {
                if (m_AlarmEventMgrs != null && m_LogJobAlarm == null)
                {
                    int alarmID = (int)eAlarmID.DB_LOG_JOB_FAIL_ALARM;
                    List<string> arguments = new List<string>();

                    arguments.Add(sFurtherInfo);

                    m_LogJobAlarm = m_AlarmEventMgrs.RaiseAlarm(null, null, null, eSeverity.Error, alarmID, arguments);
                }
            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown when raising Log Job alarm.", 51519);
            }
        }

        private void ClearLogJobAlarm()
        {
            try
            {
                if (m_AlarmEventMgrs != null && m_LogJobAlarm != null)
                {
                    m_AlarmEventMgrs.ClearAlarm(m_LogJobAlarm, null, 0);
                    m_LogJobAlarm = null;
                }
            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown when clearing Log Job alarm.", 51520);
            }
        }

        /// <summary>
        /// Called after a bulk update succeeds, to drop the alarms that the success disproves: the
        /// global batch-update alarm and this table's invalid-data alarm. If a database reattach
        /// had been attempted, it also clears that flag and sets m_nRepeatDatabaseCreationCount
        /// back to 0.
        /// </summary>
        private void ClearBulkUpdateAlarms(ApplicationDataTable bucket)
        {
            if (m_BatchUpdateAlarm != null)
            {
                ClearBatchUpdateAlarm();
            }

            if (bucket.BatchUpdateInvalidDataAlarm != null)
            {
                ClearBatchUpdateInvalidDataAlarm(bucket);
            }

            if (bucket.BoundsCheckAlarm != null)
            {
                // A bounds alarm survives one call while NewBoundsCheckError is set: the flag is
                // cleared instead of the alarm. Only a later call with the flag false clears the
                // alarm. For example, a call with the flag true keeps the alarm and resets the
                // flag, and the next call clears the alarm.
                if (bucket.NewBoundsCheckError == false)
                {
                    ClearBoundsCheckAlarm(bucket);
                }
                else
                {
                    bucket.NewBoundsCheckError = false;
                }
            }

            if (this.m_bAttemptedDatabaseReAttach == true)
            {
                m_bAttemptedDatabaseReAttach = false;
                m_nRepeatDatabaseCreationCount = 0;
            }
        }

        /// <summary>
        /// Bounds failures are tracked per table, like invalid data. sFailedVariables lists the
        /// failing values for the annotations. A table that already has this alarm keeps its first
        /// list, because no new alarm is raised.
        /// </summary>
        private void RaiseBoundsCheckAlarm(ApplicationDataTable bucket, string sFailedVariables)
        {
            try
            {
                if (m_AlarmEventMgrs != null && bucket.BoundsCheckAlarm == null)
                {
                    int alarmID = (int)eAlarmID.DB_UPDATE_BOUNDS_ALARM;
                    List<string> arguments = new List<string>();
                    arguments.Add(bucket.TableName);              // Data Type's name to insert into alarm string
                    arguments.Add(bucket.TableName);              // Data type (table) name to add to annotations
                    arguments.Add(sFailedVariables);              // Failed variables to add to annotations

                    bucket.BoundsCheckAlarm = m_AlarmEventMgrs.RaiseAlarm(new PhysicalObjectUID(bucket.ObsUID.Value), null, null, eSeverity.Error, alarmID, arguments);
                }
            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown when raising batch update invalid data alarm.", 51428);
            }
        }

        /// <summary>
        /// Clears one table or all tables in the same way as ClearBatchUpdateInvalidDataAlarm,
        /// depending on whether bucket is null.
        /// </summary>
        private void ClearBoundsCheckAlarm(ApplicationDataTable bucket)
        {
            try
            {
                if (m_AlarmEventMgrs != null && bucket != null && bucket.BoundsCheckAlarm != null)
                {
                    m_AlarmEventMgrs.ClearAlarm(bucket.BoundsCheckAlarm, null, 0);
                    bucket.BoundsCheckAlarm = null;
                }
                else if (m_AlarmEventMgrs != null && bucket == null)
                {
                    // Loop through the other Data Types too and clear it for all...
                    foreach (ApplicationDataTable tbucket in m_DataTables)
                    {
                        if (tbucket != null && tbucket.BoundsCheckAlarm != null)
                        {
                            m_AlarmEventMgrs.ClearAlarm(tbucket.BoundsCheckAlarm, null, 0);
                            tbucket.BoundsCheckAlarm = null;
                        }
                    }
                }
            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown when clearing batch update invalid data alarm.", 51429);
            }
        }

        /// <summary>
        /// Failed table-buffer creations are tracked in m_FailedDataTableCreationAlarm, keyed by a
        /// PhysicalObjectUID built from the table name's hash code. The same name therefore maps to
        /// the same key within the process and gets only one alarm. The UID is stored only when
        /// RaiseAlarm returns one, and a non-empty dictionary makes SetActiveLog run InitWriteData
        /// again. A null or empty name does nothing.
        /// </summary>
        private void RaiseFailedToCreateEmptyDataTableAlarm(string sTableName)
        {
            try
            {
                if (m_AlarmEventMgrs != null && !string.IsNullOrEmpty(sTableName))
                {
                    PhysicalObjectUID tableUID = new PhysicalObjectUID( (long) sTableName.GetHashCode() );
                    DataObjectUID alarmUID = null;

                    if (!m_FailedDataTableCreationAlarm.TryGetValue(tableUID, out alarmUID))
                    {
                        int alarmID = (int)eAlarmID.DB_CREATE_EMPTY_DATA_BUFFER_ALARM;
                        List<string> arguments = new List<string>();
                        arguments.Add(sTableName);              // Data Type's name to insert into alarm string
                        arguments.Add(sTableName);              // Data type (table) name to add to annotations
                        arguments.Add(m_Repository.Name);  // Repository string to be added to annotation list

                        alarmUID = m_AlarmEventMgrs.RaiseAlarm(tableUID, null, null, eSeverity.Error, alarmID, arguments);
                        if (alarmUID != null)
                        {
                            m_FailedDataTableCreationAlarm.Add(tableUID, alarmUID);
                        }
                    }
                }
            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown when raising alarm for failing to create a Data Table buffer.", 51428);
            }
        }

        /// <summary>
        /// Builds the key the same way as the raise and clears the alarm with both the table UID
        /// and the alarm ID. It then removes the entry so a later failure for that table can raise
        /// the alarm again. A name that never raised an alarm does nothing.
        /// </summary>
        private void ClearFailedToCreateEmptyDataTableAlarm(string sTableName)
        {
            try
            {
                if (m_AlarmEventMgrs != null && !string.IsNullOrEmpty(sTableName))
                {
                    PhysicalObjectUID tableUID = new PhysicalObjectUID((long)sTableName.GetHashCode());
                    DataObjectUID alarmUID = null;

                    if (m_FailedDataTableCreationAlarm.TryGetValue(tableUID, out alarmUID) && alarmUID != null)
                    {
                        int alarmID = (int)eAlarmID.DB_CREATE_EMPTY_DATA_BUFFER_ALARM;
                        m_AlarmEventMgrs.ClearAlarm(alarmUID, tableUID, alarmID);
                        m_FailedDataTableCreationAlarm.Remove(tableUID);
                    }
                }
            }
            catch (Exception excpt)
            {
                WindowsEvent.Log(excpt, "[LOG]:[WD] Unexpected exception thrown when raising alarm for failing to create a Data Table buffer.", 51428);
            }
        }
        #endregion
    }
    #endregion
}
