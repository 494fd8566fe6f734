/*
 * Watches a log repository on a timer and asks subscribers, through a delegate, to first create
 * and then switch to a new repository as the current one fills up or ages. A timer tick is ignored
 * unless StartMonitoring has set the monitoring flag. Each tick sends control, based on
 * AutoSwitchMethod, either to a size check against AutoSwitchSize or the repository's own maximum or to an age check
 * against AutoSwitchPeriod that also watches an enforced size ceiling. Two flags shared by all
 * checks make the requests a two-stage sequence, creation above 90% and switch at 100% or more,
 * each sent at most once until Reset clears them. Start, stop and enforced-size alarms go to an
 * optional alarm manager, and any exception is written to the Windows event log rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Timers;

using Ixmebex.NLogger;
using Ixmebex.UID;
using Ixmebex.NLogger.Repository;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.NLogger.Admin
{
    /// <summary>
    /// Monitors the logging of the runtime.
    /// Raises events to assist with the managment of the logging
    /// infrastructure.
    /// </summary>
    [Serializable]
    class LogMonitor : ILogMonitor, IMonitor
    {
        /// <summary>
        /// Binary sizes: nGB is 2^30 bytes and nMB is 2^20 bytes, so 4 * nGB is 4294967296 and 20 *
        /// nMB is 20971520.
        /// </summary>
        private static long nGB = 1073741824L;
        private static long nMB = 1048576L;

        /// <summary>
        /// Alarm manager set through LoggerAlarmAndEvents; while it is null, every alarm-raising
        /// block is skipped and only the subscriber delegate is told of events.
        /// </summary>
        private IAlarmsAndEvents m_AlarmEventMgrs = null;

        /// <summary>
        /// Time provider to use to return current time
        /// </summary>
        private ITimeProvider m_TimeProvider = null;

        /// <summary>
        /// Determines the method that the auto switching process should
        /// use to check for switching opportunities.
        /// </summary>
        private eAutoSwitchMethod m_AutoSwitchMethod;

        /// <summary>
        /// If the SwitchMethod is set to 'SwitchMethod.SwitchBasedOnLogSize'
        /// then this property sets a threshold size at which point internal logging
        /// will be halted and the system switches to an external log file.
        /// </summary>
        private long m_AutoSwitchSize = 0L;

        /// <summary>
        /// Log file being monitored.
        /// </summary>
        private string m_MonitoredLogFile;

        /// <summary>
        /// Log type.
        /// </summary>
        private eLogType m_eLogType;

        /// <summary>
        /// Monitoring period and log file elapsed too.
        /// </summary>
        [NonSerialized]
        private NonReEntrantTimer m_LogFileMontitorTimer = new NonReEntrantTimer();

        /// <summary>
        /// Defines whether the monitor is busy monitoring the log file or not
        /// </summary>
        private bool m_bMonitoring = false;

        /// <summary>
        /// Defines the maximum allowed size for the current database 
        /// allowed to grow to.
        /// </summary>
        private long m_MaxSizeThreshold = 4 * nGB;

        /// <summary>
        /// Defines the maximum allowed size (before a method is executed
        /// to switch logging to an alernative log file/database.)
        /// Method to switch logging to an alternative log file/database is
        /// dependant on the setting of the autoswitch method.
        /// </summary>
        private long m_EnforcedMaxSizeThreshold = 20 * nMB;

        /// <summary>
        /// Stage flags shared by all three check methods: creation must be requested before a
        /// switch can be, and each stays true until Reset, so a request is fired at most once per
        /// cycle.
        /// </summary>
        private bool m_bRequestedNewRepositoryCreation = false;
        private bool m_bRequestedSwitchToNewRepository = false;

        /// <summary>
        /// Defines the auto switch period 
        /// (i.e new repository created)
        /// </summary>
        private TimeSpan m_AutoSwitchPeriod = new TimeSpan(1, 0, 0);

        /// <summary>
        /// Defines the monitor period 
        /// (i.e how often to check for associated events)
        /// </summary>
        private TimeSpan m_MonitorPeriod = new TimeSpan(0, 0, 30);

        /// <summary>
        /// Delegate to call when log size passes certain thresholds
        /// </summary>
        [NonSerialized]
        private SuperDelegate m_LogEventDelegate = new SuperDelegate("m_LogEventDelegate");

        /// <summary>
        /// Repository for monitoring.
        /// </summary>
        private IRepositoryDetails m_Repository;

        /// <summary>
        /// Gets/Sets the repository for monitoring.
        /// </summary>
        public virtual IRepositoryDetails LogRepository
        {
            get { return m_Repository; }
            set { m_Repository = value; }
        }

        /// <summary>
        /// Gets/Sets the initial max size threshold for the log file/database.
        /// </summary>
        public virtual long MaxSizeThreshold
        {
            get { return m_MaxSizeThreshold; }
            set { m_MaxSizeThreshold = value; }
        }

        /// <summary>
        /// Gets/Sets the enforced max size threshold for the log file/database.
        /// </summary>
        public virtual long EnforcedMaxSizeThreshold
        {
            get { return m_EnforcedMaxSizeThreshold; }
            set { m_EnforcedMaxSizeThreshold = value; }
        }

        /// <summary>
        /// Gets/Sets the SwitchMethod whereby logging gets automatically
        /// switched to an alternative log file.
        /// </summary>
        public virtual eAutoSwitchMethod AutoSwitchMethod
        {
            get { return m_AutoSwitchMethod; }
            set { m_AutoSwitchMethod = value; }
        }

        /// <summary>
        /// Gets/Sets the AutoSwitchPeriod for when logging will
        /// automatically switch to an alternative file.
        /// </summary>
        public virtual TimeSpan AutoSwitchPeriod
        {
            get { return m_AutoSwitchPeriod; }
            set { m_AutoSwitchPeriod = value; }
        }

        /// <summary>
        /// Gets/Sets the AutoSwitchSize for when logging will
        /// automatically switch to an alternative file.
        /// </summary>
        public virtual long AutoSwitchSize
        {
            get { return m_AutoSwitchSize; }
            set { m_AutoSwitchSize = value; }
        }

        /// <summary>
        /// Returns the log type.
        /// </summary>
        public virtual eLogType LogType
        {
            get { return m_eLogType; }
        }

        /// <summary>
        /// Repository being used.
        /// </summary>
        private eRepositoryType m_eRepositoryType = eRepositoryType.SQLServer;

        /// <summary>
        /// Gets/Sets the RepositoryType being used
        /// </summary>
        public virtual eRepositoryType RepositoryType
        {
            get { return m_eRepositoryType; }
            set { m_eRepositoryType = value; }
        }

        /// <summary>
        /// Uses the age-based method with no repository and no subscriber, so MonitoredItem stays
        /// null and no request can fire until a delegate is subscribed.
        /// </summary>
        public LogMonitor(ITimeProvider itp)
        {
            AutoSwitchMethod = eAutoSwitchMethod.Time;
            Initialise(null, null, itp);
        }

        public LogMonitor(IRepositoryDetails repository, BaseSuperDelegate LogEventDelegate, ITimeProvider itp)
        {
            AutoSwitchMethod = eAutoSwitchMethod.Time;
            Initialise(repository, LogEventDelegate, itp);
        }

        /// <summary>
        /// The enforced ceiling is set before Initialise so the first check already uses it, though
        /// CheckLogFileAge may later lower it to fit the repository's maximum size.
        /// </summary>
        public LogMonitor
        (
            IRepositoryDetails repository,
            TimeSpan autoSwitchPeriod,
            long autoSwitchEnforcedMaxSize,
            BaseSuperDelegate LogEventDelegate, 
            ITimeProvider itp
        )
        {
            EnforcedMaxSizeThreshold = autoSwitchEnforcedMaxSize;
            AutoSwitchMethod = eAutoSwitchMethod.Time;
            AutoSwitchPeriod = autoSwitchPeriod;
            Initialise(repository, LogEventDelegate, itp);
        }

        /// <summary>
        /// Size-based variant; the argument is in megabytes, e.g. 50 becomes 50 * 1048576 =
        /// 52428800 bytes in AutoSwitchSize.
        /// </summary>
        public LogMonitor
        (
            IRepositoryDetails repository,
            long autoSwitchSizeMB,
            BaseSuperDelegate LogEventDelegate,
            ITimeProvider itp
        )
        {
            AutoSwitchMethod = eAutoSwitchMethod.Size;
            AutoSwitchSize = autoSwitchSizeMB * nMB;
            Initialise(repository, LogEventDelegate, itp);
        }

        /// <summary>
        /// Initialise common to all constructors
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="LogEventDelegate"></param>
        /// <param name="itp"></param>
        private void Initialise(IRepositoryDetails repository, BaseSuperDelegate LogEventDelegate, ITimeProvider itp)
        {
            // May be null; CheckLogFileDay then falls back to DateTime.UtcNow, while
            // CheckLogFileAge hands it to GetDatabaseAge as it is.
            m_TimeProvider = itp;

            // Start monitoring.
            LogRepository = repository;
            if (repository != null)
            {
                // The repository name becomes the single parameter sent with the start and stop
                // alarms.
                MonitoredItem = repository.Name;
                RepositoryType = repository.RepositoryType;
            }

            //Danger... NPE! otherwise
            if( LogEventDelegate != null)
                m_LogEventDelegate.SubscribeTo(LogEventDelegate, 0);

            // At construction m_bMonitoring is still false, so this call returns at the guard
            // without checking anything.
            LogFileMontitorTimerElapsed(null, null);

            // Sets the interval from the default 30-second period and attaches the handler once;
            // the timer itself does not run until StartMonitoring.
            InitialiseLogFileMontitorTimer();
        }

        /// <summary>
        /// Starts monitoring the repository
        /// </summary>
        public virtual bool StartMonitoring()
        {
            bool bRet = false;

            try
            {
                // The flag is raised before the timer starts so the first tick is not discarded by
                // the guard in LogFileMontitorTimerElapsed.
                m_bMonitoring = true;
                m_LogFileMontitorTimer.Start();

                bRet = true;

                // A failure while raising the alarm is logged in the inner catch and does not
                // change the result already set to true.
                if ( m_AlarmEventMgrs != null )
                {
                    try
                    {
                        List<string> parameters = new List<string>();
                        parameters.Add(m_MonitoredLogFile);

                        // Set the default EvtID value
                        int nEvtID = 50004;
                        // Override if required.
                        if (!bRet)
                            nEvtID = 50005;

                        // Fire the alarm.
                        m_AlarmEventMgrs.RaiseEvent(null, null, null, nEvtID, parameters);
                    }
                    catch (Exception eInner)
                    {
                        WindowsEvent.Log(eInner, "[LOG]:[LM] Unexpected exception thrown raising start monitor event.", 51155);
                    }
                }
            }
            catch (Exception eOuter)
            {
                WindowsEvent.Log(eOuter, "[LOG]:[LM] Unexpected exception thrown starting monitor.", 51156);
            }

            return bRet;
        }

        /// <summary>
        /// Starts monitoring the repository.
        /// </summary>
        /// <param name="monitorperiod">Monitoring period to use.</param>
        public virtual bool StartMonitoring(TimeSpan monitorperiod)
        {
            bool bRet = false;

            try
            {
                // The period is copied into the timer here because setting MonitorPeriod alone
                // does not change the interval of a timer that already exists.
                MonitorPeriod = monitorperiod;
                m_LogFileMontitorTimer.Interval = MonitorPeriod.TotalMilliseconds;
                bRet = StartMonitoring();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[LM] Unexpected exception thrown starting monitor with monitor period.", 51157);
            }

            return bRet;
        }

        /// <summary>
        /// Stops monitoring the repository
        /// </summary>
        public virtual bool StopMonitoring()
        {
            bool bRet = false;

            try
            {
                // The flag is cleared before stopping the timer, so a tick that is already running
                // or queued returns at the guard.
                m_bMonitoring = false;
                m_LogFileMontitorTimer.Stop();

                bRet = true;

                if (m_AlarmEventMgrs != null)
                {
                    try
                    {
                        List<string> parameters = new List<string>();
                        parameters.Add(m_MonitoredLogFile);

                        // Set the default EvtID value
                        int nEvtID = 50006;
                        // Override if required.
                        if (!bRet)
                            nEvtID = 50007;

                        // Fire the alarm.
                        m_AlarmEventMgrs.RaiseEvent(null, null, null, nEvtID, parameters);
                    }
                    catch (Exception eInner)
                    {
                        WindowsEvent.Log(eInner, "[LOG]:[LM] Unexpected exception thrown raising stop monitor event.", 51158);
                    }
                }
            }
            catch (Exception eOuter)
            {
                WindowsEvent.Log(eOuter, "[LOG]:[LM] Unexpected exception thrown stopping monitoring.", 51159);
            }

            return bRet;
        }

        /// <summary>
        /// Checks the repository.
        /// </summary>
        public virtual bool Check()
        {
            bool bRet = false;
            try
            {
                // Runs the same routing as a timer tick, synchronously; it does nothing while
                // monitoring is off.
                LogFileMontitorTimerElapsed(null, null);
                bRet = true;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[LM] Unexpected exception thrown checking log file.", 51160);
            }

            return bRet;
        }

        /// <summary>
        /// Gets/Sets the monitor period
        /// </summary>
        public virtual TimeSpan MonitorPeriod
        {
            get { return m_MonitorPeriod; }
            set { m_MonitorPeriod = value; }
        }

        /// <summary>
        /// Gets/Sets the item to monitor.
        /// </summary>
        public virtual string MonitoredItem
        {
            get { return m_MonitoredLogFile; }
            set { m_MonitoredLogFile = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the monitor is currently running.
        /// </summary>
        public virtual bool IsMonitoring
        {
            get { return m_bMonitoring; }
        }

        /// <summary>
        /// Checks the log file size
        /// </summary>
        public virtual void CheckLogFileSize()
        {
            double dMaxSize = -1;
            double dCurrentDBSize = -1;
            double dMaxRecordsSize = -1;
            double dMaxLogSize = -1;

            try
            {
                // A new admin object for the current RepositoryType is built on every check, so a
                // change to RepositoryType takes effect on the next tick.
                RepositoryAdmin ra = new RepositoryAdmin(RepositoryType);

                if (ra.RepositoryExists(LogRepository))
                {
                    ra.GetDatabaseSize(LogRepository, ref dMaxSize, ref dCurrentDBSize, ref dMaxRecordsSize, ref dMaxLogSize);

                    // Fill level as a percentage of AutoSwitchSize when it is set and smaller than
                    // the repository's own maximum, else of that maximum, e.g. 9.5 GB used
                    // of 10 GB gives 95. A maximum of zero gives infinity or NaN, and a NaN fails
                    // every comparison below, so no request is made.
                    double dLimit = (AutoSwitchSize > 0 && AutoSwitchSize < dMaxSize) ? AutoSwitchSize : dMaxSize;
                    double dPercentage = (dCurrentDBSize / dLimit) * 100;

                    // Stage one: above 90% and not yet requested. Because this branch and the next
                    // are exclusive, a jump from 80% to 105% fires only the creation request, and
                    // the switch follows on a later tick.
                    if (!m_bRequestedNewRepositoryCreation && (dPercentage > 90.0d))
                    {
                        // The flag is set only when someone is listening, so with no subscribers
                        // the same condition is checked again on every tick.
                        if ((m_LogEventDelegate.SubscriberCount > 0))
                        {
                            m_bRequestedNewRepositoryCreation = true;
                            // Let the subscriber know.
                            m_LogEventDelegate.Fire(this, new LogEventArgs(eLogEvent.Create));
                        }
                    }
                    else if
                    (
                        (
                            (m_bRequestedNewRepositoryCreation) &&
                            (!m_bRequestedSwitchToNewRepository)
                        )
                        &&
                        (dPercentage >= 100.0d)
                    )
                    {
                        // Stage two fires only after the creation request and at 100% or more;
                        // after that, neither branch can fire again until Reset.
                        if ((m_LogEventDelegate.SubscriberCount > 0))
                        {
                            m_bRequestedSwitchToNewRepository = true;
                            // Let the subscriber know.
                            m_LogEventDelegate.Fire(this, new LogEventArgs(eLogEvent.Switch));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[LM] Unexpected exception thrown when checking the log file size.", 59160);
            }
        }

        /// <summary>
        /// Checks the log file age.
        /// </summary>
        public virtual void CheckLogFileAge()
        {
            // These local results record why a request was made, so that the enforced-size alarm
            // is raised only when the size ceiling, not the age, caused it.
            bool bNewRepoByEnforcedMaxSizeThreshold = false;
            bool bSwitchOverByEnforcedMaxSizeThreshold = false;

            try
            {
                RepositoryAdmin ra = new RepositoryAdmin(RepositoryType);

                if (ra.RepositoryExists(LogRepository))
                {
                    double dMaxSize = -1;
                    double dCurrentDBSize = -1;
                    double dMaxRecordsSize = -1;
                    double dMaxLogSize = -1;
                    ra.GetDatabaseSize(LogRepository, ref dMaxSize, ref dCurrentDBSize, ref dMaxRecordsSize, ref dMaxLogSize);

                    // If the enforced ceiling exceeds the repository maximum, it is lowered to 95%
                    // of that maximum and the stored property keeps the lower value, e.g. a
                    // 10485760-byte maximum turns a 20 MB ceiling into 9961472 bytes.
                    if (EnforcedMaxSizeThreshold > dMaxSize)
                        EnforcedMaxSizeThreshold = (long)(0.95 * dMaxSize);

                    double dPercentageBasedOnEnforcedMaxSize = (dCurrentDBSize / EnforcedMaxSizeThreshold) * 100;

                    // Same two-stage test as CheckLogFileSize, but measured against the enforced
                    // ceiling; here it only marks a cause, and the request is made by the combined
                    // test below.
                    if (!m_bRequestedNewRepositoryCreation && (dPercentageBasedOnEnforcedMaxSize > 90.0d))
                    {
                        bNewRepoByEnforcedMaxSizeThreshold = true;
                    }
                    else if
                    (
                        (
                            (m_bRequestedNewRepositoryCreation) &&
                            (!m_bRequestedSwitchToNewRepository)
                        )
                        &&
                        (dPercentageBasedOnEnforcedMaxSize >= 100.0d)
                    )
                    {
                        bSwitchOverByEnforcedMaxSizeThreshold = true;
                    }

                    TimeSpan dbAge = ra.GetDatabaseAge(LogRepository, m_TimeProvider);
                    // Age as a percentage of AutoSwitchPeriod: with the default hour (3600 s), 55
                    // minutes (3300 s) gives about 91.7 and triggers creation, and 60 minutes
                    // gives 100 and allows the switch.
                    double dPercentageBasedOnSwitchPeriod = (dbAge.TotalSeconds / AutoSwitchPeriod.TotalSeconds) * 100;

                    // Creation is requested when either the age passes 90% or the size ceiling
                    // flagged it, and still only once and only with a subscriber.
                    if (!m_bRequestedNewRepositoryCreation && ((dPercentageBasedOnSwitchPeriod > 90.0d) || bNewRepoByEnforcedMaxSizeThreshold))
                    {
                        if ((m_LogEventDelegate.SubscriberCount > 0))
                        {
                            // The alarm, with the repository name as its parameter, is raised only
                            // for a size-caused request, before the subscriber is told.
                            if (bNewRepoByEnforcedMaxSizeThreshold == true)
                            {
                                if (m_AlarmEventMgrs != null)
                                {
                                    try
                                    {
                                        List<string> parameters = new List<string>();
                                        parameters.Add(m_Repository.Name);

                                        // Set the default EvtID value
                                        int nEvtID = 50024;

                                        // Fire the alarm.
                                        m_AlarmEventMgrs.RaiseEvent(null,null, null, nEvtID, parameters);
                                    }
                                    catch (Exception e)
                                    {
                                        WindowsEvent.Log(e, "[LOG]:[LM] Unexpected exception thrown raising enforced max size log event.", 51161);
                                    }
                                }
                            }

                            // The flag is set before Fire, so it is already recorded when the
                            // subscriber is called.
                            m_bRequestedNewRepositoryCreation = true;
                            // Let the subscriber know.
                            m_LogEventDelegate.Fire(this, new LogEventArgs(eLogEvent.Create));
                        }
                    }
                    else if
                    (
                        (
                            (m_bRequestedNewRepositoryCreation) &&
                            (!m_bRequestedSwitchToNewRepository)
                        )
                        &&
                        (
                            (dPercentageBasedOnSwitchPeriod >= 100.0d) ||
                            bSwitchOverByEnforcedMaxSizeThreshold
                        )
                    )
                    {
                        // Switch is requested when creation was already requested and either the
                        // age reaches 100% or the size ceiling reached 100%.
                        if ((m_LogEventDelegate.SubscriberCount > 0))
                        {
                            // As with creation, the alarm goes out only for a size-caused switch;
                            // an age-caused switch tells only the subscriber.
                            if (bSwitchOverByEnforcedMaxSizeThreshold == true)
                            {
                                if (m_AlarmEventMgrs != null)
                                {
                                    try
                                    {
                                        List<string> parameters = new List<string>();
                                        parameters.Add(m_Repository.Name);

                                        // Set the default EvtID value
                                        int nEvtID = 50025;

                                        // Fire the alarm.
                                        m_AlarmEventMgrs.RaiseEvent(null, null, null, nEvtID, parameters);
                                    }
                                    catch (Exception e)
                                    {
                                        WindowsEvent.Log(e, "[LOG]:[LM] Unexpected exception thrown raising enforced max size switch log event.", 51162);
                                    }
                                }
                            }

                            m_bRequestedSwitchToNewRepository = true;
                            // Let the subscriber know.
                            m_LogEventDelegate.Fire(this, new LogEventArgs(eLogEvent.Switch));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[LM] Unexpected exception thrown when checking the log file age.", 59161);
            }
        }

        /// <summary>
        /// Checks the log file day.
        /// </summary>
        public virtual void CheckLogFileDay()
        {
            bool bNewRepoByEnforcedMaxSizeThreshold = false;
            bool bSwitchOverByEnforcedMaxSizeThreshold = false;

            try
            {
                RepositoryAdmin ra = new RepositoryAdmin(RepositoryType);

                if (ra.RepositoryExists(LogRepository))
                {
                    double dMaxSize = -1;
                    double dCurrentDBSize = -1;
                    double dMaxRecordsSize = -1;
                    double dMaxLogSize = -1;
                    ra.GetDatabaseSize(LogRepository, ref dMaxSize, ref dCurrentDBSize, ref dMaxRecordsSize, ref dMaxLogSize);

                    // Same clamp as in CheckLogFileAge, which permanently lowers
                    // EnforcedMaxSizeThreshold when it exceeds the repository maximum.
                    if (EnforcedMaxSizeThreshold > dMaxSize)
                        EnforcedMaxSizeThreshold = (long)(0.95 * dMaxSize);

                    double dPercentageBasedOnEnforcedMaxSize = (dCurrentDBSize / EnforcedMaxSizeThreshold) * 100;

                    if (!m_bRequestedNewRepositoryCreation && (dPercentageBasedOnEnforcedMaxSize > 90.0d))
                    {
                        bNewRepoByEnforcedMaxSizeThreshold = true;
                    }
                    else if
                    (
                        (
                            (m_bRequestedNewRepositoryCreation) &&
                            (!m_bRequestedSwitchToNewRepository)
                        )
                        &&
                        (dPercentageBasedOnEnforcedMaxSize >= 100.0d)
                    )
                    {
                        bSwitchOverByEnforcedMaxSizeThreshold = true;
                    }

                    CommonTime itemCreationTime = new CommonTime(LogRepository.DTOpened);
                    // The age is measured from midnight of the day the repository was opened, not
                    // from its exact opening time, so every repository shares the same daily
                    // boundary.
                    CommonTime midnightOfCreationDay = new CommonTime(itemCreationTime.Year, itemCreationTime.Month, itemCreationTime.Day, 0, 0, 0);
                    CommonTime itemAge = midnightOfCreationDay;

                    // The time provider's approximate time is preferred; without one, the current
                    // UTC time is used.
                    if (m_TimeProvider != null)
                    {
                        itemAge = m_TimeProvider.GetApproximateCommonTime();
                    }
                    else
                        itemAge = (CommonTime)DateTime.UtcNow;

                    TimeSpan span = itemAge - midnightOfCreationDay;
                    TimeSpan size = new TimeSpan(1, 0, 0, 0);
                    // Percentage of a 24-hour day (86400 s) since that midnight: creation is
                    // requested once more than 77760 s have passed, i.e. after 21:36 on the
                    // opening day, and the switch from the next midnight on.
                    double dPercentageBasedOnSwitchPeriod = (span.TotalSeconds / size.TotalSeconds) * 100;

                    // From here the request logic, alarms and flag order match CheckLogFileAge,
                    // with the day test taking the place of the AutoSwitchPeriod test.
                    if (!m_bRequestedNewRepositoryCreation && ((dPercentageBasedOnSwitchPeriod > 90.0d) || bNewRepoByEnforcedMaxSizeThreshold))
                    {
                        if ((m_LogEventDelegate.SubscriberCount > 0))
                        {
                            if (bNewRepoByEnforcedMaxSizeThreshold == true)
                            {
                                if (m_AlarmEventMgrs != null)
                                {
                                    try
                                    {
                                        List<string> parameters = new List<string>();
                                        parameters.Add(m_Repository.Name);

                                        // Set the default EvtID value
                                        int nEvtID = 50024;

                                        // Fire the alarm.
                                        m_AlarmEventMgrs.RaiseEvent(null,null, null, nEvtID, parameters);
                                    }
                                    catch (Exception e)
                                    {
                                        WindowsEvent.Log(e, "[LOG]:[LM] Unexpected exception thrown raising enforced max size log create event.", 51163);
                                    }
                                }
                            }

                            m_bRequestedNewRepositoryCreation = true;
                            // Let the subscriber know.
                            m_LogEventDelegate.Fire(this, new LogEventArgs(eLogEvent.Create));
                        }
                    }
                    else if
                    (
                        (
                            (m_bRequestedNewRepositoryCreation) &&
                            (!m_bRequestedSwitchToNewRepository)
                        )
                        &&
                        (
                            (dPercentageBasedOnSwitchPeriod >= 100.0d) ||
                            bSwitchOverByEnforcedMaxSizeThreshold
                        )
                    )
                    {
                        if ((m_LogEventDelegate.SubscriberCount > 0))
                        {
                            if (bSwitchOverByEnforcedMaxSizeThreshold == true)
                            {
                                if (m_AlarmEventMgrs != null)
                                {
                                    try
                                    {
                                        List<string> parameters = new List<string>();
                                        parameters.Add(m_Repository.Name);

                                        // Set the default EvtID value
                                        int nEvtID = 50025;

                                        // Fire the alarm.
                                        m_AlarmEventMgrs.RaiseEvent(null, null, null, nEvtID, parameters);
                                    }
                                    catch (Exception e)
                                    {
                                        WindowsEvent.Log(e, "[LOG]:[LM] Unexpected exception thrown raising enforced max size switch log event (2).", 51164);
                                    }
                                }
                            }

                            m_bRequestedSwitchToNewRepository = true;
                            // Let the subscriber know.
                            m_LogEventDelegate.Fire(this, new LogEventArgs(eLogEvent.Switch));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[LM] Unexpected exception thrown when checking log file day.", 59164);
            }
        }

        /// <summary>
        /// Resets the checks
        /// </summary>
        public virtual void Reset()
        {
            // Clearing both flags starts a new cycle, so the next check can again request creation
            // and then a switch for the repository being monitored.
            m_bRequestedNewRepositoryCreation = false;
            m_bRequestedSwitchToNewRepository = false;
        }

        /// <summary>
        /// Initialise the log file monitor timer.
        /// </summary>
        private void InitialiseLogFileMontitorTimer()
        {
            try
            {
                // The interval is in milliseconds, so the default 30-second period becomes 30000.
                m_LogFileMontitorTimer.Interval = m_MonitorPeriod.TotalMilliseconds;
                m_LogFileMontitorTimer.Elapsed += new ElapsedEventHandler(LogFileMontitorTimerElapsed);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Event handler for the log file monitor timer.
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event parameters</param>
        private void LogFileMontitorTimerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // All ticks, and calls from Initialise and Check, do nothing unless
                // StartMonitoring has set the flag and StopMonitoring has not cleared it.
                if (!m_bMonitoring)
                    return;

                // Only the size and age methods are sent to a check here; any other
                // AutoSwitchMethod value makes a tick do nothing.
                if (AutoSwitchMethod == eAutoSwitchMethod.Size)
                {
                    CheckLogFileSize();
                }
                else if (AutoSwitchMethod == eAutoSwitchMethod.Time)
                {
                    CheckLogFileAge();
                }
            }
            catch (Exception eInner)
            {
                WindowsEvent.Log(eInner);
            }
        }

        /// <summary>
        /// Allows the setting and retrieving of an internal reference to the LoggerAdmin's
        /// LoggerAlarmAndEvents object.
        /// The reference is used by the internal LogMonitor to allow it to generate
        /// alarms on behalf of the Loggerwhen ever the LogMonitor needs to notifity
        /// the Logger of soem event.
        /// </summary>
        public IAlarmsAndEvents LoggerAlarmAndEvents
        {
            // Write-only; assigning null turns off the start, stop and enforced-size alarms while
            // leaving the subscriber requests in place.
            set { m_AlarmEventMgrs = value; }
        }
    }
}
