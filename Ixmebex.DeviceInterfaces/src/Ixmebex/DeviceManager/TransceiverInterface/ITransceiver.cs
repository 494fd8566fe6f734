/*
 * Declares the contracts through which the program drives an acoustic transceiver.
 * IPhaseCalibrationData holds one frequency's phase calibration, with XML load and save, and
 * ITransceiver keeps these in a dictionary keyed by frequency. ITransceiver also covers identity,
 * alarm and event publishing, configuration setters, firmware and admittance runs, and raw command
 * exchange, and it hands out an IType4Device for discovery and time setting. IType4Properties
 * converts between setting enums and device integers. The enums that follow are the values those
 * methods take; each member's Description attribute holds its display text, and several skip
 * numbers, so a value is not a list position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;

namespace Ixmebex.DeviceManager.TransceiverInterface
{
    /// <summary>
    /// Holds one frequency's calibration; ITransceiver.PhaseCalibrationData keys these objects by
    /// that frequency.
    /// </summary>
    public interface IPhaseCalibrationData
    {
        double Frequency { get; }
        /// <summary>
        /// Takes only the array because this object's Frequency fixes the frequency;
        /// ITransceiver.AddPhaseCalibrationData also takes the frequency so it can address a
        /// dictionary entry by key.
        /// </summary>
        bool AddPhaseCalibrationData(double[] PhaseCalibrationData);
        double PhaseCalSpread(double[] dPhaseCalibraionArray);
        double[] GetPhaseCalibrationData();
        void Load(System.Xml.XmlElement e);
        /// <summary>
        /// Both arguments are passed by ref, so an implementation may replace the caller's document
        /// or element variables, and callers must pass assignable variables, not properties.
        /// </summary>
        void Save(ref System.Xml.XmlDocument doc, ref System.Xml.XmlElement e);
    }

    /// <summary>
    /// This interface provides a means of extracting command strings fromm the common messaging framework and feeding them directly to the transceiver
    /// </summary>
    public interface ITransceiver : Ixmebex.DeviceManager.Interface.IDevice2
    {
        #region common properties
        HashSet<Type> GetDeviceObservables();
        
        /// <summary>
        /// Helper - extracs the DeviceUID of the associated AttitudeController
        /// </summary>
        /// <returns></returns>
        DeviceUID GetINSAidingDeviceUID();
        /// <summary>
        /// Helper - extracs the DeviceUID of this  transceiver
        /// </summary>
        /// <returns></returns>
        DeviceUID GetTransceiverUID();
        /// <summary>
        /// Helper - extracts the head size - used for relating coordinates to infrared comms and to assist with ROV stations
        /// </summary>
        /// <returns></returns>
        double GetHeadSize();
        /// <summary>
        /// Pairs with SetTransmissionTime through the same event id parameter.
        /// </summary>
        InstrumentTime GetTransmissionTime(int nEventID);
        int Address { get; set; }
        string SerialNumber { get; set; }
        string FirmwareVersion { get; set; }
        string ProtocolVersion { get; set; }
        string BootloaderVersion { get; set; }
        string TransceiverType { get; set; }
        /// <summary>
        /// Uses Frequency_Band, the same enum that IType4Device.DiscoveryMode takes.
        /// </summary>
        Frequency_Band TransceiverBand { get; set; }

        //this can happen if an ROV arm is not ready - we need a means of telling the transceiver not to send language commands - the ACU will generate all necessary 'fake' replies to the client
        bool DisableNavigationCommands { get; set; }
        //enable SMS message Pass Through
        bool EnableSMSMessagePassThrough { get; set; }
        #endregion

        #region Transceiver Alarm and event messaging
        
        /// <summary>
        /// This communicates transceiver alarms to clients 
        /// <see cref="DeviceAlarms"/>
        /// <see cref="DeviceAlarmState"/>
        /// </summary>
        /// <param name="alarmUID"></param>
        /// <param name="eDeviceAlarmState"></param>
        
        void PublishAlarm(DeviceAlarms alarmUID, DeviceAlarmState eDeviceAlarmState);
        /// <summary>
        /// See above
        /// </summary>
        /// <param name="eAlarmUID"></param>
        /// <param name="eState"></param>
        /// <param name="sParams"></param>
        void PublishAlarm(DeviceAlarms eAlarmUID, DeviceAlarmState eState, List<string> sParams); 
        /// <summary>
        /// Unlike the alarm overloads, an event carries no state argument; the list is the only
        /// detail passed with the event id.
        /// </summary>
        void PublishEvent(DeviceEvents eventID, List<string> paramslist);
        #endregion

        #region phase calibration

        /// <summary>
        /// Keys are doubles, and a Dictionary matches double keys by exact equality, so a lookup at
        /// 25000.0000001 misses an entry stored at 25000. PhaseCalibrate takes whole hertz as an
        /// int, which converts to double exactly.
        /// </summary>
        Dictionary<double, IPhaseCalibrationData> PhaseCalibrationData { get; }
        #endregion

        bool IsMultiDropped { get; set; }
        bool IsInitialised { get; set; }

        bool CanDoPulsePositionCommands();
        /// <summary>
        /// The setter reports only success; the rate itself is read through GetTransceiverBaudRate.
        /// </summary>
        bool SetTransceiverBaudRate(int nBaudrate);
        int GetTransceiverBaudRate();
        /// <summary>
        /// Takes both an event id and a cycle id, as RequestRangeRecovery does.
        /// </summary>
        List<IReceivePulse> GetReceivePulsesForEvent(int nEventID, int nCycleID);
        void SetTransmissionTime(int nEventID, InstrumentTime TransmissionTime);
        bool RequestRangeRecovery(int nEventID, int nCycleID);
        /// <summary>
        /// Depends on an event and a channel, whereas GetReceiveGainList takes no arguments and so
        /// is not tied to either.
        /// </summary>
        int GetMaxGain(int nEvent, IChannel iChannel);
        List<int> GetReceiveGainList();
        /// <summary>
        /// Frequency is whole hertz as an int, while the calibration dictionary and
        /// AddPhaseCalibrationData use double.
        /// </summary>
        bool PhaseCalibrate(int nFrequencyToCalibrateHz, bool bUpdateTransceiver, bool bManualCalibrate, PCInstrumentTime txTime);
        bool AddPhaseCalibrationData(double dFrequency, double[] daNewClibrationData);

        void StartAttitudeCollection();
        void StopAttitudeCollection();
        void StartNoiseMeasurementCollection();
        void StopNoiseMeasurementCollection();
        void SetTransceiverFactoryCorrections(double dPitch, double dRoll);
        /// <summary>
        /// Both results are out parameters, which C# requires every implementation to assign before
        /// returning normally.
        /// </summary>
        void GetTransceiverFactoryCorrections(out double dPitch, out double dRoll);        
        /// <summary>
        /// Down-telemetry takes Transmit_Telemetry and up-telemetry takes Receive_Telemetry. Their
        /// numbers differ from 10 upward, so a value must not be cast from one enum to the other.
        /// </summary>
        bool SetDownTelemetrySpeed(Transmit_Telemetry telemetryScheme);
        bool SetUpTelemetrySpeed(Receive_Telemetry telemetryScheme);
        /// <summary>
        /// Transmit and telemetry power both take Telemetry_Power, but SetRangePower takes
        /// Range_Power, whose numbers are shifted by one: Range_Power.Low is 0 and
        /// Telemetry_Power.Low is 1.
        /// </summary>
        bool SetTransmitPowerLevel(Telemetry_Power transmitPower);
        bool SetTelemetryPowerLevel(Telemetry_Power telemetryPower);
        /// <summary>
        /// Takes a plain int gain, not Gain_Levels; IType4Properties converts between the two.
        /// </summary>
        bool SetTelemetryGainLevel(int telemetryGain);
        bool SetTelemetryWait(Telemetry_Wait telemetryWait);
        bool SetDetectionLevel(double detectionlevel);
        bool SetRangePower(Range_Power RangePower);
        bool Initialise(bool bForce);
        bool Initialise(int nDeviceSerialNumber, int nAddress);         //supports TT600 multidrop initialisation - NOT transponders.
        bool FirmwareDownload(string sFilename, int nBaud);
        bool FirmwareDownloadAbort();
        void SubscribeTo_FirmwareDownloadUpdates(BaseSuperDelegate DownloadStateHandler);
        void UnSubscribeTo_FirmwareDownloadUpdates(BaseSuperDelegate DownloadStateHandler);
        bool AdmittanceTestBegin(string sFilename);
        bool AdmittanceTestAbort();
        void SubscribeTo_AdmittanceTestUpdates(BaseSuperDelegate DownloadStateHandler);
        void UnSubscribeTo_AdmittanceTestUpdates(BaseSuperDelegate DownloadStateHandler);
        
        /// <summary>
        /// An omitted bIsGCommand is filled in at the call site from the declaration the caller
        /// sees, so a call through ITransceiver passes false whatever default an implementing class
        /// declares. Reply is an out parameter, so it is assigned whenever the method returns
        /// normally, whether the result is true or false.
        /// </summary>
        bool TransmitReceive(string sCommand, int nTimeout, int nRetries, out DataBuffer Reply, int nHoldoff, bool bCheckAddress, InstrumentTime TXTime, bool bIsGCommand = false);
        bool Receive(int nTimeout, int nRetries, out DataBuffer Reply, bool bCheckAddress);
        /// <summary>
        /// Returns the reply as a string, rather than a success flag plus an out buffer as
        /// TransmitReceive does.
        /// </summary>
        string SendCommand(string sCommand, int nDelay);
        string SendTelemetry(ref Command command, int nTimeout, int nRetries);  //split from transmit receive so that it can be made virtual in the transceiver
        
        /// <summary>
        /// The user preference and the transceiver setting have separate setters and getters, so
        /// the wanted LBL mode and the mode the unit holds are stored and read independently.
        /// </summary>
        bool SetLBLModeUserPreference(bool bEnableLBLMode);
        bool SetLBLModeTransceiverSetting(bool bEnableLBLMode);
        bool GetLBLModeUserPreference();
        bool GetLBLModeTransceiverSetting();
        void UseInternalMultifix(bool bUseMultifixMode, bool bEnableDiagnosticOverride);

        /// <summary>
        /// Pairs with ReleaseExclusiveMode; both report success as a bool.
        /// </summary>
        bool AcquireExclusiveMode();
        bool ReleaseExclusiveMode();
        /// <summary>
        /// Returns DeviceProperties, the same type IINS.Reset returns, while the settings getters
        /// return TransceiverProperties.
        /// </summary>
        DeviceProperties Reset();
        /// <summary>
        /// Takes no argument, so anything it applies comes from the implementation's own state.
        /// </summary>
        bool ApplyProperties();
        TransceiverProperties GetCurrentSettings();
        TransceiverProperties GetDesiredSettings();
        void RaiseEvent(string sEvent);
        void BroadcastObservations(EventArgs doea);
        void SetSlaveReceiveDataEvent(SuperDelegate dataRXDelegate);
        /// <summary>
        /// Each accessor returns a narrower interface on the same device.
        /// </summary>
        IType4Device GetType4DeviceInterface();
        Ixmebex.DeviceManager.Interface.IModem GetModemInterface();
        Ixmebex.DeviceManager.Interface.ISimpleTransceiver GetSimpleTransceiver();
        void ClearCurrentTransaction();
        void Fail();
        long TimestampOriginatorUID { get; }
        bool ExecuteCommands(List<Command> commands, bool bProvideClientFeedback = false);
        /// <summary>
        /// An omitted nGain arrives as int.MinValue, so an implementation can tell an omitted gain
        /// only by comparing against that value. As with bIsGCommand, the default is fixed at the
        /// call site from this declaration.
        /// </summary>
        bool SetupFFTStream(bool bStreaming, bool bSendGainInFFT, int nGain = int.MinValue);
        bool SetupPingerTracking(PingerTrackingInfo pti);
        /// <summary>
        /// A readable and settable callback taking PitchRollHeading, the same type that
        /// SetTransceiverOffsets takes.
        /// </summary>
        Action<PitchRollHeading> SetGyroUsblOffsetCallback { get; set; }
        bool SetTransceiverOffsets(PitchRollHeading offsets);

        void UpdatePositionOfXsens(Ixmebex.Observations.GPSLatLongObs position); 
    }

    /// <summary>
    /// The test flag is reached through this separate interface rather than through ITransceiver.
    /// </summary>
    public interface ITransceiverTest 
    {
        bool TestMode { get; set; }
    }

    /// <summary>
    /// Returned by ITransceiver.GetType4DeviceInterface. It has its own GetDeviceUID, so a holder
    /// of only this interface can still identify the device.
    /// </summary>
    public interface IType4Device
    {
        DeviceUID GetDeviceUID();

        #region discovery
        void DiscoveryMode(double dOperatingRange, List<SignalType> eSignalType, Frequency_Band eFreqBand);
        bool CanDoDiscovery();
        void SubscribeTo_Discovery(BaseSuperDelegate DiscoveryHandler);
        void UnSubscribeTo_Discovery(BaseSuperDelegate DiscoveryHandler);
        void BroadCastBeaconDiscovery(EventArgs e);
        #endregion

        #region time functions
        bool SetTime();
        bool SetTimeOffset(bool bIsDopplerCompensated);
        /// <summary>
        /// Both offset methods take the Doppler flag and return only a success bool; neither
        /// returns the offset value.
        /// </summary>
        bool GetTimeOffset(bool bIsDopplerCompensated);
        #endregion
    }

    /// <summary>
    /// Each method converting from an enum has a reverse, as GetTelemetryPowerFromEnum has
    /// GetEnumFromTelemetryPower. The level lists are set as ints but read back as enums.
    /// </summary>
    public interface IType4Properties
    {
        int GetTelemetryLinearGainFromEnum(Gain_Levels telemetryGain);
        Gain_Levels GetEnumFromTelemetryLinearGain(int nLinearGain);
        int GetTelemetryPowerFromEnum(Telemetry_Power telemPower);
        Telemetry_Power GetEnumFromTelemetryPower(int nTelemetryPower);
        /// <summary>
        /// Typed Transmit_Power, whose UltraLow is 5 and so compares above Max (4);
        /// GetNavRangePowerFromEnum takes Range_Power instead.
        /// </summary>
        int GetRangePowerFromEnum(Transmit_Power telemPower);
        Transmit_Power GetEnumFromRangePower(int nTelemetryPower);
        void SetPowerLevelList(List<int> PowerLevelList);
        void SetRangePowerLevelList(List<int> RangePowerLevelList);
        int GetNavRangePowerFromEnum(Range_Power rangePower);
        List<Telemetry_Power> GetPowerLevelList();
        List<Range_Power> GetNavRangePowerList();
        void SetFixedStatusCompleteFlag(bool bFixedStatusComplete);
        bool GetFixedStatusCompleteFlag();
    }

    /// <summary>
    /// Standard and Optimised take the implicit values 0 and 1 after Unknown = -1, so
    /// default(OperatingMode) is Standard, not Unknown.
    /// </summary>
    [Serializable]
    public enum OperatingMode
    {
        [System.ComponentModel.Description("Unknown")]
        Unknown = -1,
        [System.ComponentModel.Description("Standard")]
        Standard,
        [System.ComponentModel.Description("Optimised")]
        Optimised,
        [System.ComponentModel.Description("Transceiver")]
        Transceiver,
        [System.ComponentModel.Description("Gyro")]
        GYRO
    };
    /// <summary>
    /// Scheme0 to Scheme3 are 0 to 3 by position, and that makes Scheme0 the default. The values 4,
    /// 5 and 8 have no member, so casting one of them gives an unnamed value that Enum.IsDefined
    /// rejects.
    /// </summary>
    public enum Transmit_Telemetry
    {
        [System.ComponentModel.Description("Unknown")]
        Unknown = -1,
        [System.ComponentModel.Description("100bps")]
        Scheme0 = 0,
        [System.ComponentModel.Description("200bps")]
        Scheme1,
        [System.ComponentModel.Description("400bps")]
        Scheme2,
        [System.ComponentModel.Description("900bps")]
        Scheme3,
        // Scheme 4&5 were 2000bps & 5000bps schemes that are now removed
        [System.ComponentModel.Description("3500bps")]
        Scheme6 = 6,
        [System.ComponentModel.Description("9000bps")]
        Scheme7 = 7,
        // scheme 8 is not selectable 
        [System.ComponentModel.Description("750bps")]
        Scheme9 = 9,
        /// <summary>
        /// From here the numbers part from Receive_Telemetry: 10 is PulsePosition here but Slow
        /// there, and RPSK is 17 here but 13 there.
        /// </summary>
        [System.ComponentModel.Description("Pulse Pos")]
        PulsePosition = 10,
        [System.ComponentModel.Description("Slow")]
        VerySlow = 11,
        [System.ComponentModel.Description("Slowx2")]
        Slow = 12,
        [System.ComponentModel.Description("Normal")]
        Medium = 13,
        [System.ComponentModel.Description("Normalx2")]
        MediumFast = 14,
        [System.ComponentModel.Description("Fast")]
        Fast = 15,
        [System.ComponentModel.Description("Fastx2")]
        VeryFast = 16,
        //wideband is now a transmit speed in firmware versions >= 1.20, so now in the transmit telepgram speeds
        [System.ComponentModel.Description("Wideband")]
        RPSK = 17,
        [System.ComponentModel.Description("200bps")]
        eT200 = Scheme1,
        // Each driver family's own modes follow, numbered on from RPSK.
        [System.ComponentModel.Description("Fast Telemetry")]
        Fast_Telemetry = 18,
        [System.ComponentModel.Description("Default")]
        Default = 19,
        [System.ComponentModel.Description("Automatic")]
        Automatic = 20,
        [System.ComponentModel.Description("None")]
        None = 21,
        [System.ComponentModel.Description("Poll Packet")]
        PollPacket = 22,
        [System.ComponentModel.Description("TLN2")]
        TLN2 = 23,
        [System.ComponentModel.Description("TLN4")]
        TLN4 = 24,
        [System.ComponentModel.Description("TLF2")]
        TLF2 = 25,
        [System.ComponentModel.Description("TLF4")]
        TLF4 = 26,
        [System.ComponentModel.Description("TLV2")]
        TLV2 = 27,
        [System.ComponentModel.Description("TLV4")]
        TLV4 = 28,
        [System.ComponentModel.Description("TLP")]
        TLP = 29,
        [System.ComponentModel.Description("Long 1")]
        Long1 = 30,
        [System.ComponentModel.Description("Long 2")]
        Long2 = 31,
        [System.ComponentModel.Description("Long 3")]
        Long3 = 32,
        [System.ComponentModel.Description("Low Speed")]
        LowSpeed = 33,
        [System.ComponentModel.Description("1536bps Mid")]
        Micro_1536bitsPerSecMid = 34,
        [System.ComponentModel.Description("Pulse Pos Swimfuze")]
        PulsePositionSwimfuze = 35,
        [System.ComponentModel.Description("Pulse Pos TL100 P59")]
        PulsePosition_TL100_P59 = 36,
        [System.ComponentModel.Description("TCM6G")]
        TCM6G = 37,
        [System.ComponentModel.Description("TCM6G Robust")]
        TCM6G_Robust = 38,
        [System.ComponentModel.Description("NB HDR")]
        NB_HDR = 39,
        [System.ComponentModel.Description("Low")]
        TRANSMIT_SPEED_LOW = 40,
        [System.ComponentModel.Description("High Long")]
        TRANSMIT_SPEED_HIGH_LONG = 41,
        [System.ComponentModel.Description("SP On")]
        SP_ON = 42,
        [System.ComponentModel.Description("SP Off")]
        SP_OFF = 43,
        [System.ComponentModel.Description("Quattro 4095")]
        Quattro_4095 = 44,
        [System.ComponentModel.Description("Telemetry 1-4")]
        TELEMETRY_1_4 = 45,
        [System.ComponentModel.Description("Acoustics Off")]
        AcousticsOff = 46,
        [System.ComponentModel.Description("Acoustic Deterrent")]
        Acoustic_Deterrent = 47,
        [System.ComponentModel.Description("Release Status Only")]
        ReleaseStatusInformationOnly = 48,
        [System.ComponentModel.Description("Virtual")]
        VIRTUAL = 49,
        [System.ComponentModel.Description("Short Pulse")]
        ShortPulse = 50,
        [System.ComponentModel.Description("50ms")]
        Speed_50ms = 51,
        [System.ComponentModel.Description("Mk2")]
        Mk2 = 52,
        [System.ComponentModel.Description("Both Telemetries")]
        eBothTelemetriesEnabled = 53,
        [System.ComponentModel.Description("50bps")]
        eT50 = 54,
        [System.ComponentModel.Description("Mobile")]
        Mobile = 55,
        [System.ComponentModel.Description("Battery Level")]
        BatteryLevel = 56,
        [System.ComponentModel.Description("TS9")]
        TS9_TELEMETRY = 57,
        Enabled = 58
    };

    /// <summary>
    /// Only Scheme0 to Scheme3, Scheme6, Scheme7 and Scheme9 carry the same numbers in both
    /// telemetry enums. Scheme4 and Scheme5 exist only here.
    /// </summary>
    public enum Receive_Telemetry
    {
        [System.ComponentModel.Description("Unknown")]
        Unknown = -1,
        [System.ComponentModel.Description("100bps")]
        Scheme0 = 0,
        [System.ComponentModel.Description("200bps")]
        Scheme1,
        [System.ComponentModel.Description("400bps")]
        Scheme2,
        [System.ComponentModel.Description("900bps")]
        Scheme3,
        [System.ComponentModel.Description("3000bps")]
        Scheme4 = 4,
        [System.ComponentModel.Description("6000bps")]
        Scheme5 = 5,
        [System.ComponentModel.Description("3500bps")]
        Scheme6 = 6,
        [System.ComponentModel.Description("9000bps")]
        Scheme7 = 7,
        // scheme 8 is not selectable 
        [System.ComponentModel.Description("750bps")]
        Scheme9 = 9,
        [System.ComponentModel.Description("Slow")]
        Slow = 10,
        [System.ComponentModel.Description("Normal")]
        Normal = 11,
        [System.ComponentModel.Description("Fast")]
        Fast = 12,
        [System.ComponentModel.Description("Wideband")] //wideband is now a transmit speed in firmware versions >= 1.20, so wideband can only be received [RPSK]
        RPSK = 13,
        [System.ComponentModel.Description("200bps")]
        eR200 = Scheme1,
        // Each driver family's own modes follow, numbered on from RPSK.
        [System.ComponentModel.Description("Fast Telemetry")]
        Fast_Telemetry = 14,
        [System.ComponentModel.Description("Default")]
        Default = 15,
        [System.ComponentModel.Description("Automatic")]
        Automatic = 16,
        [System.ComponentModel.Description("None")]
        None = 17,
        [System.ComponentModel.Description("19200")]
        Gdt19200 = 18,
        [System.ComponentModel.Description("38400")]
        Gdt38400 = 19,
        [System.ComponentModel.Description("57600")]
        Gdt57600 = 20,
        [System.ComponentModel.Description("115200")]
        Gdt115200 = 21,
        [System.ComponentModel.Description("230400")]
        Gdt230400 = 22,
        [System.ComponentModel.Description("P31")]
        P31 = 23,
        [System.ComponentModel.Description("Legacy RL300 R101 Spread Hybrid")]
        Legacy_RL300_R101_Spread_Hybrid = 24,
        [System.ComponentModel.Description("Low Speed")]
        LowSpeed = 25,
        [System.ComponentModel.Description("Medium Speed")]
        MediumSpeed = 26,
        [System.ComponentModel.Description("10000bps High")]
        Micro_10000bitsPerSecHigh = 27,
        [System.ComponentModel.Description("10000bps Mid")]
        Micro_10000bitsPerSecMid = 28,
        [System.ComponentModel.Description("Pulse Pos Swimfuze")]
        PulsePositionSwimfuze = 29,
        [System.ComponentModel.Description("Quattro 4095")]
        Quattro_4095 = 30,
        [System.ComponentModel.Description("Telemetry 1-4")]
        TELEMETRY_1_4 = 31,
        [System.ComponentModel.Description("Auto")]
        AUTO = 32,
        [System.ComponentModel.Description("HE")]
        HE = 33,
        [System.ComponentModel.Description("NB")]
        NB = 34,
        [System.ComponentModel.Description("NB HDR")]
        NB_HDR = 35,
        [System.ComponentModel.Description("Short Pulse")]
        ShortPulse = 36,
        [System.ComponentModel.Description("50ms")]
        Receive_50ms = 37,
        [System.ComponentModel.Description("Both Telemetries")]
        eBothTelemetriesEnabled = 38,
        [System.ComponentModel.Description("50bps")]
        eR50 = 39,
        [System.ComponentModel.Description("Valid")]
        Valid = 40
    };

    /// <summary>
    /// Numbered 0 to 4 from VeryLow to Max, so numeric order follows power, and VeryLow is the
    /// default.
    /// </summary>
    public enum Telemetry_Power
    {
        [System.ComponentModel.Description("Unknown")]
        Unknown = -1,
        [System.ComponentModel.Description("Ultra Low")]
        VeryLow = 0,
        [System.ComponentModel.Description("Low")]
        Low,
        [System.ComponentModel.Description("Medium")]
        Med,
        [System.ComponentModel.Description("High")]
        High,
        [System.ComponentModel.Description("Maximum")]
        Max
    };

    public enum LinkStatusMode
    {
        Telemetry,
        Navigation,
        AllDevices,
        TrackedDevices,
        Channel_A,
        Sounder,
        Responder
    }

    /// <summary>
    /// Low to Max are 1 to 4 but UltraLow is 5, so a &lt; or &gt; comparison puts UltraLow above
    /// Max. default(Transmit_Power) is 0, which has no member.
    /// </summary>
    public enum Transmit_Power
    {
        [System.ComponentModel.Description("Op Range")]
        OperatingRange = -2,
        [System.ComponentModel.Description("Unknown")]
        Unknown = -1,
        [System.ComponentModel.Description("Ultra Low")]
        UltraLow = 5,
        [System.ComponentModel.Description("Low")]
        Low = 1,
        [System.ComponentModel.Description("Medium")]
        Med,
        [System.ComponentModel.Description("High")]
        High,
        [System.ComponentModel.Description("Maximum")]
        Max
    }

    /// <summary>
    /// Low to Max take 0 to 3 after UltraLow = -1, so default(Range_Power) is Low rather than
    /// Unknown.
    /// </summary>
    public enum Range_Power
    {
        [System.ComponentModel.Description("Unknown")]
        Unknown = -2,
        [System.ComponentModel.Description("Ultra Low")]
        UltraLow = -1,
        [System.ComponentModel.Description("Low")]
        Low,
        [System.ComponentModel.Description("Medium")]
        Medium,
        [System.ComponentModel.Description("High")]
        High,
        [System.ComponentModel.Description("Maximum")]
        Max,
        [System.ComponentModel.Description("Medium")]
        Med = Medium,
        [System.ComponentModel.Description("Medium")]
        MED = Medium
    };

    /// <summary>
    /// Each member's number equals the seconds in its Description; FiveSeconds, for example, is 5.
    /// The value 0 has no member and is the default.
    /// </summary>
    public enum Telemetry_Wait
    {
        [System.ComponentModel.Description("Unknown")]
        Unknown = -1,
        [System.ComponentModel.Description("1")]
        OneSecond = 1,
        [System.ComponentModel.Description("2")]
        TwoSeconds,
        [System.ComponentModel.Description("3")]
        ThreeSeconds,
        [System.ComponentModel.Description("4")]
        FourSeconds,
        [System.ComponentModel.Description("5")]
        FiveSeconds,
        [System.ComponentModel.Description("6")]
        SixSeconds,
        [System.ComponentModel.Description("7")]
        SevenSeconds,
        [System.ComponentModel.Description("8")]
        EightSeconds,
        [System.ComponentModel.Description("9")]
        NineSeconds,
        [System.ComponentModel.Description("10")]
        TenSeconds,
        [System.ComponentModel.Description("11")]
        ElevenSeconds,
        [System.ComponentModel.Description("12")]
        TwelveSeconds,
        [System.ComponentModel.Description("6")]
        eTW6 = SixSeconds,
        [System.ComponentModel.Description("Auto")]
        Auto = -2
    };

    /// <summary>
    /// TxRx is 0 and therefore the default.
    /// </summary>
    [Serializable]
    public enum TxRxMode
    {
        TxRx,
        RxOnly,
        TxOnly,
        Disabled,
        Backdrive,
        Range,
        DecimationMode,
        UserControl,
        SlaveOnly = RxOnly
    }

}
