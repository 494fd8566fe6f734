/*
 * Coordinates one node of a dual-redundant pair. A RemoteSystems object carries packed XML
 * messages to and from peer nodes, a DualRedundantStateMachine holds the master/slave state, and
 * this manager connects both to the job file manager, device health events and the alarm helpers.
 * A one-second timer broadcasts local health, state, job state, job UID and job save count, and
 * incoming messages are unpacked and dispatched by type. As master it pushes the loaded job, job
 * updates, templates, covariance data and zone resets to the slave; as slave it accepts them only
 * while its own state is RemoteMaster. Construct the manager, call Subscribe to attach device
 * handlers, and call Uninitialise to detach everything.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Text;

using System.Threading;
using System.Xml;
using System.Timers;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.AlarmModel;
using Ixmebex.EventModel;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;

using Ixmebex.Helpers;

namespace Ixmebex.SystemManager
{
    /// <summary>
    /// The state machine gets a reference to this instance when it is built. Nearly every decision
    /// here reads DualRedundantState, which is never stored in this class; it is read from and
    /// written to that state machine.
    /// </summary>
    public class DualRedundantManager : EverlastingMarshalByRefObject, IDualRedundantManager
    {

        /// <summary>
        /// Static because LogDataToDisk is static; each construction overwrites it, so the most
        /// recently built manager supplies the time provider for all logging.
        /// </summary>
        private static ITimeProvider s_iTimeProvider = null;
        /// <summary>
        /// Stays null unless InitialiseDRLogger finds logging enabled and a log path, in which case
        /// every LogDataToDisk call is silently skipped.
        /// </summary>
        private static Ixmebex.DataLogger.Logger m_DualRedundantCommsLogger = null;

        /// <summary>
        /// Section name used to read the three DataLogging settings from the application settings
        /// file.
        /// </summary>
        private const string DR_SECTION_NAME = "DualRedundancy";
        /// <summary>
        /// Element and attribute names shared by the health message and job messages; the sending
        /// code and the receiving switch below both use these constants, so they must stay
        /// identical on both nodes.
        /// </summary>
        private const string XML_DATA_ELEMENT = "Data";
        private const string XML_DATA_JOB_ELEMENT = "JobData";
        private const string XML_ATT_HEALTH_STATE = "Health";
        private const string XML_ATT_DR_STATE = "State";
        private const string XML_ATT_DURATION_IN_STATE = "DurationInState";
        private const string XML_ATT_JOB_STATE = "JobState";
        private const string XML_ATT_JOB_UID = "JobUID";
        private const string XML_ATT_JOB_SAVE_COUNT = "JobSaveCount";

        private ISystemManagerCore m_ISystemManagerCore;
        private IDualRedundantJobFileManager m_IDualRedundantJobFileManager;

        /// <summary>
        /// Replaced with a new timer each time CreateDualRedundancyStartUpTimeOut runs; its single
        /// tick releases m_StartUpCompleteEvent.
        /// </summary>
        private Helpers.NonReEntrantTimer m_StartUpTimerOutTimer;
        /// <summary>
        /// Created once, ticks every 1000 ms, and drives the periodic health-and-state broadcast.
        /// </summary>
        private Helpers.NonReEntrantTimer m_UpdateRemoteSystemWithHealthAndStateTimer;
        /// <summary>
        /// Period in milliseconds that a node waits after start-up or re-enabling before the state
        /// machine is asked to decide its state.
        /// </summary>
        private static int STARTUP_TIMEOUT_TIMER_PERIOD = 10000; // 10 seconds

        /// <summary>
        /// These locks are only taken with Monitor.TryEnter, so a second caller that finds one held
        /// returns at once and its request is dropped instead of queued.
        /// </summary>
        private object m_DualRedundancyEnabledLock = new object();
        private object m_HSHHealthChangeLock = new object();
        private object m_RequestJobLoadFromRemoteMasterLock = new object();

        /// <summary>
        /// Updated by JobStateChangedHandler, sent to peers in every health message, and checked so
        /// a slave does not request a job while one is already Loading.
        /// </summary>
        private JobState m_JobState = JobState.UnLoaded;
        
        /// <summary>
        /// Outgoing notifications to subscribers elsewhere in the system, registered through the
        /// SubscribeTo_ methods and fired on state changes, enable changes, received covariance
        /// data and received zone resets.
        /// </summary>
        private SuperDelegate m_DualRedundantStateChangedDelegate      = new SuperDelegate(nameof(m_DualRedundantStateChangedDelegate));
        private SuperDelegate m_DualRedundantEnabledChangedDelegate    = new SuperDelegate(nameof(m_DualRedundantEnabledChangedDelegate));
        private SuperDelegate m_CoVarianceMatrixUpdateDelegate         = new SuperDelegate(nameof(m_CoVarianceMatrixUpdateDelegate));
        private SuperDelegate m_ZoneResetUpdateDelegate                = new SuperDelegate(nameof(m_ZoneResetUpdateDelegate));

        private RemoteSystems m_RemoteSystems;
        /// <summary>
        /// Released by the start-up timer tick; WaitForDualRedundantStateToBeDetermined blocks on
        /// it. Being an AutoResetEvent, each Set releases one waiter.
        /// </summary>
        private AutoResetEvent m_StartUpCompleteEvent = new AutoResetEvent(false);
        /// <summary>
        /// Set by JobStateChangedHandler when a requested job reaches Loaded on the slave;
        /// RequestJobLoadFromRemoteMaster waits on it for up to 20 seconds.
        /// </summary>
        private AutoResetEvent m_JobRequestEvent = new AutoResetEvent(false);
        private RemoteTransceiverState m_remoteTransceiverState;
        private DualRedundantStateMachine m_DualRedundantStateMachine;
        /// <summary>
        /// Counts health messages from the master whose job save count differs from ours; at 3 a
        /// job update is requested and the counter returns to 0.
        /// </summary>
        private int m_JobUpdateOverdueCount = 0;

        #region Public Methods

        /// <summary>
        /// Order matters: the logger is ready before RemoteSystems is built, and the state machine
        /// is initialised and its StateChangedEvent hooked before the state is first set, so that
        /// first change reaches DualRedundantStateMachine_StateChangedEvent if the state machine
        /// raises it. Device event subscriptions are left to Subscribe.
        /// </summary>
        public DualRedundantManager(ISystemManagerCore iSystemManagerCore, ITimeProvider itp)
        {
            s_iTimeProvider = itp;

            m_ISystemManagerCore = iSystemManagerCore;
            IDeviceProvider di = m_ISystemManagerCore.GetDeviceManager();
            // The cast yields null if the job file manager does not implement
            // IDualRedundantJobFileManager; the job transfer methods check for that, but
            // JobSaveCount does not.
            m_IDualRedundantJobFileManager = m_ISystemManagerCore.GetJobFileManager() as IDualRedundantJobFileManager;

            InitialiseDRLogger(iSystemManagerCore);
            m_RemoteSystems = new RemoteSystems(iSystemManagerCore, s_iTimeProvider);
            m_RemoteSystems.RemoteMarksmanListChangedEvent += RemoteMarksmanListChangedEvent;
            // Every packed message received from any peer is routed to
            // ProcessXMLMessageFromRemoteMarksman with the RemoteMarksman that sent it.
            m_RemoteSystems.DataReceivedEvent += ProcessXMLMessageFromRemoteMarksman;

            // A static event, so this handler runs whenever any RemoteMarksman instance reports a
            // job state change, not just those owned by m_RemoteSystems.
            RemoteMarksman.RemoteJobStateUpdate += RemoteMarksman_JobStateUpdate;

            m_remoteTransceiverState = new RemoteTransceiverState();

            // Create the state machine, pass it a reference to DualRedundantManager and initialise it.
            m_DualRedundantStateMachine = new DualRedundantStateMachine(m_ISystemManagerCore, this, m_RemoteSystems, m_remoteTransceiverState);
            m_DualRedundantStateMachine.Initialise();
            m_DualRedundantStateMachine.StateChangedEvent += DualRedundantStateMachine_StateChangedEvent;

            DualRedundantState = DualRedundantState.Uninitialised;

            // This timer will ensure that dual redundant state is determined after a period of time
            CreateDualRedundancyStartUpTimeOut(STARTUP_TIMEOUT_TIMER_PERIOD);
            
            // Starts the one-second broadcast straight away; while no peer is known each tick only
            // reaches the no-peer branch of UpdateRemoteSystemWithHealthAndState.
            Create_UpdateRemoteSystemWithHealthAndStateTimer();

            // Subscribe to events
            if(m_IDualRedundantJobFileManager != null)
            {
                // We wish to know about job state construction so that we may update the remote marksman should we become master
                m_IDualRedundantJobFileManager.SubscribeTo_JobStateChanged(JobStateChangedHandler);
                // Job saves and template saves are forwarded to the slave only when this node is
                // LocalMaster; the handlers and the update methods check that themselves.
                m_IDualRedundantJobFileManager.SubscribeTo_JobSaved(JobSavedEventHandler);
                m_IDualRedundantJobFileManager.SubscribeTo_TemplateSaved(TemplateSavedEventHandler);
            }

            //A network address has changed, so update the Dual Redundant Network Comms
            NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(NetworkAddressChanged);

        }

        /// <summary>
        /// Reads DataLoggingEnabled, DataLoggingRateInSeconds and DataLoggingNumberOfFiles; a
        /// missing or unparsable value leaves false or 0. The logger writes DR_Log.txt under the
        /// dual-redundant log path, and any exception is written to the Windows event log so
        /// start-up goes on without logging.
        /// </summary>
        private void InitialiseDRLogger(ISystemManagerCore iSystemManagerCore)
        {
            // Should we be logging data (used for diagnostic purposes)
            try
            {
                ApplicationSettings.ApplicationSerializer appSettings = ApplicationSettings.ApplicationSerializer.Open(false);
                bool bDataLoggingEnabled = false;
                bool.TryParse(appSettings.GetSettingsData(DR_SECTION_NAME, "DataLoggingEnabled"), out bDataLoggingEnabled);
                if (bDataLoggingEnabled)
                {
                    if (iSystemManagerCore != null)
                    {
                        int logRateInSeconds = 0;
                        int noOfFiles = 0;
                        int.TryParse(appSettings.GetSettingsData(DR_SECTION_NAME, "DataLoggingRateInSeconds"), out logRateInSeconds);
                        int.TryParse(appSettings.GetSettingsData(DR_SECTION_NAME, "DataLoggingNumberOfFiles"), out noOfFiles);

                        string sExternalStoragePath = JobFileManager.GetDualRedundantLogFilePath();
                        // When no log path is returned the logger stays null and LogDataToDisk has
                        // no effect.
                        if (sExternalStoragePath != string.Empty)
                        {
                            string sFilename = "DR_Log.txt";      
                            m_DualRedundantCommsLogger = new DataLogger.Logger();
                            m_DualRedundantCommsLogger.Initialise(sExternalStoragePath, sFilename, DataLogger.LoggingMethod.DataLogging, DataLogger.LoggingType.Disk, logRateInSeconds, noOfFiles, false, s_iTimeProvider);                                                            
                        }
                    }
                    else
                    {
                        WindowsEvent.Log("Error in : InitialiseDRLogger. Unable to initialise the dual redundant comms logger");
                    }   
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }   
        }


        /// <summary>
        /// Appends one CRLF-terminated line, encoded with the system default code page and stamped
        /// with PCInstrumentTime.Now. The call does nothing until both the logger and a time
        /// provider exist, and any write failure goes to the Windows event log instead of reaching
        /// the caller.
        /// </summary>
        public static void LogDataToDisk(String sText)
        {
            // Log the data to disk
            try
            {
                if ((m_DualRedundantCommsLogger != null) && (s_iTimeProvider != null)) 
                {
                    PCInstrumentTime piTime = PCInstrumentTime.Now;
                    m_DualRedundantCommsLogger.Write(piTime, Encoding.Default.GetBytes(sText + "\r\n"));
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        } 
        // A network address has changed, so update the net comms
        void NetworkAddressChanged(object sender, EventArgs e)
        {
            try
            {
                LogDataToDisk("NetworkAddressChanged");
                m_RemoteSystems.NetworkChanged();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// The state is set to Shutdown before the state machine and remote systems are torn down,
        /// so the change happens while both are still live. Device handlers attached in Subscribe
        /// are removed last.
        /// </summary>
        public void Uninitialise()
        {
            // Set the state of this node to Shutdown, and the handler will stop the DualRedundancyStateMachine
            DualRedundantState = DualRedundantState.Shutdown;
            m_DualRedundantStateMachine.Uninitialise();
            m_RemoteSystems.Uninitialise();

            if (m_IDualRedundantJobFileManager != null)
            {
                m_IDualRedundantJobFileManager.UnSubscribeTo_JobStateChanged(JobStateChangedHandler);
                m_IDualRedundantJobFileManager.UnSubscribeTo_JobSaved(JobSavedEventHandler);
                m_IDualRedundantJobFileManager.UnSubscribeTo_TemplateSaved(TemplateSavedEventHandler);
            }

            Ixmebex.DeviceManager.Interface.IDeviceProvider deviceProvider = m_ISystemManagerCore.GetDeviceManager();
            if (deviceProvider != null)
            {
                deviceProvider.UnSubscribeTo_DeviceInstanceAdded(m_remoteTransceiverState.DeviceInstanceAddedEventHandler);
                deviceProvider.UnSubscribeTo_DeviceInstanceRemoved(m_remoteTransceiverState.DeviceInstanceRemovedEventHandler);
                deviceProvider.UnSubscribeTo_RemoteTcvrCommsPresent(RemoteTcvrCommsPresentHandler);
                deviceProvider.UnSubscribeTo_NavigationControllerHealth(NavigationControllerHealthHandler);
            }
        }

        /// <summary>
        /// Removing before adding means calling this twice with the same delegate still leaves one
        /// subscription, so each sent message is reported once.
        /// </summary>
        public void SubscribeToDRSentComms(LogDualRedundantCommsDelgate d)
        {
            m_RemoteSystems.LogDualRedundantCommsSentEvent -= d;
            m_RemoteSystems.LogDualRedundantCommsSentEvent += d;
        }

        public void UnSubscribeToDRSentComms(LogDualRedundantCommsDelgate d)
        {
            m_RemoteSystems.LogDualRedundantCommsSentEvent -= d;
        }

        /// <summary>
        /// The setter returns immediately because EnableDualRedundancy runs on a thread-pool thread
        /// through BeginInvoke; reading the getter straight after setting may still show the old
        /// value, since the change can take the whole start-up timeout to complete.
        /// </summary>
        public bool DualRedundancyEnabled
        {
            get
            {
                return m_RemoteSystems.DualRedundancyEnabled;
            }
            set
            {
                EnableDualRedundancyDelegate e = new EnableDualRedundancyDelegate(EnableDualRedundancy);
                e.BeginInvoke(value, null, null);
            }
        }

        /// <summary>
        /// Pure pass-through to the state machine; setting it may raise the state machine's
        /// StateChangedEvent, which in turn broadcasts to peers and fires
        /// m_DualRedundantStateChangedDelegate.
        /// </summary>
        public DualRedundantState DualRedundantState
        {
            get
            {
                return m_DualRedundantStateMachine.DualRedundantState;
            }           
            set
            {   
                m_DualRedundantStateMachine.DualRedundantState = value;
            }          
        }

        /// <summary>
        /// False when no transceiver state object exists; otherwise it reports what
        /// RemoteTransceiverState last learned from RemoteTcvrCommsPresentHandler.
        /// </summary>
        public bool RemoteTcvrCommsPresent
        {
            get
            {
                bool tcvrCommsPresent = false;
                if (m_remoteTransceiverState != null)
                {
                    tcvrCommsPresent = m_remoteTransceiverState.IsTcvrCommsPresent();
                }
                return tcvrCommsPresent;
            }
        }

        public JobState LocalJobState
        {
            get
            {
                return m_JobState;
            }
        }

        #endregion

        #region private methods

        // Dynamically enable or disable DualRedundancy
        private delegate void EnableDualRedundancyDelegate(bool bEnabled);
        /// <summary>
        /// Acts only when the requested value differs from the current one, and only if no other
        /// enable or disable is in progress. Disabling sets the state to Disabled and stops peer
        /// comms. Enabling sets Uninitialised, restarts the 10-second start-up timer and blocks
        /// this worker thread until the state is determined, keeping the lock held for that whole
        /// wait, so toggles made meanwhile are ignored.
        /// </summary>
        private void EnableDualRedundancy(bool bValue)
        {
            if (m_RemoteSystems.DualRedundancyEnabled != bValue)
            {
                if (Monitor.TryEnter(m_DualRedundancyEnabledLock))
                {
                    try
                    {
                        if (!bValue)
                        {
                            // Disabled is set before RemoteSystems is told, so the state machine
                            // leaves any master or slave role while peer comms are still up.
                            DualRedundantState = DualRedundantState.Disabled;
                        }

                        // Update timer watchers
                        m_RemoteSystems.DualRedundancyEnabled = bValue;
                        FireDualRedundancyEnabledEvent(bValue);
                        m_remoteTransceiverState.EnableDualRedundancy = bValue;
                        if (!m_RemoteSystems.DualRedundancyEnabled)
                        {
                            // No longer required - setting the remote marksman list empty will cause the Dual Redundant State machine to stop main running again
                            // Go to local master and stop any spotlights if required - Handled in DualRedundantStateMachine
                            // Stop broadcasting to subnet
                            DualRedundantState = DualRedundantState.Disabled;
                        }
                        else
                        {
                            // Tell state machine to Stop main
                            DualRedundantState = DualRedundantState.Uninitialised;
                            CreateDualRedundancyStartUpTimeOut(STARTUP_TIMEOUT_TIMER_PERIOD);
                            WaitForDualRedundantStateToBeDetermined();
                        }
                    }
                    finally
                    {
                        Monitor.Exit(m_DualRedundancyEnabledLock);
                    }
                }
            }

        }

        /// <summary>
        /// Subscribers receive the new enabled value in DualRedundantEnabledChangedEventArgs.
        /// </summary>
        private void FireDualRedundancyEnabledEvent(bool bEnabled)
        {
            if (m_DualRedundantEnabledChangedDelegate != null)
            {
                m_DualRedundantEnabledChangedDelegate.Fire(this, new DualRedundantEnabledChangedEventArgs(bEnabled));
            }
        }        

        /// <summary>
        /// Kept public so the device provider can call it through the BaseSuperDelegate built in
        /// Subscribe; the work is done by RemoteTransceiverState.
        /// </summary>
        public void RemoteTcvrCommsPresentHandler(object sender, IList<EventArgs> eaList)
        {
            m_remoteTransceiverState.RemoteTcvrCommsPresentHandler(sender, eaList);
        }

        /// <summary>
        /// Each event arg in the batch is handled separately. If another thread holds the health
        /// lock, that arg is skipped, not queued. Args of other types are ignored, and exceptions
        /// are swallowed so one bad item does not stop the batch. HealthOK is inverted because
        /// NSHHealthChange takes a failed flag.
        /// </summary>
        public void NavigationControllerHealthHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs e in eaList)
            {
                if (Monitor.TryEnter(m_HSHHealthChangeLock))
                {
                    try
                    {
                        Ixmebex.DeviceManager.Interface.NavigationControllerHealthEventArgs args = e as Ixmebex.DeviceManager.Interface.NavigationControllerHealthEventArgs;
                        if (args != null)
                        {
                            // We have received data informing us of the health status of the Navigation Controller
                            NSHHealthChange(!(args.HealthOK));
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        Monitor.Exit(m_HSHHealthChangeLock);
                    }
                }
            }
        }

        /// <summary>
        /// A failure raises the NSH alarm unless dual redundancy is Disabled, then marks local
        /// health Failed so the state machine can let the other node become master. Recovery always
        /// clears the alarm and marks health OK. A failure while Disabled still sets Failed, so
        /// arbitration sees it if redundancy is re-enabled later.
        /// </summary>
        private void NSHHealthChange(bool bNSHFailed)
        {
            if (bNSHFailed)
            {
                if (DualRedundantState != DualRedundantState.Disabled)
                {
                    Alarms.RaiseNSHFailedAlarm();
                }

                // Inform the DualRedundant State Machine of NSH failure so that another system may become master
                m_DualRedundantStateMachine.LocalHealthState = SystemHealthCheckState.Failed;              
            }
            else
            {  
                Alarms.ClearNSHFailedAlarm();

                // Inform the DualRedundant State machine that the rebooted system is OK
                m_DualRedundantStateMachine.LocalHealthState = SystemHealthCheckState.OK;
            }
        }

        /// <summary>
        /// Unlike NSHHealthChange, this setter changes the arbitration health without raising or
        /// clearing any alarm.
        /// </summary>
        public SystemHealthCheckState LocalSystemHealth
        {
            get { return m_DualRedundantStateMachine.LocalHealthState; }
            set
            {
                // Update the state of our local logical NSH which is used during arbitration
                m_DualRedundantStateMachine.LocalHealthState = value;
            }
        }

        /// <summary>
        /// Returns a line such as "State:LocalMaster,Health:OK,Tcvr Comms:True,Enabled:True". If
        /// any part throws, the text built so far is returned, so callers may get a truncated
        /// string or an empty one.
        /// </summary>
        public string GetLocalSystemDiagnostics()
        {
            string s = String.Empty;

            try
            {
                s += "State:" + DualRedundantState.ToString();
                s += ",Health:" + m_DualRedundantStateMachine.LocalHealthState.ToString();
                s += ",Tcvr Comms:" + RemoteTcvrCommsPresent.ToString();
                s += ",Enabled:" + m_RemoteSystems.DualRedundancyEnabled.ToString();
            }
            catch (Exception)
            {
            }

            return s;
        }
        #endregion

        #region Timers

        /// <summary>
        /// Guarded by the null check, so calling this again while the timer exists does not create
        /// a second broadcast timer.
        /// </summary>
        private void Create_UpdateRemoteSystemWithHealthAndStateTimer()
        {
            try
            {
                if (m_UpdateRemoteSystemWithHealthAndStateTimer == null)
                {
                    m_UpdateRemoteSystemWithHealthAndStateTimer = new NonReEntrantTimer(1000);
                    m_UpdateRemoteSystemWithHealthAndStateTimer.Elapsed += new ElapsedEventHandler(UpdateRemoteSystemWithHealthAndStateTimerElapsed);
                    m_UpdateRemoteSystemWithHealthAndStateTimer.Start();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Resets the completion event first, so an earlier Set cannot release the next wait too
        /// early. A fresh timer is then created and started for nPeriod milliseconds; with the
        /// default of 10000 the state is decided about ten seconds after this call.
        /// </summary>
        private void CreateDualRedundancyStartUpTimeOut(int nPeriod)
        {
            m_StartUpCompleteEvent.Reset();
            m_StartUpTimerOutTimer = new NonReEntrantTimer(nPeriod);
            if (m_StartUpTimerOutTimer != null)
            {
                m_StartUpTimerOutTimer.Elapsed += new ElapsedEventHandler(StartUpTimerElapsed);
                m_StartUpTimerOutTimer.Start();
            }
        }

        /// <summary>
        /// Blocks without a time limit until StartUpTimerElapsed sets the event, then asks the
        /// state machine to decide. Example: enabling at t=0 sends this thread into WaitOne, the
        /// timer fires at t=10 s, and the result of DetermineDualRedundantState is logged and
        /// returned. The watcher frequency is set low whatever the outcome.
        /// </summary>
        public  DualRedundantState WaitForDualRedundantStateToBeDetermined()
        {
            DualRedundantState dualRedundantState = DualRedundantState.Unknown;

            LogDataToDisk("DR state changed to: " + dualRedundantState.ToString());

            LogDataToDisk("WaitForDualRedundantStateToBeDetermined");
            if (m_StartUpCompleteEvent.WaitOne())
            {
                dualRedundantState = DetermineDualRedundantState();
                LogDataToDisk("DR state changed to: " + dualRedundantState.ToString());
            }
            m_RemoteSystems.m_DualRedundantSystemWatcher.SetWatcherFrequencyLow();  // Success or Fail - always low
            return dualRedundantState;
        }

        /// <summary>
        /// Returns Unknown when no state machine exists; otherwise the decision is made entirely by
        /// DualRedundantStateMachine.
        /// </summary>
        private DualRedundantState DetermineDualRedundantState()
        {
            DualRedundantState dualRedundantState = DualRedundantState.Unknown;
            if (m_DualRedundantStateMachine != null)
            {
                dualRedundantState = m_DualRedundantStateMachine.DetermineDualRedundantState();
            }
            return dualRedundantState;
        }

        /// <summary>
        /// Must be called after construction for transceiver presence and navigation controller
        /// health to reach this manager. The presence subscription passes an extra argument of 1000
        /// to the device provider. Uninitialise removes all four handlers.
        /// </summary>
        public void Subscribe()
        {
            IDeviceProvider deviceProvider = m_ISystemManagerCore.GetDeviceManager();
            if (deviceProvider != null)
            {
                deviceProvider.SubscribeTo_DeviceInstanceAdded(new BaseSuperDelegate(m_remoteTransceiverState.DeviceInstanceAddedEventHandler), 0);
                deviceProvider.SubscribeTo_DeviceInstanceRemoved(new BaseSuperDelegate(m_remoteTransceiverState.DeviceInstanceRemovedEventHandler), 0);
                deviceProvider.SubscribeTo_RemoteTcvrCommsPresent(new BaseSuperDelegate(RemoteTcvrCommsPresentHandler), 1000);
                deviceProvider.SubscribeTo_NavigationControllerHealth(new BaseSuperDelegate(NavigationControllerHealthHandler), 0);
            }
        }

        /// <summary>
        /// Stops the timer first, so the tick happens once, then releases the waiter. When no peer
        /// has settled the state by now, the comment below says the wait should end in local
        /// master.
        /// </summary>
        private void StartUpTimerElapsed(Object sender, ElapsedEventArgs e)
        {
            try
            {
                // Stop the timer
                m_StartUpTimerOutTimer.Stop();
                // Set alert that startup has timed out and should imply local master is required
                m_StartUpCompleteEvent.Set();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion

        #region Dual Redundant Messages

        /// <summary>
        /// Called by the state machine on every transition: it sends the new state to peers at once
        /// instead of waiting up to a second for the timer, then informs local subscribers.
        /// </summary>
        public void DualRedundantStateMachine_StateChangedEvent(DualRedundantState newstate, DualRedundantState oldstate)
        {
            // This function will update the remote marksman with our current health and state
            UpdateRemoteSystemWithHealthAndState(newstate);

            // Inform the wider system that the DR state has changed
            if (m_DualRedundantStateChangedDelegate != null)
            {
                m_DualRedundantStateChangedDelegate.Fire(this, new DualRedundantStateChangedEventArgs(newstate)); 
            }
        }

        /// <summary>
        /// Builds a Data element holding Health, State, DurationInState, JobState, JobUID (Base64)
        /// and JobSaveCount attributes, wraps it with DRMsgUtils and sends it to every remote
        /// system. Nothing is sent when job details are unavailable. With no peers, the
        /// lost-connection alarm is raised unless the state is Uninitialised or Disabled, so it is
        /// raised again on every one-second tick. Exceptions are only logged to disk.
        /// </summary>
        private void UpdateRemoteSystemWithHealthAndState(DualRedundantState newstate)
        {
            try
            {
                if (m_RemoteSystems.Count() > 0)
                {
                    IJobFileDetails jobDetails = m_ISystemManagerCore.GetJobDetails();
                    if (jobDetails != null)
                    {
                        string uid = jobDetails.JobUID.ValueAsBase64String();
                        XmlDocument xmlData = new XmlDocument();
                        XmlElement root = xmlData.CreateElement(XML_DATA_ELEMENT);
                        xmlData.AppendChild(root);
                        XMLHelper.SaveEnumAttribute<SystemHealthCheckState>(ref xmlData, ref root, XML_ATT_HEALTH_STATE, m_DualRedundantStateMachine.LocalHealthState);
                        XMLHelper.SaveEnumAttribute<DualRedundantState>(ref xmlData, ref root, XML_ATT_DR_STATE, newstate);
                        XMLHelper.SaveAttribute(ref xmlData, ref root, XML_ATT_DURATION_IN_STATE, m_DualRedundantStateMachine.GetDurationInState());
                        XMLHelper.SaveEnumAttribute<JobState>(ref xmlData, ref root, XML_ATT_JOB_STATE, m_JobState);
                        XMLHelper.SaveAttribute(ref xmlData, ref root, XML_ATT_JOB_UID, uid);
                        XMLHelper.SaveAttribute(ref xmlData, ref root, XML_ATT_JOB_SAVE_COUNT, JobSaveCount);
                        string xmlDoc = xmlData.OuterXml;
                        string packagedMessage = string.Empty;
                        DRMsgUtils.CreateHealthStateMessage(xmlDoc, out packagedMessage);
                        m_RemoteSystems.SendMessageToRemoteSystems(packagedMessage);
                    }
                }
                else
                {
                    if(DualRedundantState != DualRedundantState.Uninitialised && DualRedundantState != DualRedundantState.Disabled)
                    {
                        Alarms.RaiseLostEthernetConnectionToRemoteMarksmanAlarm();
                    }
                }
            }
            catch (Exception ex)
            {
                LogDataToDisk("DR_Exception:- UpdateRemoteSystemWithHealthAndState: " + ex.ToString());
            }
        }

        /// <summary>
        /// Registered on RemoteMarksmanListChangedEvent in the constructor, but a change in the
        /// peer count causes no action here.
        /// </summary>
        public void RemoteMarksmanListChangedEvent(int nListCount)
        {
            // A Remote Marksman has either been added to or removed from our list.
        }

        #endregion
        
        #region Message Creation/Sending

        /// <summary>
        /// Runs every 1000 ms and re-sends the state machine's current state, so a peer that missed
        /// a state change still learns it within a second.
        /// </summary>
        private void UpdateRemoteSystemWithHealthAndStateTimerElapsed(Object sender, ElapsedEventArgs e)
        {
            // We need to update  Health Stamp, our state, our job state and job UID
            UpdateRemoteSystemWithHealthAndState(m_DualRedundantStateMachine.DualRedundantState);
        } 

        /// <summary>
        /// Only clears alarms; no message is sent, and the peer learns of the suspend when our
        /// periodic health messages stop.
        /// </summary>
        public void SuspendRequested()
        {
            // This dual redundant system has been put into suspend mode
            // A remote master (if there is one) will detect our stale state
            // Ensure that any local alarms related to DualRedundancy are cleared
            Alarms.ClearAll();
        }

        #endregion

        #region Dual Redundant Event Handlers

        /// <summary>
        /// The local job state is always recorded first. When a job reaches Loaded as master, the
        /// slave gets a full copy. As slave, the Loaded event is taken as the result of our own
        /// request and releases the thread waiting in RequestJobLoadFromRemoteMaster.
        /// </summary>
        public void JobStateChangedHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs e in eaList)
            {
                // This handler can be called from the server StSt process
                JobStateChangedEventArgs args = e as JobStateChangedEventArgs;
                m_JobState = args.State;
                if (m_JobState == JobState.Loaded)
                {
                    if(DualRedundantState == DualRedundantState.LocalMaster)          
                    {
                        // We are the master and a job has been loaded locally - update remote slave
                        RemoteMarksman RemoteSystem = null;
                        if (m_RemoteSystems.GetRemoteSlave(out RemoteSystem))
                        {
                            if (RemoteSystem != null)
                            {
                                SendLoadedJobToRemoteSystem(RemoteSystem);
                            }
                        }
                    }
                    else if(DualRedundantState == DualRedundantState.RemoteMaster)
                    {
                        // We are the slave and have requested a job load from the remote master
                        // Inform the load request handler that the job is now loaded
                        m_JobRequestEvent.Set();
                        LogDataToDisk("DR_Info: Set job loaded event");
                    }
                }
            }
        }

        /// <summary>
        /// The saved job is pushed to the slave only when this node is master and the save reports
        /// a change to essential servers; other saves are not sent.
        /// </summary>
        public void JobSavedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs e in eaList)
            {
                if (DualRedundantState == DualRedundantState.LocalMaster)
                {
                    JobSavedEventArgs args = e as JobSavedEventArgs;
                    if (args != null)
                    {
                        if (args.EssentialServersChanged)
                        {
                            UpdateSlaveJob(args.SavedJobWasLogged);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Every saved template is passed on whatever the state; UpdateSlaveTemplate itself sends
        /// only when this node is LocalMaster.
        /// </summary>
        public void TemplateSavedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs e in eaList)
            {
                TemplateSavedEventArgs args = e as TemplateSavedEventArgs;
                if (args != null)
                {
                    UpdateSlaveTemplate(args.TemplateXML);
                }
            }
        }

        #endregion

        #region Dual Redundant Message Handleing Master Side

        /// <summary>
        /// Entry point for all peer traffic. DRMsgUtils splits the packed text into a type name and
        /// an XML payload, and messages that fail to unpack or have an unknown type are dropped.
        /// Job, template, covariance and zone messages act only when this node is slave, since
        /// their handlers check for RemoteMaster. Any exception is written to the log file and not
        /// passed on.
        /// </summary>
        public void ProcessXMLMessageFromRemoteMarksman(RemoteMarksman RemoteSystem, string sReceivedXML)
        {  
            try
            {
                string sMessageType = String.Empty;
                string sMessageData = String.Empty;
                // Unwrap the inner most xtreme DR message
                if (DRMsgUtils.UnPackMessage(sReceivedXML, out sMessageType, out sMessageData))
                {                    
                    switch (sMessageType)
                    {
                        case "HealthAndState":
                        {
                            try
                            {
                                if (RemoteSystem != null)
                                {
                                    // The remote system has informed us of its state
                                    XmlDocument xmlDoc = new XmlDocument();
                                    xmlDoc.LoadXml(sMessageData);
                                    SystemHealthCheckState Health = XMLHelper.LoadEnumAttribute(xmlDoc.DocumentElement, XML_ATT_HEALTH_STATE, SystemHealthCheckState.Unknown);
                                    DualRedundantState dualRedundantState = XMLHelper.LoadEnumAttribute(xmlDoc.DocumentElement, XML_ATT_DR_STATE, DualRedundantState.Unknown);
                                    long durationInCurrentState = XMLHelper.LoadAttribute(xmlDoc.DocumentElement, XML_ATT_DURATION_IN_STATE, (long)(0));
                                    JobState jobState = XMLHelper.LoadEnumAttribute(xmlDoc.DocumentElement, XML_ATT_JOB_STATE, JobState.UnLoaded);
                                    String jobUID = XMLHelper.LoadAttribute(xmlDoc.DocumentElement, XML_ATT_JOB_UID, string.Empty);

                                    // The save count check runs only when we are slave, and a
                                    // remote count of 0 is ignored. Example: master reports 7 and
                                    // we hold 5 on three health messages; the counter goes 1, 2,
                                    // 3, then is reset and a job update is requested. A matching
                                    // message does not reset the counter; only the threshold or
                                    // incoming job data does.
                                    if (DualRedundantState == DualRedundantState.RemoteMaster)
                                    {
                                        // If our job save counts are not the same then request a job update (We may have a document containing different PTs)
                                        // Job save count are reset when a new job is updated from the remote master
                                        long remoteJobSaveCount = XMLHelper.LoadAttribute(xmlDoc.DocumentElement, XML_ATT_JOB_SAVE_COUNT, (long)(0));
                                        if (remoteJobSaveCount != 0 && remoteJobSaveCount != JobSaveCount)
                                        {
                                            m_JobUpdateOverdueCount++;
                                            if (m_JobUpdateOverdueCount >= 3) 
                                            {
                                                m_JobUpdateOverdueCount = 0;
                                                RequestJobUpdateFromRemoteMaster(RemoteSystem);
                                            }                                            
                                        }
                                    }
                                    // Always stores the peer's reported health, state and job
                                    // details on its RemoteMarksman, whatever our own state;
                                    // IsJobRequestRequired and GetRemoteMarksmanHealth later read
                                    // these values.
                                    RemoteSystem.UpdateHealthAndState(Health, dualRedundantState, durationInCurrentState, jobState, jobUID);
                                }
                            }
                            catch (Exception ex)
                            {
                                LogDataToDisk("DR_Exception: ProcessXMLMessageFromRemoteMarksman: " + ex.ToString());
                            }
                            break;
                        }
                        // Peer asks for our loaded job; SendLoadedJobToRemoteSystem sends it only
                        // if we are LocalMaster.
                        case "RequestJobLoad":
                        {
                            if (RemoteSystem != null)
                            {
                                SendLoadedJobToRemoteSystem(RemoteSystem);
                            }
                            break;
                        }
                        case "RequestJobUpdate":
                        {
                            if (RemoteSystem != null)
                            {
                                UpdateSlaveJob(RemoteSystem);
                            }
                            break;
                        }
                        // A full job from the master: the job is always handed to the loader,
                        // whatever our count, and our save count is then set to the master's so
                        // later health messages compare equal.
                        case "JobLoadedData":
                        {
                            XmlDocument xmlJobData = new XmlDocument();
                            xmlJobData.LoadXml(sMessageData);
                            long jobSaveCountFromMaster = XMLHelper.LoadAttribute(xmlJobData.DocumentElement, XML_ATT_JOB_SAVE_COUNT, (long)(0));
                            // Takes the first JobData child; its inner XML is the job text the
                            // master placed there.
                            XmlElement jobData = xmlJobData.DocumentElement.GetElementsByTagName(XML_DATA_JOB_ELEMENT)[0] as XmlElement;
                            m_JobUpdateOverdueCount = 0;
                            LoadedJobReceivedFromMaster(jobData.InnerXml);
                            JobSaveCount = jobSaveCountFromMaster;
                            break;
                        }
                        // Unlike JobLoadedData, an update is applied only when the save counts
                        // differ, and the master's count is passed to the job file manager with
                        // the job.
                        case "JobUpdateData":
                        {
                            XmlDocument xmlJobData = new XmlDocument();
                            xmlJobData.LoadXml(sMessageData);
                            long jobSaveCountFromMaster = XMLHelper.LoadAttribute(xmlJobData.DocumentElement, XML_ATT_JOB_SAVE_COUNT, (long)(0));
                            XmlElement jobData = xmlJobData.DocumentElement.GetElementsByTagName(XML_DATA_JOB_ELEMENT)[0] as XmlElement;
                            m_JobUpdateOverdueCount = 0;
                            if (JobSaveCount != jobSaveCountFromMaster)
                            {
                                JobUpdateReceivedFromMaster(jobData.InnerXml, jobSaveCountFromMaster);
                            }
                            break;
                        }
                        case "JobTemplateUpdate":
                        {
                            TemplateUpdateReceivedFromMaster(sMessageData);
                            break;
                        }
                        case "SendCoVarianceMatrix":
                        {
                            CovarianceMatrixReceivedFromMaster(sMessageData);
                            break;
                        }

                        case "ResetZone":
                        {
                            ResetZoneReceivedFromMaster();
                            break;
                        }

                        // Replies to a link test from the peer; the peer's LinkTestRequest in
                        // IsMasterSlaveCrossLinkAvailable depends on this reply.
                        case "LinkTestRequest":
                        {
                            RemoteSystem.RespondToLinkTestRequest();
                            break;
                        }
                        case "LinkTestReply":
                        {
                            if (RemoteSystem != null)
                            {
                                RemoteSystem.HandleLinkTestReply();
                            }
                            break;
                        }
                        default:
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogDataToDisk("DR_Exception: OnNotifyDataReceived exception :-" + ex.ToString());
            }
        }

        #endregion

        #region Event Subscription/Unsubscription

        /// <summary>
        /// These subscription methods add to or remove from the SuperDelegates fired by
        /// DualRedundantStateMachine_StateChangedEvent and FireDualRedundancyEnabledEvent.
        /// </summary>
        public void SubscribeTo_DualRedundantStateChanged(BaseSuperDelegate del)
        {
            if (m_DualRedundantStateChangedDelegate != null)
            {
                m_DualRedundantStateChangedDelegate.SubscribeTo(del);
            }
        }

        public void UnSubscribeTo_DualRedundantStateChanged(BaseSuperDelegate del)
        {
            if (m_DualRedundantStateChangedDelegate != null)
            {
                m_DualRedundantStateChangedDelegate.UnSubscribeTo(del);
            }
        }

        public void SubscribeTo_DualRedundantEnabledChanged(BaseSuperDelegate del)
        {
            if (m_DualRedundantEnabledChangedDelegate != null)
            {
                m_DualRedundantEnabledChangedDelegate.SubscribeTo(del);
            }
        }

        public void UnSubscribeTo_DualRedundantEnabledChanged(BaseSuperDelegate del)
        {
            if (m_DualRedundantEnabledChangedDelegate != null)
            {
                m_DualRedundantEnabledChangedDelegate.UnSubscribeTo(del);
            }
        }
        #endregion
        #region MasterToSlave

        /// <summary>
        /// Triggered by a local job save: finds the slave itself and sends the cached job with the
        /// current save count as a JobUpdateData message, which the slave applies only if its count
        /// differs. Does nothing unless this node is LocalMaster with a job file manager and a
        /// known slave.
        /// </summary>
        private void UpdateSlaveJob(bool bSavedJobWasLogged)
        {
            try
            {
                if (DualRedundantState == DualRedundantState.LocalMaster)
                {
                    if (m_IDualRedundantJobFileManager != null)
                    {
                        RemoteMarksman RemoteSystem = null;
                        m_RemoteSystems.GetRemoteSlave(out RemoteSystem);
                        if (RemoteSystem != null)
                        {
                            string sMergedJob = string.Empty;
                            // We just want the original saved job here - due to the Save As/Open we do when logging
                            m_IDualRedundantJobFileManager.GetJobFromCacheForTransferToSlave(out sMergedJob);

                            XmlDocument xmlDoc = new XmlDocument();
                            XmlElement root = xmlDoc.CreateElement(XML_DATA_ELEMENT);
                            xmlDoc.AppendChild(root);
                            XMLHelper.SaveAttribute(ref xmlDoc, ref root, XML_ATT_JOB_SAVE_COUNT, JobSaveCount);  // This job save count is the count of the original saved job
                            XmlElement xmlJobData = xmlDoc.CreateElement(XML_DATA_JOB_ELEMENT);
                            root.AppendChild(xmlJobData);
                            // Assigning InnerXml parses the cached job as XML; malformed text
                            // throws and is caught below, so the slave receives nothing.
                            xmlJobData.InnerXml = sMergedJob;

                            string message = string.Empty;                                                                                                              
                            DRMsgUtils.CreateMasterToSlaveJobUpdateMessage(xmlDoc.OuterXml, out message);
                            RemoteSystem.WriteData(message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogDataToDisk("DR_Exception: UpdateSlaveJob:-" + ex.ToString());
            }
        }

        /// <summary>
        /// Same message as the other overload, but addressed to the peer that sent
        /// RequestJobUpdate, without looking up the slave.
        /// </summary>
        private void UpdateSlaveJob(RemoteMarksman slave)
        {
            try
            {
                if ((DualRedundantState == DualRedundantState.LocalMaster) && (m_IDualRedundantJobFileManager != null) && (slave != null))
                {
                    string sMergedJob = string.Empty;
                    // We just want the original saved job here - due to the Save As/Open we do when logging
                    m_IDualRedundantJobFileManager.GetJobFromCacheForTransferToSlave(out sMergedJob);

                    XmlDocument xmlDoc = new XmlDocument();
                    XmlElement root = xmlDoc.CreateElement(XML_DATA_ELEMENT);
                    xmlDoc.AppendChild(root);
                    XMLHelper.SaveAttribute(ref xmlDoc, ref root, XML_ATT_JOB_SAVE_COUNT, JobSaveCount);  // This job save count is the count of the original saved job
                    XmlElement xmlJobData = xmlDoc.CreateElement(XML_DATA_JOB_ELEMENT);
                    root.AppendChild(xmlJobData);
                    xmlJobData.InnerXml = sMergedJob;

                    string message = string.Empty;
                    DRMsgUtils.CreateMasterToSlaveJobUpdateMessage(xmlDoc.OuterXml, out message);
                    slave.WriteData(message);
                }
            }
            catch (Exception ex)
            {
                LogDataToDisk("DR_Exception: UpdateSlaveJob2:-" + ex.ToString());
            }
        }

        /// <summary>
        /// Templates are sent on every save, with no save count attached; the slave replaces its
        /// current template with whatever arrives.
        /// </summary>
        private void UpdateSlaveTemplate(string sTemplateXML)
        {
            try
            {
                if (DualRedundantState == DualRedundantState.LocalMaster)
                {
                    if (m_IDualRedundantJobFileManager != null)
                    {
                        RemoteMarksman RemoteSystem = null;
                        m_RemoteSystems.GetRemoteSlave(out RemoteSystem);
                        if (RemoteSystem != null)
                        {
                            // Templates are not dependent on job save count - we always send template
                            string message = string.Empty;
                            DRMsgUtils.CreateMasterToSlaveJobTemplateUpdateMessage(sTemplateXML, out message);
                            RemoteSystem.WriteData(message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogDataToDisk("DR_Exception: UpdateSlaveTemplate:-" + ex.ToString());
            }
        }

        #endregion

        #region SlaveToMaster
        // The master could become slave at any point in this function so do not lock variable JobSaveCount - we can't have a deadlock
        private void SendLoadedJobToRemoteSystem(RemoteMarksman RemoteSystem)
        {
            // Sends the whole cached job as JobLoadedData, which the slave loads and then adopts
            // our save count. Only sent while this node is LocalMaster; a request arriving after
            // we lose mastership gets no reply.
            try
            {
                if ((RemoteSystem != null) && (DualRedundantState == DualRedundantState.LocalMaster) && (m_IDualRedundantJobFileManager != null))
                {
                    string sMergedJob = string.Empty;
                    // We just want the original saved job here - due to the Save As/Open we do when logging
                    m_IDualRedundantJobFileManager.GetJobFromCacheForTransferToSlave(out sMergedJob);

                    // Create the DR message Job Loaded Data with loaded job inside
                    XmlDocument xmlDoc = new XmlDocument();
                    XmlElement root = xmlDoc.CreateElement(XML_DATA_ELEMENT);
                    xmlDoc.AppendChild(root);
                    XMLHelper.SaveAttribute(ref xmlDoc, ref root, XML_ATT_JOB_SAVE_COUNT, JobSaveCount);  // This job save count is the count of the original saved job
                    XmlElement xmlJobData = xmlDoc.CreateElement(XML_DATA_JOB_ELEMENT);
                    root.AppendChild(xmlJobData);
                    xmlJobData.InnerXml = sMergedJob;

                    string message = string.Empty;
                    DRMsgUtils.CreateMasterToSlaveJobLoadedDataMessage(xmlDoc.OuterXml, out message);
                    RemoteSystem.WriteData(message);
                }
            }
            catch (Exception ex)
            {
                LogDataToDisk("DR_Exception: SendLoadedJobToRemoteSystem:-" + ex.ToString());
            }
        }

        /// <summary>
        /// Returns true once the asynchronous update has been started, not when it completes; false
        /// when we are not slave, have no job file manager, or the call throws.
        /// </summary>
        private bool JobUpdateReceivedFromMaster(string sJobData, long nJobSaveCountFromMaster)
        {
            bool bValid = false;
            try
            {
                // Any DR state that has partial job loaded on will require a job update
                if ((DualRedundantState == DualRedundantState.RemoteMaster) &&
                    (m_IDualRedundantJobFileManager != null))
                {
                    m_IDualRedundantJobFileManager.UpdateJobFromMasterAsync(sJobData, nJobSaveCountFromMaster);
                    bValid = true;
                }
            }
            catch (Exception ex)
            {
                LogDataToDisk("DR_Exception: JobUpdateReceivedFromMaster exception :-" + ex.ToString());
            }

            return bValid;
        }

        /// <summary>
        /// Only a slave replaces its template, so a template message reaching a node that has just
        /// become master is ignored.
        /// </summary>
        private void TemplateUpdateReceivedFromMaster(string sTemplateData)
        {
            try
            {
                if ((m_IDualRedundantJobFileManager != null) &&
                    (DualRedundantState == DualRedundantState.RemoteMaster))
                {
                    m_IDualRedundantJobFileManager.ReplaceCurrentTemplate(sTemplateData);
                }
            }
            catch (Exception ex)
            {
                LogDataToDisk("DR_Exception: TemplateUpdateReceivedFromMaster exception :-" + ex.ToString());
            }
        }

        /// <summary>
        /// Starts an asynchronous load on the slave; completion is reported later through
        /// JobStateChangedHandler, which releases m_JobRequestEvent.
        /// </summary>
        private void LoadedJobReceivedFromMaster(string sJobData)
        {
            try
            {
                if ((DualRedundantState == DualRedundantState.RemoteMaster) &&
                    (m_IDualRedundantJobFileManager != null))
                {
                    m_IDualRedundantJobFileManager.LoadJobFromMasterAsync(sJobData);
                }
            }
            catch (Exception)
            {
                LogDataToDisk("DR_Exception:- LoadedJobReceivedFromMaster called but no remote master present");
            }
        }

        /// <summary>
        /// The payload is passed on to subscribers as a string without parsing; only a slave fires
        /// the event.
        /// </summary>
        private void CovarianceMatrixReceivedFromMaster(string sData)
        {
            // Fire an event to inform the system that we are using a filter that CovarianceData has been sent - filters that do not require it will choose to ignore
            try
            {
                if ((DualRedundantState == DualRedundantState.RemoteMaster) && (m_CoVarianceMatrixUpdateDelegate != null))
                {
                    m_CoVarianceMatrixUpdateDelegate.Fire(this, new CovarianceMatrixDataChangedEventArgs(sData));
                }
            }
            catch (Exception ex)
            {
                LogDataToDisk("DR_Exception: CovarianceMatrixReceivedFromMaster exception :-" + ex.ToString());
            }
        }

        /// <summary>
        /// Fires m_ZoneResetUpdateDelegate with empty EventArgs; only a slave acts on the master's
        /// zone reset.
        /// </summary>
        private void ResetZoneReceivedFromMaster()
        {
            try
            {
                if ((DualRedundantState == DualRedundantState.RemoteMaster) && (m_ZoneResetUpdateDelegate != null))
                {
                    m_ZoneResetUpdateDelegate.Fire(this, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                LogDataToDisk("DR_Exception: ResetZoneReceivedFromMaster exception :-" + ex.ToString());
            }
        }
        #endregion

        #region As A Master

        /// <summary>
        /// Unknown when no remote system exists, so IsBecomeMasterAllowed treats a missing peer
        /// like an unhealthy one.
        /// </summary>
        private SystemHealthCheckState GetRemoteMarksmanHealth()
        {
            SystemHealthCheckState RemoteMarksmanHealth = SystemHealthCheckState.Unknown;
            RemoteMarksman RemoteSystem = m_RemoteSystems.GetRemoteSystem();
            if (RemoteSystem != null)
            {
                RemoteMarksmanHealth = RemoteSystem.HealthCheckState;
            }
            return RemoteMarksmanHealth;
        }

        /// <summary>
        /// Reports the result of RemoteMarksman.LinkTestRequest, which is answered through the
        /// LinkTestRequest and LinkTestReply messages; false when there is no peer.
        /// </summary>
        public bool IsMasterSlaveCrossLinkAvailable()
        {
            bool bIsMasterSlaveCrossLinkAvailable = false;
            RemoteMarksman RemoteSystem = m_RemoteSystems.GetRemoteSystem();
            if (RemoteSystem != null)  // Only one Remote System should be controlled by this Master
            {
                bIsMasterSlaveCrossLinkAvailable = RemoteSystem.LinkTestRequest();
            }
            return bIsMasterSlaveCrossLinkAvailable;
        }

        /// <summary>
        /// Only a slave may become master. It is allowed when its own health is OK, or, if it is
        /// unhealthy, when the peer is not OK either. Example: local Failed and remote Unknown
        /// gives true; local Failed and remote OK gives false.
        /// </summary>
        public bool IsBecomeMasterAllowed()
        {
            bool bAuthorize = false;
            
            if(DualRedundantState == DualRedundantState.RemoteMaster)
            {
                if (m_DualRedundantStateMachine.LocalHealthState == SystemHealthCheckState.OK)
                {
                    bAuthorize = true;
                }
                else if (GetRemoteMarksmanHealth() != SystemHealthCheckState.OK)
                {
                    bAuthorize = true;
                }
            }
            return bAuthorize; 
        }

        public void BecomeMaster()
        {
            m_DualRedundantStateMachine.BecomeMaster(); 
        }

        /// <summary>
        /// From slave only: records the switch as an event with the Windows user name, then hands
        /// over to the state machine. Nothing happens in any other state.
        /// </summary>
        public void BecomeMasterRequestedByUser()
        {
            if (DualRedundantState == DualRedundantState.RemoteMaster)
            {
                Events.RaiseEvent_BecomeMasterSelectedByUser(System.Environment.UserName);

                BecomeMaster();
            }
        }

        /// <summary>
        /// Only a node whose own health is OK takes over; an unhealthy node stays where it is.
        /// </summary>
        public void TakeOverMasterFollowingRemoteSystemFailure()
        {
            // If this system is healthy, it will take over master
            if (m_DualRedundantStateMachine.LocalHealthState == SystemHealthCheckState.OK)
            {
                BecomeMaster();              
            }
        }
        #endregion

        #region As Slave

        /// <summary>
        /// Runs for every job state report from a peer; when the master's job UID differs from
        /// ours, the load request is started on a worker thread so the caller is not held for up to
        /// 20 seconds.
        /// </summary>
        public void RemoteMarksman_JobStateUpdate(RemoteMarksman RemoteSystem)
        {
            try
            {
                if (IsJobRequestRequired(RemoteSystem))
                {
                    RequestJobLoadFromRemoteMasterAsync();
                }
            }
            catch (Exception ex)
            {
                LogDataToDisk("DR_Exception:- RemoteMarksman_JobStateUpdate: " + ex.ToString());
            }
        }

        /// <summary>
        /// Looks up the current master and sends the request to it; this overload is the target of
        /// the asynchronous delegate.
        /// </summary>
        private bool RequestJobLoadFromRemoteMaster()
        {
            bool bValid = false;
            RemoteMarksman RemoteSystem = null;
            if (m_RemoteSystems.GetRemoteMaster(out RemoteSystem))
            {
                RequestJobLoadFromRemoteMaster(RemoteSystem);
            }
            return bValid;
        }

        public delegate bool RequestJobLoadFromRemoteMasterDelegate(); // This may be accessed directly by the watcher

        /// <summary>
        /// Only one request runs at a time; a second caller returns false at once. The event is
        /// reset before sending so an earlier Loaded notification cannot satisfy this wait.
        /// Example: the request is sent at t=0; if JobStateChangedHandler sees Loaded at t=6 s the
        /// result is true, and if nothing arrives by t=20 s it is false and a timeout is logged.
        /// </summary>
        private bool RequestJobLoadFromRemoteMaster(RemoteMarksman RemoteSystem)
        {
            bool bValid = false; 
            
            if (Monitor.TryEnter(m_RequestJobLoadFromRemoteMasterLock)) 
            {
                try
                {
                    if (RemoteSystem != null)
                    {
                        // deadlock checked - no two threads call this function - the filemanager takes over the calling thread shortly after to load job
                        m_JobRequestEvent.Reset(); // Previous notification
                        string message = string.Empty;
                        DRMsgUtils.CreateSlaveToMasterRequestJobLoadMessage(out message);
                        RemoteSystem.WriteData(message);

                        //Asynchronous callback mechanism will now lodad and populate job
                        if (m_JobRequestEvent.WaitOne(20000))
                        {
                            // Wait for the job loaded notification
                            bValid = true;
                        }
                        else
                        {
                            bValid = false;
                            LogDataToDisk("DR_Error: Timed-out waiting for requested job");
                        }
                    }
                    else
                    {
                        LogDataToDisk("DR_Error:- RequestJobLoadFromRemoteMaster called but no remote master present");
                    }
                }
                catch(Exception ex)
                {
                    LogDataToDisk("DR_Exception:- RequestJobLoadFromRemoteMaster: " + ex.ToString());
                }
                finally
                {
                    Monitor.Exit(m_RequestJobLoadFromRemoteMasterLock);
                }        
            }
            return bValid;
        }

        /// <summary>
        /// A request is needed only when we are slave, not already loading, the peer says it is
        /// LocalMaster with a Loaded job, and its job UID differs from our Base64 UID. If local job
        /// details are null, no request is made.
        /// </summary>
        private bool IsJobRequestRequired(RemoteMarksman RemoteSystem)
        {
            bool bRequestRequired = false;

            if ((DualRedundantState == DualRedundantState.RemoteMaster) && (m_JobState != JobState.Loading) && (RemoteSystem != null))
            {
                // This local node is slave and must have a copy of the remote masters loaded job - check uids
                if (RemoteSystem.DRState == DualRedundantState.LocalMaster && RemoteSystem.RemoteJobState == JobState.Loaded)
                {
                    IJobFileDetails localJobDetails = m_ISystemManagerCore.GetJobDetails();
                    if (localJobDetails != null)
                    {
                        if (localJobDetails.JobUID.ValueAsBase64String() != RemoteSystem.RemoteJobUID)
                        {
                            bRequestRequired = true;
                        }
                    }
                }
            }
            return bRequestRequired;
        }

        /// <summary>
        /// True only when a remote master exists and its last health message reported its job as
        /// Loaded.
        /// </summary>
        public bool IsRemoteMasterJobLoaded()
        {
            bool bRemoteMasterJobLoaded = false;
            RemoteMarksman RemoteSystem = null;
            if (m_RemoteSystems.GetRemoteMaster(out RemoteSystem))
            {
                if (RemoteSystem.RemoteJobState == JobState.Loaded)
                {
                    bRemoteMasterJobLoaded = true;
                }
            }
            return bRemoteMasterJobLoaded;
        }

        public void RequestJobLoadFromRemoteMasterAsync()
        {
            RequestJobLoadFromRemoteMasterDelegate c = new RequestJobLoadFromRemoteMasterDelegate(RequestJobLoadFromRemoteMaster);
            c.BeginInvoke(null,null);
        }

        /// <summary>
        /// Broadcasts to every remote system, not just the slave; each receiver acts on it only
        /// while it is slave.
        /// </summary>
        public void SendMasterCoVarianceMatrix(string sData)
        {
            // Only send the covariance matrix if we are in the present state and job is loaded
            if (DualRedundantState == DualRedundantState.LocalMaster)
            {
                string message = string.Empty;
                DRMsgUtils.CreateMasterToSlaveSendCovarianceMatrixMessage(sData, out message);
                m_RemoteSystems.SendMessageToRemoteSystems(message);
            }
        }

        /// <summary>
        /// Sent to all remote systems when this node is LocalMaster; receivers that are slave fire
        /// their zone reset event.
        /// </summary>
        public void ResetZone()
        {
            // Only reset zone if we are in the present state and job is loaded
            if (DualRedundantState == DualRedundantState.LocalMaster)
            {
                string message = string.Empty;
                DRMsgUtils.CreateMasterToSlaveResetZoneMessage(out message);
                m_RemoteSystems.SendMessageToRemoteSystems(message);
            }
        }

        public void SubscribeTo_CoVarianceMatrixUpdate(BaseSuperDelegate del)
        {
            if (m_CoVarianceMatrixUpdateDelegate != null)
            {
                m_CoVarianceMatrixUpdateDelegate.SubscribeTo(del);
            }
        }

        public void SubscribeTo_ZoneResetUpdate(BaseSuperDelegate del)
        {
            if (m_ZoneResetUpdateDelegate != null)
            {
                m_ZoneResetUpdateDelegate.SubscribeTo(del);
            }
        }

        /// <summary>
        /// True means the request was written to the master without an exception, not that an
        /// update arrived; the answer comes later as a JobUpdateData message.
        /// </summary>
        public bool RequestJobUpdateFromRemoteMaster(RemoteMarksman RemoteSystem)
        {
            bool bValid = false;
           
            try
            {
                if (RemoteSystem != null)
                {
                    string message = string.Empty;
                    DRMsgUtils.CreateSlaveToMasterRequestJobUpdateMessage(out message);
                    RemoteSystem.WriteData(message);
                    bValid = true;
                }
            }
            catch (Exception ex)
            {
                LogDataToDisk("DR_Exception:- RequestJobUpdateFromRemoteMaster: " + ex.ToString());
            }
            return bValid;
        }

        #endregion

        #region Properties
        /// <summary>
        /// These set-only properties write to the shared Alarms and Events helpers, which every
        /// alarm and event raised here uses.
        /// </summary>
        public IAlarmManager AlarmMgr
        {
            set { Alarms.AlarmMgr = value; }
        }

        public IEventManager EventMgr
        {
            set { Events.EventMgr = value; }
        }

        public DataObjectUID CompUID
        {
            set 
            { 
                Alarms.CompUID = value;
                Events.CompUID = value;
            }
        }

        /// <summary>
        /// No copy is kept here: reads and writes go straight to the job file manager, so a count
        /// it resets is seen at once in the next health message.
        /// </summary>
        private long JobSaveCount
        {
            get { return m_IDualRedundantJobFileManager.JobSaveCount; }
            set { m_IDualRedundantJobFileManager.JobSaveCount = value; }
        }
        #endregion

        #region Call Back Handlers
        /// <summary>
        /// Only logs the closure; no state or alarm changes follow from it here.
        /// </summary>
        public void OnNotifyConnectionClosed(IPEndPoint foreignEndPoint, string reason)
        {
            LogDataToDisk("DR_Event ***** OnNotifyConnectionClosed *****");
        }
        #endregion

        #region Diagnostic Reporting

        /// <summary>
        /// Null when there is no RemoteSystems object; otherwise the list built by RemoteSystems.
        /// </summary>
        public List<RemoteSystemsDiagnosticInfo> GetRemoteSystemsDiagnosticInfoList()
        {
            List<RemoteSystemsDiagnosticInfo> remoteSystemsDiagnosticInfoList = null;
            if (m_RemoteSystems != null)
            {
                remoteSystemsDiagnosticInfoList = m_RemoteSystems.GetRemoteSystemsDiagnosticInfoList();
            }
            return remoteSystemsDiagnosticInfoList;
        }

        #endregion
    }
}
