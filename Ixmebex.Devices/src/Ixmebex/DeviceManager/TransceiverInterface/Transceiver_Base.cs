/*
 * Shared transceiver behaviour built on Device_Communicable. Three non-reentrant timers drive the
 * health check and, when their flags allow it, noise and attitude polling, while all
 * hardware-specific work is left to abstract members. Acoustic events enter through
 * AddTransmitPulse and AddReceivePulse and are scheduled by Execute onto a single command queue.
 * Range replies are routed from that queue to one of eight per-event collectors, whose handler
 * waits out the receive window before reading ranges, using transmit times stored per event ID in
 * a locked dictionary. Any failure clears IsInitialised, and the next health check tick answers
 * that by re-initialising. ShutDown stops the timers and queues and nulls the shared buffers.
 */
#region USING DIRECTIVES

using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.ApplicationSettings;
using Ixmebex.Communication;
using Ixmebex.DataLogger;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.SystemManager;
using Devices;
using Everyone.Ixmebex.Devices;
using Ixmebex.Devices.Transceivers.RangingDisseminator;
using Ixmebex.DeviceManager.Devices.Signals;
using Ixmebex.DeviceManager.GDT.SOC;

#endregion

namespace Ixmebex.DeviceManager.TransceiverInterface
{
    /// <summary>Base for all Transceiver type 3 implementations.</summary>
    [Serializable]
    public abstract class Transceiver_Base : Device_Communicable, ITransceiver, IDevice2, IRanging, IManualCommand, IDisposable, IMasterSlave, Ixmebex.DeviceInterfaces.IWand.IiWand, ISMS, IMDFT
    {
        /// <summary> Design 10 second range time</summary>
        private const int _TRANSCEIVER_TIMEOUT = 10 * 1000;
        /// <summary> Regex for splitting command strings.</summary>
        public static Regex rgxCommandParser =
            new Regex(
                @"(?<ShortCommand>\w{1,})(?= [\; | \:])"
                , RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Assigned elsewhere. While it reports a running test, RunHealthCheck returns at once, so
        /// health check commands never interleave with the admittance test.
        /// </summary>
        protected IAdmittanceTest m_iAdmittanceTest;
        /// <summary>
        /// Count of consecutive rejected phase calibrations, shared across all frequencies. Any
        /// accepted calibration at an existing frequency sets it back to zero, and reaching
        /// m_nMAX_CALIBRATION_FAIL_COUNT forces re-initialisation.
        /// </summary>
        private int m_nFailedCALS;
        /// <summary>
        /// Multicast handler list built by SubscribeTo_MasterAcoustics and invoked by
        /// BroadcastMasterAcoustics.
        /// </summary>
        private MasterAcoustics m_MasterAcousticsDelegate;
        /// <summary>
        /// Set by Fail and cleared by Reset and Apply. While it is true, RunHealthCheck skips its
        /// whole check body, so the device is neither polled nor re-initialised.
        /// </summary>
        protected bool m_bFailed;
        protected DataBuffer m_DataBuffer;
        /// <summary>
        /// Set to -1 by ClearCurrentTransaction.
        /// </summary>
        protected int m_nRetries;
        protected bool m_bSentNoConnectEvent;
        /// <summary>
        /// Cleared by ResetTransceiver for each event argument it receives.
        /// </summary>
        protected bool m_bInitialised;
        private bool m_bManualCommandSent;
        /// <summary>
        /// Replaced only under the write side of m_RemoteTcvrCommsPresentDelegateLock, in
        /// SetSlaveReceiveDataEvent.
        /// </summary>
        protected SuperDelegate m_RemoteTcvrCommsPresentDelegate;
        /// <summary>
        /// Single queue whose worker calls TransceiverCommandHandler for each item. Execute and
        /// RequestRangeRecovery place commands here, and ShutDown stops the queue and sets the
        /// field to null.
        /// </summary>
        protected ThreadQueue<Command> m_TransceiverCommandQueue;

        /// <summary> Health check commands for the transceiver. </summary>
        protected List<Command> m_TransceiverHealthCheckCommands = new List<Command>();
        /// <summary>
        /// Minimum age in milliseconds of the last ping before RunHealthCheck sends health check
        /// commands. SetHealthCheckPeriod never lets it drop below 6000.
        /// </summary>
        protected double m_dHealthCheckPeriod = 6 * 1000;
        /// <summary>
        /// Replaced in the constructor by the TransceiverCALResetCount setting, with "10" as the
        /// fallback text.
        /// </summary>
        private int m_nMAX_CALIBRATION_FAIL_COUNT = 10;

        /// <summary>
        /// Static, so one settings reader is opened at type initialisation and shared by every
        /// transceiver instance.
        /// </summary>
        private static ApplicationSerializer s__ApplicationSettings = ApplicationSerializer.Open(false);
        /// <summary>
        /// Static, so the attenuation warning is raised once across all transceivers in the
        /// process. It stays suppressed until any transceiver checks a pulse list with no gain
        /// above the limit.
        /// </summary>
        private static bool m_bSentAttenuationWarning = false;
        /// <summary>
        /// Set back to true by Reset.
        /// </summary>
        protected bool m_bInitialStartup = true;
        #region ITransceiver Members

        protected List<IBeacon> m_AvailableBeacons = new List<IBeacon>();
        protected InstrumentTime m_LastFVCommandTime = InstrumentTime.MinValue;
        protected List<int> m_ReceiveGainList = new List<int>();
        protected List<int> m_AvailablePowers = new List<int>();
        /// <summary>
        /// Keyed by frequency in Hz. AddPhaseCalibrationData adds one entry for each new frequency
        /// and otherwise passes new values to the existing entry.
        /// </summary>
        protected Dictionary<double, IPhaseCalibrationData> m_PhaseCalibrationData = new Dictionary<double, IPhaseCalibrationData>();

        #endregion

        /// <summary>
        /// Maps event ID to the instrument time of that event's transmission. Writes lock on the
        /// dictionary itself. ShutDown clears it and sets it to null; after that, reads return
        /// InstrumentTime.MinValue and writes are ignored.
        /// </summary>
        private Dictionary<int, InstrumentTime> m_BroadcastCommandBuffer = new Dictionary<int, InstrumentTime>();
        /// <summary>
        /// Eight range reply queues keyed 0 to 7, created in the constructor.
        /// TransceiverCommandHandler picks one by event ID, so replies for different event IDs are
        /// recovered in parallel, while replies for the same ID wait their turn.
        /// </summary>
        private Dictionary<int, ThreadQueue<IRangeReply>> m_RangeCollector = new Dictionary<int, ThreadQueue<IRangeReply>>();
        /// <summary>
        /// Both factory offsets hold double.MinValue until InitialiseDevice sets them to zero.
        /// </summary>
        protected double m_dTransceiverFactoryOffsetRoll = double.MinValue;
        protected double m_dTransceiverFactoryOffsetPitch = double.MinValue;
        /// <summary>
        /// In milliseconds. Execute rejects any event whose adjusted execute time is less than this
        /// far ahead of now.
        /// </summary>
        protected readonly double MINIMUM_PREEMPTION_DELAY = 50;
        /// <summary>
        /// Both collection timers keep ticking once InitialiseDevice starts them. These flags, true
        /// by default, decide whether a tick sends commands, and the Start and Stop collection
        /// methods only flip the flags.
        /// </summary>
        private bool m_bNoiseCollectionTimerStop = true;
        private bool m_bAttitudeCollectionTimerStop = true;
        /// <summary>
        /// Exposed through TransceiverInitialisedEvent. It is an auto-reset event, so each Set
        /// releases a single waiter.
        /// </summary>
        protected AutoResetEvent m_TcvrReadyEvent = new AutoResetEvent(false);
        /// <summary>
        /// Manual reset event: once ClearCurrentTransaction sets it, it stays signalled for every
        /// waiter until ClearCurrentComms resets it.
        /// </summary>
        protected ManualResetEvent m_ValidReplyEvent = new ManualResetEvent(false);
        /// <summary>
        /// Each timer's Elapsed handler stops the timer, does its work and starts it again, so one
        /// tick's work never overlaps the next tick.
        /// </summary>
        protected NonReEntrantTimer m_AttitudeCollectionTimer = new NonReEntrantTimer(250);
        protected NonReEntrantTimer m_NoiseMeasurmentCollectionTimer = new NonReEntrantTimer(25);
        protected NonReEntrantTimer m_TransceiverHealthCheckTimer = new NonReEntrantTimer(100);
        /// <summary>
        /// Guards m_RemoteTcvrCommsPresentDelegate; writers enter it through EnterWrite with a
        /// timeout.
        /// </summary>
        protected LevelledReaderWriterLockSlim m_RemoteTcvrCommsPresentDelegateLock = new LevelledReaderWriterLockSlim(14, "m_RemoteTcvrCommsPresentDelegateLock");

        #region Abstract Members

        /// <summary>
        /// Hardware-specific operations left to derived classes. The base calls
        /// ExecuteAttitudeCommands and ExecuteNoiseCommands from its timers, RunHealthCheckCommands
        /// and Initialise from the health check, and ApplyProperties from Apply.
        /// </summary>
        public abstract double GetHeadSize();
        public abstract int Address { get; set; }
        public abstract string SerialNumber { get; set; }
        public abstract string FirmwareVersion { get; set; }
        public abstract string ProtocolVersion { get; set; }
        public abstract string BootloaderVersion { get; set; }
        public abstract string TransceiverType { get; set; }
        public abstract Dictionary<double, IPhaseCalibrationData> PhaseCalibrationData { get; }
        public abstract bool IsMultiDropped { get; set; }
        /// <summary>
        /// IsInitialised is the main gate of this class. Commands are queued or executed only while
        /// it is true, and every failure path clears it so that the health check re-initialises.
        /// </summary>
        public abstract bool IsInitialised { get; set; }
        public abstract Frequency_Band TransceiverBand { get; set; }
        public abstract bool SetTransceiverBaudRate(int nBaudrate);
        public abstract int GetTransceiverBaudRate();
        public abstract bool PhaseCalibrate(int nFrequencyToCalibrateHz, bool bUpdateTransceiver, bool bManualCalibrate, PCInstrumentTime txTime);
        public abstract bool SetTelemetryPowerLevel(Telemetry_Power telemetryPower);
        public abstract bool SetTelemetryGainLevel(int telemetryGain);
        public abstract bool SetTelemetryWait(Telemetry_Wait telemetryWait);
        public abstract bool SetDetectionLevel(double detectionlevel);
        public abstract void RaiseEvent(string sEvent);
        public abstract void SetTransceiverFactoryCorrections(double dPitch, double dRoll);
        public abstract void GetTransceiverFactoryCorrections(out double dPitch, out double dRoll);
        public abstract bool SetDownTelemetrySpeed(Transmit_Telemetry telemetryScheme);
        public abstract bool SetUpTelemetrySpeed(Receive_Telemetry telemetryScheme);
        public abstract bool SetTransmitPowerLevel(Telemetry_Power transmitPower);
        /// <summary>
        /// Called from RunHealthCheck, with true when the transceiver is not multi-dropped.
        /// </summary>
        public abstract bool Initialise(bool bForce);
        public abstract bool Initialise(int nDeviceSerialNumber, int nAddress);
        public abstract string SendCommand(string sCommand, int nDelay);
        public abstract string SendTelemetry(ref Command command, int nTimeout, int nRetries);
        public abstract bool FirmwareDownload(string sFilename, int nBaud);
        public abstract bool FirmwareDownloadAbort();
        public abstract void SubscribeTo_FirmwareDownloadUpdates(BaseSuperDelegate DownloadStateHandler);
        public abstract void UnSubscribeTo_FirmwareDownloadUpdates(BaseSuperDelegate DownloadStateHandler);
        public abstract bool AdmittanceTestBegin(string sFilename);
        public abstract bool AdmittanceTestAbort();
        public abstract void SubscribeTo_AdmittanceTestUpdates(BaseSuperDelegate DownloadStateHandler);
        public abstract void UnSubscribeTo_AdmittanceTestUpdates(BaseSuperDelegate DownloadStateHandler);
        public abstract bool SetLBLModeUserPreference(bool bEnableLBLMode);
        public abstract bool SetLBLModeTransceiverSetting(bool bEnableLBLMode);
        public abstract bool GetLBLModeUserPreference();
        public abstract bool GetLBLModeTransceiverSetting();
        public abstract bool ApplyProperties();
        protected abstract void ExecuteAttitudeCommands();
        protected abstract void ExecuteNoiseCommands();
        public abstract List<IReceivePulse> GetReceivePulsesForEvent(int nEventID, int nCycleID);
        /// <summary>
        /// Its return value becomes IsInitialised, so a false result makes the next health check
        /// call Initialise.
        /// </summary>
        protected abstract bool RunHealthCheckCommands();
        public abstract void UseInternalMultifix(bool bUseInternalMultifix, bool bEnableDiagnosticOverride);
        public abstract void SendCommand(string sCommand, PCInstrumentTime oSendAtTime, int nTimeout);
        public abstract bool TransmitReceive(string sCommand, int nTimeout, int nRetries, out DataBuffer Reply, int nHoldoff, bool bValidityChecking, InstrumentTime TXTime, bool bIsGCommand = false);
        public abstract bool Receive(int nTimeout, int nRetries, out DataBuffer Reply, bool bCheckAddress);
        public abstract bool SetTransceiverOffsets(PitchRollHeading offsets);

        #endregion

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="Transceiver_Base"/> class.</summary>
        /// <param name="device">The device Object in the DeviceInfo Class </param>
        /// <param name="DeviceUID">The UID of the device.</param>
        /// <param name="iCommsDevice">The ICommunicationDevice Interface.</param>
        /// <param name="PropertyUpdatedDelegate">The delegate to the calling user interface for property updates.</param>
        /// <param name="commandSequenceStateChangedDelegate">The delegate to the calling user interface for command sequence state chages.</param>
        /// <param name="operationalStatusChangedDelegate">The delegate to the calling user interface for operating status change.</param>
        public Transceiver_Base(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Navigation commands start enabled. Setting this true later makes AddTransmitPulse,
            // AddReceivePulse, Execute and RequestRangeRecovery refuse new work, and makes
            // TransceiverCommandHandler drop queued non-range commands.
            DisableNavigationCommands = false;

            //as long as we are being called, we are not issueing new Commands - only TCVRs honour this
            m_bSuspendCommandSequenceState_Started_WithCancel = true;

            // Get maximum number of CALS before reset
            m_nMAX_CALIBRATION_FAIL_COUNT = Convert.ToInt32(s__ApplicationSettings.GetSettingsData("DeviceManager", "TransceiverCALResetCount", "10"));

            //	Create Threading Queue for Transceivers.
            m_TransceiverCommandQueue = new ThreadQueue<Command>(TransceiverCommandHandler, 100);
            // 1 / 16.0 is 0.0625 Hz, which is one required update every 16 seconds.
            SetRequiredUpdateRateHz(1 / (16.0));

            MaxNumberOfTelegramsInAveragingWindow = 3;

            // 4 * 4000 gives 16000 ms before an alarm triggers, the same as the 16 second update
            // period set above.
            m_nTimeBeforeAlarmTriggeredMS = 4 * 4000;

            // Handlers are attached here, before InitialiseDevice starts the timers, so the first
            // tick always has a handler.
            m_AttitudeCollectionTimer.Elapsed += ExecuteAttitudeCollection;
            m_NoiseMeasurmentCollectionTimer.Elapsed += ExecuteNoiseCollection;
            m_TransceiverHealthCheckTimer.Elapsed += ExecuteTransceiverHealthCheck;

            // One queue for each key from 0 to 7, each calling RecoverRanges. An event ID outside
            // that range has no collector, so TransceiverCommandHandler throws for it, logs the
            // exception and reports failure.
            for (int nI = 0; nI < 8; nI++)
            {

                m_RangeCollector.Add(nI, new ThreadQueue<IRangeReply>(RecoverRanges, 100));
            }

            // Unsubscribed in ShutDown. Until then, every redundancy change runs
            // RedundancyActivePassiveUI_ChangedEvent.
            Redundancy.ChangedEvent += this.RedundancyActivePassiveUI_ChangedEvent;
        }

        public override void SetHealthCheckPeriod(TimeSpan period)
        {
            // Clamped to a 6 second floor. A 2 second request gives 6000 ms; a 10 second request
            // gives 10000 ms.
            m_dHealthCheckPeriod = Math.Max(period.TotalMilliseconds, 6 * 1000);
        }

        /*****************************************************************
        * Function Name : RedundancyActivePassiveUI_ChangedEvent
        * Inputs : sender and event arguments that identify that Redundancy
        * Active Passive Setting has changed.
        * Outputs : No Outputs.
        * Requirements Implemented: Redundancy Alarm
		* CR11259 - In the Redundancy Settings dialog, the slider to set the 
        *   Active Passive state will set the state on release.  It will also update the 
        *   state if another user changes the setting.
        * ***************************************************************/
        public void RedundancyActivePassiveUI_ChangedEvent(object sender, EventArgs e)
        {
            // Becoming passive resolves the transmit-not-allowed-when-passive alarm. The Resolved
            // state lets it through PublishAlarm even though transmitting is no longer allowed.
            // Nothing happens while transmitting is allowed.
            if (!TransmitAllowed())
            {
                PublishAlarm(DeviceAlarms.TransceiverTransmitNotAllowedWhenPassive,DeviceAlarmState.Resolved);
            }
        }
        public override T GetDefaultProperties<T>()
        {
            // Always builds TransceiverProperties, whatever T is. The as cast gives null when
            // TransceiverProperties cannot be cast to T.
            return PropertyFactory.CreateDefaultProperties<TransceiverProperties>(m_CurrentDeviceProperties.DeviceUID) as T;
        }

        /*****************************************************************
        * Function Name : GenerateShortCommand
        * Inputs : String
        * Outputs : String
        * ***************************************************************/
        protected string GenerateShortCommand(string sReply)
        {
            // With no match the input is returned unchanged. On a match, only the text captured by
            // the ShortCommand group of the first match is returned.
            string sShortCommand = sReply;
            Match m = rgxCommandParser.Match(sShortCommand);
            if (m != null)
            {
                if (m.Success)
                {
                    sShortCommand = m.Groups["ShortCommand"].Value;
                }
            }
            return sShortCommand;
        }

        /// <summary>NOW OBSOLETE. Use GetDeviceInstanceUID.</summary>
        /// <returns>The Transceiver's UID</returns>
        public DeviceUID GetTransceiverUID()
        {
            // Returns the same UID as GetDeviceInstanceUID; AddTransmitPulse still calls it by
            // this name.
            return GetDeviceInstanceUID();
        }

        /// <summary>Initialises the Device.</summary>
        /// <remarks>Performed when this Type has been created and queued by the DeviceManager.</remarks>
        protected override void InitialiseDevice()
        {
            //	Default to no queued data for now
            m_DataCommsBuffer.MaxBufferCount = 0;

            // The offsets leave their double.MinValue start values here, before any timer has been
            // started.
            m_dTransceiverFactoryOffsetRoll = 0;
            m_dTransceiverFactoryOffsetPitch = 0;

            PublishOperationalStatus(OperationalStatus.Initialising);
            // The timers start in this order, but noise and attitude ticks send nothing until
            // StartNoiseMeasurementCollection or StartAttitudeCollection clears their stop flags.
            // Only the health check does work from the first tick.
            m_AttitudeCollectionTimer.Start();
            m_NoiseMeasurmentCollectionTimer.Start();
            m_TransceiverHealthCheckTimer.Start();
        }
      
        /******************************************************************************
        * Function Name: RunHealthCheck
        * Inputs: .
        * Outputs: .
        * Requirements Implemented: DeviceManager 020
        *****************************************************************************/
        /// <summary>Performs a Health check to trigger any alarms.</summary>
        private void RunHealthCheck()
        {
            //Check if the Unit is due to return success and if it has not been reported as 
            //a success within a given time then trigger no response alarm.		

            //// if there is an existing admittance test in progress then this takes priority over the health check
            if (m_iAdmittanceTest != null && m_iAdmittanceTest.IsRunning())
            {
                // A running admittance test suppresses the whole check, including the clearing of
                // the command sequence suspend flag further down.
                return;
            }

            // Measured once, before the branches, so the passive wait and the active period test
            // compare against the same instant.
            TimeSpan timeSinceLastPing = PCInstrumentTime.Now - m_LastPingTime;

            try
            {
                // Nothing runs until the device is running. Once it is, the suspend flag is
                // cleared at the end even for a device marked failed.
                if (m_bDeviceRunning)
                {
                    // if the transceiver has never been initialised, failed initalisation or failed CAL 10 times in a row, don't perform health check
                    if (!m_bFailed)
                    {
                        // Add the poll period (Timer Period) to the time spent as not successfull
                        // in communication with transceiver.
                        m_TimeSpanSinceSuccessfulExecute = m_TimeSpanSinceSuccessfulExecute.Add(new TimeSpan(0, 0, 0, 0, DeviceCheckTimerInterval));

                        // if the user is still in range mode       
                        if (GetCurrentSettings().TxRxMode == TxRxMode.Range)
                        {
                            // force them out of range mode
                            ReleaseExclusiveMode();
                            // Returning here leaves
                            // m_bSuspendCommandSequenceState_Started_WithCancel unchanged, so
                            // command sequences stay suspended while range mode is being released.
                            return;
                        }

                        // A passive system waits for the master. For 15000 ms after the last ping
                        // it is reported initialised and Initialising. For example, 9 s since the
                        // last ping keeps it waiting, while 20 s publishes InitialisationFailed.
                        if (!TransmitAllowed())
                        {
                            //Wait for 15 seconds without returning a valid string 
                            //because we are a passive system and have not been asked to transmit commands from the master
                            if (timeSinceLastPing.TotalMilliseconds < 15000)
                            {
                                IsInitialised = true;
                                //Make sure the Operational Status is correct
                                PublishOperationalStatus(OperationalStatus.Initialising);
                            }
                            else
                            {
                                PublishOperationalStatus(OperationalStatus.NonOperational);
                            }
                        }
                        else if (IsInitialised && TransmitAllowed())
                        {
                            // Active and initialised: commands go out only when the last ping is
                            // at least m_dHealthCheckPeriod old and the device is not locked. With
                            // a 6000 ms period, a ping 4 s ago skips this tick. The result of the
                            // commands replaces IsInitialised.
                            if (timeSinceLastPing.TotalMilliseconds >= m_dHealthCheckPeriod &&
                                !IsDeviceLocked())
                                IsInitialised = RunHealthCheckCommands();
                        }
                        else if (!IsInitialised)
                        {
                            //if we don't know we're talking to anything(e.g. an Upgrade has deleted us?)
                            //try to initialise yourself
                            Initialise(!IsMultiDropped);
                        }
                    }
                    // As we have attempted a healthcheck on tx, command sequences are now 
                    // allowed to start, command sequence can only be cancelled using the cancel button
                    m_bSuspendCommandSequenceState_Started_WithCancel = false;
                }

            }
            catch (Exception e)
            {
                // Only the message is logged. The method returns normally, so the timer handler
                // still starts the timer again.
                WindowsEvent.Log(e.Message);
            }
            return;
        }


        /******************************************************************************
        * Function Name: ExecuteTransceiverHealthCheck
        * Inputs: sender, arguments.
        * Outputs: .
        * Requirements Implemented: DeviceManager 020
        *****************************************************************************/
        /// <summary>Invokes the Device Health check.</summary>
        /// <param name="sender">Parameter not used but is part of the function signature!</param>
        /// <param name="e">Parameter not used but is part of the function signature!</param>
        private void ExecuteTransceiverHealthCheck(object sender, ElapsedEventArgs e)
        {
            try
            {
                // The timer is stopped while the check runs, so slow health check commands cannot
                // overlap the next tick.
                m_TransceiverHealthCheckTimer.Stop();
                RunHealthCheck();
                m_TransceiverHealthCheckTimer.Start();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.Message);
            }
        }

        public override void ShutDown()
        {
            try
            {
                // The redundancy handler is removed first, so a redundancy change during teardown
                // cannot publish alarms.
                Redundancy.ChangedEvent -= this.RedundancyActivePassiveUI_ChangedEvent;

                // The timers are stopped before the queues are shut down and the buffers nulled
                // below.
                m_AttitudeCollectionTimer.Stop();
                m_NoiseMeasurmentCollectionTimer.Stop();
                m_TransceiverHealthCheckTimer.Stop();

                //	removing the parsers incase a transceive is removed and added or vice versa
                RangingDisseminator.RemoveAllParsers(GetDeviceInstanceUID());

                RangingDisseminator.ClearDownAcoustics();
                m_TransceiverCommandQueue.Shutdown();

                // Keys run from 0 to Count - 1, which matches the keys added in the constructor.
                for (int nI = 0; nI < m_RangeCollector.Count; nI++)
                {
                    m_RangeCollector[nI].Shutdown();
                }
                // After these fields are set to null, GetTransmissionTime returns
                // InstrumentTime.MinValue and SetTransmissionTime does nothing.
                m_TransceiverCommandQueue = null;
                m_RangeCollector.Clear();
                m_RangeCollector = null;

                m_BroadcastCommandBuffer.Clear();
                m_BroadcastCommandBuffer = null;

                // The base shutdown runs last, after this class has stopped its own timers and
                // queues. Any exception is logged, and ShutDown returns normally.
                base.ShutDown();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        #endregion


        /// <summary>Sets the communications interface.</summary>
        /// <param name="iCommsInterface">The ICommunication Interface to set.</param>
        /// <param name="ePortAlloc">The port allocatiojn to assec to</param>
        public override void SetCommunicationsInterface(ICommunicationDevice iCommsInterface, PortAllocation ePortAlloc)
        {
            // A null interface is ignored and the current one is kept. A new interface clears
            // IsInitialised, so the next health check initialises the transceiver through it.
            if (iCommsInterface != null)
            {
                base.SetCommunicationsInterface(iCommsInterface, ePortAlloc);
                IsInitialised = false;
            }
        }

        /// <summary>Gets or sets a value indicating whether to disable navigation commands.</summary>
        /// <value>
        /// 	<c>true</c> if to disable navigation commands; otherwise, <c>false</c>.
        /// </value>
        public bool DisableNavigationCommands
        {
            get;
            set;
        }

        /// <summary>Gets or sets a value indicating whether the SMS message pass through is enabled.</summary>
        /// <value>
        ///   <c>true</c> if [enable SMS message pass through]; otherwise, <c>false</c>.
        /// </value>
        public bool EnableSMSMessagePassThrough
        {
            get;
            set;
        }

        /// <summary>Adds the phase calibration data for a frequency in the form of an array of 8 Doubles.</summary>
        /// <param name="dFrequency">The Frequency of the data in Hz.</param>
        /// <param name="daNewClibrationData">The Calibration data.</param>
        /// <returns>True if the data was added.</returns>
        public bool AddPhaseCalibrationData(double dFrequency, double[] daNewClibrationData)
        {
            // Returns true when the values were accepted for an existing frequency or started a
            // new one. It returns false only when an existing frequency rejected them.
            bool bDataAdded = false;
            double dPhaseSpread = double.MinValue;

            // For a known frequency, the stored entry decides whether to accept the values. A
            // rejection publishes the spread failure and counts towards the reset limit. A
            // frequency seen for the first time is added without touching the failure count.
            if (m_PhaseCalibrationData.ContainsKey(dFrequency))
            {
                // CAL data exists for this frequnecy
                if (!m_PhaseCalibrationData[dFrequency].AddPhaseCalibrationData(daNewClibrationData))
                {
                    // data is bad, error message will have been raised and broadcast, so update the bad CALS count
                    PublishEvent(DeviceEvents.PhaseCalibrationFailedSpread);
                    m_nFailedCALS++;
                }
                else
                {
                    // data was good, zero the bad CAL counter
                    m_nFailedCALS = 0;
                    // data has been added, or replaced existing data
                    bDataAdded = true;
                }

                // With the default limit of 10, nine rejections in a row only raise events. The
                // tenth clears IsInitialised, publishes the count event and restarts the count, so
                // another ten rejections are needed before the next forced reset.
                if (m_nFailedCALS >= m_nMAX_CALIBRATION_FAIL_COUNT)
                {
                    // too amny bad CALS, force a reset
                    IsInitialised = false;
                    PublishEvent(DeviceEvents.PhaseCalibrationFailedCount, m_nMAX_CALIBRATION_FAIL_COUNT.ToString());
                    // zero the bad CAL counter, to force future tries for the x amount until we are reporting problems
                    m_nFailedCALS = 0;
                }
            }
            else
            {
                // data doesnt exist, add it as new to the list
                m_PhaseCalibrationData.Add(dFrequency, new PhaseCalibrationData(dFrequency, daNewClibrationData));

                // a new frequnecy has been added, so data will be updated
                bDataAdded = true;
            }

            // check to see if we need to raise a warning
            if (m_PhaseCalibrationData[dFrequency] != null)
            {
                // The spread is measured on every call, including for rejected values, so an
                // out-of-spread set raises a warning even when it was not stored. A spread above 8
                // publishes the warning with 8 as its parameter.
                dPhaseSpread = m_PhaseCalibrationData[dFrequency].PhaseCalSpread(daNewClibrationData);

                // Check the spread of the CAL data - the "true" data could have been added!
                if(dPhaseSpread > 8)
                {
                    List<string> sParams = new List<string>();
                    sParams.Add(8.ToString());
                    sParams.Add(m_PhaseCalibrationData[dFrequency].Frequency.ToString());
                    sParams.Add(dPhaseSpread.ToString());
                    sParams.Add(m_PhaseCalibrationData[dFrequency].GetPhaseCalibrationData().ToString());

                    PublishEvent(DeviceEvents.PhaseCalibrationWarningSpread, 8.ToString());
                }
            }
            return bDataAdded;
        }

        /*****************************************************************
        * Function Name : SetRangePower
        * Inputs :
        * Outputs : 
        * ***************************************************************/
        public virtual bool SetRangePower(Range_Power RangePower)
        {
			// The base accepts every power level without sending anything to the device.
			return true;
        }

        /// <summary>Called when Device needs to be reset.</summary>
        /// <returns>Current Settings.</returns>
        public DeviceProperties Reset()
        {
            // Clearing m_bFailed here lets RunHealthCheck resume its checks.
            DeviceProperties Tcvr = null;
            m_bInitialStartup = true;
            m_bFailed = false;

            if (m_ICommunicationDevice != null)
            {
                m_bUserCancelled = false;
                // user likes to cancel the reset when they requested it
                m_IgnoreRetryCancel.Reset();
                // ResetTransceiver returns null when it is given a null list, so Reset returns
                // null on both branches.
                Tcvr = ResetTransceiver(null, null);
            }
            else
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No serial port assigned", false, true);
                PublishOperationalStatus(OperationalStatus.NonOperational);
                SetDeviceCapabilityAndStatus(DeviceCapability.Transceiver, CapabilityStatus.Unknown);
            }
            // Cleared on both branches, so the next health check tick on a running device takes
            // the Initialise path.
            IsInitialised = false;
            return Tcvr;
        }

        /// <summary>Initialisation on Reset Done Event.</summary>
        protected TransceiverProperties ResetTransceiver(object sender, IList<EventArgs> eaList)
        {
            TransceiverProperties CurrentTcvrParams = null;

            // Each event argument repeats the same reset and copy, so the copy made for the last
            // argument is returned. A null or empty list returns null without touching
            // m_bInitialised.
            if (eaList != null)
            {
                foreach (EventArgs ea in eaList)
                {
                    try
                    {
                        //Reset the m_bInitialised flag so that the Device Manager can 
                        //re-initialise this Device at its own convenience even if in between polls.
                        m_bInitialised = false;
                        CurrentTcvrParams = TransceiverProperties.Copy(this.GetCurrentSettings());
                        // Only the returned copy is flagged as not initialised.
                        CurrentTcvrParams.Initialised = false;
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e.Message);
                    }
                }
            }

            return CurrentTcvrParams;
        }

        /// <summary>Returns true if this Transceiver can issue PulsePosition commands.</summary>
        /// <returns>True if transceiver supports Pulse Position commands. False otherwise.</returns>
        public virtual bool CanDoPulsePositionCommands()
        {
            //default is to say we can do it.
            return true;
        }

        private void ExecuteNoiseCollection(object sender, ElapsedEventArgs e)
        {
            try
            {

                // The timer is stopped during the work, so a slow noise exchange cannot overlap
                // the next tick. While the stop flag is set, a tick only starts the timer again.
                m_NoiseMeasurmentCollectionTimer.Stop();
                //  if the timer stop aint set, then execute
                if (!m_bNoiseCollectionTimerStop)
                {
                    ExecuteNoiseCommands();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.Message);
            }
            finally
            {
                m_NoiseMeasurmentCollectionTimer.Start();
            }
        }

        private void ExecuteAttitudeCollection(object sender, ElapsedEventArgs e)
        {
            try
            {

                // Same pattern as noise collection, with ExecuteAttitudeCommands gated by
                // m_bAttitudeCollectionTimerStop.
                m_AttitudeCollectionTimer.Stop();
                //  if the timer stop aint set, then execute
                if (!m_bAttitudeCollectionTimerStop)
                {
                    ExecuteAttitudeCommands();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.Message);
            }
            finally
            {
                m_AttitudeCollectionTimer.Start();
            }
        }

        /// <summary>Starts the Noise Measurement Collection</summary>
        public void StartNoiseMeasurementCollection()
        {
            //  Start the Checking for Noise from the Transceiver			
            m_bNoiseCollectionTimerStop = false;
        }

        /// <summary>Stops the Noise Measurement Collection</summary>
        public void StopNoiseMeasurementCollection()
        {
            //  Stop the Checking for Noise from the Transceiver			
            m_bNoiseCollectionTimerStop = true;
        }

        /// <summary>Starts the Transceiver Attitude Collection</summary>
        public void StartAttitudeCollection()
        {
            //  Start the Checking for Attitude Information of the Transceiver
            m_bAttitudeCollectionTimerStop = false;
        }

        /// <summary>Stops the Transceiver Attitude Collection</summary>
        public void StopAttitudeCollection()
        {
            //  Stop the Checking for Attitude Information of the Transceiver
            m_bAttitudeCollectionTimerStop = true;
        }

        /// <summary>Returns the maximum amount of gain allowed foe a specific event</summary>
        /// <param name="nEvent">Event in 5G range</param>
        /// <param name="iChannel">Channel in 5G range</param>
        /// <returns>Maximum gain number for event</returns>
        public virtual int GetMaxGain(int nEvent, IChannel iChannel)
        {
            // Both parameters are ignored and the last entry of the gain list is returned; for
            // example, gains {0, 10, 20} give 20. An empty list throws
            // ArgumentOutOfRangeException.
            return m_ReceiveGainList[m_ReceiveGainList.Count - 1];
        }

        /// <summary>Gets the list of possible Gains for this transceiver.</summary>
        /// <returns>The list of possible Gains available</returns>
        public List<int> GetReceiveGainList()
        {
            // Returns the live list, so a caller that changes it changes the gains this
            // transceiver reports.
            return m_ReceiveGainList;
        }

        /// <summary>Applies the properties as of now from the UI</summary>
        /// <returns>True if successful</returns>
        public override bool Apply()
        {
			bool bSuccess = false;
            // m_bFailed is cleared before the properties are applied, so a device marked failed is
            // health checked again whatever the outcome.
            m_bFailed = false;

			bSuccess = ApplyProperties();
            // Cleanup runs before the broadcast, so listeners receive the property copy after the
            // sequence has been reported complete and the capability marked stale.
            ApplyCleanUpActions(bSuccess);
			BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));

			return bSuccess;
        }

        /// <summary>Performs Cleanup operations after final application of properties.</summary>
        /// <param name="bSuccess">
        /// Whether or not the application of properties was deemed to be a success.
        /// True if all transceiver properties were successfully applied. 
        /// False otherwise.
        /// </param>
        public override void ApplyCleanUpActions(bool bSuccess)
        {
            try
            {
                // Completed is published whether or not bSuccess is true; bSuccess only reaches
                // the base cleanup.
                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false,true);
                SetDeviceCapabilityAndStatus(DeviceCapability.Transceiver, CapabilityStatus.Bad);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.ToString());
            }
            
            
			// The base cleanup runs even when the publishing above threw, because that exception
			// is caught and logged.
			base.ApplyCleanUpActions(bSuccess);
        }

        protected void ConfigureImpliedResponderMode()
        {
            // Implied responder mode removes the LBL range observables, and the other mode adds
            // them. Both branches then flag the same two property modifications.
            if (GetCurrentSettings().ImpliedResponderMode) // if this is set, then don't use the range observables
            {
                RemoveDeviceObservables(typeof(ILBLRangeObs));   //  Remove it in case it was added antoher way
                GetCurrentSettings().ArePropertiesModified(
                    TransceiverPropertyModified.ImpliedResponder,
                    DevicePropertyModified.Observables
                );
            }
            else
            {
                AddDeviceObservables(typeof(ILBLRangeObs));            //  Add back in, or add first time
                GetCurrentSettings().ArePropertiesModified(
                    TransceiverPropertyModified.ImpliedResponder,
                    DevicePropertyModified.Observables
                );
            }
        }

        /******************************************************************************
        * Function Name: GetTransmissionTime
        * Inputs: Event ID of the event of the observation to get the transmit time for.
        * Outputs: The InstrumentTime for the event ID provided.
        * Requirements Implemented: ILBL 168
        *****************************************************************************/
        /// <summary>Returns an Instrument Time for a specific event id.</summary>
        /// <param name="nEventID">Event ID to fetch the transmit time for</param>
        /// <returns>Instrument time for event with id of EventID.</returns>
        public InstrumentTime GetTransmissionTime(int nEventID)
        {
            // Returns InstrumentTime.MinValue when the buffer is gone or no time has been stored
            // for the event. A missing event also publishes the screened instrument time event.
            // RecoverRanges uses the returned time as the base of its wait.
            InstrumentTime TxTime = InstrumentTime.MinValue;

            //Issues can be thrown up here if the buffer is not initialised correctly
            if (m_BroadcastCommandBuffer != null)
            {
                bool bFound;
                lock (m_BroadcastCommandBuffer)
                {
                    bFound = m_BroadcastCommandBuffer.TryGetValue(nEventID, out TxTime);
                }
                if (!bFound)
                {
                    TxTime = InstrumentTime.MinValue;
                    PublishEvent(DeviceEvents.ImpliedResponderScreenedInstrumentTime);

                }
            }

            return TxTime;
        }

        /// <summary>Sets the transmission time.</summary>
        /// <param name="nEventID">Event ID to set the transmit time for.</param>
        /// <param name="TransmissionTime">4-byte transmission time.</param>
        public void SetTransmissionTime(int nEventID, InstrumentTime TransmissionTime)
        {
            //Issues can be thrown up here if the buffer is not initialised correctly
            if (m_BroadcastCommandBuffer != null)
            {
                // The dictionary is locked for every write. A MinValue time is dropped, so an
                // earlier real time for that event survives it. Each event ID keeps only its
                // latest time.
                lock (m_BroadcastCommandBuffer)
                {
                    //Make sure we do not set InstrumentTimes that are the min value. i.e. Don't set them with Garbage!
                    if (TransmissionTime != InstrumentTime.MinValue)
                    {
                        if (m_BroadcastCommandBuffer.ContainsKey(nEventID))
                        {
                            //	Update the TX Time value or the number of times it has been used	
                            m_BroadcastCommandBuffer[nEventID] = TransmissionTime;
                        }
                        else
                        {
                            //	Add a new record to the list
                            m_BroadcastCommandBuffer.Add(nEventID, TransmissionTime);
                        }
                    }
                }
            }
        }

        /*****************************************************************
        * Function Name : DateRateMonitor
        * 
        * Inputs : Device Object
        * Outputs : Void
        * Requirements Implemented: DeviceException
        * ***************************************************************/
        /// <summary>Monitors the status of data from this Transceiver.</summary>
        /// <param name="o">Reference to the invoking object. Not used, but initialised to avoid "Unnassigned Variable Warning". But required as part of the delegate signature.</param>
        protected override void DateRateMonitor(object o)
        {
            // The flag allows one monitor per device; a second call logs and returns at once.
            if (m_bDataRateMonitorRunning)
            {
                string sDevice = GetComputedDeviceDisplayName();
                WindowsEvent.Log("Tried to start additional DataRateMonitor Thread for " + sDevice);
                return;
            }

            m_bDataRateMonitorRunning = true;

            try
            {
                while (m_bDeviceRunning)
                {
                    // Wakes on each data-received signal, or every 5000 ms otherwise. The second
                    // argument exits the synchronisation context before the wait.
                    if (!m_DataReceivedEvent.WaitOne(
                            5000,	   //	5 Second Time out
                            true)	                                                   //	You must exit the context for the lock before ee time out is finished				
                        )
                    {
                        // While the transceiver is locked, the receiving state set by the comms
                        // device is kept. Otherwise the device counts as receiving only if the
                        // last update is within the minimum update interval plus 1000 ms. With a
                        // 16000 ms interval, 16500 ms of silence still counts as receiving, but
                        // 17500 ms does not.
                        if (!IsTransceiverLocked())// If we're locked lets trust the attached COMMS device to tell us the truth & 
                        {                          // dont mess ourselves up, but if we arent - then we better know if reception compromised
                            //	Work out if we are receiving data, if the last recieved data was longer than the required update rate plus 1 second.
                            if ((PCInstrumentTime.Now - m_LastUpdateTime).TotalMilliseconds > m_MinimumUpdateRateInterval + 1000)
                            {
                                ReceivingData = false;
                            }
                            else
                            {
                                ReceivingData = true;
                            }
                        }
                    }
                    else
                    {
                        //Data has been received
                        ReceivingData = true;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            finally
            {
                // Cleared in the finally block, so the monitor can be started again after the loop
                // ends or throws.
                m_bDataRateMonitorRunning = false;
            }
        }

        /// <summary>Publishes an alarm, only when transmitting is allowed or the alarm is resolved.</summary>
        public override void PublishAlarm(DeviceAlarms eAlarmUID, DeviceAlarmState eState)
        {
            // A passive system never raises or escalates alarms, but Resolved always passes
            // through, so alarms raised while active can still clear.
            if (TransmitAllowed() || eState == DeviceAlarmState.Resolved)
            {
                base.PublishAlarm(eAlarmUID, eState);
            }
        }

        public override void PublishAlarm(DeviceAlarms eAlarmUID, DeviceAlarmState eState, List<string> sParams)
        {
            // Same gate as the two-argument overload; the parameters are passed on unchanged.
            if (TransmitAllowed() || eState == DeviceAlarmState.Resolved)
            {
                base.PublishAlarm(eAlarmUID, eState, sParams);
            }
        }

        /*****************************************************************
        * Function Name : DecodeReceiveStream
        * Inputs : 
        * Outputs : 
        * ***************************************************************/
        /// <summary>Given incoming receive data, return a lowest to highest instrument timed ordered list of acoustic or serial data.</summary>
        /// <param name="receivedData">Raw data from the device to decode.</param>
        /// <param name="bDecodedOk">Decode sanity check. Return True if the telegram was decoded here good.</param>
        /// <param name="ePortAllocation">The path we received the data on</param>
        /// <returns>Lowest to highest instrument time ordered records of acoustic or serial data.</returns>
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            // The base recognises nothing: it reports failure and returns an empty list, so no
            // data is decoded unless a derived class overrides this.
            bDecodedOk = false;
            return new SortedList<InstrumentTime, string>();
        }

        #region ITransceiver Members

        /// <summary>Gets the Transceiver Initialised Event</summary>
        /// <value>The transceiver initialised.</value>
        public AutoResetEvent TransceiverInitialisedEvent
        {
            get
            {
                return m_TcvrReadyEvent;
            }
        }

        /// <summary>Returns the Applied Current Settings</summary>
        /// <returns><see cref="TransceiverProperties"/> object containing device properties object.</returns>
        public TransceiverProperties GetCurrentSettings()
        {
            // The as cast gives null if the current properties are not TransceiverProperties.
            // Callers in this class call members on the result directly.
            return m_CurrentDeviceProperties as TransceiverProperties;
        }

        /// <summary>Gets the Required Settings</summary>
        /// <returns>Requierd Device Settings. <see cref="TransceiverProperties"/>.</returns>
        public TransceiverProperties GetDesiredSettings()
        {
            return m_DesiredDeviceProperties as TransceiverProperties;
        }

        /// <summary>Clears the current transaction.</summary>
        /// <seealso cref="ClearCurrentComms"/>
        public void ClearCurrentTransaction()
        {
            // Setting the manual reset event wakes every thread waiting on it and leaves it
            // signalled until ClearCurrentComms resets it.
            m_nRetries = -1;
            m_ValidReplyEvent.Set();
        }

        /// <summary>Helps clear the current transaction</summary>
        /// <seealso cref="ClearCurrentTransaction"/>
        protected void ClearCurrentComms()
        {
            // Resetting the event makes later waits block until ClearCurrentTransaction sets it
            // again.
            m_DataBuffer = null;
            m_ValidReplyEvent.Reset();
            ClearRXDataPacket();
        }
        #endregion

        /// <summary>Sets up the Comms Log to Disk.</summary>
        protected override void SetupCommsLogToDisk()
        {
            ApplicationSerializer appSerializer = ApplicationSerializer.Open(false);

            //  Check System Setting to determine if we want to Log to Disk			    
            bool bEnableDataLogging = false;
            bool.TryParse(appSerializer.GetSettingsData("DeviceManager", "DataLoggingEnabled"), out bEnableDataLogging);
            // Missing or unparsable setting text leaves the flag false, so logging stays off.
            // m_bLogToDiskOverride also blocks logging.
            if (bEnableDataLogging && !m_bLogToDiskOverride)
            {
                long lLogMonitorInterval = 0;
                int nLogMonitorIntervalInSeconds = 0;
                int nLogMonitorHouseKeeping = 0;
                int nNumOfflineLogs = 0;
                long.TryParse(appSerializer.GetSettingsData("EventLogs", "EvLogMonitor:Period"), out lLogMonitorInterval);
                // The period setting is in ticks of 100 ns, so dividing by 10,000,000 gives whole
                // seconds. For example, 3,000,000,000 ticks is 300 s. Fractions are truncated, and
                // an unparsable value gives 0.
                nLogMonitorIntervalInSeconds = (int)(lLogMonitorInterval / 10000000L); //Takes the ticks into seconds.
                int.TryParse(appSerializer.GetSettingsData("EventLogs", "EvHouseKeeping:Number"), out nLogMonitorHouseKeeping);
                int.TryParse(appSerializer.GetSettingsData("EventLogs", "EvHouseKeeping:NumberOffline_A"), out nNumOfflineLogs);
                // The housekeeping figure passed to the logger is the configured number plus the
                // offline count; for example, 10 and 5 give 15.
                nLogMonitorHouseKeeping = nLogMonitorHouseKeeping + nNumOfflineLogs;

                string sJobFolder = appSerializer.GetSettingsData("Paths", "JobFolder");
                if (!String.IsNullOrEmpty(sJobFolder))
                {
                    string sPublicFolder = FolderHelper.GetPublicFolderPath();
                    if (!String.IsNullOrEmpty(sPublicFolder))
                    {
                        // The path is built by plain concatenation. For example, a public folder
                        // ending in a separator, job folder Jobs and job J1 give that folder
                        // followed by Jobs\J1\CommsLogs\.
                        var sFilePath = sPublicFolder + sJobFolder + @"\" + JobInfo.JobName + @"\CommsLogs\";
                        var sFriendlyName = (GetComputedDeviceDisplayName().Replace(' ', '_'));
                        var sType = (GetType().ToString());
                        // Spaces in the display name become underscores, and the full type name
                        // follows. For example, "Main Tcvr" of type Ns.Tcvr6 gives
                        // Main_Tcvr_Ns.Tcvr6_Log.txt.
                        var sFileName = string.Format("{0}_{1}_Log.txt", sFriendlyName, sType);

                        // The logger is only initialised when one already exists; none is created
                        // here.
                        if (!String.IsNullOrEmpty(sJobFolder) && null != m_DeviceCommsLogger)
                        {
                            m_DeviceCommsLogger.Initialise(sFilePath, sFileName, LoggingMethod.File, LoggingType.Time, nLogMonitorIntervalInSeconds, nLogMonitorHouseKeeping, false, TimeProvider);
                        }
                        else
                        {
                            m_DeviceCommsLogger = null;
                        }
                    }
                }
            }
        }
        #region IISISTransceiver Members
        /// <summary>Simply returns if we are in exclusive mode for this device.</summary>
        /// <returns>True if in exclusive mode, false if not.</returns>
        protected bool InExclusiveMode()
        {
            //  Simply return immediately saying we are not in an exclusive mode
            //  anyway for these transceivers here.
            return false;
        }


        /// <summary>
        /// Execute sets this false when it skips an event because transmitting is not allowed or
        /// navigation commands are disabled.
        /// </summary>
        protected bool ManualCommandSent
        {
            get { return m_bManualCommandSent; }
            set { m_bManualCommandSent = value; }
        }

        #endregion

        #region ITransceiver Members

        /*****************************************************************
        * Function Name : AddTransmitPulse()
        * Inputs : nEventID, nThreadID, List<ITransmitPulse>
        * Outputs : bool
        * Change History :  added pulse to the collection , observation and replies then executes the code
        * ***************************************************************/
        /// <summary>Abstracts Acoustic emit commands</summary>
        /// <param name="nEventID">Gets the fully qualified event name</param>
        /// <param name="nThreadID">The thread ID.</param>
        /// <param name="TransmitPulses">A list of pulses configured for transmit.</param>
        /// <returns>True if the Tx was done OK, false otherwise.</returns>
        public bool AddTransmitPulse(int nEventID, int nThreadID, List<ITransmitPulse> TransmitPulses)
        {
            bool bReturn = false;
            // Allow the delegate invocation to do the 
            // removal of the master parser as the slave tx devices remain attached !
            if (nEventID >= SmsEventIdOffset.Offset)
            {
                // Event IDs at or above SmsEventIdOffset.Offset are buffered as transmit
                // configuration and reported as done. This happens before the navigation check, so
                // they pass even while navigation commands are disabled.
                RangingDisseminator.AddTransmitConfigurationToBuffer(new TransmitterAcousticInfo(GetTransceiverUID(), nEventID, TransmitPulses, true));

                //It is not appropriate to add an IT_Command to a TransceiverCommandHandler Command Queue, 
                //if it is a serial duty. The pinger and responder parser duties will handle these correctly.
                return true;
            }

            // Don't add a transmit command if we are disabled navigation, Command Sequences must be stopped.
            if (DisableNavigationCommands)
            {
                return false;
            }

            Command command = null;

            if (GetCurrentSettings().Is6GTransceiver)
            {
                // The pulse list is passed by reference, so the wake-up tone step may replace the
                // list that the rest of the method uses.
                RangingDisseminator.ApplyWakeupTonesIfNeeeded(this, ref TransmitPulses);

                // A 6G transceiver without DataStreaming gets no command. Nothing is executed, and
                // false is returned without clearing IsInitialised.
                if (GetCurrentSettings().Functionality.Contains(Functionality.DataStreaming) == true)
                {
                    command = new TypeIVCommandSet.IT_Command(this, nEventID, TransmitPulses);
                }

            }
            else
            {
                command = new IT_Command(this, nEventID, TransmitPulses);
            }

            // We are doing Transmits in this version
            if (IsInitialised && !InExclusiveMode() && command != null)
            {
                // InExclusiveMode always returns false, so only IsInitialised gates the call. A
                // failed execute clears IsInitialised, so the next health check re-initialises the
                // transceiver.
                if (ExecuteCommands(command, false))
                {
                    bReturn = true;
                }
                else
                {
                    IsInitialised = false;
                }
            }

            return bReturn;
        }

        /*****************************************************************
        * Function Name : AddReceivePulse()
        * Inputs : nEventid, List<IReceivePulse>
        * Outputs : bool - true if setting the receive pulse is successful, false otherwise
        * ***************************************************************/
        /// <summary>Adds the receive pulse.</summary>
        /// <param name="nEventID">The n event ID.</param>
        /// <param name="receivePulses">The receive pulses.</param>
        public bool AddReceivePulse(int nEventID, int nThreadID, List<IReceivePulse> receivePulses)
        {
            // Unlike AddTransmitPulse, there is no event ID exemption: with navigation disabled,
            // every receive pulse is refused.
            if (DisableNavigationCommands)
            {
                return false;
            }

            bool bReturn = false;

            Command command = null;

            if (GetCurrentSettings().Is6GTransceiver)
            {
                // For 6G, the beacons used in this cycle are recorded before the command is built,
                // and a command exists only with DataStreaming.
                RangingDisseminator.SetBeaconsUsedInCycle(receivePulses);

                if (GetCurrentSettings().Functionality.Contains(Functionality.DataStreaming) == true)
                {
                    command = new TypeIVCommandSet.IR_Command(this, nEventID, receivePulses);
                }
            }
            else
            {
                // For 5G, the attenuation check only publishes a warning; the pulses are still
                // sent unchanged.
                Check5GAttenuationValues(receivePulses);
                command = new IR_Command(this, nEventID, receivePulses);
            }

            if (IsInitialised && !InExclusiveMode() && command != null)
            {
                // Same outcome rule as for transmit: success returns true and failure clears
                // IsInitialised. When not initialised, nothing is sent and false is returned.
                if (ExecuteCommands(command, false))
                {
                    bReturn = true;
                }
                else
                {
                    IsInitialised = false;
                }
            }

            return bReturn;
        }


        /*****************************************************************
        * Function Name :  Execute
        * Inputs : ExecuteTime, nDeviceID, nEventID, nExecutingThread, bIsTransmitter, ITimeConverter
        * Outputs : the execute time
        * Requirements Implemented: Transceivers will be added their event detectsion command and excutes that.
        * ***************************************************************/
        /// <summary>Helper function to execute the txrx'ing events on a transceiver.</summary>
        /// <param name="ExecuteTime">Time the event should be executed.</param>
        /// <param name="nDeviceID">TransceiverInstance UID.</param>
        /// <param name="nEventID">fully qualified event name.</param>
        /// <param name="nExecutingThread">The executing thread.</param>
        /// <param name="bIsTransmitter">Is this transceiver the transmitter for this acoustic event.</param>
        /// <param name="itp">Transceivers time provider. This is used to store what time the command was sent on the air. This is so that we can report our transmit time in Report().</param>
        public PCInstrumentTime Execute(
            PCInstrumentTime ExecuteTime,
            int nDeviceID,
            int nEventID,
            int nExecutingThread,
            bool bIsTransmitter,
            ITimeConverter itp)
        {
            //if we are not the active master we cannot control transceivers here
            //stepping to the next event will still step through the cycle
            if (!TransmitAllowed() || (DisableNavigationCommands))
            {
                // Returning the unchanged time lets the caller keep stepping through the cycle
                // even though nothing is sent.
                ManualCommandSent = false;
                return ExecuteTime;
            }

            if (GetCurrentSettings().CanDoImpliedResponder)
            {
                var slaveLatency = GetCurrentSettings().ImpliedResponderLatency;

                // The latency is taken off so the command goes out early by that amount. For
                // example, an execute time 1000 ms ahead with 200 ms latency becomes 800 ms ahead.
                ExecuteTime = ExecuteTime.Subtract(TimeSpan.FromMilliseconds(slaveLatency));
            }
             
            // If the execute is less than the minimum, then fail.
            if ((ExecuteTime - PCInstrumentTime.Now).TotalMilliseconds < MINIMUM_PREEMPTION_DELAY)
            {
                // An adjusted time less than 50 ms ahead, including any time in the past, removes
                // the event's transmit and receive configurations and publishes both times.
                // PCInstrumentTime.MinValue then tells the caller nothing was scheduled. For
                // example, 800 ms ahead passes, while 30 ms ahead fails.
                RangingDisseminator.RemoveTXConfigurationForEvent(nEventID, nExecutingThread);
                RangingDisseminator.RemoveRXConfigurationForEvent(nEventID, nExecutingThread);

                PublishEvent(DeviceEvents.ExecutionTimeTooCloseOrInThePast, new List<string>() { PCInstrumentTime.Now.ToString(), ExecuteTime.ToString() });

                return PCInstrumentTime.MinValue;
            }

            if ((!InExclusiveMode() && IsInitialised))
            {
                if (GetCurrentSettings().Is6GTransceiver)
                {
                    // Thread IDs wrap modulo 255 for 6G commands; for example, 300 becomes 45 and
                    // 255 becomes 0.
                    nExecutingThread = nExecutingThread % 255;
                    m_TransceiverCommandQueue.QueueItem(new TypeIVCommandSet.BR_Command(this, nEventID, nExecutingThread, bIsTransmitter, ExecuteTime, itp));
                }
                else
                {
                    // A 5G event queues the BRI and BR commands wrapped in one combined command,
                    // so they pass through the queue as a single item.
                    m_TransceiverCommandQueue.QueueItem(
                    new BRIBRG_Command(
                    new BRI_Command(this, nDeviceID, nEventID, nExecutingThread, bIsTransmitter),
                    new BR_Command(this, nEventID, nExecutingThread, bIsTransmitter, ExecuteTime, itp))
                    );
                }
            }
            // The returned time includes any implied responder latency adjustment. When not
            // initialised, nothing is queued, but the time is still returned.
            return ExecuteTime;
        }

        /*****************************************************************
        * Function Name : RequestRangeRecovery()
        * Inputs : nEventID, nCycleID
        * Outputs : bool
        * Requirements Implemented: 5G045
        * ***************************************************************/
        /// <summary>Queues the range recovery for an event on a transceiver.</summary>
        /// <param name="nEventID">Fully qualified event name.</param>
        /// <param name="nCycleID">Fully qualified cycle name.</param>
        /// <returns>False always</returns>
        public bool RequestRangeRecovery(int nEventID, int nCycleID)
        {
            // Returns false on every path, including after a command is queued.
            bool bRetVal = false;

            // Don't add a range recovery command if we are disabled navigation, Command Sequences must be stopped.
            if (DisableNavigationCommands)
            {
                return false;
            }

            if (GetCurrentSettings().ImpliedResponderMode == false) // only place this command, if we are not in ILBL mode (Master calls this and slave returns implied response)
            {
                if (GetCurrentSettings().Is6GTransceiver)
                {
                    // Handled later by TransceiverCommandHandler on the queue's thread, which
                    // sends any IRangeReply to the collector for its event ID. In implied
                    // responder mode nothing is queued.
                    m_TransceiverCommandQueue.QueueItem(new TypeIVCommandSet.RR_Command(this, nEventID, nCycleID));
                }
                else
                {
                    m_TransceiverCommandQueue.QueueItem(new RR_Command(this, nEventID, nCycleID, TimeProvider));
                }
            }
            return bRetVal;
        }

        /*****************************************************************
        * Function Name : Check5GAttenuationValues
        * Inputs : List<IReceivePulse>
        * Outputs : nothing
        * Requirements Implemented: 5G045
        * Change History : 5G firmware can run faster if it doens't attenuate while its waiting to receive a reply. Sooner we know about this the better for all concerned (hence the warning).
        * ***************************************************************/
        /// <summary>Checks 5G Attenuation values for those exceeding allowed limits - only applies to 5G transceivers.</summary>
        /// <param name="ReceivePulses">List of Telegrams to check.</param>
        private void Check5GAttenuationValues(List<IReceivePulse> ReceivePulses)
        {
            bool bExceedsLimit = false;
            int nExceededValue = 0;

            // Only the first pulse with a gain above 50 is recorded, and the scan stops there.
            // Null entries are skipped, and a null list throws.
            foreach (IReceivePulse iReceivePulse in ReceivePulses)
            {
                if (iReceivePulse != null)
                {
                    if (iReceivePulse.Gain > 50)
                    {
                        nExceededValue = iReceivePulse.Gain;
                        bExceedsLimit = true;
                        break;
                    }
                }
            }

            if (bExceedsLimit)
            {
                // The warning is published once. It can fire again only after some call finds no
                // gain over the limit, which clears the static flag for every transceiver.
                if (!m_bSentAttenuationWarning)
                {
                    PublishEvent(DeviceEvents.AttenuationExceedsFirmwareLimit, new List<string>() { nExceededValue.ToString(), 50.ToString() });
                    m_bSentAttenuationWarning = true;
                }
            }
            else
            {
                m_bSentAttenuationWarning = false;
            }


        }



        /// <summary>Must implement this to arrive at the correct behaviour.</summary>
        /// <param name="command">Command to be processed by the transceiver. Range must be linked list of varying command types flattened but OR'ing commands other than internal ranging can execute too.</param>
        /// <returns>True if command was executed successfully, False otherwise.</returns>
        protected bool TransceiverCommandHandler(Command command)
        {
            bool bCommandResult = true;
            // When not initialised, the command is dropped but true is still returned.
            if (IsInitialised)
            {
                try
                {
                    //	By virtue of the fact that we are executing, we are not in exclusive mode so we should
                    // process the requested command.
                    IRangeReply ackRange = command as IRangeReply;

                    if (ackRange != null)
                    {
                        // Range replies go to the collector for their event ID, so the wait in
                        // RecoverRanges does not block this queue. An ID with no collector,
                        // outside 0 to 7, throws; the exception is logged and false is returned.
                        m_RangeCollector[ackRange.EventID].QueueItem(ackRange);
                    }
                    else if (!DisableNavigationCommands)
                    {
                        // Other commands run only while navigation is enabled. Their result is not
                        // passed back, so this handler returns true whatever ExecuteCommands
                        // reports.
                        ExecuteCommands(command, false);
                    }
                }
                catch (Exception e)
                {
                    bCommandResult = false;
                    WindowsEvent.Log(e);
                }
            }
            return bCommandResult;
        }

        /*****************************************************************
        * Function Name : RecoverRanges
        * Inputs : IRangeReply to Carry RecoverRangeCommands 
        * Outputs : boolean command result (Fail or Pass) 
        * Requirements Implemented: Transceiver 005
        * ***************************************************************/
        /// <summary>Range recovery system call back</summary>
        /// <remarks>Waits until the receive window for the event has passed, then executes the range reply command.</remarks>
        /// <param name="rangeReply">IRangeReply - expects range Recover Comd as a call back</param>
        /// <returns>Returns TCVR command excution status</returns>
        private bool RecoverRanges(IRangeReply rangeReply)
        {
            bool bCommandResult = true;
            try
            {
                // Skipped when not initialised, in which case true is returned.
                if (IsInitialised)
                {
                    // this slows the function down a bit so we will wait until we get a valid opportunity to extract the ranges so that we do not 
                    //  try extracting the ranges and the cycle is not finished since we are all done.

                    AutoResetEvent sendIRGRequestEvent = new AutoResetEvent(false);

                    // The wait is based on the event's stored transmission time, converted to PC
                    // time below.
                    InstrumentTime WaitTime = GetTransmissionTime(rangeReply.EventID); //Get IRG DateTime

                    PCInstrumentTime WaitPcTime = TimeProvider.ConvertToPCInstrumentTime(WaitTime); ;
                    PCInstrumentTime now = PCInstrumentTime.Now;
                    TimeSpan delta = WaitPcTime - now;

                    // The remaining wait is the time until transmission plus the maximum receive
                    // window. For example, a transmission 200 ms ago with a 1500 ms window gives
                    // 1300 ms.
                    double slaveTimeSpan = delta.TotalMilliseconds
                        + RangingDisseminator.GetMaximumReceiveWindowForAcousticCycle(rangeReply.EventID, rangeReply.CycleID, GetDeviceInstanceUID());
                    
                    WaitTime = WaitTime.AddMilliseconds(slaveTimeSpan);

                    if (slaveTimeSpan > 0)
                    {
                        // A 130 ms margin is added and the total rounded up, so 1300 ms waits 1430
                        // ms. If the window has already passed (zero or negative), the ranges are
                        // read at once.
                        double dWaitOffset = 130; // 100 + 30ms so that data is added to the collection before the IRGs are read out (useful for post analysis to ensure data is the same)

                        int nWaitFor = (int)Math.Ceiling(slaveTimeSpan + dWaitOffset);

                        // The event is created here and never set, so WaitOne always runs for the
                        // full time, acting as a sleep on this collector's thread.
                        sendIRGRequestEvent.WaitOne(nWaitFor);
                    }
                    sendIRGRequestEvent.Dispose();
                    //  Given we were executing, we are not in exclusive mode, so 
                    //  then call extract ranges.
                    if (!ExecuteCommands(new List<Command>() { rangeReply as Command }, false))
                    {
                        // A failure reports false to the collector but, unlike transmit and
                        // receive failures, leaves IsInitialised unchanged.
                        bCommandResult = false;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception is logged and true is returned.
                WindowsEvent.Log(e);
            }
            return bCommandResult;
        }


        #endregion

        /*****************************************************************
        * Function Name : SetLBLWaitTimeout
        * Inputs : bool
        * Outputs : bool - true if setting the LBL wait timeout was successful, else false.
        * Requirements Implemented: 5G045
        * ***************************************************************/
        /// <summary>Sets the LBL Transceiver wait timeout.</summary>
        /// <param name="bForce">Should the set occur regardless of whether or not it is already set?</param>
        /// <returns>True if succcessfull. False otherwise.</returns>
        protected virtual bool SetLBLWaitTimeout(bool bForce = false)
        {
            // The base does nothing and reports failure.
            return false;
        }

        #region IPMasterSlave Members
        public void SubscribeTo_MasterAcoustics(MasterAcoustics MasterAcousticsHandler)
        {
            // Delegate combination builds the multicast list; subscribing the same handler twice
            // makes it run twice per broadcast.
            m_MasterAcousticsDelegate += MasterAcousticsHandler;
        }

        public void UnSubscribeTo_MasterAcoustics(MasterAcoustics MasterAcousticsHandler)
        {
            m_MasterAcousticsDelegate -= MasterAcousticsHandler;
        }

        public void BroadcastMasterAcoustics(EventArgs e)
        {
            try
            {
                // We have just broadcast that we have started a master (not exclusive) acquisition event
                // so we need to remove any slave parsers. Currently they will exist as we received the details for it in the epic.
                PublishEvent(DeviceEvents.RemovingAllByTypeParsers, e.ToString());
                // Copied to a local first, so an unsubscribe on another thread cannot null the
                // field between the null check and the call.
                MasterAcoustics m_Delegate = m_MasterAcousticsDelegate;

                if (m_Delegate != null)
                {
                    // Handlers run in order on the caller's thread. If one throws, the rest are
                    // skipped, and the exception is only logged.
                    m_Delegate(this, e);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.Message);
            }
        }

        public virtual void SetSlaveReceiveDataEvent(SuperDelegate dataRXDelegate)
        {
            // The write lock is taken with a timeout through a disposable scope and released when
            // the using block ends.
            using (m_RemoteTcvrCommsPresentDelegateLock.EnterWrite(33000))
            {
                m_RemoteTcvrCommsPresentDelegate = dataRXDelegate;
            }
        }
        #endregion

        /// <summary>Sets the collection of available beacons within the system as viewable by this device (Transceiver/Beacons all view the same).</summary>
        /// <param name="iAvailableBeacons">Collection of available beacons</param>
        public void SetAvailableBeacons(List<IBeacon> iAvailableBeacons)
        {
            // The list is passed straight to the ranging disseminator; nothing is stored in
            // m_AvailableBeacons.
            RangingDisseminator.UpdateAvailableBeacons(iAvailableBeacons);
        }

        /// <summary>Transceivers return null for the type4 interface</summary>
        /// <returns>null always</returns>
        public virtual IType4Device GetType4DeviceInterface()
        {
            return null;
        }

        /// <summary>Gets the modem interface.</summary>
        /// <returns></returns>
        public virtual IModem GetModemInterface()
        {
            // Null unless the runtime type also implements IModem; GetSimpleTransceiver works the
            // same way for ISimpleTransceiver.
            return this as IModem;
        }

        /// <summary>Gets the simple transceiver.</summary>
        /// <returns></returns>
        public virtual ISimpleTransceiver GetSimpleTransceiver()
        {
            return this as ISimpleTransceiver;
        }

        /// <summary>Sets the environmental data.</summary>
        /// <param name="dAverageSoundSpeed">The average sound speed.</param>
        /// <param name="dSurfaceSoundSpeed">The surface sound speed.</param>
        /// <param name="nMaximumRange">The maximum range.</param>
        public void SetEnvironmentalData(double dAverageSoundSpeed, double dSurfaceSoundSpeed, uint nMaximumRange)
        {
            // Written into the current settings, not the desired settings.
            GetCurrentSettings().AverageSoundSpeed = dAverageSoundSpeed;
            GetCurrentSettings().SurfaceSoundSpeed = dSurfaceSoundSpeed;
            GetCurrentSettings().MaximumRange = nMaximumRange;
        }
        #region IDisposable Support
        /// <summary>
        /// Releases nothing; the timers and queues are stopped only by ShutDown.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion


        public virtual void PingBeacon(int nAddress, DeviceUID beaconUID, int nWaitTime)
        {
        }

        /// <summary>Allows us to interect with initialising the transceiver</summary>
        public override void Fail()
        {
            // The device stays failed until Reset or Apply clears m_bFailed, and meanwhile
            // RunHealthCheck skips its checks.
            m_bFailed = true;
            PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Initialisation cancelled by user.", false, true);
        }

        /// <summary>Sets up streaming of FFT data for display</summary>
        /// <param name="bStreaming">true to start streaming, false to stop</param>
        /// <param name="bSendGainInFFT">true to send gain value at start of FFT data stream, false otherwise [optional] default false</param>
        /// <returns>True if the commands were successfully sent. False otherwise</returns>
        public virtual bool SetupFFTStream(bool bStreaming, bool bSendGainInFFT, int nGain = int.MinValue)
        {
            // The base reports that FFT streaming could not be set up.
            return false;
        }

        public virtual bool SetupPingerTracking(PingerTrackingInfo pti)
        {
            // The base reports that pinger tracking could not be set up.
            return false;
        }

        public Action<PitchRollHeading> SetGyroUsblOffsetCallback { get; set; }

        public virtual void UpdatePositionOfXsens(Ixmebex.Observations.GPSLatLongObs position)
        {
        }

        public virtual DeviceUID GetINSAidingDeviceUID()
        {
            // Null when no device of type INSDeviceUID is registered as an aiding device.
            DeviceUID gyroUid = null;
            IDevice insDevice = GetAidingDevice(typeof(INSDeviceUID));
            if (insDevice != null)
            {
                gyroUid = insDevice.UID;
            }

            return gyroUid;
        }

        public virtual void Import() { }

        public virtual void ImportFromFile(string sFileName) { }

        public virtual void Export() { }

        /// <summary>
        /// Connection state and data import subscriptions are no-ops in this base; the handlers
        /// passed in are never stored or called.
        /// </summary>
        public virtual void SubScribeTo_ConnectionState(BaseSuperDelegate DeviceAlarmHandler, long nMaxNotifyRate) { }

        public virtual void UnSubscribeTo_ConnectionState(BaseSuperDelegate DeviceAlarmHandler) { }

        public virtual void SubscribeTo_DataImport(BaseSuperDelegate DeviceAlarmHandler, long nMaxNotifyRate) { }


        public virtual void UnSubscribeTo_DataImport(BaseSuperDelegate DeviceAlarmHandler) { }


        /// <summary>
        /// SMS and MDFT reply subscriptions likewise do nothing here; the rate argument is ignored.
        /// </summary>
        public virtual void SubscribeTo_SMSReplies(BaseSuperDelegate smsCommandReplyhandler, long nRate)
        { }

        public virtual void UnSubscribeTo_SMSReplies(BaseSuperDelegate smsCommandReplyhandler)
        { }

        public virtual void SubscribeTo_MDFTReplies(BaseSuperDelegate smsCommandReplyhandler, long nRate)
        { }

        public virtual void UnSubscribeTo_MDFTReplies(BaseSuperDelegate smsCommandReplyhandler)
        { }
    }
}
