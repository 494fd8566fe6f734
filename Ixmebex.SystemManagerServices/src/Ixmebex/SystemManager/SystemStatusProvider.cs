/*
 * Periodically builds one JSON status message from several status collectors and sends it through
 * a system status device. It also acts on configuration and request messages that arrive from that
 * device. Initialise wires the collectors to the tracker, device provider, reference frame
 * manager, alarm manager and event manager, reads the device's stored settings and then starts the
 * timer. On each tick the current device properties decide which sections are gathered, and
 * TransmitSystemStatusMessages nests them under one root with the GetSummaryMessageHeader block.
 * Settings flow both ways: incoming CONFIG messages are written to the collectors and the device,
 * while device property changes are read back through GetOutputConfiguration.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Timers;
using Newtonsoft.Json;
using System.IO;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Tracking;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Newtonsoft.Json.Converters;

//DeviceManager Interfaces
using Ixmebex.DeviceManager.SystemStatusInterface;
using Ixmebex.DeviceManager.BeaconInterface;	

//AlarmManager Interfaces
using Ixmebex.AlarmModel;

//Application Core Interfaces
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;


namespace Ixmebex.SystemManager
{
    /// <summary>
    /// Owns the collectors and the timer. It must be initialised with the status device's UID
    /// before it sends anything, and uninitialised to detach its handlers.
    /// </summary>
    public class SystemStatusProvider
    {
        #region Fields

        /// <summary>
        /// Stays null when Initialise gets a UID that is not a SystemStatusDeviceUID or when the
        /// device does not implement ISystemStatus. In that case transmitting, configuration and
        /// the tick body all do nothing.
        /// </summary>
        private ISystemStatus m_iSystemStatusDevice;
        private IDeviceProvider m_deviceManagerCore;
        private IReferenceFrameManager m_referenceFrameManager;
        private IAlarmManager m_iAlarmManager;
        /// <summary>
        /// The collectors from here to m_resourceState are created in Initialise. Most of them are
        /// released and set to null in UnInitialise.
        /// </summary>
        private AlarmsState m_alarmsState;
        private EventsState m_eventsState;
        private DeviceStatus m_DeviceStatus;
        private PositionStatus m_PositionStatus;
        private LinkStatus m_linkStatus;
        private SystemStatus.NshStatus m_nshStatus;
        private SystemStatus.DeploymentMachineStatus m_DeploymentMachineStatus;
        private SystemStatus.ResourceState m_resourceState;
        private ISystemManagerCore m_iSystemManager;
        /// <summary>
        /// The 5000 ms interval applies only until a positive OutputPeriod, in seconds, replaces
        /// it; a period of 10 gives 10000 ms. Elapsed is raised by System.Timers on a thread-pool
        /// thread, not on the thread that called Initialise.
        /// </summary>
        private readonly Timer m_Timer = new Timer(5000.0);
        private string m_sSystemID;
        /// <summary>
        /// Output period in seconds as last read from or written to the device. A value of zero or
        /// less means the timer interval is not set from it.
        /// </summary>
        private long m_outputPeriod;
        /// <summary>
        /// Set by GetCalData to the scheduler's last phase-cal time.
        /// </summary>
        private PCInstrumentTime m_LastPhaseCalOutput = PCInstrumentTime.MinValue;
        /// <summary>
        /// Static and recomputed on every enabled tick from whether a marker file exists. When it
        /// is true, the tick sends the reduced PSONSTATUS message instead of MMR2STAT.
        /// </summary>
        public static bool m_ConfiguredForWebDemo = false;
        #endregion  Fields

        #region Constructors

        /// <summary>
        /// Only stores the callback interface; no subscriptions or timer activity happen until
        /// Initialise.
        /// </summary>
        public SystemStatusProvider(ISystemManagerCore iSystemManager)
        {
            m_iSystemManager = iSystemManager; //Store the callback interface
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The order matters here: the collectors are created before the status device is looked
        /// up, because GetOutputConfiguration copies settings into m_PositionStatus and
        /// m_DeviceStatus. The timer starts only after every subscription is in place. Any
        /// exception is logged and the rest of the setup, including Start, is skipped.
        /// </summary>
        public void Initialise(DeviceUID uid)
        {
            try
            {
                ITrackerCore ITracker = m_iSystemManager.TrackerCore;
                m_deviceManagerCore = m_iSystemManager.DeviceProviderCore;
                m_referenceFrameManager = ITracker.TrackerInterface.ReferenceFrameManagerInterface;
                m_iAlarmManager = m_iSystemManager.GetAlarmManager();
                m_alarmsState = new AlarmsState();
                m_eventsState = new EventsState();

                // Position Status
                m_PositionStatus = new PositionStatus();

                // Device Status
                m_DeviceStatus = new DeviceStatus();

                // Link Status
                m_linkStatus = new LinkStatus();

                // Resource Status - CPU, RAM and disk space
                m_resourceState = new SystemStatus.ResourceState();

                // Deployment Machine Status
                m_DeploymentMachineStatus = new SystemStatus.DeploymentMachineStatus();

                // Nearshore sounding status
                m_nshStatus = new SystemStatus.NshStatus();

                // Finds the status device, subscribes to its data and property events, and loads
                // its saved output settings and period.
                UpdateSystemStatusDeviceAvailability(uid);

                m_eventsState.Subscribe(m_iSystemManager.GetEventManagerUI());
                m_alarmsState.Subscribe(m_iAlarmManager);

                m_PositionStatus.Subscribe(ITracker);
                m_DeviceStatus.Subscribe(m_deviceManagerCore, m_referenceFrameManager);
                m_linkStatus.Subscribe(ITracker, m_deviceManagerCore);
                m_DeploymentMachineStatus.Initialise(m_deviceManagerCore, m_referenceFrameManager);
                m_nshStatus.Subscribe(m_deviceManagerCore, m_referenceFrameManager);

                // The reference frame handlers prune stored device, position and link data when
                // frames are deleted or change state.
                if (null != m_referenceFrameManager)
                {
                    m_referenceFrameManager.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);
                    m_referenceFrameManager.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0);
                    m_referenceFrameManager?.SubscribeTo_ReferenceFrameParentChanged(ReferenceFrameParentChangedHandler, 0);
                }

                // Attaches Timer_Tick and starts the timer using whatever interval
                // GetOutputConfiguration set.
                Start();
            }
            catch (Exception eX)
            {
                WindowsEvent.Log(eX);
            }
        }
        
        /// <summary>
        /// Stops the timer first so no tick runs against collectors that are being released below.
        /// </summary>
        public void UnInitialise()
        {
            Stop();
            
            if (m_DeviceStatus != null)
            {
                m_DeviceStatus.UnSubscribe();
                m_DeviceStatus = null;
            }

            if (m_referenceFrameManager != null)
            {
                m_referenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
                m_referenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
                m_referenceFrameManager?.UnSubscribeTo_ReferenceFrameParentChanged(ReferenceFrameParentChangedHandler);
            }

            if (m_PositionStatus != null)
            {
                m_PositionStatus.UnSubscribe();
                m_PositionStatus = null;
            }

            if (m_eventsState != null)
            {
                m_eventsState.UnSubscribe();
                m_eventsState = null;
            }

            if (m_linkStatus != null)
            {
                m_linkStatus.UnSubscribe();
                m_linkStatus = null;
            }

            if (m_nshStatus != null)
            {
                m_nshStatus.UnSubscribe();
                m_nshStatus = null;
            }
            // Alarm state is unsubscribed and dropped here.
            m_alarmsState?.UnSubscribe();
            m_alarmsState = null;
        }

        /// <summary>
        /// Each item has its own try/catch, so one bad item is logged and the remaining items are
        /// still processed.
        /// </summary>
        void ReferenceFrameParentChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                foreach (EventArgs ea in eaList)
                {
                    try
                    {
                        ReferenceFrameParentChangedEventArgs changedEA = ea as ReferenceFrameParentChangedEventArgs;
                        if (null != changedEA)
                        {
                            BeaconDeviceUID beaconDeviceUID = changedEA.ChildUID as BeaconDeviceUID;
                            ReferenceFrameUID oldParentUID = changedEA.OldParentUID;

                            // This function is a best effort to remove redundant old positions - in the case of vehicle tracking it's vital to clean up old positions in favour of attitude reporting current vehicle position
                            if ((null != beaconDeviceUID) && (null != oldParentUID) && (oldParentUID is VehicleReferenceFrameUID))
                            {
                                m_PositionStatus.RemovePositionHistory(oldParentUID);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e);
                    }

                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Does nothing unless the UID is a SystemStatusDeviceUID. If GetDevice fails or returns
        /// nothing, the exception is logged and m_iSystemStatusDevice stays null.
        /// </summary>
        private void UpdateSystemStatusDeviceAvailability(DeviceUID uid)
        {
            try
            {
                if (uid is SystemStatusDeviceUID)
                {
                    IDevice dev = m_deviceManagerCore.GetDevice(uid);
                    // Any later property change on the device reruns GetOutputConfiguration, so
                    // settings edited on the device reach the collectors and the timer.
                    dev.SubscribeTo_DevicePropertyChanged(DevicePropertiesChangedEventHandler, 0, true);

                    m_iSystemStatusDevice = dev as ISystemStatus;
                    if (null != m_iSystemStatusDevice)
                    {
                        m_iSystemStatusDevice.SubscribeTo_SystemStatusData(SystemStatusDataHandler);
                    }

                    //Get the inital settings and update the config based on these settings
                    GetOutputConfiguration(); //This implicitly updates the timer interval
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Reacts only when the TrackingState bit is set in the ModifiedField bitmask. A frame that
        /// cannot be found gives a null state, which does not match SystemTracking, so nothing is
        /// removed for it.
        /// </summary>
        private void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (ea is ReferenceFrameChangedEventArgs changedEA)
                {
                    if ((changedEA.ModifiedField & ReferenceFramePropertyField.TrackingState) != 0)
                    {
                        IReferenceFrame referenceFrame = m_referenceFrameManager.GetReferenceFrame(changedEA.UID);
                        if (referenceFrame?.GetState() == State.Tracking)
                        {
                            m_PositionStatus.RemovePositionHistory(changedEA.UID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A delete-all event clears the device, position and link collectors entirely. A targeted
        /// delete removes only the entries whose UIDs are DeviceUIDs; other frame types are
        /// ignored.
        /// </summary>
        public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (ea is ReferenceFrameDeletedAllEventArgs)
                {
                    m_DeviceStatus.RemoveAllDeviceStatusItems();
                    m_PositionStatus.RemoveAllPositionHistory();
                    m_linkStatus.RemoveAll();
                }
                else if (ea is ReferenceFrameDeletedEventArgs deletedEA)
                {
                    foreach (ReferenceFrameUID rfUID in deletedEA.UIDs)
                    {
                        if (rfUID is DeviceUID)
                        {
                            m_DeviceStatus.RemoveDeviceStatusItem(rfUID as DeviceUID);
                            m_PositionStatus.RemovePositionHistory(rfUID as DeviceUID);
                            m_linkStatus.RemoveStatusItem(rfUID as DeviceUID);

                            //Don't worry about cleaning up the phaseCal data - eventually we'll delete it as it will 
                            //go out of date. It's possible the transceiver can be in multiple deployments in the same system. 
                            //Removing the PhaseCal data can cause the reference from the position to be missed.
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes each flag both to the local collector, where one exists, and to the device's
        /// property object, then pushes the whole object back through SetProperties.
        /// SystemResourceOutputEnabled is not touched here, so it keeps the device's current value.
        /// </summary>
        private void UpdateConfigurationSettings(int nPeriod, bool bDeviceOutputEnabled, bool bAlarmOutputEnabled, bool bEventOutputEnabled,
            bool bPositionOutputEnabled, bool bHeadingOutputEnabled, bool bBatteryOutputEnabled, bool bDeploymentMachine, bool bPhaseCal, bool bAlsOutputEnabled)
        {
            if (m_iSystemStatusDevice != null)
            {
                SystemStatusProperties systemStatusSettings = m_iSystemStatusDevice.GetSystemStatusProperties();
                if (systemStatusSettings != null)
                {
                    // Status output is enabled only for a positive period, so a period of 0 turns
                    // it off.
                    systemStatusSettings.SystemStatusEnabled = nPeriod > 0;

                    systemStatusSettings.AlarmOutputEnabled = bAlarmOutputEnabled;
                    systemStatusSettings.EventOutputEnabled = bEventOutputEnabled;

                    m_DeviceStatus.DeviceStatusOutputEnabled = bDeviceOutputEnabled;
                    systemStatusSettings.DeviceStatusOutputEnabled = bDeviceOutputEnabled;

                    m_PositionStatus.OutputMode = (bPositionOutputEnabled ? Position_OutputMode.Enabled : Position_OutputMode.None);
                    systemStatusSettings.PositionOutputMode = (bPositionOutputEnabled ? Position_OutputMode.Enabled : Position_OutputMode.None);

                    m_PositionStatus.HeadingOutputEnabled = bHeadingOutputEnabled;
                    systemStatusSettings.HeadingOutputEnabled = bHeadingOutputEnabled;

                    systemStatusSettings.BatteryOutputEnabled = bBatteryOutputEnabled;

                    systemStatusSettings.DeploymentMachineOutputEnabled = bDeploymentMachine;

                    systemStatusSettings.ALSOutputEnabled = bAlsOutputEnabled;

                    systemStatusSettings.TcvrDiagnosticsOutputEnabled = bPhaseCal;

                    // The timer is touched only when the period really changes. Going from 5 to 10
                    // stops the timer, sets 10000 ms and restarts it. Going to 0 stops it and
                    // leaves it stopped.
                    if (m_outputPeriod != nPeriod)
                    {
                        m_Timer.Stop();
                        
                        m_outputPeriod = nPeriod;
                        systemStatusSettings.OutputPeriod = m_outputPeriod;
                        
                        if (m_outputPeriod > 0)
                        {
                            m_Timer.Interval = (m_outputPeriod * 1000);
                            m_Timer.Start();
                        }
                    }

                    if (m_iSystemStatusDevice is IDevice iDeviceObject)
                    {
                        iDeviceObject.SetProperties(systemStatusSettings);
                    }
                }
            }
        }

        /// <summary>
        /// The message type is chosen by substring, checked in this order: CONFIG, then ALS, then
        /// BAT. Any text containing CONFIG is treated as configuration even if it also holds a
        /// request. A missing field or one that cannot be converted throws; the error is logged and
        /// the next item is processed.
        /// </summary>
        private void SystemStatusDataHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    if (ea is SystemStatusDataEventArgs observationEventArgs)
                    {
                        if (null != observationEventArgs.Data)
                        {
                            dynamic jsonString = JsonConvert.DeserializeObject(observationEventArgs.Data.Text);

                            // SystemStatus Response 
                            if (observationEventArgs.Data.Text.Contains("CONFIG"))
                            {
                                dynamic config = jsonString.MMR2STAT.CONFIG;
                                // The period is read in seconds and converted to int before the
                                // flags are cast to bool.
                                int outputInterval = config.OutputPeriod;
                                UpdateConfigurationSettings(outputInterval, (bool)config.DS, (bool)config.AS,
                                    (bool)config.ES, (bool)config.POS, (bool)config.HD,
                                    (bool)config.BS, (bool)config.DEP, (bool)config.TPC, (bool)config.ALS);
                            }
                            
                            // ALS Request
                            else if (observationEventArgs.Data.Text.Contains("ALS"))
                            {
                                dynamic request = jsonString.MMR2STAT.REQUEST.ALS;
                                // The request's A field is passed to the link collector as an int
                                // target.
                                int target = request.A;
                                m_linkStatus.RequestBeaconLinkStatus(target);
                            }
                            
                            // BAT Request
                            else if (observationEventArgs.Data.Text.Contains("BAT"))
                            {
                                // A BAT request is read the same way as ALS, and its A target is
                                // passed to the battery status request.
                                dynamic request = jsonString.MMR2STAT.REQUEST.BAT;
                                int target = request.A;
                                m_linkStatus.RequestBeaconBatteryStatus(target);
                            }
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
        /// Wraps the JSON text in SystemStatusData and sends it. Send failures are logged, and
        /// nothing is sent when there is no status device.
        /// </summary>
        private void TransmitWithFraming(string sData)
        {
            try
            {
                if (null != m_iSystemStatusDevice)
                {
                    m_iSystemStatusDevice.TransmitData(new SystemStatusData(sData));
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// SYS is always written. Every other section is added only when it is non-null, so a
        /// disabled section is missing from the JSON rather than being null. With only positions
        /// and alarms present, the output is {"MMR2STAT":{"SYS":{...},"POS":...,"AS":...}}.
        /// Exceptions thrown while building or serialising are logged.
        /// </summary>
        private void TransmitSystemStatusMessages(dynamic alarmItems, dynamic deviceItems, dynamic eventsItems, dynamic posStatus, dynamic headingStatus, dynamic batteryStatus,
            dynamic resStatus, dynamic linkStatus, dynamic phaseCal, dynamic nSH, dynamic hwData, dynamic deploymentMachineStatus)
        {
            dynamic expando = new ExpandoObject();
            expando.MMR2STAT = new ExpandoObject();

            try
            {
                expando.MMR2STAT.SYS = GetSummaryMessageHeader();
                if (null != posStatus)
                {
                    expando.MMR2STAT.POS = posStatus;
                }
                if (null != headingStatus)
                {
                    expando.MMR2STAT.HD = headingStatus;
                }
                if (null != deviceItems)
                {
                    expando.MMR2STAT.DS = deviceItems;
                }
                if (null != alarmItems)
                {
                    expando.MMR2STAT.AS = alarmItems;
                }
                if (null != eventsItems)
                {
                    expando.MMR2STAT.ES = eventsItems;
                }
                if (null != batteryStatus)
                {
                    expando.MMR2STAT.BS = batteryStatus;
                }
                if (null != resStatus)
                {
                    expando.MMR2STAT.RS = resStatus;
                }
                if (null != linkStatus)
                {
                    expando.MMR2STAT.ALS = linkStatus;
                }
                if (null != phaseCal)
                {
                    expando.MMR2STAT.PCAL = phaseCal;
                }
                if (null != nSH)
                {
                    expando.MMR2STAT.NSH = nSH;
                }
                if (null != hwData)
                {
                    // CPU temperatures are nested one level deeper, as HW.CPUTEMP.
                    expando.MMR2STAT.HW = new ExpandoObject();
                    expando.MMR2STAT.HW.CPUTEMP = hwData;
                }

                if (null != deploymentMachineStatus)
                {
                    expando.MMR2STAT.DEP = deploymentMachineStatus;
                }

                // Json.NET writes an ExpandoObject as a plain JSON object, with keys in the order
                // they were added.
                string writeData = JsonConvert.SerializeObject(expando);

                TransmitWithFraming(writeData);
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        // Web Demo related - Beginning
        private void TransmitSystemStatusMessagesForWebDemo(dynamic alarmItems, dynamic deviceItems, dynamic posStatus)
        {
            // Uses the same header and omission rule as the full message, but under the PSONSTATUS
            // root and with only the position, device and alarm sections.
            dynamic expando = new ExpandoObject();
            expando.PSONSTATUS = new ExpandoObject();

            try
            {
                expando.PSONSTATUS.SYS = GetSummaryMessageHeader();
                
                if (null != posStatus)
                {
                    expando.PSONSTATUS.POS = posStatus;
                }

                if (null != deviceItems)
                {
                    expando.PSONSTATUS.DS = deviceItems;
                }

                if (null != alarmItems)
                {
                    expando.PSONSTATUS.AS = alarmItems;
                }

            string writeData = JsonConvert.SerializeObject(expando);

                TransmitWithFraming(writeData);
            }

            catch (Exception)
            {

            }
        }
        // Web Demo related - End

        private void Start()
        {
            // Removing the handler before adding it means that calling Start more than once never
            // attaches Timer_Tick twice, which would send two messages per interval.
            m_Timer.Elapsed -= Timer_Tick;
            m_Timer.Elapsed += Timer_Tick;
            m_Timer.Start();
        }

        private void Stop()
        {
            // Detaching the handler means an Elapsed event already queued after Stop does not run
            // the tick body.
            m_Timer.Elapsed -= Timer_Tick;
            m_Timer.Stop();
        }

        /// <summary>
        /// The event arguments are ignored; any property change causes all output settings to be
        /// read again.
        /// </summary>
        private void DevicePropertiesChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            GetOutputConfiguration();
        }

        /// <summary>
        /// The interval is updated here but the timer is never started or stopped here. A period of
        /// zero or less leaves the old interval in place. Because m_outputPeriod is overwritten, a
        /// later CONFIG message is compared against the device's stored period.
        /// </summary>
        private void GetOutputConfiguration()
        {
            if (null != m_iSystemStatusDevice)
            {
                SystemStatusProperties systemStatusSettings = m_iSystemStatusDevice.GetSystemStatusProperties();
                if (null != systemStatusSettings)
                {
                    // An empty SystemID keeps the previous ID instead of clearing it.
                    if (systemStatusSettings.SystemID != string.Empty)
                    {
                        m_sSystemID = systemStatusSettings.SystemID;
                    }
                    if (null != m_PositionStatus)
                    {
                        m_PositionStatus.HeadingOutputEnabled = systemStatusSettings.HeadingOutputEnabled;
                        m_PositionStatus.OutputMode = systemStatusSettings.PositionOutputMode;
                    }
                    if (null != m_DeviceStatus)
                    {
                        m_DeviceStatus.DeviceStatusOutputEnabled = systemStatusSettings.DeviceStatusOutputEnabled;
                    }

                    m_outputPeriod = systemStatusSettings.OutputPeriod;
                    if (m_outputPeriod > 0)
                    {
                        m_Timer.Interval = (m_outputPeriod * 1000);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one item per beacon. Voltage becomes a one-decimal string, so 12.34 is sent as
        /// "12.3". The percentage goes through Convert.ToInt32, which rounds halves to even, so
        /// 72.5 becomes 72. The method returns an empty list when there is no device provider or no
        /// beacons, which is then sent as an empty BS array.
        /// </summary>
        private object GetBatteryStatus()
        {
            List<ExpandoObject> batteryItems = new List<ExpandoObject>();

            if (m_deviceManagerCore != null)
            {
                var iBeacons = m_deviceManagerCore.GetDeviceListByType<IBeacon>();
                foreach (IBeacon beacon in iBeacons)
                {
                    if (beacon != null)
                    {
                        BeaconProperties beaconProps = beacon.GetCurrentSettings();
                        double batteryLevelPercent = beaconProps.BatteryRemaining;
                        double batteryLevelVoltage = beaconProps.BatteryVoltage;
                        bool tiltAngleAlarm = beaconProps.BatteryTiltFlagOverride;

                        dynamic beaconStatusItem = new ExpandoObject();

                        beaconStatusItem.N = beacon.GetAddressLabel();
                        beaconStatusItem.VLT = batteryLevelVoltage.ToString("F1");
                        beaconStatusItem.PR = Convert.ToInt32(batteryLevelPercent);
                        beaconStatusItem.OV = tiltAngleAlarm ? "Y" : "N";

                        batteryItems.Add(beaconStatusItem);
                    }
                }
            }

            return batteryItems;
        }

        /// <summary>
        /// This header is shared by both message forms. TS is UTC in day-first order, for example
        /// 05-03-2024 14:07:09. UPDATE is the output period in seconds.
        /// </summary>
        public ExpandoObject GetSummaryMessageHeader()
        {
            dynamic expando = new ExpandoObject();
            expando.VER = "1.0";
            expando.TS = DateTime.UtcNow.ToString("dd-MM-yyyy HH:mm:ss");
            expando.SID = m_sSystemID;

            IJobFileDetails jobFileDetails = m_iSystemManager.GetJobDetails();

            string sJobName = "";
            if (jobFileDetails != null)
            {
                sJobName = jobFileDetails.Name;
            }

            expando.JOB = sJobName;

            // U is kept when the position collector reports neither the World frame nor the Ship
            // frame.
            string sFrame = "U";

            {
                if (m_PositionStatus.FrameOfReferenceUsed == PositionStatus.FrameOfReference.World)
                {
                    sFrame = "W";
                }
                else if (m_PositionStatus.FrameOfReferenceUsed == PositionStatus.FrameOfReference.Ship)
                {
                    sFrame = "S";
                }
            }

            expando.FRM = sFrame;

            expando.UPDATE = m_outputPeriod;

            // TRKSTAT is 0 when the system is not tracking acoustically, 1 when it is tracking and
            // tracking is OK, and 2 when it is tracking but not OK.
            int nTrackingStatus = 0;

            if (m_referenceFrameManager.IsSystemTrackingAcoustically())
            {
                nTrackingStatus = (m_PositionStatus.IsSystemTrackingOk() ? 1 : 2);
            }

            expando.TRKSTAT = nTrackingStatus;

            expando.DEVSTAT = m_DeviceStatus.AllDeviceStatesOk() ? 1 : 0;

            //Alarms
            int alarmCountCritical = 0;
            int alarmCountHigh = 0;
            int alarmCountLow = 0;
            // The three counts are filled through out parameters and sent as AC_CRIT, AC_HIGH and
            // AC_LOW.
            m_alarmsState.GetAlarmsStats(out alarmCountCritical, out alarmCountHigh, out alarmCountLow);

            expando.AC_CRIT = alarmCountCritical;
            expando.AC_HIGH = alarmCountHigh;
            expando.AC_LOW = alarmCountLow;

            return expando;
        }

        /// <summary>
        /// Records the scheduler's latest phase-cal time and returns the most recent phase-cal data
        /// for all transceivers, as held by the device status collector.
        /// </summary>
        private object GetCalData()
        {
            PCInstrumentTime currTime = m_iSystemManager.SchedulerCore.LastPhaseCalTime;

            object jObject = m_DeviceStatus.GetMostRecentPhaseCalDataAllTransceivers();
            m_LastPhaseCalOutput = currTime;
            return jObject;
        }

        /// <summary>
        /// Device properties are read again on every tick, so a settings change takes effect at the
        /// next interval. When status output is disabled, the timer keeps firing but nothing is
        /// built or sent. Any exception is logged and the next tick runs normally.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (m_iSystemStatusDevice != null)
                {
                    SystemStatusProperties SystemStatusConfig = m_iSystemStatusDevice.GetSystemStatusProperties();
                    if (null != SystemStatusConfig && SystemStatusConfig.SystemStatusEnabled)
                    {
                        // Web Demo related - Beginning
                        m_ConfiguredForWebDemo = File.Exists(@"C:\rmwebdemo.txt");
                        // Web Demo related - End

                        // Status information
                        object alarmsItems = null;
                        object deviceItems = null;
                        object eventItems = null;

                        // Positioning/heading
                        object posStatus = null;
                        object headingStatus = null;

                        // Battery status
                        object batteryStatus = null;

                        // CPU 
                        object resStatus = null;

                        // Links from NSH to REMs
                        object linkStatus = null;

                        // Phase Cal diagnostics
                        object phaseCal = null;

                        // Combined status data of NSH and REMs
                        object nshStatus = null;
                        object hWData = null;

                        // Deployment machine data
                        object deploymentMachineStatus = null;

                        if (SystemStatusConfig.HeadingOutputEnabled)
                        {
                            // Compass data
                            headingStatus = m_PositionStatus.GetMostRecentHeadingData();
                        }

                        // Any position output mode other than Disabled includes positions.
                        if (SystemStatusConfig.PositionOutputMode != Position_OutputMode.None)
                        {
                            // Positioning data
                            posStatus = m_PositionStatus.GetMostRecentPositionData();
                        }

                        if (SystemStatusConfig.AlarmOutputEnabled)
                        {
                            // Collect all pending alarm events and clear them ready for next iteration
                            alarmsItems = m_alarmsState.GetDynamicStatusItems();
                        }

                        // The device status flag also controls the combined NSH status section.
                        if (SystemStatusConfig.DeviceStatusOutputEnabled)
                        {
                            // Get the device status
                            deviceItems = m_DeviceStatus.GetDeviceConnectionStatusData();
                            nshStatus = m_nshStatus.GetNSHStatus();
                        }

                        if (SystemStatusConfig.DeploymentMachineOutputEnabled)
                        {
                            deploymentMachineStatus = m_DeploymentMachineStatus.GetStatus();
                        }

                        if (SystemStatusConfig.EventOutputEnabled)
                        {
                            // Collect all pending events and clear them ready for next iteration
                            eventItems = m_eventsState.GetDynamicStatusItems();
                        }

                        if (SystemStatusConfig.BatteryOutputEnabled)
                        {
                            batteryStatus = GetBatteryStatus();
                        }

                        // One flag controls both the resource figures and the CPU temperatures
                        // that go into HW.
                        if (SystemStatusConfig.SystemResourceOutputEnabled)
                        {
                            // Resource status
                            if (m_resourceState != null)
                            {
                                resStatus = m_resourceState.GetSystemResourceStatus();
                                hWData = m_resourceState.GetCpuTemperatures();
                                
                            }
                        }

                        if (SystemStatusConfig.TcvrDiagnosticsOutputEnabled)
                        {
                            phaseCal = GetCalData();
                        }

                        if (SystemStatusConfig.ALSOutputEnabled)
                        {
                            // Acoustic Link Strength
                            linkStatus = m_linkStatus.GetDynamicStatusItems();
                        }

                        // In this mode only alarms, devices and positions are sent; all other
                        // sections collected on this tick are not transmitted.
                        if (m_ConfiguredForWebDemo)
                        {
                            TransmitSystemStatusMessagesForWebDemo(alarmsItems, deviceItems, posStatus);
                        }
                        else
                        {
                            TransmitSystemStatusMessages(alarmsItems, deviceItems, eventItems, posStatus, headingStatus, batteryStatus, resStatus, linkStatus, phaseCal, nshStatus, hWData, deploymentMachineStatus);
                        }

                    }
                }
            }
            catch (Exception eX)
            {
                WindowsEvent.Log(eX);
            }
        }
        
        #endregion Methods
    }
}
