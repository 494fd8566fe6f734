/*
 * Acts as the scheduler's single gateway to the rest of the positioning system: it answers which
 * transceivers, transponders and vehicles exist and how to range them, and it runs ranging,
 * commands, predictions and alarms for them. Device queries walk the registered set of device
 * lists under a shared read lock and fetch property copies from the device manager. Channel, power
 * and timing queries branch three ways: virtual group beacons, beacons and transceivers.
 * Observations pass first to the archive event stream, then to the tracker, then to the INS. The
 * registration methods must run before most other calls, because later members dereference the
 * tracker, reference frame manager, filter manager, device manager, event manager and alarm
 * manager.
 */
using System;
using System.Diagnostics;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Collections.Concurrent;
using System.Linq;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Time;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Acoustics;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.Communication;
using Ixmebex.Observations;
using Ixmebex.EventModel;
using Ixmebex.AlarmModel;
using Ixmebex.Helpers;
using Ixmebex.Environmental;
using Ixmebex.FilterMgr;
using Ixmebex.INS.Interface;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Tracking;
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
    /// <summary>
    /// Wrapper for the runtime scheduler, allows it to be run as a remoteable object for support purposes.
    /// </summary>
    [Serializable]
    public class SystemInterface : EverlastingMarshalByRefObject, ISchedulerConfig, ISystemInterface
    {
        /// <summary>
        /// Set only by the constructor; GetPrediction uses it through TimeProvider to convert
        /// observation timestamps.
        /// </summary>
        private ITimeProvider m_pTimeProvider = null;
        /// <summary>
        /// Set by RegisterDeviceManager. Every device lookup goes through it, and GetDevice and
        /// GetDeviceProperties return null while it is unset.
        /// </summary>
        private IDeviceProvider m_pDeviceManager = null;
        /// <summary>
        /// Set by RegisterTracker together with the reference frame and filter managers taken from
        /// it; registering null clears all three.
        /// </summary>
        private ITracker m_pTracker = null;
        private IReferenceFrameManager m_pReferenceFrameManager = null;
        private IFilterManager m_pFilterManager = null;
        // the protection level around this list, is designed to take away the vast bulk of the code which walks though it for info. 
        // It is updated infrequently in the eventmanager thread with an independent copy, and thus only needs protecting really while it is copied.
        private LevelledReaderWriterLockSlim m_DeviceListListLock = new LevelledReaderWriterLockSlim(1.0f);
        /// <summary>
        /// Replaced as a whole by RegisterReferenceFrames. Each element groups the devices on one
        /// reference frame with that frame's mobile, tracking-enabled and update-rate values, and
        /// most queries below scan it under a read lock.
        /// </summary>
        private SortedSet<IDeviceList> m_DeviceListList = null;

        /// <summary>
        /// Stays null until RegisterEventMgr; both RaiseEvent overloads do nothing until then.
        /// </summary>
        private IEventManager m_oEventManager = null;

        private IAlarmManagerClientComponent m_oAlarmManager = null;
        /// <summary>
        /// Identifies this component to the alarm and event managers. RaiseAlarm and ClearAlarm do
        /// nothing while it is null, and the interrogation mode alarm builds its source UID from
        /// it.
        /// </summary>
        private DataObjectUID m_oAlarmMgrSchedulerComponentUID = null;
        private TextWriterTraceListener m_SchedulerListener = null;
        /// <summary>
        /// Open only when the constructor found the trace switch at Error level; RunMaintenance
        /// rotates it by size.
        /// </summary>
        private FileStream m_SchedulerTraceLog = null;
        /// <summary>
        /// Cycles through 0 to 4 to pick the log file name, so at most five log files exist and the
        /// sixth rotation overwrites the first.
        /// </summary>
        private int m_nLogfileSuffix = 0;
        /// <summary>
        /// Loaded from settings, forced on for the micro product in the constructor, and persisted
        /// whenever the property setter runs.
        /// </summary>
        private bool m_bForceSingleInterrogate = false;
        [NonSerialized]
        internal SuperDelegate SchedulerTrace;
        private object m_oClockLock = new object();
        /// <summary>
        /// Maximum range in metres, 2000 until RegisterMaxRange. It drives the command wait, the
        /// prediction age floor and the travel-time ceiling in GetPrediction.
        /// </summary>
        private uint m_MaximumRange = 2000;
        /// <summary>
        /// Lower bound on how old an observation may be before GetPrediction can invalidate it; 30
        /// seconds unless settings override it.
        /// </summary>
        private TimeSpan m_oMaxPredictionAge = TimeSpan.FromSeconds(30.0f);
        /// <summary>
        /// Backing store for the config properties; every change event carries it along with a
        /// field tag naming what changed.
        /// </summary>
        private SchedulerConfigData m_SchedulerConfigData = new SchedulerConfigData(5.0f, 2.5f, false, 10, false, false);
        /// <summary>
        /// Read once by the constructor to decide whether to open the scheduler log file.
        /// </summary>
        private TraceSwitch m_TraceSwitch = new TraceSwitch("SchedulerTraceSwitch", "SchedulerTraceSwitch");
        /// <summary>
        /// Starting at MinValue lets the first RunMaintenance call pass its 30 second gate.
        /// </summary>
        private PCInstrumentTime m_LastMaintainanceCycle = PCInstrumentTime.MinValue;
        private SuperDelegate m_SchedulerConfigChangedEvent = new SuperDelegate("Scheduler Config Changed");
        /// <summary>
        /// Per-transceiver LBL choice stored by StoreUsingLBLMode; a transceiver never stored reads
        /// as false.
        /// </summary>
        private Dictionary<DeviceUID, bool> m_UsingLBLMode = new Dictionary<DeviceUID, bool>();
        /// <summary>
        /// Responder latency per responder device. DevicePropertyUpdatedHandler fills it,
        /// DeviceInstanceRemovedHandler prunes it and GetMaximumMUXDelay reduces it to a maximum;
        /// as a ConcurrentDictionary it needs no extra lock for these calls.
        /// </summary>
        private ConcurrentDictionary<DeviceUID, double> m_MUXDelay = new ConcurrentDictionary<DeviceUID, double>();
        /// <summary>
        /// Last mode decided by GetInterrogationMode; it stays unchanged while transponders are
        /// mixed between modes or when there are none.
        /// </summary>
        private InterrogationMode m_InterrogationMode = InterrogationMode.NonTelemetry;
        /// <summary>
        /// Starts signalled. RunTracker resets it while the tracker finishes a cycle and sets it
        /// again in its finally block, and OutputObservationsToTracker waits on it before starting
        /// the next run.
        /// </summary>
        private ManualResetEvent m_TrackerIsNotBusy = new ManualResetEvent(true);

        /// <summary>
        /// Field initializers have already run, so any value read from settings here replaces the
        /// defaults declared with the fields. The trace log opens only if the switch is at Error
        /// level at this moment; changing the switch later does not open it.
        /// </summary>
        public SystemInterface(ITimeProvider itp)
        {
            m_pTimeProvider = itp;
            m_DeviceListList = new SortedSet<IDeviceList>();
            m_LastMaintainanceCycle = PCInstrumentTime.MinValue;

            if (m_TraceSwitch.Level == TraceLevel.Error)
            {
                StartNewLogFile();
            }

            SchedulerTrace = new SuperDelegate("Scheduler Trace");
            // When the serializer returns no settings object, every field keeps its declared
            // default.
            var oAppSet = ApplicationSettings.ApplicationSerializer.Open(false);
            if (null != oAppSet)
            {
                m_bCanPingStack = bool.Parse(oAppSet.GetSettingsData("Observations       ", "can_ping_stack     ", "False"));
                m_bForceSingleInterrogate = bool.Parse(oAppSet.GetSettingsData("Observations       ", "ForceSingleInterrogate"));
                m_nRxWindow = int.Parse(oAppSet.GetSettingsData("Observations       ", "RxWindow_ms         "));
                m_bHPTLockedPlanner = bool.Parse(oAppSet.GetSettingsData("Observations       ", "HPTLockedPlanner   "));
                m_nLimitForAlarmForCISReplyProximityMs = int.Parse(oAppSet.GetSettingsData("Observations       ", "LimitForCisAlarmMs  "));
                // Parsed with the invariant culture, so the stored value must use a decimal point
                // whatever the machine's locale.
                m_oMaxPredictionAge = TimeSpan.FromSeconds(double.Parse(oAppSet.GetSettingsData("Observations       ", "MaxPredictionAge_Seconds"), System.Globalization.CultureInfo.InvariantCulture));
                m_nNumberOfReceivers6G = int.Parse(oAppSet.GetSettingsData("Observations       ", "go6_receivers     "));
            }

            // Cant be enabled if the array is fixed
            if (ProductSettings.IsRanger2Micro())
            {
                // Runs after the settings load, so it overrides the stored ForceSingleInterrogate
                // value, without writing the override back to settings.
                m_bForceSingleInterrogate = true;
            }
        }

        public PCInstrumentTime ResumeTime { get { return m_ResumeTime; } }
        public int LimitForAlarmForCISReplyProximityMs { get { return m_nLimitForAlarmForCISReplyProximityMs; } }

        public SchedulerConfigData Data { get { return m_SchedulerConfigData; } }

        /// <summary>
        /// Clamped to 0.1 to 30 seconds before the comparison, so 45 becomes 30 and 0.02 becomes
        /// 0.1. A change is pushed to the reference frame manager and then announced, so
        /// RegisterTracker must have supplied that manager first; an unchanged value fires nothing.
        /// </summary>
        public double TimeSyncWindowSeconds
        {
            get
            {
                return m_SchedulerConfigData.TimeSyncWindowSeconds;
            }
            set
            {
                if (value < 0.1)
                    value = 0.1;
                else if (value > 30.0)
                    value = 30.0;
                // The tolerance is ten times the smallest positive double, so in practice any real
                // difference counts as a change.
                if (Math.Abs(m_SchedulerConfigData.TimeSyncWindowSeconds - value) > double.Epsilon * 10)
                {
                    m_SchedulerConfigData.TimeSyncWindowSeconds = value;
                    m_pReferenceFrameManager.TimeSyncWindowSeconds = value;
                    SchedulerConfigChangedEventArgs oEA = new SchedulerConfigChangedEventArgs(m_SchedulerConfigData, SchedulerConfigPropertyField.TimeSyncWindowSeconds);
                    m_SchedulerConfigChangedEvent.Fire(this, oEA);
                }
            }
        }

        /// <summary>
        /// Clamped to 0 to 30 seconds. Unlike the window, it is only stored and announced, not
        /// forwarded to the reference frame manager.
        /// </summary>
        public double TimeSyncWindowOffsetSeconds
        {
            get
            {
                return m_SchedulerConfigData.TimeSyncWindowOffsetSeconds;
            }
            set
            {
                if (value < 0.0f)
                    value = 0.0f;
                else if (value > 30.0)
                    value = 30.0;
                if (Math.Abs(m_SchedulerConfigData.TimeSyncWindowOffsetSeconds - value) > double.Epsilon * 10)
                {
                    m_SchedulerConfigData.TimeSyncWindowOffsetSeconds = value;
                    SchedulerConfigChangedEventArgs oEA = new SchedulerConfigChangedEventArgs(m_SchedulerConfigData, SchedulerConfigPropertyField.TimeSyncOffsetSeconds);
                    m_SchedulerConfigChangedEvent.Fire(this, oEA);
                }
            }
        }

        /// <summary>
        /// There is no change check: every assignment, even of the current value, goes to the
        /// reference frame manager and fires the change event.
        /// </summary>
        public bool SuspendAllAcoustics
        {
            set
            {
                m_SchedulerConfigData.SuspendAllAcoustics = value;
                m_pReferenceFrameManager.SetSuspendAcousticTracking(value);
                SchedulerConfigChangedEventArgs oEA = new SchedulerConfigChangedEventArgs(m_SchedulerConfigData, SchedulerConfigPropertyField.AcousticSuspend);
                m_SchedulerConfigChangedEvent.Fire(this, oEA);
            }
            get
            {
                return m_SchedulerConfigData.SuspendAllAcoustics;
            }
        }

        /// <summary>
        /// There is no change check: every assignment fires the change event.
        /// </summary>
        public bool Simulate
        {
            get
            {
                return m_SchedulerConfigData.Simulate;
            }

            set
            {
                m_SchedulerConfigData.Simulate = value;
                SchedulerConfigChangedEventArgs oEA = new SchedulerConfigChangedEventArgs(m_SchedulerConfigData, SchedulerConfigPropertyField.Simulate);
                m_SchedulerConfigChangedEvent.Fire(this, oEA);
            }
        }

        /// <summary>
        /// Only a real change acts. The window is re-sent ahead of the flag, so the manager already
        /// holds the current window when synchronisation changes. Switching on reports SyncAll;
        /// switching off reports IsTimeSynchronised.
        /// </summary>
        public bool IsTimeSynchronised
        {
            set
            {
                if (m_SchedulerConfigData.IsTimeSynchronised != value)
                {
                    m_SchedulerConfigData.IsTimeSynchronised = value;
                    m_pReferenceFrameManager.TimeSyncWindowSeconds = m_SchedulerConfigData.TimeSyncWindowSeconds;
                    m_pReferenceFrameManager.IsTimeSynchronized = value;

                    SchedulerConfigChangedEventArgs oEA = new SchedulerConfigChangedEventArgs(m_SchedulerConfigData,
                       (m_SchedulerConfigData.IsTimeSynchronised ? SchedulerConfigPropertyField.SyncAll : SchedulerConfigPropertyField.IsTimeSynchronised));
                    m_SchedulerConfigChangedEvent.Fire(this, oEA);
                }
            }
            get
            {
                return m_SchedulerConfigData.IsTimeSynchronised;
            }
        }

        /// <summary>
        /// GetTpdrsUpdateRate writes the fastest vehicle rate it finds here. double.MaxValue means
        /// no list holding a transceiver was found, and GetTpdrsUpdateRate then falls back to
        /// per-device rates.
        /// </summary>
        public double VehicleUpdateRate
        {
            set
            {
                if (Math.Abs(m_SchedulerConfigData.VehicleUpdateRate - value) > double.Epsilon * 10)
                {
                    m_SchedulerConfigData.VehicleUpdateRate = value;
                    SchedulerConfigChangedEventArgs oEA = new SchedulerConfigChangedEventArgs(m_SchedulerConfigData, SchedulerConfigPropertyField.VehicleUpdate);
                    m_SchedulerConfigChangedEvent.Fire(this, oEA);
                }
            }

            get
            {
                return m_SchedulerConfigData.VehicleUpdateRate;
            }
        }

        /// <summary>
        /// Read-only here. Close and LoadFromXML write the backing field directly, so changes to it
        /// never fire the config event.
        /// </summary>
        public int NoReplyOfflineThreshold
        {
            get
            {
                return m_SchedulerConfigData.NoReplyOfflineThreshold;
            }
        }


        /// <summary>
        /// Setting persists the value to application settings at once; the micro-product override
        /// from the constructor is not applied again here.
        /// </summary>
        public bool ForceSingleInterrogate
        {
            get { return m_bForceSingleInterrogate; }
            set
            {
                m_bForceSingleInterrogate = value;
                var oAppSet = ApplicationSettings.ApplicationSerializer.Open(false);
                if (null != oAppSet)
                {
                    oAppSet.SaveSettingsData("Observations       ", "ForceSingleInterrogate", m_bForceSingleInterrogate.ToString());
                }
            }
        }

        /// <summary>
        /// For the time being, it is up to the scheduler implement what this means, but 
        /// broadly speaking, it is designed to block transmissions which are enabled
        /// for tracking vehicles, but NOT currently moving, so you can't really acquire
        /// the beacons!
        /// </summary>
        private bool m_bCanPingStack = true;
        /// <summary>
        /// Persisted on every set, the same way as ForceSingleInterrogate.
        /// </summary>
        public bool CanPingStack
        {
            get { return m_bCanPingStack; }
            set
            {
                m_bCanPingStack = value;
                var oAppSet = ApplicationSettings.ApplicationSerializer.Open(false);
                if (null != oAppSet)
                {
                    oAppSet.SaveSettingsData("Observations       ", "can_ping_stack     ", m_bCanPingStack.ToString());
                }
            }
        }

        public ITimeProvider TimeProvider { get { return m_pTimeProvider; } }

        public DataObjectUID ComponentUID { get { return m_oAlarmMgrSchedulerComponentUID; } }

        /// <summary>
        /// Receive window in milliseconds, returned by GetRxWindow; settings may override the
        /// default.
        /// </summary>
        private int m_nRxWindow = 30;
        private bool m_bHPTLockedPlanner = true;
        /// <summary>
        /// Proximity limit in milliseconds; it is used only as the third parameter of the
        /// clashing-beacons alarm text.
        /// </summary>
        private int m_nLimitForAlarmForCISReplyProximityMs = 30;

        /// <summary>
        /// True only when the setting is on and IsHPTSystem finds every initialised transceiver to
        /// be 6G, which includes the case of no transceivers at all.
        /// </summary>
        public bool bHPTLockedPlanner
        {
            get
            {
                if (m_bHPTLockedPlanner)
                    return IsHPTSystem();
                return false;
            }
        }

        public IReferenceFrameManager ReferenceFrameManager { get { return m_pReferenceFrameManager; } }
        public IDeviceProvider DeviceManager { get { return m_pDeviceManager; } }

        public void SubscribeTo_SchedulerConfigChanged(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_SchedulerConfigChangedEvent.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_SchedulerConfigChanged(BaseSuperDelegate del)
        {
            m_SchedulerConfigChangedEvent.UnSubscribeTo(del);
        }

        /// <summary>
        /// Works through the property setters, so each actual change fires the config event.
        /// SuspendAllAcoustics always calls the reference frame manager, so Close needs a
        /// registered tracker. NoReplyOfflineThreshold is written straight to the data and
        /// announces nothing.
        /// </summary>
        public void Close()
        {
            // Reset settables to defaults
            TimeSyncWindowSeconds = 5.0;
            TimeSyncWindowOffsetSeconds = 2.5;
            m_SchedulerConfigData.NoReplyOfflineThreshold = 10;
            Simulate = false;
            VehicleUpdateRate = double.MaxValue;
            SuspendAllAcoustics = false;
            IsTimeSynchronised = false;
        }

        /// <summary>
        /// Forwarded to the reference frame manager; GetPrediction treats a NaN result as meaning
        /// no usable minimum range.
        /// </summary>
        public double GetMinRange_m(IRangeObs range)
        {
            return m_pReferenceFrameManager.GetMinRange_m(range);
        }

        private PCInstrumentTime m_ResumeTime = PCInstrumentTime.MinValue;
        /// <summary>
        /// Stores the current time, exposed only through ResumeTime.
        /// </summary>
        public void Resume()
        {
            m_ResumeTime = PCInstrumentTime.Now;
        }

        private void DebugMarkLastReactionReceived(bool bStart, string sTag)
        {
        }

        #region ISystemInterface implementations
        /// <summary>
        /// Fixed 100 ms regardless of device.
        /// </summary>
        public TimeSpan GetMinimumTxDelay()
        {
            return TimeSpan.FromMilliseconds(100);
        }

        public void RegisterEventMgr(IEventManager oEventManager)
        {
            m_oEventManager = oEventManager;
        }

        /// <summary>
        /// The component UID stored here is attached to every alarm and event this class raises.
        /// </summary>
        public void RegisterAlarmMgr(IAlarmManagerClientComponent oAlarmManager, DataObjectUID oComponentUID)
        {
            m_oAlarmManager = oAlarmManager;
            m_oAlarmMgrSchedulerComponentUID = oComponentUID;

        }

        /// <summary>
        /// Subscribing here keeps m_MUXDelay current: property updates add responder latencies and
        /// instance removals drop them. Both subscriptions pass a rate of 0.
        /// </summary>
        public void RegisterDeviceManager(IDeviceProvider pDeviceManager)
        {
            DebugMarkLastReactionReceived(true, "RegisterDeviceManager");
            m_pDeviceManager = pDeviceManager;
            if (null != m_pDeviceManager)
            {
                bool bMagic = m_pDeviceManager.SubscribeTo_DevicePropertyChanged(DevicePropertyUpdatedHandler, 0);
                bool bInstance = m_pDeviceManager.SubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedHandler, 0);
            }
            DebugMarkLastReactionReceived(false, "RegisterDeviceManager");
        }

        /// <summary>
        /// The reference frame and filter managers are taken from the tracker rather than
        /// registered separately, so all three change together.
        /// </summary>
        public void RegisterTracker(ITracker pTracker)
        {
            DebugMarkLastReactionReceived(true, "RegisterTracker");
            m_pTracker = pTracker;
            if (null != pTracker)
            {
                m_pReferenceFrameManager = pTracker.ReferenceFrameManagerInterface;
                m_pFilterManager = pTracker.FilterManagerInterface;
            }
            else
            {
                m_pReferenceFrameManager = null;
                m_pFilterManager = null;
            }
            DebugMarkLastReactionReceived(false, "RegisterTracker");
        }

        /// <summary>
        /// Only a ReferenceFrameUID can name a frame. Any other DeviceUID, an unknown frame or an
        /// unregistered tracker leaves everything untouched.
        /// </summary>
        public void TurnBeaconOffline(DeviceUID oTpdr)
        {
            if (null != m_pReferenceFrameManager)
            {
                var dUID = oTpdr as ReferenceFrameUID;
                if (dUID != null)
                {      // can only send a reference frame UID
                    var oRefFrame = m_pReferenceFrameManager.GetReferenceFrame(dUID);
                    if (oRefFrame != null)
                    {
                        oRefFrame.StopTracking();
                    }
                }
            }
        }

        /// <summary>
        /// Stops the parent of the named frame, not the frame itself, so passing a transponder's
        /// frame stops tracking of the frame that carries it. Any missing link in that chain ends
        /// the call silently.
        /// </summary>
        public void TurnVehicleBeaconOffline(DeviceUID oTpdr)
        {
            if (null != m_pReferenceFrameManager)
            {
                var dUID = oTpdr as ReferenceFrameUID;
                if (dUID != null)
                {      // can only send a reference frame UID
                    var oRefFrame = m_pReferenceFrameManager.GetReferenceFrame(dUID);
                    if (oRefFrame != null)
                    {
                        var oParent = oRefFrame.GetParentUID();
                        var oParentRefFrame = m_pReferenceFrameManager.GetReferenceFrame(oParent);
                        if (oParentRefFrame != null)
                        {
                            oParentRefFrame.StopTracking();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the reference frame of the first device list, in set order, that contains the
        /// transceiver, or null if no list does.
        /// </summary>
        public ReferenceFrameUID GetTcvrsVehicle(DeviceUID oTcvr)
        {
            ReferenceFrameUID foundVehicle = null;
            DebugMarkLastReactionReceived(true, "GetTcvrsVehicle");
            if (null != m_DeviceListList)
            {
                using (m_DeviceListListLock.EnterRead())
                {
                    foreach (var oDeviceReference in m_DeviceListList)
                    {
                        if (null != oDeviceReference)
                        {
                            foreach (var oElementReference in oDeviceReference.Devices)
                            {
                                if (oTcvr == oElementReference.UID)
                                {
                                    foundVehicle = oDeviceReference.ReferenceFrameUID;
                                    break;
                                }
                            }
                        }
                        if (null != foundVehicle)
                            break;

                    }

                }
            }
            DebugMarkLastReactionReceived(false, "GetTcvrsVehicle");
            return foundVehicle;
        }

        /// <summary>
        /// Starts true and turns false at the first initialised transceiver not flagged as 6G, so
        /// an empty transceiver list yields true.
        /// </summary>
        public bool IsHPTSystem()
        {
            bool bls6G = true;
            var TransponderList = GetTransceivers(false);
            if (null != TransponderList)
            {
                foreach (var oTcvr in TransponderList)
                {
                    var oTcvrProps = GetDeviceProperties(oTcvr);
                    if (null != oTcvrProps)
                    {
                        var pTcvrProperties = oTcvrProps as TransceiverProperties;
                        if (pTcvrProperties != null && !pTcvrProperties.Is6GTransceiver)
                        {
                            bls6G = false;
                            break;
                        }
                    }
                }

            }
            return bls6G;
        }

        /// <summary>
        /// Gets the list of transceivers for use by the scheduler
        /// </summary>
        public List<DeviceUID> GetTransceivers(bool bEnabledForTracking)
        {
            // With bEnabledForTracking false, any initialised transceiver that is not in implied
            // responder mode is returned. With it true, the device list must also be enabled for
            // tracking, and a 6G transceiver must in addition list DynamicPositioning among its
            // functions. Device properties are fetched while the read lock is held.
            System.Collections.Generic.List<DeviceUID> transceiverList = new System.Collections.Generic.List<DeviceUID>();

            DebugMarkLastReactionReceived(true, "GetTransceivers");
            using (m_DeviceListListLock.EnterRead())
            {
                if (null != m_DeviceListList)
                {
                    foreach (var instrument in m_DeviceListList)
                    {
                        if (null != instrument)
                        {
                            foreach (var device in instrument.Devices)
                            {
                                DeviceUID oDeviceUID = device.UID;
                                // The UID type test runs before the property fetch, so devices
                                // that are not transceivers cost no device manager lookup.
                                if (oDeviceUID is TransceiverDeviceUID)
                                {
                                    DeviceProperties pTcvr = GetDeviceProperties(oDeviceUID);
                                    if (null != pTcvr)
                                    {
                                        if (IsTransceiver(pTcvr))
                                        {
                                            if (bEnabledForTracking) // Must be enabled and used to deduce the active transceivers
                                            {
                                                TransceiverProperties oTcvr = (TransceiverProperties)pTcvr;
                                                if (oTcvr.Is6GTransceiver)
                                                {
                                                    if (instrument.EnabledForTracking && oTcvr.Initialised && oTcvr.Functionality.Contains(Functionality.DynamicPositioning))
                                                    {
                                                        transceiverList.Add(oDeviceUID);
                                                    }
                                                }
                                                else
                                                {
                                                    if (instrument.EnabledForTracking && oTcvr.Initialised)
                                                    {
                                                        transceiverList.Add(oDeviceUID);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                TransceiverProperties oTcvr = (TransceiverProperties)pTcvr;
                                                if (oTcvr.Initialised)
                                                {
                                                    transceiverList.Add(oDeviceUID);
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }

            }
            DebugMarkLastReactionReceived(false, "GetTransceivers");
            return transceiverList;
        }


        // END IScheduler & SchedulerImplementation Interfaces
        public IChannel ImpliedResponderChannel(DeviceUID pDeviceUID)
        {
            // Returns null when the device is unknown; otherwise it reads the implied responder
            // channel from the device's transceiver properties.
            IChannel oChannel = null;
            DebugMarkLastReactionReceived(true, "GetTransceivers");
            DeviceProperties pTransceiver = GetDeviceProperties(pDeviceUID);
            if (null != pTransceiver)
            {
                oChannel = ((TransceiverProperties)pTransceiver).ImpliedResponderChannel;
            }
            DebugMarkLastReactionReceived(false, "GetTransceivers");
            return oChannel;
        }


        /// <summary>
        /// False for unknown devices and for anything that is not a transceiver, so a beacon never
        /// counts as an implied responder.
        /// </summary>
        public bool IsImpliedResponder(DeviceUID pDeviceUID)
        {
            bool bResult = false;
            DeviceProperties pInstrument = GetDeviceProperties(pDeviceUID);
            if (null != pInstrument)
            {
                if (pInstrument is TransceiverProperties)
                {
                    bResult = ((TransceiverProperties)pInstrument).ImpliedResponderMode;
                }
            }
            return bResult;
        }

        /// <summary>
        /// False unless the device is a beacon flagged as PVT; unknown devices and transceivers
        /// give false.
        /// </summary>
        public bool IsPVTTransponder(DeviceUID deviceUID)
        {
            bool bResult = false;
            DeviceProperties pInstrument = GetDeviceProperties(deviceUID);
            if (null != pInstrument)
            {
                if (pInstrument is BeaconProperties)
                {
                    bResult = ((BeaconProperties)pInstrument).IsPVT;
                }
            }
            return bResult;
        }

        /// <summary>
        /// False unless the device is a beacon whose properties ask for spatial correlation.
        /// </summary>
        public bool RequestSpatialCorrelation(DeviceUID deviceUID)
        {
            bool bResult = false;
            DeviceProperties pInstrument = GetDeviceProperties(deviceUID);
            if (null != pInstrument)
            {
                if (pInstrument is BeaconProperties)
                {
                    bResult = ((BeaconProperties)pInstrument).RequiresSpatialCorrelation;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Unlike GetTransceivers, this does not require the transceiver to be initialised, and the
        /// enabled test applies to the whole device list rather than to the device.
        /// </summary>
        public List<DeviceUID> GetTransceiversOnVehicle(ReferenceFrameUID pVehicle, bool bEnabledForTracking)
        {
            System.Collections.Generic.List<DeviceUID> transceiverList = new System.Collections.Generic.List<DeviceUID>();
            DebugMarkLastReactionReceived(true, "GetTransceiversOnVehicle");
            if (null != m_DeviceListList)
            {
                using (m_DeviceListListLock.EnterRead())
                {
                    foreach (var deviceList in m_DeviceListList)
                    {
                        if (null != deviceList)
                        {
                            if (deviceList.ReferenceFrameUID == pVehicle)
                            {
                                foreach (var device in deviceList.Devices)
                                {
                                    DeviceUID oDeviceUID = device.UID;
                                    DeviceProperties pInstrument = GetDeviceProperties(oDeviceUID);
                                    if (null != pInstrument && IsTransceiver(pInstrument))
                                    {
                                        if (bEnabledForTracking)
                                        {
                                            if (deviceList.EnabledForTracking)
                                            {
                                                transceiverList.Add(oDeviceUID);
                                            }
                                        }
                                        else
                                        {
                                            transceiverList.Add(oDeviceUID);
                                        }

                                    }
                                }
                            }
                        }
                    }

                }
            }
            DebugMarkLastReactionReceived(false, "GetTransceiversOnVehicle");
            return transceiverList;
        }

        /// <summary>
        /// Returns the frame of every device list that holds at least one device, whatever the
        /// frame type; with bEnabledForTracking true the list must also be enabled. GetAllVehicles
        /// differs: it keeps only vehicle frames but ignores how many devices they hold.
        /// </summary>
        public List<ReferenceFrameUID> GetVehicles(bool bEnabledForTracking)
        {
            List<ReferenceFrameUID> vehicleList = new List<ReferenceFrameUID>();
            DebugMarkLastReactionReceived(true, "GetVehicles");
            if (null != m_DeviceListList)
            {
                using (m_DeviceListListLock.EnterRead())
                {
                    foreach (var deviceList in m_DeviceListList)
                    {
                        if (null != deviceList)
                        {
                            {
                                if (deviceList.Devices.Count > 0)
                                {
                                    if (bEnabledForTracking)
                                    {
                                        if (deviceList.EnabledForTracking)
                                        {
                                            vehicleList.Add(deviceList.ReferenceFrameUID);
                                        }
                                    }
                                    else
                                    {
                                        vehicleList.Add(deviceList.ReferenceFrameUID);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            DebugMarkLastReactionReceived(false, "GetVehicles");
            return vehicleList;
        }

        /// <summary>
        /// Mobile transponders come first, then reference ones, and both calls include implied
        /// responders by default.
        /// </summary>
        public List<DeviceUID> GetMobileAndRefTransponders(bool bUseInTrackingOnly)
        {
            List<DeviceUID> transponderList = new List<DeviceUID>();
            transponderList.AddRange(GetMobileTransponders(bUseInTrackingOnly));
            transponderList.AddRange(GetReferenceTransponders(bUseInTrackingOnly));
            return transponderList;
        }

        /// <summary>
        /// This function returns a list of transponders which are NOT on a vehicle referenceframe
        /// thus only transponders on mobile winches. 
        /// NB Responders are included, as some systems do not have a seperate
        /// telemetry transceiver
        /// </summary>
        public List<DeviceUID> GetMobileTransponders(bool bUseInTrackingOnly, bool bIncludeResponders = true)
        {
            // A device qualifies as an enabled beacon with a non-negative turn-around time, with
            // responder-triggered beacons only when bIncludeResponders is true. When
            // bIncludeResponders is true, a transceiver in implied responder mode also qualifies.
            // Lists not enabled for tracking are skipped only when bUseInTrackingOnly is true.
            System.Collections.Generic.List<DeviceUID> transponderList = new System.Collections.Generic.List<DeviceUID>();
            DebugMarkLastReactionReceived(true, "GetMobileTransponders");
            if (null != m_DeviceListList)
            {
                using (m_DeviceListListLock.EnterRead())
                {

                    foreach (var deviceList in m_DeviceListList)
                    {
                        if (null != deviceList)
                        {
                            if (deviceList.Mobile)
                            {
                                if (deviceList.EnabledForTracking || !bUseInTrackingOnly)
                                {
                                    foreach (var device in deviceList.Devices)
                                    {
                                        DeviceUID oDeviceUID = device.UID;
                                        DeviceProperties pInstrument = GetDeviceProperties(oDeviceUID);
                                        if (null != pInstrument)
                                        {
                                            if (IsCompattBeaconProperties(pInstrument, bIncludeResponders) && IsBeaconEnabled(pInstrument))
                                            {
                                                transponderList.Add(oDeviceUID);
                                            }
                                            else if (bIncludeResponders)
                                            {
                                                if (IsImpliedResponder(oDeviceUID))
                                                {
                                                    transponderList.Add(oDeviceUID);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
            DebugMarkLastReactionReceived(false, "GetMobileTransponders");
            return transponderList;
        }

        /// <summary>
        /// This function returns a list of transponders and implied responders which are
        /// on a vehicle referenceframe.
        /// </summary>
        private List<DeviceUID> GetMovingVehicles()
        {
            // Unlike GetMobileTransponders, this selects lists by vehicle frame type rather than
            // by the Mobile flag, and it ignores both the beacon Enabled flag and tracking
            // enablement.
            System.Collections.Generic.List<DeviceUID> transponderList = new System.Collections.Generic.List<DeviceUID>();
            DebugMarkLastReactionReceived(true, "GetMovingVehicles");
            if (null != m_DeviceListList)
            {
                using (m_DeviceListListLock.EnterRead())
                {

                    foreach (var deviceList in m_DeviceListList)
                    {
                        if (deviceList.ReferenceFrameUID is VehicleReferenceFrameUID)
                        {
                            foreach (var device in deviceList.Devices)
                            {
                                DeviceUID oDeviceUID = device.UID;
                                DeviceProperties pInstrument = GetDeviceProperties(oDeviceUID);
                                if (IsCompattBeaconProperties(pInstrument) || IsImpliedResponder(oDeviceUID))
                                {
                                    transponderList.Add(oDeviceUID);
                                }
                            }
                        }
                    }
                }
            }
            DebugMarkLastReactionReceived(false, "GetMovingVehicles");
            return transponderList;
        }



        /// <summary>
        /// Scans every vehicle list without stopping, so if a device appears in several vehicle
        /// lists the last one in set order wins; the result is null when no vehicle list holds it.
        /// </summary>
        public ReferenceFrameUID GetParentVehicleUID(DeviceUID oTpdrUid)
        {
            ReferenceFrameUID oVehicle = null;
            DebugMarkLastReactionReceived(true, "GetParentVehicleUID");
            if (null != m_DeviceListList)
            {
                using (m_DeviceListListLock.EnterRead())
                {
                    foreach (var deviceList in m_DeviceListList)
                    {
                        if (deviceList.ReferenceFrameUID is VehicleReferenceFrameUID)
                        {
                            foreach (var transponder in deviceList.Devices)
                            {
                                if (transponder.UID == oTpdrUid)
                                {
                                    oVehicle = deviceList.ReferenceFrameUID;
                                }
                            }
                        }
                    }

                }
            }
            DebugMarkLastReactionReceived(false, "GetParentVehicleUID");
            return oVehicle;
        }

        /// <summary>
        /// gets the name of a vehicle 
        /// </summary>
        public string GetVehicleName(ReferenceFrameUID oVehicleUid)
        {
            // Returns an empty string when no tracker has been registered.
            string sText = String.Empty;
            if (null != m_pReferenceFrameManager)
            {
                sText = m_pReferenceFrameManager.GetReferenceFrameName(oVehicleUid);
            }
            return sText;
        }


        /// <summary>
        /// Function to return a list of vehicles/array referenceframes, if you choose to only return
        /// the ones for tracking, then the returned list will have all vehicles
        /// which have been enabled for tracking. This is for the Real Scheduler.
        /// </summary>
        public List<ReferenceFrameUID> GetAllVehicles(bool bUseInTrackingOnly)
        {
            // Keeps vehicle frames only, whatever their device count; with bUseInTrackingOnly
            // false every vehicle frame is returned.
            List<ReferenceFrameUID> vehicleList = new List<ReferenceFrameUID>();
            DebugMarkLastReactionReceived(true, "GetAllVehicles");
            if (null != m_DeviceListList)
            {
                using (m_DeviceListListLock.EnterRead())
                {
                    foreach (var deviceList in m_DeviceListList)
                    {
                        if (deviceList.ReferenceFrameUID is VehicleReferenceFrameUID)
                        {
                            if (deviceList.EnabledForTracking || !bUseInTrackingOnly)
                            {
                                vehicleList.Add(deviceList.ReferenceFrameUID);
                            }
                        }
                    }
                }
            }
            DebugMarkLastReactionReceived(false, "GetAllVehicles");
            return vehicleList;
        }

        /// <summary>
        /// Function to return a list of all transponders and implied responders on the given vehicle.
        /// </summary>
        public List<DeviceUID> GetAllTranspondersOnVehicle(ReferenceFrameUID vehicleUid)
        {
            // Matches the frame with ==. It includes beacons with a non-negative turn-around time
            // whatever their Enabled flag, plus transceivers in implied responder mode.
            List<DeviceUID> transponderList = new List<DeviceUID>();
            DebugMarkLastReactionReceived(true, "GetAllTranspondersOnVehicle");
            if (null != m_DeviceListList)
            {
                using (m_DeviceListListLock.EnterRead())
                {

                    foreach (var deviceList in m_DeviceListList)
                    {
                        if (deviceList.ReferenceFrameUID is VehicleReferenceFrameUID)
                        {
                            if (deviceList.ReferenceFrameUID == vehicleUid)
                            {
                                foreach (var device in deviceList.Devices)
                                {
                                    DeviceUID oDeviceUID = device.UID;
                                    DeviceProperties pInstrument = GetDeviceProperties(oDeviceUID);
                                    if (IsCompattBeaconProperties(pInstrument) || IsImpliedResponder(oDeviceUID))
                                    {
                                        transponderList.Add(oDeviceUID);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            DebugMarkLastReactionReceived(false, "GetAllTranspondersOnVehicle");
            return transponderList;
        }

        /// <summary>
        /// Forwarded to the reference frame manager, so it needs a registered tracker.
        /// </summary>
        public IList<VirtualBeaconDeviceUID> GetGroupInterrogates()
        {
            return m_pReferenceFrameManager.GetGroupInterrogates();
        }

        /// <summary>
        /// Becomes true once any surface vessel list is enabled for tracking; the loop keeps
        /// scanning, but the result cannot turn back to false.
        /// </summary>
        public bool IsSurfaceVesselEnabledForTracking()
        {
            bool bResult = false;
            DebugMarkLastReactionReceived(true, "IsSurfaceVesselEnabledForTracking");
            if (null != m_DeviceListList)
            {
                using (m_DeviceListListLock.EnterRead())
                {
                    foreach (var deviceList in m_DeviceListList)
                    {
                        if (null != deviceList)
                        {
                            if (deviceList.EnabledForTracking && deviceList.ReferenceFrameUID is SurfaceVesselReferenceFrameUID)
                            {
                                bResult = true;
                            }
                        }
                    }
                }
            }
            DebugMarkLastReactionReceived(false, "IsSurfaceVesselEnabledForTracking");
            return bResult;
        }

        /// <summary>
        /// Function to interrogate the list of mobile transponders for the existance of a given
        /// transponder: This removes the potential for the scheduler dll to have to compile
        /// device properties and system dependancies for a given transponder.
        /// </summary>
        /// <param name="pTpdr"></param>
        /// <returns></returns>
        public bool IsMobileTransponder(DeviceUID pTpdr)
        {
            // Builds the full mobile list, including lists not enabled for tracking, then searches
            // it linearly. Only beacons that are themselves enabled, or implied responders, can
            // match.
            bool bResult = false;
            List<DeviceUID> oMobileTransponders = GetMobileTransponders(false);
            foreach (var oElement in oMobileTransponders)
            {
                if (pTpdr == oElement)
                {
                    bResult = true;
                    break;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Membership test against GetMovingVehicles, so it answers whether the device is a beacon
        /// or implied responder on a vehicle frame.
        /// </summary>
        public bool IsVehicleTransponder(DeviceUID pTransponder)
        {
            bool bResult = false;
            List<DeviceUID> OnVehicle = GetMovingVehicles();
            foreach (var oElement in OnVehicle)
            {
                if (pTransponder == oElement)
                {
                    bResult = true;
                    break;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Mirrors GetMobileTransponders for lists whose Mobile flag is false. Responder-triggered
        /// beacons are always included here, because the responder argument keeps its default of
        /// true.
        /// </summary>
        public List<DeviceUID> GetReferenceTransponders(bool bUseInTrackingOnly)
        {
            System.Collections.Generic.List<DeviceUID> transponderList = new System.Collections.Generic.List<DeviceUID>();
            DebugMarkLastReactionReceived(true, "GetReferenceTransponders");
            using (m_DeviceListListLock.EnterRead())
            {
                if (null != m_DeviceListList)
                {
                    foreach (var deviceList in m_DeviceListList)
                    {
                        if (null != deviceList && !deviceList.Mobile)           // => on Barge/AUV/platform etc
                        {
                            if (deviceList.EnabledForTracking || !bUseInTrackingOnly)
                            {
                                foreach (var device in deviceList.Devices)
                                {
                                    DeviceUID oDeviceUID = device.UID;
                                    DeviceProperties pInstrument = GetDeviceProperties(oDeviceUID);
                                    if (null != pInstrument)
                                    {
                                        if (IsCompattBeaconProperties(pInstrument))
                                        { // only beacons - inc implied responder modes!
                                            if (IsBeaconEnabled(pInstrument))
                                            {
                                                transponderList.Add(oDeviceUID);
                                            }
                                        }
                                        else
                                        {
                                            if (IsImpliedResponder(oDeviceUID))
                                            {
                                                transponderList.Add(oDeviceUID);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
            DebugMarkLastReactionReceived(false, "GetReferenceTransponders");

            return transponderList;
        }

        /// <summary>
        /// Function to return whether on an array of reference beacons there is one 
        /// which is currently calibrating!
        /// </summary>
        /// <returns></returns>
        public bool IsArrayCalibrating()
        {
            // Only fixed lists that are enabled for tracking are checked; a calibrating beacon on
            // a mobile or disabled list does not count.
            bool bResult = false;
            using (m_DeviceListListLock.EnterRead())
            {
                if (null != m_DeviceListList)
                {
                    foreach (var deviceList in m_DeviceListList)
                    {
                        if (null != deviceList && !deviceList.Mobile && deviceList.EnabledForTracking)
                        {
                            foreach (var device in deviceList.Devices)
                            {
                                // The loop keeps going after a match; the result depends only on
                                // whether any calibrating beacon exists.
                                if (device.IsCalibratingBeacon)
                                {
                                    bResult = true; // Yay! We have a calibrating beacon 
                                }
                            }
                        }
                    }
                }
            }
            return bResult;
        }



        #region IScheduler Implementations

        /// <summary>
        /// Only stores the choice; SetUsingLBLMode must be called before the transceiver receives
        /// it.
        /// </summary>
        public void StoreUsingLBLMode(DeviceUID pTcvrUID, bool bUseLBLMode)
        {
            m_UsingLBLMode[pTcvrUID] = bUseLBLMode;
        }

        /// <summary>
        /// Pushes the stored choice, false by default, to the transceiver. Devices that are not
        /// transceivers are ignored, and exceptions are logged instead of thrown.
        /// </summary>
        public void SetUsingLBLMode(DeviceUID pTcvrUID)
        {
            try
            {
                var bUseLBLMode = GetUsingLBLMode(pTcvrUID);
                ITransceiver oTcvr = null;

                oTcvr = GetDevice(pTcvrUID) as ITransceiver;
                if (null != oTcvr)
                {
                    oTcvr.SetLBLModeTransceiverSetting(bUseLBLMode);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "", 31015);
            }
        }

        public bool GetUsingLBLMode(DeviceUID pTcvrUID)
        {
            bool bUseLBLMode = false;
            // TryGetValue leaves false on a miss, so an unknown transceiver reads as not using
            // LBL.
            if (!m_UsingLBLMode.TryGetValue(pTcvrUID, out bUseLBLMode))
                bUseLBLMode = false;
            return bUseLBLMode;
        }

        /// <summary>
        /// Reads the preference held by the transceiver device itself, not the value stored by
        /// StoreUsingLBLMode. The result is false for unknown or non-transceiver devices and on
        /// error.
        /// </summary>
        public bool GetUserWantingLBLMode(DeviceUID pTpdr)
        {
            bool bLBLMode = false;
            ITransceiver oTransceiver = null;
            try
            {
                IDevice oDevice = GetDevice(pTpdr);
                if (null != oDevice)
                {
                    oTransceiver = oDevice as ITransceiver;
                    if (null != oTransceiver)
                    {
                        bLBLMode = oTransceiver.GetLBLModeUserPreference();
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "", 31017);
            }
            return bLBLMode;
        }

        /// <summary>
        /// Any device on a non-mobile list counts, whatever its type or enabled state.
        /// </summary>
        public bool IsReferenceBeacon(DeviceUID pTransponderUID)
        {
            bool bResult = false;
            List<DeviceUID> oRefTpdrs = new List<DeviceUID>();     // tpdr UIDs
            DebugMarkLastReactionReceived(true, "IsReferenceBeacon");
            if (null != m_DeviceListList)
            {
                using (m_DeviceListListLock.EnterRead())
                {
                    foreach (var oDeviceRef in m_DeviceListList)
                    {
                        if (null != oDeviceRef && !oDeviceRef.Mobile)
                        {
                            foreach (var oDeviceElement in oDeviceRef.Devices)
                            {
                                if (oDeviceElement.UID == pTransponderUID)
                                {
                                    bResult = true;
                                    break;
                                }
                            }
                        }
                        if (bResult)
                            break;
                    }

                }
            }
            DebugMarkLastReactionReceived(false, "IsReferenceBeacon");
            return bResult;
        }

        /// <summary>
        /// True when at least one mobile device list is enabled for tracking, whatever devices it
        /// holds.
        /// </summary>
        public bool IsNavigating()
        { 
            bool bResult = false;
            DebugMarkLastReactionReceived(true, "IsNavigating");
            if (null != m_DeviceListList)
            {
                using (m_DeviceListListLock.EnterRead())
                {
                    foreach (var oDeviceRef in m_DeviceListList)
                    {
                        if (null != oDeviceRef
                            && oDeviceRef.EnabledForTracking && oDeviceRef.Mobile)
                        {
                            bResult = true;
                            break;
                        }
                    }
                }
            }
            DebugMarkLastReactionReceived(false, "IsNavigating");
            return bResult;
        }

        /// <summary>
        /// Runs only for an initialised transceiver and a frequency other than -1. The event's
        /// start time is passed to the transceiver and written back to the event on success;
        /// failures and exceptions return false.
        /// </summary>
        public bool PhaseCalibrate(PhaseCalibrationEvent oCal, DeviceUID pTcvrUID, int nFrequency_Hz)
        {
            bool result = false;
            ITransceiver pTransceiver = null;
            IDevice oDevice = GetDevice(pTcvrUID);
            if (null != oDevice)
            {
                pTransceiver = oDevice as ITransceiver;
            }
            if (null != pTransceiver)
            {
                if (pTransceiver.IsInitialised && nFrequency_Hz != -1)
                {
                    try
                    {
                        PCInstrumentTime tStart = oCal.Start;
                        result = pTransceiver.PhaseCalibrate(nFrequency_Hz, false, false, tStart);
                        if (result)
                        {
                            oCal.Start = tStart;
                        }
                    }
                    catch (System.Exception e)
                    {
                        WindowsEvent.Log(e, "", 31018);
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the same PhaseCalibrate call with its first flag set and no start time. Unlike
        /// PhaseCalibrate, it checks neither initialisation nor the frequency value.
        /// </summary>
        public bool DownloadPhaseCalibration(DeviceUID pTcvrUID, int nFrequency_Hz)
        {
            bool result = false;
            ITransceiver pTransceiver = null;
            IDevice oDevice = GetDevice(pTcvrUID);
            if (null != oDevice)
            {
                pTransceiver = oDevice as ITransceiver;
            }
            if (null != pTransceiver)
            {
                try
                {
                    result = pTransceiver.PhaseCalibrate(nFrequency_Hz, true, false, PCInstrumentTime.MinValue);
                }
                catch (System.Exception e)
                {
                    WindowsEvent.Log(e, "", 31019);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// The caller's set becomes the shared set itself. Readers holding the read lock finish on
        /// the old set before the swap, and readers after it see the new one.
        /// </summary>
        public void RegisterReferenceFrames(SortedSet<IDeviceList> deviceListList)
        {
            DebugMarkLastReactionReceived(true, "RegisterReferenceFrames");
            using (m_DeviceListListLock.EnterWrite(33000))
            {
                m_DeviceListList = deviceListList;
            }
            DebugMarkLastReactionReceived(false, "RegisterReferenceFrames");
        }

        /// <summary>
        /// Returns false only when the device has transceiver properties and is receive-only;
        /// unknown devices and beacons yield true.
        /// </summary>
        public bool IsTcvrTransmitter(DeviceUID oInstrument)
        {
            bool bBailOut = true;
            TransceiverProperties tp = GetDeviceProperties(oInstrument) as TransceiverProperties;
            if (null != tp)
            {
                if (TxRxMode.RxOnly == tp.TxRxMode)
                    bBailOut = false;
            }
            return bBailOut;
        }

        /// <summary>
        /// Returns false only for a transmit-only transceiver; everything else yields true.
        /// </summary>
        public bool IsTcvrReceiver(DeviceUID oInstrument)
        {
            bool bBailOut = true;
            TransceiverProperties tp = GetDeviceProperties(oInstrument) as TransceiverProperties;
            if (null != tp)
            {
                if (TxRxMode.TxOnly == tp.TxRxMode)
                    bBailOut = false;
            }
            return bBailOut;
        }
        #endregion

        #endregion
        #region ISchedulerTrace
        public virtual void SubscribeTo_SchedulerTrace(BaseSuperDelegate SchedulerTraceHandler, long nRate)
        {
            SchedulerTrace.SubscribeTo(SchedulerTraceHandler, nRate);
        }

        public virtual void UnSubscribeTo_SchedulerTrace(BaseSuperDelegate SchedulerTraceHandler)
        {
            SchedulerTrace.UnSubscribeTo(SchedulerTraceHandler);
        }
        #endregion

        #region IChannel_Helpers
        /// <summary>
        /// Fixed 20 ms regardless of channel or device.
        /// </summary>
        public TimeSpan GetReverbDelay()
        {
            return TimeSpan.FromMilliseconds(20);
        }

        /// <summary>
        /// Falls back to 1490 m/s only when the environmental manager is null; m_pTracker itself
        /// must be registered. NaN is passed for both range arguments.
        /// </summary>
        public double GetAverageSoundSpeed_m_sec()
        {
            double dSpeed_ms = 1490;

            IEnvironmentalManager pEnvManager = m_pTracker.EnvironmentalManagerInterface;
            if (null != pEnvManager)
            {
                dSpeed_ms = pEnvManager.GetAverageSVForRange(double.NaN, double.NaN);
            }

            return dSpeed_ms;
        }

        /// <summary>
        /// Stored in metres and read back through GetMaxRange_m by GetMaximumCommandWait and
        /// GetPrediction.
        /// </summary>
        public void RegisterMaxRange(uint nNewMaxRange_m)
        {
            m_MaximumRange = nNewMaxRange_m;
        }

        public double GetMaxRange_m()
        {
            return m_MaximumRange;
        }

        #endregion
        #region Reported State
        /// <summary>
        /// Defaults to 100 ms for a null or non-beacon device; a beacon's BlockingPeriod is read as
        /// milliseconds.
        /// </summary>
        public TimeSpan GetBlockingPeriod(DeviceUID deviceUID)
        {
            TimeSpan tsBlocking = TimeSpan.FromMilliseconds(100);
            if (deviceUID != null)
            {
                BeaconProperties oBeacon = GetDeviceProperties(deviceUID) as BeaconProperties;
                if (oBeacon != null)
                {
                    tsBlocking = TimeSpan.FromMilliseconds(oBeacon.BlockingPeriod);
                }
            }
            return tsBlocking;
        }

        /// <summary>
        /// TurnAroundTime is read as milliseconds: multiplying by 10,000 gives ticks, so 12.5
        /// becomes 125,000 ticks, which is 12.5 ms. Non-beacons and unknown devices give zero.
        /// </summary>
        public TimeSpan GetTat(DeviceUID pUID)
        {
            TimeSpan TAT = TimeSpan.FromSeconds(0);
            DeviceProperties oDP = GetDeviceProperties(pUID);
            if (oDP != null)
            {
                BeaconProperties oBeacon = oDP as BeaconProperties;
                if (oBeacon != null)
                {
                    TAT = TimeSpan.FromTicks((long)(oBeacon.TurnAroundTime * 1000 * 10));
                }
            }
            return TAT;
        }

        /// <summary>
        /// Function required to check on whether a tracking device is in covert mode or not.
        /// in covert mode, it doesnt respond to interrogates, thus is ignored.
        /// </summary>
        public bool GetCovertMode(DeviceUID pUID)
        {
            // False when the device is missing or is not an IBeacon.
            bool bIsCovert = false;
            IBeacon oDevice = GetDevice(pUID) as IBeacon;
            if (oDevice != null)
            {
                bIsCovert = oDevice.CovertMode;
            }
            return bIsCovert;
        }

        /// <summary>
        /// NaN when the device is unknown or is neither a beacon nor a transceiver.
        /// </summary>
        public double GetDetection_dB(DeviceUID pUID)
        {
            Double dDetection_dB = Double.NaN;
            DeviceProperties pDeviceProps = GetDeviceProperties(pUID);
            if (null != pDeviceProps)
            {
                if (pDeviceProps is BeaconProperties)
                    dDetection_dB = ((BeaconProperties)pDeviceProps).DetectionLevel;
                else if (pDeviceProps is TransceiverProperties)
                    dDetection_dB = ((TransceiverProperties)pDeviceProps).DetectionLevel;
            }
            return dDetection_dB;
        }

        public double GetValidation_dB(DeviceUID pUID)
        {
            Double dValidation = Double.NaN;
            DeviceProperties pDeviceProps = GetDeviceProperties(pUID);
            if (null != pDeviceProps)
            {
                if (pDeviceProps is BeaconProperties)
                    dValidation = ((BeaconProperties)pDeviceProps).DetectionLevel;
                else if (pDeviceProps is TransceiverProperties)
                    dValidation = ((TransceiverProperties)pDeviceProps).DetectionLevel;
            }
            return dValidation;
        }

        /// <summary>
        /// A virtual group beacon takes the transceiver power from its group interrogate data,
        /// falling back to full power. A beacon gives the power its transceiver should range it
        /// with, and a transceiver gives its implied responder ranging power.
        /// </summary>
        public Range_Power GetTxPower(DeviceUID pUID)
        {
            Range_Power nPower = Range_Power.Max;

            if (pUID is VirtualBeaconDeviceUID)
            {
                var GMI = m_pReferenceFrameManager.GetGroupModeInterrogateData(pUID as VirtualBeaconDeviceUID);
                if (GMI.HasValue)
                {
                    return GMI.Value.TransceiverRangePower;
                }
                return nPower; // Return default
            }

            DeviceProperties pDeviceProps = GetDeviceProperties(pUID);
            if (null != pDeviceProps)
            {
                if (pDeviceProps is BeaconProperties)
                {
                    nPower = ((BeaconProperties)pDeviceProps).TransceiverRangingPower;
                }
                else if (pDeviceProps is TransceiverProperties)
                {
                    nPower = ((TransceiverProperties)pDeviceProps).ImpliedResponderRangingPower;
                }
            }
            return nPower;
        }

        /// <summary>
        /// Follows the same three-way choice as GetTxPower but returns receive gain values, and 0
        /// when nothing is found.
        /// </summary>
        public int GetAttenuation(DeviceUID pUID)
        {
            int nPower = 0;

            if (pUID is VirtualBeaconDeviceUID)
            {
                var GMI = m_pReferenceFrameManager.GetGroupModeInterrogateData(pUID as VirtualBeaconDeviceUID);
                if (GMI.HasValue)
                {
                    return GMI.Value.TransceiverRxGain;
                }
                return nPower; // Return default
            }

            DeviceProperties pDeviceProps = GetDeviceProperties(pUID);
            if (null != pDeviceProps)
            {
                if (pDeviceProps is BeaconProperties)
                {
                    nPower = ((BeaconProperties)pDeviceProps).TransceiverGain;
                }
                else if (pDeviceProps is TransceiverProperties)
                {
                    nPower = ((TransceiverProperties)pDeviceProps).ImpliedResponderGain;
                }
            }
            return nPower;
        }


        /// <summary>
        /// Function to get the REPLY Frequency of the modems on the Vehicles.
        /// Only reads info from beacon properties.
        /// </summary>
        /// <param name="pTransponderUID"></param>
        /// <returns></returns>
        public IChannel GetReplyChannel(DeviceUID pTransponderUID)
        {
            // Null for unknown devices, for devices that are neither beacon nor transceiver, and
            // for virtual beacons without group data.
            IChannel oUsers = null;

            if (pTransponderUID is VirtualBeaconDeviceUID)
            {
                var GMI = m_pReferenceFrameManager.GetGroupModeInterrogateData(pTransponderUID as VirtualBeaconDeviceUID);
                if (GMI.HasValue)
                {
                    // Each group gets its own block of reply addresses: group 3 gives 10,000 + 300
                    // = 10,300, which the frequency chart maps to a channel.
                    int nBaseIndividualNodalReplyChannel = 10000;
                    return FrequencyChart.GetNodalUniqueReplyChannelForAddress(nBaseIndividualNodalReplyChannel + GMI.Value.GroupNumber * 100);
                }
                return oUsers; // Return default
            }

            DeviceProperties pDeviceProps = GetDeviceProperties(pTransponderUID);
            if (null != pDeviceProps)
            {
                BeaconProperties oBeacon = pDeviceProps as BeaconProperties;
                if (null != oBeacon)
                    oUsers = oBeacon.ReplyChannel;
                else
                {
                    var oTcvr = pDeviceProps as TransceiverProperties;
                    if (null != oTcvr)
                    {
                        oUsers = oTcvr.ImpliedResponderChannel;
                    }
                }
            }
            return oUsers;
        }

        /// <summary>
        /// Looks up the channel by the name of the device's responder communication port; returns
        /// null if the device or that port is missing.
        /// </summary>
        public IChannel GetResponderChannel(DeviceUID pTransponderUID)
        {
            IChannel u = null;
            IDevice pDevice = GetDevice(pTransponderUID);
            if (null != pDevice)
            {
                ICommunicationDevice icd = pDevice.GetCommsInterface(PortAllocation.Secondary);
                if (null != icd)
                {
                    u = FrequencyChart.GetResponderChannel(icd.GetName());
                }
            }
            return u;
        }
        /// <summary>
        /// Function to return the telemetry transceiver for
        /// this transponder, is used in the MUX Cycle,
        /// </summary>
        /// <param name="pTransponderUID"></param>
        /// <returns></returns>
        public DeviceUID GetBeaconsTelemetryTransceiver(DeviceUID pTransponderUID)
        {
            // Null unless the device is a beacon; otherwise the beacon's configured telemetry
            // transceiver UID.
            DeviceUID oDevice = null;
            DeviceProperties props = GetDeviceProperties(pTransponderUID);
            if (null != props)
            {
                BeaconProperties pDeviceProps = props as BeaconProperties;
                if (null != pDeviceProps)
                {
                    oDevice = pDeviceProps.TelemetryTranceiver;
                }
            }
            return oDevice;
        }

        /// <summary>
        /// Function to query DeviceManager/TransceiverProperties to check Tcvr vs Beacon for
        /// PingStack status.
        /// </summary>
        /// <param name="pTcvrUID"></param>
        /// <returns></returns>
        public bool IsTransceiver(DeviceUID pTcvrUID)
        {
            // Uses the private overload, so a transceiver in implied responder mode does not count
            // as a transceiver.
            bool bResult = false;
            DeviceProperties oProps = GetDeviceProperties(pTcvrUID);
            if (null != oProps)
            {
                bResult = IsTransceiver(oProps);
            }

            return bResult;
        }

        /// <summary>
        /// True only for beacons whose ResponderTrigger flag is set.
        /// </summary>
        public bool IsResponder(DeviceUID pTransponderUID)
        {
            bool bResult = false;
            DeviceProperties oProps = GetDeviceProperties(pTransponderUID);
            if (oProps != null)
            {
                BeaconProperties o = oProps as BeaconProperties;
                if (null != o)
                {
                    bResult = o.ResponderTrigger;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Virtual beacons use their group's interrogate channel, beacons their own interrogate
        /// channel, and transceivers their implied responder channel, looked up again through
        /// ImpliedResponderChannel.
        /// </summary>
        public IChannel GetInterrogateChannel(DeviceUID pTransponderUID)
        {
            IChannel oUsers = null;

            if (pTransponderUID is VirtualBeaconDeviceUID)
            {
                var GMI = m_pReferenceFrameManager.GetGroupModeInterrogateData(pTransponderUID as VirtualBeaconDeviceUID);
                if (GMI.HasValue)
                {
                    return FrequencyChart.GetNodalGroupInterrogateChannel( GMI.Value.GroupNumber );
                }
                return oUsers; // Return default
            }

            DeviceProperties pDeviceProps = GetDeviceProperties(pTransponderUID);
            if (null != pDeviceProps)
            {
                BeaconProperties oBeacon = pDeviceProps as BeaconProperties;
                if (null != oBeacon)
                    oUsers = oBeacon.InterrogateChannel;
                else if (pDeviceProps is TransceiverProperties)
                {
                    oUsers = ImpliedResponderChannel(pDeviceProps.DeviceUID);
                }
            }

            return oUsers;
        }

        /// <summary>
        /// Runs the batch through the filter manager, falling back to the input list when no filter
        /// manager is registered or prediction throws. It then checks each range observation twice:
        /// a stale one is invalidated when no minimum range can be computed, and any whose
        /// predicted travel time exceeds the two-way time at maximum range plus one second is
        /// invalidated.
        /// </summary>
        public List<IDataItem> GetPrediction(List<IDataItem> pRangeObsList)
        {
            var newObsList = pRangeObsList;

            try
            {
                var tStart = PCInstrumentTime.Now;
                if (m_pFilterManager != null)
                {
                    newObsList = m_pFilterManager.Predict(pRangeObsList);
                }
                var tDiff = PCInstrumentTime.Now - tStart;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "", 31021);
                newObsList = pRangeObsList;
            }

            foreach (var obs in newObsList)
            {
                var predObs = obs as IRangeObs;
                if (predObs != null)
                {
                    // Default to old prediction age
                    double dUpdaterate = 0;
                    // The node list ends with the target and the node before it is taken as the
                    // vehicle, so every range observation needs at least two nodes.
                    var vehicle = predObs.Nodes[predObs.Nodes.Count - 2].NodeID;
                    var vehicleRefFrame = m_pReferenceFrameManager.GetReferenceFrame(vehicle);
                    if (vehicleRefFrame != null && vehicleRefFrame.IsMobile())
                    {
                        dUpdaterate = vehicleRefFrame.GetUpdateRateSeconds();
                    }
                    else
                    {
                        // When the second-to-last node is not a mobile frame, the update rate
                        // comes from the target's top-level parent instead; if that frame is
                        // unknown the rate stays 0.
                        var target = predObs.Nodes[predObs.Nodes.Count - 1].NodeID;
                        var topTarget = m_pReferenceFrameManager.GetTopLevelParent(target);
                        var vehicleRefFrame2 = m_pReferenceFrameManager.GetReferenceFrame(topTarget);
                        if (vehicleRefFrame2 != null)
                        {
                            dUpdaterate = vehicleRefFrame2.GetUpdateRateSeconds();
                        }
                    }
                    // The allowed age is 2.5 update periods, raised to the configured floor: a 20
                    // s rate gives 50 s, and a 4 s rate gives 10 s, which the default floor raises
                    // to 30 s.
                    var oldPredictionAge = TimeSpan.FromSeconds(dUpdaterate * 2.5 );
                    if ( oldPredictionAge < m_oMaxPredictionAge) { oldPredictionAge = m_oMaxPredictionAge; };
                    // For maximum ranges of 8000 m or more the floor doubles, so with the default
                    // 30 s the 4 s example becomes 60 s.
                    if (this.GetMaxRange_m() >= 8000)
                    {
                       // It a large system, I think we need to crank these up a little bit.
                       if ( oldPredictionAge < (m_oMaxPredictionAge + m_oMaxPredictionAge) ) { oldPredictionAge = m_oMaxPredictionAge + m_oMaxPredictionAge; };
                    }

                    var dMinRange = this.GetMinRange_m(predObs);

                    // Very old measurements, due to instrument failure
                    var pcTime = TimeProvider.ConvertToPCInstrumentTime(predObs.TimeStamp);
                    // A stale observation is invalidated only when the minimum range is NaN; stale
                    // observations with a computable minimum range keep their travel time.
                    if (PCInstrumentTime.Now - pcTime > oldPredictionAge)
                    {
                        if (Double.IsNaN(dMinRange))
                        {
                            predObs.TravelTimeValid = false;
                            predObs.TravelTime = TimeSpan.Zero;
                        }
                    }

                    // Age prediction?
                    // 2 way travel time exceeds m_Filter.MaxRangeMetres/NominalSpeedMetresPerSec;
                    var pcCheckTime = TimeSpan.FromSeconds(GetMaxRange_m() / 1400.0f * 2.0f + 1.0f);
                    // With the default 2000 m maximum range the ceiling is 2000 / 1400 × 2 + 1,
                    // about 3.86 s; a predicted travel time above it is set to zero and marked
                    // invalid.
                    if (predObs.TravelTime > pcCheckTime)
                    {
                        predObs.TravelTimeValid = false;
                        predObs.TravelTime = TimeSpan.Zero;
                    }
                }
            }

            return newObsList;
        }

        /// <summary>
        /// Try to predict a position
        /// </summary>
        /// <param name="target">Transponder to predict</param>
        /// <returns></returns>
        public ILatLongObs PredictPositon(ReferenceFrameUID target)
        {
            // Predicts in the world frame and converts to latitude and longitude through the
            // tracker's geodesy manager. Any exception, including one from an unregistered
            // tracker, is swallowed and null is returned.
            ILatLongObs ret = null;
            try
            {
                var predPos = m_pFilterManager.Predict(target, WorldReferenceFrameUID.WorldUID);
                if (predPos != null)
                {
                    ret = m_pTracker.GeodesyManagerInterface.ConvertFromTrackerGeodesy(predPos);
                }
            }
            catch (Exception)
            {
            }

            return ret;
        }



        /// <summary>
        /// Exceptions are logged and null is returned; the filter manager hands back a lat/long
        /// observation directly, so no geodesy conversion follows.
        /// </summary>
        public ILatLongObs PredictPositonUsingSprintFilter(ReferenceFrameUID target)
        {
            ILatLongObs ret = null;
            try
            {
                ret = m_pFilterManager.PredictUsingSprintFilter(target);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return ret;
        }

        /// <summary>
        /// 30 ms by default unless settings override it.
        /// </summary>
        public TimeSpan GetRxWindow()
        {
            return TimeSpan.FromMilliseconds(m_nRxWindow);
        }

        public TimeSpan GetTxGap()
        {
            return TimeSpan.FromMilliseconds(10);
        }

        /// <summary>
        /// A null channel gives 8 ms; otherwise the channel's pulse length is used. HPR400
        /// interrogate channels get 30 ms added, so a 10 ms pulse becomes 40 ms, and SST and OBC
        /// interrogate channels use their MaxDuration instead. The checks run in order, so a later
        /// match replaces an earlier one.
        /// </summary>
        public TimeSpan GetPulseLength(IChannel pChannel)
        {
            TimeSpan PulseLength = TimeSpan.FromMilliseconds(8);
            if (pChannel != null)
            {
                PulseLength = TimeSpan.FromMilliseconds(pChannel.PulseLengthMs);

                // 30ms extra per pulse, for outboard tcvr
                if (pChannel is IHPR400InterrogateChannel)
                {
                    PulseLength = TimeSpan.FromMilliseconds(30) + TimeSpan.FromMilliseconds(pChannel.PulseLengthMs);
                }

                if (pChannel is SSTInterrogateChannel)
                {
                    PulseLength = ((SSTInterrogateChannel)pChannel).MaxDuration;
                }

                if (pChannel is OBCInterrogateChannel)
                {
                    PulseLength = ((OBCInterrogateChannel)pChannel).MaxDuration;
                }
            }
            return PulseLength;
        }

        /// <summary>
        /// Function to add a set of transmit pulses to an object, used in the creation
        /// of the transceiver and beacon Executes
        /// </summary>
        public bool AddTxPulsesToDevice(DeviceUID pDeviceUID, List<ITransmitPulse> TXPulseList, int nEventID, int nThreadID)
        {
            // A ranging device (transceiver) gets the pulses queued under the event and thread
            // IDs. A beacon instead takes the first pulse's delay as both its responder delay and
            // its trigger time, so the list must hold at least one pulse in that case. Any other
            // device that is not ranging still reports success.
            bool bResult = false;
            IDevice pDevice = GetDevice(pDeviceUID);
            IRanging pRangingDevice = null;
            if (pDevice != null)
            {
                pRangingDevice = pDevice as IRanging; // Find out if this a tranceiver
                if (null != pRangingDevice)
                {
                    // Carry out the Execute of the transceiver
                    bResult = pRangingDevice.AddTransmitPulse(nEventID, nThreadID, TXPulseList);
                }
                else
                {
                    // Might be a beacon? Fake transmit for sim
                    var beacon = pDevice as IBeacon;
                    if (null != beacon)
                    {
                        beacon.SetResponderDelay(TimeSpan.FromMilliseconds(TXPulseList[0].DelayTime), nEventID);
                        beacon.TransmitTriggerInformation(TimeSpan.FromMilliseconds(TXPulseList[0].DelayTime), nEventID);
                    }
                    bResult = true;
                }
            }
            if (!bResult)
                DebugWriteLine("scheduler.AddTxPulsesToDevice: Not working");

            return bResult;
        }

        /// <summary>
        /// Function to add a set of receive pulses to an object, used in the creation
        /// of the transceiver and beacon etc
        /// </summary>
        public bool AddRxPulsesToDevice(DeviceUID pDeviceUID, List<IReceivePulse> RXPulseList, int nEventID, int nThreadID)
        {
            // Only ranging devices accept receive pulses; for any other device, or an unknown one,
            // the result is false.
            bool bResult = false;
            IRanging pRangingDevice = null;
            IDevice pDevice = GetDevice(pDeviceUID);
            if (pDevice != null)
            {
                pRangingDevice = pDevice as IRanging; // Find out if this a tranceiver
                if (null != pRangingDevice)
                {
                    // Carry out the Execute of the transceiver
                    bResult = pRangingDevice.AddReceivePulse(nEventID, nThreadID, RXPulseList);
                }
            }
            if (!bResult)
                DebugWriteLine("scheduler.AddRxPulsesToDevice: Not working");

            return bResult;
        }

        /// <summary>
        /// Returns the two-way travel time at maximum range: 2000 m at 1500 m/s gives 2.67 s. The 6
        /// s default stays when the tracker, environmental manager, range or sound speed is missing
        /// or zero; an exception is logged and also leaves the default.
        /// </summary>
        public TimeSpan GetMaximumCommandWait()
        {
            TimeSpan oMaxWait = TimeSpan.FromSeconds(6.0);
            try
            {
                if (null != m_pTracker)
                {
                    IEnvironmentalManager pEnvManager = m_pTracker.EnvironmentalManagerInterface;
                    if (null != pEnvManager)
                    {
                        double dMax_m = GetMaxRange_m();
                        double dMeters_s = pEnvManager.GetAverageSVForRange(double.NaN, double.NaN);
                        if (dMax_m != 0.0f && dMeters_s != 0.0f)
                        {
                            oMaxWait = TimeSpan.FromSeconds(dMax_m / dMeters_s * 2.0);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e.Message);
            }
            return oMaxWait;
        }
        #endregion
        #region IScheduler Commands 

        /// <summary>
        /// Sleeps only when both times are real (neither MinValue nor MaxValue) and the gap to the
        /// start, less nScheduledTXDelay, exceeds nScheduledTXDelay. With a delay of 0 and a start
        /// 250 ms away it sleeps 250 ms. With a delay of 100 and a start 250 ms away it sleeps 150
        /// ms. With a delay of 100 and a start 180 ms away it does not sleep.
        /// </summary>
        public static void ExecuteTransmissionDelay(PCInstrumentTime qpcStartEventTime, PCInstrumentTime qpcTimeNow, int nScheduledTXDelay)
        {
            if (qpcStartEventTime != PCInstrumentTime.MinValue && qpcStartEventTime != PCInstrumentTime.MaxValue && qpcTimeNow != PCInstrumentTime.MinValue && qpcTimeNow != PCInstrumentTime.MaxValue)
            {
                long llDelay = (long)(qpcStartEventTime - qpcTimeNow).TotalMilliseconds - nScheduledTXDelay;
                long llWaitTime = Math.Max(nScheduledTXDelay, llDelay);
                if (llWaitTime > nScheduledTXDelay)
                {
                    Thread.Sleep((int)(llDelay));
                }

            }
        }

        /// <summary>
        /// Runs on its own thread: it finds a device that accepts manual commands, waits until the
        /// event's start time and then sends the command. A missing device is skipped, and
        /// exceptions at both levels are logged.
        /// </summary>
        private void SendCompattCommandThread(object oCompattCommandInfo)
        {
            try
            {
                CompattCommandInformation oInfo = oCompattCommandInfo as CompattCommandInformation;
                IManualCommand oManualCommand = null;
                IDevice pDevice = GetDevice(oInfo.UID);
                if (null != pDevice)
                {
                    oManualCommand = pDevice as IManualCommand;
                }

                if (null != oManualCommand)
                {
                    try
                    {
                        ExecuteTransmissionDelay(oInfo.Event.Start, PCInstrumentTime.Now, 0);
                        oManualCommand.SendCommand(oInfo.Command, oInfo.Event.Start, 30000);
                        oInfo.Event.Start = oInfo.Event.Start;
                    }
                    catch (Exception E)
                    {
                        WindowsEvent.Log(E, "", 31022);
                    }
                }
            }
            catch (Exception E)
            {
                WindowsEvent.Log(E);
            }

        }

        /// <summary>
        /// Returns as soon as the worker thread starts, so true means the command was handed off,
        /// not that it was sent or answered.
        /// </summary>
        public bool SendCompattCommand(CommandInterrogation oEvent, string sCommand, DeviceUID pDeviceUID)
        {
            bool bResult = false;
            try
            {
                Thread oSendCompattCommandThread = SimpleThread.Start(new ParameterizedThreadStart(SendCompattCommandThread), new CompattCommandInformation(oEvent, sCommand, pDeviceUID), false, "");
                bResult = true;
            }
            catch (Exception E)
            {
                WindowsEvent.Log(E);
            }

            return bResult;
        }

        /// <summary>
        /// PCInstrumentTime is a date time which is 100uS, these
        /// need to be rounded to 1mS: But theyre readonly, so we need a set of 
        /// helpers to convert 1!
        /// </summary>
        public static PCInstrumentTime RoundToMillisecond(PCInstrumentTime oTime)
        {
            // Integer division then multiplication truncates to a multiple of 10,000 ticks, so
            // 123,456,789 ticks becomes 123,450,000.
            long lDayTicks = oTime.Ticks;
            lDayTicks /= 10000;
            lDayTicks *= 10000;
            return new PCInstrumentTime(lDayTicks);
        }


        /// <summary>
        /// Function to send a command to a transponder/transceiver.
        /// </summary>
        public bool StartRangingCycle(ref PCInstrumentTime Start, int nEventID, int nThreadID, DeviceUID pDeviceUID, bool bIsTransmitter, ITimeConverter itp)
        {
            // A ranging device may move Start through its Execute, and the new value reaches the
            // caller through the ref parameter; a beacon's Execute result is ignored. The call
            // fails if the device is unknown or is neither kind, if Start ends as MinValue, or if
            // anything throws.
            bool bResult = false;
            IRanging pRangingDevice = null;
            IDevice pDevice = GetDevice(pDeviceUID);
            if (null != pDevice)
            {
                try
                {
                    // Is it a Transceiver (is there a better way to work this out?), take the Send
                    // Implementation from the Transceiver IRanging interface.
                    pRangingDevice = pDevice as IRanging; // Find out if this a tranceiver
                    if (null != pRangingDevice)
                    {
                        // Carry out the Execute of the transceiver
                        Start = pRangingDevice.Execute(Start, /*Offset*/0, nEventID, nThreadID, bIsTransmitter, itp);
                        bResult = true;
                    }
                    else
                    {
                        IBeacon pBeacon = pDevice as IBeacon;
                        // Its a beacon transponder 
                        if (null != pBeacon)
                        {
                            bool bBeacon = pBeacon.Execute(Start, nEventID, itp);
                            bResult = true;
                        }
                    }
                    // The check runs after both branches, but only the ranging branch can change
                    // Start, so a beacon fails here only if it was given MinValue.
                    if (Start == PCInstrumentTime.MinValue)
                    {
                        bResult = false;
                    }
                }
                catch (System.Exception e)
                {
                    WindowsEvent.Log(e, "", 31023);
                    bResult = false;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Virtual beacons use their group's update rate. Otherwise the method first finds the
        /// fastest rate among lists holding a transceiver and stores it in VehicleUpdateRate. It
        /// then takes the first list holding the device: vehicle frames use the list rate, mobile
        /// lists (or no transceiver list found) use the device's own rate, and others use the
        /// shared rate. It returns 2 s when the device is in no list.
        /// </summary>
        public TimeSpan GetTpdrsUpdateRate(DeviceUID pTpdrUID)
        {
            TimeSpan tResult = TimeSpan.FromSeconds(2.0);
            double dVehicleUpdateRate = double.MaxValue;

            if (pTpdrUID is VirtualBeaconDeviceUID)
            {
                var GMI = m_pReferenceFrameManager.GetGroupModeInterrogateData(pTpdrUID);
                if (GMI.HasValue)
                {
                    return TimeSpan.FromSeconds(GMI.Value.UpdateRateSeconds);
                }
                return tResult;
            }

            using (m_DeviceListListLock.EnterRead())
            {
                foreach (var oDeviceReference in m_DeviceListList)
                {
                    if (null != oDeviceReference)
                    {
                        foreach (var oDeviceElement in oDeviceReference.Devices)
                        {
                            if (oDeviceElement.UID is TransceiverDeviceUID)
                            {
                                // Each list offers its VehicleUpdateRateSeconds once a transceiver
                                // is found in it, and the smallest value across all lists is kept.
                                if (oDeviceReference.VehicleUpdateRateSeconds < dVehicleUpdateRate)
                                {
                                    dVehicleUpdateRate = oDeviceReference.VehicleUpdateRateSeconds;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Moving this here so don't hold lock on m_DeviceListList.
            if (Math.Abs(VehicleUpdateRate - dVehicleUpdateRate) > double.Epsilon * 10)
                VehicleUpdateRate = dVehicleUpdateRate;
            using (m_DeviceListListLock.EnterRead())
            {
                foreach (var oDeviceReference in m_DeviceListList)
                {
                    bool bFound = false;        // Nested loop exit
                    if (null != oDeviceReference)
                    {
                        foreach (var oDeviceElement in oDeviceReference.Devices)
                        {
                            // Compares UID values rather than using ==, unlike most lookups in
                            // this class.
                            if (null != oDeviceElement && null != oDeviceElement.UID && oDeviceElement.UID.Value == pTpdrUID.Value)
                            {
                                double dUpdateRate = 30.0f;
                                if (oDeviceReference.ReferenceFrameUID is VehicleReferenceFrameUID)
                                {
                                    dUpdateRate = oDeviceReference.VehicleUpdateRateSeconds;
                                }
                                else if (oDeviceReference.Mobile || VehicleUpdateRate == double.MaxValue) // Second option means there are no transceivers enabled for tracking
                                {
                                    dUpdateRate = oDeviceElement.UpdateRateSeconds;
                                }
                                else
                                {
                                    dUpdateRate = VehicleUpdateRate;
                                }

                                // With time sync on, the rate is snapped down to whole sync
                                // windows plus half a second. A 7 s rate with a 5 s window gives
                                // ceil(1.4) = 2, less 1 = 1 window, so 5.5 s; a 3 s rate gives 0
                                // windows, so 0.5 s.
                                if (IsTimeSynchronised)
                                {
                                    // Adjust to the nearest time sync window
                                    double dSeconds = Math.Ceiling(dUpdateRate / TimeSyncWindowSeconds);
                                    dSeconds -= 1;
                                    if (dSeconds < 0) dSeconds = 0;
                                    tResult = TimeSpan.FromSeconds((dSeconds) * TimeSyncWindowSeconds + 0.5f);
                                }
                                else
                                {
                                    tResult = TimeSpan.FromSeconds(dUpdateRate);
                                }
                                bFound = true;
                                break;
                            }
                        }
                        if (bFound)
                            break;
                    }
                }
            }

            return tResult;
        }

        /// <summary>
        /// Turns each range observation into one archive event. The event type says whether the
        /// observation is direct (first and last nodes match) or indirect, and whether its travel
        /// time is valid. The parameters are the node names, the travel time in milliseconds and,
        /// for USBL observations with a positive travel time, Jx, Jy and their validity flag.
        /// </summary>
        private void OutputObservationsToArchiveDumpEtc(List<IDataItem> observations, bool bComplete)
        {
            foreach (var obs in observations)
            {
                if (obs is IRangeObs)
                {
                    IRangeObs obsR = (IRangeObs)obs;

                    // Output Observation Autodump.
                    SysIntEventsEnum eEvent = SysIntEventsEnum.eInvalidUnknownRange;

                    var theList = new List<string>();
                    // If either end node ID is null, the event stays eInvalidUnknownRange.
                    if (obsR.Nodes[0].NodeID != null)
                    {
                        if (obsR.Nodes[obsR.Nodes.Count - 1].NodeID != null)
                        {
                            if (obsR.Nodes[0].NodeID.Value == obsR.Nodes[obsR.Nodes.Count - 1].NodeID.Value)
                            {   // Second is the source
                                if (obsR.TravelTimeValid)
                                    eEvent = SysIntEventsEnum.eValidDirectRange;
                                else
                                    eEvent = SysIntEventsEnum.eInvalidDirectRange;
                            }
                            else
                            {
                                if (obsR.TravelTimeValid)
                                    eEvent = SysIntEventsEnum.eValidIndirectRange;
                                else
                                    eEvent = SysIntEventsEnum.eInvalidIndirectRange;
                            }

                        }
                    }

                    bool bFirst = true;
                    string sConcatBaseLines = "";
                    foreach (var node in obsR.Nodes)
                    {
                        if (bFirst)
                        {
                            bFirst = false;
                        }
                        else
                        {
                            sConcatBaseLines += ", ";
                        }

                        // Colons in device names become tildes. Nodes A, B, A give the text "A, B,
                        // A" and, since the first and last nodes match, a direct-range event.
                        string sID = GetDeviceName(node.NodeID);
                        sConcatBaseLines += sID.Replace(":", "~");
                    }
                    theList.Add(sConcatBaseLines);
                    // The invariant culture keeps a decimal point in the archived numbers whatever
                    // the machine's locale.
                    theList.Add(obsR.TravelTime.TotalMilliseconds.ToString(System.Globalization.CultureInfo.InvariantCulture));

                    var usblObs = obs as IUSBLRangeObs;
                    if (usblObs != null && obsR.TravelTime.TotalMilliseconds > 0)
                    {
                        theList.Add(usblObs.Jx.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        theList.Add(usblObs.Jy.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        if (usblObs.USBLVector.JxJyValid)
                        {
                            theList.Add("True");
                        }
                        else
                        {
                            theList.Add("False");
                        }
                    }
                    else
                    {
                        // The placeholders keep the parameter count at five whether or not USBL
                        // data is present.
                        theList.Add("invalid");
                        theList.Add("invalid");
                        theList.Add("Undefined");
                    }

                    RaiseEvent(null, null, null, eEvent, theList);
                }
            }
        }

        /// <summary>
        /// Publishes only USBL observations whose target frame reports Calibrated. With three nodes
        /// the target is the middle node, with two nodes it is the last, and any other node count
        /// is skipped. Nothing is published while no tracker is registered.
        /// </summary>
        private void OutputObservationsToINS(List<IDataItem> observations)
        {
            List<IINS> oINSList = GetINSSystems();

            if (null != m_pTracker)
            {
                foreach (var oINS in oINSList)
                {
                    var calibrationObsList = new List<IDataItem>();
                    foreach (var obs in observations)
                    {
                        var usblObs = obs as IUSBLRangeObs;
                        if (usblObs != null)
                        {
                            IReferenceFrame target = null;
                            if (usblObs.Nodes.Count == 3)
                                target = m_pReferenceFrameManager.GetReferenceFrame(usblObs.Nodes[usblObs.Nodes.Count - 2].NodeID);
                            else if (usblObs.Nodes.Count == 2)
                                target = m_pReferenceFrameManager.GetReferenceFrame(usblObs.Nodes[usblObs.Nodes.Count - 1].NodeID);

                            if (target != null && target.GetBeaconCalibrationState() == BeaconCalibrationState.Calibrated)
                                calibrationObsList.Add(usblObs);
                        }
                    }
                    oINS.PublishAcousticObservations(calibrationObsList);
                }
            }
        }

        /// <summary>
        /// Function to push a range observation into the Tracker. We need to ensure that ALL
        /// the Tracker has processed the ranges before we continue on. This prevents, the next 
        /// cycle arriving back into the tracker and any thread contention for the filters.
        /// </summary>
        public void OutputObservationsToTracker(List<IDataItem> pObservations, bool bComplete)
        {
            // The archive events go out before the tracker sees the batch, so they are raised even
            // when the tracker is unregistered or throws.
            OutputObservationsToArchiveDumpEtc(pObservations, bComplete);

            DebugMarkLastReactionReceived(true, "OutputObservationsToTracker");
            try
            {
                if ( (null != m_pTracker) && null != m_pTracker.ObservationManagerInterface)
                {
                    m_pTracker.ObservationManagerInterface.NewObservationHandler(pObservations);

                    // Only a completed cycle triggers processing. The call blocks until any
                    // earlier RunTracker has set the event, then finishes the cycle on a new
                    // thread and goes on to the INS without waiting for that thread.
                    if (bComplete)
                    {
                        lock (m_oClockLock)
                        {
                            bool bTrackerNotBusy = m_TrackerIsNotBusy.WaitOne(); // YAWN
                            m_TrackerIsNotBusy.Reset();
                        }
                        Thread oPauseTracker = SimpleThread.Start(new ParameterizedThreadStart(RunTracker), true, true, "");

                    }

                    OutputObservationsToINS(pObservations);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "", 31024);
            }
            DebugMarkLastReactionReceived(false, "OutputObservationsToTracker");
        }

        /// <summary>
        /// Resets the not-busy event, asks the observation manager to finish the cycle, and always
        /// sets the event again in finally, so a failure cannot leave later cycles blocked.
        /// </summary>
        private void RunTracker(object oData)
        {
            try
            {
                bool relstop = m_TrackerIsNotBusy.Reset();
                m_pTracker.ObservationManagerInterface.CycleCompleted(null); // Effectively process all observations
                return;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 31025);
                DebugWriteLine(ex.Message);
            }
            finally
            {
                bool relstop = m_TrackerIsNotBusy.Set();
            }
        }
        #endregion
        #region IPCSoft_Helpers
        /// <summary>
        /// Function to Lock a device (transceiver?) to prevent its usage by the Client57 interface.
        /// This is not required now we have moved to a full solutions mode on a single PC.
        /// </summary>
        public bool LockDeviceManager(bool bLock, List<AcousticInstrument> AcousticInstruments)
        {
            // Returns true without acting on bLock or the instrument list.
            return true;
        }


        /// <summary>
        /// Function to Lock a device (transceiver?) to prevent its usage by the Client57 interface.
        /// This is not required now we have moved to a full solutions mode on a single PC.
        /// </summary>
        public bool LockDeviceManager(bool bLock, DeviceUID oTcvrUID)
        {
            return true;
        }


        /// <summary>
        // This is the C2K interface support thread maintenance tasks. Is a public function
        // as it needs to be called from the subsystem level on periodic interrogates.
        /// </summary>
        public void RunMaintenance()
        {
            // Acts at most once every 30 seconds. When a trace log is open and has grown past
            // 10,000,000 bytes, it closes the listener and file, advances the suffix through 0 to
            // 4 and opens the next file; from suffix 4 it wraps to 0 and overwrites
            // SysInt_log0.csv.
            PCInstrumentTime tNow = PCInstrumentTime.Now;
            TimeSpan oSpan = tNow - m_LastMaintainanceCycle;
            if (oSpan > TimeSpan.FromSeconds(30.0f))
            {
                m_LastMaintainanceCycle = tNow;

                if (null != m_SchedulerTraceLog)
                {
                    if (m_SchedulerTraceLog.Length > 10000000)
                    {
                        m_SchedulerListener.Close();
                        m_SchedulerTraceLog.Close();

                        m_nLogfileSuffix++;
                        if (m_nLogfileSuffix == 5)
                            m_nLogfileSuffix = 0;
                        StartNewLogFile();
                    }
                }
            }
        }

        /// <summary>
        /// FileMode.Create truncates any existing file of that name, and the relative name puts it
        /// in the process's current directory. The listener joins the global Trace listeners, so
        /// all Trace output in the process is written to it. Errors are logged, and the fields keep
        /// their earlier values.
        /// </summary>
        public void StartNewLogFile()
        {
            try
            {
                m_SchedulerTraceLog = new FileStream("SysInt_log" + m_nLogfileSuffix.ToString() + ".csv", FileMode.Create);
                m_SchedulerListener = new TextWriterTraceListener(m_SchedulerTraceLog);
                if (null != m_SchedulerListener)
                {
                    int imp = Trace.Listeners.Add(m_SchedulerListener);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        #endregion
        #region PPM

        /// <summary>
        /// PPM Data. 
        /// </summary>
        public List<IChannel> GetPPMChannels(DeviceUID pTransponderUID)
        {
            // Only PPM32 and PPMFast reply types produce channels, derived from the beacon's reply
            // channel; other beacons and non-beacons give an empty list.
            System.Collections.Generic.List<IChannel> PPMChannels = new System.Collections.Generic.List<IChannel>();
            DeviceProperties pBeacon = GetDeviceProperties(pTransponderUID);
            if (null != pBeacon)
            {
                BeaconProperties pDevice = pBeacon as BeaconProperties;
                if (null != pDevice)
                {
                    if (pDevice.DataReplyType == CompattDataReplyType.PPM32Data)
                    {
                        PPMChannels = FrequencyChart.GetPulsePositionDataChannelsForChannel(PulsePositionDataType.PPM32Data, pDevice.ReplyChannel);
                    }
                    else if (pDevice.DataReplyType == CompattDataReplyType.PPMFastData)
                    {
                        PPMChannels =  FrequencyChart.GetPulsePositionDataChannelsForChannel(PulsePositionDataType.PPMFastData, pDevice.ReplyChannel);
                    }
                }
            }
            return PPMChannels;
        }

        /// <summary>
        /// Function to return an array of times when the ppm data will be reported to the scheduler for
        /// each PPM PulseChannel
        /// </summary>
        public List<TimeSpan> PredictPPMReplies(DeviceUID pTransponderUID)
        {
            // A non-beacon yields an empty list. If the beacon's prediction fails, or any
            // predicted time is zero or negative, every entry is set to zero but the count is
            // kept, so callers still get one slot per PPM channel.
            System.Collections.Generic.List<TimeSpan> PPMTimeArray = new System.Collections.Generic.List<TimeSpan>();

            bool bPredictStatus = true;
            IBeacon PPMBeacon = GetDevice(pTransponderUID) as IBeacon;
            if (PPMBeacon != null)
            {
                bPredictStatus = PPMBeacon.PredictPPMData(PPMTimeArray);
            }

            foreach (TimeSpan ts in PPMTimeArray)
            {
                if (ts <= TimeSpan.Zero) // "<=" so 0 time span times don't deliberately fail as then ArgumentCounts get mismatched i think.
                    bPredictStatus = false;
            }


            if (bPredictStatus == false)
            {
                //Reset the PPM array
                for (int k = 0; k < PPMTimeArray.Count; k++)
                {
                    PPMTimeArray[k] = TimeSpan.Zero;
                }
            }

            return PPMTimeArray;
        }

        /// <summary>
        /// Covers all four PPM reply types: 8, 16, 32 and Fast.
        /// </summary>
        public bool IsPPMBeacon(DeviceUID pTransponderUID)
        {
            bool bResult = false;
            if (GetDeviceProperties(pTransponderUID) is BeaconProperties oBeacon)
            {
                CompattDataReplyType eDataType = oBeacon.DataReplyType;
                if (eDataType == CompattDataReplyType.PPM8Data || eDataType == CompattDataReplyType.PPM16Data ||
                    eDataType == CompattDataReplyType.PPM32Data || eDataType == CompattDataReplyType.PPMFastData)
                {
                    bResult = true;
                }
            }
            return bResult;
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Records the new latency of a responder whose ResponderLatency property changed.
        /// AddOrUpdate inserts on the first report and overwrites on later ones, and each event
        /// sits in its own try, so one bad entry does not stop the rest.
        /// </summary>
        public void DevicePropertyUpdatedHandler(object sender, IList<System.EventArgs> eaList)
        {
            foreach (var ea in eaList)
            {

                try
                {
                    var eventArgs = ea as DevicePropertyUpdateEventArgs;
                    if (eventArgs != null)
                    {
                        if (IsResponder(eventArgs.UpdatedDeviceUID))
                        {
                            var pBeaconUpdatedProps = eventArgs.UpdatedDeviceProperties as BeaconProperties;
                            if (null != pBeaconUpdatedProps && pBeaconUpdatedProps.ArePropertiesModified(BeaconPropertyModified.ResponderLatency))
                            {
                                var dNewLatency = m_MUXDelay.AddOrUpdate( eventArgs.UpdatedDeviceUID, 
                                                                            pBeaconUpdatedProps.ResponderLatency,
                                                                            (oUID, olditem) => pBeaconUpdatedProps.ResponderLatency);
                            }
                        }
                    }
                }
                catch( Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        /// <summary>
        /// Drops the removed device's latency so it no longer counts toward the maximum MUX delay;
        /// a device with no entry is ignored.
        /// </summary>
        public void DeviceInstanceRemovedHandler(object sender, IList<System.EventArgs> eaList)
        {
            foreach (var ea in eaList)
            {

                try
                {
                    var eventArgs = ea as DeviceInstanceRemovedEventArgs;
                    if (eventArgs != null)
                    {
                        if (m_MUXDelay.Count > 0 )
                        {
                            double dOut = 0.0;
                            bool bRemoved = m_MUXDelay.TryRemove(eventArgs.UID, out dOut);
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        /// <summary>
        /// Latencies are read as milliseconds, so entries of 12.0 and 30.5 give 30.5 ms; an empty
        /// map gives zero.
        /// </summary>
        public TimeSpan GetMaximumMUXDelay()
        {
            double dMaxViaLINQ = 0;
            if (m_MUXDelay.Count > 0)
            {
                dMaxViaLINQ = m_MUXDelay.Values.Max();
            }
            return TimeSpan.FromMilliseconds(dMaxViaLINQ);
        }
        #endregion

        #region Clashing beacons alarm

        /// <summary>
        /// Keyed by channel. Each entry holds the clashing device set, the time the clash was last
        /// reported and the UID of the alarm raised for it.
        /// </summary>
        readonly Dictionary<IChannel, ClashingBeaconAlarmInfo> m_ClashingBeaconAlarmInfo = new Dictionary<IChannel, ClashingBeaconAlarmInfo>();

        /// <summary>
        /// Mutable record for one channel: Devices and AlarmUID change when the set of clashing
        /// beacons changes, and TimeRaised is refreshed on every report.
        /// </summary>
        class ClashingBeaconAlarmInfo
        {
            #region Properties

            HashSet<DeviceUID> devices;
            public HashSet<DeviceUID> Devices { get { return devices; } set { devices = value; } }

            PCInstrumentTime timeRaised;
            public PCInstrumentTime TimeRaised { get { return timeRaised; } set { timeRaised = value; } }

            DataObjectUID alarmUID;
            public DataObjectUID AlarmUID { get { return alarmUID; } set { alarmUID = value; } }

            #endregion Properties

            public ClashingBeaconAlarmInfo(HashSet<DeviceUID> devices, PCInstrumentTime timeRaised)
            {
                Devices = devices;
                TimeRaised = timeRaised;
            }
        }

        /// <summary>
        /// For each reported channel, an existing alarm is refreshed while beacons still clash,
        /// re-raised if the set differs, or cleared and dropped if the set is empty. A new
        /// non-empty channel raises a fresh alarm. Channels missing from the input are not
        /// refreshed and age out in UpdateClashingBeaconAlarmsInfo, which runs last.
        /// </summary>
        public void UpdateClashingBeaconsAlarms(Dictionary<IChannel, HashSet<DeviceUID>> clashingBeacons)
        {
            var timeNow = PCInstrumentTime.Now;

            foreach (var kvPair in clashingBeacons)
            {
                var chan = kvPair.Key;
                ClashingBeaconAlarmInfo info;

                if (m_ClashingBeaconAlarmInfo.TryGetValue(chan, out info))
                {
                    // We we already have an alarm for the channel

                    if (kvPair.Value.Count > 0)
                    {
                        // we still have us some clashing beacons (on that channel)
                        info.TimeRaised = timeNow;

                        // SetEquals ignores order, so the same beacons reported in a different
                        // order keep the existing alarm.
                        if (!kvPair.Value.SetEquals(info.Devices))
                        {
                            // The channel has other/different beacons... So have to re-raise, due to the
                            // way the alarm message is composed (eg Device1, Device2 and Device3...)

                            ClearAlarm(info.AlarmUID, null, eSchedulerAlarms.CIS_REPLIES_TOO_CLOSE);

                            info.AlarmUID = null;

                            info.Devices = kvPair.Value;
                            RaiseClashingBeaconsAlarm(chan, info);
                        }
                    }
                    else
                    {
                        ClearAlarm(info.AlarmUID, null, eSchedulerAlarms.CIS_REPLIES_TOO_CLOSE);

                        info.AlarmUID = null;

                        m_ClashingBeaconAlarmInfo.Remove(chan);

                        continue;
                    }
                }
                else if (kvPair.Value.Count > 0)
                {
                    // A new alarm is called for

                    info = new ClashingBeaconAlarmInfo(kvPair.Value, timeNow);
                    m_ClashingBeaconAlarmInfo.Add(chan, info);

                    RaiseClashingBeaconsAlarm(chan, info);
                }
            }

            UpdateClashingBeaconAlarmsInfo();
        }

        /// <summary>
        /// True only when both devices are in the current clashing set for that channel.
        /// </summary>
        public bool CISAlarmActive(IChannel iChannel, DeviceUID d1, DeviceUID d2)
        {
            bool bActive = false;
            ClashingBeaconAlarmInfo info;
            if (m_ClashingBeaconAlarmInfo.TryGetValue(iChannel, out info))
            {
                if (info.Devices.Contains(d1) && info.Devices.Contains(d2))
                {
                    bActive = true;
                }
            }
            return bActive;
        }

        /// <summary>
        /// Clears and removes any channel whose last report is older than 2.5 times the slowest
        /// update rate among its devices; rates of 2 s and 4 s give 10 s. Keys are collected first
        /// and removed afterwards, because the dictionary cannot change while it is being
        /// enumerated.
        /// </summary>
        void UpdateClashingBeaconAlarmsInfo()
        {
            var timeNow = PCInstrumentTime.Now;

            var pruneList = new List<IChannel>();

            foreach (var kvPair in m_ClashingBeaconAlarmInfo)
            {
                var maxDevicesUpdateRate = TimeSpan.Zero;

                foreach (var deviceUID in kvPair.Value.Devices)
                {
                    var updateRate = GetTpdrsUpdateRate(deviceUID);

                    if (updateRate > maxDevicesUpdateRate)
                    {
                        maxDevicesUpdateRate = updateRate;
                    }
                }

                maxDevicesUpdateRate = TimeSpan.FromTicks((long)(maxDevicesUpdateRate.Ticks * 2.5));

                if (timeNow - kvPair.Value.TimeRaised > maxDevicesUpdateRate)
                {
                    ClearAlarm(kvPair.Value.AlarmUID, null, eSchedulerAlarms.CIS_REPLIES_TOO_CLOSE);

                    kvPair.Value.AlarmUID = null;

                    pruneList.Add(kvPair.Key);
                }
            }

            foreach (var chan in pruneList)
            {
                m_ClashingBeaconAlarmInfo.Remove(chan);
            }
        }

        /// <summary>
        /// Joins the device names as ", name" and drops the first two characters, so three beacons
        /// give "A, B, C"; callers pass only non-empty sets. The names fill the first two alarm
        /// parameters and the proximity limit the third. The returned UID, null without an alarm
        /// manager, is kept so the alarm can be cleared later.
        /// </summary>
        void RaiseClashingBeaconsAlarm(IChannel chan, ClashingBeaconAlarmInfo info)
        {
            string devicesNames = "";

            foreach (var deviceUID in info.Devices)
            {
                devicesNames += ", " + GetDeviceName(deviceUID);
            }

            devicesNames = devicesNames.Substring(2);

            var pValues = new List<string>();
            pValues.Add(devicesNames);
            pValues.Add(devicesNames);
            pValues.Add(LimitForAlarmForCISReplyProximityMs.ToString());

            var sourceUID = new PhysicalObjectUID(GetType().ToString().GetHashCode());

            var alarmUID = RaiseAlarm(sourceUID, null, null, eSeverity.Warning, eSchedulerAlarms.CIS_REPLIES_TOO_CLOSE, pValues);

            info.AlarmUID = alarmUID;
        }
        #endregion Clashing beacons alarm

        #region GUI state of tracker
        /// <summary>
        /// Non-null while the mixed-mode alarm is raised, so that alarm is raised once and cleared
        /// once.
        /// </summary>
        DataObjectUID m_telemetryAndStandardRangingAlarm = null;

        /// <summary>
        /// Telemetry mode wins outright when the product supports it and a transceiver carries a
        /// desired SMS global payload. Otherwise each tracked transponder is classed as standard
        /// SMS (tracking enabled) or not, and one that is not an IBeacon lands in the second group.
        /// A mix raises a serious alarm once and keeps the previous mode; an unmixed result updates
        /// the mode and clears that alarm.
        /// </summary>
        public InterrogationMode GetInterrogationMode()
        {
            bool stdTracking = false;

            bool usingTelemetry = false;

            var TransponderList = GetMobileAndRefTransponders(true);

            // If we have a telemetry tranceiver active, we are in telemetry interrogation mode
            var tcvrs = m_pDeviceManager?.GetDeviceListByType<ITransceiver>();
            if (ProductSettings.SupportsTelemetryTracking && tcvrs?.FirstOrDefault(t => t.GetDesiredSettings()?.SmsGlobalPayload != String.Empty) != null)
            {
                return InterrogationMode.Telemetry;
            }

            // Check for xpdrs in standard SMS mode, if we have one, we are in standard mode.
            foreach (var oDevice in TransponderList)
            {
                var pTpdr = GetDevice(oDevice) as IBeacon;
                if (pTpdr != null && pTpdr.GetCurrentSettings().SmsTrackingEnabled)
                {
                    stdTracking = true;
                }
                else
                {
                    // If we have a xpdr in telemetry mode, we are in telemetry interrogation mode
                    usingTelemetry = true;
                }
            }

            if (usingTelemetry && stdTracking)
            {
                // ComponentUID comes from RegisterAlarmMgr and must be non-null by this point.
                var sourceUID = new PhysicalObjectUID(ComponentUID.Value);

                string message = "Standard SMS";
                // The alarm text names the mode opposite to the one currently stored.
                if (m_InterrogationMode == InterrogationMode.NonTelemetry)
                {
                    message = "Telemetry";
                }

                if (m_telemetryAndStandardRangingAlarm == null)
                {
                    List<string> pValues = new List<string>() { message, message };
                    m_telemetryAndStandardRangingAlarm = RaiseAlarm(sourceUID, null, null, eSeverity.High, eSchedulerAlarms.TELEMETRY_AND_STANDARD_RANGING, pValues);
                }
            }
            else
            {
                if (stdTracking)
                    m_InterrogationMode = InterrogationMode.Telemetry;
                else if (usingTelemetry)
                    m_InterrogationMode = InterrogationMode.NonTelemetry;

                if (m_telemetryAndStandardRangingAlarm != null)
                {
                    var sourceUID = new PhysicalObjectUID(ComponentUID.Value);
                    ClearAlarm(m_telemetryAndStandardRangingAlarm, sourceUID, eSchedulerAlarms.TELEMETRY_AND_STANDARD_RANGING);
                    m_telemetryAndStandardRangingAlarm = null;
                }
            }

            return m_InterrogationMode;
        }

        #endregion GUI state of tracker

        #region Methods

        private int m_nNumberOfReceivers6G = 10;

        // LBL Chirp receivers - is worst in case: when we have multiple vehicles with multiple tranceiver arrays.
        //                       typically say 12 devices per array, LBL chirp = 12 devices on this transceiver, times
        //                       the number of vehicles you have.
        public int GetNumberOfReceivers(DeviceUID pReceiverUID, bool bCanPredictRanges)
        {
            // 6G devices use the configured count, 10 by default. Other devices use 10 when ranges
            // can be predicted; otherwise they use 6 if the transceiver is stored as using LBL
            // mode, or 1 if not.
            int nResult = 10; //T he magic 10. of the original code
            if (Is6GDevice(pReceiverUID))
            {
                // 6G now has groupmode tracking, hence the standard used number of receivers is 10
                // There are two reasons for changing this number: 1) the group mode supports 8 groups, 
                // that is if the array is spanning more than 8 groups we should consider increase the number
                // of receivers. 2) Larger systems might include two channels HPTs and we might want to increase
                // the number
                nResult = m_nNumberOfReceivers6G;
            }
            else if (!bCanPredictRanges)
            {
                if (GetUsingLBLMode(pReceiverUID))
                {
                    nResult = 6;
                }
                else
                {
                    nResult = 1;
                }
            }

            return nResult;
        }

        #endregion

        #region IS_ISchedulerEventRaiser_Implementation
        /// <summary>
        /// Both overloads do nothing until RegisterEventMgr has supplied an event manager.
        /// </summary>
        public void RaiseEvent(Event oEvent)
        {
            if (null != m_oEventManager)
            {
                m_oEventManager.RaiseEvent(oEvent);
            }
        }
        
        /// <summary>
        /// Adds this component's UID and converts the event enum to its integer ID before
        /// forwarding.
        /// </summary>
        public void RaiseEvent(PhysicalObjectUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, SysIntEventsEnum EventID, List<string> Params)
        {
            if (null != m_oEventManager)
            {
                m_oEventManager.RaiseEvent(SrcUID, ParentUID, AssocUID, m_oAlarmMgrSchedulerComponentUID, (int) EventID, Params);
            }
        }
        #endregion

        #region IS_ISchedulerAlarmRaiser_Implementation
        /// <summary>
        /// Function to Re-Activate an Alarm.
        /// </summary>
        public bool ReActivateAlarm(DataObjectUID duid, eSchedulerAlarms eAlarmType, List<string> param)
        {
            return m_oAlarmManager.ReActivateAlarm(m_oAlarmMgrSchedulerComponentUID, duid, null, (int)eAlarmType, param);
        }

        /// <summary>
        /// Function to raise an alarm and return its UID
        /// </summary>
        public DataObjectUID RaiseAlarm(PhysicalObjectUID SourceUID, ReferenceFrameUID OriginatorUID, DataObjectUID Category, eSeverity Severity, eSchedulerAlarms AlarmTypeID, List<string> Params)
        {
            // Returns null when either the alarm manager or the component UID is missing, and
            // callers store that null as their alarm handle.
            DataObjectUID pUID = null;
            if (null != m_oAlarmManager)
            {
                if (null != m_oAlarmMgrSchedulerComponentUID)
                {
                    pUID = m_oAlarmManager.RaiseAlarm(m_oAlarmMgrSchedulerComponentUID, SourceUID, OriginatorUID, Category, Severity, (int)AlarmTypeID, Params);
                }
            }
            return pUID;
        }

        /// <summary>
        /// Function to clear an alarm
        /// </summary>
        public void ClearAlarm(DataObjectUID AlarmUID, PhysicalObjectUID SourceUID, eSchedulerAlarms AlarmTypeID)
        {
            // Skipped silently under the same conditions as RaiseAlarm.
            if (null != m_oAlarmManager)
            {
                if (null != m_oAlarmMgrSchedulerComponentUID)
                {
                    m_oAlarmManager.ClearAlarm(m_oAlarmMgrSchedulerComponentUID, AlarmUID, SourceUID, (int) AlarmTypeID);
                }
            }
        }
        #endregion

        #region ISchedulerDeviceMap_Implementation
        /// <summary>
        /// Function to get the display name of a device
        /// </summary>
        public string GetDeviceName(DeviceUID pDeviceUID)
        {
            // Falls back to the text "Unknown", which then appears in archive events and alarm
            // text.
            DebugMarkLastReactionReceived(true, "GetDeviceName");
            string sName = "Unknown";
            IDevice oDevice = GetDevice(pDeviceUID);
            if (null != oDevice)
            {
                sName = oDevice.GetComputedDeviceDisplayName();
            }
            DebugMarkLastReactionReceived(false, "GetDeviceName");
            return sName;
        }

        /// <summary>
        /// Function to get access to the device list - 
        /// </summary>
        public IDevice GetDevice(DeviceUID pUID)
        {
            // Exceptions from the device manager are logged and turned into a null result, so
            // callers treat a failing lookup like a missing device.
            IDevice device = null;
            try
            {
                DebugMarkLastReactionReceived(true, "GetDevice");
                if (null != m_pDeviceManager)
                {
                    device = m_pDeviceManager.GetDevice(pUID);
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e, "", 31026);
            }
            DebugMarkLastReactionReceived(false, "GetDevice");
            return device;
        }

        /// <summary>
        /// Function to query DeviceManager/TransceiverProperties to check Tcvr vs Beacon for
        /// PingStack status.
        /// </summary>
        /// <param name="oTcvr"></param>
        /// <returns></returns>
        public bool IsUSBLTransceiver(DeviceUID oTcvr)
        {
            bool bUSBL = false;
            DeviceProperties pTcvrProperties = GetDeviceProperties(oTcvr);
            if (null != pTcvrProperties)
            {
                if (IsTransceiverUSBLMode(pTcvrProperties))
                {
                    bUSBL = true;
                }
            }

            return bUSBL;
        }

        /// <summary>
        /// This function returns the list of INS devices from the Device manager
        /// </summary>
        private List<INS.Interface.IINS> GetINSSystems()
        {
            // Needs a registered device manager; OutputObservationsToINS calls it before it checks
            // the tracker.
            return m_pDeviceManager.GetDeviceListByType<INS.Interface.IINS>();
        }

        /// <summary>
        /// Whether the properties belong to a transceiver which is not in implied responder mode
        /// </summary>
        private bool IsTransceiver(DeviceProperties properties)
        {
            // IsImpliedResponder fetches the properties again by UID, so this costs a second
            // device manager lookup.
            bool bTransceiver = false;
            if (null != properties)
            {
                if (properties is TransceiverProperties)
                {
                    if (!IsImpliedResponder(properties.DeviceUID))
                    {
                        bTransceiver = true;
                    }
                }
            }
            return bTransceiver;
        }

        /// <summary>
        /// Whether the device properties are present
        /// </summary>
        private bool IsTransceiverUSBLMode(DeviceProperties properties)
        {
            bool bTransceiver = false;
            if (null != properties)
            {
                bTransceiver = true;
            }
            return bTransceiver;
        }

        /// <summary>
        /// Whether the properties belong to a beacon with a valid turn around time
        /// </summary>
        private bool IsCompattBeaconProperties(DeviceProperties properties, bool bIncludeResponders = true)
        {
            // A negative turn-around time excludes a beacon; with bIncludeResponders false,
            // beacons with ResponderTrigger set are excluded too.
            bool bBeacon = false;
            if (null != properties)
            {
                BeaconProperties oBeacon = properties as BeaconProperties;
                if (null != oBeacon && oBeacon.TurnAroundTime >= 0.0f)
                {
                    if ( bIncludeResponders || !oBeacon.ResponderTrigger)
                    {
                        bBeacon = true;
                    }
                }
            }
            return bBeacon;
        }

        /// <summary>
        /// Whether the properties belong to a beacon which is enabled
        /// </summary>
        private bool IsBeaconEnabled(DeviceProperties properties)
        {
            // Small redux, as populate device list uses to to
            // select on this criteria.
            bool bEnabled = false;
            if (null != properties)
            {
                BeaconProperties oBeacon = properties as BeaconProperties;
                if (null != oBeacon)
                {
                    if (oBeacon.Enabled)  // enabled for tracking 
                    {
                        bEnabled = true;
                    }
                }
            }
            return bEnabled;
        }

        /// <summary>
        /// Gets a copy of the properties of a device from the device manager
        /// </summary>
        private DeviceProperties GetDeviceProperties(DeviceUID deviceUID)
        {
            // Each call asks the device manager again, so callers that test several properties
            // make several lookups. A null UID, no manager or an unknown device give null.
            DeviceProperties Ret = null;
            if (null != deviceUID)
            {
                if (null != m_pDeviceManager)
                {
                    var dd = m_pDeviceManager.GetDevice(deviceUID);
                    if (null != dd)
                    {
                        Ret = dd.GetPropertiesCopy();
                    }
                }
            }
            return Ret;
        }

        /// <summary>
        /// Fixed band of 19,000 to 35,000 Hz for every transceiver; the UID is not consulted.
        /// </summary>
        public int GetOperatingFrequencyMin_Hz(DeviceUID pTcvrUID)
        {
            return 19000;
        }

        public int GetOperatingFrequencyMax_Hz(DeviceUID pTcvrUID)
        {
            return 35000;
        }

        /// <summary>
        /// A device counts as 6G when its properties implement IType4Properties.
        /// </summary>
        public bool Is6GDevice(DeviceUID pDeviceUID)
        {
            bool bRet = false;
            DeviceProperties pDevice = GetDeviceProperties(pDeviceUID);
            if (null != pDevice)
            {
                if (pDevice is IType4Properties)
                {
                    bRet = true;
                }
            }
            return bRet;
        }


        #endregion
        #region Scheduler State
        /// <summary>
        /// Function to get a list of transponders which are being USED in the current cycle.
        /// this could be a subset? have to review this more closely.
        /// </summary>
        public List<DeviceUID> GetSimTransceivers()
        {
            // Collects every transceiver UID in every list, with no check on initialisation,
            // tracking enablement or implied responder mode; a transceiver held in two lists
            // appears twice.
            System.Collections.Generic.List<DeviceUID> transceiverList = new List<DeviceUID>();

            using (m_DeviceListListLock.EnterRead())
            {
                if (null != m_DeviceListList)
                {
                    foreach (var deviceList in m_DeviceListList)
                    {
                        if (null != deviceList)
                        {
                            foreach (var device in deviceList.Devices)
                            {
                                TransceiverDeviceUID deviceUID = device.UID as TransceiverDeviceUID;
                                if (null != deviceUID)
                                {
                                    transceiverList.Add(deviceUID);
                                }
                            }
                        }
                    }
                }

            }

            return transceiverList;
        }

        /// <summary>
        /// Placeholder for writing a line to the scheduler log; the line is currently discarded.
        /// </summary>
        public void DebugWriteLine(string sLine)
        {
        }


        #region save and reload
        /// <summary>
        /// Function used to save subsystem properties in the case of a degenerate
        /// subsystem, this is used by the AUVINterface. However! cannot exist here on windows!
        /// </summary>
        public void SaveToXML(ref XmlDocument doc, ref XmlElement root)
        {
            // For each setting obviously!
            XmlAttribute newAttribute = doc.CreateAttribute("TimeSyncWindowSeconds");
            // F1 keeps one decimal in the current culture, so 7.26 is saved as 7.3. LoadFromXML
            // parses with the current culture too, so a file round-trips between machines with the
            // same culture.
            newAttribute.Value = m_SchedulerConfigData.TimeSyncWindowSeconds.ToString("F1");
            XmlAttribute newAtt = root.Attributes.Append(newAttribute);

            newAttribute = doc.CreateAttribute("TimeSyncWindowOffsetSeconds");
            newAttribute.Value = m_SchedulerConfigData.TimeSyncWindowOffsetSeconds.ToString("F1");
            root.Attributes.Append(newAttribute);

            newAttribute = doc.CreateAttribute("IsTimeSynchronised");
            newAttribute.Value = m_SchedulerConfigData.IsTimeSynchronised.ToString();
            XmlAttribute newAtt1 = root.Attributes.Append(newAttribute);

            // Only these four settings are written; simulation, acoustic suspension and vehicle
            // update rate are not.
            newAttribute = doc.CreateAttribute("NoReplyOfflineThreshold");
            newAttribute.Value = m_SchedulerConfigData.NoReplyOfflineThreshold.ToString();
            root.Attributes.Append(newAttribute);

        }

        /// <summary>
        /// Function to reload a subsystem from a document. This is required?
        /// </summary>
        /// <param name="doc"></param>
        public void LoadFromXML(XmlDocument doc)
        {
            // Values go through the property setters, so they are clamped and fire change events,
            // and a missing or unparsable attribute leaves that setting unchanged. The window is
            // restored before IsTimeSynchronised, whose setter passes the window on to the
            // reference frame manager.
            try
            {
                XmlElement root = doc.DocumentElement;
                if (null != root)
                {
                    XmlAttribute root_attr = root.Attributes["TimeSyncWindowSeconds"];
                    if (root_attr != null)
                    {
                        double dTimeSyncWindowSeconds;
                        if (double.TryParse(root_attr.Value, out dTimeSyncWindowSeconds))
                        {
                            TimeSyncWindowSeconds = dTimeSyncWindowSeconds;
                        }
                    }

                    root_attr = root.Attributes["TimeSyncWindowOffsetSeconds"];
                    if (root_attr != null)
                    {
                        double dTimeSyncWindowOffsetSeconds;
                        if (double.TryParse(root_attr.Value, out dTimeSyncWindowOffsetSeconds))
                        {
                            TimeSyncWindowOffsetSeconds = dTimeSyncWindowOffsetSeconds;
                        }
                    }

                    root_attr = root.Attributes["IsTimeSynchronised"];
                    if (root_attr != null)
                    {
                        bool bIsTimeSynchronised;
                        if (bool.TryParse(root_attr.Value, out bIsTimeSynchronised))
                        {
                            IsTimeSynchronised = bIsTimeSynchronised;
                        }
                    }


                    root_attr = root.Attributes["NoReplyOfflineThreshold"];
                    if (root_attr != null)
                    {
                        int nNoReplyOfflineThreshold;
                        if (int.TryParse(root_attr.Value, out nNoReplyOfflineThreshold))
                        {
                            // Written directly to the data, so no change event is raised for the
                            // threshold.
                            m_SchedulerConfigData.NoReplyOfflineThreshold = nNoReplyOfflineThreshold;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        #endregion


        #endregion
    }
}
