/*
 * Defines a closed set of named identifiers, one per beacon property, that code passes around to
 * say which property of a beacon changed. Each identifier is one shared instance, built once when
 * the type initializes, whose only data is a uid string handed to the base class. Every uid string
 * equals its field name. Two static sets at the bottom pick out some of those instances; the
 * second is the first minus the interrogate and reply channel entries. The sets are built from the
 * fields above them, so where things are declared in the file matters.
 */
using System.Collections.Generic;

namespace Ixmebex.DeviceManager.BeaconInterface
{
    [System.Serializable]
    public class BeaconPropertyModified : Interface.DevicePropertyModified
    {
        /// <summary>
        /// The constructor is protected, so new identifiers can be added only in this class or a
        /// subclass. The uid string is the one value each identifier carries, and every entry below
        /// passes its own field name. A new entry should do the same and pick a string no other
        /// entry uses, since nothing here checks for duplicates.
        /// </summary>
        protected BeaconPropertyModified(string propertyUid) : base(propertyUid)
        {
        }

        /// <summary>
        /// Static initializers run in the order they appear, so every identifier must be declared
        /// above the two sets at the bottom. An identifier moved below them would still be null
        /// when the sets are built, and the set would silently hold a null in its place.
        /// </summary>
        public static readonly BeaconPropertyModified AcousticLinkStatus = new BeaconPropertyModified("AcousticLinkStatus");
        public static readonly BeaconPropertyModified Active = new BeaconPropertyModified("Active");
        public static readonly BeaconPropertyModified ActivityTime = new BeaconPropertyModified("ActivityTime");
        public static readonly BeaconPropertyModified Address = new BeaconPropertyModified("Address");
        /// <summary>
        /// The Status and Value identifiers come in pairs: amplitude here, and likewise cross
        /// correlation, interference level and signal to noise. The two halves of a pair are
        /// separate instances, so a change reported under one does not match a check for the other.
        /// </summary>
        public static readonly BeaconPropertyModified AmplitudeStatus = new BeaconPropertyModified("AmplitudeStatus");
        public static readonly BeaconPropertyModified AmplitudeValue = new BeaconPropertyModified("AmplitudeValue");
        /// <summary>
        /// The battery identifiers from here down to BatteryVoltage are all separate entries, and
        /// none of them is in either set at the bottom.
        /// </summary>
        public static readonly BeaconPropertyModified BatteryCount = new BeaconPropertyModified("BatteryCount");
        public static readonly BeaconPropertyModified BatteryLow = new BeaconPropertyModified("BatteryLow");
        public static readonly BeaconPropertyModified BatteryRemaining = new BeaconPropertyModified("BatteryRemaining");
        public static readonly BeaconPropertyModified BatteryTiltFlagOverride = new BeaconPropertyModified("BatteryTiltFlagOverride");
        /// <summary>
        /// Battery Measurement Type; distinct from Battery Type, related only to NanoTrack and Nano-T beacons
        /// </summary>
        public static readonly BeaconPropertyModified BatteryType = new BeaconPropertyModified("BatteryType");
        public static readonly BeaconPropertyModified BatteryVoltage = new BeaconPropertyModified("BatteryVoltage");
        public static readonly BeaconPropertyModified BeaconLockedStatus = new BeaconPropertyModified("BeaconLockedStatus");
        public static readonly BeaconPropertyModified BeaconStyle = new BeaconPropertyModified("BeaconStyle");
        /// <summary>
        /// BeaconTransmitPower, and BeaconReceiveGain further down, are in both sets at the bottom,
        /// whereas TransceiverGain, TransceiverRangePower, TelemetryPower and TelemetryGain are in
        /// neither.
        /// </summary>
        public static readonly BeaconPropertyModified BeaconTransmitPower = new BeaconPropertyModified("BeaconTransmitPower");
        public static readonly BeaconPropertyModified AddressingType = new BeaconPropertyModified("AddressingType");
        public static readonly BeaconPropertyModified BeaconUID = new BeaconPropertyModified("BeaconUID");
        public static readonly BeaconPropertyModified BlockingPeriod = new BeaconPropertyModified("BlockingPeriod");
        /// <summary>
        /// Inside this class the simple name ChannelInformation resolves to this static field, not
        /// to the ChannelInformation type in the same namespace. Code added here that needs the
        /// type must qualify it with its namespace.
        /// </summary>
        public static readonly BeaconPropertyModified ChannelInformation = new BeaconPropertyModified("ChannelInformation");
        public static readonly BeaconPropertyModified ChannelPlotDetectionEstimate = new BeaconPropertyModified("ChannelPlotDetectionEstimate");
        public static readonly BeaconPropertyModified ChirpDetectionDiagnostics = new BeaconPropertyModified("ChirpDetectionDiagnostics");
        public static readonly BeaconPropertyModified CommandAddress = new BeaconPropertyModified("CommandAddress");
        public static readonly BeaconPropertyModified CommandMode = new BeaconPropertyModified("CommandMode");
        public static readonly BeaconPropertyModified CorrelationScore = new BeaconPropertyModified("CorrelationScore");
        public static readonly BeaconPropertyModified CovertMode = new BeaconPropertyModified("CovertMode");
        public static readonly BeaconPropertyModified CrossCorrelationStatus = new BeaconPropertyModified("CrossCorrelationStatus");
        public static readonly BeaconPropertyModified CrossCorrelationValue = new BeaconPropertyModified("CrossCorrelationValue");
        public static readonly BeaconPropertyModified DataReplyType = new BeaconPropertyModified("DataReplyType");
        public static readonly BeaconPropertyModified Depth = new BeaconPropertyModified("Depth");
        public static readonly BeaconPropertyModified DepthSensorOffset = new BeaconPropertyModified("DepthSensorOffset");
        public static readonly BeaconPropertyModified DepthSensorStdDev = new BeaconPropertyModified("DepthSensorStdDev");
        public static readonly BeaconPropertyModified DetectionLevel = new BeaconPropertyModified("DetectionLevel");
        public static readonly BeaconPropertyModified DeviceUID = new BeaconPropertyModified("DeviceUID");
        public static readonly BeaconPropertyModified DiscoveryMode = new BeaconPropertyModified("DiscoveryMode");
        public static readonly BeaconPropertyModified DopplerEstimate = new BeaconPropertyModified("DopplerEstimate");
        public static readonly BeaconPropertyModified Enabled = new BeaconPropertyModified("Enabled");
        public static readonly BeaconPropertyModified FirmwareVersion = new BeaconPropertyModified("FirmwareVersion");
        public static readonly BeaconPropertyModified ForwardErrorCorrectionValue = new BeaconPropertyModified("ForwardErrorCorrectionValue");
        public static readonly BeaconPropertyModified FrequencyBand = new BeaconPropertyModified("FrequencyBand");
        public static readonly BeaconPropertyModified Functionality = new BeaconPropertyModified("Functionality");
        public static readonly BeaconPropertyModified GyroDepthEnabled = new BeaconPropertyModified("GyroDepthEnabled");
        public static readonly BeaconPropertyModified GyroHRPEnabled = new BeaconPropertyModified("GyroHRPEnabled");
        public static readonly BeaconPropertyModified GyroSensorStatus = new BeaconPropertyModified("GyroSensorStatus");
        public static readonly BeaconPropertyModified GyroSoundSpeedEnabled = new BeaconPropertyModified("GyroSoundSpeedEnabled");
        public static readonly BeaconPropertyModified HasNoResponderFunctionality = new BeaconPropertyModified("HasNoResponderFunctionality");
        public static readonly BeaconPropertyModified HasTelemetry = new BeaconPropertyModified("HasTelemetry");
        public static readonly BeaconPropertyModified Heading = new BeaconPropertyModified("Heading");
        public static readonly BeaconPropertyModified HeadSize = new BeaconPropertyModified("HeadSize");
        public static readonly BeaconPropertyModified InterferenceLevel = new BeaconPropertyModified("InterferenceLevel");
        public static readonly BeaconPropertyModified InterferenceLevelStatus = new BeaconPropertyModified("InterferenceLevelStatus");
        public static readonly BeaconPropertyModified InterferenceLevelValue = new BeaconPropertyModified("InterferenceLevelValue");
        /// <summary>
        /// InterrogateChannel and ReplyChannel (below) are in NeedsTelemetry but are the two
        /// entries left out of NoChannelInfo; that gap is the only difference between the two sets.
        /// </summary>
        public static readonly BeaconPropertyModified InterrogateChannel = new BeaconPropertyModified("InterrogateChannel");
        public static readonly BeaconPropertyModified InterrogateMode = new BeaconPropertyModified("InterrogateMode");
        /// <summary>
        /// The Is identifiers here, IsFullySet, and those from IsNanoTransponder through IsWSM6Plus
        /// below are separate entries, and none of them belongs to either set at the bottom.
        /// </summary>
        public static readonly BeaconPropertyModified IsAvTrak2 = new BeaconPropertyModified("IsAvTrak2");
        public static readonly BeaconPropertyModified IsAvTrak6 = new BeaconPropertyModified("IsAvTrak6");
        public static readonly BeaconPropertyModified IsAvTrak6HP = new BeaconPropertyModified("IsAvTrak6HP");
        /// <summary>
        /// Not part of TPP3.0 memory structure;
        /// True when at minimum LPT has received "hash" response from beacon since the last power-up.
        /// </summary>
        public static readonly BeaconPropertyModified IsFullySet = new BeaconPropertyModified("IsFullySet");
        public static readonly BeaconPropertyModified IsNanoTransponder = new BeaconPropertyModified("IsNanoTransponder");
        public static readonly BeaconPropertyModified IsPVT = new BeaconPropertyModified("IsPVT");
        public static readonly BeaconPropertyModified IsRT6_6000 = new BeaconPropertyModified("IsRT6_6000");
        public static readonly BeaconPropertyModified IsRovNav = new BeaconPropertyModified("IsRovNav");
        public static readonly BeaconPropertyModified IsTracked = new BeaconPropertyModified("IsTracked");
        public static readonly BeaconPropertyModified IsWMT = new BeaconPropertyModified("IsWMT");
        public static readonly BeaconPropertyModified IsWRT = new BeaconPropertyModified("IsWRT");
        public static readonly BeaconPropertyModified IsWSM6Plus = new BeaconPropertyModified("IsWSM6Plus");
        public static readonly BeaconPropertyModified Latitude = new BeaconPropertyModified("Latitude");
        public static readonly BeaconPropertyModified LBLMode = new BeaconPropertyModified("LBLMode");
        public static readonly BeaconPropertyModified Longitude = new BeaconPropertyModified("Longitude");
        /// <summary>
        /// The four MostRecent identifiers are separate instances from the plain Depth, Pitch, Roll
        /// and Heading entries, so a check for one never matches the other. None of them is in
        /// either set.
        /// </summary>
        public static readonly BeaconPropertyModified MostRecentDepthSensorReading = new BeaconPropertyModified("MostRecentDepthSensorReading");
        public static readonly BeaconPropertyModified MostRecentPitchRollHeadingSensorReading = new BeaconPropertyModified("MostRecentPitchRollHeadingSensorReading");
        public static readonly BeaconPropertyModified MostRecentSoundSpeedObs = new BeaconPropertyModified("MostRecentSoundSpeedObs");
        public static readonly BeaconPropertyModified MostRecentTemperatureObs = new BeaconPropertyModified("MostRecentTemperatureObs");
        public static readonly BeaconPropertyModified MultiChannelDiagnostics = new BeaconPropertyModified("MultiChannelDiagnostics");
        public static readonly BeaconPropertyModified NumberOfBatteries = new BeaconPropertyModified("NumberOfBatteries");
        public static readonly BeaconPropertyModified NumberofElements = new BeaconPropertyModified("NumberofElements");
        public static readonly BeaconPropertyModified OperatingRange = new BeaconPropertyModified("OperatingRange");
        public static readonly BeaconPropertyModified Pitch = new BeaconPropertyModified("Pitch");
        public static readonly BeaconPropertyModified ProtocolVersion = new BeaconPropertyModified("ProtocolVersion");
        public static readonly BeaconPropertyModified BeaconReceiveGain = new BeaconPropertyModified("BeaconReceiveGain");
        public static readonly BeaconPropertyModified ReceiveGainList = new BeaconPropertyModified("ReceiveGainList");
        public static readonly BeaconPropertyModified ReceiveTelemetry = new BeaconPropertyModified("ReceiveTelemetry");
        public static readonly BeaconPropertyModified Release = new BeaconPropertyModified("Release");
        public static readonly BeaconPropertyModified ReleaseFitted = new BeaconPropertyModified("ReleaseFitted");
        public static readonly BeaconPropertyModified ReplyChannel = new BeaconPropertyModified("ReplyChannel");
        public static readonly BeaconPropertyModified ResponderLatency = new BeaconPropertyModified("ResponderLatency");
        public static readonly BeaconPropertyModified ResponderMode = new BeaconPropertyModified("ResponderMode");
        public static readonly BeaconPropertyModified RiserAngleStatus = new BeaconPropertyModified("RiserAngleStatus");
        public static readonly BeaconPropertyModified Roll = new BeaconPropertyModified("Roll");
        public static readonly BeaconPropertyModified SensorRate = new BeaconPropertyModified("SensorRate");
        public static readonly BeaconPropertyModified SignalInBandNoise = new BeaconPropertyModified("SignalInBandNoise");
        public static readonly BeaconPropertyModified SignalLevel = new BeaconPropertyModified("SignalLevel");
        public static readonly BeaconPropertyModified SignalRelativeToFullScale = new BeaconPropertyModified("SignalRelativeToFullScale");
        public static readonly BeaconPropertyModified SignalToNoiseLevel = new BeaconPropertyModified("SignalToNoiseLevel");
        public static readonly BeaconPropertyModified SignalToNoiseStatus = new BeaconPropertyModified("SignalToNoiseStatus");
        public static readonly BeaconPropertyModified SignalToNoiseValue = new BeaconPropertyModified("SignalToNoiseValue");
        public static readonly BeaconPropertyModified SMSPort = new BeaconPropertyModified("SMSPort");
        public static readonly BeaconPropertyModified SmsTrackingEnabled = new BeaconPropertyModified("SmsTrackingEnabled");
        public static readonly BeaconPropertyModified SMSSpareDigits = new BeaconPropertyModified("SMSSpareDigits");
        public static readonly BeaconPropertyModified SpatialCorrelationResults = new BeaconPropertyModified("SpatialCorrelationResults");
        /// <summary>
        /// The telemetry identifiers from here to TelemetryWait, plus ReceiveTelemetry and
        /// TransmitTelemetry, are not members of NeedsTelemetry; membership comes only from the
        /// lists written into the sets at the bottom, not from the name.
        /// </summary>
        public static readonly BeaconPropertyModified TelemetryErrors = new BeaconPropertyModified("TelemetryErrors");
        public static readonly BeaconPropertyModified TelemetryGain = new BeaconPropertyModified("TelemetryGain");
        public static readonly BeaconPropertyModified TelemetryPower = new BeaconPropertyModified("TelemetryPower");
        public static readonly BeaconPropertyModified TelemetryReceived = new BeaconPropertyModified("TelemetryReceived");
        public static readonly BeaconPropertyModified TelemetryTransceiver = new BeaconPropertyModified("TelemetryTransceiver");
        public static readonly BeaconPropertyModified TelemetryWait = new BeaconPropertyModified("TelemetryWait");
        public static readonly BeaconPropertyModified TiltFlagSet = new BeaconPropertyModified("TiltFlagSet");
        public static readonly BeaconPropertyModified TimeFields = new BeaconPropertyModified("TimeFields");
        public static readonly BeaconPropertyModified TransceiverGain = new BeaconPropertyModified("TransceiverGain");
        public static readonly BeaconPropertyModified TransceiverRangePower = new BeaconPropertyModified("TransceiverRangePower");
        public static readonly BeaconPropertyModified TransducerType = new BeaconPropertyModified("TransducerType");
        public static readonly BeaconPropertyModified TransmitTelemetry = new BeaconPropertyModified("TransmitTelemetry");
        public static readonly BeaconPropertyModified TransmitTelemetryChangedAutomatically = new BeaconPropertyModified("TransmitTelemetryChangedAutomatically");
        public static readonly BeaconPropertyModified TransponderMode = new BeaconPropertyModified("TransponderMode");
        public static readonly BeaconPropertyModified TurnAroundTime = new BeaconPropertyModified("TurnAroundTime");
        public static readonly BeaconPropertyModified UpdateSensors = new BeaconPropertyModified("UpdateSensors");
        public static readonly BeaconPropertyModified UserDisableBeaconRequest = new BeaconPropertyModified("UserDisableBeaconRequest");
        public static readonly BeaconPropertyModified UsesPulsePositionTelemetry = new BeaconPropertyModified("UsesPulsePositionTelemetry");
        public static readonly BeaconPropertyModified ValidationLevel = new BeaconPropertyModified("ValidationLevel");
        public static readonly BeaconPropertyModified WakeupTone = new BeaconPropertyModified("WakeupTone");
        public static readonly BeaconPropertyModified BeaconNamePrefix = new BeaconPropertyModified("BeaconNamePrefix");

        /// <summary>
        /// BeaconType is declared apart from the block, but it still sits above the two sets, which
        /// is all its position needs.
        /// </summary>
        public static readonly BeaconPropertyModified BeaconType = new BeaconPropertyModified("BeaconType");

        /// <summary>
        /// NeedsTelemetry is a public static field that is neither readonly nor a read-only set, so
        /// any code can add, remove or replace entries for the whole process. A lookup with one of
        /// the identifiers above, e.g. NeedsTelemetry.Contains(Enabled), gives true, while
        /// Contains(Depth) gives false.
        /// </summary>
        public static HashSet<BeaconPropertyModified> NeedsTelemetry = new HashSet<BeaconPropertyModified>()
        {
            InterrogateChannel, ReplyChannel, TurnAroundTime, BeaconTransmitPower, BeaconReceiveGain, DataReplyType, ResponderMode,
            Enabled,
            ActivityTime
        };

        /// <summary>
        /// NoChannelInfo holds the seven NeedsTelemetry entries other than InterrogateChannel and
        /// ReplyChannel. It is written out separately rather than derived, so a non-channel entry
        /// added to NeedsTelemetry has to be added here too to keep that relation. It is shared and
        /// mutable in the same way.
        /// </summary>
        public static HashSet<BeaconPropertyModified> NoChannelInfo = new HashSet<BeaconPropertyModified>()
        {
            TurnAroundTime, BeaconTransmitPower, BeaconReceiveGain, DataReplyType, ResponderMode,
            Enabled, ActivityTime
        };
    }
}
