/*
 * Runs retention for one log type's stores: a timer or a disk-space event starts a session that
 * detaches idle read-only offline stores, takes surplus online stores offline and deletes surplus
 * offline stores, judged by age or by count. Every session goes through
 * AdhocHouseKeepingSessionImpl, which reads store lists from LoggerInterface and reports each
 * change through the alarm-and-event sink. Both LoggerInterface and LoggerAlarmAndEvents are set
 * after construction and are null-checked before most use. Orphaned SQL Server databases are
 * detached on a separate background thread that packs its arguments into an object list. Load and
 * Save keep four of the settings in XML attributes.
 */
using System;
using System.Xml;
using System.Timers;
using Ixmebex.Helpers;
using Ixmebex.NLogger.Repository;
using Ixmebex.UID;
using Ixmebex.NLogger;
using Ixmebex.Time;
using System.Threading;
using System.Collections.Generic;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.NLogger.Admin
{
    /// <summary>
    /// Serializable, but the timer field is excluded, so only the constructor ever creates a timer.
    /// </summary>
    [Serializable]
    internal class HouseKeeping : Ixmebex.NLogger.Admin.IHouseKeeping
    {
        /// <summary>
        /// Created in the constructor but not started; StartHouseKeeperTimer must be called before
        /// any timed session runs.
        /// </summary>
        [NonSerialized] private NonReEntrantTimer m_HousekeepingTimer;
        private ILogger m_ILogger;
        private IAlarmsAndEvents m_AlarmEventMgrs;
        private ITimeProvider m_TimeProvider;
        /// <summary>
        /// Selects which store lists each session asks for and which name goes into the event text.
        /// </summary>
        private eLogType m_HouseKeepingLogType;
        private TimeSpan m_HouseKeepingPeriod;
        private eHouseKeepingMethod m_HouseKeepingLogsMethod;
        private TimeSpan m_HouseKeepingLogsLifespan;
        private TimeSpan m_HouseKeepingLogsOfflineLifespan;
        /// <summary>
        /// Largest number of online stores to keep; in the Time method, 0 means no count limit, so
        /// age alone decides.
        /// </summary>
        private short m_HouseKeepingLogsNumber;
        /// <summary>
        /// Largest number of offline stores to keep, with the same 0 rule in the Time method as the
        /// online count.
        /// </summary>
        private short m_HouseKeepingLogsOfflineNumber;
        private TimeSpan m_LogAgePeriod;
        private string m_JobFolderDrive;

        /// <summary>
        /// Subscribers are told after a session takes a store offline or deletes one, so they can
        /// save job data.
        /// </summary>
        SuperDelegate m_JobUpdateEventDelegate = new SuperDelegate("m_JobUpdateEventDelegate");

        public HouseKeeping(eLogType eType, TimeSpan Period, eHouseKeepingMethod Method, 
                            TimeSpan Lifespan, TimeSpan LifespanOffline, short LogsNum, short LogsNumOffline, 
                            TimeSpan LogAge, string sJobFolderDrive, ITimeProvider itp)
        {
            m_TimeProvider       = itp;
            m_HouseKeepingLogType = eType;
            m_HouseKeepingPeriod = Period;
            
            m_HouseKeepingLogsMethod          = Method;
            m_HouseKeepingLogsLifespan        = Lifespan;
            m_HouseKeepingLogsOfflineLifespan = LifespanOffline;
            m_HouseKeepingLogsNumber          = LogsNum;
            m_HouseKeepingLogsOfflineNumber   = LogsNumOffline;
            m_LogAgePeriod                    = LogAge;

            m_JobFolderDrive = sJobFolderDrive;

            // For the Time method the counts passed in are replaced by how many logs of length
            // LogAge fit in each lifespan, rounded up.
            if (Method == eHouseKeepingMethod.Lifespan )
            {
                try
                {
                    // A zero LogAge would make DivRem divide by zero, so the passed-in counts are
                    // kept as they are.
                    if (LogAge.Ticks != 0)
                    {
                        long iRemainder = 0;
                        // Example: a 36-hour lifespan and a 24-hour LogAge give 1 with 12 hours
                        // left over, so the kept count becomes 2.
                        m_HouseKeepingLogsNumber = (short)Math.DivRem(Lifespan.Ticks, LogAge.Ticks, out iRemainder);
                        if (iRemainder > 0)
                            m_HouseKeepingLogsNumber++;

                        m_HouseKeepingLogsOfflineNumber = (short)Math.DivRem(LifespanOffline.Ticks, LogAge.Ticks, out iRemainder);
                        if (iRemainder > 0)
                            m_HouseKeepingLogsOfflineNumber++;
                    }
                }
                catch (Exception)
                {
                }
            }
            
            m_HousekeepingTimer = null;
            // Must run after m_HouseKeepingPeriod is set, because the interval is copied from it
            // here.
            InitialiseHouseKeeperTimer();
        }

        private void InitialiseHouseKeeperTimer()
        {
            try
            {
                m_HousekeepingTimer = new NonReEntrantTimer();
                // TotalMilliseconds matches the unit of the timer's Interval property.
                m_HousekeepingTimer.Interval = m_HouseKeepingPeriod.TotalMilliseconds;
                m_HousekeepingTimer.Elapsed += new ElapsedEventHandler(HousekeepingTimerElapsed);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[HK] Unexpected exception thrown when initialising house keeper timer.", 51121);
            }
        }

        /// <summary>
        /// One timed pass: an event before and an event after the session, both carrying the log
        /// type's display name.
        /// </summary>
        private void HousekeepingTimerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Holds one name for the three known log types and stays empty for any other type.
                List<string> sList = new List<string>();
                
                if (m_HouseKeepingLogType == eLogType.eDataLog)
                {
                    sList.Add("Data Log");
                }
                else if (m_HouseKeepingLogType == eLogType.eEventLog)
                {
                    sList.Add("Event Log");
                }
                else if (m_HouseKeepingLogType == eLogType.eCalEventLog)
                {
                    sList.Add("Calibration Event Log");
                }

                if (m_AlarmEventMgrs != null)
                {
                    m_AlarmEventMgrs.RaiseEvent(null, null, null, 50043, sList);
                }

                // The virtual entry point is called here, so a subclass override changes what the
                // timer does.
                AdhocHouseKeepingSession();

                if (m_AlarmEventMgrs != null)
                {
                    m_AlarmEventMgrs.RaiseEvent(null, null, null, 50044, sList);
                }
            }
            catch (Exception eEx)
            {
                WindowsEvent.Log(eEx);
            }
        }

        public void StartHouseKeeperTimer()
        {
            try
            {
                // The interval is read again so that a period changed by Load or by the property
                // takes effect from this start.
                m_HousekeepingTimer.Interval = m_HouseKeepingPeriod.TotalMilliseconds;
                m_HousekeepingTimer.Start();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[HK] Unexpected exception thrown when starting house keeper timer.", 51122);
            }
        }
        
        public void StopHouseKeeperTimer()
        {
            try
            {
                m_HousekeepingTimer.Stop();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[HK] Unexpected exception thrown when stopping house keeper timer.", 51123);
            }
        }

        /// <summary>
        /// Handles a batch of disk events; a try inside the loop lets one failing item leave the
        /// rest of the batch unaffected.
        /// </summary>
        public void HouseKeepingEventHandler(object sender, System.Collections.Generic.IList<EventArgs> eaList)
        {
            foreach(EventArgs ea in eaList)
            {
                try
                {
                    // Event args of any other type are skipped without notice.
                    if (ea is MonitoredDiskEventArgs)
                    {
                        MonitoredDiskEventArgs mdArgs = (MonitoredDiskEventArgs)ea;

                        System.Collections.Generic.List<string> sList = new System.Collections.Generic.List<string>();
                        // The drive string is the only payload of the disk events raised below.
                        sList.Add(mdArgs.MonitoredDiskDrive);

                        if (mdArgs.MonitoredDiskEvent == eMonitoredDiskEvent.MinimumThresholdSet)
                        {
                            if (m_AlarmEventMgrs != null)
                            {
                                m_AlarmEventMgrs.RaiseEvent(null, null, null, 50018, sList);
                            }
                        }
                        else if (mdArgs.MonitoredDiskEvent == eMonitoredDiskEvent.MinimumThresholdClear)
                        {
                            if (m_AlarmEventMgrs != null)
                            {
                                m_AlarmEventMgrs.RaiseEvent(null, null, null, 50019, sList);
                            }
                        }
                        else if (mdArgs.MonitoredDiskEvent == eMonitoredDiskEvent.WarningThresholdSet)
                        {
                            if (m_AlarmEventMgrs != null)
                            {
                                m_AlarmEventMgrs.RaiseEvent(null, null, null, 50020, sList);
                            }

                            // Perform house keeping on data log repositories
							// But only on the job log folders not the cal or event log folders.
                            WarningHouseKeepingSession(mdArgs.MonitoredDiskDrive);
                        }
                        else if (mdArgs.MonitoredDiskEvent == eMonitoredDiskEvent.WarningThresholdClear)
                        {
                            if (m_AlarmEventMgrs != null)
                            {
                                m_AlarmEventMgrs.RaiseEvent(null, null, null, 50021, sList);
                            }
                        }
                        else if (mdArgs.MonitoredDiskEvent == eMonitoredDiskEvent.CriticalThresholdSet)
                        {
                            // Perform house keeping on data log repositories
							// But only on the job log folders not the cal or event log folders.
                            CriticalHouseKeepingSession(mdArgs.MonitoredDiskDrive);
                        }
                    }
                }
                catch (Exception eEx)
                {
                    WindowsEvent.Log(eEx, "[LOG]:[HK] Unexpected exception thrown when handling house keeping event.", 51124);
                }
            }
        }
        
        /// <summary>
        /// The virtual wrapper that the timer calls; the warning and critical paths call the Impl
        /// method directly, so an override here does not reach them.
        /// </summary>
        public virtual bool AdhocHouseKeepingSession()
        {
            return AdhocHouseKeepingSessionImpl();
        }
        
        /// <summary>
        /// Runs one session in three phases: detach idle read-only offline stores, take old online
        /// stores offline, then delete old offline stores. The result is true only when the method
        /// is Time or Number and no exception escaped. Any other method value still runs the first
        /// phase.
        /// </summary>
        public bool AdhocHouseKeepingSessionImpl()
        {
            bool bSuccess = false;
            int nDeOfflined = 0;
            int nDeleted = 0;
            int nClosed = 0;

            try
            {
                List<IRepositoryDetails> rList = null;
                List<IRepositoryDetails> atRList = null;
                IRepositoryDetails activeRepositoryDetails = null;
                IRepositoryDetails nextRepositoryDetails = null;
                // Store names are gathered per kind of change so that each kind gets one event
                // listing its names.
                List<string> reposToDeOfflineList = new List<string>();
                List<string> reposToOfflineList = new List<string>();
                List<string> reposToDeleteList = new List<string>();

                if (LoggerInterface != null)
                {
                    atRList = LoggerInterface.LoggerRepositoryInterface.GetAttachedOfflineRepositoryDetails(m_HouseKeepingLogType);
                }

                if (atRList != null && atRList.Count > 0)
                {
                    CommonTime nowTime = m_TimeProvider.GetApproximateCommonTime();
                    // Offline stores opened for reading stay attached until they have been idle
                    // for this long.
                    TimeSpan minTime = new TimeSpan(0, 20, 0);

                    foreach (IRepositoryDetails rDet in atRList)
                    {
                        TimeSpan diffTime = nowTime - rDet.DTLastRead;
                        
                        if (rDet.AttachedForRead == true)
                        {
                            // A store with no last-read time at all is detached straight away.
                            // Example: one last read 25 minutes ago passes the 20-minute limit.
                            if (diffTime > minTime || rDet.DTLastRead == CommonTime.MinValue)
                            {
                                LoggerInterface.LoggerAdminInterface.DetachOfflineRepository(rDet);
                                reposToDeOfflineList.Add(rDet.Name);
                                ++nDeOfflined;
                            }
                        }
                    }
                }

                // The active and next stores are read once so that both later phases can protect
                // them by Index.
                if (LoggerInterface != null)
                {
                    rList = LoggerInterface.LoggerRepositoryInterface.GetOnlineRepositoryDetails(m_HouseKeepingLogType);
                    activeRepositoryDetails = LoggerInterface.LoggerRepositoryInterface.GetActiveRepository(m_HouseKeepingLogType);
                    nextRepositoryDetails = LoggerInterface.LoggerRepositoryInterface.GetNextRepository(m_HouseKeepingLogType);
                }

                if (m_HouseKeepingLogsMethod == eHouseKeepingMethod.Lifespan)
                {
                    CommonTime nowTime = m_TimeProvider.GetApproximateCommonTime();
                    // Counts down as stores go offline, so the loop stops taking stores once the
                    // kept count is reached.
                    int numLog = rList.Count;

                    foreach (IRepositoryDetails rDet in rList)
                    {
                        // A store with no closing time is still open, so age cannot be judged and
                        // it is left alone.
                        if (rDet != null && rDet.DTClosed != CommonTime.MinValue)
                        {
                            if (nowTime - rDet.DTClosed > m_HouseKeepingLogsLifespan)
                            {
                                // Example: five expired online stores and a limit of 3; the first
                                // two that are not protected go offline, numLog drops from 5 to 3,
                                // and the rest stay.
                                if (m_HouseKeepingLogsNumber == 0 || numLog > m_HouseKeepingLogsNumber)
                                {
                                    bool isNextLog = false;

                                    if (nextRepositoryDetails != null && rDet.Index == nextRepositoryDetails.Index)
                                    {
                                        isNextLog = true;
                                    }

                                    // If there is no active store, this test fails for every
                                    // store, so nothing is taken offline.
                                    if (activeRepositoryDetails != null && rDet.Index != activeRepositoryDetails.Index && !isNextLog)
                                    {
                                        LoggerInterface.LoggerAdminInterface.OfflineRepository(rDet);
                                        reposToOfflineList.Add(rDet.Name);
                                        ++nClosed;

                                        --numLog;
                                    }
                                }
                            }
                        }
                    }

                    if (LoggerInterface != null)
                    {
                        // Read again after the offline step, so stores just taken offline are
                        // counted and can be deleted in this same session if they are old enough.
                        rList = LoggerInterface.LoggerRepositoryInterface.GetOfflineRepositoryDetails(m_HouseKeepingLogType);
                    }

                    numLog = rList.Count;

                    foreach (IRepositoryDetails rDet in rList)
                    {
                        if (rDet != null && rDet.DTClosed != CommonTime.MinValue)
                        {
                            if (!rDet.Online)
                            {
                                TimeSpan tDiff = nowTime - rDet.DTClosed;
                                // Deletion age runs from closing time over both lifespans.
                                // Example: 10 days online plus 5 days offline means deletion 15
                                // days after closing.
                                TimeSpan tLife = m_HouseKeepingLogsLifespan + m_HouseKeepingLogsOfflineLifespan;
                                if (tDiff > tLife)
                                {
                                    if (m_HouseKeepingLogsOfflineNumber == 0 || numLog > m_HouseKeepingLogsOfflineNumber)
                                    {
                                        bool isNextLog = false;

                                        if (nextRepositoryDetails != null && rDet.Index == nextRepositoryDetails.Index)
                                        {
                                            isNextLog = true;
                                        }

                                        if (activeRepositoryDetails != null && rDet.Index != activeRepositoryDetails.Index && !isNextLog)
                                        {
                                            LoggerInterface.LoggerAdminInterface.DeleteRepository(rDet);
                                            reposToDeleteList.Add(rDet.Name);
                                            ++nDeleted;
                                            --numLog;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    bSuccess = true;
                }
                else if (m_HouseKeepingLogsMethod == eHouseKeepingMethod.Number)
                {
                    // Takes the leading Count minus limit entries of the list, so which stores go
                    // depends on the order the list arrives in. Example: 30 online and a limit of
                    // 24 visits indices 0 to 5.
                    if (rList.Count > m_HouseKeepingLogsNumber)
                    {
                        for (int i = 0, j = rList.Count - m_HouseKeepingLogsNumber; i < j; ++i)
                        {
                            IRepositoryDetails rDet = rList[i];

                            bool isNextLog = false;

                            if (rDet != null && nextRepositoryDetails != null && rDet.Index == nextRepositoryDetails.Index)
                            {
                                isNextLog = true;
                            }

                            if (rDet != null && activeRepositoryDetails != null && rDet.Index != activeRepositoryDetails.Index && !isNextLog)
                            {
                                LoggerInterface.LoggerAdminInterface.OfflineRepository(rDet);
                                reposToOfflineList.Add(rDet.Name);
                                ++nClosed;
                            }
                            else
                            {
                                // The first null, active or next store ends the loop, so no store
                                // after it in the list is taken in this pass.
                                break;
                            }
                        }
                    }

                    if (LoggerInterface != null)
                    {
                        rList = LoggerInterface.LoggerRepositoryInterface.GetOfflineRepositoryDetails(m_HouseKeepingLogType);
                    }

                    // No zero rule applies here, so an offline limit of 0 deletes every offline
                    // store up to the first protected one.
                    if (rList.Count > m_HouseKeepingLogsOfflineNumber)
                    {
                        for (int i = 0, j = rList.Count - m_HouseKeepingLogsOfflineNumber; i < j; ++i)
                        {
                            IRepositoryDetails rDet = rList[i];

                            bool isNextLog = false;

                            if (rDet != null && nextRepositoryDetails != null && rDet.Index == nextRepositoryDetails.Index)
                            {
                                isNextLog = true;
                            }

                            if (rDet != null && activeRepositoryDetails != null && rDet.Index != activeRepositoryDetails.Index && !isNextLog)
                            {
                                LoggerInterface.LoggerAdminInterface.DeleteRepository(rDet);
                                reposToDeleteList.Add(rDet.Name);
                                ++nDeleted;
                            }
                            else
                            {
                                // The same stop rule as the offline step.
                                break;
                            }
                        }
                    }

                    bSuccess = true;
                }

                if (nClosed > 0 || nDeleted > 0)
                {
                    // The job-update event and the save request are sent only when something is
                    // subscribed.
                    if (m_JobUpdateEventDelegate.SubscriberCount > 0)
                    {
                        if (m_AlarmEventMgrs != null)
                        {
                            m_AlarmEventMgrs.RaiseEvent(null, null, null, 50063, null);
                        }

                        m_JobUpdateEventDelegate.Fire(this, new EventArgs());
                    }
                }

                // Detaching idle stores alone still leads to per-kind events; a session that
                // changed nothing raises the "no files" event.
                if( nClosed > 0 || nDeleted > 0 || nDeOfflined > 0)
                {
                    RaiseEventsOnRepositoryModifiedState(m_HouseKeepingLogType, nClosed, reposToOfflineList, HouseKeepingEventsEnum.eHKOfflinedLogFiles);

                    RaiseEventsOnRepositoryModifiedState(m_HouseKeepingLogType, nDeleted, reposToDeleteList, HouseKeepingEventsEnum.eHKDeletedLogFiles);

                    RaiseEventsOnRepositoryModifiedState(m_HouseKeepingLogType, nDeOfflined, reposToDeOfflineList, HouseKeepingEventsEnum.eHKDeOfflinedLogFiles);                    
                }
                else
                {
                    RaiseEventsOnRepositoryModifiedState(m_HouseKeepingLogType, 0, null, HouseKeepingEventsEnum.eHKDeletedNoFiles);
                }
            }
            catch (Exception eEx)
            {
                WindowsEvent.Log(eEx, "[LOG]:[HK] Unexpected exception thrown during adhoc house keeping session.", 51125);
            }

            return bSuccess;
        }
        
        /// <summary>
        /// Builds and raises one change event: the log type name, then the count and the short
        /// names, except for the "no files" event, which carries only the type name. Returns true
        /// only when the event was actually raised.
        /// </summary>
        private bool RaiseEventsOnRepositoryModifiedState(eLogType eHKLogType, int nReps, List<string> RepNames, HouseKeepingEventsEnum eHKEvtNum)
        {
            bool bSuccess = false;

            // Kinds with a zero count raise nothing, so the caller can pass all three kinds
            // without checking each.
            if (nReps > 0 || eHKEvtNum == HouseKeepingEventsEnum.eHKDeletedNoFiles)
            {
                try
                {
                    List<string> sList = new List<string>();

                    if (eHKLogType == eLogType.eDataLog)
                    {
                        sList.Add("Data Log");
                    }
                    else if (eHKLogType == eLogType.eEventLog)
                    {
                        sList.Add("Event Log");
                    }
                    else if (eHKLogType == eLogType.eCalEventLog)
                    {
                        sList.Add("Calibration Event Log");
                    }

                    if (eHKEvtNum != HouseKeepingEventsEnum.eHKDeletedNoFiles)
                    {
                        sList.Add(nReps.ToString());

                        string sNList = "";

                        foreach (string sName in RepNames)
                        {
                            // Keeps the text after the last underscore. Example: "JobA_0003" and
                            // "JobA_0004" give "0003, 0004"; a name with no underscore is used
                            // whole, since -1 + 1 is 0.
                            string sN = sName.Substring(sName.LastIndexOf('_') + 1);
                            if (sNList == "")
                                sNList = sN;
                            else
                                sNList = sNList + ", " + sN;
                        }

                        sList.Add(sNList);
                    }

                    if (m_AlarmEventMgrs != null)
                    {
                        m_AlarmEventMgrs.RaiseEvent(null, null, null, (int)eHKEvtNum, sList);
                        bSuccess = true;
                    }
                }
                catch (Exception eEx)
                {
                    WindowsEvent.Log(eEx, "[LOG]:[HK] Unexpected exception thrown raising repository status changed event");
                    bSuccess = false;
                }
            }

            return bSuccess;
        }
        
        /// <summary>
        /// Wraps a session in start and end events for a disk at its warning mark; the end event is
        /// raised whatever the outcome.
        /// </summary>
        public virtual bool WarningHouseKeepingSession(String sDrive)
        {
            bool bSuccess = false;

            List<string> sList = new List<string>();
            sList.Add(sDrive);

            if (m_AlarmEventMgrs != null)
            {
                m_AlarmEventMgrs.RaiseEvent(null, null, null, 50016, sList);
            }

            // An exact, case-sensitive match with the job folder drive is needed; other drives get
            // only the two events and false.
            if (sDrive == m_JobFolderDrive)
            {
                bSuccess = AdhocHouseKeepingSessionImpl();
            }

            if (m_AlarmEventMgrs != null)
            {
                m_AlarmEventMgrs.RaiseEvent(null, null, null, 50017, sList);
            }

            return bSuccess;
        }
        
        /// <summary>
        /// The same flow as the warning session, with its own pair of event ids, for a disk at its
        /// critical mark.
        /// </summary>
        public virtual bool CriticalHouseKeepingSession(String sDrive)
        {
            bool bSuccess = false;

            List<string> sList = new List<string>();
            sList.Add(sDrive);

            if (m_AlarmEventMgrs != null)
            {
                m_AlarmEventMgrs.RaiseEvent(null, null, null, 50012, sList);
            }

            if (sDrive == m_JobFolderDrive)
            {
                bSuccess = AdhocHouseKeepingSessionImpl();
            }
            
            if (m_AlarmEventMgrs != null)
            {
                m_AlarmEventMgrs.RaiseEvent(null, null, null, 50013, sList);
            }

            return bSuccess;
        }

        /// <summary>
        /// Starts the orphan cleanup for DeNovo stores only; any other repository type returns
        /// without doing anything.
        /// </summary>
        public void CleanUpOrphanedDeNovoDatabases(string sServer, eConnectionStringType eConnect, 
            string sUser, string sPwd, string sActiveJobName, string sSysAdminPwd, eRepositoryType eRepType)
        {
            // This is run as a separate thread because of the time it takes querying the large
            // databases if there are a lot of attached DBs.
            try
            {
                if (eRepType == eRepositoryType.SQLServer)
                {
                    // The order of entries must match the indices the thread method reads them
                    // back from.
                    List<object> oList = new List<object>();
                    oList.Add(sServer);
                    oList.Add(eConnect);
                    oList.Add(sUser);
                    oList.Add(sPwd);
                    oList.Add(sActiveJobName);
                    oList.Add(sSysAdminPwd);
                    oList.Add(eRepType);

                    Thread cleanUp = new Thread(this.CleanUpOrphanedDeNovoDatabasesThread);
                    cleanUp.Name = "CleanUpOrphanedDeNovoDatabasesThread";
                    // A background thread does not keep the process alive if the program exits
                    // while the cleanup is still running.
                    cleanUp.IsBackground = true;
                    object o = oList;
                    cleanUp.Start(o);
                }            
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[HK] Unexpected exception thrown when starting clean up orphaned log repository files thread.", 51126);
            }
        }

        /// <summary>
        /// Detaches every attached DeNovo database whose name prefix is not the active job, and
        /// raises an event for each detach plus a start and an end event.
        /// </summary>
        public void CleanUpOrphanedDeNovoDatabasesThread(object obj)
        {
            if (m_AlarmEventMgrs != null)
            {
                m_AlarmEventMgrs.RaiseEvent(null, null, null, 50039, null);
            }

            List<object> oList = null;
            string sServerName = string.Empty;
            string sUser = string.Empty;
            string sPwd = string.Empty;
            string sActiveJobName = string.Empty;
            eConnectionStringType eConnect = eConnectionStringType.eTrustedConnection;
            string sSysAdminPwd = string.Empty;
            eRepositoryType eRepType = eRepositoryType.SQLServer;

            try
            {
                oList = (List<object>)obj;
                sServerName = (String)oList[0];
                eConnect = (eConnectionStringType)oList[1];
                sUser = (String)oList[2];
                sPwd = (String)oList[3];
                sActiveJobName = (String)oList[4];
                sSysAdminPwd = (string)oList[5];

                // The repository type is optional in the list; without it the DeNovo default
                // stays.
                if (oList.Count == 7)
                {
                    eRepType = (eRepositoryType)oList[6];
                }
            }
            catch (Exception eEx)
            {
                // If unpacking fails, the defaults above stay in place and the cleanup below still
                // runs with them.
                WindowsEvent.Log(eEx, "CleanUpOrphanedDeNovoDatabasesThread assignment of thread variables exception.");
            }

            short nDetCount = 0;

            try
            {
                RepositoryAdmin rAdmin = new RepositoryAdmin(eRepType);
                
                if (rAdmin != null)
                {
                    ConnectionDetails conDet = null;

                    // SQL login uses the given user; the sa choice uses the sa login with the
                    // sysadmin password; anything else uses integrated security.
                    if (eConnect == eConnectionStringType.eUserConnection)
                    {
                        conDet = new ConnectionDetails(new Microsoft.SqlServer.Management.Common.ServerConnection(sServerName, sUser, sPwd));
                    }
                    else if (eConnect == eConnectionStringType.eSysAdminConnection)
                    {
                        conDet = new ConnectionDetails(new Microsoft.SqlServer.Management.Common.ServerConnection(sServerName, "sa", sSysAdminPwd));
                    }
                    else
                    {
                        conDet = new ConnectionDetails(new Microsoft.SqlServer.Management.Common.ServerConnection(sServerName));
                    }

                    try
                    {
                        // ServerConnection.ConnectTimeout is in seconds; it is set in its own try
                        // so that a failure here does not stop the cleanup.
                        conDet.SvrCon.ConnectTimeout = 30;
                    }
                    catch (Exception eEx)
                    {
                        WindowsEvent.Log(eEx, "[LOG]:[RA] Unexpected exception setting server connection's ConnectTimeout");
                    }

                    List<string> attachedList = new List<string>();

                    if (rAdmin.GetAttachedDeNovoRepositoryList(conDet, ref attachedList))
                    {
                        foreach (string sRepName in attachedList)
                        {
                            int i = sRepName.LastIndexOf('_');

                            // A name needs an underscore after at least one character; names
                            // without one are never detached.
                            if (i > 0)
                            {
                                string sRepNameValue = sRepName.Substring(0, i);

                                // Example: "Survey12_0007" has the prefix "Survey12", which
                                // matches an active job of "survey12" because case is ignored, so
                                // that database is kept.
                                if (!string.Equals(sRepNameValue, sActiveJobName, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    RepositoryDetails rDet = new RepositoryDetails();
                                    rDet.Server = sServerName;
                                    rDet.Name = sRepName;
                                    rDet.eConnectionType = eConnect;
                                    rDet.User = sUser;
                                    rDet.Password = sPwd;
                                    rDet.SysAdminPwd = sSysAdminPwd;

                                    bool bDetachSuccess = rAdmin.DetachRepository(rDet);

                                    if (m_AlarmEventMgrs != null)
                                    {
                                        List<string> sList = new List<string>();
                                        sList.Add(sRepName);
                                        sList.Add(sServerName);

                                        // Starts as the failure event id and is switched to the
                                        // success id only when the detach worked.
                                        int iEvtId = 50041;

                                        if (bDetachSuccess)
                                        {
                                            // Detaches are counted only when an event sink is set,
                                            // which is also the only case in which the count is
                                            // reported.
                                            ++nDetCount;
                                            iEvtId = 50040;
                                        }

                                        m_AlarmEventMgrs.RaiseEvent(null, null, null, iEvtId, sList);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[HK] Unexpected exception thrown in CleanUpOrphanedDeNovoDatabasesThread().", 59126);
            }

            if (m_AlarmEventMgrs != null)
            {
                List<string> sList = new List<string>();
                sList.Add(nDetCount.ToString());
                m_AlarmEventMgrs.RaiseEvent(null, null, null, 50042, sList);
            }
        }
       
        /// <summary>
        /// Reads four settings with fallbacks; the offline lifespan and offline count are not
        /// stored in XML and keep their current values. The timer is not reset here.
        /// </summary>
        public virtual void Load(XmlElement e)
        {
            try
            {
                // Default values are TimeSpan tick counts of 100 ns each: 36,000,000,000 ticks is
                // one hour, and the lifespan default of 864,000,000,000 is ten days.
                HouseKeepingPeriod = new TimeSpan(Convert.ToInt64(XMLHelper.LoadAttribute(e, "Period", "36000000000")));
                // A missing or unreadable method falls back to Number.
                HouseKeepingLogsMethod = HKMethodFromString(XMLHelper.LoadAttribute(e, "Method", "Number"));
                HouseKeepingLogsLifespan = new TimeSpan(Convert.ToInt64(XMLHelper.LoadAttribute(e, "Lifespan", "864000000000")));
                HouseKeepingLogsNumber = Convert.ToInt16(XMLHelper.LoadAttribute(e, "Number", "24"));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[HK] Unexpected exception thrown when loading job data.", 51127);
            }
        }
        
        /// <summary>
        /// Writes the same four attributes that Load reads: periods as tick counts and the method
        /// as its enum name, so a saved element loads back to the same values.
        /// </summary>
        public virtual void Save(ref XmlDocument doc, ref XmlElement e)
        {
            try
            {
                XMLHelper.SaveAttribute(ref doc, ref e, "Period", HouseKeepingPeriod.Ticks.ToString());
                XMLHelper.SaveAttribute(ref doc, ref e, "Method", HouseKeepingLogsMethod.ToString());
                XMLHelper.SaveAttribute(ref doc, ref e, "Lifespan", HouseKeepingLogsLifespan.Ticks.ToString());
                XMLHelper.SaveAttribute(ref doc, ref e, "Number", HouseKeepingLogsNumber.ToString());
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[HK] Unexpected exception thrown when saving job data.", 51128);
            }
        }        

        private eHouseKeepingMethod HKMethodFromString(string Str)
        {
            eHouseKeepingMethod h = eHouseKeepingMethod.Number;
            try
            {
                // Case is ignored, so "number" and "Number" both parse.
                h = (eHouseKeepingMethod)Enum.Parse(typeof(eHouseKeepingMethod), Str, true );
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[HK] Unexpected exception getting house keeping method from a string.", 51129);
            }

            return h;
        }
        
        /// <summary>
        /// Adds the given delegate to the job-update delegate fired at the end of a session; null
        /// input is ignored.
        /// </summary>
        public virtual void SubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate)
        {
            if (m_JobUpdateEventDelegate != null && JobSaveRequestDelegate != null)
            {
                m_JobUpdateEventDelegate.SubscribeTo(JobSaveRequestDelegate, 0);
            }
        }

        public virtual TimeSpan HouseKeepingPeriod
        {
            get { return m_HouseKeepingPeriod; }
            set { m_HouseKeepingPeriod = value; }
        }

        public virtual eHouseKeepingMethod HouseKeepingLogsMethod
        {
            get { return m_HouseKeepingLogsMethod; }
            set { m_HouseKeepingLogsMethod = value; }
        }

        public virtual TimeSpan HouseKeepingLogsLifespan
        {
            get { return m_HouseKeepingLogsLifespan; }
            set { m_HouseKeepingLogsLifespan = value; }
        }

        public virtual TimeSpan HouseKeepingLogsOfflineLifespan
        {
            get { return m_HouseKeepingLogsOfflineLifespan; }
            set { m_HouseKeepingLogsOfflineLifespan = value; }
        }

        public virtual short HouseKeepingLogsNumber
        {
            get { return m_HouseKeepingLogsNumber; }
            set { m_HouseKeepingLogsNumber = value; }
        }
        public virtual short HouseKeepingLogsOfflineNumber
        {
            get { return m_HouseKeepingLogsOfflineNumber; }
            set { m_HouseKeepingLogsOfflineNumber = value; }
        }

        /// <summary>
        /// Must be set before a session runs; without it the store lists stay null and the session
        /// ends in its exception handler.
        /// </summary>
        public ILogger LoggerInterface
        {
            get { return m_ILogger; }
            set { m_ILogger = value; }
        }

        /// <summary>
        /// Write-only; while it is unset, every event raise in this class is skipped.
        /// </summary>
        public IAlarmsAndEvents LoggerAlarmAndEvents
        {
            set { m_AlarmEventMgrs = value; }
        }
    }
}
