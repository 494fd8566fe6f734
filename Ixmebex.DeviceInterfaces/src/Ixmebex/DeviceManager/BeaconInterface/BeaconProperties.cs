/*
 * Holds one beacon's settings and reported state, and records each change by passing a
 * BeaconPropertyModified flag to SetModifiedProperties from nearly every setter. Many settings are
 * stored either on this object or, in multi-user NAV operation, on the VirtualBeaconCollection
 * entry chosen by GetConnectionIndex, so the same property can read and write different storage
 * depending on global settings. The copy constructor takes a snapshot of the fields together with
 * the modified flags. Update merges from another instance only the properties whose flags are
 * raised, going through the setters so this instance raises the same flags and runs their side
 * effects. SetDefaultPowerAndGain fills power and gain settings from lookup tables for
 * OperatingRangeMetres, and static helpers read telemetry speed defaults from the shared
 * application settings.
 */
using System;
using Ixmebex.UID;
using Ixmebex.Acoustics;
using Ixmebex.Helpers;
using System.Xml.Serialization;
using System.Collections.Generic;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.Observations;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.ApplicationSettings;
using System.Diagnostics;
using Ixmebex.DeviceInterfaces;

namespace Ixmebex.DeviceManager.BeaconInterface
{
    /// <summary>
    /// Base class for all beacon properties
    /// </summary>
    [Serializable]
    public class BeaconProperties : DeviceProperties, IExtendedDiagnostics, IDiagnostics, IModemProperties
    {
	    /// <summary>
	    ///  Type of addressing 
	    /// </summary>
	    private AddressingType m_addressingType;

	    /// <summary>
	    /// True if the beacon uses a large SMS payload
	    /// </summary>
	    private bool m_bLargeSMSPayload;

        /// <summary>
        /// Beacon Response latency
        /// </summary>
        private double m_nResponderLatency;

        /// <summary>
        /// Most recent temperature obs
        /// </summary>
        private ITemperatureObs m_MostRecentTemperatureObs;

        /// <summary>
        /// Most recent sound speed obs
        /// </summary>
        private ISoundSpeedObs m_MostRecentSoundSpeedObs;

        /// <summary>
        /// The most recent piece of sensor data received from a beacon
        /// </summary>
        private IDepthObs m_MostRecentDepthSensorReading;

        /// <summary>
        /// The most recent piece of pitch roll sensor data received from a beacon
        /// </summary>
        private IPitchRollHeadingObs m_MostRecentPitchRollHeading;

        /// <summary>
        /// True if the beacon report low battery voltage
        /// </summary>
        private bool m_bBatteryLow;

        /// <summary>
        /// True if the beacon is in discovery mode
        /// </summary>
        private bool m_bDiscoveryMode;

        /// <summary>
        /// The UID of the transceiver the beacon is actually transmitting to
        /// </summary>
        private DeviceUID m_nTelemetryTransceiver;

        /// <summary>
        /// The UID identifying the beacon type
        /// </summary>
        private int m_nBeaconType = -1;

        /// <summary>
        /// The percentage of beacon battery remaining
        /// </summary>
        private double m_dBatteryRemaining;

        /// <summary>
        /// True if the beacon is in release mode
        /// </summary>
        private bool m_bEmergencyRelease;

        /// <summary>
        /// Told the beacon to broadcast a response to every received interrogation
        /// </summary>
        private bool m_bResponderTrigger;

        /// <summary>
        /// When in responder mode, how long the beacon will wait before responding to the initial triggering interrogation
        /// </summary>
        private double m_nTurnAroundTime;

        /// <summary>
        /// True if the beacon does not have responder functionality
        /// </summary>
        private bool m_HasNoResponderFunctionality;

        /// <summary>
        /// True if updates are being sent from beacon
        /// </summary>
        private bool m_bSensorUpdatesOn;

        /// <summary>
        /// true if high res pitch roll heading values will be transmitted
        /// </summary>
        private bool m_GyroHRPEnabled;

        /// <summary>
        /// true if high res depth values will be transmitted
        /// </summary>
        private bool m_GyroDepthEnabled;

        /// <summary>
        /// true if high res sound speed values will be transmitted
        /// </summary>
        private bool m_GyroSoundSpeedEnabled;

        /// <summary>
        /// Tilt flag set status
        /// </summary>
        private bool m_bTiltFlagSet;

        /// <summary>
        /// Activity time of the beacon
        /// </summary>
        private int m_nActivityTIme;

        /// <summary>
        /// Override CW tilt flag for lithium batteries
        /// </summary>
        private bool m_bBatteryTiltFlagOverride;

        /// <summary>
        /// Backs IsFullySet. Its setter raises the IsFullySet flag on every assignment, even when
        /// the value is unchanged, so after any assignment Update will carry it across until the
        /// flags are cleared.
        /// </summary>
        private bool m_bIsFullySet;

        /// <summary>
        /// True if the beacon supports pulse position telemetry (appyling a 200 digit ID to help break correlation with an interrogation)
        /// </summary>
        private bool m_bUsesPulsePositionTelemetry;

        /// <summary>
        /// Depth sensor offset correction
        /// </summary>
        private double m_DepthSensorOffset;

        /// <summary>
        /// Backs RiserAngleStatus. It is stored as given, flagged on every assignment, and assigned
        /// to a copy as is by the copy constructor.
        /// </summary>
        private RiserAngleStatusData m_RiserAngleStatusData;

        /// <summary>
        /// Backs SMSPort. Every assignment raises the SMSPort flag, changed or not, and Update
        /// copies it under that flag.
        /// </summary>
        private int m_nSmsPort;

        /// <summary>
        /// Backs SMSSpareDigits. Writing that property also clears SMSSpareDigitResetRequired, so a
        /// value taken over through Update clears it on this instance too.
        /// </summary>
        private ushort m_nSmsSpareDigits;

        /// <summary>
        /// Backs SmsExchangeMessageStatus, which raises no modified flag. Neither the copy
        /// constructor nor Update copies it, so a copy or a merged instance keeps its own value,
        /// zero for a fresh one.
        /// </summary>
        private ushort m_nSmsExchangeMessageStatus;

        /// <summary>
        /// Is this a wideband PVT beacon
        /// </summary>
        private bool m_bIsPVT;

        /// <summary>
        /// Is this a fixed tilt wideband RT6 beacon
        /// </summary>
        private bool m_bIsRT6_6000;

        /// <summary>
        /// Current beacon pitch
        /// </summary>
        private double m_dPitch;

        /// <summary>
        /// Current beacon roll
        /// </summary>
        private double m_dRoll;

        /// <summary>
        /// Current beacon heading
        /// </summary>
        private double m_dHeading;

        /// <summary>
        /// Current beacon latitude
        /// </summary>
        private double m_dLatitude;

        /// <summary>
        /// Current beacon longitude
        /// </summary>
        private double m_dLongitude;

        /// <summary>
        /// Current beacon depth
        /// </summary>
        private double m_dDepth;

        /// <summary>
        /// True if the beacon is in LBL mode
        /// </summary>
        private bool m_bLBLMode;

        /// <summary>
        /// True if the beacon is in Covet mode
        /// </summary>
        private bool m_bCovertMode;

        /// <summary>
        /// True if the beacon is locked onto the transceiver
        /// </summary>
        private bool m_bBeaconLockedStatus;

        /// <summary>
        /// Physical size of the transducer in centimetres
        /// </summary>
        private double m_dHeadSize;

        /// <summary>
        /// Number of batteries in beacon
        /// </summary>
        private int m_nNumberOfBatteries;

        /// <summary>
        /// user has explicitely disabled the beacon in the beacon properties dialog
        /// </summary>
        public bool m_bUserDisableBeaconRequest = false;

        /// <summary>
        /// Backs IsTracked. The setter flags every assignment, the copy constructor copies the
        /// field, and Update copies it under the IsTracked flag.
        /// </summary>
        private bool m_bIsTracked;

        /// <summary>
        /// Backs SmsTrackingEnabled and decides which pair of telemetry speed fields
        /// TransmitTelemetrySpeed and ReceiveTelemetrySpeed read and write. It can only become true
        /// when ProductSettings.SupportsTelemetryTracking is also true, because the setter ANDs the
        /// two values before storing.
        /// </summary>
        private bool m_bSmsTrackingEnabled;

        /// <summary>
        /// Indicates if this is a 6G6000 WSM
        /// </summary>
        private bool m_IsWSM6Plus;

        /// <summary>
        /// Indicates if this is a 6GT6000 WMT
        /// </summary>
        private bool m_IsWMT;

        /// <summary>
        /// Indicates if this is a 6GT6000 WRT
        /// </summary>
        private bool m_IsWRT;

        /// <summary>
        /// Indicates if this is a Nano transponder
        /// </summary>
        private bool m_IsNanoTransponder;

        /// <summary>
        /// Holds TRUE if device is DMB1
        /// </summary>
        private bool m_IsDmb;

        /// <summary>
        /// Indiciates if this is a AvTrak2 HPR
        /// </summary>
        private bool m_IsAvTrak2;

        /// <summary>
        /// Indicates if this is a AvTrak6 HPR
        /// </summary>
        private bool m_IsAvTrak6;

        /// <summary>
        /// Backs IsAvTrak6HP. Unlike IsAvTrak6, this flag takes no part in the compatt test at the
        /// start of SetDefaultPowerAndGain, so it does not by itself turn that test off.
        /// </summary>
        private bool m_IsAvTrak6HP;

        /// <summary>
        /// Indicates if the extra 6G turn around times are used
        /// </summary>
        private bool m_Extra6GTATs;

        /// <summary>
        /// Indicates if this is a RovNav
        /// </summary>
        private bool m_IsRovNav;

        /// <summary>
        /// Cross Correlation Acoustic Diagnostic value
        /// </summary>
        private AcousticLinkStatus m_CrossCorrelationStatus;

        /// <summary>
        /// Signal To Noise Acoustic Diagnostic value
        /// </summary>
        private AcousticLinkStatus m_SignalToNoiseStatus;

        /// <summary>
        /// Amplitude Acoustic Diagnostic value
        /// </summary>
        private AcousticLinkStatus m_AmplitudeStatus;

        /// <summary>
        /// Interference Level value
        /// </summary>
        private AcousticLinkStatus m_InterferenceLevelStatus;

        /// <summary>
        /// Forward Error Correction (FEC) value
        /// </summary>
        private int m_iForwardErrorCorrectionValue;

        /// <summary>
        /// Backing store for the explicit IModemProperties members near the end of the class. Those
        /// members read and write it directly and raise no modified flags, so Update never carries
        /// modem settings across; only the copy constructor passes this field on, by assignment.
        /// </summary>
        private ModemProperties m_ModemProperties = new ModemProperties();
		
        #region MyRegion

        /// <summary>
        /// Shared by every instance and opened once in the static constructor. GetConnectionIndex,
        /// the default constructor, SetDefaultPowerAndGain and the static telemetry speed helpers
        /// all read settings through it, so every one of them depends on the static constructor
        /// having completed.
        /// </summary>
        [NonSerialized]
        private static ApplicationSerializer m_AppSerializer;

        /// <summary>
        /// Depth protocol 4 definition
        /// </summary>
        [NonSerialized]
        private static bool m_UsePPDInsteadOfTS9;

        #endregion

		/// <summary>
		/// Starts as address 101. The default constructor then assigns address 101 again through
		/// the Address setter, which is the path that registers an address with AddressLookupTable
		/// and derives channels. Derived classes can write this protected field directly, which
		/// skips all of that bookkeeping.
		/// </summary>
		protected Beacon_Address m_Address = new Beacon_Address(101); 
		
        /// <summary>
        /// Backs OperatingRangeMetres despite its name. The default of 100 is replaced in the
        /// default constructor by the DefaultOperatingDepthMetres setting, raised to
        /// ProductSettings.GetMinimumOperatingRangePossible() when that setting is lower.
        /// </summary>
        private double m_OperatingDepthMetres = 100;

        /// <summary>
        /// Backs HasTelemetry, true by default. While it is false, IsCompatible reports false for
        /// any transceiver whose current settings are available and that passed the
        /// IType4Properties check.
        /// </summary>
        private bool m_bHasTelemetry = true;

        /// <summary>
        /// Backs InterrogateMode. Only InterrogateMode.NAV lets GetConnectionIndex return a nonzero
        /// index, and in every other mode the TurnAroundTime setter writes m_nTurnAroundTime
        /// directly without comparing with the old value.
        /// </summary>
        private InterrogateMode m_eInterrogateMode;
  
        /// <summary>
        /// This field and the twelve boolean fields after it back the diagnostic switch properties
        /// further down. Each of those properties raises its own flag on every assignment without
        /// comparing against the stored value, and the copy constructor reads them through the
        /// properties.
        /// </summary>
        private bool m_channelPlotDetectionEstimate;

        private bool m_chirpDetectionDiagnostics;

        private bool m_correlationScore;

        private bool m_dopplerEstimate;

        private bool m_interferenceLevel;

        private bool m_multiChannelDiagnostics;

        private bool m_spatialCorrelationResults;

        private bool m_signalInBandNoise;

        private bool m_signalLevel;

        private bool m_signalRelativeToFullScale;

        private bool m_signalToNoiseLevel;

        private bool m_telemetryErrors;

        private bool m_telemetryReceived;

        /// <summary>
        /// Backs ProtocolVersion. UseTS9DepthMode parses it as a number, so the empty default reads
        /// as no TS9 depth mode. The copy constructor copies the source value as is, null
        /// included.
        /// </summary>
        private string m_sProtocolVersion = string.Empty;

        /// <summary>
        /// Starts as whatever FrequencyChart returns for ChannelEnumerate.NULL in the default
        /// frequency band. In multi-user NAV mode the InterrogateChannel property bypasses this
        /// field and uses the selected VirtualBeaconCollection entry instead.
        /// </summary>
        private IChannel m_iInterrogateChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.NULL, default(Ixmebex.Acoustics.Interfaces.Frequency_Band));

        /// <summary>
        /// Backs BeaconRangingPower when the connection index is zero or below. It stays Unknown
        /// until set, for example by SetDefaultPowerAndGain, which writes OperatingRange or High
        /// here.
        /// </summary>
        private Transmit_Power m_eBeaconTransmitPower = Transmit_Power.Unknown;

        /// <summary>
        /// Backs BeaconReceiveGain, which is not split by connection index, so one receive gain
        /// covers every system. It stays Unknown until set.
        /// </summary>
        private Gain_Levels m_eBeaconReceiveGain = Gain_Levels.Unknown;

        /// <summary>
        /// The transmit and receive speeds used while SMS tracking is off; the m_sms pair further
        /// down is used while it is on, and each pair keeps its value while the other is active.
        /// </summary>
        private Transmit_Telemetry m_TransmitTelemetry = Transmit_Telemetry.Unknown;

        private Receive_Telemetry m_ReceiveTelemetry = Receive_Telemetry.Unknown;

        /// <summary>
        /// Backs TransceiverRangingPower. SetDefaultPowerAndGain always finishes by overwriting it
        /// from the transceiver lookup, whichever branch it takes.
        /// </summary>
        private Range_Power m_TransceiverRangePower = Range_Power.Unknown;

        /// <summary>
        /// Battery count and voltage start at -1 until the beacon reports them.
        /// GetBatteryLifeRemainingAsPercent divides BatteryCount by 10 to get a used fraction.
        /// </summary>
        private int m_nBatteryCount = -1;

        private double m_dBatteryVoltage = -1;

        /// <summary>
        /// Starts Unknown. GetBatteryLifeRemainingAsPercent returns -1 for any type without a cycle
        /// figure, which includes Unknown, NiCad and NiMH.
        /// </summary>
        private Battery_Type m_eBatteryType = Battery_Type.Unknown;

        private bool m_bEnabled = true;

        /// <summary>
        /// Telemetry power starts High and telemetry gain at -1. SetDefaultPowerAndGain overwrites
        /// the power from the transceiver lookup but leaves the gain alone.
        /// </summary>
        private Telemetry_Power m_eTelemetryPower = Telemetry_Power.High;

        private int m_eTelemetryGain = -1;

        private Telemetry_Wait m_eTelemetryWait = Telemetry_Wait.TenSeconds;

        /// <summary>
        /// Detection and validation levels both start at double.MinValue. Setting DetectionLevel
        /// writes both, while Validationlevel writes only the second, so the two can drift apart.
        /// </summary>
        private double m_dDetectionLevel = double.MinValue;

        private double m_dValidationLevel = double.MinValue;

        /// <summary>
        /// Backs ReplyChannel when the connection index is zero or below. The InterrogateChannel
        /// setter also rewrites it at index zero, so the reply follows the interrogate channel
        /// unless ReplyChannel is assigned afterwards.
        /// </summary>
        private IChannel m_iReplyChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.NULL, default(Ixmebex.Acoustics.Interfaces.Frequency_Band));

        /// <summary>
        /// Backs TransceiverGain. SetDefaultPowerAndGain writes -1 here for generation Six when the
        /// OperatingRangePowerAndGain setting is "true", and a 5G receive attenuation for other
        /// generations.
        /// </summary>
        private int m_TransceiverRxGain = -1;

        /// <summary>
        /// Backs ChannelInformation. The Address setter replaces it with the result of
        /// GetChannelInfoForAddress for the new address, and the copy constructor assigns the same
        /// List object, so a copy and its source share one list until either instance replaces it.
        /// </summary>
        private List<ChannelInformation> m_ChannelInfo = new List<ChannelInformation>();

        /// <summary>
        /// The gain choices 0 to 70 in steps of 10 returned by ReceiveGainList, whose setter
        /// ignores assignments. The copy constructor gives each copy its own list built from the
        /// source's entries.
        /// </summary>
        private List<int> m_nAvailableGains = new List<int>() { 0, 10, 20, 30, 40, 50, 60, 70 };

        private string m_sGyroSensorStatus = "";

        /// <summary>
        /// Backs FirmwareVersion. The literal Unknown is kept until a value is reported, and the
        /// setter flags only a real change.
        /// </summary>
        private string m_sFirmwareVersion = "Unknown";

        /// <summary>
        /// Sensors and Functionality keep these list objects for the whole life of the instance and
        /// refill them in place, so a caller holding a list from the getter sees later assignments.
        /// </summary>
        private List<SensorData> m_SensorsList = new List<SensorData>();

        private List<Functionality> m_FunctionalityList = new List<Functionality>();

        /// <summary>
        /// Backs BeaconID. Unknown until reported; the setter flags only a real change.
        /// </summary>
        private string m_sBeaconUID = "Unknown";

        /// <summary>
        /// Backs SensorUpdaterate, in seconds, defaulting to 30.
        /// </summary>
        private double m_dSensorUpdateRateInSecs = 30;

        /// <summary>
        /// Backs BlockingPeriod, defaulting to 400. The setter flags only a real change.
        /// </summary>
        private double m_dBlockingPeriod = 400;

        /// <summary>
        /// Backs WakeupTone. The setter can only store -1 or 0 to 6, so int.MinValue shows that no
        /// tone has been assigned through it.
        /// </summary>
        private int m_nWakeUpTone = int.MinValue;

        /// <summary>
        /// The release type starts Unknown and the module Primary. ReleaseModule raises no modified
        /// flag, so Update never carries it, though the copy constructor does.
        /// </summary>
        private ReleaseType m_eReleaseType = ReleaseType.Unknown;

        private ReleaseModule m_eReleaseModule = ReleaseModule.Primary;

        /// <summary>
        /// Defaults to Directional. SetDefaultPowerAndGain takes its transducer type as a parameter
        /// and does not read this field.
        /// </summary>
        private TransducerType m_eTransducerType = TransducerType.Directional;

        /// <summary>
        /// Defaults to Set. Every assignment through CommandMode is flagged, and Update applies it
        /// first.
        /// </summary>
        private global::CommandMode m_CommandMode = global::CommandMode.Set;

        private CompattDataReplyType m_DataReplyType = CompattDataReplyType.Unknown;

        /// <summary>
        /// Holds the current and previous time offsets behind the time offset properties. The copy
        /// constructor assigns this field to the copy as is.
        /// </summary>
        private TimeOffsetProperties m_TimeOffset = new TimeOffsetProperties();

        protected Dictionary<int, Transmit_Power> m_TransmitPowerLevelList = new Dictionary<int, Transmit_Power>();

        /// <summary>
        /// The speeds used while SMS tracking is on, both defaulting to Scheme2.
        /// </summary>
        private Transmit_Telemetry m_smsTransmitTelemetrySpeed = Transmit_Telemetry.Scheme2;

        private Receive_Telemetry m_smsReceiveTelemetrySpeed = Receive_Telemetry.Scheme2;

        /// <summary>
        /// The per-system settings indexed by GetConnectionIndex when it is above zero. The
        /// property exposing it is read only, and the copy constructor assigns this field to the
        /// copy as is.
        /// </summary>
        private VirtualBeaconCollection m_VirtualBeaconCollection = new VirtualBeaconCollection();

        /// <summary>
        /// Diagnostic values start at int.MaxValue, and signal to noise at NaN, so the first
        /// reading differs and its setter computes a status. Because NaN never equals itself,
        /// assigning NaN to SignalToNoiseValue passes the change check and raises its flags on
        /// every assignment.
        /// </summary>
        private int m_iCrossCorrelationValue = int.MaxValue;

        private double m_iSignalToNoiseValue = double.NaN;

        private int m_iAmplitudeValue = int.MaxValue;

        private int m_iInterferenceLevelValue = int.MaxValue;

        /// <summary>
        /// Raises no modified flag and is not copied by the copy constructor or Update, so a copy
        /// starts with false whatever the source holds.
        /// </summary>
        public bool LargeSMSPayload
        {
            get { return m_bLargeSMSPayload; }
            set { m_bLargeSMSPayload = value; }
        }
        
        /// <summary>
        /// Backs FrequencyBand, defaulting to Bank_1. The Address setter reads the property when it
        /// looks up wideband individual reply channels for a new address.
        /// </summary>
        private Ixmebex.Acoustics.Interfaces.Frequency_Band m_eFrequencyBand = Ixmebex.Acoustics.Interfaces.Frequency_Band.Bank_1;		
        
        
        /// <summary>
        /// The transducers beacon address
        /// </summary>
        public virtual Beacon_Address Address
        {
            get { return this.m_Address; }
            // Assigning an address moves its registration in AddressLookupTable, rebuilds
            // ChannelInformation and AvailableAddresses, and can pick a new reply channel, in that
            // order.
            set
            {
                // A null assignment is ignored entirely, so the address can never be cleared
                // through this property.
                if (value != null)//It's null on first ProductSettings.SerializeFields
                {
                    // Nothing below runs when the assigned address compares equal to the current
                    // one under the != operator, so no flag is raised and the lookup table is left
                    // alone.
                    if (this.m_Address != value)
                    {       
                        SetModifiedProperties(BeaconPropertyModified.Address);
                        // For beacons marked IsHPR, AddressLookupTable.ActiveHPRAddress is kept in
                        // step by removing the old address and adding the new one.
                        if (IsHPR)
                        {
                            if (Address != value)
                            {
                                AddressLookupTable.ActiveHPRAddress.Remove(Address);
                            }
                            AddressLookupTable.ActiveHPRAddress.Add(value);
                        }
                        // The old address is released before the new one is acquired, and
                        // m_Address is replaced only after both calls, so Address still returns
                        // the old value while they run.
                        AddressLookupTable.ReleaseAddress(Address);

                        AddressLookupTable.AcquireAddress(value);
                        this.m_Address = value;

                        // Channel information is rebuilt through the virtual
                        // GetChannelInfoForAddress, which returns null in this base class. Because
                        // the default constructor assigns Address, a derived override of that
                        // method already runs during base construction, before the derived
                        // constructor body.
                        this.ChannelInformation = GetChannelInfoForAddress(Address.Value, false);

                        // The addresses offered for selection are recomputed from
                        // AddressLookupTable using the current AddressingType and the newly stored
                        // address.
                        List<Beacon_Address> availableAddresses = new List<Beacon_Address>();
                        AddressLookupTable.GetAvailableAddresses(AddressingType, Address, ref availableAddresses);               
                        this.AvailableAddresses = availableAddresses.ToArray();
                        //Check here because it's the only thing that references this. If this code is moved anywhere it will no longer crash if within a constructor ProductSettings.SerializeFields fails to serialize
                        if (this.ReplyChannel == null || this.ReplyChannel.ChannelEnum == ChannelEnumerate.NULL) 
                        {
                            //set this here just incase inzones fails before we actually get to the database - or this will never be set for new custom ATT zones
                            List<IChannel> chanlist = FrequencyChart.GetChannelsOfTypeAndChannel(typeof(WidebandIndividualReplyChannel), value.Value, this.FrequencyBand);
                            // The first wideband individual reply channel found for the new
                            // address value in the current FrequencyBand becomes the reply
                            // channel. This only happens when such a channel exists and the
                            // connection index is zero or below, so VirtualBeaconCollection
                            // entries keep their own reply channels.
                            if ((chanlist != null) && (chanlist.Count > 0) && (this.GetConnectionIndex() <= 0))
                            {
                                //if something was found, set the beacon housings channel rather than the first one 
                                this.ReplyChannel = chanlist[0];
                            }
                        }
                    }
                }
            }
        }

        private Beacon_Address m_CommandAddress = new Beacon_Address(101); 
        /// <summary>
        /// Setting a different command address raises the CommandAddress flag. Unlike Address it
        /// does not touch AddressLookupTable, channel information or any channel.
        /// </summary>
        public Beacon_Address CommandAddress
        {
            get {return this.m_CommandAddress;}
            set 
            {
                if (this.m_CommandAddress != value)
                {
                    this.m_CommandAddress = value;
                    SetModifiedProperties(BeaconPropertyModified.CommandAddress);
                }
            }
        }

		private string m_sBeaconNamePrefix = string.Empty;
	    /// <summary>
	    /// Raises the BeaconNamePrefix flag only on a real change. Update has no branch for that
	    /// flag, so only the copy constructor carries the prefix between instances.
	    /// </summary>
	    public string BeaconNamePrefix
		{
			get {return this.m_sBeaconNamePrefix;}
			set 
			{
				if (this.m_sBeaconNamePrefix != value)
				{
					this.m_sBeaconNamePrefix = value;
					SetModifiedProperties(BeaconPropertyModified.BeaconNamePrefix);
				}
			}
		}

        /// <summary>
        /// The three Save methods return the text of the base fields, not of the InterrogateChannel
        /// or TurnAroundTime properties, so they ignore any VirtualBeaconCollection entry and the
        /// fixed turnaround values those getters can return.
        /// </summary>
        public string SaveInterrogateChannel()
        {
            return this.m_iInterrogateChannel.ToString();
        }

        public string SaveReplyChannel()
        {
            return this.m_iReplyChannel.ToString();
        }

        public string SaveTurnAroundTime()
        {
            return this.m_nTurnAroundTime.ToString();
        }

        public IChannel InterrogateChannel
        {
            get
            {
                IChannel chan = null;
                // At index zero, and also when the index is negative, the base field is returned;
                // above zero the VirtualBeaconCollection entry for that index supplies the
                // channel.
                if (this.GetConnectionIndex() == 0)
                {
                    chan = BaseInterrogateChannel;
                }
                else if (this.GetConnectionIndex() > 0)
                {
                    chan = this.VirtualBeaconCollection[this.GetConnectionIndex()].InterrogateChannel;
                }
                else
                {
                    chan = this.m_iInterrogateChannel;
                }
                return chan;
            }
            set
            {
                // bResetTAT marks a switch onto a WidebandIndividualInterrogateChannel by an
                // IType4Properties beacon that is not responder triggered. The TurnAroundTime
                // getter returns a fixed 320 in that case, so the TurnAroundTime flag is raised
                // along with the channel flag.
                bool bResetTAT = false;
                if (this.GetConnectionIndex() == 0)
                {
                    // The switch is only counted when the old channel was not already wideband
                    // individual, so assigning such a channel again raises no TurnAroundTime flag.
                    if (BaseInterrogateChannel != null && value != null && BaseInterrogateChannel.ChannelType != typeof(WidebandIndividualInterrogateChannel))
                    {
                        bResetTAT = (value.ChannelType == typeof(WidebandIndividualInterrogateChannel) && this is IType4Properties && this.ResponderTrigger == false);
                    }
                    BaseInterrogateChannel = value;
                    // At index zero the reply channel is always rewritten: IsHPR beacons reply on
                    // the interrogate channel itself, others on the channel FrequencyChart derives
                    // from the interrogate channel and the address value. Assigning ReplyChannel
                    // after InterrogateChannel is the only way to end with a different reply
                    // channel.
                    if (IsHPR)
                    {
                        this.ReplyChannel = m_iInterrogateChannel;
                    }
                    else
                    {
                        this.ReplyChannel = FrequencyChart.GetReplyChannelFromInterrogate(m_iInterrogateChannel, m_Address.Value);
                    }
                }
                else if (this.GetConnectionIndex() > 0)
                {
                    // A VirtualBeaconCollection entry holds its own interrogate channel, and its
                    // reply channel is not rederived here.
                    this.VirtualBeaconCollection[this.GetConnectionIndex()].InterrogateChannel = value;
                }
                else
                {
                    // Below zero the reply channel is derived only when no interrogate channel was
                    // stored before. Once one exists, a later assignment replaces it only when the
                    // Channel casts compare unequal and leaves the reply channel as it was.
                    if (m_iInterrogateChannel == null)
                    {
                        if (value != null)
                        {
                            bResetTAT = (value.ChannelType == typeof(WidebandIndividualInterrogateChannel) && this is IType4Properties && this.ResponderTrigger == false);
                        }
                        m_iInterrogateChannel = value;
                        this.ReplyChannel = FrequencyChart.GetReplyChannelFromInterrogate(m_iInterrogateChannel, m_Address.Value);
                    }
                    else
                    {
                        if (value != null && m_iInterrogateChannel.ChannelType != typeof(WidebandIndividualInterrogateChannel))
                        {
                            bResetTAT = (value.ChannelType == typeof(WidebandIndividualInterrogateChannel) && this is IType4Properties && this.ResponderTrigger == false);
                        }
                        if ((Channel)m_iInterrogateChannel != (Channel)value)
                        {
                            m_iInterrogateChannel = value;
                        }
                    }
                }

                // The InterrogateChannel flag is raised on every assignment, even an unchanged
                // one, so Update will always copy the channel after any assignment.
                SetModifiedProperties(BeaconPropertyModified.InterrogateChannel);

                if (bResetTAT == true)
                {
                    SetModifiedProperties(BeaconPropertyModified.TurnAroundTime);
                }
            }
        }

        /// <summary>
        /// Returns 0 unless the product supports multiple users and InterrogateMode is NAV; then it
        /// parses the DeviceManager SystemIndex setting, defaulting to "1". With SystemIndex "2",
        /// every connection-aware property uses VirtualBeaconCollection[2]. Convert.ToInt32 throws
        /// on non-numeric text, each call reads the setting afresh, and the properties treat a
        /// negative result like zero by using the base fields.
        /// </summary>
        private int GetConnectionIndex()
        {
            int nSystemIndex = 0;

            if ((ProductSettings.SupportsMultiUser() == false) || (InterrogateMode != InterrogateMode.NAV))
            {
                nSystemIndex = 0;
            }
            else
            {
                nSystemIndex = System.Convert.ToInt32(m_AppSerializer.GetSettingsData("DeviceManager", "SystemIndex", "1"));
            }

            return nSystemIndex;
        }

        /// <summary>
        /// The three Base properties read and write the fields directly, with no connection index
        /// routing, no guards and no modified flag.
        /// </summary>
        public IChannel BaseReplyChannel
        {
            get { return m_iReplyChannel; }
            set { m_iReplyChannel = value; }
        }

        public IChannel BaseInterrogateChannel
        {
            get { return m_iInterrogateChannel; }
            set { m_iInterrogateChannel = value; }
        }

        public double BaseTurnAroundTime
        {
            get { return m_nTurnAroundTime; }
            set { m_nTurnAroundTime = value; }
        }

        /// <summary>
        /// Above index zero the VirtualBeaconCollection entry is read. At index zero and above every assignment
        /// is flagged, while a negative index flags only when the channel reference changes.
        /// </summary>
        public IChannel ReplyChannel
        {
            get
            {
                if (this.GetConnectionIndex() > 0)
                {
                    return this.VirtualBeaconCollection[this.GetConnectionIndex()].ReplyChannel;
                }
                return m_iReplyChannel;
            }
            set
            {
                if (this.GetConnectionIndex() == 0)
                {
                    BaseReplyChannel = value;
                    SetModifiedProperties(BeaconPropertyModified.ReplyChannel);
                }
                else if (this.GetConnectionIndex() > 0)
                {
                    this.VirtualBeaconCollection[this.GetConnectionIndex()].ReplyChannel = value;
                    SetModifiedProperties(BeaconPropertyModified.ReplyChannel);
                }
                else
                {
                    if (m_iReplyChannel == value)
                    {
                        return;
                    }
                    m_iReplyChannel = value;
                    SetModifiedProperties(BeaconPropertyModified.ReplyChannel);
                }
            }
        }

        public Boolean Active
        {
            // Reports true for the base beacon. Only a VirtualBeaconCollection entry holds an
            // active state, so at index zero or below the setter does nothing and raises no flag.
            get 
            {
                Boolean bActive = true;

                if (this.GetConnectionIndex() > 0)
                {
                    bActive = this.VirtualBeaconCollection[this.GetConnectionIndex()].Active;
                }

                return bActive; 
            }
            set 
            {
                if (this.GetConnectionIndex() > 0)
                {
                    this.VirtualBeaconCollection[this.GetConnectionIndex()].Active = value;
                    SetModifiedProperties(BeaconPropertyModified.Active);
                }
            }
        }

        public virtual double TurnAroundTime
        {
            // Resolves in order: a fixed 125 for the two listed SubMini property types on a
            // respond-type interrogate channel in responder mode with address value 1514 or lower;
            // then a fixed 320 for IType4Properties beacons on a
            // WidebandIndividualInterrogateChannel without responder mode; otherwise the stored
            // value for the connection index. An IType4Properties beacon on a wideband individual
            // channel with ResponderTrigger false returns 320 whatever is stored.
            get  
            {
                if (this.Address != null)
                {
                    if (this.Address.Value <= 1514)
                    {
                        if ((this.InterrogateChannel?.SignalType == SignalType.LowFrequencyRespond) || (this.InterrogateChannel?.SignalType == SignalType.HighFrequencyRespond))
                        {
                            if (this.ResponderTrigger)
                            {
                                if((this.GetType() == typeof(WidebandSubMiniProperties))||(this.GetType() == typeof(WidebandSubMini6Properties)))
                                { 
                                    return 125; // SubMinis on these protocols don't support other values
                                }
                            }
                        }
                    }
                }

                // The null-conditional access means a beacon with no interrogate channel skips
                // this rule and falls through to the stored value.
                if ((this.InterrogateChannel?.ChannelType == typeof(WidebandIndividualInterrogateChannel)) && (this is IType4Properties) && (this.ResponderTrigger == false))
                {
                    return 320;
                }

                // Otherwise the connection index picks the stored value: the base field at zero or
                // below, the VirtualBeaconCollection entry above zero.
                if (this.GetConnectionIndex() == 0)
                {
                    return this.m_nTurnAroundTime;
                }
                else if (this.GetConnectionIndex() > 0)
                {
                    return this.VirtualBeaconCollection[this.GetConnectionIndex()].TurnAroundTime;
                }
                else
                {
                    return this.m_nTurnAroundTime;
                }
            }

            set 
            {
                // Assignments are dropped without a flag while the address's channel type is
                // WSMQuickSetChannel and the beacon is in responder mode.
                if ((this.Address.ChannelInformation.ChannelType == typeof(WSMQuickSetChannel)) && (this.ResponderTrigger == true))
                {
                    // SubMinis should NOT be able to intervene TATS (unless its internal to HydroRanger)
                    return;                    
                }
               

                // Assignments are also dropped for a wideband individual interrogate channel
                // outside responder mode, where the getter returns a fixed 320, except for
                // DPTProperties beacons, which may still store a value.
                if ((this.InterrogateChannel != null) && (this.InterrogateChannel.ChannelType == typeof(WidebandIndividualInterrogateChannel)) && (this.ResponderTrigger == false) && !(this is DPTProperties))
                {
                    // Turn around time cannot be modified if the beacon is WidebandIndividual and not in responder mode, except for DPTs
                    return;
                }

                // Outside NAV mode the base field is written and flagged even when the value is
                // unchanged. In NAV mode an index above zero writes the VirtualBeaconCollection
                // entry, while the base path returns without a flag when the value is equal.
                if (this.InterrogateMode != InterrogateMode.NAV)
                {
                    this.m_nTurnAroundTime = value;
                }
                else
                {
                    if (this.GetConnectionIndex() > 0)
                    {
                        this.VirtualBeaconCollection[this.GetConnectionIndex()].TurnAroundTime = value;
                    }
                    else
                    {
                        if (m_nTurnAroundTime.Equals(value)) return;
                        m_nTurnAroundTime = value;
                    }
                }

                SetModifiedProperties(BeaconPropertyModified.TurnAroundTime);
            }
        }

        /// <summary>
        /// Tone beacon plays when it wakes up from auto-wake
        /// </summary>
        public int WakeupTone
        {
            get { return m_nWakeUpTone; }
            // Only a value different from the stored one is processed. Negative values store 1,
            // values of 7 or more store -1, and 0 to 6 are stored as given: assigning -5 stores 1
            // and assigning 9 stores -1. The comparison uses the raw input, so assigning 9 again
            // while -1 is stored raises the flag again.
            set
            {
                if (m_nWakeUpTone != value)
                {
                    if (value < 0)
                    {
                        m_nWakeUpTone = 1;
                    }
                    else if (value >= 7)
                    {
                        m_nWakeUpTone = -1;
                    }
                    else
                    {
                        m_nWakeUpTone = value;
                    }
                    SetModifiedProperties(BeaconPropertyModified.WakeupTone);
                }
            }
        }

        public double DetectionLevel
        {
            get { return m_dDetectionLevel; }
            // A changed detection level is also written to the validation level, and both flags
            // are raised in one call. Update later copies Validationlevel separately under the
            // same DetectionLevel flag.
            set
            {
                if (m_dDetectionLevel != value)
                {
                    m_dDetectionLevel = value;
                    m_dValidationLevel = value;
                    SetModifiedProperties(BeaconPropertyModified.DetectionLevel, BeaconPropertyModified.ValidationLevel);
                }
            }
        }

        /// <summary>
        /// Get/Set the beacon blocking attribute
        /// </summary>
        public double BlockingPeriod
        {
            get { return m_dBlockingPeriod; }
            // Only a real change is stored and flagged, so assigning the same blocking period
            // twice raises nothing.
            set
            {
                if (m_dBlockingPeriod != value)
                {
                    m_dBlockingPeriod = value;
                    SetModifiedProperties(BeaconPropertyModified.BlockingPeriod);
                }
            }
        }

        /// <summary>
        /// Get/Set the beacon transmit wait
        /// </summary>
        public double TransmitWait { get; set; }

        public double ResponderLatency
        {
            get { return m_nResponderLatency; }
            // Stores and flags every assignment without comparing, so repeating the same latency
            // still marks it modified.
            set
            {
                m_nResponderLatency = value;
                SetModifiedProperties(BeaconPropertyModified.ResponderLatency);
            }
        }

        public bool IsFullySet
        {
            get { return m_bIsFullySet; }
            set { m_bIsFullySet = value; SetModifiedProperties(BeaconPropertyModified.IsFullySet); }
        }

        public bool BatteryTiltFlagOverride
        {
            get { return m_bBatteryTiltFlagOverride; }
            // The comparison only guards the store; the flag is raised on every assignment,
            // changed or not.
            set
            {
                if (m_bBatteryTiltFlagOverride != value)
                {
                    m_bBatteryTiltFlagOverride = value;
                }
                SetModifiedProperties(BeaconPropertyModified.BatteryTiltFlagOverride);
            }
        }

        /// <summary>
        /// Get/Set the tilt flag set status
        /// </summary>
        public bool TiltFlag
        {
            get { return m_bTiltFlagSet; }
            // Only a real change is stored and flagged.
            set
            {
                if (m_bTiltFlagSet != value)
                {
                    m_bTiltFlagSet = value;
                    SetModifiedProperties(BeaconPropertyModified.TiltFlagSet);
                }
            }
        }

        public int ActivityTime
        {
            // Reads and writes the base field at index zero or below and the
            // VirtualBeaconCollection entry above zero; both setter paths flag every assignment.
            get
            {
                int nActivityTime = 0;
                if (this.GetConnectionIndex() <= 0)
                {
                    nActivityTime = this.m_nActivityTIme;
                }
                else
                {
                    nActivityTime = this.VirtualBeaconCollection[this.GetConnectionIndex()].ActivityTime;
                }
                return nActivityTime;
            }
            set
            {
                if (this.GetConnectionIndex() > 0)
                {
                    this.VirtualBeaconCollection[this.GetConnectionIndex()].ActivityTime = value;
                    SetModifiedProperties(BeaconPropertyModified.ActivityTime);
                }
                else
                {
                    this.m_nActivityTIme = value;
                    SetModifiedProperties(BeaconPropertyModified.ActivityTime);
                }
            }
        }

        public int SMSPort
        {
            get
            {
                return m_nSmsPort;
            }
            set
            {
                m_nSmsPort = value;
                SetModifiedProperties(BeaconPropertyModified.SMSPort);
            }
        }

        /// <summary>
        /// Cleared whenever SMSSpareDigits is assigned, including through Update. Nothing in this
        /// class sets it to true, and the copy constructor does not copy it.
        /// </summary>
        public bool SMSSpareDigitResetRequired { get; set; }

        public ushort SMSSpareDigits
        {
            get
            {
                return m_nSmsSpareDigits;
            }
            set
            {
                SMSSpareDigitResetRequired = false;
                m_nSmsSpareDigits = value;
                SetModifiedProperties(BeaconPropertyModified.SMSSpareDigits);
            }
        }

        // Techlink Data Exchange Message Status
        public ushort SmsExchangeMessageStatus
        {
            get { return m_nSmsExchangeMessageStatus; }
            set {  m_nSmsExchangeMessageStatus = value; }
        }

        public double OperatingRangeMetres
        {
            get { return m_OperatingDepthMetres; }
            // SetDefaultPowerAndGain looks up every default power and gain level from this range,
            // so the range has to be set before that call for the defaults to match it. Only a
            // real change is flagged.
            set
            {
                if (m_OperatingDepthMetres != value)
                {
                    m_OperatingDepthMetres = value;
                    SetModifiedProperties(BeaconPropertyModified.OperatingRange);
                }
            }
        }

        /// <summary>
        /// If true, telemetry is processed.
        /// </summary>
        public bool HasTelemetry
        {
            get { return m_bHasTelemetry; }
            // Only a real change is flagged; IsCompatible checks this value after the
            // IType4Properties test.
            set
            {
                if (m_bHasTelemetry != value)
                {
                    m_bHasTelemetry = value;
                    SetModifiedProperties(BeaconPropertyModified.HasTelemetry);
                }
            }
        }

        /// <summary>
        /// Contains the firmware version of the beacon. As reported in the AppQuery.
        /// This is for 4G beacons, and not used by 6G beacons
        /// </summary>
        public string FirmwareVersion
        {
            get { return m_sFirmwareVersion; }
            // Only a real change is stored and flagged; the initial text is Unknown.
            set
            {
                if (m_sFirmwareVersion != value)
                {
                    m_sFirmwareVersion = value;
                    SetModifiedProperties(BeaconPropertyModified.FirmwareVersion);
                }
            }
        }

        /// <summary>
        /// Gte/Set the type of textual data reply the beacon is expected to give in response to an interrogation
        /// </summary>
        public CompattDataReplyType DataReplyType
        {
            get { return m_DataReplyType; }
            // Stores and flags every assignment without comparing.
            set
            {
                m_DataReplyType = value;
                SetModifiedProperties(BeaconPropertyModified.DataReplyType);
            }
        }

        public List<SensorData> Sensors
        {
            get { return m_SensorsList; }
            // The setter empties the held list and refills it from the given one, so the held list
            // object never changes. The getter's own list is copied first, so assigning it back
            // keeps its items, and a null value makes AddRange throw after the list has already
            // been cleared.
            set
            {
                if (ReferenceEquals(value, m_SensorsList)) value = new List<SensorData>(value);
                m_SensorsList.Clear();
                m_SensorsList.AddRange(value);
                SetModifiedProperties(BeaconPropertyModified.UpdateSensors);
            }
        }

        /// <summary>
        /// Represents the current functionality of the device
        /// bitmapped value
        /// </summary>
        public List<Functionality> Functionality
        {
            get { return m_FunctionalityList; }
            // Refilled in place like Sensors, with the same outcomes for passing the getter's own
            // list or null.
            set
            {
                if (ReferenceEquals(value, m_FunctionalityList)) value = new List<Functionality>(value);
                m_FunctionalityList.Clear();
                m_FunctionalityList.AddRange(value);
                SetModifiedProperties(BeaconPropertyModified.Functionality);
            }
        }


        /// <summary>
        /// Gets/Sets the beacon UID
        /// </summary>
        public string BeaconID
        {
            get { return m_sBeaconUID; }
            // Only a real change is flagged; string inequality compares the text, not the
            // reference.
            set 
            { 
                if (m_sBeaconUID != value)
                {
                    m_sBeaconUID = value;
                    SetModifiedProperties(BeaconPropertyModified.BeaconUID);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the beacon type
        /// </summary>
        public int BeaconType
        {
            get { return m_nBeaconType; }
            // -1 stands for an unknown type in CheckIfCompattByBeaconType, which otherwise casts
            // this number to the BeaconType enum. Only a real change is flagged.
            set 
            {
                if (m_nBeaconType != value)
                {
                    m_nBeaconType = value;
                    SetModifiedProperties(BeaconPropertyModified.BeaconType);
                }
            }
        }

        /// <summary>
        /// Sensor Update rate
        /// </summary>
        public double SensorUpdaterate
        {
            get { return m_dSensorUpdateRateInSecs; }
            // Flags every assignment with no range check, so zero or negative rates are stored as
            // given.
            set
            {
                m_dSensorUpdateRateInSecs = value;
                SetModifiedProperties(BeaconPropertyModified.SensorRate);
            }
        }

        /// <summary>
        /// Get/Set if the device supports telemetry using the pulse position method
        /// </summary>
        public bool UsesPulsePositionTelemetry
        {
            get { return m_bUsesPulsePositionTelemetry; }
            // Only a real change is stored and flagged.
            set
            {
                if (m_bUsesPulsePositionTelemetry != value)
                {
                    m_bUsesPulsePositionTelemetry = value;
                    SetModifiedProperties(BeaconPropertyModified.UsesPulsePositionTelemetry);
                }
            }
        }

        /// <summary>
        /// Get/Set the release module to be trigerred
        /// The primary of the emergency
        /// </summary>
        public ReleaseModule ReleaseModule
        { get { return m_eReleaseModule; } set { m_eReleaseModule = value; } }				

        /// <summary>
        /// Gets/Sets the type of release fitted
        /// </summary>
        public ReleaseType ReleaseFitted
        {
            get { return m_eReleaseType; }
            // Stores and flags every assignment; the copy constructor and Update both carry it.
            set
            {
                m_eReleaseType = value;
                SetModifiedProperties(BeaconPropertyModified.ReleaseFitted);
            }
        }

        /// <summary>
        /// Gets/Sets the depth sensor offset correction
        /// </summary>
        public double DepthSensorOffset
        {
            get { return m_DepthSensorOffset; }
            // The offset and its standard deviation below are stored as given and flagged on every
            // assignment.
            set
            {
                m_DepthSensorOffset = value;
                SetModifiedProperties(BeaconPropertyModified.DepthSensorOffset);
            }
        }

        /// <summary>
        /// Gets/Sets the StdDev of this applied value, used by 6G sensors
        /// </summary>
        private double m_DepthSensorStdDev = 0.1; // Initialised with default value for rovnav (nc700) which is 0.1
        public double DepthSensorStdDev
        {
            get { return m_DepthSensorStdDev; }
            set
            {
                m_DepthSensorStdDev = value;
                SetModifiedProperties(BeaconPropertyModified.DepthSensorStdDev);
            }
        }

        private BeaconStyle m_eBeaconStyle = BeaconStyle.Standard;
        public BeaconStyle BeaconStyle
        {
            get { return m_eBeaconStyle; }
            // Stores and flags every assignment; defaults to Standard.
            set
            {
                m_eBeaconStyle = value;
                SetModifiedProperties(BeaconPropertyModified.BeaconStyle);
            }
        }

        public TransducerType TransducerType
        {
            get { return m_eTransducerType; }
            // Stores and flags every assignment.
            set
            {
                m_eTransducerType = value;
                SetModifiedProperties(BeaconPropertyModified.TransducerType);
            }
        }

        private int m_nNumberOfElements = 1;
        /// <summary>
        /// Stores and flags every assignment; starts at one element.
        /// </summary>
        public int NumberofElements
        {
            get { return m_nNumberOfElements; }
            set
            {
                m_nNumberOfElements = value;
                SetModifiedProperties(BeaconPropertyModified.NumberofElements);
            }
        }

        public double HeadSize
        {
            get { return m_dHeadSize; }
            set
            {
                m_dHeadSize = value;
                SetModifiedProperties(BeaconPropertyModified.HeadSize);
            }
        }

        /// <summary>
        /// Returns all transmit telemetry schemes
        /// </summary>
        public virtual string[] GetTransmitTelemetrySchemes(bool bAddTelemetryTrackingSpeeds, bool bOverrideForWidebandE = false)
        {
            // Both parameters are ignored here, and the result is every description of
            // Transmit_Telemetry except Unknown. The method is virtual, so a derived type can
            // narrow the list.
            return EnumSupport.GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(typeof(Transmit_Telemetry), String.Format("Unknown"));
        }



        /// <summary>
        /// Returns all receive telemetry schemes
        /// </summary>
        public virtual string[] GetReceiveTelemetrySchemes(bool bAddTelemetryTrackingSpeeds, bool bOverrideForWidebandE = false)
        {
            // Same as GetTransmitTelemetrySchemes, for the descriptions of Receive_Telemetry.
            return EnumSupport.GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(typeof(Receive_Telemetry), String.Format("Unknown"));
        }

        /// <summary>
        /// State if the gyro is OK or FAULT etc
        /// </summary>
        public string GyroSensorStatus
        {
            get { return m_sGyroSensorStatus; }
            // Only a real change is stored and flagged.
            set
            {
                if (m_sGyroSensorStatus != value)
                {
                    m_sGyroSensorStatus = value;
                    SetModifiedProperties(BeaconPropertyModified.GyroSensorStatus);
                }
            }
        }

        /// <summary>
        /// If true the beacon has sensor data updates enabled
        /// </summary>
        public bool SensorUpdatesEnabled
        {
            get { return m_bSensorUpdatesOn; }
            // Shares the UpdateSensors flag with Sensors, so Update copies the sensor list and
            // this switch together whenever either one was set.
            set
            {
                m_bSensorUpdatesOn = value;
                SetModifiedProperties(BeaconPropertyModified.UpdateSensors);
            }
        }

        public bool GyroHRPEnabled
        {
            // The three gyro switches store and flag every assignment, and Update carries each
            // under its own flag.
            get { return m_GyroHRPEnabled; }
            set
            {
                m_GyroHRPEnabled = value;
                SetModifiedProperties(BeaconPropertyModified.GyroHRPEnabled);
            }
        }

        public bool GyroDepthEnabled
        {
            get { return m_GyroDepthEnabled; }
            set
            {
                m_GyroDepthEnabled = value;
                SetModifiedProperties(BeaconPropertyModified.GyroDepthEnabled);
            }
        }

        public bool GyroSoundSpeedEnabled
        {
            get { return m_GyroSoundSpeedEnabled; }
            set
            {
                m_GyroSoundSpeedEnabled = value;
                SetModifiedProperties(BeaconPropertyModified.GyroSoundSpeedEnabled);
            }
        }

        /// <summary>
        /// The below method is designed to return the supported values for the ComboBox within AdvancedPropertiesPage
        /// Currently all 6G transceivers only support the full set of Receive Gain values from 0-70
        /// If we need this to be device dependent we will need to add a IGainCloudProperties interface that all transceivers must implement  
        /// </summary>
        public List<int> ReceiveGainList
        {
            // Assignments are ignored, so the gains can only change through the returned list,
            // which is this instance's own object.
            get { return this.m_nAvailableGains; }
            set { }
        }

        /// <summary>
        /// Get/Set if the beacon is responder triggered.
        /// </summary>
        public bool ResponderTrigger
        {
            get 
            { 
                // ResponderTrigger feeds the TurnAroundTime getter and setter and the reset check
                // in the InterrogateChannel setter, so changing it can change the reported
                // turnaround time without touching the stored value.
                return m_bResponderTrigger; 
            }
            set
            {
                m_bResponderTrigger = value;
                SetModifiedProperties(BeaconPropertyModified.ResponderMode);
            }            
        }

        public bool HasNoResponderFunctionality
        {
            get { return m_HasNoResponderFunctionality; }
            // Only a real change is stored and flagged.
            set
            {
                if (m_HasNoResponderFunctionality != value)
                {
                    m_HasNoResponderFunctionality = value;
                    SetModifiedProperties(BeaconPropertyModified.HasNoResponderFunctionality);
                }
            }
        }

        /// <summary>
        /// A base beacon is never responder only; virtual so a derived type can answer differently.
        /// </summary>
        public virtual bool IsResponderOnly()
        {
            return false;
        }

        /// <summary>
        /// Rebuilt by the Address setter from AddressLookupTable. Update replaces it with the
        /// source's array right after assigning Address, so the source's list wins over the one the
        /// setter computed.
        /// </summary>
        public Beacon_Address[] AvailableAddresses { get; set; }

        /// <summary>
        /// the list of addresses that can be commanded
        /// </summary>
        public Beacon_Address[] AvailableCommandAddresses { get; set; }

        /// <summary>
        /// Is this a wideband PVT beacon
        /// </summary>
        public bool IsPVT
        {
            // The type marker properties from here on store and flag every assignment, except
            // IsDmb and UsingExtra6GTurnAroundTimes, which raise no flag.
            get { return m_bIsPVT; }
            set { m_bIsPVT = value; SetModifiedProperties(BeaconPropertyModified.IsPVT); }
        }

        /// <summary>
        /// Is this a wideband fixed tilt RT6000 beacon
        /// </summary>
        public bool IsRT6_6000
        {
            get { return m_bIsRT6_6000; }
            set { m_bIsRT6_6000 = value; SetModifiedProperties(BeaconPropertyModified.IsRT6_6000); }
        }

        public double Pitch
        {
            // Attitude and position values are stored as reported, flagged on every assignment,
            // and carried by Update each under its own flag.
            get { return m_dPitch; }
            set { m_dPitch = value; SetModifiedProperties(BeaconPropertyModified.Pitch); }
        }

        public double Roll
        {
            get { return m_dRoll; }
            set { m_dRoll = value; SetModifiedProperties(BeaconPropertyModified.Roll); }
        }

        public double Heading
        {
            get { return m_dHeading; }
            set { m_dHeading = value; SetModifiedProperties(BeaconPropertyModified.Heading); }
        }

        public double Depth
        {
            get { return m_dDepth; }
            set { m_dDepth = value; SetModifiedProperties(BeaconPropertyModified.Depth); }
        }

        public double Latitude
        {
            get { return m_dLatitude; }
            set { m_dLatitude = value; SetModifiedProperties(BeaconPropertyModified.Latitude); }
        }

        public double Longitude
        {
            get { return m_dLongitude; }
            set { m_dLongitude = value; SetModifiedProperties(BeaconPropertyModified.Longitude); }
        }

        public bool LBLMode
        {
            // LBLMode, CovertMode and BeaconLockedStatus store and flag every assignment without
            // comparing.
            get { return m_bLBLMode; }
            set
            {
                m_bLBLMode = value;
                SetModifiedProperties(BeaconPropertyModified.LBLMode);
            }
        }

        public bool CovertMode
        {
            get { return m_bCovertMode; }
            set
            {
                m_bCovertMode = value;
                SetModifiedProperties(BeaconPropertyModified.CovertMode);
            }
        }

        public bool BeaconLockedStatus
        {
            get { return m_bBeaconLockedStatus; }
            set
            {
                m_bBeaconLockedStatus = value;
                SetModifiedProperties(BeaconPropertyModified.BeaconLockedStatus);
            }
        }

        public double DefaultTurnAroundTime
        {
            // Writes the same field as TurnAroundTime but bypasses its guards, the
            // VirtualBeaconCollection entries and the fixed 125 and 320 values, and flags only a
            // real change. Update assigns it before TurnAroundTime so the raw stored value is
            // copied even when the guarded setter would drop the assignment.
            get { return m_nTurnAroundTime; }
            set
            {
                if (m_nTurnAroundTime != value)
                {
                    m_nTurnAroundTime = value;
                    SetModifiedProperties(BeaconPropertyModified.TurnAroundTime);
                }
            }
        }

        public double Validationlevel
        {
            // Writes only the validation level; DetectionLevel overwrites it with the detection
            // level on its next change.
            get { return m_dValidationLevel; }
            set
            {
                m_dValidationLevel = value;
                SetModifiedProperties(BeaconPropertyModified.ValidationLevel);
            }
        }

        public int TransceiverGain
        {
            // Flags every assignment; SetDefaultPowerAndGain writes either -1 or a 5G receive
            // attenuation here.
            get { return m_TransceiverRxGain; }
            set
            {
                m_TransceiverRxGain = value;
                SetModifiedProperties(BeaconPropertyModified.TransceiverGain);
            }
        }

        public object[] RemoveWideband2Addresses(object[] addresses)
        {
            return null;
        }

        /// <summary>
        /// Set whether the beacon is enabled
        /// </summary>
        public bool Enabled
        {
            get { return m_bEnabled; }
            // Flags every assignment; Update copies it under the Enabled flag.
            set
            {
                m_bEnabled = value;
                SetModifiedProperties(BeaconPropertyModified.Enabled);
            }
        }

        /// <summary>
        /// Set whether the beacon is tracked
        /// </summary>
        public bool IsTracked
        {
            get { return m_bIsTracked; }
            // Flags every assignment.
            set
            {
                m_bIsTracked = value;
                SetModifiedProperties(BeaconPropertyModified.IsTracked);
            }
        }

        public bool BatteryLow
        {
            get { return m_bBatteryLow; }
            // Only a real change is stored and flagged.
            set
            {
                if (m_bBatteryLow != value)
                {
                    m_bBatteryLow = value;
                    SetModifiedProperties(BeaconPropertyModified.BatteryLow);
                }
            }
        }

        /// <summary>
        /// Returns the most recent sensor observations requested via a JSR
        /// </summary>
        public IBeaconSensorObs SensorObservationsForRemoteRequest { get; set; }

        public Battery_Type BatteryType
        {
            get { return m_eBatteryType; }
            // Only a real change is flagged; the type picks the cycle figure in
            // GetBatteryLifeRemainingAsPercent.
            set
            {
                if (m_eBatteryType != value)
                {
                    m_eBatteryType = value;
                    SetModifiedProperties(BeaconPropertyModified.BatteryType);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the battery voltage
        /// </summary>
        public double BatteryVoltage
        {
            get { return m_dBatteryVoltage; }
            // Flags every assignment; -1 until a reading arrives.
            set
            {
                m_dBatteryVoltage = value;
                SetModifiedProperties(BeaconPropertyModified.BatteryVoltage);
            }
        }

        /// <summary>
        /// Gets/Sets the battery life remaining in %
        /// </summary>
        public double BatteryRemaining
        {
            get { return m_dBatteryRemaining; }
            set
            {
                m_dBatteryRemaining = value;
                SetModifiedProperties(BeaconPropertyModified.BatteryRemaining);
            }
        }

        /// <summary>
        /// Gets/Sets the number of batteries in the beacon
        /// </summary>
        public int NumberOfBatteries
        {
            get { return m_nNumberOfBatteries; }
            // NumberOfBatteries and BatteryCount are separate fields; only BatteryCount feeds
            // GetBatteryLifeRemainingAsPercent, and only BatteryCount checks for a real change.
            set
            {
                m_nNumberOfBatteries = value;
                SetModifiedProperties(BeaconPropertyModified.NumberOfBatteries);
            }
        }

        /// <summary>
        /// Gets/Sets number of batteries used.
        /// </summary>
        public int BatteryCount
        {
            get { return m_nBatteryCount; }
            set
            {
                if (m_nBatteryCount != value)
                {
                    m_nBatteryCount = value;
                    SetModifiedProperties(BeaconPropertyModified.BatteryCount);
                }
            }
        }

        /// <summary>
        /// The UID identifying the transceiver the beacon is currently sending telemetry to
        /// </summary>
        public DeviceUID TelemetryTranceiver
        {
            get { return m_nTelemetryTransceiver; }
            set
            {
                // A change is recorded when a value arrives with none stored, or when both exist
                // and their Value members differ. A null assignment never changes or clears the
                // stored transceiver.
                if (m_nTelemetryTransceiver == null && value != null || (value != null && m_nTelemetryTransceiver.Value != value.Value))
                {
                    m_nTelemetryTransceiver = value;
                    SetModifiedProperties(BeaconPropertyModified.TelemetryTransceiver);
                }
            }
        }

        public Transmit_Power BeaconRangingPower
        {
            // Routed by connection index like ActivityTime: the base field at zero or below, the
            // entry's RangePower above zero. The flag is raised on every assignment in either
            // case.
            get
            {
                Transmit_Power txp;
                if (this.GetConnectionIndex() <= 0)
                {
                    txp = this.m_eBeaconTransmitPower;
                }
                else
                {
                    txp = this.VirtualBeaconCollection[this.GetConnectionIndex()].RangePower;
                }
                return txp;
            }
            set
            {
                if (this.GetConnectionIndex() > 0)
                {
                    this.VirtualBeaconCollection[this.GetConnectionIndex()].RangePower = value;
                }
                else
                {
                    this.m_eBeaconTransmitPower = value;
                }
                SetModifiedProperties(BeaconPropertyModified.BeaconTransmitPower);
            }
        }

        public Gain_Levels BeaconReceiveGain
        {
            // Not routed by connection index; one receive gain covers every system, and every
            // assignment is flagged.
            get { return m_eBeaconReceiveGain; }

            set
            {
                m_eBeaconReceiveGain = value;
                SetModifiedProperties(BeaconPropertyModified.BeaconReceiveGain);
            }
        }

        /// <summary>
        /// Enables/Disables the transceiver ability to receive 64 conversation rounds of telemetry
        /// </summary>
        public bool SmsTrackingEnabled
        {
            get { return m_bSmsTrackingEnabled; }
            set
            {
                // ANDed with ProductSettings.SupportsTelemetryTracking, so on products without
                // telemetry tracking this stays false and the non-SMS speeds remain in use, while
                // the flag is still raised.
                m_bSmsTrackingEnabled = ProductSettings.SupportsTelemetryTracking & value;
                SetModifiedProperties(BeaconPropertyModified.SmsTrackingEnabled);
            }
        }


        public Transmit_Telemetry TransmitTelemetrySpeed
        {
            // Reads and writes m_TransmitTelemetry while SMS tracking is off and
            // m_smsTransmitTelemetrySpeed while it is on, leaving the other slot untouched.
            // Toggling SmsTrackingEnabled therefore switches the reported speed without losing
            // either stored value.
            get
            {
                if (!m_bSmsTrackingEnabled)
                {
                    return m_TransmitTelemetry;
                }
                return m_smsTransmitTelemetrySpeed;
            }
            set
            {
                if (m_bSmsTrackingEnabled)
                {
                    m_smsTransmitTelemetrySpeed = value;
                }
                else
                {
                    m_TransmitTelemetry = value;
                }
                SetModifiedProperties(BeaconPropertyModified.TransmitTelemetry);
            }
        }

        public Receive_Telemetry ReceiveTelemetrySpeed
        {
            // The same two-slot scheme as TransmitTelemetrySpeed, for the receive direction.
            get
            {
                if (!m_bSmsTrackingEnabled)
                {
                    return m_ReceiveTelemetry;
                }
                return m_smsReceiveTelemetrySpeed;
            }
            set
            {
                if (m_bSmsTrackingEnabled)
                {
                    m_smsReceiveTelemetrySpeed = value;
                }
                else
                {
                    m_ReceiveTelemetry = value;
                }
                SetModifiedProperties(BeaconPropertyModified.ReceiveTelemetry);
            }
        }

        public bool Release
        {
            get { return m_bEmergencyRelease; }
            // Flags every assignment; the copy constructor and Update both carry it.
            set
            {
                m_bEmergencyRelease = value;
                SetModifiedProperties(BeaconPropertyModified.Release);
            }
        }

        /// <summary>
        /// Gets/Sets the beacon power
        /// </summary>
        public Range_Power TransceiverRangingPower
        {
            get { return m_TransceiverRangePower; }
            // Only a real change is flagged; SetDefaultPowerAndGain always sets it from the
            // transceiver lookup.
            set
            {
                if (m_TransceiverRangePower != value)
                {
                    m_TransceiverRangePower = value;
                    SetModifiedProperties(BeaconPropertyModified.TransceiverRangePower);
                }
            }
        }

        public Telemetry_Power TelemetryPower
        {
            get { return m_eTelemetryPower; }
            // TelemetryPower, TelemetryGain and TelemetryWait flag every assignment. Update copies
            // the gain together with UsingExtra6GTurnAroundTimes under the TelemetryGain flag.
            set
            {
                m_eTelemetryPower = value;
                SetModifiedProperties(BeaconPropertyModified.TelemetryPower);
            }
        }

        public int TelemetryGain
        {
            get { return m_eTelemetryGain; }
            set
            {
                m_eTelemetryGain = value;
                SetModifiedProperties(BeaconPropertyModified.TelemetryGain);
            }
        }

        public Telemetry_Wait TelemetryWait
        {
            get { return m_eTelemetryWait; }
            set
            {
                m_eTelemetryWait = value;
                SetModifiedProperties(BeaconPropertyModified.TelemetryWait);
            }
        }

        public RiserAngleStatusData RiserAngleStatus
        {
            get { return m_RiserAngleStatusData; }
            // Stores and flags every assignment.
            set
            {
                m_RiserAngleStatusData = value;
                SetModifiedProperties(BeaconPropertyModified.RiserAngleStatus);
            }
        }

        public double GetMinRxThreshold()
        {
            // Returns 33 when the address value is above 5001 or the address's channel information
            // is an IAODCChannel, and 40 otherwise; address 101 on any other channel type gets 40.
            double dMinRxThreshold = 0;

            if (Address.Value > 5001)
            {
                dMinRxThreshold = 33.0;
            }
            else if(this.Address.ChannelInformation is IAODCChannel)
            {
                dMinRxThreshold = 33.0;
            }
            else
            {
                dMinRxThreshold = 40.0;
            }

            return dMinRxThreshold;
        }

        /// <summary>
        /// Returns the battery level in percentage. Uses the beacons batterytype and battery count values.
        /// </summary>
        public virtual double GetBatteryLifeRemainingAsPercent()
        {
            // The battery type picks a cycle figure: Alkaline 60, Lithium 100, Lithium2 30; NiCad,
            // NiMH and any other type keep -1. With a figure, BatteryCount / 10 is a used fraction
            // and the result is 100 minus that fraction times 100 over the figure, rounded up.
            // Lithium with BatteryCount 25 gives 100 - 250 / 100 = 97.5, returned as 98; Alkaline
            // with 30 gives 95. Without a figure the result is Ceiling(-1) = -1.
            double dCount = -1;
            double dBatteryCircle = -1;
            switch (m_eBatteryType)
            {
                case Battery_Type.Alkaline:
                    dBatteryCircle = 60;
                    break;
                case Battery_Type.Lithium:
                    dBatteryCircle = 100;
                    break;
                case Battery_Type.Lithium2:
                    dBatteryCircle = 30;
                    break;
                case Battery_Type.NiCad:
                    dBatteryCircle = -1;
                    break;
                case Battery_Type.NiMH:
                    dBatteryCircle = -1;//has to be something
                    break;
            }

            if (dBatteryCircle > 0)
            {
                double dBatteriesUsedPersentage = (((double)(BatteryCount)) / 10);
                dCount = 100 - ((dBatteriesUsedPersentage * 100) / dBatteryCircle);            
            }

            return System.Math.Ceiling(dCount);
        }

        /// <summary>
        /// Get/Set the most recent (440 protocol sensor measurement)
        /// </summary>
        public IDepthObs MostRecentDepthSensorReading
        {
            get { return m_MostRecentDepthSensorReading; }
            // The four most recent observation properties store the reference as given and flag
            // every assignment; the copy constructor assigns the same references to the copy.
            set
            {
                m_MostRecentDepthSensorReading = value;
                SetModifiedProperties(BeaconPropertyModified.MostRecentDepthSensorReading);
            }
        }

        /// <summary>
        /// Get/Set the most recent temperature obs
        /// (for 6G gyro beacons)
        /// </summary>
        public ITemperatureObs MostRecentTemperatureObs
        {
            get { return m_MostRecentTemperatureObs; }
            set
            {
                m_MostRecentTemperatureObs = value;
                SetModifiedProperties(BeaconPropertyModified.MostRecentTemperatureObs);
            }
        }

        /// <summary>
        /// Get/Set the most recent sound speed obs
        /// (for 6G gyro beacons)
        /// </summary>
        public ISoundSpeedObs MostRecentSoundSpeedObs
        {
            get { return m_MostRecentSoundSpeedObs; }
            set
            {
                m_MostRecentSoundSpeedObs = value;
                SetModifiedProperties(BeaconPropertyModified.MostRecentSoundSpeedObs);
            }
        }

        /// <summary>
        /// Get/Set the most recent pitch roll heading sensor measurement (for 440 gyro beacons)
        /// </summary>
        public IPitchRollHeadingObs MostRecentPitchRollHeadingSensorReading
        {
            get { return m_MostRecentPitchRollHeading; }
            set
            {
                m_MostRecentPitchRollHeading = value;
                SetModifiedProperties(BeaconPropertyModified.MostRecentPitchRollHeadingSensorReading);
            }
        }

        /// <summary>
        /// Returns null here; virtual so a derived type can supply its range power list.
        /// </summary>
        public virtual List<Transmit_Power> GetRangePowerList()
        {
            return null;
        }

        /// <summary>
        /// The base version sets the start and telemetry powers to 0 and leaves nNavPower as the
        /// caller passed it; eTransmitPower is not read.
        /// </summary>
        public virtual void AlignPowerLevels(Transmit_Power eTransmitPower, ref int nNavPower, ref int nStartPower, ref int nTelemetryPower)
        {
            nStartPower = 0;
            nTelemetryPower = 0;
        }

        /// <summary>
        /// Get/Set whether the beacon is in discovery mode
        /// </summary>
        public bool DiscoveryMode
        {
            get { return m_bDiscoveryMode; }
            // Flags every assignment.
            set
            {
                m_bDiscoveryMode = value;
                SetModifiedProperties(BeaconPropertyModified.DiscoveryMode);
            }
        }

        /// <summary>
        /// user has explicitely disabled the beacon in the beacon properties dialog
        /// </summary>
        public bool UserDisableBeaconRequest
        {
            get { return m_bUserDisableBeaconRequest; }
            // Backs onto the public field m_bUserDisableBeaconRequest, which can also be written
            // directly without raising a flag.
            set
            {
                m_bUserDisableBeaconRequest = value;
                SetModifiedProperties(BeaconPropertyModified.UserDisableBeaconRequest);
            }
        }
		
		/// <summary>
		/// Get/Set the beacon protocol version number
		/// </summary>
		public string ProtocolVersion
		{
            get 
            { 
                return m_sProtocolVersion; 
            }
            // Flags every assignment; UseTS9DepthMode reads this value.
            set
            {
                m_sProtocolVersion = value;
                SetModifiedProperties(BeaconPropertyModified.ProtocolVersion);
            }
        }

        public bool UseTS9DepthMode
        {
            // Parses ProtocolVersion with the invariant culture and returns true when the number is
            // 2.04 or higher and the UsePPDInsteadOfTS9 setting read at type load was false. "2.1"
            // gives true, "2.03" gives false, and an empty or non-numeric version gives false.
            get
            {
                double dProtocalVersion;
                if (Double.TryParse(ProtocolVersion, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dProtocalVersion))
                {
                    if (dProtocalVersion >= 2.04 && !m_UsePPDInsteadOfTS9)
                        return true;
                }
                return false;
            }
        }

        public Ixmebex.Acoustics.Interfaces.Frequency_Band FrequencyBand
        {
            get { return m_eFrequencyBand; }
            // Flags every assignment; the Address setter reads it to choose wideband reply
            // channels.
            set
            {
                m_eFrequencyBand = value;
                SetModifiedProperties(BeaconPropertyModified.FrequencyBand);
            }
        }

        /// <summary>
        /// Get only; the collection's entries are changed through its indexer by the
        /// connection-aware properties.
        /// </summary>
        public VirtualBeaconCollection VirtualBeaconCollection
        {
            get { return m_VirtualBeaconCollection; }
        }


        /// <summary>
        /// Cross Correlation diagnostics
        /// </summary>
        public bool CorrelationScore
        {
            get { return m_correlationScore; }
            // The diagnostic switches from here down each store the value and raise their own flag
            // on every assignment; Update copies each under that flag.
            set
            {
                m_correlationScore = value;
                this.SetModifiedProperties(BeaconPropertyModified.CorrelationScore);
            }
        }

        /// <summary>
        /// Signal To Noise diagnostics
        /// </summary>
        public bool SignalToNoiseLevel
        {
            get { return m_signalToNoiseLevel; }
            set
            {
                m_signalToNoiseLevel = value;
                this.SetModifiedProperties(BeaconPropertyModified.SignalToNoiseLevel);
            }
        }

        /// <summary>
        /// Signal Relative to Full Scale (Amplitude) diagnostics
        /// </summary>
        public bool SignalRelativeToFullScale
        {
            get { return m_signalRelativeToFullScale; }
            set
            {
                m_signalRelativeToFullScale = value;
                this.SetModifiedProperties(BeaconPropertyModified.SignalRelativeToFullScale);
            }
        }

        /// <summary>
        /// Doppler Estimate diagnostics
        /// </summary>
        public bool DopplerEstimate
        {
            get { return m_dopplerEstimate; }
            set
            {
                m_dopplerEstimate = value;
                this.SetModifiedProperties(BeaconPropertyModified.DopplerEstimate);
            }
        }

        /// <summary>
        /// Channel Plot Detection Estimate diagnostics
        /// </summary>
        public bool ChannelPlotDetectionEstimate
        {
            get { return m_channelPlotDetectionEstimate; }
            set
            {
                m_channelPlotDetectionEstimate = value;
                this.SetModifiedProperties(BeaconPropertyModified.ChannelPlotDetectionEstimate);
            }
        }

        /// <summary>
        /// Telemetry Received diagnostics
        /// </summary>
        public bool TelemetryReceived
        {
            get { return m_telemetryReceived; }
            set
            {
                m_telemetryReceived = value;
                this.SetModifiedProperties(BeaconPropertyModified.TelemetryReceived);
            }
        }

        /// <summary>
        /// Telemetry Errors diagnostics
        /// </summary>
        public bool TelemetryErrors
        {
            get { return m_telemetryErrors; }
            set
            {
                m_telemetryErrors = value;
                this.SetModifiedProperties(BeaconPropertyModified.TelemetryErrors);
            }
        }

        /// <summary>
        /// Chirp Detection diagnostics
        /// </summary>
        public bool ChirpDetectionDiagnostics
        {
            get { return m_chirpDetectionDiagnostics; }
            set
            {
                m_chirpDetectionDiagnostics = value;
                this.SetModifiedProperties(BeaconPropertyModified.ChirpDetectionDiagnostics);
            }
        }

        /// <summary>
        /// Plain auto property with no flag. Update copies it under the DetectionLevel flag
        /// together with DetectionElementValue.
        /// </summary>
        public bool DetectionElement { get; set; }

        /// <summary>
        /// Spatial Correlation Channels Results diagnostics
        /// </summary>
        public bool SpatialCorrelationResults
        {
            get { return m_spatialCorrelationResults; }
            set
            {
                m_spatialCorrelationResults = value;
                this.SetModifiedProperties(BeaconPropertyModified.SpatialCorrelationResults);
            }
        }

        /// <summary>
        /// Multi Channel diagnostics
        /// </summary>
        public bool MultiChannelDiagnostics
        {
            get { return m_multiChannelDiagnostics; }
            set
            {
                m_multiChannelDiagnostics = value;
                this.SetModifiedProperties(BeaconPropertyModified.MultiChannelDiagnostics);
            }
        }

        /// <summary>
        /// InterferenceLevel (Noise In Band) diagnostics
        /// </summary>
        public bool InterferenceLevel
        {
            get { return m_interferenceLevel; }
            set
            {                
                m_interferenceLevel = value;
                this.SetModifiedProperties(BeaconPropertyModified.InterferenceLevel);
            }
        }

        public bool IsWMT
        {
            get { return m_IsWMT; }
            // Stores and flags every assignment; the flag takes part in the compatt test in
            // SetDefaultPowerAndGain.
            set
            {
                m_IsWMT = value;
                SetModifiedProperties(BeaconPropertyModified.IsWMT);
            }
        }

        public bool IsWRT
        {
            get { return m_IsWRT; }
            // Stores and flags every assignment; SetDefaultPowerAndGain gives these beacons the
            // WRT power list and High ranging power.
            set
            {
                m_IsWRT = value;
                SetModifiedProperties(BeaconPropertyModified.IsWRT);
            }
        }

        public bool IsNanoTransponder
        {
            get { return m_IsNanoTransponder; }
            // Stores and flags every assignment; SetDefaultPowerAndGain looks these beacons up in
            // the Nano table and gives them the Nano power list.
            set
            {
                m_IsNanoTransponder = value;
                SetModifiedProperties(BeaconPropertyModified.IsNanoTransponder);
            }
        }

        public bool IsDmb
        {
            get { return m_IsDmb; }
            // Stores without raising a flag, and Update has no branch for it, so only the copy
            // constructor carries it.
            set
            {
                m_IsDmb = value;
            }
        }

        /// <summary>
        /// Indicates if this is an HPR beacon
        /// </summary>
        public bool IsHPR { get; set; } // Note: Initialized via BeaconInfo serializable.

        public bool IsWSM6Plus
        {
            get { return m_IsWSM6Plus; }
            // Stores and flags every assignment; the flag takes part in the compatt test in
            // SetDefaultPowerAndGain.
            set { m_IsWSM6Plus = value; SetModifiedProperties(BeaconPropertyModified.IsWSM6Plus); }
        }

        public bool IsAvTrak2
        {
            get { return m_IsAvTrak2; }
            // IsAvTrak2 and IsAvTrak6 take part in the compatt test in SetDefaultPowerAndGain;
            // IsAvTrak6HP and IsRovNav below do not.
            set
            {
                m_IsAvTrak2 = value;
                SetModifiedProperties(BeaconPropertyModified.IsAvTrak2);
            }
        }

        public bool IsAvTrak6
        {
            get { return m_IsAvTrak6; }
            set
            {
                m_IsAvTrak6 = value;
                SetModifiedProperties(BeaconPropertyModified.IsAvTrak6);
            }
        }

        public bool IsAvTrak6HP
        {
            get { return m_IsAvTrak6HP; }
            set
            {
                m_IsAvTrak6HP = value;
                SetModifiedProperties(BeaconPropertyModified.IsAvTrak6HP);
            }
        }

        public bool IsRovNav
        {
            get { return m_IsRovNav; }
            set
            {
                m_IsRovNav = value;
                SetModifiedProperties(BeaconPropertyModified.IsRovNav);
            }
        }

        /// <summary>
        /// Indicates if this is a US700 and thus uses the standard transducer rather than the extra 6G transducer, there are two implementatons of the same lookup table in lookuptable.cs and lookuptable2.cs, this indicates which to use 
        /// </summary>
        public bool UsingExtra6GTurnAroundTimes
        {
            get { return m_Extra6GTATs; }
            // Raises no flag of its own; Update copies it under the TelemetryGain flag instead.
            set { m_Extra6GTATs = value; }
        }

        /// <summary>
        /// Signal In Band Noise diagnostics
        /// </summary>
        public bool SignalInBandNoise
        {
            get { return m_signalInBandNoise; }
            // Stores and flags every assignment.
            set
            {
                m_signalInBandNoise = value;
                this.SetModifiedProperties(BeaconPropertyModified.SignalInBandNoise);
            }
        }

        /// <summary>
        /// Signal Level diagnostics
        /// </summary>
        public bool SignalLevel
        {
            get { return m_signalLevel; }
            set
            {
                m_signalLevel = value;
                this.SetModifiedProperties(BeaconPropertyModified.SignalLevel);
            }
        }

        /// <summary>
        /// TrueTimeOfFlight, RequiresSpatialCorrelation and DetectionElementValue are plain auto
        /// properties with no flag; the copy constructor copies the last two but not
        /// TrueTimeOfFlight.
        /// </summary>
        public bool TrueTimeOfFlight { get; set; }

        public bool RequiresSpatialCorrelation { get; set; }

        public int DetectionElementValue { get; set; }

        /// <summary>
        /// Cross Correlation Diagnostic Value (used to get status)
        /// </summary>
        public int CrossCorrelationValue
        {
            get { return m_iCrossCorrelationValue; }
            set
            {
                // A changed value recomputes CrossCorrelationStatus through DiagnosticUtils and
                // raises both the AcousticLinkStatus flag and its own; an equal value does
                // nothing.
                if (m_iCrossCorrelationValue != value)
                {
                    m_iCrossCorrelationValue = value;
                    m_CrossCorrelationStatus = DiagnosticUtils.GetCrossCorrelationStatusfromValue(m_iCrossCorrelationValue);

                    SetModifiedProperties(BeaconPropertyModified.AcousticLinkStatus, BeaconPropertyModified.CrossCorrelationValue);
                }
            }
        }

        /// <summary>
        /// Cross Correlation Diagnostic Status related to the value
        /// </summary>
        public AcousticLinkStatus CrossCorrelationStatus
        {
            get { return m_CrossCorrelationStatus; }
            // Setting a status directly flags only the status and does not touch the value, so the
            // next change of value overwrites it with a recomputed status.
            set
            {
                m_CrossCorrelationStatus = value;
                SetModifiedProperties(BeaconPropertyModified.CrossCorrelationStatus);
            }
        }

        /// <summary>
        /// Signal To Noise Diagnostic Value (used to get status)
        /// </summary>
        public double SignalToNoiseValue
        {
            get { return m_iSignalToNoiseValue; }
            set
            {
                // The same pattern for signal to noise; with the initial NaN the comparison is
                // always unequal, so the first assignment always computes a status.
                if (m_iSignalToNoiseValue != value)
                {
                    m_iSignalToNoiseValue = value;
                    m_SignalToNoiseStatus = DiagnosticUtils.GetSignalToNoiseStatusfromValue(m_iSignalToNoiseValue);

                    SetModifiedProperties(BeaconPropertyModified.AcousticLinkStatus, BeaconPropertyModified.SignalToNoiseValue);
                }
            }
        }

        /// <summary>
        /// SSignal To Noise Diagnostic Status related to the value
        /// </summary>
        public AcousticLinkStatus SignalToNoiseStatus
        {
            get { return m_SignalToNoiseStatus; }
            set
            {
                m_SignalToNoiseStatus = value;
                SetModifiedProperties(BeaconPropertyModified.SignalToNoiseStatus);
            }
        }

        /// <summary>
        /// Amplitude Diagnostic Value (used to get status)
        /// </summary>
        public int AmplitudeValue
        {
            get { return m_iAmplitudeValue; }
            set
            {
                // The same pattern for amplitude, through
                // DiagnosticUtils.GetAmplitudeStatusfromValue.
                if (m_iAmplitudeValue != value)
                {
                    m_iAmplitudeValue = value;
                    m_AmplitudeStatus = DiagnosticUtils.GetAmplitudeStatusfromValue(m_iAmplitudeValue);

                    SetModifiedProperties(BeaconPropertyModified.AcousticLinkStatus, BeaconPropertyModified.AmplitudeValue);
                }
            }
        }

        /// <summary>
        /// Amplitude Diagnostic Status related to the value
        /// </summary>
        public AcousticLinkStatus AmplitudeStatus
        {
            get { return m_AmplitudeStatus; }
            set
            {
                m_AmplitudeStatus = value;
                SetModifiedProperties(BeaconPropertyModified.AmplitudeStatus);
            }
        }

        /// <summary>
        /// Interference Diagnostic Value (used to get status)
        /// </summary>
        public int InterferenceLevelValue
        {
            get { return m_iInterferenceLevelValue; }
            set
            {
                // The same pattern for interference level, through
                // DiagnosticUtils.GetInterferenceLevelStatusfromValue.
                if (m_iInterferenceLevelValue != value)
                {
                    m_iInterferenceLevelValue = value;
                    m_InterferenceLevelStatus = DiagnosticUtils.GetInterferenceLevelStatusfromValue(m_iInterferenceLevelValue);

                    SetModifiedProperties(BeaconPropertyModified.AcousticLinkStatus, BeaconPropertyModified.InterferenceLevelValue);
                }
            }
        }

        /// <summary>
        /// Interference Diagnostic Status related to the value
        /// </summary>
        public AcousticLinkStatus InterferenceLevelStatus
        {
            get { return m_InterferenceLevelStatus; }
            set
            {
                m_InterferenceLevelStatus = value;
                SetModifiedProperties(BeaconPropertyModified.InterferenceLevelStatus);
            }
        }


        /// <summary>
        /// FEC Diagnostic Value
        /// </summary>
        public int ForwardErrorCorrectionValue
        {
            get { return m_iForwardErrorCorrectionValue; }
            // Flags every assignment; no status is derived from this value.
            set
            {
                m_iForwardErrorCorrectionValue = value;
                SetModifiedProperties(BeaconPropertyModified.ForwardErrorCorrectionValue);
            }
        }

        #region IModemProperties Members
        /// <summary>
        /// The explicit IModemProperties members forward to m_ModemProperties with no flags, so
        /// only the copy constructor passes modem settings to another instance.
        /// </summary>
        int IModemProperties.Port
        {
            get { return m_ModemProperties.Port; }
            set { m_ModemProperties.Port = value; }
        }

        int IModemProperties.MasterMode
        {
            get { return m_ModemProperties.MasterMode; }
            set { m_ModemProperties.MasterMode = value; }
        }

        int IModemProperties.MasterRetries
        {
            get { return m_ModemProperties.MasterRetries; }
            set { m_ModemProperties.MasterRetries = value; }
        }

        int IModemProperties.SubframesMissed
        {
            get { return m_ModemProperties.SubframesMissed; }
            set { m_ModemProperties.SubframesMissed = value; }
        }

        int IModemProperties.DataDelay
        {
            get { return m_ModemProperties.DataDelay; }
            set { m_ModemProperties.DataDelay = value; }
        }

        int IModemProperties.ModemDelay
        {
            get { return m_ModemProperties.ModemDelay; }
            set { m_ModemProperties.ModemDelay = value; }
        }

        int IModemProperties.UplinkDelay
        {
            get { return m_ModemProperties.UplinkDelay; }
            set { m_ModemProperties.UplinkDelay = value; }
        }

        int IModemProperties.TelemetryScheme
        {
            get { return m_ModemProperties.TelemetryScheme; }
            set { m_ModemProperties.TelemetryScheme = value; }
        }

        int IModemProperties.InterCharacterTime
        {
            get { return m_ModemProperties.InterCharacterTime; }
            set { m_ModemProperties.InterCharacterTime = value; }
        }

        #endregion

        /// <summary>
        /// Gets the ChannelInformation for the current address and frequency
        /// </summary>
        public ChannelInformation GetCurrentInterrogateChannelInformation()
        {
            ChannelInformation channelInformation = null;
            // Asks GetChannelInfoForAddress for the current address value with bGetFullList true,
            // unlike the Address setter, which passes false.
            List<ChannelInformation> info = GetChannelInfoForAddress(this.Address.Value, true);
            foreach (ChannelInformation channelInfo in info)
            {

                // An entry matches only when channel ID, channel enum and the first entry of
                // FrequencyHz all equal those of InterrogateChannel. The first match wins, and the
                // result is null when nothing matches or InterrogateChannel is null.
                if (this.InterrogateChannel != null && channelInfo.InterrogateChannel.ChannelID == this.InterrogateChannel.ChannelID &&
                    channelInfo.InterrogateChannel.ChannelEnum == this.InterrogateChannel.ChannelEnum &&
                    channelInfo.InterrogateChannel.FrequencyHz[0] == this.InterrogateChannel.FrequencyHz[0])
                {
                    channelInformation = channelInfo;
                    break;
                }
            }

            return channelInformation;
        }

        /// <summary>
        /// Clones through the copy constructor, which also takes the modified flags from this
        /// instance.
        /// </summary>
        public override DeviceProperties Clone()
        {
            Object returnObj = new BeaconProperties(this);

            return (DeviceProperties)returnObj;
        }

        public BeaconProperties()
        {
            // Goes through the Address setter, which registers address 101 with AddressLookupTable
            // and derives channel information, available addresses and the reply channel.
            this.Address = new Beacon_Address(101);

            // Sporradic addition to the xml we serialize to, some xml oddly contains the DefaultOperatingDepthMetres as invariant culture so never parsed the settings as we load them
            double nDefaultOperatingRangeMeters = Double.Parse(m_AppSerializer.GetSettingsData("Job", "DefaultOperatingDepthMetres"), System.Globalization.CultureInfo.InvariantCulture);

            // A range below ProductSettings.GetMinimumOperatingRangePossible() is raised to that
            // minimum before it is stored.
            if (nDefaultOperatingRangeMeters < ProductSettings.GetMinimumOperatingRangePossible())
            {
                nDefaultOperatingRangeMeters = ProductSettings.GetMinimumOperatingRangePossible();
            }
            this.OperatingRangeMetres = nDefaultOperatingRangeMeters;

            // Flags raised by the setters above are cleared, so a new instance reports no
            // modifications.
            ClearModifiedPropertyFlags();
        }

        /// <summary>
        /// Sets the default beacon and transceiver power and gain levels for the operating range
        /// </summary>
        public void SetDefaultPowerAndGain(bool bIs6GTransceiver, DeviceGeneration eDeviceGeneration, TransducerType eTransducerType, List<int> realTelemetryPower = null)
        {
            // The beacon counts as compatt unless it is flagged as WMT, WSM6Plus, AvTrak2, AvTrak6
            // or HPR; CheckIfCompattByBeaconType can then force the answer from BeaconType.
            bool bIsCompatt = !IsWMT && !IsWSM6Plus && !IsAvTrak2 && !IsAvTrak6 && !IsHPR;
            bIsCompatt = CheckIfCompattByBeaconType(bIsCompatt);

            // The transceiver lookup uses generation Six when bIs6GTransceiver is true and Five
            // otherwise, independently of the beacon generation passed in.
            DeviceGeneration eTransceiverGeneration = DeviceGeneration.Six;
            if (!bIs6GTransceiver)
            {
                eTransceiverGeneration = DeviceGeneration.Five;
            }

            PowerAndGain beaconPowerAndGain;
            // IsNanoTransponder beacons use their own table keyed only by range; other beacons are
            // looked up by generation, transducer type, range and compatt.
            if (IsNanoTransponder)
            {
                beaconPowerAndGain = PowerAndGainLookupTable.GetNanoPowerAndGain(OperatingRangeMetres);
            }
            else
            {
                beaconPowerAndGain = PowerAndGainLookupTable.GetPowerAndGain(eDeviceGeneration, eTransducerType, OperatingRangeMetres, bIsCompatt);
            }

            // The transceiver levels always come from the Transceiver transducer row for the same
            // range and compatt answer.
            PowerAndGain transceiverPowerAndGain = PowerAndGainLookupTable.GetPowerAndGain(eTransceiverGeneration, TransducerType.Transceiver, OperatingRangeMetres, bIsCompatt);

            // Outside generation Five a beacon navigation power of 0 is raised to 1.
            if (eDeviceGeneration != DeviceGeneration.Five && beaconPowerAndGain.NavigationPower == 0)
            {
                beaconPowerAndGain.NavigationPower = 1;
            }

            if (eDeviceGeneration == DeviceGeneration.Six)
            {
                // This cast throws InvalidCastException unless the instance implements
                // IType4Properties, so generation Six must only be passed for such beacons.
                IType4Properties type4Properties = (IType4Properties)this;

                // WRT beacons get the WRT power list and High ranging power; Nano beacons the Nano
                // list; others the 6G list for the transducer type and compatt. In each case both
                // the range and the normal power lists receive the same default list, and receive
                // gain becomes OperatingRange.
                if (IsWRT)
                {
                    type4Properties.SetRangePowerLevelList(PowerAndGainLookupTable.GetDefaultWRTPowerLevelList());
                    type4Properties.SetPowerLevelList(PowerAndGainLookupTable.GetDefaultWRTPowerLevelList());
                    BeaconRangingPower = Transmit_Power.High;
                    BeaconReceiveGain = Gain_Levels.OperatingRange;
                }
                else if (IsNanoTransponder)
                {
                    type4Properties.SetRangePowerLevelList(PowerAndGainLookupTable.GetDefaultNanoPowerLevelList());
                    type4Properties.SetPowerLevelList(PowerAndGainLookupTable.GetDefaultNanoPowerLevelList());
                    BeaconRangingPower = Transmit_Power.OperatingRange;
                    BeaconReceiveGain = Gain_Levels.OperatingRange;
                }
                else
                {
                    type4Properties.SetRangePowerLevelList(PowerAndGainLookupTable.GetDefault6GPowerLevelList(eTransducerType, bIsCompatt));
                    type4Properties.SetPowerLevelList(PowerAndGainLookupTable.GetDefault6GPowerLevelList(eTransducerType, bIsCompatt));
                    BeaconRangingPower = Transmit_Power.OperatingRange;
                    BeaconReceiveGain = Gain_Levels.OperatingRange;
                }

                // Transceiver gain becomes -1 only when the OperatingRangePowerAndGain setting is
                // exactly "true"; otherwise it keeps its current value.
                if (m_AppSerializer.GetSettingsData("DeviceManager", "OperatingRangePowerAndGain") == "true")
                {
                    TransceiverGain = -1;
                }
            }
            else
            {
                // Below generation Six the beacon uses OperatingRange power and gain, and the
                // transceiver gain comes from the 5G attenuation table indexed by the
                // transceiver's LinearGain.
                BeaconRangingPower = Transmit_Power.OperatingRange;
                BeaconReceiveGain = Gain_Levels.OperatingRange;

                object[] receiveAttenuations = TransceiverProperties.Get5GReceiveAttenuations();
                // A LinearGain above 3 takes the first attenuation; otherwise a LinearGain no
                // larger than the last index picks that entry, and anything else gets 40.
                // LinearGain 2 with four attenuations picks the third entry.
                if (transceiverPowerAndGain.LinearGain > 3)
                {
                    TransceiverGain = (int)receiveAttenuations[0];
                }
                else if (transceiverPowerAndGain.LinearGain <= receiveAttenuations.Length - 1)
                {
                    TransceiverGain = (int)receiveAttenuations[transceiverPowerAndGain.LinearGain];
                }
                else
                {
                    TransceiverGain = 40;
                }

                TransceiverRangingPower = (Range_Power)beaconPowerAndGain.NavigationPower;
            }

            // This final step sets TransceiverRangingPower and TelemetryPower on every path. With
            // a 6G transceiver, the navigation power goes through the MRT converter on
            // ProductSettings.IsRanger2Micro() products and the HPT converter otherwise, with
            // realTelemetryPower passed along, and telemetry power through the HPT telemetry
            // converter.
            if (bIs6GTransceiver)
            {
                if (ProductSettings.IsRanger2Micro())
                {
                    TransceiverRangingPower = PowerAndGainLookupTable.ConvertMRTRangePowerLevelToEnum(transceiverPowerAndGain.NavigationPower, realTelemetryPower);
                }
                else
                {
                    TransceiverRangingPower = PowerAndGainLookupTable.ConvertHptRangePowerLevelToEnum(transceiverPowerAndGain.NavigationPower, realTelemetryPower);
                }
                TelemetryPower = PowerAndGainLookupTable.ConvertHptTelemetryPowerLevelToEnum(transceiverPowerAndGain.TelemetryPower, null);
            }
            else
            {
                // Without a 6G transceiver the transceiver navigation power is cast straight to
                // both enums, so the two take the same numeric level.
                TelemetryPower = (Telemetry_Power)transceiverPowerAndGain.NavigationPower;
                TransceiverRangingPower = (Range_Power)transceiverPowerAndGain.NavigationPower;
            }
        }

        public global::CommandMode CommandMode
        {
            get { return m_CommandMode; }
            // Flags every assignment.
            set
            {
                m_CommandMode = value;
                SetModifiedProperties(BeaconPropertyModified.CommandMode);
            }
        }

		/// <summary>
		/// Runs once before first use of the class: it opens the shared settings serializer and
		/// reads UsePPDInsteadOfTS9 with bool.TryParse, so a missing or non-boolean value reads as
		/// false.
		/// </summary>
		static BeaconProperties()
		{
            //! Note this is temporary!
            m_AppSerializer = ApplicationSerializer.Open(false);

            bool.TryParse(m_AppSerializer.GetSettingsData("DeviceManager", "UsePPDInsteadOfTS9"), out m_UsePPDInsteadOfTS9);
		}

        public InterrogateMode InterrogateMode
        {
            get { return m_eInterrogateMode; }
            // Changing the mode changes what GetConnectionIndex returns, and so which storage
            // every connection-aware property reads and writes.
            set
            {
                m_eInterrogateMode = value;
                SetModifiedProperties(BeaconPropertyModified.InterrogateMode);
            }
        }

        /// <summary>
        /// Current remote time offset
        /// </summary>
        public double CurrentRemoteTimeOffset
        {
            // The time offset values live in m_TimeOffset. Each setter raises the shared
            // TimeFields flag, and Update has no branch for that flag.
            get { return m_TimeOffset.CurrentRemoteTimeOffset; }
            set
            {
                m_TimeOffset.CurrentRemoteTimeOffset = value;
                SetModifiedProperties(BeaconPropertyModified.TimeFields);
            }
        }

        /// <summary>
        /// Previous remote time offset
        /// </summary>
        public double PreviousRemoteTimeOffset
        {
            // Read only here; nothing in this class writes either previous offset.
            get { return m_TimeOffset.PreviousRemoteTimeOffset; }
        }

        /// <summary>
        /// Current local time offset
        /// </summary>
        public double CurrentLocalTimeOffset
        {
            get { return m_TimeOffset.CurrentLocalTimeOffset; }
            set
            {
                m_TimeOffset.CurrentLocalTimeOffset = value;
                SetModifiedProperties(BeaconPropertyModified.TimeFields);
            }
        }

        /// <summary>
        /// Previous local time offset
        /// </summary>
        public double PreviousLocalTimeOffset
        {
            get { return m_TimeOffset.PreviousLocalTimeOffset; }
        }

        /// <summary>
        /// True if the time offset is doppler compensated
        /// </summary>
        public bool IsTimeOffsetDopplerCompensated
        {
            get { return m_TimeOffset.IsDopplerCompensated; }
            set
            {
                m_TimeOffset.IsDopplerCompensated = value;
                SetModifiedProperties(BeaconPropertyModified.TimeFields);
            }
        }

        /// <summary>
        /// True if the time offset is valid
        /// </summary>
        public bool IsTimeOffsetValid
        {
            get { return m_TimeOffset.IsValid; }
            set
            {
                m_TimeOffset.IsValid = value;
                SetModifiedProperties(BeaconPropertyModified.TimeFields);
            }
        }

        /// <summary>
        /// Time of the last time offset update
        /// </summary>
        public DateTime LastTimeOffsetUpdate
        {
            get { return m_TimeOffset.LastUpdate; }
            set
            {
                m_TimeOffset.LastUpdate = value;
                SetModifiedProperties(BeaconPropertyModified.TimeFields);
            }
        }

        /// <summary>
        /// Type of addressing
        /// </summary>
        public AddressingType AddressingType
        {
            // Raises no flag itself, although Update copies it under the AddressingType flag; the
            // Address setter uses this value when listing available addresses.
            get { return m_addressingType; }
            set { m_addressingType = value; }
        }
	
        public BeaconProperties(BeaconProperties beaconProperties) : base(beaconProperties)
        {
            // A null source throws NullReferenceException before any copying starts.
            if (beaconProperties == null) throw new NullReferenceException("BeaconProperties == null in copy constructor");

            // All copying runs inside one try block that only logs exceptions, so a failure part
            // way leaves the remaining fields at their initial values.
            try 
            { 
                // The modified flags are taken from the source, so a clone can itself be passed to
                // Update and carry the same changes.
                this.ModifiedPropertiesCopy = beaconProperties.ModifiedPropertiesCopy;
                this.m_ModemProperties = beaconProperties.m_ModemProperties;
                this.m_dLatitude = beaconProperties.m_dLatitude;
                this.m_dLongitude = beaconProperties.m_dLongitude;
                this.m_eTransducerType = beaconProperties.m_eTransducerType;
                this.m_eBeaconStyle = beaconProperties.m_eBeaconStyle;
                this.m_nBeaconType = beaconProperties.m_nBeaconType;
                this.m_sBeaconNamePrefix = beaconProperties.m_sBeaconNamePrefix;

                #region Command Address

                // A null command address falls back to a copy of the source's main address with a
                // logged warning; if both are null the field keeps its initial address and an
                // error is logged.
                if (beaconProperties.m_CommandAddress != null)
                {
                    this.m_CommandAddress = new Beacon_Address(beaconProperties.m_CommandAddress);
                }
                else if (beaconProperties.m_Address != null)
                {
                    WindowsEvent.Log("BeaconProperties Clone constructor found null m_CommandAddress, therefore assigning it with m_Address", EventLogEntryType.Warning);
                    this.m_CommandAddress = new Beacon_Address(beaconProperties.m_Address);
                }
                else
                {
                    WindowsEvent.Log("BeaconProperties Clone constructor found null m_CommandAddress", EventLogEntryType.Error);
                }

                #endregion Command Address

                #region Release Address

                this.m_eReleaseType = beaconProperties.m_eReleaseType;
                this.m_eReleaseModule = beaconProperties.m_eReleaseModule;
                this.m_nWakeUpTone = beaconProperties.m_nWakeUpTone;

                #endregion Release Address

                #region Lists and Overrides

                // Sensor entries are added to this instance's own list, so the two lists are
                // separate objects holding the same entries.
                if (beaconProperties.m_SensorsList != null)
                {
                    for (int i = 0; i < beaconProperties.m_SensorsList.Count; i++)
                    {
                        this.m_SensorsList.Add(beaconProperties.m_SensorsList[i]);
                    }
                }

                if (beaconProperties.m_FunctionalityList != null)
                {
                    // Functionality is copied into a new list; a null source list leaves the
                    // initial empty list and logs a warning.
                    this.m_FunctionalityList = new List<Functionality>(beaconProperties.m_FunctionalityList);
                }
                else 
                {
                    WindowsEvent.Log("BeaconProperties Clone constructor found with null m_FunctionalityList", EventLogEntryType.Warning);
                }

                // The address is copied straight into the field, bypassing the Address setter, so
                // the clone does not acquire the address in AddressLookupTable or recompute its
                // channels.
                if (beaconProperties.m_Address != null)
                {
                    this.m_Address = new Beacon_Address(beaconProperties.m_Address);
                }
                else
                {
                    WindowsEvent.Log("BeaconProperties Clone constructor found null m_Address", EventLogEntryType.Error);
                }

                // The available gains are copied into a new list so later changes on either
                // instance stay separate.
                if (beaconProperties.m_nAvailableGains != null)
                {
                    this.m_nAvailableGains = new List<int>(beaconProperties.m_nAvailableGains);
                }
                else
                {
                    WindowsEvent.Log("BeaconProperties Clone constructor found null m_nAvailableGains", EventLogEntryType.Warning);
                }

                // Channel information is the same List object as the source's.
                this.m_ChannelInfo = beaconProperties.m_ChannelInfo;

                #endregion Lists and Overrides

                this.m_dValidationLevel = beaconProperties.m_dValidationLevel;
                this.m_dDetectionLevel = beaconProperties.m_dDetectionLevel;

                this.m_eTelemetryWait = beaconProperties.m_eTelemetryWait;
                this.m_eTelemetryGain = beaconProperties.m_eTelemetryGain;
                this.m_eTelemetryPower = beaconProperties.m_eTelemetryPower;
                this.m_eBatteryType = beaconProperties.m_eBatteryType;

                #region Interrogate/Reply Channels

                // The interrogate channel is read through the InterrogateChannel property, so in
                // multi-user NAV mode the clone's base field takes the selected
                // VirtualBeaconCollection entry's channel, while the reply channel is copied from
                // the base field.
                if (beaconProperties.InterrogateChannel == null)
                {
                    this.m_iInterrogateChannel = null;
                    WindowsEvent.Log("BeaconProperties Clone constructor found null m_iInterrogateChannel", EventLogEntryType.Warning);
                }
                else
                {
                    this.m_iInterrogateChannel = beaconProperties.InterrogateChannel;
                }

                if (beaconProperties.m_iReplyChannel == null)
                {
                    this.m_iReplyChannel = null;
                    WindowsEvent.Log("BeaconProperties Clone constructor found null m_iReplyChannel", EventLogEntryType.Warning);
                }
                else
                {
                    this.m_iReplyChannel = beaconProperties.m_iReplyChannel;
                }

                #endregion Interrogate/Reply Channels

                this.m_eFrequencyBand = beaconProperties.m_eFrequencyBand;
                this.m_eBeaconTransmitPower = beaconProperties.m_eBeaconTransmitPower;
                this.m_eBeaconReceiveGain = beaconProperties.m_eBeaconReceiveGain;
                this.m_TransceiverRangePower = beaconProperties.m_TransceiverRangePower;
                this.m_sProtocolVersion = beaconProperties.m_sProtocolVersion;
                this.m_nResponderLatency = beaconProperties.m_nResponderLatency;
                this.m_MostRecentTemperatureObs = beaconProperties.m_MostRecentTemperatureObs;
                this.m_MostRecentSoundSpeedObs = beaconProperties.m_MostRecentSoundSpeedObs;
                this.m_MostRecentDepthSensorReading = beaconProperties.m_MostRecentDepthSensorReading;
                this.m_MostRecentPitchRollHeading = beaconProperties.m_MostRecentPitchRollHeading;
                this.m_nTelemetryTransceiver = beaconProperties.m_nTelemetryTransceiver;
                this.m_bEmergencyRelease = beaconProperties.m_bEmergencyRelease;
                this.m_bResponderTrigger = beaconProperties.m_bResponderTrigger;
                this.m_nTurnAroundTime = beaconProperties.m_nTurnAroundTime;
                this.m_TransceiverRxGain = beaconProperties.m_TransceiverRxGain;
                this.m_HasNoResponderFunctionality = beaconProperties.m_HasNoResponderFunctionality;
                this.m_sGyroSensorStatus = beaconProperties.m_sGyroSensorStatus;
                this.m_bSensorUpdatesOn = beaconProperties.m_bSensorUpdatesOn;
                this.m_GyroHRPEnabled = beaconProperties.m_GyroHRPEnabled;
                this.m_GyroDepthEnabled = beaconProperties.m_GyroDepthEnabled;
                this.m_GyroSoundSpeedEnabled = beaconProperties.m_GyroSoundSpeedEnabled;
                this.m_bTiltFlagSet = beaconProperties.m_bTiltFlagSet;
                this.m_sFirmwareVersion = beaconProperties.m_sFirmwareVersion;
                this.m_OperatingDepthMetres = beaconProperties.m_OperatingDepthMetres;
                this.m_bHasTelemetry = beaconProperties.m_bHasTelemetry;
                this.m_sBeaconUID = beaconProperties.m_sBeaconUID;
                this.m_dSensorUpdateRateInSecs = beaconProperties.m_dSensorUpdateRateInSecs;
                this.m_dBlockingPeriod = beaconProperties.m_dBlockingPeriod;
                this.TransmitWait = beaconProperties.TransmitWait;
                this.m_nActivityTIme = beaconProperties.m_nActivityTIme;
                this.m_bBatteryTiltFlagOverride = beaconProperties.m_bBatteryTiltFlagOverride;
                this.m_bIsFullySet = beaconProperties.m_bIsFullySet;
                this.m_bUsesPulsePositionTelemetry = beaconProperties.m_bUsesPulsePositionTelemetry;
                this.m_DepthSensorOffset = beaconProperties.m_DepthSensorOffset;
                this.m_DepthSensorStdDev = beaconProperties.m_DepthSensorStdDev;
                this.m_RiserAngleStatusData = beaconProperties.m_RiserAngleStatusData;

                this.m_bIsPVT = beaconProperties.m_bIsPVT;
                this.m_bIsRT6_6000 = beaconProperties.m_bIsRT6_6000;
                this.m_dPitch = beaconProperties.m_dPitch;
                this.m_dRoll = beaconProperties.m_dRoll;
                this.m_dHeading = beaconProperties.m_dHeading;
                this.m_dLongitude = beaconProperties.m_dLongitude;
                this.m_dDepth = beaconProperties.m_dDepth;
                this.m_bLBLMode = beaconProperties.m_bLBLMode;
                this.m_bCovertMode = beaconProperties.m_bCovertMode;
                this.m_bBeaconLockedStatus = beaconProperties.m_bBeaconLockedStatus;
                this.m_nNumberOfElements = beaconProperties.m_nNumberOfElements;
                this.m_dHeadSize = beaconProperties.m_dHeadSize;
                this.m_nNumberOfBatteries = beaconProperties.m_nNumberOfBatteries;
                this.m_bUserDisableBeaconRequest = beaconProperties.m_bUserDisableBeaconRequest;
                this.m_IsWSM6Plus = beaconProperties.m_IsWSM6Plus;
                this.m_IsWMT = beaconProperties.m_IsWMT;
                this.m_IsWRT = beaconProperties.m_IsWRT;
                this.m_IsNanoTransponder = beaconProperties.m_IsNanoTransponder;
                this.m_IsAvTrak2 = beaconProperties.m_IsAvTrak2;
                this.m_IsAvTrak6 = beaconProperties.m_IsAvTrak6;
                this.m_IsAvTrak6HP = beaconProperties.m_IsAvTrak6HP;
                this.m_IsDmb = beaconProperties.m_IsDmb;
                this.m_Extra6GTATs = beaconProperties.m_Extra6GTATs;
                this.m_IsRovNav = beaconProperties.m_IsRovNav;

                this.m_iForwardErrorCorrectionValue = beaconProperties.m_iForwardErrorCorrectionValue;

                // Both telemetry speed pairs are copied, so the clone keeps the SMS and non-SMS
                // values whichever pair is active.
                this.m_TransmitTelemetry = beaconProperties.m_TransmitTelemetry;
                this.m_ReceiveTelemetry = beaconProperties.m_ReceiveTelemetry;

                this.m_CommandMode = beaconProperties.m_CommandMode;
                this.m_bUserDisableBeaconRequest = beaconProperties.m_bUserDisableBeaconRequest;
                this.m_DataReplyType = beaconProperties.m_DataReplyType;

                this.m_eInterrogateMode = beaconProperties.m_eInterrogateMode;

                this.m_nSmsPort = beaconProperties.m_nSmsPort;
                this.m_nSmsSpareDigits = beaconProperties.m_nSmsSpareDigits;
                this.m_bSmsTrackingEnabled = beaconProperties.m_bSmsTrackingEnabled;
                this.m_smsReceiveTelemetrySpeed = beaconProperties.m_smsReceiveTelemetrySpeed;
                this.m_smsTransmitTelemetrySpeed = beaconProperties.m_smsTransmitTelemetrySpeed;

                #region Addresses

                // Available addresses are copied entry by entry into new Beacon_Address objects,
                // and null entries stay null.
                if (beaconProperties.AvailableAddresses != null)
                {
                    this.AvailableAddresses = new Beacon_Address[beaconProperties.AvailableAddresses.Length];
                    for (int i = 0; i < beaconProperties.AvailableAddresses.Length; i++)
                    {
                        Beacon_Address address = beaconProperties.AvailableAddresses[i];
                        if (address != null)
                        {
                            this.AvailableAddresses[i] = new Beacon_Address(address);
                        }
                    }
                }

                if (beaconProperties.AvailableCommandAddresses != null)
                {
                    this.AvailableCommandAddresses = new Beacon_Address[beaconProperties.AvailableCommandAddresses.Length];
                    for (int i = 0; i < beaconProperties.AvailableCommandAddresses.Length; i++)
                    {
                        this.AvailableCommandAddresses[i] = new Beacon_Address(beaconProperties.AvailableCommandAddresses[i]);
                    }
                }

                #endregion Addresses            

                // Statuses and values are copied directly, so no status is recomputed through
                // DiagnosticUtils.
                this.m_CrossCorrelationStatus = beaconProperties.CrossCorrelationStatus;
                this.m_SignalToNoiseStatus = beaconProperties.SignalToNoiseStatus;
                this.m_AmplitudeStatus = beaconProperties.AmplitudeStatus;
                this.m_InterferenceLevelStatus = beaconProperties.InterferenceLevelStatus;

                this.m_iCrossCorrelationValue = beaconProperties.m_iCrossCorrelationValue;
                this.m_iSignalToNoiseValue = beaconProperties.m_iSignalToNoiseValue;
                this.m_iAmplitudeValue = beaconProperties.m_iAmplitudeValue;
                this.m_iInterferenceLevelValue = beaconProperties.m_iInterferenceLevelValue;
                this.m_correlationScore = beaconProperties.CorrelationScore;
                this.m_signalToNoiseLevel = beaconProperties.SignalToNoiseLevel;
                this.m_signalRelativeToFullScale = beaconProperties.SignalRelativeToFullScale;
                this.m_dopplerEstimate = beaconProperties.DopplerEstimate;
                this.m_channelPlotDetectionEstimate = beaconProperties.ChannelPlotDetectionEstimate;
                this.m_telemetryReceived = beaconProperties.TelemetryReceived;
                this.m_telemetryErrors = beaconProperties.TelemetryErrors;
                this.m_chirpDetectionDiagnostics = beaconProperties.ChirpDetectionDiagnostics;
                this.DetectionElement = beaconProperties.DetectionElement;
                this.m_spatialCorrelationResults = beaconProperties.SpatialCorrelationResults;
                this.m_multiChannelDiagnostics = beaconProperties.MultiChannelDiagnostics;
                this.m_interferenceLevel = beaconProperties.InterferenceLevel;
                this.m_signalInBandNoise = beaconProperties.SignalInBandNoise;
                this.m_signalLevel = beaconProperties.SignalLevel;
                this.DetectionElementValue = beaconProperties.DetectionElementValue;
                this.RequiresSpatialCorrelation = beaconProperties.RequiresSpatialCorrelation;

                this.m_nBatteryCount = beaconProperties.BatteryCount;
                this.m_dBatteryVoltage = beaconProperties.BatteryVoltage;
                this.m_bEnabled = beaconProperties.Enabled;
                this.m_bBatteryLow = beaconProperties.BatteryLow;
                this.m_dBatteryRemaining = beaconProperties.BatteryRemaining;
                this.m_bDiscoveryMode = beaconProperties.DiscoveryMode;
                this.m_bIsTracked = beaconProperties.m_bIsTracked;

                #region Time Offset

                // Time offset data is assigned as is rather than rebuilt.
                this.m_TimeOffset = beaconProperties.m_TimeOffset;

                #endregion

                // ForceSettings is written into the inherited field m_bForceSettings, bypassing
                // its setter.
                this.m_bForceSettings = beaconProperties.ForceSettings;
                this.m_VirtualBeaconCollection = beaconProperties.VirtualBeaconCollection;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

		/// <summary>
        /// Updates the beaconproperties with any modified properties
        /// </summary>
        /// <param name="beaconProperties"></param>
        public void Update(BeaconProperties beaconProperties)
        {
            // Merges only properties whose flags are raised on the source, always through this
            // instance's setters, so this instance raises matching flags and the setters' side
            // effects run. A property whose flag is not raised keeps its current value even when
            // the source differs.
            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.CommandMode))
            {
                this.CommandMode = beaconProperties.CommandMode;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.Functionality))
            {
                this.Functionality = beaconProperties.Functionality;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.InterrogateMode))
            {
                this.InterrogateMode = beaconProperties.InterrogateMode;
            }

            #region Observations

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.AmplitudeStatus))
            {
                AmplitudeStatus = beaconProperties.AmplitudeStatus;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.AmplitudeValue))
            {
                AmplitudeValue = beaconProperties.AmplitudeValue;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.ChannelPlotDetectionEstimate))
            {
                ChannelPlotDetectionEstimate = beaconProperties.ChannelPlotDetectionEstimate;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.ChirpDetectionDiagnostics))
            {
                ChirpDetectionDiagnostics = beaconProperties.ChirpDetectionDiagnostics;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.CorrelationScore))
            {
                CorrelationScore = beaconProperties.CorrelationScore;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.CrossCorrelationStatus))
            {
                CrossCorrelationStatus = beaconProperties.CrossCorrelationStatus;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.CrossCorrelationValue))
            {
                CrossCorrelationValue = beaconProperties.CrossCorrelationValue;
            }

            // Device type, generation, name and force settings are checked with the base class's
            // DevicePropertyModified flags.
            if (beaconProperties.ArePropertiesModified(DevicePropertyModified.DeviceType))
            {
                DeviceType = beaconProperties.DeviceType;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.DeviceUID))
            {
                DeviceUID = beaconProperties.DeviceUID;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.DiscoveryMode))
            {
                DiscoveryMode = beaconProperties.DiscoveryMode;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.DopplerEstimate))
            {
                DopplerEstimate = beaconProperties.DopplerEstimate;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.ForwardErrorCorrectionValue))
            {
                ForwardErrorCorrectionValue = beaconProperties.ForwardErrorCorrectionValue;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.FrequencyBand))
            {
                FrequencyBand = beaconProperties.FrequencyBand;
            }

            if (beaconProperties.ArePropertiesModified(DevicePropertyModified.DeviceGeneration))
            {
                Generation = beaconProperties.Generation;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.GyroSensorStatus))
            {
                GyroSensorStatus = beaconProperties.GyroSensorStatus;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.HasNoResponderFunctionality))
            {
                HasNoResponderFunctionality = beaconProperties.HasNoResponderFunctionality;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.HeadSize))
            {
                HeadSize = beaconProperties.HeadSize;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.InterferenceLevel))
            {
                InterferenceLevel = beaconProperties.InterferenceLevel;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.InterferenceLevelStatus))
            {
                InterferenceLevelStatus = beaconProperties.InterferenceLevelStatus;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.InterferenceLevelValue))
            {
                InterferenceLevelValue = beaconProperties.InterferenceLevelValue;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.IsAvTrak2))
            {
                IsAvTrak2 = beaconProperties.IsAvTrak2;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.IsAvTrak6))
            {
                IsAvTrak6 = beaconProperties.IsAvTrak6;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.IsAvTrak6HP))
            {
                IsAvTrak6HP = beaconProperties.IsAvTrak6HP;
            }
    
            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.IsPVT))
            {
                IsPVT = beaconProperties.IsPVT;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.IsRovNav))
            {
                IsRovNav = beaconProperties.IsRovNav;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.IsWMT))
            {
                IsWMT = beaconProperties.IsWMT;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.IsWRT))
            {
                IsWRT = beaconProperties.IsWRT;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.IsNanoTransponder))
            {
                IsNanoTransponder = beaconProperties.IsNanoTransponder;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.IsWSM6Plus))
            {
                IsWSM6Plus = beaconProperties.IsWSM6Plus;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.MostRecentDepthSensorReading))
            {
                MostRecentDepthSensorReading = beaconProperties.MostRecentDepthSensorReading;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.MostRecentPitchRollHeadingSensorReading))
            {
                MostRecentPitchRollHeadingSensorReading = beaconProperties.MostRecentPitchRollHeadingSensorReading;
            }
                
			if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.MostRecentSoundSpeedObs))
            {
                MostRecentSoundSpeedObs = beaconProperties.MostRecentSoundSpeedObs;
            }
                
			if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.MostRecentTemperatureObs))
            {
                MostRecentTemperatureObs = beaconProperties.MostRecentTemperatureObs;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.MultiChannelDiagnostics))
            {
                MultiChannelDiagnostics = beaconProperties.MultiChannelDiagnostics;
            }

            if (beaconProperties.ArePropertiesModified(DevicePropertyModified.Name))
            {
                Name = beaconProperties.Name;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.NumberOfBatteries))
            {
                NumberOfBatteries = beaconProperties.NumberOfBatteries;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.NumberofElements))
            {
                NumberofElements = beaconProperties.NumberofElements;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.ProtocolVersion))
            {
                ProtocolVersion = beaconProperties.ProtocolVersion;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.ReleaseFitted))
            {
                ReleaseFitted = beaconProperties.ReleaseFitted;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.SignalInBandNoise))
            {
                SignalInBandNoise = beaconProperties.SignalInBandNoise;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.SignalLevel))
            {
                SignalLevel = beaconProperties.SignalLevel;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.SignalRelativeToFullScale))
            {
                SignalRelativeToFullScale = beaconProperties.SignalRelativeToFullScale;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.SignalToNoiseLevel))
            {
                SignalToNoiseLevel = beaconProperties.SignalToNoiseLevel;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.SignalToNoiseStatus))
            {
                SignalToNoiseStatus = beaconProperties.SignalToNoiseStatus;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.SignalToNoiseValue))
            {
                SignalToNoiseValue = beaconProperties.SignalToNoiseValue;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.SpatialCorrelationResults))
            {
                SpatialCorrelationResults = beaconProperties.SpatialCorrelationResults;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TelemetryErrors))
            {
                TelemetryErrors = beaconProperties.TelemetryErrors;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TelemetryReceived))
            {
                TelemetryReceived = beaconProperties.TelemetryReceived;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.UserDisableBeaconRequest))
            {
                UserDisableBeaconRequest = beaconProperties.UserDisableBeaconRequest;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.IsTracked))
            {
                IsTracked = beaconProperties.IsTracked;
            }

            #endregion Observations

            #region Channelised Responders

            // SMSPort and SMSSpareDigits go through their setters, so the spare digit copy also
            // clears SMSSpareDigitResetRequired here.
            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.SMSPort))
            {
                SMSPort = beaconProperties.SMSPort;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.SMSSpareDigits))
            {
                SMSSpareDigits = beaconProperties.SMSSpareDigits;
            }

            #endregion Channelised Responders

            #region SubDevices

            if (beaconProperties.ArePropertiesModified(DevicePropertyModified.ForceSettings))
            {
                ForceSettings = beaconProperties.ForceSettings;
            }

            // SmsTrackingEnabled is applied before the telemetry speeds further down, and is still
            // ANDed with ProductSettings.SupportsTelemetryTracking on this side.
            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.SmsTrackingEnabled))
            {
                SmsTrackingEnabled = beaconProperties.SmsTrackingEnabled;
            }

            #endregion SubDevices

            #region Beacons

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.UsesPulsePositionTelemetry))
            {
                UsesPulsePositionTelemetry = beaconProperties.UsesPulsePositionTelemetry;
            }

            #endregion Beacons

            #region Legacy 6700 Gyro Beacons

            // The AcousticLinkStatus flag copies three diagnostic values, which recompute their
            // statuses here, along with the InterferenceLevel switch.
            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.AcousticLinkStatus))
            {
                CrossCorrelationValue = beaconProperties.CrossCorrelationValue;
                SignalToNoiseValue = beaconProperties.SignalToNoiseValue;
                AmplitudeValue = beaconProperties.AmplitudeValue;
                InterferenceLevel = beaconProperties.InterferenceLevel;
            }

            #endregion Legacy 6700 Gyro Beacons

            #region Ranger2 SubDevice Settings

            // UsingExtra6GTurnAroundTimes has no flag of its own and travels with TelemetryGain.
            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TelemetryGain))
            {
                this.UsingExtra6GTurnAroundTimes = beaconProperties.UsingExtra6GTurnAroundTimes;
                this.TelemetryGain = beaconProperties.TelemetryGain;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TelemetryPower))
            {
                this.TelemetryPower = beaconProperties.TelemetryPower;
            }

            #endregion Ranger2 SubDevice Settings

            #region Not grouped yet

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.ActivityTime))
            {
                this.ActivityTime = beaconProperties.ActivityTime;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.Address))
            {
                // Address is assigned as a new Beacon_Address so this instance does not hold the
                // source's object. The setter's lookup table, channel and reply channel work runs
                // here, then the source's available addresses replace the ones the setter
                // computed.
                this.Address = new Beacon_Address(beaconProperties.Address);
                this.AvailableAddresses = beaconProperties.AvailableAddresses;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.CommandAddress))
            {
                // Available command addresses are taken before the command address, and the array
                // is shared with the source rather than copied.
                AvailableCommandAddresses = beaconProperties.AvailableCommandAddresses;
                CommandAddress = new Beacon_Address(beaconProperties.CommandAddress);
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.BatteryCount))
            {
                this.BatteryCount = beaconProperties.BatteryCount;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.BatteryLow))
            {
                this.BatteryLow = beaconProperties.BatteryLow;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.BatteryRemaining))
            {
                this.BatteryRemaining = beaconProperties.BatteryRemaining;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.BatteryTiltFlagOverride))
            {
                this.BatteryTiltFlagOverride = beaconProperties.BatteryTiltFlagOverride;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.IsFullySet))
            {
                this.IsFullySet = beaconProperties.IsFullySet;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.BatteryType))
            {
                this.BatteryType = beaconProperties.BatteryType;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.BatteryVoltage))
            {
                this.BatteryVoltage = beaconProperties.BatteryVoltage;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.BeaconUID))
            {
                this.BeaconID = beaconProperties.BeaconID;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.BeaconLockedStatus))
            {
                this.BeaconLockedStatus = beaconProperties.BeaconLockedStatus;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.BeaconTransmitPower))
            {
                this.BeaconRangingPower = beaconProperties.BeaconRangingPower;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.BeaconStyle))
            {
                this.BeaconStyle = beaconProperties.BeaconStyle;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.AddressingType))
            {
                this.AddressingType = beaconProperties.AddressingType;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.BlockingPeriod))
            {
                this.BlockingPeriod = beaconProperties.BlockingPeriod;
            }

            // Checked after Address, so a flagged source channel list replaces the one the Address
            // setter derived.
            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.ChannelInformation))
            {
                this.ChannelInformation = beaconProperties.ChannelInformation;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.DataReplyType))
            {
                this.DataReplyType = beaconProperties.DataReplyType;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.DepthSensorOffset))
            {
                DepthSensorOffset = beaconProperties.DepthSensorOffset;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.DepthSensorStdDev))
            {
                DepthSensorStdDev = beaconProperties.DepthSensorStdDev;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.DetectionLevel))
            {
                // DetectionLevel also rewrites the validation level, and DetectionElement and
                // DetectionElementValue travel under the same flag; Validationlevel is copied
                // again near the end.
                DetectionLevel = beaconProperties.DetectionLevel;
                DetectionElement = beaconProperties.DetectionElement;
                DetectionElementValue = beaconProperties.DetectionElementValue;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.Enabled))
            {
                Enabled = beaconProperties.Enabled;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.FirmwareVersion))
            {
                this.FirmwareVersion = beaconProperties.FirmwareVersion;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TransceiverGain))
            {
                TransceiverGain = beaconProperties.TransceiverGain;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.GyroDepthEnabled))
            {
                GyroDepthEnabled = beaconProperties.GyroDepthEnabled;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.GyroHRPEnabled))
            {
                GyroHRPEnabled = beaconProperties.GyroHRPEnabled;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.GyroSoundSpeedEnabled))
            {
                GyroSoundSpeedEnabled = beaconProperties.GyroSoundSpeedEnabled;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.HasTelemetry))
            {
                this.HasTelemetry = beaconProperties.HasTelemetry;
            }

            // InterrogateChannel is applied before ReplyChannel, so when both flags are raised the
            // source's reply channel replaces the one the interrogate setter derived.
            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.InterrogateChannel))
            {
                InterrogateChannel = beaconProperties.InterrogateChannel;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.LBLMode))
            {
                this.LBLMode = beaconProperties.LBLMode;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.CovertMode))
            {
                this.CovertMode = beaconProperties.CovertMode;
            }

            // The range is copied, but power and gain defaults are not recomputed here.
            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.OperatingRange))
            {
                this.OperatingRangeMetres = beaconProperties.OperatingRangeMetres;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.Pitch))
            {
                Pitch = beaconProperties.Pitch;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.Roll))
            {
                Roll = beaconProperties.Roll;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.Heading))
            {
                Heading = beaconProperties.Heading;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.Longitude))
            {
                Longitude = beaconProperties.Longitude;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.Latitude))
            {
                Latitude = beaconProperties.Latitude;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.Depth))
            {
                this.Depth = beaconProperties.Depth;
            }
            
            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.BeaconReceiveGain))
            {
                this.BeaconReceiveGain = beaconProperties.BeaconReceiveGain;
            }

            // Speeds are applied after SmsTrackingEnabled, so they land in the slot matching the
            // tracking state already copied; the source's getter supplied whichever slot was
            // active there.
            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.ReceiveTelemetry))
            {
                this.ReceiveTelemetrySpeed = beaconProperties.ReceiveTelemetrySpeed;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.Release))
            {
                this.Release = beaconProperties.Release;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.ReplyChannel))
            {
                this.ReplyChannel = beaconProperties.ReplyChannel;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.ResponderLatency))
            {
                this.ResponderLatency = beaconProperties.ResponderLatency;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.ResponderMode))
            {
                this.ResponderTrigger = beaconProperties.ResponderTrigger;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.RiserAngleStatus))
            {
                this.RiserAngleStatus = beaconProperties.RiserAngleStatus;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.UpdateSensors))
            {
                // The sensor list is passed as a new list, so the Clear in the Sensors setter
                // cannot empty the source; SensorUpdatesEnabled shares the UpdateSensors flag.
                this.Sensors = new List<SensorData>(beaconProperties.Sensors);
                this.SensorUpdatesEnabled = beaconProperties.SensorUpdatesEnabled;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.SensorRate))
            {
                SensorUpdaterate = beaconProperties.SensorUpdaterate;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TelemetryTransceiver))
            {
                TelemetryTranceiver = beaconProperties.TelemetryTranceiver;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TelemetryWait))
            {
                TelemetryWait = beaconProperties.TelemetryWait;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TiltFlagSet))
            {
                this.TiltFlag = beaconProperties.TiltFlag;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TransceiverRangePower))
            {
                this.TransceiverRangingPower = beaconProperties.TransceiverRangingPower;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TransducerType))
            {
                this.TransducerType = beaconProperties.TransducerType;
            }

			if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.BeaconType))
            {
                this.BeaconType = beaconProperties.BeaconType;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TransmitTelemetry))
            {
                this.TransmitTelemetrySpeed = beaconProperties.TransmitTelemetrySpeed;
            }

            // Under the DetectionLevel flag the validation level is copied last, so it overrides
            // the value DetectionLevel wrote when the source's two levels differ.
            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.DetectionLevel))
            {
                Validationlevel = beaconProperties.Validationlevel;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.WakeupTone))
            {
                WakeupTone = beaconProperties.WakeupTone;
            }

            if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TurnAroundTime))
            {
                // The raw stored turnaround time is copied first, then TurnAroundTime receives the
                // source's resolved value, which may be a fixed 125 or 320 and may be dropped by
                // the setter's guards; outside NAV mode an accepted value is stored over the raw
                // copy.
                DefaultTurnAroundTime = beaconProperties.DefaultTurnAroundTime;
                TurnAroundTime = beaconProperties.TurnAroundTime;
            }


            #endregion Not grouped yet
        }
		
        /// <summary>
        /// Return a list of the channel information available for the address
        /// </summary>
		/// <param name="nAddress"></param>
        public virtual List<ChannelInformation> GetChannelInfoForAddress(int nAddress, bool bGetFullList = false)
        {
            // Returns null here; the Address setter and GetCurrentInterrogateChannelInformation
            // call this virtual with the address value, so a derived type supplies the channels
            // for an address.
            return null;
        }

        /// <summary>
        /// Get/Set the channel information set
        /// This contains the defian of the ping, reply and telemetry channels typically available or that will be available for a specific address
        /// subject to company configuration settings
        /// </summary>
        public List<ChannelInformation> ChannelInformation
        {
            get { return m_ChannelInfo; }
            // The setter flags every assignment, including the one the Address setter makes.
            set 
            {
                m_ChannelInfo = value;
                SetModifiedProperties(BeaconPropertyModified.ChannelInformation);
            }
        }

        /// <summary>
        /// Check to see if this beacon is compatible with the transceiver
        /// </summary>
        /// <param name="iTransceiver"></param>
        public virtual bool IsCompatible(ITransceiver iTransceiver)
        {
            // Reports compatible when there is no transceiver or no current settings. Otherwise it
            // is false for an IType4Properties beacon with a transceiver that is not one, then for
            // a beacon with HasTelemetry false, then for an iWand generation transceiver, checked
            // in that order.
            bool bIsCompatible = true;

            if (iTransceiver != null)
            {
                TransceiverProperties tp = iTransceiver.GetCurrentSettings();
                if (tp != null)
                {
                    if ((!(tp is IType4Properties)) && (this is IType4Properties))
                    {
                        bIsCompatible = false;
                    }
                    else if (this.HasTelemetry == false)
                    {
                        bIsCompatible = false;
                    }
                    else if (tp.Generation == DeviceGeneration.iWand)
                    {
                        bIsCompatible = false;
                    }
                }
            }

            return bIsCompatible;
        }

        /// <summary>
        /// Reads the 6GReceiveTelemetrySpeed setting as an enum description, defaulting to the
        /// description of Scheme2, and converts it back to the enum value.
        /// </summary>
        static public Receive_Telemetry Get6GReceiveTelemetrySpeed()
        {
            Receive_Telemetry eTelemetryType;
            string sReceive = EnumSupport.GetDescriptionAttributeFromEnumValue(Receive_Telemetry.Scheme2);
            string sTelemetry = m_AppSerializer.GetSettingsData("DeviceManager", "6GReceiveTelemetrySpeed", sReceive);
            eTelemetryType = (Receive_Telemetry)EnumSupport.GetEnumFromDescriptionAttribute(typeof(Receive_Telemetry), sTelemetry);
            return eTelemetryType;
        }
        
        /// <summary>
        /// The same as Get6GReceiveTelemetrySpeed, for the 6GTransmitTelemetrySpeed setting.
        /// </summary>
        static public Transmit_Telemetry Get6GTransmitTelemetrySpeed()
        {
            Transmit_Telemetry eTelemetryType;
            string sTransmit = EnumSupport.GetDescriptionAttributeFromEnumValue(Transmit_Telemetry.Scheme2);
            string sTelemetry = m_AppSerializer.GetSettingsData("DeviceManager", "6GTransmitTelemetrySpeed", sTransmit);
            eTelemetryType = (Transmit_Telemetry)EnumSupport.GetEnumFromDescriptionAttribute(typeof(Transmit_Telemetry), sTelemetry);
            return eTelemetryType;
        }



        /// <summary>
        /// The 5G helpers read their own settings and default to the descriptions Fast and Fastx2
        /// instead of a Scheme2 description.
        /// </summary>
        static public Receive_Telemetry Get5GReceiveTelemetrySpeed()
        {
            Receive_Telemetry eTelemetryType;
            string sTelemetry = m_AppSerializer.GetSettingsData("DeviceManager", "5GReceiveTelemetrySpeed", "Fast");
            eTelemetryType = (Receive_Telemetry)EnumSupport.GetEnumFromDescriptionAttribute(typeof(Receive_Telemetry), sTelemetry);
            return eTelemetryType;
        }

        static public Transmit_Telemetry Get5GTransmitTelemetrySpeed()
        {
            Transmit_Telemetry eTelemetryType;
			string sTelemetry = m_AppSerializer.GetSettingsData("DeviceManager", "5GTransmitTelemetrySpeed", "Fastx2");
			eTelemetryType = (Transmit_Telemetry)EnumSupport.GetEnumFromDescriptionAttribute(typeof(Transmit_Telemetry), sTelemetry);
            return eTelemetryType;
        }

        /// <param name="defaultIsCompatt"></param>
        public bool CheckIfCompattByBeaconType(bool defaultIsCompatt)
        {
            // A BeaconType of -1 keeps the given default; BT_WSM6L forces true, BT_WSM6Lnf forces
            // false, and any other type keeps the default.
            bool ret = defaultIsCompatt;
            if (BeaconType != -1)//BT_UNKNOWN
            {
                switch ((Ixmebex.DeviceManager.Interface.BeaconType)BeaconType)
                {
                    case Ixmebex.DeviceManager.Interface.BeaconType.BT_WSM6L: 
                        ret = true;
                        break;
                    case Ixmebex.DeviceManager.Interface.BeaconType.BT_WSM6Lnf: 
                        ret = false;
                        break;
                    default:
                        ret = defaultIsCompatt;
                        break;
                }
            }
            return ret;
        }
	}
}
