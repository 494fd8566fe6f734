/*
 * Builds beacon property sets for the device provider and keeps transceiver-wide defaults in the
 * application settings. CreateBeacon makes a new device from a user-chosen address and matches it
 * against the beacon's available addresses. It then picks interrogate and reply channels and a
 * turnaround time by beacon type, while CreateDiscoveredBeacon copies the values a discovered unit
 * reported. Both look at the first transceiver the provider lists to decide 5G or 6G, and they
 * take power, gain and telemetry defaults from the getters further down. Those getters and the
 * matching setters share one static settings serializer under the DeviceManager section, so
 * whatever a setter stores is what later beacon creation picks up.
 */
using Newtonsoft.Json;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.UID;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ixmebex.DeviceManager
{
    /// <summary>
    /// Acoustic configuration - Class that exposes functions to enable a user to perform various beacon related tasks, such as creating beacons and transceivers and converting addresses to channels.
    /// </summary>
    public class AcousticConfigurationEngine : IAcousticConfigurationEngine
    {
        /// <summary>
        /// Opened once and shared by every instance. All the default getters and setters below read
        /// and write the DeviceManager section through this one object, as does the
        /// OperatingRangePowerAndGain check in CreateBeacon.
        /// </summary>
        private static readonly ApplicationSerializer Serializer = ApplicationSerializer.Open(false);
        /// <summary>
        /// Read once per instance, when the object is built. The fallback text "1" applies only
        /// when the key is missing; stored text that is not numeric makes Convert.ToInt32 throw
        /// during construction. CreateBeacon reads it when it decides whether to replace the
        /// interrogate channel of a non-quickset beacon.
        /// </summary>
        private readonly int SYSTEM_INDEX_FOR_CHANNEL = Convert.ToInt32(Serializer.GetSettingsData("DeviceManager", "SystemIndex", "1"));

        #region properties

        /// <summary>
        /// Gets or sets for the device provider, which allows this interface to run interface both with application objects and simulator objects as necessary.
        /// </summary>
        public IDeviceProvider m_iDeviceProvider;
        #endregion

        #region constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        public AcousticConfigurationEngine(IDeviceProvider iDeviceProvider)
        {
            // Every method dereferences the provider without checking it again, so a null provider
            // is refused here rather than failing inside a later call.
            if (iDeviceProvider != null)
            {
                m_iDeviceProvider = iDeviceProvider;
            }
            else
            {
                throw new ArgumentNullException("iDeviceProvider has been passed in as null.");
            }
        }
        #endregion

        #region static turnaround time lists
        /// <summary>
        /// This static property defines the list of turn around times for the 6G instant repeater channel - it is the only channel to vary depending on whether the application is 5G or 6G
        /// Static and cannot vary once it is set during the creation of the AcousticConfigurationEngine.
        /// </summary>
        public static List<Double> S_6GirsTurnAroundTimes = new List<Double>() { 80, 120, 160, 200, 240, 280, 320, 360, 400, 440, 480, 520, 560, 600, 640 };

        /// <summary>
        /// This static property holds the list of turn around times for 5G transceivers - it is static.
        /// </summary>
        public static List<Double> S_5GirsTurnAroundTimes = new List<double>() { 62.5, 125, 187.5, 250, 312.5, 375, 437.5, 500, 562.5, 625, 687.5, 750, 812.5, 875 };
        #endregion

        #region public methods
        /// <summary>
        /// IsSubclassOf is false for the type itself, so the Bellerophon_base class itself does not
        /// count, while Compatt6 is matched both as itself and through its subclasses. WSM6 matches
        /// only exactly. A null type gives false rather than throwing.
        /// </summary>
        public Boolean Is6GBeacon(Type beaconType)
        {
            if (beaconType == null)
            {
                return false;
            }

            return (beaconType.IsSubclassOf(typeof(Bellerophon_base))
                || beaconType.IsSubclassOf(typeof(Compatt6))
                || beaconType == typeof(Compatt6)
                || beaconType == typeof(WSM6));
        }
        /// <summary>
        /// The explicit equality is needed alongside IsSubclassOf because IsSubclassOf returns
        /// false when the type is DPT itself.
        /// </summary>
        public Boolean Is5GBeacon(Type beaconType)
        {
            if (beaconType == null)
            {
                return false;
            }

            return (beaconType.IsSubclassOf(typeof(DPT))
                || beaconType == typeof(DPT));
        }

        /// <summary>
        /// Exact type match only, so classes derived from OBC are not counted. The LRT and SST
        /// checks below work the same way and also return false for null.
        /// </summary>
        public Boolean IsOBCBeacon(Type beaconType)
        {
            if (beaconType == null)
            {
                return false;
            }

            return beaconType == typeof(OBC);
        }

        public Boolean IsLRTBeacon(Type beaconType)
        {
            if (beaconType == null)
            {
                return false;
            }

            return beaconType == typeof(LRT);
        }

        public Boolean IsSSTBeacon(Type beaconType)
        {
            if (beaconType == null)
            {
                return false;
            }

            return beaconType == typeof(SST);
        }

        /// <summary>
        /// Initialises the Setup engine
        /// </summary>
        /// <returns>Normal acoustic configuration requires that a list of available addresses is set on the setup engine prior to creating the beacon, 
        /// there are two configuration methods, off-line and on-line. In an off-line configuration the list of available addresses is varied as the user makes
        /// changes to the configuration, in either configuration, the list of addresses is filtered according to the selected transducer type.</returns>
        public DM_BeaconSetupInformation GetBeaconSetupInformation()
        {
            // Only AlreadyUsedAddresses is filled here, from GetAddressesInUse. CreateBeacon later
            // reads BeaconType, TransceiverUID, TransducerType, OperatingScenario and
            // WhatToGetAfterBeaconCreation from this object, and all of those are left for the
            // caller to set.
            DM_BeaconSetupInformation beaconSetupInformation = new DM_BeaconSetupInformation();

            beaconSetupInformation.AlreadyUsedAddresses.AddRange(GetAddressesInUse());

            return beaconSetupInformation;
        }

        /// <summary>
        /// This function attempts to create a default beacon (that is, a board that has never been set up before on a transceiver)
        /// Uses the information of a discovered beacon to create a log item in the log book 
        /// </summary>
        /// <param name="discoveredBeaconInfo"></param>
        /// <returns></returns>
        public BeaconProperties CreateDiscoveredBeacon(DiscoveredBeacon discoveredBeaconInfo)
        {
            DeviceUID deviceUID = null;
            BeaconProperties beaconProperties = null;

            // Any exception inside is logged and swallowed. The method then returns whatever
            // beaconProperties held at that moment, which can be a partly filled object rather
            // than null.
            try
            {
                Type beaconType = null;

                if (discoveredBeaconInfo != null)
                {
                    // The discovered unit reports its type as text. A name that gives no type
                    // leaves beaconProperties null, so the method returns null without creating a
                    // device.
                    beaconType = ProtocolHelper.GetTypeFromString(discoveredBeaconInfo.BeaconType);

                    if (beaconType != null)
                    {
                        // The device is registered with the provider before its properties are
                        // known, and nothing later in this method removes it.
                        deviceUID = m_iDeviceProvider.CreateDeviceByType(beaconType);
                        IDevice iDevice = m_iDeviceProvider.GetDevice(deviceUID);
                        IBeacon iBeacon = iDevice as IBeacon;

                        if (iDevice != null && iBeacon != null)
                        {
                            // The method starts from the type's default properties and then
                            // overwrites them with what the unit reported. If there are no
                            // defaults, nothing is filled and null is returned.
                            beaconProperties = iBeacon.GetDefaultProperties<BeaconProperties>();

                            if (beaconProperties != null)
                            {
                                // The signal type is worked out from the reported address, and the
                                // band is taken straight from the discovery data rather than from
                                // the transceiver, which is where CreateBeacon takes it from.
                                SignalType signalTypeToUse = AcousticHelper.GetDefaultWidebandSignalTypeBasedOnAddress(discoveredBeaconInfo.Address);

                                beaconProperties.Address = new Beacon_Address(discoveredBeaconInfo.Address, signalTypeToUse, discoveredBeaconInfo.FrequencyBand);

                                if (iBeacon != null)
                                {
                                    beaconProperties.Address = beaconProperties.Address;

                                    // The channels and the turnaround time are copied as reported.
                                    // Unlike CreateBeacon, they are not checked against the
                                    // beacon's available addresses.
                                    beaconProperties.InterrogateChannel = discoveredBeaconInfo.InterrogateChannel;
                                    beaconProperties.ReplyChannel = discoveredBeaconInfo.ReplyChannel;
                                    beaconProperties.TurnAroundTime = discoveredBeaconInfo.TurnAroundTimeMS;
                                    beaconProperties.TransducerType = discoveredBeaconInfo.TransducerType;
                                    beaconProperties.ReleaseFitted = discoveredBeaconInfo.ReleaseType;
                                    beaconProperties.FirmwareVersion = discoveredBeaconInfo.FirmwareVersion;
                                    beaconProperties.ProtocolVersion = discoveredBeaconInfo.ProtocolVersion;
                                    beaconProperties.BeaconID = discoveredBeaconInfo.UID;
                                    beaconProperties.BeaconType = discoveredBeaconInfo.BeaconTypeId;
                                    beaconProperties.BatteryVoltage = discoveredBeaconInfo.BatteryVoltage;
                                    beaconProperties.BatteryRemaining = discoveredBeaconInfo.BatteryRemaining;
                                    beaconProperties.BatteryCount = discoveredBeaconInfo.BatteryCount;
                                    beaconProperties.BatteryLow = discoveredBeaconInfo.BatteryLow;
                                    beaconProperties.BatteryTiltFlagOverride = discoveredBeaconInfo.BatteryTiltFlagOverride;
                                    beaconProperties.BatteryType = discoveredBeaconInfo.BatteryType;
                                    beaconProperties.Functionality = discoveredBeaconInfo.Functionality;
                                    beaconProperties.Sensors = discoveredBeaconInfo.SensorsFitted;
                                    //Library expects to be in pulse position type as default
                                    beaconProperties.DataReplyType = CompattDataReplyType.PulsePosition;

                                    //If the data was parsed from an iCDR6 file, we can set some additional parameters - this CSV was exported from an older firmware version so do not support this.
                                    //The driver will read the ranging power and navigation settings directly from the transceiver

                                    beaconProperties.DepthSensorOffset = GetStandardSensorOffsetForDiscoveredBeacon(discoveredBeaconInfo);
                                    // Need the tcvr for some things - get the first one from the list
                                    List<ITransceiver> listTranscievers = m_iDeviceProvider.GetDeviceListByType<ITransceiver>();

                                    // Power and gain defaults need a transceiver. With none
                                    // listed, these fields keep the type's defaults. Only the
                                    // first transceiver the provider returns is consulted.
                                    if (listTranscievers.Count > 0)
                                    {
                                        Boolean is6G = false;
                                        List<int> powerList = new List<int>();
                                        ITransceiver iTransceiver = listTranscievers[0];

                                        // The 6G flag of this transceiver tells
                                        // SetDefaultPowerAndGain which generation the transceiver
                                        // itself is. GetCurrentSettings is called again for each
                                        // value read from it.
                                        is6G = iTransceiver.GetCurrentSettings().Is6GTransceiver; // true if 6G

                                        // Only settings that implement IType4Properties can turn
                                        // telemetry power enums into numbers. For any other
                                        // transceiver powerList stays empty, and null is passed
                                        // instead of a list below.
                                        IType4Properties type4TransceiverProperties = iTransceiver.GetCurrentSettings() as IType4Properties;

                                        if (type4TransceiverProperties != null)
                                        {
                                            foreach (Telemetry_Power pwrEnum in iTransceiver.GetCurrentSettings().GetTelemetryPowerLevelList())
                                            {
                                                powerList.Add(type4TransceiverProperties.GetTelemetryPowerFromEnum(pwrEnum));
                                            }
                                        }

                                        if (powerList.Count > 0)
                                        {
                                            // The generation argument is e6G in both calls
                                            // whatever the transceiver reports; the transceiver's
                                            // own generation reaches the method through is6G.
                                            beaconProperties.SetDefaultPowerAndGain(is6G, Interface.DeviceGeneration.e6G, beaconProperties.TransducerType, powerList);
                                        }
                                        else
                                        {
                                            beaconProperties.SetDefaultPowerAndGain(is6G, Interface.DeviceGeneration.e6G, beaconProperties.TransducerType, null);
                                        }

                                        // Assigned after SetDefaultPowerAndGain, so the stored
                                        // application defaults for the first transceiver's
                                        // generation win over any value that call put into these
                                        // two fields.
                                        beaconProperties.TransceiverGain = GetDefaultTransceiverGain();
                                        beaconProperties.TransceiverRangingPower = GetDefaultTransceiverPower();
                                    }

                                    // If we have the additional settings we need from the CSV file, set it now on the LPT properties
                                    if (discoveredBeaconInfo.IsCsvImportData)
                                    {
                                        // CSV import data carries the beacon's own ranging power,
                                        // so it replaces the value the power and gain defaults set
                                        // above.
                                        beaconProperties.BeaconRangingPower = discoveredBeaconInfo.BeaconRangingPower;
                                        // Gain could be linear (X5G/HPR) or enumerated (LPT/NR). From an iCDR6 file this will always be linear - need to get the enumerated value to set on the beacon
                                        LPTBeaconProperties LPTprops = beaconProperties as LPTBeaconProperties;
                                        // The int32 min value is default and we dont want to set if it is this.
                                        if (LPTprops != null && discoveredBeaconInfo.Gain != Int32.MinValue)
                                        {
                                            // Int32.MinValue marks a gain that was not supplied.
                                            // IsGainEnum means the number is already a Gain_Levels
                                            // value and can be cast directly. Otherwise the LPT
                                            // properties turn the linear gain into the matching
                                            // enum. Beacons whose properties are not
                                            // LPTBeaconProperties keep their default gain.
                                            if (discoveredBeaconInfo.IsGainEnum)
                                            {
                                                beaconProperties.BeaconReceiveGain = (Gain_Levels)discoveredBeaconInfo.Gain;
                                            }
                                            else
                                            {
                                                //For the X5G/HPR, this should be 0 or 12, defaults if it doesnt find it should be 0.
                                                beaconProperties.BeaconReceiveGain = LPTprops.GetEnumFromTelemetryLinearGain(discoveredBeaconInfo.Gain);
                                            }
                                        }

                                        // The int32 min value is default and we dont want to set if it is this
                                        if (discoveredBeaconInfo.ActivityTime != Int32.MinValue)
                                        {
                                            // This is the Rov Mode Dwell time in the iCDR6 file - used when the transceiver initiates communication with the beacon
                                            beaconProperties.ActivityTime = discoveredBeaconInfo.ActivityTime;
                                        }
                                    }

                                    // Raised while the remaining fields are written to the live
                                    // beacon and lowered again once LastBatteryCheckTime is set.
                                    iBeacon.SkipTelemetry = true;

                                    // This is to "force settings" on the LPT beacon when we know it has not been set - that is, what we have discovered could be just default settings
                                    // Telemetries will want to configure ranging power and gain to be the same as the other beacons in the log book.
                                    ((DeviceProperties)beaconProperties).ForceSettings = true;

                                    // A discovered beacon is marked fully set only when both
                                    // ranging power and receive gain are known and its interrogate
                                    // channel is not a common one. On a common interrogate
                                    // IsFullySet is left as the defaults had it. A null
                                    // interrogate counts as not common here, so it is marked fully
                                    // set.
                                    if (beaconProperties.BeaconRangingPower == Transmit_Power.Unknown || beaconProperties.BeaconReceiveGain == Gain_Levels.NotSet)
                                    {
                                        beaconProperties.IsFullySet = false;
                                    }
                                    else
                                    {
                                        // Check whether we need to ignore the common interrogate to set the turnaround time
                                        if (!IsCommonInterrogate(beaconProperties.InterrogateChannel))
                                        {
                                            beaconProperties.IsFullySet = true;
                                        }
                                    }

                                    iBeacon.LastBatteryCheckTime = discoveredBeaconInfo.LastUpdate;

                                    iBeacon.SkipTelemetry = false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Reached only when discoveredBeaconInfo itself is null, in which case the
                    // method returns null.
                    WindowsEvent.Log("CreateDiscoveredBeacon failed because beacon type is null.");
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return beaconProperties;
        }

        /// <summary>
        /// Keyed on the display name that discovery reports, so the case labels must match that
        /// text exactly; any other name gets the zero offset. A null argument returns 0.0 without
        /// reading any of the offset constants.
        /// </summary>
        public double GetStandardSensorOffsetForDiscoveredBeacon(DiscoveredBeacon discoveredBeaconInfo)
        {
            double sensorOffset = 0.0;

            if (discoveredBeaconInfo != null)
            {
                switch (discoveredBeaconInfo.BeaconType)
                {
                    case "GyroCompatt 6":
                        sensorOffset = BeaconDepthSensorOffsets.GyroCompattDepthSensorOffset_METERS;
                        break;
                    case "DPT 6":
                    case "DPTi 6":
                    case "Compatt 6":
                        // Within the DPT and Compatt group the transducer decides the offset: a
                        // low directional transducer uses the directional offset, and every other
                        // transducer uses the omni one.
                        if (discoveredBeaconInfo.TransducerType == TransducerType.Directional)
                        {
                            sensorOffset = BeaconDepthSensorOffsets.XPTStandardDirectionalDepthSensorOffset_METERS;
                        }
                        else
                        {
                            sensorOffset = BeaconDepthSensorOffsets.XPTStandardOmniDepthSensorOffset_METERS;
                        }
                        break;
                    default:
                        sensorOffset = BeaconDepthSensorOffsets.ZeroDepthSensorOffset_METERS;
                        break;
                }
            }

            return sensorOffset;
        }

        /// <summary>
        /// Need this to use to compare a sensor offset for a differing beacon to compare to the default offset for the discovered beacon
        /// </summary>
        /// <param name="iDevice"></param>
        /// <returns></returns>
        public double GetStandardSensorOffsetForBeacon(IDevice iDevice)
        {
            // Uses the same offsets as the discovered-beacon version, but keyed on the device's
            // runtime type and the transducer on its live settings, so the two results can be
            // compared for the same unit. Exact type equality is used, so derived types fall to
            // the zero offset. A null device or one that is not a beacon returns 0.0.
            double sensorOffset = 0.0;

            IBeacon iBeacon = iDevice as IBeacon;

            if (iDevice != null && iBeacon != null)
            {
                if (iDevice.DeviceType == typeof(GyroCompatt6))
                {
                    sensorOffset = BeaconDepthSensorOffsets.GyroCompattDepthSensorOffset_METERS;
                }
                else if (iDevice.DeviceType == typeof(DPT_6G) ||
                    iDevice.DeviceType == typeof(DPTi_6G) ||
                    iDevice.DeviceType == typeof(Compatt6))
                {
                    if (iBeacon.GetCurrentSettings().TransducerType == TransducerType.Directional)
                    {
                        sensorOffset = BeaconDepthSensorOffsets.XPTStandardDirectionalDepthSensorOffset_METERS;
                    }
                    else
                    {
                        sensorOffset = BeaconDepthSensorOffsets.XPTStandardOmniDepthSensorOffset_METERS;
                    }
                }
                else
                {
                    sensorOffset = BeaconDepthSensorOffsets.ZeroDepthSensorOffset_METERS;
                }
            }

            return sensorOffset;
        }

        /// <summary>
        /// This function attempts to create a beacon based upon an item selected in the Create_Beacon GUI.
        /// The file is clearly not all that generic - unlike Beacons, the transceiver beacon generics and interfaces are
        /// very diverse, and almost the only thing the fucntion can do is find a valid address based on the selected address and radio
        /// button settings, and set various properties according to the interfaces of the beacons.
        /// </summary>
        /// <param name="addressInfo"></param>
        /// <param name="beaconSetupInformation"></param>
        /// <param name="bSkipTelemetry"></param>
        /// <param name="defaultTcvrPower"></param>
        /// <param name="defaultTcvrGain"></param>
        /// <param name="bRemoteControlDefinesPowerAndGain"></param>
        /// <param name="specifiedInterrogateChannel"></param>
        /// <param name="specifiedReplyChannel"></param>
        /// <param name="dTurnAroundTimeMS"></param>
        /// <returns></returns>
        public BeaconProperties CreateBeacon(DM_BeaconAddressInfo addressInfo, DM_BeaconSetupInformation beaconSetupInformation, bool bSkipTelemetry, Range_Power defaultTcvrPower = Range_Power.High, int defaultTcvrGain = 0, bool bRemoteControlDefinesPowerAndGain = false, IChannel specifiedInterrogateChannel = null, IChannel specifiedReplyChannel = null, double dTurnAroundTimeMS = -1)
        {
            // This is the single result. It is null when the input is missing or the address has
            // no match in the available list, and otherwise it is the filled object. After an
            // exception the partly filled object is still returned once the error has been logged.
            BeaconProperties beaconProperties = null;
            DeviceUID deviceUID = null;

            try
            {
                // Either argument being null ends the call before any device is created.
                if (addressInfo == null || beaconSetupInformation == null)
                {
                    WindowsEvent.Log(string.Format("AcousticConfigurationEngine().CreateBeacon() : returning null beaconProperties, because either addressInfo == null ({0}) or beaconSetupInformation == null ({1}), or both.", addressInfo == null, beaconSetupInformation == null));
                    return beaconProperties;
                }
                //Work out if the address creation need to be for a new beacon or an existing beacon (where there are multiple beacons with the same address)
                if (addressInfo.UID == null)
                {
                    // A caller-supplied UID reuses that identity, which is how several beacons can
                    // share one address. Without a UID the provider assigns a new one.
                    deviceUID = m_iDeviceProvider.CreateDeviceByType(beaconSetupInformation.BeaconType);
                }
                else
                {
                    deviceUID = m_iDeviceProvider.CreateDeviceByTypeAndUID(beaconSetupInformation.BeaconType, addressInfo.UID);
                }

                // The log message names whichever provider call produced the null UID.
                if (deviceUID == null)
                {
                    string sFuncName = addressInfo.UID == null ? "CreateDeviceByType()" : "CreateDeviceByTypeAndUID()";
                    WindowsEvent.Log("AcousticConfigurationEngine().CreateBeacon() : returning null beaconProperties, because function " + sFuncName + " returned deviceUID == null");
                    return beaconProperties;
                }

                IDevice iDevice = m_iDeviceProvider.GetDevice(deviceUID);
                IBeacon iBeacon = iDevice as IBeacon;

                beaconProperties = iDevice.GetDefaultProperties<BeaconProperties>();

                // A device that is not an IBeacon, or that has no default properties, ends the
                // call here. The properties obtained so far are returned, possibly non-null, with
                // no address or channels set.
                if (iBeacon == null || beaconProperties == null)
                {
                    WindowsEvent.Log(string.Format("AcousticConfigurationEngine().CreateBeacon() : returning beaconProperties, because either iBeacon is null ({0}), or beaconProperties is null ({1}), or both.", iBeacon == null, beaconProperties == null));
                    return beaconProperties;
                }

                // addressInfo.Address holds the Description text of a ChannelEnumerate member, and
                // this turns it back into the enum. It only builds the first, provisional address;
                // the matching below can replace it.
                ChannelEnumerate interrogateChannelEnum = (ChannelEnumerate)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ChannelEnumerate), addressInfo.Address);

                // Get the transceiver device to find what frequency band it is set to. Some special beacons cannot be set to the same band as the transceiver,
                // but all beacons need to have their frequency band equal the transceiver setting
                // RT6 (TOUCAN), OBC and PGT. Since the transceiver DS will filter out the addresses per frequency band, need to check the deviceType
                // here before we change the address band.
                IDevice tcvrDevice = m_iDeviceProvider.GetDevice(beaconSetupInformation.TransceiverUID);

                // The beacon takes the transceiver's frequency band, except for RT_6_6000, which
                // keeps the band in addressInfo. With no transceiver device, or no
                // TransceiverProperties, the band already in addressInfo is used. The band is
                // written back into the caller's addressInfo object.
                if (tcvrDevice != null)
                {
                    TransceiverProperties tcvrProperties = tcvrDevice.GetPropertiesCopy() as TransceiverProperties;

                    if (tcvrProperties != null)
                    {
                        Frequency_Band tcvrFrequencyBand = tcvrProperties.FrequencyBand;

                        if (iDevice.DeviceType != typeof(RT_6_6000))
                        {
                            addressInfo.FrequencyBand = tcvrFrequencyBand;
                        }
                    }
                }

                // The properties band, the live beacon address and the provisional properties
                // address all come from the band chosen above. The properties address is replaced
                // later if a matching available address is found.
                beaconProperties.FrequencyBand = addressInfo.FrequencyBand;
                iBeacon.Address = new Beacon_Address(FrequencyChart.GetChannelFromEnum(interrogateChannelEnum, addressInfo.FrequencyBand));
                beaconProperties.Address = new Beacon_Address(FrequencyChart.GetChannelFromEnum(interrogateChannelEnum, addressInfo.FrequencyBand));

                // If this is a valid address, it will usually (but not always) be available from the AvailableAddress List
                Beacon_Address[] availAddresses = iBeacon.GetCurrentSettings().AvailableAddresses;

                // The value -1 cast to the enum marks a channel that was not chosen. The
                // interrogate enum is always overwritten next: it comes from InterrogateChannel
                // when that text is given, and from the address text otherwise.
                ChannelEnumerate interrogateChEnum = unchecked((ChannelEnumerate)(-1));

                if (!String.IsNullOrEmpty(addressInfo.InterrogateChannel))
                {
                    interrogateChEnum = (ChannelEnumerate)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ChannelEnumerate), addressInfo.InterrogateChannel);
                }
                else
                {
                    interrogateChEnum = (ChannelEnumerate)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ChannelEnumerate), addressInfo.Address);
                }

                // The reply stays at the -1 marker when addressInfo gives no reply channel. Only
                // the SST, OBC and LRT branch below tests for that marker.
                ChannelEnumerate replyChEnum = unchecked((ChannelEnumerate)(-1));

                if (!String.IsNullOrEmpty(addressInfo.ReplyChannel))
                {
                    replyChEnum = (ChannelEnumerate)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ChannelEnumerate), addressInfo.ReplyChannel);
                }

                // Holds the match from the beacon's available address list. It stays null when
                // nothing matches, and in most paths that makes the method return null further
                // down.
                Beacon_Address tempAddress = null;

                // N.B. the DS may allow a 6G beacon unit to be set to a lower frequency than the transceiver (for example transceiver at 20-30 and beacon at 12-20)
                // Therefore need to find the address matching the current frequency band
                if (beaconSetupInformation.BeaconType == typeof(WSM) || beaconSetupInformation.BeaconType == typeof(WSM6))
                {
                    // Nano responder and subsea repeater WSM addresses are matched on both channel
                    // enum and signal type, because the same enum appears with more than one
                    // signal type. The first match in list order is taken.
                    if (addressInfo.SignalType == SignalType.eWidebandWSMNanoResponder || addressInfo.SignalType == SignalType.eWidebandWSMSubSeaRepeater)
                    {
                        // If Nano, need to get the NR address band and signal type (because it has a wider band than the address channel 16 WSM)
                        // 2 address channels for nano 6G but only one address channel for 5G.
                        // The 6G has addresses from 12 with Channel ID 16 and from 36 with Channel ID 17 for the 3G
                        // The 5G has addresses from 12 with Channel ID 16 (and Channel ID 17 doesnt exist).

                        foreach (Beacon_Address address in availAddresses)
                        {
                            if (address.ChannelInformation.ChannelEnum == interrogateChEnum)
                            {
                                if (address.ChannelInformation.SignalType == addressInfo.SignalType)
                                {
                                    tempAddress = address;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Other WSM addresses are matched by number. The first four characters are
                        // dropped and the rest is parsed, so "WSM_12" gives 12, which is then
                        // matched against each address value with the same signal type. Text that
                        // does not parse leaves tempAddress null; text shorter than four
                        // characters makes Remove throw, and the outer catch logs it.
                        string addressToTest = addressInfo.Address.Remove(0, 4);   // remove the WSM_ from the string
                        int nAddressVal = 0;

                        if (Int32.TryParse(addressToTest, out nAddressVal) == true)
                        {
                            foreach (Beacon_Address address in availAddresses)
                            {
                                if (address.Value == nAddressVal)
                                {
                                    if (address.ChannelInformation.SignalType == addressInfo.SignalType)
                                    {
                                        tempAddress = address;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Attached narrowband nano responders take both channels straight from the
                    // text: the interrogate from InterrogateChannel and the reply from the
                    // address. The available list is not searched, so tempAddress stays null for
                    // them.
                    if (addressInfo.SignalType == SignalType.M20FSK && beaconSetupInformation.OperatingScenario == DM_BeaconScenario.eATTACHED)
                    {
                        beaconProperties.InterrogateChannel = FrequencyChart.GetChannelFromEnum((ChannelEnumerate)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ChannelEnumerate), addressInfo.InterrogateChannel), addressInfo.FrequencyBand);
                        beaconProperties.ReplyChannel = FrequencyChart.GetChannelFromEnum((ChannelEnumerate)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ChannelEnumerate), addressInfo.Address), addressInfo.FrequencyBand);
                    }
                    else
                    {
                        // Every other type matches on the interrogate enum and on the band chosen
                        // above, taking the first match in list order.
                        foreach (Beacon_Address address in availAddresses)
                        {
                            if (address.ChannelInformation.ChannelEnum == interrogateChEnum)
                            {
                                if (address.ChannelInformation.Band == addressInfo.FrequencyBand)
                                {
                                    tempAddress = address;
                                    break;
                                }
                            }
                        }
                    }
                }

                IQuickSetChannel quickset = null;
                // Apart from the attached narrowband nano responder case, a failed search ends
                // creation with null. The device created above is removed from the provider
                // first.
                if (addressInfo.SignalType != SignalType.M20FSK || beaconSetupInformation.OperatingScenario != DM_BeaconScenario.eATTACHED)
                {
                    if (tempAddress != null)
                    {
                        beaconProperties.Address = tempAddress;
                        // quickset is non-null only when the matched channel implements
                        // IQuickSetChannel. It later supplies the turnaround time and sends WSM
                        // and the default path into their quickset branches.
                        quickset = tempAddress.ChannelInformation as IQuickSetChannel;
                    }
                    else
                    {
                        //If the address does not exist in the list of available addresses, return a null beacon properties to indicate that the configuration is invalid
                        m_iDeviceProvider.RemoveDevice(deviceUID, false, false);
                        return null;
                    }
                }

                // HPR, PGT and AODC use one channel for both interrogate and reply, built from the
                // interrogate enum and the band.
                if (beaconSetupInformation.BeaconType == typeof(HPR) || beaconSetupInformation.BeaconType == typeof(PGT) || beaconSetupInformation.BeaconType == typeof(AODC))
                {
                    //Common interrogate and reply channels - and no timeslots.
                    beaconProperties.InterrogateChannel = FrequencyChart.GetChannelFromEnum(interrogateChEnum, addressInfo.FrequencyBand);
                    beaconProperties.ReplyChannel = beaconProperties.InterrogateChannel;
                }
                else if (beaconSetupInformation.BeaconType == typeof(WSM) || beaconSetupInformation.BeaconType == typeof(WSM6))
                {
                    if (quickset != null)
                    {
                        ChannelInformation quickSetChannelInformation = null;

                        // Gets the candidate channel sets for the matched address value. The false
                        // argument is passed the same way in every call in this class.
                        List<ChannelInformation> channelInfoForAddress = beaconProperties.GetChannelInfoForAddress(tempAddress.Value, false);

                        string strTempAddress = tempAddress.ChannelInformation.ChannelID.ToString();

                        foreach (ChannelInformation cI in channelInfoForAddress)
                        {
                            // A candidate matches when its interrogate channel's text, with the
                            // first eight characters removed, equals the matched channel's
                            // ChannelID. If nothing matches, both channels keep their default
                            // values.
                            if (cI.InterrogateChannel.ToString().Remove(0, 8) == strTempAddress)
                            {
                                quickSetChannelInformation = cI;
                                break;
                            }
                        }

                        if (quickSetChannelInformation != null)
                        {
                            beaconProperties.InterrogateChannel = quickSetChannelInformation.InterrogateChannel;

                            // The first reply channel in the matched set is used. An empty
                            // ReplyChannels list would throw into the catch.
                            IChannel replyChannel = quickSetChannelInformation.ReplyChannels[0];
                            beaconProperties.ReplyChannel = replyChannel;
                        }
                    }
                    else
                    {
                        // WSM addresses without quickset build the interrogate from the
                        // interrogate enum and the reply from the address enum, both in the chosen
                        // band.
                        beaconProperties.InterrogateChannel = FrequencyChart.GetChannelFromEnum(interrogateChEnum, addressInfo.FrequencyBand);

                        ChannelEnumerate replyChannelEnum = (ChannelEnumerate)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ChannelEnumerate), addressInfo.Address);
                        beaconProperties.ReplyChannel = FrequencyChart.GetChannelFromEnum(replyChannelEnum, addressInfo.FrequencyBand);
                    }
                }
                else if (beaconSetupInformation.BeaconType == typeof(SST) || beaconSetupInformation.BeaconType == typeof(OBC) || beaconSetupInformation.BeaconType == typeof(LRT))
                {
                    // SST, OBC and LRT use an explicit reply channel only when one was given. That
                    // channel is then flagged through SetModifiedProperties; otherwise the reply
                    // is cleared to null.
                    beaconProperties.InterrogateChannel = FrequencyChart.GetChannelFromEnum(interrogateChEnum, addressInfo.FrequencyBand);

                    if (replyChEnum != unchecked((ChannelEnumerate)(-1)))
                    {
                        beaconProperties.ReplyChannel = FrequencyChart.GetChannelFromEnum(replyChEnum, addressInfo.FrequencyBand);
                        ((DeviceProperties)beaconProperties).SetModifiedProperties(new DevicePropertyModified[] { BeaconPropertyModified.ReplyChannel });
                    }
                    else
                    {
                        beaconProperties.ReplyChannel = null;
                    }
                }
                else if (beaconSetupInformation.BeaconType == typeof(AvTrak2)
                      || beaconSetupInformation.BeaconType == typeof(NanoTransponderV2)
                      || beaconSetupInformation.BeaconType == typeof(AvTrak6Nano))
                {
                    // These types always get the individual interrogate for the address value and
                    // its band, with the reply derived from that interrogate. Neither channel is
                    // set when tempAddress is null.
                    if (tempAddress != null)
                    {
                        beaconProperties.InterrogateChannel = FrequencyChart.GetIndividualInterrogateChannelForAddress(tempAddress.Value, tempAddress.ChannelInformation.Band);
                        beaconProperties.ReplyChannel = FrequencyChart.GetReplyChannelFromInterrogate(beaconProperties.InterrogateChannel, tempAddress.Value);

                        if (beaconProperties.InterrogateChannel != null)
                        {
                            // The live beacon settings get the same channels only when
                            // GetPropertiesOnce is requested; otherwise only the returned
                            // properties carry them.
                            if (beaconSetupInformation.WhatToGetAfterBeaconCreation.HasFlag(CommandMode.GetPropertiesOnce))
                            {
                                iBeacon.GetCurrentSettings().InterrogateChannel = beaconProperties.InterrogateChannel;
                            }
                        }

                        if ((beaconProperties.ReplyChannel != null) && beaconSetupInformation.WhatToGetAfterBeaconCreation.HasFlag(CommandMode.GetPropertiesOnce))
                        {
                            iBeacon.GetCurrentSettings().ReplyChannel = beaconProperties.ReplyChannel;
                        }
                    }
                }
                else
                {
                    if (quickset != null) //Quickset Channel has further additional value, so the safest way for now to identify Quickset channels
                    {
                        // DPT, DPTi and NanoResponder on a quickset address are forced to the
                        // attached scenario. This overwrites OperatingScenario in the caller's
                        // beaconSetupInformation, and the turnaround and later steps then see the
                        // new value.
                        if (iDevice.DeviceType == typeof(DPT) || iDevice.DeviceType == typeof(DPTi) || iDevice.DeviceType == typeof(NanoResponder))
                        {
                            if (beaconProperties.Address.ChannelInformation is IQuickSetChannel)
                            {
                                beaconSetupInformation.OperatingScenario = DM_BeaconScenario.eATTACHED;
                            }
                        }

                        // Attached quickset beacons take the common interrogate at the position
                        // given by the matched channel's ChannelID. ChannelID must therefore be a
                        // valid index into that list, or the lookup throws into the catch.
                        // Detached ones use the individual interrogate, and any other scenario
                        // keeps the default.
                        if (beaconSetupInformation.OperatingScenario == DM_BeaconScenario.eATTACHED)  // is only used for DPT 5G and 6G because I think all other beacons are attached only
                        {
                            //Attached Intorgate Channel for 5G and 6G DPTs and probably all other beacons - may be OBCs as well - need to check firmware support
                            Frequency_Band frequencyBand = tempAddress.ChannelInformation.Band;
                            beaconProperties.InterrogateChannel = FrequencyChart.GetCommonInterrogateForAddress(tempAddress.Value, frequencyBand)[tempAddress.ChannelInformation.ChannelID];

                        }
                        else if (beaconSetupInformation.OperatingScenario == DM_BeaconScenario.eDETACHED) //Detached beacons only for wideband types
                        {
                            //Unique Interrogate for the detached modem, this will be IC00-IC15 for the 6G WSM only
                            beaconProperties.InterrogateChannel = FrequencyChart.GetIndividualInterrogateChannelForAddress(tempAddress.Value, tempAddress.ChannelInformation.Band);
                        }
                    }
                    else if (addressInfo.SignalType != SignalType.M20FSK || beaconSetupInformation.OperatingScenario != DM_BeaconScenario.eATTACHED)
                    {
                        // The interrogate channel was initialized with a common interrogate on responder mode.
                        // When we are not in responder mode we need to change the interrogate from common to the individual (default value)

                        if ((SYSTEM_INDEX_FOR_CHANNEL == 0 || (addressInfo.SignalType != SignalType.eWidebandWSMSubSeaRepeater && addressInfo.SignalType != SignalType.eWidebandWSMNanoResponder))) //nanoResponder and ISR cannot set to static
                        {
                            // Attached beacons get the first common interrogate for the address.
                            // Detached beacons get the individual interrogate, except SST6, which
                            // uses the nodal unique interrogate. Other scenarios, or a null
                            // tempAddress, keep the interrogate from the default properties.
                            if (beaconSetupInformation.OperatingScenario == DM_BeaconScenario.eATTACHED)  // for DPT 5G and 6G.
                            {
                                if (tempAddress != null)
                                {
                                    //Attached Intorgate Channel for 5G and 6G DPTs and probably all other beacons - may be OBCs as well - need to check firmware support
                                    Frequency_Band frequencyBand = tempAddress.ChannelInformation.Band;
                                    beaconProperties.InterrogateChannel = FrequencyChart.GetCommonInterrogateForAddress(tempAddress.Value, frequencyBand)[0];

                                }
                            }
                            else if (beaconSetupInformation.OperatingScenario == DM_BeaconScenario.eDETACHED) //Detached beacons only for wideband types
                            {
                                if (tempAddress != null)
                                {
                                    if (iDevice.DeviceType == typeof(SST6))
                                    {//Special case for SST6 where it does not matter which port it connects to.
                                        beaconProperties.InterrogateChannel = FrequencyChart.GetNodalUniqueInterrogateChannelForAddress(tempAddress.Value);
                                    }
                                    else
                                    {
                                        beaconProperties.InterrogateChannel = FrequencyChart.GetIndividualInterrogateChannelForAddress(tempAddress.Value, tempAddress.ChannelInformation.Band);
                                    }
                                }
                            }


                            // The chosen interrogate is copied onto the live beacon only under
                            // GetPropertiesOnce, and only when one was chosen.
                            if (beaconProperties.InterrogateChannel != null)
                            {

                                if (beaconSetupInformation.WhatToGetAfterBeaconCreation.HasFlag(CommandMode.GetPropertiesOnce))
                                {
                                    iBeacon.GetCurrentSettings().InterrogateChannel = beaconProperties.InterrogateChannel;
                                }
                            }
                        }
                    }

                    // The reply is derived from whichever interrogate is now set, including one
                    // left over from the default properties when no branch above replaced it.
                    if (tempAddress != null)
                    {
                        beaconProperties.ReplyChannel = FrequencyChart.GetReplyChannelFromInterrogate(beaconProperties.InterrogateChannel, tempAddress.Value);

                        if (beaconProperties.ReplyChannel != null)
                        {
                            if (beaconSetupInformation.WhatToGetAfterBeaconCreation.HasFlag(CommandMode.GetPropertiesOnce))
                            {
                                iBeacon.GetCurrentSettings().ReplyChannel = beaconProperties.ReplyChannel;
                            }
                        }
                    }
                }

                // Setting a turn around time limits the T value on the channel number.
                if (quickset != null)
                {
                    // Quickset channels supply their own turnaround time, and it depends on
                    // responder mode.
                    beaconProperties.TurnAroundTime = quickset.GetTurnAroundTime(addressInfo.ResponderMode);
                }
                else
                {
                    // Without quickset, only detached beacons and PGT get a turnaround time. It is
                    // the first TurnAroundTimes entry of the candidate channel set whose
                    // interrogate equals the chosen one. Attached beacons keep the default time.
                    if ((beaconSetupInformation.OperatingScenario == DM_BeaconScenario.eDETACHED) ||
                        (beaconSetupInformation.BeaconType == typeof(PGT)))
                    {
                        // Seems we need to set a turnaround time for beacons.
                        if (tempAddress != null)
                        {
                            // Try set the turnaroundtime according to the information in the channel
                            foreach (ChannelInformation channelInformation in beaconProperties.GetChannelInfoForAddress(tempAddress.Value, false))
                            {
                                // Both sides are cast to Channel before the comparison.
                                if ((Channel)channelInformation.InterrogateChannel == (Channel)beaconProperties.InterrogateChannel)
                                {
                                    beaconProperties.TurnAroundTime = channelInformation.TurnAroundTimes[0];
                                    break;
                                }
                            }

                            // A time of zero is treated as no time found, so the live beacon is
                            // updated only when a non-zero time is present and GetPropertiesOnce
                            // is requested.
                            if (beaconProperties.TurnAroundTime != 0.0)
                            {
                                if (beaconSetupInformation.WhatToGetAfterBeaconCreation.HasFlag(CommandMode.GetPropertiesOnce))
                                {
                                    iBeacon.GetCurrentSettings().TurnAroundTime = beaconProperties.TurnAroundTime;
                                }
                            }
                        }
                    }
                }

                // These fields are set for every type, whatever branch ran above.
                beaconProperties.TransducerType = beaconSetupInformation.TransducerType;
                beaconProperties.BeaconType = beaconSetupInformation.BeaconTypeId;
                // The offset is looked up from the live device, so it uses the transducer on the
                // beacon's current settings, not the TransducerType written just above.
                beaconProperties.DepthSensorOffset = GetStandardSensorOffsetForBeacon(iDevice);
                beaconProperties.DataReplyType = addressInfo.PulsePositionType;
                beaconProperties.ResponderTrigger = addressInfo.ResponderMode;

                // Responder-triggered beacons ask the provider to assign a data channel for the
                // requested port to this device.
                if (beaconProperties.ResponderTrigger)
                {
                    //Assign a port dedicated for this beacon.
                    long transPort = m_iDeviceProvider.AssignDataChannel(deviceUID, addressInfo.ResponderPort, PortAllocation.AssignToAddress);
                }

                // Links the new beacon to the transceiver named in the setup information. Without
                // a valid ITransceiver there, no link is made and is6G below is false.
                ITransceiver iTransceiver = m_iDeviceProvider.GetDevice(beaconSetupInformation.TransceiverUID) as ITransceiver;
                IDevice iDevTransceiver = iTransceiver as IDevice;

                // Run this if we are passed a valid transceiver device
                if (iTransceiver != null && iDevTransceiver != null)
                {
                    m_iDeviceProvider.AssociateDevices(iDevice.UID, iDevTransceiver.UID);
                }

                // The listed types get no status icon; every other type is shown in the standard
                // beacon style.
                if (beaconSetupInformation.BeaconType == typeof(PGT) ||
                    beaconSetupInformation.BeaconType == typeof(HPR) ||
                    beaconSetupInformation.BeaconType == typeof(WMT) ||
                    beaconSetupInformation.BeaconType == typeof(WSM6Plus) ||
                    beaconSetupInformation.BeaconType == typeof(AvTrak6) ||
                    beaconSetupInformation.BeaconType == typeof(WSM6) ||
                    beaconSetupInformation.BeaconType == typeof(WSM) ||
                    beaconSetupInformation.BeaconType == typeof(NanoResponder) ||
                    beaconSetupInformation.BeaconType == typeof(NanoTransponderV2) ||
                    beaconSetupInformation.BeaconType == typeof(AvTrak6Nano) ||
                    beaconSetupInformation.BeaconType == typeof(RovNav6Beacon) ||
                    beaconSetupInformation.BeaconType == typeof(SST6) ||
                    beaconSetupInformation.BeaconType == typeof(RT_6) ||
                    beaconSetupInformation.BeaconType == typeof(Marker6))
                {
                    // Explicitly don't want to display a status icon for these beacons
                    beaconProperties.BeaconStyle = BeaconStyle.Unknown; ;
                }
                else
                {
                    // We do for others that we do want to configure a beacon status for (icon, status, battery info)
                    beaconProperties.BeaconStyle = BeaconStyle.Standard;
                }

                // Choose 5G or 6G according to whether transceiver generation and address type
                DeviceGeneration usingDeviceGeneration = DeviceGeneration.e5G;

                // The generation is e6G only for Bellerophon_base subclasses and for Compatt6 and
                // its subclasses. This matches Is6GBeacon except that WSM6 stays e5G here.
                if (beaconSetupInformation.BeaconType.IsSubclassOf(typeof(Bellerophon_base)) ||
                    beaconSetupInformation.BeaconType == typeof(Compatt6) ||
                    beaconSetupInformation.BeaconType.IsSubclassOf(typeof(Compatt6)))
                {
                    usingDeviceGeneration = DeviceGeneration.e6G;
                }

                Boolean is6G = iTransceiver != null ? iTransceiver.GetCurrentSettings().Is6GTransceiver : false;

                // When remote control sets power and gain, the caller's values are used as given,
                // and the nano transponder flag below is skipped.
                if (bRemoteControlDefinesPowerAndGain)
                {
                    beaconProperties.TransceiverGain = defaultTcvrGain;
                    beaconProperties.TransceiverRangingPower = defaultTcvrPower;
                }
                else
                {
                    // Unlike the normal beacons, the NanoTransponders are always Autolisten, so we need them to receive every channel, so always set as high as possible throughout.
                    if (beaconSetupInformation.BeaconType == typeof(NanoTransponderV2) || beaconSetupInformation.BeaconType == typeof(AvTrak6Nano))
                    {
                        // Only NanoTransponderV2 and AvTrak6Nano are flagged, and only when remote
                        // control does not set power and gain.
                        beaconProperties.IsNanoTransponder = true;
                    }

                    // Actually use the settings page
                    if (Serializer.GetSettingsData("DeviceManager", "OperatingRangePowerAndGain") == "true")
                    {
                        // Table-driven defaults are used only when the stored text is exactly
                        // "true". Any other text uses the stored transceiver gain and power for
                        // the first transceiver's generation.
                        beaconProperties.SetDefaultPowerAndGain(is6G, usingDeviceGeneration, beaconSetupInformation.TransducerType, null);
                    }
                    else
                    {
                        beaconProperties.TransceiverGain = GetDefaultTransceiverGain();
                        beaconProperties.TransceiverRangingPower = GetDefaultTransceiverPower();
                    }
                }

                // The transmit speed comes from the stored default. The types in the next test
                // overwrite it, together with the receive speed.
                beaconProperties.TransmitTelemetrySpeed = GetDefaultTransceiverTxTelemetry();

                // Need to set this only to what the transceiver can communicate with
                if (beaconSetupInformation.BeaconType == typeof(RT_6) || beaconSetupInformation.BeaconType == typeof(Marker6)
                    || beaconSetupInformation.BeaconType == typeof(SST6) || beaconSetupInformation.BeaconType == typeof(RT_6_6000))
                {
                    // RT_6, Marker6, SST6 and RT_6_6000 are pinned to eR50 and eT50 in both
                    // directions. Every other type takes the stored receive default.
                    beaconProperties.ReceiveTelemetrySpeed = Receive_Telemetry.eR50;
                    beaconProperties.TransmitTelemetrySpeed = Transmit_Telemetry.eT50; // Change to 50bps turns the transceiver red.
                }
                else
                {
                    beaconProperties.ReceiveTelemetrySpeed = GetDefaultTransceiverRxTelemetry();
                }

                beaconProperties.TelemetryWait = GetDefaultTransceiverTelemetryWait();

                List<int> powerList = new List<int>();

                if (iTransceiver != null)
                {
                    IType4Properties type4TransceiverProperties = iTransceiver.GetCurrentSettings() as IType4Properties;

                    if (type4TransceiverProperties != null)
                    {
                        foreach (Telemetry_Power pwrEnum in iTransceiver.GetCurrentSettings().GetTelemetryPowerLevelList())
                        {
                            powerList.Add(type4TransceiverProperties.GetTelemetryPowerFromEnum(pwrEnum));
                        }
                    }
                }

                // Telemetry power follows the stored default transceiver power, converted from the
                // range power enum, and telemetry gain follows the stored default gain. Neither is
                // affected by the remote-control power and gain arguments.
                beaconProperties.TelemetryPower = PowerAndGainLookupTable.ConvertRangePowerEnumToTelemetryPowerEnum(GetDefaultTransceiverPower());
                beaconProperties.TelemetryGain = GetDefaultTransceiverGain();

                //Command mode will be command now in commands
                //For NR, this will be manual, for 5G transceivers these new beacons that we produce will be in manual 
                //(when they are discovered through the transceiver directory items they will be given the dt45 values from RL)

                if (specifiedInterrogateChannel != null)
                {
                    // Explicit arguments override everything worked out above. A specified
                    // interrogate wins over ForcedInterrogateChannel, which wins over the computed
                    // one. The reply channel and turnaround time are not derived again from a
                    // replaced interrogate.
                    beaconProperties.InterrogateChannel = specifiedInterrogateChannel;
                }
                else
                {
                    if (beaconSetupInformation.ForcedInterrogateChannel != null)
                    {
                        beaconProperties.InterrogateChannel = beaconSetupInformation.ForcedInterrogateChannel;
                    }
                }

                if (specifiedReplyChannel != null)
                {
                    beaconProperties.ReplyChannel = specifiedReplyChannel;
                }

                // -1 is the not-given default of dTurnAroundTimeMS. Any other value, including 0,
                // replaces the computed turnaround time.
                if (dTurnAroundTimeMS != -1)
                {
                    beaconProperties.TurnAroundTime = dTurnAroundTimeMS;
                }

                //NOTE THAT 5GNR must be set on the responder in manual mode (command mode) for it to actually transmit! - so when 5G NR returns from the API (and is created in the GUI, we must explicitly set the command mode for 
                // 5G NR when we know we want these settings)
                //Unless we want to config ranging power and gain, we should leave this as false.
                //It is misleading as its name suggests as it just tells the driver to force the command to the transceiver.
                if (bSkipTelemetry == false)
                {
                    // When telemetry is not skipped, CommandModeOnce takes priority over
                    // GetPropertiesOnce if both flags are set, and AutoListen is used when neither
                    // is.
                    if (beaconSetupInformation.WhatToGetAfterBeaconCreation.HasFlag(CommandMode.CommandModeOnce))
                    {
                        beaconProperties.CommandMode = CommandMode.CommandModeOnce;
                    }
                    else if (beaconSetupInformation.WhatToGetAfterBeaconCreation.HasFlag(CommandMode.GetPropertiesOnce))
                    {
                        beaconProperties.CommandMode = CommandMode.GetPropertiesOnce;
                    }
                    else
                    {
                        beaconProperties.CommandMode = CommandMode.AutoListen;
                    }
                }
                else if (beaconProperties is IType4Properties || iDevice.DeviceType == typeof(SST6))
                {
                    // When telemetry is skipped, type-4 properties and SST6 are marked fully set
                    // only on an individual interrogate; on a common one IsFullySet keeps its
                    // earlier value.
                    if (!IsCommonInterrogate(beaconProperties.InterrogateChannel))
                    {
                        beaconProperties.IsFullySet = true;
                    } 
                }
                else
                {
                    // DPT and DPTi count as fully set only on a quickset address. A NanoResponder
                    // is given CommandModeOnce and marked not fully set. Other types are left
                    // unchanged.
                    if (iDevice.DeviceType == typeof(DPT) || iDevice.DeviceType == typeof(DPTi))
                    {
                        if (beaconProperties.Address.ChannelInformation is IQuickSetChannel) //There must be any better way rather than checking channelInformation
                        {
                            beaconProperties.IsFullySet = true;
                        }
                    }
                    else
                    {
                        if (iDevice.DeviceType == typeof(NanoResponder))
                        {
                            // Need to send commands to ST7-FA1
                            beaconProperties.CommandMode = CommandMode.CommandModeOnce;
                            beaconProperties.IsFullySet = false;
                        }
                    }
                }

                //these devices are set to get properties only 
                if (iDevice.DeviceType == typeof(WSM6) || iDevice.DeviceType == typeof(WSM) || iDevice.DeviceType == typeof(PGT))
                {
                    // WSM, WSM6 and PGT always go through telemetry whatever the caller asked.
                    // This happens after the command-mode choice, so only SkipTelemetry and
                    // ForceSettings below see the change.
                    bSkipTelemetry = false;
                }

                // Nano responder and subsea repeater WSM signal types always clear SkipTelemetry
                // on the live beacon. ForceSettings on the properties still follows
                // bSkipTelemetry.
                if (addressInfo.SignalType == SignalType.eWidebandWSMNanoResponder || addressInfo.SignalType == SignalType.eWidebandWSMSubSeaRepeater)
                {
                    iBeacon.SkipTelemetry = false; // avoid going thru CheckForDifferences only for WSM
                }
                else
                {
                    iBeacon.SkipTelemetry = bSkipTelemetry;
                }


                //Adding this to reduce ForceSettings to 1 if possible. Any Beacon would not be changed even after setting Commands.
                ((DeviceProperties)beaconProperties).ForceSettings = bSkipTelemetry;


                // change addressing type to none for PGT
                if (iDevice.DeviceType == typeof(PGT))
                {
                    // PGT ends with addressing type eNoneD.
                    beaconProperties.AddressingType = AddressingType.eNoneD;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // The failed call's inputs are written as JSON lines to a fixed file,
                    // replacing its contents each time. Any failure while writing is ignored, so
                    // the original exception is still logged afterwards.
                    SerializeObject(new List<object>() { beaconSetupInformation, addressInfo, bSkipTelemetry, specifiedInterrogateChannel, specifiedReplyChannel, dTurnAroundTimeMS }, @"C:\temp\ExceptionLog.txt");
                }
                catch (Exception)
                {

                }


                WindowsEvent.Log(ex);
            }

            return beaconProperties;
        }

        /// <summary>
        /// Writes each object as a line of JSON to the given file, used to record the inputs of a failed beacon creation.
        /// </summary>
        /// <param name="toSerialize"></param>
        /// <param name="filename"></param>
        public static void SerializeObject(List<object> toSerialize, string filename)
        {
            // A StreamWriter given only a path creates or overwrites the file, so only the latest
            // call's objects remain. The folder must already exist, or the constructor throws.
            // Each object becomes one line using Newtonsoft's default settings.
            using (StreamWriter streamWriter = new StreamWriter(filename))
            {
                foreach (var serialize in toSerialize)
                {
                    string json = JsonConvert.SerializeObject(serialize);
                    streamWriter.WriteLine(json);
                }
            }
        }

        /// <summary>
        /// Ping a beacon, That is, tell the transceiver to range but to a beacon instead of another transceiver. This is mostly only for use in testing.
        /// </summary>
        /// <param name="transceiverDeviceUID"></param>
        /// <param name="beaconUID"></param>
        /// <param name="nTimeout"></param>
        public void RangeToBeacon(DeviceUID transceiverDeviceUID, DeviceUID beaconUID, Int32 nTimeout)
        {
            // Nothing happens unless the transceiver UID resolves to an IRanging and the beacon
            // UID to an IBeacon. The ping uses the numeric value of the beacon's current address.
            IBeacon iBeacon = m_iDeviceProvider.GetDevice(beaconUID) as IBeacon;

            IRanging iRanging = m_iDeviceProvider.GetDevice(transceiverDeviceUID) as IRanging;  // No point creating a beacon if tcvr doesnt exist!

            if (iRanging != null)
            {
                if (iBeacon != null)
                {
                    iRanging.PingBeacon(iBeacon.GetCurrentSettings().Address.Value, beaconUID, nTimeout);
                }
            }
        }

        public List<DM_BeaconAddressInfo> GetAddressesInUse()
        {
            // Adds one entry per beacon for its own address channel, plus entries for any
            // pulse-position data channels that beacon also occupies. Duplicates are kept, so two
            // beacons on the same channel give two entries. With no beacons the list is empty.
            List<IBeacon> listBeacons = m_iDeviceProvider.GetDeviceListByType<IBeacon>();
            //Create a holder of all addresses in use
            List<DM_BeaconAddressInfo> mainList = new List<DM_BeaconAddressInfo>();

            for (int nCurrentBeaconIdx = 0; nCurrentBeaconIdx < listBeacons.Count; nCurrentBeaconIdx++)
            {
                // This is a direct cast, so settings of any other type would throw rather than be
                // skipped; only null settings are skipped.
                BeaconProperties bProperties = (BeaconProperties)listBeacons[nCurrentBeaconIdx].GetCurrentSettings();

                if (bProperties != null)
                {
                    IChannel indChannel = bProperties.Address.ChannelInformation;

                    string indddChannelstr = bProperties.Address.ChannelInformation.ChannelEnum.GetDescriptionAttributeFromEnumValue();

                    SignalType indSigT = bProperties.Address.ChannelInformation.SignalType;

                    Frequency_Band indBand = bProperties.Address.ChannelInformation.Band;

                    // The main entry always carries PulsePosition as its reply type whatever the
                    // beacon uses. The extra entries carry the beacon's own DataReplyType.
                    mainList.Add(new DM_BeaconAddressInfo(indddChannelstr,
                        indSigT, indBand, String.Empty, String.Empty, DM_BeaconStatus.InUse,
                        CompattDataReplyType.PulsePosition));

                    //Find there's any additional Beacons with Pulse Position typed on the interrogating signal type and adding
                    List<IChannel> ppChannels = new List<IChannel>();

                    // Only the with-gain and secondary-escapement modes take up extra channels,
                    // each from its own data type. Plain pulse position adds none.
                    if (bProperties.DataReplyType == CompattDataReplyType.PulsePositionWithGain)
                    {
                        ppChannels.AddRange(FrequencyChart.GetPulsePositionDataChannelsForChannel(PulsePositionDataType.ePulsePosition, indChannel));
                    }
                    else if (bProperties.DataReplyType == CompattDataReplyType.PulsePositionWithSecondaryEscapement)
                    {
                        ppChannels.AddRange(FrequencyChart.GetPulsePositionDataChannelsForChannel(PulsePositionDataType.ePulsePositionSecondaryEscapement, indChannel));
                    }
                    for (int j = 0; j < ppChannels.Count; j++)
                    {
                        string ppChannelStr = ppChannels[j].ChannelEnum.GetDescriptionAttributeFromEnumValue();

                        SignalType ppSigT = ppChannels[j].SignalType;

                        mainList.Add(new DM_BeaconAddressInfo(ppChannelStr,
                                ppSigT, ppChannels[j].Band, String.Empty, String.Empty, DM_BeaconStatus.InUse,
                                bProperties.DataReplyType));
                    }
                }
            }

            return mainList;
        }
        /// <summary>
        /// Check whether a list of channels can be added to all beacons that may exist.
        /// </summary>
        /// <param name="iChannelsToAdd"></param>
        /// <returns></returns>
        public Dictionary<IChannel, ConfigurationResult> CanAddChannels(List<IChannel> iChannelsToAdd)
        {
            // Checks the channels against every beacon the provider currently lists and returns
            // one result per channel.
            return AcousticConfigurationRules.CheckAcousticConfiguration(m_iDeviceProvider.GetDeviceListByType<IBeacon>(), iChannelsToAdd);
        }

        /// <summary>
        /// Returns the reply channel number based upon interrogate channel number.
        /// </summary>
        /// <param name="iInterrogateChannel"></param>
        /// <returns></returns>
        public IChannel GetReplyChannelFromInterrogate(IChannel iInterrogateChannel, Int32 nAddress)
        {
            // Goes straight to FrequencyChart. The address is passed along with the interrogate
            // because the reply depends on both.
            return FrequencyChart.GetReplyChannelFromInterrogate(iInterrogateChannel, nAddress);
        }

        /// <summary>
        /// In responder mode, we need to set an individual interrogate channel, and also an individual reply channel per the interrogate.
        /// </summary>
        /// <param name="nAddress"></param>
        /// <param name="band"></param>
        /// <returns></returns>
        public IChannel GetReplyChannelForResponderMode(Int32 nAddress, Frequency_Band band)
        {
            // Unlike the method above, this one does not depend on an interrogate; it gives the
            // individual reply channel for the address and band.
            return FrequencyChart.GetIndividualReplyChannelForAddress(nAddress, band);
        }

        /// <summary>
        /// If a turn around time does not exist for channel x+320. return max value
        /// </summary>
        /// <param name="interrogateChannel"></param>
        /// <returns></returns>
        public double GetTurnAroundTimeForChannel(IChannel interrogateChannel, Boolean bIs6GBeacon, double currentTurnAroundTime)
        {
            // Null gives NaN, so callers can tell a missing channel from a real time. A 6G beacon
            // on an individual interrogate gets a fixed 320.0. Common interrogates, and all 5G
            // beacons, keep the current time unchanged.
            if (interrogateChannel == null)
            {
                return double.NaN;
            }

            double actualTAT = currentTurnAroundTime;

            if (!IsCommonInterrogate(interrogateChannel) && bIs6GBeacon == true)
            {
                actualTAT = 320.0;
            }
            return actualTAT;
        }

        /// <summary>
        /// Returns whether the interrogate channel is the common interrogate channel, in this case we should not attempt to set the BT2 / BT6 byte (turnaround time).
        /// </summary>
        /// <param name="iInterrogateChannel"></param>
        /// <returns></returns>
        public Boolean IsCommonInterrogate(IChannel iInterrogateChannel)
        {
            if (iInterrogateChannel == null)
            {
                return false;
            }

            // Common means one of the three listed channel types, or any channel whose signal type
            // is plain wideband. Null is reported as not common, and the IsFullySet checks in this
            // class then treat it as individual.
            if ((iInterrogateChannel.ChannelType == typeof(WidebandCommonInterrogateChannel)) ||
                (iInterrogateChannel.ChannelType == typeof(WidebandNavigationChannel)) ||
                (iInterrogateChannel.ChannelType == typeof(NodalGroupInterrogateChannel)) ||
                (iInterrogateChannel.SignalType == SignalType.GenericWideband))
            {
                return true;
            }
            return false;
        }

        public IEnumerable<object> GetReplyChannelsForInterrogate(IChannel iInterrogateChannel, Int32 nAddress, bool bAdvancedMode = false)
        {
            // The same lookup as GetReplyChannelFromInterrogate, with an advanced-mode flag that
            // defaults to false, returned as a sequence of objects.
            return FrequencyChart.GetReplyChannelFromInterrogate(iInterrogateChannel, nAddress, bAdvancedMode);
        }

        public IEnumerable<Double> GetTurnAroundTimesFromInterrogate(IChannel iInterrogate, Boolean bIs6GBeacon)
        {
            List<Double> tATs = new List<Double>();

            // Common interrogates offer the full list for the beacon's generation. The result is
            // always a new list, so changing it does not change the static lists.
            if (IsCommonInterrogate(iInterrogate))
            {
                tATs.AddRange(bIs6GBeacon ? S_6GirsTurnAroundTimes : S_5GirsTurnAroundTimes);
            }
            else
            {
                if (bIs6GBeacon)
                {
                    // An individual interrogate on a 6G beacon offers a single time, the entry at
                    // index 6 of the 6G list, while a 5G beacon still gets the whole 5G list.
                    tATs.Add(S_6GirsTurnAroundTimes[6]); // IRs/STDRs don't support maximum turnaround time in 6G so get max value in the 6G list (320 for x87)
                }
                else
                {
                    tATs.AddRange(S_5GirsTurnAroundTimes);
                }
            }

            return tATs;
        }

        /// <summary>
        /// On transceiver generation change the transceiver settings, the the max range is changed as well
        /// Update transceiver power and gain according to the newly selected max range for new generation
        /// </summary>
        /// <param name="dMaxRange"></param>
        public void GetTransceiverPowerAndGainFromOperatingRange(Double dMaxRange, out int transceiverGain, out Range_Power transceiverPower)
        {
            // With no transceiver the out values stay at 0 and High. Only the first transceiver
            // listed is consulted.
            List<ITransceiver> listTransceivers = m_iDeviceProvider.GetDeviceListByType<ITransceiver>();
            transceiverGain = 0;
            transceiverPower = Range_Power.High;
            if (listTransceivers.Count > 0)
            {
                //Get power and gain from Look Up table
                Int32 deviceGen = listTransceivers[0].GetCurrentSettings().Is6GTransceiver ? 2 : 1;
                PowerAndGain powerAndGain = PowerAndGainLookupTable.GetPowerAndGain(
                    (DeviceGeneration)deviceGen,
                    TransducerType.Transceiver,
                    dMaxRange,
                    false
                    );
                // For 6G, the navigation power goes through the HPT conversion and the linear gain
                // is used as it is. For 5G, the navigation power is cast directly to Range_Power
                // and the gain value is treated as a GDT index and converted.
                if (deviceGen == 2)//6G
                {
                    transceiverPower = PowerAndGainLookupTable.ConvertHptRangePowerLevelToEnum(powerAndGain.NavigationPower);
                    transceiverGain = powerAndGain.LinearGain;
                }
                else if (deviceGen == 1) //5G
                {
                    transceiverPower = (Range_Power)powerAndGain.NavigationPower;
                    transceiverGain = PowerAndGainLookupTable.ConvertGDTIndexToGain(powerAndGain.LinearGain);
                }
            }
        }

        /// <summary>
        /// Set default transceiver power and gain according to the operating range
        /// </summary>
        /// <param name="dMaxRange">Maximum operating rnage from controller</param>
        public void SetTransceiverPowerAndGainFromOperatingRange(Double dMaxRange)
        {
            // Computes and then stores. With no transceiver, nothing is written: the out values
            // are 0 and High, and both setters do nothing when no transceiver exists.
            Int32 tcvrGain;
            Range_Power tcvrPower;
            GetTransceiverPowerAndGainFromOperatingRange(dMaxRange, out tcvrGain, out tcvrPower);
            SetDefaultTransceiverGain(tcvrGain);
            SetDefaultTransceiverPower(tcvrPower);
        }

        /// <summary>
        /// Get the default transceiver gain from the application settings
        /// Usually this is the first transceiver device and should have already loaded device stattings when this is called
        /// Otherwise this will return default values (FDev 5G = 0, 6G = 14)
        /// </summary>
        /// <returns></returns>
        public int GetDefaultTransceiverGain()
        {
            // Returns -1 when the key is missing, since "-1" is the fallback text. Stored text
            // that does not parse gives 0, because TryParse sets the out value to 0 when it fails.
            // With no transceiver the 6G key is read, because the generation then defaults to e6G.
            int defaultGain = -1;

            if (GetTransceiverDeviceGeneration() == Interface.DeviceGeneration.e6G)
            {
                bool parseResult = Int32.TryParse(Serializer.GetSettingsData("DeviceManager", "DefaultTransceiverGain6G", "-1"), out defaultGain);
            }
            else
            {
                bool parseResult = Int32.TryParse(Serializer.GetSettingsData("DeviceManager", "DefaultTransceiverGain5G", "-1"), out defaultGain);
            }
            return defaultGain;
        }

        /// <summary>
        /// THis will likely be used to determine the difference between a vanilla 6G transceiver and a 6G+ transceiver - as there are actually additional keys in the OS to do this.
        /// </summary>
        /// <returns></returns>
        public DeviceGeneration GetTransceiverDeviceGeneration()
        {
            // Only the first transceiver the provider returns counts. With none, e6G is assumed,
            // which is why the gain and power getters read the 6G keys when no transceiver exists.
            List<ITransceiver> listTransceivers = m_iDeviceProvider.GetDeviceListByType<ITransceiver>();

            //precedent doesnt exist for specific connections to tcvr device for beacon new things - this returns the DeviceGeneration of the first ITransceiver it finds
            DeviceGeneration generation = DeviceGeneration.e6G;

            if (listTransceivers.Count > 0)
            {
                generation = listTransceivers[0].GetCurrentSettings().Is6GTransceiver ? DeviceGeneration.e6G : DeviceGeneration.e5G;
            }

            return generation;
        }
        /// <summary>
        /// Allows the default gain to be set to the application settings - this is useful when creating new beacons to create new transceivers - it allows different default
        /// gains to be set for 5x5G vs 6G transceivers - as well as DEBOSUP vs FDEV modes.
        /// </summary>
        /// <param name="nGain"></param> The gain to apply
        public void SetDefaultTransceiverGain(int nGain)
        {
            // this method of setting is tightly coupled to the availiable Interface.DeviceGeneration setting - but this is codewise
            //rather less error prone than implementing a switch statment that gets the data from hardware features
            List<ITransceiver> listTransceivers = m_iDeviceProvider.GetDeviceListByType<ITransceiver>();

            // Nothing is written when no transceiver exists, even though the getter still reads
            // the 6G key in that case.
            if (listTransceivers.Count > 0)
            {
                int deviceGeneration = listTransceivers[0].GetCurrentSettings().Is6GTransceiver ? 2 : 1;

                if (deviceGeneration == 2)
                {
                    Serializer.SetSettingsData("DeviceManager", "DefaultTransceiverGain6G", nGain.ToString());
                }
                else
                {
                    Serializer.SetSettingsData("DeviceManager", "DefaultTransceiverGain5G", nGain.ToString());
                }
            }
        }
        /// <summary>
        /// Set the default transceiver power according to the Range_Power enum - again this can distinguish between 6G and 5G types.
        /// </summary>
        /// <param name="eRangePower"></param>
        public void SetDefaultTransceiverPower(Range_Power eRangePower)
        {
            // this method of setting is tightly coupled to the availiable Interface.DeviceGeneration setting - but this is codewise
            //rather less error prone than implementing a switch statment that gets the data from hardware features
            List<ITransceiver> listTransceivers = m_iDeviceProvider.GetDeviceListByType<ITransceiver>();

            if (listTransceivers.Count > 0)
            {
                int deviceGeneration = listTransceivers[0].GetCurrentSettings().Is6GTransceiver ? 2 : 1;

                if (deviceGeneration == 2)
                {
                    // The value is stored as the enum's Description text, so
                    // GetDefaultTransceiverPower can turn it back into the enum with
                    // GetEnumFromDescriptionAttribute. The 5G branch uses the same form.
                    Serializer.SetSettingsData("DeviceManager", "DefaultTransceiverPower6G", eRangePower.GetDescriptionAttributeFromEnumValue());
                }
                else
                {
                    Serializer.SetSettingsData("DeviceManager", "DefaultTransceiverPower5G", eRangePower.GetDescriptionAttributeFromEnumValue());
                }
            }
        }

        /// <summary>
        /// Again this distinguishes between 5G/6G transceivers
        /// </summary>
        /// <returns></returns>
        public Range_Power GetDefaultTransceiverPower()
        {
            // The initial "High" is always replaced by the settings read; when the key is missing
            // the fallback is High's Description text. With no transceiver the 6G key is read.
            string rangePower = "High";

            List<ITransceiver> listTransceivers = m_iDeviceProvider.GetDeviceListByType<ITransceiver>();

            Interface.DeviceGeneration deviceGeneration = Interface.DeviceGeneration.e6G;

            if (listTransceivers.Count > 0)
            {
                deviceGeneration = listTransceivers[0].GetCurrentSettings().Is6GTransceiver ? Interface.DeviceGeneration.e6G : Interface.DeviceGeneration.e5G;
            }

            if (deviceGeneration == Interface.DeviceGeneration.e6G)
            {
                rangePower = Serializer.GetSettingsData("DeviceManager", "DefaultTransceiverPower6G", Range_Power.High.GetDescriptionAttributeFromEnumValue());
            }
            else
            {
                rangePower = Serializer.GetSettingsData("DeviceManager", "DefaultTransceiverPower5G", Range_Power.High.GetDescriptionAttributeFromEnumValue());
            }

            // Stored text that matches no Description is handled by
            // GetEnumFromDescriptionAttribute, and its result is cast without further checks.
            return (Range_Power)((EnumSupport.GetEnumFromDescriptionAttribute(typeof(Range_Power), rangePower)));
        }

        /// <summary>
        /// Used to return the possible values for transceiver / beacon power.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Range_Power> GetDefaultTransceiverPowers()
        {
            return null;
        }

        /// <summary>
        /// Used to return the possible values for transceiver gain - at the moment the range is from 0-21.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<int> GetDefaultTransceiverGains()
        {
            // Returns the first transceiver's receive gain list, or an empty list when there is no
            // transceiver.
            List<int> htpGainList = new List<int>();

            List<ITransceiver> listTransceivers = m_iDeviceProvider.GetDeviceListByType<ITransceiver>();

            if (listTransceivers.Count > 0)
            {
                htpGainList = listTransceivers[0].GetReceiveGainList();
            }

            return htpGainList;
        }

        /// <summary>
        /// This will be displayed in the beacon properties table in Hz, however they need to be converted to baud - so we need to use the Description attribute and not the ToString() as
        /// is normal.
        /// </summary>
        /// <returns></returns>
        public Transmit_Telemetry GetDefaultTransceiverTxTelemetry()
        {
            string sTelemSpeed = "200bps";

            // The initial value is overwritten right away. When the key is missing, the fallback
            // is eT200's Description, and the text is parsed back by Description, the same form
            // SetDefaultTransceiverTxTelemetry writes.
            sTelemSpeed = Serializer.GetSettingsData("DeviceManager", "DefaultTransceiverTxTelemetry", Transmit_Telemetry.eT200.GetDescriptionAttributeFromEnumValue());

            return (Transmit_Telemetry)((EnumSupport.GetEnumFromDescriptionAttribute(typeof(Transmit_Telemetry), sTelemSpeed)));
        }

        /// <summary>
        /// This will be displayed in the beacon properties table in Hz, however they need to be converted to baud - so we need to use the Description attribute and not the ToString() as
        /// is normal.
        /// </summary>
        /// <returns></returns>
        public Receive_Telemetry GetDefaultTransceiverRxTelemetry()
        {
            string sTelemSpeed = "200bps";

            // Works like the transmit getter, with eR200's Description as the fallback and its own
            // key.
            sTelemSpeed = Serializer.GetSettingsData("DeviceManager", "DefaultTransceiverRxTelemetry", Receive_Telemetry.eR200.GetDescriptionAttributeFromEnumValue());

            return (Receive_Telemetry)((EnumSupport.GetEnumFromDescriptionAttribute(typeof(Receive_Telemetry), sTelemSpeed)));
        }

        /// <summary>
        /// Increasing this will also increase the length of time required to receive a reply.
        /// </summary>
        /// <returns></returns>
        public Telemetry_Wait GetDefaultTransceiverTelemetryWait()
        {
            string tRecoveryPeriod = "6";

            // The initial "6" is overwritten right away. When the key is missing, the fallback is
            // eTW6's Description, and the text is parsed back by Description.
            tRecoveryPeriod = Serializer.GetSettingsData("DeviceManager", "DefaultTransceiverTelemetryWait", Telemetry_Wait.eTW6.GetDescriptionAttributeFromEnumValue());

            return (Telemetry_Wait)((EnumSupport.GetEnumFromDescriptionAttribute(typeof(Telemetry_Wait), tRecoveryPeriod)));
        }

        /// <summary>
        /// we can use the DescriptionAttribute from the transceiver speed to set it - as TCU gets rectified, this needs to be above the seasim.
        /// </summary>
        /// <param name="tcvrTxTelemetrySpeed"></param>
        public void SetDefaultTransceiverTxTelemetry(Transmit_Telemetry tcvrTxTelemetrySpeed)
        {
            // Writes the Description text, which is the form GetDefaultTransceiverTxTelemetry
            // parses back.
            Serializer.SetSettingsData("DeviceManager", "DefaultTransceiverTxTelemetry", tcvrTxTelemetrySpeed.GetDescriptionAttributeFromEnumValue());
        }

        /// <summary>
        /// we can use the DescriptionAttribute from the transceiver speed to set it - as TCU gets rectified, this needs to be above the seasim.
        /// </summary>
        /// <param name="tcvrRxTelemetrySpeed"></param>
        public void SetDefaultTransceiverRxTelemetry(Receive_Telemetry tcvrRxTelemetrySpeed)
        {
            // Writes the Description text, which is the form GetDefaultTransceiverRxTelemetry
            // parses back.
            Serializer.SetSettingsData("DeviceManager", "DefaultTransceiverRxTelemetry", tcvrRxTelemetrySpeed.GetDescriptionAttributeFromEnumValue());
        }

        /// <summary>
        /// we can use the DescriptionAttribute from the transceiver recovery period to set it - as TCU gets rectified, this needs to be above the seasim.
        /// </summary>
        /// <param name="telemetryWait"></param>
        public void SetDefaultTransceiverTelemetryWait(Telemetry_Wait telemetryWait)
        {
            // Writes the Description text, which is the form GetDefaultTransceiverTelemetryWait
            // parses back.
            Serializer.SetSettingsData("DeviceManager", "DefaultTransceiverTelemetryWait", telemetryWait.GetDescriptionAttributeFromEnumValue());
        }

        /// <summary>
        /// Gets the valid turn around time and reply channel(s) for the beacon given an interrogate channel + address.
        /// </summary>
        /// <param name="beaconType"></param>
        /// <param name="nAddress"></param>
        /// <param name="sInterrogate"></param>
        /// <returns></returns>
        public ValidBeaconConfiguration GetValidBeaconConfiguration(Type beaconType, Int32 nAddress, String sInterrogate)
        {
            // A throwaway device is created only to read a type's channel sets and available
            // addresses. The method returns null when the device cannot be created or has no
            // BeaconProperties.
            DeviceUID deviceUID = this.m_iDeviceProvider.CreateDevice(typeof(BeaconDeviceUID), "Temp Beacon", false);
            ValidBeaconConfiguration validBeaconConfiguration = null;

            if (deviceUID != null)
            {
                IDevice iDeviceTemp = this.m_iDeviceProvider.GetDevice(deviceUID);

                if (iDeviceTemp != null)
                {
                    // The type is applied by name after creation, so the properties copies read
                    // below belong to beaconType.
                    iDeviceTemp.SetDeviceTypeFromString(beaconType.ToString());

                    if (iDeviceTemp.GetPropertiesCopy() != null)
                    {
                        BeaconProperties beaconProperties = iDeviceTemp.GetPropertiesCopy() as BeaconProperties;

                        if (beaconProperties != null)
                        {
                            // Uses the same candidate lookup CreateBeacon uses, and the address
                            // array is copied into a new list for the result.
                            List<ChannelInformation> channelInfo = beaconProperties.GetChannelInfoForAddress(nAddress, false);

                            Beacon_Address[] availAddresses = beaconProperties.AvailableAddresses;

                            validBeaconConfiguration = new ValidBeaconConfiguration(channelInfo, new List<Beacon_Address>(availAddresses));
                        }
                    }
                }
                // Removed whether or not a configuration was built, so a normal return leaves no
                // temporary beacon registered with the provider.
                this.m_iDeviceProvider.RemoveDevice(deviceUID, false, false);
            }
            return validBeaconConfiguration;
        }
        #endregion
    }
}
