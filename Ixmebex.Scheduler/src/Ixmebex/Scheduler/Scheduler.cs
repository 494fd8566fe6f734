/*
 * Runs the ranging scheduler. The constructor builds a timing core from a fresh time provider, an
 * acoustic timeline and a negotiator over both, then starts a background thread that loops until
 * shutdown. Each pass either resets the negotiator while a suspend is requested, or checks time
 * stability and either runs one negotiator pass or raises a time-synchronisation alarm. Device
 * manager and tracker events arriving on other threads feed the negotiator with device arrivals,
 * removals, property and mode changes and the current reference frames. The run, suspend and
 * stopped flags are the only handshake between the loop and callers that poll IsSuspended and
 * IsShutdown.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Threading;

using Ixmebex.Acoustics;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.AlarmModel;
using Ixmebex.EventModel;
using Ixmebex.NTracker;
using Ixmebex.NReferenceFrame;
using Ixmebex.DeviceManager;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Environmental;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.INS.Interface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.PANInterface;

namespace Ixmebex.Scheduler
{
    /// <summary>
    /// The Scheduler does following:
    /// 1. Works out what rotations the modem hardware should do.
    /// 2. Interogates the measurement tables to:
    ///             filter locations
    ///             predict navigation and detection ranges
    ///             generate predicted travel time
    /// 3. Provide the IF to obtain the view of what will rotate 
    /// 4. Provide a means of determining the next rotation
    /// 5. Provide timing through the reception of a shared time structure.
    /// less
    /// </summary>    
    public class Scheduler : EverlastingMarshalByRefObject
    {

        #region Private Member Variables

        /// <summary>
        /// The alarm UID raised when time is not synchronised, to clear alarm
        /// </summary>
        private DataObjectUID m_uidTimeNotSynchAlarm = null;
        /// <summary>
        /// flag to indicate that the thread has shutdown
        /// </summary>
        private bool m_bStopped;
        /// <summary>
        /// Variable to indicate that the scheduler has been told to close down.
        /// </summary>
        private bool m_bRun;
        /// <summary>
        /// Flag to indicate that whether to suspend the scheduler
        /// </summary>
        private bool m_bSuspend;
        /// <summary>
        /// Flag to indicate that the scheduler is suspended.
        /// </summary>
        private bool m_bSuspended;
        /// <summary>
        /// Lock within the class to allow access to shared resources
        /// </summary>
        private LevelledReaderWriterLockSlim rwLock = new LevelledReaderWriterLockSlim(
            2,
            A.AD.B(6150));

        /// <summary>
        /// Variable that defines the timings of all rotations in the timeline.
        /// </summary>
        private AcousticTimeline m_Timeline;

        /// <summary>
        /// Var defining the object that negotiates the allocation of rotation
        /// requests with the transceivers.
        /// </summary>
        private Negotiator m_Negotiator;

        /// <summary>
        /// core structure operating on the principle that it is a proprietary container
        /// to all timing related information.
        /// </summary>
        private SystemInterface m_CoreI;
        /// <summary>
        /// Device framework variable. This is the provider of device instances which map to hardware.
        /// </summary>
        private IDeviceProvider m_DeviceManager;

        /// <summary>
        /// The main thread defined as a pointer so that we can join on it, at termination.
        /// </summary>
        private Thread m_SchedulerThread;
        #endregion

        #region Constructor

        /// <summary>
        /// Default structure initializer that is not obsolete since when attached to probes
        /// we wish to call for the default initialisation because 99.9 % of the time we do.
        /// </summary>
        public Scheduler()
        {
            // A new TimeProvider is made for each instance and handed only to the core; the
            // timeline and negotiator reach timing through m_CoreI.
            ITimeProvider oTimeProvider = new TimeProvider();
            m_CoreI = new SystemInterface(oTimeProvider);

            m_Timeline = new AcousticTimeline(m_CoreI);
            m_Negotiator = new Negotiator(m_CoreI, m_Timeline);

            // The thread starts before any device manager, tracker or alarm manager is registered,
            // so the loop must cope with them being absent. With a null device manager, bAllowed
            // stays true and a stable time provider is required before negotiating.
            m_SchedulerThread = new Thread(new ThreadStart(Locals_SchedulerEngineThread));
            m_SchedulerThread.Name = A.AD.B(1301);
            m_bStopped = false;
            m_bRun = true;
            m_bSuspend = false;
            m_bSuspended = false;
            // m_Negotiator is created above, before this Start, because the loop uses it from its
            // first pass.
            m_SchedulerThread.Start();
        }

        /// <summary>
        /// The last phase cal time
        /// </summary>
        public PCInstrumentTime LastPhaseCalTime
        {
            get
            {
                PCInstrumentTime etiPhaseTime = PCInstrumentTime.MinValue;

                // Gives PCInstrumentTime.MinValue when no negotiator exists; otherwise returns
                // whatever the negotiator last recorded.
                if (m_Negotiator != null)
                    etiPhaseTime = m_Negotiator.LastPhaseCalTime;

                return etiPhaseTime;
            }
        }


        #endregion

        /// <summary>
        /// Closes the structure down
        /// </summary>
        public void Close()
        {
            // Clears the time-synchronisation alarm and forgets its UID, so a later loss of sync
            // raises a fresh alarm instead of reactivating this one. The scheduler thread is not
            // stopped here; Shutdown does that.
            m_CoreI.ClearAlarm(
                m_uidTimeNotSynchAlarm, null, eSchedulerAlarms.NO_TIME_SYNCHRONISATION);
            m_uidTimeNotSynchAlarm = null;

            m_CoreI.Close();
        }

        public void RegisterEventMgr(IEventManager oEventManager)
        {
            m_CoreI.RegisterEventMgr(oEventManager);
        }

        /// <summary>
        /// Register the alarm manager with the module and the alarm module unique id
        /// </summary>
        /// <param name="oAlarmManager"></param>
        /// <param name="oComponentUID"></param>
        public void RegisterAlarmMgr(IAlarmManagerClientComponent oAlarmManager, DataObjectUID oComponentUID)
        {
            m_CoreI.RegisterAlarmMgr(oAlarmManager, oComponentUID);
        }
        /// <summary>
        /// The device manager structure and the framework that it will operate under. The model and the version databases are used to obtain the device and device
        /// properties. The structures returned from these are the database agnostic version of the device and device property which the object then
        /// mirror.
        /// </summary>
        /// <param name="pDeviceManager"></param>
        public void RegisterDeviceManager(IDeviceProvider pDeviceManager)
        {
            m_DeviceManager = pDeviceManager;
            // The core receives the provider even when it is null, but the event subscriptions
            // below are made only for a non-null provider.
            m_CoreI.RegisterDeviceManager(pDeviceManager);

            // Subscribe to the device manager
            if (pDeviceManager != null)
            {
                // Added devices are not handed to the negotiator here. NotifyDeviceAdded only
                // subscribes to their ready and property events, and the negotiator learns of a
                // device when it reports ready.
                pDeviceManager.SubscribeTo_DeviceInstanceAdded(NotifyDeviceAdded, 0L);
                pDeviceManager.SubscribeTo_DeviceInstanceRemoved(NotifyDeviceRemoved, 0L);
            }
        }
        /// <summary>
        /// The tracker is a tree structure which is the master model. It has a facet interface to the filter manager for environmentals, 
        /// reference frame manager for spatials and the transceivers for the modem contract between the internals of the system software and the operators
        /// view of the hydrophones array. In this area, the reference frame manager in particular has a c++ counterpart since the acoustic
        /// 1 simulator requires implementations derived from this class
        /// </summary>
        /// <param name="pTracker"></param>
        public void RegisterTracker(ITracker pTracker)
        {
            // The core receives the tracker even when it is null. The subscriptions and the
            // maximum-range seeding need a non-null tracker.
            m_CoreI.RegisterTracker(pTracker);

            // Subscribe to the tracker object for changes
            if (pTracker != null)
            {
                // Device-list changes drive reference-frame registration and the ranging enable.
                // Manager and frame changes trigger a negotiator configuration notice when an
                // acoustic mode flag is set.
                pTracker.ReferenceFrameManagerInterface.SubscribeTo_DeviceListChanged(NotifyDeviceListChange, 0L);
                pTracker.ReferenceFrameManagerInterface.SubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler, 0L);
                pTracker.ReferenceFrameManagerInterface.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0L);
                pTracker.EnvironmentalManagerInterface.SubscribeTo_MaximumRangeChanged(NotifyMaximumRangeChanged, 0L);
                // Seeds the core with the current maximum range at registration, so it does not
                // wait for the first change event.
                m_CoreI.RegisterMaxRange(pTracker.EnvironmentalManagerInterface.MaximumRange);
            }
        }

        public void ReferenceFrameManagerChangedHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // A null entry returns from the whole handler, so any events after it in the
                    // batch are skipped.
                    if (ea == null)
                        return;

                    if (ea is ReferenceFrameManagerChangedEventArgs)
                    {
                        // HasFlag only tests for this bit. For example, a change marked
                        // ACOUSTIC_COMMUNICATIONS_MODE together with any other fields still
                        // notifies the negotiator, and a change without that bit does not.
                        if ((ea as ReferenceFrameManagerChangedEventArgs).ModifiedField.HasFlag(ReferenceFrameManagerPropertyField.MonitoringConfig))
                            m_Negotiator.NotifyMRAMSConfigChanged();
                    }
                        
                }
                catch (Exception exc)
                {
                    // The try sits inside the loop, so an exception on one entry is logged and the
                    // next entry is still processed.
                    WindowsEvent.Log(exc);
                }
            }
        }

        public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    if (ea == null)
                        return;

                    if (ea is ReferenceFrameChangedEventArgs)
                    {
                        // This is the per-frame counterpart of the manager check above: an
                        // ACOUSTIC_MODE bit on any frame change sends the same negotiator
                        // notification.
                        if ((ea as ReferenceFrameChangedEventArgs).ModifiedField.HasFlag(ReferenceFramePropertyField.MonitoringConfig))
                            m_Negotiator.NotifyMRAMSConfigChanged();
                    }

                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc);
                }
            }
        }

        #region Device Add / Update / Remove Event Notifications

        public void NotifyDeviceAdded(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    DeviceInstanceAddedEventArgs deviceAddedArgs = ea as DeviceInstanceAddedEventArgs;
                    // Any entry that is not a DeviceInstanceAddedEventArgs ends the handler and
                    // skips later entries in the batch.
                    if (deviceAddedArgs == null)
                        return;

                    IDevice dev = null;

                    // If no device manager is registered, or the manager does not know the UID,
                    // dev stays null and the event is ignored.
                    if (m_DeviceManager != null)
                        dev = m_DeviceManager.GetDevice(deviceAddedArgs.InstanceUID);


                    if (dev != null)
                    {
                        // Transceivers, INS and PAN devices also get InitialisationComplete, which
                        // is where a transceiver is reset with the negotiator.
                        if ((dev is ITransceiver) || (dev is IINS) || (dev is IPAN))
                        {
                            bool bOK = dev.SubscribeTo_DevicePropertyChanged(NotifyDeviceUpdated, 0L, true);
                            bool bOK2 = dev.SubscribeTo_DeviceInstanceReady(NotifyDeviceInstanceReady, 0L, true);
                            bool bOK3 = dev.SubscribeTo_InitialisationComplete(NotifyInitialisationComplete, 0L);
                        }

                        // Beacons get property and ready notifications only, not
                        // InitialisationComplete, since that handler acts only on transceivers.
                        if (dev is IBeacon)
                        {
                            bool bOK = dev.SubscribeTo_DevicePropertyChanged(NotifyDeviceUpdated, 0L, true);
                            bool bOK2 = dev.SubscribeTo_DeviceInstanceReady(NotifyDeviceInstanceReady, 0L, true);

                        }
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc, "", 31003);
                }
            }
        }
                
        /// <summary>
        /// This handler is subscribed per device in NotifyDeviceInstanceReady and unsubscribed in
        /// NotifyDeviceRemoved.
        /// </summary>
        public void DeviceCommandHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // Unlike the other handlers, a null entry is skipped with continue, so the
                    // rest of the batch is still sent.
                    if (ea == null)
                        continue;

                    DeviceCommandEventArgs eArgs = ea as DeviceCommandEventArgs;
                    if (eArgs != null)
                    {
                        // Commands go out through the negotiator's transceiver command interface.
                        // When that interface is null, the command is dropped without any log
                        // entry.
                        ITcvrCommand iTcvrCmd = GetIFTcvrCommand();
                        if (iTcvrCmd != null)
                            iTcvrCmd.SendCommand(eArgs.UID, eArgs.Command, eArgs.MaxWaitMilliSeconds);
                    }
                }
                catch (Exception exc)
                {
                    // Only the message text is logged here, not the exception object as in the
                    // other handlers.
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        public void NotifyInitialisationComplete(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {

                    InitialisationCompleteEventArgs args = ea as InitialisationCompleteEventArgs;
                    // m_DeviceManager is used without a null check. This handler is subscribed
                    // only from NotifyDeviceAdded, and that path needs a registered, non-null
                    // device manager to find the device at all.
                    IDevice dev = m_DeviceManager.GetDevice(args.UID);

                    // Only transceivers are reset with the negotiator. INS and PAN devices also
                    // receive this event but are ignored here.
                    if (dev is ITransceiver)
                    {
                        // Set up the associated transceiver with the correct rotation dwell time
                        // (Note this depends on the Tx cycle length - signalled by GetBroadcastElement_Complete callback)
                        m_Negotiator.NotifyTransceiverReset(args.UID);
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc, "", 31004);
                }
            }
        }

        public void NotifyDeviceInstanceReady(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    DeviceInstanceReadyEventArgs args = ea as DeviceInstanceReadyEventArgs;
                    if (args != null)
                    {

                        // As with InitialisationComplete, this subscription exists only for
                        // devices found through a registered device manager.
                        IDevice dev = m_DeviceManager.GetDevice(args.InstanceUID);  
                        if (dev != null)
                        {
                            // Register for device commands
                            bool bSet = dev.SubScribeTo_DeviceCommands(DeviceCommandHandler);

                            // Tell the negotiator that a device has arrived
                            m_Negotiator.NotifyDeviceAdded(dev);
                        }
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc, "", 31005);
                }
            }
        }

        public void NotifyDeviceRemoved(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    DeviceInstanceRemovedEventArgs eArg = ea as DeviceInstanceRemovedEventArgs;
                    if (eArg != null)
                    {
                       
                        // The device may already be gone from the manager. In that case the
                        // command handler is not unsubscribed, but the negotiator is still told.
                        IDevice dev = m_DeviceManager.GetDevice(eArg.UID);
                       
                        if (dev != null)
                        {
                            dev.UnSubscribeTo_DeviceCommands(DeviceCommandHandler);
                        }
                        
                        // Called whether or not the device was found, so the negotiator hears of
                        // every removal by UID.
                        m_Negotiator.NotifyDeviceRemoved(eArg.UID);
                   }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc);
                }
            }
        }

        public void NotifyDeviceUpdated(object sender, IList<EventArgs> eaList)
        {
            // One try covers the whole batch, so an exception stops the remaining entries and no
            // notification is sent.
            try
            {
                // One decision is collected over the whole batch, so the negotiator is notified at
                // most once per batch.
                bool bNotifyDeviceChanged = false;

                // Just always action any changes. Might have an impact on an
                // initial flurry of property changes.
                foreach (EventArgs ea in eaList)
                {
                    DevicePropertyUpdateEventArgs args = ea as DevicePropertyUpdateEventArgs;
                    if (args != null)
                    {
                        // For example, a batch whose entries change only AcousticLinkStatus leaves
                        // the flag false and nothing is sent. One entry that changes any other
                        // property sets it, and a single NotifyDevicesChanged follows.
                        if (args.UpdatedDeviceProperties != null)
                        {
                            // Lets make sure that the elements in these lists are exactly
                            // the same and only in the costly situation that they are not
                            // ever re-register a device.
                            if (args.UpdatedDeviceProperties.AreAnyPropertiesModifiedExceptThese(new DevicePropertyModified[] { BeaconPropertyModified.AcousticLinkStatus }))
                            {
                                bNotifyDeviceChanged = true;
                            }                            
                        }
                    }
                }

                if (bNotifyDeviceChanged)
                {
                    m_Negotiator.NotifyDevicesChanged();
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc,"", 31006);
            }
        }

        public void NotifyMaximumRangeChanged(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    MaximumRangeChangedEventArgs args = ea as MaximumRangeChangedEventArgs;
                    // A non-matching entry leaves args null. The resulting exception is caught for
                    // that entry and logged, the registered range stays unchanged, and the loop
                    // moves on.
                    m_CoreI.RegisterMaxRange(args.MaximumRange);
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc);
                }
            }
        }

        /// <summary>
        /// All we care about is the list of reference frames, which will be recalculated continuously.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eaList"></param>
        public void NotifyDeviceListChange(object sender, IList<EventArgs> eaList )
        {
            // Registers each event's device lists with the core. Then, once for the whole batch,
            // it tells the negotiator that devices changed and enables ranging only while the core
            // reports it is navigating.
            try
            {
                foreach (EventArgs ea in eaList)
                {
                    DeviceListChangedEventArgs args = ea as DeviceListChangedEventArgs;
                    if (args != null)
                    {
                        foreach (IDeviceList deviceList in args.DeviceList)
                        {
                            bool bEnabledForTracking = deviceList.EnabledForTracking;
                            bool bMobile = deviceList.Mobile;
                            ReferenceFrameUID rfuid = deviceList.ReferenceFrameUID;
                        }
                    }
                    // This runs for every entry in the batch that matched the expected event type.
                    if (args != null)
                        m_CoreI.RegisterReferenceFrames(args.DeviceList);
                }

                // Both negotiator calls are made while holding the write lock, so they form one
                // step relative to any other use of rwLock.
                using (rwLock.EnterWrite(33000))
                {
                    m_Negotiator.NotifyDevicesChanged();
                    // For example, when the core reports it is not navigating, ranging is disabled
                    // even though the device set has just changed.
                    m_Negotiator.EnableRangingScheduler(m_CoreI.IsNavigating());
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        #endregion

        #region Scheduler Thread

        /// <summary>
        /// The main thread function that runs the scheduler main engine. We need to give the option of shutting this
        /// object down if say the dongle is invalid.
        /// </summary>
        private void Locals_SchedulerEngineThread()
        {
            // State is set in the constructor before the thread starts. m_bStopped becomes true
            // again only once the loop has exited.

            // Use this to reduce rate of timing alarms.
            PCInstrumentTime tStart = PCInstrumentTime.MinValue;
            // Records whether this loop has the alarm active, so raising and clearing happen once
            // per transition rather than on every 100 ms pass.
            bool bAlarmRaised = false;
            // 20 seconds is time taken for time system to stabilise properly on Octopus II, after system first
            // connected.
            double dfAlarmTimeoutSeconds = 20;
            
            try
            {
                do
                {
                    try
                    {
                        // The suspend request is checked first, so while it is set the loop
                        // neither checks time nor raises or clears alarms.
                        if (!m_bSuspend)
                        {
                            // Check the time system - set an alert if necessary
                            // Only do the check for common time bases.                            
                            bool bAllowed = true;
                            // Without a device manager, stability is always required. With one,
                            // stability is required only if at least one PTP-capable navigation
                            // controller exists.
                            if (m_DeviceManager != null)
                                bAllowed = m_DeviceManager.IsThereAtLeastOnePTPCapableNavigationController();

                            // Negotiation proceeds when time is stable or no PTP-capable
                            // controller exists. A null TimeProvider with such a controller
                            // present counts as unstable.
                            if (((m_CoreI.TimeProvider != null) && (m_CoreI.TimeProvider.IsTimeStable())) || (!bAllowed))
                            {
                                if (bAlarmRaised)
                                {
                                    m_CoreI.ClearAlarm(
                                        m_uidTimeNotSynchAlarm, null, eSchedulerAlarms.NO_TIME_SYNCHRONISATION);
                                    bAlarmRaised = false;
                                }
                                // m_bSuspended is cleared only on this path. After Resume,
                                // IsSuspended therefore stays true until time is stable or no
                                // PTP-capable controller exists.
                                m_bSuspended = false;

                                // With an invalid dongle the loop idles at 100 ms per pass without
                                // negotiating, but alarm clearing above still happens.
                                if (ProductSettings.IsDongleValid == true)
                                {
                                    // No sleep follows on this branch, so the loop rate is set by
                                    // how long Run takes.
                                    m_Negotiator.Run();
                                }
                                else
                                {
                                    Thread.Sleep(100);
                                }
                            }
                            else
                            {
                                if (!bAlarmRaised)
                                {
                                    PCInstrumentTime tNow = PCInstrumentTime.Now;
                                    // Raises are spaced at least dfAlarmTimeoutSeconds apart.
                                    // Because tStart starts at MinValue, the first loss of sync
                                    // passes this test at once. Example: sync is lost at 100 s and
                                    // the alarm is raised; it is cleared when time is stable at
                                    // 105 s; a new loss at 110 s is not raised until 120 s.
                                    if (tNow - tStart > TimeSpan.FromSeconds(dfAlarmTimeoutSeconds))
                                    {
                                        // A specific new UID for each alarm.
                                        if (m_uidTimeNotSynchAlarm == null)
                                        {
                                            // The target UID comes from the hash of the type name,
                                            // so every Scheduler instance raises against the same
                                            // target.
                                            PhysicalObjectUID targetUID = new PhysicalObjectUID(GetType().ToString().GetHashCode());
                                            // The returned UID is kept and reused through
                                            // ReActivateAlarm for every later loss, until Close
                                            // clears it.
                                            m_uidTimeNotSynchAlarm = m_CoreI.RaiseAlarm(
                                                    targetUID,
                                                    null,
                                                    null,
                                                    eSeverity.Error,
                                                    eSchedulerAlarms.NO_TIME_SYNCHRONISATION,
                                                    null);
                                        }
                                        else
                                        {
                                            m_CoreI.ReActivateAlarm(m_uidTimeNotSynchAlarm, eSchedulerAlarms.NO_TIME_SYNCHRONISATION, null);
                                        }
                                        bAlarmRaised = true;
                                        // Restarts the spacing interval from the moment of
                                        // raising.
                                        tStart = PCInstrumentTime.Now;
                                    }
                                }
                                // While time is unstable it is rechecked every 100 ms.
                                Thread.Sleep(100);
                            }
                        }
                        else
                        {
                            // Every pass made while suspended sets this flag and resets the
                            // negotiator again, not just the first pass.
                            m_bSuspended = true;
                            Thread.Sleep(100);
                            m_Negotiator.Reset();
                        }
                    }
                    catch (Exception exc)
                    {
                        // A failure within one pass is logged and the loop continues after a 100
                        // ms pause, so one bad pass does not stop scheduling.
                        WindowsEvent.Log(exc, "", 31033);
                        Thread.Sleep(100);
                    }
                } while (m_bRun);
            }
            catch (Exception exc)
            {
                // Thats it. The scheduler is dead!
                WindowsEvent.Log(exc, "", 31032);
                // Reached only when an exception escapes the inner catch. The loop is then over
                // for good, and m_bStopped is set below.
                m_CoreI.DebugWriteLine(A.AD.B(6083) + exc.Message);
            }

            // Set on both normal exit and failure, so IsShutdown turns true whichever way the
            // thread ends.
            m_bStopped = true;
        }

        #endregion

        /// <summary>
        /// Interface like function to shutdown.
        /// </summary>
        public void Shutdown()
        {
            // Signal the loop exit
            m_bRun = false;
        }

        /// <summary>
        /// Call to determine whether the structure is fully shutdown and the thread has exited
        /// </summary>
        /// <returns></returns>
        public bool IsShutdown()
        {

            // Shutdown only clears m_bRun, and the thread exits at the end of its current pass.
            // Poll this to know that the thread has finished.
            return ( m_bStopped );
        }

        /// <summary>
        /// Suspend the Scheduler thread operation i.e the generation of time slots
        /// </summary>
        public void Suspend()
        {
            // This only records the request. The loop sees it at the start of its next pass, and
            // IsSuspended turns true once that pass takes the suspend branch.
            m_bSuspend = true;
        }
        /// <summary>
        /// Resume the scheduler structure operation
        /// </summary>
        public void Resume()
        {
            m_bSuspend = false;
            // m_CoreI.Resume is called even if the scheduler was never suspended.
            m_CoreI.Resume();
        }
        /// <summary>
        /// Has a suspend been actioned. To call for this it is important to understand the context.
        /// i.e. whether there is or not a scheduler thread issue.
        /// </summary>
        /// <returns></returns>
        public bool IsSuspended()
        {
            // Reports what the loop last did, not what was requested. It is true from the first
            // suspend pass until the first later pass that reaches the running branch.
            return (m_bSuspended);
        }

        /// <summary>
        /// This interface returns the IF to the measurement engine
        /// </summary>
        /// <returns></returns>
        public IMeasurement GetIFMeasurement()
        {
            // Forward on to the engine
            return(m_Negotiator.GetIFMeasurement());
        }

        /// <summary>
        /// This interface returns the IF to the Transceiver Command one-way BTA interface.
        /// </summary>
        /// <returns></returns>
        public ITcvrCommand GetIFTcvrCommand()
        {
            // Forward on to the engine
            return m_Negotiator.GetIFTcvrCommand();
            
        }

        /// <summary>
        /// This interface returns the IF to the configuration interface mostly about timing resolution.
        /// </summary>
        /// <returns></returns>
        public ISchedulerConfig GetIFSchedulerConfig()
        {
            // Forward on to the engine
            return m_CoreI;
        }

        #region Archiving

        /// <summary>
        /// Creates archieve points as Xml elements within the document
        /// requested members such as position used to update the job archive to the xml structure.
        /// Use the xmlns attribute to give the version of class.
        /// </summary>
        /// <param name="doc">XML document</param>
        /// <param name="root">Xml root element</param>
        public void SaveToXML(ref XmlDocument doc, ref XmlElement root)
        {
            // The negotiator writes into the shared root before the core, and LoadFromXML reads in
            // the same order.
            if (m_Negotiator != null)
                m_Negotiator.SaveToXML(ref doc, ref root);

            if (m_CoreI != null)
                m_CoreI.SaveToXML(ref doc, ref root);
     
        }
        /// <summary>
        /// Loads the archive points (supplied as the root element) into the transceiver 
        /// to update from device archive.
        /// </summary>
        /// <param name="doc">Xml document</param>
        public void LoadFromXML(XmlDocument doc)
        {
            // Each part is given the whole document. A part that is null is skipped on both save
            // and load.
            if (m_Negotiator != null)
                m_Negotiator.LoadFromXML(doc);
            if (m_CoreI != null)
                m_CoreI.LoadFromXML(doc);

        }

        #endregion

    }
}
