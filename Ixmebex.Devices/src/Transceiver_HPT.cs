/*
 * Drives one acoustic transceiver through its whole life: it powers and resets the link, wakes the
 * unit, identifies and authenticates it, sets it up and then exchanges text commands and replies
 * with it. Outgoing commands go through ExecuteCommands and TransmitReceive, which send bytes and
 * then block on m_ValidReplyEvent. The receive path runs the other way: DecodeReceiveStream splits
 * incoming bytes into CR LF lines, ProcessStringMessage parses each line, fills m_DataBuffer and
 * sets that event. Settings live in two property sets: callers write the desired set, AsyncApply
 * copies it to the current set and sends it, and Load and Save move the current set to and from
 * XML. Firmware download and beacon discovery run on background threads, and Initialise stays out
 * of the way while a download is still going.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Ixmebex;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.UID;
using Ixmebex.ApplicationSettings;
using Ixmebex.Observations;
using Ixmebex.Acoustics;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.UsageCounters;
using System.Xml;
using System.Threading;
using System.Text.RegularExpressions;
using System.Runtime.Remoting.Messaging;
using Bootloader;
using Devices;
using Ixmebex.Devices.Transceivers.RangingDisseminator;

[Serializable]
public class Transceiver_HPT : Transceiver_Base, IType4Device, IManualCommand
{
    #region Fields
    /// <summary>
    /// When true, the periodic health check sends a plain FV command instead of an FFT request. The
    /// value comes from the DisableFFTpinging application setting read in the constructor.
    /// </summary>
    protected bool m_bDisableFFTpinging;

    internal Dictionary<int, DateTime> m_BRCommandBuffer = new Dictionary<int, DateTime>();

    // The Transceiver is being authenticated?
    bool m_bTrcvBeingAuthenticated;

    // The act of resetting this HPT might have a knock on effect with nearby HPTs.
    // so wait for this amount of ms after the transceiver has been disconnected...
    int m_nVoltageDropOffDelay;

    /// <summary>
    /// When true, PhaseCalibrate reports success without sending anything. The value comes from the
    /// DisablePhaseCalibration setting and stays false if that setting is missing or cannot be
    /// parsed.
    /// </summary>
    private bool m_bDisallowPhaseCal;
    /// <summary>
    /// Counts resets that do not take the initial-startup path. Once it reaches 2,
    /// ResetDeviceAndCommsLine switches back to the full startup sequence. Nothing in this class
    /// resets the counter, so every later reset takes that path too.
    /// </summary>
    int m_nResetCount;
    /// <summary>
    /// Holds the last progress value reported by the bootloader. Status-only events and the final
    /// Complete notice reuse it so the client always sees a progress number.
    /// </summary>
    int m_nFirmwareProgress;

    // Has the Transmit Originated here or elsewhere ?
    bool m_bTXOriginatedHere;

    /// <summary>
    /// Backing field for IsInitialised. Change it only through the property setter, so that the
    /// current settings and property subscribers stay in step.
    /// </summary>
    bool m_bIsInitialised;

    private Dictionary<int, string> m_ITCommandStringBuffer = new Dictionary<int, string>();
    private Dictionary<int, string> m_IRCommandStringBuffer = new Dictionary<int, string>();

    /// <summary>
    /// Marks when the last automatic phase calibration was sent. It starts at MinValue, so the
    /// first non-manual PhaseCalibrate call always passes the one-minute check.
    /// </summary>
    PCInstrumentTime m_LastPhaseCalTime = PCInstrumentTime.MinValue;

    // I don t like the idea of passing paths to commands or deriving them at a low level
    // So this command is constructed by the initialisation, firmware download etc manager
    protected TypeIVCommandSet.PORT_Command m_PortCommand;

    // SMS command
    protected TypeIVCommandSet.SMS_Command m_SMSCommand;

    /// <summary>
    /// Created in InitialiseDevice and kept for the whole session, so GenericParser can pass every
    /// reply that carries diagnostics to the same instance through UpdateDiagnostics.
    /// </summary>
    TypeIVCommandSet.DIAG_Command m_DIAGCOmmand;

    // MDFT command
    protected TypeIVCommandSet.MDFT_Command m_MDFTCommand;

    // Firmware download
    string m_sFirmwareStatus = string.Empty;
    /// <summary>
    /// Non-null from the start of FirmwareDownload until FirmwareDownloadAsync finishes. While it
    /// is set, Initialise returns true at once and leaves the link alone for the download.
    /// </summary>
    private IBootloader m_iBootLoader;

    // FFT streaming command
    protected TypeIVCommandSet.FFT_Command m_FFTCommand = new TypeIVCommandSet.FFT_Command();

    /// <summary>
    ///  Delegates.
    /// </summary>
    Ixmebex.Generic.DataTypes.Primitives.SuperDelegate m_FWStatusDelegate           = new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("HPT Firmware Status");

    /// <summary>
    /// Fired by BroadCastBeaconDiscovery. Subscribers register through SubscribeTo_Discovery, with
    /// rate 0.
    /// </summary>
    private Ixmebex.Generic.DataTypes.Primitives.SuperDelegate m_DiscoveryDelegate        = new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("Discovery Delegate");

    const double PROTOCOLVERSION_WITH_SINR = 1.06;

    // Set if the G Command is being sent.
    bool m_bSendGCommand;

    // How long to allow an IR command to block for
    double m_nBlockingPeriod = 100.0;
    #endregion

    /// <summary>
    /// Builds default current and desired property sets of the same transceiver property type,
    /// registers this instance's parsers with RangingDisseminator under its instance UID, and then
    /// overrides a few fields from the application settings file. The device starts offline: its
    /// capability is Failed until Initialise succeeds.
    /// </summary>
    public Transceiver_HPT(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
        : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
    {
        // Current and desired are created separately rather than copied, so the two start equal
        // but never share one object.
        m_CurrentDeviceProperties = PropertyFactory.CreateDefaultProperties<HPTTransceiverProperties>(m_DeviceInstanceUID);
        m_DesiredDeviceProperties = PropertyFactory.CreateDefaultProperties<HPTTransceiverProperties>(m_DeviceInstanceUID);

        // The admittance test gets this device and its time provider. The AdmittanceTest methods
        // further down only forward calls to it.
        m_iAdmittanceTest = new HPTAdmittanceTest(this, TimeProvider);

        // Since HPT can achieve -1dB with 70dB receive gain, we no longer can use the
        // AUTO level any more, since at normal ranges, gains well in excess of 70 will be needed
        // for close range telemetry.
        m_ReceiveGainList.AddRange(new List<int>() { 0, 10, 20, 30, 40, 50, 60, 70 });

        // Asks for 2 updates every 22 seconds, which is about 0.0909 Hz, or one update every 11 s.
        SetRequiredUpdateRateHz(2.0 / 22.0);

        // The device counts as offline until Initialise succeeds. Initialise later moves this
        // capability to InProgress.
        SetDeviceCapabilityAndStatus(DeviceCapability.Transceiver, CapabilityStatus.Bad);

        // Add the possible observables produced by this device
        AddDeviceObservables(new HashSet<System.Type>() { typeof(IUSBLRangeObs),
	                                                      typeof(ILBLRangeObs)}, true);

        // These parsers are keyed by this device's instance UID, so ranging, transmit, receive and
        // broadcast strings from this transceiver are decoded with the Type IV command set.
        // PostRangeCalculator then adjusts each range's signal level.
        RangingDisseminator.AddRangesReceivedParser(GetDeviceInstanceUID(), TypeIVCommandSet.RR_Command.GetRangeReceivedInformation);
        RangingDisseminator.AddTransmitConfigurationParser(GetDeviceInstanceUID(), TypeIVCommandSet.IT_Command.GenerateAcousticsFromString);
        RangingDisseminator.AddReceiverConfigurationParser(GetDeviceInstanceUID(), TypeIVCommandSet.IR_Command.GenerateAcousticsFromString);
        RangingDisseminator.AddBroadcastInitialiseParser(GetDeviceInstanceUID(), TypeIVCommandSet.BR_Command.GenerateBroadcastInfoConfiguration);
        RangingDisseminator.AddPostRangeCalculator(GetDeviceInstanceUID(),PostRangeCalculator);

        // Only the current settings get this flag; the desired copy keeps its default.
        GetCurrentSettings().Is6GTransceiver = true; //Hpt 

        // Even if we are slave (unstable time?) receive data.
        ReceivingData = true;

        // Opened read-only (false). If no settings store is available, every field below keeps its
        // initialiser or constructor default.
        ApplicationSerializer
            oAppSerializer = ApplicationSerializer.Open(false);

        if (oAppSerializer != null)
        {
            // Parsed with the invariant culture, so "100" or "100.5" read the same on any machine
            // locale. The value is later copied into the desired BlockingPeriod during
            // initialisation.
            m_nBlockingPeriod = double.Parse(oAppSerializer.GetSettingsData("DeviceManager", "TransceiverBlockingPeriod", "100"), System.Globalization.CultureInfo.InvariantCulture);

            // No default is given here, unlike the neighbouring reads.
            m_bDisableFFTpinging = bool.Parse(oAppSerializer.GetSettingsData("DeviceManager", "DisableFFTpinging"));
            
            // The default of 5000 is used in milliseconds: Initialise adds it to its wake-up
            // waits, giving 9000 ms or 15000 ms by default.
            m_nVoltageDropOffDelay = int.Parse(oAppSerializer.GetSettingsData("DeviceManager", "VoltageDropDelay", "5000"));

            // Both current and desired take the same value, so the first apply does not see
            // extended Doppler as a pending change.
            GetCurrentSettings().ExtendedDoppler = bool.Parse(oAppSerializer.GetSettingsData("DeviceManager", "EnableExtendedDoppler", "false"));
            GetDesiredSettings().ExtendedDoppler = bool.Parse(oAppSerializer.GetSettingsData("DeviceManager", "EnableExtendedDoppler", "false"));

            // TryParse leaves the flag false when the setting is missing or not a valid boolean,
            // so phase calibration stays enabled by default.
            bool.TryParse(oAppSerializer.GetSettingsData("DeviceManager", "DisablePhaseCalibration"), out m_bDisallowPhaseCal);
        }
    }

    /// <summary>
    /// Turns the raw diagnostic amplitude into an absolute signal level by adding the fixed target
    /// of 173 and taking away the receive gain the pulse used. For example, amplitude -5 with gain
    /// 40 gives -5 + 173 - 40 = 128. It is static and registered per device in the constructor.
    /// </summary>
    public static void PostRangeCalculator(ref IRangeObs iRangeObs, IReceivePulse iReceivePulse)
    {
        // 0db on the 6G Tcvr will give him 91db of signal
        // Since we increase the gain by 11db every time we reduce the config by 2
        // aim for a signal level of 91+81(gain)+1(psf)=173

        int nTargetRSL = 173;
        
        if (iRangeObs != null && iReceivePulse != null)
        {
            // If either argument is null, the observation is left unchanged.
            iRangeObs.SignalLevel = iRangeObs.Diagnostics.AmplitudeValue + nTargetRSL - iReceivePulse.Gain;
        }
    }

    #region Method implements necessary for Distance/Time
    /// <summary>
    /// Head size comes from the current settings, which FS replies and Load fill in.
    /// </summary>
    public override double GetHeadSize() { return GetCurrentSettings().HeadSize; }

    /// <summary>
    /// This transceiver never takes pulse-position commands, so callers must use the normal command
    /// path.
    /// </summary>
    public override bool CanDoPulsePositionCommands()
    {
        return false;
    }

    /// <summary>
    /// Runs only after a successful initialisation. It first resends the time when the time source
    /// is stable, so a rollover on the unit is corrected, and then sends one probe command. Only
    /// the probe decides the result; the time command's result is ignored.
    /// </summary>
    protected override bool RunHealthCheckCommands()
    {
        if (!IsInitialised)
        {
            return false;
        }

        bool bResult = false;

        if (TimeProvider.IsTimeStable())
        {
            List<Command> oCommands = new List<Command>() { new TypeIVCommandSet.TIME_Command(this, null, true, TimeProvider, 1) };   // In case we roll over on the transceiver
            ExecuteCommands(oCommands, false);
        }

        Command oHealthCheckCommand = null;

        if (m_bDisableFFTpinging)
        {
            // FV is the light probe used when FFT pinging is turned off in the settings.
            oHealthCheckCommand = new TypeIVCommandSet.FV_Command(this, null, true);
        }
        else
        {
            // The default probe is an FFT request, which also refreshes the noise picture while
            // checking that the unit responds.
            oHealthCheckCommand = new TypeIVCommandSet.FFT_Command(this, null, true, false, false, true);
        }

        List<Command> oCommandsInner = new List<Command>() { oHealthCheckCommand };

        if (ExecuteCommands(oCommandsInner, false))
        {
            bResult = true;
        }

        return bResult;
    }

    #endregion

    #region Various information methods
    /// <summary>
    /// Get/Set the address of the Tcvr
    /// </summary>
    public override int Address { get { return GetCurrentSettings().Address; } set { GetCurrentSettings().Address = value; } }

    /// <summary>
    /// Return the serial number of the Tcvr.
    /// </summary>
    public override string SerialNumber { get { return GetCurrentSettings().DeviceSerialNumber; } set { GetCurrentSettings().DeviceSerialNumber = value; } }

    /// <summary>
    /// Return the version of firmware the Tcvr is using
    /// </summary>
    public override string FirmwareVersion { get { return GetCurrentSettings().FirmwareVersion; } set { GetCurrentSettings().FirmwareVersion = value; } }

    /// <summary>
    /// Get the protocol version the Tcvr is using
    /// </summary>
    public override string ProtocolVersion { get { return GetCurrentSettings().ProtocolVersion; } set { GetCurrentSettings().ProtocolVersion = value; } }

    /// <summary>
    /// Like the properties above, this reads and writes the current settings directly, so a change
    /// here is not seen as a desired-settings modification.
    /// </summary>
    public override string BootloaderVersion { get { return GetCurrentSettings().BootloaderVersion; } set { GetCurrentSettings().BootloaderVersion = value; } }
    #endregion

    #region Properties
    /// <summary>
    /// The transceiver type string
    /// </summary>
    public override string TransceiverType { get { return "HPT"; } set { } }

    /// <summary>
    /// Get/Set the frequency band the transceiver is set to.
    /// </summary>
    public override Frequency_Band TransceiverBand { get { return GetCurrentSettings().FrequencyBand; } set { GetCurrentSettings().FrequencyBand = value; } }

    /// <summary>
    /// Get the phase calibration data on the transceiver
    /// </summary>
    public override Dictionary<double, IPhaseCalibrationData> PhaseCalibrationData { get { return m_PhaseCalibrationData; } }

    /// <summary>
    /// Is this transceiver in a mulitdrop string?
    /// </summary>
    public override bool IsMultiDropped { get { return false; } set { } }

    /// <summary>
    /// Is the transceiver connected ok?
    /// </summary>
    public override bool IsInitialised
    {
        // Returns the cached flag. The current settings' Initialised value can differ from it,
        // because ProcessStringMessage and Initialise also write that value directly.
        get
        {
            return m_bIsInitialised;
        }
        // Only acts on a real change, so repeated assignments do not broadcast again. The settings
        // flag is updated and broadcast before the field is written, so a subscriber that reads
        // IsInitialised during the broadcast still sees the old value.
        set
        {
            if (value != m_bIsInitialised)
            {
                GetCurrentSettings().Initialised = value;
                BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceUID(), GetPropertiesCopy()));
                m_bIsInitialised = value;
            }

        }
    }
    #endregion

    #region InitialiseDevice                                                    
    /// <summary>
    /// Runs before the base initialisation. It clears the factory pitch and roll offsets until they
    /// are discovered again, creates the PORT and DIAG command objects that ResetDeviceAndCommsLine
    /// and GenericParser rely on, and marks the device not operational.
    /// </summary>
    protected override void InitialiseDevice()
    {
        // Clear them until they are discovered.
        m_dTransceiverFactoryOffsetRoll = 0.0;
        // Both offsets go back to zero; Load or SetTransceiverFactoryCorrections set them again.
        m_dTransceiverFactoryOffsetPitch = 0.0;

        // Ok since it is possible for the Iwand to supply 12V and a user would always expect some display response
        // we assume that we want to allow SCO bytes and DIAG commands, in all cases except if the device does not support Tx
        if (GetType() == typeof(iWAND))
            m_PortCommand = new TypeIVCommandSet.PORT_Command(this, false);
        else
            m_PortCommand = new TypeIVCommandSet.PORT_Command(this, true);

        // Must exist before replies arrive, because GenericParser only passes diagnostics on when
        // this field is non-null.
        m_DIAGCOmmand = new TypeIVCommandSet.DIAG_Command(this, null, true);

        // Status is set before base.InitialiseDevice, so nothing sees the device as operational
        // while the base class sets up.
        PublishOperationalStatus(OperationalStatus.NonOperational);
        SetDeviceCapabilityAndStatus(DeviceCapability.Transceiver, CapabilityStatus.Bad);

        base.InitialiseDevice();
    }
    #endregion

    #region Noise Detection, Phase Calibration and Frequency change
    /// <summary>
    /// Execute all the things that pertain to checking the amount noise affecting the Tcvr.
    /// </summary>
    protected override void ExecuteNoiseCommands()
    {
        // Uses the same FFT request as the health check. A failure only raises UnableToReadNoise;
        // nothing is retried.
        List<Command> oCommands = new List<Command>() { new TypeIVCommandSet.FFT_Command(this, null, true, false, false, true) };

        if (!ExecuteCommands(oCommands, false))
        {
            PublishEvent(DeviceEvents.UnableToReadNoise);
        }
    }

    /// <summary>
    /// Changes the baud rate only on serial links, where the PORT command tells the unit to switch.
    /// Network links report success at once. If the requested rate equals the desired
    /// CurrentTransceiverBaudRate, nothing is sent and false is returned. On success both desired
    /// and current DataRate take the new rate.
    /// </summary>
    private bool SetTransceiverBaudRateInternal(int nBaudrate)
    {
        // Port0 is the link used for all commands to the transceiver.
        ICommunicationDevice oICommsDevice = GetCommunicationsInterface(PortAllocation.Primary);

        if (oICommsDevice is UDPPort || oICommsDevice is AsynchronousNetworkClient)
            return true;

        bool bResult = false;
        // set the baud rate of the transceiver only
        if (nBaudrate != GetDesiredSettings().CurrentTransceiverBaudRate)
        {
            // we have Tx powered, set the baud rate on the transceiver, which will set the baud rate internally also
            PublishCommandSequenceEvent(CommandSequenceState.Executing, "Requesting Baud rate change");

            // Expect a reply at 'great' power even if we are about to demand the device to use
            // something else, this may well be the last transmission at this rate
            List<Command> oCommands = new List<Command>()
            {
                new TypeIVCommandSet.PORT_Command(this, null, true, nBaudrate, false, m_ICommunicationDevice, true, 3, -1)
            };

            // The PORT command is built with the current comms device, so it can reconfigure the
            // local port once the unit agrees.
            if (ExecuteCommands(oCommands, false))
            {
                GetDesiredSettings().DataRate = nBaudrate;
                GetCurrentSettings().DataRate = nBaudrate;

                bResult = true;

                // The event carries the old rate from CurrentTransceiverBaudRate and the new
                // DataRate, in that order.
                PublishEvent(DeviceEvents.BaudRateChanged, new List<string>() { GetCurrentSettings().CurrentTransceiverBaudRate.ToString(), GetDesiredSettings().DataRate.ToString() });
                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
            }
            else
            {
                // The failure is reported both as a device event and as a stopped command
                // sequence, so either kind of listener sees it.
                PublishEvent(DeviceEvents.BaudRateNotChanged, "Failed to change Baud rate from " + GetCurrentSettings().CurrentTransceiverBaudRate.ToString() + " to " + GetDesiredSettings().DataRate.ToString());
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, string.Format("Transceiver baud rate failed to change from {0} to {1}.", GetCurrentSettings().CurrentTransceiverBaudRate, GetDesiredSettings().DataRate));
            }
        }

        return bResult;
    }

    /// <summary>
    /// Request the transceiver changes the baud rate it is using
    /// </summary>
    /// <param name="nBaudrate"></param>
    /// <returns>Was the command successful?</returns>
    public override bool SetTransceiverBaudRate(int nBaudrate)
    {
        // Refuses before initialisation, because the PORT exchange needs a unit that already
        // answers.
        bool bResult = false;

        if (IsInitialised)
        {
            bResult = SetTransceiverBaudRateInternal(nBaudrate);
        }

        return bResult;
    }

    /// <summary>
    /// Falls back to 115200 when the port reports a rate of zero or less, for example on a network
    /// link with no serial rate.
    /// </summary>
    public override int GetTransceiverBaudRate()
    {
        int baudRate = 115200;

        if (m_ICommunicationDevice.BaudRate > 0)
            baudRate = m_ICommunicationDevice.BaudRate;

        return baudRate;
    }

    /// <summary>
    /// Execute all the things that pertain to phase calibration.
    /// </summary>
    public override bool PhaseCalibrate(int nFrequencyToCalibrateHz, bool bUpdateTransceiver, bool bManualCalibrate, PCInstrumentTime txTime)
    {
        // Has three paths. A manual calibration clears the stored data and sends a CALL alone on
        // every call. An automatic one sends CALL and then FFT, at most once per minute. Inside
        // that minute the call succeeds without sending anything.
        if (m_bDisallowPhaseCal)
            return true;

        bool result = false;

        // Clearing only on manual requests lets automatic runs add to the calibration data already
        // held.
        if (bManualCalibrate)
            m_PhaseCalibrationData.Clear();

        PCInstrumentTime timeNow = PCInstrumentTime.Now;

        //The TCVR phase cal takes quite some time
        //Lets only phase cal as infrequently as possible then
        if ((timeNow - m_LastPhaseCalTime).TotalMinutes >= 1 && !bManualCalibrate)
        {
            TypeIVCommandSet.CALL_Command oTelemetryCall = new TypeIVCommandSet.CALL_Command(this, bUpdateTransceiver, txTime, TimeProvider);
            TypeIVCommandSet.FFT_Command fftCommand = new TypeIVCommandSet.FFT_Command(this, null, true, false, false, true);

            List<Command> oCommands = new List<Command>() { oTelemetryCall, fftCommand };

            if (oTelemetryCall != null)
            {
                if (ExecuteCommands(oCommands, false))
                {
                    result = true;
                }

                // The time is stamped even when the commands fail, so a failing unit is retried at
                // most once a minute.
                m_LastPhaseCalTime = timeNow;
            }
        }
        else if (bManualCalibrate)
        {
            TypeIVCommandSet.CALL_Command oTelemetryCall = new TypeIVCommandSet.CALL_Command(this, bUpdateTransceiver, txTime, TimeProvider);

            if (ExecuteCommands(oTelemetryCall, false))
            {
                result = true;
            }
        }
        else
        {
            // Skipped because of the one-minute limit; this counts as success.
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Sets the power level for telemetry
    /// </summary>
    /// <param name="telemetryPower">telemetry power level</param>
    /// <returns>Was the command successful?</returns>
    public override bool SetTelemetryPowerLevel(Telemetry_Power telemetryPower)
    {
        // Only records the power in the desired settings; nothing is sent here.
        bool result = false;

        GetDesiredSettings().TelemetryPower = telemetryPower;

        return result;
    }

    /// <summary>
    /// Only updates the desired detection level when it differs. No command is sent from this
    /// method.
    /// </summary>
    public override bool SetDetectionLevel(double detectionLevel)
    {
        bool bResult = false;

        if (GetDesiredSettings().DetectionLevel != detectionLevel)
        {
            GetDesiredSettings().DetectionLevel = detectionLevel;
        }

        return bResult;
    }

    /// <summary>
    /// Passes the channel's band as an int to the shared AutoGainControl, which decides the gain
    /// for this event and channel.
    /// </summary>
    public override int GetMaxGain(int nEventID, IChannel iChannel)
    {
        Frequency_Band eBand = iChannel.Band;

        return AutoGainControl.GetGainLevelForChannel(this, nEventID, iChannel.ChannelID, (int)eBand);
    }

    /// <summary>
    /// Range power is not settable on this transceiver; the call is accepted and ignored.
    /// </summary>
    public override bool SetRangePower(Range_Power RangePower)
    {
        return true;
    }

    /// <summary>
    /// Sets the telemetry gain level
    /// </summary>
    /// <param name="telemetryGain">ivt telemetry level</param>
    /// <returns>Was the command successful?</returns>
    public override bool SetTelemetryGainLevel(int telemetryGain)
    {
        // Always reports success. The gain only reaches the unit on a later apply that sends the
        // settings.
        bool result = true;

        if (GetDesiredSettings().TelemetryGain != telemetryGain)
        {
            GetDesiredSettings().TelemetryGain = telemetryGain;
        }

        return result;
    }

    /// <summary>
    /// Sets the telemetry wait value
    /// </summary>
    /// <param name="telemetryWait">telemetry wait value, 0-4 = {500ms,1s,2s,3s,4s}</param>
    /// <returns>Was the command successful?</returns>
    public override bool SetTelemetryWait(Telemetry_Wait telemetryWait)
    {
        // Stored in the desired settings for the next apply.
        GetDesiredSettings().TelemetryWait = telemetryWait;
        return true;
    }

    /// <summary>
    /// Set the transceiver pitch and roll offsets (Pitch and Roll respectively)
    /// </summary>
    /// <param name="dPitch"></param>
    /// <param name="dRoll"></param>
    public override void SetTransceiverFactoryCorrections(double dPitch, double dRoll)
    {
        // Held in fields rather than in the property sets. Save and SaveDeviceTemplateData write
        // them, Load restores them and InitialiseDevice clears them. Note that the arguments come
        // in pitch, roll order.
        m_dTransceiverFactoryOffsetRoll = dRoll;
        m_dTransceiverFactoryOffsetPitch = dPitch;

        RaiseEvent("HPT transceiver Factory corrections set. Pitch = " + dPitch.ToString() + " Roll= " + dRoll.ToString());
    }

    /// <summary>
    /// Returns the same pair in pitch, roll order, read from the fields that Load and the setter
    /// fill.
    /// </summary>
    public override void GetTransceiverFactoryCorrections(out double dPitch, out double dRoll)
    {
        dRoll = m_dTransceiverFactoryOffsetRoll;
        dPitch = m_dTransceiverFactoryOffsetPitch;
    }
    #endregion

    /// <summary>
    /// Writes the current settings directly, not the desired ones, so the change is not tracked as
    /// a pending desired modification.
    /// </summary>
    public override bool SetDownTelemetrySpeed(Transmit_Telemetry telemetryScheme)
    {
        bool bResult = false;

        if (GetCurrentSettings() != null)
        {
            GetCurrentSettings().TransmitTelemetry = telemetryScheme;

            bResult = true;
        }

        return bResult;
    }

    /// <summary>
    /// Same pattern as the down-link setter: the current settings are changed in place, and false
    /// comes back only when they are null.
    /// </summary>
    public override bool SetUpTelemetrySpeed(Receive_Telemetry telemetryScheme)
    {
        bool bResult = false;

        if (GetCurrentSettings() != null)
        {
            GetCurrentSettings().ReceiveTelemetry = telemetryScheme;

            bResult = true;
        }

        return bResult;
    }

    /// <summary>
    /// Transmit power is not settable through this path; it always reports failure.
    /// </summary>
    public override bool SetTransmitPowerLevel(Telemetry_Power transmitPower)
    {
        return false;
    }

    /// <summary>
    /// Brings the link to a known state before identification. The address is zeroed, the unit is
    /// powered and the port is set to 9600 baud, then the unit is woken with a break, and on serial
    /// links an unlock is sent first. Receive-only units return after the address is cleared. When
    /// transmit is not allowed, the port is only powered.
    /// </summary>
    private bool ResetDeviceAndCommsLine(bool bSendBreak)
    {
        bool bResult = false;

        // Clearing the address first means later replies are not matched against a stale address.
        Address = 0;

        if (GetCurrentSettings().TxRxMode == TxRxMode.RxOnly)
            return true;

        PublishCommandSequenceEvent(CommandSequenceState.Executing, "Resetting communications");
        ICommunicationDevice oICommsDevice = GetCommunicationsInterface(PortAllocation.Primary);

        if (!TransmitAllowed())
        {
            // Power is still applied, so a unit that may not be commanded can still produce data.
            if (oICommsDevice != null)
                oICommsDevice.SetPortVoltage(Voltages.HPT);

            return true;
        }

        if (oICommsDevice != null)
        {
            // Set up the comms port so that we can talk straight to the transceiver in 9600Bps
            m_PortCommand.SetCommsDevice(oICommsDevice); // update the port to set the voltage/baud rate on

            // Reconnect comes before the baud and voltage changes, so they apply to the fresh
            // connection.
            oICommsDevice.Reconnect();

            // Reset it's Baud rate to a known state incase the last program run Locked it.
            oICommsDevice.BaudRate = 9600;
            // Power goes on only after the port is at 9600, the rate the unit is assumed to use
            // after a reset.
            oICommsDevice.SetPortVoltage(Voltages.HPT);


            // The first reset after start-up, or after three failed resets, takes the full path;
            // other resets only unlock and send a break.
            if (m_bInitialStartup)
            {
                // The result of this call is not used here.
                ProductSettings.SupportsDualRedundancy();

                // UNLK is only sent on serial links.
                if (!(oICommsDevice is UDPPort || oICommsDevice is AsynchronousNetworkClient))
                    ExecuteCommands(new List<Command>() { new TypeIVCommandSet.UNLK_Command(this, null, true) }, false);

                // SendBreak(300) always runs here. A marker line is then logged on UDP ports when
                // the break call returns true, and always on network clients, so the comms log
                // shows when the wake-up was attempted.
                if (oICommsDevice.SendBreak(300) && oICommsDevice is UDPPort || oICommsDevice is AsynchronousNetworkClient)
                {
                    // Now we use UDPNetworkClient -- It will never respond to WoL -- We are doing this ourselves, and it won't
                    // respond anyway!
                    byte[] commandBytes = Encoding.ASCII.GetBytes("Wake on LAN (WOL) packet");
                    InstrumentTime now = PCInstrumentTime.Now;
                    AppendDataCommsToBuffer(commandBytes, now);
                    LogDataToDisk(now, commandBytes, "(T)");
                }

                // Later resets take the shorter path until the counter sets this flag again.
                m_bInitialStartup = false;
            }
            else
            {
                if (!(oICommsDevice is UDPPort || oICommsDevice is AsynchronousNetworkClient))
                    ExecuteCommands(new List<Command>() { new TypeIVCommandSet.UNLK_Command(this, null, true) }, false);

                // The shorter path still needs a break to wake the unit.
                oICommsDevice.SendBreak(300);

                // Post-increment: the comparison sees the old count, so the third reset after the
                // flag was cleared (count 2) sets it again.
                if (m_nResetCount++ >= 2)
                {
                    m_bInitialStartup = true;
                }
            }
        }

        return bResult;
    }

    /// <summary>
    /// Identifies and configures a unit that has just woken. FS reads firmware and head details;
    /// diagnostics flags and the baud rate are set; DIAG checks the unit answers; locked units run
    /// ARND and AKEY; and OFS, BV, US and CS configure outputs and receive mode. TIME follows when
    /// the clock is stable. The steps run in this fixed order and each needs the replies of the
    /// steps before it.
    /// </summary>
    protected virtual bool UnlockedInitialise()
    {
        bool result = false;

        // Then check that the firmware revision is one we actually support
        List<Command> commands = new List<Command> { new TypeIVCommandSet.FS_Command(this, null, true) };

        // FS is the gate: if it fails, nothing below runs and false is returned, though the usage
        // counter still counts the attempt.
        if (ExecuteCommands(commands, false))
        {
            // For the two compact models that ProductSettings checks, the head size from FS must
            // be within 1e-6 of 0.048 or 0.0125 respectively. Any other size is only allowed when
            // engineering support is on. Example: a compact model reporting 0.05 gives an error of
            // 0.002, which is more than 1e-6, so it is rejected.
            if (ProductSettings.IsRanger2Mini() && Math.Abs(GetCurrentSettings().HeadSize - 0.048) > 1e-6 || ProductSettings.IsRanger2Micro() && Math.Abs(GetCurrentSettings().HeadSize - 0.0125) > 1e-6)
            {
                // For Ranger2 mini/micro check the head size and only allow a mismatching head
                // when engineering is supported.
                if (!ProductSettings.SupportsEngineering)
                {
                    // Returning here skips the usage counter update at the end of the method.
                    return false;
                }
            }

            // Update the current obsercables with the correct ones.
            TransceiverProperties oTransceiverSettings = GetCurrentSettings();

            // Observables must match the functionality FS just reported before the properties are
            // broadcast.
            if (oTransceiverSettings != null)
            {
                UpdateObservables(oTransceiverSettings);               
                // The first broadcast shows the identity from FS before the rest of the set-up
                // finishes.
                BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));

                ((IExtendedDiagnostics)GetCurrentSettings()).SpatialCorrelationResults = false;                  // Use maximum peak value diags, otherwise internal spatial diags.
                ((IExtendedDiagnostics)GetCurrentSettings()).SignalToNoiseLevel = true;                          // Allow old SNR diags on from FW23.1 for protcol 1.06+
                ((IExtendedDiagnostics)GetCurrentSettings()).SignalRelativeToFullScale = true;                   // Allow output peak diags on from FW23.1 for protcol 1.06+
                ((IExtendedDiagnostics)GetCurrentSettings()).CorrelationScore = true;                            // Allow detection strength diags on from FW23.2 for protcol 1.07+
                ((IExtendedDiagnostics)GetCurrentSettings()).InterferenceLevel = true;                           // Allow Intererence diags on from FW23.2 for protcol 1.07+
                ((IExtendedDiagnostics)GetCurrentSettings()).TrueTimeOfFlight = true;                            // Allow True ToF diags on from FW23.3 for protcol 1.09+

                // Once protocol version 1.17 released, which includes use of DIAG2 when > 50 diag bytes per pulse
                // DIAG2 already present from protocol version 1.08 (SNA) in terms of displayed SINR, but SINR values hard limited to 15dB due to 2 bit restrictions
                // Now also available for all tcvr < 8k, DIAG1/2 values returned hexadecimal formatted
                ((IExtendedDiagnostics)GetCurrentSettings()).MultiChannelDiagnostics = true;

                // The parsed value is not kept here; the call raises ErrorGettingVersion if the
                // stored version text cannot be parsed.
                GetProtocolVersion(); // Get prot. version

                // Set to the correct baud rate now in any case ...
                int nDesiredDataRate = GetDesiredSettings().DataRate;
                // The desired DataRate is compared with the rate the unit is currently at, and the
                // baud sequence runs only when they differ.
                int nCurrentDataRate = GetCurrentSettings().CurrentTransceiverBaudRate;

                if (nDesiredDataRate != nCurrentDataRate)
                {
                    // The result is ignored; initialisation goes on at whatever rate the link ends
                    // up using.
                    SetTransceiverBaudRateInternal(GetDesiredSettings().DataRate);
                }

                // Asked after the extended diagnostics flags are set, so the DIAG command can use
                // them.
                commands = new List<Command> { new TypeIVCommandSet.DIAG_Command(this, null, true) }; // get diags

                if (ExecuteCommands(commands, false))
                {
                    // We can now talk to this transceivers acoustically.
                    IsInitialised = result;
                }

                // It's regarding protocol version 1.06
                if (GetCurrentSettings().Functionality.Contains(Functionality.Locked))
                {
                    // Locked units must answer a random-number challenge (ARND) and then an
                    // authentication key (AKEY) before they are accepted. ReAuthenticate later
                    // repeats the same pair.
                    commands = new List<Command> { new TypeIVCommandSet.ARND_Command(this, null, true) }; // gen random num

                    if (ExecuteCommands(commands, false))
                    {
                        commands = new List<Command> { new TypeIVCommandSet.AKEY_Command(this, null, true) }; // calc authen key

                        if (ExecuteCommands(commands, false))
                        {
                            // Phase calibration and a noise check only run on the locked path,
                            // after authentication succeeds.
                            PhaseCalibrate(0, false, false, PCInstrumentTime.MinValue);
                            ExecuteNoiseCommands();

                            result = true;
                        }
                    }
                }
                else if (GetCurrentSettings().Functionality.Contains(Functionality.Unlocked))
                {
                    // Unlocked units need no authentication.
                    result = true;
                }
                else
                {
                    // The unit reported neither Locked nor Unlocked, so its functionality is
                    // invalid.
                    PublishAlarm(DeviceAlarms.InvalidFunctionality, DeviceAlarmState.Inactive);
                }

                // The unit is ready to react to range transmissions
                if (result)
                {
                    PublishAlarm(DeviceAlarms.InvalidFunctionality, DeviceAlarmState.Active);
                }

                // Ok, we want to always ensure that we have an output before we expect a young apprentice to build transmit sequences for this Tcvr
                commands = new List<Command> { new TypeIVCommandSet.OFS_Command(this, null, true, TimeProvider, null, 1) };

                // OFS, BV and US results are ignored; a failure in any of them does not stop
                // initialisation.
                ExecuteCommands(commands, false);

                commands = new List<Command> { new TypeIVCommandSet.BV_Command(this, null, true) };
                ExecuteCommands(commands, false);

                // Get the settings for impliedUSBL
                commands = new List<Command> { new TypeIVCommandSet.US_Command(this, null, true) };
                ExecuteCommands(commands, false);

                // Ensure no one sets a blocking period today
                GetDesiredSettings().BlockingPeriod = m_nBlockingPeriod;

                // We need to Enable the Rx mode on the transceiver for all devices so that ping, htarrival and bstates evolve
                // if the Tx only mode is on, the transceiver searches for nothing.
                commands = new List<Command> { new TypeIVCommandSet.CS_Command(this, null, true, CommandMode.Undefined, false) };

                // CS in Hlll mode enables receive on the unit. If CS fails, result keeps the
                // outcome of the functionality check above.
                if (ExecuteCommands(commands, false))
                {
                    if (TimeProvider.IsTimeStable())
                    {   
                        // Time is only set from a stable source. An unstable source leaves the
                        // unit's clock alone, but initialisation still succeeds.
                        commands = new List<Command> { new TypeIVCommandSet.TIME_Command(this, null, true, TimeProvider, 1) };

                        if (ExecuteCommands(commands, false))
                        {
                            result = true;
                        }
                    }
                    else// or just go to start up ok - important if in Tx only mode that we still know we can tx 
                    {
                        result = true;
                    }
                }
            }
        }

        // Counted on every path that gets past the head-size check, whether it succeeded or
        // failed.
        Ixmebex.UsageCounters.UsageCounterManager.IncrementCounter(Category.TransceiverInitialisations, new List<NameValue>() { new NameValue("Device", GetComputedDeviceDisplayName(), Ixmebex.UsageCounters.Type.Limited) });

        return result;
    }

    /// <summary>
    /// Entry point for (re)initialisation. Receive-only units and units that may not transmit are
    /// marked initialised without any exchange. An initialised unit, or one with a firmware
    /// download running, returns true at once. Otherwise identity is cleared, a placeholder is
    /// broadcast, the line is reset, and after a wake-up wait UnlockedInitialise decides the
    /// result. TransceiverInitialisedEvent is set on every path except the early return and a user
    /// cancel.
    /// </summary>
    public override bool Initialise(bool bForce)
    {
        bool
            bResult = false;

        // Probably not TCVR-only, but it needs to be done somwhere since in Tx only mode TCVR is never running initialsiation again
        RangingDisseminator.RemoveTXConfigurationsForTransceiver(GetDeviceInstanceUID());
        // Stale receive and transmit configurations are dropped first, so ranging never uses
        // settings from an earlier session, even on the receive-only path that skips the rest.
        RangingDisseminator.RemoveRXConfigurationsForTransceiver(GetDeviceInstanceUID());

        PublishOperationalStatus(OperationalStatus.NonOperational);

        // This is the only path for receive-only units, because later calls come back here before
        // reaching the full sequence.
        if (!TransmitAllowed() || GetCurrentSettings().TxRxMode == TxRxMode.RxOnly)
        {
            TransceiverInitialisedEvent.Set();
            IsInitialised = true;

            // We want the Tcvr to appear on screen even in RX mode
            DevicePropertyUpdateEventArgs updateProperties = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy());

            // The snapshot was taken before this reset, so the broadcast shows the properties as
            // they were before the address was cleared.
            ResetDeviceAndCommsLine(false);

            if (updateProperties != null)
            {
                // Assure property update is the last thing we do.
                BroadcastDevicePropertyUpdate(updateProperties);
            }

            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");

            return true;
        }

        // The firmware might still be loading in the background using another process
        if (IsInitialised || m_iBootLoader != null)
            return true;                              

        // If the user has cancelled, nothing below runs and the method returns false without
        // setting TransceiverInitialisedEvent.
        if (!IsInitialised && m_bUserCancelled == false)
        {
            GetCurrentSettings().Functionality.Clear();
            GetCurrentSettings().Initialised = false;
            // Identity is blanked so nothing matches replies against an old transceiver ID or
            // serial number while the new unit is identified.
            GetCurrentSettings().TransceiverID = string.Empty;
            SerialNumber = string.Empty;
            RangingDisseminator.RemoveRXConfigurationsForTransceiver(GetDeviceInstanceUID());

            // Without a comms device, the reset and wake-up are skipped and false is returned.
            if (m_ICommunicationDevice != null)
            {
                // When ranging we send connection failed event after a single ranging cycle, 
                // then override as soon as we recover must be prompt....if we wait for a full TCVR intialisation
                // then it will be too long and the tool and current mode will think we failed off command....!!!!

                // Call this first so bInTick can be checked from within - bit of a poke in the eye but working well enough
                DevicePropertyUpdateEventArgs e = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), new TransceiverProperties(GetDeviceInstanceUID(), null, string.Empty, Address, SerialNumber, FirmwareVersion, TransceiverType));

                ((TransceiverProperties)e.UpdatedDeviceProperties).Initialised = false;

                if (e != null)
                {
                    // The placeholder broadcast tells listeners at once that the unit is down,
                    // instead of after the whole wake-up wait.
                    BroadcastDevicePropertyUpdate(e);
                }

                ResetDeviceAndCommsLine(bForce);

                // Without a valid dongle the unit is never contacted, and NoConnectionEstablished
                // is raised only once until a later valid attempt clears the flag.
                if (ProductSettings.IsDongleValid)
                {
                    m_bSentNoConnectEvent = false;

                    // Ignore wakeup delay which only applies to HPT-8k*
                    if (ProductSettings.IsRanger2MiniOrMicro())
                    {
                        // These models need no PORT reply; a fixed wait of 4000 ms plus the
                        // drop-off delay (9000 ms with the default) is used instead.
                        Thread.Sleep(4000 + m_nVoltageDropOffDelay);

                        bResult = UnlockedInitialise();
                    }
                    else
                    {
                        // Other units are given up to 10000 ms plus the drop-off delay (15000 ms
                        // by default) to send the PORT message; if none arrives, initialisation
                        // fails.
                        if (m_PortCommand.Wait(10000 + m_nVoltageDropOffDelay))
                        {
                            // And then we can try all over again, reinitialising is important in case
                            // I have a transceiver running at someone elses settings
                            Thread.Sleep(250);

                            // The short pause after the PORT message comes before the first
                            // identification command.
                            bResult = UnlockedInitialise();
                        }
                    }
                }
                else
                {
                    if (!m_bSentNoConnectEvent)
                    {
                        m_bSentNoConnectEvent = true;

                        PublishEvent(DeviceEvents.NoConnectionEstablished);
                    }
                }

                if (bResult)
                {
                    // Set before the alarm and status updates, so handlers of those events already
                    // see the unit as initialised.
                    IsInitialised = true;
                    PublishEvent(DeviceEvents.TransceiverInitialised);

                    // Go active and clear alarm state
                    PublishAlarm(DeviceAlarms.TransceiverFailedToInitialise, DeviceAlarmState.Active);

                    NotifyInitialisationComplete();

                    PublishOperationalStatus(OperationalStatus.Operational);
                    // The online capability goes to InProgress when initialisation succeeds.
                    SetDeviceCapabilityAndStatus(DeviceCapability.Transceiver, CapabilityStatus.Init);

                    GetCurrentSettings().Initialised = true;

                    // Assure property update is the last thing we do.
                    // Time to broadcast complete set of props so user can see complete set of props at once, rather than the long split out list that shows first
                    DevicePropertyUpdateEventArgs updateProperties = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy());

                    if (updateProperties != null)
                    {
                        BroadcastDevicePropertyUpdate(updateProperties);
                    }
                }
                else
                {
                    PublishOperationalStatus(OperationalStatus.NonOperational);
                    SetDeviceCapabilityAndStatus(DeviceCapability.Transceiver, CapabilityStatus.Bad);

                    if (m_bDeviceRunning && ProductSettings.IsDongleValid)
                    {
                        // Go inactive and set alarm state if already initalised.
                        PublishAlarm(DeviceAlarms.TransceiverFailedToInitialise, DeviceAlarmState.Inactive);
                    }
                }
            }

            if (bResult)
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
            }
            else
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to initialise transceiver");
            }

            // Set on both success and failure, so anything waiting on initialisation is always
            // released.
            TransceiverInitialisedEvent.Set();
        }

        return bResult;
    }

    /// <summary>
    /// Parses the stored protocol text with the current culture. An empty string gives
    /// Double.MinValue without any event. Text that cannot be parsed raises ErrorGettingVersion
    /// and, as TryParse does on failure, returns 0.
    /// </summary>
    public double GetProtocolVersion()
    {
        double result = Double.MinValue;
        string str = GetCurrentSettings().ProtocolVersion;

        if ((str != string.Empty) && !Double.TryParse(str, out result))
        {
            PublishEvent(DeviceEvents.ErrorGettingVersion);
        }

        return result;
    }

    #region Commands

    /// <summary>
    /// This overload takes no action and always returns true; addressing by serial number is not
    /// used for this transceiver.
    /// </summary>
    public override bool Initialise(int nDeviceSerialNumber, int nAddress)
    {
        return true;
    }

    /// <summary>
    /// Raw string sends are not supported through this overload; the timed SendCommand overload is
    /// the working one.
    /// </summary>
    public override string SendCommand(string sCommand, int nDelay) { return string.Empty; }

    /// <summary>
    /// Telemetry is not sent through this path; an empty reply is always returned.
    /// </summary>
    public override string SendTelemetry(ref Command command, int nTimeout, int nRetries) { return string.Empty; }
    
    /// <summary>
    /// Runs on the background thread started by FirmwareDownload, with the firmware path as its
    /// argument. Under exclusive mode it turns power off for 2 s and on for 1 s to restart the unit
    /// into its bootloader, breaks and waits on UDP links, and downloads. Afterwards it drops the
    /// bootloader, reports Complete and clears IsInitialised, so the next Initialise runs the full
    /// sequence.
    /// </summary>
    private void FirmwareDownloadAsync(object o)
    {
        try
        {

            // If exclusive mode cannot be acquired, no download is attempted, but the clean-up and
            // the Complete notice below still run.
            if (AcquireExclusiveMode())
            {
                try
                {
                    if (m_iBootLoader != null && m_ICommunicationDevice != null)
                    {
                        m_ICommunicationDevice.SetPortVoltage(Voltages.Off);
                        Thread.Sleep(2000);
                        m_ICommunicationDevice.SetPortVoltage(Voltages.HPT);
                        Thread.Sleep(1000);

                        // UDP port settings can be locked if the device is left on after a firmware download, 
                        // so break it and also wait for the wake-up period required.
                        if (m_ICommunicationDevice is UDPPort)
                        {
                            // On UDP links the break with -1 and the 2 s wait wake a unit whose port
                            // settings may still be locked from an earlier download.
                            m_ICommunicationDevice.SendBreak(-1);
                            Thread.Sleep(2000); // Wake it up
                        }

                        m_iBootLoader.DownloadApplication(0, (string)o, m_ICommunicationDevice);

                        if (m_ICommunicationDevice is UDPPort)
                        {
                            // The closing break with argument 0 on UDP follows the download.
                            m_ICommunicationDevice.SendBreak(0);
                        }
                    }
                }
                finally
                {
                    ReleaseExclusiveMode();
                }
            }

            // Dereference the boot loader
            m_iBootLoader.UnSubscribeForProgress(this.FirmwareStatusHandler);
            // Clearing this lets Initialise run normally again.
            m_iBootLoader = null;

            // Alert client tool that we have finished.
            FirmwareDownloadStateEventArgs fwStateUpdate = new FirmwareDownloadStateEventArgs(m_nFirmwareProgress, "Complete");

            if (fwStateUpdate != null && m_FWStatusDelegate != null)
            {
                // Complete is set so the client knows no more progress events will follow.
                fwStateUpdate.Complete = true;

                // and ensure that all boot loader type stuff is finished.
                m_FWStatusDelegate.Fire(this, fwStateUpdate);
            }

            // Forces the next Initialise past its early return, because the unit restarts on the
            // new firmware.
            IsInitialised = false;
        }
        catch (Exception oEx)
        {
            WindowsEvent.Log(oEx);
        }
        finally
        {
            if (m_iBootLoader != null)
            {
                m_iBootLoader.UnSubscribeForProgress(this.FirmwareStatusHandler);
                m_iBootLoader = null;
            }
        }
    }

    /// <summary>
    /// Creates and subscribes the bootloader on the first call only. A second call while one is
    /// active reuses the existing instance and its baud rate, and starts another background
    /// download with the new file.
    /// </summary>
    public override bool FirmwareDownload(string sFilename, int nBaud)
    {
        if (m_iBootLoader == null)
        {
            m_iBootLoader = new CHPTBootLoader(true, m_ICommunicationDevice, false, 300, true);
            // One handler serves both progress and status events; FirmwareStatusHandler tells them
            // apart by argument type.
            m_iBootLoader.SubscribeForProgress(this.FirmwareStatusHandler);
            m_iBootLoader.SubscribeForStatus(this.FirmwareStatusHandler);
            m_iBootLoader.SetDownloadBaudRate(nBaud);
        }

        // Non-blocking thread so that the GUI can still be used during download..
        SimpleThread.Start(this.FirmwareDownloadAsync, sFilename, true, "");

        // Always true: the outcome arrives through the firmware status delegate, not as a return
        // value.
        return true;
    }

    /// <summary>
    /// Turns bootloader events into firmware download updates for the client. Progress events carry
    /// the last status text and status events carry the last progress value, so each update has
    /// both. Example: progress 40 after status "Erasing" gives (40, "Erasing"); a status "Writing"
    /// that follows gives (40, "Writing").
    /// </summary>
    public void FirmwareStatusHandler(Object o, EventArgs e)
    {
        try
        {
            BootloaderProgressEventArgs bpe = e as BootloaderProgressEventArgs;
            BootloaderStatusEventArgs bse = e as BootloaderStatusEventArgs;

            if (bpe != null)
            {
                m_nFirmwareProgress = bpe.progress;
                FirmwareDownloadStateEventArgs fwStateUpdate = new FirmwareDownloadStateEventArgs(bpe.progress, m_sFirmwareStatus);

                if (fwStateUpdate != null && m_FWStatusDelegate != null)
                {
                    m_FWStatusDelegate.Fire(this, fwStateUpdate);
                }
            }

            if (bse != null)
            {
                FirmwareDownloadStateEventArgs fwStateUpdate = new FirmwareDownloadStateEventArgs(m_nFirmwareProgress, bse.status);
                // The status is stored after the update is built, but the update already carries
                // the new text from bse.status, so later progress events repeat it.
                m_sFirmwareStatus = bse.status;

                if (fwStateUpdate != null && m_FWStatusDelegate != null)
                {
                    m_FWStatusDelegate.Fire(this, fwStateUpdate);
                }
            }
        }
        catch (System.Exception ex)
        {
            WindowsEvent.Log(ex.Message);
        }
        return;
    }

    /// <summary>
    /// Only asks the bootloader to cancel; the background thread still runs its clean-up and sends
    /// the Complete notice.
    /// </summary>
    public override bool FirmwareDownloadAbort()
    {
        if (m_iBootLoader != null)
        {
            m_iBootLoader.CancelDownloadOperations();
        }

        return true;
    }

    public override void SubscribeTo_FirmwareDownloadUpdates(Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate DownloadStateHandler)
    {
        // The subscription rate is 0.
        m_FWStatusDelegate.SubscribeTo(DownloadStateHandler, 0);
    }

    public override void UnSubscribeTo_FirmwareDownloadUpdates(Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate DownloadStateHandler)
    {
        m_FWStatusDelegate.UnSubscribeTo(DownloadStateHandler);
    }

    /// <summary>
    /// Starts the admittance test under exclusive mode and only if it is not already running. The
    /// return value does not show whether the test started.
    /// </summary>
    public override bool AdmittanceTestBegin(string sFilename)
    {
        bool bResult = false;

        if (AcquireExclusiveMode())
        {

            if (!m_iAdmittanceTest.IsRunning())
            {
                m_iAdmittanceTest.StartTest(sFilename);
            }

            ReleaseExclusiveMode();
        }

        return bResult;
    }

    /// <summary>
    /// Aborts only a running test and passes back the test's own abort result; false when nothing
    /// was running.
    /// </summary>
    public override bool AdmittanceTestAbort()
    {
        bool bResult = false;

        if (m_iAdmittanceTest.IsRunning())
        {
            bResult = m_iAdmittanceTest.Abort();
        }

        return bResult;
    }

    /// <summary>
    /// The null checks allow subscription calls even where the admittance test object is missing.
    /// </summary>
    public override void SubscribeTo_AdmittanceTestUpdates(Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate AdmittanceTestStateHandler)
    {
        if (m_iAdmittanceTest != null)
        {
            m_iAdmittanceTest.SubscribeTo_AdmittanceTestUpdates(AdmittanceTestStateHandler);
        }
    }

    public override void UnSubscribeTo_AdmittanceTestUpdates(Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate AdmittanceTestStateHandler)
    {
        if (m_iAdmittanceTest != null)
        {
            m_iAdmittanceTest.UnSubscribeTo_AdmittanceTestUpdates(AdmittanceTestStateHandler);
        }
    }

    /// <summary>
    /// User preference, always record received pulses if USBL receive mode or LBL...
    /// </summary>
    public override bool SetLBLModeUserPreference(bool bEnableLBLMode)
    {
        // Broadcasts a full copy of the current properties only when the preference really
        // changes, so the display follows it.
        bool bResult = true;

        if (GetCurrentSettings().UserRequestsLBLMode != bEnableLBLMode)
        {
            GetCurrentSettings().UserRequestsLBLMode = bEnableLBLMode;
            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), TransceiverProperties.Copy(GetCurrentSettings())));
        }

        return bResult;
    }

    /// <summary>
    /// Based on Beacon configuration, enable/disable LBL mode on transceiver..LBL mode is only enabled if your have
    /// beacons configured loaded with LBL responses...this means transceiver may still be TCVR only, but you could get the
    /// correct diagnostics on LBL enabled computers, might as well...
    /// </summary>
    public override bool SetLBLModeTransceiverSetting(bool bEnableLBLMode)
    {
        // Unlike the user preference, this setting is changed without a property broadcast, and
        // the method always returns true.
        bool bResult = true;

        if (GetCurrentSettings().UseLBLMode != bEnableLBLMode)
        {
            bResult = true;

            GetCurrentSettings().UseLBLMode = bEnableLBLMode;
        }

        return bResult;
    }

    /// <summary>
    /// Reads the user's preference, which can differ from the setting actually used on the
    /// transceiver.
    /// </summary>
    public override bool GetLBLModeUserPreference()
    {
        return GetCurrentSettings().UserRequestsLBLMode;
    }

    /// <summary>
    /// Returns the LBL mode actually in use, set from the beacon configuration through
    /// SetLBLModeTransceiverSetting.
    /// </summary>
    public override bool GetLBLModeTransceiverSetting()
    {
        return GetCurrentSettings().UseLBLMode;
    }

    /// <summary>
    /// Completion callback for an asynchronous call through a GenericDelegate&lt;bool, bool&gt;.
    /// When the AsyncResult carries such a delegate, it marks the command sequence complete and the
    /// transceiver online. Exceptions are logged so they do not escape on the callback thread.
    /// </summary>
    internal void ApplyCallback(IAsyncResult ia)
    {
        AsyncResult ar = (AsyncResult)ia;

        if (ar != null)
        {
            // The cast throws if the async call was made through another delegate type; the
            // callback is only valid for GenericDelegate<bool, bool> calls.
            var fire = (GenericDelegate<bool, bool>)ar.AsyncDelegate;

            if (fire != null)
            {
                try
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");

                    SetDeviceCapabilityAndStatus(DeviceCapability.Transceiver, CapabilityStatus.Init);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Always forces the send, so the unit is configured even when no tracked desired property has
    /// changed.
    /// </summary>
    public override bool ApplyProperties()
    {
        return AsyncApply(true);
    }

    /// <summary>
    /// Copies the desired settings to the current ones and sends them to the transceiver
    /// when they were modified or when forced.
    /// </summary>
    internal bool AsyncApply(bool bForceValues)
    {
        // A fixed set of desired fields is copied to the current settings on every call, even when
        // nothing is sent. The CS command is only sent when forced, or when a tracked property
        // changed and the unit is initialised. Implied responder mode is reconfigured in every
        // case.
        bool bResult = false;

        // Only these seven tracked properties count as a change; other desired fields are copied
        // below without causing a send.
        bool bModified = GetDesiredSettings().ArePropertiesModified(TransceiverPropertyModified.OperatingRange,
                                                                    TransceiverPropertyModified.AutoTelemetryGain,
                                                                    TransceiverPropertyModified.TelemetryGain,
                                                                    TransceiverPropertyModified.TelemetryWait,
                                                                    TransceiverPropertyModified.DetectionLevel,
                                                                    TransceiverPropertyModified.UserRequestsLBLMode,
                                                                    TransceiverPropertyModified.TelemetryPower);

        GetCurrentSettings().ImpliedResponderMode = GetDesiredSettings().ImpliedResponderMode;
        GetCurrentSettings().ImpliedResponderChannel = GetDesiredSettings().ImpliedResponderChannel;
        GetCurrentSettings().UserRequestsLBLMode = GetDesiredSettings().UserRequestsLBLMode;
        GetCurrentSettings().ImpliedResponderRangingPower = GetDesiredSettings().ImpliedResponderRangingPower;
        GetCurrentSettings().ImpliedResponderGain = GetDesiredSettings().ImpliedResponderGain;
        GetCurrentSettings().ImpliedResponderLatency = GetDesiredSettings().ImpliedResponderLatency;
        // TxRxMode reaches the current settings here, which decides whether Initialise and
        // ResetDeviceAndCommsLine treat the unit as receive-only.
        GetCurrentSettings().TxRxMode = GetDesiredSettings().TxRxMode;
        GetCurrentSettings().MagneticHeadingOffset = GetDesiredSettings().MagneticHeadingOffset;
        GetCurrentSettings().SmsGlobalPayload = GetDesiredSettings().SmsGlobalPayload;

        // Example: TelemetryGain changed while not initialised gives no send unless forced;
        // ApplyProperties always forces.
        if ((bModified && IsInitialised) || bForceValues)
        {
            List<Command> commands = new List<Command> { new TypeIVCommandSet.CS_Command(this, null, true, CommandMode.Undefined, false) };

            if (ExecuteCommands(commands, false))
            {
                // Properties are broadcast only after the CS command succeeds.
                BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                bResult = true;
            }
        }

        // Runs whether or not the send happened, so the implied responder state always follows the
        // copied settings.
        ConfigureImpliedResponderMode();

        return bResult;
    }

    /// <summary>
    /// Switches between the unit's own multifix output and spatial correlation diagnostics. The
    /// local flag is set to the opposite of the request first. On protocols without per-channel SXC
    /// parameters, or when the override is requested, DIAG is sent and the flag follows the request
    /// only if DIAG succeeds.
    /// </summary>
    public override void UseInternalMultifix(bool bUseInternalMultifix, bool bEnableDiagnosticOverride)
    {
        ((IExtendedDiagnostics)GetCurrentSettings()).SpatialCorrelationResults = !bUseInternalMultifix;

        // When per channel diagnostic parameters are supported, the SXC option value enforcement is addressed in the payload construction
        // and so it does not have to be set up independent of the multifix option. If this transceiver is one that does not support
        // the application of these parameters on a per channel config, then the flag must be updated whith the multifix setting.
        if (!TypeIVCommandSet._TypeIV_Command.ValidOptionForProtocolVersion(this, TypeIVCommandSet.ProtocolOptions.SXCPerChannelParameter, true) || bEnableDiagnosticOverride)
        {
            // DIAG sends the diagnostics configuration to the unit.
            List<Command> lsCommands = new List<Command> { new TypeIVCommandSet.DIAG_Command(this, null, true) };

            if (ExecuteCommands(lsCommands, false))
            {
                ((IExtendedDiagnostics)GetCurrentSettings()).SpatialCorrelationResults = bUseInternalMultifix;
            }
        }
    }

    /// <summary>
    /// Builds a manual command that replies through m_ManualCommandDelegate. ManualCommandSent is
    /// set before execution, so the reply path already knows a manual command is pending.
    /// </summary>
    public override void SendCommand(string sCommand, PCInstrumentTime oSendAtTime, int nTimeout)
    {
        if (IsInitialised)
        {
            TypeIVCommandSet.Manual_Command manualCommand = new TypeIVCommandSet.Manual_Command(this, sCommand, m_ManualCommandDelegate, oSendAtTime, nTimeout, TimeProvider);
            ManualCommandSent = true;

            ExecuteCommands(new List<Command> { manualCommand }, false);
        }
        else
        {
            // Before initialisation, manual commands are refused with an error event rather than
            // queued.
            PublishEvent(DeviceEvents.ErrorSendingCommand);
        }
    }

    /// <summary>
    /// Raw bytes go out only under exclusive mode. If the mode cannot be acquired, the bytes are
    /// dropped without any error. Exceptions are logged and the mode is always released.
    /// </summary>
    public override void TransmitData(byte[] bytesToTransmit)
    {
        if (AcquireExclusiveMode())
        {
            try
            {
                base.TransmitData(bytesToTransmit);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            finally
            {
                ReleaseExclusiveMode();
            }
        }
    }

    /// <summary>
    /// Passes on replies this host did not ask for, such as traffic caused by another host. It only
    /// fires when transmit is allowed and someone is listening.
    /// </summary>
    public override void BroadcastToManualCommandTool(string sReply)
    {
        if (!m_bTXOriginatedHere && TransmitAllowed() && m_ManualCommandDelegate.SubscriberCount > 0)
        {
            m_ManualCommandDelegate.Fire(this, new ManualCommandReplyEventArgs(sReply, PCInstrumentTime.Now, true));
        }
    }

    /// <summary>
    /// Repeats authentication for locked units: ARND, then AKEY, then DIAG, each only if the one
    /// before succeeded. Other units return true at once.
    /// </summary>
    internal bool ReAuthenticate()
    {
        bool bResult = false;

        if (GetCurrentSettings().Functionality.Contains(Functionality.Locked))
        {
            // Exclusive mode is released before the exchange starts.
            ReleaseExclusiveMode();

            List<Command> commands = new List<Command> { new TypeIVCommandSet.ARND_Command(this, null, true) };

            if (ExecuteCommands(commands, false))
            {
                commands = new List<Command> { new TypeIVCommandSet.AKEY_Command(this, null, true) };

                if (ExecuteCommands(commands, false))
                {
                    commands = new List<Command> { new TypeIVCommandSet.DIAG_Command(this, null, true) };

                    if (ExecuteCommands(commands, false))
                    {
                        // Sucess the T/C is valid but we need to check for functionality change - we can't go from Lock to unlocked
                        // Lets do that when the user loads the job -- Bit pointless as to why they had a tcvr otherwise but there you go for now..
                        bResult = true;
                    }
                }
            }
        }
        else
        {
            // Not a locked tcvr therefore a demo and authentication not required.
            bResult = true;
        }

        return bResult;
    }

    /// <summary>
    /// Runs before every transmit. It records whether this is a G command so reply parsing can skip
    /// it, refuses without a valid dongle (also clearing IsInitialised) or when transmit is not
    /// allowed, re-authenticates a locked unit once if asked, and marks the transmit as started
    /// here.
    /// </summary>
    protected virtual bool InitTransmit(out DataBuffer Reply, bool bIsGCommand)
    {
        Reply = null;

        bool bResult = true;

        // This flag is read and cleared by ProcessStringMessage, so it must be set before any
        // bytes go out.
        m_bSendGCommand = bIsGCommand;

        if (!ProductSettings.IsDongleValid)
        {
            IsInitialised = false;
            return false;
        }

        if (!TransmitAllowed())
        {
            return false;
        }

        if (GetCurrentSettings() != null)
        {
            // NeedsReAuthentication is cleared before ReAuthenticate runs, so one request leads to
            // a single attempt whatever its outcome. The m_bTrcvBeingAuthenticated flag makes a
            // nested InitTransmit during that attempt skip this block.
            if (GetCurrentSettings().NeedsReAuthentication &&
                GetCurrentSettings().Functionality.Contains(Functionality.Locked) &&
                m_bTrcvBeingAuthenticated == false)
            {
                m_bTrcvBeingAuthenticated = true;

                GetCurrentSettings().NeedsReAuthentication = false;
                ReAuthenticate();

                m_bTrcvBeingAuthenticated = false;
            }
        }

        // Stays set until TransmitComplete. Meanwhile SMS decoding is suppressed and
        // BroadcastToManualCommandTool ignores replies.
        m_bTXOriginatedHere = true;

        return bResult;
    }

    /// <summary>
    /// Checks whether the buffered reply carries an address of the form U followed by hex digits.
    /// Any address ends the wait and returns true, but Reply is only filled and the unit marked
    /// online when the address equals the current TransceiverID, compared as ordinal text. Example:
    /// reply "U1A..." with ID "1A" is accepted; with ID "2B" it returns true with Reply null.
    /// </summary>
    protected virtual bool TransmitCheckAddress(ref DataBuffer Reply, ref bool bCompletionTrigger)
    {
        bool bResult = false;

        // AddressCheck takes the first U followed by hex digits anywhere in the reply text.
        if (AddressCheck.IsMatch(Encoding.Default.GetString(m_DataBuffer.GetDataAsArray())))
        {
            // Verify that the replay was from the expected transceiver
            Match oMatch = AddressCheck.Match(Encoding.Default.GetString(m_DataBuffer.GetDataAsArray()));

            if (oMatch != null)
            {
                var oAddress = oMatch.Groups["Address"];

                if (oAddress != null && oAddress.Value != string.Empty)
                {
                    if (string.CompareOrdinal(oAddress.Value, GetCurrentSettings().TransceiverID) == 0)
                    {
                        Reply = m_DataBuffer;
                        SetDeviceCapabilityAndStatus(DeviceCapability.Transceiver, CapabilityStatus.Init);
                    }

                    bResult = true;

                    // Exit the while loop since we have a completed request.
                    bCompletionTrigger = true;

                }
            }
        }

        return bResult;
    }

    /// <summary>
    /// Ends a transmit. A timeout of 0 means no reply was expected, so the result is forced true.
    /// The origin flag is cleared so replies that follow are treated as unsolicited.
    /// </summary>
    protected virtual bool TransmitComplete(int nTimeout, bool bResult)
    {
        bool result = bResult;

        if (nTimeout == 0) // In this case, we fire and forget
        {
            result = true;
        }

        m_bTXOriginatedHere = false;

        return result;
    }

    /// <summary>
    /// TCVR 
    /// </summary>
    /// <param name="nTimeout"></param>
    /// <param name="nRetries"></param>
    /// <param name="Reply"></param>
    /// <param name="bCheckAddress"></param>
    /// <returns></returns>
    public override bool Receive(int nTimeout, int nRetries, out DataBuffer Reply, bool bCheckAddress)
    {
        // Waits once for a reply without sending anything; the loop body runs at most once,
        // because its update step sets the trigger to true. A positive timeout gets 2000 ms extra,
        // so 3000 becomes 5000. Zero polls without waiting, and negative values go straight to
        // WaitOne.
        bool result = false;
        Reply = null;

        for (bool bCompletionTrigger = false; bCompletionTrigger == false; bCompletionTrigger = true)
        {
            TimeSpan timeShift = new TimeSpan(0);

            if (nTimeout > 0)
            {
                nTimeout = nTimeout + 2000;
            }

            if (m_ValidReplyEvent.WaitOne(nTimeout + (int)timeShift.TotalMilliseconds, false))
            {
                // The event was set with no buffered data: the exchange ended without a reply, so
                // the method returns with Reply null.
                if (m_DataBuffer == null)
                {
                    // A completion without a reply 
                    break;
                }

                if (bCheckAddress)
                {
                    result = TransmitCheckAddress(ref Reply, ref bCompletionTrigger);

                    break;
                }
                else
                {
                    SetDeviceCapabilityAndStatus(DeviceCapability.Transceiver, CapabilityStatus.Init);

                    Reply = m_DataBuffer;
                    result = true;
                    bCompletionTrigger = true;
                    // Replies that reach here have not gone through ProcessStringMessage, which
                    // normally resets the retry count.
                    m_nRetries = -1; // Replies comes here without ever entering ProcssStringMessage and clearing retry count, effecitvely doing it manually here.                    
                    break;
                }
            }
            else
            {
                // A timeout only marks the unit offline when retries are still pending. Reply is
                // then cleared below.
                if (m_nRetries > 0)
                {
                    SetDeviceCapabilityAndStatus(DeviceCapability.Transceiver, CapabilityStatus.Bad);
                    PublishOperationalStatus(OperationalStatus.NonOperational);
                }
            }

            Reply = null;
        }

        return result;
    }

    /// <summary>
    /// When the current settings report missing diagnostics, DIAG is put in front of the caller's
    /// list, changing that list, and the flag is cleared before the base class runs the commands.
    /// Only this list overload does this; the overload taking a single command does not.
    /// </summary>
    public override bool ExecuteCommands(List<Command> Commands, bool bProvideClientFeedback = false)
    {
        if (GetCurrentSettings().DiagnosticsMissing)
        {
            Commands.Insert(0, new TypeIVCommandSet.DIAG_Command(this, null, true));
        }

        GetCurrentSettings().DiagnosticsMissing = false;

        return base.ExecuteCommands(Commands, bProvideClientFeedback);
    }

    //----------------------------------------------------------------------------
    /// <summary>
    /// Transmits a command string and waits for the response
    /// </summary>
    /// <param name="sCommand">The command to send</param>
    /// <param name="TXTime">The time to transmit the command at</param>
    /// <param name="nTimeout">The timeout in milliseconds to wait for a response</param>
    /// <param name="nRetries">The number of times to retry transmission/ if communication error occurs</param>
    /// <param name="Reply">A pointer to the reply if any</param>
    /// <param name="nHoldOff">The time to wait after the Reply has completed</param>
    /// <returns>true if the command was executed successfully</returns>
    public override bool TransmitReceive(string sCommand,
                                        int nTimeout,
                                        int nRetries,
                                        out DataBuffer Reply,
                                        int nHoldoff, // Only used in Type3
                                        bool bCheckAddress,
                                        InstrumentTime TXTime, bool bIsGCommand = false)
    {
        // When InitTransmit refuses (no valid dongle or transmit not allowed), nothing is sent and
        // the call still returns true.
        if (!InitTransmit(out Reply, bIsGCommand))
        {
            return true;
        }

        bool bResult = false;
        Reply = null;

        try
        {
            // Old comms data is cleared before sending, so a stale reply cannot satisfy this wait.
            ClearCurrentComms();

            // Get the TCVR data
            if (!bIsGCommand)
                RangingDisseminator.ParseInformation(this, sCommand, TXTime, false, null, false);

            TransmitData(Encoding.Default.GetBytes(sCommand), TXTime, 130, InstrumentTime.MinValue);

            // The loop body runs once; break is used to leave early and skip the final Reply
            // reset.
            for (bool bCompletionTrigger = false; bCompletionTrigger == false; bCompletionTrigger = true)
            {
                TimeSpan timeShift = new TimeSpan(0);

                if (nTimeout != 0 && TXTime != InstrumentTime.MinValue && nTimeout != 0)
                {
                    // For a command timed in the future, the wait grows by how far ahead the
                    // transmit time is. Example: 3000 ms timeout with TX 1500 ms ahead waits 4500
                    // ms. A time already past adds nothing.
                    timeShift = (TimeProvider.ConvertToPCInstrumentTime(TXTime) - PCInstrumentTime.Now);

                    if (timeShift.TotalMilliseconds < 0)
                    {
                        timeShift = TimeSpan.Zero;
                    }
                }

                if (m_ValidReplyEvent.WaitOne(nTimeout + (int)timeShift.TotalMilliseconds, false))
                {
                    if (m_DataBuffer != null)
                    {
                        if (bCheckAddress)
                        {
                            bResult = TransmitCheckAddress(ref Reply, ref bCompletionTrigger);
                            break;
                        }
                        else
                        {
                            SetDeviceCapabilityAndStatus(DeviceCapability.Transceiver, CapabilityStatus.Init);
                            Reply = m_DataBuffer;
                            bResult = true;
                            bCompletionTrigger = true;
                            break;
                        }
                    }
                    else // The comms were busy, and it timed out
                    {
                        // With no buffered reply and retries still pending, the call returns with
                        // Reply null. A retry count of -1 means a reply was processed, so an empty
                        // DataBuffer(true) is returned instead.
                        if (m_nRetries != -1)
                        {
                            break;                            
                        }
                        Reply = new DataBuffer(true);
                        bResult = true;
                        break;
                    }
                }
                else
                {
                    // A timeout with a positive limit and a known current command raises
                    // JammedCommand naming that command; a zero-timeout send never raises it.
                    if (nTimeout > 0 && m_CurrentCommand != null)
                    {
                        PublishEvent(DeviceEvents.JammedCommand, m_CurrentCommand.ToString());
                    }
                }

                Reply = null;
            }
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex.ToString());
        }

        // TransmitComplete always runs, even after an exception, so the origin flag is always
        // cleared.
        bResult = TransmitComplete(nTimeout, bResult);

        return bResult;
    }

    /// <summary>
    /// Processes a single reply string, parses it and signals a valid reply.
    /// </summary>
    /// <param name="dataPacket"> </param>
    protected virtual bool ProcessStringMessage(DataPacket dataPacket, SortedList<InstrumentTime, string> lsReplies)
    {
        // Handles one CR LF line. Every non-empty line goes through GenericParser and fills
        // m_DataBuffer. Only lines whose packet holds more than two raw entries count as replies:
        // they are range-parsed unless a G command is pending, added to lsReplies, used for the
        // telegram rate, and may wake a waiting TransmitReceive.
        bool result = false;

        string sReply = Encoding.Default.GetString(dataPacket.GetBytes());

        if (!string.IsNullOrEmpty(sReply))
        {
            // Handle the internal replies by the class.
            GenericParser(dataPacket.Timestamp, sReply);

            // Populates the reply for a simple front end client
            m_DataBuffer = new DataBuffer(sReply, dataPacket.Timestamp, 0, 0);
            // -1 tells Receive and TransmitReceive that a reply was processed, so their retry
            // logic stands down.
            m_nRetries = -1;

            // When we send the ping...there are two reply handlers, the host may be the transceiver so we need to make sure the host reply was
            // set after the remote reply. If enough retries were done, then the host reply will be set at RawData[0], so we don't have to worry
            // about that,except when we have two PINGS outstanding at once. however...the timeout parameters don't let that happen! This does cause confusion
            // with start/stope ranging subsequnetly - and I don't understand how two pings could ever be received more than 20 seconds apart, but they
            // are being....but there are other problems too and I haven't got to the bottom of this!
            if (dataPacket.RawData.Count > 2)
            {
                // G Command means we do not want to parse 
                if (!m_bSendGCommand)
                    RangingDisseminator.ParseInformation(this, sReply, dataPacket.RawData[2].TimeStamp, false, null, false);
                else
                    m_bSendGCommand = false;

                // Populates the reply for a simple front end client
                m_DataBuffer = new DataBuffer(sReply, dataPacket.Timestamp, 0, 0);
                m_nRetries = -1;

                // Keys must be unique within one received block, since SortedList.Add throws on a
                // duplicate timestamp.
                lsReplies.Add(dataPacket.Timestamp, sReply);
                // RawData[2] supplies the timestamp used for both range parsing and the telegram
                // rate, not the packet's own timestamp.
                UpdateTelegramRate(dataPacket.RawData[2].TimeStamp);
                
                result = true;

                // Considered to be initialised making the transmission....
                if (!TransmitAllowed() && sReply.Contains(">"))
                {
                    // A unit that may not be commanded counts as initialised as soon as it sends a
                    // line with the ">" prompt.
                    GetCurrentSettings().Initialised = true;
                }

                // The write lock is held for up to 33000 ms while the remote comms delegate fires.
                using (m_RemoteTcvrCommsPresentDelegateLock.EnterWrite(33000))
                {
                    if (m_RemoteTcvrCommsPresentDelegate != null)
                    {
                        m_RemoteTcvrCommsPresentDelegate.Fire(this, new EventArgs());
                    }
                }

                // Used for the interactive tester so that it is not blocked.
                // send these diagnostics back to the Tx only host...
                if (!TypeIVCommandSet.DIAG_Command.IsOnlyDiagnostics(sReply))
                {
                    // Set ReplyReceived here to fix IntermittentTelegramDustbin test...
                    m_ValidReplyEvent.Set();
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Basically overriden because we are synchronising the now extensive diag data with the 
    /// type-iv command set device time...
    /// </summary>
    /// <param name="lsReplies"></param>
    protected virtual void UpdateRepliesTimestamp(SortedList<InstrumentTime, string> lsReplies)
    {
        // Any valid Type IV reply in the batch moves m_LastPingTime to the local PC time, not to
        // the reply's timestamp. An empty batch leaves it alone.
        if (lsReplies.Count > 0)
        {
            foreach (KeyValuePair<InstrumentTime, string> kvp in lsReplies)
            {
                if (TypeIVCommandSet._TypeIV_Command.IsValidType4Reply(kvp.Value))
                {
                    m_LastPingTime = PCInstrumentTime.Now;
                }
            }
        }
    }

    /// <summary>
    /// This method has been overriden in the Baseclass, purely to 
    /// produce the SortedList<InstrumentTime,DataPacket> version
    /// rather than the SortedList<Instrument,string> version 
    /// that has been required up to now in the main executable.
    /// </summary>
    /// <returns></returns>
    protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
    {
        // Splits the received bytes into CR LF lines and passes each one to ProcessStringMessage
        // in order. bDecodedOk reports the outcome of the last line only.
        bDecodedOk = false;

        SortedList<InstrumentTime, string> lsReplies = new SortedList<InstrumentTime, string>();

        // This DataFormatters object is created but not used in this method.
        DataFormatters oTypeIVDevice = new DataFormatters();

        // Type-IV channels and commands only end in CR 0x0D and 0x0A
        List<DataPacket> LSOFinBytes = this.GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] { 13, 10 });

        for (int n = 0; n < LSOFinBytes.Count; n++)
        {
            DataPacket packet = LSOFinBytes[n];

            bDecodedOk = ProcessStringMessage(packet, lsReplies);
        }

        UpdateRepliesTimestamp(lsReplies);

        return lsReplies;
    }

    /// <summary>
    /// Parses the reply looking for keywords and sets internal updates values.
    /// </summary>
    /// <param name="sReply"></param>
    internal void GenericParser(InstrumentTime receiveTime, string sReply)
    {
        // Sends each reply to every decoder it may concern, matched by substrings: PORT replies to
        // the cached PORT command, diagnostics to DIAG with a summary event, and FFT, RXD and LRX
        // replies to fresh command objects. SMS and MDFT decoders run even before
        // InitialiseDevice, because they sit outside the m_PortCommand check.
        if (m_PortCommand != null)
        {
            // Keep a copy of the reply for parsing free-format commands that don't contain address information.
            if (sReply.Contains("PORT"))
            {
                // This decode is what releases the wait on m_PortCommand in Initialise when the
                // unit sends its PORT message.
                m_PortCommand.DecodeReply(sReply, PCInstrumentTime.Now);
            }

            if (TypeIVCommandSet.DIAG_Command.HasDiagnosticInformation(sReply))
            {
                if (m_DIAGCOmmand != null)
                {
                    // Stop repeated diag calls
                    m_DIAGCOmmand.UpdateDiagnostics(sReply);

                    string sDiagMatch = TypeIVCommandSet.DIAG_Command.ExtractDiagnosticInformation(sReply);
                    List<Int32> XCvalues, SNRvalues, DBVvalues;
                    Int32 IFLvalue, XCspan, SNRspan, DBVspan;

                    TransceiverProperties tp = GetCurrentSettings();
                    // For the FIVE array type the first element is dropped before spans are
                    // computed; all other arrays keep every element.
                    bool bUseMaxValue = tp.ArrayType != TransducerType.Volumetric;

                    ExtractDiagnosticBits(sDiagMatch, out XCvalues, out SNRvalues, out DBVvalues, out IFLvalue, out XCspan, out SNRspan, out DBVspan, bUseMaxValue);

                    // Example: lists XC [10,20,30], SNR [5,6], DBV [40,50,70] and IFL 3 give
                    // "XC{10;20;30} SNR{5;6} DBV{40;50;70} IFL{3} XCSpan{20} SNRspan{1}
                    // DBVspan{30} ".
                    string diagEvent = "";
                    diagEvent += "XC{" + FormatListOfInt32(XCvalues) + "} ";
                    diagEvent += "SNR{" + FormatListOfInt32(SNRvalues) + "} ";
                    diagEvent += "DBV{" + FormatListOfInt32(DBVvalues) + "} ";
                    diagEvent += "IFL{" + IFLvalue.ToString() + "} ";
                    diagEvent += "XCSpan{" + XCspan.ToString() + "} ";
                    diagEvent += "SNRspan{" + SNRspan.ToString() + "} ";
                    diagEvent += "DBVspan{" + DBVspan.ToString() + "} ";

                    PublishEvent(DeviceEvents.AcousticDiagnostics, diagEvent);

                    // A large signal level spread across the elements counts as an acoustic cause of failure
                    if (DBVspan > 15)
                    {
                        Ixmebex.UsageCounters.UsageCounterManager.IncrementCounter(Category.Acoustic_Causes_Of_Failure, new List<NameValue>() { new NameValue("Device", GetComputedDeviceDisplayName(), Ixmebex.UsageCounters.Type.Limited) });
                    }

                    // Fire off beacon UIEvent...as we don't automatically get to USBLRangeObs to do it...and we don't want one anyway...
                    tp.SetModifiedProperties(BeaconPropertyModified.AcousticLinkStatus);
                    BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                }
            }

            if (sReply.Contains("FFT"))
            {
                // I know, but just to be correct!
                TypeIVCommandSet.FFT_Command oFFTCommand = new TypeIVCommandSet.FFT_Command(this, null, false, false, false, true);
                oFFTCommand.DecodeReply(sReply, PCInstrumentTime.Now);
            }

            if (sReply.Contains("RXD"))
            {
                TypeIVCommandSet.IRX_Command oIRXCommand = new TypeIVCommandSet.IRX_Command(this);
                oIRXCommand.DecodeReply(sReply, PCInstrumentTime.Now);
            }

            if (sReply.Contains("LRX"))
            {
                LRX_Command oLRXCommand = new LRX_Command(this);
                oLRXCommand.DecodeReply(sReply, PCInstrumentTime.Now);
            }

            // Runs for every reply once the PORT command exists, whether or not any decoder
            // matched.
            ReBroadcastDeviceProperties();
        }

        // Unsolicited SMS replies are only decoded while no transmit from this host is
        // outstanding, and only after a subscriber has created the SMS command.
        if ((m_SMSCommand != null) && (m_bTXOriginatedHere == false))
        {
            // I know, but just to be correct!
            m_SMSCommand.DecodeReply(sReply, PCInstrumentTime.Now);
        }

        if (m_MDFTCommand != null)
        {
            // MDFT replies are decoded whatever started them, once a subscriber has created the
            // command.
            m_MDFTCommand.DecodeReply(sReply, PCInstrumentTime.Now);
        }
    }

    /// <summary>
    /// Joins the values with semicolons and no trailing separator: [1,2,3] becomes "1;2;3", and an
    /// empty list becomes "".
    /// </summary>
    private string FormatListOfInt32(List<int> values)
    {
        string formattedString = "";

        for (int i = 0; i < values.Count; i++)
        {
            int value = values[i];
            formattedString += value.ToString();

            if (i < values.Count - 1)
            {
                formattedString += ";";
            }
        }

        return formattedString;
    }

    /// <summary>
    /// Matches one diagnostics string and returns the XC, SNR and DBV lists, the IFL value and each
    /// list's spread. When bUseFirstElement is false, the first entry of each list is dropped
    /// before the spreads are taken. If the string does not match, the lists are empty and IFL is
    /// 0.
    /// </summary>
    private void ExtractDiagnosticBits(string sDiag, out List<Int32> XCvalues, out List<Int32> SNRvalues, out List<Int32> DBVvalues, out Int32 IFLvalue, out Int32 XCspan, out Int32 SNRspan, out Int32 DBVspan, bool bUseFirstElement)
    {
        GroupCollection oGroups = DiagnosticBits.Match(sDiag).Groups;
        
        XCvalues = GetValuesFromCaptures(oGroups, "XCFIRST", "XCLAST");
        SNRvalues = GetValuesFromCaptures(oGroups, "SNRFIRST", "SNRLAST");
        DBVvalues = GetValuesFromCaptures(oGroups, "DBVFIRST", "DBVLAST");
        IFLvalue = 0;

        // TryParse leaves IFL at 0 when the group is empty or not a number.
        Int32.TryParse(oGroups["IFL"].Value, out IFLvalue);

        // For highest accuracy of diagnostic with 110 degree field of view single receiver element, ignore the first element
        if (!bUseFirstElement)
        {
            if (XCvalues.Count > 0) XCvalues.RemoveAt(0);
            if (SNRvalues.Count > 0) SNRvalues.RemoveAt(0);
            if (DBVvalues.Count > 0) DBVvalues.RemoveAt(0);
        }
        XCspan = GetMinMaxSpan(XCvalues);
        SNRspan = GetMinMaxSpan(SNRvalues);
        DBVspan = GetMinMaxSpan(DBVvalues);

    }

    /// <summary>
    /// Rebuilds one list from the regex groups. Each repeat of the first group is one "n;" capture
    /// with the semicolon removed, and the last group adds the final value. Example: "XC10;20;30,"
    /// gives captures "10;" and "20;" plus last "30", so [10,20,30].
    /// </summary>
    private List<int> GetValuesFromCaptures(GroupCollection gc, string sFirst, string sLast)
    {
        CaptureCollection captures = gc[sFirst].Captures;
        List<Int32> intValues = new List<Int32>(20);
        for (int i = 0; i < captures.Count; i++)
        {
            string sVal = captures[i].Value.Replace(";", "");
            Int32 nVal = 0;
            // Captures that cannot be parsed are skipped instead of being stored as zero.
            if (Int32.TryParse(sVal, out nVal))   // extract nubers only
            {
                intValues.Add(nVal);
            }
        }
        string sLastVal = gc[sLast].Value;
        Int32 nLastVal = 0;
        if (Int32.TryParse(sLastVal, out nLastVal))    // extract nubers only
        {
            intValues.Add(nLastVal);
        }
        return intValues;
    }

    /// <summary>
    /// Returns the largest value minus the smallest. Example: [40,50,70] gives 70 - 40 = 30.
    /// </summary>
    private int GetMinMaxSpan(List<Int32> values)
    {
        Int32 Min = Int32.MaxValue;
        Int32 Max = Int32.MinValue + 1;
        for (int i = 0; i < values.Count; i++)
        {
            Int32 temp = values[i];

            if (temp < Min)
                Min = temp;

            if (temp > Max)
                Max = temp;
        }

        return Max - Min;
    }

    /// <summary>
    /// Loads all the device specific properties from an XML configuration file.
    /// </summary>
    /// <param name="xmlSettings"></param>
    /// <returns></returns>
    public override bool Load(XmlElement xmlSettings)
    {
        // Loads the current settings from XML, copies them to the desired set, and then reads the
        // attributes this class keeps outside that copy: transceiver ID, factory roll and pitch,
        // heading offset and the functionality list. Any exception is logged and returns false.
        bool bResult = false;

        try
        {
            bResult = GetCurrentSettings().Load(xmlSettings);
            // The desired set is copied before the attributes below are read, so the heading
            // offset and functionality loaded afterwards go to the current settings only.
            m_DesiredDeviceProperties = TransceiverProperties.Copy(GetCurrentSettings());

            if (bResult)
            {
                DevicePropertyUpdateEventArgs e = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy());
            }

            // Used for showing the TCVR in a template
            GetCurrentSettings().TransceiverID = XMLHelper.LoadAttribute(xmlSettings, "TransceiverID", string.Empty);

            m_dTransceiverFactoryOffsetRoll = XMLHelper.LoadAttribute(xmlSettings, "FactoryRollOffset", 0.0);
            m_dTransceiverFactoryOffsetPitch = XMLHelper.LoadAttribute(xmlSettings, "FactoryPitchOffset", 0.0);
            GetCurrentSettings().MagneticHeadingOffset = XMLHelper.LoadAttribute(xmlSettings, "MagneticHeadingOffset", 0.0);

            // Only the first Functionality element is read. If it is missing, the functionality
            // list already in memory is kept.
            XmlElement xmlFunctionality = xmlSettings.GetElementsByTagName("Functionality")[0] as XmlElement;

            if (xmlFunctionality != null)
            {
                XmlNodeList children = xmlFunctionality.ChildNodes;

                if (children != null)
                {
                    List<Functionality> xcl = new List<Functionality>();

                    // Each child must be an element: a non-element node fails the cast, and the
                    // catch then makes the whole load return false.
                    foreach (XmlElement xmlElement in children)
                    {
                        // A missing or unknown Function attribute loads as NotSet instead of
                        // failing.
                        Functionality eFunc = XMLHelper.LoadEnumAttribute<Functionality>(xmlElement, "Function", Functionality.Unknown);
                        xcl.Add(eFunc);
                    }

                    GetCurrentSettings().Functionality.Clear();
                    GetCurrentSettings().Functionality.AddRange(xcl);
                }
            }

            // The stored firmware version is checked against the loaded settings, so a template
            // saved from an unsupported unit is flagged when loaded.
            TypeIVCommandSet.FS_Command.CheckFirmwareVersion(GetCurrentSettings(), this);

            // After the steps above succeed, true is returned even if the property load itself
            // reported false.
            bResult = true;
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex);
            bResult = false;
        }

        return bResult;
    }

    /// <summary>
    /// Saves the device cofiguration to an XML configuration file. Saves a particular
    /// template as an XML element - the element must be supplied.
    /// </summary>
    /// <param name="SettingsElement"></param>
    /// <returns></returns>
    public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
    {
        // Writes the current settings and then the extra attributes and Functionality element that
        // Load reads back, in the same names and layout. Exceptions are logged and return false.
        bool
            result = false;

        try
        {
            if (GetCurrentSettings() != null)
            {
                result = GetCurrentSettings().Save(doc, ref SettingsElement);
            }

            // This data is read into the Current copy on Load
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "TransceiverID", GetCurrentSettings().TransceiverID);

            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "FactoryRollOffset", m_dTransceiverFactoryOffsetRoll);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "FactoryPitchOffset", m_dTransceiverFactoryOffsetPitch);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "MagneticHeadingOffset", GetCurrentSettings().MagneticHeadingOffset);

            XmlElement xmlFunctionality = doc.CreateElement("Functionality");
            // The Functionality element is appended even when the list is empty, so Load then
            // replaces the list with an empty one.
            SettingsElement.AppendChild(xmlFunctionality);

            foreach (Functionality eFunc in GetCurrentSettings().Functionality)
            {
                XmlElement el = doc.CreateElement("Function");

                XMLHelper.SaveEnumAttribute<Functionality>(ref doc, ref el, "Function", eFunc);
                xmlFunctionality.AppendChild(el);
            }

            result = true;
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex.ToString());
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Save just the data that is useful when exporting a template
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="SettingsElement"></param>
    /// <returns></returns>
    public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
    {
        // Writes the template subset: the property template data plus transceiver ID and factory
        // roll and pitch. Heading offset and functionality are left out, so a template does not
        // carry them.
        bool result = false;

        try
        {
            if (GetCurrentSettings() != null)
            {
                result = GetCurrentSettings().SaveDeviceTemplateData(doc, ref SettingsElement);
            }

            // This data is read into the Current copy on Load
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "TransceiverID", GetCurrentSettings().TransceiverID);

            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "FactoryRollOffset", m_dTransceiverFactoryOffsetRoll);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "FactoryPitchOffset", m_dTransceiverFactoryOffsetPitch);

            result = true;
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex.ToString());
            result = false;
        }

        return result;
    }


    /// <summary>
    /// Always builds this transceiver's default property type for this device's UID. The result is
    /// cast to T with as, so asking for an unrelated T gives null.
    /// </summary>
    public override T GetDefaultProperties<T>()
    {
        return PropertyFactory.CreateDefaultProperties<HPTTransceiverProperties>(GetDeviceUID()) as T;
    }   

    /// <summary>
    /// Copies into the desired settings only the fields the incoming properties mark as modified;
    /// the heading offset is always copied. Modem settings and observables follow. Nothing is sent
    /// to the unit until an apply.
    /// </summary>
    public override void SetProperties(DeviceProperties deviceProperties)
    {
        TransceiverProperties tp = deviceProperties as TransceiverProperties;

        if (tp != null)
        {
            if (tp.ArePropertiesModified(TransceiverPropertyModified.TelemetryGain))
            {
                GetDesiredSettings().TelemetryGain = tp.TelemetryGain;
            }

            if (tp.ArePropertiesModified(TransceiverPropertyModified.TXTelemetry))
            {
                GetDesiredSettings().TransmitTelemetry = tp.TransmitTelemetry;
            }

            if (tp.ArePropertiesModified(TransceiverPropertyModified.RXTelemetry))
            {
                GetDesiredSettings().ReceiveTelemetry = tp.ReceiveTelemetry;
            }

            if (tp.ArePropertiesModified(TransceiverPropertyModified.TelemetryWait))
            {
                GetDesiredSettings().TelemetryWait = tp.TelemetryWait;
            }

            if (tp.ArePropertiesModified(TransceiverPropertyModified.TelemetryPower))
            {
                GetDesiredSettings().TelemetryPower = tp.TelemetryPower;
            }

            if (tp.ArePropertiesModified(TransceiverPropertyModified.TxRxMode))
            {
                GetDesiredSettings().TxRxMode = tp.TxRxMode;
            }

            if (tp.ArePropertiesModified(TransceiverPropertyModified.ImpliedResponder))
            {
                GetDesiredSettings().ImpliedResponderMode = tp.ImpliedResponderMode;
                GetDesiredSettings().ImpliedResponderChannel = tp.ImpliedResponderChannel;
                GetDesiredSettings().ImpliedResponderRangingPower = tp.ImpliedResponderRangingPower;
                GetDesiredSettings().ImpliedResponderGain = tp.ImpliedResponderGain;
                GetDesiredSettings().ImpliedResponderLatency = tp.ImpliedResponderLatency;
            }

            if (tp.ArePropertiesModified(TransceiverPropertyModified.UserRequestsLBLMode))
            {
                GetDesiredSettings().UserRequestsLBLMode = tp.UserRequestsLBLMode;
            }

            if (tp.ArePropertiesModified(TransceiverPropertyModified.TelemetryWaitOverride))
            {
                GetDesiredSettings().TelemetryWaitOverride = tp.TelemetryWaitOverride;
            }

            if (tp.ArePropertiesModified(TransceiverPropertyModified.SmsGlobalPayload))
            {
                GetDesiredSettings().SmsGlobalPayload = tp.SmsGlobalPayload;
            }

            // The heading offset is copied even when not marked modified, so every call overwrites
            // it.
            GetDesiredSettings().MagneticHeadingOffset = tp.MagneticHeadingOffset;


            // Passes null when the properties are not modem properties; UpdateModemSettings then
            // does nothing.
            UpdateModemSettings(deviceProperties as IModemProperties);
            UpdateObservables(tp);
        }
    }

    /// <summary>
    /// Copies only the modem fields marked modified into the desired settings. Either side being
    /// null leaves them unchanged.
    /// </summary>
    private void UpdateModemSettings(IModemProperties mp)
    {
        IModemProperties modemProperties = (IModemProperties)GetDesiredSettings();

        if (modemProperties != null && mp != null)
        {
            if (mp.ArePropertiesModified(ModemPropertyModified.ModemDelay))
            {
                modemProperties.ModemDelay = mp.ModemDelay;
            }

            if (mp.ArePropertiesModified(ModemPropertyModified.TelemetryScheme))
            {
                modemProperties.TelemetryScheme = mp.TelemetryScheme;
            }

            if (mp.ArePropertiesModified(ModemPropertyModified.Port))
            {
                modemProperties.Port = mp.Port;
            }

            if (mp.ArePropertiesModified(ModemPropertyModified.MasterMode))
            {
                modemProperties.MasterMode = mp.MasterMode;
            }
        }
    }

    /// <summary>
    /// Implied responder mode removes the USBL and LBL range observables. Otherwise both are added
    /// when the current functionality includes USBL or Locked. Either way the properties are marked
    /// modified for implied responder and observables, so the next broadcast carries the change.
    /// </summary>
    internal void UpdateObservables(TransceiverProperties tp)
    {
        if (tp.ImpliedResponderMode)
        {
            RemoveDeviceObservables(typeof(IUSBLRangeObs));
            RemoveDeviceObservables(typeof(ILBLRangeObs));
            tp.SetModifiedProperties(TransceiverPropertyModified.ImpliedResponder, DevicePropertyModified.Observables);
        }
        else
        {
            // The functionality list comes from the current settings, not from tp, so it reflects
            // what the unit reported.
            List<Functionality> lsModes = GetCurrentSettings().Functionality;

            if (lsModes.Contains(Functionality.USBLFunctionality) || lsModes.Contains(Functionality.Locked))
            {
                AddDeviceObservables(typeof(ILBLRangeObs));
                AddDeviceObservables(typeof(IUSBLRangeObs));
            }

            tp.SetModifiedProperties(TransceiverPropertyModified.ImpliedResponder, DevicePropertyModified.Observables);
        }

    }

    /// <summary>
    /// Looks up receive pulses registered under this device's instance UID; the parsers set up in
    /// the constructor fill that store.
    /// </summary>
    public override List<IReceivePulse> GetReceivePulsesForEvent(int nEventID, int nCycleID)
    {
        return RangingDisseminator.GetReceivePulseConfigurationForEvent(nEventID, nCycleID, GetDeviceInstanceUID());
    }

    protected override void ExecuteAttitudeCommands()
    {
        // The SENS command reads attitude. Failure only raises UnableToReadAttitude.
        if (!ExecuteCommands(new TypeIVCommandSet.SENS_Command(this, null, true, false, true), false))
        {
            PublishEvent(DeviceEvents.UnableToReadAttitude);
        }
    }
    #endregion

    /// <summary>
    /// Placeholder for Link status.
    /// </summary>
    /// <param name="eMode"></param>
    /// <returns></returns>
    public bool RequestAcousticLinkStatus(LinkStatusMode eMode)
    {
        // Link status requests are not carried out; they always return false.
        return false;
    }

    /// <summary>
    /// Same UID as GetDeviceInstanceUID, exposed under this name for the interfaces the class
    /// implements.
    /// </summary>
    public DeviceUID GetDeviceUID()
    { 
        return GetDeviceInstanceUID();
    }

    /// <summary>
    /// Free text is published as a user-defined event.
    /// </summary>
    public override void RaiseEvent(string sEvent)
    {
        PublishEvent(DeviceEvents.UserDefinedEvent, sEvent);
    }

    /// <summary>
    /// Starts beacon discovery on a background thread.
    /// </summary>
    /// <param name="dTimeOutInMs"></param>
    /// <param name="eSignalTypeList"></param>
    /// <param name="freqBand"></param>
    public void DiscoveryMode(double dTimeOutInMs, System.Collections.Generic.List<SignalType> eSignalTypeList, Frequency_Band freqBand)
    {
        // Sets telemetry power from the power-and-gain table for the job's operating depth and
        // sets telemetry gain to -1. It then starts discovery on a background thread, where
        // AsyncApply sends these settings before the DISC command.
        double dOperatingDepthMetres = 2000.0;

        ApplicationSerializer oAppSerializer = ApplicationSerializer.Open(false);

        if (oAppSerializer != null)
        {
            // A depth that parses replaces the initial value, and the result is passed to the
            // lookup table.
            double dParsedDepth;
            if (double.TryParse(oAppSerializer.GetSettingsData("Job", "DefaultOperatingDepthMetres"), out dParsedDepth))
            {
                dOperatingDepthMetres = dParsedDepth;
            }
        }

        PowerAndGain pg = PowerAndGainLookupTable.GetPowerAndGain(DeviceGeneration.Six, TransducerType.Transceiver, dOperatingDepthMetres, true);
        GetDesiredSettings().TelemetryPower = PowerAndGainLookupTable.ConvertHptTelemetryPowerLevelToEnum(pg.TelemetryPower, null);

        GetDesiredSettings().TelemetryGain = -1;

        TypeIVCommandSet.DISC_Command oDiscoveryCommand = new TypeIVCommandSet.DISC_Command(this, null, true, eSignalTypeList, dTimeOutInMs, freqBand);

        // non-blocking thread...
        SimpleThread.Start(this.DiscoveryModeAsync, oDiscoveryCommand, true, "Beacon Discovery Thread");
    }

    /// <summary>
    /// Background half of DiscoveryMode. It forces an apply so the new power and gain reach the
    /// unit first, then runs the DISC command and reports the outcome as a command sequence event.
    /// Exceptions are logged so they stay on this thread.
    /// </summary>
    private void DiscoveryModeAsync(object o)
    {
        try
        {
            PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Command sequence started");
            AsyncApply(true);

            // The argument is always the DISC command built by DiscoveryMode.
            List<Command> lsCommands = new List<Command> { o as Command };
            
            if (ExecuteCommands(lsCommands, false))
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
            }
            else
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Discovery Command failed");
            }
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex);
        }
    }

    /// <summary>
    /// This transceiver always supports beacon discovery.
    /// </summary>
    public bool CanDoDiscovery()
    {
        return true;
    }

    public override IType4Device GetType4DeviceInterface()
    {
        return this;
    }

    /// <summary>
    /// Ixmebex internal subscription to discovery delegate
    /// </summary>
    /// <param name="DiscoveryHandler"></param>
    public void SubscribeTo_Discovery(BaseSuperDelegate DiscoveryHandler)
    {
        // The subscription rate is 0.
        m_DiscoveryDelegate.SubscribeTo(DiscoveryHandler, 0);
    }

    public void UnSubscribeTo_Discovery(BaseSuperDelegate DiscoveryHandler)
    {
        m_DiscoveryDelegate.UnSubscribeTo(DiscoveryHandler);
    }

    /// <summary>
    /// Fire off the Discovery delegate here - this method should be called by users of transceiverINterface.
    /// </summary>
    /// <param name="e"></param>
    public void BroadCastBeaconDiscovery(EventArgs e)
    {
        // Exceptions from subscribers are logged, so a failing handler does not stop the caller.
        try
        {
            m_DiscoveryDelegate.Fire(this, e);
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex.Message);
        }
    }

    /// <summary>
    /// Sends TIME with a snapshot of the time converter, so the value sent is fixed at call time,
    /// and reports the outcome as a command sequence event.
    /// </summary>
    public bool SetTime()
    {
        this.PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Setting time");

        bool bSuccess = ExecuteCommands((new List<Command>() { new TypeIVCommandSet.TIME_Command(this, null, true, TimeProvider.GetTimeConverterSnapshot(), 1) }), false);

        if (bSuccess)
        {
            this.PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Time set");
            return bSuccess;
        }

        this.PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Setting time failed");
        return bSuccess;
    }

    /// <summary>
    /// Deprecated
    /// </summary>
    /// <param name="bIsDopplerCompensated"></param>
    /// <returns></returns>
    public bool SetTimeOffset(bool bIsDopplerCompensated)
    {
        // Listed as deprecated; always returns false without sending anything.
        return false;
    }

    /// <summary>
    /// Always returns false without asking the unit.
    /// </summary>
    public bool GetTimeOffset(bool bIsDopplerCompensated)
    {
        return false;
    }

    public override bool SetupFFTStream(bool bStreaming,
                                        bool bSendGainInFFT,
                                        int nGain = int.MinValue)
    {
        // Starting a stream may first set a new telemetry gain through CS; int.MinValue means keep
        // the current gain. Stopping sends the FFT command with streaming off. Command results are
        // ignored and true is always returned.
        if (bStreaming)
        {
            if (nGain != int.MinValue)
            {
                GetDesiredSettings().TelemetryGain = nGain;
                ExecuteCommands(new List<Command>() { new TypeIVCommandSet.CS_Command(this, null, true, CommandMode.Undefined, false) }, false);
            }

            ExecuteCommands(new List<Command>() { new TypeIVCommandSet.FFT_Command(this, null, true, true, true, bSendGainInFFT) }, false);
        }
        else
        {
            ExecuteCommands(new List<Command>() { new TypeIVCommandSet.FFT_Command(this, null, true, true, false, true) }, false);
        }

        return true;
    }

    /// <summary>
    /// Starts or stops pinger tracking.
    /// </summary>
    /// <param name="pti">The pinger tracking settings.</param>
    /// <returns>Was the command successful?</returns>
    public override bool SetupPingerTracking(PingerTrackingInfo pti)
    {
        // Stopping waits 200 ms for earlier commands and sends a bare LRX. Starting first stops
        // any running tracking, then sets it up by channel when one is given, otherwise by
        // frequency and duration, with 200 ms gaps between commands. Command results are ignored.
        if (pti.Stop)
        {
            // Small wait to finish other commands...
            System.Threading.Thread.Sleep(200);
            // Just want to stop the tracking
            ExecuteCommands(new LRX_Command(this), false);            
        }
        else
        {
            // Turn off the tracking first
            ExecuteCommands(new List<Command> { new LRX_Command(this) }, false);            
            System.Threading.Thread.Sleep(200);

            if (pti.Channel != null)
            {
                ExecuteCommands(new List<Command> { new LRX_Command(this, pti.Channel) }, false);
                System.Threading.Thread.Sleep(200);
            }
            else if (pti.Channel == null)
            {
                ExecuteCommands(new List<Command> { new LRX_Command(this, pti.Frequency, pti.Duration) }, false); 
                System.Threading.Thread.Sleep(200);
            }
        }

        return true;
    }

    /// <summary>
    /// Sends the transceiver offsets to the transceiver
    /// </summary>
    /// <param name="offsets"></param>
    /// <returns></returns>
    public override bool SetTransceiverOffsets(PitchRollHeading offsets)
    {
        // Offsets are only sent to an initialised unit; before that, false is returned without
        // sending.
        if (!IsInitialised)
        {
            return false;
        }

        return ExecuteCommands(new List<Command> { new TypeIVCommandSet.OFS_Command(this,
                                                                         null,
                                                                         true,
                                                                         TimeProvider,
                                                                         offsets,
                                                                         1) // Just the offsets
                                                }, false);


    }

    /// <summary>
    /// The SMS handler is shared by all instances, so this subscriber gets SMS replies from every
    /// device. Creating m_SMSCommand here is what starts SMS decoding in GenericParser for this
    /// device.
    /// </summary>
    public override void SubscribeTo_SMSReplies(BaseSuperDelegate smsCommandReplyhandler, long nRate)
    {
        TypeIVCommandSet.SMS_Command.ExternalSmsCommandHandler.SubscribeTo(smsCommandReplyhandler, nRate);

        if (m_SMSCommand == null)
        {
            m_SMSCommand = new TypeIVCommandSet.SMS_Command();
        }
    }

    /// <summary>
    /// Only the subscription is removed; m_SMSCommand stays, so decoding goes on.
    /// </summary>
    public override void UnSubscribeTo_SMSReplies(BaseSuperDelegate smsCommandReplyhandler)
    {
        TypeIVCommandSet.SMS_Command.ExternalSmsCommandHandler.UnSubscribeTo(smsCommandReplyhandler);
    }

    /// <summary>
    /// Subscribes through the shared MDFT handler and creates this device's MDFT command on first
    /// use. From then on, GenericParser passes every reply to it.
    /// </summary>
    public override void SubscribeTo_MDFTReplies(BaseSuperDelegate mdftCommandReplyhandler, long nRate)
    {
        TypeIVCommandSet.MDFT_Command.ExternalMDFTCommandHandler.SubscribeTo(mdftCommandReplyhandler, nRate);

        if (m_MDFTCommand == null)
        {
            // This is kind of a hack, the command is constructed once and then the bytes are updated
            // this could be greatly improved , but if i dont set it to something, it crashes with no data
            m_MDFTCommand = new TypeIVCommandSet.MDFT_Command(this, null, TypeIVCommandSet.MDFT_Command.MDFT_Reset.ResetBothBuffers);
        }
    }

    /// <summary>
    /// Only the subscription is removed; the MDFT command and its decoding stay.
    /// </summary>
    public override void UnSubscribeTo_MDFTReplies(BaseSuperDelegate mdftCommandReplyhandler)
    {
        TypeIVCommandSet.MDFT_Command.ExternalMDFTCommandHandler.UnSubscribeTo(mdftCommandReplyhandler);
    }

    #region Regular expressions
    /// <summary>
    /// Matches diagnostics at the start of a string: "[" then XC, SNR and DBV lists, each with at
    /// least two semicolon-separated integers that may be negative, and then an IFL value. Example:
    /// "[XC10;20;30,SNR5;6,DBV40;50;70,IFL3". A list with only one value does not match.
    /// </summary>
    private static Regex DiagnosticBits = new Regex(@"^\[XC(?<XCFIRST>\-?\d+;)+(?<XCLAST>\-?\d+),SNR(?<SNRFIRST>\-?\d+;)+(?<SNRLAST>\-?\d+),DBV(?<DBVFIRST>\-?\d+;)+(?<DBVLAST>\-?\d+),IFL(?<IFL>\-?\d+)",
                                                    RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

    /// <summary>
    /// Finds the first U followed by hex digits and captures the digits as Address, for example
    /// "U1A" gives "1A". TransmitCheckAddress compares the capture with TransceiverID as exact
    /// ordinal text, so letter case and leading zeros must match.
    /// </summary>
    public static Regex AddressCheck = new Regex(@"U(?<Address>[A-Fa-f0-9]+)",
                                                 RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
    #endregion
}
