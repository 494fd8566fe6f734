/*
 * Holds the data used to pick and set up beacons: per-address settings, a setup request with the
 * selected and already used addresses, and validators that check operator text against allowed
 * addresses, channels and turn-around times. The static checks on DM_BeaconSetupInformation use
 * fixed ranges to map a device type and numeric address to a validity flag and a signal type.
 * ValidBeaconConfiguration checks strings against the channel and address lists it is given and
 * returns false with an operator message in sError. ConfigurationResult gathers the outcome of an
 * operation by adding flags and appending reason text instead of replacing them.
 */
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixmebex.DeviceManager.Interface
{
    /// <summary>
    /// Information required for beacon address selection
    /// </summary>
    public class DM_BeaconAddressInfo
    {
        private string m_sAddress = string.Empty;
        private string m_sInterrogateChannel = string.Empty;
        private string m_sReplyChannel = string.Empty;
        private SignalType m_eSignalType;
        private DM_BeaconStatus m_eStatus;
        private BeaconInterface.CompattDataReplyType m_ePulsePositonDataMode = BeaconInterface.CompattDataReplyType.HighDataRate;
        private UID.BeaconDeviceUID m_BeaconDeviceUID;
        private Frequency_Band m_FrequencyBand = Frequency_Band.FrequencyInfo_53_7KHz;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="sAddress">string address e.g. "110"</param>
        /// <param name="eSignalType">signal type for the device</param>
        /// <param name="sInterrogateChannel">string interrogate channel eg. "UK2-6B"</param>
        /// <param name="sReplyChannel">string reply channel e.g. "25"</param>
        /// <param name="st">current status of the device (i.e. unused, used, being added...)</param>
        /// <param name="dataType">data type e.g. high data rate or low</param>
        /// <param name="band">frequency band of the device e.g. 25KHz or 53KHz</param>
        public DM_BeaconAddressInfo(string sAddress, SignalType eSignalType, Frequency_Band band ,string sInterrogateChannel = "", string sReplyChannel = "", DM_BeaconStatus st = DM_BeaconStatus.Unused, BeaconInterface.CompattDataReplyType dataType = BeaconInterface.CompattDataReplyType.HighDataRate)
        {
            // Interrogate and reply channels default to empty strings, status to Unused and pulse
            // position mode to HighDataRate. UID, ResponderMode and ResponderPort are not set here
            // and keep their default values until assigned.
            m_sAddress = sAddress;
            m_sInterrogateChannel = sInterrogateChannel;
            m_sReplyChannel = sReplyChannel;
            m_eSignalType = eSignalType;
            m_eStatus = st;
            m_ePulsePositonDataMode = dataType;
            m_FrequencyBand = band;
        }

        /// <summary>
        /// When true this address is to be assigned to a beacon operating in responder mode
        /// </summary>
        public bool ResponderMode { get; set; }
        /// <summary>
        /// For responder mode beacon address (acoustic A or B input)
        /// </summary>
        public string ResponderPort { get; set; }

        /// <summary>
        /// property address e.g "110"
        /// </summary>
        public string Address
        {
            get
            {
                // The address is stored as text and is never parsed in this class; numeric checks
                // happen in the validators, which parse it.
                return m_sAddress;
            }
            set
            {
                m_sAddress = value;
            }
        }
        
        /// <summary>
        /// property for the interrogate channel e.g. "UK1-10B" or "8"
        /// </summary>
        public string InterrogateChannel
        {
            get
            {
                return m_sInterrogateChannel;
            }
            set
            {
                m_sInterrogateChannel = value;
            }
        }

        /// <summary>
        /// property for the reply channel e.g. "5" or "118"
        /// </summary>
        public string ReplyChannel
        {
            get
            {
                return m_sReplyChannel;
            }
            set
            {
                m_sReplyChannel = value;
            }
        }

        /// <summary>
        /// property for the device signal type
        /// </summary>
        public SignalType SignalType
        {
            get
            {
                return m_eSignalType;
            }
            set
            {
                m_eSignalType = value;
            }
        }

        /// <summary>
        /// State of the device...e.g. "Unused","Being Added",...
        /// </summary>
        public DM_BeaconStatus State
        {
            get
            {
                return m_eStatus;
            }
            set
            {
                m_eStatus = value;
            }
        }

        /// <summary>
        /// allows selection of the pulse position reply type
        /// </summary>
        public Ixmebex.DeviceManager.BeaconInterface.CompattDataReplyType PulsePositionType
        {
            get
            {
                return m_ePulsePositonDataMode;
            }
            set
            {
                m_ePulsePositonDataMode = value;
            }
        }

        /// <summary>
        /// uid of the device
        /// </summary>
        public UID.BeaconDeviceUID UID
        {
            // The constructor does not set UID; it keeps its default until assigned.
            get { return m_BeaconDeviceUID; }
            set { m_BeaconDeviceUID = value; }
        }

        /// <summary>
        /// property for the selected frequency band
        /// </summary>
        public Frequency_Band FrequencyBand
        {
            get
            {
                return m_FrequencyBand;
            }
            set
            {
                m_FrequencyBand = value;
            }
        }
    }

    /// <summary>
    /// Information required for beacon setup.
    /// </summary>
    public class DM_BeaconSetupInformation
    {
        private Type m_BeaconType;
        private DM_BeaconScenario m_eOperatingScenario;
        private bool m_bIsAttachedToVehicle;
        /// <summary>
        /// The default operating range of 2000 metres applies when neither the setter nor the copy
        /// constructor supplies another value.
        /// </summary>
        private double m_dOperatingRange = 2000;
        private UID.ReferenceFrameUID m_VehicleUID;
        private UID.DeviceUID m_TransceiverUID;
        private string m_sBeaconTypeName = string.Empty;
        private int m_nBeaconTypeId = -1;
        private BeaconInterface.TransducerType m_TransducerType = BeaconInterface.TransducerType.Omni;
        /// <summary>
        /// Both lists start empty instead of null, so callers can add to them straight away. The
        /// setters can replace them with any list, including null, and a null list makes AddRange
        /// in the copy constructor throw ArgumentNullException.
        /// </summary>
        private List<DM_BeaconAddressInfo> m_SelectedBeaconAddresses = new List<DM_BeaconAddressInfo>();
        private List<DM_BeaconAddressInfo> m_AddressesInUseList = new List<DM_BeaconAddressInfo>();
        private string m_BeaconNamePrefix = "";
        //default value shoud be Clear Config and Get Configuration
        private CommandMode m_eCommandMode = CommandMode.DeviceManagerClearConfigurationandGetConfiguration;

        /// <summary>
        /// Constructor
        /// </summary>
        public DM_BeaconSetupInformation()
        {
            ForcedInterrogateChannel = null;
        }
        /// <summary>
        /// Copy Constructor
        /// 
        /// </summary>
        /// <param name="beaconSetupInformation"></param>
        public DM_BeaconSetupInformation(DM_BeaconSetupInformation beaconSetupInformation)
        {
            // A null source leaves every field at its initialiser default, which gives the same
            // state as the parameterless constructor.
            if (beaconSetupInformation != null)
            {
                // AddRange builds new lists, so adding or removing addresses on the copy does not
                // affect the source. The DM_BeaconAddressInfo objects themselves are shared, so an
                // edit to an element's properties is seen through both.
                m_AddressesInUseList.AddRange(beaconSetupInformation.AlreadyUsedAddresses);
                m_SelectedBeaconAddresses.AddRange(beaconSetupInformation.SelectedBeaconAddresses);
                m_dOperatingRange = beaconSetupInformation.OperatingRange;
                m_BeaconType = beaconSetupInformation.BeaconType;
                m_sBeaconTypeName = beaconSetupInformation.BeaconTypeName;
                m_nBeaconTypeId = beaconSetupInformation.BeaconTypeId;
                m_TransducerType = beaconSetupInformation.TransducerType;
                m_eOperatingScenario = beaconSetupInformation.OperatingScenario;
                m_bIsAttachedToVehicle = beaconSetupInformation.IsAttachedToVehicle;
                m_VehicleUID = beaconSetupInformation.VehicleUID;
                m_BeaconNamePrefix = beaconSetupInformation.BeaconNamePrefix;
                m_TransceiverUID = beaconSetupInformation.TransceiverUID;
                ForcedInterrogateChannel = beaconSetupInformation.ForcedInterrogateChannel;
                // The copy takes the source's command mode, not the field default, so a copy keeps
                // any WhatToGetAfterBeaconCreation the source had set.
                m_eCommandMode = beaconSetupInformation.WhatToGetAfterBeaconCreation;
            }
        }

        /// <summary>
        /// List of addresses already in use by SST TBL
        /// </summary>
        public List<DM_BeaconAddressInfo> AlreadyUsedAddresses
        {
            get
            {
                return m_AddressesInUseList;
            }
            set
            {
                m_AddressesInUseList = value;
            }
        }

        /// <summary>
        /// List of address that have been selected as part of this operation.
        /// </summary>
        public List<DM_BeaconAddressInfo> SelectedBeaconAddresses
        {
            get
            {
                return m_SelectedBeaconAddresses;
            }
            set
            {
                m_SelectedBeaconAddresses = value;
            }
        }

        /// <summary>
        /// Operating range of the device in units of metres.
        /// </summary>
        public double OperatingRange
        {
            get
            {
                return m_dOperatingRange;
            }
            set
            {
                m_dOperatingRange = value;
            }
        }

        /// <summary>
        /// beacon device type
        /// </summary>
        public Type BeaconType
        {
            get
            {
                return m_BeaconType;
            }
            set
            {
                m_BeaconType = value;
            }
        }

        /// <summary>
        /// user friendly/display name for the beacon type
        /// </summary>
        public string BeaconTypeName
        {
            get
            {
                return m_sBeaconTypeName;
            }
            set
            {
                m_sBeaconTypeName = value;
            }
        }

        /// <summary>
        /// beacon type ID. This value will be -1 unless specifically set
        /// </summary>
        public int BeaconTypeId
        {
            get
            {
                return m_nBeaconTypeId;
            }
            set
            {
                m_nBeaconTypeId = value;
            }
        }

        /// <summary>
        /// Transducer base mount type (muzzle velocity compesation for melt unit)
        /// </summary>
        public BeaconInterface.TransducerType TransducerType
        {
            get
            {
                return m_TransducerType;
            }
            set
            {
                m_TransducerType = value;
            }
        }

        /// <summary>
        /// Consumer of the data.
        /// </summary>
        public DM_BeaconScenario OperatingScenario
        {
            get
            {
                return m_eOperatingScenario;
            }
            set
            {
                m_eOperatingScenario = value;
            }
        }

        /// <summary>
        /// Is the beacon to be attached to a vehicle (as opposed to on the seabed).
        /// </summary>
        public bool IsAttachedToVehicle
        {
            get
            {
                return m_bIsAttachedToVehicle;
            }
            set
            {
                m_bIsAttachedToVehicle = value;
            }
        }

        /// <summary>
        /// UID of the vehicle the beacon resides on.
        /// </summary>
        public UID.ReferenceFrameUID VehicleUID
        {
            get
            {
                return m_VehicleUID;
            }
            set
            {
                m_VehicleUID = value;
            }
        }

        /// <summary>
        /// name prefix for this beacon, e.g. SAFIRE, the beacon name will be BeaconNamePrefix + Address e.g. SAFIRE100
        /// </summary>
        public string BeaconNamePrefix
        {
            get
            {
                return m_BeaconNamePrefix;
            }
            set
            {
                m_BeaconNamePrefix = value;
            }
        }

        /// <summary>
        /// UID for the transceiver that the beacon is associated with. For example which MM500 is attached to the OBC for F700
        /// </summary>
        public UID.DeviceUID TransceiverUID
        {
            get { return m_TransceiverUID; }
            set { m_TransceiverUID = value; }
        }

        /// <summary>
        /// this value specifies the transceiver channel that will be used to communicate with the newly created device
        /// this value will be null if not set.
        /// </summary>
        public IChannel ForcedInterrogateChannel { get; set; }

        /// <summary>
        /// specifies what device manager should do when a beacon is added.
        /// this only applies to NEW (i.e. fresh) beacons, in other words when "added already" = false;
        /// if the beacon has been previously added then after this operation takes place the beacon WILL be added to the list in the wait
        /// connection state waiting for a power cycle
        /// </summary>
        public CommandMode WhatToGetAfterBeaconCreation
        {
            get { return m_eCommandMode; }
            set { m_eCommandMode = value; }
        }

        /// <summary>
        /// function to validate if beacon address is valid between accepted ranges
        /// </summary>
        /// <param name="deviceType">beacon type</param>
        /// <param name="nAddress">address to validate</param>
        /// <returns></returns>
        public static bool IsAddressValid(Type deviceType, int nAddress)
        {
            // The first branch whose type test matches decides the result, so the order of the
            // tests matters for any type that could match more than one. All ranges are inclusive,
            // and a type that no branch names gives false. For example, a Compatt6 address of 1600
            // lies between 1501 and 1701 and is rejected; for RT_6_6000, 1700 is rejected and 1701
            // accepted. deviceType must not be null: a null fails the SST6 test and then throws at
            // IsSubclassOf.
            var IsValidAdress = false;
            if (deviceType == typeof(SST6))
            {
                IsValidAdress = nAddress >= 10001 &&
                            nAddress <= 11595;
            }
            else if (deviceType.IsSubclassOf(typeof(Compatt6)) || deviceType == typeof(Compatt6) || deviceType == typeof(WSM6) || deviceType == typeof(RT_6) || deviceType.IsSubclassOf(typeof(Bellerophon_base)))
            {
                // Compatt6 and its subclasses, WSM6, RT_6 and subclasses of Bellerophon_base (but
                // not Bellerophon_base itself) accept three separate bands. These bands must stay
                // identical to those in GetSignalTypeFromAddress, which names the signal type for
                // each band.
                IsValidAdress = (nAddress >= 101 &&
                    nAddress <= 1501) ||
                    (nAddress >= 1701 &&
                    nAddress <= 3114) ||
                    (nAddress >= 5001 &&
                    nAddress <= 6314);
            }
            else if (deviceType == typeof(RT_6_6000))
            {
                // RT_6_6000 accepts only the middle band, which GetSignalTypeFromAddress maps to
                // AdvancedCompatt6.
                IsValidAdress = nAddress >= 1701 &&
                    nAddress <= 3114;
            }
            else if (deviceType.IsSubclassOf(typeof(DPT)) || deviceType == typeof(DPT))
            {
                // DPT and its subclasses accept only the lowest band.
                IsValidAdress = nAddress >= 101 &&
                 nAddress <= 1501;
            }
            else if (deviceType == typeof(SST))
            {
                IsValidAdress = nAddress >= 1 &&
                    nAddress <= 410;
            }
            else if (deviceType == typeof(OBC) || deviceType == typeof(LRT))
            {
                // OBC and LRT share the range 1 to 401, which ends below the SST upper bound of
                // 410.
                IsValidAdress = nAddress >= 1 &&
                    nAddress <= 401;
            }
            return IsValidAdress;
        }

        /// <summary>
        /// function to get the address given an address and device type
        /// </summary>
        /// <param name="deviceType">beacon type</param>
        /// <param name="nAddress">address to validate</param>
        /// <returns></returns>
        public static SignalType GetSignalTypeFromAddress(Type deviceType, int nAddress)
        {
            // Starts as Unknowm and keeps that value when the type is not named or the address
            // falls outside every band. A result other than Unknowm is therefore returned exactly
            // when IsAddressValid returns true for the same arguments. Example: a Compatt6
            // subclass with address 2000 lies in 1701 to 3114 and gives AdvancedCompatt6, while
            // 5100 gives blueComm. As in IsAddressValid, a null deviceType throws at IsSubclassOf.
            var eSignalType = SignalType.None;
            if (deviceType == typeof(SST6))
            {
                if (nAddress >= 10001 &&
                            nAddress <= 11595)
                {
                    eSignalType = SignalType.Nodal;
                }
            }
            else if (deviceType.IsSubclassOf(typeof(Compatt6)) || deviceType == typeof(Compatt6) || deviceType == typeof(WSM6)
                || deviceType == typeof(RT_6) || deviceType.IsSubclassOf(typeof(Bellerophon_base)))
            {
                if (nAddress >= 101 && nAddress <= 1501)
                {
                    eSignalType = SignalType.Wideband1;
                }
                else if (nAddress >= 1701 && nAddress <= 3114)
                {
                    eSignalType = SignalType.Wideband2;
                }
                else if (nAddress >= 5001 && nAddress <= 6314)
                {
                    eSignalType = SignalType.Wideband2Plus;
                }
            }
            else if (deviceType == typeof(RT_6_6000))
            {
                // RT_6_6000 can only give AdvancedCompatt6; a lower-band address such as 500 stays
                // Unknowm.
                if (nAddress >= 1701 && nAddress <= 3114)
                {
                    eSignalType = SignalType.Wideband2;
                }
            }
            else if (deviceType.IsSubclassOf(typeof(DPT)) || deviceType == typeof(DPT))
            {
                if (nAddress >= 101 && nAddress <= 1501)
                {
                    eSignalType = SignalType.Wideband1;
                }
            }
            else if (deviceType == typeof(SST))
            {
                if (nAddress >= 1 && nAddress <= 410)
                {
                    eSignalType = SignalType.SST;
                }
            }
            else if (deviceType == typeof(OBC) || deviceType == typeof(LRT))
            {
                if (nAddress >= 1 && nAddress <= 401)
                {
                    eSignalType = SignalType.VLCT;
                }
            }
            return eSignalType;
        }
    };

    /// <summary>
    /// Class for the combination of data a beacon needs to communicate with a trasponder 
    /// By this we mean cada channel,address, reply channels and turn around time.
    /// </summary>
    public class ValidBeaconConfiguration
    {
        /// <summary>
        /// Both lists are created here and filled by copying the constructor arguments, so later
        /// changes to the caller's lists are not seen; the elements themselves are shared.
        /// </summary>
        private readonly List<BeaconInterface.ChannelInformation> m_channelInformation = new List<BeaconInterface.ChannelInformation>();
        private readonly List<BeaconInterface.Beacon_Address> m_validAddressRange = new List<BeaconInterface.Beacon_Address>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="channelInformation"></param>
        /// <param name="validAddressRange"></param>
        public ValidBeaconConfiguration(List<BeaconInterface.ChannelInformation> channelInformation, List<BeaconInterface.Beacon_Address> validAddressRange)
        {
            // A null argument makes AddRange throw ArgumentNullException, so both lists must be
            // supplied.
            m_channelInformation.AddRange(channelInformation);
            m_validAddressRange.AddRange(validAddressRange);
        }

        /// <summary>
        /// Determines if an address is valid for the given set of channel information
        /// </summary>
        /// <param name="sAddress"></param>
        /// <param name="sInterrogate"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool IsAddressValid(string sAddress, string sInterrogate, out string sError)
        {
            // sAddress is parsed once as a decimal number; text that is not a number is invalid.
            // The address is valid only if some entry of the address list has exactly that Value.
            sError = string.Empty;
            var isValid = true;

            if (m_validAddressRange == null)
            {
                return isValid;
            }
            int nAddress;
            if (!int.TryParse(sAddress, out nAddress) || !m_validAddressRange.Exists((BeaconInterface.Beacon_Address a) => a.Value == nAddress))
            {
                // The message quotes the first and last list entries as the bounds. For example,
                // if those entries are 101 and 1501, address 99 gives "Address 99 is in use or
                // invalid acceptable values are between 101 and 1501". The list needs at least one
                // entry here, because indexing an empty list throws.
                sError = string.Format("Address {0} is in use or invalid acceptable values are between {1} and {2}\r\n", sAddress, m_validAddressRange[0].Value, m_validAddressRange[m_validAddressRange.Count - 1].Value);
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Determines if an interrogate channel is valid for the range of channel information passed into the constructor
        /// </summary>
        /// <param name="sInterrogateChannel"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool IsInterrogateChannelValid(string sInterrogateChannel, out string sError)
        {
            sError = string.Empty;

            if (m_channelInformation == null)
            {
                return false;
            }

            var isValid = true;

            // A channel matches when its ToString text equals sInterrogateChannel exactly, so case
            // and spacing must match the channel's display text.
            if (!m_channelInformation.Exists((channel) => channel.ToString() == sInterrogateChannel))
            {
                // The NAV, Telemetry and IIS channels are left out for the error text only, so the
                // quoted range runs from the first to the last ordinary channel. The first IIS
                // channel, if any, is appended as a further choice. At least one ordinary channel
                // must exist for resultingList[0].
                var resultingList = m_channelInformation.Where((channel) => !channel.ToString().Contains("NAV") && !channel.ToString().Contains("Telemetry") && !channel.ToString().Contains("IIS")).ToList();

                var IISChannels = m_channelInformation.Where((channel) => channel.ToString().Contains("IIS")).ToList();

                sError = string.Format("Interrogate {0} is invalid acceptable values are {1} to {2}",
                    sInterrogateChannel,
                    resultingList[0],
                    resultingList[resultingList.Count - 1]);

                if (IISChannels.Count > 0)
                {
                    sError += string.Format(" or {0}", IISChannels[0]);
                }
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Determines if a reply channel is valid given the range of Channel information passed into the constructor
        /// </summary>
        /// <param name="sAddress"></param>
        /// <param name="sInterrogateChannel"></param>
        /// <param name="sReplyChannel"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool IsReplyChannelValid(string sAddress, string sInterrogateChannel, string sReplyChannel, out string sError)
        {
            sError = string.Empty;
            if (m_channelInformation == null)
            {
                return false;
            }

            var isValid = true;
            // Finds the channel information whose text matches the interrogate channel. If none
            // matches, the reply cannot be judged and the method returns false with its own
            // message.
            var channelInformation = m_channelInformation.Find((i) => i.ToString() == sInterrogateChannel);

            if (channelInformation != null)
            {
                // sAddress must be numeric text; int.Parse throws on anything else.
                var address = int.Parse(sAddress);
                // The reply text is looked up in the FrequencyChart channel list, not in this
                // object's lists, so a reply unknown to that chart takes the not-found branch
                // below.
                var replyChannel = Acoustics.FrequencyChart.ChannelList.Find((c) =>
                       c.ToString() == sReplyChannel);
                // The kind of interrogation comes from the matched entry's
                // InterrogateChannel.ChannelType. A channel that is neither wideband individual
                // nor wideband common falls to the plain list check.
                bool isIndividualInterrogation = channelInformation.InterrogateChannel.ChannelType == typeof(Acoustics.WidebandIndividualInterrogateChannel);
                bool isCommonInterrogation = channelInformation.InterrogateChannel.ChannelType == typeof(Acoustics.WidebandCommonInterrogateChannel);

                if (replyChannel != null)
                {
                    int channelIDOfReplyChannel = replyChannel.ChannelID;
                    // Both values are divided by 100 to compare their leading digits. Example:
                    // address 1205 gives addressDigits 12, and a reply channel with ChannelID 1200
                    // gives interrogateDigits 12.
                    int addressDigits = address / 100;
                    int interrogateDigits = channelIDOfReplyChannel / 100;

                    if (isIndividualInterrogation)
                    {

                        // With an individual interrogation channel the reply ChannelID must be a
                        // whole hundred with the same leading digits as the address. For address
                        // 1205, ChannelID 1200 passes, 1205 fails the modulo test and 1300 fails
                        // the digit test.
                        if (channelIDOfReplyChannel % 100 != 0 || addressDigits != interrogateDigits)
                        {
                            sError = string.Format("{0} is invalid when using individual interrogation channel. Acceptable value is : {1}\r\n", sReplyChannel, channelInformation.ReplyChannels[0]);
                            isValid = false;
                        }
                    }
                    else if (isCommonInterrogation)
                    {
                        // With common interrogation the ChannelID must lie among the 14 values
                        // starting at interrogateDigits*100+1, e.g. 1201 to 1214 for ChannelID
                        // 1205, and must also equal the address. So address 1205 accepts only
                        // reply ChannelID 1205, and a ChannelID ending in 00 or above 14 is always
                        // refused. Both failures give the same message.
                        bool isValidReplyChannel = Enumerable.Range(interrogateDigits * 100 + 1, 14).Contains(channelIDOfReplyChannel);

                        if (!isValidReplyChannel)
                        {
                            sError = string.Format("{0} is invalid when using common interrogation. Acceptable values are {1}\r\n", sReplyChannel, address);
                            isValid = false;
                        }
                        else if (channelIDOfReplyChannel != int.Parse(sAddress))
                        {
                            sError = string.Format("{0} is invalid when using common interrogation. Acceptable values are {1}\r\n", sReplyChannel, address);
                            isValid = false;
                        }
                    }
                    else if (!channelInformation.ReplyChannels.ToList().Exists((c) => c.ToString() == sReplyChannel))
                    {
                        sError = string.Format(
                            "{0} is invalid. Acceptable values are {1} - {2}\r\n",
                            sReplyChannel,
                            channelInformation.ReplyChannels[0],
                            channelInformation.ReplyChannels[channelInformation.ReplyChannels.Length - 1]
                            );

                        isValid = false;
                    }
                }
                else
                {
                    // When the frequency chart does not contain the reply text at all, the message
                    // depends on the interrogation type. Common and individual quote the matched
                    // entry's first reply channel; other types quote the matched entry's reply
                    // range.
                    if (isCommonInterrogation)
                    {
                        sError =
                            string.Format(
                                "{0} is invalid acceptable value is {1}\r\n",
                                sReplyChannel,
                                 channelInformation.ReplyChannels[0]);
                    }
                    else if (isIndividualInterrogation)
                    {
                        sError = string.Format("Reply {0} is invalid acceptable value is {1}\r\n", sReplyChannel, channelInformation.ReplyChannels[0]);
                    }
                    else
                    {
                        sError = string.Format(
                            "Reply {0} is invalid acceptable values are {1} to {2}\r\n",
                            sReplyChannel,
                            channelInformation.ReplyChannels[0],
                            channelInformation.ReplyChannels[channelInformation.ReplyChannels.Length - 1]);
                    }
                    isValid = false;
                }
            }
            else
            {
                // Reached when no channel information matches the interrogate text, whatever the
                // reply channel is.
                sError = string.Format("Reply channel could not be determined due to invalid interrogate channel");
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Determines if a turn around time is valid for the range of channel information passed into the constructor
        /// </summary>
        /// <param name="sInterrogateChannel"></param>
        /// <param name="sTurnAroundTime"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool IsTurnAroundTimeValid(string sInterrogateChannel, string sTurnAroundTime, out string sError)
        {
            sError = string.Empty;

            if (m_channelInformation == null)
            {
                return false;
            }

            // An empty or null turn-around time counts as valid and is accepted before the
            // interrogate channel is looked up.
            if (string.IsNullOrEmpty(sTurnAroundTime))
            {
                return true;
            }

            // isValid starts false and only the final branch sets it true, so every error path
            // returns false.
            var isValid = false;
            var channelInformation = m_channelInformation.Find((i) => i.ToString() == sInterrogateChannel);

            if (channelInformation != null)
            {
                // Each allowed time is formatted with the invariant culture and compared as text,
                // so the input must equal that formatted text exactly.
                if (channelInformation.TurnAroundTimes.All((t) => t.ToString(System.Globalization.CultureInfo.InvariantCulture) != sTurnAroundTime))
                {
                    sError = string.Format("Turn Around Time {0} is invalid acceptable values are : {1}\r\n", 
                        sTurnAroundTime,
                        channelInformation.TurnAroundTimes.Aggregate(string.Empty, 
                        (current, tat) => current + (tat.ToString() + " ")));
                }
                else if (channelInformation.InterrogateChannel.ChannelType == typeof(Acoustics.WidebandIndividualInterrogateChannel) && double.Parse(sTurnAroundTime) != 320)
                {
                    // Reached only when the text is an allowed time but the channel uses
                    // individual interrogation and the value is not 320.
                    sError = string.Format("Turn Around Time [{0}] is invalid when using an individual interrogate channel, acceptable value is 320.0", sTurnAroundTime);
                }
                else
                {
                    isValid = true;
                }
            }
            else
            {
                // An unmatched interrogate channel is reported here, after the empty-time
                // shortcut, so an empty time passes even with an invalid channel.
                sError = string.Format("Turn around time could not be determined due to invalid interrogate channel");
            }

            return isValid;
        }
    }

    /// <summary>
    /// Contains the result of a device operation 
    /// </summary>
    public class ConfigurationResult
    {
        /// <summary>
        /// empty constructor
        /// </summary>
        public ConfigurationResult()
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="eResult">result flags</param>
        /// <param name="sReason">reason for the result</param>
        public ConfigurationResult(Result eResult, String sReason)
        {
            m_eResult = eResult;
            m_sReason = sReason;
        }

        /// <summary>
        /// copy constructor
        /// </summary>
        /// <param name="result">copy from this object</param>
        public ConfigurationResult(ConfigurationResult result)
        {
            // The source must not be null, and neither may its reason, because string.Copy throws
            // ArgumentNullException on null.
            m_eResult = result.m_eResult;
            m_sReason = string.Copy(result.m_sReason);
        }

        /// <summary>
        /// read/write property to set/get the flags that represent this result
        /// </summary>
        public Result Result
        {
            get { return m_eResult; }
            // Assigning ORs the value into the existing flags, so setting Result can only add
            // flags and cannot clear one already set. Example: if Result holds A, assigning B
            // leaves A | B.
            set { m_eResult |= value; }
        }

        /// <summary>
        /// read/write property to set/get the error string that represents this result
        /// </summary>
        public String Reason
        {
            get { return m_sReason; }
            // Assigning appends to the existing text instead of replacing it, so Reason = "a"
            // followed by Reason = "b" leaves "ab"; any separator must be part of the text
            // assigned.
            set { m_sReason += value; }
        }

        private Result m_eResult;
        /// <summary>
        /// Starts empty, so Reason is not null unless a null reason is passed to the two-argument
        /// constructor.
        /// </summary>
        private String m_sReason = string.Empty;
    };
}
