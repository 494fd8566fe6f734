/*
 * Declares the shared enums, delegates and interfaces through which the positioning software
 * configures, starts and queries its devices, spread over several namespaces under DeviceManager.
 * IDevice is the central contract: a device is loaded from and saved to XML, bound to
 * communication interfaces by PortAllocation slot, started and stopped, and publishes
 * observations, property changes, alarms and events to handlers registered through paired
 * SubscribeTo_ and UnSubscribeTo_ methods that take a BaseSuperDelegate. The specialised
 * interfaces for messaging, ranging, reports, time receivers, signal towers, remote control and
 * manual commands add device-specific calls in the same subscribe and unsubscribe style. Bit-flag
 * enums let one value carry several hardware inputs, outputs, subscription kinds or initialisation
 * steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Xml;
using Ixmebex.AlarmModel; 
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.SignalTowerInterface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.DeviceManager.PANInterface;
using Ixmebex.DeviceManager.RCDInterface;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.DeviceManager.TODInterface;
using Ixmebex.DeviceManager.SystemStatusInterface;

namespace Ixmebex.DeviceManager.Interface
{
    #region enums

    /// <summary>
    /// Values run from 0 to 44 and act as keys for GetCapability and GetDeviceOperationalStatus;
    /// All is -1, which in two's complement has every bit set.
    /// </summary>
    [Flags]
    public enum DeviceCapability
    {
        All = -1,
        Heading = 0,
        PitchRoll = 1,
        Position = 2,
        Ranging = 3,
        Chronology = 4,
        Communication = 5,
        Telemetry = 6,
        TelemetryDepth = 7,
        TelemetryAngle = 8,
        TelemetryTemperature = 9,
        TelemetrySoundSpeed = 10,
        TelemetryWaterCurrent = 11,
        DeploymentMachine = 12,
        PulsePositionDepth = 13,
        PulsePositionAngle = 14,
        HeadingPitchRoll = 15,
        /// <summary>
        /// Keys after 15 are capabilities single drivers report (the transceiver link itself,
        /// protocol features, hardware options); each keeps its own value.
        /// </summary>
        Transceiver = 16,
        HPR = 17,
        CommonInterrogate = 18,
        WidebandRanging = 19,
        IndividualReplies = 20,
        Cast = 21,
        Trigger = 22,
        ReceiveObservations = 23,
        Configuration = 24,
        BatteryMonitoring = 25,
        ExternalHardware = 26,
        ExternalHardwareDataWrite = 27,
        ExternalHardwareFirmware = 28,
        ExternalHardwareIdentification = 29,
        Spin = 30,
        ERA = 31,
        FixedSpatialOffset = 32,
        RAS = 33,
        CT = 34,
        CPR = 35,
        SPR = 36,
        Cap_Operation = 37,
        Cap_Power = 38,
        Cap_Main = 39,
        Cap_System = 40,
        Cap_Sensors = 41,
        Cap_Environmental = 42,
        Observes = 43,
        PropertiesCanBeFetched = 44,
        /// <summary>
        /// Whether a transponder is fitted for BOP or for riser installation (with an inclinometer).
        /// </summary>
        BOPInstallation = 45,
        RiserInstallation = 46,
        Data_Comms = Communication,
        GYRO = 47
    }

    /// <summary>
    /// Each input has its own bit, so one int can report several at once: a running pump with the
    /// sonar in reads HpuRunning | SonarIn = 0x1 | 0x4 = 0x5, and one line is tested with (value
    /// &amp; SonarIn) != 0.
    /// </summary>
    [Flags]
    public enum DeploymentMachineInputs
    {
        HpuRunning  =  0x1,
        HpuFault    =  0x2,
        SonarIn     =  0x4,
        SonarOut    =  0x8,
        ValveOpen   =  0x10,
        ValveClosed =  0x20,
        K1Status    =  0x40,
        MagneticValveSonarUp = 0x80,
        MagneticValveSonarDown = 0x100,
        MagneticValveValveOpen = 0x200,
        MagneticValveValveClosed = 0x400,
        ControllerOffline = 0x800,
        PowerEnable = 0x1000,
        DEPLOYMENT_MACHINE_GATE_INPUT = 0x2000,
        DEPLOYMENT_MACHINE_POLE_INPUT = 0x4000,
        DEPLOYMENT_MACHINE_GATE_OPEN = 0x8000,
        DEPLOYMENT_MACHINE_GATE_CLOSED = 0x10000,
        DEPLOYMENT_MACHINE_POLE_UP = 0x20000,
        DEPLOYMENT_MACHINE_POLE_DOWN = 0x40000,
        Inputs_NoPower = 0x80000
    };

    /// <summary>
    /// Outputs are separate bits as well, so StartStopHpuPump | SonarDown = 0x1 | 0x4 = 0x5 sets
    /// both lines in one value.
    /// </summary>
    [Flags]
    public enum DeploymentMachineOutputs
    {
        StartStopHpuPump = 0x1,
        SonarUp = 0x2,
        SonarDown = 0x4,
        ValveOpen = 0x8,
        ValveClosed = 0x10
    };

    /// <summary>
    /// Backed by ulong, so up to 64 kinds fit. None (0) selects nothing. All sets all 64 bits, so
    /// it covers every bit, including bits with no name here. NavigationStatus | MUSBL gives 0x05.
    /// </summary>
    [Serializable]
    [Flags]
    public enum DeviceSubscriptionTypes : ulong
    {
        None = 0x00UL,
        NavigationStatus = 0x01UL,
        NavigationQuality = 0x02UL,
        MUSBL = 0X04UL,
        DXMatrix = 0X08UL,
        SON2 = 0X10UL,
        All = 0xFFFFFFFFFFFFFFFFUL,
        Navigation = NavigationQuality,
        Logging = DXMatrix,
        Aiding = MUSBL,
        Position = 0x100UL,
        Attitude = 0x200UL,
        UpdateObservations = Position,
        ParsedObservations = NavigationQuality,
        INSRawOutput = UpdateObservations,
        INSCookedOutput = ParsedObservations,
        ConnectedAndSimulated = All
    }

    /// <summary>
    /// No explicit values, so Unknown is 0 and is what a default-initialised field of this type
    /// holds.
    /// </summary>
    public enum DeviceGeneration
    {
        Unknown,
        Five,
        Six,
        iWand,
        GenerationII,
        DENOVO_TRANSCEIVER,
        e5G = Five,
        e6G = Six,
        ix = iWand
    }

    /// <summary>
    /// Unknown is -1, so a default-initialised field of this type holds 0, Started_WithoutCancel,
    /// rather than Unknown; assign Unknown explicitly where the state is not known.
    /// </summary>
    [Serializable]
    public enum CommandSequenceState
    {
        Unknown = -1,
        Started_WithoutCancel = 0,
        Started_WithCancel = 1,
        Executing = 2,
        Finished_OK = 3,
        Finished_WithError_NoRetryRequired = 4,
        Finished_WithError_RetryIgnoreRequired = 5,
        /// <summary>
        /// The device has been removed; its command sequence ends with it.
        /// </summary>
        Deleted = 6,
        /// <summary>
        /// No command sequence is running (a device's state before its first sequence).
        /// </summary>
        Idle = 7,
        /// <summary>
        /// The sequence was ended by a user cancel, neither passed nor failed.
        /// </summary>
        Cancelled = 8,
        /// <summary>
        /// An informative message during a sequence (retrying, ignoring a command); not an outcome.
        /// </summary>
        Notification = 9,
        RejectedMismatch = 10,
        RejectedCrcError = 11,
        Value_Integration = 12,
        Value_Deployment = 13,
        Value_Deployed = 14,
        Value_Recovery = 15,
        Value_Releasing = 16,
        Value_Recovered = 17
    }

    /// <summary>
    /// Description attributes from System.ComponentModel carry the display text. Unknown is -1, so
    /// default(OperationalStatus) is NonOperational.
    /// </summary>
    [Serializable]
    public enum OperationalStatus
    {
        [Description("Unknown")]
        Unknown = -1,
        [Description("NonOperational")]
        NonOperational = 0,
        [Description("Operational")]
        Operational = 1,
        /// <summary>
        /// The device is being set up and its first command sequence has not yet finished.
        /// </summary>
        [Description("Initialising")]
        Initialising = 2,
        /// <summary>
        /// A beacon taken out of use by the operator; kept in its saved settings.
        /// </summary>
        [Description("Quarantined")]
        Quarantined = 3,
        Fully_Operationsal = Operational,
        Not_Operational = NonOperational,
        Uninitialised = Unknown
    }

    #endregion

    #region Delegates

    /// <summary>
    /// Event-handler signatures for device notifications, each pairing the raising object with a
    /// typed EventArgs.
    /// </summary>
    [Serializable]
    public delegate void DeviceObservation(object Sender, DeviceObservationEventArgs DeviceObsEventArgs);
    [Serializable]
    public delegate void DeviceCommunicationEvent(object sender, DeviceCommunicationEventArgs e);
    [Serializable]
    public delegate void DeviceInstanceReadyEvent(object sender, DeviceInstanceReadyEventArgs e);
    [Serializable]
    public delegate void DevicePropertyUpdate(object Sender, DevicePropertyUpdateEventArgs DevicePropUpdatedEventArgs);
    
    #endregion

    #region Interface Public Definitions
    /// <summary>
    /// Probes a port: TestPort hands its results to actResponse as the sender plus a list of
    /// EventArgs, and TypeIdentified exposes the outcome as an IdentifiedDeviceType (UnknownDevice,
    /// Transceiver or Modem).
    /// </summary>
    public interface IIdentifyDevice
    {
        bool IsBusy { get; }
        IdentifiedDeviceType TypeIdentified { get; }
        bool TestPort(Action<object, IList<EventArgs>> actResponse);

    }
    public interface ISurfaceOperations
    {
        void SetInitialiseOperation(Func<bool> func);
    }
    /// <summary>
    /// Every call takes a callback instead of returning a value, so results arrive as the string
    /// passed to actResponse. SetBattery, SendData and ClearDataBuffer use wider callbacks that
    /// also carry a bool, or an int and a bool, alongside the text.
    /// </summary>
    public interface ISubseaMessaging
    {
        void GetAll(Action<string> actResponse);
        void GetFS(Action<string> actResponse);
        void GetCS(Action<string> actResponse);
        void GetMS(Action<string> actResponse);
        void GetBatteryStatus(Action<string> actResponse);
        void GetALS(Action<string> actResponse);

        void SetCS(Action<string> actResponse, int nPower, int nGain);
        void SetMS(Action<string> actResponse, int nModemDelay, int nTelemetryScheme);
        void SetAll(Action<string> actResponse, int nPower, int nGain, int nModemDelay, int nTelemetryScheme);
        void SetBattery(Action<string, bool> actResponse, bool bSet);

        void SendStore(Action<string> actResponse);
        void SendData(Action<string, int, bool> actResponse, byte[] data, int nModemDelay);
        void ClearDataBuffer(Action<string, int, bool> actResponse);
    }
    /// <summary>
    /// Surface-side calls in the same callback style; Timeout and isBusy let a caller bound and
    /// check an outstanding request. SetMS takes its modem values as bytes, whereas
    /// IModemProperties holds values of the same names as int, so they must fit 0 to 255 when
    /// passed here.
    /// </summary>
    public interface ISurfaceMessaging
    {
        int Timeout { get; set; }
        bool isBusy { get; }

        /// <summary>
        /// ops is a flag set: Power | Data is 0x03, and All (0x07) requests Power, Data and
        /// Diagnostics together.
        /// </summary>
        void SetInitialiseOperation(Action < string > actResponse, InitialisingOperations ops);
        void GetFS(Action <string> actResponse);
        void GetCS(Action <string> actResponse);
        void GetMS(Action <string> actResponse);
        void SetCS(Action <string> actResponse, int nPower, int nGain);
        void SetDB(Action<string> actResponse);
        void SetMS(Action <string> actResponse, byte nPort, byte MasterMode, byte SubframesMissed, byte MasterRetries);
        void SetAll(Action <string> actResponse);
        void SendStore(Action <string> actResponse);
    }
    /// <summary>
    /// Supplies both messaging interfaces; the subsea one is built for the given beacon and passes
    /// received raw bytes to DataHandler.
    /// </summary>
    public interface ISimpleTransceiver
    {
        ISurfaceMessaging GetSurfaceMessaging();
        ISubseaMessaging GetSubseaMessaging(IBeacon iBeacon, Action<byte[]> DataHandler);
    }
    public interface IDevice2 {
        DeviceUID GetDeviceInstanceUID();
    }
    public interface IDeviceAlarmsAndEventsPublisher
    {
        void PublishAlarm(List<IAlarm> iAlarmsList, List<string> sParameterList);
    }
    /// <summary>
    /// Combines lifecycle (Startup, Suspend, ShutDown), XML persistence, per-port communication
    /// binding, property access, status queries and publish/subscribe. Every notification kind has
    /// a SubscribeTo_ method and an UnSubscribeTo_ method that takes the same BaseSuperDelegate
    /// back.
    /// </summary>
    public interface IDevice
    {
        void SetHealthCheckPeriod(TimeSpan period);

        #region Old Common Polled functions

        bool IsFullyCreated { get; set; }
        /// <summary>
        /// AddAidingDevice attaches another device, and GetAidingDevice looks one up by its Type.
        /// </summary>
        void AddAidingDevice(IDevice iDevice);
        IDevice GetAidingDevice(Type t);
        bool HighPriorityComms { get; }
        /// <summary>
        /// bForce and bPublishStatus are optional, defaulting to false and true; C# compiles
        /// optional defaults into each calling site.
        /// </summary>
        void PublishCommandSequenceEvent(CommandSequenceState status, string sStateDescription, bool bForce = false, bool bPublishStatus = true);
        /// <summary>
        /// Queries one capability at a time; DeviceCapability.All is -1 rather than an OR of the
        /// listed values.
        /// </summary>
        CapabilityStatus GetCapability(DeviceCapability toLookFor);

        /// <summary>
        /// The three Broadcast calls push data out: observations as a plain EventArgs, the whole
        /// property set, and a single property update.
        /// </summary>
        void BroadcastObservations(EventArgs deviceObservationEventArgs);
        void BroadcastProperties();
        void BroadcastDevicePropertyUpdate(DevicePropertyUpdateEventArgs devicePropertyupdateEventArgs);

        void SetPassThroughDevice(IDevice iPassThroughDevice);

        // load/save devices i.e. you are loading/saving the actual COMMS interfaces that the device is interacting with etc.
        bool Load(string XMLData);
        bool Update(string XMLData);
        /// <summary>
        /// Save writes into the caller's XmlDocument under element e, while Load and Update take
        /// their XML as a string; the parameterless Save in the Config region returns a string
        /// instead.
        /// </summary>
        bool Save(XmlDocument doc, XmlElement e);
        /// <summary>
        /// Reads the comms settings for one slot, Primary or Secondary, from the given element.
        /// </summary>
        bool LoadCommsSettingsFromXML(XmlElement CommsElement, PortAllocation ePortAllocation);



        #endregion
        
        void SetDebugConfigItem(DeviceConfigItem item, bool bEnable);

        #region IDevice V2 API
        Ixmebex.UID.DeviceUID GetAssociatedDeviceUID();
        /// <summary>
        /// AssociateDevice links another IDevice, and GetAssociatedDeviceUID returns a DeviceUID
        /// for that link.
        /// </summary>
        bool AssociateDevice(IDevice DeviceToAssociate);

        /// <summary>
        /// Startup and ShutDown report success as bool; Suspend returns nothing.
        /// </summary>
        bool Startup();
        void Suspend();
        bool ShutDown();

        bool IsReceivingData();

        /// <summary>
        /// This is used so that devices dont get stepped on whilst doing things such as initialisation.
        /// It is a way of an instance devices giving time for another instance to do its work - non blocking by default
        /// </summary>
        bool InBlockingTransaction();

        /// <summary>
        /// This is used so that devices dont get stepped on whilst doing things such as initialisation.
        /// It is a way of an instance devices giving time for another instance to do its work
        /// Pass infinity as the time to generate a blocking call.
        /// </summary>
        /// <returns>Returns false if timeout exceeded, true or immediately or when flag unblocked.</returns>
        bool WaitForBlockingTransaction(int millisecondsTimeout);

        #region Communications API
        /// <summary>
        /// Comms interfaces are addressed by PortAllocation slot, Primary or Secondary. The same
        /// two slots appear in DataPort, LoadCommsSettingsFromXML and the ReconnectingPrimaryPort
        /// and ReconnectingSecondaryPort flags.
        /// </summary>
        ICommunicationDevice GetCommsInterface(PortAllocation ePortAlloc);
        bool SetCommsInterface(ICommunicationDevice commsFactory, PortAllocation ePortAllocation);
        #endregion

        #region Device Properties API
        /// <summary>
        /// Accesses the hardware for latest properties and returns a copy
        /// of what you have asked for
        /// </summary>
        DeviceProperties GetPropertiesCopy();

        /// <summary>
        /// Stores thepassed properties and applies to hardware
        /// </summary>
        void SetProperties(DeviceProperties deviceProps);

        // Get the default properties for the device type
        T GetDefaultProperties<T>() where T : DeviceProperties;

        void ClearCurrentModifiedPropertyFlags();
        #endregion

        #region Device Functionality API
        /// <summary>
        /// Allows systems to set a common timestamp reference to the device. It
        /// is assumed that all devices will offset from a common PC Time reference
        /// </summary>
        ITimeProvider TimeProvider { set; }
        /// <summary>
        /// DeviceType can also be set from text through SetDeviceTypeFromString.
        /// </summary>
        Type DeviceType { get; set; }
        string Name { get; }

        void SetNameWithoutNotification(string sName);
        void SetName(string name);
        
        void SetDeviceTypeFromString(string sType);

        bool ReconnectingPrimaryPort { get; set; }
        bool ReconnectingSecondaryPort { get; set; }
        string GetComputedDeviceDisplayName();
        Ixmebex.UID.DeviceUID UID { get; set; }
        string GetDefaultDataPort();

        string DataPort(PortAllocation ePortAlloc);

        #region Host Device Settings

        /// <summary>
        /// SetDataRate reports success as bool; GetDataRate returns the rate as an int.
        /// </summary>
        int GetDataRate();
        bool SetDataRate(int nDataRate);
        #endregion

        #region Worker Device Settings
        /// <summary>
        /// Serial framing is given as System.IO.Ports Parity and StopBits values together with a
        /// DataParityStop value.
        /// </summary>
        void SetSerialPortSettings(int nBaudRate, int nDataBits, Parity eParity, StopBits eStopBits,
            DataParityStop eSerialPortSettings);
        #endregion

        /// <summary>
        /// Returns object, so callers cast the result to the type they passed in.
        /// </summary>
        object CreateDevice(Type DeviceType);

        #endregion

        #region Observation
        /// <summary>
        /// A HashSet holds each observable Type once, so membership is tested with Contains.
        /// </summary>
        HashSet<Type> GetDeviceObservables();
        #endregion

        #region Alarm and Event
        /// <summary>
        /// The two PublishAlarm overloads differ only in the parameter list; PublishEvent always
        /// takes one.
        /// </summary>
        void PublishAlarm(Ixmebex.Communication.DeviceAlarms alarmUID, Communication.DeviceAlarmState eDeviceAlarmState);
        void PublishAlarm(Ixmebex.Communication.DeviceAlarms eAlarmUID, Communication.DeviceAlarmState eState, List<string> sParams);
        void PublishEvent(Ixmebex.Communication.DeviceEvents eventUID, List<string> sParams);
        #endregion
        #region Config

        bool ConfigDataItem { get; set; }


        // GUTSplus import/Export
        string SaveDeviceTemplateData();

        // Save current device job
        string Save();

        //  Device configuration
        bool Apply();
        void Ignore();
        void Retry();
        void Fail();

        /// <summary>
        /// Reset hands back a DeviceProperties value.
        /// </summary>
        DeviceProperties Reset ();

        #endregion

        #region Device Status
        CommandSequenceState GetCommandSequenceState();

        OperationalStatus GetOperationalStatus();

        /// <summary>
        /// Maps each DeviceCapability to its own DeviceCapabilityStatus, whereas GetCapability
        /// returns a CapabilityStatus for a single capability.
        /// </summary>
        Dictionary<DeviceCapability, DeviceCapabilityStatus> GetDeviceOperationalStatus();
       
        bool IsWorking { get; }
        #endregion

        #region Data Subscription
        IDataItem GetObservation(IDataItem obsTime, ITimeConverter timeConverter);
        /// <summary>
        /// This overload filters by a DeviceSubscriptionTypes set, for example NavigationStatus |
        /// NavigationQuality = 0x03, and its UnSubscribe partner takes the same set back.
        /// </summary>
        bool SubscribeTo_DeviceObservations(BaseSuperDelegate del, long nMaxNotifyRateMs, DeviceSubscriptionTypes dst);
        bool UnSubscribeTo_DeviceObservations(BaseSuperDelegate del, DeviceSubscriptionTypes dst);

        bool SubscribeTo_DeviceObservations(BaseSuperDelegate del, long nMaxNotifyRateMs);
        bool UnSubscribeTo_DeviceObservations(BaseSuperDelegate del);
        /// <summary>
        /// bFireOnSubscribe appears only on the property-changed and instance-ready subscriptions.
        /// </summary>
        bool SubscribeTo_DevicePropertyChanged(BaseSuperDelegate del, long nMaxNotifyRateMs, bool bFireOnSubscribe);
        bool UnSubscribeTo_DevicePropertyChanged(BaseSuperDelegate del);
        bool SubscribeTo_DeviceInstanceReady(BaseSuperDelegate del, long nMaxNotifyRateMs, bool bFireOnSubscribe);
        bool UnSubscribeTo_DeviceInstanceReady(BaseSuperDelegate del);
        bool SubscribeTo_InitialisationComplete(BaseSuperDelegate del, long nMaxNotifyRateMs);
        bool UnSubscribeTo_InitialisationComplete(BaseSuperDelegate del);
        bool SubscribeTo_OperationalStatusChanged(BaseSuperDelegate del, long nMaxNotifyRateMs);
        bool UnSubscribeTo_OperationalStatusChanged(BaseSuperDelegate del);
        /// <summary>
        /// The communications, alarm and event subscriptions name their rate parameter
        /// nMaxNotifyRate, without the Ms suffix used on the other subscriptions.
        /// </summary>
        bool SubscribeTo_DeviceCommunications(BaseSuperDelegate del, long nMaxNotifyRate);
        bool UnSubscribeTo_DeviceCommunications(BaseSuperDelegate del);

        bool SubscribeTo_DeviceAlarms(BaseSuperDelegate del, long nMaxNotifyRate);
        bool UnSubscribeTo_DeviceAlarms(BaseSuperDelegate del);
        bool SubscribeTo_DeviceEvents(BaseSuperDelegate del, long nMaxNotifyRate);
        bool UnSubscribeTo_DeviceEvents(BaseSuperDelegate del);
        /// <summary>
        /// SubScribeTo_DeviceCommands takes no rate, and its UnSubscribeTo_ partner returns void
        /// rather than bool.
        /// </summary>
        bool SubScribeTo_DeviceCommands(BaseSuperDelegate del);
        void UnSubscribeTo_DeviceCommands(BaseSuperDelegate del);
        #endregion
        #region Publication
        /// <summary>
        /// Paired add and remove calls taking an IDevice; removal takes the instance that was
        /// added.
        /// </summary>
        void AddObservationBroadcasterDevice(IDevice txDevice);
        void RemoveObservationBroadcasterDevice (IDevice txDevice);
        #endregion
        #endregion V2 API
    }

    /// <summary>
    /// Master-acoustics handlers of the MasterAcoustics delegate type subscribe and unsubscribe
    /// here. BroadcastMasterAcoustics raises the notification with an EventArgs, and
    /// SetAvailableBeacons supplies the beacon list.
    /// </summary>
    public interface IMasterSlave
    {
        void SubscribeTo_MasterAcoustics(MasterAcoustics MasterAcousticsEventHandler);
        void UnSubscribeTo_MasterAcoustics(MasterAcoustics MasterAcousticsEventHandler);
        void BroadcastMasterAcoustics(EventArgs e);
        void SetAvailableBeacons(List<IBeacon> iAvailableBeacons);
    }

    /// <summary>
    /// ArePropertiesModified takes any number of DevicePropertyModified values through params, so a
    /// call may list several or none.
    /// </summary>
    public interface IModemProperties
    {
        int Port { get; set; }
        int MasterMode { get; set; }
        int MasterRetries { get; set; }
        int SubframesMissed { get; set; }
        int DataDelay { get; set; }
        int ModemDelay { get; set; }
        int UplinkDelay { get; set; }
        int TelemetryScheme { get; set; }
        int InterCharacterTime { get; set; }
        bool ArePropertiesModified(params DevicePropertyModified[] propertiesToCheck);
    }

    /// <summary>
    /// Modem data handlers register and unregister by delegate instance.
    /// </summary>
    public interface IModem
    {
        void SubscribeTo_ModemData(BaseSuperDelegate ModemDataHandler);
        void UnSubscribeTo_ModemData(BaseSuperDelegate ModemDataHandler);

        /// <summary>Gets the delegate that this device uses to publish modem information internally to its reporting devices.</summary>
        /// <returns>The delegate in use for publishing modem information.</returns>
        Generic.DataTypes.Primitives.SuperDelegate GetModemInformationDelegate();
    }

    /// <summary>
    /// Each query is keyed by a beacon, reference-frame or device UID and answers with a bool.
    /// </summary>
    public interface IQueryDeviceStatus
    {
        bool IsFixedBeacon(BeaconDeviceUID uid);
        bool IsSelectedFrameOfReferenceAvailable(ReferenceFrameUID uid);
        bool IsBeaconTracked(BeaconDeviceUID uid);
        bool IsDeviceCloacked(DeviceUID uid);
    }

    /// <summary>
    /// The two overloads accept either one DeviceProperties subtype or a list of them.
    /// </summary>
    public interface IDevicePropertyController
    {
        void UpdateDeviceProperties<T>(List<T> properties) where T : DeviceProperties; 
        void UpdateDeviceProperties<T>(T properties) where T : DeviceProperties;
    }

    /// <summary>
    /// Pulses are grouped by event: transmit and receive pulses are added under an event ID and
    /// thread ID. Execute runs at ExecuteTime and returns a PCInstrumentTime, and
    /// GetReceivePulsesForEvent reads receive pulses back by event and cycle ID.
    /// </summary>
    public interface IRanging
    {
        List<IReceivePulse> GetReceivePulsesForEvent(int nEventID, int nCycleID);

        bool AddTransmitPulse(int nEventID, int nThreadID, List<ITransmitPulse> transmitPulses);

        bool AddReceivePulse(int nEventID, int nThreadID, List<IReceivePulse> receivePulses);

        PCInstrumentTime Execute(PCInstrumentTime ExecuteTime, int nDeviceID, int nEventID,
            int nExecutingThread, bool bIsTransmitter, ITimeConverter itp);

        void UseInternalMultifix(bool bUseInternalMultifix, bool bEnableDiagnosticOverride);

        /// <summary>
        /// nMaximumRange is uint, unlike the double sound speeds, so it cannot be negative.
        /// </summary>
        void SetEnvironmentalData(double dAverageSoundSpeed, double dSurfaceSoundSpeed, uint nMaximumRange);

        // Sends a DXL XP (with XM) command to the receiver.
        void PingBeacon(int nAddress, DeviceUID beaconUID, int nWaitTime);
    }

    /// <summary>
    /// Declared internal, so only code in this assembly can use or implement it.
    /// </summary>
    internal interface IPhaseCalibration
    {
        bool GetPhaseCalibrationData(double dFrequency);

        bool Abort();

        bool IsRunning();

        void SubscribeTo_PhaseCalibrationUpdates(BaseSuperDelegate PhaseCalibrationStateHandler);

        void UnSubscribeTo_PhaseCalibrationUpdates(BaseSuperDelegate PhaseCalibrationStateHandler);
    }

    public enum InstrumentType
    {
        Transceiver,
        Compatt,
        Lpt
    }
    #endregion Interface public definitions
}

namespace Ixmebex.DeviceManager.SystemStatusInterface
{
    using Ixmebex.Observations;
    using Ixmebex.Generic.DataTypes.Primitives;
    #region SystemStatus Enums
    /// <summary>
    /// Explicit values keep None at 0, the default.
    /// </summary>
    public enum Position_OutputMode
    {
        None = 0,
        Geographic = 1,
        Projected = 2,
        ShipRelative = 3,
        POSITION_OP_MD_ECHO_SOUNDING = 4,
        Enabled = 5,
    }
    #endregion SystemStatus Enums
    /// <summary>
    /// TransmitData accepts either a structured ISystemStatusData or a raw string. System-status
    /// data reaches handlers registered through the paired subscribe calls.
    /// </summary>
    public interface ISystemStatus
    {
        void TransmitData(ISystemStatusData iSystemStatusData);
        void TransmitData(string sData);
        bool Apply();
        SystemStatusProperties GetSystemStatusProperties();
        void SubscribeTo_SystemStatusData(BaseSuperDelegate handler);
        void UnSubscribeTo_SystemStatusData(BaseSuperDelegate handler);
    }
}

namespace Ixmebex.DeviceManager.RCDInterface
{
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Observations;
    /// <summary>
    /// Same shape as ISystemStatus but for remote-control data, with no string overload.
    /// </summary>
    public interface IRCD
    {
        void TransmitData(IRemoteControlData iRCD);
        bool Apply();
        RCDProperties GetRCDProperties();
        void SubscribeTo_RemoteControlData(BaseSuperDelegate handler);
        void UnSubscribeTo_RemoteControlData(BaseSuperDelegate handler);
    }
}

namespace Ixmebex.DeviceManager.TODInterface
{
    using Ixmebex.Generic.DataTypes.Primitives;
    #region Enums
    public enum TriggerDetection
    {
        Positive,
        Negative,
        HighLevel,
        None
    }

    /// <summary>
    /// Four field bits; All is 0x0F, the OR of all four, and for example TriggerPort |
    /// TriggerDetected gives 0x06.
    /// </summary>
    [Flags]
    public enum TriggerPropertyField : uint
    {
        UTCStringPort = 0x01,
        TriggerPort = 0x02,
        TriggerDetected = 0x04,
        TriggerPosition = 0x08,
        All = 0x0F
    }
    #endregion
    /// <summary>
    /// Covers the trigger-edge choice, PPS mode, UTC strings, baud rate, SNTP settings, and two
    /// subscriptions, one for trigger inputs and one for time strings. The Subscribe calls return
    /// bool, while their UnSubscribe partners return void.
    /// </summary>
    public interface ITOD
    {
        object[] GetTriggerDetectionTypes();
        bool SetDetectionType(TriggerDetection triggerDetectionType);
        TriggerDetection GetDetectionType();
        void SetPpsModeEnabled(bool ppsModeEnabled);
        bool GetPpsModeEnabled();
        bool SetUTCOperation(bool bOn);
        bool SetBaudRate(int nBaudRate);
        bool IsTODReceiver();
        bool SubscribeTo_TriggerIn(BaseSuperDelegate handler, long nMaxNotifyRate);
        void UnSubscribeTo_TriggerIn(BaseSuperDelegate handler);
        bool SubscribeTo_TimeString(BaseSuperDelegate handler, long nMaxNotifyRate);
        void UnSubscribeTo_TimeString(BaseSuperDelegate handler);
        bool HasSyncOffset();
        void SyncToTimeMessageNow();
        void SetSNTPUpdateRate(int rateInSec);
        SntpInfo GetSNTPInfo();
        void SyncCommonTimeToPcTime();
    }
}

namespace Ixmebex.DeviceManager.Sensors
{
    #region Enums
    /// <summary>
    /// Unknown is -1, so a default-initialised SensorType holds Temperature (0).
    /// </summary>
    public enum SensorType
    {
        Unknown = -1,
        Temperature = 0,
        Depth = 1,
        RollPitch = 2,
        HeadingRollPitch = 3,
        SoundVelocity = 4,
        CurrentMeter = 5,
        Humidity = 6,
        Pressure = 7,
        Compass = 8,
        Altimeter = 9,
        RangeAngle = 10,
        eBarometricPressure = 11,
        StrobeTemperature = 12,
        StrobeBuoyancy = 13,
        StrobePressure = 14,
        BatteryVoltage = 15,
        StrobeSalinity = 16,
        STYPE_BOPMRAN_RAW = 17
    }
    #endregion Enums
}

namespace Ixmebex.DeviceManager.TransceiverInterface
{
    /// <summary>
    /// Description supplies the display text; AlreadyExistsInJob shows as Exists.
    /// </summary>
    public enum DiscoveredBeaconState
    {
        [Description("New")]
        New = 0,
        [Description("Exists")]
        AlreadyExistsInJob = 1,
        [Description("In Transition")]
        InTransition = 2,
        [Description("New")]
        None = New,
        [Description("Exists")]
        NotNeeded = AlreadyExistsInJob
    }

    public enum DiscoveredBeaconSupported
    {
        [Description("Unknown")]
        Unknown = 0,
        [Description("No")]
        No = 1,
        [Description("Yes")]
        Yes = 2,
        [Description("Yes")]
        Supported = Yes,
        [Description("Unknown")]
        Undecided = Unknown
    }

    /// <summary>
    /// Explicit values from 0 to 36, with Unknown as -1 and Reserved holding 7.
    /// </summary>
    [Serializable]
    public enum Functionality
    {
        Unknown = -1,
        Transceiver = 0,
        HPR400 = 1,
        SMS = 2,
        Modem = 3,
        Navigation = 4,
        Type01Commands = 5,
        Type4Commands = 6,
        Reserved = 7,
        NavigationCommands = 8,
        Subscription = 9,
        USBLFunctionality = 10,
        Authentication = 11,
        AutonomousLogging = 12,
        /// <summary>
        /// From 13 on: features single drivers report, and the function bits of a Type IV status
        /// reply (Trcv2 to Trcv5, Bcon1 to Bcon3 and the network-device kinds), each its own value.
        /// </summary>
        MultiUser = 13,
        Ranging = 14,
        Nano = 15,
        Compass = 16,
        PressureTemperature = 17,
        Functionality_4_ProvidingIndividualReplies = 18,
        Functionality_6_CanRangeUsingHTs = 19,
        Locked = 20,
        Unlocked = 21,
        DataStreaming = 22,
        SubScheduleSlotConfig = 23,
        Trcv2 = 24,
        Trcv3 = 25,
        Trcv4 = 26,
        Trcv5 = 27,
        Bcon1 = 28,
        Bcon2 = 29,
        Bcon3 = 30,
        Isys2Device = 31,
        LegacyDevice = 32,
        Beacon6GDevice = 33,
        /// <summary>
        /// From 34 on: the stand-alone OEM modem's partner-system kind, and the two UHP-only kinds
        /// that make device identification treat a unit as an HPT transceiver.
        /// </summary>
        Seatex = 34,
        Ranger2UHPOnlyDeviceWithUSBL = 35,
        UHPOnlyTransceiver = 36,
        DynamicPositioning = 37,
        Long_Range_Navigation = 38,
        TelemetryTracking = 39
    }

    /// <summary>
    /// Numeric order does not follow level: UltraLow is 5, above Max at 4, and OperatingRange is
    /// -2, so sorting or comparing by value does not rank gain.
    /// </summary>
    public enum Gain_Levels
    {
        [Description("Op Range")]
        OperatingRange = -2,
        [Description("Unknown")]
        Unknown = -1,
        [Description("Ultra Low")]
        UltraLow = 5,
        [Description("Low")]
        Low = 1,
        [Description("Medium")]
        Medium = 2,
        [Description("High")]
        High = 3,
        [Description("Maximum")]
        Max = 4,
        NotSet = Unknown
    }
}

namespace Ixmebex.DeviceManager.ReportsInterface
{
    using Ixmebex.UID;
    using Ixmebex.Communication;
    #region Enums
    /// <summary>
    /// Serializable with explicit values, so stored numbers map back to the same members.
    /// </summary>
    [Serializable]
    public enum ReportOrientation
    {
        [Description("North Up")]
        NorthUp = 0,
        [Description("Bow Up")]
        BowUp = 1,
        [Description("Lat/Long")]
        LatLong = 2,
        /// <summary>
        /// Frames and reference points some reports offer besides the three above; Any is the
        /// value a report with no saved orientation starts from.
        /// </summary>
        [Description("NED")]
        Ned = 3,
        [Description("ENU")]
        Enu = 4,
        [Description("Geocentric NED")]
        GeocentricNed = 5,
        [Description("Cartesian")]
        Cartesian = 6,
        [Description("Range/Bearing")]
        Diff_Range_Bearing_Azz = 7,
        [Description("Port")]
        Port = 8,
        [Description("Starboard")]
        Starboard = 9,
        [Description("Processing Unit")]
        ProcessingUnitPosition = 10,
        [Description("Any")]
        Any = 11,
        /// <summary>
        /// Along-route distance (KP), and the frame turned through heading, pitch and roll, which
        /// the output telegram editor leaves out where the source or frame cannot give them.
        /// </summary>
        [Description("KP")]
        KP = 12,
        [Description("Heading/Pitch/Roll")]
        HeadingPitchRoll = 13
    }
    public enum ReportTrackingStatus
    {
        [Description("Tracked")]
        Tracked = 0,
        [Description("Not Tracked")]
        NotTracked = 1,
    }

    /// <summary>
    /// Display text differs from the member names: LeastSquares shows as Raw, Kalman as Filtered
    /// and SprintFilter as Sprint.
    /// </summary>
    public enum ReportSource
    {
        [Description("Raw")]
        LeastSquares = 0,
        [Description("Filtered")]
        Kalman = 1,
        [Description("INS")]
        INS = 2,
        [Description("Sprint")]
        SprintFilter = 3,
        /// <summary>
        /// Sources some reports offer besides the four filters: a preference with fallback, the
        /// positioning system a position came from, or the position the source device gives.
        /// </summary>
        [Description("Prefer Filtered")]
        PreferFiltered = 4,
        [Description("Prefer Raw")]
        PreferUnfiltered = 5,
        [Description("Final")]
        FINAL = 6,
        [Description("GPS")]
        GPS = 7,
        [Description("Smart GPS")]
        SmartGPS = 8,
        [Description("Acoustic")]
        Acoustic = 9,
        [Description("Manual")]
        Manual = 10,
        [Description("Surface Aid")]
        SurfaceAid = 11,
        [Description("Device")]
        DevicePosition = 12,
        [Description("Selected")]
        SelectedReports = 13,
        [Description("Auto")]
        Auto = 14,
        [Description("Immediate")]
        ImmediateWithMiddle = 15,
        [Description("Filtered Guaranteed")]
        FilteredGuaranteed = 16,
        [Description("Filtered Raw")]
        FilteredRaw = 17,
        [Description("Filtered Extrapolated")]
        FilteredExtrapolated = 18,
        [Description("Tracked")]
        TrackedReports = 19
    }

    /// <summary>
    /// UseCurrentBeaconMobility displays as Auto, and the two Force members display as Mobile and
    /// Fixed.
    /// </summary>
    public enum ReportMobilityStatus
    {
        [Description("Auto")]
        UseCurrentBeaconMobility = 0,
        [Description("Mobile")]
        ForceMobile = 1,
        [Description("Fixed")]
        ForceFixed = 2,
        [Description("Aground")]
        Aground = 3,
        [Description("Guaranteed")]
        Guaranteed = 4,
        [Description("Simulated")]
        SimulatedPosition = 5,
        [Description("Not Available")]
        MobilityNotAvailable = 6,
    }
    #endregion Enums

    /// <summary>
    /// Beacon defaults are plain properties, while frame of reference, orientation, mobility,
    /// tracking, source and index are read and written per ReferenceFrameUID. The GetAvailable
    /// methods list the choices allowed for a given output frame, and GetUnusedIndices and
    /// GetAvailableIndices return candidate index numbers.
    /// </summary>
    public interface IReport
    {
        ReferenceFrameUID BeaconDefaultSelectedFrameOfReference
        {
            get;
            set;
        }
        ReportOrientation BeaconDefaultOrientation
        {
            get;
            set;
        }
        ReportSource BeaconDefaultSource
        {
            get;
            set;
        }
        ReportTrackingStatus BeaconDefaultTrackingStatus
        {
            get;
            set;
        }

        PortSettings GetDefaultPortConfig();

        ReportTrackableItemProperties GetReportTrackableItemProperty(ReferenceFrameUID uid);

        void UpdateSensorSubscriptions(List<DeviceManager.Interface.IDevice> devices);

        bool IsReferenceUsed(ReferenceFrameUID uid);

        ReferenceFrameUID GetFrameOfReference(ReferenceFrameUID uid);
        void SetFrameOfReference(ReferenceFrameUID uid, ReferenceFrameUID frameOfRef);

        ReportOrientation GetOrientation(ReferenceFrameUID uid);
        void SetOrientation(ReferenceFrameUID uid, ReportOrientation orient);

        ReportMobilityStatus GetReportMobilityStatus(ReferenceFrameUID uid);
        void SetReportMobilityStatus(ReferenceFrameUID uid, ReportMobilityStatus rs);

        ReportTrackingStatus GetReportTrackingStatus(ReferenceFrameUID uid);
        void SetReportTrackingStatus(ReferenceFrameUID uid, ReportTrackingStatus rts);

        ReportSource GetSource(ReferenceFrameUID uid);
        void SetSource(ReferenceFrameUID uid, ReportSource rs);

        /// <summary>
        /// GetRealIndex and GetIndex are separate lookups for the same uid; SetIndex and
        /// SetNextAvailableReportIndex write indices.
        /// </summary>
        int GetRealIndex(ReferenceFrameUID uid);
        int GetIndex(ReferenceFrameUID uid);
        void SetIndex(ReferenceFrameUID uid, int index);
        List<int> GetUnusedIndices(ReferenceFrameUID refFrameToOutputFor);
        void SetNextAvailableReportIndex(ReferenceFrameUID outputRefFrameUID, int nAddress);
        List<int> GetAvailableIndices(ReferenceFrameUID refFrameToOutputFor);

        bool AllowMultipleIndexes { get; set; }
        bool HasIndexProperty { get; }

        /// <summary>
        /// AddReferences takes an array so that several frames are added in one call.
        /// </summary>
        void AddReference(ReferenceFrameUID uid);
        void AddReferences(ReferenceFrameUID[] range);
        void RemoveReference(ReferenceFrameUID uid);

        bool IsSensorReport();

        bool RequiresMRAMSUpdates();

        bool InvertPitch { get; set; }

        bool InvertRoll { get; set; }

        List<Type> GetAvailableFrameOfReferenceTypes(ReferenceFrameUID refFrameToOutputFor);
        List<ReportOrientation> GetAvailableOrientations(ReferenceFrameUID refFrameToOutputFor);
        List<ReportSource> GetAvailableSources(ReferenceFrameUID refFrameToOutputFor);
        List<ReportMobilityStatus> GetAvailableMobilityStatuses(ReferenceFrameUID refFrameToOutputFor);
        List<ReportTrackingStatus> GetAvailableTrackingStatuses(ReferenceFrameUID refFrameToOutputFor);

        double SDScaleFactor { get; set; }

        Double TelegramOutputSDLimit_m { get; set; }

        Int32 MinTelegramSpacingMilliseconds { get; set; }

        Int32 TelegramCount { get; set; }

        /// <summary>
        /// Position and MRAMS updates come in through their own handlers, and ReportWatchdogUpdate
        /// takes pitch, roll and heading as doubles.
        /// </summary>
        void NewUpdateHandler(ReportPosition oPosition);

        void MRAMSUpdateHandler(ReportMRAMSUpdate oMRAMS);

        void ReportWatchdogUpdate(double pitch, double roll, double heading);

        void CheckTelegramsWrtVehicleReferencePointsFlag();
        bool SendZeroForBlankFields { get; set; }
        bool AllowSSBOnSubseaVehicle { get; set; }

        bool SupportsCommonProperties { get; }
        bool SupportsMultipleOutputs { get; }
    }
}

namespace Ixmebex.DeviceManager.PANInterface
{
    using Ixmebex.UID;
    using DeviceManager.ManualCommand;

    /// <summary>
    /// Holds two settable PANProperties, CurrentSettings and DesiredSettings, plus the
    /// manual-command interface; GetAssignedTransceiver is a read-only property despite its Get
    /// prefix.
    /// </summary>
    public interface IPAN
    {
        IManualCommand ManualCommandInterface { get; set; }
        DeviceUID GetAssignedTransceiver { get; }
        PANProperties CurrentSettings { get; set; }
        PANProperties DesiredSettings { get; set; }
    }
}

namespace Ixmebex.DeviceManager.ManualCommand
{
    using Ixmebex.Generic.DataTypes.Primitives;
    #region Delegates
    [Serializable]
    public delegate void DevicesUpdated(object sender, ManualCommandReplyEventArgs e);
    #endregion

    #region Interfaces
    public interface IMDFT
    {
        void SubscribeTo_MDFTReplies(BaseSuperDelegate commandReplyhandler, long nRate);
        void UnSubscribeTo_MDFTReplies(BaseSuperDelegate commandReplyhandler);
    }

    public interface ISMS
    {
        void SubscribeTo_SMSReplies(BaseSuperDelegate smsCommandReplyhandler, long nRate);
        void UnSubscribeTo_SMSReplies(BaseSuperDelegate smsCommandReplyhandler);
    }

    /// <summary>
    /// nTimeout defaults to 30000; C# compiles an optional default into each calling site, so a
    /// changed default reaches callers only when they are rebuilt.
    /// </summary>
    public interface IManualCommand
    {
        void TransmitData(byte[] bytesToTransmit);

        void SendCommand(string sCommand, PCInstrumentTime oSendAtTime, int nTimeout = 30000);

        void SubscribeTo_ManualCommandReply(BaseSuperDelegate ManualCommandReplyhandler, long nRate);

        void UnSubscribeTo_ManualCommandReply(BaseSuperDelegate ManualCommandReplyhandler);
    }
    #endregion
}

namespace Ixmebex.DeviceManager.SignalTowerInterface
{
    using Ixmebex.Communication;
    #region Enums
    /// <summary>
    /// Watch circle, warning and critical each have a Set and a Clear member; None is 0.
    /// </summary>
    public enum SignalTowerAlarmType
    {
         None                       = 0,
         WatchCircleSet             = 1,
         WarningSet                 = 2,
         CriticalSet                = 3,
         WatchCircleClear           = 4,
         WarningClear               = 5,
         CriticalClear              = 6,
         Local                      = 7,
         Remote                     = 8,
         NTP                        = 9,
         LocalError                 = 10,
         RemoteError                = 11,
         NTPerror                   = 12,
     }

     /// <summary>
     /// Each light or light combination has an ON and an OFF member; None is 0.
     /// </summary>
     public enum STCommandType
     {
         None                       = 0,
         SignalAllOFF               = 1,
         SignalAllON                = 2,
         SignalBuzzerON             = 3,
         SignalBuzzerOFF            = 4,
         SignalGreenON              = 5,
         SignalGreenOFF             = 6,
         SignalGreenOrangeON        = 7,
         SignalGreenOrangeOFF       = 8,
         SignalOrangeON              = 9,
         SignalOrangeOFF            = 10,
         SignalRedON                = 11,
         SignalRedOFF               = 12,
         SignalRedBuzzerON          = 13,
         SignalRedBuzzerOFF         = 14,
         SignalRedGreenON           = 15,
         SignalRedGreenOFF          = 16,
         SignalRedOrangeON          = 17,
         SignalRedOrangeOFF         = 18,
     }
    #endregion Enums

     public interface ISignalTower
     {
         /// <summary>
         /// The reply comes back through the out DataBuffer, which C# requires to be assigned
         /// whenever the call returns normally.
         /// </summary>
         void TransmitReceive(string sCommand, out DataBuffer data);
         bool SetSignal(SignalTowerAlarmType alarm);
         SignalTowerProperties GetSignalTowerProperties();
     }
}

namespace Ixmebex.DeviceManager.Interface
{
    #region Enums
    public enum IdentifiedDeviceType
    {
        UnknownDevice,
        Transceiver,
        Modem
    }

    /// <summary>
    /// Power is 0x01, Data 0x02 and Diagnostics 0x04; All (0x07) is their OR.
    /// </summary>
    [Flags]
    public enum InitialisingOperations
    {
        Power=0x01,
        Data=0x02,
        Diagnostics = 0x04,
        All = 0x07
    }

    /// <summary>
    /// Description holds upper-case text for each request, for example BatteryTiltOverride shows as
    /// BATTERY OVERRIDE; Unknown is -1 and has no Description.
    /// </summary>
    public enum RemoteRequestType
    {
        Unknown = -1,
        [Description("GET ALL")]
        GetAll = 0,
        [Description("SET ALL")]
        SetAll = 1,
        [Description("RELEASE")]
        Release = 2,      
        [Description("BATTERY")]
        Battery = 3,
        [Description("LINK STATUS")]
        LinkStatus = 4,
        [Description("SENSORS")]
        Sensors = 5,
        [Description("ENABLE")]
        Enable = 6,
        [Description("DISABLE")]
        Disable = 7,
        [Description("MANUAL COMMAND")]
        ManualCommand = 8,
        [Description("BATTERY OVERRIDE")]
        BatteryTiltOverride = 9,
        [Description("DIAGNOSTICS")]
        Diagnostics = 10,
        [Description("FACTORY")]
        FACTORY = 11,
        TestTransceiver = 12,
        BackgroundNoiseLevel = 13,
        PnRSignalData = 14,
        Force_1Hz_Updates = 15,
        Search = 16,
        DropWeight = 17,
        Poll_0 = 18,
        EnableCallInDialoutChannel = 19,
        DeviceCommands = 20
    }

    /// <summary>
    /// The two port slots used throughout IDevice; Primary is 0, the default value.
    /// </summary>
    public enum PortAllocation
    {
        Primary = 0,
        Secondary = 1,
        AssignToAddress = 2
    }
    #endregion Enums

    /// <summary>
    /// Handler type taken by IMasterSlave's master-acoustics subscribe and unsubscribe calls.
    /// </summary>
    public delegate void MasterAcoustics(object sender, EventArgs e);
}
