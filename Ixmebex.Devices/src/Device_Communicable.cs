/*
 * Provides the shared communications layer for connected instruments. Commands run one after
 * another under exclusive mode, and when one fails the caller blocks on a retry, ignore or cancel
 * decision that Retry, Ignore and Fail record on a shared object. Outgoing bytes go to the primary
 * interface and are copied to the disk logger and to a push buffer for subscribers. Incoming bytes
 * from the primary and secondary interfaces pass through an overridable decoder, and derived
 * devices split raw bytes into messages with two terminator-based helpers that share one locked
 * rolling buffer. A timer and a background monitor thread read the timing that UpdateTelegramRate
 * records and use it to set the data-receiving alarm and the update-rate event.
 * SetCommunicationsInterface wires up reception and logging, InitialiseDevice starts monitoring
 * once, and AsyncShutdown unhooks everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Text;
using System.Timers;
using Microsoft.Win32;
using System.Reflection;
using Ixmebex.ApplicationSettings;
using Ixmebex.DataLogger;
using Ixmebex.DeviceInterfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex;

    /// <summary>
    /// This is the base class of every communicable device
    /// Its role is to raise and handle communications events
    /// and call null methods relating to sending and receiving data.
    /// </summary>
    [Serializable]
    public abstract class Device_Communicable : Device_Base
    {
        #region Private Fields

        // Used to determine whether a telegram time had exceeded a value (2nd) from being
        // in the future.
        bool m_bTelegramInFuture = false;

        // Used to determine whether a telegram time had exceeded a value (5th) from being
        // in the past.
        bool m_bTelegramInPast = false;

        #endregion

        #region Protected Fields

        /// <summary>
        /// The time difference from utc (computer time - utc).
        /// Note: the TimeZone class will be able to handle daylight savings.
        /// </summary>
        protected TimeSpan m_TimeDiffFromUTC = TimeSpan.Zero; 

        #endregion

        /// <summary>
        /// I've pared m_DeviceLock because I need a lock on the combination of m_ICommunicationDevice and m_ISecondaryCommunicationDevice
        /// </summary>
        private LevelledReaderWriterLockSlim m_Device_CommunicableLock = new LevelledReaderWriterLockSlim(3, "Device_CommunicableLock");
        /// <summary>
        /// When true, each decoded telegram is logged with its own timestamp; when false, each raw
        /// received packet is logged whole. The static constructor may overwrite the value from the
        /// LogRawComms setting, and a value that does not parse becomes false.
        /// </summary>
        protected readonly static bool s__bLogDecodedComms = true;

        /// <summary>
        /// A null logger means disk logging is off. LogDataToDisk checks for null,
        /// SetupCommsLogToDisk sets it to null when setup fails, and AsyncShutdown sets it to null
        /// after closing it.
        /// </summary>
        protected Logger m_DeviceCommsLogger;

        //Indicates whether a Dataset has been received for this device or not
        protected AutoResetEvent m_DataReceivedEvent = new AutoResetEvent(false);

        /// <summary>
        /// The number of milliseconds before a telegram time must be after before the associated device switches to
        /// alarm state for X seconds in the future. Use 0 to disable. Read from ApplicationSettings.
        /// </summary>
        private static readonly int TimeAnomalyTriggerSet = 0;

        /// <summary>
        /// The number of milliseconds before a telegram time must be before the associated device switches into OK state for X seconds in the future.
        /// </summary>
        private static readonly int TimeAnomalyTriggerClear = 0;

        /// <summary>
        /// Makes InitialiseDevice run only once, so the data check timer and the monitor thread are
        /// not started twice.
        /// </summary>
        protected bool m_bDeviceInitialisationComplete = false;

        /// <summary>
        /// Interval to check for anomalies in received data.
        /// </summary>
        protected const double DATA_CHECK_TIMER_INTERVAL = 250;

        /// <summary>
        /// Interval to check for data 
        /// </summary>
        protected const double BULK_CHECK_TIMER_INTERVAL = 200;

        /// <summary>
        /// The non-re-entrant timer that monitors the received data.
        /// </summary>
        protected NonReEntrantTimer m_DataCheckTimer = new NonReEntrantTimer();

        /// <summary>
        /// Used to only raise the data rate change event once until it returns to normal.
        /// </summary>
        bool m_bDataRateEventRaised = false;

        /// <summary>
        /// The time the data check timer was last stopped.
        /// </summary>
        protected TimeSpan m_TimeSpanSinceSuccessfulExecute = new TimeSpan(0);

        /// <summary>
        /// The maximum timeout value
        /// </summary>
        protected int m_nMaxTimeoutValue = 1500;

        /// <summary>
        /// Maximum command execution time in milliseconds.
        /// </summary>
        public static int MAXCOMMANDTIMEOUT
        {
            // Fixed upper bound, in milliseconds, for a single command.
            get { return 30000; }
        }

        /// <summary>
        /// A null event delegate that will be overridden by devices that can support this event.
        /// </summary>
        protected SuperDelegate m_CommsEventDelegate = new SuperDelegate("m_CommsEventDelegate");

        /// <summary>
        /// Keeps track of the last update to calculate the stale data states.
        /// </summary>
        protected double m_TimeSinceDataReceivedMilliSec;
        /// <summary>
        /// Set while DateRateMonitor runs, so a second start returns straight away. It is cleared
        /// in that method's finally block, which allows a later restart.
        /// </summary>
        protected bool m_bDataRateMonitorRunning = false;
        /// <summary>
        /// Sample count for the running average of telegram intervals. UpdateTelegramRate caps it
        /// at 16, so the newest interval carries at least a one-sixteenth weight.
        /// </summary>
        int m_nSamples = 0;
        /// <summary>
        /// Running average of the gap between telegrams in milliseconds. The timer compares it with
        /// m_MinimumUpdateRateInterval.
        /// </summary>
        double m_dfAverage = 0.0;

        private TimeSpan m_LastUpdateInterval = TimeSpan.MaxValue;
        private DateTime m_LastDateTime = DateTime.MaxValue;
        /// <summary>
        /// Expected gap between telegrams in milliseconds. The default of 1000 means 1 Hz, and
        /// SetRequiredUpdateRateHz changes it.
        /// </summary>
        protected double m_MinimumUpdateRateInterval = 1000;

        /// <summary>
        /// Primary link. It carries transmits and commands, and Ignore, Retry and Fail require it
        /// to be set before they act.
        /// </summary>
        protected ICommunicationDevice m_ICommunicationDevice;
        /// <summary>
        /// Optional second link. It is only used for reception, and its data is handled by
        /// ReceiveSecondaryStreamProc.
        /// </summary>
        protected ICommunicationDevice m_ISecondaryCommunicationDevice;
        /// <summary>
        /// The interface for any commands that will be executed by this device accelerometer.
        /// </summary>
        protected Command m_CurrentCommand;

        /// <summary>
        /// Buffer for outputting raw data
        /// </summary>
        protected SafePushBuffer<DataComms> m_DataCommsBuffer;

        /// <summary>
        /// The general (not device only) data packet that is shared amongst all comms.
        /// </summary>
        private readonly DataPacket m_DataPacket = new DataPacket();
        /// <summary>
        /// Subscribers to manual command replies are held here. Derived classes can fire it from
        /// BroadcastToManualCommandTool.
        /// </summary>
        internal SuperDelegate m_ManualCommandDelegate = new SuperDelegate("m_ManualCommandDelegate");

        /// <summary>
        /// Locking object around m_DataPacket to prevent deserializing a packet while we're still receiving data
        /// This can happen when the serial calls back and the device mgr shuts down
        /// </summary>
        private LevelledReaderWriterLockSlim m_DataPacketLock = new LevelledReaderWriterLockSlim(1.0, "m_DataPacketLock");
        
        /// <summary>
        /// A state indicating whether a command is in the IgnoreRetryCancel State.
        /// </summary>
        protected IgnoreRetryCancel m_IgnoreRetryCancel = new IgnoreRetryCancel(-1, IgnoreRetryCancel.RequestState.Unknown);

        /// <summary>
        /// For storing InterTelegram gaps to calculate an average.
        /// </summary>
        private List<double> m_InterTelegramGapAveragingWindowList = new List<double>();

        /// <summary>
        /// The maximum number of telegrams to consider in the averaging window.
        /// </summary>
        int m_MaxNumberOfTelegramsInAveragingWindow = 10;

        /// <summary>
        /// For storing inter-telegram times. 10 should suffice.
        /// </summary>
        public int MaxNumberOfTelegramsInAveragingWindow
        {
            // The averaging window list that this bounds is not read or written by the code here.
            get { return m_MaxNumberOfTelegramsInAveragingWindow; }
            set { m_MaxNumberOfTelegramsInAveragingWindow = value; }
        }

        /// <summary>
        /// Time of the last telegram in PC instrument time. Because it starts as MinValue, the
        /// first telegram only stores its time and adds no interval to the average.
        /// </summary>
        protected PCInstrumentTime m_LastUpdateTime = PCInstrumentTime.MinValue;
        private TimeSpan m_InterTelegramGap = TimeSpan.MinValue;

        /// <summary>
        /// The time in milliseconds before an alarm is triggered.
        /// </summary>
        protected int m_nTimeBeforeAlarmTriggeredMS = 5000;

        /// <summary>
        /// The time of the last ping.
        /// </summary>
        protected PCInstrumentTime m_LastPingTime = PCInstrumentTime.MinValue;
        
        /// <summary>
        /// Backing value for DeviceCheckTimerInterval. The timer itself is set to
        /// DATA_CHECK_TIMER_INTERVAL in the constructor and in InitialiseDevice, so this value only
        /// reaches the timer when the property is set.
        /// </summary>
        int m_nTimerInterval = 1000;

        #region Constructor

        /// <summary>
        /// Reads the comms logging and time anomaly settings.
        /// </summary>
        static Device_Communicable()
        {
            // All three settings are read only when the LogRawComms key exists. If it is absent,
            // logging stays decoded and both anomaly thresholds stay 0, which turns the telegram
            // time checks off.
            ApplicationSerializer appSettings = ApplicationSerializer.Open(false);
            if (appSettings != null && appSettings.CheckSettingsDataExists("DeviceManager", "LogRawComms"))
            {
                // TryParse writes false when parsing fails, so a malformed setting switches
                // logging to raw packets rather than keeping the default.
                bool.TryParse(appSettings.GetSettingsData("DeviceManager", "LogRawComms"), out s__bLogDecodedComms);
                // A missing or malformed value becomes 0, and 0 makes both CheckForUtcTelegramTime
                // methods clear their alarms and return.
                int.TryParse(appSettings.GetSettingsData("DeviceManager", "TimeAnomalyTriggerSet"), out TimeAnomalyTriggerSet);
                int.TryParse(appSettings.GetSettingsData("DeviceManager", "TimeAnomalyTriggerClear"), out TimeAnomalyTriggerClear);
            }
        }

        // Base class virtual does nothing. Override where required
        /// <summary>
        /// Sets up the aspects that all communicable devices have in common.
        /// </summary>
        /// <param name="device">Pointer to the device being constructed</param>
        /// <param name="DeviceInstanceUID"></param>
        /// <param name="CommunicationsInterface"></param>
        /// <param name="PropertyUpdatedDelegate"></param>
        /// <param name="commandSequenceStateChangedDelegate"></param>
        /// <param name="operationalStatusChangedDelegate"></param>
        /// <param name="itp"></param>
        public Device_Communicable(Device device,
            DeviceUID DeviceInstanceUID,
            ICommunicationDevice CommunicationsInterface,
            SuperDelegate PropertyUpdatedDelegate,
            SuperDelegate commandSequenceStateChangedDelegate,
            SuperDelegate operationalStatusChangedDelegate,
            ITimeProvider itp)
            : base(device, DeviceInstanceUID, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // PublishData is the buffer's callback. Entries added by AppendDataCommsToBuffer reach
            // subscribers through it rather than being fired directly from the receive or transmit
            // thread.
            m_DataCommsBuffer = new SafePushBuffer<DataComms>("Comms output for external clients (UI)",
                                                                      PublishData,
                                                                      200,
                                                                      100);

            // Current and desired properties both start from the same defaults for this device
            // UID.
            m_CurrentDeviceProperties = PropertyFactory.CreateDefaultProperties<DeviceProperties>(DeviceInstanceUID);
            m_DesiredDeviceProperties = PropertyFactory.CreateDefaultProperties<DeviceProperties>(DeviceInstanceUID);

            // The primary interface is only stored here. Reception handlers and disk logging are
            // wired by SetCommunicationsInterface, so data is not received until that method is
            // called.
            m_ICommunicationDevice = CommunicationsInterface;

            m_CommsEventDelegate = new SuperDelegate("m_CommsEventDelegate");

            m_DeviceCommsLogger = new Logger();
            // The handler is attached here, but the timer only starts in InitialiseDevice.
            m_DataCheckTimer.Elapsed += new ElapsedEventHandler(m_DataCheckTimer_Elapsed);
            m_DataCheckTimer.Interval = DATA_CHECK_TIMER_INTERVAL;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Use TimeSpan into day to get fully qualified UTC time. This will work as long as the host
        /// PC UTC time and the Scout OP RTC time are within about 12 hours of each other, for instance
        /// if it's 4:30am at the PC and 10:00pm at the OP.
        /// </summary>
        /// <param name="telegramTime">Telegram time to be completed</param>
        /// <returns>Fully qualified UTC time</returns>
        protected InstrumentTime GetObservationUTCTime(TimeSpan telegramTime)
        {
            // Completes a time of day into a full date using the approximate common time.
            // Subtracting the telegram time and adding 12 hours before taking the date picks the
            // day whose telegram time lies closest to now. Example: now is 04:30 and the telegram
            // says 22:00, so 04:30 minus 22h plus 12h lands at 18:30 on the previous day, and the
            // result is 22:00 on the previous day.
            var apprTime = TimeProvider.GetApproximateCommonTime();
            var telegramArrivalTimeUTC = (apprTime - telegramTime + TimeSpan.FromHours(12)).Date;
            // The result is the midnight ticks of the chosen day plus the time-of-day ticks of the
            // telegram. The second constructor argument is passed as 0.
            return new InstrumentTime(telegramArrivalTimeUTC.Ticks + telegramTime.Ticks, 0);
        }

        /// <summary>
        /// True only when the arrival time, converted to common time, is strictly less than 5
        /// seconds from the approximate common time in either direction. Example: a gap of 4.9 s
        /// gives true and a gap of 5.0 s gives false.
        /// </summary>
        protected bool IsReceivedTimeCloseToCommonTime(InstrumentTime timeOfArrival)
        {
            bool bRet = false;
            var timeOfArrivalCommonTime = TimeProvider.ConvertToCommonTime(timeOfArrival);
            TimeSpan ts = TimeProvider.GetApproximateCommonTime() - timeOfArrivalCommonTime;
            if (Math.Abs(ts.TotalSeconds) < 5)
            {
                bRet = true;
            }
            return bRet;
        }
        /// <summary>
        /// Raises an alarm if the telegram with the specified imestamp was received before the timestamp.
        /// </summary>
        /// <param name="telegramTime">The stated time of the telegram.</param>
        /// <param name="timeofArrival">The time the telegram arrived at.</param>
        protected void CheckForUtcTelegramTimeInThePast(InstrumentTime telegramTime, InstrumentTime timeofArrival)
        {
            // A set threshold of 0 turns the check off. The alarm is removed on every call, so an
            // alarm raised before the threshold became 0 does not stay active.
            if( TimeAnomalyTriggerSet == 0 )
            {
                ClearUtcTelegramTimeInThePastAlarm();
                return;
            }

            var receivedTimeCommonTime = TimeProvider.ConvertToCommonTime(timeofArrival);
            var telegramTimeCommonTime = TimeProvider.ConvertToCommonTime(telegramTime);
            // A negative ts means the telegram claims a time earlier than its arrival.
            TimeSpan ts = telegramTimeCommonTime - receivedTimeCommonTime;
            
            // Considering the DRTC telegram time vs. the Scout OP time.
            // Are these guaranteed to be on the same day? (within an hour when running ARTS)
            // Should probably only check for anomalies some of the time
            // It will at least work when the Scout OP and the DRTC are within 12 hours of each other.
            if (ts.Duration() < TimeSpan.FromDays(1))
            {
                // Raises the alarm once, when the telegram is older than the set threshold. The
                // m_bTelegramInPast flag stops it being raised again. Example: with a threshold of
                // 2000 ms, a telegram stamped 12:00:07 that arrives at 12:00:10 gives ts of -3 s,
                // which raises the alarm with "3.00".
                if (telegramTimeCommonTime < receivedTimeCommonTime - TimeSpan.FromMilliseconds(TimeAnomalyTriggerSet) && !m_bTelegramInPast)
                {
                    m_bTelegramInPast = true;
                    List<string> args = new List<string>
                    {
                        GetComputedDeviceDisplayName(),
                        Math.Abs(ts.TotalSeconds).ToString("F2")
                    };
                    // The alarm arguments are the device display name and the absolute lag in
                    // seconds to two decimals.
                    PublishAlarm(DeviceAlarms.TelegramTimeInPast, DeviceAlarmState.Active, args);
                }
                else if (telegramTimeCommonTime > receivedTimeCommonTime - TimeSpan.FromMilliseconds(TimeAnomalyTriggerClear) && m_bTelegramInPast)
                {
                  // Clears only after the alarm was raised, and only once the telegram is newer
                  // than arrival minus the clear threshold. Keeping the two thresholds different
                  // lets the alarm turn on and off at different points.
                  ClearUtcTelegramTimeInThePastAlarm();
                }
            }
        }

        /// <summary>
        /// Resets the flag before removing the alarm, so the next late telegram can raise it again.
        /// </summary>
        protected void ClearUtcTelegramTimeInThePastAlarm()
        {
            m_bTelegramInPast = false;
            PublishAlarm(DeviceAlarms.TelegramTimeInPast, DeviceAlarmState.Remove);
        }

        /// <summary>
        /// Raises an alarm if the telegram with the specified imestamp was received after the timestamp.
        /// </summary>
        /// <param name="telegramTime">The stated time of the telegram.</param>
        /// <param name="timeofArrival">The time the telegram arrived at.</param>
        protected void CheckForUtcTelegramTimeInTheFuture(InstrumentTime telegramTime, InstrumentTime timeofArrival)
        {
            // As in the past check, a set threshold of 0 turns the check off and removes any
            // future-time alarm on every call.
            if( TimeAnomalyTriggerSet == 0 )
            {
                ClearUtcTelegramTimeInTheFutureAlarm();
                return;
            }

            var receivedTimeCommonTime = TimeProvider.ConvertToCommonTime(timeofArrival);
            var telegramTimeCommonTime = TimeProvider.ConvertToCommonTime(telegramTime);
            // A positive ts means the telegram claims a time later than its arrival. This value,
            // to two decimals, becomes the alarm argument.
            TimeSpan ts = telegramTimeCommonTime - receivedTimeCommonTime;

            // Considering the DRTC telegram time vs. the Scout OP time.
            // Are these guaranteed to be on the same day? (within an hour when running ARTS)
            // Should probably only check for anomalies some of the time
            // It will at least work when the Scout OP and the DRTC are within 12 hours of each other.
            if (ts.Duration() < TimeSpan.FromDays(1))
                {
                // Raises the alarm once, when the telegram is ahead of arrival by more than the
                // set threshold. Example: with 2000 ms, a telegram stamped 12:00:13 that arrives
                // at 12:00:10 gives ts of +3 s, which raises the alarm with "3.00".
                if (telegramTimeCommonTime > receivedTimeCommonTime + TimeSpan.FromMilliseconds(TimeAnomalyTriggerSet) && !m_bTelegramInFuture)
                {
                    m_bTelegramInFuture = true;
                    List<string> args = new List<string>
                    {
                        GetComputedDeviceDisplayName(),
                        ts.TotalSeconds.ToString("F2")
                    };
                    // Published with the display name and the signed lead in seconds.
                    PublishAlarm(DeviceAlarms.TelegramTimeInFuture, DeviceAlarmState.Active, args);
                }
                else if (telegramTimeCommonTime < receivedTimeCommonTime + TimeSpan.FromMilliseconds(TimeAnomalyTriggerClear) && m_bTelegramInFuture)
                {
                    // Clears only while the flag is set, and only once the telegram is behind
                    // arrival plus the clear threshold.
                    ClearUtcTelegramTimeInTheFutureAlarm();
                }
            }
        }

        /// <summary>
        /// Resets the flag before removing the alarm, so a later early telegram can raise it again.
        /// </summary>
        protected void ClearUtcTelegramTimeInTheFutureAlarm()
        {
            m_bTelegramInFuture = false;
            PublishAlarm(DeviceAlarms.TelegramTimeInFuture, DeviceAlarmState.Remove);
        }

        /// <summary>
        /// Returns the underlying DRTC/TimeProvider unique id to be used when transmitting timestamps
        /// </summary>
        public long TimestampOriginatorUID
        {
            get
            {
                // Falls back to 1 when no primary interface is attached. Otherwise the UID comes
                // from the primary interface, and the two-argument TransmitData uses it to convert
                // transmit times.
                long nUid = 1;
                ICommunicationDevice ictd = GetCommunicationsInterface(PortAllocation.Primary);
                if (ictd != null)
                {
                    nUid = ictd.TimestampOriginatorUID;
                }
                return nUid;
            }
        }

        /// <summary>
        /// Make sure we're still using the best possible slot assignment.
        /// </summary>
        internal virtual void UpdateRequiredCommsParameters()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Execute a list of commands on the derived objects' communications link, encapsulates
        /// commands inside an exclusive access block ensuring the device implementation gets what
        /// it needs from the communications layer.
        /// </summary>
        /// <param name="Commands">List of commands to be executed.</param>
        /// <param name="bProvideClientFeedback">Whether to use events for client interraction, if false 
        /// this is used to perform 'silent' command queries that are internal to the system, for instance
        /// getting a devices CSTAT value and publishing this to the client, the client does not need
        /// any command sequence events being published within this.</param>
        /// <returns></returns>
        public virtual bool ExecuteCommands(List<Command> Commands, bool bProvideClientFeedback = false)
        {
            // Stays false if exclusive mode cannot be acquired, in which case no command runs.
            // After that it holds the outcome of the last command handled in the loop.
            bool bOverAllSuccess = false;

            // Exclusive mode is held for the whole list and released in the finally block, so a
            // sequence's commands are not interleaved with another caller's.
            if (AcquireExclusiveMode() == true)
            {
                try
                {

                    for (int count = 0; count < Commands.Count; count++)
                    {
                        if (bProvideClientFeedback)
                        {
                            // Publishes Starting only when the stored state is not already
                            // Starting, so a sequence publishes it once rather than once per
                            // command.
                            if (m_eCommandSequenceState != CommandSequenceState.Started_WithCancel)
                            {
                                PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Command sequence started", false, true);
                                m_eCommandSequenceState = CommandSequenceState.Started_WithCancel;
                            }
                        }

                        // A null entry in the list is skipped without changing the overall result.
                        if (Commands[count] != null)
                        {
                            
                            // The description is built after the command runs and is used both for
                            // failure events and for the retry event text.
                            bool bSuccess = ExecuteCommand(Commands[count]);
                            string sCommandDesc = Commands[count].ToString();
                            string sOutcomeDesc = String.Format("{0} command failed!", sCommandDesc);

                            switch (bSuccess)
                            {
                                case true:

                                    // A success updates the ping time, so the device counts as
                                    // recently reachable.
                                    bOverAllSuccess = true;
                                    m_LastPingTime = PCInstrumentTime.Now;

                                    // A Cancel recorded while a command succeeded still stops the
                                    // sequence. Setting count to Commands.Count ends the loop
                                    // after this pass, and the result is reported as false.
                                    if (m_IgnoreRetryCancel.CurrentRequest() == IgnoreRetryCancel.RequestState.Cancel)  
                                    {
                                        PublishCommandSequenceEvent(CommandSequenceState.Cancelled, sOutcomeDesc, true, true);
                                        bOverAllSuccess = false;
                                        count = Commands.Count; // stop executing from the list of commands.
                                    }
                                
                                    break;
                                case false:

                                    // With client feedback, a failure publishes Failed, marks
                                    // comms capability Down and clears the operational status. It
                                    // then blocks until Retry, Ignore or Fail records an
                                    // instruction on the shared m_IgnoreRetryCancel object.
                                    if (bProvideClientFeedback)
                                    {
                                        ReleaseExclusiveMode();

                                        //Fetch the error code for this command and include it in the event
                                        string sErrorMessage = Commands[count].GetLastError();

                                        //Publish the failure event
                                        PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_RetryIgnoreRequired, sOutcomeDesc, false, true);

                                        //Since the comms interface is the only clearying house we need to let the DeviceManager know our new state.
                                        //If comms interface fails we need to mark the capability as down.
                                        SetDeviceCapabilityAndStatus(DeviceCapability.Communication, CapabilityStatus.Bad);

                                        // We need to change the operational status to none so that the UI's can react
                                        PublishOperationalStatus(OperationalStatus.Unknown);

                                        // Each branch resets the shared state before continuing,
                                        // so the next failure waits for a new instruction instead
                                        // of reusing this one.
                                        var eInstruction = m_IgnoreRetryCancel.WaitForInstruction();
                                        AcquireExclusiveMode();
                                        switch (eInstruction)
                                        {
                                            case IgnoreRetryCancel.RequestState.Retry:
                                                {
                                                    PublishEvent(DeviceEvents.RetryCommand, "Retrying \"" + sCommandDesc + "\"");
                                                    // Decrementing count before continue makes the
                                                    // loop's increment land on the same index, so the
                                                    // failed command runs again. Example: count 2
                                                    // becomes 1, then the loop's count++ makes it 2
                                                    // again.
                                                    count--;
                                                    bOverAllSuccess = false;
                                                    // Retry and Ignore both give a derived device the
                                                    // chance to renegotiate link parameters before the
                                                    // next command.
                                                    UpdateRequiredCommsParameters();
                                                    m_IgnoreRetryCancel.Reset();
                                                    continue;
                                                }
                                            case IgnoreRetryCancel.RequestState.Cancel:
                                                {
                                                    // Stop executing from the list of commands.
                                                    count = Commands.Count;
                                                    // Cancel ends the sequence with false, and the
                                                    // Cancelling event is published after the state is
                                                    // reset.
                                                    bOverAllSuccess = false;
                                                    m_IgnoreRetryCancel.Reset();
                                                    PublishCommandSequenceEvent(CommandSequenceState.Cancelled, sOutcomeDesc, true, true);
                                                    continue;
                                                }
                                            case IgnoreRetryCancel.RequestState.Ignore:
                                                {
                                                    UpdateRequiredCommsParameters();
                                                    // Ignore treats the failed command as passed and
                                                    // moves on to the next one.
                                                    bOverAllSuccess = true;
                                                    m_IgnoreRetryCancel.Reset();
                                                    continue;
                                                }
                                            // Proceed also counts as success and continues with
                                            // the next command.
                                            case IgnoreRetryCancel.RequestState.Proceed:
                                                {
                                                    bOverAllSuccess = true;
                                                    m_IgnoreRetryCancel.Reset();
                                                    continue;
                                                }
                                            default:
                                                {
                                                    // Any other instruction marks the sequence as failed
                                                    // but still continues with the remaining commands.
                                                    bOverAllSuccess = false;
                                                    m_IgnoreRetryCancel.Reset();
                                                    continue;
                                                }
                                        }
                                    }
                                    else
                                    {
                                        // Without client feedback there is no user decision:
                                        // Cancelling is published and the method returns false
                                        // straight away. The finally block still releases
                                        // exclusive mode.
                                        PublishCommandSequenceEvent(CommandSequenceState.Cancelled, sOutcomeDesc, true, true);
                                    }

                                    //No client feedback so set false to indicate failure
                                    bOverAllSuccess = false;
                                    return bOverAllSuccess;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and not rethrown, so the caller gets whatever result
                    // had been reached before the exception.
                    WindowsEvent.Log(ex);
                }
                finally
                {
                    // Always releases exclusive mode and resets the retry state, including on
                    // early return and on exception.
                    ReleaseExclusiveMode();
                    m_IgnoreRetryCancel.Reset();
                }
            }

            return bOverAllSuccess;
        }

        public virtual bool ExecuteCommands(Command command, bool bProvideClientFeedback = false)
        {
            // Wraps a single command in a list so it gets the same exclusive mode and retry
            // handling.
            return ExecuteCommands(new List<Command> { command }, bProvideClientFeedback);
        }

        /// <summary>
        /// Called with data to log to disk.
        /// </summary>
        /// <param name="logDataTime">The time of the data.</param>
        /// <param name="dataToWrite">Bytes of data.</param>
        /// <param name="sExtraField">Transmitted or received.</param>
        protected void LogDataToDisk(InstrumentTime logDataTime, byte[] dataToWrite, string sExtraField)
        {
            // Does nothing once the logger is null, which happens when setup failed or after
            // shutdown.
            if (m_DeviceCommsLogger != null)
            {
                // The hexadecimal flag decides how the logger writes the bytes. sExtraField
                // carries "(T)" for transmits and the packet count for receives.
                m_DeviceCommsLogger.Write(logDataTime, dataToWrite, m_bLogDataInHexadecimal, sExtraField);
            }
        }

        /// <summary>
        /// Count of primary receive events since the last disk log entry. It appears in the log's
        /// extra field and is reset after each logged item.
        /// </summary>
        int m_nPrimaryPacketCount = 0;
        /// <summary>
        /// Same as the primary counter, but for the secondary link.
        /// </summary>
        int m_nSecondaryPacketCount = 0;

        /// <summary>
        /// When true, SetupCommsLogToDisk skips file logging even if DataLoggingEnabled is set, and
        /// so drops the logger.
        /// </summary>
        protected bool m_bLogToDiskOverride = false;

        /// <summary>
        /// Shared by the disk logger and DeviceCommunicationEventArgs, so both show data in the
        /// same form.
        /// </summary>
        protected bool m_bLogDataInHexadecimal = false;

        /// <summary>
        /// Builds the log path from the public folder, the JobFolder setting, the job name and
        /// "\CommsLogs\". The file name is the display name with spaces turned to underscores, plus
        /// the full type name, plus "_Log.txt". Example: "Heading Sensor 1" of type
        /// Ixmebex.Devices.Foo gives "Heading_Sensor_1_Ixmebex.Devices.Foo_Log.txt".
        /// </summary>
        protected virtual void SetupCommsLogToDisk()
        {
            ApplicationSerializer appSettings = ApplicationSerializer.Open(false);

            bool bOk = false;
            bool bEnabled = false;
            // A missing or malformed DataLoggingEnabled value parses as false, and logging is then
            // dropped.
            bool.TryParse(appSettings.GetSettingsData("DeviceManager", @"DataLoggingEnabled"), out bEnabled);
            if (bEnabled && !m_bLogToDiskOverride)
            {
                int nLogDataRate = 0;
                int nNumberOfFilesToKeep = 0;
                // Rate and file count fall back to 0 when missing. They are passed unchanged to
                // the logger's Initialise.
                int.TryParse(appSettings.GetSettingsData("DeviceManager", @"DataLoggingRateInSeconds"), out nLogDataRate);
                int.TryParse(appSettings.GetSettingsData("DeviceManager", @"DataLoggingNumberOfFiles"), out nNumberOfFilesToKeep);

                string sJobFolder = appSettings.GetSettingsData("Paths", @"JobFolder");
                if (!String.IsNullOrEmpty(sJobFolder))
                {
                    string sPath = FolderHelper.GetPublicFolderPath();
                    if (!String.IsNullOrEmpty(sPath))
                    {
                        string sLogPath = sPath + sJobFolder + @"\" + JobInfo.JobName + @"\CommsLogs\";

                        string sDeviceName = GetComputedDeviceDisplayName().Replace(' ', '_');
                        string sFileType = GetType().ToString();

                        // Only the exact ScoutAHRS type is renamed. Subclasses keep their full
                        // type name because this is an equality test on GetType.
                        if (GetType() == typeof(ScoutAHRS))
                        {
                            sFileType = @"InternalAHRS";
                        }

                        //Add on the name of the file
                        string sFile = sDeviceName + @"_" + sFileType + @"_Log" + @".txt";

                        if (!String.IsNullOrEmpty(sJobFolder) && m_DeviceCommsLogger != null)
                        {
                            m_DeviceCommsLogger.Initialise(sLogPath, sFile, LoggingMethod.File, LoggingType.Time, nLogDataRate, nNumberOfFilesToKeep, false, TimeProvider);
                            bOk = true;
                        }
                    }
                }
            }

            // Any path that did not initialise the logger sets it to null. Later calls cannot
            // revive it, because Initialise is only reached on a non-null logger.
            if (!bOk)
            {
                // Ok, shouldn't continue logging to file ...
                m_DeviceCommsLogger = null;
            }
        }


        /// <summary>
        /// Checks whether the Device is one that requires a traffic light, if so, returns true.
        /// </summary>
        /// <returns>One of the pre-declared device types.</returns>
        private bool IsTrafficLightDevice()
        {
            // Returns true only for the listed device UID types, and false when the UID is null.
            bool bIsATrafficLightDevice = false;
            if (m_DeviceInstanceUID != null)
            {
                if ((m_DeviceInstanceUID is PitchRollDeviceUID) ||
                    (m_DeviceInstanceUID is HeadingDeviceUID) ||
                    (m_DeviceInstanceUID is TransceiverDeviceUID) ||
                    (m_DeviceInstanceUID is PositionDeviceUID) ||
                    (m_DeviceInstanceUID is INSDeviceUID) ||
                    (m_DeviceInstanceUID is BeaconDeviceUID))
                {
                    bIsATrafficLightDevice = true;
                }
            }
            return bIsATrafficLightDevice;
        }

        /// <summary>
        /// Runs every timer tick. It keeps the data-receiving alarm and the comms capabilities up
        /// to date, and raises the update-rate event when the average telegram gap is too long.
        /// </summary>
        protected virtual void m_DataCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
             // TryEnter on this skips the tick when another tick, or any code locking this object,
             // already holds the lock, rather than queuing ticks.
             if (Monitor.TryEnter(this))
             {
                 try
                 {
                     // The device should be pinged slightly faster than the timeout of the stack 
                     // so that any changes that occur in the device are picked up in the properties
                     if (m_bDeviceRunning)
                     {
                         // In the base class PingDevice always returns true, so the result depends
                         // on the ReceivingData flag that UpdateTelegramRate and DateRateMonitor
                         // maintain.
                         if (PingDevice() && ReceivingData)
                         {
                             // A healthy tick removes the alarm and resets the silence counter.
                             PublishAlarm(DeviceAlarms.DataReceiving, DeviceAlarmState.Remove);

                             //Clear the counters for the data rate....
                             m_TimeSinceDataReceivedMilliSec = 0;
                             // The silence counter adds DATA_CHECK_TIMER_INTERVAL per failing
                             // tick. With 250 ms it exceeds 10000 on the 41st consecutive failing
                             // tick, and only then is the alarm raised, while capabilities go Down
                             // on every failing tick.
                             ReceivingData = true;
                         }
                         else
                         {
                             // Increment the last data received counter
                             m_TimeSinceDataReceivedMilliSec += DATA_CHECK_TIMER_INTERVAL;

                             //Only set the data receiving state after a certain time elapsed.
                             if (m_TimeSinceDataReceivedMilliSec > 10000)
                             {
                                 PublishAlarm(DeviceAlarms.DataReceiving, DeviceAlarmState.Active);
                             }
                             // Capabilities are marked Down at once, even before the alarm
                             // threshold is reached.
                             SetAllCapabilityStates(CapabilityStatus.Bad);
                         }

                         // Now check for an update rate that is out of tolerance
                         double tolerance = m_MinimumUpdateRateInterval / 10;

                         // The tolerance is a tenth of the expected gap, and at least four samples
                         // are needed. Example: at 10 Hz the expected gap is 100 ms, so an average
                         // above 110 ms triggers the event.
                         if(ReceivingData && m_nSamples > 3 && m_dfAverage > m_MinimumUpdateRateInterval + tolerance)
                         {
                             List<string> args = new List<string>();
                             // The first argument is the required rate in Hz. The second is the
                             // measured rate from the average gap with its fraction dropped.
                             // Example: an average of 125.4 ms gives "8.0".
                             args.Add((1000.0/m_MinimumUpdateRateInterval).ToString("F1"));
                             args.Add((1000.0 / Math.Floor(m_dfAverage)).ToString("F1"));

                             // The event is published once per episode. The flag is cleared by the
                             // else branch when the rate recovers or data stops, which allows a
                             // new episode to publish again.
                             if(!m_bDataRateEventRaised)
                             {
                                 m_bDataRateEventRaised = true;
                                 PublishEvent(Ixmebex.Communication.DeviceEvents.NotMeetingUpdateRate, args);
                             }
                         }
                         else  // out of range before but not now
                         {
                             m_bDataRateEventRaised = false;
                         }
                     }
                 }
                catch
                {
                }
                 finally
                 {
                     // Exceptions are swallowed silently, but the lock is always released.
                     Monitor.Exit(this);
                 }
             }
        }

        #endregion

        /// <summary>
        /// Records each telegram's arrival for the rate check. It converts the telegram time to PC
        /// time, folds the gap since the last telegram into a running average, and marks data as
        /// being received.
        /// </summary>
        protected void UpdateTelegramRate(InstrumentTime TelegramTime)
        {
            // A telegram time that cannot be converted is replaced by the current PC time, so the
            // gap is still measured.
            PCInstrumentTime PCTelegramTime = TimeProvider.ConvertToPCInstrumentTime(TelegramTime);

            m_DataReceivedEvent.Reset();
            ReceivingData = true;

            // if we were not able to convert the specified time to PC instrument time, use the current time
            if (!PCTelegramTime.IsValid)
            {
                PCTelegramTime = PCInstrumentTime.Now;
            }

            if (m_LastUpdateTime.IsValid)
            {
               // Gap in milliseconds between this telegram and the previous one, both in PC
               // instrument time.
               double interval = (PCTelegramTime - m_LastUpdateTime).TotalMilliseconds;

                if (m_nSamples == 1)
                {
                    m_dfAverage = interval;
                }
                else
                {
                    // Running mean weighted by the sample count. Example: an average of 1000 ms
                    // over 4 samples and a new gap of 1200 ms give (1000 × 3 + 1200) / 4 = 1050
                    // ms.
                    m_dfAverage = ((m_dfAverage * (m_nSamples - 1)) + interval) / m_nSamples;
                }

                // Caps the count at 16. Beyond that, each new gap keeps a weight of one-sixteenth
                // and older gaps fade.
                m_nSamples = Math.Min(++m_nSamples, 16);
           }

            m_LastUpdateTime = PCTelegramTime;

            ReceivingData = true;
        }

        /// <summary>
        /// Thread that monitors the data rate.
        /// </summary>
        /// <param name="o">Not used.</param>
        protected virtual void DateRateMonitor(object o)
        {
            try
            {
                // Guards against a second monitor thread for the same device. The duplicate start
                // is logged and returns without touching the running flag.
                if (m_bDataRateMonitorRunning)
                {
                    String DeviceDescription = GetComputedDeviceDisplayName();
                    // Why would this happen?
                    WindowsEvent.Log("Tried to start additional DataRateMonitor Thread for " + DeviceDescription);
                    return;
                }

                m_bDataRateMonitorRunning = true;

                // Exits once AsyncShutdown clears m_bDeviceRunning. Shutdown may take up to one 5
                // s wait to be noticed.
                while (m_bDeviceRunning) // this flag is set to false by the shutdown
                {

                    // Wait for Data with a timeout
                    if (!m_DataReceivedEvent.WaitOne(5000, true))
                    {
                        // Check to make sure we should be getting data first
                        if (TimeProvider != null)
                        {

                            // check the last time we got a telegram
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
                        // When the event is signalled, data counts as arriving without any timing
                        // check.
                        ReceivingData = true;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            finally
            {
                // Cleared in finally, so an exception or shutdown lets the monitor be started
                // again.
                m_bDataRateMonitorRunning = false;
            }
        }

        /// <summary>
        /// Override for devices that need the update rate to be less than 1
        /// </summary>
        /// <param name="dDataRateInHz">Data rate in hertz</param>
        protected void SetRequiredUpdateRateHz(double dDataRateInHz)
        {
            // A rate of 0 is ignored, which avoids dividing by zero and keeps the previous
            // interval. Example: 5 Hz gives 200 ms and 0.5 Hz gives 2000 ms.
            if (dDataRateInHz != 0)
            {
                m_MinimumUpdateRateInterval = 1000 / dDataRateInHz;
            }
        }

        public override void Suspend()
        {   
            base.Suspend();
        }

        /// <summary>
        /// Setting this changes the data check timer's period. The silence counter still adds
        /// DATA_CHECK_TIMER_INTERVAL per tick whatever the period.
        /// </summary>
        public int DeviceCheckTimerInterval
        {
            get { return m_nTimerInterval; }
            set
            {
                m_nTimerInterval = value;

                m_DataCheckTimer.Interval = m_nTimerInterval;
            }
        }
        /// <summary>
        /// Starts the data check timer and the data rate monitor.
        /// </summary>
        protected override void InitialiseDevice()
        {
            // A repeated call is logged with the UID and name and changes nothing.
            if (m_bDeviceInitialisationComplete)
            {
                WindowsEvent.Log(String.Format("UID:{0} Name:{1} tried to call InitialiseDevice() more than once!", GetDeviceInstanceUID(), GetComputedDeviceDisplayName()));    
                return;
            }

            // Start the timer that we'll use to check that the scout is still with us..
            m_DataCheckTimer.Interval = DATA_CHECK_TIMER_INTERVAL;
            // The tick rate is reset to DATA_CHECK_TIMER_INTERVAL, which overrides any value set
            // through DeviceCheckTimerInterval before initialisation.
            m_DataCheckTimer.Start();

            //Fire off the data rate monitor thread, we'll ask this thread to shut down by setting a flag in the device.....
            SimpleThread.Start(DateRateMonitor, null, true, "");

            // Set only after both the timer and the monitor thread have been started.
            m_bDeviceInitialisationComplete = true;
        }

        /// <summary>
        /// Callback from m_DataCommsBuffer. It fires one event carrying the whole batch of comms
        /// entries, and only when someone has subscribed. An exception is logged and reported as
        /// false.
        /// </summary>
        private bool PublishData(DataComms[] dataBuffer)
        {
            bool bPublishedOk = true;

            try
            {
                if (m_CommsEventDelegate.SubscriberCount > 0)
                {
                    m_CommsEventDelegate.Fire(this, new DeviceCommunicationEventArgs(GetDeviceInstanceUID(), dataBuffer, m_bLogDataInHexadecimal));
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.Message);
                bPublishedOk = false;
            }

            return bPublishedOk;
        }

        /// <summary>
        /// Pings the device every so often so the device manager can know if the device has gone offline.
        /// </summary>
        protected virtual bool PingDevice()
        {
            // Base devices report as reachable. Overrides can return false to make the timer treat
            // the device as silent.
            return true;
        }

        public bool SubScribeTo_DeviceCommunications(
            BaseSuperDelegate decimatedDelegate,
            long nMaxNotifyRate)
        {
            bool bRet = false;

            // The notify rate is passed to the delegate together with the handler. The method
            // returns false in every case.
            m_CommsEventDelegate.SubscribeTo(decimatedDelegate, nMaxNotifyRate);

            return bRet;
        }

        #region Internal methods
        public bool UnSubScribeTo_DeviceCommunications(BaseSuperDelegate decimatedDelegate)
        {
            bool bRet = false;
            // Removes the handler from the comms event delegate. The method returns false in every
            // case.
            m_CommsEventDelegate.UnSubscribeTo(decimatedDelegate);
            return bRet;
        }

        /// <summary>
        /// This method is called by the DeviceManager to shut down the device without blocking the UI.
        /// </summary>
        internal void AsyncShutdown()
        {
            // Tears the device down under the communicable write lock with a 33 s timeout. It
            // stops logging, clears the running flag, cancels the running command, stops the timer
            // and unhooks both reception handlers. Errors are logged, not thrown.
            try
            {
                using (m_Device_CommunicableLock.EnterWrite(33000))
                {
                    if (m_DeviceCommsLogger != null)
                    {
                        m_DeviceCommsLogger.Close();
                    }

                    //If any telegrams are received by the device after this point we don't want the device to 
                    //to try to serialize them ...
                    m_bDeviceRunning = false;

                    //Cancel the execution of the current command on the device.
                    if (m_CurrentCommand != null)
                    {
                        m_CurrentCommand.Cancel();
                    }

                    //Shutdown everything so that we can exit.
                    if (m_DataCheckTimer != null)
                    {
                        m_DataCheckTimer.Stop();
                        // The timer is set to null after stopping, so a later InitialiseDevice on
                        // this instance would fail on the null timer.
                        m_DataCheckTimer = null;
                    }

                    if (m_ICommunicationDevice != null)
                    {
                        m_ICommunicationDevice.UnSubscribeForReception(this.ReceiveStreamProc);
                    }

                    if (m_ISecondaryCommunicationDevice != null)
                    {
                        m_ISecondaryCommunicationDevice.UnSubscribeForReception(this.ReceiveSecondaryStreamProc);
                    }

                    if (m_DeviceCommsLogger != null)
                    {
                        m_DeviceCommsLogger.Close();
                        m_DeviceCommsLogger = null;
                    }
                }

                // Records Cancel on the shared retry state outside the lock, so an ExecuteCommands
                // call waiting for an instruction receives Cancel.
                m_IgnoreRetryCancel.Cancel();

                PublishAlarm(DeviceAlarms.DataReceiving, DeviceAlarmState.Remove);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Called by the DeviceManager to shut down the device.
        /// </summary>
        public override void ShutDown()
        {
            // Runs the same sequence as AsyncShutdown on the calling thread.
            AsyncShutdown();
        }

        /// <summary>
        /// For accessing the communications interface reference in derived classes with a read only property.
        /// </summary>
        public ICommunicationDevice GetCommunicationsInterface(PortAllocation ePortAlloc)
        {
            // Any value other than Primary returns the secondary interface, which may be null.
            ICommunicationDevice interfaceReturn = null;
            if (ePortAlloc == PortAllocation.Primary)
            {
                interfaceReturn = m_ICommunicationDevice;
            }
            else
            {
                interfaceReturn = m_ISecondaryCommunicationDevice;
            }
            return interfaceReturn;
        }

        /// <summary>
        /// For setting the communications interface reference in derived classes with a read only property.
        /// </summary>
        public virtual void SetCommunicationsInterface(ICommunicationDevice iCommsInterface, PortAllocation ePortAlloc)
        {
            // Logging is set up only when a non-null interface is passed. Setting a null interface
            // leaves the logger as it was.
            if (iCommsInterface != null)
            {
                SetupCommsLogToDisk();
            }

            if (ePortAlloc == PortAllocation.Primary)
            {
                // The handler is removed from the old interface before the new one is stored.
                // Without this, a replaced link would keep delivering data to this device.
                if (m_ICommunicationDevice != null)
                {
                    m_ICommunicationDevice.UnSubscribeForReception(this.ReceiveStreamProc);
                }

                m_ICommunicationDevice = iCommsInterface;

                if (m_ICommunicationDevice != null)
                {
                    // Subscribing the new primary link routes its data to ReceiveStreamProc.
                    m_ICommunicationDevice.SubscribeForReception(this.ReceiveStreamProc);
                }
            }

            if (ePortAlloc == PortAllocation.Secondary)
            {
                if (m_ISecondaryCommunicationDevice != null)
                {
                    m_ISecondaryCommunicationDevice.UnSubscribeForReception(this.ReceiveSecondaryStreamProc);
                }

                m_ISecondaryCommunicationDevice = iCommsInterface;

                if (m_ISecondaryCommunicationDevice != null)
                {
                    // The secondary link is routed to ReceiveSecondaryStreamProc, so decoding can
                    // tell the ports apart.
                    m_ISecondaryCommunicationDevice.SubscribeForReception(this.ReceiveSecondaryStreamProc);
                }
            }

            // Reset the user cancelled flag.
            m_bUserCancelled = false;
            // A new link starts with no pending user cancel and no recorded retry instruction.
            m_IgnoreRetryCancel.Reset();

            // We need to alert any other tasks to the new messaging object, 
            // do this by signalling a device property update and getting all
            // properties re-updated.
            // NOTE: This is a special case for the server device
            DeviceUID DeviceID = GetDeviceInstanceUID();
            // Every device except a GyroTransceiverDeviceUID broadcasts a property update with
            // null properties, so listeners refresh for the new link.
            if (!(DeviceID is GyroTransceiverDeviceUID))
            {
                DevicePropertyUpdateEventArgs PropertyUpdate = new DevicePropertyUpdateEventArgs(DeviceID, null);
                BroadcastDevicePropertyUpdate(PropertyUpdate);
            }
        }

        /// <summary>
        /// Perform a command using the device's installed communications interface.
        /// Kept this public so that it can be called wherever we need it, but in my opnion
        /// it should really just be internal in its own DLL, thereby preventing other implMementations
        /// from being able to use it - keep it private but call from a protected method in the derived class.
        /// </summary>
        /// <param name="DeviceCommand">The command to execute.</param>
        /// <returns>True if the command succeeded. Ensure to call GetLastError() on the command to
        /// get to the constructed error message.</returns>
        public virtual bool ExecuteCommand(Command DeviceCommand)
        {
            // When transmit is not allowed, the method reports success without executing, so
            // command sequences pass rather than fail.
            bool bSuccess = false;
            if (Device_Base.TransmitAllowed() == false)
            {
                return true;
            }

            if (DeviceCommand != null)
            {
                // Stored only while Execute runs, so Fail and AsyncShutdown can cancel the command
                // in flight from another thread.
                m_CurrentCommand = DeviceCommand;
                bSuccess = DeviceCommand.Execute();
                m_CurrentCommand = null;
            }

            if (bSuccess)
            {
                //Record the last time a command was executed.
                m_LastPingTime = PCInstrumentTime.Now;
                // A success resets both the ping time and the elapsed time since the last
                // successful execute.
                m_TimeSpanSinceSuccessfulExecute = new TimeSpan(0, 0, 0, 0, 0);
            }

            return bSuccess;
        }

        /// <summary>
        /// Sends on the primary link at TXTime, or at once when TXTime is MinValue. Returns TXTime
        /// for a scheduled send and MinValue for an immediate one. When transmit is not allowed, it
        /// publishes an event and returns TXTime although nothing is sent.
        /// </summary>
        public InstrumentTime TransmitData(byte[] bytesToTransmit, InstrumentTime TXTime, int nMessageID, InstrumentTime ValidityTime)
        {
            InstrumentTime txInstrumentTime = InstrumentTime.MinValue;

            if (Device_Base.TransmitAllowed())
            {
                var commonTime = TimeProvider.GetApproximateCommonTime();
                string BytesSentAsString = Encoding.Default.GetString(bytesToTransmit);

                if (bytesToTransmit != null)
                {
                    if (m_ICommunicationDevice != null)
                    {
                        // MinValue asks the interface to send immediately, and the returned time
                        // stays MinValue.
                        if (TXTime == InstrumentTime.MinValue)
                        {
                            m_ICommunicationDevice.Transmit(bytesToTransmit, InstrumentTime.MinValue, nMessageID, ValidityTime);
                        }
                        else
                        {
                            m_ICommunicationDevice.Transmit(bytesToTransmit, TXTime, nMessageID, ValidityTime);
                            txInstrumentTime = TXTime;
                        }

                        if (TXTime == InstrumentTime.MinValue)
                        {
                            // Immediate sends are logged and published with the current PC time,
                            // because no scheduled time exists.
                            InstrumentTime TXTimeToLogAndAppend = (InstrumentTime)PCInstrumentTime.Now;

                            //Log the data that was sent ...
                            LogDataToDisk(TXTimeToLogAndAppend, bytesToTransmit, @"(T)");

                            //Notify anyone who is listening where this data has been sent ...
                            AppendDataCommsToBuffer(bytesToTransmit, TXTimeToLogAndAppend);
                        }
                        else
                        {
                            //Log the data that was sent ...
                            LogDataToDisk(TXTime, bytesToTransmit, @"(T)");

                            //Notify anyone who is listening where this data has been sent ...
                            AppendDataCommsToBuffer(bytesToTransmit, TXTime);
                        }

                    }
                }
            }
            else
            {
                PublishEvent(Ixmebex.Communication.DeviceEvents.TransmitNotAllowedDemoKeyInstalled);
                // Returning the requested time lets callers go on as if the send had been
                // scheduled.
                txInstrumentTime = TXTime;
            }

            return txInstrumentTime;
        }

        /// <summary>
        /// Perform a transmit using the device's installed communications interface.
        /// </summary>
        /// <param name="bytesToTransmit">The bytes to send.</param>
        /// <returns>The instrument time the data was transmitted at, or InstrumentTime.MinValue if it was sent immediately.</returns>
        public virtual InstrumentTime TransmitData(byte[] bytesToTransmit, InstrumentTime TXTime)
        {
            // Converts TXTime into the time base given by TimestampOriginatorUID before sending.
            // If the conversion yields MinValue, the data is sent at once and the return stays
            // MinValue.
            InstrumentTime txInstrumentTime = InstrumentTime.MinValue;

            if (m_ICommunicationDevice != null)
            {
                var commonTime = TimeProvider.GetApproximateCommonTime();
                string BytesSentAsString = Encoding.Default.GetString(bytesToTransmit);

                if (bytesToTransmit != null)
                {
                    if (m_ICommunicationDevice != null)
                    {
                        //Convert the specified time to a transmitaple time prior to transmit (If it's Scout we need to do this, if it's DRTC we need to use the PC UTC Now
                        InstrumentTime TXTimeToTransmit = TimeProvider.ConvertToInstrumentTime(TXTime, TimestampOriginatorUID);

                        if (TXTimeToTransmit == InstrumentTime.MinValue)
                        {
                            m_ICommunicationDevice.Transmit(bytesToTransmit, InstrumentTime.MinValue);
                        }
                        else
                        {
                            m_ICommunicationDevice.Transmit(bytesToTransmit, TXTimeToTransmit);

                            // The converted time, not the requested one, is returned and logged.
                            txInstrumentTime = TXTimeToTransmit;
                        }

                        if (TXTimeToTransmit == InstrumentTime.MinValue)
                        {

                            InstrumentTime TXTimeToLogAndAppend = (InstrumentTime)PCInstrumentTime.Now;

                            //Log the data that was sent ...
                            LogDataToDisk(TXTimeToLogAndAppend, bytesToTransmit, @"(T)");

                            //Notify anyone who is listening where this data has been sent ...
                            AppendDataCommsToBuffer(bytesToTransmit, TXTimeToLogAndAppend);
                        }
                        else
                        {
                            //Log the data that was sent ...
                            LogDataToDisk(TXTimeToTransmit, bytesToTransmit, @"(T)");

                            //Notify anyone who is listening where this data has been sent ...
                            AppendDataCommsToBuffer(bytesToTransmit, TXTimeToTransmit);
                        }

                    }
                }
            }

            return txInstrumentTime;
        }

        public void SubscribeTo_ManualCommandReply(
          BaseSuperDelegate ManualCommandReplyhandler,
          long nRate)
        {
            // Registers a handler for manual command replies at the given rate.
            if (m_ManualCommandDelegate != null)
            {
                m_ManualCommandDelegate.SubscribeTo(ManualCommandReplyhandler, nRate);
            }
        }

        public void UnSubscribeTo_ManualCommandReply(
            BaseSuperDelegate ManualCommandReplyhandler)
        {
            if (m_ManualCommandDelegate != null)
            {
                m_ManualCommandDelegate.UnSubscribeTo(ManualCommandReplyhandler);
            }
        }

        /// <summary>
        /// Perform a command using the device's installed communications interface.
        /// </summary>
        /// <param name="bytesToTransmit">The bytes to send.</param>
        public virtual void TransmitData(byte[] bytesToTransmit)
        {
            // Logs and publishes with the current PC time before transmitting, so a transmit that
            // throws has already been logged.
            if (m_ICommunicationDevice != null)
            {
                //Log the data that was sent ...
                InstrumentTime TXTime = (InstrumentTime)PCInstrumentTime.Now;

                LogDataToDisk(TXTime, bytesToTransmit, @"(T)");

                //Notify anyone who is listening where this data has been sent ...
                AppendDataCommsToBuffer(bytesToTransmit, TXTime);

                m_ICommunicationDevice.Transmit(bytesToTransmit);
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Decodes the data that has been received within the communications device.
        /// </summary>
        /// <param name="receivedData">The received data from the underlying communications devices.</param>
        /// <returns>The decoded telegrams keyed by time, or null if nothing was decoded.</returns>
        protected virtual SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData,
                                                                out bool bDecodedOk,
                                                                PortAllocation ePortAllocation = PortAllocation.Primary)
        {
            // Base implementation decodes nothing. Derived devices override it and return
            // telegrams keyed by time. A null return makes ReceiveStreamProc skip buffering and
            // logging.
            bDecodedOk = false;
           return null;
        }

        /// <summary>
        /// Resets the received data buffer
        /// </summary>
        protected void ClearRXDataPacket()
        {
            if (m_DataPacket != null)
            {
                // Takes the packet lock so a clear cannot happen in the middle of a push or parse.
                using (m_DataPacketLock.EnterWrite(33000))
                {
                    m_DataPacket.Clear();
                }
            }
        }

        /// <summary>
        /// Called from inside the callers' write-lock block, just before new bytes are pushed, so a
        /// stream with no terminator cannot grow the shared buffer without limit.
        /// </summary>
        private void CheckBufferSizeAndCrop()
        {
            using (m_DataPacketLock.EnterWrite(33000))
            {
                if(m_DataPacket != null)
                {
                    // If it's excessively large, the message didn't get through
                    // Either way, drop it now and listen for a future message with a fresh buffer
                    if (m_DataPacket.Count >= 0xC800)
                    {
                        m_DataPacket.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Pulls a complete message out of the given data packet if one is available given a set of end of message characters
        /// </summary>
        /// <param name="buffer">The data packet to read from</param>
        /// <param name="PacketSequences">A set of bytes indicating an end of message sequence</param>
        /// <returns>A data packet containing the message</returns>
        protected virtual DataPacket ParsePacketForCompleteMessage(DataPacket buffer, byte[] PacketSequences)
        {
            // Returns the oldest complete message, or null. Example: for a buffer "AB\r\nCD" with
            // terminators {'\r','\n'}, the first indices are 2 and 3, so "AB\r\n" is popped and
            // "CD" stays for later.
            DataPacket dataPacket = null;

            int lastIndex = -1;
            for (int i = 0; i < PacketSequences.Length; ++i)
            {
                //we want the latest character found so that all the sequences in this packet are accounted for
                int lastSequenceIndex = Array.IndexOf(buffer.GetBytes(), PacketSequences[i]);
                lastIndex = Math.Max(lastIndex, lastSequenceIndex);
            }

            //if the last of the packet sequences is not in the buffer, there's no complete message for us to return
            if (lastIndex > -1 && lastIndex + 1 <= buffer.Count)
            {
                //increment the last index so it stops on the message sequence we're looking for and not one before it
                ++lastIndex;

                //pop out all the data from the start of the buffer to the last packet sequence
                var incomingMessage = buffer.PopData(0, lastIndex);

                //if it popped something out
                if (incomingMessage.Count > 1)
                {
                    dataPacket = new DataPacket(incomingMessage);
                }
                else if (buffer.Count > 0)
                {
                    dataPacket = ParsePacketForCompleteMessage(buffer, PacketSequences);
                }
            }

            return dataPacket;
        }


        /// <summary>
        /// Get any complete messages within the incoming data
        /// Messages are criteria informed by the parser based on the Packet Sequence array
        /// </summary>
        /// <param name="dataByteList"></param>
        /// <param name="PacketSequences">Sequence of bytes, preceeding them will indicate a complete message in the device's internal buffer</param>
        /// <returns></returns>
        protected List<DataPacket> GetDataPacketFromBytes(List<DataByte> dataByteList, byte[] PacketSequences)
        {
            //The set of data packets made this call we will return
            List<DataPacket> dataPackets = new List<DataPacket>();

            // Appends the new bytes to the shared buffer and takes complete messages until none is
            // left. A trailing partial message stays buffered for the next call.
            if (m_DataPacket != null)
            {
                using (m_DataPacketLock.EnterWrite(33000))
                {
                    CheckBufferSizeAndCrop();

                    m_DataPacket.PushData(dataByteList);

                    //pop packets off the buffer until we exhaust it or there's a leftover packet incomplete
                    DataPacket dataPacket = null;
                    // Repeats until ParsePacketForCompleteMessage returns null, so one push can
                    // yield several messages.
                    do
                    {
                        dataPacket = ParsePacketForCompleteMessage(m_DataPacket, PacketSequences);
                        if (dataPacket != null)
                        {
                            dataPackets.Add(dataPacket);
                        }

                    }
                    while (dataPacket != null);
                }
            }

            return dataPackets;
        }

        /// <summary>
        /// Get data packets within data bytes by a sequence that defines the end of a message
        /// </summary>
        /// <param name="dataByteList"></param>
        /// <param name="PacketSequence">A sequence of bytes that preceed a message in the internal buffer</param>
        /// <returns></returns>
        protected List<DataPacket> GetDataPacketsFromBytes(List<DataByte> dataByteList, byte[] PacketSequence)
        {
            //The set of data packets made this call we will return
            List<DataPacket> dataPackets = new List<DataPacket>();

            // Appends the new bytes and splits the buffer at each occurrence of the whole
            // terminator sequence. Bytes after the last match stay buffered.
            if (m_DataPacket != null)
            {
                using (m_DataPacketLock.EnterWrite(33000))
                {
                    CheckBufferSizeAndCrop();

                    m_DataPacket.PushData(dataByteList);


                    int nStartIndex = 0;

                    bool bFoundPacketSeq = false;

                    // Get the internal buffer
                    // Looking here for a telegram sequence rather than locking the data packet and iterating through it
                    // We're done with the Data Packet inbound so we can give up the lock sooner
                    byte[] internalBuffer = m_DataPacket.GetBytes();

                    for (int i = 0; i < internalBuffer.Length; ++i)
                    {
                        //case where there's only one character in the sequence
                        if( internalBuffer[i] == PacketSequence[PacketSequence.Length-1] && PacketSequence.Length == 1)
                        {
                             bFoundPacketSeq = true;
                        }
                        else if (internalBuffer[i] == PacketSequence[PacketSequence.Length-1])  // index forwards, sequence backwards, looking for telegram
                        {
                            int nCountOfSequenceMatch = 1;
                            int offSet = i;

                            // From a match of the final byte, walks backwards and compares the
                            // earlier bytes with the sequence in reverse. Near the start of the
                            // buffer fewer comparisons run, so the count falls short and no match
                            // is found. Example: with {'\r','\n'} and "AB\r\n", i=3 matches '\n'
                            // and byte 2 matches '\r', which makes a count of 2.
                            for ( int nSeqOffSet = PacketSequence.Length - 2; nSeqOffSet >= 0 && offSet > 0; nSeqOffSet-- )
                            {
                                 if (internalBuffer[--offSet] == PacketSequence[nSeqOffSet])
                                 {
                                     nCountOfSequenceMatch++;
                                 }
                            }

                            // A message is found only when every byte of the sequence matched.
                            if (nCountOfSequenceMatch == PacketSequence.Length)
                            {
                                bFoundPacketSeq = true;
                                nCountOfSequenceMatch = 0;
                            }
                        }

                        // If we have a full message on our hands ...
                        if (bFoundPacketSeq)
                        {
                            //pop the data out of the data packet because it must represent a whole message
                            dataPackets.Add(new DataPacket(m_DataPacket.PopData(nStartIndex, i + 1)));

                            //The rest of the data, if there is any, is another message, next index start here (searching the current message only moves the index, doesn't modify the data packet)
                            nStartIndex = (i + 1);
                            // The next message starts after the terminator. The flag is cleared so
                            // the following bytes are checked on their own.
                            bFoundPacketSeq = false;
                        }
                    }

                    // Any residue bytes in the buffer that didn't match a sequence remain in the buffer

                }
            }

            return dataPackets;
        }

        /// <summary>
        /// Called whenever data is sent to Externally or Device UpdateEvents to send back the right to reply once the operation has completed
        /// </summary>
        /// <param name="TXData">The data that is sent</param>
        /// <param name="qpcTXTime">The time that it is queued for sending</param>
        protected virtual void AppendDataCommsToBuffer(byte[] TXData, InstrumentTime qpcTXTime)
        {
            // Nothing is built when there are no subscribers. Otherwise each transmit is queued
            // twice, first as ASCII and then as hex, with the same time and bytes.
            if (m_CommsEventDelegate.SubscriberCount > 0)
            {
                var hexComms = new DataComms(qpcTXTime,
                                      TXData,
                                      DataComms.CommsType.Raw,
                                      DataComms.DataCommsDirection.Outbound);

                var asciiComms = new DataComms(qpcTXTime,
                                      TXData,
                                      DataComms.CommsType.Decoded,
                                      DataComms.DataCommsDirection.Outbound);

                m_DataCommsBuffer.Add(asciiComms);
                m_DataCommsBuffer.Add(hexComms);
            }
        }

        /// <summary>
        /// Called when there is a serialized time stamped message that needs to be sent out the communications 
        /// interface.
        /// </summary>
        /// <param name="DecodedData">The data that is been serialized.</param>
        protected virtual void AppendDataCommsToBuffer(SortedList<InstrumentTime, string> DecodedData, DataPacket ReceivedRawData)
        {
            // A null decode result adds nothing, not even the raw hex packet.
            if (DecodedData == null)
            {
                return; 
            }

            if (m_CommsEventDelegate.SubscriberCount > 0)
            {
                // Each decoded telegram is queued as ASCII under its own key time. The raw packet
                // is then added once as hex with its arrival timestamp.
                foreach (KeyValuePair<InstrumentTime, string> kvp in DecodedData)
                {
                    m_DataCommsBuffer.Add(new DataComms(kvp.Key, Encoding.Default.GetBytes(kvp.Value), DataComms.CommsType.Decoded, DataComms.DataCommsDirection.Inbound));
                }
                if ((ReceivedRawData != null) && ReceivedRawData.Count>0)
                {
                    m_DataCommsBuffer.Add(new DataComms(ReceivedRawData.Timestamp, ReceivedRawData.GetBytes(), DataComms.CommsType.Raw, DataComms.DataCommsDirection.Inbound));
                }
            }
        }

        /// <summary>
        /// Broadcasts to subscribers of the ManualCommandTool data streaming events to the tool.
        /// </summary>
        public virtual void BroadcastToManualCommandTool(string sReply)
        {

        }

        #endregion
        
        #region Private Methods

        /// <summary>
        /// Stream processing handler called by tss/bat file server
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        protected void ReceiveStreamProc(Object o, EventArgs e)
        {
            // Handles primary link data. It counts the event, passes the raw text to the manual
            // command hook, decodes, and when decoding returns a list it queues the comms output
            // and writes the log.
            try
            {
                ReceivedDataEventArgs eventArgs = (e as ReceivedDataEventArgs);
                if (eventArgs != null)
                {
                    bool bDecodedOk;
                    byte[] RxData =  eventArgs.DataPkt.GetBytes();
                    // Events without bytes are ignored and do not increment the packet count.
                    if ( (RxData != null) && (RxData.Length > 0) )
                    {
                        m_nPrimaryPacketCount++;

                        BroadcastToManualCommandTool(Encoding.Default.GetString(RxData));
                    
                        SortedList<InstrumentTime, string> DecodedList = DecodeReceiveStream(eventArgs, out bDecodedOk, PortAllocation.Primary);

                        if (DecodedList != null)
                        {
                            //notify anyone who is listening.
                            AppendDataCommsToBuffer(DecodedList, eventArgs.DataPkt);

                            // Dump the decoded data to the Scout file, not the Raw data.
                            try
                            {
                                // In decoded mode the first logged telegram carries the number of
                                // receive events since the last log, and later telegrams from the
                                // same batch show 0. Example: three partial packets and then a
                                // decode of two telegrams log "(3)" and "(0)".
                                if (s__bLogDecodedComms)
                                {
                                    foreach (KeyValuePair<InstrumentTime, string> DecodedItem in DecodedList)
                                    {
                                        LogDataToDisk(DecodedItem.Key, Encoding.Default.GetBytes(DecodedItem.Value), @"(" + m_nPrimaryPacketCount.ToString() + @")");
                                        m_nPrimaryPacketCount = 0;
                                    }
                                }
                                else
                                {
                                    // In raw mode the whole received packet is logged once with
                                    // its timestamp. This happens only when the decode returned a
                                    // list, because the block above is skipped on null.
                                    LogDataToDisk(eventArgs.DataPkt.Timestamp, RxData, @"(" + m_nPrimaryPacketCount.ToString() + @")");
                                    m_nPrimaryPacketCount = 0;
                                }
                            }
                            catch (Exception sde)
                            {
                                WindowsEvent.Log(sde.Message);
                            }

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

        }

        /// <summary>
        /// Handles secondary link data the same way, with two differences: the manual command hook
        /// is not called, and in raw mode the packet is logged even when decoding returned null.
        /// </summary>
        protected void ReceiveSecondaryStreamProc(Object o, EventArgs e)
        {
            try
            {
                ReceivedDataEventArgs eventArgs = (e as ReceivedDataEventArgs);
                if (eventArgs != null)
                {
                    bool bDecodedOk;
                    byte[] RxData = eventArgs.DataPkt.GetBytes();
                    if ((RxData != null) && (RxData.Length > 0))
                    {
                        m_nSecondaryPacketCount++;

                        SortedList<InstrumentTime, string> DecodedList = DecodeReceiveStream(eventArgs, out bDecodedOk, PortAllocation.Secondary);

                        //notify anyone who is listening.
                        AppendDataCommsToBuffer(DecodedList, eventArgs.DataPkt);

                        // Dump the decoded data to the Scout file, not the Raw data.
                        try
                        {
                            if (s__bLogDecodedComms)
                            {
                                // In decoded mode nothing is logged for a null result, so the
                                // secondary count keeps growing until a decode succeeds.
                                if (DecodedList != null)
                                {
                                    foreach (KeyValuePair<InstrumentTime, string> DecodedItem in DecodedList)
                                    {
                                        LogDataToDisk(DecodedItem.Key, Encoding.Default.GetBytes(DecodedItem.Value), @"(" + m_nSecondaryPacketCount.ToString() + @")");
                                        m_nSecondaryPacketCount = 0;
                                    }
                                }
                            }
                            else
                            {
                                LogDataToDisk(eventArgs.DataPkt.Timestamp, RxData, @"(" + m_nSecondaryPacketCount.ToString() + @")");
                                m_nSecondaryPacketCount = 0;
                            }
                        }
                        catch (Exception sde)
                        {
                            WindowsEvent.Log(sde.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion

        protected TimeSpan GetLastUpdateTimeInterval()
        {
            // Returns the stored interval as is.
            return m_LastUpdateInterval;
        }

        /// <summary>
        /// Indicates that this device should cancel any action it is performing at the moment.
        /// If delegated to internal device, this results in the command being cancelled in any
        /// current communications state.
        /// 
        /// At the moment UserCancelled can only notify devices i.e calls at the client side will fail
        /// should the user wany (forcibly) to cancel.
        /// </summary>
        public override void Ignore()
        {
            // Records Ignore only when a primary link exists, so a waiting ExecuteCommands treats
            // the failed command as passed. Without a link, a Failed event is published instead.
            if (m_IgnoreRetryCancel != null)
            {
                if (m_ICommunicationDevice != null)
                {
                    m_IgnoreRetryCancel.Ignore();
                    PublishCommandSequenceEvent(CommandSequenceState.Notification, "Ignoring Command", false, true);
                }
                else
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No communications port selected", false, true);
                }
            }
        }

        public override void Retry()
        {
            if (m_IgnoreRetryCancel != null)
            {
                if (m_ICommunicationDevice != null)
                {
                    // Records Retry, which makes a waiting ExecuteCommands rerun the failed
                    // command. It needs a primary link like Ignore does.
                    m_IgnoreRetryCancel.Retry();
                    PublishCommandSequenceEvent(CommandSequenceState.Notification, "Retrying command", false, true);
                }
                else
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No communications port selected", false, true);
                }
            }
        }

        public override void Fail()
        {
            if (m_IgnoreRetryCancel != null)
            {
                if (m_ICommunicationDevice != null)
                {
                    // Cancels the command in flight before recording Cancel, so a blocked Execute
                    // returns and a waiting sequence stops. A notification and a Completed event
                    // follow.
                    if (m_CurrentCommand != null)
                    {
                        m_CurrentCommand.Cancel();
                    }
                    m_IgnoreRetryCancel.Cancel();
                    PublishCommandSequenceEvent(CommandSequenceState.Notification, "Command cancelling", false, true);
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
                }
                else
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No communications port selected", false, true);
                }
            }
        }

    }
