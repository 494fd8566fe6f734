/*
 * Keeps, for each registered component, a dictionary of live alarms and moves each alarm through
 * the states Set (cleared), Active and Ack, recording every transition as an AlarmStateChange.
 * Components call Register first so their XML alarm definitions are loaded; RaiseAlarm then builds
 * summary and description text from those definitions, while ClearAlarm, the ClearAlarms
 * overloads, ClearAllAlarms, ReActivateAlarm and AcknowledgeAlarm move existing alarms between
 * states. Every change to the store runs under m_AlarmManagerLock and updates the severity
 * counters in m_AlarmManagerStatus and the cached latest and latest severest alarms; logging to
 * AlarmPersistance, events to the event manager and subscriber delegates mostly follow once the
 * lock is released. A timer purges alarms that have stayed cleared past a lifespan, and fire-once
 * and fire-never lists read from an XML settings file suppress repeated or unwanted raises.
 * History queries are passed straight through to AlarmPersistance.
 */
using Microsoft.Win32;
using Ixmebex.ApplicationSettings;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Repository;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Xml;

namespace Ixmebex.AlarmModel
{
    /// <summary>
    /// One object implements the core, client UI, client component and history interfaces, so every
    /// kind of caller shares the same alarm store, counters, cached alarms and subscriber lists.
    /// </summary>
    [Serializable]
    public class AlarmManager : EverlastingMarshalByRefObject, IAlarmManager, IAlarmManagerClientUI, IAlarmManagerClientComponent, IAlarmManagerHistory
    {
        #region Member Variables

        // Write Lock
        /// <summary>
        /// Controls front door access to the data functionality of the AlarmManager
        /// </summary>
        /// 

        readonly LevelledReaderWriterLockSlim m_AlarmManagerLock = new LevelledReaderWriterLockSlim(3.0, "AlarmManagerLock");

        // Application settings
        readonly string ApplicationLoggerRegistryPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\Ixmebex International Ltd\" + ProductSettings.InstallName + @"\Logger";

        // Registered Component data structure
        Dictionary<DataObjectUID, AlarmRegisteredComponent> m_RegisteredComponents;
        // Alarms data structure
        Dictionary<DataObjectUID, Dictionary<DataObjectUID, IAlarm>> m_Alarms;

        // Current alarm status
        IAlarmManagerStatus m_AlarmManagerStatus = null;

        /// <summary>
        /// Holds the most recently raised or reactivated alarm, sent to new-alarm subscribers and
        /// returned by SubscribeToNewAlarmsUpdate; it is reset to null and announced as null once
        /// no alarm is Active or Ack (GetLatestSeverestAlarm) or the store holds no alarms at all
        /// (housekeeping).
        /// </summary>
        IAlarm m_LatestAlarm = null;

        // Latest Severest Alarm
        IAlarm m_LatestSeverestAlarm = null;
        /// <summary>
        /// Lock object for the Latest Severest Alarm
        /// </summary>
        LevelledReaderWriterLockSlim m_LatestSeverestAlarmLock = new LevelledReaderWriterLockSlim(1.0, "m_LatestSeverestAlarmLock");

        // Historic alarm state change retrieval
        List<ILoggerDataItem> m_AlarmStateChanges = new List<ILoggerDataItem>();
        /// <summary>
        /// Signalled by GetAlarmStateChangesHandler when the logger reports a retrieval complete;
        /// the handler fills m_AlarmStateChanges before setting it.
        /// </summary>
        AutoResetEvent m_AlarmStateChangesDone = new AutoResetEvent(false);

        // Update Handlers
        /// <summary>
        /// Delegate for fire alarms updates
        /// </summary>
        readonly SuperDelegate m_ReceivedAlarmDelegate = new SuperDelegate("m_ReceivedAlarmDelegate");
        /// <summary>
        /// Fired with m_LatestAlarm after a successful raise or reactivation, and with null once
        /// nothing Active or Ack remains; the delegates that follow carry, in turn, the latest
        /// severest alarm, state-change batches, the status counters and combined alarm and
        /// state-change data.
        /// </summary>
        readonly SuperDelegate m_ReceivedNewAlarmDelegate = new SuperDelegate("m_ReceivedNewAlarmDelegate");
        /// <summary>
        /// Delegate for fire alarms updates
        /// </summary>
        readonly SuperDelegate m_ReceivedLatestSeverestAlarmDelegate = new SuperDelegate("m_ReceivedLatestSeverestAlarmDelegate");
        /// <summary>
        /// Delegate for alarm state changes updates
        /// </summary>
        readonly SuperDelegate m_ReceivedAlarmStateChangesDelegate = new SuperDelegate("m_ReceivedAlarmStateChangesDelegate");
        /// <summary>
        /// Delegate for alarm manager status updates updates
        /// </summary>
        readonly SuperDelegate m_ReceivedAlarmManagerStatusDelegate = new SuperDelegate("m_ReceivedAlarmManagerStatusDelegate");
        /// <summary>
        /// Delegate for alarm data updates (alarms and alarm state changes)
        /// </summary>
        readonly SuperDelegate m_ReceivedAlarmDataDelegate = new SuperDelegate("m_ReceivedAlarmDataDelegate");

        // Housekeeping timer
        readonly NonReEntrantTimer m_AlarmHousekeepingTimer = new NonReEntrantTimer();

        /// <summary>
        /// Period of the housekeeping timer in milliseconds; InitialiseHouseKeepingTimer copies it
        /// into the timer once, so changing the field later has no effect on the running timer.
        /// </summary>
        int m_AlarmHousekeepingTimerIntervalMs;
        /// <summary>
        /// Age limit compared with the time since a cleared alarm's last change. With both timings
        /// at 30000 ms, an alarm cleared 5 s after a tick is 25 s old at the next tick and kept,
        /// then 55 s old at the one after and purged, so cleared alarms stay between 30 and about
        /// 60 seconds.
        /// </summary>
        int m_ClearedAlarmLifespanMs;

        // Event manager
        EventModel.IEventManager m_IEventManager;

        // LoggerRepository
        AlarmPersistance m_AlarmPersistance;

        // Local time provider
        Ixmebex.Time.ITimeProvider m_TimeProvider;

        // Fire Once Alarm Data
        List<FireOnceAlarmInfo> m_FireOnceAlarmInfoList = new List<FireOnceAlarmInfo>();
        /// <summary>
        /// Entries read from the FireNeverAlarmInfoList element of the settings file; they reuse
        /// the FireOnceAlarmInfo type and are consulted through IsFireNeverAlarm by the RaiseAlarm
        /// overload without ParentUID, which then returns null without storing anything.
        /// </summary>
        List<FireOnceAlarmInfo> m_FireNeverAlarmInfoList = new List<FireOnceAlarmInfo>();
        /// <summary>
        /// Raised alarms whose type and source matched a fire-once entry; once a pair is here, both
        /// RaiseAlarm overloads and ReActivateAlarm do nothing for it. Nothing in this class
        /// removes entries, so the suppression lasts as long as the manager.
        /// </summary>
        List<IAlarm> m_PreviouslyFiredAlarms = new List<IAlarm>();
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="itp">Instrument time provider</param>
        public AlarmManager(ITimeProvider itp)
        {
            // The time provider is stored and handed to AlarmPersistance; the timestamps this
            // class puts on alarms, state changes and purges come from PCInstrumentTime.Now.
            m_TimeProvider = itp;

            // Initialise internal variables
            m_RegisteredComponents = new Dictionary<DataObjectUID, AlarmRegisteredComponent>();
            // The outer key is the registering component's UID and the inner key each alarm's
            // ObsUID; Register adds the inner dictionary right after the component record, so
            // every stored alarm belongs to a registered component.
            m_Alarms = new Dictionary<DataObjectUID, Dictionary<DataObjectUID, IAlarm>>();
            // The counters in this object are changed in this class only by
            // UpdateAlarmManagerStatus, once per recorded state change.
            m_AlarmManagerStatus = new AlarmManagerStatus();

            // The persistence helper does all logging and history reads; it gets its logger later
            // through UseLogger, and LoggerAvailable and LoggerUnavailable pass on availability
            // changes to it.
            m_AlarmPersistance = new AlarmPersistance(itp);

            // Initialise Alarm data
            m_LatestSeverestAlarm = null;

            // Both timings must be assigned before InitialiseHouseKeepingTimer runs, because that
            // method reads the interval once when it starts the timer.
            m_AlarmHousekeepingTimerIntervalMs = 30000;
            m_ClearedAlarmLifespanMs = 30000;

            // Start housekeeping
            InitialiseHouseKeepingTimer();


            // Loaded last; a missing settings file or a load error leaves both fire lists empty,
            // and then no alarm is suppressed.
            LoadFireOnceAlarmList();
        }
        /// <summary>
        /// Destructor
        /// </summary>
        ~AlarmManager()
        {
            // The finalizer only drops the two dictionary references and releases nothing else.
            if (m_RegisteredComponents != null)
            {
                m_RegisteredComponents = null;
            }
            if (m_Alarms != null)
            {
                m_Alarms = null;
            }
        }
        #endregion

        #region Housekeeping Timer
        /// <summary>
        /// Initialises the alarm housekeeping task timer
        /// </summary>
        void InitialiseHouseKeepingTimer()
        {
            // The Elapsed handler runs apart from API callers, so it takes m_AlarmManagerLock
            // itself before it touches the store.
            m_AlarmHousekeepingTimer.Interval = m_AlarmHousekeepingTimerIntervalMs;
            m_AlarmHousekeepingTimer.Elapsed += AlarmHousekeepingTimerElapsed;
            m_AlarmHousekeepingTimer.Start();
        }
        /// <summary>
        /// Periodically checks for alarms that have been cleared and rearmed, and deletes them if they have been in that state for more than an allotted time
        /// </summary>
        void AlarmHousekeepingTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Tracing defaults to off and is re-read from the registry on every tick, so setting
            // AlarmHouseKeepingDebugTrace to a positive DWORD under the logger key takes effect at
            // the next tick without a restart.
            bool bAlarmHouseKeepingTrace = false;
            int nAlarmCount = 0;

            #region check current settings
            try
            {
                int nAlarmHouseKeepingTrace = 0;
                // Registry.GetValue returns null when the key is absent and the supplied 0 when
                // only the value is absent; the unboxing cast below needs an integer value, and
                // any other type throws, is logged, and leaves tracing off.
                object oAlarmHouseKeepingTrace = Registry.GetValue(ApplicationLoggerRegistryPath, "AlarmHouseKeepingDebugTrace", 0);
                if (oAlarmHouseKeepingTrace != null)
                {
                    nAlarmHouseKeepingTrace = (int)oAlarmHouseKeepingTrace;
                }
                if (nAlarmHouseKeepingTrace > 0)
                {
                    bAlarmHouseKeepingTrace = true;
                }
            }
            catch (Exception ex)
            {
                // A failed read of the trace flag only disables tracing; the purge below still
                // runs.
                WindowsEvent.Log(ex, "", 52004);
            }
            #endregion

            try
            {
                #region perform housekeeping task
                // Events and state changes are gathered while the lock is held and published only
                // after it is released, so the event manager and state-change subscribers are never
                // called from inside the lock by this handler.
                List<EventModel.Event> aEventList = new List<EventModel.Event>();
                List<AlarmStateChange> aAlarmStateChangeList = new List<AlarmStateChange>();

                // first create trace start message
                if (bAlarmHouseKeepingTrace)
                {
                    string sMsg = "Alarm HouseKeeping Task started";
                    EventModel.Event aEvent = new EventModel.Event(null, null, null, eEventType.Debug, sMsg);
                    if (aEvent != null)
                    {
                        aEventList.Add(aEvent);
                    }
                }

                // get current time
                InstrumentTime aCurrentInstrumentTime = (InstrumentTime)Ixmebex.Helpers.PCInstrumentTime.Now;

                // The write lock is held for the whole scan, so no raise, clear or reactivation
                // can change an alarm between the age test and its removal.
                using (m_AlarmManagerLock.EnterWrite(33000))
                {
                    foreach (KeyValuePair<DataObjectUID, Dictionary<DataObjectUID, IAlarm>> kvp1 in m_Alarms)
                    {
                        // Components whose dictionary is empty add nothing to nAlarmCount and are
                        // skipped.
                        if (kvp1.Value != null && kvp1.Value.Count > 0)
                        {
                            List<DataObjectUID> AlarmsToDelete = new List<DataObjectUID>();
                            // Counts every stored alarm, including those about to be purged, so
                            // the count reaches zero only on the tick after the last alarm has
                            // gone.
                            nAlarmCount += kvp1.Value.Count;

                            foreach (KeyValuePair<DataObjectUID, IAlarm> kvp2 in kvp1.Value)
                            {
                                // create trace message if alarm is being deleted - clearing alarm is done elsewhere within this function
                                if (kvp2.Value.State == eState.Set)
                                {
                                    // Only alarms in the Set (cleared) state are candidates, and
                                    // age is measured from TimeStampLastChange; with the 30000 ms
                                    // lifespan an alarm whose last change was 31 s ago is purged,
                                    // while one 29 s old waits for the next tick.
                                    if (((Ixmebex.Helpers.PCInstrumentTime.Now - kvp2.Value.TimeStampLastChange).TotalMilliseconds > m_ClearedAlarmLifespanMs) &&
                                        kvp2.Key != null)
                                    {
                                        // Keys are gathered here and removed after the inner loop,
                                        // because removing from a Dictionary while enumerating it
                                        // throws InvalidOperationException.
                                        AlarmsToDelete.Add(kvp2.Key);
                                        // The Sv and St prefix carries the numeric severity and
                                        // state, in the same form every event message in this
                                        // class uses.
                                        string sMsg = string.Format("Sv{0}St{1}Cleared Alarm Purged: {2}", (int)kvp2.Value.Severity, (int)eState.Set, kvp2.Value.Summary);
                                        EventModel.Event aEvent = new EventModel.Event(kvp2.Value.SourceUID, kvp2.Value.Originator, kvp2.Value.AssocUID, eEventType.Error, sMsg);
                                        if (aEvent != null)
                                        {
                                            aEventList.Add(aEvent);
                                        }
                                        // The purge is also reported as a state change with both
                                        // previous and new state Set and a trailing true flag,
                                        // stamped with the single time read before the scan began.
                                        AlarmStateChange asc = new AlarmStateChange(kvp2.Value.ObsUID, kvp2.Value.SourceUID, kvp2.Value.Originator, kvp2.Value.AssocUID, kvp2.Value.AlarmTypeID, aCurrentInstrumentTime, kvp2.Value.Severity, kvp2.Value.State, eState.Set, true);
                                        if ((aAlarmStateChangeList != null) && (asc != null))
                                        {
                                            aAlarmStateChangeList.Add(asc);
                                        }
                                    }
                                }
                            }

                            // remove expired alarms
                            foreach (DataObjectUID key in AlarmsToDelete)
                            {
                                // Removal happens per component after its scan; the counters are
                                // untouched because a Set alarm was already taken out of them when
                                // it was cleared.
                                kvp1.Value.Remove(key);
                            }
                        }
                    }

                    // When the store held no alarms at all on this tick, the cached latest alarm is
                    // reset and new-alarm subscribers get a null alarm; the check on m_LatestAlarm
                    // makes this happen once rather than on every idle tick.
                    if (nAlarmCount == 0)
                    {
                        if ((m_LatestAlarm != null) && m_ReceivedNewAlarmDelegate != null)
                        {
                            m_LatestAlarm = null;
                            m_ReceivedNewAlarmDelegate.Fire(this, new ReceivedAlarmsEventArgs(m_LatestAlarm));
                        }
                    }
                }

                // second create trace end message
                if (bAlarmHouseKeepingTrace)
                {
                    // The count reported here includes alarms purged on this tick, since they were
                    // counted before removal.
                    string sMsg = string.Format("Alarm HouseKeeping Task completed after checking {0} alarms", nAlarmCount);

                    EventModel.Event aEvent = new EventModel.Event(null, null, null, eEventType.Debug, sMsg);
                    if (aEvent != null)
                    {
                        aEventList.Add(aEvent);
                    }
                }

                // publish events
                if ((m_IEventManager != null) && (aEventList != null) && (aEventList.Count > 0))
                {
                    try
                    {
                        // All purge and trace events go to the event manager as one batch; a
                        // failure there is logged and does not stop the state-change notification
                        // below.
                        m_IEventManager.RaiseEvent(aEventList);
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "", 52005);
                    }
                }

                // fire alarms and event state changes to any subscribers
                if ((m_ReceivedAlarmStateChangesDelegate != null) && (aAlarmStateChangeList != null) && (aAlarmStateChangeList.Count > 0))
                {
                    try
                    {
                        // Purge state changes reach only state-change subscribers; the status,
                        // data, new-alarm and latest severest delegates are not fired for a purge.
                        m_ReceivedAlarmStateChangesDelegate.Fire(this, new ReceivedAlarmStateChangesEventArgs(aAlarmStateChangeList));
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "", 52006);
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52007);
            }
        }
        #endregion
        #region Helper Functions
        /// <summary>
        /// Searches the internal list of registered component(s) for the specified component using the specified UID
        /// </summary>
        /// <param name="componentUID">UID of the component to look for</param>
        /// <returns>The component, if found, or null</returns>
        AlarmRegisteredComponent FindRegisteredComponent(DataObjectUID componentUID)
        {
            // A null UID makes TryGetValue throw ArgumentNullException, which is logged and turns
            // into a null result, the same as for an unregistered component.
            AlarmRegisteredComponent aarc = null;
            try
            {
                if (m_RegisteredComponents != null)
                {
                    m_RegisteredComponents.TryGetValue(componentUID, out aarc);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52008);
            }

            return aarc;
        }
        /// <summary>
        /// Returns all alarms registered with the specified component
        /// </summary>
        /// <param name="componentUID">UID of the component</param>
        /// <returns>List of alarms, if any found, or null</returns>
        Dictionary<DataObjectUID, IAlarm> GetComponentAlarmList(DataObjectUID componentUID)
        {
            // Returns the live inner dictionary rather than a new collection, so callers that add
            // to it, change its alarms or enumerate it do so under m_AlarmManagerLock; an
            // unregistered or null UID yields null.
            Dictionary<DataObjectUID, IAlarm> dAlarmList = null;
            try
            {
                if (m_Alarms != null)
                {
                    m_Alarms.TryGetValue(componentUID, out dAlarmList);
                    return dAlarmList;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52009);
            }
            return null;
        }
        /// <summary>
        /// Gets information about an alarm definition
        /// </summary>
        /// <param name="componentUID">UID of the component that produced the alarm</param>
        /// <param name="AlarmID">ID of the alarm definition defined in the component's definition file</param>
        /// <param name="AlarmDefaultSeverity">Severity</param>
        /// <param name="AlarmSummary">Summary message</param>
        /// <param name="AlarmDescription">Description message</param>
        /// <param name="AlarmSolutionURL">URL to job aid describing how to address/mitigate the alarm</param>
        /// <returns>True if successful, or false</returns>
        bool GetAlarmInfo(
            DataObjectUID componentUID,
            int AlarmID,
            out eSeverity AlarmDefaultSeverity,
            out string AlarmSummary,
            out string AlarmDescription,
            out string AlarmSolutionURL
            )
        {
            // The out values are preset so callers get Error severity and empty strings when the
            // component is not registered or the lookup throws; otherwise the registered
            // component's own GetAlarmInfo supplies them.
            bool bResult = false;

            // set outputs to default values
            AlarmDefaultSeverity = eSeverity.Error;
            AlarmSummary = "";
            AlarmDescription = "";
            AlarmSolutionURL = "";
            AlarmRegisteredComponent aarc = null;

            try
            {
                // lookup registered component
                if (m_RegisteredComponents != null)
                {
                    m_RegisteredComponents.TryGetValue(componentUID, out aarc);
                    if (aarc != null)
                    {
                        bResult = aarc.GetAlarmInfo(componentUID, AlarmID, out AlarmDefaultSeverity,
                            out AlarmSummary, out AlarmDescription, out AlarmSolutionURL);
                        return bResult;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52010);
            }

            return bResult;
        }
        /// <summary>
        /// Count number of params {0..x} claimed to be present within a formatted string
        /// </summary>
        /// <param name="sFmtString">String which may contain parameters</param>
        /// <returns>number of parameters</returns>
        private int CountNumberofParams(string sFmtString)
        {
            // Returns the highest placeholder index plus one, not the number of placeholders:
            // "Pump {0} at {2}" gives 3 and "{1} {1}" gives 2. A null format makes IsMatch throw,
            // which is logged and gives 0.
            int nParamCount = 0;
            try
            {
                if (ParamNumCheck.IsMatch(sFmtString))
                {
                    // define start of list of Parameter numbers found within the format string
                    foreach (Match m in ParamNumCheck.Matches(sFmtString))
                    {
                        // The index of "{2}" or "{2:N1}" is 2, so nParamNumber is 3, the
                        // count of arguments String.Format needs for that placeholder.
                        int nParamNumber = Convert.ToInt32(m.Groups[1].Value) + 1;
                        if (nParamNumber > nParamCount)
                        {
                            nParamCount = nParamNumber;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52011);
            }
            return nParamCount;
        }
        /// <summary>
        /// Format alarm summary and description messages from definition resource file and alarm parameters
        /// </summary>
        /// <param name="AlarmSummaryFmt">Summary message format</param>
        /// <param name="AlarmDescriptionFmt">Description message format</param>
        /// <param name="Params">Parameters to expand into the formatted summary and description messages</param>
        /// <param name="AlarmSummary">Formatted summary message</param>
        /// <param name="AlarmDescription">Formatted description message</param>
        private void FormatAlarmMsg(string AlarmSummaryFmt, string AlarmDescriptionFmt, List<string> Params, out string AlarmSummary, out string AlarmDescription)
        {
            // ensure that parameter count is the same as the number of parameters contained within the string format
            // this is a design method to prevent crashes caused by to few parameters being supplied for a defined message

            int nSummaryParams = CountNumberofParams(AlarmSummaryFmt);
            // The two counts are taken separately because one flat Params list feeds both
            // messages, summary arguments first.
            int nDescriptionParams = CountNumberofParams(AlarmDescriptionFmt);

            // Params must hold exactly the summary's count followed by the description's; any
            // other count or a null list leaves both messages as their raw format strings instead
            // of letting String.Format fail. Example: summary "Pump {0} failed" needs 1 and
            // description "Pressure {0} at {1}" needs 2, so ["P1","5 bar","inlet"] gives "Pump P1
            // failed" and "Pressure 5 bar at inlet".
            if ((Params != null) && (nSummaryParams + nDescriptionParams == Params.Count))
            {
                try
                {
                    string[] ParamsSummary = null;
                    string[] ParamsDescription = null;
                    if (nSummaryParams > 0)
                    {
                        ParamsSummary = new string[nSummaryParams];
                        // The first nSummaryParams entries are copied out so the summary sees its
                        // own arguments as {0} onward.
                        Params.CopyTo(0, ParamsSummary, 0, nSummaryParams);
                        AlarmSummary = String.Format(AlarmSummaryFmt, ParamsSummary);
                    }
                    else
                    {
                        AlarmSummary = AlarmSummaryFmt;
                    }
                    if (nDescriptionParams > 0)
                    {
                        ParamsDescription = new string[nDescriptionParams];
                        // Description arguments start right after the summary's, at index
                        // nSummaryParams, and are renumbered from {0} in their own array.
                        Params.CopyTo(nSummaryParams, ParamsDescription, 0, nDescriptionParams);
                        AlarmDescription = String.Format(AlarmDescriptionFmt, ParamsDescription);
                    }
                    else
                    {
                        AlarmDescription = AlarmDescriptionFmt;
                    }
                }
                catch (Exception ex)
                {
                    // Any formatting failure falls back to both raw format strings, even when the
                    // summary had already been formatted.
                    WindowsEvent.Log(ex, "", 52012);
                    AlarmSummary = AlarmSummaryFmt;
                    AlarmDescription = AlarmDescriptionFmt;
                }
            }
            else
            {
                // take default formatting
                AlarmSummary = AlarmSummaryFmt;
                AlarmDescription = AlarmDescriptionFmt;
            }
        }
        /// <summary>
        /// Gets latest severest alarm
        /// </summary>
        /// <returns>Alarm</returns>
        IAlarm GetLatestSeverestAlarm()
        {
            // Scans every component's alarms, ignoring cleared (Set) ones; it reads m_Alarms
            // without locking it here and is reached only through CheckIfAlarmWasLatestSeverest,
            // whose callers already hold the write lock.
            IAlarm latestSeverestAlarm = null;

            int nAlarmCount = 0;
            try
            {
                // search inside
                foreach (KeyValuePair<DataObjectUID, Dictionary<DataObjectUID, IAlarm>> kvp1 in m_Alarms)
                {
                    if (kvp1.Value != null && kvp1.Value.Count > 0)
                    {
                        foreach (KeyValuePair<DataObjectUID, IAlarm> kvp2 in kvp1.Value)
                        {
                            // get alarm
                            IAlarm alarm = kvp2.Value;

                            if (alarm != null)
                            {
                                // only active and acknowledged alarms, eliminate set state alarms
                                if (alarm.State == eState.Active || alarm.State == eState.Ack)
                                {
                                    nAlarmCount++;
                                    // A numerically smaller eSeverity replaces the current pick,
                                    // so smaller values rank as more severe, and on equal severity
                                    // the later TimeStamp wins. Example: candidates (2, t=10), (1,
                                    // t=5) and (1, t=8) end with (1, t=8).
                                    if (latestSeverestAlarm == null)
                                    {
                                        latestSeverestAlarm = alarm;
                                    }
                                    else if ((int)latestSeverestAlarm.Severity > (int)alarm.Severity)
                                    {
                                        latestSeverestAlarm = alarm;
                                    }
                                    else if ((latestSeverestAlarm.Severity == alarm.Severity) && (latestSeverestAlarm.TimeStamp < alarm.TimeStamp))
                                    {
                                        latestSeverestAlarm = alarm;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52013);
            }

            // With no Active or Ack alarm left anywhere, the cached latest alarm is cleared and
            // new-alarm subscribers receive null.
            if (nAlarmCount == 0)
            {
                if ((m_LatestAlarm != null) && m_ReceivedNewAlarmDelegate != null)
                {
                    m_LatestAlarm = null;
                    m_ReceivedNewAlarmDelegate.Fire(this, new ReceivedAlarmsEventArgs(m_LatestAlarm));
                }
            }

            // May return null, which then becomes m_LatestSeverestAlarm and is what latest
            // severest subscribers receive.
            return latestSeverestAlarm;
        }
        /// <summary>
        /// Checks if the alarm is the latest severest alarm, and stores it if so
        /// </summary>
        /// <returns>True if the latest severest alarm changed</returns>
        bool CheckIfAlarmIsLatestSeverest(IAlarm newAlarm)
        {
            // Compares the new alarm only with the cached m_LatestSeverestAlarm, not the whole
            // store, using the same ranking as GetLatestSeverestAlarm; a null alarm returns false.
            // Example: cached severity 2 is replaced by a new severity 1, cached (1, t=5) by (1,
            // t=9), while cached severity 1 stays against a new 3.
            bool bChanged = false;

            // search inside
            if (newAlarm is object)
            {
                // Latest severest alarm 
                if (m_LatestSeverestAlarm is null)
                {
                    m_LatestSeverestAlarm = newAlarm;
                    bChanged = true;
                }
                else if ((int)m_LatestSeverestAlarm.Severity > (int)newAlarm.Severity)
                {
                    m_LatestSeverestAlarm = newAlarm;
                    bChanged = true;
                }
                else if ((m_LatestSeverestAlarm.Severity == newAlarm.Severity) && (m_LatestSeverestAlarm.TimeStamp < newAlarm.TimeStamp))
                {
                    m_LatestSeverestAlarm = newAlarm;
                    bChanged = true;
                }
            }
            return bChanged;
        }
        /// <summary>
        /// Recalculates the latest severest alarm if the alarm was the latest severest alarm
        /// </summary>
        /// <returns>True</returns>
        bool CheckIfAlarmWasLatestSeverest(IAlarm oldAlarm)
        {
            bool bReturn = false;

            // Recomputes from the whole store only when the cache is empty or the changed alarm is
            // the cached one, compared by ObsUID; otherwise the cache stays. The method returns
            // true in every case, so each successful clear or acknowledge notifies latest severest
            // subscribers even when the value did not change.
            using (m_LatestSeverestAlarmLock.EnterWrite(33000))
            {
                // Latest severest alarm 
                if ((m_LatestSeverestAlarm is null) || ((BaseUID)oldAlarm.ObsUID == m_LatestSeverestAlarm.ObsUID))
                {
                    m_LatestSeverestAlarm = GetLatestSeverestAlarm();
                }
                bReturn = true;
            }
            return bReturn;
        }
        /// <summary>
        /// Checks if alarm with identical source and type id exists. If yes, return success to return existing alarm to raiser. If no, allocate new alarm.
        /// </summary>
        /// <param name="ComponentUID"></param>
        /// <param name="SourceUID"></param>
        /// <param name="AlarmTypeID"></param>
        /// <returns></returns>
        DataObjectUID CheckIfAlarmExists(DataObjectUID ComponentUID, PhysicalObjectUID SourceUID, int AlarmTypeID)
        {
            // Finds the first alarm for the same source and type that is not cleared, so an Active
            // or Ack alarm is reused while a cleared one lets a fresh alarm be created. A null
            // source, an AlarmTypeID of 0 or less, or an unregistered component returns null.
            DataObjectUID aAlarmUID = null;
            IAlarm aAlarm = null;

            // get the alarms registered for the component
            Dictionary<DataObjectUID, IAlarm> dAlarmList = GetComponentAlarmList(ComponentUID);
            if (dAlarmList != null)
            {
                try
                {
                    if (SourceUID != null && AlarmTypeID > 0)
                    {
                        foreach (KeyValuePair<DataObjectUID, IAlarm> kvp in dAlarmList)
                        {
                            aAlarm = kvp.Value;

                            // find alarm with source and type id that isn't in the clear state, in prep for addition of attribute similarity check
                            if ((aAlarm != null) && (aAlarm.SourceUID == SourceUID) && (aAlarm.AlarmTypeID == AlarmTypeID) && (aAlarm.State != eState.Set))
                            {
                                // The ObsUID returned is also the alarm's key in the dictionary,
                                // since RaiseAlarm stores alarms under ObsUID.
                                aAlarmUID = kvp.Value.ObsUID;
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 52014);
                }
            }
            return aAlarmUID;
        }
        /// <summary>
        /// Update current alarm status based on alarm state transition that has occurred
        /// </summary>
        /// <param name="newAlarmStateChange">Alarm state change</param>
        void UpdateAlarmManagerStatus(AlarmStateChange newAlarmStateChange)
        {
            // check if severity is Critical
            if (newAlarmStateChange.Severity == eSeverity.Critical)
            {
                // prior state was Active
                if (newAlarmStateChange.PreviousState == eState.Active)
                {
                    // end state is Ack
                    if (newAlarmStateChange.NewState == eState.Ack)
                    {
                        // Set counters hold alarms that are not cleared (Active or Ack) and Ack
                        // counters the acknowledged part of them: Set to Active adds to Set,
                        // Active to Ack adds to Ack, Ack to Active takes one from Ack, and a clear
                        // takes one from Set, plus one from Ack if it was acknowledged. A Critical
                        // alarm raised, acknowledged and cleared gives SetCritical 1, then
                        // AckCritical 1, then both 0.
                        m_AlarmManagerStatus.AckCritical += 1;
                    }
                    // end state is Set
                    else if (newAlarmStateChange.NewState == eState.Set)
                    {
                        // No lock is taken here; every caller runs this under the write lock of
                        // m_AlarmManagerLock, which keeps the counter updates consistent with the
                        // alarm states.
                        m_AlarmManagerStatus.SetCritical -= 1;
                    }
                }
                // prior state was Ack
                else if (newAlarmStateChange.PreviousState == eState.Ack)
                {
                    // end state is Active
                    if (newAlarmStateChange.NewState == eState.Active)
                    {
                        m_AlarmManagerStatus.AckCritical -= 1;
                    }
                    // end state is Set
                    else if (newAlarmStateChange.NewState == eState.Set)
                    {
                        // Clearing an acknowledged alarm lowers both counters, since it was
                        // counted in each.
                        m_AlarmManagerStatus.AckCritical -= 1;
                        m_AlarmManagerStatus.SetCritical -= 1;
                    }
                }
                // prior state was Set
                else if (newAlarmStateChange.PreviousState == eState.Set)
                {
                    // end state is Active
                    if (newAlarmStateChange.NewState == eState.Active)
                    {
                        // Only a raise or reactivation out of Set is counted; Set to Ack, or a
                        // change to the same state, leaves the counters as they are.
                        m_AlarmManagerStatus.SetCritical += 1;
                    }
                }
            }
            // check if severity is Error
            else if (newAlarmStateChange.Severity == eSeverity.Error)
            {
                // prior state was Active
                if (newAlarmStateChange.PreviousState == eState.Active)
                {
                    // end state is Ack
                    if (newAlarmStateChange.NewState == eState.Ack)
                    {
                        // Error severity feeds the High counters.
                        m_AlarmManagerStatus.AckHigh += 1;
                    }
                    // end state is Set
                    else if (newAlarmStateChange.NewState == eState.Set)
                    {
                        m_AlarmManagerStatus.SetHigh -= 1;
                    }
                }
                // prior state was Ack
                else if (newAlarmStateChange.PreviousState == eState.Ack)
                {
                    // end state is Active
                    if (newAlarmStateChange.NewState == eState.Active)
                    {
                        m_AlarmManagerStatus.AckHigh -= 1;
                    }
                    // end state is Set
                    else if (newAlarmStateChange.NewState == eState.Set)
                    {
                        m_AlarmManagerStatus.AckHigh -= 1;
                        m_AlarmManagerStatus.SetHigh -= 1;
                    }
                }
                // prior state was Set
                else if (newAlarmStateChange.PreviousState == eState.Set)
                {
                    // end state is Active
                    if (newAlarmStateChange.NewState == eState.Active)
                    {
                        m_AlarmManagerStatus.SetHigh += 1;
                    }
                }
            }
            // check if severity is Warning
            else if (newAlarmStateChange.Severity == eSeverity.Warning)
            {
                //prior state was Active
                if (newAlarmStateChange.PreviousState == eState.Active)
                {
                    // end state is Ack
                    if (newAlarmStateChange.NewState == eState.Ack)
                    {
                        // Warning severity feeds the Low counters; any severity other than
                        // Critical, Error and Warning is not counted at all.
                        m_AlarmManagerStatus.AckLow += 1;
                    }
                    // end state is Set
                    else if (newAlarmStateChange.NewState == eState.Set)
                    {
                        m_AlarmManagerStatus.SetLow -= 1;
                    }
                }
                // prior state was Ack
                else if (newAlarmStateChange.PreviousState == eState.Ack)
                {
                    if (newAlarmStateChange.NewState == eState.Active)
                    {
                        m_AlarmManagerStatus.AckLow -= 1;
                    }
                    // end state is Set
                    else if (newAlarmStateChange.NewState == eState.Set)
                    {
                        m_AlarmManagerStatus.AckLow -= 1;
                        m_AlarmManagerStatus.SetLow -= 1;
                    }
                }
                // prior state was Set
                else if (newAlarmStateChange.PreviousState == eState.Set)
                {
                    if (newAlarmStateChange.NewState == eState.Active)
                    {
                        m_AlarmManagerStatus.SetLow += 1;
                    }
                }
            }
        }
        /// <summary>
        /// Checks if alarm message (summary and description) is identical
        /// </summary>
        /// <param name="oldAlarm"></param>
        /// <param name="ComponentUID"></param>
        /// <param name="AlarmTypeID"></param>
        /// <param name="Params"></param>
        /// <returns></returns>
        bool CheckIfAlarmHasSameMsg(IAlarm oldAlarm,
            DataObjectUID ComponentUID,
            int AlarmTypeID,
            List<string> Params)
        {
            // Rebuilds summary and description the same way RaiseAlarm does, from the current
            // definition and the given Params, then compares them with the stored text; a null old
            // alarm gives false.
            bool bRetVal = false;

            if (oldAlarm != null)
            {
                eSeverity AlarmDefaultSeverity = eSeverity.Error;
                string AlarmSummary = string.Empty;
                string AlarmSummaryFmt = "";
                string AlarmDescriptionFmt = "";
                string AlarmDescription = string.Empty;
                string AlarmSolutionURL = "";

                // retrieve alarm definition from internal list,
                GetAlarmInfo(ComponentUID, AlarmTypeID, out AlarmDefaultSeverity, out AlarmSummaryFmt, out AlarmDescriptionFmt, out AlarmSolutionURL);

                // format alarm message using the definition format
                FormatAlarmMsg(AlarmSummaryFmt, AlarmDescriptionFmt, Params, out AlarmSummary, out AlarmDescription);

                // String.CompareTo is a culture-sensitive comparison, so the two texts must be
                // equal under the current culture's rules, not byte for byte.
                if (oldAlarm.Summary.CompareTo(AlarmSummary) == 0 &&
                    oldAlarm.Description.CompareTo(AlarmDescription) == 0)
                {
                    // alarm message is identical
                    bRetVal = true;
                }
            }
            return bRetVal;
        }
        /// <summary>
        /// Call event handlers
        /// </summary>
        /// <param name="alarm"></param>
        /// <param name="alarmstatechange"></param>
        /// <param name="bLatestSeverestAlarmChanged"></param>
        /// <param name="bNewAlarmReceived"></param>
        void CallEventHandlers(IAlarm alarm, AlarmStateChange alarmstatechange, bool bLatestSeverestAlarmChanged, bool bNewAlarmReceived)
        {
            // Each subscriber group is fired in its own try block, so a throwing handler only
            // loses that one notification. The order is alarm, state change, combined data,
            // status, new alarm, latest severest.
            if (m_ReceivedAlarmDelegate != null && alarm != null)
            {
                try
                {
                    m_ReceivedAlarmDelegate.Fire(this, new ReceivedAlarmsEventArgs(alarm));
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 52015);
                }
            }
            if (m_ReceivedAlarmStateChangesDelegate != null && alarmstatechange != null)
            {
                try
                {
                    m_ReceivedAlarmStateChangesDelegate.Fire(this, new ReceivedAlarmStateChangesEventArgs(alarmstatechange));
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 52016);
                }
            }
            // The combined data event carries the alarm and its state change together in one list
            // and is skipped when both are null.
            if (m_ReceivedAlarmDataDelegate != null)
            {
                try
                {
                    List<IDataItem> lstItems = new List<IDataItem>();
                    if (alarm != null)
                    {
                        lstItems.Add(alarm);
                    }
                    if (alarmstatechange != null)
                    {
                        lstItems.Add(alarmstatechange);
                    }
                    if (lstItems.Count > 0)
                    {
                        m_ReceivedAlarmDataDelegate.Fire(this, new ReceivedAlarmDataEventArgs(lstItems));
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 52017);
                }
            }
            if (m_ReceivedAlarmManagerStatusDelegate != null)
            {
                try
                {
                    // Status subscribers receive the m_AlarmManagerStatus reference whose counters
                    // UpdateAlarmManagerStatus has just changed.
                    m_ReceivedAlarmManagerStatusDelegate.Fire(this, new ReceivedAlarmManagerStatusEventArgs(m_AlarmManagerStatus));
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 52018);
                }
            }
            if (m_ReceivedNewAlarmDelegate != null)
            {
                // New-alarm and latest severest notifications carry the cached fields, not the
                // alarm argument, and go out only when the caller's flags say they apply.
                if (bNewAlarmReceived)
                {
                    try
                    {
                        m_ReceivedNewAlarmDelegate.Fire(this, new ReceivedAlarmsEventArgs(m_LatestAlarm));
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "", 52059);
                    }
                }
            }
            if (m_ReceivedLatestSeverestAlarmDelegate != null)
            {
                if (bLatestSeverestAlarmChanged)
                {
                    try
                    {
                        m_ReceivedLatestSeverestAlarmDelegate.Fire(this, new ReceivedAlarmsEventArgs(m_LatestSeverestAlarm));
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "", 52019);
                    }
                }
            }
        }

        /// <summary>
        ///  Call event handlers
        /// </summary>
        /// <param name="alarmstatechanges"></param>
        /// <param name="bNewAlarmReceived"></param>
        /// <param name="bLatestSeverestAlarmChanged"></param>
        void CallEventHandlers(List<AlarmStateChange> alarmstatechanges, bool bLatestSeverestAlarmChanged, bool bNewAlarmReceived)
        {
            // Batch form for operations that produce several state changes; there is no
            // alarm-object event, and the data event holds only the state changes.
            if (m_ReceivedAlarmStateChangesDelegate != null && alarmstatechanges != null)
            {
                try
                {
                    m_ReceivedAlarmStateChangesDelegate.Fire(this, new ReceivedAlarmStateChangesEventArgs(alarmstatechanges));
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 52020);
                }
            }
            if (m_ReceivedAlarmDataDelegate != null && alarmstatechanges != null)
            {
                try
                {
                    List<IDataItem> lstItems = new List<IDataItem>();
                    foreach (AlarmStateChange asc in alarmstatechanges)
                    {
                        lstItems.Add(asc);
                    }
                    if (lstItems.Count > 0)
                    {
                        m_ReceivedAlarmDataDelegate.Fire(this, new ReceivedAlarmDataEventArgs(lstItems));
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 52021);
                }
            }
            if (m_ReceivedAlarmManagerStatusDelegate != null)
            {
                try
                {
                    m_ReceivedAlarmManagerStatusDelegate.Fire(this, new ReceivedAlarmManagerStatusEventArgs(m_AlarmManagerStatus));
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 52022);
                }
            }
            if (m_ReceivedNewAlarmDelegate != null)
            {
                if (bNewAlarmReceived)
                {
                    try
                    {
                        m_ReceivedNewAlarmDelegate.Fire(this, new ReceivedAlarmsEventArgs(m_LatestAlarm));
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "", 52060);
                    }
                }
            }
            if (m_ReceivedLatestSeverestAlarmDelegate != null)
            {
                if (bLatestSeverestAlarmChanged)
                {
                    try
                    {
                        m_ReceivedLatestSeverestAlarmDelegate.Fire(this, new ReceivedAlarmsEventArgs(m_LatestSeverestAlarm));
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "", 52023);
                    }
                }
            }
        }
        #endregion

        #region IAlarmManager interface
        /// <summary>
        /// Events are published only once this is set; until then raises and clears still work but
        /// produce no event-manager entries.
        /// </summary>
        public EventModel.IEventManager EventManagerInterface
        {
            get { return m_IEventManager; }
            set { m_IEventManager = value; }
        }

        public void UseLogger(ILogger iLogger)
        {
            // Hands the logger to AlarmPersistance, which does all logging and history retrieval
            // for this class.
            m_AlarmPersistance.CreateAlarmLogger(iLogger);
        }

        public void LoggerAvailable()
        {
            // Availability changes are only passed on; this class keeps calling the persistence
            // logging methods either way.
            if (m_AlarmPersistance != null)
            {
                m_AlarmPersistance.LoggerAvailable();
            }
        }
        public void LoggerUnavailable()
        {
            if (m_AlarmPersistance != null)
            {
                m_AlarmPersistance.LoggerUnavailable();
            }
        }

        /// <summary>
        /// Registers a local component
        /// </summary>
        /// <param name="ComponentUID">UID of the component to register</param>
        /// <param name="ComponentName">Name of the component to register</param>
        /// <param name="sAlarmResourceFile">Alarm Resource file stream</param>
        public void Register(DataObjectUID ComponentUID, string ComponentName, string sAlarmResourceFile)
        {
            try
            {
                // Registration runs under the write lock, so no raise or clear sees a component
                // record without its alarm dictionary.
                using (m_AlarmManagerLock.EnterWrite(33000))
                {
                    // A null ComponentUID is ignored, with no registration and nothing logged.
                    if (ComponentUID != null)
                    {
                        // load alarm resource file
                        XmlDocument ContributedDoc = null;
                        bool bXmlLoaded = false;
                        try
                        {
                            // LoadXml parses the resource text itself, not a file path;
                            // ContributedDoc is created first, so a parse failure is logged and a
                            // new registration still goes on with that document object rather than
                            // null, while an existing one keeps its definitions.
                            ContributedDoc = new XmlDocument();
                            ContributedDoc.LoadXml(sAlarmResourceFile);
                            bXmlLoaded = true;
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex, "", 52024);
                        }

                        // Ensure not already registered, or, already registered with different name
                        AlarmRegisteredComponent aarc = FindRegisteredComponent(ComponentUID);

                        // register new alarm component
                        if (aarc == null)
                        {
                            try
                            {
                                // A first registration creates the definition record and an empty
                                // alarm dictionary; an exception from either Add is logged and
                                // ends the registration at that point.
                                AlarmRegisteredComponent arc = new AlarmRegisteredComponent(ComponentUID, ComponentName, ContributedDoc);
                                if (arc != null)
                                {
                                    if (m_RegisteredComponents != null)
                                    {
                                        m_RegisteredComponents.Add(ComponentUID, arc);
                                    }
                                }
                                // initialise alarm datastore for this component
                                Dictionary<DataObjectUID, IAlarm> kvp = new Dictionary<DataObjectUID, IAlarm>();
                                if (kvp != null)
                                {
                                    if (m_Alarms != null)
                                    {
                                        m_Alarms.Add(ComponentUID, kvp);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex, "", 52025);
                            }
                        }
                        else
                        {
                            // update existing registration
                            if (bXmlLoaded) aarc.AlarmResourceFile = ContributedDoc;
                            // Re-registering keeps the component's existing alarms and only swaps
                            // the definitions and name, so later raises and message checks use the
                            // new resource text.
                            aarc.Name = ComponentName;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Raise an alarm
        /// </summary>
        /// <param name="ComponentUID">UID of the component that is raising the alarm</param>
        /// <param name="SourceUID">Source UID who/what has triggered the alarm</param>
        /// <param name="OriginatorUID">UID of the originator of the alarm</param>
        /// <param name="Category">UID of the alarm category (if the alarm belongs to a particular category, null otherwise)</param>
        /// <param name="Severity">Severity</param>
        /// <param name="AlarmTypeID">ID number of the alarm</param>
        /// <param name="Params">Strings to be substituted into the resource file alarm summary/description message</param>
        /// <returns>AlarmUID, or null if alarm definition is not found in XML file for alarmID passed in</returns>
        public DataObjectUID RaiseAlarm(DataObjectUID ComponentUID, PhysicalObjectUID SourceUID, ReferenceFrameUID OriginatorUID, DataObjectUID Category, eSeverity Severity, int AlarmTypeID, List<string> Params)
        {
            // Stays null when the call is suppressed, the component is not registered or creation
            // fails; for a duplicate it becomes the existing alarm's UID.
            DataObjectUID AlarmUID = null;

            //check if fire once alarm
            bool bisPreviousFireOnceAlarm = IsPresentInPreviouslyFiredAlarmsList(SourceUID, AlarmTypeID);
            bool bisFireNeverAlarm = IsFireNeverAlarm(AlarmTypeID, (SourceUID != null) ? SourceUID.Value : long.MinValue);

            // A fire-once pair that already fired, or a fire-never match, returns null at once,
            // before any lock, logging or notification.
            if (!bisPreviousFireOnceAlarm && !bisFireNeverAlarm)
            {
                IAlarm aAlarm = null;
                Ixmebex.EventModel.IEvent aEvent = null;
                AlarmStateChange asc = null;
                bool bLatestSeverestAlarmChanged = false;
                bool bNewAlarmReceived = false;

                List<IDataItem> DataItemlist = null;
                // A null source is reported as an error event naming the component, then replaced
                // with a new PhysicalObjectUID, so SourceUID.Value further down does not
                // dereference null.
                if (SourceUID == null)
                {
                    AlarmRegisteredComponent aarc = FindRegisteredComponent(ComponentUID);
                    string ComponentName = "unknown";
                    if (aarc != null)
                    {
                        ComponentName = aarc.Name;
                    }
                    string msg = String.Format("Sv{0}St{1}Alarm Raised with invalid SourceUID by component {2}.  Alarm Type: {3}", (int)Severity, (int)eState.Active, ComponentName, AlarmTypeID.ToString());
                    if (m_IEventManager != null)
                    {
                        m_IEventManager.RaiseEvent(new Ixmebex.EventModel.Event(SourceUID, OriginatorUID, null, eEventType.Error, msg));
                    }
                    SourceUID = new PhysicalObjectUID();
                }
                // All store changes happen under the write lock; logging, the event and subscriber
                // notification follow after it is released.
                using (m_AlarmManagerLock.EnterWrite(33000))
                {
                    // check existence of alarm source uid and alarm type id
                    DataObjectUID ExistingAlarmUID = CheckIfAlarmExists(ComponentUID, SourceUID, AlarmTypeID);
                    // A raise for a source and type that already has an Active or Ack alarm
                    // returns the existing UID and records no new state change, event or
                    // notification.
                    if (ExistingAlarmUID == null)
                    {
                        // get the alarms registered for the component
                        Dictionary<DataObjectUID, IAlarm> dAlarmList = GetComponentAlarmList(ComponentUID);
                        // A null dictionary means the component never registered, so nothing is
                        // created and null is returned.
                        if (dAlarmList != null)
                        {
                            // retrieve Alarm parameters for look-up on alarm definitions
                            eSeverity AlarmDefaultSeverity = eSeverity.Error;
                            string AlarmSummary = string.Empty;
                            string AlarmSummaryFmt = "";
                            string AlarmDescription = string.Empty;
                            string AlarmDescriptionFmt = "";
                            string AlarmSolutionURL = "";

                            // retrieve alarm definition from internal list,
                            GetAlarmInfo(ComponentUID, AlarmTypeID, out AlarmDefaultSeverity, out AlarmSummaryFmt, out AlarmDescriptionFmt, out AlarmSolutionURL);

                            // format alarm message using the definition format
                            FormatAlarmMsg(AlarmSummaryFmt, AlarmDescriptionFmt, Params, out AlarmSummary, out AlarmDescription);

                            // raise alarm using definition
                            try
                            {
                                // eSeverity.Default takes the severity from the definition lookup;
                                // any other severity passed in overrides the definition.
                                if (Severity == eSeverity.Default)
                                {
                                    Severity = AlarmDefaultSeverity;
                                }
                                InstrumentTime CurrentTime = (InstrumentTime)Ixmebex.Helpers.PCInstrumentTime.Now;
                                // This overload stores no parent or association UID on the alarm.
                                aAlarm = (IAlarm)new Alarm(SourceUID, null, null, AlarmTypeID, OriginatorUID, Category, CurrentTime, Severity, AlarmSummary, AlarmDescription, AlarmSolutionURL);

                                if (aAlarm != null)
                                {
                                    // Stored under its ObsUID, the identity returned to the caller
                                    // and used later by ClearAlarm, ReActivateAlarm,
                                    // AcknowledgeAlarm and GetAlarm.
                                    dAlarmList.Add(aAlarm.ObsUID, aAlarm);
                                    AlarmUID = aAlarm.ObsUID;
                                    // The alarm goes on the previously fired list only when its
                                    // type and source match a fire-once entry; from then on the
                                    // early check at the top suppresses that pair.
                                    if (IsFireOnceAlarm(AlarmTypeID, SourceUID.Value))
                                    {
                                        AddToPreviouslyFiredAlarmList(aAlarm);
                                    }
                                    // Compared only with the cached latest severest alarm; the
                                    // result decides whether latest severest subscribers are told.
                                    bLatestSeverestAlarmChanged = CheckIfAlarmIsLatestSeverest(aAlarm);
                                    m_LatestAlarm = aAlarm;
                                    // A raise is recorded as a change from Set to Active, which
                                    // UpdateAlarmManagerStatus counts as one more unresolved alarm
                                    // of that severity.
                                    asc = new AlarmStateChange(aAlarm.ObsUID, SourceUID, null, null, AlarmTypeID, CurrentTime, Severity, eState.Set, eState.Active, OriginatorUID);

                                    //Update AlarmManagerStatus on state transition
                                    if (asc != null)
                                    {
                                        UpdateAlarmManagerStatus(asc);
                                        aAlarm.AddAlarmStateChange(asc);
                                    }
                                    // Publish the alarm and alarm state change items for logging
                                    DataItemlist = new List<IDataItem>();
                                    if (aAlarm != null)
                                    {
                                        DataItemlist.Add(aAlarm);
                                    }
                                    if (asc != null)
                                    {
                                        DataItemlist.Add(asc);
                                    }
                                    // Publish an event to interested parties (mainly the event console)
                                    string msg = String.Format("Sv{0}St{1}Alarm Raised: {2}", (int)Severity, (int)eState.Active, AlarmSummary);
                                    // The event type is Error whatever the alarm severity; the
                                    // severity travels in the Sv prefix of the message.
                                    aEvent = new EventModel.Event(SourceUID, OriginatorUID, null, eEventType.Error, msg);
                                    bNewAlarmReceived = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex, "", 52026);
                            }
                        }
                    }
                    else
                    {
                        AlarmUID = ExistingAlarmUID;
                    }
                }
                // Logging, the event manager call and subscriber notification run outside the
                // lock, in that order, using values captured inside it.
                if (m_AlarmPersistance != null)
                {
                    if (DataItemlist != null)
                    {
                        m_AlarmPersistance.LogAlarmData(DataItemlist);
                    }
                }
                if (m_IEventManager != null)
                {
                    if (aEvent != null)
                    {
                        m_IEventManager.RaiseEvent(aEvent as EventModel.Event);
                    }
                }
                if (bNewAlarmReceived)
                {
                    // New-alarm is passed as true so new-alarm subscribers get m_LatestAlarm,
                    // which was just set to this alarm.
                    CallEventHandlers(aAlarm, asc, bLatestSeverestAlarmChanged, true);
                }
            }

            return AlarmUID;
        }
        /// <summary>
        /// Raise an alarm
        /// </summary>
        /// <param name="ComponentUID">UID of the component that is raising the alarm</param>
        /// <param name="SourceUID">Source UID who/what has triggered the alarm</param>
        /// <param name="ParentUID">Parent UID</param>
        /// <param name="AssocUID">Association UID</param>
        /// <param name="OriginatorUID">UID of the originator of the alarm</param>
        /// <param name="Category">UID of the alarm category (if the alarm belongs to a particular category, null otherwise)</param>
        /// <param name="Severity">Severity</param>
        /// <param name="AlarmTypeID">ID number of the alarm</param>
        /// <param name="Params">Strings to be substituted into the resource file alarm summary/description message</param>
        /// <returns>AlarmUID, or null if alarm definition is not found in XML file for alarmID passed in</returns>
        public DataObjectUID RaiseAlarm(DataObjectUID ComponentUID, PhysicalObjectUID SourceUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, ReferenceFrameUID OriginatorUID, DataObjectUID Category, eSeverity Severity, int AlarmTypeID, List<string> Params)
        {
            // Follows the same steps as the overload above, but also stores ParentUID and AssocUID
            // on the alarm and its state change.
            DataObjectUID AlarmUID = null;

            //check if fire once alarm
            bool bisPreviousFireOnceAlarm = IsPresentInPreviouslyFiredAlarmsList(SourceUID, AlarmTypeID);
            if (!bisPreviousFireOnceAlarm)
            {
                IAlarm aAlarm = null;
                Ixmebex.EventModel.IEvent aEvent = null;
                AlarmStateChange asc = null;
                bool bLatestSeverestAlarmChanged = false;
                bool bNewAlarmReceived = false;
                List<IDataItem> DataItemlist = null;

                if (SourceUID == null)
                {
                    AlarmRegisteredComponent aarc = FindRegisteredComponent(ComponentUID);
                    string ComponentName = "unknown";
                    if (aarc != null)
                    {
                        ComponentName = aarc.Name;
                    }
                    string msg = String.Format("Sv{0}St{1}Alarm Raised with invalid SourceUID by component {2}.  Alarm Type: {3}", (int)Severity, (int)eState.Active, ComponentName, AlarmTypeID.ToString());
                    if (m_IEventManager != null)
                    {
                        m_IEventManager.RaiseEvent(new Ixmebex.EventModel.Event(SourceUID, OriginatorUID, null, eEventType.Error, msg));
                    }
                    // As above, the replacement source keeps SourceUID.Value below from
                    // dereferencing null.
                    SourceUID = new PhysicalObjectUID();
                }
                using (m_AlarmManagerLock.EnterWrite(33000))
                {
                    // check existence of alarm source uid and alarm type id
                    DataObjectUID ExistingAlarmUID = CheckIfAlarmExists(ComponentUID, SourceUID, AlarmTypeID);
                    if (ExistingAlarmUID == null)
                    {
                        // get the alarms registered for the component
                        Dictionary<DataObjectUID, IAlarm> dAlarmList = GetComponentAlarmList(ComponentUID);
                        if (dAlarmList != null)
                        {
                            // retrieve Alarm parameters for look-up on alarm definitions
                            eSeverity AlarmDefaultSeverity = eSeverity.Error;
                            string AlarmSummary = string.Empty;
                            string AlarmSummaryFmt = "";
                            string AlarmDescription = string.Empty;
                            string AlarmDescriptionFmt = "";
                            string AlarmSolutionURL = "";

                            // retrieve alarm definition from internal list,
                            GetAlarmInfo(ComponentUID, AlarmTypeID, out AlarmDefaultSeverity, out AlarmSummaryFmt, out AlarmDescriptionFmt, out AlarmSolutionURL);

                            // format alarm message using the definition format
                            FormatAlarmMsg(AlarmSummaryFmt, AlarmDescriptionFmt, Params, out AlarmSummary, out AlarmDescription);

                            // raise alarm using definition
                            try
                            {
                                if (Severity == eSeverity.Default)
                                {
                                    Severity = AlarmDefaultSeverity;
                                }
                                InstrumentTime CurrentTime = (InstrumentTime)Ixmebex.Helpers.PCInstrumentTime.Now;
                                // ParentUID and AssocUID are carried into the alarm and into its
                                // Set to Active state change.
                                aAlarm = (IAlarm)new Alarm(SourceUID, ParentUID, AssocUID, AlarmTypeID, OriginatorUID, Category, CurrentTime, Severity, AlarmSummary, AlarmDescription, AlarmSolutionURL);
                                if (aAlarm != null)
                                {
                                    dAlarmList.Add(aAlarm.ObsUID, aAlarm);
                                    AlarmUID = aAlarm.ObsUID;
                                    if (IsFireOnceAlarm(AlarmTypeID, SourceUID.Value))
                                    {
                                        AddToPreviouslyFiredAlarmList(aAlarm);
                                    }
                                    bLatestSeverestAlarmChanged = CheckIfAlarmIsLatestSeverest(aAlarm);
                                    m_LatestAlarm = aAlarm;

                                    asc = new AlarmStateChange(aAlarm.ObsUID, SourceUID, ParentUID, AssocUID, AlarmTypeID, CurrentTime, Severity, eState.Set, eState.Active, OriginatorUID);

                                    //Update AlarmManagerStatus on state transition
                                    if (asc != null)
                                    {
                                        UpdateAlarmManagerStatus(asc);
                                        aAlarm.AddAlarmStateChange(asc);
                                    }

                                    // Publish the alarm and alarm state change items for logging
                                    DataItemlist = new List<IDataItem>();
                                    if (aAlarm != null)
                                    {
                                        DataItemlist.Add(aAlarm);
                                    }
                                    if (asc != null)
                                    {
                                        DataItemlist.Add(asc);
                                    }
                                    // Publish an event to interested parties (mainly the event console)
                                    string msg = String.Format("Sv{0}St{1}Alarm Raised: {2}", (int)Severity, (int)eState.Active, AlarmSummary);
                                    // This overload's event also carries AssocUID and the alarm's
                                    // own timestamp.
                                    aEvent = new Ixmebex.EventModel.Event(SourceUID, OriginatorUID, AssocUID, CurrentTime, eEventType.Error, msg);
                                    bNewAlarmReceived = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex, "", 52027);
                            }
                        }
                    }
                    else
                    {
                        AlarmUID = ExistingAlarmUID;
                    }
                }
                if (m_AlarmPersistance != null)
                {
                    if (DataItemlist != null)
                    {
                        m_AlarmPersistance.LogAlarmData(DataItemlist);
                    }
                }
                if (m_IEventManager != null)
                {
                    if (aEvent != null)
                    {
                        m_IEventManager.RaiseEvent(aEvent as EventModel.Event);
                    }
                }
                if (bNewAlarmReceived)
                {
                    CallEventHandlers(aAlarm, asc, bLatestSeverestAlarmChanged, true);
                }
            }
            return AlarmUID;
        }
        /// <summary>
        /// Clear an alarm
        /// </summary>
        /// <param name="ComponentUID">UID of the component that is raising the alarm</param>
        /// <param name="AlarmUID">UID of the alarm</param>
        public void ClearAlarm(DataObjectUID ComponentUID, DataObjectUID AlarmUID, PhysicalObjectUID SourceUID, int AlarmTypeID)
        {
            // Clears by alarm UID when one is given, otherwise every alarm of the component with
            // the given source and type; nAlarmCleared records which path changed something, 1 for
            // the single alarm and 2 for the sweep, to pick the matching notification overload
            // afterwards.
            IAlarm aAlarm = null;
            AlarmStateChange asc = null;
            List<AlarmStateChange> ascs = null;
            List<EventModel.Event> evts = new List<EventModel.Event>();
            bool bLatestSeverestAlarmChanged = false;
            int nAlarmCleared = 0;

            using (m_AlarmManagerLock.EnterWrite(33000))
            {
                // get the alarms registered for the component
                Dictionary<DataObjectUID, IAlarm> dAlarmList = GetComponentAlarmList(ComponentUID);
                if (dAlarmList != null)
                {
                    try
                    {
                        if (AlarmUID != null)
                        {
                            // An unknown UID leaves aAlarm null and nothing happens.
                            dAlarmList.TryGetValue(AlarmUID, out aAlarm);
                            if (aAlarm != null)
                            {
                                eState CurrentState = aAlarm.State;
                                // A transition is recorded only when SetAlarmState reports the
                                // change; CurrentState is read first because the state change
                                // needs the prior state.
                                if (aAlarm.SetAlarmState(eState.Set))
                                {
                                    InstrumentTime CurrentTime = (InstrumentTime)Ixmebex.Helpers.PCInstrumentTime.Now;
                                    asc = new AlarmStateChange(aAlarm.ObsUID, aAlarm.SourceUID, aAlarm.ParentUID, aAlarm.AssocUID, aAlarm.AlarmTypeID, CurrentTime, aAlarm.Severity, CurrentState, aAlarm.State, aAlarm.Originator);
                                    if (asc != null)
                                    {
                                        aAlarm.AddAlarmStateChange(asc);
                                        UpdateAlarmManagerStatus(asc);
                                    }
                                    // Recomputes the cached latest severest alarm when this was
                                    // it; the call returns true, so subscribers will be told.
                                    bLatestSeverestAlarmChanged = CheckIfAlarmWasLatestSeverest(aAlarm);

                                    // Publish an event to interested parties (mainly the event console)
                                    string msg = String.Format("Sv{0}St{1}Alarm Cleared: {2}", (int)aAlarm.Severity, (int)eState.Set, aAlarm.Summary);
                                    evts.Add(new EventModel.Event(aAlarm.SourceUID, aAlarm.Originator, aAlarm.AssocUID, CurrentTime, eEventType.Error, msg));
                                    nAlarmCleared = 1;
                                }
                            }
                        }
                        else if (SourceUID != null && AlarmTypeID > 0)
                        {
                            ascs = new List<AlarmStateChange>();
                            bLatestSeverestAlarmChanged = false;
                            // One timestamp is shared by every alarm cleared in this sweep.
                            InstrumentTime CurrentTime = (InstrumentTime)Ixmebex.Helpers.PCInstrumentTime.Now;
                            foreach (KeyValuePair<DataObjectUID, IAlarm> kvp in dAlarmList)
                            {
                                aAlarm = kvp.Value;
                                if ((aAlarm != null) && (aAlarm.SourceUID == SourceUID) && (aAlarm.AlarmTypeID == AlarmTypeID))
                                {
                                    eState CurrentState = aAlarm.State;
                                    if (aAlarm.SetAlarmState(eState.Set))
                                    {
                                        asc = new AlarmStateChange(aAlarm.ObsUID, aAlarm.SourceUID, aAlarm.ParentUID, aAlarm.AssocUID, aAlarm.AlarmTypeID, CurrentTime, aAlarm.Severity, CurrentState, aAlarm.State, aAlarm.Originator);
                                        if (asc != null)
                                        {
                                            ascs.Add(asc);
                                            aAlarm.AddAlarmStateChange(asc);
                                            UpdateAlarmManagerStatus(asc);
                                        }
                                        if (CheckIfAlarmWasLatestSeverest(aAlarm))
                                        {
                                            bLatestSeverestAlarmChanged = true;
                                        }
                                        // Publish an event to interested parties (mainly the event console)
                                        string msg = String.Format("Sv{0}St{1}Alarm Cleared: {2}", (int)aAlarm.Severity, (int)eState.Set, aAlarm.Summary);
                                        EventModel.Event evt = new EventModel.Event(aAlarm.SourceUID, aAlarm.Originator, aAlarm.AssocUID, CurrentTime, eEventType.Error, msg);
                                        if (evt != null)
                                        {
                                            evts.Add(evt);
                                        }
                                        nAlarmCleared = 2;
                                    }
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "", 52028);
                    }
                }
            }
            if (m_AlarmPersistance != null)
            {
                if (asc != null)
                {
                    m_AlarmPersistance.LogAlarmStateChange(asc);
                }
                if (ascs != null && ascs.Count > 0)
                {
                    m_AlarmPersistance.LogAlarmStateChange(ascs);
                }
            }
            if (m_IEventManager != null)
            {
                if (evts != null && evts.Count > 0)
                {
                    // All clear events go to the event manager as one batch.
                    m_IEventManager.RaiseEvent(evts);
                }
            }

            if (nAlarmCleared == 1)
            {
                // The single-alarm path notifies with its one state change and no alarm object;
                // new-alarm is false because clearing never sets m_LatestAlarm.
                CallEventHandlers(null, asc, bLatestSeverestAlarmChanged, false);
            }
            else if (nAlarmCleared == 2)
            {
                CallEventHandlers(ascs, bLatestSeverestAlarmChanged, false);
            }
        }
        /// <summary>
        /// Clear all alarm for the specified component and source
        /// </summary>
        /// <param name="ComponentUID">Component to search</param>
        /// <param name="SourceUID">Source to clear</param>
        public void ClearAlarms(DataObjectUID ComponentUID, PhysicalObjectUID SourceUID)
        {
            // Clears every alarm of the component whose SourceUID matches, of any type;
            // notifications are sent only when at least one alarm changed state.
            IAlarm aAlarm = null;
            bool bAlarmsCleared = false;
            bool bLatestSeverestAlarmChanged = false;
            List<AlarmStateChange> ascs = new List<AlarmStateChange>();
            List<EventModel.Event> evts = null;

            using (m_AlarmManagerLock.EnterWrite(33000))
            {
                // get the alarms registered for the component
                Dictionary<DataObjectUID, IAlarm> dAlarmList = GetComponentAlarmList(ComponentUID);
                if (dAlarmList != null)
                {
                    try
                    {
                        evts = new List<EventModel.Event>();
                        InstrumentTime CurrentTime = (InstrumentTime)Ixmebex.Helpers.PCInstrumentTime.Now;
                        foreach (KeyValuePair<DataObjectUID, IAlarm> kvp in dAlarmList)
                        {
                            aAlarm = kvp.Value;
                            if (aAlarm != null && aAlarm.SourceUID == SourceUID)
                            {
                                eState CurrentState = aAlarm.State;
                                if (aAlarm.SetAlarmState(eState.Set))
                                {
                                    AlarmStateChange asc = new AlarmStateChange(aAlarm.ObsUID, aAlarm.SourceUID, aAlarm.ParentUID, aAlarm.AssocUID, aAlarm.AlarmTypeID, CurrentTime, aAlarm.Severity, CurrentState, aAlarm.State, aAlarm.Originator);
                                    if (asc != null)
                                    {
                                        ascs.Add(asc);
                                        aAlarm.AddAlarmStateChange(asc);
                                        UpdateAlarmManagerStatus(asc);
                                    }
                                    if (CheckIfAlarmWasLatestSeverest(aAlarm))
                                    {
                                        bLatestSeverestAlarmChanged = true;
                                    }
                                    // Publish an event to interested parties (mainly the event console)
                                    string msg = String.Format("Sv{0}St{1}Alarm Cleared: {2}", (int)aAlarm.Severity, (int)eState.Set, aAlarm.Summary);
                                    EventModel.Event evt = new EventModel.Event(aAlarm.SourceUID, aAlarm.Originator, aAlarm.AssocUID, CurrentTime, eEventType.Error, msg);
                                    if (evt != null)
                                    {
                                        evts.Add(evt);
                                    }
                                }
                            }
                        }
                        // bAlarmsCleared comes from the collected state changes, so a sweep that
                        // changed nothing sends no notifications.
                        if (ascs != null && ascs.Count > 0)
                        {
                            bAlarmsCleared = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "", 52029);
                    }
                }
            }

            if (m_AlarmPersistance != null)
            {
                if (ascs != null && ascs.Count > 0)
                {
                    m_AlarmPersistance.LogAlarmStateChange(ascs);
                }
            }

            if (m_IEventManager != null)
            {
                if (evts != null && evts.Count > 0)
                {
                    m_IEventManager.RaiseEvent(evts);
                }
            }

            if (bAlarmsCleared)
            {
                CallEventHandlers(ascs, bLatestSeverestAlarmChanged, false);
            }
        }
        /// <summary>
        /// Clear alarms matching provided list of alarm UIDs
        /// </summary>
        /// <param name="ComponentUID"></param>
        /// <param name="alarmUIDs"></param>
        public void ClearAlarms(DataObjectUID ComponentUID, List<DataObjectUID> alarmUIDs)
        {
            // Clears each listed alarm that belongs to this component; UIDs that are null, unknown
            // or owned by another component are skipped. A null list throws inside the try, is
            // logged, and nothing is cleared.
            bool bSuccess = false;
            bool bLatestSeverestAlarmChanged = false;
            List<AlarmStateChange> ascs = new List<AlarmStateChange>();
            List<EventModel.Event> evts = new List<EventModel.Event>();

            using (m_AlarmManagerLock.EnterWrite(33000))
            {
                // get the alarms registered for the component
                Dictionary<DataObjectUID, IAlarm> dAlarmList = GetComponentAlarmList(ComponentUID);
                if (dAlarmList != null)
                {
                    try
                    {
                        foreach (DataObjectUID uid in alarmUIDs)
                        {
                            IAlarm aAlarm = null;
                            AlarmStateChange asc = null;
                            if (uid != null)
                            {
                                dAlarmList.TryGetValue(uid, out aAlarm);
                                if (aAlarm != null)
                                {
                                    eState CurrentState = aAlarm.State;
                                    if (aAlarm.SetAlarmState(eState.Set))
                                    {
                                        InstrumentTime CurrentTime = (InstrumentTime)Ixmebex.Helpers.PCInstrumentTime.Now;
                                        asc = new AlarmStateChange(aAlarm.ObsUID, aAlarm.SourceUID, aAlarm.ParentUID, aAlarm.AssocUID, aAlarm.AlarmTypeID, CurrentTime, aAlarm.Severity, CurrentState, aAlarm.State, aAlarm.Originator);
                                        aAlarm.AddAlarmStateChange(asc);
                                        ascs.Add(asc);
                                        UpdateAlarmManagerStatus(asc);

                                        // Assigned rather than combined, but
                                        // CheckIfAlarmWasLatestSeverest always returns true, so
                                        // the flag is true whenever any alarm was cleared.
                                        bLatestSeverestAlarmChanged = CheckIfAlarmWasLatestSeverest(aAlarm);

                                        // Publish an event to interested parties (mainly the event console)
                                        string msg = String.Format("Sv{0}St{1}Alarm Cleared: {2}", (int)aAlarm.Severity, (int)eState.Set, aAlarm.Summary);
                                        if (evts != null)
                                        {
                                            evts.Add(new EventModel.Event(aAlarm.SourceUID, aAlarm.Originator, aAlarm.AssocUID, CurrentTime, eEventType.Error, msg));
                                        }
                                        bSuccess = true;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "", 52030);
                    }
                }
            }

            if (m_AlarmPersistance != null)
            {
                if (ascs != null && ascs.Count > 0)
                {
                    m_AlarmPersistance.LogAlarmStateChange(ascs);
                }
            }
            if (m_IEventManager != null)
            {
                if (evts != null && evts.Count > 0)
                {
                    m_IEventManager.RaiseEvent(evts);
                }
            }
            if (bSuccess)
            {
                CallEventHandlers(ascs, bLatestSeverestAlarmChanged, false);
            }
        }
        /// <summary>
        /// Clear all alarms for the specified component
        /// </summary>
        /// <param name="ComponentUID">Component to search</param>
        public void ClearAllAlarms(DataObjectUID ComponentUID)
        {
            // Clears every alarm the component owns, whatever its source or type; alarms already
            // Set contribute only if SetAlarmState reports a change.
            List<AlarmStateChange> ascs = new List<AlarmStateChange>();
            bool bAlarmsCleared = false;
            IAlarm aAlarm = null;
            bool bLatestSeverestAlarmChanged = false;
            List<EventModel.Event> evts = null;

            using (m_AlarmManagerLock.EnterWrite(33000))
            {
                // get the alarms registered for the component
                Dictionary<DataObjectUID, IAlarm> dAlarmList = GetComponentAlarmList(ComponentUID);
                if (dAlarmList != null)
                {
                    try
                    {
                        evts = new List<EventModel.Event>();
                        InstrumentTime CurrentTime = (InstrumentTime)Ixmebex.Helpers.PCInstrumentTime.Now;
                        foreach (KeyValuePair<DataObjectUID, IAlarm> kvp in dAlarmList)
                        {
                            aAlarm = kvp.Value;
                            if (aAlarm != null)
                            {
                                eState CurrentState = aAlarm.State;
                                if (aAlarm.SetAlarmState(eState.Set))
                                {
                                    AlarmStateChange asc = new AlarmStateChange(aAlarm.ObsUID, aAlarm.SourceUID, aAlarm.ParentUID, aAlarm.AssocUID,  aAlarm.AlarmTypeID, CurrentTime, aAlarm.Severity, CurrentState, aAlarm.State, aAlarm.Originator);
                                    if (asc != null)
                                    {
                                        ascs.Add(asc);
                                        aAlarm.AddAlarmStateChange(asc);
                                        UpdateAlarmManagerStatus(asc);
                                    }
                                    if (CheckIfAlarmWasLatestSeverest(aAlarm))
                                    {
                                        bLatestSeverestAlarmChanged = true;
                                    }
                                    // Publish an event to interested parties (mainly the event console)
                                    string msg = String.Format("Sv{0}St{1}Alarm Cleared: {2}", (int)aAlarm.Severity, (int)eState.Set, aAlarm.Summary);
                                    EventModel.Event evt = new EventModel.Event(aAlarm.SourceUID, aAlarm.Originator, aAlarm.AssocUID, CurrentTime, eEventType.Error, msg);
                                    if (evt != null)
                                    {
                                        evts.Add(evt);
                                    }
                                }
                            }
                        }
                        if (ascs != null && ascs.Count > 0)
                        {
                            bAlarmsCleared = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "", 52031);
                    }
                }
            }

            if (m_AlarmPersistance != null)
            {
                if (ascs != null && ascs.Count > 0)
                {
                    m_AlarmPersistance.LogAlarmStateChange(ascs);
                }
            }
            if (m_IEventManager != null)
            {
                if (evts != null && evts.Count > 0)
                {
                    m_IEventManager.RaiseEvent(evts);
                }
            }
            if (bAlarmsCleared)
            {
                CallEventHandlers(ascs, bLatestSeverestAlarmChanged, false);
            }
        }
        /// <summary>
        /// Reactivate  an alarm
        /// </summary>
        /// <param name="ComponentUID">UID of the component that is raising the alarm</param>
        /// <param name="alarmUID">UID of the alarm</param>
        /// <param name="SourceUID">Source</param>
        /// <param name="AlarmTypeID">ID</param>
        /// <param name="Params">Parameters used for formatting the (possible) updated alarm summary and description</param>
        public bool ReActivateAlarm(DataObjectUID ComponentUID, DataObjectUID alarmUID, PhysicalObjectUID SourceUID, int AlarmTypeID, List<string> Params)
        {
            // Returns true only when an alarm actually moved back to Active; suppressed fire-once
            // pairs, unknown alarms, alarms already Active and changed messages all give false.
            bool bRetVal = false;
            //check if fire once alarm
            bool bisPreviousFireOnceAlarm = IsPresentInPreviouslyFiredAlarmsList(SourceUID, AlarmTypeID);
            if (!bisPreviousFireOnceAlarm)
            {
                bool bLatestSeverestAlarmChanged = false;
                IAlarm aAlarm = null;
                AlarmStateChange asc = null;
                int nSuccess = 0;

                List<AlarmStateChange> ascs = new List<AlarmStateChange>();
                List<EventModel.Event> evts = new List<EventModel.Event>();

                using (m_AlarmManagerLock.EnterWrite(33000))
                {
                    // get the alarms registered for the component
                    Dictionary<DataObjectUID, IAlarm> dAlarmList = GetComponentAlarmList(ComponentUID);
                    if (dAlarmList != null)
                    {
                        try
                        {
                            InstrumentTime CurrentTime = (InstrumentTime)Ixmebex.Helpers.PCInstrumentTime.Now;
                            if (alarmUID != null)
                            {
                                dAlarmList.TryGetValue(alarmUID, out aAlarm);
                                if (aAlarm != null)
                                {
                                    // Reactivation needs the alarm to be not Active and its
                                    // summary and description, rebuilt from the current definition
                                    // with Params, to equal the stored text; otherwise the alarm
                                    // is left unchanged.
                                    if (aAlarm.State != eState.Active && CheckIfAlarmHasSameMsg(aAlarm, ComponentUID, AlarmTypeID, Params))
                                    {
                                        eState CurrentState = aAlarm.State;
                                        if (aAlarm.SetAlarmState(eState.Active))
                                        {
                                            asc = new AlarmStateChange(aAlarm.ObsUID, aAlarm.SourceUID, aAlarm.ParentUID, aAlarm.AssocUID, aAlarm.AlarmTypeID, CurrentTime, aAlarm.Severity, CurrentState, aAlarm.State, aAlarm.Originator);
                                            if (asc != null)
                                            {
                                                aAlarm.AddAlarmStateChange(asc);
                                                UpdateAlarmManagerStatus(asc);

                                            }
                                            // A reactivation is treated like a new raise: it can
                                            // become the latest severest alarm, it becomes
                                            // m_LatestAlarm, and new-alarm subscribers are told.
                                            bLatestSeverestAlarmChanged = CheckIfAlarmIsLatestSeverest(aAlarm);
                                            m_LatestAlarm = aAlarm;
                                            // Publish an event to interested parties (mainly the event console)
                                            string sMessage = string.Format("Sv{0}St{1}Alarm ReActivated: {2}", (int)aAlarm.Severity, (int)eState.Active, aAlarm.Summary);
                                            evts.Add(new EventModel.Event(aAlarm.SourceUID, aAlarm.Originator, aAlarm.AssocUID, CurrentTime, eEventType.Error, sMessage));
                                            nSuccess = 1;
                                            bRetVal = true;

                                        }
                                    }
                                }
                            }
                            else if (SourceUID != null && AlarmTypeID > 0)
                            {
                                foreach (KeyValuePair<DataObjectUID, IAlarm> kvp in dAlarmList)
                                {
                                    aAlarm = kvp.Value;
                                    // Only the first non-Active alarm for that source and type is
                                    // considered; the loop stops after it whether or not its
                                    // message matched or its state change succeeded.
                                    if (aAlarm != null && aAlarm.SourceUID == SourceUID && aAlarm.AlarmTypeID == AlarmTypeID && aAlarm.State != eState.Active)
                                    {
                                        if (!CheckIfAlarmHasSameMsg(aAlarm, ComponentUID, AlarmTypeID, Params))
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            eState CurrentState = aAlarm.State;
                                            if (aAlarm.SetAlarmState(eState.Active))
                                            {
                                                asc = new AlarmStateChange(aAlarm.ObsUID, aAlarm.SourceUID, aAlarm.ParentUID, aAlarm.AssocUID, aAlarm.AlarmTypeID, CurrentTime, aAlarm.Severity, CurrentState, aAlarm.State, aAlarm.Originator);
                                                if (asc != null)
                                                {
                                                    aAlarm.AddAlarmStateChange(asc);
                                                    ascs.Add(asc);
                                                    UpdateAlarmManagerStatus(asc);
                                                }
                                                bLatestSeverestAlarmChanged = CheckIfAlarmIsLatestSeverest(aAlarm);
                                                m_LatestAlarm = aAlarm;
                                                // Publish an event to interested parties (mainly the event console)
                                                string sMessage = string.Format("Sv{0}St{1}Alarm ReActivated: {2}", (int)aAlarm.Severity, (int)eState.Active, aAlarm.Summary);
                                                evts.Add(new EventModel.Event(aAlarm.SourceUID, aAlarm.Originator, aAlarm.AssocUID, CurrentTime, eEventType.Error, sMessage));
                                                nSuccess = 2;
                                                bRetVal = true;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex, "", 52032);
                        }
                    }
                }
                if (m_AlarmPersistance != null)
                {
                    if (asc != null)
                    {
                        m_AlarmPersistance.LogAlarmStateChange(asc);
                    }
                }
                if (m_IEventManager != null)
                {
                    if (evts != null && evts.Count > 0)
                    {
                        m_IEventManager.RaiseEvent(evts);
                    }
                }

                // nSuccess picks the single or list notification overload; new-alarm is true
                // because m_LatestAlarm now points at the reactivated alarm.
                if (nSuccess == 1)
                {
                    CallEventHandlers(null, asc, bLatestSeverestAlarmChanged, true);
                }
                else if (nSuccess == 2)
                {
                    CallEventHandlers(ascs, bLatestSeverestAlarmChanged, true);
                }
            }

            return bRetVal;
        }
        /// <summary>
        /// Gets an alarm
        /// </summary>
        /// <param name="ComponentUID">UID of the component that is raising the alarm</param>
        /// <param name="AlarmUID">UID of the alarm</param>
        /// <param name="SourceUID">Source</param>
        /// <param name="AlarmTypeID">ID</param>
        /// <returns>The alarm, or null</returns>
        public IAlarm GetAlarm(DataObjectUID ComponentUID, DataObjectUID AlarmUID, PhysicalObjectUID SourceUID, int AlarmTypeID)
        {
            // Read-only lookup under the read lock: by UID when one is given, otherwise the first
            // alarm of that source and type in any state, cleared ones included. The stored alarm
            // object itself is returned.
            IAlarm aAlarm = null;

            using (m_AlarmManagerLock.EnterRead())
            {
                // get the alarms registered for the component
                Dictionary<DataObjectUID, IAlarm> dAlarmList = GetComponentAlarmList(ComponentUID);
                if (dAlarmList != null)
                {
                    if (AlarmUID != null)
                    {
                        // get the alarm
                        try
                        {
                            dAlarmList.TryGetValue(AlarmUID, out aAlarm);
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex, "", 52033);
                        }
                    }
                    else if (SourceUID != null && AlarmTypeID > 0)
                    {
                        // find alarm with source and type id
                        try
                        {
                            foreach (KeyValuePair<DataObjectUID, IAlarm> kvp in dAlarmList)
                            {
                                aAlarm = kvp.Value;
                                if (aAlarm != null && aAlarm.SourceUID == SourceUID && aAlarm.AlarmTypeID == AlarmTypeID)
                                {
                                    break;
                                }
                                // Resetting on each miss makes the result null when nothing
                                // matches, instead of the last alarm examined.
                                aAlarm = null;
                            }
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex, "", 52034);
                        }
                    }
                }
            }
            return aAlarm;
        }
        /// <summary>
        /// Gets alarms
        /// </summary>
        /// <param name="ComponentUID">UID of the component that is raising the alarm</param>
        /// <param name="SourceUID">Source (optional)</param>
        /// <returns>List of alarms</returns>
        public List<IAlarm> GetAlarms(DataObjectUID ComponentUID, PhysicalObjectUID SourceUID)
        {
            // Returns null, not an empty list, when the component is unknown or nothing matches; a
            // null SourceUID returns all of the component's alarms.
            List<IAlarm> alarms = null;

            using (m_AlarmManagerLock.EnterRead())
            {
                // get the alarms registered for the component
                Dictionary<DataObjectUID, IAlarm> dAlarmList = GetComponentAlarmList(ComponentUID);
                if (dAlarmList != null)
                {
                    try
                    {
                        foreach (KeyValuePair<DataObjectUID, IAlarm> kvp in dAlarmList)
                        {
                            IAlarm aAlarm = kvp.Value;
                            if (aAlarm != null && SourceUID != null && aAlarm.SourceUID == SourceUID)
                            {
                                if (alarms == null)
                                {
                                    alarms = new List<IAlarm>();
                                }
                                alarms.Add(aAlarm);
                            }
                            else if (aAlarm != null && SourceUID == null)
                            {
                                if (alarms == null)
                                {
                                    alarms = new List<IAlarm>();
                                }
                                alarms.Add(aAlarm);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "", 52035);
                    }
                }
            }
            return alarms;
        }
        /// <summary>
        /// Gets an alarm
        /// </summary>
        /// <param name="AlarmUID">UID of the alarm</param>
        /// <returns>The alarm, or null</returns>
        public IAlarm GetAlarm(DataObjectUID AlarmUID)
        {
            // Searches every component's dictionary; TryGetValue sets aAlarm back to null on each
            // miss, so the result is null unless some component holds the UID. A null UID throws
            // in TryGetValue, is logged, and gives null.
            IAlarm aAlarm = null;

            try
            {
                using (m_AlarmManagerLock.EnterRead())
                {
                    if (m_Alarms != null)
                    {
                        foreach (KeyValuePair<DataObjectUID, Dictionary<DataObjectUID, IAlarm>> kvp in m_Alarms)
                        {
                            if (kvp.Value != null)
                            {
                                if (kvp.Value.TryGetValue(AlarmUID, out aAlarm))
                                {
                                    // we've found and got the alarm, leave
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52036);
            }

            return aAlarm;
        }
        /// <summary>
        /// Gets alarms
        /// </summary>
        /// <returns>List of alarms</returns>
        public List<IAlarm> GetAlarms()
        {
            // Flattens all components' alarms, in every state, into one list; returns null when
            // the store is empty.
            List<IAlarm> alarms = null;

            try
            {
                using (m_AlarmManagerLock.EnterRead())
                {
                    foreach (KeyValuePair<DataObjectUID, Dictionary<DataObjectUID, IAlarm>> kvp in m_Alarms)
                    {
                        if (kvp.Value != null)
                        {
                            foreach (KeyValuePair<DataObjectUID, IAlarm> kvp2 in kvp.Value)
                            {
                                if (alarms == null && kvp2.Value != null)
                                {
                                        alarms = new List<IAlarm>();
                                }
                                if (kvp2.Value != null)
                                {
                                    alarms.Add(kvp2.Value);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52037);
            }
            return alarms;
        }

        public DataObjectUID GetAlarms(eDataRetrievalMethod RetrieveMethod, int BufferSize, BaseSuperDelegate del)
        {
            // Returns a new UID for the request straight away, and the alarms arrive later on the
            // handler from a background thread; if starting the thread fails, the error is logged,
            // the UID is still returned and no callback follows.
            DataObjectUID ThreadUID = null;
            try
            {
                ThreadUID = new DataObjectUID();

                // GetAlarmsThread reads only DataHandler back from these parameters.
                AlarmReadDataParameters arp = new AlarmReadDataParameters(ThreadUID, RetrieveMethod, BufferSize, del);

                // A background thread does not keep the process alive while a retrieval is still
                // running.
                Thread t = new Thread(GetAlarmsThread)
                {
                    Name = "GetAlarmsThread",
                    IsBackground = true
                };
                t.Start(arp);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52038);
            }

            return ThreadUID;
        }

        void GetAlarmsThread(object adpobj)
        {
            AlarmReadDataParameters arp = (AlarmReadDataParameters)adpobj;
            BaseSuperDelegate handler = arp.DataHandler;

            List<IAlarm> alarms = null;
            // A separate SuperDelegate for each request sends the result only to this caller's
            // handler, not to every alarm subscriber.
            SuperDelegate GetAlarmsDelegate = new SuperDelegate("GetAlarmsDelegate");
            GetAlarmsDelegate.SubscribeTo(handler, 0);

            try
            {
                using (m_AlarmManagerLock.EnterRead())
                {
                    foreach (KeyValuePair<DataObjectUID, Dictionary<DataObjectUID, IAlarm>> kvp in m_Alarms)
                    {
                        if (kvp.Value != null)
                        {
                            foreach (KeyValuePair<DataObjectUID, IAlarm> kvp2 in kvp.Value)
                            {
                                if (alarms == null && kvp2.Value != null)
                                {
                                    alarms = new List<IAlarm>();
                                }
                                if (kvp2.Value != null)
                                {
                                    alarms.Add(kvp2.Value);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52039);
            }
            finally
            {
                // Firing in finally delivers a result even after an exception, when the list may
                // be partial or null; the single callback carries the list and true.
                if (handler != null)
                {
                    GetAlarmsDelegate.Fire(this, new ReceivedAlarmsEventArgs(alarms, true));
                }
            }
        }

        /// <summary>
        /// Gets the alarm manager status
        /// </summary>
        /// <returns>Alarm manager status</returns>
        public IAlarmManagerStatus GetAlarmManagerStatus()
        {
            // Returns the m_AlarmManagerStatus field as held, the object whose counters
            // UpdateAlarmManagerStatus maintains.
            return m_AlarmManagerStatus;
        }
        /// <summary>
        /// Acknowldege an alarm
        /// </summary>
        /// <param name="AlarmUID">UID of the alarm to be acknowldeged</param>
        public void AcknowledgeAlarm(DataObjectUID AlarmUID)
        {
            // Finds the alarm in any component by UID and moves it to Ack when SetAlarmState
            // allows; unlike the clear and reactivate methods, it logs the state change and raises
            // the event while still holding the write lock, and only the subscriber notification
            // follows afterwards.
            bool bSuccess = false;
            AlarmStateChange asc = null;
            bool bLatestSeverestAlarmChanged = false;

            try
            {
                using (m_AlarmManagerLock.EnterWrite(33000))
                {
                    IAlarm aAlarm = GetAlarm(AlarmUID);
                    if (aAlarm != null)
                    {
                        eState CurrentState = aAlarm.State;
                        if (aAlarm.SetAlarmState(eState.Ack))
                        {
                            InstrumentTime CurrentTime = (InstrumentTime)Ixmebex.Helpers.PCInstrumentTime.Now;
                            asc = new AlarmStateChange(aAlarm.ObsUID, aAlarm.SourceUID, aAlarm.ParentUID, aAlarm.AssocUID,  aAlarm.AlarmTypeID, CurrentTime, aAlarm.Severity, CurrentState, aAlarm.State, aAlarm.Originator);
                            if (asc != null)
                            {
                                aAlarm.AddAlarmStateChange(asc);
                                UpdateAlarmManagerStatus(asc);
                            }
                            // The latest severest check is rerun because acknowledged alarms still
                            // count in GetLatestSeverestAlarm; it returns true, so latest severest
                            // subscribers are always told.
                            bLatestSeverestAlarmChanged = CheckIfAlarmWasLatestSeverest(aAlarm);
                            m_AlarmPersistance.LogAlarmStateChange(asc);
                            // Publish an event to interested parties (mainly the event console)
                            string msg = String.Format("Sv{0}St{1}Alarm Acknowledged: {2}", (int)aAlarm.Severity, (int)eState.Ack, aAlarm.Summary);
                            if (m_IEventManager != null)
                            {
                                m_IEventManager.RaiseEvent(new Ixmebex.EventModel.Event(aAlarm.SourceUID, aAlarm.Originator, aAlarm.AssocUID, CurrentTime, eEventType.Error, msg));
                            }
                            bSuccess = true;
                        }
                    }
                }
                if (bSuccess)
                {
                    // Only the state change is sent; there is no alarm-object event and no
                    // new-alarm event.
                    CallEventHandlers(null, asc, bLatestSeverestAlarmChanged, false);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 52040);
            }
        }
        /// <summary>
        /// Subscribe to alarms updates
        /// </summary>
        /// <param name="del">Delegate to call when alarms are updated</param>
        public virtual void SubscribeToAlarmsUpdate(BaseSuperDelegate del)
        {
            m_ReceivedAlarmDelegate.SubscribeTo(del, 0);
        }
        public virtual IAlarm SubscribeToLatestSeverestAlarmsUpdate(BaseSuperDelegate del)
        {
            m_ReceivedLatestSeverestAlarmDelegate.SubscribeTo(del, 0);
            // Returns the current latest severest alarm, possibly null, so a new subscriber can
            // show it without waiting for the next change.
            return m_LatestSeverestAlarm;
        }
        public virtual IAlarm SubscribeToNewAlarmsUpdate(BaseSuperDelegate del)
        {
            m_ReceivedNewAlarmDelegate.SubscribeTo(del, 0);
            // Returns the current latest alarm, possibly null, for the same reason.
            return m_LatestAlarm;
        }
        /// <summary>
        /// Subscribe to alarm state changes updates
        /// </summary>
        /// <param name="del">Delegate to call when an alarm state changes</param>
        public virtual void SubscribeToAlarmStateChangesUpdate(BaseSuperDelegate del)
        {
            m_ReceivedAlarmStateChangesDelegate.SubscribeTo(del, 0);
        }
        /// <summary>
        /// Subscribes to alarm manager status updates
        /// </summary>
        /// <param name="del">Delegate to call when an alarm manager status changes</param>
        public virtual void SubscribeToAlarmManagerStatusUpdate(BaseSuperDelegate del)
        {
            m_ReceivedAlarmManagerStatusDelegate.SubscribeTo(del, 0);
        }
        /// <summary>
        /// Subscribe to alarm data updates
        /// </summary>
        /// <param name="del">Delegate to call when new alarm data is available</param>
        public virtual void SubscribeToAlarmDataUpdate(BaseSuperDelegate del)
        {
            m_ReceivedAlarmDataDelegate.SubscribeTo(del, 0);
        }
        /// <summary>
        /// Unsubscribes from alarms updates
        /// </summary>
        /// <param name="del">Delegate to unsubscribe</param>
        public virtual void UnSubscribeToAlarmsUpdate(BaseSuperDelegate del)
        {
            m_ReceivedAlarmDelegate.UnSubscribeTo(del);
        }
        public virtual void UnSubscribeToLatestSeverestAlarmsUpdate(BaseSuperDelegate del)
        {
            m_ReceivedLatestSeverestAlarmDelegate.UnSubscribeTo(del);
        }
        public virtual void UnSubscribeToNewAlarmsUpdate(BaseSuperDelegate del)
        {
            m_ReceivedNewAlarmDelegate.UnSubscribeTo(del);
        }
        /// <summary>
        /// Unsubscribe from alarms state changes updates
        /// </summary>
        /// <param name="del">Delegate to unsubscribe</param>
        public virtual void UnSubscribeToAlarmStateChangesUpdate(BaseSuperDelegate del)
        {
            m_ReceivedAlarmStateChangesDelegate.UnSubscribeTo(del);
        }
        /// <summary>
        /// Unsubscribe from updates of the alarm manager status
        /// </summary>
        /// <param name="del">Delegate to unsubscribe</param>
        public virtual void UnSubscribeToAlarmManagerStatusUpdate(BaseSuperDelegate del)
        {
            m_ReceivedAlarmManagerStatusDelegate.UnSubscribeTo(del);
        }
        /// <summary>
        /// Unsubscribe from alarm data updates (alarms and alarm state changes)
        /// </summary>
        /// <param name="del">Delegate to unsubscribe</param>
        public virtual void UnSubscribeToAlarmDataUpdate(BaseSuperDelegate del)
        {
            m_ReceivedAlarmDataDelegate.UnSubscribeTo(del);
        }
        #endregion

        #region IAlarmManagerHistory interface
        /// <summary>
        /// Gets historic alarms
        /// </summary>
        /// <param name="Sources"></param>
        /// <param name="Parents"></param>
        /// <param name="Associations"></param>
        /// <param name="Severities"></param>
        /// <param name="limits"></param>
        /// <param name="retMethod"></param>
        /// <param name="handler"></param>
        /// <returns></returns>
        public DataObjectUID GetAlarms(List<PhysicalObjectUID> Sources,
             List<ReferenceFrameUID> Parents,
             List<AssociationUID> Associations,
             List<eSeverity> Severities,
             ReadDataLimits limits,
             eDataRetrievalMethod retMethod,           
             int BufferSize,
            BaseSuperDelegate handler)
        {
            // Passes straight through to AlarmPersistance; results reach the handler
            // asynchronously, and the returned UID comes from the persistence layer.
            return m_AlarmPersistance.GetAlarms(Sources, Parents, Associations, Severities, limits, retMethod, BufferSize, handler);
        }

        /// <summary>
        /// Gets historic alarm state changes
        /// </summary>
        /// <param name="Sources"></param>
        /// <param name="Parents"></param>
        /// <param name="Associations"></param>
        /// <param name="AlarmUIDs"></param>
        /// <param name="Severities"></param>
        /// <param name="limits"></param>
        /// <param name="retMethod"></param>
        /// <param name="BufferSize"></param>
        /// <returns></returns>
        public List<ILoggerDataItem> GetAlarmStateChanges(List<PhysicalObjectUID> Sources,
            List<ReferenceFrameUID> Parents,
            List<AssociationUID> Associations,
            List<DataObjectUID> AlarmUIDs,
            List<eSeverity> Severities,
            ReadDataLimits limits,
            eDataRetrievalMethod retMethod,
            int BufferSize)
        {
            // Synchronous wrapper: it starts the asynchronous query with a callback that fills a
            // buffer and event owned by this call, and blocks until completion is signalled.
            List<ILoggerDataItem> aAlarmStateChanges = new List<ILoggerDataItem>();
            AutoResetEvent aAlarmStateChangesDone = new AutoResetEvent(false);
            List<ILoggerDataItem> ret = null;
            GetAlarmStateChanges(Sources, Parents, Associations, AlarmUIDs, Severities, limits, retMethod, BufferSize, (sender, eaList) => CollectAlarmStateChanges(eaList, aAlarmStateChanges, aAlarmStateChangesDone));
            // Waits at most 10 * 1000 = 10000 ms; on timeout it returns null, and any rows
            // gathered so far stay in this call's own buffer.
            if (aAlarmStateChangesDone.WaitOne(10 * 1000))
            {
                ret = aAlarmStateChanges;
            }
            return ret;
        }
        /// <summary>
        /// Internal method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eaList"></param>
        public void GetAlarmStateChangesHandler(object sender, IList<EventArgs> eaList)
        {
            CollectAlarmStateChanges(eaList, m_AlarmStateChanges, m_AlarmStateChangesDone);
        }
        /// <summary>
        /// Appends each logger batch to the given list and sets the given event on the batch flagged RetrievalComplete;
        /// a batch whose Data is null is ignored, completion flag included, and an argument of another type throws on
        /// rld.Data and is logged.
        /// </summary>
        private static void CollectAlarmStateChanges(IList<EventArgs> eaList, List<ILoggerDataItem> aTarget, EventWaitHandle aDone)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    ReceivedLoggerDataEventArgs rld = ea as ReceivedLoggerDataEventArgs;
                    if (rld.Data != null)
                    {
                        aTarget.AddRange(rld.Data);
                        if (rld.RetrievalComplete)
                        {
                            aDone.Set();
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }
        /// <summary>
        /// Gets historic alarm state changes
        /// </summary>
        /// <param name="Sources"></param>
        /// <param name="Parents"></param>
        /// <param name="Associations"></param>
        /// <param name="AlarmUIDs"></param>
        /// <param name="Severities"></param>
        /// <param name="limits"></param>
        /// <param name="retMethod"></param>
        /// <param name="handler"></param>
        /// <returns></returns>
        public DataObjectUID GetAlarmStateChanges(List<PhysicalObjectUID> Sources,
             List<ReferenceFrameUID> Parents,
             List<AssociationUID> Associations,
             List<DataObjectUID> AlarmUIDs,
             List<eSeverity> Severities,
             ReadDataLimits limits,
             eDataRetrievalMethod retMethod,
             int BufferSize,
             BaseSuperDelegate handler)
        {
            // Passes straight through to AlarmPersistance, which feeds the handler; the
            // synchronous overload above relies on this call.
            return m_AlarmPersistance.GetAlarmStateChanges(Sources, Parents, Associations, AlarmUIDs, Severities, limits, retMethod, BufferSize, handler);
        }

        /// <summary>
        /// Gets historic alarms and alarm state changes
        /// </summary>
        /// <param name="Sources"></param>
        /// <param name="Parents"></param>
        /// <param name="Associations"></param>
        /// <param name="AlarmUIDs"></param>
        /// <param name="Severities"></param>
        /// <param name="limits"></param>
        /// <param name="retMethod"></param>
        /// <param name="handler"></param>
        /// <returns></returns>
        public DataObjectUID GetAlarmData(List<PhysicalObjectUID> Sources,
            List<ReferenceFrameUID> Parents,
             List<AssociationUID> Associations,
            List<DataObjectUID> AlarmUIDs,
            List<eSeverity> Severities,
            ReadDataLimits limits,
            eDataRetrievalMethod retMethod,
            int BufferSize,
            BaseSuperDelegate handler)
        {
            // Returns alarms and their state changes together through the handler, as
            // AlarmPersistance supplies them.
            return m_AlarmPersistance.GetAlarmData(Sources, Parents, Associations, AlarmUIDs, Severities, limits, retMethod, BufferSize, handler);
        }
        #endregion
        /// <summary>
        /// Add to the Previously fired Alarms list
        /// </summary>
        /// <param name="iAlarm"> the IAlarm which needs to be  added to the previously fired Alarm list </param>
        private void AddToPreviouslyFiredAlarmList(IAlarm iAlarm)
        {
            try
            {
                // Adds at most one entry per source and type; SourceUID is converted with as, so a
                // source of another UID type reaches the check as null.
                lock (m_PreviouslyFiredAlarms)
                {
                    if (!IsPresentInPreviouslyFiredAlarmsList(iAlarm.SourceUID as PhysicalObjectUID, iAlarm.AlarmTypeID))
                    {
                        m_PreviouslyFiredAlarms.Add(iAlarm);
                    }
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Checks if an alarm with the given source and type has previously been fired
        /// </summary>
        /// <param name="SourceUID"> SourceUID of the incoming alarm package </param>
        /// <param name="AlarmTypeID"> Type ID of the incoming alarm package </param>
        /// <returns></returns>
        bool IsPresentInPreviouslyFiredAlarmsList(PhysicalObjectUID SourceUID, int AlarmTypeID)
        {
            // True when a previously fired alarm has the same SourceUID and AlarmTypeID; the first
            // match ends the scan.
            bool bisMovedSystemDataFlagSet = false;
            try
            {
                lock (m_PreviouslyFiredAlarms)
                {
                    foreach (IAlarm iAlarm in m_PreviouslyFiredAlarms)
                    {
                        if (iAlarm.SourceUID == SourceUID && iAlarm.AlarmTypeID == AlarmTypeID)
                        {
                            bisMovedSystemDataFlagSet = true;
                            break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bisMovedSystemDataFlagSet;
        }
        /// <summary>
        /// Gets the path to the XML file  that stores the Fire Once alarm Info List
        /// </summary>
        /// <param name="sPath"> returns the Fire once alarm List File Path</param>
        /// <returns></returns>
        private bool GetFireOnceAlarmListXMLFilePath(out string sPath)
        {
            // Appends the ConfigFolder setting from the Paths section directly to the private
            // folder path with no separator inserted; it returns true whenever the serializer
            // opened, even if the setting is empty.
            bool bRetVal = false;
            sPath = string.Empty;

            try
            {
                ApplicationSerializer aApplicationSerializer = ApplicationSerializer.Open(false);
                if (aApplicationSerializer != null)
                {
                    string sAppDataRoamingPath = FolderHelper.GetPrivateFolderPath();
                    string sConfigPath = aApplicationSerializer.GetSettingsData("Paths", "ConfigFolder");
                    sPath = sAppDataRoamingPath + sConfigPath;
                    bRetVal = true;
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bRetVal;
        }
        /// <summary>
        /// Add to the Fire once alarm Info List 
        /// </summary>
        /// <param name="nAlarmID">AlarmID of the new Fire Once Alarm</param>
        /// <param name="nSourceID">SourceID of the new Fire Once Alarm</param>
        public void AddToFireOnceAlarmInfoList(int nAlarmID, long nSourceID)
        {
            // Duplicates are allowed; matching stops at the first hit, so a repeated entry changes
            // nothing.
            try
            {
                if (m_FireOnceAlarmInfoList != null)
                {
                    m_FireOnceAlarmInfoList.Add(new FireOnceAlarmInfo(nAlarmID, nSourceID));
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Add information to the FireNeverAlarmInfoList
        /// </summary>
        /// <param name="nAlarmID">Alm ID of the new alarm</param>
        /// <param name="nSourceID">Source ID of the new alarm</param>
        public void AddToFireNeverAlarmInfoList(int nAlarmID, long nSourceID)
        {
            // Fire-never entries share the FireOnceAlarmInfo type and follow the same
            // Int64.MinValue any-source rule.
            try
            {
                if (m_FireNeverAlarmInfoList != null)
                {
                    m_FireNeverAlarmInfoList.Add(new FireOnceAlarmInfo(nAlarmID, nSourceID));
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Load the Fire Once Alarm List from the Xml file into m_FireOnceAlarmInfoList
        /// This is called from the constructor of the AlarmManager
        /// at startup of the AlarmManager by the Application
        /// </summary>
        private void LoadFireOnceAlarmList()
        {
            try
            {
                string sPath = string.Empty;

                // get the root path
                if (GetFireOnceAlarmListXMLFilePath(out sPath))
                {
                    // get teh full XmlFileName
                    string sXMLFileName = sPath + "\\" + "FireOnceAlarmInfoList.XML";
                    // The file FireOnceAlarmInfoList.XML under the config folder is optional; when
                    // it is absent both lists stay empty.
                    if (File.Exists(sXMLFileName))
                    {
                        XmlDocument xmldoc = new XmlDocument();
                        xmldoc.Load(sXMLFileName);

                        // The // path searches the whole document, so the list element may sit at
                        // any depth; only its direct children are read.
                        XmlNode aXmlNode = xmldoc.DocumentElement.SelectSingleNode("//FireOnceAlarmInfoList");
                        if (aXmlNode != null)
                        {
                            XmlNodeList aXmlNodeList = aXmlNode.SelectNodes("*");
                            if (aXmlNodeList != null)
                            {
                                foreach (XmlElement xmlele in aXmlNodeList)
                                {
                                    // AlarmID defaults to -1 when the attribute is missing, and
                                    // such entries are skipped.
                                    int nAlarmID = XMLHelper.LoadAttribute(xmlele, "AlarmID", -1);

                                    if (nAlarmID != -1)
                                    {
                                        // Int64.MinValue acts as a wildcard in IsFireOnceAlarm, so
                                        // an entry without SourceID applies to that alarm type
                                        // from every source.
                                        long nSourceID = long.MinValue;
                                        string sSourceID = XMLHelper.LoadAttribute(xmlele, "SourceID", "", false);
                                        if (!string.IsNullOrEmpty(sSourceID))
                                        {
                                            // The SourceID attribute holds Base64 text converted
                                            // to the 64-bit source value; when the attribute is
                                            // empty or missing, nSourceID keeps Int64.MinValue.
                                            BaseUID.TryParse_Base64StringToInt64(sSourceID, ref nSourceID);
                                        }
                                        AddToFireOnceAlarmInfoList(nAlarmID, nSourceID);
                                    }
                                }
                            }
                        }

                        // Fire-never entries are read the same way from a separate element in the
                        // same file.
                        XmlNode aXmlNode1 = xmldoc.DocumentElement.SelectSingleNode("//FireNeverAlarmInfoList");
                        if (aXmlNode1 != null)
                        {
                            XmlNodeList xmlchilddnodelist = aXmlNode1.SelectNodes("*");
                            if (xmlchilddnodelist != null)
                            {
                                foreach (XmlElement xmlele in xmlchilddnodelist)
                                {
                                    int nAlarmID = XMLHelper.LoadAttribute(xmlele, "AlarmID", -1);

                                    if (nAlarmID != -1)
                                    {
                                        long nSourceID = Int64.MinValue;
                                        string sSourceID = XMLHelper.LoadAttribute(xmlele, "SourceID", "", false);
                                        if (!string.IsNullOrEmpty(sSourceID))
                                        {
                                            BaseUID.TryParse_Base64StringToInt64(sSourceID, ref nSourceID);
                                        }
                                        AddToFireNeverAlarmInfoList(nAlarmID, nSourceID);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Checks if the Alarm ID passed is a Fire once alarm 
        /// called from RaiseAlarm functions 
        /// </summary>
        /// <param name="nAlarmID">Alarm ID of the alarm</param>
        /// <param name="nSourceID">Source ID of the alarm</param>
        /// <returns></returns>
        private bool IsFireOnceAlarm(int nAlarmID, long nSourceID)
        {
            // Matches when an entry has the same AlarmID and either the wildcard Int64.MinValue
            // source or exactly nSourceID. With entries (7, any) and (9, 42): type 7 from source 5
            // matches, type 9 from 42 matches, type 9 from 5 does not.
            bool bRetVal = false;

            try
            {
                foreach (FireOnceAlarmInfo FOAI in m_FireOnceAlarmInfoList)
                {
                    if (nAlarmID == FOAI.AlarmID)
                    {
                        if ((FOAI.SourceID == Int64.MinValue) || (FOAI.SourceID == nSourceID))
                        {
                            bRetVal = true;
                            break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bRetVal;
        }
        /// <summary>
        /// Checks if the alarm is a fire never alarm 
        /// </summary>
        /// <param name="nAlarmID">Alarm ID of the alarm </param>
        /// <param name="nSourceID">Source ID of the alarm </param>
        /// <returns></returns>
        private bool IsFireNeverAlarm(int nAlarmID, long nSourceID)
        {
            // Applies the same matching rule as IsFireOnceAlarm to the fire-never list.
            bool bRetVal = false;

            try
            {
                foreach (FireOnceAlarmInfo FOAI in m_FireNeverAlarmInfoList)
                {
                    if (nAlarmID == FOAI.AlarmID)
                    {
                        if ((FOAI.SourceID == Int64.MinValue) || (FOAI.SourceID == nSourceID))
                        {
                            bRetVal = true;
                            break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bRetVal;
        }

        /// <summary>
        /// Matches a format item: braces round an index and an optional format, such as "{3}",
        /// "{12}" or "{0:N2}"; group 1 is the index. The pattern is compiled once and shared by all
        /// instances, and Multiline, Singleline and IgnorePatternWhitespace change nothing for a
        /// pattern with no anchors, dots or whitespace.
        /// </summary>
        private static Regex ParamNumCheck = new Regex(@"{(\d+)(\:[^{}]*)?}", RegexOptions.CultureInvariant | RegexOptions.Compiled
                                                       | RegexOptions.IgnorePatternWhitespace | RegexOptions.Multiline | RegexOptions.Singleline);
    }
}
