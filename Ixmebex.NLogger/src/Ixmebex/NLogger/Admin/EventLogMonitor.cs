/*
 * Watches the file behind the current log repository and, through the log-event delegate, asks
 * once for a new log file when the switch rule chosen at construction is met: a change of calendar
 * day, an elapsed period, or a size threshold. A periodic timer, a direct call to Check, and
 * construction itself all run the same dispatcher, which picks one of the three check methods. A
 * shared latch, m_bRequestedNewRepository, lets only one request through until Reset is called.
 * The day and period rules also force a switch, and raise an alarm event, when the file reaches
 * the enforced maximum size.
 */
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Admin;
using Ixmebex.NLogger.Repository;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.IO;
using System.Timers;

namespace Ixmebex.NLogger.Admin
{
    [Serializable]
    internal class EventLogMonitor : ILogMonitor, IMonitor
    {
        /// <summary>
        /// Set only through LoggerAlarmAndEvents; while it is null, no start, stop or enforced-size
        /// alarm events are raised.
        /// </summary>
        private IAlarmsAndEvents m_AlarmEventMgrs;
        private eAutoSwitchMethod m_AutoSwitchMethod;
        /// <summary>
        /// Defaults are 10 MB, computed from nMB; instance field initialisers run after the static
        /// one, so nMB is already set here.
        /// </summary>
        private long m_AutoSwitchSize = 10 * nMB;
        private long m_MaxSizeThreshold = 10 * nMB;
        private long m_EnforcedMaxSizeThreshold = 10 * nMB;
        /// <summary>
        /// Default period of one hour; the age check measures elapsed time against it as a
        /// percentage.
        /// </summary>
        private TimeSpan m_AutoSwitchPeriod = new TimeSpan(1, 0, 0);
        /// <summary>
        /// Default timer interval of 30 seconds; only StartMonitoring(TimeSpan) and timer creation
        /// copy it into the timer.
        /// </summary>
        private TimeSpan m_MonitorPeriod = new TimeSpan(0, 0, 30);
        /// <summary>
        /// This field and the next are left out of serialization, so a deserialized instance has
        /// them null; the checks then throw inside their try blocks and only log.
        /// </summary>
        [NonSerialized] private NonReEntrantTimer m_LogFileMontitorTimer;
        [NonSerialized] private SuperDelegate m_LogEventDelegate = new SuperDelegate("m_LogEventDelegate");
        private IRepositoryDetails m_Repository;
        private ITimeProvider m_TimeProvider;
        private string m_MonitoredLogFile;
        private bool m_bMonitoring;
        /// <summary>
        /// Latch shared by all three checks: once true, none of them fires another NewLogFile
        /// request until Reset clears it.
        /// </summary>
        private bool m_bRequestedNewRepository;
        private eLogType m_eLogType = eLogType.eEventLog;

        static long nMB = 1024 * 1024;

        public EventLogMonitor(ITimeProvider itp)
        {
            // Day-change switching is the default when no period or size is given.
            AutoSwitchMethod = eAutoSwitchMethod.Day;
            Initialise(null, null, itp);
        }

        public EventLogMonitor(IRepositoryDetails repository, BaseSuperDelegate LogEventDelegate, ITimeProvider itp)
        {
            AutoSwitchMethod = eAutoSwitchMethod.Day;
            Initialise(repository, LogEventDelegate, itp);
        }

        public EventLogMonitor(IRepositoryDetails repository, TimeSpan autoSwitchPeriod, long autoSwitchEnforcedMaxSize, BaseSuperDelegate LogEventDelegate, ITimeProvider itp)
        {
            EnforcedMaxSizeThreshold = autoSwitchEnforcedMaxSize;
            // A period of exactly 24 hours (86,400,000 ms) is treated as a day change rather than
            // a rolling period, so a file opened at 23:00 switches after midnight, not at 23:00
            // the next day.
            if (autoSwitchPeriod.TotalMilliseconds == (24 * 60 * 60 * 1000))
            {
                AutoSwitchMethod = eAutoSwitchMethod.Day;
            }
            else
            {
                AutoSwitchMethod = eAutoSwitchMethod.Time;
            }
            AutoSwitchPeriod = autoSwitchPeriod;
            Initialise(repository, LogEventDelegate, itp);
        }

        /// <summary>
        /// Switches by size; the size argument is given in megabytes, so 5 becomes 5 × 1,048,576
        /// bytes.
        /// </summary>
        public EventLogMonitor(IRepositoryDetails repository, long autoSwitchSizeMB, BaseSuperDelegate LogEventDelegate, ITimeProvider itp)
        {
            AutoSwitchMethod = eAutoSwitchMethod.Size;
            AutoSwitchSize = autoSwitchSizeMB * nMB;
            MaxSizeThreshold = AutoSwitchSize;
            Initialise(repository, LogEventDelegate, itp);
        }

        /// <summary>
        /// Shared by every constructor after the switch rule is set, because the first check below
        /// reads AutoSwitchMethod.
        /// </summary>
        void Initialise(IRepositoryDetails repository, BaseSuperDelegate LogEventDelegate, ITimeProvider itp)
        {
            m_TimeProvider = itp;
            LogRepository = repository;
            if (repository != null)
            {
                MonitoredItem = repository.Name;
            }
            // m_LogEventDelegate is always non-null here because its field initialiser runs before
            // the constructor body; the subscription is what lets the checks' SubscriberCount test
            // pass.
            if ((m_LogEventDelegate != null) && (LogEventDelegate != null))
            {
                m_LogEventDelegate.SubscribeTo(LogEventDelegate, 0);
            }
            // Runs one check at once, before the timer exists, so a file that already meets the
            // rule can trigger a request during construction if a subscriber is present.
            LogFileMontitorTimerElapsed(null, null);
            // The timer is created and wired but not started; StartMonitoring starts it.
            InitialiseLogFileMontitorTimer();
        }

        #region IMonitor Implementation

        /// <summary>
        /// Starts the timer and raises the start event with the monitored file name as its only
        /// parameter; returns false only when the timer is missing or an exception is caught.
        /// </summary>
        public virtual bool StartMonitoring()
        {
            bool bResult = false;
            try
            {
                if (m_LogFileMontitorTimer != null)
                {
                    m_LogFileMontitorTimer.Start();
                    m_bMonitoring = true;
                    bResult = true;

                    if (m_AlarmEventMgrs != null)
                    {
                        try
                        {
                            List<string> paramList = new List<string>();
                            paramList.Add(m_MonitoredLogFile);
                            int RootCode = 50004;
                            // bResult is already true here, so the first code is the one raised.
                            if (!bResult)
                            {
                                RootCode = 50005;
                            }
                            m_AlarmEventMgrs.RaiseEvent(null, null, null, RootCode, paramList);
                        }
                        catch (Exception e)
                        {
                            WindowsEvent.Log(e, "[LOG]:[ELM] Unexpected exception thrown when raising start monitoring event.", 51110);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[ELM] Unexpected exception thrown when calling start monitoring.", 51111);
            }
            return bResult;
        }

        /// <summary>
        /// Stores the new period and applies it to the timer before starting; with a null timer the
        /// assignment throws, is logged, and false is returned.
        /// </summary>
        public virtual bool StartMonitoring(TimeSpan monitorperiod)
        {
            bool bResult = false;
            try
            {
                MonitorPeriod = monitorperiod;
                m_LogFileMontitorTimer.Interval = MonitorPeriod.TotalMilliseconds;
                bResult = StartMonitoring();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[ELM] Unexpected exception thrown when start monitoring.", 51112);
            }
            return bResult;
        }

        /// <summary>
        /// Mirrors StartMonitoring: stops the timer, clears the monitoring flag, and raises the
        /// stop event when an alarm manager is set.
        /// </summary>
        public virtual bool StopMonitoring()
        {
            bool bResult = false;
            try
            {
                if (m_LogFileMontitorTimer != null)
                {
                    m_LogFileMontitorTimer.Stop();
                    m_bMonitoring = false;
                    bResult = true;
                    if (m_AlarmEventMgrs != null)
                    {
                        try
                        {
                            List<string> paramList = new List<string>();
                            paramList.Add(m_MonitoredLogFile);
                            int RootCode = 50006;
                            if (!bResult)
                            {
                                RootCode = 50007;
                            }
                            m_AlarmEventMgrs.RaiseEvent(null, null, null, RootCode, paramList);
                        }
                        catch (Exception e)
                        {
                            WindowsEvent.Log(e, "[LOG]:[ELM] Unexpected exception thrown when raising stop monitoring event.", 51113);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[ELM] Unexpected exception thrown when calling stop monitoring.", 51114);
            }
            return bResult;
        }

        /// <summary>
        /// Runs the same dispatcher as the timer, on the caller's thread; it returns true even when
        /// a check failed, because each check catches and logs its own exceptions.
        /// </summary>
        public virtual bool Check()
        {
            bool bResult = false;
            try
            {
                LogFileMontitorTimerElapsed(null, null);
                bResult = true;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[ELM] Unexpected exception thrown when checking log file.", 51115);
            }
            return bResult;
        }

        public virtual TimeSpan MonitorPeriod
        {
            get
            {
                return m_MonitorPeriod;
            }

            set
            {
                m_MonitorPeriod = value;
            }
        }

        /// <summary>
        /// Set to the repository name by Initialise and sent as the event parameter on start and
        /// stop.
        /// </summary>
        public virtual string MonitoredItem
        {
            get
            {
                return m_MonitoredLogFile;
            }

            set
            {
                m_MonitoredLogFile = value;
            }
        }

        public virtual bool IsMonitoring
        {
            get
            {
                return m_bMonitoring;
            }
        }

        #endregion

        /// <summary>
        /// Size rule: requests a new log file when the repository's .csv file reaches
        /// MaxSizeThreshold, for example 15 MB against 10 MB gives 150 percent and triggers.
        /// </summary>
        public virtual void CheckLogFileSize()
        {
            if (LogRepository != null)
            {
                string sLogFile = LogRepository.PathName + ".csv";
                if (File.Exists(sLogFile))
                {
                    try
                    {
                        FileInfo fiLogFile = new FileInfo(sLogFile);

                        double Percentage = ((double)fiLogFile.Length / (double)MaxSizeThreshold) * 100;
                        // The request needs the latch clear and at least one subscriber; with no
                        // subscriber the latch stays clear, so a later check can still fire.
                        if ((!m_bRequestedNewRepository) && (Percentage >= 100) && (m_LogEventDelegate.SubscriberCount > 0))
                        {
                            m_bRequestedNewRepository = true;
                            m_LogEventDelegate.Fire(this, new LogEventArgs(eLogEvent.NewCsv, LogRepository));
                        }
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e, "[LOG]:[ELM] Unexpected exception thrown when checking log file size.", 51116);
                    }
                }
            }
        }

        /// <summary>
        /// Period rule: requests a new log file when the time since the repository opened reaches
        /// AutoSwitchPeriod, or at once when the file reaches EnforcedMaxSizeThreshold.
        /// </summary>
        public virtual void CheckLogFileAge()
        {
            if (LogRepository != null)
            {
                try
                {
                    string sLogFile = LogRepository.PathName + ".csv";
                    if (File.Exists(sLogFile))
                    {
                        bool ForceSwitchLogFile = false;
                        try
                        {
                            FileInfo fiLogFile = new FileInfo(sLogFile);

                            double Percentage = ((double)fiLogFile.Length / (double)EnforcedMaxSizeThreshold) * 100;
                            // Only sets a flag here, so the enforced limit still needs a
                            // subscriber in the shared test below before it fires.
                            if ((!m_bRequestedNewRepository) && (Percentage >= 100))
                            {
                                ForceSwitchLogFile = true;
                            }
                        }
                        catch (Exception e)
                        {
                            WindowsEvent.Log(e, "[LOG]:[ELM] Unexpected exception thrown when checking log file size.", 51117);
                        }

                        // When DTOpened is CommonTime.MinValue the elapsed time stays zero, so
                        // only the enforced size can cause a switch.
                        TimeSpan ts = new TimeSpan(0);
                        if( LogRepository.DTOpened!=CommonTime.MinValue)
                        {
                            if (m_TimeProvider != null)
                            {
                                // The time provider is preferred when present; otherwise the
                                // current UTC time is used.
                                ts = m_TimeProvider.GetApproximateCommonTime() - LogRepository.DTOpened;
                            }
                            else
                            {
                                ts = new CommonTime(DateTime.UtcNow) - LogRepository.DTOpened;
                            }
                        }

                        // For example, a one-hour period and a file opened 90 minutes ago give 150
                        // percent, which meets the 100 percent test.
                        double Percentage2 = (ts.TotalSeconds / AutoSwitchPeriod.TotalSeconds) * 100;

                        // The single | evaluates both operands, but for these two booleans the
                        // result matches ||.
                        if ((!m_bRequestedNewRepository) && ((Percentage2 >= 100) | ForceSwitchLogFile) && (m_LogEventDelegate.SubscriberCount > 0))
                        {
                            // The alarm is raised whenever the size limit was reached, even if the
                            // period had also run out.
                            if (ForceSwitchLogFile && (m_AlarmEventMgrs != null))
                            {
                                try
                                {
                                    List<string> paramList = new List<string>();
                                    paramList.Add(m_Repository.Name);
                                    int RootCode = 50024;
                                    m_AlarmEventMgrs.RaiseEvent(null, null, null, RootCode, paramList);
                                }
                                catch (Exception e)
                                {
                                    WindowsEvent.Log(e, "[LOG]:[ELM] Unexpected exception thrown when raising enforce max size event (1).", 51118);
                                }
                            }
                            // The latch is set before firing so the request is not repeated while
                            // the subscriber replaces the repository.
                            m_bRequestedNewRepository = true;
                            m_LogEventDelegate.Fire(this, new LogEventArgs(eLogEvent.NewCsv, LogRepository));
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e, "[LOG]:[ELM] Unexpected exception thrown when checking log file age.", 59118);
                }
            }
        }

        /// <summary>
        /// Day rule: requests a new log file once the current time falls on a later calendar day
        /// than the day the repository was opened, or when the file reaches the enforced size.
        /// </summary>
        public virtual void CheckLogFileDay()
        {
            if (LogRepository != null)
            {
                try
                {
                    // First, get a date of the log file...
                    CommonTime dt1 = LogRepository.DTOpened;
                    // Truncating the open time to midnight makes the difference below count
                    // calendar days rather than full 24-hour spans.
                    CommonTime D1Only = new CommonTime(dt1.Year, dt1.Month, dt1.Day, 0, 0, 0);

                    // Secondly, get the date of today...
                    CommonTime dt2;

                    if (m_TimeProvider != null)
                    {
                        dt2 = m_TimeProvider.GetApproximateCommonTime();
                    }
                    else
                    {
                        dt2 = new CommonTime(DateTime.UtcNow);
                    }

                    bool ForceSwitchLogFile = false;
                    bool bFileExists = false;
                    try
                    {
                        string sLogFile = LogRepository.PathName + ".csv";
                        // bFileExists gates the day switch, so a repository with no .csv file on
                        // disk is never switched by date.
                        if (File.Exists(sLogFile))
                        {
                            bFileExists = true;
                            FileInfo fiLogFile = new FileInfo(sLogFile);

                            double Percentage = ((double)fiLogFile.Length / (double)EnforcedMaxSizeThreshold) * 100;
                            if ((!m_bRequestedNewRepository) && (Percentage >= 100))
                            {
                                ForceSwitchLogFile = true;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e, "[LOG]:[ELM] Unexpected exception thrown when checking log file day.", 51119);
                    }

                    // Finally, compare the two.
                    TimeSpan tsDateDiff = dt2 - D1Only;
                    if (!m_bRequestedNewRepository)
                    {
                        if (((bFileExists && (tsDateDiff.Days > 0)) | ForceSwitchLogFile) && (m_LogEventDelegate.SubscriberCount > 0))
                        {
                            if (ForceSwitchLogFile && (m_AlarmEventMgrs != null))
                            {
                                try
                                {
                                    List<string> paramList = new List<string>();
                                    paramList.Add(m_Repository.Name);
                                    int RootCode = 50024;
                                    m_AlarmEventMgrs.RaiseEvent(null, null, null, RootCode, paramList);
                                }
                                catch (Exception e)
                                {
                                    WindowsEvent.Log(e, "[LOG]:[ELM] Unexpected exception thrown when raising enforce max size event (2).", 51120);
                                }
                            }
                            // As in the age check, the latch is set before the delegate fires.
                            m_bRequestedNewRepository = true;
                            m_LogEventDelegate.Fire(this, new LogEventArgs(eLogEvent.NewCsv, LogRepository));
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e, "[LOG]:[ELM] Unexpected exception thrown when checking log file day.", 59120);
                }
            }
        }

        /// <summary>
        /// Must be called once a new repository is in place; until then no check asks again,
        /// however large or old the file grows, and setting LogRepository does not clear the latch.
        /// </summary>
        public virtual void Reset()
        {
            m_bRequestedNewRepository = false;
        }

        void InitialiseLogFileMontitorTimer()
        {
            try
            {
                m_LogFileMontitorTimer = new NonReEntrantTimer();
                // Uses the current MonitorPeriod; later changes to that property alone do not
                // reach the timer.
                m_LogFileMontitorTimer.Interval = m_MonitorPeriod.TotalMilliseconds;
                m_LogFileMontitorTimer.Elapsed += new ElapsedEventHandler(LogFileMontitorTimerElapsed);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Dispatcher for the timer, Check and construction, which pass null arguments; only the
        /// check matching AutoSwitchMethod runs, and any other value does nothing.
        /// </summary>
        void LogFileMontitorTimerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (AutoSwitchMethod == eAutoSwitchMethod.Day)
                {
                    CheckLogFileDay();
                }
                else if (AutoSwitchMethod == eAutoSwitchMethod.Size)
                {
                    CheckLogFileSize();
                }
                else if (AutoSwitchMethod == eAutoSwitchMethod.Time)
                {
                    CheckLogFileAge();
                }
            }
            catch (Exception f)
            {
                WindowsEvent.Log(f);
            }
        }

        #region Properties

        /// <summary>
        /// All checks build the file path from PathName with a .csv suffix, and the alarm
        /// parameters take the repository name from the backing field.
        /// </summary>
        public virtual IRepositoryDetails LogRepository
        {
            get { return m_Repository; }
            set { m_Repository = value; }
        }

        /// <summary>
        /// Used only by the size rule; the day and period rules compare the file against
        /// EnforcedMaxSizeThreshold instead.
        /// </summary>
        public virtual long MaxSizeThreshold
        {
            get { return m_MaxSizeThreshold; }
            set { m_MaxSizeThreshold = value; }
        }

        public virtual long EnforcedMaxSizeThreshold
        {
            get { return m_EnforcedMaxSizeThreshold; }
            set { m_EnforcedMaxSizeThreshold = value; }
        }

        public virtual eAutoSwitchMethod AutoSwitchMethod
        {
            get { return m_AutoSwitchMethod; }
            set { m_AutoSwitchMethod = value; }
        }

        public virtual TimeSpan AutoSwitchPeriod
        {
            get { return m_AutoSwitchPeriod; }
            set { m_AutoSwitchPeriod = value; }
        }

        /// <summary>
        /// Set by the size constructor in bytes, which also copies it into MaxSizeThreshold for the
        /// size check.
        /// </summary>
        public virtual long AutoSwitchSize
        {
            get { return m_AutoSwitchSize; }
            set { m_AutoSwitchSize = value; }
        }

        /// <summary>
        /// Always CSV, matching the .csv suffix the checks use.
        /// </summary>
        public virtual eLogType LogType
        {
            get
            {
                return m_eLogType;
            }
        }

        /// <summary>
        /// Write-only; assigning null turns off the start, stop and enforced-size alarm events.
        /// </summary>
        public IAlarmsAndEvents LoggerAlarmAndEvents { set => m_AlarmEventMgrs = value; }
        #endregion
    }
}
