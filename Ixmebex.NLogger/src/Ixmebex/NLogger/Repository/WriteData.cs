/*
 * Builds one buffer per logged table in the fixed order of the ApplicationTables enum, and writes
 * those buffers out in batches. On SQL Server each buffer takes its columns from the live table;
 * on SQLite it starts as an empty item list. Per-table status is kept across a rebuild. A timer
 * handler flushes every buffer that has rows under the write side of m_DataTablesLock.
 * StartTimerBatchedUpdates and StopTimerBatchedUpdates gate that handler through m_StoppedTimer
 * and m_BatchUpdateEvent, so a stop waits for any flush in progress. AdhocBatchDatabaseUpdate
 * pauses the timer, flushes at once and counts completed inserts in m_nBulkInserts, firing the
 * subscribed completion delegate a single time when the count reaches zero.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Threading;
using System.Timers;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
    [Serializable]
    public partial class WriteData : EverlastingMarshalByRefObject, IWriteData, IWriteDataConfig
    {
        #region Private variables
        /// <summary>
        /// Guards m_DataTables while buffers are flushed; both flush paths take its write side
        /// before walking the list, so they cannot interleave with other holders of the lock.
        /// </summary>
        private LevelledReaderWriterLockSlim m_DataTablesLock = new LevelledReaderWriterLockSlim(15.0, "m_DataTablesLock");
        private ThreadQueue<LoggingDataContainer> m_WriteDataThreadQueue;
                                                // Thread Queue for queueing the storage of received log data. 
        private List<ApplicationDataTable> m_DataTables = new List<ApplicationDataTable>();
        /// <summary>
        /// Set from the repository in CreateEmptyDataTables and compared against fixed version
        /// strings there, so it decides which version-dependent buffers exist; it stays "0" until a
        /// read returns a version.
        /// </summary>
        private string m_sDataTablesSchemaVersion = "0";
        /// <summary>
        /// With the class marked Serializable, this field is skipped by serialisation and field
        /// initialisers do not run on deserialisation, so a deserialised copy has a null timer;
        /// StartTimerBatchedUpdates tests for null before use.
        /// </summary>
        [NonSerialized]
        private NonReEntrantTimer m_DataTablesBatchedUpdateTimer = new NonReEntrantTimer();

                                                // The DataTables are stored in a list, the list indices are defined within the
                                                // ApplicationTables enum
        private ManualResetEvent m_BatchUpdateEvent = new ManualResetEvent(true);
        private ManualResetEvent m_EventUpdateEvent = new ManualResetEvent(true);
        private ManualResetEvent m_CalEventUpdateEvent = new ManualResetEvent(true);
        /// <summary>
        /// Starts signalled; every buffer write in both flush paths first waits on it, so while it
        /// is reset a flush blocks before its next insert.
        /// </summary>
        private ManualResetEvent m_UpdateDatabaseEvent = new ManualResetEvent(true);
                                                // Manual reset events

        private NLogger.ILogger m_iLogger;                      // Access to the service logger
        private IAlarmsAndEvents m_AlarmEventMgrs;              // Raise Alarm/Event
        private ReadData m_LoadData;
        /// <summary>
        /// Set by StopTimerBatchedUpdates and cleared by StartTimerBatchedUpdates; while true the
        /// timer handler returns at once without flushing or touching m_BatchUpdateEvent.
        /// </summary>
        private bool m_StoppedTimer;
        /// <summary>
        /// Tracks whether the batch timer is enabled, as read back after a start or stop; the timer
        /// handler and the parameterless BatchDatabaseUpdate write nothing while it is false.
        /// </summary>
        private bool m_bLogging;
        private bool m_bReadOnly;
        private bool m_bJobClosing;
        private bool m_bAttemptedDatabaseReAttach;
        private bool m_bCheckCSVLogSecurity = true;
        private eRepositoryType m_eRepositoryType = eRepositoryType.SQLServer;
        /// <summary>
        /// Passed in the DatabaseEventArgs when an ad hoc batch completes, then reset to an empty
        /// string by OnBulkInsertStateChange.
        /// </summary>
        private string m_NotifyDatabase;
        private string m_ConnectionString;      // String containing information on the database

        /// <summary>
        /// m_Repository supplies both the connection string and the details handed to
        /// RepositoryAdmin for the schema version lookup; its Name also appears in table creation
        /// error messages.
        /// </summary>
        private RepositoryDetails m_Repository;
        private RepositoryDetails m_EventsRepository;
        private RepositoryDetails m_CalibrationRepository;

        /// <summary>
        /// Holds the subscribers to tell when an ad hoc batch has been committed;
        /// OnBulkInsertStateChange fires it once and then removes every subscriber, so each caller
        /// is told one time.
        /// </summary>
        [NonSerialized]
        private SuperDelegate m_BatchUpdateCompleteDelegate = new SuperDelegate("m_BatchUpdateCompleteDelegate");

        /// <summary>
        /// Alarm handles; the code treats a non-null handle as a raised alarm, for example the init
        /// buffer alarm is only cleared when m_InitBufferAlarm is non-null.
        /// </summary>
        private DataObjectUID m_ConnectionAlarm;
        private DataObjectUID m_BatchUpdateAlarm;
        private DataObjectUID m_InitBufferAlarm;
        private DataObjectUID m_InvalidSrcUIDAlarm;
        private DataObjectUID m_LogJobAlarm;

        /// <summary>
        /// Keyed by a PhysicalObjectUID built from the table name's hash code, so
        /// CreateEmptyDataTable can find and clear a table's alarm once that table has been read
        /// successfully.
        /// </summary>
        private Dictionary<PhysicalObjectUID, DataObjectUID> m_FailedDataTableCreationAlarm
                                = new Dictionary<PhysicalObjectUID, DataObjectUID>();

        private ITimeProvider m_TimeProvider;
        #endregion Private variables

        #region Construction, clean up
        /// <summary>
        /// Sets up the write queue and the batch timer without starting the timer; m_DataTables
        /// stays empty until InitWriteData or CheckDataTablesExist builds it, and timed flushes
        /// write nothing until StartTimerBatchedUpdates runs.
        /// </summary>
        public WriteData(NLogger.ILogger iLogger, ITimeProvider itp, eRepositoryType eRepType = eRepositoryType.SQLServer)
        {
            m_TimeProvider = itp;
            m_iLogger = iLogger;
            RepositoryType = eRepType;
            // Received LoggingDataContainer items go through this queue to ServiceLoggerWriteQueue
            // instead of being stored on the caller's thread.
            m_WriteDataThreadQueue = new ThreadQueue<LoggingDataContainer>(ServiceLoggerWriteQueue, 100);

            // The Elapsed handler is attached here, but the timer only begins ticking in
            // StartTimerBatchedUpdates.
            m_DataTablesBatchedUpdateTimer.Interval = 10000.0;
                                                // Update database after X seconds if observations have been placed in datatable
            m_DataTablesBatchedUpdateTimer.Elapsed += m_DataTablesBatchedUpdateTimer_Elapsed;
        }
        /// <summary>
        /// Stops the timer when the object is collected; any exception is logged rather than left
        /// to escape, because an unhandled exception on the finalizer thread ends the process.
        /// </summary>
        ~WriteData()
        {
            try
            {
                m_DataTablesBatchedUpdateTimer.Stop();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        // Takes the connection string from the repository details
        public void CreateConnectionString()
        {
            // A null repository gives an empty connection string; both flush paths skip writing
            // while it is empty, and CheckConnection then fails on SQL Server.
            if (m_Repository != null)
                m_ConnectionString = m_Repository.ConnectionString;
            else
                m_ConnectionString = "";
        }

        // Public method to kick off other initialisation methods
        public void InitWriteData()
        {
            // The result is ignored here; if the database was not reachable, CheckDataTablesExist
            // can build the buffers on a later call.
            CreateEmptyDataTables();

            // Logging is left off after a build, so timer ticks write nothing until
            // StartTimerBatchedUpdates sets m_bLogging from the running timer.
            m_bLogging = false;
        }

        // Sometimes we receive a unblock message, when a database request has failed, without
        // the LoaderInit having to be called. This creates the data tables if they haven't been.
        public bool CheckDataTablesExist()
        {
            bool bExists = false;
            try
            {
                // Only slot 0 is probed. After a full build it holds the AccelerationObs buffer,
                // and it counts as present if either of its two stores is non-null.
                if (m_DataTables != null && m_DataTables.Count > 0)
                {
                    ApplicationDataTable zeroDT = m_DataTables[0];
                    if (zeroDT != null)
                    {
                        if (zeroDT.DataTableBuffer != null || zeroDT.DataBuffer != null)
                            bExists = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here leaves bExists false, which falls through to a rebuild below.
                WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when checking data table exists.", 51328);
            }

            if (bExists == false)
            {
                // A rebuild also returns true when the connection check failed and nothing was
                // built, because CreateEmptyDataTables reports success whenever m_DataTables is
                // non-null and no exception escapes.
                bExists = CreateEmptyDataTables();
            }

            return bExists;
        }

        // Legacy Initialisation, creates the data buffers used to hold observations as
        // they come in. However, due to possible db communication failures during startup
        // we have added CheckDataTablesExist, so that we can check and re-create these tables if they fail..
        private bool CreateEmptyDataTables()
        {
            // Returns true once m_DataTables is non-null and the body completes, whether or not
            // the connection check passed; it returns false only after an exception, which also
            // skips the alarm check and status restore.
            bool bResult = false;
            try
            {
                // Create data table for accelerations, clears the table if it has already been processed
                if (m_DataTables != null)
                {
                    // Counts the entries this call adds, the null placeholder included, for
                    // comparison with m_DataTables.Count at the end. For example, with every
                    // version block added, the placeholder plus tables 0 to 36 gives 38 on both
                    // sides.
                    int nDataTblIdx = 0;

                    // Check / Re-Create the data tables if we cannot access the DB
                    Dictionary<string, ApplicationDataTableStatus> prevStats = null;
                    // When the connection check fails nothing is rebuilt and nDataTblIdx stays 0.
                    // A list left over from an earlier build then fails the count check and raises
                    // the init buffer alarm, while an empty list matches and raises none.
                    if (CheckConnection() == true)
                    {
                        if (m_DataTables.Count == 0)
                        {
                            m_DataTables.Add(null);     // Adds a NULL place holder for placing the LoadedLDC in
                            nDataTblIdx++;
                        }
                        else
                        {
                            // Each buffer's status is saved by table name before the list is
                            // cleared, so it can be put back on the matching new buffers at the
                            // end.
                            prevStats = GetApplicationDataTablesStatus();
                            m_DataTables.Clear();
                            m_DataTables.Add(null);     // Adds a NULL place holder for placing the LoadedLDC in
                            nDataTblIdx++;
                        }

                        // The schema version is read through RepositoryAdmin; when no version
                        // comes back, m_sDataTablesSchemaVersion keeps whatever value it had
                        // before.
                        RepositoryAdmin ra = new RepositoryAdmin(RepositoryType);
                        if (ra != null)
                        {
                            IRepositoryDetails repDetails = m_Repository;
                            ra.GetRepositoryVersion(ref repDetails);

                            if (repDetails.Version != null)
                            {
                                m_sDataTablesSchemaVersion = repDetails.Version.SchemaVersion;
                            }
                        }
                        // Tables without a UID category name take the hash code of one of these
                        // fixed strings as their DataObjectUID.
                        String strNodeUId = "NodeUID";
                        String strpRHCorrectionUId = "PRHCorrectionDataUID";
                        String strObsTracker = "ObsTrackerMetricsUID";
                        String strEstTracker = "EstimateTrackerMetricsUID";
                        String strCalEvtUId = "CalibrationEventsUID";
                        String strJob = "JobUID";
                        String strRFMParentOffsetUpdateUId = "RFMParentOffsetUpdateUID";
                        String strLinkQualityUId = "NavigationQualityObsUID";
                        String strUSBLRangeObsExternalAttitudeUId = "USBLRangeObsExternalAttitudeObsUID";
                        String strNameUIDMapUId = "NameUIDMapUID";
                        String strBeaconVectorObsUId = "BeaconVectorObsUID";

                        // Order is important, it must match the ApplicationTables index.
                        m_DataTables.Insert(0, new ApplicationDataTable("AccelerationObs",
                                                                new DataObjectUID((long)AccelerationObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("AccelerationObs"),
                                                                0));
                        nDataTblIdx++;
                        // Each Insert at a fixed index pushes the null placeholder one slot back,
                        // so it ends just after the highest table index. List.Insert accepts an
                        // index no greater than the current count, so every index here relies on
                        // all lower indices having been filled first.
                        m_DataTables.Insert(1, new ApplicationDataTable("PitchRollObs",
                                                                new DataObjectUID((long)PitchRollObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("PitchRollObs"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(2, new ApplicationDataTable("PitchRollHeadingObs",
                                                                new DataObjectUID((long)PitchRollHeadingObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("PitchRollHeadingObs"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(3, new ApplicationDataTable("DisplacementObs",
                                                                new DataObjectUID((long)DisplacementObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("DisplacementObs"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(4, new ApplicationDataTable("DepthObs",
                                                                new DataObjectUID((long)DepthObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("DepthObs"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(5, new ApplicationDataTable("HeadingObs",
                                                                new DataObjectUID((long)HeadingObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("HeadingObs"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(6, new ApplicationDataTable("GPSLatLongObs",
                                                                new DataObjectUID((long)GPSLatLongObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("GPSLatLongObs"),
                                                                1));
                        nDataTblIdx++;
                        m_DataTables.Insert(7, new ApplicationDataTable("LatLongObs",
                                                                new DataObjectUID((long)LatLongObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("LatLongObs"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(8, new ApplicationDataTable("GridPositionObs",
                                                                new DataObjectUID((long)GridPositionObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("GridPositionObs"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(9, new ApplicationDataTable("USBLRangeObs",
                                                                new DataObjectUID((long)USBLRangeObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("USBLRangeObs"),
                                                                4));
                        nDataTblIdx++;
                        m_DataTables.Insert(10, new ApplicationDataTable("USBLVectorObs",
                                                                new DataObjectUID((long)USBLVectorObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("USBLVectorObs"),
                                                                1));
                        nDataTblIdx++;
                        m_DataTables.Insert(11, new ApplicationDataTable("LBLRangeObs",
                                                                new DataObjectUID((long)LBLRangeObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("LBLRangeObs"),
                                                                4));
                        nDataTblIdx++;
                        m_DataTables.Insert(12, new ApplicationDataTable("RangeObs",
                                                                new DataObjectUID((long)RangeObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("RangeObs"),
                                                                3));
                        nDataTblIdx++;
                        m_DataTables.Insert(13, new ApplicationDataTable("SoundSpeedObs",
                                                                new DataObjectUID((long)SoundSpeedObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("SoundSpeedObs"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(14, new ApplicationDataTable("PressureObs",
                                                                new DataObjectUID((long)PressureObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("PressureObs"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(15, new ApplicationDataTable("SalinityObs",
                                                                new DataObjectUID((long)SalinityObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("SalinityObs"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(16, new ApplicationDataTable("SpeedObs",
                                                                new DataObjectUID((long)SpeedObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("SpeedObs"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(17, new ApplicationDataTable("TemperatureObs",
                                                                new DataObjectUID((long)TemperatureObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("TemperatureObs"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(18, new ApplicationDataTable("VelocityObs",
                                                                new DataObjectUID((long)VelocityObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("VelocityObs"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(19, new ApplicationDataTable("Events",
                                                                new DataObjectUID((long)EventUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("Events"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(20, new ApplicationDataTable("Alarms",
                                                                new DataObjectUID((long)AlarmUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("Alarms"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(21, new ApplicationDataTable("AlarmStateChanges",
                                                                new DataObjectUID((long)AlarmStateChangeUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("AlarmStateChanges"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(22, new ApplicationDataTable("Nodes",
                                                                new DataObjectUID((long)strNodeUId.GetHashCode()),
                                                                CreateEmptyDataTable("Nodes"),
                                                                2));
                        nDataTblIdx++;
                        // Slot 23 is filled either way so later indices stay fixed:
                        // PRHCorrectionData only when the comparison returns exactly zero,
                        // otherwise VRUCorrectionData, both with the same DataObjectUID.
                        if (RepositoryVersion.CompareVersionNumbers("1.00.00.14", m_sDataTablesSchemaVersion) == 0)
                        {
                        m_DataTables.Insert(23, new ApplicationDataTable("PRHCorrectionData",
                                                                new DataObjectUID((long)strpRHCorrectionUId.GetHashCode()),
                                                                CreateEmptyDataTable("PRHCorrectionData"),
                                                                0));
                        nDataTblIdx++;
                        }
                        else
                        {
                            m_DataTables.Insert(23, new ApplicationDataTable("VRUCorrectionData",
                                                                new DataObjectUID((long)strpRHCorrectionUId.GetHashCode()),
                                                                CreateEmptyDataTable("VRUCorrectionData"),
                                                                0));
                            nDataTblIdx++;
                        }
                        m_DataTables.Insert(24, new ApplicationDataTable("ObsTrackerMetrics",
                                                                new DataObjectUID((long)strObsTracker.GetHashCode()),
                                                                CreateEmptyDataTable("ObsTrackerMetrics"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(25, new ApplicationDataTable("EstimateTrackerMetrics",
                                                                new DataObjectUID((long)strEstTracker.GetHashCode()),
                                                                CreateEmptyDataTable("EstimateTrackerMetrics"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(26, new ApplicationDataTable("CalibrationEvents",
                                                                new DataObjectUID((long)strCalEvtUId.GetHashCode()),
                                                                CreateEmptyDataTable("CalibrationEvents"),
                                                                0));
                        nDataTblIdx++;
                        // This block and the ones after it add tables only when comparing the
                        // threshold string with the schema version returns zero or more. The
                        // length of the buffer list therefore depends on the version read above.
                        if (RepositoryVersion.CompareVersionNumbers("1.00.00.02", m_sDataTablesSchemaVersion) >= 0)
                        {
                        m_DataTables.Insert(27, new ApplicationDataTable("Job",
                                                                new DataObjectUID((long)strJob.GetHashCode()),
                                                                CreateEmptyDataTable("Job"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(28, new ApplicationDataTable("RFMParentOffsetUpdate",
                                                                new DataObjectUID((long)strRFMParentOffsetUpdateUId.GetHashCode()),
                                                                CreateEmptyDataTable("RFMParentOffsetUpdate"),
                                                                0));
                        nDataTblIdx++;
                        }
                        if (RepositoryVersion.CompareVersionNumbers("1.00.00.04", m_sDataTablesSchemaVersion) >= 0)
                        {
                        m_DataTables.Insert(29, new ApplicationDataTable("NavigationQualityObs",
                                                                new DataObjectUID((long)strLinkQualityUId.GetHashCode()),
                                                                CreateEmptyDataTable("NavigationQualityObs"),
                                                                0));
                        nDataTblIdx++;
                        }
                        // Indices 30 to 34 share one version threshold and are added or left out
                        // together.
                        if (RepositoryVersion.CompareVersionNumbers("1.00.00.07", m_sDataTablesSchemaVersion) >= 0)
                        {
                        m_DataTables.Insert(30, new ApplicationDataTable("DXMatrixObs",
                                                                new DataObjectUID((long)DXMatrixObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("DXMatrixObs"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(31, new ApplicationDataTable("MUSBLObs",
                                                                new DataObjectUID((long)MUSBLObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("MUSBLObs"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(32, new ApplicationDataTable("BatteryObs",
                                                                new DataObjectUID((long)BatteryObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("BatteryObs"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(33, new ApplicationDataTable("WaterCurrentObs",
                                                                new DataObjectUID((long)WaterCurrentObsUID.CategoryName.GetHashCode()),
                                                                CreateEmptyDataTable("WaterCurrentObs"),
                                                                0));
                        nDataTblIdx++;
                        m_DataTables.Insert(34, new ApplicationDataTable("USBLRangeObsExternalAttitude",
                                                                new DataObjectUID((long)strUSBLRangeObsExternalAttitudeUId.GetHashCode()),
                                                                CreateEmptyDataTable("USBLRangeObsExternalAttitude"),
                                                                5));
                        nDataTblIdx++;
                        }
                        // NameUIDMap fills index 35 only under its own version threshold.
                        if (RepositoryVersion.CompareVersionNumbers("1.00.00.15", m_sDataTablesSchemaVersion) >= 0)
                        {
                            m_DataTables.Insert(35, new ApplicationDataTable("NameUIDMap",
                                new DataObjectUID((long)strNameUIDMapUId.GetHashCode()),
                                CreateEmptyDataTable("NameUIDMap"),
                                0));
                            nDataTblIdx++;
                        }
                        if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", m_sDataTablesSchemaVersion) >= 0)
                        {
                            m_DataTables.Insert(36, new ApplicationDataTable("BeaconVectorObs",
                                new DataObjectUID((long)strBeaconVectorObsUId.GetHashCode()),
                                CreateEmptyDataTable("BeaconVectorObs"),
                                0));
                            nDataTblIdx++;
                        }
                    }
                    // Flag an alarm if we've not managed to create all the buffers
                    if (m_DataTables.Count != nDataTblIdx)
                    {
                        // Every insertion is counted, so a mismatch here arises only when the
                        // connection check failed while buffers from an earlier build remained.
                        RaiseInitBufferAlarm();
                    }
                    else if (m_InitBufferAlarm != null)
                    {
                        // Clears the alarm only if one was raised, that is when m_InitBufferAlarm
                        // is non-null.
                        ClearInitBufferAlarm();
                    }

                    // Restore the previous values
                    if (prevStats != null)
                    {
                        // Status is matched by table name, so a table whose name changed with the
                        // version switch, such as PRHCorrectionData versus VRUCorrectionData,
                        // starts with fresh status.
                        SetApplicationDataTablesStatus(prevStats);
                    }

                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                // An exception mid-build leaves m_DataTables partly filled and returns false;
                // because slot 0 is filled first, CheckDataTablesExist will still count such a
                // list as existing.
                WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when creating empty data table.", 51329);
            }

            return bResult;
        }

        /// <summary>
        /// Returns the buffer at the enum value's index. It returns null when the list is too short
        /// for that index, as when a version-dependent table was not created, and also at the
        /// trailing placeholder. A null list raises the init buffer alarm instead.
        /// </summary>
        private ApplicationDataTable GetApplicationDataTable(ApplicationTables tableindex)
        {
            ApplicationDataTable appdt = null;
            try
            {
                if (m_DataTables != null)
                {
                    int nc = m_DataTables.Count;
                    if (nc > 0 && nc > (int)tableindex)
                    {
                        appdt = m_DataTables[(int)tableindex];
                    }
                }
                else
                {
                    RaiseInitBufferAlarm();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when getting data table.", 51330);
                RaiseInitBufferAlarm();
            }
            return appdt;
        }

        /// <summary>
        /// Collects each buffer's status keyed by TableName, skipping null entries such as the
        /// placeholder. Returns null when no buffer reports a status. A duplicate table name makes
        /// Dictionary.Add throw, which is logged, and the entries gathered so far are returned.
        /// </summary>
        private Dictionary<string, ApplicationDataTableStatus> GetApplicationDataTablesStatus()
        {
            Dictionary<string, ApplicationDataTableStatus> appdtStats = null;
            try
            {
                // Get existing values in m_DataTables
                if (m_DataTables != null)
                {
                    foreach (ApplicationDataTable appdt in m_DataTables)
                    {
                        if (appdt != null)
                        {
                            ApplicationDataTableStatus appdtStat = appdt.GetStatus();
                            if (appdtStat != null)
                            {
                                // Lazy instantiation
                                if (appdtStats == null)
                                {
                                    appdtStats = new Dictionary<string, ApplicationDataTableStatus>();
                                }
                                appdtStats.Add(appdtStat.TableName, appdtStat);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when GetApplicationDataTablesStatus.", 51329);
            }

            return appdtStats;
        }

        /// <summary>
        /// Puts saved status back on each buffer whose TableName appears in prevStats; buffers with
        /// no saved entry keep their new status. Returns false for a null list or dictionary, or
        /// after an exception.
        /// </summary>
        private bool SetApplicationDataTablesStatus(Dictionary<string, ApplicationDataTableStatus> prevStats)
        {
            bool bResult = false;
            try
            {
                if (m_DataTables != null && prevStats != null)
                {
                    foreach (ApplicationDataTable appdt in m_DataTables)
                    {
                        if (appdt != null)
                        {
                            ApplicationDataTableStatus appdtStat = null;
                            if (prevStats.TryGetValue(appdt.TableName, out appdtStat))
                            {
                                appdt.SetStatus(appdtStat);
                            }
                        }
                    }
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when SetApplicationDataTablesStatus.", 51329);
                bResult = false;
            }

            return bResult;
        }

        #endregion Construction, clean up

        #region Functions

        /// <summary>
        /// In read-only mode nothing is started and the current m_bLogging is returned unchanged.
        /// Otherwise the result is whether the timer ended up enabled, which also becomes the new
        /// m_bLogging.
        /// </summary>
        private bool StartTimerBatchedUpdates()
        {
            if (ReadOnly == false)
            {
                try
                {
                    // get the service up and running
                    m_bLogging = false;
                    // m_bLogging was forced false just above, so a null timer, as after
                    // deserialisation, makes this return false.
                    if (m_DataTablesBatchedUpdateTimer != null)
                    {
                        try
                        {
                            // Clears every SqlConnection pool, so the connections the next flush
                            // uses are opened fresh rather than reused from a pool.
                            SqlConnection.ClearAllPools();
                            if (ReadOnly == false)
                            {
                                m_DataTablesBatchedUpdateTimer.Start();
                                // Signalling the event means a later stop does not wait for a
                                // flush that never began; clearing m_StoppedTimer lets the tick
                                // handler run again.
                                m_BatchUpdateEvent.Set();
                                m_StoppedTimer = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when starting batch update timer.", 51331);
                        }
                        m_bLogging = m_DataTablesBatchedUpdateTimer.IsEnabled;
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when starting batch update timer.", 51771);
                }
            }
            return (m_bLogging);
        }

        /// <summary>
        /// Sets m_StoppedTimer first so any tick from now on returns at once, then waits for a
        /// flush in progress before stopping the timer. Returns true when logging is off
        /// afterwards; in read-only mode it only reports the current m_bLogging.
        /// </summary>
        private bool StopTimerBatchedUpdates()
        {
            if (ReadOnly == false)
            {
                try
                {
                    // if we are writing at the moment, wait for it to finish
                    m_StoppedTimer = true;
                    // Blocks with no timeout while a tick handler holds the event reset during its
                    // flush; with no flush running the event is already set and this returns at
                    // once.
                    m_BatchUpdateEvent.WaitOne();
                    m_DataTablesBatchedUpdateTimer.Stop();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when stopping batch update timer.", 51332);
                }
                m_bLogging = m_DataTablesBatchedUpdateTimer.IsEnabled;
            }
            return (m_bLogging == false);
        }

        /// <summary>
        /// Each tick flushes all buffers through the parameterless BatchDatabaseUpdate while
        /// holding the write side of m_DataTablesLock, and brackets that work with a reset and a
        /// set of m_BatchUpdateEvent.
        /// </summary>
        private void m_DataTablesBatchedUpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Check we're session logging and stopped writing the datatables as logging agent is busy
                if (m_StoppedTimer == true)
                {
                    // A stop has been requested, so the tick neither flushes nor resets
                    // m_BatchUpdateEvent, and the waiting stop is not held up.
                    return;
                }

                // Get the exclusive lock for this thread
                m_BatchUpdateEvent.Reset();

                // The event was reset before this test, so a stop waits even for a tick that ends
                // up skipping the flush; it is set again below.
                try
                {
                    if (m_bLogging && ReadOnly == false)
                    {
                        using (m_DataTablesLock.EnterWrite(33000))
                        {
                            BatchDatabaseUpdate();
                        }
                    }
                }
                finally
                {
                    m_BatchUpdateEvent.Set();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when data tables batched update timer has elapsed.",
                            51772);
            }
        }

        // Used by non session logging clients, and during logging to unload session data.

        public void AdhocBatchDatabaseUpdate(bool bcontinueBatchUpdate, BaseSuperDelegate BatchUpdateCompleteDel)
        {
            // Flushes every buffer now and pauses the timer around the flush so a timed flush
            // cannot run alongside it. When a completion delegate is given, it is subscribed and
            // the counting handler is passed down, so it fires once all inserts report completion.
            try
            {
                System.Data.StateChangeEventHandler statechangehandler = null;     // Allows llm service to wait until to batch has been commited
                if (BatchUpdateCompleteDel != null)
                {
                    m_BatchUpdateCompleteDelegate.SubscribeTo(BatchUpdateCompleteDel, (long)0);
                    statechangehandler = OnBulkInsertStateChange;
                }

                bool bStopped = StopTimerBatchedUpdates();
                // With no buffers there is no flush, so no completion notification is raised from
                // here and a delegate subscribed above stays subscribed.
                if (m_DataTables.Count > 0)
                {
                    using (m_DataTablesLock.EnterWrite(33000))
                    {
                        // Uses the overload that does not test m_bLogging, so an ad hoc flush
                        // writes even while timed logging is off.
                        BatchDatabaseUpdate(statechangehandler);
                    }
                }

                // The timer restarts only if it was stopped here and the caller asked to continue;
                // otherwise m_bLogging is set false, even when bStopped is false because the timer
                // was still enabled.
                if (bStopped && bcontinueBatchUpdate)
                {
                    StartTimerBatchedUpdates();
                }
                else
                {
                    m_bLogging = false;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when a adhoc batch database update is called.",
                                51773);
            }
        }

        /// <summary>
        /// Timed flush. It runs only while logging and not read-only; otherwise it raises a
        /// Service_Warning event. Every buffer with rows goes to the bulk insert for the current
        /// repository type with no completion handler, and an exception on one buffer is logged
        /// before the loop moves to the next.
        /// </summary>
        private void BatchDatabaseUpdate()
        {
            try
            {
                if (m_bLogging && ReadOnly == false)
                {
                    if (m_ConnectionString != null && m_ConnectionString.Length > 0 && m_DataTables != null)
                    {
                        for (int i = 0; i < m_DataTables.Count; i++)
                        {
                            // The list index is cast to ApplicationTables, so buffers must sit in
                            // enum order; the SQLite insert receives this value, while the SQL
                            // Server insert is given only the buffer.
                            ApplicationTables appTable = (ApplicationTables)i;
                            ApplicationDataTable dt = m_DataTables[i];
                            if (dt != null)
                            {
                                try
                                {
                                    if (dt.RowCount > 0)
                                    {
                                        m_UpdateDatabaseEvent.WaitOne();
                                        // Buffers are written only for SQLServer or SQLite; for
                                        // any other repository type the loop passes over them
                                        // without writing.
                                        if (RepositoryType == eRepositoryType.SQLServer)
                                        {
                                            BulkInsertData(dt, null);
                                        }
                                        else if (RepositoryType == eRepositoryType.SQLite)
                                        {
                                            SQLiteBulkInsertData(appTable, dt, null);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when performing a batch update.",
                                                51333);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (m_AlarmEventMgrs != null)
                    {
                        m_AlarmEventMgrs.RaiseEvent(new EventModel.Event(null, null, null,
                            EventModel.eEventType.warning, "BatchDatabaseUpdate called whilst logging stopped/paused", false));
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when a batched database update is called.",
                                51774);
            }
        }

        /// <summary>
        /// Ad hoc flush with completion tracking. m_nBulkInserts is set to the number of buffers
        /// with rows, and each insert is handed statechangehandler, so OnBulkInsertStateChange
        /// counts down as inserts finish. For example, three buffers with rows set the counter to
        /// 3, and the third Open-to-Closed notification brings it to 0 and fires the delegate.
        /// </summary>
        private void BatchDatabaseUpdate(System.Data.StateChangeEventHandler statechangehandler)
        {
            bool bContinue = false;
            try
            {
                int nBcp = 0;
                if (ReadOnly == false)
                {
                    m_nBulkInserts = 0;             // Reset counter, will increment when committing
                    for (int i = 0; i < m_DataTables.Count; i++)
                    {
                        ApplicationDataTable dt = m_DataTables[i];
                        if (dt != null)
                        {
                            if (dt.RowCount > 0)
                            {
                                m_nBulkInserts++;
                            }
                        }
                    }
                    // nBcp keeps the count taken before any insert runs, since the handler
                    // decrements m_nBulkInserts as inserts complete.
                    nBcp = m_nBulkInserts;

                    if (m_nBulkInserts > 0)
                    {
                        bContinue = true;
                    }

                    // With an empty connection string the counter is still set but no insert runs,
                    // so no notification arrives from the inserts to bring it to zero.
                    if (m_ConnectionString != null && m_ConnectionString.Length > 0 && m_DataTables != null)
                    {
                        for (int i = 0; i < m_DataTables.Count; i++)
                        {
                            ApplicationDataTable dt = m_DataTables[i];
                            ApplicationTables appTable = (ApplicationTables)i;
                            if (dt != null)
                            {
                                try
                                {
                                    if (dt.RowCount > 0)
                                    {
                                        m_UpdateDatabaseEvent.WaitOne();
                                        if (RepositoryType == eRepositoryType.SQLServer)
                                        {
                                            BulkInsertData(dt, statechangehandler);
                                        }
                                        else if (RepositoryType == eRepositoryType.SQLite)
                                        {
                                            SQLiteBulkInsertData(appTable, dt, statechangehandler);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when performing a batch update with notification.",
                                                51334);
                                }
                            }
                        }
                    }
                }

                // When no buffer had rows, or in read-only mode, the handler is called directly so
                // the caller still hears that the batch is done. For example, all buffers empty
                // gives nBcp 0; the counter is preset to 1, the handler decrements it to 0 and
                // fires.
                if (bContinue == false || nBcp == 0)
                {
                    if (statechangehandler != null)
                    {
                        m_nBulkInserts = 1;     // Increment counter as return value with zero records
                        statechangehandler(null, new System.Data.StateChangeEventArgs(System.Data.ConnectionState.Open, 
                                                                                    System.Data.ConnectionState.Closed));
                                                                                    // Notify the client that the batch update is complete
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when batch database update is called.",
                                51775);
            }
        }

        // Function to receive batch complete notifications
        protected void OnBulkInsertStateChange(object sender, System.Data.StateChangeEventArgs ea)
        {
            // Only an Open-to-Closed transition counts as one finished insert; any other change
            // leaves the counter alone but still checks it.
            try
            {
                if (ea.OriginalState == System.Data.ConnectionState.Open &&
                    ea.CurrentState == System.Data.ConnectionState.Closed)
                {
                    --m_nBulkInserts;
                }

                // At zero, the delegate fires with m_NotifyDatabase. All subscribers are then
                // removed and the name cleared, so each ad hoc request is answered once and the
                // next one starts with no subscribers.
                if (m_nBulkInserts == 0)
                {
                    m_BatchUpdateCompleteDelegate.Fire(this, new DatabaseEventArgs(m_NotifyDatabase));
                    m_BatchUpdateCompleteDelegate.RemoveAllSubscribers();
                    m_NotifyDatabase = "";
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when calling OnBulkInsertStateChange.",
                                51776);
            }
        }

        // Function to inform the caller (llm) if the connection was successful or not
        private bool CheckConnection()
        {
            // On SQL Server, success means a connection opened with m_ConnectionString; the
            // connection is closed in finally either way. A failure, including an empty or
            // malformed string, is logged and raises the connection alarm, but success here never
            // clears that alarm. SQLite always reports success, and any other type reports
            // failure.
            bool bSuccess = false;
            if (RepositoryType == eRepositoryType.SQLServer)
            {
                SqlConnection slqConnection = null;
                try
                {
                    slqConnection = new SqlConnection(m_ConnectionString);
                    if (slqConnection != null)
                    {
                        slqConnection.Open();
                        bSuccess = true;
                    }
                    else
                    {
                        RaiseConnectionAlarm();
                    }
                }
                catch (Exception ex)
                {
                    string sMsg = "[LOG]:[WD] Unexpected exception thrown when Testing the server connection.";
                    WindowsEvent.Log(ex, sMsg, 51335);
                    RaiseConnectionAlarm();
                }
                finally
                {
                    if (slqConnection != null)
                    {
                        slqConnection.Close();
                        slqConnection = null;
                    }
                }
            }
            else if (RepositoryType == eRepositoryType.SQLite)
            {
                bSuccess = true;
            }

            return bSuccess;
        }

        // Function to return empty data tables
        private object CreateEmptyDataTable(string sTableName)
        {
            // Returns the buffer object for one table. On SQL Server it is a DataTable holding
            // that table's columns, and on SQLite a new empty List<IDataItem>. It is null for an
            // empty name, for another repository type, or after three failed SQL Server attempts.
            object dObj = null;
            if (string.IsNullOrEmpty(sTableName) == false)
            {
                if (RepositoryType == eRepositoryType.SQLServer)
                {

                    // The loop below makes up to three attempts and stops early on the first
                    // success; each failed attempt logs the error and raises the connection alarm
                    // again.
                    bool bSuccess = false;
                    // Initial connection can take a < 1s to open when services
                    // stop and restart at a date far beyond the old log files
                    // retention period, hence the retries.

                    for (int nRetries = 0; bSuccess == false && nRetries < 3; nRetries++)
                    {
                        DataTable dt = new DataTable();
                        SqlConnection slqConnection = null;
                        try
                        {
                            // Each closing bracket in the name is doubled so the name stays one
                            // bracketed identifier; for example a]b becomes [a]]b]. The WHERE
                            // clause restricts the rows Fill reads to those with RecordUID 0.
                            string sSQL = "SELECT * FROM [" + sTableName.Replace("]", "]]") + "] WHERE RecordUID=0";

                            slqConnection = new SqlConnection(m_ConnectionString);
                            if (slqConnection != null)
                            {
                                SqlDataAdapter cmd = new SqlDataAdapter(sSQL, slqConnection);
                                if (cmd != null)
                                {
                                    slqConnection.Open();
                                    cmd.Fill(dt);  //gets all header info about the data table
                                    // A successful read is what clears the connection alarm, since
                                    // CheckConnection never clears it.
                                    if (m_ConnectionAlarm != null)
                                    {
                                        ClearConnectionAlarm();
                                    }

                                    bSuccess = true;

                                    // Clear this alarm too, if it's been raised
                                    UID.PhysicalObjectUID poUID = new PhysicalObjectUID((long)sTableName.GetHashCode());
                                    // The key is a PhysicalObjectUID from the table name's hash
                                    // code, the same form as the keys of
                                    // m_FailedDataTableCreationAlarm.
                                    if (m_FailedDataTableCreationAlarm.ContainsKey(poUID))
                                    {
                                        ClearFailedToCreateEmptyDataTableAlarm(sTableName);
                                    }
                                }
                            }
                            else
                            {
                                RaiseConnectionAlarm();
                            }

                        }
                        catch (Exception ex)
                        {
                            string sMsg = string.Format("[LOG]:[WD] Unexpected exception thrown when creating empty table {0}, using database {1}.", sTableName, m_Repository.Name);
                            WindowsEvent.Log(ex, sMsg, 51335);
                            RaiseConnectionAlarm();
                            // The DataTable is dropped so that a failed attempt never hands back a
                            // partly filled table.
                            dt = null;
                        }
                        finally
                        {
                            if (slqConnection != null)
                            {
                                slqConnection.Close();
                                slqConnection = null;
                            }
                        }

                        // dObj is set only from a successful attempt, so three failures leave it
                        // null.
                        if (bSuccess == true)
                        {
                            dObj = dt;
                        }
                    }
                    if (bSuccess == false)
                    {
                        // Raised once per call, after every retry for this table name has failed.
                        RaiseFailedToCreateEmptyDataTableAlarm(sTableName);
                    }

                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    // SQLite buffers start as an empty item list, with no database read and no
                    // alarm handling.
                    dObj = new List<IDataItem>();
                }
            }
            return dObj;
        }

        #endregion Functions
    }
}
