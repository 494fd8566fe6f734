/*
 * Administers the logger: it reads logging, disk-space and housekeeping defaults from the
 * application settings, builds data, event and calibration housekeepers plus a set of monitors,
 * and answers their events by creating, switching, shrinking, taking offline or deleting log
 * stores through the repository interface and RepositoryAdmin. SQL Server data stores are built on
 * a background thread gated by m_LogCreatedEvent and switched to on a later call; CSV event and
 * calibration stores are created and switched in one call. While the job file manager is loading
 * or saving, m_bJobFileMgrActive holds job save requests in m_bJobSaveRequested until the matching
 * finish call fires them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Xml;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Repository;

namespace Ixmebex.NLogger.Admin
{
    // ////////////////////////////////////////////////////////////////////////
    // Logger Administration
    // ////////////////////////////////////////////////////////////////////////
    [Serializable]
    public class LoggerAdmin : MarshalByRefObject, ILoggerAdmin, IArchive
    {
        // /////////////////////////////////////////////////////////////////////////
        // Construction
        // /////////////////////////////////////////////////////////////////////////
        public LoggerAdmin(ILogger ilogger, Time.ITimeProvider itp)
        {
            // Save the interface to the time provider
            //
            m_TimeProvider = itp;

            // Initialise default settings
            Initialise();

            // Initialise this just in case its not called
            InitialiseActiveLogStatsUpdateTimer();

            // Save a reference to the logger interface
            m_ILogger = ilogger;

            // Save a reference to the logger repository interface if available
            if (ilogger != null)
                m_ILoggerRepository = ilogger.LoggerRepositoryInterface;

            // Create redundant log data store housekeeping
            m_Housekeeper = new HouseKeeping(
                Repository.eLogType.eDataLog,
                m_HouseKeepingCheckPeriodDefault,
                m_HouseKeepingMethodDefault,
                m_HouseKeepingLifespanDefault,
                m_HouseKeepingLifespanOfflineDefault,
                m_HouseKeepingNumberDefault,
                m_HouseKeepingNumberOfflineDefault,
                m_LogMonitorPeriodDefault,
                m_JobFolderDrive,
                itp);

            // Each housekeeper is built from the defaults that Initialise() filled in above, so
            // that call has to stay ahead of these constructions. The data housekeeper also
            // receives m_JobFolderDrive, which InitialiseDefaultSettings sets from the job folder.
            // Its job-save requests are routed to HouseKeepingRequestsJobSaveHandler, and it gets
            // the logger interface it works with.
            if (m_Housekeeper != null)
            {
                m_Housekeeper.SubscribeToJobUpdateSaveRequest(HouseKeepingRequestsJobSaveHandler);
                m_Housekeeper.LoggerInterface = ilogger;
            }

            // Create event log data store housekeeping
            m_EventLogHousekeeper = new HouseKeeping(
                Repository.eLogType.eEventLog,
                m_EventHouseKeepingCheckPeriodDefault,
                m_EventHouseKeepingMethodDefault,
                m_EventHouseKeepingLifespanDefault,
                m_EventHouseKeepingLifespanOfflineDefault,
                m_EventHouseKeepingNumberDefault,
                m_EventHouseKeepingNumberOfflineDefault,
                m_EventLogMonitorPeriodDefault,
                m_JobFolderDrive,
                itp);

            // The event-log housekeeper is wired the same way. All three housekeepers share one
            // save handler, so a save request from any log type ends up in the same fire-or-defer
            // logic.
            if (m_EventLogHousekeeper != null)
            {
                m_EventLogHousekeeper.SubscribeToJobUpdateSaveRequest(HouseKeepingRequestsJobSaveHandler);
                m_EventLogHousekeeper.LoggerInterface = ilogger;
            }

            // Create calibration event log data store housekeeping
            m_CalibLogHousekeeper = new HouseKeeping(
                Repository.eLogType.eCalEventLog,
                m_CalEventHouseKeepingCheckPeriodDefault,
                m_CalEventHouseKeepingMethodDefault,
                m_CalEventHouseKeepingLifespanDefault,
                m_CalEventHouseKeepingLifespanOfflineDefault,
                m_CalEventHouseKeepingNumberDefault,
                m_CalEventHouseKeepingNumberOfflineDefault,
                m_CalEventLogMonitorPeriodDefault,
                m_JobFolderDrive,
                itp);

            // The calibration housekeeper is wired last. AdhocHouseKeepingSessionThread runs all
            // three housekeepers and skips the whole run if any one of them is null. LoadFromXML,
            // New and Close start or stop all three timers together.
            if (m_CalibLogHousekeeper != null)
            {
                m_CalibLogHousekeeper.SubscribeToJobUpdateSaveRequest(HouseKeepingRequestsJobSaveHandler);
                m_CalibLogHousekeeper.LoggerInterface = ilogger;
            }

            // Create the log monitors
            //
            if (m_Housekeeper != null)
                m_Monitors = new Monitors(m_Housekeeper.HouseKeepingEventHandler, itp);

            // Initialise schema version
            //
            if (m_SchemaVersion == null)
            {
                // The schema version expected for new data stores is read once here from a
                // RepositoryAdmin for the configured repository type. CreateNextRepositoryDetails
                // copies it into every new data store. LoadFromXML compares the active data
                // store's version against it to decide whether a fresh store has to be forced.
                RepositoryAdmin ra = new RepositoryAdmin(this.RepositoryType);

                if (ra != null)
                    m_SchemaVersion = ra.GetCurrentRepositorySchemaVersion();
            }

            // All three job-file flags start clear. Until the job file manager calls one of the
            // start methods, job save requests are fired to subscribers at once instead of being
            // deferred.
            m_bSaveAs = false;
            m_bJobFileMgrActive = false;
            m_bJobSaveRequested = false;
        }

        // /////////////////////////////////////////////////////////////////////////
        // Initialisation
        // /////////////////////////////////////////////////////////////////////////
        private void InitialiseActiveLogStatsUpdateTimer()
        {
            // The stats timer ticks every 10 seconds, but it is only started when the first
            // active-log-stats subscriber arrives and stopped when the last one leaves. The
            // constructor calls this once; a second call would add the Elapsed handler again, and
            // every tick would then run it twice.
            m_ActiveLogStatsUpdateTimer.Interval = 10000;
            m_ActiveLogStatsUpdateTimer.Elapsed += m_ActiveLogStatsUpdateTimer_Elapsed;
        }

        // /////////////////////////////////////////////////////////////////////////
        // Destruction
        // /////////////////////////////////////////////////////////////////////////
        ~LoggerAdmin()
        {
            try
            {
                // Stops the stats timer when the object is collected. The exception is caught and
                // logged because an exception that escapes a finalizer ends the process.
                m_ActiveLogStatsUpdateTimer.Stop();
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e);
            }
        }


        // /////////////////////////////////////////////////////////////////////////
        // User interface methods
        // /////////////////////////////////////////////////////////////////////////

        private void Initialise()
        {
            // Only the defaults are loaded here. Monitors, housekeeping timers and active stores
            // are set up later by LoadFromXML or New, once a job is known.
            InitialiseDefaultSettings();
        }

        /// <summary>
        /// Reads every logger, event-log and calibration-log default from the application settings,
        /// with a built-in value for each key that is empty. A few keys have their own try/catch.
        /// Any other exception skips the rest of the block and leaves bRetVal false, for example a
        /// null job folder or server string failing a Contains call. The fallback block at the end
        /// then overwrites the connection details, the job folder and all *Default values.
        /// </summary>
        private void InitialiseDefaultSettings()
        {
            // This is set true only when the whole settings block completes. It decides whether
            // the hard-coded fallback at the end runs.
            bool bRetVal = false;

            // Get handle to default instance.
            RepositoryAdmin ra = null;

            try
            {
                // Create an application serializer
                ApplicationSettings.ApplicationSerializer a = ApplicationSettings.ApplicationSerializer.Open(false);

                // If Open returns null, nothing is read and bRetVal stays false, so only the
                // fallback values apply.
                if (a != null)
                {
                    // Job folder path.
                    string strJobFolder = a.GetSettingsData("Paths", "JobFolder");
                    // A value containing a drive colon or a UNC prefix is taken as an absolute
                    // path. Anything else is appended directly to the public folder path with no
                    // separator added. For example, D:\Jobs is kept as it is, while \Site\Jobs
                    // becomes the public folder path followed by \Site\Jobs, so a relative setting
                    // must carry its own leading backslash.
                    if (strJobFolder.Contains(@":\") || strJobFolder.Contains(@"\\"))
                        m_JobFolder = strJobFolder;
                    else
                    {
                        // Defaults.
                        m_JobFolder = Helpers.FolderHelper.GetPublicFolderPath();
                        m_JobFolder += strJobFolder;
                    }

                    // The drive for the job-drive disk monitor is cut from the job folder. For a
                    // UNC setting it runs up to the backslash after the server name, so
                    // \\Srv\Share\Jobs gives \\Srv; if \\Srv has no further backslash, IndexOf
                    // returns -1 and Substring throws. Otherwise it runs through the first colon,
                    // so D:\Jobs gives D:. With no colon at all, -1 + 1 is 0 and the drive becomes
                    // an empty string.
                    if (strJobFolder.Contains(@"\\"))
                        JobFolderDrive = m_JobFolder.Substring(0, m_JobFolder.IndexOf(@"\", 2));
                    else
                        JobFolderDrive = m_JobFolder.Substring(0, m_JobFolder.IndexOf(':', 0) + 1);

                    // Repository Type.
                    try
                    {
                        // The repository type is stored as an integer string converted with
                        // Convert.ToInt16. An empty value, or one that fails to convert, falls
                        // back to SqlServer. The value is assigned through the property rather
                        // than the field, so m_DataRepositoryOptions is set to match.
                        string strRepositoryType = a.GetSettingsData("Logger", "RepositoryType");

                        if (!string.IsNullOrEmpty(strRepositoryType))
                            RepositoryType = (Repository.eRepositoryType)Convert.ToInt16(strRepositoryType);
                        else
                            RepositoryType = Repository.eRepositoryType.SQLServer;
                    }
                    catch (Exception)
                    {
                        RepositoryType = Repository.eRepositoryType.SQLServer;
                    }

                    // Server
                    string strServer = a.GetSettingsData("Logger", "Server");

                    // The server setting is normalised so that a local instance is addressed as
                    // .\instance. localhost\INST, or this machine's name followed by \INST, both
                    // become .\INST; a remote Other\INST is kept as it is; a bare INST gets .\ put
                    // in front. The instance name is whatever follows the first backslash, or the
                    // whole value when there is no backslash.
                    if (strServer.Contains(@"\"))
                    {
                        if (strServer.Contains("localhost"))
                            m_Server = strServer.Replace("localhost", ".");
                        else if (strServer.StartsWith(Environment.MachineName.ToString() + @"\", StringComparison.Ordinal))
                            m_Server = "." + strServer.Substring(Environment.MachineName.ToString().Length);
                        else
                            m_Server = strServer;

                        m_InstanceName = strServer.Substring(strServer.IndexOf(@"\") + 1);
                    }
                    else
                    {
                        m_Server = @".\" + strServer;
                        m_InstanceName = strServer;
                    }

                    // m_SettingServerName keeps the normalised server for the SettingServerName
                    // property. That property writes back to the same Logger/Server key, which
                    // this parsing reads again at the next construction.
                    m_SettingServerName = m_Server;

                    // Connection String Type
                    try
                    {
                        // The connection string type is also an integer string. Empty or
                        // unconvertible input falls back to LocalWindowsAuth. It may still be
                        // switched to Custom below when a system administration password is
                        // configured.
                        string strConnStrType = a.GetSettingsData("Logger", "ConnectionStringType");

                        if (!string.IsNullOrEmpty(strConnStrType))
                            m_eConnectionStringType = (Repository.eConnectionStringType)Convert.ToInt16(strConnStrType);
                        else
                            m_eConnectionStringType = Repository.eConnectionStringType.eTrustedConnection;
                    }
                    catch (Exception)
                    {
                        m_eConnectionStringType = Repository.eConnectionStringType.eTrustedConnection;
                    }

                    // UserName/Password
                    try
                    {
                        // An empty user or password is replaced by a built-in default, and any
                        // exception while reading either one replaces both. After this block runs,
                        // m_User and m_Password therefore always hold a non-empty value.
                        string strUser = a.GetSettingsData("Logger", "User");

                        if (!string.IsNullOrEmpty(strUser))
                            m_User = strUser;
                        else
                            m_User = "mm_user";

                        string strPassword = a.GetSettingsData("Logger", "Password");

                        if (!string.IsNullOrEmpty(strPassword))
                            m_Password = strPassword;
                        else
                            m_Password = "YOUR_DB_PASSWORD";
                    }
                    catch (Exception)
                    {
                        m_User = "mm_user";
                        m_Password = "YOUR_DB_PASSWORD";
                    }

                    // RepositoryAdmin is created only at this point, once RepositoryType is known.
                    // The fallback at the end uses ra to look up the default instance, so a
                    // failure before this line leaves the instance name unchanged there.
                    ra = new RepositoryAdmin(RepositoryType);

                    // System administration password.
                    try
                    {
                        // A configured system administration password also forces the connection
                        // type to Custom, overriding the value read above. Without one, the
                        // password for the instance is fetched through RepositoryAdmin, using the
                        // registry location that RepositoryAdmin reports for that instance name. A
                        // failure during either lookup puts in the built-in value.
                        string strSysAdminPwd = a.GetSettingsData("Logger", "SysAdminPwd");

                        if (!string.IsNullOrEmpty(strSysAdminPwd))
                        {
                            m_SysAdminPwd = strSysAdminPwd;
                            m_eConnectionStringType = Repository.eConnectionStringType.eSysAdminConnection;
                        }
                        else
                        {
                            int reg = ra.GetInstanceRegistryLocation(m_InstanceName);

                            m_SysAdminPwd = ra.GetDefaultSAPassword(m_InstanceName, reg);
                        }
                    }
                    catch (Exception)
                    {
                        m_SysAdminPwd = "YOUR_SA_PASSWORD";
                    }

                    // Log monitoring: check period.
                    string strLogMonitorCheckPeriod = a.GetSettingsData("Logger", "LogMonitor:CheckPeriod");

                    // Periods are stored as TimeSpan ticks of 100 ns each, so 300000000 means 30
                    // seconds. Each m_Setting* copy mirrors its value for the matching Setting*
                    // property, and that property writes back to the same key.
                    if (!string.IsNullOrEmpty(strLogMonitorCheckPeriod))
                        m_LogMonitorCheckPeriodDefault = new TimeSpan(Convert.ToInt64(strLogMonitorCheckPeriod));
                    else
                        m_LogMonitorCheckPeriodDefault = new TimeSpan(0, 0, 30);
                    m_SettingLMCheckPeriod = m_LogMonitorCheckPeriodDefault;

                    // Log monitoring: Method.
                    string strLogMonitorMethodDefault = a.GetSettingsData("Logger", "LogMonitor:Method");

                    // The data log monitor method goes through Helpers.EnumSupport.TryParse, fed
                    // with the enum name that SettingLMMethod saves through value.ToString(). The
                    // event and calibration methods further down are cast from integer strings
                    // instead. An empty or unparsable value gives TimeOrSize.
                    if (!Helpers.EnumSupport.TryParse(strLogMonitorMethodDefault, out m_LogMonitorMethodDefault))
                        m_LogMonitorMethodDefault = eAutoSwitchMethod.Time;
                    m_SettingLMMethod = m_LogMonitorMethodDefault;

                    // Log monitoring: Period.
                    string strLogMonitorPeriodDefault = a.GetSettingsData("Logger", "LogMonitor:Period");

                    if (!string.IsNullOrEmpty(strLogMonitorPeriodDefault))
                        m_LogMonitorPeriodDefault = new TimeSpan(Convert.ToInt64(strLogMonitorPeriodDefault));
                    else
                        m_LogMonitorPeriodDefault = new TimeSpan(1, 0, 0);                          // = 1 hour
                    m_SettingLMPeriod = m_LogMonitorPeriodDefault;

                    // Log monitoring: Size.
                    string strLogMonitorSizeDefault = a.GetSettingsData("Logger", "LogMonitor:Size");

                    // Sizes are plain byte counts, so the default 10 * nMB is 10,485,760 bytes.
                    // CreateNextRepositoryDetails puts this Size value, and the MaxSize value
                    // below, into every new store of any log type.
                    if (!string.IsNullOrEmpty(strLogMonitorSizeDefault))
                        m_LogMonitorSizeDefault = Convert.ToInt64(strLogMonitorSizeDefault);
                    else
                        m_LogMonitorSizeDefault = (10 * nMB);
                    m_SettingLMSize = m_LogMonitorSizeDefault;

                    // Log monitoring: Max File Size.
                    string strLogMonitorMaxSizeDefault = a.GetSettingsData("Logger", "LogMonitor:MaxSize");

                    if (!string.IsNullOrEmpty(strLogMonitorMaxSizeDefault))
                        m_LogMonitorMaxSizeDefault = Convert.ToInt64(strLogMonitorMaxSizeDefault);
                    else
                        m_LogMonitorMaxSizeDefault = (110 * nMB);
                    m_SettingLMMaxSize = m_LogMonitorMaxSizeDefault;

                    // Log monitoring: Enforced Size.
                    string strLogMonitorEnforcedSizeDefault = a.GetSettingsData("Logger", "LogMonitor:EnforcedMax");

                    // The enforced size is passed to the data log monitor together with Size. With
                    // the defaults it lies between Size (10 MB) and MaxSize (110 MB).
                    if (!string.IsNullOrEmpty(strLogMonitorEnforcedSizeDefault))
                        m_LogMonitorEnforcedSizeDefault = Convert.ToInt64(strLogMonitorEnforcedSizeDefault);
                    else
                        m_LogMonitorEnforcedSizeDefault = (20 * nMB);
                    m_SettingLMEnforcedMax = m_LogMonitorEnforcedSizeDefault;

                    // Disk space monitoring: check period.
                    strLogMonitorCheckPeriod = a.GetSettingsData("Logger", "DiskSpaceMonitor:CheckPeriod");

                    if (!string.IsNullOrEmpty(strLogMonitorCheckPeriod))
                        m_DiskSpaceMonitorCheckPeriodDefault = new TimeSpan(Convert.ToInt64(strLogMonitorCheckPeriod));
                    else
                        m_DiskSpaceMonitorCheckPeriodDefault = new TimeSpan(0, 1, 0);
                    m_SettingDSMCheckPeriod = m_DiskSpaceMonitorCheckPeriodDefault;

                    // Disk space monitoring: minimum threshold.
                    string strDiskSpaceMonitorMinimumThreshold = a.GetSettingsData("Logger", "DiskSpaceMonitor:MinimumThreshold");

                    // Disk thresholds are byte counts: 5 GB minimum, 2 GB warning and 1 GB
                    // critical by default, which is 5,368,709,120, 2,147,483,648 and 1,073,741,824
                    // bytes. The same three values go to both the system-drive monitor and the
                    // job-drive monitor. A critical event from either monitor sets
                    // m_bDiskSpaceCritical in DiskSpaceEventHandler.
                    if (!string.IsNullOrEmpty(strDiskSpaceMonitorMinimumThreshold))
                        m_DiskSpaceMonitorMinimumThresholdDefault = Convert.ToInt64(strDiskSpaceMonitorMinimumThreshold);
                    else
                        m_DiskSpaceMonitorMinimumThresholdDefault = 5 * nGB;
                    m_SettingDSMMinThreshold = m_DiskSpaceMonitorMinimumThresholdDefault;

                    // Disk space monitoring: warning threshold.
                    string strDiskSpaceMonitorWarningThreshold = a.GetSettingsData("Logger", "DiskSpaceMonitor:WarningThreshold");

                    if (!string.IsNullOrEmpty(strDiskSpaceMonitorWarningThreshold))
                        m_DiskSpaceMonitorWarningThresholdDefault = Convert.ToInt64(strDiskSpaceMonitorWarningThreshold);
                    else
                        m_DiskSpaceMonitorWarningThresholdDefault = 2 * nGB;
                    m_SettingDSMWarnThreshold = m_DiskSpaceMonitorWarningThresholdDefault;

                    // Disk space monitoring: critical threshold.
                    string strDiskSpaceMonitorCriticalThreshold = a.GetSettingsData("Logger", "DiskSpaceMonitor:CriticalThreshold");

                    if (!string.IsNullOrEmpty(strDiskSpaceMonitorCriticalThreshold))
                        m_DiskSpaceMonitorCriticalThresholdDefault = Convert.ToInt64(strDiskSpaceMonitorCriticalThreshold);
                    else
                        m_DiskSpaceMonitorCriticalThresholdDefault = nGB;
                    m_SettingDSMCritThreshold = m_DiskSpaceMonitorCriticalThresholdDefault;

                    // House keeping: check period.
                    strLogMonitorCheckPeriod = a.GetSettingsData("Logger", "HouseKeeping:CheckPeriod");

                    // This is the check period handed to the data housekeeper at construction. It
                    // uses the same tick format as the monitor periods, with a default of one
                    // hour.
                    if (!string.IsNullOrEmpty(strLogMonitorCheckPeriod))
                        m_HouseKeepingCheckPeriodDefault = new TimeSpan(Convert.ToInt64(strLogMonitorCheckPeriod));
                    else
                        m_HouseKeepingCheckPeriodDefault = new TimeSpan(1, 0, 0);   // = 1 hour
                    m_SettingHKCheckPeriod = m_HouseKeepingCheckPeriodDefault;

                    // House keeping: Method.
                    string strHouseKeepingMethodDefault = a.GetSettingsData("Logger", "HouseKeeping:Method");

                    // The housekeeping method is parsed the same way as the monitor method and
                    // defaults to Number. The data housekeeper receives it at construction
                    // together with the lifespans and counts below.
                    if (!Helpers.EnumSupport.TryParse(strHouseKeepingMethodDefault, out m_HouseKeepingMethodDefault))
                        m_HouseKeepingMethodDefault = eHouseKeepingMethod.Number;
                    m_SettingHKMethod = m_HouseKeepingMethodDefault;

                    // House keeping: Lifespan.
                    string strLifespanDefault = a.GetSettingsData("Logger", "HouseKeeping:Lifespan");

                    // Lifespan and LifespanOffline are also stored as ticks. The defaults are 24
                    // hours and 7 days.
                    if (!string.IsNullOrEmpty(strLifespanDefault))
                        m_HouseKeepingLifespanDefault = new TimeSpan(Convert.ToInt64(strLifespanDefault));
                    else
                        m_HouseKeepingLifespanDefault = new TimeSpan(24, 0, 0);                  // = 1 day
                    m_SettingHKLifespan = m_HouseKeepingLifespanDefault;

                    // House keeping: Lifespan Offline.
                    string strLifespanOfflineDefault = a.GetSettingsData("Logger", "HouseKeeping:LifespanOffline");

                    if (!string.IsNullOrEmpty(strLifespanOfflineDefault))
                        m_HouseKeepingLifespanOfflineDefault = new TimeSpan(Convert.ToInt64(strLifespanOfflineDefault));
                    else
                        m_HouseKeepingLifespanOfflineDefault = new TimeSpan(7, 0, 0, 0);              // = 1 week
                    m_SettingHKLifespanOffline = m_HouseKeepingLifespanOfflineDefault;

                    // House keeping: Num
                    string strNumDefault = a.GetSettingsData("Logger", "HouseKeeping:Number");

                    // The counts are converted with Convert.ToInt16. A stored value above 32767
                    // throws, which ends the whole block through the outer catch and triggers the
                    // fallback.
                    if (!string.IsNullOrEmpty(strNumDefault))
                        m_HouseKeepingNumberDefault = Convert.ToInt16(strNumDefault);
                    else
                        m_HouseKeepingNumberDefault = 24;
                    m_SettingHKLogNum = m_HouseKeepingNumberDefault;

                    // House keeping: Num Offline
                    string strNumOfflineDefault = a.GetSettingsData("Logger", "HouseKeeping:NumberOffline");

                    if (!string.IsNullOrEmpty(strNumOfflineDefault))
                        m_HouseKeepingNumberOfflineDefault = Convert.ToInt16(strNumOfflineDefault);
                    else
                        m_HouseKeepingNumberOfflineDefault = 24;
                    m_SettingHKLogNumOffline = m_HouseKeepingNumberOfflineDefault;

                    // Event Log monitoring: check period.
                    strLogMonitorCheckPeriod = a.GetSettingsData("EventLogs", "EvLogMonitor:CheckPeriod");

                    // The event-log keys live in their own EventLogs section, and their methods
                    // are cast from integer strings rather than parsed by name. None of the event
                    // or calibration values has an m_Setting* mirror, so no Setting* property
                    // writes them back.
                    if (!string.IsNullOrEmpty(strLogMonitorCheckPeriod))
                        m_EventLogMonitorCheckPeriodDefault = new TimeSpan(Convert.ToInt64(strLogMonitorCheckPeriod));
                    else
                        m_EventLogMonitorCheckPeriodDefault = new TimeSpan(0, 5, 0);

                    // Event Log monitoring: Method.
                    strLogMonitorMethodDefault = a.GetSettingsData("EventLogs", "EvLogMonitor:Method");

                    if (!string.IsNullOrEmpty(strLogMonitorMethodDefault))
                        m_EventLogMonitorMethodDefault = (eAutoSwitchMethod)Convert.ToInt16(strLogMonitorMethodDefault);
                    else
                        m_EventLogMonitorMethodDefault = eAutoSwitchMethod.Size;

                    // Event Log monitoring: Period.
                    strLogMonitorPeriodDefault = a.GetSettingsData("EventLogs", "EvLogMonitor:Period");

                    if (!string.IsNullOrEmpty(strLogMonitorPeriodDefault))
                        m_EventLogMonitorPeriodDefault = new TimeSpan(Convert.ToInt64(strLogMonitorPeriodDefault));
                    else
                        m_EventLogMonitorPeriodDefault = new TimeSpan(1, 0, 0, 0);                    // = 1 day

                    // Event Log monitoring: Size.
                    strLogMonitorSizeDefault = a.GetSettingsData("EventLogs", "EvLogMonitor:Size");

                    if (!string.IsNullOrEmpty(strLogMonitorSizeDefault))
                        m_EventLogMonitorSizeDefault = Convert.ToInt64(strLogMonitorSizeDefault);
                    else
                        m_EventLogMonitorSizeDefault = (5 * nMB);

                    // Event Log monitoring: Enforced Size.
                    strLogMonitorEnforcedSizeDefault = a.GetSettingsData("EventLogs", "EvLogMonitor:EnforcedMax");

                    if (!string.IsNullOrEmpty(strLogMonitorEnforcedSizeDefault))
                        m_EventLogMonitorEnforcedSizeDefault = Convert.ToInt64(strLogMonitorEnforcedSizeDefault);
                    else
                        m_EventLogMonitorEnforcedSizeDefault = (10 * nMB);

                    // Event Log house keeping: check period.
                    strLogMonitorCheckPeriod = a.GetSettingsData("EventLogs", "EvHouseKeeping:CheckPeriod");

                    if (!string.IsNullOrEmpty(strLogMonitorCheckPeriod))
                        m_EventHouseKeepingCheckPeriodDefault = new TimeSpan(Convert.ToInt64(strLogMonitorCheckPeriod));
                    else
                        m_EventHouseKeepingCheckPeriodDefault = new TimeSpan(1, 0, 0); // = 1 hour

                    // Event Log house keeping: Method.
                    strLogMonitorMethodDefault = a.GetSettingsData("EventLogs", "EvHouseKeeping:Method");

                    if (!string.IsNullOrEmpty(strLogMonitorMethodDefault))
                        m_EventHouseKeepingMethodDefault = (eHouseKeepingMethod)Convert.ToInt16(strLogMonitorMethodDefault);
                    else
                        m_EventHouseKeepingMethodDefault = eHouseKeepingMethod.Lifespan;

                    // Event Log house keeping: Lifespan.
                    strLifespanDefault = a.GetSettingsData("EventLogs", "EvHouseKeeping:Lifespan");

                    if (!string.IsNullOrEmpty(strLifespanDefault))
                        m_EventHouseKeepingLifespanDefault = new TimeSpan(Convert.ToInt64(strLifespanDefault));
                    else
                        m_EventHouseKeepingLifespanDefault = new TimeSpan(5, 0, 0, 0);                      // = 5 days

                    // Event Log house keeping: Lifespan Offline.
                    strLifespanOfflineDefault = a.GetSettingsData("EventLogs", "EvHouseKeeping:LifespanOffline");

                    if (!string.IsNullOrEmpty(strLifespanOfflineDefault))
                        m_EventHouseKeepingLifespanOfflineDefault = new TimeSpan(Convert.ToInt64(strLifespanOfflineDefault));
                    else
                        m_EventHouseKeepingLifespanOfflineDefault = new TimeSpan(2 * 7, 0, 0, 0);                // = 2 weeks

                    // Event Log house keeping: Num
                    strNumDefault = a.GetSettingsData("EventLogs", "EvHouseKeeping:Number");

                    if (!string.IsNullOrEmpty(strNumDefault))
                        m_EventHouseKeepingNumberDefault = Convert.ToInt16(strNumDefault);
                    else
                        m_EventHouseKeepingNumberDefault = 5;

                    // Event Log House keeping: Num Offline
                    strNumOfflineDefault = a.GetSettingsData("EventLogs", "EvHouseKeeping:NumberOffline_A");

                    // The event-log offline count is read from the key spelled
                    // EvHouseKeeping:NumberOffline_A. Its default, 2 * 13, is 26.
                    if (!string.IsNullOrEmpty(strNumOfflineDefault))
                        m_EventHouseKeepingNumberOfflineDefault = Convert.ToInt16(strNumOfflineDefault);
                    else
                        m_EventHouseKeepingNumberOfflineDefault = 2 * 13;

                    // Calibration Event Log monitoring: check period.
                    strLogMonitorCheckPeriod = a.GetSettingsData("CalEventLogs", "CalEvLogMonitor:CheckPeriod");

                    // Calibration event logs have their own CalEventLogs section. By default the
                    // monitor method is Time with an 8-day period, and housekeeping uses Number
                    // with counts of 3 and 13 + 1 = 14.
                    if (!string.IsNullOrEmpty(strLogMonitorCheckPeriod))
                        m_CalEventLogMonitorCheckPeriodDefault = new TimeSpan(Convert.ToInt64(strLogMonitorCheckPeriod));
                    else
                        m_CalEventLogMonitorCheckPeriodDefault = new TimeSpan(1, 0, 0, 0);                    // = 1 day

                    // Calibration Event Log monitoring: Method.
                    strLogMonitorMethodDefault = a.GetSettingsData("CalEventLogs", "CalEvLogMonitor:Method");

                    if (!string.IsNullOrEmpty(strLogMonitorMethodDefault))
                        m_CalEventLogMonitorMethodDefault = (eAutoSwitchMethod)Convert.ToInt16(strLogMonitorMethodDefault);
                    else
                        m_CalEventLogMonitorMethodDefault = eAutoSwitchMethod.Time;

                    // Calibration Event Log monitoring: Period.
                    strLogMonitorPeriodDefault = a.GetSettingsData("CalEventLogs", "CalEvLogMonitor:Period");

                    if (!string.IsNullOrEmpty(strLogMonitorPeriodDefault))
                        m_CalEventLogMonitorPeriodDefault = new TimeSpan(Convert.ToInt64(strLogMonitorPeriodDefault));
                    else
                        m_CalEventLogMonitorPeriodDefault = new TimeSpan(8, 0, 0, 0);                     // = 8 days

                    // Calibration Event Log monitoring: Size.
                    strLogMonitorSizeDefault = a.GetSettingsData("CalEventLogs", "CalEvLogMonitor:Size");

                    if (!string.IsNullOrEmpty(strLogMonitorSizeDefault))
                        m_CalEventLogMonitorSizeDefault = Convert.ToInt64(strLogMonitorSizeDefault);
                    else
                        m_CalEventLogMonitorSizeDefault = nMB;

                    // Calibration Event Log monitoring: Enforced Size.
                    strLogMonitorEnforcedSizeDefault = a.GetSettingsData("CalEventLogs", "CalEvLogMonitor:EnforcedMax");

                    if (!string.IsNullOrEmpty(strLogMonitorEnforcedSizeDefault))
                        m_CalEventLogMonitorEnforcedSizeDefault = Convert.ToInt64(strLogMonitorEnforcedSizeDefault);
                    else
                        m_CalEventLogMonitorEnforcedSizeDefault = (2 * nMB);

                    // Calibration Event Log house keeping: check period.
                    strLogMonitorCheckPeriod = a.GetSettingsData("CalEventLogs", "CalEvHouseKeeping:CheckPeriod");

                    if (!string.IsNullOrEmpty(strLogMonitorCheckPeriod))
                        m_CalEventHouseKeepingCheckPeriodDefault = new TimeSpan(Convert.ToInt64(strLogMonitorCheckPeriod));
                    else
                        m_CalEventHouseKeepingCheckPeriodDefault = new TimeSpan(1, 0, 0, 0);                   // = 1 day

                    // Calibration Event Log house keeping: Method.
                    strLogMonitorMethodDefault = a.GetSettingsData("CalEventLogs", "CalEvHouseKeeping:Method");

                    if (!string.IsNullOrEmpty(strLogMonitorMethodDefault))
                        m_CalEventHouseKeepingMethodDefault = (eHouseKeepingMethod)Convert.ToInt16(strLogMonitorMethodDefault);
                    else
                        m_CalEventHouseKeepingMethodDefault = eHouseKeepingMethod.Number;

                    // Calibration Event Log house keeping: Lifespan.
                    strLifespanDefault = a.GetSettingsData("CalEventLogs", "CalEvHouseKeeping:Lifespan");

                    if (!string.IsNullOrEmpty(strLifespanDefault))
                        m_CalEventHouseKeepingLifespanDefault = new TimeSpan(Convert.ToInt64(strLifespanDefault));
                    else
                        m_CalEventHouseKeepingLifespanDefault = new TimeSpan(8, 0, 0, 0);                     // = 8 days

                    // Calibration Event Log house keeping: Lifespan Offline.
                    strLifespanOfflineDefault = a.GetSettingsData("CalEventLogs", "CalEvHouseKeeping:LifespanOffline");

                    if (!string.IsNullOrEmpty(strLifespanOfflineDefault))
                        m_CalEventHouseKeepingLifespanOfflineDefault = new TimeSpan(Convert.ToInt64(strLifespanOfflineDefault));
                    else
                        m_CalEventHouseKeepingLifespanOfflineDefault = new TimeSpan(2 * 7, 0, 0, 0);                // = 2 weeks

                    // Calibration Event Log house keeping: Num
                    strNumDefault = a.GetSettingsData("CalEventLogs", "CalEvHouseKeeping:Number");

                    if (!string.IsNullOrEmpty(strNumDefault))
                        m_CalEventHouseKeepingNumberDefault = Convert.ToInt16(strNumDefault);
                    else
                        m_CalEventHouseKeepingNumberDefault = 3;

                    // Calibration Event Log house keeping: Num Offline
                    strNumOfflineDefault = a.GetSettingsData("CalEventLogs", "CalEvHouseKeeping:NumberOffline");

                    if (!string.IsNullOrEmpty(strNumOfflineDefault))
                        m_CalEventHouseKeepingNumberOfflineDefault = Convert.ToInt16(strNumOfflineDefault);
                    else
                        m_CalEventHouseKeepingNumberOfflineDefault = 13 + 1;
                    // This is reached only when every read above succeeded or was handled by its
                    // own local catch.
                    bRetVal = true;
                }
            }
            catch (Exception e)
            {
                // Any exception not caught by a per-key try lands here, and some fields may
                // already hold values from the settings by then. The fallback below replaces most
                // of them.
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when initialising default settings from ApplicationsSettings.xml.", 51130);
            }

            // The fallback rebuilds the connection details, the job folder and every monitor and
            // housekeeping default from constants. The default instance comes from RepositoryAdmin
            // through a ref registry location, and that location then selects where the default
            // system administration password is read.
            if (!bRetVal)
            {
                if (ra != null)
                {
                    int reg = 0;

                    m_InstanceName = ra.GetDefaultInstance(out reg);
                    m_SysAdminPwd = ra.GetDefaultSAPassword(m_InstanceName, reg);
                }

                m_Server = @".\" + m_InstanceName;
                // The fallback job folder is built under the public folder path from
                // ProductSettings.InstallName, with Jobs as the last folder.
                m_JobFolder = Helpers.FolderHelper.GetPublicFolderPath() + @"\Ixmebex\" + ProductSettings.InstallName + @"\Jobs";
                // The fallback uses SQL authentication with the built-in user. The settings path
                // above picks LocalWindowsAuth when the setting is merely empty.
                m_eConnectionStringType = Repository.eConnectionStringType.eUserConnection;
                m_User = "mm_user";
                m_Password = "YOUR_DB_PASSWORD";

                m_LogMonitorCheckPeriodDefault = new TimeSpan(0, 0, 30);
                m_LogMonitorMethodDefault = eAutoSwitchMethod.Time;
                m_LogMonitorPeriodDefault = new TimeSpan(1, 0, 0);
                m_LogMonitorSizeDefault = 10 * nMB;
                m_LogMonitorEnforcedSizeDefault = 20 * nMB;
                m_LogMonitorMaxSizeDefault = 110 * nMB;

                m_DiskSpaceMonitorCheckPeriodDefault = new TimeSpan(0, 0, 30);
                m_DiskSpaceMonitorMinimumThresholdDefault = 5 * nGB;
                m_DiskSpaceMonitorWarningThresholdDefault = 2 * nGB;
                m_DiskSpaceMonitorCriticalThresholdDefault = nGB;

                m_HouseKeepingCheckPeriodDefault = new TimeSpan(1, 0, 0);
                m_HouseKeepingMethodDefault = eHouseKeepingMethod.Number;
                m_HouseKeepingLifespanDefault = new TimeSpan(24, 0, 0);
                m_HouseKeepingLifespanOfflineDefault = new TimeSpan(7, 0, 0, 0);
                m_HouseKeepingNumberDefault = 24;
                // The fallback offline count is 7 * 24 = 168.
                m_HouseKeepingNumberOfflineDefault = 7 * 24;

                m_EventLogMonitorCheckPeriodDefault = new TimeSpan(1, 0, 0);
                m_EventLogMonitorMethodDefault = eAutoSwitchMethod.Size;
                m_EventLogMonitorPeriodDefault = new TimeSpan(1, 0, 0, 0);
                m_EventLogMonitorSizeDefault = 5 * nMB;
                m_EventLogMonitorEnforcedSizeDefault = 10 * nMB;
                m_EventHouseKeepingCheckPeriodDefault = new TimeSpan(1, 0, 0, 0);
                m_EventHouseKeepingMethodDefault = eHouseKeepingMethod.Number;
                m_EventHouseKeepingLifespanDefault = new TimeSpan(5, 0, 0, 0);
                m_EventHouseKeepingLifespanOfflineDefault = new TimeSpan(14, 0, 0, 0);
                m_EventHouseKeepingNumberDefault = 5;
                m_EventHouseKeepingNumberOfflineDefault = 2 * 13;

                m_CalEventLogMonitorCheckPeriodDefault = new TimeSpan(1, 0, 0, 0);
                m_CalEventLogMonitorMethodDefault = eAutoSwitchMethod.Time;
                m_CalEventLogMonitorPeriodDefault = new TimeSpan(8, 0, 0, 0);
                m_CalEventLogMonitorSizeDefault = nMB;
                m_CalEventLogMonitorEnforcedSizeDefault = 2 * nMB;
                m_CalEventHouseKeepingCheckPeriodDefault = new TimeSpan(1, 0, 0, 0);
                m_CalEventHouseKeepingMethodDefault = eHouseKeepingMethod.Number;
                m_CalEventHouseKeepingLifespanDefault = new TimeSpan(8, 0, 0, 0);
                m_CalEventHouseKeepingLifespanOfflineDefault = new TimeSpan(14, 0, 0, 0);
                m_CalEventHouseKeepingNumberDefault = 3;
                m_CalEventHouseKeepingNumberOfflineDefault = 13 + 1;
            }
        }

        // /////////////////////////////////////////////////////////////////////////
        // Other Methods
        // /////////////////////////////////////////////////////////////////////////
        private void CreateRepositoryLogFileMonitor(Repository.IRepositoryDetails repository)
        {
            // Attaches a monitor to a store that has just become active, so that its later events
            // drive the next create or switch. Exceptions are logged and swallowed, so a store can
            // end up active without a monitor.
            try
            {
                // Nothing is monitored in read-only mode. The store's log type selects which set
                // of defaults the monitor gets, and a type other than Data, Event or Calibration
                // gets no monitor. Every monitor reports to MonitoredRepositoryHandler.
                if (!ReadOnly)
                {
                    if (repository.LogType == Repository.eLogType.eDataLog)
                        m_Monitors.CreateLogMonitor(repository, m_LogMonitorCheckPeriodDefault, m_LogMonitorMethodDefault, m_LogMonitorPeriodDefault, m_LogMonitorSizeDefault, m_LogMonitorEnforcedSizeDefault, MonitoredRepositoryHandler);
                    else if (repository.LogType == Repository.eLogType.eEventLog)
                        m_Monitors.CreateLogMonitor(repository, m_EventLogMonitorCheckPeriodDefault, m_EventLogMonitorMethodDefault, m_EventLogMonitorPeriodDefault, m_EventLogMonitorSizeDefault, m_EventLogMonitorEnforcedSizeDefault, MonitoredRepositoryHandler);
                    else if (repository.LogType == Repository.eLogType.eCalEventLog)
                        m_Monitors.CreateLogMonitor(repository, m_CalEventLogMonitorCheckPeriodDefault, m_CalEventLogMonitorMethodDefault, m_CalEventLogMonitorPeriodDefault, m_CalEventLogMonitorSizeDefault, m_CalEventLogMonitorEnforcedSizeDefault, MonitoredRepositoryHandler);
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when creating log file monitor.", 51131);
            }
        }

        /// <summary>
        /// Creates a next repository details structure.
        /// </summary>
        /// <returns>The details structure.</returns>
        private Repository.IRepositoryDetails CreateNextRepositoryDetails(Repository.eLogType eType)
        {
            // Some fields of the RepositoryDetails object will be the same as the active repository.
            // Some will be default values not required for creation of the next repository.
            // Some will be different and will need to be updated.

            // The first thing to do is create a new details structure with which to return the next
            // repository details.

            Repository.IRepositoryDetails repositorydetails = null;

            // Builds the details for the next store of a log type without creating it. Data stores
            // copy the server, job, path and credentials from the active data store and take its
            // index plus one. Event and calibration stores are CSV files with their own name
            // infix. With no active store, the details come from the job folder and the highest
            // index already on disk. On any exception the error is logged and null is returned.
            try
            {
                // Each log type has its own name infix and file extension: data stores have no
                // infix and use _Data.mdf, events use Events and .csv, and calibration uses
                // CalibrationEvents and .csv. For job Line1 with active index 4, the next names
                // are Line1_5, Line1Events_5 or Line1CalibrationEvents_5.
                string strRepType = "";
                string strFileExt = "_Data.mdf";
                Repository.eRepositoryType eRepType = RepositoryType;

                if (eType == Repository.eLogType.eEventLog)
                {
                    strRepType = "Events";
                    strFileExt = ".csv";
                    eRepType = Repository.eRepositoryType.Csv;
                }
                else if (eType == Repository.eLogType.eCalEventLog)
                {
                    strRepType = "CalibrationEvents";
                    strFileExt = ".csv";
                    eRepType = Repository.eRepositoryType.Csv;
                }

                repositorydetails = new Repository.RepositoryDetails();

                Repository.IRepositoryDetails activeRepository =
                    LoggerRepositoryInterface.GetActiveRepository(eType);

                // If we dont have an active repository we have to make one using the defaults

                if (activeRepository != null)
                {
                    // This means we didn't get any current jobname or path during logger start up which
                    // should never happen
                    if (string.IsNullOrEmpty(activeRepository.JobName))
                    {
                        // A blank job name on the active store is repaired from m_JobName and the
                        // default LogFiles folder under the job folder, and the repair is logged.
                        // The name and path built below then use the current job.
                        activeRepository.JobName = m_JobName;
                        activeRepository.Path = m_JobFolder + @"\" + m_JobName + @"\LogFiles";
                        Helpers.WindowsEvent.Log("[LOG]:[LA] Blank JobName found.", 51785);
                    }

                    // The index follows the active store of the same type. Size and MaxSize come
                    // from the data log monitor defaults for every log type.
                    repositorydetails.Index = activeRepository.Index + 1;
                    repositorydetails.Server = activeRepository.Server;
                    repositorydetails.JobName = activeRepository.JobName;
                    repositorydetails.Path = activeRepository.Path;
                    repositorydetails.Name = activeRepository.JobName + strRepType + "_" + repositorydetails.Index.ToString();
                    repositorydetails.Size = m_LogMonitorSizeDefault;
                    repositorydetails.MaxSize = m_LogMonitorMaxSizeDefault;
                    repositorydetails.LogType = eType;
                    repositorydetails.RepositoryType = eRepType;
                    // check the path for a file of that name exists

                    if (System.IO.File.Exists(repositorydetails.Path + @"\" + repositorydetails.Name + strFileExt))
                    {
                        // collect the latest index in use
                        RepositoryAdmin ra = new RepositoryAdmin(this.RepositoryType);

                        // A file with the computed name already exists, so that index is taken.
                        // The next index becomes one past the latest index that RepositoryAdmin
                        // finds on disk for this job and type. For example, if the active index is
                        // 4 and the lookup reports 6 because Line1_5 and Line1_6 already exist,
                        // the new store is Line1_7.
                        var localIndex = ra.GetRepositoriesLatestIndex(repositorydetails.Path, m_JobName, eType);
                        // A result of 0 means nothing was found. The active store's path is reset
                        // to the default LogFiles folder under the job folder, and the lookup runs
                        // once more.
                        if (localIndex == 0)
                        {
                            activeRepository.Path = m_JobFolder + @"\" + m_JobName + @"\LogFiles";
                            repositorydetails.Path = activeRepository.Path;
                            localIndex = ra.GetRepositoriesLatestIndex(repositorydetails.Path, m_JobName, eType);
                        }
                        repositorydetails.Index = localIndex + 1;
                        repositorydetails.Name = activeRepository.JobName + strRepType + "_" + repositorydetails.Index.ToString();
                    }

                    // Only data stores carry credentials and a schema version. The repository type
                    // is copied from the active store, replacing eRepType, and the version is a
                    // new RepositoryVersion built from m_SchemaVersion.
                    if (eType == Repository.eLogType.eDataLog)
                    {
                        repositorydetails.User = activeRepository.User;
                        repositorydetails.Password = activeRepository.Password;
                        repositorydetails.SysAdminPwd = activeRepository.SysAdminPwd;
                        repositorydetails.eConnectionType = activeRepository.eConnectionType;
                        repositorydetails.RepositoryType = activeRepository.RepositoryType;

                        repositorydetails.Version = new Repository.RepositoryVersion(m_SchemaVersion);
                    }
                }
                else
                {
                    // Need to work it out
                    RepositoryAdmin ra = new RepositoryAdmin(this.RepositoryType);
                    // Without an active store, the default LogFiles folder is scanned for the
                    // latest index of this type. When that lookup reports 0, the first store gets
                    // index 1. Credentials for a data store come from the settings loaded at
                    // construction.
                    string path = m_JobFolder + @"\" + m_JobName + @"\LogFiles";
                    repositorydetails.Index = ra.GetRepositoriesLatestIndex(path, m_JobName, eType) + 1;
                    repositorydetails.Server = m_Server;
                    repositorydetails.JobName = m_JobName;
                    repositorydetails.Path = path;
                    repositorydetails.Name = m_JobName + strRepType + "_" + repositorydetails.Index.ToString();
                    repositorydetails.Size = m_LogMonitorSizeDefault;
                    repositorydetails.MaxSize = m_LogMonitorMaxSizeDefault;
                    repositorydetails.LogType = eType;
                    repositorydetails.RepositoryType = eRepType;

                    if (eType == Repository.eLogType.eDataLog)
                    {
                        repositorydetails.eConnectionType = m_eConnectionStringType;
                        repositorydetails.User = m_User;
                        repositorydetails.Password = m_Password;
                        repositorydetails.SysAdminPwd = m_SysAdminPwd;
                    }
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when creating next repository details.", 59135);
            }

            // The result is null when an exception occurred. CreateNewCsvRepository then skips the
            // switch, while CreateNewRepository hands the null on to the worker thread unchanged.
            return repositorydetails;
        }

        // /////////////////////////////////////////////////////////////////////////
        // MarshalByRefObject methods
        // /////////////////////////////////////////////////////////////////////////

        // gonna live forever.
        public override object InitializeLifetimeService()
        {
            // Returning null gives this remoted object an infinite lease, so the remoting lease
            // manager never disconnects it while the process is running.
            return null;
        }

        // /////////////////////////////////////////////////////////////////////////
        // Eventing
        // /////////////////////////////////////////////////////////////////////////
        public void MonitoredRepositoryHandler(object sender, IList<EventArgs> eaList)
        {
            // Handles each event from a log monitor in order. BeforeCreateNew builds the next data
            // store ahead of time, CreateNew switches to it, and CreateNewCsv creates and switches
            // a CSV store of the sending store's log type. Each item has its own try, so a
            // failure, including an item that is not a LogEventArgs and fails the cast, is logged
            // and the remaining items still run.
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // For BeforeCreateNew, WaitOne(1) is a near-instant test of m_LogCreatedEvent:
                    // it returns true only while no creation is in progress. A BeforeCreateNew
                    // that arrives during an earlier creation is therefore dropped, not queued.
                    LogEventArgs lea = (LogEventArgs)ea;

                    // everytime size reaches 100% we create a new log from the LoggerAdmin
                    if (lea.LogEvent == eLogEvent.Create)
                    {
                        // Avoid first log start issues
                        if (m_LogCreatedEvent.WaitOne(1))
                        {
                            // Create a new repository database with next in sequence index
                            CreateNewRepository();
                        }
                    }
                    else if (lea.LogEvent == eLogEvent.Switch)
                    {
                        // Switch to the newly created repository
                        SwitchToNewRepository();
                    }
                    else if (lea.LogEvent == eLogEvent.NewCsv)
                    {
                        // The CSV type follows the store that raised the event, so the event and
                        // calibration monitors each roll over their own log.
                        Repository.eLogType eType = lea.CurrentRepository.LogType;

                        // Create and switch to a new csv repository
                        CreateNewCsvRepository(eType);
                    }
                }
                catch (Exception e)
                {
                    Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when handling monitored log event.", 51132);
                }
            }
        }

        /// <summary>
        /// Creates a new repository on a separate thread.
        /// </summary>
        public virtual void CreateNewRepository()
        {
            // Starts creating the next data store on a background thread and returns at once; the
            // new store does not become active until SwitchToNewRepository runs. When disk space
            // is critical, nothing is created and only an event naming the data log is raised.
            if (LoggerRepositoryInterface == null)
            {
                Helpers.WindowsEvent.Log("[LOG]:[LA] Unable to create a new repository, as the LoggerRepositoryInterface is null.");
                return;
            }

            if (!m_bDiskSpaceCritical)
            {
                IRepositoryDetails repositorydetails = LoggerRepositoryInterface.GetNextRepository(Repository.eLogType.eDataLog);

                // Do not touch RepositoryAdmin if you dont need to!!
                RepositoryAdmin ra = new RepositoryAdmin(this.RepositoryType);

                // A next data store that already exists needs nothing more. A new one is built
                // only when there is none, or when RepositoryAdmin cannot find it. Inside, the
                // event is tested and then reset before the thread starts, so a second call that
                // arrives before the worker finishes sees it unsignalled and starts nothing.
                if (repositorydetails == null || !ra.RepositoryExists(repositorydetails))
                {
                    // Make sure only one repository is in an uncreated state.
                    // Without this check we can end up creating multiple
                    // halves of each repository, causing a crash.

                    lock (m_LogCreatedEvent)
                    if (m_LogCreatedEvent.WaitOne(1))
                    {
                        // Block subsequent calls
                        m_LogCreatedEvent.Reset();

                        // Create a repository details structure
                        Repository.IRepositoryDetails toCreate = CreateNextRepositoryDetails(Repository.eLogType.eDataLog);
                        try
                        {
                            object o = toCreate;

                            // The details travel as the thread's object argument. The thread is a
                            // background thread, so it does not keep the process alive at exit.
                            Thread t = new Thread(CreateNewRepositoryThread) { Name = "Create New Repository Thread", IsBackground = true };

                            t.Start(o);
                        }
                        catch (Exception e)
                        {
                            Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when creating new repository thread.", 51133);
                        }
                    }
                }
            }
            else
            {
                // With disk space critical, creation is refused and an event is raised with "data"
                // as its parameter. The repository state is left unchanged.
                if (m_AlarmEventMgrs != null)
                {
                    List<string> lParams = new List<string>();
                    lParams.Add("data");

                    m_AlarmEventMgrs.RaiseEvent(null, null, null, 50073, lParams);
                }
            }
        }

        /// <summary>
        /// Creates a new repository on a worker thread.
        /// </summary>
        /// <param name="repositoryobj"></param>
        public void CreateNewRepositoryThread(object repositoryobj)
        {
            // There is no valid use case that should require the stopping
            // of the SLA or the deactivation of the current database. This
            // will protect the data integrity in the event of anomole.

            try
            {
                // Only one of each database (owner/monitor) should be made at a time

                // Block subsequent calls
                m_LogCreatedEvent.Reset();

                // Runs on the thread started by CreateNewRepository. The event is reset again on
                // entry, so callers waiting in CreateAndSwitchToNewRepository or LoadFromXML block
                // until this thread sets it. Every path that reaches a non-null store sets it
                // again, including the outer catch.
                bool bSuccess = false;

                // retrieve the database details details and create the database
                Repository.IRepositoryDetails repository =
                    (Repository.IRepositoryDetails)repositoryobj;

                if (repository != null)
                {
                    // The creation time is taken from the shared time provider before the file is
                    // made, so DTCreated marks the start of the attempt.
                    repository.DTCreated = m_TimeProvider.GetApproximateCommonTime();

                    // Creating the file is the only thing that decides success. An exception here
                    // skips the events and goes to the outer catch, which still releases the
                    // event.
                    RepositoryAdmin ra = new RepositoryAdmin(this.RepositoryType);

                    // Make the new log database file
                    if (ra != null && ra.CreateRepositoryFile(repository, false))
                        bSuccess = true;

                    if (m_AlarmEventMgrs != null)
                    {
                        try
                        {
                            List<string> lParams = new List<string>();
                            lParams.Add(repository.Name);

                            // One event ID reports success and the other reports failure; both
                            // carry the store name.
                            int iAlarmEventID = 50008;

                            if (!bSuccess)
                                iAlarmEventID = 50009;
                            // An audit entry means we keep a record of it in the log always
                            // This information is somewhat important to system administrators who may
                            // need to check for disk problems etc.
                            
                            m_AlarmEventMgrs.RaiseEvent(null, null, null, iAlarmEventID, lParams);
                        }
                        catch (Exception e)
                        {
                            Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when creating new repository event.", 51134);
                        }
                    }

                    // On success, any earlier creation-failure alarm is cleared, the store is
                    // added to the collection and the job is flagged for saving. The event is set
                    // only after that, so a waiter that goes on to switch finds the new store in
                    // the collection.
                    if (bSuccess)
                    {
                        if (m_NewRepositoryErrorAlarm != null)
                            ClearNewRepositoryAlarm();

                        // Add the repository details to the collection. The LoggerRepository
                        // component maintains the active repository persistence.
                        LoggerRepositoryInterface.AddRepository(repository, false);

                        // This is the job-save rule used after every store change. With the job
                        // file manager idle and at least one subscriber, an event is raised and
                        // the update delegate fires at once. While the manager is active, the
                        // request is only remembered in m_bJobSaveRequested and fired later by the
                        // matching finish call. With the manager idle and no subscriber, the
                        // request is dropped.
                        if (!m_bJobFileMgrActive && m_JobUpdateEventDelegate.SubscriberCount > 0)
                        {
                            if (m_AlarmEventMgrs != null)
                            {
                                List<string> lParams = new List<string>();
                                // The parameter reads like "data (Line1_5)".
                                lParams.Add(string.Format("data ({0})", repository.Name.ToString()));
                                m_AlarmEventMgrs.RaiseEvent(null, null, null, 50064, lParams);
                            }
                            m_JobUpdateEventDelegate.Fire(this, new EventArgs());
                        }
                        else if (m_bJobFileMgrActive)
                        {
                            m_bJobSaveRequested = true;
                        }
                        m_LogCreatedEvent.Set();
                    }
                    else
                    {
                        // Add alarm
                        if (m_NewRepositoryErrorAlarm == null)
                            RaiseNewRepositoryAlarm(repository);

                        // On failure a critical alarm is raised, but only when none is already
                        // held, and the event is set so that later attempts are possible. The next
                        // successful creation clears the alarm.
                        m_LogCreatedEvent.Set();
                    }
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when creating new repository.", 51135);

                m_LogCreatedEvent.Set();
            }
        }

        /// <summary>
        /// Switches the active repository on this thread.
        /// </summary>
        public virtual bool SwitchToNewRepository()
        {
            // Makes the next data store active on the calling thread. The order matters: logging
            // stops, the new store is attached and updated, and logging restarts. Only then is the
            // old store closed, its monitor removed, a monitor added for the new store, and the
            // old store shrunk on a background thread. Returns true only when the stop, the attach
            // and the restart all succeeded.
            bool bResult = false;

            if (LoggerRepositoryInterface == null)
            {
                Helpers.WindowsEvent.Log("[LOG]:[LA] Unable to switch to new repository, as the LoggerRepositoryInterface is null.");
                return bResult;
            }

            IRepositoryDetails nextRepository = null;

            // The next store must be in the collection and present on the server. Otherwise an
            // event naming it is raised and nextRepository is cleared, so the code below resets
            // the active store's monitor instead of switching.
            nextRepository = LoggerRepositoryInterface.GetNextRepository(Repository.eLogType.eDataLog);

            // Do not touch RepositoryAdmin if you dont need to!!
            RepositoryAdmin ra = new RepositoryAdmin(this.RepositoryType);

            if (nextRepository != null && (ra == null || !ra.RepositoryExists(nextRepository)))
            {
                // If the database has been created then this should never happen. If the database
                // had been deleted in memory then it would also be removed from the collect.
                // Only valid case is we tried to create the new repository after a failure or explorer delete hack.

                if (m_AlarmEventMgrs != null)
                {
                    try
                    {
                        string strRepository = "(Unknown)";
                        string strServer = "(Unknown)";

                        if (nextRepository != null)
                        {
                            strRepository = nextRepository.Name;
                            strServer = nextRepository.Server;
                        }

                        List<string> lParams = new List<string>();
                        lParams.Add(strRepository);
                        lParams.Add(strServer);

                        int iAlarmEventID = 50035;

                        m_AlarmEventMgrs.RaiseEvent(null, null, null, iAlarmEventID, lParams);
                    }
                    catch (Exception e)
                    {
                        Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when raising failed switch repository event.", 51136);
                    }
                }

                nextRepository = null;
            }

            if (nextRepository != null)
            {
                // The name is saved before the switch, so the closing event reports the target
                // store even if the switch throws.
                string strNewRepositoryName = nextRepository.Name; // save this for event reporting.

                try
                {
                    // The outgoing store is read before logging stops and the active store
                    // changes, because after SetActiveRepository it would no longer be the active
                    // one.
                    bool bLocalResult = false;
                    bool bDBChangeResult = false;

                    // To maintain data log consistency the availability of the new repository
                    // must be checked before switching. As this relies on the attach stored
                    // procedure any existing failures to detach files in the repository folder
                    // or permissions issues will result in switch failures since any attempts
                    // to attach orphaned datafiles will fail. In general a healable situation.

                    IRepositoryDetails previousRepository = LoggerRepositoryInterface.GetActiveRepository(Repository.eLogType.eDataLog);

                    // Stop logging.
                    bool bSuccessSuspended = StopLogging();

                    // Prepare
                    Helpers.CommonTime CTNow = m_TimeProvider.GetApproximateCommonTime();

                    // The new store's DTOpened and the old store's DTClosed share the same CTNow,
                    // so the two stores' time ranges meet with no gap and no overlap.
                    nextRepository.DTOpened = CTNow;

                    // Attach repository in file system.

                    bLocalResult = LoggerRepositoryInterface.SetActiveRepository(nextRepository);

                    // After the switch, because of asynchronous writing to
                    // different console details structures whose updates are independent
                    // it is possible that saved console settings may get lost.
                    // Update the new repository NOW so its UpdatedCount value is incremented.
                    // All of this is because before a SetActiveRepository() call I can only call
                    // a read only UpdateRepositoryDetails() with stale data.

                    LoggerRepositoryInterface.UpdateRepositoryDetails(nextRepository);

                    // Restart idle logging using attached repository

                    bDBChangeResult = StartLogging();

                    // We need to take into account the update of the LoggerAdmin LoggerRepository class
                    // that is regarded here as a client/server relationship. The console repository is
                    // in fact the author of the change from the client or LoggerAdmin point of view.

                    if (previousRepository != null)
                    {
                        // Statistics are refreshed for the old store only if it still exists. It
                        // is then stamped closed and written back, and its monitor is stopped and
                        // removed by name, so no more events come from it.
                        if (ra.RepositoryExists(previousRepository))
                        {
                            ra.GetDatabaseStatistics(ref previousRepository);
                        }

                        // So the update to this repository will be to let the console know its in the
                        // closed state and should not be used for subsequent logging.

                        previousRepository.DTClosed = CTNow;

                        LoggerRepositoryInterface.UpdateRepositoryDetails(previousRepository);

                        // Implicit switching must force log reset given by switching done.
                        m_Monitors.StopLogMonitor(previousRepository.Name);
                        m_Monitors.RemoveLogMonitor(previousRepository.Name);
                    }

                    // The new store gets a monitor with the defaults for its log type, and that
                    // monitor reports to MonitoredRepositoryHandler.
                    CreateRepositoryLogFileMonitor(nextRepository);

                    if (!m_bJobFileMgrActive && m_JobUpdateEventDelegate.SubscriberCount > 0)
                    {
                        // A switch raises its own event ID before it fires the job update. A
                        // request made while the manager is active is flushed later.
                        if (m_AlarmEventMgrs != null)
                            m_AlarmEventMgrs.RaiseEvent(null, null, null, 50065, null);

                        m_JobUpdateEventDelegate.Fire(this, new EventArgs());
                    }
                    else if (m_bJobFileMgrActive)
                    {
                        m_bJobSaveRequested = true;
                    }

                    if (previousRepository != null)
                    {
                        // Shrinking runs on its own thread, after the job-save decision, so a slow
                        // shrink does not delay the switch or its result.
                        ShrinkOldRepository(previousRepository);
                    }

                    // The non-short-circuit & combines the three results. A failed StopLogging
                    // therefore still reports failure, even though the switch went ahead.
                    bResult = bSuccessSuspended & bLocalResult & bDBChangeResult;
                }
                catch (Exception e)
                {
                    Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when switch to the new repository.", 51137);

                    bResult = false;
                }

                // A switch event is raised whether or not the switch worked: the first ID means
                // success, the second means failure, and both carry the new store's name.
                if (m_AlarmEventMgrs != null)
                {
                    try
                    {
                        List<string> lParams = new List<string>();
                        lParams.Add(strNewRepositoryName);

                        int iAlarmEventID = 50010;

                        if (!bResult)
                            iAlarmEventID = 50011;
                        // An audit entry means we keep a record of it in the log always
                        // This information is somewhat important to system administrators who may
                        // need to check for disk problems etc.

                        m_AlarmEventMgrs.RaiseEvent(null, null, null, iAlarmEventID, lParams);
                    }
                    catch (Exception e)
                    {
                        Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when raising event during switch to new repository.", 51138);
                    }
                }
            }
            else
            {
                // With no usable next store, the active store's monitor is reset instead, and the
                // active store stays in place.
                IRepositoryDetails active = LoggerRepositoryInterface.GetActiveRepository(Repository.eLogType.eDataLog);

                if (active != null)
                {
                    m_Monitors.ResetLogMonitor(active.Name);
                }
            }

            // Any false result that gets past the null-interface check also writes a warning to
            // the Windows event log.
            if (!bResult)
            {
                Helpers.WindowsEvent.Log("[LOG]:[LA] Switching failure.", EventLogEntryType.Warning);
            }

            return bResult;
        }


        public virtual bool CreateAndSwitchToNewRepository()
        {
            // Creates a data store and switches to it in one call. The first WaitOne(1) refuses to
            // start while another creation is running. CreateNewRepository resets the event when
            // it launches a worker, so the 60-second wait blocks until that worker sets it again.
            // If nothing needed creating, the event stays set and the switch runs at once. If
            // creation takes longer than 60 seconds, the method returns false without switching.
            bool bResult = false;

            try
            {
                if (m_LogCreatedEvent.WaitOne(1))
                {
                    CreateNewRepository();

                    // There are dependency checks inside the create method determining if its worth while
                    // to call the sync thread, if there is no database to create then we will not signal
                    // the sync thread will not be signalled for first time.
                    if (m_LogCreatedEvent.WaitOne(60000))
                    {
                        bResult = SwitchToNewRepository();
                    }
                }
            }
            catch (Exception ex)
            {
                Helpers.WindowsEvent.Log(ex, "[LOG]:[LA] Unexpected exception thrown when calling CreateAndSwitchToNewRepository.", 52132);

                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Shrinks the database associated with the previous repository log.
        /// </summary>
        /// <param name="repository"></param>
        public void ShrinkOldRepository(IRepositoryDetails repository)
        {
            // Shrink the old database, in a thread.
            try
            {
                // Hands the old store to a background thread and returns at once. The caller gets
                // no result; the only trace of a shrink is the event the thread raises.
                object o = repository;

                Thread t = new Thread(ShrinkOldRepositoryThread) { Name = "Shrink Old Repository Thread", IsBackground = true };

                t.Start(o);
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when calling shrink old repository thread.", 51139);
            }
        }

        public void ShrinkOldRepositoryThread(object repositoryobj)
        {
            try
            {
                // Shrinking applies only to SQL Server stores. The data file and the log file are
                // each shrunk only if more than 1 MB is free, and the target is their used size in
                // whole MB plus one. For example, a 110 MB data file with 30 MB free gives 80 + 1
                // = 81 MB.
                IRepositoryDetails repository = (IRepositoryDetails)repositoryobj;

                if (repository != null && RepositoryType == Repository.eRepositoryType.SQLServer)
                {
                    bool bShrank = false;
                    bool bDataFileExpand = false;
                    bool bLogFileExpand = false;

                    double availDataFileSpace = 0;
                    double dataFileSize = 0;
                    double availLogFileSpace = 0;
                    double logFileSize = 0;

                    // Find out if shrink is required at all - slightly
                    // meaningless here since we only shrink on the current
                    // repository which by nature is always going to be
                    // filled up to 100% full since we switch based on
                    // file size. (apart from records at end that may have
                    // trickled in after actual size change, but will be less than 1%).

                    RepositoryAdmin ra = new RepositoryAdmin(this.RepositoryType);

                    // If the space query fails, both flags stay false and nothing is shrunk. The
                    // sizes are compared with nMB, so they are taken as bytes.
                    if (ra != null && ra.GetDatabaseAvailableSpace(repository, ref availDataFileSpace, ref dataFileSize, ref availLogFileSpace, ref logFileSize))
                    {
                        // At least 1Mb free
                        if (availDataFileSpace > nMB)
                            bDataFileExpand = true;
                        if (availLogFileSpace > nMB)
                            bLogFileExpand = true;
                    }

                    if (ra != null && (bDataFileExpand || bLogFileExpand))
                    {
                        // Integer division drops any part of a MB, so 80.6 MB used gives 80 + 1 =
                        // 81. A file with under 1 MB used would give a target of 1, and that is
                        // raised to 2.
                        if (bDataFileExpand)
                        {
                            // 1 megabyte minimum target for shrink + 1 Mgbtye
                            int iTargetSize = (int)((dataFileSize - availDataFileSpace) / nMB) + 1;

                            // SQL Server will not shrink to less than 1MB.
                            if (iTargetSize == 1)
                                iTargetSize += 1;

                            if (iTargetSize > 1)
                            {
                                // true selects the data file; the false below selects the log
                                // file.
                                ra.CompressRepositoryFile(repository, true, iTargetSize);
                                bShrank = true;
                            }
                        }

                        // The log file follows the same rule: used MB plus one, with 1 raised to
                        // 2.
                        if (bLogFileExpand)
                        {
                            // 1 megabyte minimum target for shrink + 1 Mgbtye
                            int iTargetSize = (int)((logFileSize - availLogFileSpace) / nMB) + 1;

                            // SQL Server will not shrink to less than 1MB.
                            if (iTargetSize == 1)
                                iTargetSize += 1;
                            if (iTargetSize > 1)
                            {
                                ra.CompressRepositoryFile(repository, false, iTargetSize);
                                bShrank = true;
                            }
                        }
                    }

                    if (m_AlarmEventMgrs != null)
                    {
                        try
                        {
                            // An event is raised only if at least one file was shrunk. A store
                            // that needed no shrinking raises nothing.
                            if (bShrank)
                            {
                                List<string> lParams = new List<string>();
                                lParams.Add(repository.Name);

                                int iAlarmEventID = 50031;

                                // An audit entry means we keep a record of it in the log always
                                // This information is somewhat important to system administrators who may
                                // need to check for disk problems etc.

                                m_AlarmEventMgrs.RaiseEvent(null, null, null, iAlarmEventID, lParams);
                            }
                        }
                        catch (Exception e)
                        {
                            Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when raising event to identify shrunken old repository.", 51140);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when shrinking old repository.", 51141);
            }
        }

        public virtual bool CreateNewCsvRepository(Repository.eLogType eType)
        {
            // Creates a CSV store of the given log type and switches to it in one step on the
            // calling thread, with no worker thread and no m_LogCreatedEvent gate. The next store
            // is taken from the collection or built by CreateNextRepositoryDetails, added to the
            // collection and made active. The previous store is closed with the same timestamp and
            // loses its monitor. Returns the result of SetActiveRepository.
            bool bResult = false;

            if (LoggerRepositoryInterface == null)
            {
                Helpers.WindowsEvent.Log("[LOG]:[LA] Unable to create new csv repository, as the LoggerRepositoryInterface is null.");
                return bResult;
            }

            if (!m_bDiskSpaceCritical)
            {
                // Do not attempt to case this is a for our database manger view as the index for the
                // event log is the decimal day across attach statements. Have to create a new details
                // structure anyway.
                IRepositoryDetails nextRepository = LoggerRepositoryInterface.GetNextRepository(eType);

                // When the collection holds no next store of this type, fresh details are built
                // from the active store or from the job folder.
                if (nextRepository == null)
                {
                    nextRepository = CreateNextRepositoryDetails(eType);
                }

                if (nextRepository != null)
                {
                    string strNewRepositoryName = nextRepository.Name; // save this for event reporting.

                    try
                    {
                        // Add the repository details to the collection. The LoggerRepository
                        // component maintains the active repository persistence.
                        LoggerRepositoryInterface.AddRepository(nextRepository, false);

                        // This is read before SetActiveRepository, so it is still the outgoing
                        // store.
                        IRepositoryDetails previousRepository = LoggerRepositoryInterface.GetActiveRepository(eType);

                        // Prepare
                        Helpers.CommonTime CTNow;

                        // Without a time provider, the current UTC time is used, so a CSV switch
                        // still works before a time provider is set.
                        if (m_TimeProvider != null)
                            CTNow = m_TimeProvider.GetApproximateCommonTime();
                        else
                            CTNow = new Helpers.CommonTime(DateTime.UtcNow);

                        // As in the data switch, the opening and closing times share CTNow.
                        nextRepository.DTOpened = CTNow;

                        // Make the switch
                        bool bDBChangeResult = LoggerRepositoryInterface.SetActiveRepository(nextRepository);

                        // After the switch, because of asynchronous writing to
                        // different console details structures whose updates are independent
                        // it is possible that saved console settings may get lost.
                        // Update the new repository NOW so its UpdatedCount value is incremented.
                        // All of this is because before a SetActiveRepository() call I can only call
                        // a read only UpdateRepositoryDetails() with stale data.

                        LoggerRepositoryInterface.UpdateRepositoryDetails(nextRepository);

                        // We need to take into account the update of the LoggerAdmin LoggerRepository class
                        // that is regarded here as a client/server relationship. The console repository is
                        // in fact the author of the change from the client or LoggerAdmin point of view.

                        if (previousRepository != null)
                        {
                            // So the update to this repository will be to let the console know its in the
                            // closed state and should not be used for subsequent logging.

                            previousRepository.DTClosed = CTNow;

                            // The outgoing store is closed and loses its monitor exactly as in
                            // SwitchToNewRepository, but no statistics are read and no shrink
                            // follows.
                            LoggerRepositoryInterface.UpdateRepositoryDetails(previousRepository);

                            // Implicit switching must force log reset given by switching done.
                            m_Monitors.StopLogMonitor(previousRepository.Name);
                            m_Monitors.RemoveLogMonitor(previousRepository.Name);
                        }

                        CreateRepositoryLogFileMonitor(nextRepository);

                        if (!m_bJobFileMgrActive && m_JobUpdateEventDelegate.SubscriberCount > 0)
                        {
                            if (m_AlarmEventMgrs != null)
                            {
                                List<string> lParams = new List<string>();
                                // The parameter reads like "Event (Line1Events_5)".
                                lParams.Add(string.Format("{0} ({1})", eType.ToString(), nextRepository.Name.ToString()));
                                m_AlarmEventMgrs.RaiseEvent(null, null, null, 50064, lParams);
                            }
                            m_JobUpdateEventDelegate.Fire(this, new EventArgs());
                        }
                        else if (m_bJobFileMgrActive)
                        {
                            m_bJobSaveRequested = true;
                        }

                        // Unlike the data switch, the result ignores logging stop and start and
                        // depends only on SetActiveRepository.
                        bResult = bDBChangeResult;
                    }
                    catch (Exception e)
                    {
                        Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when creating new csv repository.", 51142);
                    }

                    // The result event is raised even when the try failed, using the name saved
                    // before it.
                    if (m_AlarmEventMgrs != null)
                    {
                        try
                        {
                            List<string> lParams = new List<string>();
                            lParams.Add(strNewRepositoryName);

                            int iAlarmEventID = 50010;

                            if (!bResult)
                                iAlarmEventID = 50011;
                            // An audit entry means we keep a record of it in the log always
                            // This information is somewhat important to system administrators who may
                            // need to check for disk problems etc.

                            m_AlarmEventMgrs.RaiseEvent(null, null, null, iAlarmEventID, lParams);
                        }
                        catch (Exception e)
                        {
                            Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when raising create new repository event.", 51143);
                        }
                    }
                }
                else
                {
                    // Without next details, the active data store's monitor is reset.
                    IRepositoryDetails active = LoggerRepositoryInterface.GetActiveRepository(Repository.eLogType.eDataLog);

                    if (active != null)
                    {
                        m_Monitors.ResetLogMonitor(active.Name);
                    }
                }
            }
            else
            {
                if (m_AlarmEventMgrs != null)
                {
                    List<string> lParams = new List<string>();
                    // The disk-full event names the log as "event" or "calibration event"; for any
                    // other type the parameter list goes out empty.
                    if (eType == Repository.eLogType.eEventLog)
                        lParams.Add("event");
                    else if (eType == Repository.eLogType.eCalEventLog)
                        lParams.Add("calibration event");

                    m_AlarmEventMgrs.RaiseEvent(null, null, null, 50073, lParams);
                }
            }

            return bResult;
        }

        public void HouseKeepingRequestsJobSaveHandler(object sender, IList<EventArgs> eaList)
        {
            // Receives job save requests from all three housekeepers and applies the same rule as
            // store changes to each item in the list: fire at once when the job file manager is
            // idle and someone listens, otherwise remember the request for the finish call.
            // Several items that arrive while the manager is active collapse into a single
            // deferred save.
            foreach (EventArgs ea in eaList)
            {
                if (!m_bJobFileMgrActive && m_JobUpdateEventDelegate.SubscriberCount > 0)
                {
                    m_JobUpdateEventDelegate.Fire(this, new EventArgs());
                }
                else if (m_bJobFileMgrActive)
                {
                    m_bJobSaveRequested = true;
                }
            }
        }

        public void m_ActiveLogStatsUpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on the stats timer every 10 seconds while anyone is subscribed. It reads the
            // active data store, refreshes that store's statistics through the repository
            // interface, and passes the same details object to subscribers. Exceptions are logged
            // so that one failed refresh does not escape the timer callback.
            if (m_ILoggerRepository != null)
            {
                try
                {
                    IRepositoryDetails idetails = m_ILoggerRepository.GetActiveRepository(Repository.eLogType.eDataLog);

                    if (idetails != null)
                    {
                        // The statistics are written into idetails by ref, so the subscribers see
                        // the refreshed values.
                        m_ILoggerRepository.GetRepositoryStatistics(ref idetails);

                        if (m_ActiveLogStatsUpdateEventDelegate.SubscriberCount > 0)
                        {
                            m_ActiveLogStatsUpdateEventDelegate.Fire(this, new RepositoryDetailsEventArgs(idetails));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Helpers.WindowsEvent.Log(ex, "[LOG]:[LA] Unexpected exception thrown updating active log statistics.", 51144);
                }
            }
        }

        /// <summary>
        /// Deals with disk space monitor events detected by the monitor code.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eaList"></param>
        public void DiskSpaceEventHandler(object sender, IList<EventArgs> eaList)
        {
            // Turns disk monitor events into logger state. CriticalDiskThreshold raises an event
            // and a stopped-logging alarm, sets m_bDiskSpaceCritical and tells the repository.
            // While the flag is set, CreateNewRepository and CreateNewCsvRepository refuse to
            // create stores and GetLoggerStatus reports DetectedDiskFullCondition.
            // AboveDiskThreshold undoes each of these steps. Other event kinds, and args that are
            // not disk events, are ignored.
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    if (ea is MonitoredDiskEventArgs)
                    {
                        MonitoredDiskEventArgs mdea = (MonitoredDiskEventArgs)ea;

                        List<string> lParams = new List<string>();
                        // Every disk event carries the drive name as its only parameter.
                        lParams.Add(mdea.MonitoredDiskDrive);

                        // UI manager will flag a critical disk space event.

                        if (mdea.MonitoredDiskEvent == eMonitoredDiskEvent.CriticalThresholdSet)
                        {
                            // The event and the alarm are raised only when an alarms manager is
                            // set, but the flag and the repository threshold below are set
                            // regardless. RaiseStoppedLoggingAlarm skips if an alarm is already
                            // held, so repeated critical events raise it only once.
                            if (m_AlarmEventMgrs != null)
                            {
                                m_AlarmEventMgrs.RaiseEvent(null, null, null, 50071, lParams);

                                RaiseStoppedLoggingAlarm(mdea.MonitoredDiskDrive);
                            }

                            m_bDiskSpaceCritical = true;

                            // Reset disk space threshold logic to force db to attach read_only and threshold job to stop.

                            if (m_ILoggerRepository != null)
                                m_ILoggerRepository.SetCriticalDiskSpaceThreshold();
                        }
                        else if (mdea.MonitoredDiskEvent == eMonitoredDiskEvent.CriticalThresholdClear)
                        {
                            // Clearing mirrors the critical branch. ClearStoppedLoggingAlarm does
                            // nothing if no alarm is held.
                            if (m_AlarmEventMgrs != null)
                            {
                                m_AlarmEventMgrs.RaiseEvent(null, null, null, 50072, lParams);

                                ClearStoppedLoggingAlarm();
                            }

                            m_bDiskSpaceCritical = false;

                            if (m_ILoggerRepository != null)
                                m_ILoggerRepository.ClearCriticalDiskSpaceThreshold();
                        }
                    }
                }
                catch (Exception e)
                {
                    Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when handling Disk Space Event.");
                }
            }
        }

        /// <summary>
        /// Starts the process logging running as a background thread.
        /// </summary>
        public virtual bool StartLogging()
        {
            // Starts logging through the repository interface unless the logger is read-only.
            // Returns false when there is no interface, when the logger is read-only, or when the
            // call throws.
            bool bResult = false;

            try
            {
                if (LoggerRepositoryInterface != null && !ReadOnly)
                {
                    // Start overall logging on the repository - not individual components
                    bResult = LoggerRepositoryInterface.StartLogging();
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e);
            }

            return bResult;
        }

        /// <summary>
        /// Stops the log thread processing.
        /// </summary>
        public virtual bool StopLogging()
        {
            // Unlike StartLogging, stopping is allowed in read-only mode; false means no
            // interface, a failed stop or an exception.
            bool bResult = false;

            try
            {
                if (LoggerRepositoryInterface != null)
                {
                    bResult = LoggerRepositoryInterface.StopLogging();
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e);
            }

            return bResult;
        }

        /// <summary>
        /// Starts log file size and disk space monitoring.
        /// </summary>
        /// <returns></returns>
        public virtual bool StartMonitors()
        {
            // Starts every monitor, but never in read-only mode or before the monitors exist.
            // Exceptions are logged and reported as false.
            bool bResult = false;

            try
            {
                if (!ReadOnly && m_Monitors != null)
                {
                    bResult = m_Monitors.StartMonitors();
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when starting monitors.", 51145);
            }

            return bResult;
        }

        public virtual bool StopMonitors()
        {
            // Stops the monitors whether or not the logger is read-only.
            bool bResult = false;

            try
            {
                if (m_Monitors != null)
                {
                    bResult = m_Monitors.StopMonitors();
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when stopping monitors.", 51146);
            }

            return bResult;
        }

        public virtual eLoggerStatus GetLoggerStatus()
        {
            // The status is Unavailable until both the logger and its repository interface are
            // set.
            eLoggerStatus eResult = eLoggerStatus.LoggerUnknown;

            try
            {
                if (m_ILogger != null && m_ILoggerRepository != null)
                {
                    // Read-only takes precedence over a disk-full condition, so a read-only logger
                    // with critical disk space still reports ReadOnly.
                    if (m_bReadOnly)
                        eResult = eLoggerStatus.LoggerRunningReadOnly;
                    else if (m_bDiskSpaceCritical)
                        eResult = eLoggerStatus.LoggerStoppedCriticalDiskSpace;
                    else
                        eResult = eLoggerStatus.LoggerRunning;
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] GetLoggerStatus exception.");
            }

            return eResult;
        }

        /// <summary>
        /// Gets the repository details for the specified repository type.
        /// </summary>
        /// <param name="eType">The repository type to get.</param>
        /// <returns>The list of repositories for this type.</returns>
        public virtual List<IRepositoryDetails> GetRepositoryDetails(Repository.eLogType eType)
        {
            // Passes straight through to the repository interface. If the interface is null, the
            // call throws, the error is logged and null is returned; DeleteRepository and
            // OfflineRepository then hit that null inside their own try blocks.
            List<IRepositoryDetails> lRepositoryDetails = null;

            try
            {
                lRepositoryDetails = LoggerRepositoryInterface.GetRepositoryDetails(eType);
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when getting repository details.", 51147);
            }

            return lRepositoryDetails;
        }

        /// <summary>
        /// Deletes a repository.
        /// </summary>
        /// <param name="iRepositoryDetails">The repository details.</param>
        /// <returns>True if the delete was successful, otherwise false.</returns>
        public virtual bool DeleteRepository(Repository.IRepositoryDetails iRepositoryDetails)
        {
            // Removes a store from the collection and then deletes its storage: data stores
            // through RepositoryAdmin, CSV stores by deleting PathName plus .csv. The store must
            // be listed by name for its log type; otherwise nothing happens and false is returned.
            // The result is true only when both the removal and the deletion succeed, and the job
            // update follows only on true.
            bool bResult = false;

            try
            {
                // Check this repository exists in the collection.
                List<Repository.IRepositoryDetails> repositoryList = GetRepositoryDetails(iRepositoryDetails.LogType);

                bool bContains = false;

                // Stores are matched by Name only, and the loop stops at the first match.
                for (int i = 0; i < repositoryList.Count && !bContains; i++)
                {
                    if (repositoryList[i].Name == iRepositoryDetails.Name)
                        bContains = true;
                }

                if (bContains)
                {
                    // The collection entry is removed before the file or database is deleted. A
                    // failed delete therefore leaves storage that is no longer listed, and the
                    // failure event below reports it.
                    bool bUpdateResult = LoggerRepositoryInterface.RemoveRepository(iRepositoryDetails);

                    if (bUpdateResult)
                    {
                        bool bDeleteResult = false;

                        if (iRepositoryDetails.LogType == Repository.eLogType.eDataLog)
                        {
                            RepositoryAdmin ra = new RepositoryAdmin(this.RepositoryType);

                            if (ra != null)
                            {
                                bDeleteResult = ra.DeleteRepository(iRepositoryDetails);
                            }
                        }
                        else
                        {
                            // Handle csv delete
                            try
                            {
                                // A missing CSV file counts as a failed delete, because
                                // bDeleteResult is set only after File.Delete returns.
                                string repfile = iRepositoryDetails.PathName + ".csv";

                                if (System.IO.File.Exists(repfile))
                                {
                                    System.IO.File.Delete(repfile);

                                    bDeleteResult = true;
                                }
                            }
                            catch (Exception ec)
                            {
                                Helpers.WindowsEvent.Log(ec, "[LOG]:[LA] Unexpected exception thrown when deleting csv log file.", 51679);
                            }
                        }

                        if (m_AlarmEventMgrs != null)
                        {
                            try
                            {
                                List<string> lParams = new List<string>();
                                lParams.Add(iRepositoryDetails.Name);
                                lParams.Add(iRepositoryDetails.Path);

                                int iAlarmEventID = 50037;

                                // The success and failure event IDs each carry the store's name
                                // and path.
                                if (!bDeleteResult)
                                    iAlarmEventID = 50038;

                                m_AlarmEventMgrs.RaiseEvent(null, null, null, iAlarmEventID, lParams);
                            }
                            catch (Exception e)
                            {
                                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when raising delete log file event.", 51149);
                            }
                        }

                        bResult = bUpdateResult & bDeleteResult;
                    }
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when deleting repository.", 51150);
            }

            // When bResult is false the condition stops before it touches iRepositoryDetails, so a
            // null argument, already caught above, is not dereferenced again. Unlike store
            // creation, nothing is deferred for the job file manager here.
            if (bResult && !m_bJobFileMgrActive && m_JobUpdateEventDelegate.SubscriberCount > 0)
            {
                if (m_AlarmEventMgrs != null)
                {
                    List<string> lParams = new List<string>();
                    lParams.Add(iRepositoryDetails.Name.ToString());
                    m_AlarmEventMgrs.RaiseEvent(null, null, null, 50066, lParams);
                }

                m_JobUpdateEventDelegate.Fire(this, new EventArgs());
            }

            return bResult;
        }

        /// <summary>
        /// Offline repository.
        /// </summary>
        public virtual bool OfflineRepository(Repository.IRepositoryDetails iRepositoryDetails)
        {
            // Takes an online store offline. The store must be listed and online; it is then
            // marked offline with a timestamp and written back, and a data store is detached
            // through RepositoryAdmin. CSV stores have nothing to detach and count as success.
            bool bResult = false;

            try
            {
                // Check this repository exists in the collection.
                List<Repository.IRepositoryDetails> repositoryList = GetRepositoryDetails(iRepositoryDetails.LogType);

                bool bOnlineLocal = false;

                for (int i = 0; i < repositoryList.Count && !bOnlineLocal; i++)
                {
                    Repository.IRepositoryDetails internalrepository = repositoryList[i];

                    // The check uses the collection's own record of Online, not the caller's copy.
                    if (internalrepository.Name == iRepositoryDetails.Name && internalrepository.Online)
                        bOnlineLocal = true;
                }

                if (bOnlineLocal)
                {
                    // The caller's object is changed in place before the update, so it reads as
                    // offline even if UpdateRepositoryDetails then fails.
                    iRepositoryDetails.Online = false;
                    iRepositoryDetails.DTOffline = m_TimeProvider.GetApproximateCommonTime();

                    bool bUpdateResult = LoggerRepositoryInterface.UpdateRepositoryDetails(iRepositoryDetails);

                    if (bUpdateResult)
                    {
                        bool bDetachSucceeded = false;

                        // Detaching happens only after the record has been updated, so a failed
                        // detach leaves a store that is recorded offline but still attached; the
                        // failure event ID reports it.
                        if (iRepositoryDetails.LogType == Repository.eLogType.eDataLog)
                        {
                            RepositoryAdmin ra = new RepositoryAdmin(this.RepositoryType);

                            bDetachSucceeded = ra.DetachRepository(iRepositoryDetails);
                        }
                        else
                            bDetachSucceeded = true;

                        if (m_AlarmEventMgrs != null)
                        {
                            try
                            {
                                List<string> lParams = new List<string>();
                                lParams.Add(iRepositoryDetails.Name);
                                lParams.Add(iRepositoryDetails.Path);

                                int iAlarmEventID = 50054;

                                if (!bDetachSucceeded)
                                    iAlarmEventID = 50055;

                                m_AlarmEventMgrs.RaiseEvent(null, null, null, iAlarmEventID, lParams);
                            }
                            catch (Exception e)
                            {
                                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when raising offline log file event.", 51680);
                            }
                        }

                        bResult = bUpdateResult & bDetachSucceeded;
                    }
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when offlining repository.", 51681);
            }

            if (bResult && !m_bJobFileMgrActive && m_JobUpdateEventDelegate.SubscriberCount > 0)
            {
                if (m_AlarmEventMgrs != null)
                {
                    List<string> lParams = new List<string>();
                    lParams.Add(iRepositoryDetails.Name.ToString());
                    m_AlarmEventMgrs.RaiseEvent(null, null, null, 50067, lParams);
                }

                m_JobUpdateEventDelegate.Fire(this, new EventArgs());
            }

            return bResult;
        }

        /// <summary>
        /// Detaches offline repository
        /// </summary>
        public virtual bool DetachOfflineRepository(Repository.IRepositoryDetails iRepositoryDetails)
        {
            // Detaches a store that is offline but still attached for reading. The store must be
            // listed with Online false and AttachedForRead true. The read flag is cleared,
            // DTLastRead is reset to CommonTime.MinValue and the record is updated before
            // detaching. Unlike OfflineRepository, no job update follows.
            bool bResult = false;

            try
            {
                // Check this repository exists in the collection.
                List<Repository.IRepositoryDetails> repositoryList = GetRepositoryDetails(iRepositoryDetails.LogType);

                bool bReadOnlyLocal = false;

                for (int i = 0; i < repositoryList.Count && !bReadOnlyLocal; i++)
                {
                    Repository.IRepositoryDetails internalrepository = repositoryList[i];

                    // All three conditions come from the collection's record, so a store the
                    // caller believes is attached is still skipped if the collection disagrees.
                    if (internalrepository.Name == iRepositoryDetails.Name && !internalrepository.Online && internalrepository.AttachedForRead)
                        bReadOnlyLocal = true;
                }

                if (bReadOnlyLocal)
                {
                    iRepositoryDetails.AttachedForRead = false;
                    iRepositoryDetails.DTLastRead = Helpers.CommonTime.MinValue;

                    bool bUpdateResult = LoggerRepositoryInterface.UpdateRepositoryDetails(iRepositoryDetails);

                    if (bUpdateResult)
                    {
                        bool bDetachSucceeded = false;

                        if (iRepositoryDetails.LogType == Repository.eLogType.eDataLog)
                        {
                            RepositoryAdmin ra = new RepositoryAdmin(this.RepositoryType);

                            bDetachSucceeded = ra.DetachRepository(iRepositoryDetails);
                        }
                        else
                            bDetachSucceeded = true;

                        if (m_AlarmEventMgrs != null)
                        {
                            try
                            {
                                List<string> lParams = new List<string>();
                                lParams.Add(iRepositoryDetails.Name);
                                lParams.Add(iRepositoryDetails.Path);

                                int iAlarmEventID = 50057;

                                if (!bDetachSucceeded)
                                    iAlarmEventID = 50058;

                                m_AlarmEventMgrs.RaiseEvent(null, null, null, iAlarmEventID, lParams);
                            }
                            catch (Exception e)
                            {
                                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when raising offline log file event.", 51680);
                            }
                        }

                        bResult = bUpdateResult & bDetachSucceeded;
                    }
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when detaching offlined repository.", 51681);
            }

            return bResult;
        }

        /// <summary>
        /// Adhocs the housekeep session.
        /// </summary>
        /// <returns></returns>
        public virtual bool AdhocHouseKeepingSession()
        {
            // Runs housekeeping on a separate thread and always returns false. Completion is
            // signalled through the AdhocHouseKeepingSessionComplete delegate, not through the
            // return value.
            bool bRetVal = false;

            Helpers.SimpleThread.Start(AdhocHouseKeepingSessionThread, true, "");

            return bRetVal;
        }

        /// <summary>
        /// Subscribes to the ad hoc delegate used to fire events when the data repository
        /// has been successfull housekeeped.
        /// </summary>
        /// <param name="del">The delegate to subscribe to.</param>
        public virtual void SubscribeTo_AdhocHouseKeepingSessionComplete(Generic.DataTypes.Primitives.BaseSuperDelegate del)
        {
            // Subscribers are called by AdhocHouseKeepingSessionThread whenever a run ends.
            m_AdhocHouseKeepingSessionCompleteDelegate.SubscribeTo(del);
        }

        /// <summary>
        /// Unsubscribes from the ad hoc delegate used to fire events when the data repository
        /// has been successfull housekeeped.
        /// </summary>
        /// <param name="del">The delegate to unsubscribe from.</param>
        public virtual void UnSubscribeTo_AdhocHouseKeepingSessionComplete(Generic.DataTypes.Primitives.BaseSuperDelegate del)
        {
            m_AdhocHouseKeepingSessionCompleteDelegate.UnSubscribeTo(del);
        }

        /// <summary>
        /// Adhocs the house keeping session.
        /// </summary>
        public virtual void AdhocHouseKeepingSessionThread()
        {
            try
            {
                // All three housekeepers must exist and the logger must not be read-only;
                // otherwise no housekeeping runs. The three run one after another on this thread,
                // between a start event and an end event.
                if (m_Housekeeper != null && m_EventLogHousekeeper != null && m_CalibLogHousekeeper != null && !ReadOnly)
                {
                    if (m_AlarmEventMgrs != null)
                        m_AlarmEventMgrs.RaiseEvent(null, null, null, 50014, null);

                    bool bBool = m_Housekeeper.AdhocHouseKeepingSession();
                    bool bBool2 = m_EventLogHousekeeper.AdhocHouseKeepingSession();
                    bool bBool3 = m_CalibLogHousekeeper.AdhocHouseKeepingSession();

                    if (m_AlarmEventMgrs != null)
                        m_AlarmEventMgrs.RaiseEvent(null, null, null, 50015, null);
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e);
            }

            // The completion delegate fires even when the run was skipped or threw, so subscribers
            // always hear back; it does not tell them whether housekeeping succeeded.
            if (m_AdhocHouseKeepingSessionCompleteDelegate != null && m_AdhocHouseKeepingSessionCompleteDelegate.SubscriberCount > 0)
            {
                m_AdhocHouseKeepingSessionCompleteDelegate.Fire(this, new EventArgs());
            }
        }

        /// <summary>
        /// Subscribe to save request on job settings modification.
        /// </summary>
        /// <param name="JobSaveRequestDelegate"></param>
        public virtual void SubscribeToJobUpdateRequest(Generic.DataTypes.Primitives.BaseSuperDelegate JobSaveRequestDelegate)
        {
            // A null delegate is ignored. This method and SubscribeToJobUpdateSaveRequest both add
            // to m_JobUpdateEventDelegate, so either one works.
            if (JobSaveRequestDelegate != null)
            {
                m_JobUpdateEventDelegate.SubscribeTo(JobSaveRequestDelegate);
            }
        }

        /// <summary>
        /// Unsubscribe to save request on job settings modification.
        /// </summary>
        /// <param name="JobSaveRequestDelegate"></param>
        public virtual void UnSubscribeToJobUpdateRequest(Generic.DataTypes.Primitives.BaseSuperDelegate JobSaveRequestDelegate)
        {
            if (JobSaveRequestDelegate != null)
            {
                m_JobUpdateEventDelegate.UnSubscribeTo(JobSaveRequestDelegate);
            }
        }

        /// <summary>
        /// Subscribe to save request on current log details statistics modification.
        /// </summary>
        /// <param name="ActiveLogStatsDelegate"></param>
        public virtual void SubscribeToActiveLogStatsRequest(Generic.DataTypes.Primitives.BaseSuperDelegate ActiveLogStatsDelegate)
        {
            if (ActiveLogStatsDelegate != null)
            {
                // The subscriber count is read before adding, so the timer starts only on the
                // first subscription and later subscriptions do not restart it.
                int count = m_ActiveLogStatsUpdateEventDelegate.SubscriberCount;

                m_ActiveLogStatsUpdateEventDelegate.SubscribeTo(ActiveLogStatsDelegate);

                if (count == 0)
                    m_ActiveLogStatsUpdateTimer.Start();
            }
        }

        /// <summary>
        /// Unsubscribe to save request on current log details statistics modification.
        /// </summary>
        /// <param name="ActiveLogStatsDelegate"></param>
        public virtual void UnSubscribeToActiveLogStatsRequest(Generic.DataTypes.Primitives.BaseSuperDelegate ActiveLogStatsDelegate)
        {
            if (ActiveLogStatsDelegate != null)
            {
                // The timer stops once the last subscriber leaves, so no statistics are polled
                // while nobody is listening.
                m_ActiveLogStatsUpdateEventDelegate.UnSubscribeTo(ActiveLogStatsDelegate);

                if (m_ActiveLogStatsUpdateEventDelegate.SubscriberCount == 0)
                    m_ActiveLogStatsUpdateTimer.Stop();
            }
        }


        // /////////////////////////////////////////////////////////////////////////
        // Interface - ILoggerAdmin
        // /////////////////////////////////////////////////////////////////////////
        public virtual bool DataRepositorySupports(Repository.RepositoryOptions option)
        {
            // This is a bitwise test: it returns true if the requested option shares any flag with
            // the data repository's options. With SqlServer (Backup | Restore | Create), asking
            // for Restore gives true and WriteOnly gives false. Csv has None, so every query on it
            // returns false.
            if ((m_DataRepositoryOptions & option) != Repository.RepositoryOptions.None)
                return true;

            return false;
        }

        // /////////////////////////////////////////////////////////////////////////
        // Interface - IArchive
        // /////////////////////////////////////////////////////////////////////////
        public virtual IArchive GetArchive()
        {
            // The logger admin serves as its own archive.
            return this;
        }

        public string ArchiveName
        {
            get
            {
                // This name is the root element name when saving, and the name LoadFromXML checks
                // to recognise its own document.
                return Helpers.ComponentNames.LoggerAdminName;
            }
        }

        /// <summary>
        /// Save the logger settings in Xml format, to be persisted in the job field.
        /// </summary>
        /// <returns>The Xml settings.</returns>
        public virtual string SaveToXML()
        {
            // On a save-as, New() runs first under the job name set by JobSaveAsStart. The
            // document is one element named ArchiveName with four attributes, a
            // MonitoredDiskDrives child filled by the monitors and a HouseKeeping child filled by
            // the data housekeeper. Each part has its own try, so a failure in one part still
            // saves the rest.
            if (m_bSaveAs)
                New();

            // Create an XML document
            XmlDocument xmlDoc = new XmlDocument();

            // Add the root element
            XmlElement xmlEle = xmlDoc.CreateElement(ArchiveName);

            // Add to Xml document
            xmlDoc.AppendChild(xmlEle);

            // Save the settings
            try
            {
                // Attributes are written as strings: the repository type by enum name, and the
                // server, job name and job folder as they stand.
                Helpers.XMLHelper.SaveAttribute(ref xmlDoc, ref xmlEle, "RepositoryType", m_eRepositoryType.ToString());
                Helpers.XMLHelper.SaveAttribute(ref xmlDoc, ref xmlEle, "Server", m_Server);
                Helpers.XMLHelper.SaveAttribute(ref xmlDoc, ref xmlEle, "JobName", m_JobName);
                Helpers.XMLHelper.SaveAttribute(ref xmlDoc, ref xmlEle, "JobFolder", m_JobFolder);
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[HK] Unexpected exception thrown when saving Logger Admin job data.", 51676);
            }

            try
            {
                // Create an xml element for the monitored disk drives
                XmlElement xmlChildEle = xmlDoc.CreateElement("MonitoredDiskDrives");

                // Append the monitor settings
                xmlEle.AppendChild(xmlChildEle);
                // The child element is appended before Save runs, so if Save throws, an empty
                // MonitoredDiskDrives element is still written.
                m_Monitors.Save(ref xmlDoc, ref xmlChildEle);
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[HK] Unexpected exception thrown when saving Logger Admin job data.", 51677);
            }

            try
            {
                // Create an xml element for the housekeeping
                XmlElement xmlChildEle = xmlDoc.CreateElement("HouseKeeping");

                // Append the housekeeping settings
                xmlEle.AppendChild(xmlChildEle);
                // Only the data housekeeper's settings are written here.
                m_Housekeeper.Save(ref xmlDoc, ref xmlChildEle);
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[HK] Unexpected exception thrown when saving Logger Admin job data.", 51678);
            }

            // LoadFromXML later receives this string, and it reads only the JobName attribute back
            // from it.
            return xmlDoc.InnerXml;
        }

        /// <summary>
        /// Loads the logger settings from the Xml document that were previously saved in the
        /// job field.
        /// </summary>
        /// <param name="XmlStr">The job field to read.</param>
        public virtual void LoadFromXML(string XmlStr)
        {
            // Restores the logger for a loaded job, but only from a document whose root matches
            // ArchiveName. In order, it creates the disk monitors, starts the housekeeping timers,
            // adds log monitors for each active store, checks the active data store's existence
            // and schema version, forces new stores where needed, and purges orphaned De Novo
            // databases. Write steps are skipped when ReadOnly is set; the disk monitors and the
            // purge run regardless.
            try
            {
                // Reconstitutes from an xmlstr
                XmlDocument xmlDoc = new XmlDocument();

                // LoadXml throws on empty or malformed input. That, and any later failure, is
                // caught at the end, and whatever had been set up by then stays in place.
                xmlDoc.LoadXml(XmlStr);

                // Is this our config XML?
                if (xmlDoc.DocumentElement.Name == ArchiveName)
                {
                    // Prevent faulty import of a live job.
                    string strJobName = Helpers.XMLHelper.LoadAttribute(xmlDoc.DocumentElement, "JobName", "!");
                    // The saved job name is used only when no name is set yet and the attribute is
                    // present. "!" is the default passed to LoadAttribute for a missing attribute.
                    // A name set by JobStartLoading always wins over the one in the file.
                    if (string.IsNullOrEmpty(m_JobName) && !string.IsNullOrEmpty(strJobName) && strJobName.CompareTo("!") != 0)
                    {
                        m_JobName = strJobName;
                        Helpers.WindowsEvent.Log("[LOG]:[LA] LoadFromXml with blank JobName.", 51786);
                    }

                    // Create System Drive and Job Drive disk monitor according to job defaults.
                    m_Monitors.CreateSystemDiskMonitor((int)m_DiskSpaceMonitorCheckPeriodDefault.TotalSeconds, m_DiskSpaceMonitorMinimumThresholdDefault, m_DiskSpaceMonitorWarningThresholdDefault, m_DiskSpaceMonitorCriticalThresholdDefault, DiskSpaceEventHandler);
                    // Disk monitors are made for the system drive and for the job folder's drive
                    // with the same defaults. The check period is passed in whole seconds, so
                    // 00:01:00 becomes 60.
                    m_Monitors.CreateDiskMonitor(JobFolderDrive, (int)m_DiskSpaceMonitorCheckPeriodDefault.TotalSeconds, m_DiskSpaceMonitorMinimumThresholdDefault, m_DiskSpaceMonitorWarningThresholdDefault, m_DiskSpaceMonitorCriticalThresholdDefault, DiskSpaceEventHandler);

                    if (!ReadOnly)
                    {
                        // Housekeeping timers start only for a writable logger.
                        m_Housekeeper.StartHouseKeeperTimer();
                        m_EventLogHousekeeper.StartHouseKeeperTimer();
                        m_CalibLogHousekeeper.StartHouseKeeperTimer();
                    }

                    // Each active store gets a monitor here. The event and calibration monitors
                    // below use fixed values: the event log switches on Size at 5 MB with 10 MB
                    // enforced, and calibration switches on Time with a 24-hour period, 1 MB and 2
                    // MB.
                    IRepositoryDetails dataActiveRepo = LoggerRepositoryInterface.GetActiveRepository(Repository.eLogType.eDataLog);

                    if (dataActiveRepo != null)
                    {
                        // Create a file monitor for the data repository
                        if (m_Monitors != null && !ReadOnly)
                            m_Monitors.CreateLogMonitor(dataActiveRepo, m_LogMonitorCheckPeriodDefault, m_LogMonitorMethodDefault, m_LogMonitorPeriodDefault, m_LogMonitorSizeDefault, m_LogMonitorEnforcedSizeDefault, MonitoredRepositoryHandler);
                    }

                    IRepositoryDetails eventActiveRepo = LoggerRepositoryInterface.GetActiveRepository(Repository.eLogType.eEventLog);

                    if (eventActiveRepo != null)
                    {
                        // Create a file monitor for the event repository
                        if (m_Monitors != null && !ReadOnly)
                            m_Monitors.CreateLogMonitor(eventActiveRepo, m_LogMonitorCheckPeriodDefault, eAutoSwitchMethod.Size, new TimeSpan(24, 0, 0), 5 * nMB, 10 * nMB, MonitoredRepositoryHandler);
                    }

                    IRepositoryDetails calibActiveRepo = LoggerRepositoryInterface.GetActiveRepository(Repository.eLogType.eCalEventLog);

                    if (calibActiveRepo != null)
                    {
                        // Create a file monitor for the calibration repository
                        if (m_Monitors != null && !ReadOnly)
                            m_Monitors.CreateLogMonitor(calibActiveRepo, new TimeSpan(1, 0, 0), eAutoSwitchMethod.Time, new TimeSpan(24, 0, 0), nMB, 2 * nMB, MonitoredRepositoryHandler);
                    }

                    // Test the repository version and serialise an update or update into repository.
                    bool bVersionResult = true;
                    // bVersionResult stays true unless an existing data store reports a schema
                    // version different from m_SchemaVersion; a store with no version passes.
                    bool bRepositoryExists = false;

                    // Perform stats on the repository
                    if (dataActiveRepo != null)
                    {
                        RepositoryAdmin ra = new RepositoryAdmin(this.RepositoryType);

                        if (ra != null)
                        {
                            bRepositoryExists = ra.RepositoryExists(dataActiveRepo);

                            if (bRepositoryExists)
                            {
                                // The version is read into dataActiveRepo by ref, and only for a
                                // store that exists on the server.
                                ra.GetRepositoryVersion(ref dataActiveRepo);

                                // If this is old it can be destroyed in the call below.
                                if (dataActiveRepo.Version != null && dataActiveRepo.Version.SchemaVersion != m_SchemaVersion.SchemaVersion)
                                    bVersionResult = false;
                            }
                        }
                    }

                    // && binds tighter than ||, so this reads: not read-only, and either there is
                    // no active data store, it is missing, or its version differs.
                    if (dataActiveRepo == null && !ReadOnly || !bRepositoryExists && !ReadOnly || !bVersionResult && !ReadOnly)
                    {
                        int iAlarmEventID = 50045;

                        List<string> lParams = null;

                        // The event ID follows the first matching cause. An active store missing
                        // from the server carries its name; a version mismatch carries both
                        // versions; no active store at all uses the default ID with no parameters.
                        if (!bRepositoryExists && dataActiveRepo != null)
                        {
                            iAlarmEventID = 50052;
                            lParams = new List<string>();
                            lParams.Add(dataActiveRepo.Name);
                        }
                        else if (!bVersionResult)
                        {
                            iAlarmEventID = 50048;
                            lParams = new List<string>();
                            lParams.Add(dataActiveRepo.Version.SchemaVersion);
                            lParams.Add(m_SchemaVersion.SchemaVersion);
                        }

                        if (m_AlarmEventMgrs != null)
                        {
                            m_AlarmEventMgrs.RaiseEvent(null, null, null, iAlarmEventID, lParams);
                        }

                        // Force creation of new repository to fix version issue.
                        if (m_LogCreatedEvent.WaitOne(1))
                        {
                            // This is the same create-then-wait pattern as
                            // CreateAndSwitchToNewRepository: it is skipped if a creation is
                            // already running, and the switch waits up to 60 seconds for the
                            // worker.
                            CreateNewRepository();

                            if (m_LogCreatedEvent.WaitOne(60000))
                            {
                                SwitchToNewRepository();
                            }
                        }
                    }

                    // A missing event or calibration store is reported and replaced at once by a
                    // new CSV store.
                    if (eventActiveRepo == null && !ReadOnly)
                    {
                        int iAlarmEventID = 50046;

                        if (m_AlarmEventMgrs != null)
                        {
                            m_AlarmEventMgrs.RaiseEvent(null, null, null, iAlarmEventID, null);
                        }

                        CreateNewCsvRepository(Repository.eLogType.eEventLog);
                    }

                    if (calibActiveRepo == null && !ReadOnly)
                    {
                        int iAlarmEventID = 50047;

                        if (m_AlarmEventMgrs != null)
                        {
                            m_AlarmEventMgrs.RaiseEvent(null, null, null, iAlarmEventID, null);
                        }

                        CreateNewCsvRepository(Repository.eLogType.eCalEventLog);
                    }

                    // Purge the orphaned De Novo databases.
                    string strPwd = m_Password;

                    // The purge uses the system administration password when the connection type
                    // is Custom, which InitialiseDefaultSettings selects whenever that password is
                    // configured, and the normal password otherwise.
                    if (m_eConnectionStringType == Repository.eConnectionStringType.eSysAdminConnection)
                        strPwd = m_SysAdminPwd;

                    m_Housekeeper.CleanUpOrphanedDeNovoDatabases(m_Server, m_eConnectionStringType, m_User, strPwd, m_JobName, m_SysAdminPwd, m_eRepositoryType);
                }
            }
            catch (Exception ex)
            {
                // Although no job file will crash us here, its often useful for debugging.
                Helpers.WindowsEvent.Log(ex, "[LOG]:[LA] Unexpected exception thrown when loading xml job file.", 51151);
            }
        }

        /// <summary>
        /// Updates the logger settings from the Xml document that were previously saved in the
        /// job field without recreating the components.
        /// </summary>
        /// <param name="XmlStr">The job field to read.</param>
        public virtual void UpdateFromXML(string XmlStr)
        {
        }

        /// <summary>
        /// Creates, or re-initialise, the current Job Logger Admin document to the default settings.
        /// </summary>
        /// <param name="sXMLInstallationData"></param>
        public virtual void New(string sXMLInstallationData)
        {
            // The installation data is ignored, and the same defaults as New() apply.
            New();
        }

        public virtual void New()
        {
            // Set the defaults
            IRepositoryDetails dataActiveRepo = LoggerRepositoryInterface.GetActiveRepository(Repository.eLogType.eDataLog);

            // Reapplies the defaults to whatever stores are active: log monitors with the values
            // LoadFromXML uses, the two disk monitors, an orphan purge using the active data
            // store's own credentials, and restarted housekeeping timers. SaveToXML calls this
            // first on a save-as.
            if (m_Monitors != null)
                m_Monitors.CreateLogMonitor(dataActiveRepo, m_LogMonitorCheckPeriodDefault, m_LogMonitorMethodDefault, m_LogMonitorPeriodDefault, m_LogMonitorSizeDefault, m_LogMonitorEnforcedSizeDefault, MonitoredRepositoryHandler);

            // Create a file monitor for the event repository
            IRepositoryDetails eventActiveRepo = LoggerRepositoryInterface.GetActiveRepository(Repository.eLogType.eEventLog);

            if (m_Monitors != null)
                m_Monitors.CreateLogMonitor(eventActiveRepo, m_LogMonitorCheckPeriodDefault, eAutoSwitchMethod.Size, new TimeSpan(24, 0, 0), 5 * nMB, 10 * nMB, MonitoredRepositoryHandler);

            IRepositoryDetails calibActiveRepo = LoggerRepositoryInterface.GetActiveRepository(Repository.eLogType.eCalEventLog);

            if (m_Monitors != null)
                m_Monitors.CreateLogMonitor(calibActiveRepo, new TimeSpan(1, 0, 0), eAutoSwitchMethod.Time, new TimeSpan(24, 0, 0), nMB, 2 * nMB, MonitoredRepositoryHandler);

            if (m_Monitors != null)
            {
                m_Monitors.CreateSystemDiskMonitor((int)m_DiskSpaceMonitorCheckPeriodDefault.TotalSeconds, m_DiskSpaceMonitorMinimumThresholdDefault, m_DiskSpaceMonitorWarningThresholdDefault, m_DiskSpaceMonitorCriticalThresholdDefault, DiskSpaceEventHandler);
                m_Monitors.CreateDiskMonitor(JobFolderDrive, (int)m_DiskSpaceMonitorCheckPeriodDefault.TotalSeconds, m_DiskSpaceMonitorMinimumThresholdDefault, m_DiskSpaceMonitorWarningThresholdDefault, m_DiskSpaceMonitorCriticalThresholdDefault, DiskSpaceEventHandler);
            }

            if (m_Housekeeper != null)
            {
                m_Housekeeper.CleanUpOrphanedDeNovoDatabases(dataActiveRepo.Server, dataActiveRepo.eConnectionType, dataActiveRepo.User, dataActiveRepo.Password, dataActiveRepo.JobName, m_SysAdminPwd, m_eRepositoryType);
            }

            // Restart the housekeeping timers
            try
            {
                // The timer starts are wrapped in a try, so a failure is logged instead of being
                // thrown to the caller.
                m_Housekeeper.StartHouseKeeperTimer();
                m_EventLogHousekeeper.StartHouseKeeperTimer();
                m_CalibLogHousekeeper.StartHouseKeeperTimer();
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when creating new job.", 59152);
            }
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public virtual void Close()
        {
            // Tears down what LoadFromXML and New set up: the monitors are removed, all three
            // housekeeping timers are stopped, and a held creation-failure alarm is cleared. The
            // stats timer is not touched here; it stops with its last subscriber or in the
            // finalizer.
            if (m_Monitors != null)
            {
                m_Monitors.RemoveMonitors();
            }
            if (m_Housekeeper != null)
            {
                m_Housekeeper.StopHouseKeeperTimer();
            }
            if (m_EventLogHousekeeper != null)
            {
                m_EventLogHousekeeper.StopHouseKeeperTimer();
            }
            if (m_CalibLogHousekeeper != null)
            {
                m_CalibLogHousekeeper.StopHouseKeeperTimer();
            }

            if (m_NewRepositoryErrorAlarm != null)
                ClearNewRepositoryAlarm();
        }

        /// <summary>
        /// Gets the template data, in string format, regarding this archive.
        /// </summary>
        public virtual string GetTemplateData()
        {
            // Builds a root element named ArchiveName with an empty Version attribute, shaped like
            // <Name Version="" /> for a root named Name. Returns an empty string if that fails.
            string Retval = string.Empty;

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlElement ComEle = xmlDoc.CreateElement(ArchiveName);

                xmlDoc.AppendChild(ComEle);
                XmlAttribute xmlAttrib = xmlDoc.CreateAttribute("Version");
                xmlAttrib.Value = "";
                ComEle.Attributes.Append(xmlAttrib);

                Retval = xmlDoc.InnerXml;
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when getting template data.", 59153);
            }

            return Retval;
        }

        /// <summary>
        /// Configures this archive to be a template.
        /// </summary>
        /// <param name="bTemplate">Indicates whether this archive
        /// should be configured as a template.</param>
        public virtual void SetAsTemplate(bool bTemplate)
        {
        }

        /// <summary>
        /// Queries whether the specified template archive contains any
        /// data that should be used to configure the reference.
        /// </summary>
        /// <returns>True if the archive contains template data, otherwise false.</returns>
        public virtual bool ContainsTemplateData()
        {
            return false;
        }

        /// <summary>
        /// Gets called by JFM when its about to load and old or jobinit its about
        /// to load a new job/jobinit
        /// </summary>
        /// <param name="sJobName"></param>
        public virtual void JobStartLoading(string sJobName)
        {
            // Opens a job file manager session. From now until JobFinishLoading, save requests are
            // deferred. The job name is set here, so a later LoadFromXML keeps it rather than
            // taking the one in the file.
            m_bSaveAs = false;
            m_bJobFileMgrActive = true;

            m_JobName = sJobName;
        }

        /// <summary>
        /// Gets called by JFM when it has finished loading a new job/jobinit
        /// </summary>
        /// <param name="sJobName"></param>
        public virtual void JobFinishLoading(string sJobName)
        {
            // allow an update of yourself - do not update if that is just what happened on loaded "New"
            m_bJobFileMgrActive = false;

            // Closing the session flushes at most one deferred save: if any request arrived during
            // loading, one event is raised and the update delegate fires once. The flag is then
            // cleared, even when nobody was subscribed.
            if (m_bJobSaveRequested)
            {
                if (m_JobUpdateEventDelegate.SubscriberCount > 0)
                {
                    if (m_AlarmEventMgrs != null)
                        m_AlarmEventMgrs.RaiseEvent(null, null, null, 50068, null);

                    m_JobUpdateEventDelegate.Fire(this, new EventArgs());
                }

                m_bJobSaveRequested = false;
            }
        }

        /// <summary>
        /// Starts a new job from a job that was previously saved.
        /// </summary>
        /// <param name="sJobName">The job name being started.</param>
        public virtual void NewJobStartLoading(string sJobName)
        {
            // Sets up the same deferral as JobStartLoading, using the new job's name.
            m_bSaveAs = false;
            m_JobName = sJobName;

            m_bJobFileMgrActive = true;
        }

        /// <summary>
        /// Finishes the creation of a job from the file manager loading a job.
        /// </summary>
        /// <param name="sJobName">The job name being created.</param>
        public virtual void NewJobFinishLoading(string sJobName)
        {
            // allow an update of yourself - do not update if that is just what happened on loaded "New"
            m_bJobFileMgrActive = false;

            // Performs the same single flush as JobFinishLoading, with its own event ID.
            if (m_bJobSaveRequested)
            {
                if (m_JobUpdateEventDelegate.SubscriberCount > 0)
                {
                    if (m_AlarmEventMgrs != null)
                        m_AlarmEventMgrs.RaiseEvent(null, null, null, 50069, null);

                    m_JobUpdateEventDelegate.Fire(this, new EventArgs());
                }

                m_bJobSaveRequested = false;
            }
        }

        /// <summary>
        /// SaveAs implied
        /// </summary>
        public virtual void JobSaveAsStart(string sJobName)
        {
            // Marks a save-as: the next SaveToXML runs New() first under the new job name, and
            // save requests are deferred until JobSaveAsFinish.
            m_bSaveAs = true;
            m_JobName = sJobName;

            m_bJobFileMgrActive = true;
        }

        /// <summary>
        /// SaveAs implied
        /// </summary>
        public virtual void JobSaveAsFinish(string sJobName)
        {
            // Save-as is cleared before the flush, so any SaveToXML that follows no longer calls
            // New().
            m_bSaveAs = false;

            // allow an update of yourself - do not update if that is just what happened on loaded "New"
            m_bJobFileMgrActive = false;

            if (m_bJobSaveRequested)
            {
                if (m_JobUpdateEventDelegate.SubscriberCount > 0)
                {
                    if (m_AlarmEventMgrs != null)
                        m_AlarmEventMgrs.RaiseEvent(null, null, null, 50070, null);

                    m_JobUpdateEventDelegate.Fire(this, new EventArgs());
                }

                m_bJobSaveRequested = false;
            }
        }

        /// <summary>
        /// This adds to the same delegate as SubscribeToJobUpdateRequest.
        /// </summary>
        public virtual void SubscribeToJobUpdateSaveRequest(Generic.DataTypes.Primitives.BaseSuperDelegate JobSaveRequestDelegate)
        {
            if (JobSaveRequestDelegate != null)
            {
                m_JobUpdateEventDelegate.SubscribeTo(JobSaveRequestDelegate);
            }
        }

        public virtual void UnSubscribeToJobUpdateSaveRequest(Generic.DataTypes.Primitives.BaseSuperDelegate JobSaveRequestDelegate)
        {
            if (JobSaveRequestDelegate != null)
            {
                m_JobUpdateEventDelegate.UnSubscribeTo(JobSaveRequestDelegate);
            }
        }

        private Repository.eRepositoryType RepositoryTypeFromString(string Str)
        {
            // Parses the enum name without regard to case, so "sqlserver" and "SqlServer" both
            // work. An unknown or null string is logged and gives SqlServer.
            Repository.eRepositoryType eRepo = Repository.eRepositoryType.SQLServer;

            try
            {
                eRepo = (Repository.eRepositoryType)Enum.Parse(typeof(Repository.eRepositoryType), Str, true);
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when getting repository type from string.", 51152);
            }

            return eRepo;
        }

        // /////////////////////////////////////////////////////////////////////////
        // Properties
        // /////////////////////////////////////////////////////////////////////////
        public string Server
        {
            get
            {
                return m_Server;
            }
        }

        public string JobName
        {
            get
            {
                return m_JobName;
            }

            set
            {
                m_JobName = value;
            }
        }

        public string JobFolder
        {
            get
            {
                return m_JobFolder;
            }

            set
            {
                m_JobFolder = value;
            }
        }

        /// <summary>
        /// This is the drive string given to the job-drive disk monitor, such as D: or \\Srv;
        /// InitialiseDefaultSettings sets it from the job folder.
        /// </summary>
        public string JobFolderDrive
        {
            get
            {
                return m_JobFolderDrive;
            }

            set
            {
                m_JobFolderDrive = value;
            }
        }

        public Repository.eRepositoryType RepositoryType
        {
            get
            {
                return m_eRepositoryType;
            }

            set
            {
                m_eRepositoryType = value;

                // Setting the type also sets the options that DataRepositorySupports reports: Csv
                // and unknown types support nothing, SnakeDb supports only WriteOnly, and
                // SqlServer supports Backup, Restore and Create. Assign through the property, not
                // the field, so the two stay in step.
                if (value == Repository.eRepositoryType.Csv)
                {
                    m_DataRepositoryOptions = Repository.RepositoryOptions.None;
                }
                else if (value == Repository.eRepositoryType.SQLite)
                {
                    m_DataRepositoryOptions = Repository.RepositoryOptions.fSql;
                }
                else if (value == Repository.eRepositoryType.SQLServer)
                {
                    m_DataRepositoryOptions = Repository.RepositoryOptions.fSql | Repository.RepositoryOptions.fStoredProcedures | Repository.RepositoryOptions.fXPath;
                }
                else
                {
                    m_DataRepositoryOptions = Repository.RepositoryOptions.None;
                }
            }
        }

        public ILogger LoggerInterface
        {
            get
            {
                return m_ILogger;
            }

            set
            {
                m_ILogger = value;
            }
        }

        /// <summary>
        /// The constructor also fills this from the logger. Assigning it here does not touch the
        /// housekeepers, which were given the logger itself.
        /// </summary>
        public Repository.ILoggerRepository LoggerRepositoryInterface
        {
            get
            {
                return m_ILoggerRepository;
            }

            set
            {
                m_ILoggerRepository = value;
            }
        }

        public IAlarmsAndEvents LoggerAlarmAndEvents
        {
            set
            {
                // This property is write-only. The same alarms manager is passed on to the
                // monitors and all three housekeepers. Until it is set, every RaiseEvent and
                // RaiseAlarm call in this class is skipped by its null check.
                m_AlarmEventMgrs = value;

                if (m_Monitors != null)
                {
                    m_Monitors.LoggerAlarmAndEvents = value;
                }

                if (m_Housekeeper != null)
                {
                    m_Housekeeper.LoggerAlarmAndEvents = value;
                }

                if (m_EventLogHousekeeper != null)
                {
                    m_EventLogHousekeeper.LoggerAlarmAndEvents = value;
                }
                if (m_CalibLogHousekeeper != null)
                {
                    m_CalibLogHousekeeper.LoggerAlarmAndEvents = value;
                }
            }
        }


        /// <summary>
        /// ReadOnly is checked by StartLogging, StartMonitors, monitor creation, the ad hoc
        /// housekeeping run and the repair steps in LoadFromXML. Changing it later does not stop
        /// monitors or timers that are already running.
        /// </summary>
        public bool ReadOnly { get { return m_bReadOnly; } set { m_bReadOnly = value; } }

        /// <summary>
        /// FullLoad is only stored here; nothing in this class reads it.
        /// </summary>
        public bool FullLoad { get { return m_bFullLoad; } set { m_bFullLoad = value; } }

        /// <summary>
        /// Each Setting* setter stores the value and writes it to the Logger section of the
        /// application settings, with TimeSpans as ticks and enums by name. The live *Default
        /// values and running monitors are not changed; InitialiseDefaultSettings reads the stored
        /// value at the next construction.
        /// </summary>
        public string SettingServerName { get { return m_SettingServerName; } set { ApplicationSettings.ApplicationSerializer asc = ApplicationSettings.ApplicationSerializer.Open(false); m_SettingServerName = value; if (asc != null) asc.SaveSettingsData("Logger", "Server", value); } }
        /// <summary>
        /// Saved as ticks, so 30 seconds is written as 300000000.
        /// </summary>
        public TimeSpan SettingLMCheckPeriod { get { return m_SettingLMCheckPeriod; } set { ApplicationSettings.ApplicationSerializer asc = ApplicationSettings.ApplicationSerializer.Open(false); m_SettingLMCheckPeriod = value; if (asc != null) asc.SaveSettingsData("Logger", "LogMonitor:CheckPeriod", value.Ticks.ToString()); } }
        /// <summary>
        /// Saved by enum name, the form that InitialiseDefaultSettings passes to
        /// Helpers.EnumSupport.TryParse.
        /// </summary>
        public eAutoSwitchMethod SettingLMMethod { get { return m_SettingLMMethod; } set { ApplicationSettings.ApplicationSerializer asc = ApplicationSettings.ApplicationSerializer.Open(false); m_SettingLMMethod = value; if (asc != null) asc.SaveSettingsData("Logger", "LogMonitor:Method", value.ToString()); } }
        public TimeSpan SettingLMPeriod { get { return m_SettingLMPeriod; } set { ApplicationSettings.ApplicationSerializer asc = ApplicationSettings.ApplicationSerializer.Open(false); m_SettingLMPeriod = value; if (asc != null) asc.SaveSettingsData("Logger", "LogMonitor:Period", value.Ticks.ToString()); } }
        public long SettingLMSize { get { return m_SettingLMSize; } set { ApplicationSettings.ApplicationSerializer asc = ApplicationSettings.ApplicationSerializer.Open(false); m_SettingLMSize = value; if (asc != null) asc.SaveSettingsData("Logger", "LogMonitor:Size", value.ToString()); } }
        public long SettingLMMaxSize { get { return m_SettingLMMaxSize; } set { ApplicationSettings.ApplicationSerializer asc = ApplicationSettings.ApplicationSerializer.Open(false); m_SettingLMMaxSize = value; if (asc != null) asc.SaveSettingsData("Logger", "LogMonitor:MaxSize", value.ToString()); } }
        public long SettingLMEnforcedMax { get { return m_SettingLMEnforcedMax; } set { ApplicationSettings.ApplicationSerializer asc = ApplicationSettings.ApplicationSerializer.Open(false); m_SettingLMEnforcedMax = value; if (asc != null) asc.SaveSettingsData("Logger", "LogMonitor:EnforcedMax", value.ToString()); } }

        public TimeSpan SettingDSMCheckPeriod { get { return m_SettingDSMCheckPeriod; } set { ApplicationSettings.ApplicationSerializer asc = ApplicationSettings.ApplicationSerializer.Open(false); m_SettingDSMCheckPeriod = value; if (asc != null) asc.SaveSettingsData("Logger", "DiskSpaceMonitor:CheckPeriod", value.Ticks.ToString()); } }
        public long SettingDSMMinThreshold { get { return m_SettingDSMMinThreshold; } set { ApplicationSettings.ApplicationSerializer asc = ApplicationSettings.ApplicationSerializer.Open(false); m_SettingDSMMinThreshold = value; if (asc != null) asc.SaveSettingsData("Logger", "DiskSpaceMonitor:MinimumThreshold", value.ToString()); } }
        public long SettingDSMWarnThreshold { get { return m_SettingDSMWarnThreshold; } set { ApplicationSettings.ApplicationSerializer asc = ApplicationSettings.ApplicationSerializer.Open(false); m_SettingDSMWarnThreshold = value; if (asc != null) asc.SaveSettingsData("Logger", "DiskSpaceMonitor:WarningThreshold", value.ToString()); } }
        public long SettingDSMCritThreshold { get { return m_SettingDSMCritThreshold; } set { ApplicationSettings.ApplicationSerializer asc = ApplicationSettings.ApplicationSerializer.Open(false); m_SettingDSMCritThreshold = value; if (asc != null) asc.SaveSettingsData("Logger", "DiskSpaceMonitor:CriticalThreshold", value.ToString()); } }

        public TimeSpan SettingHKCheckPeriod { get { return m_SettingHKCheckPeriod; } set { ApplicationSettings.ApplicationSerializer asc = ApplicationSettings.ApplicationSerializer.Open(false); m_SettingHKCheckPeriod = value; if (asc != null) asc.SaveSettingsData("Logger", "HouseKeeping:CheckPeriod", value.Ticks.ToString()); } }
        /// <summary>
        /// Written as a decimal string. It is read back with Convert.ToInt16, so it must stay
        /// within 32767.
        /// </summary>
        public int SettingHKLogNum { get { return m_SettingHKLogNum; } set { ApplicationSettings.ApplicationSerializer asc = ApplicationSettings.ApplicationSerializer.Open(false); m_SettingHKLogNum = value; if (asc != null) asc.SaveSettingsData("Logger", "HouseKeeping:Number", value.ToString()); } }
        public int SettingHKLogNumOffline { get { return m_SettingHKLogNumOffline; } set { ApplicationSettings.ApplicationSerializer asc = ApplicationSettings.ApplicationSerializer.Open(false); m_SettingHKLogNumOffline = value; if (asc != null) asc.SaveSettingsData("Logger", "HouseKeeping:NumberOffline", value.ToString()); } }
        public eHouseKeepingMethod SettingHKMethod { get { return m_SettingHKMethod; } set { ApplicationSettings.ApplicationSerializer asc = ApplicationSettings.ApplicationSerializer.Open(false); m_SettingHKMethod = value; if (asc != null) asc.SaveSettingsData("Logger", "HouseKeeping:Method", value.ToString()); } }
        public TimeSpan SettingHKLifespan { get { return m_SettingHKLifespan; } set { ApplicationSettings.ApplicationSerializer asc = ApplicationSettings.ApplicationSerializer.Open(false); m_SettingHKLifespan = value; if (asc != null) asc.SaveSettingsData("Logger", "HouseKeeping:Lifespan", value.Ticks.ToString()); } }
        public TimeSpan SettingHKLifespanOffline { get { return m_SettingHKLifespanOffline; } set { ApplicationSettings.ApplicationSerializer asc = ApplicationSettings.ApplicationSerializer.Open(false); m_SettingHKLifespanOffline = value; if (asc != null) asc.SaveSettingsData("Logger", "HouseKeeping:LifespanOffline", value.Ticks.ToString()); } }


        // /////////////////////////////////////////////////////////////////////////
        // Alarms and events management
        // /////////////////////////////////////////////////////////////////////////
        private void RaiseNewRepositoryAlarm(Repository.IRepositoryDetails repository)
        {
            // Raises one critical alarm for a failed store creation, carrying the store name and
            // connection string, and keeps its handle so the alarm can be cleared. While a handle
            // is held, further failures raise nothing new.
            try
            {
                // Raise the alarm if it doesn't already exist
                if (m_AlarmEventMgrs != null && m_NewRepositoryErrorAlarm == null)
                {
                    int id = 5006;

                    List<string> lParams = new List<string>();
                    lParams.Add(repository.Name);
                    lParams.Add(repository.ConnectionString);

                    m_NewRepositoryErrorAlarm = m_AlarmEventMgrs.RaiseAlarm(
                        null,
                        null,
                        null,
                        AlarmModel.eSeverity.Critical,
                        id,
                        lParams);
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when raising new repository alarm.", 51153);
            }
        }

        private void ClearNewRepositoryAlarm()
        {
            try
            {
                if (m_AlarmEventMgrs != null && m_NewRepositoryErrorAlarm != null)
                {
                    // Clearing releases the handle, so the next failure can raise a fresh alarm.
                    m_AlarmEventMgrs.ClearAlarm(m_NewRepositoryErrorAlarm, null, 0);
                    m_NewRepositoryErrorAlarm = null;
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when clearing new repository alarm.", 51154);
            }
        }

        private void RaiseStoppedLoggingAlarm(string sDrive)
        {
            try
            {
                // Raise the alarm if it doesn't already exist
                if (m_AlarmEventMgrs != null && m_StoppedLoggingAlarm == null)
                {
                    // The disk-full alarm follows the same pattern, keyed to the drive that
                    // crossed the critical threshold. A second drive going critical while one
                    // alarm is held raises nothing new.
                    int id = 5011;

                    List<string> lParams = new List<string>();
                    lParams.Add(sDrive);

                    m_StoppedLoggingAlarm = m_AlarmEventMgrs.RaiseAlarm(
                        null,
                        null,
                        null,
                        AlarmModel.eSeverity.Critical,
                        id,
                        lParams);
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when raising new repository alarm.", 51153);
            }
        }

        private void ClearStoppedLoggingAlarm()
        {
            try
            {
                if (m_AlarmEventMgrs != null && m_StoppedLoggingAlarm != null)
                {
                    m_AlarmEventMgrs.ClearAlarm(m_StoppedLoggingAlarm, null, 0);
                    m_StoppedLoggingAlarm = null;
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e, "[LOG]:[LA] Unexpected exception thrown when clearing new repository alarm.", 51154);
            }
        }

        // /////////////////////////////////////////////////////////////////////////
        // Member variables
        // /////////////////////////////////////////////////////////////////////////

        // Logger interfaces
        private ILogger m_ILogger;
        /// <summary>
        /// Taken from the logger in the constructor. Most store operations reach it through the
        /// LoggerRepositoryInterface property.
        /// </summary>
        private Repository.ILoggerRepository m_ILoggerRepository;
        /// <summary>
        /// Null until LoggerAlarmAndEvents is set; every event and alarm raise checks it first.
        /// </summary>
        private IAlarmsAndEvents m_AlarmEventMgrs;
        /// <summary>
        /// Holds the log and disk monitors. It is created in the constructor with the data
        /// housekeeper's event handler.
        /// </summary>
        private Monitors m_Monitors;
        private HouseKeeping m_Housekeeper; // Log file housekeeping scheduler for data log files.
        private HouseKeeping m_EventLogHousekeeper;  // Log file housekeeping scheduler for event log files.
        private HouseKeeping m_CalibLogHousekeeper;  // Log file housekeeping scheduler for calibration event files.
        /// <summary>
        /// Supplies the creation, opening, closing and offline timestamps. CreateNewCsvRepository
        /// alone falls back to UTC now when it is null.
        /// </summary>
        private Time.ITimeProvider m_TimeProvider;

        private bool m_bReadOnly = false;
        private bool m_bFullLoad = false;

        /// <summary>
        /// Set and cleared only by DiskSpaceEventHandler. While it is true, no new data or CSV
        /// store is created.
        /// </summary>
        private bool m_bDiskSpaceCritical;

        // Logger settings
        private Repository.eConnectionStringType m_eConnectionStringType;
        /// <summary>
        /// Connection details come from the application settings or the fallback. Local instances
        /// are written as .\instance. With Custom, the purge and data stores use the system
        /// administration password.
        /// </summary>
        private string m_User;
        private string m_Password;
        private string m_SysAdminPwd;
        private string m_InstanceName;
        private string m_Server;
        private string m_JobName;
        private string m_JobFolder;
        private string m_JobFolderDrive;
        private Repository.eRepositoryType m_eRepositoryType;
        /// <summary>
        /// Kept in step with m_eRepositoryType by the RepositoryType setter.
        /// </summary>
        private Repository.RepositoryOptions m_DataRepositoryOptions;
        /// <summary>
        /// The schema version expected for data stores, read from RepositoryAdmin at construction.
        /// </summary>
        private Repository.IRepositoryVersion m_SchemaVersion;

        // File Manager Events SuperEvent
        SuperDelegate m_JobUpdateEventDelegate = new SuperDelegate("m_JobUpdateEventDelegate");

        /// <summary>
        /// Not serialized with the object. It polls active-store statistics every 10 seconds while
        /// there are subscribers.
        /// </summary>
        [NonSerialized]
        Helpers.NonReEntrantTimer m_ActiveLogStatsUpdateTimer = new Helpers.NonReEntrantTimer();

        /// <summary>
        /// Fired from the stats timer with RepositoryDetailsEventArgs; its subscriber count starts
        /// and stops the timer.
        /// </summary>
        SuperDelegate m_ActiveLogStatsUpdateEventDelegate = new SuperDelegate("m_ActiveLogStatsUpdateEventDelegate");
        SuperDelegate m_AdhocHouseKeepingSessionCompleteDelegate = new SuperDelegate("m_AdhocHouseKeepingSessionCompleteDelegate");

        /// <summary>
        /// Starts signalled. It is reset while a data store is being created and set again by the
        /// worker, so WaitOne(1) tests whether a creation is running and WaitOne(60000) waits for
        /// one to finish.
        /// </summary>
        ManualResetEvent m_LogCreatedEvent = new ManualResetEvent(true);

        // File Manager Events flags
        private bool m_bSaveAs;
        /// <summary>
        /// True between a job file manager start call and its finish call; save requests are held
        /// instead of fired during that time.
        /// </summary>
        private bool m_bJobFileMgrActive;
        /// <summary>
        /// A held save request. However many requests arrive, the finish call fires once and clears
        /// this flag.
        /// </summary>
        private bool m_bJobSaveRequested;

        // Sizes
        private static long nGB = 1024L * 1024L * 1024L;
        /// <summary>
        /// Byte multipliers: nMB is 1,048,576 and nGB is 1,073,741,824.
        /// </summary>
        private static long nMB = 1024L * 1024L;

        // Alarms
        private static UID.DataObjectUID m_NewRepositoryErrorAlarm = null;
        /// <summary>
        /// These alarm handles are static, so one handle of each kind is shared by every instance
        /// in the process; null means no alarm of that kind is currently raised.
        /// </summary>
        private static UID.DataObjectUID m_StoppedLoggingAlarm = null;

        private string m_SettingServerName;

        /// <summary>
        /// Mirrors of the data log, disk and housekeeping settings as read at construction, exposed
        /// through the Setting* properties that write them back.
        /// </summary>
        private TimeSpan m_SettingLMCheckPeriod;    // log monitor check
        private eAutoSwitchMethod m_SettingLMMethod;        // log monitor check
        private TimeSpan m_SettingLMPeriod;         // log monitor property
        private long m_SettingLMSize;           // log Monitor property
        private long m_SettingLMMaxSize;        // log Monitor property
        private long m_SettingLMEnforcedMax;    // log Monitor property
        private TimeSpan m_SettingDSMCheckPeriod;   // disk monitor property
        private long m_SettingDSMMinThreshold;  // disk monitor property
        private long m_SettingDSMWarnThreshold; // disk monitor property
        private long m_SettingDSMCritThreshold; // disk monitor property
        private TimeSpan m_SettingHKCheckPeriod;    // housekeeping check
        private int m_SettingHKLogNum;              // housekeeping property
        private int m_SettingHKLogNumOffline;       // housekeeping property
        private eHouseKeepingMethod m_SettingHKMethod;          // housekeeping property
        private TimeSpan m_SettingHKLifespan;       // housekeeping property
        private TimeSpan m_SettingHKLifespanOffline;    // housekeeping property


        /// <summary>
        /// These are the values actually used to build monitors and housekeepers.
        /// InitialiseDefaultSettings fills them from the settings or the fallback.
        /// </summary>
        private TimeSpan m_LogMonitorCheckPeriodDefault;
        private eAutoSwitchMethod m_LogMonitorMethodDefault;
        private TimeSpan m_LogMonitorPeriodDefault;
        private long m_LogMonitorSizeDefault;
        private long m_LogMonitorEnforcedSizeDefault;
        private long m_LogMonitorMaxSizeDefault;

        private TimeSpan m_DiskSpaceMonitorCheckPeriodDefault;
        private long m_DiskSpaceMonitorMinimumThresholdDefault;
        private long m_DiskSpaceMonitorWarningThresholdDefault;
        private long m_DiskSpaceMonitorCriticalThresholdDefault;

        private TimeSpan m_HouseKeepingCheckPeriodDefault;
        private eHouseKeepingMethod m_HouseKeepingMethodDefault;
        private TimeSpan m_HouseKeepingLifespanDefault;
        private TimeSpan m_HouseKeepingLifespanOfflineDefault;
        /// <summary>
        /// Read with Convert.ToInt16, which is why these counts are short.
        /// </summary>
        private short m_HouseKeepingNumberDefault;
        private short m_HouseKeepingNumberOfflineDefault;

        /// <summary>
        /// Event-log defaults are used by CreateRepositoryLogFileMonitor and the event housekeeper.
        /// LoadFromXML and New use fixed values for the event monitor instead.
        /// </summary>
        private TimeSpan m_EventLogMonitorCheckPeriodDefault;
        private eAutoSwitchMethod m_EventLogMonitorMethodDefault;
        private TimeSpan m_EventLogMonitorPeriodDefault;
        private long m_EventLogMonitorSizeDefault;
        private long m_EventLogMonitorEnforcedSizeDefault;

        private TimeSpan m_EventHouseKeepingCheckPeriodDefault;
        private eHouseKeepingMethod m_EventHouseKeepingMethodDefault;
        private TimeSpan m_EventHouseKeepingLifespanDefault;
        private TimeSpan m_EventHouseKeepingLifespanOfflineDefault;
        private short m_EventHouseKeepingNumberDefault;
        private short m_EventHouseKeepingNumberOfflineDefault;

        /// <summary>
        /// Calibration defaults are used the same way. LoadFromXML and New also monitor calibration
        /// stores with fixed values.
        /// </summary>
        private TimeSpan m_CalEventLogMonitorCheckPeriodDefault;
        private eAutoSwitchMethod m_CalEventLogMonitorMethodDefault;
        private TimeSpan m_CalEventLogMonitorPeriodDefault;
        private long m_CalEventLogMonitorSizeDefault;
        private long m_CalEventLogMonitorEnforcedSizeDefault;

        private TimeSpan m_CalEventHouseKeepingCheckPeriodDefault;
        private eHouseKeepingMethod m_CalEventHouseKeepingMethodDefault;
        private TimeSpan m_CalEventHouseKeepingLifespanDefault;
        private TimeSpan m_CalEventHouseKeepingLifespanOfflineDefault;
        private short m_CalEventHouseKeepingNumberDefault;
        private short m_CalEventHouseKeepingNumberOfflineDefault;
    }
}
