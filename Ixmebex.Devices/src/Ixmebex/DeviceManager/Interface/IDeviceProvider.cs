/*
 * Defines the device-management contract: a provider that creates, looks up, associates and
 * removes devices and navigation controllers, each identified by a DeviceUID. The provider also
 * hands out helper objects such as the property controller, the acoustic configuration engine and
 * the pinger tracker. Clients learn of changes by subscribing handlers to named events, each
 * subscription paired with an unsubscribe that takes a handler. A separate configuration engine
 * builds beacon properties from address and setup information, and answers channel,
 * turnaround-time, power, gain and telemetry queries. Small enums and a result interface carry
 * status and outcome values across these calls.
 */
using System;
using System.Collections.Generic;
using PingerTracking;
using Ixmebex.Communication;
using Ixmebex.UID;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Generic;
using Ixmebex.Observations;
using Ixmebex.Time;

namespace Ixmebex.DeviceManager.Interface
{
    /// <summary>
    /// Each event delegate follows the sender-plus-typed-args shape, one per added, removed or
    /// updated notification.
    /// </summary>
    [Serializable]
    public delegate void DeviceInstanceAdded(object sender, DeviceInstanceAddedEventArgs e);
    [Serializable]
    public delegate void DeviceInstanceRemoved(object sender, DeviceInstanceRemovedEventArgs e);
    [Serializable]
    public delegate void DevicesUpdated(object sender, DevicesUpdatedEventArgs e);
    
    /// <summary>
    /// With [Flags], Good = 0 is the empty set, so Bad | Problematic combines to 3 and
    /// HasFlag(Good) is true for every value; test for Good with equality instead.
    /// </summary>
    [Flags]
    public enum Result
    {
        Good        = 0,
        Bad         = 1,
        Problematic = 2,
        Valid = Good,
        Failed = Bad
    }
    public enum DM_BeaconScenario
    {
        SingleBeaconTracking, 
        MultipleBeaconTracking,
        eATTACHED,
        eDETACHED,
        CIS,
        CatchAll
    };

    public enum DM_BeaconStatus
    {
        Invalid,
        Unused,
        UsedByPulsePositionMode,
        Used,
        Selected,
        InUse = Used
    }
    public enum DM_WhatToGetAfterCreation
    {
        GetNothing,
        GetBeaconIdentity,
        GetAllBeaconParameters,
        SetAllBeaconParameters
    }

    public interface IAcousticConfiguration
    {
        /// <summary>
        /// The list is passed by ref, so an implementation may add to it or replace it with a new
        /// instance; the bool is returned separately.
        /// </summary>
        bool CheckAcousticConfiguration(DeviceUID deviceUID, ref List<string> sOutput);
    }

    public interface IAcousticConfigurationEngine
    {
        DM_BeaconSetupInformation GetBeaconSetupInformation();
        List<DM_BeaconAddressInfo> GetAddressesInUse();
        /// <summary>
        /// Only the address info, setup information and telemetry flag are required; omitted
        /// arguments give MED power, gain 0, bRemoteControlDefinesPowerAndGain false, null
        /// interrogate and reply channels, and a turnaround time of -1.
        /// </summary>
        BeaconProperties CreateBeacon(DM_BeaconAddressInfo addressInfo, DM_BeaconSetupInformation beaconSetupInformation, bool bSkipTelemetry,
            Range_Power defaultTcvrPower = Range_Power.MED, int defaultTcvrGain = 0, bool bRemoteControlDefinesPowerAndGain = false,
            Acoustics.Interfaces.IChannel specifiedInterrogateChannel = null, Acoustics.Interfaces.IChannel specifiedReplyChannel = null, double dTurnAroundTimeMS = -1d);
        BeaconProperties CreateDiscoveredBeacon(DiscoveredBeacon discoveredBeaconInfo);

        /// <summary>
        /// Results come back in a dictionary keyed by channel object, so each channel in the batch
        /// can be looked up on its own.
        /// </summary>
        Dictionary<Acoustics.Interfaces.IChannel, ConfigurationResult> CanAddChannels(List<Acoustics.Interfaces.IChannel> iChannelsToAdd);
        void RangeToBeacon(DeviceUID transceiverBeaconUID, DeviceUID deviceUID, int nTImeout);
        
        Acoustics.Interfaces.IChannel GetReplyChannelFromInterrogate(Acoustics.Interfaces.IChannel iInterrogateChannel, int nAddress);
        double GetTurnAroundTimeForChannel(Acoustics.Interfaces.IChannel interrogateChannel, bool bIs6GBeacon, double currentTurnAroundTime);
        bool IsCommonInterrogate(Acoustics.Interfaces.IChannel iInterrogateChannel);
        Acoustics.Interfaces.IChannel GetReplyChannelForResponderMode(int nAddress, Acoustics.Interfaces.Frequency_Band band);
        /// <summary>
        /// The sequence is typed as object, so callers need a cast to use its items as channels;
        /// bAdvancedMode defaults to false.
        /// </summary>
        IEnumerable<object> GetReplyChannelsForInterrogate(Acoustics.Interfaces.IChannel iInterrogateChannel, int nAddress, bool bAdvancedMode = false);
        IEnumerable<double> GetTurnAroundTimesFromInterrogate(Acoustics.Interfaces.IChannel iInterrogate, bool bIs6GBeacon);
        /// <summary>
        /// The Get form returns gain and power through out parameters for a maximum range; the Set
        /// form takes the same range and returns nothing.
        /// </summary>
        void GetTransceiverPowerAndGainFromOperatingRange(double dMaxRange, out int nTransceiverGain, out Range_Power nTransceiverPower);
        void SetTransceiverPowerAndGainFromOperatingRange(double dMaxRange);
        int GetDefaultTransceiverGain();

        DeviceGeneration GetTransceiverDeviceGeneration();

        /// <summary>
        /// Default gain and power each have a setter and getter, and the plural getters return
        /// sequences of values.
        /// </summary>
        void SetDefaultTransceiverGain(int nGain);
        void SetDefaultTransceiverPower(Range_Power eRangePower);
        Range_Power GetDefaultTransceiverPower();
        IEnumerable<Range_Power> GetDefaultTransceiverPowers();
        IEnumerable<int> GetDefaultTransceiverGains();

        /// <summary>
        /// Telemetry defaults follow the same pattern: one getter and one setter each for transmit,
        /// receive and wait.
        /// </summary>
        Transmit_Telemetry GetDefaultTransceiverTxTelemetry();
        Receive_Telemetry GetDefaultTransceiverRxTelemetry();
        Telemetry_Wait GetDefaultTransceiverTelemetryWait();

        void SetDefaultTransceiverTxTelemetry(Transmit_Telemetry txTelemetrySpeed);
        void SetDefaultTransceiverRxTelemetry(Receive_Telemetry rxTelemetrySpeed);
        void SetDefaultTransceiverTelemetryWait(Telemetry_Wait telemetryWait);

        ValidBeaconConfiguration GetValidBeaconConfiguration(Type beaconType, int nAddress, string sInterrogate);

        /// <summary>
        /// These checks take a System.Type, so they classify a beacon class rather than a beacon
        /// instance.
        /// </summary>
        bool Is6GBeacon(Type beaconType);
        bool Is5GBeacon(Type beaconType);
        bool IsOBCBeacon(Type beaconType);
        bool IsLRTBeacon(Type beaconType);
        bool IsSSTBeacon(Type beaconType);
    }
    
    /// <summary>
    /// Every subscribe method here returns bool, unlike the void subscribes of the pinger tracker
    /// events.
    /// </summary>
    public interface IDeviceProvider : IBase.InterfaceBase
    {
       
        List<T> GetDeviceListByType<T>();
        IDevicePropertyController GetPropertyController();
        IAcousticConfigurationEngine GetAcousticConfigurationEngine();
        IPingerTracker GetPingerTracker();
        INavigationController GetNavigationController();
        bool IsThereAtLeastOnePTPCapableNavigationController();
        /// <summary>
        /// Identification works on a list of discovered beacons or a single one, always through a
        /// given transceiver, and yields LPT beacon properties.
        /// </summary>
        List<LPTBeaconProperties> IdentifyBeacons(List<DiscoveredBeacon> sAddressList, ITransceiver iTransceiver);
        LPTBeaconProperties IdentifyBeacon(DiscoveredBeacon beacon, ITransceiver iTransceiver);
        void CancelIdentify();
        DeviceProviderType GetProviderType();
        /// <summary>
        /// Both checks return an IDeviceManagerResult, so a refusal comes with a Description as
        /// well as the Succesful flag.
        /// </summary>
        IDeviceManagerResult CanBeaconBeAdded(DeviceProperties DeviceProps);
        IDeviceManagerResult CanDeviceBeCreated(IDevice DeviceType);
        
        bool Suspended { get; }

        /// <summary>
        /// Each subscription takes a notify-rate argument in milliseconds alongside the handler.
        /// </summary>
        bool SubscribeTo_DevicesUpdated(BaseSuperDelegate handler, long nMaxNotifyRateMs);
        bool SubscribeTo_DeviceInstanceAdded(BaseSuperDelegate handler, long nMaxNotifyRateMs);
        bool SubscribeTo_DeviceInstanceRemoved(BaseSuperDelegate handler, long nMaxNotifyRateMs);
        bool SubscribeTo_InitialisationComplete(BaseSuperDelegate handler, long nMaxNotifyRateMs);
        bool SubscribeTo_OperationalStatusChanged(BaseSuperDelegate handler, long nMaxNotifyRateMs);
        bool SubscribeTo_DevicePropertyChanged(BaseSuperDelegate handler, long nMaxNotifyRateMs);
        bool SubscribeTo_DeviceInstanceReady(BaseSuperDelegate handler, long nMaxNotifyRateMs);
        
        void UnSubscribeTo_DevicesUpdated(BaseSuperDelegate handler);
        void UnSubscribeTo_DeviceInstanceAdded(BaseSuperDelegate handler);
        void UnSubscribeTo_DeviceInstanceRemoved(BaseSuperDelegate handler);
        void UnSubscribeTo_InitialisationComplete(BaseSuperDelegate handler);
        void UnSubscribeTo_OperationalStatusChanged(BaseSuperDelegate handler);
        void UnSubscribeTo_DevicePropertyChanged(BaseSuperDelegate handler);
        void UnSubscribeTo_DeviceInstanceReady(BaseSuperDelegate handler);

        bool SubscribeTo_CommunicationControllerPropertyChanged(BaseSuperDelegate handler, long nMaxNotifyRateMs);
        void UnSubscribeTo_CommunicationControllerPropertyChanged(BaseSuperDelegate handler);
        bool SubscribeTo_CommunicationControllerAdded(BaseSuperDelegate handler, long nMaxNotifyRateMs);
        void UnSubscribeTo_CommunicationControllerAdded(BaseSuperDelegate handler);
        bool SubscribeTo_RemoteTcvrCommsPresent(BaseSuperDelegate handler, long nMaxNotifyRateMs);
        void UnSubscribeTo_RemoteTcvrCommsPresent(BaseSuperDelegate handler);
        bool SubscribeTo_NavigationControllerHealth(BaseSuperDelegate handler, long nMaxNotifyRateMs);
        void UnSubscribeTo_NavigationControllerHealth(BaseSuperDelegate handler);
        /// <summary>
        /// Unlike the other subscriptions, this one takes no notify-rate argument.
        /// </summary>
        bool SubscribeTo_DeviceCommands(BaseSuperDelegate handler);
        void UnSubscribeTo_DeviceCommands(BaseSuperDelegate handler);
        
        
        IDevice GetDevice(DeviceUID DeviceUID);
        /// <summary>
        /// The overloads accept an existing UID, a type with a name and an event-subscription flag
        /// that defaults to true, a type with creation information, or a type with or without a
        /// UID; all return a DeviceUID.
        /// </summary>
        DeviceUID CreateDevice(DeviceUID uid);
        DeviceUID CreateDevice(Type nDeviceTypeUID, string sDeviceName, bool bSubscribeToEvents = true);
        DeviceUID CreateDevice(Type nDeviceTypeUID, global::DeviceManager.Interface.CreateNewDeviceInformation cndi, string sDeviceName);
        DeviceUID CreateDeviceByTypeAndUID(Type deviceType, DeviceUID uid);
        DeviceUID CreateDeviceByType(Type deviceType);
        /// <summary>
        /// By default a removal is not treated as part of shutdown, and status is published; the
        /// array overload still returns a single DeviceUID.
        /// </summary>
        DeviceUID RemoveDevice(DeviceUID nDeviceUID, bool bIsSystemShuttingDown = false, bool bPublishStatus = true);
        DeviceUID RemoveDevice(DeviceUID[] nDeviceUIDArray);
        /// <summary>
        /// Navigation controllers have their own create and remove calls; removal reports success
        /// as a bool rather than returning a UID.
        /// </summary>
        DeviceUID CreateNavigationController(Type nDeviceTypeUID);
        bool RemoveNavigationController(DeviceUID nDeviceUID);
        INavigationController GetNavigationController(DeviceUID DeviceUID);
        /// <summary>
        /// The channel is given as a string together with a PortAllocation, and the result is a
        /// long.
        /// </summary>
        long AssignDataChannel(DeviceUID nDeviceInstanceUID, string sChannelToAssign, PortAllocation ePortAllocation);
        bool AssociateDevices(DeviceUID nDevice, DeviceUID nDeviceToAssociateWith);
        bool DeviceHasObservationType(DeviceUID dUID, Type type);
        bool Initialise();
        Type[] GetDeviceTypes(DeviceUID DeviceTypeUID);
        Type[] GetDeviceTypes(Type type);
        bool SetDeviceInstanceType(DeviceUID DeviceUID, Type deviceType);
        /// <summary>
        /// The four overloads differ in whether a port type is given and in the force flags.
        /// </summary>
        string[] GetAvailableSerialPorts();
        string[] GetAvailableSerialPorts(bool bForce);
        string[] GetAvailableSerialPorts(string sPortType, bool bForcePCPorts);
        string[] GetAvailableSerialPorts(string sPortType);
        /// <summary>
        /// Takes a list of data items with a time converter and returns a list of data items.
        /// </summary>
        List<IDataItem> GetObservation(List<IDataItem> observations, ITimeConverter timeConverter);
        List<IDevice> GetDeviceList();
        List<IDevice> GetDevicesByType(Type type);
        bool AllInsAidedTransceiverOnSchedulablePorts();
        /// <summary>
        /// The result maps each transceiver to its associated device.
        /// </summary>
        Dictionary<ITransceiver, IDevice> GetLodestarAssociatedTransceivers();
        List<Ixmebex.DeviceManager.ReportsInterface.IReport> GetAllReports();
        string GetUniqueName(string sBaseName);
        List<NavControllerDeviceUID> GetNavControllerDeviceUIDs();
        OperationalStatus GetNavControllerStatus(DeviceUID nDeviceUID);
        IArchive GetArchive();
        ICommunicationDevice GetDataPortSettings(DeviceUID deviceUID, PortAllocation ePortAlloc);        
        ICommunicationsController GetCommunicatonsController(DeviceUID sControllerName);
        void ReleaseDevicePort(IDevice iDevice, PortAllocation portAllocation);
        /// <summary>
        /// The second variant has the same signature and differs only by its IWAND exclusion.
        /// </summary>
        List<global::DeviceManager.Interface.DeviceTypeInformation> GetAvailableDeviceForType(Type deviceType);
        List<global::DeviceManager.Interface.DeviceTypeInformation> GetAvailableDeviceForTypeExcludingIWAND(Type deviceType);
        void SetEnvironmentalData(EnvironmentalData environmentalData);

        /// <summary>
        /// These two take nMaxNotifyRate, without the Ms suffix of the other subscribe methods.
        /// </summary>
        bool SubscribeTo_DeviceAlarms(BaseSuperDelegate handler, long nMaxNotifyRate);
        bool SubscribeTo_DeviceEvents(BaseSuperDelegate handler, long nMaxNotifyRate);
        DataObjectUID ComponentUID { get; }
        bool IsNSHDevice(DeviceUID deviceUID);
        bool IsNavigationControllerHealthOK();
        System.Reflection.Assembly GetExecutingAssembly();
        /// <summary>
        /// The flag selects between a strict and a non-strict comparison against the maximum number
        /// of beacons.
        /// </summary>
        bool CheckMaxNbOfBeacons(bool bStricltySuperior);
        bool AreAllBeaconsSupported();
        bool IsBeaconSupported(string TypeName);
    }

    /// <summary>
    /// The two checks above return this outcome as a success flag plus a description.
    /// </summary>
    public interface IDeviceManagerResult
    {
        bool Succesful { get; }
        string Description { get; }
    }

    /// <summary>
    /// LIVE is -1, so default(DeviceProviderType) and any zero-initialised field read as NOTLIVE.
    /// Error_DeviceProvider is the answer of a provider that is neither.
    /// </summary>
    public enum DeviceProviderType
    {
        LIVE = -1,
        NOTLIVE = 0,
        Error_DeviceProvider = 1
    }
}
