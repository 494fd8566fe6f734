/*
 * Defines what the application can do with an acoustic beacon on top of IDevice2: addressing,
 * interrogate and reply channels, turnaround time, gain, ranging power and telemetry schemes. It
 * also covers commands for release, battery status, enabling, sensors, pulse position mode, lock
 * status and scheduled telemetry. Settings come either as current values or as a copy of the
 * desired values awaiting application. Sensor and Aquadopp requests exist as synchronous calls
 * that return measurements through an out list and as asynchronous calls that return nothing. The
 * enumerations below give the codes and descriptions those members use, and TelemetryCapabilities
 * combines five single-bit flags into All, 0x1F.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Observations;
using Ixmebex.Time;


namespace Ixmebex.DeviceManager.BeaconInterface
{
    /// <summary>
    /// The beacon interface defines all the functionality associated with a beacon.
    /// </summary>
    public interface IBeacon : IDevice2
    {
        /// <summary>
        /// Determines whether the <see cref="BeaconIdentity"/> has been fully populated.
        /// </summary>
        bool IsFullyCreated { get; set; }

        /// <summary>
        /// Flag to say if the Beacon has a mini type Widband type wakeup
        /// </summary>
        bool HasWidebandWakeUp { get; set; }

        /// <summary>
        /// Gets the addressing of the beacon.
        /// </summary>
        Beacon_Address Address { get; set; }

        /// <summary>
        /// Gets the beacons ability to "hear". The detection level
        /// </summary>
        double DetectionLevel { get; set; }

        /// <summary>
        /// The interrogate channel
        /// </summary>
        IChannel InterrogateChannel { get; set; }

        /// <summary>
        /// The channel for reply
        /// </summary>
        IChannel ReplyChannel { get; set; }

        /// <summary>
        /// Gets the time taken in milliseconds from receiving an interrogate to sending and reply
        /// Fundamental value for timing and making acoustic measurements.
        /// </summary>
        double TurnAroundTime { get; set; }

        /// <summary>
        /// The gain of the receiver
        /// </summary>
        int BeaconGain { get; set; }

        /// <summary>
        /// The telemetry transceiver
        /// </summary>
        ITransceiver TelemetryTransceiver { get; set; }

        /// <summary>
        /// The ranging power to be used on the beacon. Which will also dicatate the power auto telemetry wait.
        /// </summary>
        Range_Power RangingPower { get; set; }

        /// <summary>
        /// The telemetry wait mode to be used in conjunction with the ranging power
        /// </summary>
        Telemetry_Wait TelemetryWait { get; set; }

        /// <summary>
        /// The receive telemetry scheme
        /// </summary>
        Receive_Telemetry ReceiveTelemetry { get; set; }

        /// <summary>
        /// The transmit telemetry scheme
        /// </summary>
        Transmit_Telemetry TransmitTelemetry { get; set; }

        /// <summary>
        /// Beacon identity address property
        /// </summary>
        Beacon_Address BeaconAddress { get; set; }

        /// <summary>
        /// Determines when the beacon was last updated
        /// </summary>
        PCInstrumentTime LastUpdateTime { get; set; }

        /// <summary>
        /// Skips or sends telemetry when used
        /// </summary>
        bool SkipTelemetry { get; set; }

        /// <summary>
        /// Determines when the beacon was last interrogated for battery status.
        /// </summary>
        CommonTime LastBatteryCheckTime { get; set; }

        /// <summary>
        /// Sets the Covert Mode on the beacon
        /// </summary>
        bool CovertMode { get; set; }

        /// <summary>
        /// Sets the responder delay required by the RemoteProcessor(UQC)
        /// </summary>
        void SetResponderDelay(TimeSpan ts, int nEvent);

        /// <summary>
        /// Transmits the trigger information for the specified event.
        /// </summary>
        /// <param name="ts"></param>
        /// <param name="nEvent"></param>
        void TransmitTriggerInformation(TimeSpan ts, int nEvent);

        /// <summary>
        /// Gets the execution delay (latency) required by the RemoteProcessor(UQC)
        /// </summary>
        TimeSpan GetResponderDelay(int nEvent);

        /// <summary>
        /// Gets the responder delay required by the RemoteProcessor(UQC) for the main event
        /// </summary>
        TimeSpan ResponderDelay { get; set; }

        /// <summary>
        /// Gets the sub millisecond tics remainder of the responder latency
        /// </summary>
        TimeSpan ResponderLatencyIntegerMillisecondsRemainder { get; }

        /// <summary>
        /// Gets the telemetry capabilities of the beacon.
        /// </summary>
        TelemetryCapabilities TelemetryCapabilities { get; }

        /// <summary>
        /// Gets or sets a flag indicating the maximum allowable number of consecutive bad ranging observations
        /// that will be reported by the nano transponder. These bad observations are to keep the DP algorithm running 
        /// during long outages. The assumption is that the rest of the ranging set is functional, i.e. in the case of 
        /// a seabed transponder, two other transponders within acoustic range are also predicted good. Outages due to multipath
        /// are expected to be rare since the other transponders also display the bad ranges. The expected coarse position fixes
        /// used to predict ranging will continue to be reported during an outage period of bad ranging even beyond the 
        /// maximum predicted number of allowable bad ranging reports. Operationally, the interval
        /// between <see cref="TransponderBinaryMaximumAcceptableRangeIntervalDeltaInMilliseconds"/>
        /// and <see cref="TransponderBinaryFallbackThresholdForPredictedRangingInMilliseconds"/> should be considered to be a safe blanking
        /// interval for the surface processing.
        /// this interval must be a maximum of <see cref="TransponderBinaryMaximumAllowablePredictionStaleness"/>
        /// The built in default values should only be overwritten only if different values are required. All time values MUST be a minimum
        /// of <see cref="TransponderBinaryMaximumAllowablePredictionStaleness"/>
        /// </summary>
        int NanoTranponderBadRangeCountInPpm { get; set; }

        /// <summary>
        /// Gets the time of the last execution
        /// </summary>
        /// <param name="nEvent"></param>
        /// <returns></returns>
        PCInstrumentTime GetTimeOfLastTrigger(int nEvent);

        /// <summary>
        /// Sets the sensor update rate in seconds.
        /// </summary>
        /// <param name="dUpdateRateInsecs">Update rate in seconds</param>
        void SetSensorUpdateRate(double dUpdateRateInsecs);

        /// <summary>
        /// Gets the sensor update rate in seconds.
        /// </summary>
        double GetSensorUpdateRate();

        /// <summary>
        /// Gets a label of the beacon address
        /// </summary>
        string GetAddressLabel();

        /// <summary>
        /// Determines whether the beacon is enabled or not, actually returns back whehter we are
        /// using/calling this beacon or not.
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// Gets the current <see cref="BeaconProperties"/>.
        /// </summary>
        /// <returns></returns>
        BeaconProperties GetCurrentSettings();

        /// <summary>
        /// Gets a copy of the current <see cref="BeaconProperties"/> awaiting application.
        /// </summary>
        BeaconProperties GetDesiredSettings();

        /// <summary>
        /// Gets the default settings for the beacon.
        /// </summary>
        /// <returns></returns>
        T GetDefaultProperties<T>() where T : DeviceProperties;

        /// <summary>
        /// Gets the supported receive schemes as an array, to be used as a drop down.
        /// </summary>
        /// <returns></returns>
        Receive_Telemetry[] GetReceiveTelemetrySchemes();

        /// <summary>
        /// Gets the supported transmit schemes as an array, to be used as a drop down.
        /// </summary>
        /// <returns></returns>
        Transmit_Telemetry[] GetTransmitTelemetrySchemes();

        /// <summary>
        /// Executes the specified time.
        /// </summary>
        /// <param name="TriggerTime">The time.</param>
        /// <param name="nEvent">The n event.</param>
        /// <param name="itp">The time converter.</param>
        /// <returns></returns>
        bool Execute(PCInstrumentTime TriggerTime, int nEvent, ITimeConverter itp);

        /// <summary>
        /// Resets all application defaults for the beacon, stops when a successfull lookup is made.
        /// </summary>
        BeaconProperties ResetDefaults();

        /// <summary>
        /// Gets a list of available <see cref="Beacon_Address"/> associated with the device.
        /// </summary>
        /// <param name="Addresses"></param>
        Beacon_Address GetAvailableAddresses(ref List<Beacon_Address> Addresses);

        /// <summary>
        /// Adds the available <see cref="ITransceiver"/> to the <see cref="IBeacon"/> for comms.
        /// </summary>
        /// <param name="iTransceiver"></param>
        void AddAvailableTransceivers(ITransceiver iTransceiver);

        /// <summary>
        /// Gets a list of available <see cref="IChannel"/> associated with the device.
        /// </summary>
        /// <param name="InterrogateChannels"></param>
        /// <param name="band"></param>
        IChannel GetAvailableInterrogateChannels(ref List<IChannel> InterrogateChannels, Frequency_Band band);

        /// <summary>
        /// Gets a list of available reply channels
        /// </summary>
        /// <param name="iIntChannel"></param>
        /// <param name="iReplyChannel"></param>
        IChannel GetReplyChannel(IChannel iIntChannel, ref List<IChannel> iReplyChannel);

        /// <summary>
        /// Turn around times for beacons with adaptive tat
        /// </summary>
        /// <param name="iIntChannel"></param>
        /// <param name="iReplyChannel"></param>
        /// <param name="dTurnAroundTimes"></param>
        double GetTurnAroundTime(IChannel iIntChannel, IChannel iReplyChannel, ref List<double> dTurnAroundTimes);

        /// <summary>
        /// Releases a backplate if the <see cref="BeaconIdentity"/> supports the <see cref="BeaconManager"/>.
        /// </summary>
        /// <param name="releaseType"></param>
        /// <param name="bEmergency">Determines whether the system should ingnore the on-board tilt sensor</param>
        /// <param name="beaconAddress">The address of the beacon to release</param>
        /// <param name="provideClientFeedback"></param>
        bool Release(ReleaseType releaseType, bool bEmergency = false, Beacon_Address beaconAddress = null, bool provideClientFeedback = true);
        
        /// <summary>
        /// Overrides the secondary release mechanism on the beacon from using the 
        /// primary release configuration and forces the beacon to use the secondary
        /// release configuration 
        /// </summary>
        /// <param name="provideClientFeedback"></param>
        /// <returns></returns>
        bool BatteryTiltOverride(bool provideClientFeedback = true);

        /// <summary>
        /// Interrogates the beacon for its battery status
        /// </summary>
        bool GetBatteryStatus(bool provideClientFeedback = true);

        /// <summary>
        /// Enables the pulse position mode from unpacking an sms command and is used with SignalViewer.
        /// </summary>
        /// <param name="ePulsePositionReplyType"></param>
        /// <returns></returns>
        bool EnablePulsePositionMode(CompattDataReplyType ePulsePositionReplyType);

        /// <summary>
        /// Forces a Compatt5 to enter pulse position mode to overcome any cross-channel reply protection.
        /// </summary>
        /// <param name="ePulsePositionReplyType"></param>
        /// <returns></returns>
        bool EnablePulsePositionModeForced(CompattDataReplyType ePulsePositionReplyType);

        /// <summary>
        /// Decodes the data item that was received.
        /// </summary>
        /// <param name="timeSpans"></param>
        /// <param name="OneWayTravelTime"></param>
        /// <param name="timeStamp"></param>
        bool DecodeDataReply(List<TimeSpan> timeSpans, TimeSpan OneWayTravelTime, InstrumentTime timeStamp);

        /// <summary>
        /// Predicts incoming data replies.
        /// </summary>
        /// <param name="timeSpans"></param>
        /// <returns></returns>
        bool PredictPPMData(List<TimeSpan> timeSpans);

        /// <summary>
        /// Enables the ping responder.
        /// </summary>
        void Enable(bool provideClientFeedback = true);

        /// <summary>
        /// Disables the ping responder.
        /// </summary>
        void Disable(bool provideClientFeedback = true);

        /// <summary>
        /// Enables the sensor specified
        /// </summary>
        /// <param name="eSensorType"></param>
        void EnableSensor(SensorType eSensorType);

        /// <summary>
        /// Disables the specified sensor.
        /// </summary>
        /// <param name="eSensorType"></param>
        void DisableSensor(SensorType eSensorType);

        /// <summary>
        /// Gets a sensor based measurement from a beacon.
        /// </summary>
        /// <param name="SensorMeasurements"></param>
        /// <param name="requiredTxTime"></param>
        /// <param name="bProvideClientFeedback"></param>
        /// <param name="measurements"></param>
        /// <param name="bWaitForWarmup"></param>
        /// <param name="nMaxWarmupWaitSeconds"></param>
        bool GetSensorMeasurementSynchronously(List<SensorType> SensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback, out List<IDataItem> measurements, bool bWaitForWarmup = true, int? nMaxWarmupWaitSeconds = null);

        /// <summary>
        /// Gets a sensor based measurement from a beacon.
        /// </summary>
        /// <param name="SensorMeasurements"></param>
        /// <param name="requiredTxTime"></param>
        /// <param name="bProvideClientFeedback"></param>
        void GetSensorMeasurementAsyncronously(List<SensorType> SensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback);

        /// <summary>
        /// Synchronously starts or reads the aquadopp.
        /// </summary>
        /// <param name="bStartADOP"></param>
        /// <param name="bReadADOP"></param>
        /// <param name="nSamplesToAverage"></param>
        /// <param name="requiredTxTime"></param>
        /// <param name="bProvideClientFeedback"></param>
        /// <param name="measurements"></param>
        bool StartOrReadAquadoppSynchronously(bool bStartADOP, bool bReadADOP, byte nSamplesToAverage, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback, out List<IDataItem> measurements);

        /// <summary>
        /// Asynchronously starts or reads the aquadopp
        /// </summary>
        /// <param name="bStartADOP"></param>
        /// <param name="bReadADOP"></param>
        /// <param name="nSamplesToAverage"></param>
        /// <param name="requiredTxTime"></param>
        /// <param name="bProvideClientFeedback"></param>
        void StartOrReadAquadoppAsynchronously(bool bStartADOP, bool bReadADOP, byte nSamplesToAverage, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback);

        /// <summary>
        /// Determines if the current beacon is a type 4 beacon
        /// </summary>
        /// <returns></returns>
        bool IsType4Beacon();

        /// <summary>
        /// Gets the type 4 device interface.
        /// </summary>
        IType4Device GetType4DeviceInterface();

        /// <summary>
        /// Broadcasts Observations from the Beacon
        /// </summary>
        /// <param name="doea">Observations</param>
        void BroadcastObservations(EventArgs doea);

        /// <summary>
        /// Decodes Telemerty string from Beacon.
        /// </summary>
        /// <param name="sTelemetry"></param>
        void DecodeTelemetry(string sTelemetry);

        /// <summary>
        /// Requests the acoustic link status from the beacon.
        /// </summary>
        /// <param name="eMode"></param>
        /// <param name="provideClientFeedback"></param>
        bool RequestAcousticLinkStatus(LinkStatusMode eMode, bool provideClientFeedback = true);

        /// <summary>
        /// Starts the hibernation process to lock or unlock the beacons release mechanism
        /// </summary>
        bool ChangeBeaconLockStatus(bool bLockStatus, bool bSkipTelemetry);

        /// <summary>
        /// Schedules telemetry to be sent
        /// </summary>
        /// <param name="time">Time to execute the telemetry message</param>
        /// <param name="transmitData">The data to be sent</param>
        /// <param name="interrogateChannel">InterrogateChannel for the UGC</param>
        /// <param name="replyChannels">The Reply Channel for the UGC</param>
        /// <param name="nEventId">Event Id associated with the Telemetry to be sent</param>
        bool ScheduleTelemetry(
            PCInstrumentTime time,
            ICommandParameters transmitData,
            IChannel interrogateChannel,
            List<IReplyChannelInfo> replyChannels,
            ushort nEventId);
    }

    /// <summary>
    /// This interface defines the functionality required for setting up Commands on
    /// a beacon. Beacon Commands are data that are sent to the responder.
    /// </summary>
    public interface ICommandParameters
    {
        /// <summary>
        /// Converts the data to a responder readable SMS hex payload
        /// </summary>
        /// <returns>String representing the Hex Data that can be converted to an SMS payload</returns>
        string ConvertToSmsHexPayload();
    }

    /// <summary>
    /// Define Information required for a Reply Channel
    /// </summary>
    public interface IReplyChannelInfo
    {
        /// <summary>
        /// Get the Channel that will be used for reply communication
        /// </summary>
        IChannel Channel { get; }

        /// <summary>
        /// Check if the Channel Requires Spatial Correlation
        /// </summary>
        bool SpatialCorrelationRequired { get; }
    }

    /// <summary>
    /// STANDARD is 0 and NAV is 1, so an uninitialised InterrogateMode field reads as STANDARD.
    /// </summary>
    public enum InterrogateMode
    {
        STANDARD,
        /// <summary>
        /// No other value is named, so an integer other than 0 or 1 cast to this type names neither
        /// mode.
        /// </summary>
        NAV,
        WBS,
        Narrowband,
    }

    /// <summary>
    /// Enumeration for the power levels that can be supported by the beacon.  This is for all manufacturer specific beacons (i.e. Nanos/Compatts).
    /// </summary>
    public enum Power_Levels
    {
        /// <summary>
        /// Unknown is -1 and the levels run from Low at 1 to Max at 4. That leaves 0, the default
        /// of an unset field, without a name, while ordering comparisons such as a level at or
        /// above Medium work directly on these numbers.
        /// </summary>
        [System.ComponentModel.Description("Unknown")]
        Unknown = -1,

        [System.ComponentModel.Description("Low")]
        Low = 1,

        [System.ComponentModel.Description("Medium")]
        Medium = 2,

        [System.ComponentModel.Description("High")]
        High = 3,

        /// <summary>
        /// Max at 4 is the top of the range, so numbers above 4 cast to this type name no level.
        /// </summary>
        [System.ComponentModel.Description("Max")]
        Max = 4
    }

    /// <summary>
    /// Enumeration for the ranging scheme to be used for a beacon.   These are specific to Nano/Micro/MQC beacons.
    /// </summary>
    public enum Ranging_Scheme
    {
        /// <summary>
        /// Tone is 0 and Wideband 1 here, the reverse of Receiver_Mode where Wideband is 0, so
        /// converting between the two enumerations by number swaps Tone and Wideband.
        /// </summary>
        [System.ComponentModel.Description("Unknown")]
        Unknown = -1,

        /// <summary>
        /// An unset Ranging_Scheme field is 0, so it reads as Tone rather than Unknown.
        /// </summary>
        [System.ComponentModel.Description("Tone")]
        Tone = 0,

        [System.ComponentModel.Description("Wideband")]
        Wideband = 1,
    }

    /// <summary>
    /// Enumeration of the possible receiver modes settable on the beacon (manufacturer-specific beacons)
    /// </summary>
    public enum Receiver_Mode
    {
        /// <summary>
        /// Unknown is -1, below the 0 to 3 range the real modes use.
        /// </summary>
        [System.ComponentModel.Description("Unknown")]
        Unknown = -1,

        /// <summary>
        /// An unset Receiver_Mode field reads as Wideband. Disabled, at 2, has no counterpart in
        /// Ranging_Scheme.
        /// </summary>
        [System.ComponentModel.Description("Wideband")]
        Wideband = 0,

        [System.ComponentModel.Description("Tone")]
        Tone = 1,

        [System.ComponentModel.Description("Disabled")]
        Disabled = 2,

        [System.ComponentModel.Description("Enabled Continuous")]
        ENABLED_CONTINUOUS = 3
    }

    /// <summary>
    /// Enumeration of possible release modules (Primary or secondary)
    /// </summary>
    public enum ReleaseModule
    {
        /// <summary>
        /// Primary is 1 and Secondary 2 with no 0 member, so an unset ReleaseModule field holds an
        /// unnamed value.
        /// </summary>
        Primary = 1,
        /// <summary>
        /// These numbers are not the bit positions of ReleaseType. Casting Secondary (2) to
        /// ReleaseType gives Screw, a primary type, so the two enumerations do not convert by
        /// number.
        /// </summary>
        Secondary = 2,
    }
    
    /// <summary>
    /// Enumeration of possible release types supported
    /// </summary>
    [Flags]
    public enum ReleaseType
    {
        /// <summary>
        /// The low four bits cover the primary module (Standard 0x01, Screw 0x02, ContactClose
        /// 0x04, Burn 0x08), and the high four bits hold the same set for the secondary module,
        /// shifted left by four. Standard2 is therefore 0x10, and Standard combined with Standard2
        /// is 0x11, which holds the standard type for both modules. Unknown, at -1, has every bit
        /// set, so a bitwise test of Unknown against any other member reports a match; equality
        /// with Unknown has to be checked before a flag test means anything.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// The no release type
        /// </summary>
        None = 0x00,

        /// <summary>
        /// The standard burn release type for the primary module
        /// </summary>
        Standard = 0x01,
        
        /// <summary>
        /// The screw release type for the primary module
        /// </summary>
        Screw = 0x02,

        /// <summary>
        /// The contact release type
        /// </summary>
        ContactClose = 0x04,

        /// <summary>
        /// The burn release type
        /// </summary>
        Burn = 0x08,

        /// <summary>
        /// The standard burn release type for the secondary module
        /// </summary>
        Standard2 = 0x10,

        /// <summary>
        /// The screw release type for the secondary module
        /// </summary>
        Screw2 = 0x20,

        /// <summary>
        /// The contact release type
        /// </summary>
        ContactClose2 = 0x40,
        
        /// <summary>
        /// The burn release type
        /// </summary>
        Burn2 = 0x80,
    }

    /// <summary>
    /// Enumeration of the possible modes the Beacon replies back to a fact request
    /// </summary>
    public enum Reply_Mode
    {
        /// <summary>
        /// Unknown is -1 and the modes count up from CRF at 0, so an unset field reads as CRF. Each
        /// description is the member name itself, so lookups by name or by description give the
        /// same text.
        /// </summary>
        [System.ComponentModel.Description("Unknown")]
        Unknown = -1,

        [System.ComponentModel.Description("CRF")]
        CRF = 0,

        [System.ComponentModel.Description("FSI")]
        FSI = 1,

        [System.ComponentModel.Description("RLY")]
        RLY = 2,

        [System.ComponentModel.Description("F")]
        F = 3
    }
    
    /// <summary>
    /// Enumeration of the different turnaround times on the beacon
    /// </summary>
    public enum TurnAround_Time
    {
        /// <summary>
        /// Unknown is -1. For every other member the description is its time as text, equal to
        /// (value + 1) × 62.5; for example FiveHundred is 7, and (7 + 1) × 62.5 gives 500.0.
        /// </summary>
        [System.ComponentModel.Description("Unknown")]
        Unknown = -1,

        /// <summary>
        /// The steps start at 0 for 62.5, so an unset field reads as the shortest time rather than
        /// Unknown.
        /// </summary>
        [System.ComponentModel.Description("62.5")]
        SixtyTwoPointFive = 0,

        [System.ComponentModel.Description("125.0")]
        OneHundredAndTwetyFive = 1,

        [System.ComponentModel.Description("187.5")]
        OneHundredAndEightySevenPointFive = 2,

        [System.ComponentModel.Description("250.0")]
        TwoHundredAndFifty = 3,

        /// <summary>
        /// A time between steps, such as 320.0, has no member; its neighbours are this one at 4
        /// (312.5) and ThreeHundredAndSeventyFive at 5 (375.0).
        /// </summary>
        [System.ComponentModel.Description("312.5")]
        ThreeHundredAndTwlevePointFive = 4,

        [System.ComponentModel.Description("375.0")]
        ThreeHundredAndSeventyFive = 5,

        [System.ComponentModel.Description("437.5")]
        FourHundredAndThirtySevenPointFive = 6,

        [System.ComponentModel.Description("500.0")]
        FiveHundred = 7,

        [System.ComponentModel.Description("562.5")]
        FiveHundredAndSixtyTwoPointFive = 8,

        [System.ComponentModel.Description("625.0")]
        SixHundredAndTwentyFive = 9,

        [System.ComponentModel.Description("687.5")]
        SixHundredAndEightySevenPointFive = 10,

        [System.ComponentModel.Description("750.0")]
        SevenHundredAndFifty = 11,

        [System.ComponentModel.Description("812.5")]
        EightHundredAndTwelvePointFive = 12,

        /// <summary>
        /// This is the last step: (13 + 1) × 62.5 gives 875.0, and no member covers a longer time.
        /// </summary>
        [System.ComponentModel.Description("875.0")]
        EightHundredAndSeventyFive = 13
    }

    /// <summary>
    /// Support status for a beacon
    /// </summary>
    public enum Supported
    {
        //Class is fully supported
        Fully,

        //Class is partially supported
        Partial,

        //Class is not supported
        None,

        Yes = Fully,
        YesConfigOK = Fully,
        Ok = Fully,
        OnlyForNavigation = Partial,
        No = None,
    }

    /// <summary>
    /// Only Unknown is given a number, and every later member takes the next integer in order: AODC
    /// is 1, Compatt5 is 4 and Nodal is 15. Inserting a member anywhere but the end renumbers all
    /// that follow, and an unset field reads as Unknown.
    /// </summary>
    public enum AddressingType
    {
        Unknown = 0,
        AODC,
        AvTrak2,
        AvTrak6,
        Compatt5,
        Compatt6,
        DPT,
        DPTi,
        HPR,
        NanoResponder,
        OBC,
        SST,
        WMT,
        WSM,
        WSM6,
        Nodal,
        eNoneD = Unknown
    }

    /// <summary>
    /// Defines the possible transducer/s that are being used in a beacon.
    /// </summary>
    public enum TransducerType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Omni-directional beacon/s
        /// </summary>
        Omni = 1,

        /// <summary>
        /// Directional Beacon/s
        /// </summary>
        Directional,

        /// <summary>
        /// Tilt independant directional beacon/s
        /// </summary>
        TiDirectional,

        /// <summary>
        /// Transducer which can transmit and receive
        /// </summary>
        Transceiver,

        /// <summary>
        /// Volumetric beacon
        /// </summary>
        Volumetric,

        /// <summary>
        /// The five-element transceiver array whose phase calibration shows four elements
        /// </summary>
        IxmebexOne,
    }

    /// <summary>
    /// Allows the Compatt5 to be enabled for SMS-PP Mode decoding by unpacking commands sent in a SMS 7.
    /// </summary>
    public enum CompattDataReplyType
    {
        /// <summary>
        /// EnableTS9Depth and Unknown are negative, outside the 0x01 to 0x26 range the other
        /// members use, and no member is 0, so an unset field holds an unnamed value.
        /// </summary>
        EnableTS9Depth = -2,
        Unknown = -1,
        /// <summary>
        /// From here to Spare the values are consecutive, one per code. CurrentStatus, at 0x01, is
        /// the lowest positive code of the reply types passed to EnablePulsePositionMode and
        /// EnablePulsePositionModeForced.
        /// </summary>
        CurrentStatus = 0x01,

        DisablePPReplies = 0x02,

        EnablePulsePositionDepth = 0x03,

        /// <summary>
        /// The three high-resolution variants run 0x04 to 0x06 and the three low-resolution
        /// variants 0x07 to 0x09, in the same Internal, External, Differential order. Each
        /// low-resolution value is therefore its high-resolution counterpart plus 3; for example
        /// External is 0x05 + 3 = 0x08.
        /// </summary>
        EnablePPRACInternalHiRes = 0x04,

        EnablePPRACExternalHiRes = 0x05,

        EnablePPRACDifferentialHiRes = 0x06,

        EnablePPRACInternalLoRes = 0x07,

        EnablePPRACExternalLoRes = 0x08,

        EnablePPRACDifferentialLoRes = 0x09,

        Spare = 0x0A,

        /// <summary>
        /// From 0x0B on: the reply types of other beacon families (Type IV long and short pulse
        /// position, transponder pinger, two-way, sensor modules, attitude and sensor-data
        /// replies, vertical and raw replies), each its own value.
        /// </summary>
        LONG = 0x0B,

        SHORT = 0x0C,

        TRANS_PINGER = 0x0D,

        TwoWay = 0x0E,

        PulsePosition = 0x0F,

        Micro = 0x10,

        Extended = 0x11,

        DeviceHeading = 0x12,

        RollAndPitch = 0x13,

        RollAndPitchWithBatteryVoltage = 0x14,

        RollAndPitchWithBatteryState = 0x15,

        RollAndPitchWithExtendedBatteryState = 0x16,

        RollAndPitchWithBatteryVoltageAmbientLightAndEvents = 0x17,

        RollAndPitchWithBatteryVoltageAmbientLightAndExtendedEvents = 0x18,

        FullSensorData = 0x19,

        DepthXYPPTSPosAngles = 0x1A,

        DepthOverTemperatureXYPPTSPosAngles = 0x1B,

        DepthOverTemperatureXYPosAngles = 0x1C,

        DepthOnlyAveragedAngles = 0x1D,

        DepthOnlyPPAngles = 0x1E,

        cdrtVerticalReply = 0x1F,

        cdrtVerticalReplySST = 0x20,

        cdrtRawReply = 0x21,

        /// <summary>
        /// Pulse position replies carrying the gain, and with a secondary escapement; each takes up
        /// data channels of its own beside the reply channel.
        /// </summary>
        PulsePositionWithGain = 0x22,

        PulsePositionWithSecondaryEscapement = 0x23,

        /// <summary>
        /// Pulse position replies carrying angle data, whose data channels other beacons must not use.
        /// </summary>
        PulsedPositionalDataAngle = 0x24,

        /// <summary>
        /// The beacon measures angles on its main and on its supplementary receiver; a supplementary
        /// angle beacon bars the next two addresses of its sector.
        /// </summary>
        RxMainAngle = 0x25,

        RxSuppAngle = 0x26,

        /// <summary>
        /// The default reply type of a new beacon address: ordinary replies, without pulse position data.
        /// </summary>
        HighDataRate = DisablePPReplies,
        WB3Depth = 0x27,
        CoreTracker = 0x28,
        WB1Depth = 0x29,
        Light = 0x2A,
        NoPayload = 0x2B,
        PPM8Data = 0x2C,
        PPM16Data = 0x2D,
        PPM32Data = 0x2E,
        PPMFastData = 0x2F,
        NON_COMPATT = 0x30,
        COMPATT4 = 0x31,
        COMPATT5 = 0x32
    }

    /// <summary>
    /// Defines different types of beacons
    /// </summary>
    public enum BeaconStyle
    {
        ///<summary>
        /// Not known
        ///</summary>
        Unknown = -1,
        
        ///<summary>
        /// Standard
        ///</summary>
        Standard = 1,

        ///<summary>
        /// Max
        ///</summary>
        Max,

        ///<summary>
        /// Mini
        ///</summary>
        Mini,

        ///<summary>
        /// Midi
        ///</summary>
        Midi,

        ///<summary>
        /// Dunker
        ///</summary>
        Dunker,

        ///<summary>
        /// Remote
        ///</summary>
        Remote,

        ///<summary>
        /// Sphere
        ///</summary>
        Sphere,
        CUSTOM_BEACON

    }


    /// <summary>
    /// Defines the telemetry capabilities of the beacon.
    /// </summary>
    [Flags]
    public enum TelemetryCapabilities
    {
        /// <summary>
        /// No support for any telemetry
        /// </summary>
        None = 0x00,

        // Below this level we require legacy support for the KCU with APM 1 which does not support all classes

        /// <summary>
        /// Sensor data, pressure, temperature, tilt etc.
        /// </summary>
        SensorData = 0x01,

        /// <summary>
        /// Enabling and Disabling of the beacon
        /// </summary>
        EnableDisable = 0x02,

        /// <summary>
        /// Enabling of the depth sensor
        /// </summary>
        EnableDepth = 0x04,

        // Below this level we require legacy SST support

        /// <summary>
        /// Releasing of beacon backplates
        /// </summary>
        Release = 0x08,

        // Below this level we require legacy Nano with ported functionality support

        /// <summary>
        /// Advanced features like receive telemetry schemes and transmit schemes
        /// </summary>
        Advanced = 0x10,

        /// <summary>
        /// All telemetry
        /// </summary>
        All = 0x1F,

        /// <summary>
        /// Acoustic lock status telemetry
        /// </summary>
        ALS = 0x20,

        /// <summary>
        /// Requesting the acoustic lock status
        /// </summary>
        ALSRequest = 0x40,

        /// <summary>
        /// Battery check telemetry
        /// </summary>
        CheckBattery = 0x80,

        /// <summary>
        /// Requesting a battery check
        /// </summary>
        CheckBatteryRequest = 0x100,

        /// <summary>
        /// Telemetry including micro telemetry
        /// </summary>
        YesAndMicro = 0x200,

        /// <summary>
        /// Automatic selection of the telemetry transmit speed
        /// </summary>
        HasAutomaticTransmitSpeed = 0x400,

        /// <summary>
        /// Receiving telemetry at 18 kb/s
        /// </summary>
        CanReceive_18_kBs = 0x800,

        /// <summary>
        /// Transmitting telemetry at 19 kb/s
        /// </summary>
        CanTransmit_19_kBs = 0x1000,

        /// <summary>
        /// Reading the accelerometer
        /// </summary>
        GetAccelerometer = 0x2000,

        /// <summary>
        /// Reading the acoustic link status
        /// </summary>
        GetAcousticLinkStatus = 0x4000,

        /// <summary>
        /// Reading the magnetometer
        /// </summary>
        GetMagnetometer = 0x8000,

        /// <summary>
        /// Reading the sea pressure
        /// </summary>
        GetSeaPressure = 0x10000,

        /// <summary>
        /// Pulse-position telemetry
        /// </summary>
        PulsePosition = 0x20000,

        /// <summary>
        /// Summary data telemetry
        /// </summary>
        SummaryData = 0x40000,

        /// <summary>
        /// Time synchronisation
        /// </summary>
        SupportsTimeSync = 0x80000,

        /// <summary>
        /// Setting the sounding velocity
        /// </summary>
        SupportsSoundingVelocity = 0x100000,

        /// <summary>
        /// Reading the orientation angles
        /// </summary>
        SupportsOrientationAngles = 0x200000,

        /// <summary>
        /// Payload telemetry
        /// </summary>
        bPayload = 0x400000,

        /// <summary>
        /// Status telemetry
        /// </summary>
        bStatus = 0x800000,

        /// <summary>
        /// 6G telemetry
        /// </summary>
        SixG_Telemetry = 0x1000000,

        /// <summary>
        /// Transmitting Xsub telemetry
        /// </summary>
        XsubTelemetryTx = 0x2000000,

        /// <summary>
        /// Receiving Xsub telemetry
        /// </summary>
        XsubTelemetryRx = 0x4000000,

        /// <summary>
        /// Transmitting in Robusto mode
        /// </summary>
        RobustoModeTx = 0x8000000,

        /// <summary>
        /// Receiving in Robusto mode
        /// </summary>
        RobustoModeRx = 0x10000000
    }

    /// <summary>
    /// Defines the possible materials that a beacon model is made from
    /// </summary>
    public enum BeaconMaterial
    {
        /// <summary>
        /// Unknown is -1 and AL6082 is set to 1, and the rest follow in order, so AL7075 is 2, TI
        /// is 5 and Glass is 8. No member is 0, so an unset field holds an unnamed value.
        /// </summary>
        Unknown = -1,
        AL6082 = 1,
        AL7075,
        SDuplex,
        ALBronze,
        TI,
        SS,
        Comp,
        Glass
    }

    /// <summary>
    /// Enumeration of possible Modes a beacon can operate it, these can alter the
    /// time and speed the beacon detects and replie to interrogates.
    /// </summary>
    [Serializable]
    public enum BeaconModes
    {
        /// <summary>
        /// Unknown is -1 and the modes count from Common_Interrogate at 0 to Casius at 3, so an
        /// unset field reads as Common_Interrogate. The descriptions replace the names' underscores
        /// with spaces, so Enum.Parse does not accept description text for the first two modes.
        /// </summary>
        [System.ComponentModel.Description("Unknown")]
        Unknown = -1,

        [System.ComponentModel.Description("Common Interrogate")]
        Common_Interrogate = 0,

        [System.ComponentModel.Description("Individual Interrogate")]
        Individual_Interrogate = 1,

        [System.ComponentModel.Description("Fast Simultaneous")]
        Fast_Simultaneous = 2,

        [System.ComponentModel.Description("Casius")]
        Casius = 3,
    }

    /// <summary>
    /// Enumeration of battery types
    /// </summary>
    public enum Battery_Type
    {
        /// <summary>
        /// Unknown is -1 and the battery types count from NiCad at 0 to NiMH at 5, so an unset
        /// field reads as NiCad.
        /// </summary>
        [System.ComponentModel.Description("Unknown")]
        Unknown = -1,

        [System.ComponentModel.Description("NiCad")]
        NiCad = 0,

        [System.ComponentModel.Description("Alkaline")]
        Alkaline = 1,

        [System.ComponentModel.Description("Lithium")]
        Lithium = 2,

        [System.ComponentModel.Description("Lithium2")]
        Lithium2 = 3,

        [System.ComponentModel.Description("LithiumIon")]
        LithiumIon = 4,

        /// <summary>
        /// The description here, NickelMetalHybride, differs from the member name NiMH, so code
        /// matching on description text and code matching on names see different strings.
        /// </summary>
        [System.ComponentModel.Description("NickelMetalHybride")]
        NiMH = 5,
    }
}
