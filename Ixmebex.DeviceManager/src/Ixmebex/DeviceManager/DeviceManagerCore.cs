/*
 * Keeps one plugin container per device UID type and sends every create, load, update and remove
 * through those containers. On the way each device gets event relays, ports from the
 * CommunicationFactory layer, and links to related transceivers, beacons and INS devices. A
 * one-second health timer acts only while the manager is not suspended. It polls the navigation
 * controllers, closes, reconnects or repushes device ports under one shared write lock, and raises
 * or clears the TOD alarm. Child events are relayed to the manager's own SuperDelegates, and
 * property changes drive beacon telemetry speed syncing, telemetry transceiver reassignment and
 * job save requests. Job XML holds the communication layer's section plus a Devices element, and
 * loading reads INS devices before the others.
 */
using Newtonsoft.Json;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.ApplicationSettings;
using Ixmebex.AssetConversion;
using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.DeviceManager.PANInterface;
using Ixmebex.DeviceManager.RCDInterface;
using Ixmebex.DeviceManager.SignalTowerInterface;
using Ixmebex.DeviceManager.TODInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.INS.Interface;
using Ixmebex.NSH;
using Ixmebex.Observations;
using Ixmebex.SystemManager;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Timers;
using System.Xml;
using TypeIVCommandSet;
using DeviceTypeInformation = global::DeviceManager.Interface.DeviceTypeInformation;
using CreateNewDeviceInformation = global::DeviceManager.Interface.CreateNewDeviceInformation;

namespace Ixmebex.DeviceManager
{
    /// <summary>
    /// One object serves as device provider, archive and acoustic configuration source; GetArchive
    /// hands back this same instance. The communication layer field is excluded from serialization.
    /// </summary>
    [Serializable]
    public class DeviceManagerCore : IDeviceProvider, Ixmebex.IBase.InterfaceBase, IDisposable, IArchive, IAcousticConfiguration
    {
        #region Declarations

        /// <summary>
        /// Static, so every instance shares it. NavigationControllerStatusHandler compares it with
        /// the current PC time and repeats the forced reconnect only when more than 2000 ms have
        /// passed since this value was last set.
        /// </summary>
        private static Ixmebex.Helpers.PCInstrumentTime _lastRepushTime = Ixmebex.Helpers.PCInstrumentTime.Now;

        /// <summary>
        /// Maps each device UID type to the plugin container that creates and holds its instances.
        /// GetDevice, GetDeviceList and RemoveDevice all walk this map, so a device exists for this
        /// class only while its container holds it. It is filled once, in the constructor.
        /// </summary>
        private IDictionary<Type, FusionPlugin> m_DeviceList = new ConcurrentDictionary<Type, FusionPlugin>();
        /// <summary>
        /// Shared empty argument list sent with every TOD alarm raise or clear.
        /// </summary>
        private List<string> EmptyList = new List<string>();
        /// <summary>
        /// Created in the constructor and handed to RangingDisseminator, the communication factory
        /// and, through InitDevice, to every subscribed device.
        /// </summary>
        private Ixmebex.Time.ITimeProvider m_TimeProvider;

        /// <summary>
        /// Ticks every 1000 units of its interval. The handler stops the timer while it runs and
        /// restarts it at the end, so two health passes never overlap.
        /// </summary>
        private Ixmebex.Helpers.NonReEntrantTimer m_SystemHealthTimer = new Helpers.NonReEntrantTimer();
        /// <summary>
        /// True while TOD_NEEDS_ATTENTION is raised, so the health timer fires RAISED or CLEARED
        /// only when the state changes, not on every tick.
        /// </summary>
        private bool m_bTODAlarmRaised = false;

        /// <summary>
        /// Communication layer that owns the navigation controllers and hands out port objects by
        /// name. Devices take a port with GetDeviceAddRef and give it back with ReleaseDevice.
        /// </summary>
        [NonSerialized]
        private CommunicationFactory m_NSHLayer;

        //
        // Events properties
        //
        public Ixmebex.Generic.DataTypes.Primitives.SuperDelegate m_DeviceCommandsDelegate = new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("m_DeviceCommandsDelegate");
        /// <summary>
        /// These SuperDelegates are only created in the constructor, after the communication layer
        /// subscriptions are made. A child alarm, event or controller property change arriving
        /// before then finds a null delegate in the relay handlers and is not forwarded.
        /// </summary>
        public Ixmebex.Generic.DataTypes.Primitives.SuperDelegate m_DeviceUpdatedDelegate;
        public Ixmebex.Generic.DataTypes.Primitives.SuperDelegate m_DeviceInstanceAddedDelegate;
        public Ixmebex.Generic.DataTypes.Primitives.SuperDelegate m_DeviceInstanceRemovedDelegate;
        public Ixmebex.Generic.DataTypes.Primitives.SuperDelegate m_InitialisationCompleteDelegate;
        public Ixmebex.Generic.DataTypes.Primitives.SuperDelegate m_OperationalStatusChangedDelegate;
        public Ixmebex.Generic.DataTypes.Primitives.SuperDelegate m_DevicePropertyChangedDelegate;
        public Ixmebex.Generic.DataTypes.Primitives.SuperDelegate m_NavControllerPropertyChangedDelegate;
        public Ixmebex.Generic.DataTypes.Primitives.SuperDelegate m_DeviceInstanceReadyDelegate;
        public Ixmebex.Generic.DataTypes.Primitives.SuperDelegate m_CommunicationsControllerAddedDelegate;
        /// <summary>
        /// Passed to every transceiver by UpdateMasterSlaveTcvrComms, so slave receive data from
        /// any transceiver reaches the subscribers of SubscribeTo_RemoteTcvrCommsPresent.
        /// </summary>
        public Ixmebex.Generic.DataTypes.Primitives.SuperDelegate m_RemoteTcvrCommsPresentDelegate;
        public Ixmebex.Generic.DataTypes.Primitives.SuperDelegate m_NavigationControllerHealthDelegate;
        public Ixmebex.Generic.DataTypes.Primitives.SuperDelegate m_DeviceAlarmsDelegate;
        public Ixmebex.Generic.DataTypes.Primitives.SuperDelegate m_DeviceEventsDelegate;
        /// <summary>
        /// Fired by FireJobSave to ask subscribers to save the job. Subscribers are added through
        /// SubscribeToJobUpdateSaveRequest.
        /// </summary>
        protected readonly Ixmebex.Generic.DataTypes.Primitives.SuperDelegate m_JobUpdateEventDelegate = new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("m_JobUpdateEventDelegate");

        private DataObjectUID m_ComponentUID = default;
        /// <summary>
        /// Environmental values given to every ranging device when it is created and when it
        /// reports ready. Until SetEnvironmentalData runs, the sound speeds stay at
        /// double.MinValue, the range at 0 and the latitude at 60.
        /// </summary>
        private uint m_nMaximumRange = 0;
        private double m_dSurfaceSoundSpeed = double.MinValue;
        private double m_dAverageSoundSpeed = double.MinValue;
        private double m_dLatitude = 60;
        /// <summary>
        /// Starts true, so the health timer and telemetry retargeting do nothing until
        /// JobFinishLoading or NewJobStartLoading clears it. RequestPermissionToSuspend sets it
        /// again.
        /// </summary>
        private bool m_bSuspended = true;
        /// <summary>
        /// Source UID for the TOD alarms that this manager raises itself.
        /// </summary>
        private DeviceUID m_uid = new DeviceUID();

        private DeviceManagerCore.DeviceManagerDiagnostics Delegate_DeviceManagerDiagnostics;
        private AcousticConfigurationEngine m_AcousticConfigurationEngine;
        /// <summary>
        /// Set by CancelIdentify and polled by IdentifyBeacons after each beacon is identified.
        /// </summary>
        private bool m_bCancelIdentify;

        /// <summary>
        /// Device UID types whose primary and secondary port objects are given
        /// PortFunction.Error_Application when such a device is created or loaded.
        /// </summary>
        private readonly List<Type> ListOfDevicesWithOutputCapability = new List<Type>(new Type[] { typeof(TransceiverDeviceUID), typeof(ReportDeviceUID), typeof(INSDeviceUID), typeof(ScoutAHRSDeviceUID), typeof(RCDDeviceUID), typeof(PANDeviceUID), typeof(SignalTowerDeviceUID) });

        /// <summary>
        /// Remembers which beacons used a transceiver for telemetry before they were moved to another transceiver,
        /// so that they can be given back when that transceiver recovers
        /// </summary>
        private Dictionary<DeviceUID, List<DeviceUID> > m_OriginalTransceiverAssignment = new Dictionary<DeviceUID, List<DeviceUID>>();

        /// <summary>
        /// Write lock taken by AssignDataChannel and by the three port routines of the health pass,
        /// each with a 33000 timeout. A port reassignment therefore never interleaves with the
        /// timer closing or reconnecting ports.
        /// </summary>
        private LevelledReaderWriterLockSlim m_portReassignmentLockObject = new LevelledReaderWriterLockSlim(0x7, "PortReassignmentLock");

        #endregion Declarations

        /// <summary>
        /// Signature for the diagnostic sinks added through SubScribeTo_DeviceDiagnostics.
        /// LogDiagnostic hands them one timestamped line at a time.
        /// </summary>
        public delegate void DeviceManagerDiagnostics(string sDiagnosticMessage);

        //
        // Constructor
        //

        public DeviceManagerCore(Tuple<Type, FusionPlugin>[] customDevices = null, ICommunicationsController customCommsController = null)
        {
            // The time provider comes first because RangingDisseminator, the communication factory
            // and every later device take it.
            m_TimeProvider = new Ixmebex.Time.TimeProvider();  
            
            global::Ixmebex.Devices.Transceivers.RangingDisseminator.RangingDisseminator.Initialise(m_TimeProvider);

            // One container per UID type. CreateDevice, GetDevice and RemoveDevice find devices
            // only through these keys, so a new device category needs an entry here or in
            // customDevices.
            m_DeviceList.Add(typeof(TransceiverDeviceUID), new _Transceiver());
            m_DeviceList.Add(typeof(BeaconDeviceUID), new _Beacon());
            m_DeviceList.Add(typeof(PositionDeviceUID), new _GPS());
            m_DeviceList.Add(typeof(PitchRollDeviceUID), new global::Devices.Attitude._Attitude());
            m_DeviceList.Add(typeof(ERA_DeviceUID), new ERA_Interface._ERA());
            m_DeviceList.Add(typeof(HeadingDeviceUID), new global::Devices._Heading());
            m_DeviceList.Add(typeof(ReportDeviceUID), new _Reports());
            m_DeviceList.Add(typeof(TODDeviceUID), new _TOD());
            m_DeviceList.Add(typeof(PANDeviceUID), new _PAN());
            m_DeviceList.Add(typeof(RCDDeviceUID), new _RCD());
            m_DeviceList.Add(typeof(SystemStatusDeviceUID), new Ixmebex.Devices._SystemStatus());
            m_DeviceList.Add(typeof(AlarmReportDeviceUID), new Ixmebex.Devices.AlarmReport());
            m_DeviceList.Add(typeof(SignalTowerDeviceUID), new _SignalTower());
            m_DeviceList.Add(typeof(DeploymentMachineDeviceUID), new _DeploymentMachine());
            m_DeviceList.Add(typeof(GuidanceDeviceUID), new _Guidance());
            m_DeviceList.Add(typeof(SoundSpeedDeviceUID), new _SoundSpeed());
            m_DeviceList.Add(typeof(DepthDeviceUID), new Depth._PressureDepth());
            m_DeviceList.Add(typeof(INSDeviceUID), new global::Devices._INS());
            m_DeviceList.Add(typeof(ScoutAHRSDeviceUID), new _Scout());
            
            // Plugins supplied by the caller are added after the built-in ones, each under its own
            // UID type key.
            if (customDevices != null)
            {
                foreach (var (UID, Plugin) in customDevices)
                {
                    m_DeviceList.Add(UID, Plugin);
                }
            }

            // The layer is built before the timer starts, because the health handler calls into
            // it.
            m_NSHLayer = new CommunicationFactory(m_TimeProvider, ProductSettings.IsRanger2MiniWithESH());

            // The timer starts now, but its handler skips every check while m_bSuspended still
            // holds its initial true.
            m_SystemHealthTimer.Interval = 1000; // 1s
            m_SystemHealthTimer.Elapsed += M_SystemHealthTimer_Elapsed;
            m_SystemHealthTimer.Start();

            // Discovery runs only when the product settings report the ESH variant. The discovery
            // object is not kept after StartDiscovery.
            if (ProductSettings.IsRanger2MiniWithESH())
            {
                global::Ixmebex.Communication.DeviceDiscovery deviceDiscovery = new global::Ixmebex.Communication.DeviceDiscovery(m_NSHLayer);
                deviceDiscovery.StartDiscovery();
            }

            if (m_NSHLayer != null)
            {
                // Controller property, alarm and event relays are subscribed here, before the
                // manager's own SuperDelegates exist further down.
                bool bSubscribed = m_NSHLayer.SubscribeTo_NavControllerPropertyChanged(ChildNavControllerPropertyUpdateHandler, 0);
                bool alarmSubscribed = m_NSHLayer.SubscribeTo_DeviceAlarms(new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate(ChildDeviceAlarmHandler), 0);
                bool eventSubscribed = m_NSHLayer.SubscribeTo_DeviceEvents(new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate(ChildDeviceEventHandler), 0);
                // Primary, secondary and tertiary controllers are always added, each with a fresh
                // UID. A caller-supplied controller is added after them.
                bool bInit = m_NSHLayer.AddController(ControllerType.Primary, new DeviceUID());



                bool bInitSec = m_NSHLayer.AddController(ControllerType.Secondary, new DeviceUID());

                bool bInitTert = m_NSHLayer.AddController(ControllerType.Tertiary, new DeviceUID());

                if (customCommsController != null)
                {
                    m_NSHLayer.AddController(customCommsController, new DeviceUID());
                }
            }


            // All outgoing SuperDelegates are created here, so subscribers can only attach once
            // the constructor has passed this point.
            m_DeviceUpdatedDelegate = new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("m_DeviceUpdatedDelegate");
            m_DeviceInstanceAddedDelegate = new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("m_DeviceInstanceAddedDelegate");
            m_DeviceInstanceRemovedDelegate = new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("m_DeviceInstanceRemovedDelegate");
            m_InitialisationCompleteDelegate = new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("m_InitialisationCompleteDelegate");
            m_OperationalStatusChangedDelegate = new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("m_OperationalStatusChangedDelegate");
            m_DevicePropertyChangedDelegate = new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("m_DevicePropertyChangedDelegate");
            m_DeviceInstanceReadyDelegate = new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("m_DeviceInstanceReadyDelegate");
            m_NavControllerPropertyChangedDelegate = new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("m_NavControllerPropertyChangedDelegate");
            m_CommunicationsControllerAddedDelegate = new SuperDelegate("m_CommunicationsControllerAddedDelegate");
            m_RemoteTcvrCommsPresentDelegate = new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("m_RemoteTcvrCommsPresentDelegate");
            m_NavigationControllerHealthDelegate = new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("m_NavigationControllerHealthDelegate");
            m_DeviceAlarmsDelegate = new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("m_DeviceDeviceAlarmsDelegate");
            m_DeviceEventsDelegate = new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("m_DeviceDeviceEventsDelegate");

            // Set to null first, so the component UID stays null if the hash-based construction
            // below throws. ComponentUID.Value is used whenever the manager raises its own device
            // events.
            m_ComponentUID = null;



            // The acoustic engine and the property controller singleton both receive this
            // instance, so they are created only after the containers and delegates exist.
            m_AcousticConfigurationEngine = new AcousticConfigurationEngine(this);

            IDevicePropertyController PC = DevicePropertyController.CreateSingletonInstance(this);

            try
            {
                // Built from the hash of the class's full type name, so every instance in the
                // process gets the same component UID.
                m_ComponentUID = new DataObjectUID(typeof(DeviceManagerCore).ToString().GetHashCode());
            }
            catch (Exception exc)
            {
                // A failure here is logged only; construction continues with a null component UID.
                WindowsEvent.Log(exc.ToString());
            }
        }

        /// <summary>
        /// The provider created in the constructor. The health timer reads its time source and
        /// common time.
        /// </summary>
        public ITimeProvider TimeProvider
        {
            get
            {
                return m_TimeProvider;
            }
        }

        /// <summary>
        /// Stores the values for devices created later and pushes them to every current IRanging
        /// device. A null argument leaves everything unchanged. The latitude also goes to the
        /// static Converters.Latitude, which the whole process shares. A failure on one device is
        /// logged and the rest are still updated.
        /// </summary>
        public void SetEnvironmentalData(EnvironmentalData environmentalData)
        {
            if (environmentalData != null)
            {
                m_dSurfaceSoundSpeed = environmentalData.SurfaceSoundSpeed;
                m_dAverageSoundSpeed = environmentalData.AverageSoundSpeed;
                m_nMaximumRange = environmentalData.MaximumRange;
                m_dLatitude = environmentalData.Latitude;
                Ixmebex.Environmental.Converters.Latitude = environmentalData.Latitude;
                foreach (IDevice device in GetDeviceList())
                {
                    try
                    {
                        if (device is IRanging)
                        {
                            (device as IRanging).SetEnvironmentalData(environmentalData.AverageSoundSpeed, environmentalData.SurfaceSoundSpeed, environmentalData.MaximumRange);
                        }
                    }
                    catch (Exception exc)
                    {
                        WindowsEvent.Log(exc.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Starts from GetAvailableDeviceForType and removes more entries: the first entry of the
        /// excluded type named in this method, GDT transceivers and their subclasses when 5G is
        /// unsupported, and one more transceiver family under the DP product check. For example,
        /// with Supports5G false, a list holding Transceiver_GDT and a subclass of it loses both.
        /// </summary>
        public List<DeviceTypeInformation> GetAvailableDeviceForTypeExcludingIWAND(Type deviceType)
        {
            List<DeviceTypeInformation> list = GetAvailableDeviceForType(deviceType);

            foreach (DeviceTypeInformation info in list)
            {
                if (info.Type == typeof(iWAND))
                {
                    // Breaking right after Remove ends the foreach before the changed list is
                    // enumerated again, so only the first match is removed.
                    bool res = list.Remove(info);
                    break;
                }
            }

            // RemoveAll covers the base class and every subclass at any depth, because
            // IsSubclassOf walks the whole inheritance chain.
            if (ProductSettings.Supports5G == false)
            {
                if (list.Count > 0)
                {
                    int res = list.RemoveAll(info => info.Type.IsSubclassOf(typeof(Transceiver_GDT)) || info.Type == typeof(Transceiver_GDT));
                }
            }

            if (ProductSettings.IsRanger2DP())
            {
                if (list.Count > 0)
                {
                    int res = list.RemoveAll(info => info.Type.IsSubclassOf(typeof(RovNav6)) || info.Type == typeof(RovNav6));
                }
            }

            return list;
        }

        public List<DeviceTypeInformation> GetAvailableDeviceForType(Type deviceType)
        {
            List<DeviceTypeInformation> list = new List<DeviceTypeInformation>();

            try
            {
                // The indexer throws for an unregistered UID type. The catch then returns the list
                // as it stands, which is still empty at that point.
                FusionPlugin container = m_DeviceList[deviceType];      // get the device container
                if (container != null)
                {
                    // The container lists every concrete type it can create, together with its
                    // port and association requirements.
                    List<FusionPluginInformation> availableTypeContainers = container.AvailableDeviceTypes();
                    foreach (FusionPluginInformation deviceContainerInfo in availableTypeContainers)
                    {
                        // Remove all types in the product builder
                        if (ProductSettings.Supports5G == false)
                        {
                            // Six beacon and transceiver types are skipped whenever
                            // ProductSettings.Supports5G is false.
                            if (deviceContainerInfo.DeviceType == typeof(Compatt5)) continue;
                            if (deviceContainerInfo.DeviceType == typeof(DPT)) continue;
                            if (deviceContainerInfo.DeviceType == typeof(DPTi)) continue;
                            if (deviceContainerInfo.DeviceType == typeof(GyroCompatt5)) continue;
                            if (deviceContainerInfo.DeviceType == typeof(WSM)) continue;
                            if (deviceContainerInfo.DeviceType == typeof(WSM6)) continue;
                        }

                        // Every entry carries the same port list, fetched again from the
                        // communication layer for each type.
                        list.Add(new DeviceTypeInformation(deviceContainerInfo.DeviceType, deviceContainerInfo.Name, GetAvailableSerialPorts(), deviceContainerInfo.PortIdentifiers, deviceContainerInfo.AssociatedDeviceRequired,deviceContainerInfo.Is6GDevice, deviceContainerInfo.AssociatedDeviceType));
                    }
                }

                // Existing transceivers narrow the offer to their own generation. A transceiver
                // whose current settings are IType4Properties removes Transceiver_GDT and its
                // direct subclasses. Any other transceiver removes Transceiver_HPT and its direct
                // subclasses, except one type the code keeps. BaseType matches one level of
                // inheritance only. If both generations are present, both families are removed.
                List<IDevice> devices = GetDevicesByType(deviceType);
                foreach (IDevice device in devices)
                {
                    if (device is ITransceiver)
                    {
                        ITransceiver tr = device as ITransceiver;

                        if (tr != null)
                        {
                            if (tr.GetCurrentSettings() is IType4Properties)
                            {
                                int res = list.RemoveAll(info => info.Type == typeof(Transceiver_GDT));
                                int res1 = list.RemoveAll(info => info.Type.BaseType == typeof(Transceiver_GDT));
                            }
                            else
                            {
                                int res = list.RemoveAll(info => info.Type == typeof(Transceiver_HPT));
                                int res1 = list.RemoveAll(info => info.Type.BaseType == typeof(Transceiver_HPT) && info.Type != typeof(iWAND));
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }

            return list;
        }

        /// <summary>
        /// Adds advisory messages for a beacon and returns true when at least one was added. A
        /// non-beacon UID, an unknown beacon or an exception gives false and no message. sMessages
        /// must not be null, because messages are appended to it. Messages are only ever added,
        /// never removed.
        /// </summary>
        public bool CheckAcousticConfiguration(DeviceUID deviceUID, ref List<string> sMessages)
        {
            bool result = false;
            try
            {
                if (deviceUID is BeaconDeviceUID)
                {
                    IBeacon ibeacon = GetDevice(deviceUID) as IBeacon;

                    if (ibeacon != null)
                    {
                        List<ITransceiver> tcvrs = this.GetDeviceListByType<ITransceiver>();
                        
                        bool bUseT4WidebandTxEmitter = false;
                        bool bUseT4WidebandTxReceiver = false;
                        // The transceiver scan sets two independent flags. A type-4 transceiver
                        // with exactly 5 elements enables the channel-type advice; one with more
                        // than 5 enables the high-angle frequency advice. A system can have both.
                        for (int i = 0; i < tcvrs.Count; i++)
                        {
                            if (tcvrs[i].GetCurrentSettings() is IType4Properties)
                            {
                                if (tcvrs[i].GetCurrentSettings().NumberofElements == 5)
                                {
                                    bUseT4WidebandTxEmitter = true;
                                }

                                if (tcvrs[i].GetCurrentSettings().NumberofElements > 5)
                                {
                                    bUseT4WidebandTxReceiver = true;
                                }
                            }
                        }

                        // Any beacon that is not type 4, or that uses an NBTS channel, gets this
                        // message whatever transceivers exist.
                        if (ibeacon.IsType4Beacon() == false || ibeacon.Address.ChannelInformation.SignalType == SignalType.Tone)
                        {
                            sMessages.Add("Superior performance will be achieved using a Ixmebex Wideband2 6G beacon.\r\n");
                            result = true;
                        }

                        // Example: with a 5-element type-4 transceiver and a beacon whose channel
                        // type derives from HPRChannel, the address-range message is added.
                        if (bUseT4WidebandTxEmitter)
                        {
                            if (ibeacon.Address.ChannelInformation.ChannelType.IsSubclassOf(typeof(HPRChannel)))
                            {
                                // This allows more channels for the Wideband2 full hemisphere (or 270) emitter
                                sMessages.Add("For precise USBL tracking use Wideband 2 addresses 25XX-31XX or 57XX-63XX.\r\n");
                                result = true;
                            }
                        }

                        // The next part of the code checks D-transceiver is linked to beacon!
                        if (bUseT4WidebandTxReceiver)
                        {
                            int lo_lowlimitFreq = 21500;  // Wideband H/P High frequencies
                            int hi_Freq = 27000;  // Wideband H/P High frequencies

                            // The frequency test uses only the first entry of FrequencyHz and
                            // passes when 21500 < f <= 27000. A first frequency of 21500 or 20000
                            // therefore adds the message and 25000 does not, unless the channel
                            // derives from HPRChannel or is NBTS.
                            if (ibeacon.Address.ChannelInformation.ChannelType.IsSubclassOf(typeof(HPRChannel)) ||
                                ibeacon.Address.ChannelInformation.SignalType == SignalType.Tone ||
                                (ibeacon.Address.ChannelInformation.FrequencyHz[0] <= lo_lowlimitFreq || ibeacon.Address.ChannelInformation.FrequencyHz[0] > hi_Freq)
                            )
                            {
                                // Wideband2 has channels 20XX to 24XX that allow full tracking up to 84 degs requiring an 5-element tcvr
                                sMessages.Add("For high angle tracking (>70°) use Wideband 2 addresses 20XX-24XX or Wideband 2+ addresses 52XX-56XX.\r\n");
                                result = true;
                            }
                        }
                    }
                }
            }
            catch(Exception exc)
            {
                WindowsEvent.Log(exc);
            }

            return result;
        }

        //
        // Event responses
        //
        private void M_SystemHealthTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping first and restarting at the end means a slow pass delays the next tick
            // instead of overlapping it.
            m_SystemHealthTimer.Stop();
            
            // While suspended the whole pass is skipped, but the timer is still restarted, so
            // checks resume on the first tick after the flag clears.
            if (!m_bSuspended)
            {
                try
                {
                    // The single null entry makes the handler's outer loop run exactly once; its
                    // arguments are not read.
                    NavigationControllerStatusHandler(null, new List<EventArgs>() { null });

                    // The TOD check runs only when an NSH or ESH time source exists and common
                    // time is known. Without a time source, any raised alarm is cleared in the
                    // else branch below.
                    if (TimeProvider != null && TimeProvider.HaveNshOrEsh)
                    {
                        if (((ITimeConverter)TimeProvider).GetApproximateCommonTime() != CommonTime.MinValue)
                        {
                            ETimeSource ts = TimeProvider.TimeSource;

                            // The alarm flag makes these fire once per change. Inconsistent while
                            // clear raises the alarm, consistent while raised clears it, and
                            // repeated ticks in the same state send nothing.
                            if (IsTODTimeSourceConsistent(ts))
                            {
                                if (m_bTODAlarmRaised)
                                {
                                    m_bTODAlarmRaised = false;
                                    m_DeviceAlarmsDelegate.Fire(this, new Ixmebex.Communication.DeviceAlarmEventArgs(m_uid, DeviceAlarms.TOD_NEEDS_ATTENTION, Ixmebex.Communication.DeviceAlarmState.CLEARED, EmptyList));
                                }
                            }
                            else if (!m_bTODAlarmRaised)
                            {
                                m_bTODAlarmRaised = true;
                                m_DeviceAlarmsDelegate.Fire(this, new Ixmebex.Communication.DeviceAlarmEventArgs(m_uid, DeviceAlarms.TOD_NEEDS_ATTENTION, Ixmebex.Communication.DeviceAlarmState.RAISED, EmptyList));
                            }
                        }
                    }
                    else if (m_bTODAlarmRaised)
                    {
                        m_bTODAlarmRaised = false;
                        m_DeviceAlarmsDelegate.Fire(this, new Ixmebex.Communication.DeviceAlarmEventArgs(m_uid, DeviceAlarms.TOD_NEEDS_ATTENTION, Ixmebex.Communication.DeviceAlarmState.CLEARED, EmptyList));
                    }

                    // Runs on every unsuspended tick, after the TOD logic. An exception here is
                    // logged with the rest of the pass.
                    m_NSHLayer.CheckForAmbiguousNetworkConfiguration();
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc);
                }
            }

            m_SystemHealthTimer.Start();
        }

        /// <summary>
        /// Explicit IDisposable implementation. Disposing runs the full Shutdown, which stops the
        /// timer and removes every device.
        /// </summary>
        void IDisposable.Dispose()
        {
            Shutdown();
        }

        /// <summary>
        /// Matches the exact runtime type of each device's UID, so a device whose UID is a subclass
        /// is not counted under the base type.
        /// </summary>
        public List<IDevice> GetDevicesByType(Type type)
        {
            List<IDevice> list = new List<IDevice>();

            foreach (IDevice device in GetDeviceList())
            {
                try
                {
                    // A device whose UID access throws is logged and left out; the scan continues.
                    if (type == device.UID.GetType())
                    {
                        list.Add(device);
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return list;
        }

        /// <summary>
        /// The function retrieves all the report observations types
        /// </summary>
        /// <returns>A list of ReportsInterface.IReport observations</returns>
        public List<ReportsInterface.IReport> GetAllReports()
        {
            List<IDevice> devicelist = GetDeviceList();
            List<ReportsInterface.IReport> reports = new List<ReportsInterface.IReport>();
            try
            {
                foreach (IDevice device in devicelist)
                {
                    // The report interface is tested on the device object itself, not on its UID
                    // type.
                    ReportsInterface.IReport report = device as ReportsInterface.IReport;

                    if (report != null)
                    {
                        reports.Add(report);
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }

            return reports;
        }

        /// <summary>
        /// Counts up from 1 and returns the first base-number name no device uses, even when the
        /// plain base name is free. Example: with devices named "Beacon-1" and "Beacon-2", the base
        /// "Beacon" gives "Beacon-3"; with neither present it gives "Beacon-1". Names are compared
        /// case-sensitively.
        /// </summary>
        public string GetUniqueName(string sBaseName)
        {
            List<string> sMatches = new List<string>();
            string sMatch = "";

            try
            {
                foreach (IDevice device in GetDeviceList())
                {
                    sMatches.Add(device.Name);
                }

                int i = 0;
                bool bLoop = true;
                do
                {
                    i++;
                    // The loop always ends, because the device list is finite and i keeps rising
                    // until a free suffix is found.
                    sMatch = sBaseName + "-" + i;
                    if (!sMatches.Contains(sMatch))
                    {
                        bLoop = false;
                    }
                }
                while (bLoop);
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }

            return sMatch;
        }

        /// <summary>
        /// Delegates to BeaconConfigurationManager with the full current device list. When the UID
        /// is not a known beacon, the default DeviceManagerResult is returned unchanged.
        /// </summary>
        public IDeviceManagerResult CanBeaconBeAdded(DeviceProperties DeviceProps)
        {
            IDeviceManagerResult result = new DeviceManagerResult();
            try
            {
                IBeacon beacon = GetDevice(DeviceProps.DeviceUID) as IBeacon;

                if (beacon != null)
                {
                    result = BeaconConfigurationManager.CanBeaconBeAdded(beacon, GetDeviceList());
                }
            }
            catch(Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }
            return result;
        }

        /// <summary>
        /// Accepts every request and returns a fresh default result without looking at the device.
        /// </summary>
        public IDeviceManagerResult CanDeviceBeCreated(IDevice DeviceType)
        {
            return new DeviceManagerResult();
        }

        /// <summary>
        /// Filters GetDeviceList by interface or class. The cast goes through object because T has
        /// no constraint that would allow a direct cast from IDevice.
        /// </summary>
        public List<T> GetDeviceListByType<T>()
        {
            List<IDevice> DeviceUIDList = GetDeviceList();

            List<T> ConvertedList = new List<T>();

            foreach(IDevice device in DeviceUIDList)
            {
                try
                {
                    if (device is T)
                    {
                        T deviceContainer = (T)((object)device);
                        ConvertedList.Add(deviceContainer);
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return ConvertedList;
        }

        /// <summary>
        /// Returns the singleton that the constructor created with this manager.
        /// </summary>
        public IDevicePropertyController GetPropertyController()
        {
            return DevicePropertyController.GetInstance();
        }

        /// <summary>
        /// Builds a new tracker on each call; trackers are not shared or cached.
        /// </summary>
        public PingerTracking.IPingerTracker GetPingerTracker()
        {
            return new global::DeviceManager.Pinger_Tracking.PingerTracker(this);
        }

        /// <summary>
        /// Returns the first navigation controller the communication layer reports, or null when
        /// there is none or the lookup fails.
        /// </summary>
        public INavigationController GetNavigationController()
        {
            INavigationController navController = null;

            try
            {
                if (m_NSHLayer != null)
                {
                    navController = m_NSHLayer.GetFirstNavigationController();
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }

            return navController;
        }

        /// <summary>
        /// Returns true when the layer lists at least one navigation controller of any kind. It
        /// returns false when none are listed, when there is no layer, or when the call fails.
        /// </summary>
        public bool IsThereAtLeastOnePTPCapableNavigationController()
        {
            List<INavigationController> ls = new List<INavigationController>();
            bool status = false;

            try
            {
                if (m_NSHLayer != null)
                {
                    ls = m_NSHLayer.GetAllNavigationControllers();

                    foreach (INavigationController nvAvi in ls)
                    {
                        status = true;
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }

            return status;
        }

        /// <summary>
        /// Thin wrapper over the layer lookup. Null comes back when there is no layer, the UID is
        /// unknown or the lookup throws.
        /// </summary>
        public ICommunicationsController GetCommunicatonsController(DeviceUID ControllerID)
        {
            ICommunicationsController controller = null;

            try
            {
                if (m_NSHLayer != null)
                {
                    controller = m_NSHLayer.GetCommunicatonsController(ControllerID);
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }

            return controller;
        }

        //
        // Function to handle Observations, return a potentially new observation or null
        //
        public List<IDataItem> GetObservation(List<IDataItem> observations, ITimeConverter timeConverter)
        {
            // Each item whose source is a known device goes through that device's GetObservation.
            // Items without a DeviceUID source, items from unknown devices and null results are
            // dropped, so the output can be shorter than the input. A failure on one item is
            // logged and the others continue.
            List<IDataItem> finalobservations = new List<IDataItem>();

            foreach (IDataItem dataItem in observations)
            {
                try
                {
                    DeviceUID deviceUID = dataItem.SourceUID as DeviceUID;
                    if (deviceUID != null)
                    {
                        IDevice device = GetDevice(deviceUID);
                        if (device != null)
                        {
                            // Items that arrive unstamped get the current PC time before the
                            // device sees them. This changes the caller's own item object.
                            if (dataItem.TimeStamp == InstrumentTime.MinValue)
                            {
                                dataItem.TimeStamp = Ixmebex.Helpers.PCInstrumentTime.Now;
                            }
                            IDataItem item = device.GetObservation(dataItem, timeConverter);
                            if (item != null)
                            {
                                //Copy over the assocUID and the parentUID from the original item, as the individual devices
                                //may not be assigned ones or have them availble
                                item.AssocUID = dataItem.AssocUID;
                                // Source, parent and association UIDs are copied back after the
                                // device returns, so the output always carries the input item's
                                // identity.
                                item.ParentUID = dataItem.ParentUID;
                                item.SourceUID = dataItem.SourceUID;
                                finalobservations.Add(item);
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
            return finalobservations;
        }

        [CLSCompliant(false)]
        public virtual DeviceProviderType GetProviderType()
        {
            return DeviceProviderType.Error_DeviceProvider;
        }



        /// <summary>
        /// Changes the concrete device type. If the device already had a type, its primary and
        /// secondary ports are released and taken again under the same names, and the fresh port
        /// objects are set on the device. The first INS device is then set as its pass-through.
        /// </summary>
        public bool SetDeviceInstanceType(DeviceUID nDeviceUID, Type deviceType)
        {
            bool bResult = false;

            try
            {
                IDevice iDevice = GetDevice(nDeviceUID);
                if (iDevice != null)
                {
                    Type oldDeviceType = iDevice.DeviceType;

                    iDevice.DeviceType = deviceType;
                    bool highPriority = iDevice.HighPriorityComms;
                    // A device with no previous type skips the port re-acquisition and only gets
                    // the pass-through step.
                    if (oldDeviceType != null)
                    {
                        string chnl = iDevice.DataPort(PortAllocation.Primary);
                        if (string.IsNullOrEmpty(chnl) == false)
                        {
                            bool isReleased = m_NSHLayer.ReleaseDevice(iDevice.DataPort(PortAllocation.Primary));
                            // Priority is read before the type change and reused, so the port is
                            // taken again at the device's existing priority.
                            ICommunicationDevice device = m_NSHLayer.GetDeviceAddRef(chnl, highPriority);
                            if (device != null)
                            {
                                bool bDevRes = iDevice.SetCommsInterface(device, PortAllocation.Primary);
                            }
                        }
                            
                        string chnlSec = iDevice.DataPort(PortAllocation.Secondary);
                        if (string.IsNullOrEmpty(chnlSec) == false)
                        {
                            bool isReleasedSec = m_NSHLayer.ReleaseDevice(iDevice.DataPort(PortAllocation.Secondary));
                            ICommunicationDevice deviceSec = m_NSHLayer.GetDeviceAddRef(chnlSec, highPriority);
                            if (deviceSec != null) 
                            {
                                bool bDevResSecondary = iDevice.SetCommsInterface(deviceSec, PortAllocation.Secondary);
                            }
                                
                        }
                    }
                    GetPassThroughDevice(iDevice);
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }

            return bResult;
        }


        /// <summary>
        /// Gives the device the first device whose UID is an INSDeviceUID as its pass-through.
        /// Nothing happens when there is no INS device or the device is null.
        /// </summary>
        private void GetPassThroughDevice(IDevice device)
        {
            List<IDevice> DeviceList = GetDeviceList();
            try
            {
                IDevice Lodestar = DeviceList.Find(item => item.UID is INSDeviceUID);

                if (device != null && Lodestar != null)
                {
                    device.SetPassThroughDevice(Lodestar);
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }
        }

        /// <summary>
        /// Returns the container's plugin types. When third-party attitude is not supported, the
        /// pitch/roll list is replaced by a single fixed type. An unregistered UID type throws in
        /// the indexer, and null is returned.
        /// </summary>
        public Type[] GetDeviceTypes(Type type)
        {
            Type[] typeList = null;

            try
            {
                typeList = m_DeviceList[type].GetAvailablePluginTypes();

                if (ProductSettings.SupportsThirdPartyAttitude() == false)
                {
                    if (type == typeof(PitchRollDeviceUID))
                    {
                        // The old array is cleared before being replaced, so a caller that still
                        // holds it sees only nulls.
                        Array.Clear(typeList, 0, typeList.Length);
                        typeList = new Type[1];
                        typeList[0] = typeof(SON2);
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.ToString());
            }
            return typeList;
        }

        /// <summary>
        /// Finds the container that holds the instance and takes its plugin types, with the same
        /// pitch/roll restriction. Each existing transceiver then removes the other generation:
        /// type-4 settings drop Transceiver_GDT and its direct subclasses, any other settings drop
        /// Transceiver_HPT and its direct subclasses. The result is null when no container holds
        /// the UID.
        /// </summary>
        public Type[] GetDeviceTypes(DeviceUID deviceUID)
        {
            Type[] typeList = null;
            try
            {
                foreach (KeyValuePair<Type, FusionPlugin> item in m_DeviceList)
                {
                    FusionPlugin container = item.Value;
                    if (container != null)
                    {
                        if (container.InstanceExists(deviceUID))
                        {
                            typeList = container.GetAvailablePluginTypes();
                            if (ProductSettings.SupportsThirdPartyAttitude() == false)
                            {
                                if (deviceUID is PitchRollDeviceUID)
                                {
                                    Array.Clear(typeList, 0, typeList.Length);
                                    typeList = new Type[1];
                                    typeList[0] = typeof(SON2);
                                }
                            }
                            // The first container that reports the instance wins; the remaining
                            // containers are not asked.
                            break;
                        }
                    }
                }

                List<IDevice> tcvrList = GetDevicesByType(typeof(TransceiverDeviceUID));
                foreach (IDevice iDevice in tcvrList)
                {
                    if (iDevice is ITransceiver)
                    {
                        ITransceiver tr = iDevice as ITransceiver;

                        if (tr != null)
                        {
                            if (tr.GetCurrentSettings() is IType4Properties)
                            {
                                List<Type> T4Types = new List<Type>(typeList);
                                int res = T4Types.RemoveAll(info => info == typeof(Transceiver_GDT));
                                int res1 = T4Types.RemoveAll(info => info.BaseType == typeof(Transceiver_GDT));
                                typeList = T4Types.ToArray();
                            }
                            else if (!(tr.GetCurrentSettings() is IType4Properties))
                            {
                                List<Type> T3Types = new List<Type>(typeList);
                                T3Types.RemoveAll(info => info == typeof(Transceiver_HPT));
                                T3Types.RemoveAll(info => info.BaseType == typeof(Transceiver_HPT));
                                typeList = T3Types.ToArray();
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }


            return typeList;
        }

        /// <summary>
        /// Accepts only NavControllerDeviceUID; any other type returns null. The controller kind
        /// follows the product check (ESH or NSH), and its permanent power flag comes from
        /// ProductSettings. An added event and an Uninitialised Data_Comms status are published, so
        /// listeners hold that status until the health timer reports a real state.
        /// </summary>
        public DeviceUID CreateNavigationController(Type nDeviceTypeUID)
        {
            DeviceUID deviceUID = null;

            try
            {
                if (nDeviceTypeUID == typeof(NavControllerDeviceUID))
                {
                    deviceUID = new NavControllerDeviceUID();

                    if (ProductSettings.IsRanger2MiniWithESH())
                    {
                        bool bInitialised = m_NSHLayer.AddController(ControllerType.ESH, deviceUID);
                    }
                    else
                    {
                        bool bInitialised = m_NSHLayer.AddController(ControllerType.NSH, deviceUID);
                    }

                    // GetNavigationController returns null for an unknown UID, so a failed
                    // AddController ends in the catch, and the returned UID still names the
                    // controller.
                    GetNavigationController(deviceUID).RequiresPermanentPower = ProductSettings.RequiresPermanentPower();

                    m_DeviceInstanceAddedDelegate.Fire(this, new DeviceInstanceAddedEventArgs(nDeviceTypeUID, deviceUID, "", "", "TODO!", "TODO!", (Type[])null, (HashSet<Type>)null));
                    Dictionary<DeviceCapability, DeviceCapabilityStatus> state = new Dictionary<DeviceCapability, DeviceCapabilityStatus>();
                    state.Add(DeviceCapability.Data_Comms, new DeviceCapabilityStatus(PCInstrumentTime.Now, CapabilityStatus.Uninitialised));
                    ChildOperationalStatusChangedHandler(this, new List<EventArgs>() { new OperationalStatusChangedEventArgs(deviceUID,OperationalStatus.Uninitialised, state)});

                    ChildOperationalStatusChangedHandler(this, new List<EventArgs>() { new OperationalStatusChangedEventArgs(deviceUID, OperationalStatus.Uninitialised, state) });
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }

            return deviceUID;
        }

        /// <summary>
        /// Unsubscribes from the controller's communication state first, then removes it from the
        /// layer, uninitialises it and fires the removed event. An unknown UID returns false and
        /// fires nothing.
        /// </summary>
        public bool RemoveNavigationController(DeviceUID nDeviceUID)
        {
            bool bRemoved = false;

            try
            {
                INavigationController navController = GetCommunicatonsController(nDeviceUID) as INavigationController;

                if (navController != null)
                {
                    navController.UnSubscribeTo_CommunicationState(NavigationControllerStatusHandler);
                    bRemoved = m_NSHLayer.RemoveController(nDeviceUID);
                    
                    navController.UnInitialise();

                    m_DeviceInstanceRemovedDelegate.Fire(this, new DeviceInstanceRemovedEventArgs(nDeviceUID));
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }

            return bRemoved;
        }

        /// <summary>
        /// Only a UID whose exact type is NavControllerDeviceUID is looked up; other UIDs give
        /// null. A null UID throws inside, is logged, and also gives null.
        /// </summary>
        public INavigationController GetNavigationController(DeviceUID nDeviceUID)
        {
            INavigationController navController = null;

            try
            {
                if (nDeviceUID.GetType() == typeof(NavControllerDeviceUID))
                {
                    navController = GetCommunicatonsController(nDeviceUID) as INavigationController;
                }

            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }

            return navController;
        }

        /// <summary>
        /// Maps Connected to Fully_Operationsal. Every other state, including Disconnected, gives
        /// Not_Operational, as does an unknown controller or a failed lookup.
        /// </summary>
        public OperationalStatus GetNavControllerStatus(DeviceUID nDeviceUID)
        {
            OperationalStatus status = OperationalStatus.Not_Operational;

            try
            {
                INavigationController navController = GetNavigationController(nDeviceUID);

                if (navController != null)
                {
                    switch (navController.GetStatus())
                    {
                        case ControllerStatus.State.NotInitialised:
                                
                            status = OperationalStatus.Not_Operational; break;
                        case ControllerStatus.State.Disconnected:
                            
                                break;
                        case ControllerStatus.State.Connected:
                                        
                            status = OperationalStatus.Fully_Operationsal; break;
                        case ControllerStatus.State.UnableToConnect:
                            status = OperationalStatus.Not_Operational;
                            break;
                        
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }

            return status;
        }

        /// <summary>
        /// Each call rechecks every navigation controller, not only the one the event came from,
        /// and drives the port routines from its state. NotInitialised closes and re-sets ports.
        /// Connected reconnects dropped ports, repeats a forced reconnect at most every 2000 ms and
        /// reports healthy. UnableToConnect only publishes Not_Operational, and Disconnected tries
        /// to reconnect. Statuses are published through ChildOperationalStatusChangedHandler, which
        /// also drives telemetry retargeting.
        /// </summary>
        public void NavigationControllerStatusHandler(object o, IList<EventArgs> eaList)
        {
            foreach (EventArgs eventArgs in eaList)
            {
                try
                {
                    OperationalStatusChangedEventArgs statusArgs = null;
                    foreach (NavControllerDeviceUID navUID in m_NSHLayer.GetNavControllerDeviceUIDs())
                    {
                        INavigationController navController = m_NSHLayer.GetCommunicatonsController(navUID) as INavigationController;
                        if (navController != null)
                        {

                            Dictionary<DeviceCapability, DeviceCapabilityStatus> status = new Dictionary<DeviceCapability, DeviceCapabilityStatus>();

                            switch (navController.GetStatus())
                            {
                                case ControllerStatus.State.NotInitialised:
                                    // Closing and re-setting the ports comes before the status is
                                    // built, so it runs on every pass while the controller stays
                                    // NotInitialised.
                                    TryReconnectingPorts();

                                    status.Add(DeviceCapability.Data_Comms, new DeviceCapabilityStatus(PCInstrumentTime.Now, CapabilityStatus.Uninitialised));
                                    statusArgs = new OperationalStatusChangedEventArgs(navUID, OperationalStatus.Not_Operational, status);

                                    // The false health event fires only when a device on an NCU
                                    // port is not receiving data. If every such device is healthy,
                                    // nothing is sent here.
                                    if (AreDevicePortsPresentAndHealthy() == false)
                                    {
                                        NavigationControllerHealthEventArgs eventArgsTmp = new NavigationControllerHealthEventArgs(false);

                                        m_NavigationControllerHealthDelegate.Fire(this, eventArgsTmp);
                                    }
                                    break;
                                case ControllerStatus.State.Connected:
                                    // Dropped ports are reconnected on every pass. Example: a
                                    // controller seen Connected 2500 ms after the last repush also
                                    // triggers TryDisconnectingPortsAndReconnect and resets the
                                    // timestamp; at 1500 ms it does not.
                                    TryConnectingPorts();

                                    if ((PCInstrumentTime.Now - _lastRepushTime).TotalMilliseconds > 2000)
                                    {
                                        _lastRepushTime = PCInstrumentTime.Now;

                                        TryDisconnectingPortsAndReconnect();
                                    }

                                    status.Add(DeviceCapability.Data_Comms, new DeviceCapabilityStatus(PCInstrumentTime.Now, CapabilityStatus.Operational));
                                    statusArgs = new OperationalStatusChangedEventArgs(navUID, OperationalStatus.Fully_Operationsal, status);

                                    NavigationControllerHealthEventArgs nvCtrlHealthArgs = new NavigationControllerHealthEventArgs(true);
                                    m_NavigationControllerHealthDelegate.Fire(this, nvCtrlHealthArgs);
                                    break;
                                case ControllerStatus.State.UnableToConnect:
                                    status.Add(DeviceCapability.Data_Comms, new DeviceCapabilityStatus(PCInstrumentTime.Now, CapabilityStatus.Uninitialised));
                                    statusArgs = new OperationalStatusChangedEventArgs(navUID, OperationalStatus.Not_Operational, status);
                                    break;
                                case ControllerStatus.State.Disconnected:
                                    TryConnectingPorts();
                                    break;
                            }
                        }
                        // Publishing goes through the manager's own handler, so the status reaches
                        // subscribers and the telemetry retargeting check like any child status.
                        ChildOperationalStatusChangedHandler(this, new List<EventArgs>() { statusArgs });
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        /// <summary>
        /// For every device port that resolves to an NCUPort, closes the port and hands the same
        /// port object back to the device. The primary port is handed back only when Close returns
        /// true; the secondary port is handed back either way. The Reconnecting flags make the log
        /// line appear once per outage, and TryConnectingPorts clears them when the port comes
        /// back.
        /// </summary>
        private void TryReconnectingPorts()
        {
            List<IDevice> DeviceList = GetDeviceList();

            // The device list is taken before the lock, so devices added while waiting for the
            // lock are not visited in this pass.
            using (m_portReassignmentLockObject.EnterWrite(33000))
            {
                try
                {
                    foreach (IDevice device in DeviceList)
                    {
                        {
                            // primary ports
                            string primaryPort = device.DataPort(PortAllocation.Primary);
                            if (string.IsNullOrEmpty(primaryPort) == false)
                            {
                                // GetDevice looks the port up without taking a new reference, so
                                // nothing here needs a matching release.
                                ICommunicationDevice cumm_device = m_NSHLayer.GetDevice(primaryPort, device.HighPriorityComms);

                                NCUPort nsh_port = cumm_device as NCUPort;
                                if (nsh_port != null)
                                {
                                     if (nsh_port.Close())
                                    {
                                        bool bDevRes = device.SetCommsInterface(cumm_device, PortAllocation.Primary);

                                        if (!device.ReconnectingPrimaryPort)
                                        {
                                            WindowsEvent.Log(string.Format("(Primary port) Reconnecting NSH port {0}", primaryPort));
                                            device.ReconnectingPrimaryPort = true;
                                        }
                                    }
                                }
                            }

                            // secondary ports
                            string secondaryPort = device.DataPort(PortAllocation.Secondary);
                            if (string.IsNullOrEmpty(secondaryPort) == false)
                            {
                                ICommunicationDevice cumm_device = m_NSHLayer.GetDevice(secondaryPort, device.HighPriorityComms);

                                NCUPort nsh_port = cumm_device as NCUPort;

                                if (nsh_port != null)
                                {
                                    bool closeOp = nsh_port.Close();

                                    bool bDevRes = device.SetCommsInterface(cumm_device, PortAllocation.Secondary);

                                    if (!device.ReconnectingSecondaryPort)
                                    {
                                        WindowsEvent.Log(string.Format("(Secondary port) Reconnecting NSH port {0}", secondaryPort));
                                        device.ReconnectingSecondaryPort = true;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        /// <summary>
        /// Calls ReConnect on every NCU-backed port that is not Connected, then re-sets the
        /// device's interface. Primary ports whose name contains "ESH Trigger" are skipped;
        /// secondary ports have no such exclusion. A primary port is re-set only after a successful
        /// ReConnect, a secondary port after any attempt. The Reconnecting flags give one log entry
        /// when an outage starts and one when it ends.
        /// </summary>
        private void TryConnectingPorts()
        {
            List<IDevice> DeviceList = GetDeviceList();

            using (m_portReassignmentLockObject.EnterWrite(33000))
            {
                try
                {
                    foreach (IDevice device in DeviceList)
                    {
                        // primary ports
                        string primaryPort = device.DataPort(PortAllocation.Primary);
                        if (string.IsNullOrEmpty(primaryPort) == false)
                        {
                            ICommunicationDevice cumm_device = m_NSHLayer.GetDevice(primaryPort, device.HighPriorityComms);

                            NCUPort nsh_port = cumm_device as NCUPort;
                            if (nsh_port != null)
                            {
                                if (nsh_port.Connected != ConnectionStatus.Connected)
                                {
                                    // Ports with this name fragment are left alone while
                                    // disconnected, and their Reconnecting flag is never set.
                                    if (nsh_port.GetName().Contains("ESH Trigger") == false)
                                    {
                                        if (!device.ReconnectingPrimaryPort)
                                        {
                                            WindowsEvent.Log(string.Format("(Primary port) Reconnecting NSH port {0}", primaryPort));
                                            device.ReconnectingPrimaryPort = true;
                                        }

                                        if (nsh_port.ReConnect())
                                        {

                                            device.SetCommsInterface(cumm_device, PortAllocation.Primary);

                                            if (device.ReconnectingPrimaryPort)
                                            {
                                                WindowsEvent.Log(string.Format("(Primary port) NSH port {0} reconnected", primaryPort), EventLogEntryType.Information);
                                                device.ReconnectingPrimaryPort = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // secondary ports
                        string secondaryPort = device.DataPort(PortAllocation.Secondary);
                        if (string.IsNullOrEmpty(secondaryPort) == false)
                        {
                            ICommunicationDevice cumm_device = m_NSHLayer.GetDevice(secondaryPort, device.HighPriorityComms);

                            NCUPort nsh_port = cumm_device as NCUPort;
                            if (nsh_port != null)
                            {
                                if (nsh_port.Connected != ConnectionStatus.Connected)
                                {
                                    if (!device.ReconnectingSecondaryPort)
                                    {
                                        WindowsEvent.Log(string.Format("(Secondary port) Reconnecting NSH port {0}", secondaryPort));
                                        device.ReconnectingSecondaryPort = true;
                                    }

                                    // The secondary result is used only for the log flag; the port
                                    // object is handed back whether or not ReConnect succeeded.
                                    bool connected = nsh_port.ReConnect();

                                    bool bDevRes = device.SetCommsInterface(cumm_device, PortAllocation.Secondary);

                                    if (device.ReconnectingSecondaryPort && connected)
                                    {
                                        WindowsEvent.Log(string.Format("(Secondary port) NSH port {0} reconnected", secondaryPort), EventLogEntryType.Information);
                                        device.ReconnectingSecondaryPort = false;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        /// <summary>
        /// Forces ReConnect on the ports of input devices that report no incoming data, even when
        /// the port reads as connected. Every device counts as input except reports, beacons, PAN,
        /// signal tower and RCD devices, and TOD devices count only when IsTODReceiver is true.
        /// Example: a heading device with IsReceivingData false has both ports reconnected, while a
        /// beacon is never touched.
        /// </summary>
        private void TryDisconnectingPortsAndReconnect()
        {
            using (m_portReassignmentLockObject.EnterWrite(33000))
            {
                try
                {
                    foreach (IDevice device in GetDeviceList())
                    {
                        bool isreportingdevice = true;

                        // The TOD test runs first; the interface test below can only turn the flag
                        // off, never back on.
                        if (device is TODInterface.ITOD)
                        {
                            isreportingdevice = (device as TODInterface.ITOD).IsTODReceiver();
                        }

                        if ((device is ReportsInterface.IReport) || (device is BeaconInterface.IBeacon) || (device is PANInterface.IPAN) || (device is SignalTowerInterface.ISignalTower) || (device is RCDInterface.IRCD))
                        {
                            isreportingdevice = false;
                        }

                        if (isreportingdevice)
                        {
                            if (device.IsReceivingData() == false)
                            {

                                // primary ports
                                string primaryPort = device.DataPort(PortAllocation.Primary);
                                if (string.IsNullOrEmpty(primaryPort) == false)
                                {
                                    NCUPort nsh_port = m_NSHLayer.GetDevice(primaryPort, device.HighPriorityComms) as NCUPort;

                                    if (nsh_port != null)
                                    {
                                        // The interface is not re-set here; the same port object
                                        // stays with the device through the reconnect.
                                        nsh_port.ReConnect();
                                    }
                                }

                                // secondary ports
                                string secondaryPort = device.DataPort(PortAllocation.Secondary);
                                if (string.IsNullOrEmpty(secondaryPort) == false)
                                {
                                    NCUPort nsh_port = m_NSHLayer.GetDevice(secondaryPort, device.HighPriorityComms) as NCUPort;

                                    if (nsh_port != null)
                                    {
                                        bool connected = nsh_port.ReConnect();
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        /// <summary>
        /// True when the device's primary port resolves to an NCUPort in the communication layer.
        /// No port, an unknown device or an error gives false. The secondary port is not checked.
        /// </summary>
        public bool IsNSHDevice(DeviceUID deviceUID)
        {
            bool isNsh = false;

            IDevice device = GetDevice(deviceUID);

            if (device != null)
            {
                try
                {
                    string sCommPort = device.DataPort(PortAllocation.Primary);

                    if (string.IsNullOrEmpty(sCommPort) == false)
                    {
                        NCUPort nsh_port = m_NSHLayer.GetDevice(sCommPort, device.HighPriorityComms) as NCUPort;

                        if (nsh_port != null)
                        {
                            isNsh = true;
                        }
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return isNsh;
        }

        /// <summary>
        /// Only devices whose primary port is an NCU port count; devices on any other port kind
        /// never make the result false. An empty device list gives true.
        /// </summary>
        private bool AreDevicePortsPresentAndHealthy()
        {
            bool bHealthy = true;

            foreach (IDevice device in GetDeviceList())
            {
                try
                {
                    string sCommPort = device.DataPort(PortAllocation.Primary);

                    if (string.IsNullOrEmpty(sCommPort) == false)
                    {
                        NCUPort nsh_port = m_NSHLayer.GetDevice(sCommPort, device.HighPriorityComms) as NCUPort;

                        if (nsh_port != null)
                        {
                            if (!device.IsReceivingData())
                            {
                                bHealthy = false;
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return bHealthy;
        }

        /// <summary>
        /// Links the INS device and the transceiver in both directions through AddAidingDevice. A
        /// null UID or an unknown device leaves both unchanged.
        /// </summary>
        protected void AssociateTransceiverWithINS(DeviceUID INSDeviceUID, DeviceUID TransceiverDeviceUID)
        {
            IDevice lodestarDevice = null;
            IDevice tcvrDevice = null;

            if (INSDeviceUID != null)
            {
                if (TransceiverDeviceUID != null)
                {
                    try
                    {
                        lodestarDevice = GetDevice(INSDeviceUID);
                        tcvrDevice = GetDevice(TransceiverDeviceUID);

                        if (lodestarDevice != null && tcvrDevice != null)
                        {
                            tcvrDevice.AddAidingDevice(lodestarDevice);
                            lodestarDevice.AddAidingDevice(tcvrDevice);
                        }
                    }
                    catch (Exception exc)
                    {
                        WindowsEvent.Log(exc.Message);
                    }

                }
            }
        }

        /// <summary>
        /// True when the primary port of every INS-aided transceiver can schedule, or when there is
        /// no aided transceiver. The scan stops at the first port that cannot.
        /// </summary>
        public bool AllInsAidedTransceiverOnSchedulablePorts()
        {
            bool bLodestarAssoicatedTransceiversOnSchedulablePorts = true;

            foreach(IDevice tcvr in GetLodestarAssociatedTransceivers().Values)
            {
                if (tcvr.GetCommsInterface(PortAllocation.Primary).CanSchedule() == false)
                {
                    bLodestarAssoicatedTransceiversOnSchedulablePorts = false;
                    break;
                }
            }

            return bLodestarAssoicatedTransceiversOnSchedulablePorts;
        }

        /// <summary>
        /// Pairs each transceiver with the device returned as its INS aiding device; transceivers
        /// without one are left out. Keys come from the transceiver list, so each transceiver
        /// appears at most once.
        /// </summary>
        public Dictionary<ITransceiver, IDevice> GetLodestarAssociatedTransceivers()
        {
            Dictionary<ITransceiver, IDevice> dict = new Dictionary<ITransceiver, IDevice>();

            List<IDevice> DevList = GetDevicesByType(typeof(TransceiverDeviceUID));

            foreach(IDevice d in DevList)
            {
                ITransceiver tcvr = d as ITransceiver;
                IDevice ins = d.GetAidingDevice(typeof(INSDeviceUID));
                if (ins != null)
                {
                    if (tcvr != null)
                    {
                        dict.Add(tcvr, ins);
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// True when no navigation controller exists or the first one is Connected. Only the first
        /// controller is checked.
        /// </summary>
        public bool IsNavigationControllerHealthOK()
        {
            bool status = true;

            INavigationController navigationController = GetNavigationController();
            if (navigationController != null)
            {
                if (navigationController.GetStatus() != ControllerStatus.State.Connected)
                {
                    status = false;
                }
            }

            return status;
        }

        /// <summary>
        /// Creates an instance in the container registered for the UID's runtime type, passing the
        /// UID through, then initialises it with subscriptions and no name. Returns the UID the
        /// container produced, or null on failure.
        /// </summary>
        public DeviceUID CreateDevice(DeviceUID uid)
        {
            DeviceUID newUid = null;

            try
            {
                FusionPlugin plugin = m_DeviceList[uid.GetType()];
                if (plugin != null)
                {
                    newUid = plugin.CreateInstance(uid);
                }

                IDevice device = GetDevice(newUid);

                InitDevice(plugin, device);
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }

            return newUid;
        }

        /// <summary>
        /// The container is found from the concrete device type, not the UID type. After
        /// initialisation the device's DeviceType is set to that concrete type. A failure inside
        /// the inner block is logged, and the DeviceType step is still attempted on whatever UID
        /// was produced.
        /// </summary>
        public DeviceUID CreateDeviceByTypeAndUID(Type deviceType, DeviceUID uid)
        {
            DeviceUID newUid = null;

            try
            {
                try
                {
                    FusionPlugin plug = m_DeviceList[FindDeviceContainerFromType(deviceType)];

                    if (plug != null)
                    {
                        newUid = plug.CreateInstance(uid);

                        if (newUid == null)
                        {
                            WindowsEvent.Log($"DeviceManagerCore.CreateDeviceByTypeAndUID() : FusionPlugin CreateInstance(uid) failed to create new device using uid '{uid}', therefore deviceUID is null", System.Diagnostics.EventLogEntryType.Warning);
                        }
                    }
                    else
                    {
                        WindowsEvent.Log($"DeviceManagerCore.CreateDeviceByTypeAndUID() : unable to find FusionPlugin using DeviceType '{deviceType}', therefore deviceUID is null", System.Diagnostics.EventLogEntryType.Warning);
                    }

                    IDevice device = GetDevice(newUid);            // get IDevice interface

                    InitDevice(plug, device);
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }

                GetDevice(newUid).DeviceType = deviceType;
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }

            return newUid;
        }

        /// <summary>
        /// Creates and initialises the device, then wires its ports from cndi. INS devices take
        /// Port0 when standalone and Port1 otherwise, and the AHRS device type takes Port1. Every
        /// other device takes Port0 as primary and, unless it is a transceiver, a non-empty Port1
        /// as secondary. Example: a position device given both ports gets both; a transceiver given
        /// the same data gets only Port0.
        /// </summary>
        public DeviceUID CreateDevice(Type nDeviceTypeUID, CreateNewDeviceInformation cndi, string sDeviceName)
        {
            DeviceUID deviceUID = null;

            try
            {
                deviceUID = CreateDevice(nDeviceTypeUID, sDeviceName, true);

                IDevice iDevice = GetDevice(deviceUID);             // Get IDevice Interface to device

                if (iDevice != null)
                {
                    // Otherwise the device will have been setup with some default values anyway...
                    if (nDeviceTypeUID == typeof(INSDeviceUID))
                    {
                        iDevice.SetDeviceTypeFromString("Lodestar");

                        string chnl = cndi.IsStandaloneLodestar ? cndi.Port0 : cndi.Port1;
                        long lRes = AssignDataChannel(iDevice.UID, chnl, PortAllocation.Primary);
                    }
                    else if (nDeviceTypeUID == typeof(ScoutAHRSDeviceUID))
                    {
                        iDevice.SetDeviceTypeFromString("ScoutAHRS");
                        long lRes = AssignDataChannel(iDevice.UID, cndi.Port1, PortAllocation.Primary);
                    }
                    else
                    {
                        // SetDeviceType is reached through the concrete Device class, with the
                        // type the caller chose in cndi.
                        bool bResult = ((global::Device)(object)iDevice).SetDeviceType(cndi.DeviceType);

                        long lRes = AssignDataChannel(iDevice.UID, cndi.Port0, PortAllocation.Primary);
                               
                        if (nDeviceTypeUID != typeof(TransceiverDeviceUID))
					    {
						    // Port1 is compared with string.Empty, so a null Port1 still reaches
						    // AssignDataChannel.
						    if (cndi.Port1 != string.Empty)
						    {
							    long lRes1 = AssignDataChannel(iDevice.UID, cndi.Port1, PortAllocation.Secondary);
						    }
					    }

                        // Only devices outside the INS and AHRS branches can be linked to an INS
                        // here, in both directions.
                        if (cndi.HasAssociatedDevice)
                        {
                            AssociateTransceiverWithINS(cndi.AssociatedDeviceUID, deviceUID);
                        }
                    }

                    if (ListOfDevicesWithOutputCapability.Contains(iDevice.UID.GetType()))
                    {
                        // Needs to be set now as it always uses the same port for its devices and will not recognise a change in device type
                        SetPortFunctionForDevicesWithOutputPorts(iDevice.UID, PortFunction.Error_Application);
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }

            return deviceUID;
        }

        /// <summary>
        /// Breaks the broadcast links between deployment machines and position devices. A removed
        /// deployment machine stops listening to every position device, and a removed position
        /// device is dropped from every deployment machine.
        /// </summary>
        private void UnsubscribeOrigin(IDevice device)
        {
            if (device.UID.GetType() == typeof(DeploymentMachineDeviceUID))
            {
                foreach (IDevice subscribed in GetDevicesByType(typeof(PositionDeviceUID)))
                {
                    if (device != null)                                   // Only remove device if still present
                    {
                        device.RemoveObservationBroadcasterDevice(subscribed);
                    }
                }
            }
            else if (device.UID.GetType() == typeof(PositionDeviceUID))
            {
                foreach (IDevice subscribed in GetDevicesByType(typeof(DeploymentMachineDeviceUID)))
                {
                    subscribed.RemoveObservationBroadcasterDevice(device);
                }
            }
        }

        /// <summary>
        /// Creates the instance under the UID stored in the job and passes the device's XML to
        /// InitDevice, which subscribes the device and calls Load on it. Failures are logged and
        /// leave no instance behind only if CreateInstance itself failed.
        /// </summary>
        private void LoadDeviceFromXML(DeviceUID UID, string sXmlStr)
        {
            DeviceUID newUID = null;

            try
            {
                FusionPlugin plugin = m_DeviceList[UID.GetType()];

                newUID = plugin.CreateInstance(UID);            // generate or load the IDevice from XML

                IDevice device = GetDevice(newUID);

                InitDevice(plugin, device, null, sXmlStr);
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }
        }

        /// <summary>
        /// Only transceivers receive the manager's remote comms SuperDelegate. Other device kinds
        /// are ignored.
        /// </summary>
        protected void UpdateMasterSlaveTcvrComms(IDevice iDevice)
        {
            if (iDevice is ITransceiver)
            {
                try
                {
                    ITransceiver tcvr = iDevice as ITransceiver;

                    if (tcvr != null)
                    {
                        tcvr.SetSlaveReceiveDataEvent(m_RemoteTcvrCommsPresentDelegate);
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        /// <summary>
        /// Common set-up for every new or loaded device. With bSubscribe false the device gets no
        /// time provider, no event relays and fires no added event, but the cross-device updates
        /// still run. Order: name, time provider and subscriptions, Load of configData, created
        /// event, added event, beacon/transceiver/INS cross links, and finally environmental data.
        /// A null device is only logged.
        /// </summary>
        private void InitDevice(FusionPlugin container, IDevice iDevice, string sDeviceName = null,string configData=null, bool bSubscribe = true)
        {
            if (iDevice != null)
            {
                // The name is set without a notification, because the added event below already
                // carries the display name.
                if (string.IsNullOrEmpty(sDeviceName) == false)
                {
                    iDevice.SetNameWithoutNotification(sDeviceName);
                }


                try
                {
                    if (bSubscribe)
                    {
                        // The time provider is assigned only together with the subscriptions, so a
                        // device created with bSubscribe false keeps whatever provider it had.
                        iDevice.TimeProvider = TimeProvider;
                        bool subscribedd = iDevice.SubscribeTo_DeviceAlarms(new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate(ChildDeviceAlarmHandler), 0);
                        bool subscribede = iDevice.SubscribeTo_DeviceEvents(new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate(ChildDeviceEventHandler), 0);
                        bool subscribedpc = iDevice.SubscribeTo_DevicePropertyChanged(new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate(ChildDevicePropertyUpdateHandler), 0,false);
                        bool subscribeic = iDevice.SubscribeTo_InitialisationComplete(new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate(ChildInitialisationCompleteHandler), 0);
                        bool subscribedosc = iDevice.SubscribeTo_OperationalStatusChanged(new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate(ChildOperationalStatusChangedHandler), 0);
                        bool subscribedir = iDevice.SubscribeTo_DeviceInstanceReady(new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate(ChildDeviceInstanceReadyHandler), 0,false);
                    }

                    // configData carries the device XML on load paths and is null on create paths.
                    // The result of Load is not checked.
                    if (string.IsNullOrEmpty(configData) == false)
                    {
                        bool loadedOk = iDevice.Load(configData);
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.ToString());
                }

                try
                {
                    List<string> EventArgs = new List<string>();
                    EventArgs.Add(iDevice.GetComputedDeviceDisplayName());
                    EventArgs.Add(iDevice.UID.ToString());
                    // The created event is raised even when bSubscribe is false; only the added
                    // SuperDelegate is held back.
                    FireDeviceManagerEventNotification(new PhysicalObjectUID(ComponentUID.Value), null, null, Ixmebex.Communication.DeviceEvents.DEVICE_INSTANCE_CREATED, EventArgs);

                    DeviceInstanceAddedEventArgs instanceArgs = new DeviceInstanceAddedEventArgs(iDevice.UID.GetType(), iDevice.UID, iDevice.GetComputedDeviceDisplayName(), container.Name, "TODO!", "TODO!", container.GetAvailablePluginTypes(), iDevice.GetDeviceObservables());
                    
                    if (m_DeviceInstanceAddedDelegate != null && bSubscribe)
                        m_DeviceInstanceAddedDelegate.Fire(this, instanceArgs);


                    // These three refresh every INS device, every master/slave transceiver and the
                    // beacon/transceiver links with the full current lists, on every creation
                    // whatever the device type.
                    InformAllBeaconsOfChangeInGPSDevices();
                   


                    InformAllTransceiversOfChangeInBeaconDevices();

                    InformBeaconsOfChangeOfTransceiverDevices(iDevice);

                    // A new INS device is registered with the communication layer for pass-through
                    // and set as the pass-through of every other existing device.
                    if (iDevice is IINS)
                    {
                        this.m_NSHLayer.AddLodestarpassThroughCommunications(iDevice as ICommunicationDevice);
                        // When the Lodestar is created, updated all devices with a pointer to it
                        foreach (IDevice device in GetDeviceList())
                        {
                            // Make sure it is not the Lodestar
                            if (!(device is IINS))
                            {
                                device.SetPassThroughDevice(iDevice);
                                
                            }
                        }

                    }
                    // Ranging devices get the stored environmental values, which are still the
                    // initial defaults if SetEnvironmentalData has not run yet.
                    if (iDevice is IRanging)
                    {
                        (iDevice as IRanging).SetEnvironmentalData(m_dAverageSoundSpeed, m_dSurfaceSoundSpeed, m_nMaximumRange);
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.ToString());
                }
            }
            else
            {
                WindowsEvent.Log($"DeviceManagerCore.InitDevice() : cannot initialise a device when iDevice is null", System.Diagnostics.EventLogEntryType.Warning);
            }
        }


        /// <summary>
        /// Creates a fresh instance in the container for the given UID type and initialises it. A
        /// missing key throws in the indexer and null is returned. The null-container branch is
        /// reached only for a key registered with a null plugin.
        /// </summary>
        public DeviceUID CreateDevice(Type DeviceType, string sDeviceName, bool bSubscribe)
        {
            DeviceUID newUid = null;

            try
            {                
                FusionPlugin container = m_DeviceList[DeviceType];      // get the device container

                if (container != null)
                {
                    newUid = container.CreateInstance();                // create an instance and get InstanceUID

                    if (newUid == null)
                    {
                        WindowsEvent.Log("DeviceManagerCore.CreateDevice() : FusionPlugin CreateInstance() failed to create new instance, therefore InstanceUID remains as null", System.Diagnostics.EventLogEntryType.Warning);
                    }
                }
                else
                {
                    WindowsEvent.Log($"DeviceManagerCore.CreateDevice() : unable to find FusionPlugin using DeviceType '{DeviceType}', therefore InstanceUID remains as null", System.Diagnostics.EventLogEntryType.Warning);
                }

                IDevice device = GetDevice(newUid);            // get IDevice interface

                InitDevice(container, device, sDeviceName, null, bSubscribe);
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }

            return newUid;
        }

        /// <summary>
        /// This function sets the port function of a given device
        /// </summary>
        /// <param name="deviceUID">The device UID</param>
        /// <param name="func">The function to assign</param>
        private void SetPortFunctionForDevicesWithOutputPorts(DeviceUID deviceUID, PortFunction func)
        {
            // The primary and secondary port objects get the same function. A device without a
            // port on one side is simply skipped for that side.
            if (deviceUID != null)
            {
                ICommunicationDevice PortSettings = GetDataPortSettings(deviceUID, PortAllocation.Primary);
                if (PortSettings != null)
                {
                    PortSettings.SetPortFunction(func);
                }
                ICommunicationDevice PortSettingsSec = GetDataPortSettings(deviceUID, PortAllocation.Secondary);
                if (PortSettingsSec != null)
                {
                    PortSettingsSec.SetPortFunction(func);
                }
            }
        }

        /// <summary>
        /// Passes the current beacons to every INS device.
        /// </summary>
        private void InformAllBeaconsOfChangeInGPSDevices()
        {
            // Each INS device receives the full beacon list, not only the change. A failure on one
            // INS device is logged and the others are still updated.
            List<INS.Interface.IINS> ins = this.GetDeviceListByType<INS.Interface.IINS>();
            List<BeaconInterface.IBeacon> beacons = this.GetDeviceListByType<BeaconInterface.IBeacon>();


            foreach (INS.Interface.IINS i in ins )
            {
                try
                {
                    i.SetAvailableBeacons(beacons);
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }

            }
        }

        /// <summary>
        /// Passes the current beacons to every master/slave capable transceiver.
        /// </summary>
        private void InformAllTransceiversOfChangeInBeaconDevices()
        {
            // Only transceivers that implement IMasterSlave are updated; the others never receive
            // a beacon list.
            List<ITransceiver> tcvrs = this.GetDeviceListByType<ITransceiver>();
            List<BeaconInterface.IBeacon> beacons = this.GetDeviceListByType<BeaconInterface.IBeacon>();

            foreach (ITransceiver tcvr in tcvrs)
            {
                try
                {

                    IMasterSlave mstr = tcvr as IMasterSlave;

                    if (mstr != null)
                    {
                        mstr.SetAvailableBeacons(beacons);
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        /// <summary>
        /// A new transceiver is offered to every existing beacon, and a new beacon is offered every
        /// existing transceiver. Any other device type changes nothing.
        /// </summary>
        private void InformBeaconsOfChangeOfTransceiverDevices(IDevice iDevice)
        {
            List<IDevice> list = GetDeviceList();

            if (list != null)
            {
                if (iDevice is ITransceiver)
                {
                    foreach (IDevice device in list)
                    {
                        try
                        {
                            BeaconInterface.IBeacon beacon = device as BeaconInterface.IBeacon;

                            if (beacon != null)
                            {
                                beacon.AddAvailableTransceivers(iDevice as ITransceiver);
                            }
                        }
                        catch (Exception exc)
                        {
                            WindowsEvent.Log(exc.Message);

                        }
                    }
                }
                else if (iDevice is BeaconInterface.IBeacon)
                {
                    foreach (IDevice device in list)
                    {
                        try
                        {
                            ITransceiver tr = device as ITransceiver;

                            if (tr != null)
                            {
                                (iDevice as BeaconInterface.IBeacon).AddAvailableTransceivers(tr);
                            }
                        }
                        catch (Exception exc)
                        {
                            WindowsEvent.Log(exc.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the container key from the concrete type, creates the device with no name and
        /// sets its DeviceType to the concrete type. An unknown type yields a null key, which the
        /// dictionary indexer rejects by throwing to the caller.
        /// </summary>
        public DeviceUID CreateDeviceByType(Type DeviceType)
        {
            FusionPlugin plug = m_DeviceList[FindDeviceContainerFromType(DeviceType)];

            Type type = FindDeviceContainerFromType(DeviceType);

            DeviceUID newUid = CreateDevice(type, string.Empty, true);

            GetDevice(newUid).DeviceType = DeviceType;

            return newUid;
        }

        /// <summary>
        /// Scans the plugin types of every container for an exact match. The break leaves only the
        /// inner loop, so if several containers list the type, the one enumerated last wins. Null
        /// is returned, with a warning, when no container lists it.
        /// </summary>
        private Type FindDeviceContainerFromType(Type Type)
        {
            Type foundType = null;

            foreach (KeyValuePair<Type, FusionPlugin> item in m_DeviceList)
            {
                Type[] deviceTypes = item.Value.GetAvailablePluginTypes();

                foreach (Type type in deviceTypes)
                {
                    if (Type == type)
                    {
                        foundType = item.Key;
                        break;
                    }
                }
            }

            if (foundType == null)
            {
                WindowsEvent.Log($"DeviceManagerCore.FindDeviceContainerFromType() : returning null as it was unable to find deviceType '{Type}'", System.Diagnostics.EventLogEntryType.Warning);
            }

            return foundType;
        }

        /// <summary>
        /// In strict mode the limit counts as reached only above the maximum; otherwise reaching
        /// the maximum is enough. Example with a maximum of 10: ten beacons give false in strict
        /// mode and true otherwise, and eleven give true in both.
        /// </summary>
        public bool CheckMaxNbOfBeacons(bool bStricltySuperior)
        {
            bool bMaxReached = false;
            List<IDevice> list = GetDevicesByType(typeof(BeaconDeviceUID));

            if (bStricltySuperior)
            {
                if (list.Count > ProductSettings.MaximumNumberOfBeaconsSupported())
                {
                    bMaxReached = true;
                }
            }
            else
            {
                if (list.Count >= ProductSettings.MaximumNumberOfBeaconsSupported())
                {
                    bMaxReached = true;
                }
            }

            return bMaxReached;
        }



        /// <summary>
        /// Compares display names, not types, against the beacon types currently on offer. The
        /// generation filtering in GetAvailableDeviceForType therefore applies here too.
        /// </summary>
        public bool IsBeaconSupported(string sTypeName)
        {
            bool bSupported = false;

            List<DeviceTypeInformation> deviceTypes = GetAvailableDeviceForType(typeof(BeaconDeviceUID));

            try
            {
                foreach (DeviceTypeInformation deviceTypeInfo in deviceTypes)
                {
                    if (deviceTypeInfo.Name == sTypeName)
                    {
                        bSupported = true;
                        break;
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.ToString());
            }

            return bSupported;
        }

        /// <summary>
        /// With no beacons the result is true. Otherwise each beacon's DeviceType must appear in
        /// the current offer; the first beacon that is missing stops the scan and gives false.
        /// </summary>
        public bool AreAllBeaconsSupported()
        {
            bool bSupported = false;

            List<IDevice> beacons = GetDevicesByType(typeof(BeaconDeviceUID));
            if (beacons.Count == 0)
                return true;
            List<DeviceTypeInformation> deviceTypes = GetAvailableDeviceForType(typeof(BeaconDeviceUID));

            foreach (IDevice device in beacons)
            {
                bSupported = false;

                foreach (DeviceTypeInformation deviceTypeInfo in deviceTypes)
                {
                    if (device.DeviceType == deviceTypeInfo.Type)
                    {
                        bSupported = true;
                        break;
                    }
                }

                if (!bSupported)
                    break;
            }

            return bSupported;
        }

        /// <summary>
        /// Asks each container in turn and returns the first non-null IDevice.
        /// </summary>
        public IDevice GetDevice(DeviceUID deviceUID)
        {
            IDevice device = null;

            try
            {
                foreach (KeyValuePair<Type, FusionPlugin> item in m_DeviceList)
                {
                    FusionPlugin container = item.Value;                     // extract container from KVP

                    if (container != null)                                    // check to see if container exists
                    {
                        device = container.GetInterface(deviceUID) as IDevice;  // using FusionPlugin container, get specific device
                        if (device != null)
                        {
                            break ;
                        }
                    }
                }
            }
            catch(Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }

            // Navigation controllers live in the communication layer, not in a container, so their
            // UIDs are never found here and are not logged as missing.
            if (device == null && !(deviceUID is NavControllerDeviceUID))
            {
                WindowsEvent.Log($"DeviceManagerCore.GetDevice() : unable get device using deviceUID ({deviceUID}), therefore returning null", System.Diagnostics.EventLogEntryType.Warning);
            }

            return device;
        }

        /// <summary>
        /// Clears the association of every device that pointed at the removed one. A failure on one
        /// device is logged and the scan continues.
        /// </summary>
        private void RemoveAssociatedDeviceUIDFromAll(IDevice RemoveDevice)
        {
            foreach (IDevice device in GetDeviceList())
            {
                try
                {
                    if (device.GetAssociatedDeviceUID() == RemoveDevice.UID)
                    {
                        device.AssociateDevice(null);
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        /// <summary>
        /// The function searches to see if a beacon is missing a telemetry transceiver, one is found then one is assigned
        /// or if the assigned transceiver has been deleted then locate another and assign.
        /// </summary>
        private void CheckBeaconTelemetryDevices()
        {
            // The replacement is always the first transceiver in the list, or null when none
            // exists, so with no transceivers every beacon ends up without a telemetry
            // transceiver. Example: beacon A has none and beacon B points at a removed
            // transceiver; with T1 and T2 present, both are set to T1. Beacons whose transceiver
            // still exists are left alone.
            List<BeaconInterface.IBeacon> beaconList       = this.GetDeviceListByType<BeaconInterface.IBeacon>();
            List<ITransceiver> transceiverList = this.GetDeviceListByType<ITransceiver>();
            ITransceiver tempTransceiver = null;

            if (transceiverList.Count > 0)
            {
                tempTransceiver = transceiverList[0];
            }

            for (int i = 0; i < beaconList.Count; i++)
            {
                if (beaconList[i].TelemetryTransceiver == null)
                {
                    beaconList[i].TelemetryTransceiver = tempTransceiver;
                }
                else
                {
                    // Telemetry transceiver has been removed, so set one to replace it
                    if (!transceiverList.Contains(beaconList[i].TelemetryTransceiver))
                    {
                        beaconList[i].TelemetryTransceiver = tempTransceiver;
                    }
                }
            }
        }

        /// <summary>
        /// Tears a device down in a fixed order: Deleted sequence event, relay unsubscriptions and
        /// TOD UTC off, ShutDown, port release, INS pass-through and origin links, associations,
        /// ranging and container removal, telemetry check, removed event. bIsSystemShuttingDown
        /// skips the beacon telemetry reassignment, since every device is going. The UID passed in
        /// is always returned, whether or not anything was removed.
        /// </summary>
        public DeviceUID RemoveDevice(DeviceUID InstanceUID, bool bIsSystemShuttingDown = false, bool bPublishStatus = true)
        {
            FusionPlugin container = null;

            try
            {
                // After the loop, container holds the matching container, or the last one visited
                // if none matched; GetInterface then decides whether a device is found.
                foreach (KeyValuePair<Type, FusionPlugin> item in m_DeviceList)
                {
                    container = item.Value;

                    if (container != null && container.InstanceExists(InstanceUID))
                    {
                        break;
                    }
                }

                if (container != null)
                {
                    IDevice device = (IDevice)(object)container.GetInterface(InstanceUID);

                    if (device != null)
                    {
                        try
                        {
                            // The Deleted event goes out before the relays are removed, so the
                            // manager's subscribers still receive it.
                            device.PublishCommandSequenceEvent(CommandSequenceState.Deleted, "Deleted", bIsSystemShuttingDown, bPublishStatus);
                            bool bReady = device.UnSubscribeTo_DeviceInstanceReady(new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate(ChildDeviceInstanceReadyHandler));
                            bool bProperty = device.UnSubscribeTo_DevicePropertyChanged(new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate(ChildDevicePropertyUpdateHandler));
                            device.UnSubscribeTo_InitialisationComplete(new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate(ChildInitialisationCompleteHandler));
                            device.UnSubscribeTo_OperationalStatusChanged(new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate(ChildOperationalStatusChangedHandler));
                            bool bAlarms = device.UnSubscribeTo_DeviceAlarms(new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate(ChildDeviceAlarmHandler));
                            bool bEvents = device.UnSubscribeTo_DeviceEvents(new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate(ChildDeviceEventHandler));

                            if (device is TODInterface.ITOD)
                            {
                                bool bUtc = (device as TODInterface.ITOD).SetUTCOperation(false);
                            }
                        }
                        catch (Exception exc)
                        {
                            WindowsEvent.Log(exc.ToString());
                        }

                        // The port names are read before ShutDown, so the releases below use the
                        // ports the device held.
                        string primaryPort = device.DataPort(PortAllocation.Primary);
                        string secondaryPort = device.DataPort(PortAllocation.Secondary);

                        bool bShutDown = device.ShutDown();

                        if (string.IsNullOrEmpty(primaryPort) == false)
                        {
                            // When the primary comms interface is itself an INS device,
                            // ReleaseDeviceDontClose is used; any other interface is released
                            // normally.
                            if (!(device.GetCommsInterface(PortAllocation.Primary) is IINS))
                            {
                                bool bReleased = m_NSHLayer.ReleaseDevice(primaryPort);
                            }
                            else
                            {
                                bool bReleased = m_NSHLayer.ReleaseDeviceDontClose(primaryPort);
                            }
                        }

                        if (device is IINS)
                        {
                            m_NSHLayer.RemoveLodestarPassthroughCommunications(device as ICommunicationDevice);
                        }

                        if (device.UID.GetType() == typeof(DeploymentMachineDeviceUID) || device.UID.GetType() == typeof(PositionDeviceUID))
                        {
                            UnsubscribeOrigin(device);
                        }

                        if (string.IsNullOrEmpty(secondaryPort) == false)
                        {
                            bool bReleasedSec = m_NSHLayer.ReleaseDevice(secondaryPort);
                        }

                        // Associations and ranging data that point at the device are cleared
                        // before the container drops it.
                        RemoveAssociatedDeviceUIDFromAll(device);

                        global::Ixmebex.Devices.Transceivers.RangingDisseminator.RangingDisseminator.DeviceRemoved(InstanceUID);

                        bool bRemoved = container.RemoveInstance(device.UID);

                        // CheckBeaconTelemetryDevices must run after RemoveInstance, so that a
                        // removed transceiver is no longer listed and its beacons move to another.
                        if (!bIsSystemShuttingDown)
                        {
                            CheckBeaconTelemetryDevices();
                        }

                        if (m_DeviceInstanceRemovedDelegate != null)
                        {
                            DeviceInstanceRemovedEventArgs removedArgs = new DeviceInstanceRemovedEventArgs(InstanceUID);
                            m_DeviceInstanceRemovedDelegate.Fire(this, removedArgs);
                        }
                    }

                    // Master/slave transceivers get a fresh beacon list even when the device
                    // itself was not found.
                    InformAllTransceiversOfChangeInBeaconDevices();
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }

            return InstanceUID;
        }

        /// <summary>
        /// This array overload does nothing and returns null.
        /// </summary>
        public DeviceUID RemoveDevice(DeviceUID[] nDeviceUIDArray)
        {
            return null;
        }

        /// <summary>
        /// When the requested name differs from the current one, a TOD device first leaves UTC
        /// operation. Then, under the port lock, the old port is released and the new one taken
        /// with an added reference; an unknown name leaves the device with a null interface.
        /// Assigning the same name skips all of that. Afterwards a device that is not INS, beacon
        /// or transceiver is associated with each INS device. Returns -1 on every path.
        /// </summary>
        public long AssignDataChannel(DeviceUID nDeviceInstanceUID, string sChannelToAssign, PortAllocation ePortAllocation)
        {
            IDevice device = GetDevice(nDeviceInstanceUID);

            try
            {
                if (device != null)
                {
                    bool highPriority = device.HighPriorityComms;

                    if (device.DataPort(ePortAllocation) != sChannelToAssign)
                    {
                        if (device is TODInterface.ITOD)
                        {
                            bool bUtc = (device as TODInterface.ITOD).SetUTCOperation(false);
                        }

                        // The write lock keeps the health timer's close and reconnect routines off
                        // the port while it changes hands.
                        using (m_portReassignmentLockObject.EnterWrite(33000))
                        {
                            bool isReleased = m_NSHLayer.ReleaseDevice(device.DataPort(ePortAllocation));
                            ICommunicationDevice commsDevice = m_NSHLayer.GetDeviceAddRef(sChannelToAssign, highPriority);
                            if (commsDevice != null)
                            {
                                bool bDevRes = device.SetCommsInterface(commsDevice, ePortAllocation);
                            }
                            else
                            {
                                device.SetCommsInterface(null, ePortAllocation);
                            }
                        }
                    }

                    DeviceUID uid = device.UID;
                    if (uid.GetType() != typeof(INSDeviceUID))
                    {
                        if (uid.GetType() != typeof(BeaconDeviceUID))
                        {
                            if (uid.GetType() != typeof(TransceiverDeviceUID))
                            {
                                foreach (IDevice ins in GetDevicesByType(typeof(INSDeviceUID)))
                                {
                                    AssociateDevices(uid, ins.UID);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }

            return -1;
        }

        /// <summary>
        /// Looks up the port object by the device's stored port name without taking a reference.
        /// Null comes back when the device or its port is missing.
        /// </summary>
        public ICommunicationDevice GetDataPortSettings(DeviceUID deviceUID, PortAllocation ePortAlloc)
        {
            ICommunicationDevice portSettings = null;

            IDevice device = GetDevice(deviceUID);

            if (device != null)
            {
                try
                {
                    string sCommPort = device.DataPort(ePortAlloc);

                    if (string.IsNullOrEmpty(sCommPort) == false)
                    {
                        portSettings = m_NSHLayer.GetDevice(sCommPort, device.HighPriorityComms);
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return portSettings;
        }

        /// <summary>
        /// Releases the named port and clears the device's interface for that allocation. A null
        /// device is ignored.
        /// </summary>
        public void ReleaseDevicePort(IDevice iDevice, PortAllocation portAllocation)
        {
            if (iDevice != null)
            {
                string sPort = iDevice.DataPort(portAllocation);
                bool isReleased = m_NSHLayer.ReleaseDevice(sPort);
                bool bDevRes = iDevice.SetCommsInterface(null, portAllocation);
            }
        }

        /// <summary>
        /// Both devices must exist; a null or unknown UID on either side gives false without
        /// calling AssociateDevice.
        /// </summary>
        public bool AssociateDevices(DeviceUID nDevice, DeviceUID nDeviceToAssociateWith)
        {
            bool bAssociated = false;

            IDevice device = GetDevice(nDevice);
            IDevice deviceToAssociateWith = GetDevice(nDeviceToAssociateWith);

            if (device != null)
            {
                if (deviceToAssociateWith != null)
                {
                    try
                    {
                        bAssociated = device.AssociateDevice(deviceToAssociateWith);
                    }
                    catch (Exception exc)
                    {
                        WindowsEvent.Log(exc.Message);
                    }
                }
            }

            return bAssociated;
        }

        /// <summary>
        /// Returns false every time; the set-up work happens in the constructor.
        /// </summary>
        public bool Initialise()
        {
            return false;
        }

        /// <summary>
        /// The four overloads differ only in whether a port type filter is passed and whether PC
        /// serial ports are included; by default that follows
        /// ProductSettings.SupportsPCSerialPorts. Null is returned when there is no layer or the
        /// listing fails.
        /// </summary>
        public string[] GetAvailableSerialPorts()
        {
            string[] ports = null;

            if (m_NSHLayer != null)
            {
                try
                {
                    ports = m_NSHLayer.GetAvailablePorts(ProductSettings.SupportsPCSerialPorts).ToArray();
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return ports;
        }

        public string[] GetAvailableSerialPorts(bool bForce)
        {
            string[] ports = null;

            if (m_NSHLayer != null)
            {
                try
                {
                    ports = m_NSHLayer.GetAvailablePorts(bForce).ToArray();
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return ports;
        }

        public string[] GetAvailableSerialPorts(string sPortType, bool bForcePCPorts)
        {
            string[] ports = null;

            if (m_NSHLayer != null)
            {
                try
                {
                    ports = m_NSHLayer.GetAvailablePorts(sPortType, bForcePCPorts).ToArray();
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return ports;
        }

        public string[] GetAvailableSerialPorts(string sPortType)
        {
            string[] ports = null;

            if (m_NSHLayer != null)
            {
                try
                {
                    ports = m_NSHLayer.GetAvailablePorts(sPortType, ProductSettings.SupportsPCSerialPorts).ToArray();
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return ports;
        }

        /// <summary>
        /// Suspends every device, then sets the flag that stops the health checks and telemetry
        /// retargeting. The Reset call does nothing.
        /// </summary>
        public void RequestPermissionToSuspend()
        {
            foreach (KeyValuePair<Type, FusionPlugin> item in m_DeviceList)
            {
                try
                {
                    if (item.Value != null)
                    {
                        // Each UID is looked up again through GetDevice across all containers, not
                        // only the container being visited.
                        foreach (DeviceUID uid in item.Value.GetAllDeviceUids())
                        {
                            IDevice device = GetDevice(uid);
                            if (device != null)
                            {
                                device.Suspend();
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            Reset();
            m_bSuspended = true;
        }

        public bool Suspended
        {
            get
            {
                return m_bSuspended;
            }
        }

        public IArchive GetArchive()
        {
            return this;
        }

        public string ArchiveName
        {
            get
            {
                return ComponentNames.DeviceManagerCoreName;
            }
        }

        /// <summary>
        /// Writes a root named ArchiveName with the executing assembly's version, the communication
        /// layer's own section, and a Devices element with each device's XML except devices of the
        /// excluded type. The fragments are joined and parsed once through InnerXml, so each Save
        /// result must be well-formed. The non-empty Version keeps LoadFromXML from running the
        /// legacy gain upgrade on this output.
        /// </summary>
        public virtual string SaveToXML()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(ArchiveName);
            doc.AppendChild(root);

            try
            {
                XMLHelper.SaveAttribute(ref doc, ref root, "Version", Assembly.GetExecutingAssembly().GetName().Version.ToString());
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc, "[LOG]:[LC] Unexpected LoggerCore exception thrown when saving xml job data.", 51674);
            }

            // The layer writes its section before Devices is appended, so controllers come first
            // in the document.
            bool bSaved = m_NSHLayer.Save(doc, root);

            XmlElement devicesElement = doc.CreateElement("Devices");
            root.AppendChild(devicesElement);

            List<IDevice> devices = GetDeviceList();
            string sDevicesXml = string.Empty;

            foreach (IDevice device in devices)
            {
                if (device != null)
                {
                    if (device.DeviceType != typeof(iWAND))
                    {
                        sDevicesXml += device.Save();
                    }
                }
            }

            devicesElement.InnerXml = sDevicesXml;

            return doc.InnerXml;
        }

        /// <summary>
        /// Jobs saved without a version hold a beacon receive attenuation; it is converted into a transceiver gain.
        /// </summary>
        private void UpgradeLegacyBeaconGain(XmlDocument document)
        {
            // A document whose Version attribute is missing or empty is treated as legacy; any
            // other document is left untouched.
            if (XMLHelper.LoadAttribute(document.DocumentElement, "Version", "") == "")
            {
                // int.MinValue marks that no transceiver was found; in that case the beacons are
                // not changed.
                int nMaxGain = int.MinValue;

                XmlElement devicesElement = document.DocumentElement.GetElementsByTagName("Devices")[0] as XmlElement;
                if (devicesElement != null)
                {
                    foreach (XmlElement deviceElement in devicesElement.ChildNodes)
                    {
                        try
                        {
                            DeviceUID uid = BaseUID.GenerateUIDFromXML(deviceElement.GetElementsByTagName("UID")[0] as XmlElement) as DeviceUID;
                            if (uid != null)
                            {
                                // Only the first transceiver in the document sets the maximum: 50
                                // for Transceiver_GDT and 70 for any other type.
                                if (uid.GetType() == typeof(TransceiverDeviceUID))
                                {
                                    if (deviceElement.GetAttribute("DeviceType") == "Transceiver_GDT")
                                    {
                                        nMaxGain = 50;
                                    }
                                    else
                                    {
                                        nMaxGain = 70;
                                    }
                                    break;
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            WindowsEvent.Log(exc, "Tried to load a device that was not recognized in this version.");
                        }
                    }

                    if (nMaxGain > int.MinValue)
                    {
                        foreach (XmlElement deviceElement in devicesElement.ChildNodes)
                        {
                            try
                            {
                                DeviceUID uid = BaseUID.GenerateUIDFromXML(deviceElement.GetElementsByTagName("UID")[0] as XmlElement) as DeviceUID;
                                if (uid != null)
                                {
                                    if (uid.GetType() == typeof(BeaconDeviceUID))
                                    {
                                        XmlElement settingsElement = deviceElement.GetElementsByTagName("Settings")[0] as XmlElement;
                                        if (settingsElement != null)
                                        {
                                            int nAttenuation;
                                            if (int.TryParse(settingsElement.GetAttribute("ReceiveAttenuation"), out nAttenuation))
                                            {
                                                // A gain is computed only for the 50 maximum:
                                                // attenuation 20 gives 50 - 20 = 30. With the 70
                                                // maximum, or a negative attenuation,
                                                // TransceiverGain is written as -1. Beacons without
                                                // a parsable ReceiveAttenuation get no
                                                // TransceiverGain at all.
                                                int nGain = -1;
                                                if (nMaxGain == 50 && nAttenuation >= 0)
                                                {
                                                    nGain = nMaxGain - nAttenuation;
                                                }
                                                XMLHelper.SaveAttribute(ref document, ref settingsElement, "TransceiverGain", nGain);
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                WindowsEvent.Log(exc, "Tried to load a device that was not recognized in this version.");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Documents whose root is not ArchiveName are ignored. Steps: legacy gain upgrade;
        /// controller section loaded into the layer, with each navigation controller announced; INS
        /// devices loaded; other devices loaded, with transceivers given the remote comms
        /// SuperDelegate; finally aiding links restored. A device element that fails is logged and
        /// skipped, so the rest of the job still loads.
        /// </summary>
        public virtual void LoadFromXML(string XmlStr)
        {
            XmlDocument doc = new XmlDocument();
            // LoadXml throws on malformed input, and nothing in this method catches it.
            doc.LoadXml(XmlStr);

            if (doc.DocumentElement.Name == ArchiveName)
            {
                UpgradeLegacyBeaconGain(doc);

                XmlElement nshElement = doc.DocumentElement.GetElementsByTagName("NSHs")[0] as XmlElement;
                if (nshElement != null)
                {
                    bool bLoaded = m_NSHLayer.Load(nshElement);

                    List<ICommunicationsController> controllers = m_NSHLayer.GetControllers();
                    if (controllers != null)
                    {
                        foreach (ICommunicationsController controller in controllers)
                        {
                            try
                            {
                                INavigationController navController = controller as INavigationController;
                                if (navController != null)
                                {
                                    // Controllers loaded from the job take the permanent power
                                    // flag from the current ProductSettings, not from the file.
                                    navController.RequiresPermanentPower = ProductSettings.RequiresPermanentPower();
                                    m_DeviceInstanceAddedDelegate.Fire(this, new DeviceInstanceAddedEventArgs(typeof(ICommunicationsController), (DeviceUID)navController.UID, string.Empty, string.Empty, string.Empty, string.Empty, (Type[])null, (HashSet<Type>)null));
                                }
                            }
                            catch (Exception exc)
                            {
                                WindowsEvent.Log(exc);
                            }
                        }
                    }
                }

                XmlElement devicesElement = doc.DocumentElement.GetElementsByTagName("Devices")[0] as XmlElement;
                if (devicesElement != null)
                {
                    // INS devices first, the other devices refer to them
                    foreach (XmlElement deviceElement in devicesElement.ChildNodes)
                    {
                        // The UID is built again from each element in both passes; an element
                        // without a UID child is passed over by the null check or logged by the
                        // catch.
                        try
                        {
                            DeviceUID uid = BaseUID.GenerateUIDFromXML(deviceElement.GetElementsByTagName("UID")[0] as XmlElement) as DeviceUID;
                            if (uid != null && uid is INSDeviceUID)
                            {
                                LoadDevice(deviceElement);
                            }
                        }
                        catch (Exception exc)
                        {
                            WindowsEvent.Log(exc, "Tried to load a device that was not recognized in this version.");
                        }
                    }

                    foreach (XmlElement deviceElement in devicesElement.ChildNodes)
                    {
                        try
                        {
                            DeviceUID uid = BaseUID.GenerateUIDFromXML(deviceElement.GetElementsByTagName("UID")[0] as XmlElement) as DeviceUID;
                            if (uid != null)
                            {
                                if (uid.GetType() != typeof(INSDeviceUID))
                                {
                                    LoadDevice(deviceElement);
                                    // The master/slave SuperDelegate is attached right after each
                                    // load, because only devices that already exist can receive
                                    // it.
                                    UpdateMasterSlaveTcvrComms(GetDevice(uid));
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            WindowsEvent.Log(exc, "Tried to load a device that was not recognized in this version.");
                        }
                    }

                    // On the mini and micro products, the first AHRS device is paired with the
                    // first transceiver and the INS aiding lists are not applied.
                    if (ProductSettings.IsRanger2MiniOrMicro())
                    {
                        AssociateScoutWithTransceiver();
                        return;
                    }

                    AssociateInsAidingTransceivers();
                }
            }
        }

        /// <summary>
        /// Reads each INS device's saved aiding UID list and links each entry both ways. UIDs that
        /// no longer exist are ignored by AssociateTransceiverWithINS.
        /// </summary>
        private void AssociateInsAidingTransceivers()
        {
            foreach (IINS ins in this.GetDeviceListByType<IINS>())
            {
                LodestarProperties props = (ins as IDevice).GetPropertiesCopy() as LodestarProperties;
                if (props != null)
                {
                    foreach (DeviceUID aidingUID in props.GetAidingDeviceUIDList())
                    {
                        AssociateTransceiverWithINS(((IDevice)ins).UID, aidingUID);
                    }
                }
            }
        }

        /// <summary>
        /// Pairs only the first AHRS device with the first transceiver; if either list is empty,
        /// nothing is linked.
        /// </summary>
        private void AssociateScoutWithTransceiver()
        {
            List<IDevice> scouts = GetDevicesByType(typeof(ScoutAHRSDeviceUID));
            List<IDevice> tcvrs = GetDevicesByType(typeof(TransceiverDeviceUID));

            if (scouts.Count > 0)
            {
                if (tcvrs.Count > 0)
                {
                    AssociateTransceiverWithINS(scouts[0].UID, tcvrs[0].UID);
                }
            }
        }

        /// <summary>
        /// Reassigns the primary and secondary ports named in the Communication and
        /// SecondaryCommunication elements, then lets the device read that element's port settings.
        /// The Port attribute is read through the indexer, so an element without it throws to the
        /// caller. An empty Port value leaves that side untouched.
        /// </summary>
        private void LoadCommsSettings(IDevice device, XmlElement deviceElement)
        {
            if (device != null)
            {
                XmlElement commsElement = deviceElement.GetElementsByTagName("Communication")[0] as XmlElement;
                if (commsElement != null)
                {
                    string sPort = commsElement.Attributes["Port"].Value;
                    if (string.IsNullOrEmpty(sPort) == false)
                    {
                        long lRes = AssignDataChannel(device.UID, sPort, PortAllocation.Primary);
                        bool bLoaded = device.LoadCommsSettingsFromXML(commsElement, PortAllocation.Primary);
                    }
                }

                XmlElement secondaryCommsElement = deviceElement.GetElementsByTagName("SecondaryCommunication")[0] as XmlElement;
                if (secondaryCommsElement != null)
                {
                    string sPort = secondaryCommsElement.Attributes["Port"].Value;
                    if (string.IsNullOrEmpty(sPort) == false)
                    {
                        long lRes = AssignDataChannel(device.UID, sPort, PortAllocation.Secondary);
                        device.LoadCommsSettingsFromXML(secondaryCommsElement, PortAllocation.Secondary);
                    }
                }
            }
        }

        /// <summary>
        /// A DeviceType attribute not listed by any container, including the types added by
        /// GetAvailablePluginTypes(true), skips the device with a warning. A missing or empty
        /// attribute loads it anyway. After creation the device gets its ports, its saved
        /// association and, for output-capable types, the Error_Application port function.
        /// </summary>
        private void LoadDevice(XmlElement deviceElement)
        {
            if (deviceElement != null)
            {
                DeviceUID uid = BaseUID.GenerateUIDFromXML(deviceElement.GetElementsByTagName("UID")[0] as XmlElement) as DeviceUID;
                if (uid == null)
                {
                    return;
                }

                string sDeviceType = XMLHelper.LoadAttribute(deviceElement, "DeviceType", string.Empty);
                if (sDeviceType != string.Empty)
                {
                    bool bFound = false;

                    foreach (KeyValuePair<Type, FusionPlugin> item in m_DeviceList)
                    {
                        foreach (Type type in item.Value.GetAvailablePluginTypes(true))
                        {
                            if (type.ToString() == sDeviceType)
                            {
                                bFound = true;
                                break;
                            }
                        }

                        if (bFound)
                        {
                            break;
                        }
                    }

                    if (!bFound)
                    {
                        WindowsEvent.Log("Skipping device load for device type " + sDeviceType, EventLogEntryType.Warning);
                        return;
                    }
                }

                // The whole element, including its Communication parts, is passed as the device's
                // configuration.
                LoadDeviceFromXML(uid, deviceElement.OuterXml);

                IDevice device = GetDevice(uid);
                if (device != null)
                {
                    LoadCommsSettings(device, deviceElement);
                    AssociateDevices(device.UID, device.GetAssociatedDeviceUID());

                    if (ListOfDevicesWithOutputCapability.Contains(device.UID.GetType()))
                    {
                        SetPortFunctionForDevicesWithOutputPorts(device.UID, PortFunction.Error_Application);
                    }
                }
            }
        }

        /// <summary>
        /// Works like LoadDevice but has no DeviceType check and no port function step. It is used
        /// when an update brings in a device that does not exist yet.
        /// </summary>
        private void AddDeviceFromXML(XmlElement deviceElement)
        {
            if (deviceElement != null)
            {
                DeviceUID uid = BaseUID.GenerateUIDFromXML(deviceElement.GetElementsByTagName("UID")[0] as XmlElement) as DeviceUID;
                if (uid == null)
                {
                    return;
                }

                LoadDeviceFromXML(uid, deviceElement.OuterXml);

                IDevice device = GetDevice(uid);
                if (device != null)
                {
                    LoadCommsSettings(device, deviceElement);
                    bool bAssociated = AssociateDevices(device.UID, device.GetAssociatedDeviceUID());
                }
            }
        }

        /// <summary>
        /// Updates each controller already in the layer in place, and adds the others from their
        /// elements and announces them. Each child element must carry a UID; elements without one
        /// are passed over.
        /// </summary>
        private bool UpdateNavigationControllersFromXML(XmlElement nshElement)
        {
            bool bResult = false;

            XmlNodeList controllerNodes = nshElement.ChildNodes;
            if (controllerNodes != null)
            {
                foreach (XmlElement controllerElement in controllerNodes)
                {
                    DeviceUID uid = BaseUID.GenerateUIDFromXML(controllerElement.GetElementsByTagName("UID")[0] as XmlElement) as DeviceUID;
                    if (uid != null)
                    {
                        INavigationController navController = GetCommunicatonsController(uid) as INavigationController;
                        if (navController != null)
                        {
                            navController.Update(controllerElement);
                        }
                        else
                        {
                            bool bAdded = m_NSHLayer.AddController(controllerElement, ref navController);
                            m_DeviceInstanceAddedDelegate.Fire(this, new DeviceInstanceAddedEventArgs(typeof(ICommunicationsController), (DeviceUID)navController.UID, string.Empty, string.Empty, string.Empty, string.Empty, (Type[])null, (HashSet<Type>)null));
                        }
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Applies a job document to the running system without clearing it. Controllers are
        /// updated or added; INS devices, then the others, are updated in place or added; report
        /// devices missing from the document are removed; the full device list is then published.
        /// Non-report devices absent from the document stay in place.
        /// </summary>
        public virtual void UpdateFromXML(string XmlStr)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(XmlStr);

            if (doc.DocumentElement.Name == ArchiveName)
            {
                XmlElement nshElement = doc.DocumentElement.GetElementsByTagName("NSHs")[0] as XmlElement;
                if (nshElement != null)
                {
                    UpdateNavigationControllersFromXML(nshElement);
                }

                XmlElement devicesElement = doc.DocumentElement.GetElementsByTagName("Devices")[0] as XmlElement;
                if (devicesElement != null)
                {
                    // INS devices first, the other devices refer to them
                    foreach (XmlElement deviceElement in devicesElement.ChildNodes)
                    {
                        DeviceUID uid = BaseUID.GenerateUIDFromXML(deviceElement.GetElementsByTagName("UID")[0] as XmlElement) as DeviceUID;
                        if (uid != null && uid is INSDeviceUID)
                        {
                            IDevice device = GetDevice(uid);
                            if (device != null)
                            {
                                UpdateDevice(device, deviceElement);
                            }
                            else
                            {
                                AddDeviceFromXML(deviceElement);
                            }
                        }
                    }

                    foreach (XmlElement deviceElement in devicesElement.ChildNodes)
                    {
                        DeviceUID uid = BaseUID.GenerateUIDFromXML(deviceElement.GetElementsByTagName("UID")[0] as XmlElement) as DeviceUID;
                        if (uid != null && !(uid is INSDeviceUID))
                        {
                            IDevice device = GetDevice(uid);
                            if (device != null)
                            {
                                UpdateDevice(device, deviceElement);
                            }
                            else
                            {
                                AddDeviceFromXML(deviceElement);
                            }
                        }
                    }
                }

                // Reports that are no longer in the job are removed
                foreach (DeviceUID uid in GetAllDeviceUIDs())
                {
                    if (uid is ReportDeviceUID)
                    {
                        // Presence is checked by the base64 value of the UID, through an XPath
                        // over Devices/Device/UID.
                        if (!IsDeviceInDocument(doc, uid.ValueAsBase64String()))
                        {
                            RemoveDevice(uid, false, true);
                        }
                    }
                }

                FireDevicesUpdated();
            }
        }

        /// <summary>
        /// Compares the device's current saved XML with the incoming element text. Only when they
        /// differ does it update the device, reassign ports, redo the association and announce the
        /// change. The event sent is DEVICE_INSTANCE_CREATED, and the broadcast marks every
        /// property as modified so listeners refresh all of them. Any textual difference,
        /// formatting included, counts as a change.
        /// </summary>
        private void UpdateDevice(IDevice device, XmlElement deviceElement)
        {
            if (device != null)
            {
                if (deviceElement != null)
                {
                    string sCurrentXml = device.Save();
                    string sNewXml = deviceElement.OuterXml;

                    if (sCurrentXml != sNewXml)
                    {
                        device.Update(deviceElement.OuterXml);
                        LoadCommsSettings(device, deviceElement);
                        bool bAssociated = AssociateDevices(device.UID, device.GetAssociatedDeviceUID());

                        List<string> eventArgs = new List<string>();
                        eventArgs.Add(device.GetComputedDeviceDisplayName());
                        eventArgs.Add(device.UID.ToString());
                        FireDeviceManagerEventNotification(new PhysicalObjectUID(ComponentUID.Value), null, null, Ixmebex.Communication.DeviceEvents.DEVICE_INSTANCE_CREATED, eventArgs);

                        DeviceProperties props = device.GetPropertiesCopy();
                        props.SetModifiedProperties(new DevicePropertyModified[] { DevicePropertyModified.All });
                        DevicePropertyUpdateEventArgs updateArgs = new DevicePropertyUpdateEventArgs(device.UID, props);
                        device.BroadcastDevicePropertyUpdate(updateArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Searches from the root for a Device element under Devices whose UID child has a Value
        /// attribute equal to sUIDValue.
        /// </summary>
        private static bool IsDeviceInDocument(XmlDocument doc, string sUIDValue)
        {
            bool bFound = false;

            string sXPath = string.Format("//Devices/Device/UID[@Value='{0}']", sUIDValue);
            if (doc.DocumentElement.SelectSingleNode(sXPath) != null)
            {
                bFound = true;
            }

            return bFound;
        }

        /// <summary>
        /// Replays each device's stored association; a null or unknown associated UID gives no
        /// link.
        /// </summary>
        private void ReassociateAllDevices()
        {
            foreach (IDevice device in GetDeviceList())
            {
                if (device != null)
                {
                    DeviceUID associatedUID = device.GetAssociatedDeviceUID();
                    bool bAssociated = AssociateDevices(device.UID, associatedUID);
                }
            }
        }

        /// <summary>
        /// A new job with installation data is loaded like any job document.
        /// </summary>
        public virtual void New(string sXMLInstallationData)
        {
            LoadFromXML(sXMLInstallationData);
        }

        /// <summary>
        /// Removes every device as a normal removal, so each removal fires its events and rechecks
        /// beacon telemetry. Then it clears the INS pass-through list and closes the communication
        /// layer.
        /// </summary>
        public virtual void Close()
        {
            foreach (DeviceUID uid in GetAllDeviceUIDs())
            {
                if (uid != null)
                {
                    RemoveDevice(uid, false, true);
                }
            }

            if (m_NSHLayer != null)
            {
                m_NSHLayer.ClearLodestarPassthroughCommunications();
                m_NSHLayer.Close();
            }
        }

        public virtual void New()
        {
        }

        /// <summary>
        /// Builds the same root and Devices layout as SaveToXML, but only from devices marked
        /// ConfigDataItem and using their template data; the communication layer adds its own
        /// template part. The Version attribute is written with no value.
        /// </summary>
        public string GetTemplateData()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(ArchiveName);
            doc.AppendChild(root);

            XmlAttribute versionAttribute = doc.CreateAttribute("Version");
            versionAttribute.Value = "";
            root.Attributes.Append(versionAttribute);

            XmlElement devicesElement = doc.CreateElement("Devices");
            root.AppendChild(devicesElement);

            List<IDevice> devices = GetDeviceList();
            string sDevicesXml = string.Empty;

            foreach (IDevice device in devices)
            {
                if (device != null)
                {
                    if (device.ConfigDataItem)
                    {
                        sDevicesXml += device.SaveDeviceTemplateData();
                    }
                }
            }

            bool bSaved = m_NSHLayer.GetTemplateData(doc, root);

            devicesElement.InnerXml = sDevicesXml;

            return doc.InnerXml;
        }

        /// <summary>
        /// Marks every device and the communication layer as template or not; GetTemplateData and
        /// ContainsTemplateData read these marks.
        /// </summary>
        public virtual void SetAsTemplate(bool bTemplate)
        {
            foreach (IDevice device in GetDeviceList())
            {
                if (device != null)
                {
                    device.ConfigDataItem = bTemplate;
                }
            }

            m_NSHLayer.SetAsTemplate(bTemplate);
        }

        /// <summary>
        /// True when any device or the communication layer holds template data.
        /// </summary>
        public virtual bool ContainsTemplateData()
        {
            bool bContains = false;

            foreach (IDevice device in GetDeviceList())
            {
                if (device != null)
                {
                    if (device.ConfigDataItem)
                    {
                        bContains = true;
                        break;
                    }
                }
            }

            if (m_NSHLayer.ContainsTemplateData())
            {
                bContains = true;
            }

            return bContains;
        }

        /// <summary>
        /// Sends a TOD alarm clear to listeners and records the job name before loading starts.
        /// </summary>
        public virtual void JobStartLoading(string sJobName)
        {
            if (m_DeviceAlarmsDelegate != null)
            {
                m_DeviceAlarmsDelegate.Fire(this, new Ixmebex.Communication.DeviceAlarmEventArgs(m_uid, DeviceAlarms.TOD_NEEDS_ATTENTION, Ixmebex.Communication.DeviceAlarmState.CLEARED, EmptyList));
            }

            JobInfo.JobName = sJobName;
        }

        /// <summary>
        /// Every device re-broadcasts its properties inside a single SuperDelegateTransaction
        /// scope.
        /// </summary>
        private void BroadcastAllDeviceProperties()
        {
            List<IDevice> devices = GetDeviceList();

            using (new SuperDelegateTransaction())
            {
                foreach (IDevice device in devices)
                {
                    device.BroadcastProperties();
                }
            }
        }

        /// <summary>
        /// Associations are replayed once every device exists, then properties are broadcast. Only
        /// after that is the manager unsuspended, so the health timer starts acting on a complete
        /// job.
        /// </summary>
        public virtual void JobFinishLoading(string sJobName)
        {
            ReassociateAllDevices();
            BroadcastAllDeviceProperties();
            m_bSuspended = false;
        }

        /// <summary>
        /// Unlike JobStartLoading, this clears the suspended flag at the start of loading.
        /// </summary>
        public virtual void NewJobStartLoading(string sJobName)
        {
            if (m_DeviceAlarmsDelegate != null)
            {
                m_DeviceAlarmsDelegate.Fire(this, new Ixmebex.Communication.DeviceAlarmEventArgs(m_uid, DeviceAlarms.TOD_NEEDS_ATTENTION, Ixmebex.Communication.DeviceAlarmState.CLEARED, EmptyList));
            }

            JobInfo.JobName = sJobName;
            m_bSuspended = false;
        }

        /// <summary>
        /// Finishing a new job only restores the INS aiding links.
        /// </summary>
        public virtual void NewJobFinishLoading(string sJobName)
        {
            RestoreInsAidingDevices();
        }

        /// <summary>
        /// Each INS device gets every existing aiding device from its saved list, but the reverse
        /// link is added only for transceivers. AssociateInsAidingTransceivers, by contrast, links
        /// both ways for every listed UID.
        /// </summary>
        private void RestoreInsAidingDevices()
        {
            foreach (IDevice ins in GetDevicesByType(typeof(INSDeviceUID)))
            {
                LodestarProperties props = ins.GetPropertiesCopy() as LodestarProperties;
                if (props != null)
                {
                    foreach (DeviceUID aidingUID in props.GetAidingDeviceUIDList())
                    {
                        IDevice aidingDevice = GetDevice(aidingUID);
                        if (aidingDevice != null)
                        {
                            ins.AddAidingDevice(aidingDevice);

                            if (aidingDevice.UID.GetType() == typeof(TransceiverDeviceUID))
                            {
                                aidingDevice.AddAidingDevice(ins);
                            }
                        }
                    }
                }
            }
        }

        public virtual void JobSaveAsStart(string sJobName)
        {
            JobInfo.JobName = sJobName;
        }

        public virtual void JobSaveAsFinish(string sJobName)
        {
            JobInfo.JobName = sJobName;
        }

        public virtual void SubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate)
        {
            m_JobUpdateEventDelegate.SubscribeTo(JobSaveRequestDelegate, 0);
        }

        public virtual void UnSubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate)
        {
            m_JobUpdateEventDelegate.UnSubscribeTo(JobSaveRequestDelegate);
        }

        /// <summary>
        /// A save is requested only on products that support dual redundancy, and only when this
        /// unit is Master or Standalone; otherwise the call does nothing. It fires a
        /// JOB_SAVE_REQUESTED device event, then the job update delegate with the current time.
        /// </summary>
        public void FireJobSave()
        {
            if (ProductSettings.SupportsDualRedundancy())
            {
                if (Redundancy.State == DualRedundantState.Master || Redundancy.State == DualRedundantState.Standalone)
                {
                    FireDeviceManagerEventNotification(new PhysicalObjectUID(ComponentUID.Value), null, null, Ixmebex.Communication.DeviceEvents.JOB_SAVE_REQUESTED, null);
                    m_JobUpdateEventDelegate.Fire(this, new FireJobSaveEventArgs(PCInstrumentTime.Now));
                }
            }
        }

        /// <summary>
        /// Collects every instance from every container on each call. Callers get a new list, so
        /// they can enumerate it while devices are added or removed.
        /// </summary>
        public List<IDevice> GetDeviceList()
        {
            List<IDevice> devices = new List<IDevice>();

            try
            {
                foreach (KeyValuePair<Type, FusionPlugin> item in m_DeviceList)
                {
                    if (item.Value != null)
                    {
                        foreach (DeviceUID uid in item.Value.GetAllDeviceUids())
                        {
                            devices.Add(GetDevice(uid));
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }

            return devices;
        }

        public List<NavControllerDeviceUID> GetNavControllerDeviceUIDs()
        {
            List<NavControllerDeviceUID> uids = new List<NavControllerDeviceUID>();

            if (m_NSHLayer != null)
            {
                try
                {
                    uids = m_NSHLayer.GetNavControllerDeviceUIDs();
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return uids;
        }

        /// <summary>
        /// True only when the device lists exactly this type among its observables; subclasses do
        /// not match.
        /// </summary>
        public bool DeviceHasObservationType(DeviceUID dUID, Type type)
        {
            bool bHasType = false;

            IDevice device = GetDevice(dUID);

            try
            {
                if (device != null)
                {
                    foreach (Type observable in device.GetDeviceObservables())
                    {
                        if (observable == type)
                        {
                            bHasType = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc.Message);
            }

            return bHasType;
        }

        /// <summary>
        /// Returns false when a TOD receiver runs in PPS mode while the time source is an NSH or ESH PPS.
        /// </summary>
        private bool IsTODTimeSourceConsistent(ETimeSource timeSource)
        {
            // Every TOD receiver is checked; one in PPS mode while the source is NSH_PPS or
            // ESH_PPS makes the result false. Any other time source is always consistent.
            bool bConsistent = true;

            foreach (IDevice device in GetDeviceList())
            {
                try
                {
                    TODInterface.ITOD tod = device as TODInterface.ITOD;

                    if (tod != null)
                    {
                        if (tod.IsTODReceiver())
                        {
                            if (timeSource == ETimeSource.NSH_PPS || timeSource == ETimeSource.ESH_PPS)
                            {
                                if (tod.GetPpsModeEnabled())
                                {
                                    bConsistent = false;
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return bConsistent;
        }

        /// <summary>
        /// Adds the handler to the command SuperDelegate with a zero rate argument.
        /// </summary>
        public bool SubscribeTo_DeviceCommands(BaseSuperDelegate handler)
        {
            bool bSubscribed = false;
            m_DeviceCommandsDelegate.SubscribeTo(handler, 0);
            return bSubscribed;
        }

        public void UnSubscribeTo_DeviceCommands(BaseSuperDelegate handler)
        {
            m_DeviceCommandsDelegate.UnSubscribeTo(handler);
        }

        /// <summary>
        /// The new subscriber receives the current device list immediately through
        /// FireDevicesUpdated; existing subscribers receive it again as well.
        /// </summary>
        public bool SubscribeTo_DevicesUpdated(BaseSuperDelegate DeviceUpdatedHandler, long nMaxNotifyRateMs)
        {
            bool bSubscribed = false;

            if (m_DeviceUpdatedDelegate != null)
            {
                try
                {
                    LogDiagnostic("Subscribed to DevicesUpdatedEvent");
                    m_DeviceUpdatedDelegate.SubscribeTo(DeviceUpdatedHandler, nMaxNotifyRateMs);
                    FireDevicesUpdated();
                    bSubscribed = true;
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return bSubscribed;
        }

        /// <summary>
        /// The SubscribeTo_ and UnSubscribeTo_ methods from here on share one pattern. Each acts
        /// only if its SuperDelegate exists, logs failures, and reports success when SubscribeTo
        /// did not throw.
        /// </summary>
        public bool SubscribeTo_DeviceInstanceAdded(BaseSuperDelegate handler, long nMaxNotifyRateMs)
        {
            bool bSubscribed = false;

            if (m_DeviceInstanceAddedDelegate != null)
            {
                try
                {
                    LogDiagnostic("Subscribed to DeviceInstanceAdded");
                    m_DeviceInstanceAddedDelegate.SubscribeTo(handler, nMaxNotifyRateMs);
                    bSubscribed = true;
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return bSubscribed;
        }

        public bool SubscribeTo_DeviceInstanceRemoved(BaseSuperDelegate handler, long nMaxNotifyRateMs)
        {
            bool bSubscribed = false;

            if (m_DeviceInstanceRemovedDelegate != null)
            {
                try
                {
                    LogDiagnostic("Subscribed to DeviceInstanceRemoved");
                    m_DeviceInstanceRemovedDelegate.SubscribeTo(handler, nMaxNotifyRateMs);
                    bSubscribed = true;
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return bSubscribed;
        }

        public bool SubscribeTo_InitialisationComplete(BaseSuperDelegate handler, long nMaxNotifyRateMs)
        {
            bool bSubscribed = false;

            if (m_InitialisationCompleteDelegate != null)
            {
                try
                {
                    LogDiagnostic("Subscribed to InitialisationComplete");
                    m_InitialisationCompleteDelegate.SubscribeTo(handler, nMaxNotifyRateMs);
                    bSubscribed = true;
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return bSubscribed;
        }

        public bool SubscribeTo_OperationalStatusChanged(BaseSuperDelegate handler, long nMaxNotifyRateMs)
        {
            bool bSubscribed = false;

            if (m_OperationalStatusChangedDelegate != null)
            {
                try
                {
                    LogDiagnostic("Subscribed to OperationalStatusChanged");
                    m_OperationalStatusChangedDelegate.SubscribeTo(handler, nMaxNotifyRateMs);
                    bSubscribed = true;
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return bSubscribed;
        }

        public bool SubscribeTo_DevicePropertyChanged(BaseSuperDelegate handler, long nMaxNotifyRateMs)
        {
            bool bSubscribed = false;

            if (m_DevicePropertyChangedDelegate != null)
            {
                try
                {
                    LogDiagnostic("Subscribed to DevicePropertyChanged");
                    m_DevicePropertyChangedDelegate.SubscribeTo(handler, nMaxNotifyRateMs);
                    bSubscribed = true;
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return bSubscribed;
        }

        public bool SubscribeTo_DeviceInstanceReady(BaseSuperDelegate handler, long nMaxNotifyRateMs)
        {
            bool bSubscribed = false;

            if (m_DeviceInstanceReadyDelegate != null)
            {
                try
                {
                    LogDiagnostic("Subscribed to DeviceInstanceReady");
                    m_DeviceInstanceReadyDelegate.SubscribeTo(handler, nMaxNotifyRateMs);
                    bSubscribed = true;
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return bSubscribed;
        }

        /// <summary>
        /// Alarm and event subscriptions are not written to the diagnostics sink.
        /// </summary>
        public bool SubscribeTo_DeviceAlarms(BaseSuperDelegate handler, long nMaxNotifyRate)
        {
            bool bSubscribed = false;

            if (m_DeviceAlarmsDelegate != null)
            {
                try
                {
                    m_DeviceAlarmsDelegate.SubscribeTo(handler, nMaxNotifyRate);
                    bSubscribed = true;
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return bSubscribed;
        }

        public bool SubscribeTo_DeviceEvents(BaseSuperDelegate handler, long nMaxNotifyRate)
        {
            bool bSubscribed = false;

            if (m_DeviceEventsDelegate != null)
            {
                try
                {
                    m_DeviceEventsDelegate.SubscribeTo(handler, nMaxNotifyRate);
                    bSubscribed = true;
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return bSubscribed;
        }

        public void UnSubscribeTo_DevicesUpdated(BaseSuperDelegate handler)
        {
            if (m_DeviceUpdatedDelegate != null)
            {
                try
                {
                    m_DeviceUpdatedDelegate.UnSubscribeTo(handler);
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        public void UnSubscribeTo_DeviceInstanceAdded(BaseSuperDelegate handler)
        {
            if (m_DeviceInstanceAddedDelegate != null)
            {
                try
                {
                    m_DeviceInstanceAddedDelegate.UnSubscribeTo(handler);
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        public void UnSubscribeTo_DeviceInstanceRemoved(BaseSuperDelegate handler)
        {
            if (m_DeviceInstanceRemovedDelegate != null)
            {
                try
                {
                    m_DeviceInstanceRemovedDelegate.UnSubscribeTo(handler);
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        public void UnSubscribeTo_InitialisationComplete(BaseSuperDelegate handler)
        {
            if (m_InitialisationCompleteDelegate != null)
            {
                try
                {
                    m_InitialisationCompleteDelegate.UnSubscribeTo(handler);
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        public void UnSubscribeTo_OperationalStatusChanged(BaseSuperDelegate handler)
        {
            if (m_OperationalStatusChangedDelegate != null)
            {
                try
                {
                    m_OperationalStatusChangedDelegate.UnSubscribeTo(handler);
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        public void UnSubscribeTo_DevicePropertyChanged(BaseSuperDelegate handler)
        {
            if (m_DevicePropertyChangedDelegate != null)
            {
                try
                {
                    m_DevicePropertyChangedDelegate.UnSubscribeTo(handler);
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        public void UnSubscribeTo_DeviceInstanceReady(BaseSuperDelegate handler)
        {
            if (m_DeviceInstanceReadyDelegate != null)
            {
                try
                {
                    m_DeviceInstanceReadyDelegate.UnSubscribeTo(handler);
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        public bool SubscribeTo_CommunicationControllerAdded(BaseSuperDelegate handler, long nMaxNotifyRateMs)
        {
            bool bSubscribed = false;

            if (m_CommunicationsControllerAddedDelegate != null)
            {
                try
                {
                    m_CommunicationsControllerAddedDelegate.SubscribeTo(handler, nMaxNotifyRateMs);
                    bSubscribed = true;
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return bSubscribed;
        }

        public void UnSubscribeTo_CommunicationControllerAdded(BaseSuperDelegate handler)
        {
            if (m_CommunicationsControllerAddedDelegate != null)
            {
                try
                {
                    m_CommunicationsControllerAddedDelegate.UnSubscribeTo(handler);
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        public bool SubscribeTo_CommunicationControllerPropertyChanged(BaseSuperDelegate handler, long nMaxNotifyRateMs)
        {
            bool bSubscribed = false;

            if (m_NavControllerPropertyChangedDelegate != null)
            {
                try
                {
                    LogDiagnostic("Subscribed to Navigation ControllerPropertyChanged");
                    m_NavControllerPropertyChangedDelegate.SubscribeTo(handler, nMaxNotifyRateMs);
                    bSubscribed = true;
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return bSubscribed;
        }

        public void UnSubscribeTo_CommunicationControllerPropertyChanged(BaseSuperDelegate handler)
        {
            if (m_NavControllerPropertyChangedDelegate != null)
            {
                try
                {
                    m_NavControllerPropertyChangedDelegate.UnSubscribeTo(handler);
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        public bool SubscribeTo_RemoteTcvrCommsPresent(BaseSuperDelegate handler, long nMaxNotifyRateMs)
        {
            bool bSubscribed = false;

            if (m_RemoteTcvrCommsPresentDelegate != null)
            {
                try
                {
                    m_RemoteTcvrCommsPresentDelegate.SubscribeTo(handler, nMaxNotifyRateMs);
                    bSubscribed = true;
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return bSubscribed;
        }

        public void UnSubscribeTo_RemoteTcvrCommsPresent(BaseSuperDelegate handler)
        {
            if (m_RemoteTcvrCommsPresentDelegate != null)
            {
                try
                {
                    m_RemoteTcvrCommsPresentDelegate.UnSubscribeTo(handler);
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        public bool SubscribeTo_NavigationControllerHealth(BaseSuperDelegate handler, long nMaxNotifyRateMs)
        {
            bool bSubscribed = false;

            if (m_NavigationControllerHealthDelegate != null)
            {
                try
                {
                    m_NavigationControllerHealthDelegate.SubscribeTo(handler, nMaxNotifyRateMs);
                    bSubscribed = true;
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return bSubscribed;
        }

        public void UnSubscribeTo_NavigationControllerHealth(BaseSuperDelegate handler)
        {
            if (m_NavigationControllerHealthDelegate != null)
            {
                try
                {
                    m_NavigationControllerHealthDelegate.UnSubscribeTo(handler);
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        /// <summary>
        /// Snapshot of every UID, so that Close and Shutdown can remove devices while they iterate.
        /// </summary>
        private List<DeviceUID> GetAllDeviceUIDs()
        {
            List<DeviceUID> uids = new List<DeviceUID>();

            foreach (KeyValuePair<Type, FusionPlugin> item in m_DeviceList)
            {
                if (item.Value != null)
                {
                    foreach (DeviceUID uid in item.Value.GetAllDeviceUids())
                    {
                        uids.Add(uid);
                    }
                }
            }

            return uids;
        }

        /// <summary>
        /// Builds the device list the same way as GetDeviceList and publishes it in one
        /// DevicesUpdatedEventArgs.
        /// </summary>
        private void FireDevicesUpdated()
        {
            if (m_DeviceUpdatedDelegate != null)
            {
                List<IDevice> devices = new List<IDevice>();

                foreach (KeyValuePair<Type, FusionPlugin> item in m_DeviceList)
                {
                    if (item.Value != null)
                    {
                        foreach (DeviceUID uid in item.Value.GetAllDeviceUids())
                        {
                            devices.Add(GetDevice(uid));
                        }
                    }
                }

                DevicesUpdatedEventArgs updatedArgs = new DevicesUpdatedEventArgs(devices);
                m_DeviceUpdatedDelegate.Fire(this, updatedArgs);
            }
        }

        /// <summary>
        /// Sinks are combined with +=, and no method removes them.
        /// </summary>
        public void SubScribeTo_DeviceDiagnostics(DeviceManagerCore.DeviceManagerDiagnostics DiagnosticsDelegate)
        {
            Delegate_DeviceManagerDiagnostics += DiagnosticsDelegate;
        }

        /// <summary>
        /// Each line is the local time, a dash and the message, ending with CRLF.
        /// </summary>
        private void LogDiagnostic(string sMessage)
        {
            if (Delegate_DeviceManagerDiagnostics != null)
            {
                DateTime now = DateTime.Now;
                Delegate_DeviceManagerDiagnostics.Invoke(string.Format("{0} - {1}\r\n", now.ToString(), sMessage));
            }
        }

        public DataObjectUID ComponentUID
        {
            get
            {
                return m_ComponentUID;
            }
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Stops the health timer first, so no pass reconnects ports while devices are being
        /// removed. Removal runs in shutdown mode, which skips telemetry reassignment. Unlike
        /// Close, this leaves the communication layer open.
        /// </summary>
        public void Shutdown()
        {
            m_SystemHealthTimer.Stop();

            foreach (DeviceUID uid in GetAllDeviceUIDs())
            {
                DeviceUID removedUID = RemoveDevice(uid, true, true);
            }
        }

        /// <summary>
        /// Always reports ready.
        /// </summary>
        public bool IsReady()
        {
            return true;
        }

        /// <summary>
        /// Returns the last transceiver that is not in slave only mode, or null if there is none
        /// </summary>
        /// <returns>The transceiver that can transmit telemetry</returns>
        private ITransceiver GetFirstOperationalTelemetryTransmitChannel()
        {
            // Scans from the end, so the last transceiver not in SlaveOnly mode wins. Example: T1
            // normal and T2 SlaveOnly return T1; T1 and T2 both normal return T2.
            List<ITransceiver> tcvrList = this.GetDeviceListByType<ITransceiver>();
            ITransceiver tm = null;

            for (int i = tcvrList.Count - 1; i >= 0; i--)
            {
                try
                {
                    TransceiverProperties tmp1 = tcvrList[i].GetCurrentSettings();

                    if (tmp1 != null)
                    {
                        if (tmp1.TxRxMode != TxRxMode.SlaveOnly)
                        {
                            tm = tcvrList[i];
                            break; // jump out of loop, because the last one not in slave only mode is found
                        }
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            return tm;
        }

        /// <summary>
        /// Keeps beacon telemetry consistent after a transceiver's properties change. A transceiver
        /// switching to SlaveOnly hands its beacons to the result of
        /// GetFirstOperationalTelemetryTransmitChannel, which may be null. Beacons with no
        /// telemetry transceiver take the updated one whatever its mode. Each changed beacon
        /// re-broadcasts its properties. A transceiver that takes manual commands is attached to
        /// the PAN devices assigned to it that have none yet.
        /// </summary>
        protected void UpdateBeaconTelemetryDevices(DeviceUID UpdatedTransceiverUID, TransceiverProperties tp)
        {
            ITransceiver UpdatedTransceiverDevice = GetDevice(UpdatedTransceiverUID) as ITransceiver;
            List<BeaconInterface.IBeacon> BeaconList = this.GetDeviceListByType<BeaconInterface.IBeacon>();
            List<PANInterface.IPAN> PanList = this.GetDeviceListByType<PANInterface.IPAN>();


            if (UpdatedTransceiverDevice != null)
            {
                if (tp != null)
                {
                    for (int i = 0; i < BeaconList.Count; i++)
                    {
                        try
                        {
                            if (BeaconList[i].TelemetryTransceiver != null)
                            {
                                // If the selected type 3 transceiver is going to change to Slave only then another tranceiver may be available (if it exists)
                                if (tp.TxRxMode == TxRxMode.SlaveOnly)
                                {
                                    if (BeaconList[i].TelemetryTransceiver == UpdatedTransceiverDevice)
                                    {
                                        BeaconList[i].TelemetryTransceiver = GetFirstOperationalTelemetryTransmitChannel();
                                        ((IDevice)BeaconList[i]).BroadcastProperties();
                                    }
                                }
                                // This checks if we need to go from "Slave only" to maybe "Slave Transmit" mode or "Slave Receive"
                                else if (BeaconList[i].TelemetryTransceiver == null)
                                {
                                    BeaconList[i].TelemetryTransceiver = UpdatedTransceiverDevice;
                                    ((IDevice)BeaconList[i]).BroadcastProperties();
                                }
                            } // This is the case where no telemetry transceiver is set or the one was removed
                            else
                            {
                                BeaconList[i].TelemetryTransceiver = UpdatedTransceiverDevice;
                                ((IDevice)BeaconList[i]).BroadcastProperties();
                            }
                        }
                        catch (Exception exc)
                        {
                            WindowsEvent.Log(exc.Message);
                        }
                    }

                    // Manually operated commands updating
                    if (UpdatedTransceiverDevice is IManualCommand)
                    {
                        for (int j = 0; j < PanList.Count; j++)
                        {
                            try
                            {
                                // Only PAN devices without a manual command interface are
                                // considered, so an existing link is never replaced here.
                                if (PanList[j].ManualCommandInterface == null)
                                {
                                    if (UpdatedTransceiverDevice.GetTransceiverUID() == PanList[j].GetAssignedTransceiver)
                                    {
                                        IManualCommand newTranceiverProvide = UpdatedTransceiverDevice as IManualCommand;
                                        PanList[j].ManualCommandInterface = newTranceiverProvide as Ixmebex.DeviceManager.ManualCommand.IManualCommand;
                                        bool bRes = ((IDevice)PanList[j]).AssociateDevice(newTranceiverProvide as IDevice);
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                WindowsEvent.Log(exc.Message);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards each child initialisation event with its original sender.
        /// </summary>
        public void ChildInitialisationCompleteHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs eventArgs in eaList)
            {
                if (m_InitialisationCompleteDelegate != null)
                {
                    try
                    {
                        m_InitialisationCompleteDelegate.Fire(sender, eventArgs);
                    }
                    catch (Exception exc)
                    {
                        WindowsEvent.Log(exc.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards each status event, then checks it for telemetry retargeting. Both steps run
        /// only if the status SuperDelegate exists.
        /// </summary>
        public void ChildOperationalStatusChangedHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs eventArgs in eaList)
            {
                if (m_OperationalStatusChangedDelegate != null)
                {
                    try
                    {
                        m_OperationalStatusChangedDelegate.Fire(sender, eventArgs);
                        CheckIfItNeedsToBeManuallyRetargeted(eventArgs);
                    }
                    catch (Exception exc)
                    {
                        WindowsEvent.Log(exc.Message);
                    }
                }
            }
        }

        /// <summary>
        /// For each ready device, a transceiver gets the remote comms SuperDelegate and a ranging
        /// device gets the stored environmental data. Then beacon telemetry is repaired once, the
        /// whole batch is forwarded, and a job save is requested.
        /// </summary>
        public void ChildDeviceInstanceReadyHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs eventArgs in eaList)
            {
                try
                {
                    DeviceInstanceReadyEventArgs instanceArgs = eventArgs as DeviceInstanceReadyEventArgs;
                    if (instanceArgs != null)
                    {
                        UpdateMasterSlaveTcvrComms(GetDevice(instanceArgs.InstanceUID));

                        IRanging iRangingDevice = GetDevice(instanceArgs.InstanceUID) as IRanging;

                        if (iRangingDevice != null)
                        {
                            iRangingDevice.SetEnvironmentalData(m_dAverageSoundSpeed, m_dSurfaceSoundSpeed, m_nMaximumRange);
                        }
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }

            CheckBeaconTelemetryDevices();

            if(m_DeviceInstanceReadyDelegate != null)
            {
                m_DeviceInstanceReadyDelegate.Fire(sender, eaList);

                FireJobSave();
            }
        }

        /// <summary>
        /// Forwards every change, and requests a job save unless the change touched only the
        /// General and IP sections. The mask is the complement of those two bits. A ModifiedField
        /// holding only IPSection therefore ANDs to 0 and saves nothing, while any other section
        /// bit gives a non-zero result and a save.
        /// </summary>
        public void ChildNavControllerPropertyUpdateHandler( object sender, IList<EventArgs> eaList)
        {
            foreach(EventArgs eventArgs in eaList)
            {
                if (m_NavControllerPropertyChangedDelegate != null)
                {
                    try
                    {
                        m_NavControllerPropertyChangedDelegate.Fire(sender, eventArgs);

                        Ixmebex.Communication.NavControllerPropertyUpdateEventArgs npropertyUpdateEventArgs = eventArgs as Ixmebex.Communication.NavControllerPropertyUpdateEventArgs;

                        if( npropertyUpdateEventArgs != null)
                        {
                            uint setOfPropertiesForFireJobSave = (uint)Ixmebex.Communication.NavControllerPropertySection.GeneralSection |
                                (uint)Ixmebex.Communication.NavControllerPropertySection.IPSection;
                            var negPropertiesToBeMasked = ~setOfPropertiesForFireJobSave;

                            if (((uint)npropertyUpdateEventArgs.ModifiedField & negPropertiesToBeMasked) > 0)
                            {
                                FireJobSave();
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        WindowsEvent.Log(exc.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the batch once, and requests a job save unless every event is a property update
        /// whose only modified property is the beacon AcousticLinkStatus. User changes to a
        /// beacon's SMS tracking, telemetry or interrogate channel start the speed sync.
        /// Transceiver changes update the beacon telemetry and PAN links.
        /// </summary>
        public void ChildDevicePropertyUpdateHandler(object sender, IList<EventArgs> eaList)
        {
            if (m_DevicePropertyChangedDelegate != null)
            {
                try
                {
                    bool bNotDueToAutoTelemetryAdjust = false;

                    foreach (EventArgs eventArgs in eaList)
                    {
                        DevicePropertyUpdateEventArgs UpdateEventArgs = eventArgs as DevicePropertyUpdateEventArgs;

                        // Make sure that all events derive from "UpdateEventArgs"
                        if (!bNotDueToAutoTelemetryAdjust)
                        {
                            // A single event that is not a DevicePropertyUpdateEventArgs, has no
                            // properties, or modifies anything beyond AcousticLinkStatus is enough
                            // to make the whole batch worth saving.
                            if(UpdateEventArgs == null)
                            {
                                bNotDueToAutoTelemetryAdjust = true;
                            }
                            else if (UpdateEventArgs.UpdatedDeviceProperties == null || UpdateEventArgs.UpdatedDeviceProperties.AreAnyPropertiesModifiedExceptThese(new DevicePropertyModified[] { BeaconInterface.BeaconPropertyModified.AcousticLinkStatus }))
                            {
                                bNotDueToAutoTelemetryAdjust = true;
                            }
                        }

                        // See if it is a beacon
                        BeaconInterface.BeaconProperties bp = UpdateEventArgs?.UpdatedDeviceProperties as BeaconInterface.BeaconProperties;

                        if (bp != null)
                        {
                            if( bp.ArePropertiesModified(BeaconPropertyModified.SmsTrackingEnabled, BeaconPropertyModified.TransmitTelemetry, BeaconPropertyModified.InterrogateChannel ))
                            {
                                // Changes flagged TransmitTelemetryChangedAutomatically come from
                                // the sync methods below, which set that flag on every update they
                                // send. Skipping them keeps the sync from feeding back into
                                // itself.
                                if (!bp.ArePropertiesModified(BeaconPropertyModified.TransmitTelemetryChangedAutomatically))
                                {
                                    // If the user has not forced any of the 3 properties then the current implementation is to attempt to ensure all beacons have the same speed
                                    CheckTelemetrySpeedAndChangeAll(bp);
                                }
                            }
                        }

                        if (UpdateEventArgs.UpdatedDeviceProperties is TransceiverInterface.TransceiverProperties)
                        {
                            TransceiverInterface.TransceiverProperties tp = UpdateEventArgs.UpdatedDeviceProperties as TransceiverInterface.TransceiverProperties;
                            if (tp != null)
                            {
                                UpdateBeaconTelemetryDevices(tp.DeviceUID, tp);
                            }
                        }
                    }

                    if (m_DevicePropertyChangedDelegate != null)
                    {
                        m_DevicePropertyChangedDelegate.Fire(sender, eaList);
                    }

                    if (bNotDueToAutoTelemetryAdjust)
                    {
                        FireJobSave();
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.Message);
                }
            }
        }

        //
        // The code attempts to ensure all beacons have the same telemetry speed by changing the slower beacons back to the fastest options.
        private void CheckTelemetrySpeedAndChangeAll(BeaconInterface.BeaconProperties bpLastChanged)
        {
            if (bpLastChanged == null)
                return;

            // The device's current properties decide whether SMS tracking is on; when it is off,
            // nothing is synced whatever the event carries.
            BeaconInterface.BeaconProperties bp = GetDevice(bpLastChanged.DeviceUID).GetPropertiesCopy() as BeaconInterface.BeaconProperties;

            if (bp == null || !bp.SmsTrackingEnabled)
                return;

            

            // Three cases, in priority order. SMS tracking just enabled pulls a speed from a
            // matching beacon. An interrogate channel changed to the wideband common channel also
            // pulls. A user telemetry change on a beacon using that channel pushes its speed to
            // the others.
            if (bpLastChanged.ArePropertiesModified(BeaconInterface.BeaconPropertyModified.SmsTrackingEnabled))
            {
                if (bpLastChanged.SmsTrackingEnabled)
                {
                    // The user has enabled SMS tracking so maybe other have different settings if there are multiple beacons 
                    PropagateSpeedToOtherBeacons(bpLastChanged);
                    return;
                }
            }

            // User has changed interrogate channel of beacon with SMS on, if so normalised with other SMS tracking enabled beacons with a Wideband interrogate channel
            if (bpLastChanged.ArePropertiesModified(BeaconInterface.BeaconPropertyModified.InterrogateChannel))
            {
                if (bpLastChanged.InterrogateChannel is Ixmebex.Acoustics.WidebandCommonInterrogateChannel)
                {
                    PropagateSpeedToOtherBeacons(bpLastChanged);
                    return;
                }
            }

            if (bpLastChanged.ArePropertiesModified(BeaconInterface.BeaconPropertyModified.TransmitTelemetry) && !bpLastChanged.ArePropertiesModified(BeaconInterface.BeaconPropertyModified.TransmitTelemetryChangedAutomatically))
            {
                if (bp.InterrogateChannel is Ixmebex.Acoustics.WidebandCommonInterrogateChannel)
                {
                    // Sync back to last changed
                    SyncBeaconSpeedWithFirst(bpLastChanged);
                }
            }
        }

        /// <summary>
        /// Copies onto the changed beacon the telemetry speed of the first other beacon with SMS
        /// tracking on and the same interrogate channel, then stops after one update. The update
        /// goes through the property controller, flagged TransmitTelemetryChangedAutomatically.
        /// Example: B1 just enabled SMS and B2 has SMS on, on the same channel; B1 receives B2's
        /// speed.
        /// </summary>
        private void PropagateSpeedToOtherBeacons(BeaconInterface.BeaconProperties bpLastChanged)
        {
            List<IDevice> beacons = GetDevicesByType(typeof(BeaconDeviceUID));

            foreach (IDevice b in beacons)
            {
                if (((DeviceUID)b.UID) != ((DeviceUID)bpLastChanged.DeviceUID) )                    // Send device is not changed
                {
                    BeaconInterface.IBeacon beacon = b as BeaconInterface.IBeacon;

                    if (beacon != null)
                    {
                        BeaconInterface.IBeacon lastChangedBeacon = GetDevice(bpLastChanged.DeviceUID) as BeaconInterface.IBeacon;
                        // The outgoing properties are built fresh from the changed beacon's
                        // default properties on each pass.
                        BeaconInterface.BeaconProperties send_beaconProps = lastChangedBeacon != null ? lastChangedBeacon.GetDefaultProperties<BeaconInterface.BeaconProperties>() : null;
                        BeaconInterface.BeaconProperties receive_beaconProps = beacon.GetCurrentSettings();

                        if (send_beaconProps != null)
                        {
                            if (bpLastChanged.ArePropertiesModified(BeaconInterface.BeaconPropertyModified.InterrogateChannel))
                            {
                                if (receive_beaconProps.SmsTrackingEnabled)
                                {
                                    // The interrogate channels are compared through the Channel
                                    // type's == operator, after casting through object.
                                    if ((Channel)(object)receive_beaconProps.InterrogateChannel == (Channel)(object)bpLastChanged?.InterrogateChannel)
                                    {
                                        if (lastChangedBeacon.GetCurrentSettings().TransmitTelemetrySpeed != receive_beaconProps.TransmitTelemetrySpeed)
                                        {
                                            send_beaconProps.TransmitTelemetrySpeed = receive_beaconProps.TransmitTelemetrySpeed;
                                            send_beaconProps.SetModifiedProperties(BeaconPropertyModified.TransmitTelemetryChangedAutomatically);
                                        }
                                    }
                                }
                            }
                            else if (bpLastChanged.ArePropertiesModified(BeaconPropertyModified.SmsTrackingEnabled))
                            {
                                if (receive_beaconProps.SmsTrackingEnabled)
                                {
                                    if ((Channel)(object)receive_beaconProps.InterrogateChannel == (Channel)(object)lastChangedBeacon.GetCurrentSettings().InterrogateChannel)
                                    {
                                        send_beaconProps.TransmitTelemetrySpeed = receive_beaconProps.TransmitTelemetrySpeed;
                                        send_beaconProps.SetModifiedProperties(BeaconPropertyModified.TransmitTelemetryChangedAutomatically);
                                    }
                                }
                            }

                            // Only when a speed was actually set does the update go out; otherwise
                            // the next beacon is tried.
                            if (send_beaconProps.ModifiedPropertiesCopy.Count > 0)
                            {
                                GetPropertyController().UpdateDeviceProperties(new List<DeviceProperties>() { send_beaconProps } );

                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the changed beacon's speed to every other beacon with SMS tracking on and the
        /// same interrogate channel whose speed differs. All updates go in one batch flagged
        /// TransmitTelemetryChangedAutomatically, and beacons already at that speed are left out.
        /// </summary>
        private void SyncBeaconSpeedWithFirst(BeaconInterface.BeaconProperties bpLastChanged)
        {
            List<BeaconInterface.BeaconProperties> list = new List<BeaconInterface.BeaconProperties>();

            List<IDevice> beacons = GetDevicesByType(typeof(BeaconDeviceUID));

            foreach (IDevice b in beacons)
            {
                BeaconDeviceUID uid = b.UID as BeaconDeviceUID;

                if (uid != null)
                {
                    if (uid == bpLastChanged.DeviceUID)
                        continue;
                }

                IDevice iDevice = GetDevice(uid);
                BeaconInterface.IBeacon beacon = iDevice as BeaconInterface.IBeacon;

                if (iDevice != null && beacon != null)
                {
                    BeaconInterface.BeaconProperties receive_beaconProps = beacon.GetCurrentSettings();
                    BeaconInterface.BeaconProperties send_beaconProps = beacon.GetDefaultProperties<BeaconInterface.BeaconProperties>();

                    BeaconInterface.IBeacon lastChangedBeacon = GetDevice(bpLastChanged.DeviceUID) as BeaconInterface.IBeacon;

                    if (receive_beaconProps.SmsTrackingEnabled)
                    {
                        if ((Channel)(object)receive_beaconProps.InterrogateChannel == (Channel)(object)lastChangedBeacon?.InterrogateChannel)
                        {
                            if (receive_beaconProps.TransmitTelemetrySpeed != bpLastChanged.TransmitTelemetrySpeed)
                            {
                                send_beaconProps.TransmitTelemetrySpeed = bpLastChanged.TransmitTelemetrySpeed;

                                send_beaconProps.SetModifiedProperties(BeaconPropertyModified.TransmitTelemetryChangedAutomatically);

                                list.Add(send_beaconProps);
                            }

                        }
                    }

                }
            }

            if (list.Count > 0)
            {
                GetPropertyController().UpdateDeviceProperties(list);
            }
        }

        public System.Reflection.Assembly GetExecutingAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        /// <summary>
        /// Child alarms and events are forwarded one at a time with a null sender.
        /// </summary>
        public void ChildDeviceAlarmHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs eventArgs in eaList)
            {
                if (m_DeviceAlarmsDelegate != null)
                {
                    m_DeviceAlarmsDelegate.Fire(null, eventArgs);
                }
            }
        }

        public void ChildDeviceEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs eventArgs in eaList)
            {
                if (m_DeviceEventsDelegate != null)
                {
                    m_DeviceEventsDelegate.Fire(null, eventArgs);
                }
            }
        }

        /// <summary>
        /// Events raised by the manager carry a DeviceUID built from the component UID value and -1
        /// as the last argument. The frame and association arguments are not used.
        /// </summary>
        private void FireDeviceManagerEventNotification(PhysicalObjectUID physUID, ReferenceFrameUID refFrameUID, AssociationUID assocUID, Ixmebex.Communication.DeviceEvents deviceEvent, List<string> eventArgs)
        {
            if (m_DeviceEventsDelegate != null)
            {
                m_DeviceEventsDelegate.Fire(null, new Ixmebex.Communication.DeviceEventEventArgs(new DeviceUID(physUID.Value), deviceEvent, eventArgs, -1));
            }
        }

        /// <summary>
        /// When a transceiver loses its telemetry capability the beacons using it are moved to an initialised transceiver;
        /// when it recovers they are given back.
        /// </summary>
        private void CheckIfItNeedsToBeManuallyRetargeted(EventArgs eventArgs)
        {
            // Only status changes from transceivers with a Telemetry capability count, and nothing
            // happens while suspended.
            if (Suspended)
                return;

            if (eventArgs == null)
                return;

            OperationalStatusChangedEventArgs statusArgs = eventArgs as OperationalStatusChangedEventArgs;
            if (statusArgs == null)
                return;

            if (!(statusArgs.UID is TransceiverDeviceUID))
                return;

            Dictionary<DeviceCapability, DeviceCapabilityStatus> capabilities = statusArgs.OperationalStatusCollection;

            List<BeaconInterface.IBeacon> beacons = this.GetDeviceListByType<BeaconInterface.IBeacon>();
            List<ITransceiver> tcvrs = this.GetDeviceListByType<ITransceiver>();
            // Only initialised transceivers can take over; the first one in the list takes every
            // displaced beacon.
            List<ITransceiver> initialisedTcvrs = new List<ITransceiver>();

            for (int i = 0; i < tcvrs.Count; i++)
            {
                if (tcvrs[i].IsInitialised)
                {
                    initialisedTcvrs.Add(tcvrs[i]);
                }
            }

            foreach (KeyValuePair<DeviceCapability, DeviceCapabilityStatus> capability in capabilities)
            {
                if ((capability.Key & DeviceCapability.Telemetry) != 0)
                {
                    // On Uninitialised, beacons using this transceiver move to the first
                    // initialised transceiver and are remembered under this transceiver's UID;
                    // with none initialised they stay. Any other status for a remembered
                    // transceiver returns those beacons and forgets the entry. Example: T1 goes
                    // Uninitialised with beacons B1 and B2 while T2 is initialised; both move to
                    // T2, and move back when T1 reports another status.
                    if (capability.Value.CurrentStatus == CapabilityStatus.Uninitialised)
                    {
                        for (int i = 0; i < beacons.Count; i++)
                        {
                            ITransceiver telemetryTcvr = beacons[i].TelemetryTransceiver;

                            if (telemetryTcvr != null)
                            {
                                if (telemetryTcvr.GetTransceiverUID() == statusArgs.UID)
                                {
                                    if (initialisedTcvrs.Count > 0)
                                    {
                                        // Repeated Uninitialised events append again, so a beacon
                                        // can be listed twice; the Contains check on restore is
                                        // not affected.
                                        if (!m_OriginalTransceiverAssignment.ContainsKey(statusArgs.UID))
                                        {
                                            m_OriginalTransceiverAssignment[statusArgs.UID] = new List<DeviceUID>();
                                        }

                                        m_OriginalTransceiverAssignment[statusArgs.UID].Add(beacons[i].GetCurrentSettings().DeviceUID);

                                        beacons[i].TelemetryTransceiver = initialisedTcvrs[0];
                                        ((IDevice)beacons[i]).BroadcastProperties();

                                        List<string> eventArgsList = new List<string>() { ((IDevice)telemetryTcvr).GetComputedDeviceDisplayName(), ((IDevice)initialisedTcvrs[0]).GetComputedDeviceDisplayName() };
                                        FireDeviceManagerEventNotification(new PhysicalObjectUID(ComponentUID.Value), null, null, Ixmebex.Communication.DeviceEvents.TELEMETRY_TRANSCEIVER_REASSIGNED, eventArgsList);
                                    }
                                }
                            }
                        }
                    }
                    else if (m_OriginalTransceiverAssignment.ContainsKey(statusArgs.UID))
                    {
                        List<DeviceUID> originalBeacons = m_OriginalTransceiverAssignment[statusArgs.UID];
                        ITransceiver recoveredTcvr = GetDevice(statusArgs.UID) as ITransceiver;

                        if (recoveredTcvr != null)
                        {
                            for (int i = 0; i < beacons.Count; i++)
                            {
                                if (originalBeacons.Contains(beacons[i].GetCurrentSettings().DeviceUID))
                                {
                                    beacons[i].TelemetryTransceiver = recoveredTcvr;
                                    ((IDevice)beacons[i]).BroadcastProperties();
                                }
                            }

                            List<string> eventArgsList = new List<string>() { ((IDevice)recoveredTcvr).GetComputedDeviceDisplayName() };
                            FireDeviceManagerEventNotification(new PhysicalObjectUID(ComponentUID.Value), null, null, Ixmebex.Communication.DeviceEvents.TELEMETRY_TRANSCEIVER_RESTORED, eventArgsList);
                        }

                        // The entry is dropped even when the transceiver no longer exists, so a
                        // removed transceiver leaves nothing behind.
                        m_OriginalTransceiverAssignment.Remove(statusArgs.UID);
                    }
                }
            }
        }

        public Ixmebex.DeviceManager.Interface.IAcousticConfigurationEngine GetAcousticConfigurationEngine()
        {
            return m_AcousticConfigurationEngine;
        }

        /// <summary>
        /// Only sets the flag; a running IdentifyBeacons notices it after the beacon it is
        /// currently working on.
        /// </summary>
        public void CancelIdentify()
        {
            m_bCancelIdentify = true;
        }

        /// <summary>
        /// Identifies beacons one at a time on the given transceiver. A cancel returns an empty
        /// list and discards beacons already identified; a null transceiver also gives an empty
        /// list. Failed identifications can add null entries.
        /// </summary>
        public List<BeaconInterface.LPTBeaconProperties> IdentifyBeacons(List<Ixmebex.DeviceManager.TransceiverInterface.DiscoveredBeacon> beaconList, Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTransceiver)
        {
            // Clearing the flag at the start keeps a cancel from an earlier run from stopping this
            // one.
            m_bCancelIdentify = false;

            List<BeaconInterface.LPTBeaconProperties> idList = new List<BeaconInterface.LPTBeaconProperties>();


            if (iTransceiver != null)
            {
                for (int i = 0; i < beaconList.Count; i++)
                {
                    BeaconInterface.LPTBeaconProperties beaconProps = IdentifyBeacon(beaconList[i], iTransceiver);

                    idList.Add(beaconProps);

                    if (m_bCancelIdentify)
                    {
                        m_bCancelIdentify = false;
                        idList.Clear();
                        break;
                    }
                }
            }

            return idList;
        }

        /// <summary>
        /// Beacons able to use TS9 are first pinged with a GS command on their band. A TCAP of 0
        /// gives the identified properties, with the type taken from the product number and both
        /// telemetry speeds at Speed1. A failed command or a non-zero TCAP falls back to
        /// IdentifyStdBeacon, as do all other beacons. The result gets the beacon's interrogate
        /// band when neither is null.
        /// </summary>
        public BeaconInterface.LPTBeaconProperties IdentifyBeacon(Ixmebex.DeviceManager.TransceiverInterface.DiscoveredBeacon beacon, ITransceiver iTransceiver)
        {
            BeaconInterface.LPTBeaconProperties props = new BeaconInterface.LPTBeaconProperties();
            if (beacon.IsTS9Capable)
            {
                var band = beacon.InterrogateChannel.Band;
                GS_Command tsPing = new GS_Command(iTransceiver, false, beacon.Address.ToString(), true, band);

                // The wait is the command timeout in milliseconds for the operating range, divided
                // by 1000, rounded up and cast to Telemetry_Wait. It is applied to the transceiver
                // before the ping.
                var ts = (TransceiverInterface.Telemetry_Wait)Math.Ceiling(Command.CalculateTimeoutMillisecsFromOperatingRange(iTransceiver.GetDesiredSettings().OperatingRange) / 1000d);
                bool b = iTransceiver.SetTelemetryWait(ts);
                iTransceiver.ApplyProperties();

                if (iTransceiver.ExecuteCommands(new List<Command> { tsPing }))
                {
                    if (tsPing.TCAP == 0)
                    {
                        props = tsPing.IdentifiedProperties();
                        props.BeaconTypeString = _6GAssetConversion.GetInstrumentTypeFromProductNumber(tsPing.TypeNumber);
                        props.BeaconType = tsPing.TypeNumber;
                        props.TransmitTelemetrySpeed = TransceiverInterface.Transmit_Telemetry.Scheme1;
                        props.ReceiveTelemetrySpeed = TransceiverInterface.Receive_Telemetry.Scheme1;
                    }
                    else
                    {
                        props = IdentifyStdBeacon(beacon, iTransceiver);
                    }
                }
                else
                {
                    props = IdentifyStdBeacon(beacon, iTransceiver);
                }
            }
            else
            {
                props = IdentifyStdBeacon(beacon, iTransceiver);
            }

            if (props != null && beacon != null)
                props.FrequencyBand = beacon.InterrogateChannel.Band;


            return props;
        }

        /// <summary>
        /// Runs the FS and US commands together. FS supplies the properties, and US supplies the
        /// type name and number, which are applied unless the type is "Custom". When the
        /// DefaultOperatingDepthMetres job setting parses, it becomes the operating range used for
        /// the telemetry wait. Command success is not checked, so the result can be null.
        /// </summary>
        private static BeaconInterface.LPTBeaconProperties IdentifyStdBeacon(Ixmebex.DeviceManager.TransceiverInterface.DiscoveredBeacon beacon, Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTransceiver)
        {
            BeaconInterface.LPTBeaconProperties props;

            FS_Command fsPing = new FS_Command(iTransceiver, false, beacon.Address.ToString());
            US_Command usPing = new US_Command(iTransceiver, false, beacon.Address.ToString());

            double operatingdepth = 2000;
            if (Double.TryParse(Ixmebex.ApplicationSettings.ApplicationSerializer.Open().GetSettingsData("Job", "DefaultOperatingDepthMetres"), out operatingdepth))
            {
                iTransceiver.GetDesiredSettings().OperatingRange = operatingdepth;
            }

            var ts1 = (TransceiverInterface.Telemetry_Wait)Math.Ceiling(Command.CalculateTimeoutMillisecsFromOperatingRange(iTransceiver.GetDesiredSettings().OperatingRange) / 1000d);
            bool b1 = iTransceiver.SetTelemetryWait(ts1);
            bool b2 = iTransceiver.ApplyProperties();

            iTransceiver.ExecuteCommands(new List<Command> { fsPing, usPing });

            props = fsPing.IdentifiedBeaconProperties;
            var typeId = usPing.BeaconType;
            // A null property set from FS stays null; the type fields are only written onto an
            // existing object.
            if (typeId != "Custom")
            {
                if(props != null)
                    props.BeaconTypeString = typeId;
            }
            var typeNumber = usPing.BeaconTypeNum;
            if (typeId != "Custom" && props != null)
            {
                props.BeaconType = typeNumber;
            }

            return props;
        }
    }

}
