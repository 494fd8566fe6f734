/*
 * Builds text commands for an acoustic transceiver, or for a beacon reached through it, then sends
 * them and judges the replies. Subclasses supply the raw command text and mnemonic, and may
 * override decoding. Execute picks a timeout, sends through the transceiver with retries, accepts
 * a reply only after it passes the validity checks and DecodeReply, then publishes link
 * diagnostics and records the interrogation time. A static failure counter is shared by every
 * command instance: once it reaches two, the transceiver is marked uninitialised, and later remote
 * commands refuse to run until something sets it initialised again. Static tables, loaded once,
 * decide which protocol options each firmware version supports.
 */
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.ApplicationSettings;
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Ixmebex.UsageCounters;

namespace TypeIVCommandSet
{
    /// <summary>
    /// Base class for all RT4/5/6 commands
    /// </summary>
    public abstract class _TypeIV_Command : Command, ITestCommand
    {
        /// <summary>
        /// Coarse classification of a reply body made by CheckReplyPayload; Unknown also covers
        /// empty replies and replies that demand re-authentication.
        /// </summary>
        protected enum PayloadContent
        {
            Unknown = -1,
            Ok = 0,
            No_Reply = 1,
            No_Data = 2,
        }
        /// <summary>
        /// Application settings opened once by the static constructor and read there for the
        /// time-sync flag.
        /// </summary>
        protected static Ixmebex.ApplicationSettings.ApplicationSerializer s__ApplicationSettings;
        /// <summary>
        /// Shared by all instances: Execute rewrites it from the job's operating depth whenever a
        /// command overrides the telemetry wait, so one command's value carries over to the next if
        /// parsing later fails.
        /// </summary>
        protected static int             s_DefaultCommandTimeoutMilliSeconds = 0;
        /// <summary>
        /// When false, ValidOptionForProtocolVersion rejects ProtocolOptions.Time for every
        /// transceiver, which suppresses the time prefix built by GetScheduledTimeString.
        /// </summary>
        protected static bool            s__bUseTimeSync;
        protected static System.Text.RegularExpressions.Regex s__FirmwareVersionParser;
        protected static System.Text.RegularExpressions.Regex s__AddressParser;
        /// <summary>
        /// Keys are the protocol version that introduced the listed options;
        /// ValidOptionForProtocolVersion treats them as cumulative, so a version also gets the
        /// options of every smaller key.
        /// </summary>
        protected static Dictionary<double, List<ProtocolOptions>> s__ProtocolOptions;
        /// <summary>
        /// Extra table key whose options are only treated as supported by an exact version match or
        /// a higher version that is in the table; it is excluded when finding the highest ordinary
        /// version.
        /// </summary>
        private static double s__ENGINEERINGVERSION = 9.00;
        /// <summary>
        /// Consecutive sends that produced no data buffer at all, counted across all command
        /// instances; any received, non-aborted buffer resets it to zero.
        /// </summary>
        public static int s__ReceivedNothingAtAll = 0;
        /// <summary>
        /// Extra milliseconds a subclass can add to the per-try timeout; ignored when
        /// m_nOveriddnTimeout is set.
        /// </summary>
        protected int m_nAdditionalTimeout_ms;
        bool m_bUseDepthOverTelemetryWait;
        private ITransceiver m_Transceiver;
        private IBeacon m_Beacon;
        /// <summary>
        /// Event ID under which Execute schedules the transmission time and the ranging transmit
        /// pulse for this command.
        /// </summary>
        protected ushort m_nTelemetryEventID;

        public abstract string CreateCommand();

        protected abstract string GetCommandMnemonic();

        /// <summary>
        /// Runs once per process before first use, so the time-sync setting is read at start-up and
        /// later changes to it are not seen by this class.
        /// </summary>
        static _TypeIV_Command()
        {
            s__ApplicationSettings = Ixmebex.ApplicationSettings.ApplicationSerializer.Open(false);
            s_DefaultCommandTimeoutMilliSeconds = 0;  // default to zero
            s__bUseTimeSync = Convert.ToBoolean(s__ApplicationSettings.GetSettingsData("DeviceManager", "UseTimeSync", "true"));

            // Named groups are read by name, so their names must stay unchanged while code uses
            // them.
            s__FirmwareVersionParser = new Regex("FV(?<FirmwareVersion> ([0-9a-z]+[\\.]?)+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
            // Captures the first run of digits after a colon; GetAddress reads it.
            s__AddressParser = new Regex(":(?<Address>\\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

            s__ProtocolOptions = new Dictionary<double, List<ProtocolOptions>>();

            // Each version key may appear only once; Dictionary.Add throws on a duplicate, which
            // would fail the static constructor and make the whole type unusable.
            s__ProtocolOptions.Add(2.02, new List<ProtocolOptions> { ProtocolOptions.TS9 });
            s__ProtocolOptions.Add(2.00, new List<ProtocolOptions> { ProtocolOptions.ExtendedDoppler });
            s__ProtocolOptions.Add(1.14, new List<ProtocolOptions> { ProtocolOptions.TTF });
            s__ProtocolOptions.Add(1.13, new List<ProtocolOptions> { ProtocolOptions.SMS });
            s__ProtocolOptions.Add(1.12, new List<ProtocolOptions> { ProtocolOptions.HPTInternalAttitudeCapability });
            s__ProtocolOptions.Add(1.11, new List<ProtocolOptions> { ProtocolOptions.PVTTelemetryParameter, ProtocolOptions.SXCPerChannelParameter });
            s__ProtocolOptions.Add(1.10, new List<ProtocolOptions> { ProtocolOptions.Time, ProtocolOptions.CommandTagging });
            s__ProtocolOptions.Add(s__ENGINEERINGVERSION, new List<ProtocolOptions> { ProtocolOptions.DiscoveryJxJy });
        }
        /// <summary>
        /// Absolute time written into the TDS/NS prefix; it is measured from m_BaseDateTime.
        /// </summary>
        protected CommonTime m_messageValidityTime = CommonTime.MinValue;
        protected bool   m_bCheckAddress = true;
        /// <summary>
        /// Maximum send attempts per Execute call; also passed through to TransmitReceive.
        /// </summary>
        protected int m_nRetries = 3;
        /// <summary>
        /// -1 means no override; any other value replaces the computed per-try timeout before the
        /// remote transmission allowance is added.
        /// </summary>
        protected int m_nOveriddnTimeout = -1;
        /// <summary>
        /// Address text used in place of a configured beacon when the command is built for a beacon
        /// known only by its discovered address.
        /// </summary>
        protected string m_sDiscoveredBeaconAddress = string.Empty;
        private List<string> m_sUpdatedParametersList = new List<string>();
        /// <summary>
        /// Reply segments are separated by '&gt;', and SplitReplies drops the delimiter itself.
        /// </summary>
        private readonly string[] m_messageDelimiter = new string[1] { ">" };
        /// <summary>
        /// Epoch for the seconds and nanoseconds written by GetScheduledTimeString.
        /// </summary>
        private readonly CommonTime m_BaseDateTime = new CommonTime(1970, 1, 1);
        private List<IDataItem> m_CommandResultList = new List<IDataItem>();
        private CommandMode m_eCommandMode = CommandMode.Undefined;
        /// <summary>
        /// All makes ValidOptionForProtocolVersion pass unconditionally; subclasses narrow it to
        /// gate a command on firmware version.
        /// </summary>
        private ProtocolOptions m_eProtocolOptions = ProtocolOptions.All;
        /// <summary>
        /// Only consulted for the discovered-address path, where the 6-7 kHz band adds the ";LMF"
        /// marker.
        /// </summary>
        private Frequency_Band m_FrequencyBand = Frequency_Band.MF;

        public _TypeIV_Command()
        {
        }

        /// <summary>
        /// Normal construction for a command sent to a configured beacon, or to the transceiver
        /// itself when bIsLocal is true.
        /// </summary>
        public _TypeIV_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal, CommandMode commandMode = CommandMode.Undefined, ushort nTelemetryEventId = 0)
            : this()
        {
            Beacon = iBeacon;
            Transceiver = iTransceiver;
            IsLocalCommand = bIsLocal;
            m_eCommandMode = commandMode;
            m_nTelemetryEventID = nTelemetryEventId;

        }

        /// <summary>
        /// For a beacon that has no IBeacon object; FormatLocalAndCheckForWakeup then uses
        /// sAddress, fixed W1/W2 wake-ups and default telemetry speeds.
        /// </summary>
        public _TypeIV_Command(ITransceiver iTransceiver, bool bIsLocal, string sAddress, Frequency_Band freqBand = Frequency_Band.MF)
            : this()
        {
            Beacon = null;
            Transceiver = iTransceiver;
            IsLocalCommand = bIsLocal;
            m_sDiscoveredBeaconAddress = sAddress;
            m_eCommandMode = CommandMode.Undefined;
            m_FrequencyBand = freqBand;
        }

        /// <summary>
        /// Sets both a beacon and a discovered address; since the beacon is not null, command
        /// formatting takes the beacon branch and sAddress is not used there.
        /// </summary>
        public _TypeIV_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal, string sAddress, Frequency_Band freqBand = Frequency_Band.MF)
            : this()
        {
            Beacon = iBeacon;
            Transceiver = iTransceiver;
            IsLocalCommand = bIsLocal;
            m_sDiscoveredBeaconAddress = sAddress;
            m_eCommandMode = CommandMode.Undefined;
            m_FrequencyBand = freqBand;
        }

        /// <summary>
        /// A reply holding ":FL" flags the transceiver's current settings for re-authentication;
        /// with no transceiver nothing is flagged and false is returned.
        /// </summary>
        public bool NeedsReAuthenticating(string sReply)
        {
            var bNeedsAuthentication = false;
            if (sReply.Contains(":FL"))
            {
                if (Transceiver != null)
                {
                    Transceiver.GetCurrentSettings().NeedsReAuthentication = true;
                    bNeedsAuthentication = true;
                }
            }

            return bNeedsAuthentication;
        }

        /// <summary>
        /// When set, the discovered-address path sends TS_9/RTS_9 telemetry speeds instead of the
        /// defaults from BeaconProperties.
        /// </summary>
        public bool UseTs9Telemetry { get; set; }

        /// <summary>
        /// Subclasses return false to make Execute succeed at once without sending anything.
        /// </summary>
        protected virtual bool NeedToSendTelemetry()
        {
            return true;
        }

        public override bool Execute()
        {
            return Execute(InstrumentTime.MinValue);
        }

        /// <summary>
        /// TXTime of MinValue means send now; any other value schedules the send and, on a
        /// ranging-capable transceiver, a transmit pulse tied to m_nTelemetryEventID.
        /// </summary>
        protected bool Execute(InstrumentTime TXTime)
        {
            if(!NeedToSendTelemetry())
            {
                return true;
            }
            // Remote commands need an initialised transceiver; local ones are still allowed so
            // they can be used to bring the link back up.
            if (Transceiver != null && (!Transceiver.IsInitialised) && (!IsLocalCommand))
            {
                return false;
            }

            // A local command whose protocol option this firmware lacks is treated as done,
            // returning true without sending, as long as the transceiver has current settings.
            if (!ValidOptionForProtocolVersion(Transceiver, ProtocolOption,IsLocalCommand) && IsLocalCommand)
            {
                if (Transceiver != null && Transceiver.GetCurrentSettings() != null)
                {
                    return true;
                }
            }

            var nTryCount = 0;
            var bReplyValid = false;

            // Immediate remote sends wait 1.2 s before starting; scheduled sends skip this pause.
            if (!IsLocalCommand && TXTime == InstrumentTime.MinValue)
            {
                Thread.Sleep(1200);   // give som time to Tx Params
            }

            if (Transceiver != null)
            {
                var rangingDevice = Transceiver as Ixmebex.DeviceManager.Interface.IRanging;

                // The transmit time is TXTime plus the transceiver's TransmitWait in seconds, for
                // example TXTime + 3 s when TransmitWait is 3; any other case clears the scheduled
                // time for this event ID.
                if (rangingDevice != null && TXTime != InstrumentTime.MinValue && !IsLocalCommand)
                {
                    var transmitPulse = new Ixmebex.Acoustics.TransmitPulse(Beacon.ReplyChannel, 123, Transceiver.GetCurrentSettings().TransmitWait, (int)Beacon.GetCurrentSettings().FrequencyBand);

                    var TXSpacing = TimeSpan.FromSeconds(Transceiver.GetCurrentSettings().TransmitWait);
                    Transceiver.SetTransmissionTime(m_nTelemetryEventID, TXTime + TXSpacing);

                    rangingDevice.AddTransmitPulse(m_nTelemetryEventID, m_nTelemetryEventID, new List<ITransmitPulse> { transmitPulse });
                }
                else
                {
                    Transceiver.SetTransmissionTime(m_nTelemetryEventID, InstrumentTime.MinValue);
                }

                var pDataBuffer = (Ixmebex.Communication.DataBuffer)null;

                // Counted once per Execute call, not once per retry.
                IncrementCommandTryCount();

                // Local commands use a 2 s base; remote ones replace it with a value based on
                // depth or on TelemetryWait.
                var nTimeout = 2000;

                if (!IsLocalCommand)
                {
                    if (OverrideTelemetryWait)
                    {
                        var pSerializer = Ixmebex.ApplicationSettings.ApplicationSerializer.Open(false);

                        if (pSerializer != null)
                        {
                            try
                            {
                                // The argument is twice the job's DefaultOperatingDepthMetres plus
                                // 2000; a missing or unparsable setting is logged and the previous
                                // shared value is kept, which starts at 0.
                                s_DefaultCommandTimeoutMilliSeconds = Command.CalculateTimeoutMillisecsFromOperatingRange(double.Parse(pSerializer.GetSettingsData("Job", "DefaultOperatingDepthMetres"), System.Globalization.CultureInfo.InvariantCulture) * 2 + 2000);
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex);
                            }
                        }

                        nTimeout = s_DefaultCommandTimeoutMilliSeconds;
                    }
                    else
                        if (Beacon != null)
                        {
                            // A zero or negative TelemetryWait falls back to 10 s.
                            nTimeout = (int)Beacon.TelemetryWait * 1000;
                            if (nTimeout <= 0)
                            {
                                nTimeout = 10000;
                            }
                        }
                }
                bool beaconRequestDisabled = false;
                if (!IsLocalCommand &&
                     Beacon != null
                   )
                {
                    // With beacon requests disabled by the user, the retry loop keeps going even
                    // after the command is cancelled.
                    beaconRequestDisabled = Beacon.GetCurrentSettings().UserDisableBeaconRequest;
                }
                var sCommand = CreateCommand();

                if (string.IsNullOrEmpty(sCommand))
                {
                    // MTC Utility - Boot image load - there is no command created, just return true.
                    return true;
                }

                // The CR LF terminator is added here, after the empty check, so CreateCommand must
                // return text without it.
                sCommand = string.Format("{0}\r\n", sCommand);

                // nTryCount is post-incremented in the condition: with three retries, tries 1 to 3
                // run, and a failing third try leaves nTryCount at 4; a valid reply stops the loop
                // before the increment.
                while (!bReplyValid && (nTryCount++ < m_nRetries && (!m_bCancelled | beaconRequestDisabled)))
                {
                    if (!IsLocalCommand)
                    {
                        Ixmebex.UsageCounters.UsageCounterManager.IncrementCounter(Category.BootP, 1, false);
                    }

                    // The flag lives on the base command and is not reset here, so the information
                    // is published at most once per command instance, even across repeated Execute
                    // calls.
                    if (!m_bHasInformationbeenSentAlready)
                    {
                        PublishCommandInformation();
                        m_bHasInformationbeenSentAlready = true;
                    }

                    if (nTryCount > 1)
                    {
                        PublishCommandEvent(DeviceEvents.CommandRetry);
                    }

                    // Example: TelemetryWait 5 s gives 5000 + 1000 + 0 = 6000 ms, and a remote
                    // command then adds 2000 to reach 8000 ms per try.
                    int nFullTimeout = (nTimeout + 1000 + m_nAdditionalTimeout_ms);
                    if (m_nOveriddnTimeout != -1)
                    {
                        nFullTimeout = m_nOveriddnTimeout;
                    }

                    if (nFullTimeout > 0 && !IsLocalCommand) nFullTimeout += 2000;  // Add an estimate for transmission time
                    // The passed-in retry count and address check are handled by TransmitReceive;
                    // a false result or a null buffer both count as receiving nothing.
                    if (Transceiver.TransmitReceive(sCommand, nFullTimeout, m_nRetries, out pDataBuffer, 0, m_bCheckAddress, TXTime) == true)
                    {
                        if (pDataBuffer != null)
                        {
                            // An aborted buffer stops all further tries at once, and the command
                            // then ends as having no reply.
                            if (pDataBuffer.Aborted)
                            {
                                break;
                            }

                            else
                            {
                                s__ReceivedNothingAtAll = 0;
                                // Reply bytes are decoded with Encoding.Default, the system ANSI
                                // code page on .NET Framework.
                                var sData = System.Text.Encoding.Default.GetString(pDataBuffer.GetDataAsArray());

                                // In covert mode, a reply holding one of the ranging markers is
                                // accepted as valid without any decoding or diagnostics.
                                if (!IsLocalCommand &&
                                     Beacon != null &&
                                     Beacon.GetCurrentSettings().CovertMode &&
                                     Is6GRangingCommand(sData)
                                   )
                                {
                                    bReplyValid = true;
                                }
                                else
                                {
                                    // A NO_REPLY marker rejects the reply unless an SMS payload is
                                    // also present; SYSMSG always rejects it.
                                    if (IsValidReply(sCommand, sData) &&
                                        (!sData.Contains(@"NO_REPLY") || sData.Contains(@"SMS:")) &&
                                        !sData.Contains("SYSMSG"))
                                    {
                                        // DecodeReply gets the buffer's time stamp, so subclasses
                                        // can tie decoded results to when the reply arrived.
                                        bReplyValid = DecodeReply(sData, pDataBuffer.GetTimeStamp());
                                        if (bReplyValid == true)
                                        {
                                            PublishAcousticLinkDiagnostics(sData);

                                            //
                                            // Record that we have sent this beacon an interrogation and ranging message.
                                            // The **next** command sent to the beacon will include the wakeup parameter to
                                            // tell the beacon to go out briefly back into high power mode to wait for
                                            // further commands (which will only be wakeup tones if it is in low power mode).
                                            //
                                            if (!IsLocalCommand 
                                                && Beacon != null)
                                                WakeupToneControl.SetInterrogationTime(Beacon.GetDeviceInstanceUID(), PCInstrumentTime.Now);
                                        }
                                    }
                                    else
                                    {
                                        // A rejected reply records MinValue as the beacon's
                                        // interrogation time in place of the current time.
                                        if (!IsLocalCommand && Beacon != null)
                                            WakeupToneControl.SetInterrogationTime(Beacon.GetDeviceInstanceUID(), PCInstrumentTime.MinValue);
                                        PublishCommandEvent(Ixmebex.Communication.DeviceEvents.UnknownCommandReplyReceived);
                                    }
                                }
                            }

                            // Waits one second before the next try whenever a buffer arrived but
                            // produced no valid reply, including after the last try.
                            if (!bReplyValid)
                            {
                                System.Threading.Thread.Sleep(1000);
                            }

                        }
                        else
                        {
                            PublishCommandEvent(DeviceEvents.UnknownCommandReplyReceived);
                            s__ReceivedNothingAtAll++;
                        }
                    }
                    else
                    {
                        s__ReceivedNothingAtAll++;
                    }
                    // Every failed remote try adds to the usage counter, not just the final one.
                    if (!IsLocalCommand && !bReplyValid)
                    {
                        Ixmebex.UsageCounters.UsageCounterManager.IncrementCounter(Category.TotalNoReply, 1, false);

                    }
                    // Because the counter is static, a failure in this command and one left over
                    // from an earlier command can together end this loop.
                    if (s__ReceivedNothingAtAll >= 2)
                    {
                        break;

                    }
                }
                //
                // RT Station - if we didnt get a reply to our RR message then we will need to re-authenticate
                //
                if (s__ReceivedNothingAtAll >= 2)
                {
                    // Forces remote commands to fail fast until the transceiver is initialised
                    // again.
                    Transceiver.IsInitialised = false;
                }
                else
                {
                    // After all tries are spent (nTryCount > m_nRetries), a local command other
                    // than RR also marks the transceiver uninitialised; a single-retry setting
                    // never does this.
                    if (nTryCount > m_nRetries && m_nRetries > 1 && !sCommand.Contains(@"<RR") && IsLocalCommand)
                    {
                        Transceiver.IsInitialised = false;
                    }
                }
            }

            // NoReplyAction runs for every failure path, including aborted buffers and
            // transceiver-less commands.
            if (!bReplyValid)
            {
                NoReplyAction();
            }
            return bReplyValid;
        }

        /// <summary>
        /// RT6000 special commands that don't need re-sending if they fail.
        /// </summary>
        public bool Is6GRangingCommand(string sReply)
        {
           // Plain substring checks, so a marker appearing anywhere in the reply counts.
           return  sReply.Contains("<IR") ||
                   sReply.Contains("<IT") ||
                   sReply.Contains("<BR") ||
                   sReply.Contains("<RR");
        }

        /// <summary>
        /// Base decoding only checks the reply against the command mnemonic; subclasses override it
        /// to parse the payload and fill CommandResultList.
        /// </summary>
        public virtual bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            return IsValidReply(GetCommandMnemonic(), sReply);
        }

        public List<IDataItem> CommandResultList
        {
            get { return m_CommandResultList; }
            set { m_CommandResultList = value; }
        }

        public CommandMode Mode
        {
            get { return m_eCommandMode; }
        }


        /// <summary>
        /// Builds the regex exposed through CommandParser; with IgnorePatternWhitespace set,
        /// literal spaces in the pattern must be escaped.
        /// </summary>
        public void ConfigureDecoder(string sRegularExpressionDecode)
        {
            m_RegularExpression = new Regex(sRegularExpressionDecode, (RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant));
        }

        /// <summary>
        /// Band given at construction for discovered-address commands; it defaults to 10-14 kHz.
        /// </summary>
        public Ixmebex.Acoustics.Interfaces.Frequency_Band FrequencyBand { get { return m_FrequencyBand; } }
        /// <summary>
        /// Implement this on each command if required.
        /// </summary>
        protected virtual void PublishCommandInformation()
        {
        }

        protected bool OverrideTelemetryWait
        {
            get { return m_bUseDepthOverTelemetryWait; }
            set { m_bUseDepthOverTelemetryWait = value; }
        }

        protected ProtocolOptions ProtocolOption
        {
            get { return m_eProtocolOptions; }
            set { m_eProtocolOptions = value; }
        }

        protected bool IsValidReply(string sCommand, string sReply)
        {
            var bReply = false;

            // The command text is inserted into the pattern unescaped, so regex metacharacters in
            // it act as pattern syntax.
            var commandParser = new System.Text.RegularExpressions.Regex(string.Format("<?|>?(?<Command>{0})", sCommand), (RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant));

            if (commandParser != null)
            {
                bReply = commandParser.IsMatch(sReply);
            }
            return bReply;
        }

        /// <summary>
        /// May be null for discovered-address commands; remote code paths check it before use.
        /// </summary>
        public IBeacon Beacon
        {
            get { return m_Beacon; }
            set { m_Beacon = value; }
        }

        /// <summary>
        /// An explicitly set transceiver wins; otherwise the beacon's telemetry transceiver is
        /// used, and the result is null when neither exists.
        /// </summary>
        public ITransceiver Transceiver
        {
            get
            {
                ITransceiver iTransceiver = null;
                if (m_Transceiver == null)
                {
                    if (Beacon != null)
                    {
                        iTransceiver = Beacon.TelemetryTransceiver;
                    }
                }
                else
                {
                    iTransceiver = m_Transceiver;
                }
                return iTransceiver;
            }
            set { m_Transceiver = value; }
        }

        protected string GetScheduledTimeString()
        {
            var sTime = string.Empty;

            // Only local commands on firmware that supports the Time option get a prefix; all
            // others get an empty string.
            if (ValidOptionForProtocolVersion(Transceiver, ProtocolOption,IsLocalCommand) && IsLocalCommand)
            {
                TimeSpan js = (m_messageValidityTime - m_BaseDateTime);
                // A tick is 100 ns: for 1.5 s after the epoch, ticks are 15,000,000, giving 1
                // second and (15,000,000 - 10,000,000) x 100 = 500,000,000 ns.
                var CommonTimeInSecs = js.Ticks / 10000000;
                var CommonTimeInNS = (js.Ticks - CommonTimeInSecs * 10000000) * 100;


                // Ends with a comma so it can sit directly in front of the command's next
                // parameter.
                sTime = string.Format("TDS{0};NS{1},", CommonTimeInSecs, CommonTimeInNS);
            }

            return sTime;
        }

        /// <summary>
        /// Events go to the transceiver for local commands and to the beacon for remote ones; a
        /// target that is not a Device_Base gets nothing.
        /// </summary>
        protected void PublishCommandEvent(Ixmebex.Communication.DeviceEvents eDeviceEvent, string sParams = "")
        {
            Device_Base pB = null;

            if (IsLocalCommand)
            {
                if (Transceiver != null)
                {
                    pB = Transceiver as Device_Base;
                }
            }
            else
            {
                if (Beacon != null)
                {
                    pB = Beacon as Device_Base;
                }
            }

            if (pB != null)
            {
                if (!String.IsNullOrEmpty(sParams))
                {
                    pB.PublishEvent(eDeviceEvent, sParams);
                }
                else
                {
                    pB.PublishEvent(eDeviceEvent);
                }
            }
        }

        /// <summary>
        /// Decides nearly every branch: addressing, timeouts, event targets, UID source and
        /// protocol option checks.
        /// </summary>
        protected bool IsLocalCommand
        {
            get { return m_bIsLocal; }
            set { m_bIsLocal = value; }
        }
        private bool m_bIsLocal;
        private Regex m_RegularExpression;
        /// <summary>
        /// Null until ConfigureDecoder has been called.
        /// </summary>
        protected Regex CommandParser
        {
            get { return m_RegularExpression; }
        }

        /// <summary>
        /// Needs both a transceiver and a beacon; any missing piece just skips publishing, and
        /// exceptions are logged, never rethrown.
        /// </summary>
        protected void PublishAcousticLinkDiagnostics(string sReply)
        {
            // extract the IFL and SNR and XCOR echo all the way to ATU.

            try
            {
                if(string.IsNullOrEmpty(sReply))
                {
                    return;
                }
                if (Transceiver == null)
                {
                    return;
                }

                if (Beacon == null)
                {
                    return;
                }

                // Link measurements are parsed only from the text starting at the first '['; a
                // reply without one publishes nothing.
                int nLeftSquare = sReply.IndexOf(@"[");

                if (nLeftSquare > -1)
                {
                    string info = sReply.Substring(nLeftSquare);
                    if (!string.IsNullOrEmpty(info))
                    {
                        USBLRangeObs observation = new USBLRangeObs();
                        observation.Range.Diagnostics.InterferenceLevelValue = RR_Command.GetSignalIFL(info);
                        observation.Range.Diagnostics.AmplitudeValue = RR_Command.GetSignalDBV(info);
                        // The parsed 1 Hz signal-to-noise value is shifted by a fixed 20.97 before
                        // storing.
                        observation.Range.Diagnostics.SignalToNoiseValue = RR_Command.GetSignalToNoise1Hz(info, true) - 20.97;
                        observation.Range.Diagnostics.CrossCorrelationValue = RR_Command.GetCrossCorrelation(info, true);

                        // Both nodes carry a zero time offset and the observation has no time
                        // stamp, so it records link quality, not a timed range.
                        observation.Nodes.Add(new Node(TimeSpan.FromMilliseconds(0), Beacon.GetCurrentSettings().DeviceUID));
                        observation.Nodes.Add(new Node(TimeSpan.FromMilliseconds(0), Transceiver.GetTransceiverUID()));
                        observation.TimeStamp = InstrumentTime.MinValue;

                        Transceiver.BroadcastObservations(new DeviceObservationEventArgs(
                             new List<IDataItem> { observation }
                             ));
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.Message);
            }
        }

        /// <summary>
        /// Order matters: FAILED wins over every other marker, NO_REPLY or SYSMSG over NO_DATA, and
        /// NO_DATA over BUSY; any other non-empty text is Ok.
        /// </summary>
        protected PayloadContent CheckReplyPayload(string sReply)
        {
            var eReplyValidity = PayloadContent.Unknown;

            if (!string.IsNullOrEmpty(sReply))
            {
                if (sReply.Contains(@"FAILED"))
                {
                    eReplyValidity = PayloadContent.No_Data;
                }
                else if (sReply.Contains(@"NO_REPLY") || sReply.Contains(@"SYSMSG"))
                {
                    eReplyValidity = PayloadContent.No_Reply;
                }
                else if (sReply.Contains(@"NO_DATA"))
                {
                    eReplyValidity = PayloadContent.No_Data;
                }
                else if (sReply.Contains(@"BUSY"))
                {
                    eReplyValidity = PayloadContent.No_Reply;
                }
                else
                {
                    eReplyValidity = PayloadContent.Ok;
                }

                // A ":FL" marker overrides the result to Unknown and, as a side effect, flags the
                // transceiver for re-authentication.
                if (NeedsReAuthenticating(sReply))
                {
                    eReplyValidity = PayloadContent.Unknown;
                }
            }

            return eReplyValidity;
        }


        /// <summary>
        /// Returns null when the chosen device does not implement IType4Device.
        /// </summary>
        protected DeviceUID GetDeviceUID()
        {
            DeviceUID uid = null;
            Ixmebex.DeviceManager.TransceiverInterface.IType4Device device = null;

            if (IsLocalCommand)
            {
                device = Transceiver as Ixmebex.DeviceManager.TransceiverInterface.IType4Device;
            }
            else
            {
                device = Beacon as Ixmebex.DeviceManager.TransceiverInterface.IType4Device;
            }

            if (device != null)
            {
                uid = device.GetDeviceUID();
            }

            return uid;
        }

        /// <summary>
        /// Appends addressing, wake-up and telemetry-speed fields for remote commands, then adds
        /// the transceiver ID prefix when one is set. Any exception is logged and swallowed, and
        /// sCommand keeps whatever was appended before the failure.
        /// </summary>
        protected virtual void FormatLocalAndCheckForWakeup(ref string sCommand, bool bForceNoWakeup = false)
        {
            try
            {
                if (!IsLocalCommand)
                {
                    // Default 6G speeds, used only by the discovered-address branch.
                    Transmit_Telemetry txSpeed = BeaconProperties.Get6GTransmitTelemetrySpeed();
                    Receive_Telemetry rxSpeed = BeaconProperties.Get6GReceiveTelemetrySpeed();

                    if (Beacon != null)
                    {
                        string extraText = string.Empty;

                        // ";LMF" is added right after the address for RT6 6000 beacons on a 10-14
                        // kHz transceiver.
                        if (Beacon.GetCurrentSettings().IsRT6_6000 && Transceiver.GetCurrentSettings().FrequencyBand == Frequency_Band.MF)
                        {
                            extraText = ";LMF";
                        }

                        // QuickSet channel information uses the address Value; otherwise the
                        // address object's string form is appended.
                        if (Beacon.Address.ChannelInformation != null && Beacon.Address.ChannelInformation is Ixmebex.Acoustics.Type4QuickSet)
                        {
                            sCommand += String.Format("{0}{1}", Beacon.GetCurrentSettings().Address.Value, extraText);
                        }
                        else
                        {
                            sCommand += String.Format("{0}{1}", Beacon.GetCurrentSettings().Address, extraText);
                        }

                        // 
                        // Force low level wakeup so that BIMEXO, which is the only command that might not get wakeup tones,
                        // doesn't get them.
                        //
                        if (!bForceNoWakeup)
                        {
                            // Wake-up fields are added only when WakeupToneControl says this
                            // beacon needs them now; each becomes ";W<n>" with the tone as a whole
                            // number.
                            var eWakeupTones = GetWakeups();

                            if (WakeupToneControl.WakeupToneRequiredTelemetry(Beacon.GetDeviceInstanceUID(), PCInstrumentTime.Now, Beacon))
                            {
                                foreach (var wakeUp in eWakeupTones)
                                {
                                    sCommand += string.Format(";W{0:0}", wakeUp);
                                }
                            }
                        }
                        // Speeds are written as their enum integer values, always last and after
                        // any wake-up fields.
                        sCommand += String.Format(";TS{0};RTS{1}", Convert.ToInt32(Beacon.TransmitTelemetry), Convert.ToInt32(Beacon.ReceiveTelemetry));
                    }
                    else
                    {
                        string extraText = string.Empty;
                        if (m_FrequencyBand == Frequency_Band.LMF)
                        {
                            extraText = ";LMF";
                        }
                        // Without a beacon object, both wake-up tones are always requested because
                        // no wake-up state can be checked.
                        sCommand += m_sDiscoveredBeaconAddress + extraText;
                        sCommand += ";W1;W2";

                        if (UseTs9Telemetry)
                        {
                            txSpeed = Transmit_Telemetry.Scheme9;
                            rxSpeed = Receive_Telemetry.Scheme9;
                        }

                        // Same ";TS..;RTS.." layout as the beacon branch, so replies can be parsed
                        // the same way.
                        sCommand += String.Format(";TS{0};RTS{1}", Convert.ToInt32(txSpeed), Convert.ToInt32(rxSpeed));
                    }
                }


             

                if (Transceiver != null)
                {
                    if (Transceiver.GetCurrentSettings() != null)
                    {

                        if (!string.IsNullOrEmpty(Transceiver.GetCurrentSettings().TransceiverID))
                        {
                            // Removes the first '<' and puts "<U<tid>," in front; for example
                            // "<ABC" with ID 7 becomes "<U7,ABC". With no '<' present, Remove
                            // throws, the catch logs it, and the command stays without the prefix.
                            string sTid = Transceiver.GetCurrentSettings().TransceiverID;
                            string sCommandText = string.Empty;
                            // Modify the command prefix to include the TID.
                            // First find and remove the "<R" at the beginning of the command.
                            sCommand = sCommand.Remove(sCommand.IndexOf("<", StringComparison.Ordinal), 1);

                            // Now create the new prefix.
                            sCommandText = String.Format("<U{0:0},{1}", sTid, sCommand);

                            sCommand = sCommandText;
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
        /// Requires a beacon; returns an empty list for WSM6Plus beacons, so those never get
        /// wake-up fields.
        /// </summary>
        protected List<int> GetWakeups()
        {
            var eWakeupTones = new List<int>();

            if (!Beacon.GetCurrentSettings().IsWSM6Plus)
            {                
                // A stored tone below L1 means no specific tone was chosen, so a pair is picked by
                // whether the beacon has wideband wake-up.
                if (Beacon.GetCurrentSettings().WakeupTone < (int)WakeupTone.L1)
                {
                    if (Beacon.HasWidebandWakeUp)
                    {
                        eWakeupTones.Add((int)WakeupTone.WW1);
                        eWakeupTones.Add((int)WakeupTone.WW2);
                    }
                    else
                    {
                        eWakeupTones.Add((int)WakeupTone.L1);
                        eWakeupTones.Add((int)WakeupTone.L2);
                    }
                }
                else if (Beacon.GetCurrentSettings().WakeupTone == (int)WakeupTone.NotWideband)
                {
                    eWakeupTones.Add((int)WakeupTone.L1);
                    eWakeupTones.Add((int)WakeupTone.L2);
                }
                else if (Beacon.GetCurrentSettings().WakeupTone == (int)WakeupTone.NotNarrowBand)
                {
                    eWakeupTones.Add((int)WakeupTone.WW1);
                    eWakeupTones.Add((int)WakeupTone.WW2);
                }
                else
                {
                    // Any other stored value is sent alone, as a single tone.
                    eWakeupTones.Add(Beacon.GetCurrentSettings().WakeupTone);
                }
            }
            return eWakeupTones;
        }

        /// <summary>
        /// Returns only the segments that contain commandIdentifier, each trimmed to start at it;
        /// for "&lt;AB:1&gt;junk&lt;CD:2" with "CD" the result is just "CD:2".
        /// </summary>
        protected List<string> SplitReplies(string reply, string commandIdentifier)
        {
            var splitReplies = new List<string>();
            //
            // Split the reply message into parts  - WSM may send multiple replies in one message,
            // some of which are a reply to our command, others are out of sequence replies to previous commands.
            //
            var aFmtParts = reply.Split(m_messageDelimiter, StringSplitOptions.RemoveEmptyEntries);
            foreach (var relpy in aFmtParts)
            {
                // Only the first occurrence inside each segment is used as the start point.
                if (relpy.Contains(commandIdentifier))
                    splitReplies.Add(relpy.Substring(relpy.IndexOf(commandIdentifier, StringComparison.Ordinal)));
            }
            return splitReplies;
        }

        /// <summary>
        /// Returns the text after sSeek in the first part that starts with it, or an empty string;
        /// for example "A1,B22,C3" split on ',' and seeking "B" gives "22".
        /// </summary>
        public static string GetParam(string sParams, char sSplit, string sSeek)
        {
            var sReply = "";

            string[] asReplySplit = sParams.Split(new char[] { sSplit });        // Split all parameters up.

            foreach (var sParam in asReplySplit)
            {
                // Look for an address parameter component.
                if (sParam.StartsWith(sSeek))
                {
                    sReply = sParam.Substring(sSeek.Length);   // Remove the ":" bit and anything before it.
                    break;
                }
            }

            return sReply;
        }
        
        /// <summary>
        /// Example: "&gt;XX:42;TS3" sets nAddress to 42 and returns true; without a colon followed
        /// by digits, nAddress is left as it was and false is returned.
        /// </summary>
        protected static bool GetAddress(string sReply, ref int nAddress)
        {
            var bReply = false;
            if (!string.IsNullOrEmpty(sReply))
            {
                if (s__AddressParser.IsMatch(sReply))
                {
                    var addressMatch = s__AddressParser.Match(sReply);
                    // Digit runs too large for an int throw OverflowException, which is not caught
                    // here.
                    nAddress = Convert.ToInt32(addressMatch.Groups["Address"].Value);
                    bReply = true;
                }
            }
            return bReply;
        }

        /// <summary>
        /// A reply counts as Type IV when it contains a '&gt;' anywhere, which is the same
        /// delimiter that SplitReplies uses.
        /// </summary>
        public static bool IsValidType4Reply(string sReply)
        {
            var bReply = false;
            if (!string.IsNullOrEmpty(sReply))
            {
                if (sReply.Contains(@">"))
                {
                    bReply = true;
                }
            }

            return bReply;
        }

        /// <summary>
        /// Tests run in order and the first match wins, so longer mnemonics must be tested before
        /// the shorter ones they contain; for example "HVR" must be tested before "VR". Any
        /// mnemonic containing 'N' is a navigation channel.
        /// </summary>
        protected static System.Type GetChannelTypeFromMnemonic(string sMnemonic)
        {
            System.Type pType = null;

            if (sMnemonic.Contains("N"))
            {
                pType = typeof(WidebandNavigationChannel);
            }
            else if (sMnemonic.Contains("LMCR"))
            {
                pType = typeof(WidebandCommonReplyChannel);
            }
            else if (sMnemonic.Contains("MCR"))
            {
                pType = typeof(WidebandCommonReplyChannel);
            }
            else if (sMnemonic.Contains("CR"))
            {
                pType = typeof(WidebandCommonReplyChannel);
            }
            else if (sMnemonic.Contains("LMCI"))
            {
                pType = typeof(WidebandCommonInterrogateChannel);
            }
            else if (sMnemonic.Contains("MCI"))
            {
                pType = typeof(WidebandCommonInterrogateChannel);
            }
            else if (sMnemonic.Contains("CI"))
            {
                pType = typeof(WidebandCommonInterrogateChannel);
            }
            else if (sMnemonic.Contains("LMII"))
            {
                pType = typeof(WidebandIndividualInterrogateChannel);
            }
            else if (sMnemonic.Contains("MII"))
            {
                pType = typeof(WidebandIndividualInterrogateChannel);
            }
            else if (sMnemonic.Contains("II"))
            {
                pType = typeof(WidebandIndividualInterrogateChannel);
            }
            else if (sMnemonic.Contains("LMIR"))
            {
                pType = typeof(WidebandIndividualReplyChannel);
            }
            else if (sMnemonic.Contains("MIR"))
            {
                pType = typeof(WidebandIndividualReplyChannel);
            }
            else if (sMnemonic.Contains("IR"))
            {
                pType = typeof(WidebandIndividualReplyChannel);
            }
            else if (sMnemonic.Contains("B"))
            {
                pType = typeof(HPRChannel);
            }
            else if (sMnemonic.Contains("HR"))
            {
                pType = typeof(HPRChannel);
            }
            else if (sMnemonic.Contains("HI"))
            {
                pType = typeof(HPRChannel);
            }
            else if (sMnemonic.Contains("HI4"))
            {
                pType = typeof(HPRChannel);
            }
            else if (sMnemonic.Contains("HVR"))
            {
                pType = typeof(OBCReplyChannel);
            }
            else if (sMnemonic.Contains("HVI"))
            {
                pType = typeof(OBCInterrogateChannel);
            }
            else if (sMnemonic.Contains("VR"))
            {
                pType = typeof(SSTReplyChannel);
            }
            else if (sMnemonic.Contains("VI"))
            {
                pType = typeof(SSTInterrogateChannel);
            }
            else if (sMnemonic.Contains("UR"))
            {
                pType = typeof(NodalUniqueReplyChannel);
            }
            else if (sMnemonic.Contains("GR"))
            {
                pType = typeof(NodalGroupReplyChannel);
            }
            else if (sMnemonic.Contains("UI"))
            {
                pType = typeof(NodalUniqueInterrogateChannel);
            }
            else if (sMnemonic.Contains("GI"))
            {
                pType = typeof(NodalGroupInterrogateChannel);
            }
            else
            {
                // Unrecognised mnemonics fall back to the base Channel type.
                pType = typeof(Channel);
            }
            return pType;

        }

        /// <summary>
        /// Same test order as GetChannelTypeFromMnemonic: "LMCR" gives 6-7 kHz, "MCR" gives 10-14
        /// kHz, and plain "CR" keeps the caller's band; "LMCR" has to be tested first because it
        /// also contains "MCR" and "CR".
        /// </summary>
        protected static Frequency_Band GetFrequencyBandFromMnemonic(string sMnemonic, Frequency_Band freqBand)
        {
            Frequency_Band pBand = Frequency_Band.MF;

            if (sMnemonic.Contains("N"))
            {
                pBand = freqBand;
            }
            else if (sMnemonic.Contains("LMCR"))
            {
                pBand = Frequency_Band.LMF;
            }
            else if (sMnemonic.Contains("MCR"))
            {
                pBand = Frequency_Band.MF;
            }
            else if (sMnemonic.Contains("CR"))
            {
                pBand = freqBand;
            }
            else if (sMnemonic.Contains("LMCI"))
            {
                pBand = Frequency_Band.LMF;
            }
            else if (sMnemonic.Contains("MCI"))
            {
                pBand = Frequency_Band.MF;
            }
            else if (sMnemonic.Contains("CI"))
            {
                pBand = freqBand;
            }
            else if (sMnemonic.Contains("LMII"))
            {
                pBand = Frequency_Band.LMF;
            }
            else if (sMnemonic.Contains("MII"))
            {
                pBand = Frequency_Band.MF;
            }
            else if (sMnemonic.Contains("II"))
            {
                pBand = freqBand;
            }
            else if (sMnemonic.Contains("LMIR"))
            {
                pBand = Frequency_Band.LMF;
            }
            else if (sMnemonic.Contains("MIR"))
            {
                pBand = Frequency_Band.MF;
            }
            else if (sMnemonic.Contains("IR"))
            {
                pBand = freqBand;
            }
            else if (sMnemonic.Contains("B"))
            {
                pBand = Frequency_Band.MF;
            }
            else if (sMnemonic.Contains("HR"))
            {
                pBand = Frequency_Band.MF;
            }
            else if (sMnemonic.Contains("HI"))
            {
                pBand = Frequency_Band.MF;
            }
            else if (sMnemonic.Contains("HI4"))
            {
                pBand = Frequency_Band.MF;
            }
            else if (sMnemonic.Contains("HVR"))
            {
                pBand = Frequency_Band.LF;
            }
            else if (sMnemonic.Contains("HVI"))
            {
                pBand = Frequency_Band.LF;
            }
            else if (sMnemonic.Contains("VR"))
            {
                pBand = Frequency_Band.MF;
            }
            else if (sMnemonic.Contains("VI"))
            {
                pBand = Frequency_Band.MF;
            }
            else if (sMnemonic.Contains("UR"))
            {
                pBand = Frequency_Band.MF;
            }
            else if (sMnemonic.Contains("GR"))
            {
                pBand = Frequency_Band.MF;
            }
            else if (sMnemonic.Contains("UI"))
            {
                pBand = Frequency_Band.MF;
            }
            else if (sMnemonic.Contains("GI"))
            {
                pBand = Frequency_Band.MF;
            }
            else
            {
                pBand = Frequency_Band.MF;
            }
            return pBand;

        }

        /// <summary>
        /// Remote commands pass only for the All option; local ones (the default, asking about the
        /// transceiver's own firmware) are checked against its reported protocol version.
        /// </summary>
        public static bool ValidOptionForProtocolVersion(ITransceiver iTransceiver, ProtocolOptions eOption, bool bIsLocalCommand = true)
        {
            var bValidOption = false;
            // Time support can be switched off globally by the UseTimeSync setting, whatever the
            // firmware reports.
            if(eOption == ProtocolOptions.Time && !s__bUseTimeSync)
            {
                return false;
            }
            if (eOption == ProtocolOptions.All)
            {
                bValidOption = true; // Always return true to allow script authors to use this parameter at the earliest opportunity
            }
            else if (bIsLocalCommand)
            {
                if (iTransceiver != null)
                {
                    { 
                        double protocolVersion = 0.0;
                        // A version string that cannot be parsed becomes 0.0, which is not a key
                        // and is below every key, so the option is rejected.
                        double.TryParse(iTransceiver.GetCurrentSettings().ProtocolVersion, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out protocolVersion);
                        if (s__ProtocolOptions.ContainsKey(protocolVersion))
                        {
                            // Example: version 1.13 asking for Time finds only SMS under its own
                            // key, then passes because 1.13 > 1.10, where Time is listed; asking
                            // for TTF fails because 1.13 is not above 1.14.
                            bValidOption = s__ProtocolOptions[protocolVersion].Contains(eOption);

                            if (bValidOption == false)
                            {
                                // We are here because the firmare version is later that our internal firmware version table.

                                foreach (var supportedFirmwareVersions in s__ProtocolOptions)
                                {
                                    var protocolVersionSupported = supportedFirmwareVersions.Key;
                                    // The exact engineering version 9.00 passes for every listed
                                    // option, since all other keys are lower.
                                    if (protocolVersion > protocolVersionSupported && (supportedFirmwareVersions.Value.Contains(eOption)))
                                    {
                                        bValidOption = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            //
                            // If we are here then we are supporting a current firmware that is greater than
                            // the engineering version that we support.
                            //
                            var currentMaxProtocolValue = 0.0;
                            // A version absent from the table passes only when it is above the
                            // highest ordinary key, 2.02, and the option is not an
                            // engineering-only one; for example 2.05 passes for TS9, but 1.15 is
                            // rejected for every option.
                            foreach (var pair in s__ProtocolOptions)
                            {
                                if (pair.Key > currentMaxProtocolValue && pair.Key != s__ENGINEERINGVERSION)
                                {
                                    currentMaxProtocolValue = pair.Key;
                                }
                            }
                            //
                            // If the version that we are using is **greater** than our current maximum list,
                            // and it is not inside the list of live options for our engineering version, then
                            // we can go ahead.
                            //
                            if (protocolVersion > currentMaxProtocolValue &&
                                !(s__ProtocolOptions[s__ENGINEERINGVERSION].Contains(eOption))
                                )
                            {
                                bValidOption = true;
                            }

                        }
                    }
                }
            }
            return bValidOption;
        }

        #region ITestCommand Members

        /// <summary>
        /// Test data is ignored by this base class.
        /// </summary>
        void ITestCommand.SetData(object oData)
        {

        }


        /// <summary>
        /// Returns the raw subclass command, without the CR LF terminator and without the
        /// formatting that Execute adds.
        /// </summary>
        string ITestCommand.GetCommand()
        {
            return CreateCommand();
        }

        #endregion
    }

}
