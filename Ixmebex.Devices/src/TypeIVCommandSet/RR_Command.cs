/*
 * Builds a range-reply request that carries an event number and a cycle number, and sends it over
 * the transceiver's telemetry link with up to three attempts. Static methods turn the
 * transceiver's text replies into USBL range observations. Precompiled regular expressions split a
 * reply into one match per channel block. Each block that carries all four signal diagnostics
 * becomes an observation with travel time, range and direction standard deviations, resolver
 * components, attitude, heading and phase data. A static per-transceiver state table, together
 * with the last seen event and cycle numbers, decides whether a reply is passed on at all, so
 * IsRequiredRangeReply must run before any parsing.
 */
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.UsageCounters;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Observations;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Acoustics;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.SCOUT;
using Ixmebex.DeviceManager.Impl.Devices;
using Ixmebex.Devices.Transceivers.RangingDisseminator;

namespace TypeIVCommandSet
{
    /// <summary>
    /// Each instance sends one range-reply request. The parsing methods are static and work on
    /// reply text whichever instance sent the request.
    /// </summary>
    public class RR_Command : _TypeIV_Command, IRangeReply
    {
        // Track the requirement to send augmented and standard replies, so that an event is published if the expected reply cannot be decoded less than the cycle time since the last augmented reply was processed
        class TransceiverRangeRequiredState
        {
            public bool bSentAugmentedEvent = false;    // This will be set to true if augmented range event has already been sent, since the last standard range processed
            public bool bSentStandardUSBLMessage = false;   // This will be set to true if the standard USBL event has already been sent, since the last augmented range processed
            /// <summary>
            /// Recomputed on every standard reply as the gap since the previous standard reply. It
            /// stays at TimeSpan.MinValue until the first standard reply has been handled.
            /// </summary>
            public TimeSpan ApproximateUpdateRate = TimeSpan.MinValue;  // How frequently the DF replies are being processed
            public PCInstrumentTime LastRangeReply = PCInstrumentTime.MinValue;    // Last time a standard DF range was received
            public PCInstrumentTime LastAugmentedReply = PCInstrumentTime.MinValue;    // Last time an augmented DF range was received
        };


        /// <summary>
        /// Minimum GoodSamples (the RT field) for a range on a non-wideband channel; a smaller
        /// count flags the resolver result in AnalyseRangeForRejection. This is only a default: the
        /// static constructor overwrites it from the ResolverTechniqueTone setting.
        /// </summary>
        private static int s__nResolverTechniqueTone = 6;
        /// <summary>
        /// Same minimum for channels whose type is a subclass of WidebandChannel, read from the
        /// ResolverTechniqueWideband setting.
        /// </summary>
        private static int s__nResolverTechniqueWB = 6;
        /// <summary>
        /// When true, CalculateSD sets the direction SD from signal-to-noise; when false, it uses
        /// the QJSum-based estimate. Read from UseSNRForDirectionSD.
        /// </summary>
        private static bool s__bUseSNRForDirectionSD = true;
        /// <summary>
        /// Lower clamp for both non-volumetric direction SD estimates in CalculateSD.
        /// </summary>
        private static double s__dDirectionSDFloor = 0.000001;
        /// <summary>
        /// Lower clamp, in seconds, for the range SD before it is turned into ticks. For example, a
        /// computed 0.00002 s becomes 0.0001 s, which is 1000 ticks.
        /// </summary>
        private static double s__dRangeSDFloor = 0.0001;
        /// <summary>
        /// Defaults to false through both the field default and the setting default. When true, a
        /// range whose GoodSamples is below the threshold also loses its travel-time validity.
        /// </summary>
        private static bool s__bRejectRangeOnSample;
        /// <summary>
        /// Lower clamp for the direction SD computed for volumetric arrays, applied before the
        /// final 0.01 clamp that covers all arrays.
        /// </summary>
        private static double s__dVolumetricArrayMinDirectionSD = 0.1;

        /// <summary>
        /// Event number sent as the EVT field of the request; set once by the constructor.
        /// </summary>
        private int m_nEventID = int.MinValue;

        /// <summary>
        /// Cycle number sent as the SQ field, filled from the constructor's nThreadID argument.
        /// </summary>
        private int m_nCycleID = int.MinValue;


        /// <summary>
        /// Static, so shared by every instance and every transceiver. Holds the event and cycle of
        /// the last reply that IsRequiredRangeReply took as first-of-cycle.
        /// </summary>
        private static int m_nLastEvent = int.MinValue;
        private static int m_nLastCycle = int.MinValue;

        /// <summary>
        /// Per-transceiver augmented/standard tracking, keyed by device instance UID. Entries are
        /// never removed, so each one lives as long as the process.
        /// </summary>
        private static Dictionary<DeviceUID, TransceiverRangeRequiredState> m_RangeRequiredState = new Dictionary<DeviceUID, TransceiverRangeRequiredState>();

        /// <summary>
        /// Creates a local telemetry command with no beacon. The event and cycle numbers are fixed
        /// for the life of the instance, so a request with different numbers needs a new instance.
        /// </summary>
        public RR_Command(ITransceiver iTransceiver, int nEventID, int nThreadID)
            : base(iTransceiver, (IBeacon)null, true, CommandMode.Undefined, 0)
        {
            m_nEventID = nEventID;
            m_nCycleID = nThreadID;
        }

        /// <summary>
        /// Returns only the prefix; CreateCommand completes the command.
        /// </summary>
        protected override string GetCommandMnemonic()
        {
            string sCommand = "<RR:";
            return sCommand;
        }

        /// <summary>
        /// Appends the event and cycle fields after the prefix. For event 12 and cycle 3, the
        /// string ends with EVT12,SQ3 followed by carriage return and line feed.
        /// </summary>
        public override string CreateCommand()
        {
            string sCmd = GetCommandMnemonic();

            // Runs before the EVT and SQ fields are added, so whatever it adds to sCmd comes
            // before those fields.
            FormatLocalAndCheckForWakeup(ref sCmd);

            sCmd += string.Format("EVT{0},SQ{1}\r\n", m_nEventID, m_nCycleID);

            return sCmd;
        }

        /// <summary>
        /// Returns true only when a reply both decodes and passes the payload check. Returns false
        /// at once if the transceiver is missing, has no settings, or lacks telemetry
        /// functionality.
        /// </summary>
        public override bool Execute()
        {
            double dBitsPerFrame = 12.0f;
            double dMicroSecondsPerSecond = 53000.0f;
            bool bSuccess = false;

            if (Transceiver != null && Transceiver.GetCurrentSettings() != null && Transceiver.GetCurrentSettings().Functionality.Contains(Functionality.Modem))
            {

                DataBuffer Response = null;

                if (!IsLocalCommand)
                {
                    #pragma warning disable 219
                    int nTelemetryWaitMS = (int)this.Beacon.TelemetryWait;
                    #pragma warning restore 219
                }
               
                // Makes at most three attempts, and stops early when an attempt succeeds or the
                // command is cancelled. Every attempt counts as one telemetry use, and every
                // failed transmit or bad payload counts as one telemetry error.
                int nTries = 0;
                while (!bSuccess && nTries++ < 3 && !m_bCancelled)
                {
                    UsageCounterManager.IncrementCounter(Category.Telemetry, 1);

                    // Worked example: at 9600 baud, 12 / 9600 * 53000 = 66.25, which truncates to
                    // 66; the value handed to TransmitReceive is 66 * 1000 = 66000.
                    double dLengthMS = ((dBitsPerFrame / Transceiver.GetTransceiverBaudRate()) * dMicroSecondsPerSecond);
                    int nReplyTimeoutMS = (int)dLengthMS;

                    // A false return counts as a telemetry error and the loop tries again. A true
                    // return with a null buffer neither succeeds nor counts as an error.
                    if (Transceiver.TransmitReceive(CreateCommand(), nReplyTimeoutMS * 1000, 0, out Response, 0, m_bCheckAddress, InstrumentTime.MinValue))
                    {
                        if (Response != null)
                        {
                            // The same bytes are decoded twice with the system default code page:
                            // once to decode the reply and once to check its payload. A failed
                            // payload check overturns a successful decode.
                            bSuccess = DecodeReply(Encoding.Default.GetString(Response.GetDataAsArray()), Response.GetTimeStamp());

                            if (CheckReplyPayload(Encoding.Default.GetString(Response.GetDataAsArray())) != PayloadContent.Ok)
                            {
                                UsageCounterManager.IncrementCounter(Category.TelemetryError, 1);
                                bSuccess = false;
                                Thread.Sleep(50);  // Delay to allow error data to clear
                            }
                        }
                    }
                    else
                    {
                        UsageCounterManager.IncrementCounter(Category.TelemetryError, 1);
                    }
                }
            }

            return bSuccess;
        }

        public int EventID
        {
            get { return m_nEventID; }
        }

        public int CycleID
        {
            get { return m_nCycleID; }
        }

        #region RegularExpressions
        /// <summary>
        /// These three patterns are assigned in the static constructor.
        /// </summary>
        public static Regex s__ParseRRData;
        public static Regex s__ParseTelemetryRRData;
        public static Regex m_rgxExtendedVectorData;

        /// <summary>
        /// Captures up to eight word characters after TG.
        /// </summary>
        public static Regex TagInformation = new Regex(@"TG(?<Tag>\w{0,8})", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// An AT followed by a number anywhere in the text marks that text as augmented.
        /// IsAugmented applies this test to whole replies in IsRequiredRangeReply and to single
        /// channel blocks in ParseForKxKyRange.
        /// </summary>
        private static Regex Augmented = new Regex(@"AT(?<LSTimestamp>[-+]?[0-9]*\.?[0-9]+)",
        RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant);

        /// <summary>
        /// Matches the first colon followed by digits. In the telemetry path, this gives the
        /// channel address used for every observation of the reply.
        /// </summary>
        static Regex s__Address = new Regex(@":(?<Address>\d+)", s__RegexOptions);
        static Regex s__GroupTelemetryAddress = new Regex(@",IR(?<Address>\d+)", s__RegexOptions);

        /// <summary>
        /// These two patterns pick up the cycle and event numbers that CreateCommand put in the
        /// request; only the first occurrence in a reply is used.
        /// </summary>
        static Regex s__ParseCycleID = new Regex(@"SQ(?<CycleID>\d+)", s__RegexOptions);
        static Regex s__ParseEventID = new Regex(@"EVT(?<EventID>\d+)", s__RegexOptions);

        /// <summary>
        /// These patterns read semicolon-separated lists of integers; the helper methods split each
        /// list and keep its largest entry.
        /// </summary>
        static Regex s__ParseDBVSData = new Regex(@"(?:DBV)(?<DBV>(-?\d+;?)*)", s__RegexOptions);
        static Regex s__ParseIFLData = new Regex(@"(?:IFL)(?<IFL>(-?\d+;?)*)", s__RegexOptions);
        /// <summary>
        /// Same list form but with decimal values, read by GetSignalLevel.
        /// </summary>
        static Regex s__ParseSLData = new Regex(@"(?:SL)(?<SignalLevel>([-+]?[0-9]*\.?[0-9]+;?)*)", s__RegexOptions);
        static Regex s__ParseSNRData = new Regex(@"SNR(?<SignalToNoise>(-?(\d+)?;?)*)", s__RegexOptions);
        /// <summary>
        /// The repeated group records each value as a separate capture, which GetPhaseInformation
        /// walks in order.
        /// </summary>
        static Regex s__ParseSXCData = new Regex(@"SXC((?<SpatialValues>[-]?\d*)(?:;?))*", s__RegexOptions);
        public static Regex s__ParseSINRCData;

        static Regex s__ParseXCData = new Regex(@"(?:XC)(?<XCValue>(-?(\d+)?;?)*)", s__RegexOptions);
        static Regex s__ParseAddress = new Regex(@"RR:(?<Address>\d+)", s__RegexOptions);

        /// <summary>
        /// Single values from the subsea vector block, read by
        /// CheckForPositionSubSeaPositionVectors together with m_rgxExtendedVectorData.
        /// </summary>
        static Regex s__ParseUXCData = new Regex(@"UXC(?<UCrossCorrelation>\d+)", s__RegexOptions);
        static Regex s__ParseUSNRData = new Regex(@"USNR(?<USignalToNoise>\d+)", s__RegexOptions);
        static Regex s__ParseUdBVData = new Regex(@"UDBV(?<UVoltageGain>[-+]?\d+)", s__RegexOptions);

        static Regex s__ParseTransceiverInternalRollPitch = new Regex(@";INC(?<InternalRoll>([-+]?[0-9]*\.?[0-9]+))(?<InternalPitch>([-+]?[0-9]*\.?[0-9]+))", s__RegexOptions);

        /// <summary>
        /// Matches a range field whose first digit is 1 to 9, following a comma or semicolon. Its
        /// presence stops a reply from being taken as first-of-cycle in IsRequiredRangeReply.
        /// </summary>
        static Regex s__ValidRange = new Regex(@"[,;]R[1-9]", s__RegexOptions);

        static RegexOptions s__RegexOptions = RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace;

        #endregion

        /// <summary>
        /// Builds the multi-line patterns and loads the tuning settings. If reading or converting a
        /// setting throws, the exception is logged; that setting and all later ones keep their
        /// field defaults, while earlier ones keep the values already read.
        /// </summary>
        static RR_Command()
        {
            // Produces one match per channel block, which starts at a comma and a channel
            // descriptor. Next come an optional source address and optional fields in fixed order:
            // tag, range in microseconds, Jx, Jy, Jz, resolver technique, QJSum, internal
            // inclination with optional age and error, heading, roll, pitch, AT timestamp, a
            // second inclination block and a bracketed tail. A field that appears out of this
            // order is not captured. IgnorePatternWhitespace lets the pattern span several lines.
            s__ParseRRData = new Regex(@",(?<ChannelDescriptor>HRE|HRO|HR3|HVR|HMAR|L?M?IR|L?M?II|L?M?CI|L?M?CR|VR|N|F|B|AR|GI|UR|UI|GR)
                                                          (?<SourceAddress>\d+)?(?:;TG(?<Tag>[A-Z0-9]{0,8}))?
                                                          (?:;R(?<RangeMicroSecs>\d+))?(?:;JX(?<Jx>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))?(?:;JY(?<Jy>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))?(?:;JZ(?<Jz>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))?
                                                          (?:;RT(?<ResolverTechnique>\d+))?
                                                          (?:;QJ(?<QJSum>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))?   
                                                          (?:;INC(?<InternalRoll>[-+]?[0-9]*\.?[0-9]+)(?<InternalPitch>[-+]?[0-9]*\.?[0-9]+)(;(?:AG(?<Age>\d+)))?(;(?:ER(?<SensorError>\d+)))?)?                                                        
                                                          (?:;AH(?<Heading>[-+]?[0-9]*\.?[0-9]+))?
                                                          (?:;AR(?<Roll>[-+]?[0-9]*\.?[0-9]+))?
                                                          (?:;AP(?<Pitch>[-+]?[0-9]*\.?[0-9]+))?
                                                          (?:;AT(?<LSTimestamp>[-+]?[0-9]*\.?[0-9]+))?
                                                          (?:;INC(?<InternalRoll2>[-+]?[0-9]*\.?[0-9]+)(?<InternalPitch2>[-+]?[0-9]*\.?[0-9]+)(;(?:AG(?<Age2>\d+)))?(;(?:ER(?<SensorError2>\d+)))?)?                                                        
                                                          (\[[^\]]*])?", RegexOptions.CultureInvariant | RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
                        

            // Telemetry form: range, Jx, Jy and resolver technique are required, and the other
            // fields are optional. The leading comma and semicolon are both optional, so a block
            // may start directly with R.
            s__ParseTelemetryRRData = new Regex(@",?;?(?:R(?<RangeMicroSecs>\d+))
                                                                (?:;JX(?<Jx>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))
                                                                (?:;JY(?<Jy>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))
                                                                (?:;JZ(?<Jz>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))?
                                                                (?:;RT(?<ResolverTechnique>\d+))
                                                                (?:;QJ(?<QJSum>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))?
                                                                (?:;AH(?<Heading>[-+]?[0-9]*\.?[0-9]+))?
                                                                (?:;AR(?<Roll>[-+]?[0-9]*\.?[0-9]+))?
                                                                (?:;AP(?<Pitch>[-+]?[0-9]*\.?[0-9]+))?
                                                                (?:;AT(?<LSTimestamp>[-+]?[0-9]*\.?[0-9]+))?
                                                                (\[[^\]]*])?", RegexOptions.CultureInvariant | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

            // Only the UCAL field is required. UJx, UJy and USV are optional, but when present
            // they must come before it in that order.
            m_rgxExtendedVectorData = new Regex(@"(?:;UJX(?<UJx>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))?(?:;UJY(?<UJy>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))?(?:;USV(?<USoundVelocity>(\d)*(.)?(\d)*))?(?:;UCAL(?<UCalibrationFlag>(\d)*))"
                                                        , RegexOptions.CultureInvariant | RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

            // Reads a decimal SINR value, which GetSignalToInterferenceNoise1Hz prefers over
            // cross-correlation and SNR.
            s__ParseSINRCData = new Regex(@"SINR(?<SINR>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*)", s__RegexOptions);

            try
            {
                // Extract configuration parameters for resolver processing
                s__nResolverTechniqueTone = Convert.ToInt32(s__ApplicationSettings.GetSettingsData("DeviceManager", "ResolverTechniqueTone", "6"));
                s__nResolverTechniqueWB = Convert.ToInt32(s__ApplicationSettings.GetSettingsData("DeviceManager", "ResolverTechniqueWideband", "6"));
                s__bUseSNRForDirectionSD = Convert.ToBoolean(s__ApplicationSettings.GetSettingsData("DeviceManager", "UseSNRForDirectionSD", "true"));
                s__dDirectionSDFloor = Convert.ToDouble(s__ApplicationSettings.GetSettingsData("DeviceManager", "DirectionSDFloor", "0.000001"));
                s__dRangeSDFloor = Convert.ToDouble(s__ApplicationSettings.GetSettingsData("DeviceManager", "RangeSDFloor", "0.0001"));
                s__bRejectRangeOnSample = Convert.ToBoolean(s__ApplicationSettings.GetSettingsData("DeviceManager", "RejectRangeOnSample", "false"));
                s__dVolumetricArrayMinDirectionSD = Convert.ToDouble(s__ApplicationSettings.GetSettingsData("DeviceManager", "VolumetricArrayMinDirectionSD", "0.1"));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.Message);
            }
        }

        /// <summary>
        /// Returns the largest integer in the first IFL list. Returns int.MinValue when the reply
        /// is null or empty, has no IFL field, or has no entry that parses. Example: IFL-12;-5;-30
        /// gives -5.
        /// </summary>
        public static int GetSignalIFL(string sReply)
        {
            int nIFL = int.MinValue;

            if (!string.IsNullOrEmpty(sReply) &&
                s__ParseIFLData.IsMatch(sReply))
            {
                Match match = s__ParseIFLData.Match(sReply);
                int nTmpIFL = 0;

                string[] ynValues = Regex.Split(match.Groups["IFL"].Value, ";");

                foreach (string s in ynValues)
                {
                    if (int.TryParse(s, out nTmpIFL))
                    {
                        if (nTmpIFL > nIFL)
                        {
                            nIFL = nTmpIFL;
                        }
                    }
                }
            }

            return nIFL;
        }

        /// <summary>
        /// Same rule for the DBV list: DBV3;-7;10 gives 10, and int.MinValue marks an absent or
        /// unreadable field.
        /// </summary>
        public static int GetSignalDBV(string sReply)
        {
            int ndBV = int.MinValue;

            if (!string.IsNullOrEmpty(sReply) &&
                s__ParseDBVSData.IsMatch(sReply))
            {
                Match match = s__ParseDBVSData.Match(sReply);
                int nTmpdBV = 0;

                string[] ynValues = Regex.Split(match.Groups["DBV"].Value, ";");

                foreach (string s in ynValues)
                {
                    if (int.TryParse(s, out nTmpdBV))
                    {
                        if (nTmpdBV > ndBV)
                        {
                            ndBV = nTmpdBV;
                        }
                    }
                }
            }

            return ndBV;
        }

        /// <summary>
        /// Returns the largest value in the first XC list, or int.MinValue when none is found. When
        /// bUseFirstElement is false, the first entry is skipped, so XC90;40;55 gives 55 instead of
        /// 90. Empty entries are removed before indexing, so the skipped entry is the first
        /// non-empty one.
        /// </summary>
        public static int GetCrossCorrelation(string sReply, bool bUseFirstElement)
        {
            int nXC = int.MinValue;

            if (!string.IsNullOrEmpty(sReply) &&
                s__ParseXCData.IsMatch(sReply))
            {
                Match match = s__ParseXCData.Match(sReply);
                int value = 0;
                string[] ynValues = match.Groups["XCValue"].Value.Split(new Char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < ynValues.Length; i++)
                {
                    if (i != 0 || bUseFirstElement)
                    {
                        if (int.TryParse(ynValues[i], out value))
                        {
                            if (value > nXC)
                            {
                                nXC = value;
                            }
                        }
                    }
                }
            }

            return nXC;
        }

        /// <summary>
        /// Returns the largest decimal in the SL list, parsed with the invariant culture, or
        /// double.MinValue when nothing is found.
        /// </summary>
        public static double GetSignalLevel(string sReply)
        {
            double dSL = double.MinValue;

            if (!string.IsNullOrEmpty(sReply) &&
                s__ParseSLData.IsMatch(sReply))
            {
                Match match = s__ParseSLData.Match(sReply);
                double value = 0.0f;
                string[] ynValues = Regex.Split(match.Groups["SignalLevel"].Value, ";");

                foreach (string s in ynValues)
                {
                    if (double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
                    {
                        if (value > dSL)
                        {
                            dSL = value;
                        }
                    }
                }
            }

            return dSL;
        }

        /// <summary>
        /// Adds 10*log10(125*250), about 44.95 dB, to each SNR entry and keeps the largest result,
        /// so SNR20 gives about 64.95. The first entry is skipped when bUseFirstElement is false,
        /// and -10000 is returned when no entry qualifies. A null reply makes IsMatch throw
        /// ArgumentNullException.
        /// </summary>
        public static double GetSignalToNoise1Hz(string sReply, bool bUseFirstElement)
        {
            double dSNR = -10000;

            if (s__ParseSNRData.IsMatch(sReply))
            {
                Match match = s__ParseSNRData.Match(sReply);
                string[] ynValues = match.Groups["SignalToNoise"].Value.Split(new Char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < ynValues.Length; i++)
                {
                    if (i != 0 || bUseFirstElement)
                    {
                        if (Double.TryParse(ynValues[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double dValue))
                        {
                            // add 10 log(125 * 250) to convert to 1Hz
                            dValue += 10.0 * Math.Log10(125.0 * 250.0);

                            if (dValue > dSNR)
                            {
                                dSNR = dValue;
                            }
                        }

                    }
                }
            }
            return dSNR;
        }

        /// <summary>
        /// Picks one source in this order: an explicit SINR field, then the cross-correlation, then
        /// the SNR list. For cross-correlation, 100 or more maps to 80; values from 1 to 99 use
        /// 10*log10(r/(1-r)) + 44.95 with r = (XC/100)^2, so XC 50 gives r = 0.25 and about 40.2. A
        /// cross-correlation of zero or below leaves the result at -10000.
        /// </summary>
        public static double GetSignalToInterferenceNoise1Hz(string sReply, bool bUseFirstElement)
        {
            double dSINR = -10000;
            int nXC = int.MinValue;

            if (s__ParseSINRCData.IsMatch(sReply))
            {
                dSINR = Convert.ToDouble(s__ParseSINRCData.Match(sReply).Groups["SINR"].Value, CultureInfo.InvariantCulture);
            }
            else if ((nXC = GetCrossCorrelation(sReply, bUseFirstElement)) > int.MinValue)
            {
                if (nXC > 0)
                {
                    if (nXC >= 100)
                    {
                        dSINR = 80;
                    }
                    else
                    {
                        // add 10 log(125 * 250) to convert to 1Hz
                        double dXC = Math.Pow((nXC / 100.0), 2.0);
                        dSINR = 10.0 * Math.Log10((dXC / (1 - dXC))) + 10.0 * Math.Log10(125.0 * 250.0);
                    }
                }
            }
            else if (s__ParseSNRData.IsMatch(sReply))
            {
                dSINR = GetSignalToNoise1Hz(sReply, bUseFirstElement);
            }

            return dSINR;
        }

        /// <summary>
        /// Returns null and leaves nSamples unchanged when the reply has no SXC field. Otherwise
        /// values are laid out per element: for element i and sample j, the real part is at index
        /// 2*(i*samples + j) and the combined imaginary part follows it. Example: 3 elements and 12
        /// values give 2 samples, and element 1 sample 0 reads indices 4 and 5. Values beyond
        /// elements*samples*2 are ignored; zero elements makes the division throw
        /// DivideByZeroException.
        /// </summary>
        private static int[,,] GetPhaseInformation(ITransceiver iTransceiver, string sReply, ref int nSamples)
        {
            int numelements = iTransceiver.GetCurrentSettings().NumberofElements;
            List<int> spatialvalues = new List<int>();
            int[,,] phasedataset = null;

            if (s__ParseSXCData.IsMatch(sReply))
            {
                foreach (Capture c in s__ParseSXCData.Match(sReply).Groups["SpatialValues"].Captures)
                {
                    if (!string.IsNullOrEmpty(c.Value))
                    {
                        int value = Convert.ToInt32(c.Value);
                        if (value != int.MinValue)
                        {
                            spatialvalues.Add(value);
                        }
                        else
                        {
                            spatialvalues.Add(0);
                        }
                    }
                }

                int numberofsamples = (int)((spatialvalues.Count / numelements) / 2);
                nSamples = numberofsamples;
                phasedataset = new int[2, numelements, numberofsamples];

                for (int i = 0; i < numelements; i++)
                {
                    for (int j = 0; j < numberofsamples; j++)
                    {
                        phasedataset[0, i, j] = (int)spatialvalues[(2 * i * numberofsamples) + 2 * j];
                        phasedataset[1, i, j] = (int)spatialvalues[(2 * i * numberofsamples) + 2 * j + 1];  // combined imaginary phase information
                    }
                }
            }
            return phasedataset;

        }

        #region USBL Range Parsing
        /// <summary>
        /// Computes direction SD from a cross-correlation percentage and a band SNR, for either a
        /// transceiver or a beacon. Any other device, a non-positive head size, or fewer than two
        /// elements gives double.MaxValue. The cross-correlation SINR replaces the SNR only when it
        /// is under 51 dB. The term 10*log10(1000/PulseLengthMs) is then removed (20 dB for a 10 ms
        /// pulse), and the result is SV/f divided by 2*pi*sqrt(elements)*headsize*10^(snr/20).
        /// </summary>
        internal static double GetDirectionSD(double dXC, double dSNR, IChannel channel, IDevice iDevice, double dFrequency = 26000.0, double dSV = 1500.0)
        {
            int numelements = 0;
            double dHeadsize = 0.0;

            if (iDevice is ITransceiver)
            {
                ITransceiver iTransceiver = iDevice as ITransceiver;
                numelements = iTransceiver.GetCurrentSettings().NumberofElements;
                dHeadsize = iTransceiver.GetCurrentSettings().HeadSize;
            }
            else if (iDevice is IBeacon)
            {
                IBeacon iBeacon = iDevice as IBeacon;
                numelements = iBeacon.GetCurrentSettings().NumberofElements;
                dHeadsize = iBeacon.GetCurrentSettings().HeadSize;
            }

            if (dHeadsize <= 0.0 || numelements <= 1)
            {
                return Double.MaxValue;
            }

            double dXCValue = Math.Pow(dXC / 100.0, 2.0);
            double dSINR = 10.0 * Math.Log10((dXCValue / (1 - dXCValue))) +
                10.0 * Math.Log10(125.0 * 250.0);

            double dSignalNoiseRatio = dSNR + 10.0 * Math.Log10(125.0 * 250.0);

            if (dSINR < 51.0)
            {
                dSignalNoiseRatio = dSINR;
            }

            double dSignaltoNoise1Hz = dSignalNoiseRatio - 10.0 * Math.Log10(1000.0 / channel.PulseLengthMs);

            double dHeading = dSV / dFrequency / (2.0 * Math.PI * Math.Sqrt((double)numelements) * dHeadsize * Math.Pow(10.0, dSignaltoNoise1Hz / 20.0));

            return dHeading;
        }

        /// <summary>
        /// Only dQJSum affects the result: the square root of QJSum divided by the fixed constant,
        /// clamped between s__dDirectionSDFloor and 1. A QJSum of zero therefore gives the floor.
        /// </summary>
        private static double GetDirectionSD(double dHeadSize, double dFrequencyHz, double dQJSum)
        {
            double nominalHead_lambda = 0.0006711409395973154;

            double dFixedBearingAndDepthCompensated = Math.Sqrt(dQJSum / Math.Pow(nominalHead_lambda, 2));

            if (dFixedBearingAndDepthCompensated > 1.0)
            {
                dFixedBearingAndDepthCompensated = 1.0;
            }
            else if (dFixedBearingAndDepthCompensated < s__dDirectionSDFloor)
            {
                dFixedBearingAndDepthCompensated = s__dDirectionSDFloor;
            }

            return dFixedBearingAndDepthCompensated;
        }

        private static TimeSpan GetRangeSD(double dBandwidthHz, TimeSpan tsPulseLength, double dSignalToNoise)
        {
            //Assume that the signal to noise ratio is correct for the bandwidth of the channel
            double dcorrectedsignalnoise = (dSignalToNoise + (10 * Math.Log10(125)))/10;
            dcorrectedsignalnoise = Math.Pow(10, dcorrectedsignalnoise);

            
            double dShape = 2.0;
            double dSD = 1.0 / (dBandwidthHz * Math.Sqrt(dShape * dcorrectedsignalnoise * tsPulseLength.Milliseconds / 1000.0));

            if (dSD < 0.0001)
            {
                dSD = s__dRangeSDFloor;
            }

            return new TimeSpan((long)(dSD * 1e7));
        }

        /// <summary>
        /// Returns null when IsRequiredRangeReply rejects the reply, so a null result means the
        /// reply was deliberately dropped. Otherwise it returns a RangeReceivedInfo that starts
        /// empty, with int.MinValue event and cycle, and is replaced by ParseForKxKyRange when that
        /// method builds its result.
        /// </summary>
        public static RangeReceivedInfo GetRangeReceivedInformation(ITransceiver iTransceiver,
                                                                               string sReply, InstrumentTime TimeOfArrival, bool bIsAugmented, DeviceUID originatorUID)
        {
            RangeReceivedInfo RangeReceivedInfo = new RangeReceivedInfo((List<IDataItem>)null, int.MinValue, int.MinValue);

            // Event and cycle details
            int nEvent = GetEventIDFromString(sReply);
            int nCycle = GetCycleIDFromString(sReply);

            // This check also updates the shared last-event and per-transceiver state, so every
            // call has side effects, even for replies that produce no observations.
            if (!IsRequiredRangeReply(iTransceiver, sReply, nEvent, nCycle, bIsAugmented))
            {
                return null;
            }

            if (iTransceiver != null && !string.IsNullOrEmpty(sReply))
            {
                if (!ParseForLBLRanges(iTransceiver, sReply, TimeOfArrival, ref RangeReceivedInfo))
                {
                    ParseForKxKyRange(iTransceiver, sReply, TimeOfArrival, ref RangeReceivedInfo, originatorUID);
                }
            }

            return RangeReceivedInfo;
        }

        /// <summary>
        /// Decides whether a reply is passed on, and updates the shared state that drives the next
        /// decision. A reply whose event and cycle both differ from the last first-of-cycle reply,
        /// and which has no nonzero range field, is accepted and becomes the new last event and
        /// cycle. Every other reply goes through the per-transceiver state. Augmented replies are
        /// always accepted. Standard replies are accepted when they are the first for the
        /// transceiver, when augmented replies have stopped arriving, or when the caller flags the
        /// reply as augmented.
        /// </summary>
        private static bool IsRequiredRangeReply(ITransceiver iTransceiver, string sReply, int nEvent, int nCycle, bool bIsAugmented)
        {
            bool bRequiredForIntegratedNav = false;

            if (iTransceiver != null && !string.IsNullOrEmpty(sReply))
            {
                // First reply for this event/cycle
                if (nEvent != m_nLastEvent && nCycle != m_nLastCycle && !s__ValidRange.IsMatch(sReply))
                {
                    bRequiredForIntegratedNav = true;
                    m_nLastEvent = nEvent;
                    m_nLastCycle = nCycle;
                }
                else
                {
                    TransceiverRangeRequiredState RangeState;
                    DeviceUID UID = ((Device_Base)iTransceiver).GetDeviceInstanceUID();

                    if (!m_RangeRequiredState.TryGetValue(UID, out RangeState))
                    {
                        RangeState = new TransceiverRangeRequiredState();
                        m_RangeRequiredState[UID] = RangeState;
                    }

                    // If its an augmented ranging message, simply return it as a required reply
                    if (IsAugmented(sReply))
                    {
                        bRequiredForIntegratedNav = true;
                        // Refreshing this time stops standard replies from switching to standard
                        // mode while augmented replies keep arriving.
                        RangeState.LastAugmentedReply = PCInstrumentTime.Now;

                        // The event is raised once per switch into augmented mode. Clearing the
                        // standard flag lets the opposite event fire again on the next switch
                        // back.
                        if (!RangeState.bSentAugmentedEvent)
                        {
                            RangeState.bSentAugmentedEvent = true;
                            RangeState.bSentStandardUSBLMessage = false;
                            iTransceiver.RaiseEvent(string.Format("Receiving augmented acoustic replies"));
                        }
                    }
                    else
                    {
                        if (RangeState.LastRangeReply == PCInstrumentTime.MinValue)
                        {
                            // First time a reply would have been received for this transceisver session
                            bRequiredForIntegratedNav = true;
                        }

                        PCInstrumentTime Now = PCInstrumentTime.Now;

                        // Work out approximate update rate
                        RangeState.ApproximateUpdateRate = Now - RangeState.LastRangeReply;

                        // If update rate is 20s, then we expect augmented ranging within 40s
                        if ((Now - RangeState.LastAugmentedReply).TotalSeconds > Math.Max(RangeState.ApproximateUpdateRate.TotalSeconds * 2.0, 10.0))
                        {
                            if (!RangeState.bSentStandardUSBLMessage)
                            {
                                RangeState.bSentAugmentedEvent = false;
                                RangeState.bSentStandardUSBLMessage = true;
                                iTransceiver.RaiseEvent(string.Format("Receiving standard USBL replies"));
                            }

                            bRequiredForIntegratedNav = true;
                        }
                        else if (bIsAugmented)
                        {
                            RangeState.bSentAugmentedEvent = true;
                            RangeState.bSentStandardUSBLMessage = false;
                            RangeState.LastAugmentedReply = Now;
                            bRequiredForIntegratedNav = true;
                        }

                        // Updated on every standard reply, accepted or not, so the next
                        // update-rate estimate is the gap to this reply.
                        RangeState.LastRangeReply = Now;
                    }
                }
            }

            return bRequiredForIntegratedNav;
        }

        private static bool ParseForLBLRanges(ITransceiver iTransceiver, string sReply, InstrumentTime TimeOfArrival, ref RangeReceivedInfo RangeInformation)
        {
            bool bFound = false;

            return bFound;
        }

        private static bool IsAugmented(string sReply)
        {
            return Augmented.IsMatch(sReply);
        }


        /// <summary>
        /// Builds one observation per channel block, for a reply that contains '&gt;' and 'RR' and
        /// has an event number. The n-th block that passes the diagnostics check is paired with the
        /// n-th receive pulse returned for the event and cycle, so the pulse list and the block
        /// order must line up. Any exception in the observation loop is caught and logged, which
        /// leaves RangeReceivedInfo as it was. Returns true only when the resulting info holds at
        /// least one observation.
        /// </summary>
        private static bool ParseForKxKyRange(ITransceiver iTransceiver, string sReply, InstrumentTime TimeOfArrival, ref RangeReceivedInfo RangeReceivedInfo, DeviceUID originatorUID)
        {
            bool bFound = false;

            if (!string.IsNullOrEmpty(sReply) && sReply.Contains(">") && sReply.Contains("RR") && iTransceiver != null)
            {
                int nEventID = GetEventIDFromString(sReply);
                int nCycleID = GetCycleIDFromString(sReply);

                if (nEventID != int.MinValue)
                  {
                    // Default band for the observations; the descriptor prefix of each block can
                    // override it below.
                    Frequency_Band fBand = Frequency_Band.MF;
                    TransceiverProperties transceiverSettings = iTransceiver.GetCurrentSettings();

                    if (iTransceiver != null && transceiverSettings != null)
                    {
                        fBand = transceiverSettings.FrequencyBand;
                    }

                    List<IDataItem> USBLRangeObservations = new List<IDataItem>();

                    // For this event and cycle, removes the receive pulses registered on the
                    // sixteen nodal reply channels at addresses 10000, 10100 and so on up to
                    // 11500. This happens before the UR blocks of this reply register their pulses
                    // again.
                    for (int i = 0; i <= 15; i++)
                    {
                        IChannel NodalChannel = FrequencyChart.GetNodalUniqueReplyChannelForAddress(10000 + (i * 100));
                        RangingDisseminator.RemoveReceivePulse(nEventID, nCycleID, iTransceiver.GetTransceiverUID(), NodalChannel);
                    }

                    MatchCollection Matches = s__ParseRRData.Matches(sReply);

                    // The registrations happen inside a transaction scope that is disposed at the
                    // end of the block, before the receive pulses are read back.
                    using (SuperDelegateTransaction scopedTransaction = new SuperDelegateTransaction())
                    {
                        foreach (Match NextMatch in Matches)
                        {
                            // Only UR blocks register a pulse. Their address is offset by 10000,
                            // so UR5 maps to nodal address 10005, the same ChannelID that UR
                            // observations get below.
                            if (NextMatch.Groups["ChannelDescriptor"].Value == "UR")
                            {
                                int nChannelAddress;

                                if (!int.TryParse(NextMatch.Groups["SourceAddress"].Value, out nChannelAddress))
                                {
                                    nChannelAddress = int.MinValue;
                                }

                                nChannelAddress += 10000;

                                IChannel NodalChannel = FrequencyChart.GetNodalUniqueReplyChannelForAddress(nChannelAddress);
                                RangingDisseminator.AddReceivePulse(nEventID, nCycleID, iTransceiver.GetTransceiverUID(), NodalChannel);
                                RangingDisseminator.UpdateNodalBeacon(NodalChannel);
                            }
                        }
                    }

                    // Read after the UR registrations, so the nodal pulses added just above are
                    // included. With no pulses, nothing is parsed and bFound stays false.
                    List<IReceivePulse> rxPulses = ((IRanging)iTransceiver).GetReceivePulsesForEvent(nEventID, nCycleID);

                    if (rxPulses.Count > 0)
                    {
                        try
                        {
                            int nPulseCount = 0;

                            foreach (Match NextMatch in Matches)
                            {
                                // Do all the diagnostics required to create a pinpoint range observation exist
                                if (RequiredDiagnosticsExist(iTransceiver, NextMatch.Value))
                                {
                                    // Here augmented status is decided per block; in the telemetry
                                    // path the caller's flag decides it.
                                    bool bAugmented = IsAugmented(NextMatch.Value);

                                    IUSBLRangeObs USBLRangeObservation = null;

                                    if (bAugmented)
                                    {
                                        USBLRangeObservation = new USBLRangeObsExternalAttitude();
                                    }
                                    else
                                    {
                                        USBLRangeObservation = new USBLRangeObs();
                                    }

                                    if (USBLRangeObservation != null)
                                    {
                                        long lRangeMicroSecs = 0;
                                        // A missing or unreadable range leaves zero, which later
                                        // marks the travel time invalid.
                                        long.TryParse(NextMatch.Groups["RangeMicroSecs"].Value, out lRangeMicroSecs);

                                        // Create the range information
                                        USBLRangeObservation.Range = new RangeObs();
                                        USBLRangeObservation.Range.EventID = nEventID;
                                        // Converts microseconds to ticks: one microsecond is ten
                                        // 100-ns ticks, so R1234567 gives 12345670 ticks, which is
                                        // 1.234567 s.
                                        USBLRangeObservation.Range.TravelTime = TimeSpan.FromTicks(10L * lRangeMicroSecs);
                                        USBLRangeObservation.Range.PulseLength = TimeSpan.FromMilliseconds(rxPulses[nPulseCount].Channel.PulseLengthMs);
                                        USBLRangeObservation.Range.TravelTimeValid = true;
                                        USBLRangeObservation.Range.TimeStamp = TimeOfArrival;

                                        // Create the acoustic vector where the diagnostics/resolver info goes
                                        USBLRangeObservation.USBLVector = new USBLVectorObs();

                                        USBLRangeObservation.EventID = nEventID;

                                        try
                                        {
                                            // NaN marks attitude as absent. The first inclination
                                            // block is preferred and the second is used only when
                                            // the first is missing. Either one is corrected by
                                            // subtracting the transceiver's factory roll and pitch
                                            // offsets. A parse failure is logged and leaves
                                            // whatever values were already set.
                                            USBLRangeObservation.InternalRoll = double.NaN;
                                            USBLRangeObservation.InternalPitch = double.NaN;

                                            if (!string.IsNullOrEmpty(NextMatch.Groups["InternalRoll"].Value) && !string.IsNullOrEmpty(NextMatch.Groups["InternalPitch"].Value))
                                            {
                                                double dRawInternalRoll = double.Parse(NextMatch.Groups["InternalRoll"].Value, CultureInfo.InvariantCulture);
                                                double dRawInternalPitch = double.Parse(NextMatch.Groups["InternalPitch"].Value, CultureInfo.InvariantCulture);

                                                double dAttitudeSensorPitchFactoryCorrection = 0.0;
                                                double dAttitudeSensorRollFactoryCorrection = 0.0;

                                                iTransceiver.GetTransceiverFactoryCorrections(out dAttitudeSensorPitchFactoryCorrection, out dAttitudeSensorRollFactoryCorrection);

                                                USBLRangeObservation.InternalRoll = dRawInternalRoll - dAttitudeSensorRollFactoryCorrection;
                                                USBLRangeObservation.InternalPitch = dRawInternalPitch - dAttitudeSensorPitchFactoryCorrection;
                                            }
                                            else if (!string.IsNullOrEmpty(NextMatch.Groups["InternalRoll2"].Value) && !string.IsNullOrEmpty(NextMatch.Groups["InternalPitch2"].Value))
                                            {
                                                double dRawInternalRoll = double.Parse(NextMatch.Groups["InternalRoll2"].Value, CultureInfo.InvariantCulture);
                                                double dRawInternalPitch = double.Parse(NextMatch.Groups["InternalPitch2"].Value, CultureInfo.InvariantCulture);

                                                double dAttitudeSensorPitchFactoryCorrection = 0.0;
                                                double dAttitudeSensorRollFactoryCorrection = 0.0;

                                                iTransceiver.GetTransceiverFactoryCorrections(out dAttitudeSensorPitchFactoryCorrection, out dAttitudeSensorRollFactoryCorrection);

                                                USBLRangeObservation.InternalRoll = dRawInternalRoll - dAttitudeSensorRollFactoryCorrection;
                                                USBLRangeObservation.InternalPitch = dRawInternalPitch - dAttitudeSensorPitchFactoryCorrection;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            WindowsEvent.Log(ex.Message);
                                        }

                                        int nChannelAddress = int.MinValue;
                                        string sSourceDescriptor = NextMatch.Groups["ChannelDescriptor"].Value;

                                        if (!int.TryParse(NextMatch.Groups["SourceAddress"].Value, out nChannelAddress))
                                        {
                                            nChannelAddress = int.MinValue;
                                        }

                                        // HRE, HRO and AR blocks take their channel from a receive
                                        // pulse whose acoustic window, in milliseconds, contains
                                        // the travel time. HRO needs an odd tens digit and HRE an
                                        // even one, each with the same last digit as the block
                                        // address. For example, HRO3 with a 1200 ms travel time
                                        // picks channel 13 if its window spans 1000 to 1500 ms. AR
                                        // looks for an ANQV channel only among pulses that fail
                                        // the address-digit test. When no pulse fits, ChannelID
                                        // keeps its initial value.
                                        if (sSourceDescriptor == "HRE" || sSourceDescriptor == "HRO" || sSourceDescriptor == "AR")
                                        {
                                            for (int i = 0; i < rxPulses.Count; i++)
                                            {
                                                if (USBLRangeObservation.Range.TravelTime.TotalMilliseconds >= rxPulses[i].AcousticWindowStartTime)
                                                {
                                                    if (USBLRangeObservation.Range.TravelTime.TotalMilliseconds <= rxPulses[i].AcousticWindowStopTime)
                                                    {
                                                        if (nChannelAddress != int.MinValue && rxPulses[i].Channel.ChannelID % 10 == nChannelAddress % 10)
                                                        {
                                                            // Initially assume there are two vertical boxes
                                                            if (sSourceDescriptor == "HRO" && (rxPulses[i].Channel.ChannelID / 10) % 2 == 1)
                                                            {
                                                                USBLRangeObservation.ChannelID = rxPulses[i].Channel.ChannelID;
                                                                break;
                                                            }
                                                            else if (sSourceDescriptor == "HRE" && ((rxPulses[i].Channel.ChannelID / 10) % 2 == 0))
                                                            {
                                                                USBLRangeObservation.ChannelID = rxPulses[i].Channel.ChannelID;
                                                                break;
                                                            }
                                                        }
                                                        else if (sSourceDescriptor == "AR")
                                                        {
                                                            if (rxPulses[i].Channel.ChannelEnum == ChannelEnumerate.ANQVA || rxPulses[i].Channel.ChannelEnum == ChannelEnumerate.ANQVB)
                                                            {
                                                                USBLRangeObservation.ChannelID = rxPulses[i].Channel.ChannelID;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else if (sSourceDescriptor == "UR")
                                        {
                                            // Uses the same 10000 offset as the UR pulse
                                            // registration above.
                                            USBLRangeObservation.ChannelID = nChannelAddress + 10000;
                                        }
                                        else
                                        {
                                            // All other descriptors use the block address
                                            // directly, which is int.MinValue when the block had
                                            // none.
                                            USBLRangeObservation.ChannelID = nChannelAddress;
                                        }

                                        if (!string.IsNullOrEmpty(NextMatch.Groups["QJSum"].Value))
                                        {
                                            USBLRangeObservation.QJSum = double.Parse(NextMatch.Groups["QJSum"].Value, CultureInfo.InvariantCulture);
                                        }

                                        USBLRangeObservation.TimeStamp = TimeOfArrival;
                                        // Takes the UID of the paired pulse, the one at the same
                                        // position as this block.
                                        USBLRangeObservation.ObsUID =  rxPulses[nPulseCount].PulseUID;
                                        USBLRangeObservation.SourceUID = iTransceiver.GetTransceiverUID();

                                        // A volumetric array counts as non-USBL. This flag also
                                        // decides whether the first entry of the XC and SNR lists
                                        // is used.
                                        bool bIsUSBL = true;                        // default to true
                                        TransceiverProperties currentSettings = null;

                                        if (iTransceiver != null)
                                        {
                                            currentSettings = iTransceiver.GetCurrentSettings();

                                            if (currentSettings != null)
                                            {
                                                bIsUSBL = currentSettings.ArrayType != TransducerType.Volumetric;
                                            }
                                        }

                                        Frequency_Band f = fBand;

                                        // Descriptor prefixes override the transceiver band: LM
                                        // gives low, HM (which includes HMAR) gives high, and a
                                        // bare M gives nominal. So LMIR is low and MIR is nominal,
                                        // and any other descriptor keeps the transceiver band.
                                        if (sSourceDescriptor.StartsWith("LM"))
                                        {
                                            f = Frequency_Band.LMF;
                                        }
                                        else if (sSourceDescriptor.StartsWith("HM"))
                                        {
                                            f = Frequency_Band.HMF;
                                        }
                                        else if (sSourceDescriptor.StartsWith("M"))
                                        {
                                            f = Frequency_Band.MF;
                                        }

                                        string sReplySection = NextMatch.Value;

                                        USBLRangeObservation.FrequencyHz = FrequencyChart.GetFrequencyForChannel(rxPulses[nPulseCount].Channel);
                                        USBLRangeObservation.FrequencyBand = (int)f;
                                        // Signal level, diagnostics and SD are read from this
                                        // block's text only, not from the rest of the reply.
                                        USBLRangeObservation.SignalLevel = GetSignalLevel(sReplySection);

                                        int nBandwidthHz = rxPulses[nPulseCount].Channel.BandwidthHz;

                                        // CalculateSD also sets SignalNoiseRatio and DirectionSD
                                        // on the observation, and it returns the range SD in
                                        // seconds.
                                        double dRangeSD = CalculateSD(currentSettings, sReplySection, bIsUSBL, USBLRangeObservation, nBandwidthHz);

                                        // The XC result feeds both the cross-correlation
                                        // diagnostic and the SINR from
                                        // ConvertCrossCorrelationToSINR. That SINR subtracts a
                                        // further 10*log10(125), so it differs from the SINR that
                                        // CalculateSD used.
                                        int nXC = GetCrossCorrelation(NextMatch.Value, bIsUSBL);

                                        ((IDiagnostics)USBLRangeObservation.Range).InterferenceLevelValue = GetSignalIFL(NextMatch.Value);
                                        ((IDiagnostics)USBLRangeObservation.Range).AmplitudeValue = GetSignalDBV(NextMatch.Value);
                                        ((IDiagnostics)USBLRangeObservation.Range).SignalToNoiseValue = ConvertCrossCorrelationToSINR(nXC);
                                        ((IDiagnostics)USBLRangeObservation.Range).CrossCorrelationValue = nXC;

                                        if (USBLRangeObservation.SignalNoiseRatio == double.MinValue)
                                        {
                                            USBLRangeObservation.SignalNoiseRatio = 11.0;     // set as SNR

                                            iTransceiver.RaiseEvent("Signal to noise ratio not being received");
                                        }

                                        // Clamps to the configured floor again, then converts
                                        // seconds to ticks: 0.0005 s becomes 5000 ticks.
                                        dRangeSD = Math.Max(dRangeSD, s__dRangeSDFloor);
                                        USBLRangeObservation.RangeSD = TimeSpan.FromTicks((long)(dRangeSD * 1e7));

                                        // Resolver fields are read, and rejection analysed, only
                                        // when the block has an RT value.
                                        if (!string.IsNullOrEmpty(NextMatch.Groups["ResolverTechnique"].Value))
                                        {
                                            USBLRangeObservation.GoodSamples = int.Parse(NextMatch.Groups["ResolverTechnique"].Value);
                                            USBLRangeObservation.Jx = double.Parse(NextMatch.Groups["Jx"].Value, CultureInfo.InvariantCulture);
                                            USBLRangeObservation.Jy = double.Parse(NextMatch.Groups["Jy"].Value, CultureInfo.InvariantCulture);

                                            if (!string.IsNullOrEmpty(NextMatch.Groups["Jz"].Value))
                                            {
                                                USBLRangeObservation.Jz = double.Parse(NextMatch.Groups["Jz"].Value, CultureInfo.InvariantCulture);
                                            }

                                            bool bMBLmode = iTransceiver.GetLBLModeTransceiverSetting();
                                            bool bMBLmodePref = iTransceiver.GetLBLModeUserPreference();

                                            // Jx and Jy are marked unusable when there are no good
                                            // samples, when the transceiver's LBL mode setting and
                                            // the user's preference are both on, or when both
                                            // components are effectively zero. This step only ever
                                            // clears the flag.
                                            if ((USBLRangeObservation.GoodSamples <= 0) || (bMBLmode && bMBLmodePref) || (Math.Abs(USBLRangeObservation.Jx) < double.Epsilon && Math.Abs(USBLRangeObservation.Jy) < double.Epsilon))
                                            {
                                                USBLRangeObservation.JxJyValid = false;
                                            }

                                            try
                                            {
                                                IReceivePulse rxpls = rxPulses[nPulseCount];

                                                if (rxpls != null && rxpls != null)
                                                {
                                                    // Rejection uses the paired pulse's channel type to
                                                    // choose the wideband or tone threshold. Failures
                                                    // are logged and the observation is still added.
                                                    AnalyseRangeForRejection(iTransceiver, ref USBLRangeObservation, rxpls.Channel.ChannelType);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                WindowsEvent.Log(ex.Message);
                                            }
                                        }

                                        // Separately from the resolver step, a zero or negative
                                        // travel time, as from a missing range field, always
                                        // clears travel-time validity.
                                        if (USBLRangeObservation.Range.TravelTime <= TimeSpan.FromSeconds(0.0))
                                        {
                                            USBLRangeObservation.TravelTimeValid = false;
                                        }

                                        //Using the phase information field obtain phase information for each element and add this to the observation
                                        if (iTransceiver.GetCurrentSettings() is IDiagnostics)
                                        {
                                            // Phase data is attached only when the settings object
                                            // implements IDiagnostics, and it is read from the SXC
                                            // field of this block alone.
                                            int phasedatasamples = 0;
                                            USBLRangeObservation.PhaseDataElementsNum = iTransceiver.GetCurrentSettings().NumberofElements;

                                            USBLRangeObservation.PhaseData = GetPhaseInformation(iTransceiver, NextMatch.Value, ref phasedatasamples);
                                            USBLRangeObservation.PhaseDataSamplesNum = phasedatasamples;
                                        }

                                        // Attitude and heading are added only to observations
                                        // created above as the external-attitude type, which
                                        // UpdateAugmentedRangeParameters relies on.
                                        if (bAugmented)
                                        {
                                            UpdateAugmentedRangeParameters(iTransceiver, USBLRangeObservation, NextMatch);
                                        }

                                        if (!string.IsNullOrEmpty(NextMatch.Groups["Tag"].Value))
                                        {
                                            USBLRangeObservation.Tag = NextMatch.Groups["Tag"].Value;
                                        }

                                        USBLRangeObservations.Add(USBLRangeObservation);
                                        // Subsea vector data is read from the whole reply, so
                                        // every observation of the reply gets the same beacon
                                        // vector values.
                                        CheckForPositionSubSeaPositionVectors(sReply, USBLRangeObservation);
                                    }

                                    // The pulse index advances only for blocks that pass the
                                    // diagnostics check, which keeps the block-to-pulse pairing in
                                    // step.
                                    nPulseCount++;
                                    bFound = true;
                                }
                            }

                            // Replaces the info passed in by reference, even when no block
                            // qualified.
                            RangeReceivedInfo = new RangeReceivedInfo(USBLRangeObservations, nEventID, nCycleID);
                            RangeReceivedInfo.ReceivedAt = TimeOfArrival;
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex.Message);
                        }
                    }
                }
            }

            // bFound is reset when the info has no observations, so true means at least one
            // observation exists, not just that a block matched.
            if (RangeReceivedInfo == null || RangeReceivedInfo.GetRangeObservations().Count == 0)
            {
                bFound = false;
            }

            return bFound;
        }

        /// <summary>
        /// Returns the range SD in seconds and, as side effects, sets the observation's
        /// SignalNoiseRatio and DirectionSD. FrequencyHz and Range.PulseLength must be set before
        /// the call. The 1 Hz SNR is used unless it is below 51 dB, where the SINR takes over. A
        /// pulse-length term 10*log10(1/seconds) is then removed, 3.98 dB for a 0.4 s pulse. The
        /// range SD is 1/(w*sqrt(2)*10^(snr/20)), with w = 2*pi*bandwidth/sqrt(3).
        /// </summary>
        private static double CalculateSD(TransceiverProperties transceiverProperties, string replySection, bool bUseFirstElement, IUSBLRangeObs USBLRangeObservation, int channelBandwidthHz)
        {
            double dSINR = GetSignalToInterferenceNoise1Hz(replySection, bUseFirstElement);
            double dSignalToNoise1Hz = GetSignalToNoise1Hz(replySection, bUseFirstElement);

            double dSignalNoiseRatio = dSignalToNoise1Hz;

            if (dSignalToNoise1Hz < 51.0)
            {
                dSignalNoiseRatio = dSINR;
            }

            double dSignaltoNoise1Hz = dSignalNoiseRatio - 10.0 * Math.Log10(1.0 / USBLRangeObservation.Range.PulseLength.TotalSeconds);
            USBLRangeObservation.SignalNoiseRatio = dSignaltoNoise1Hz;

            double w = 2.0 * Math.PI * channelBandwidthHz / Math.Sqrt(3.0);
            double tau = 1.0 / (w * Math.Sqrt(2.0) * Math.Pow(10.0, dSignaltoNoise1Hz / 20.0));

            // 1500 divided by the observation frequency, used as the numerator of the
            // non-volumetric direction SD.
            double speedSound = 1500.0 / USBLRangeObservation.FrequencyHz;

            // For volumetric arrays, direction SD is a quadratic in frequency in kHz times an
            // exponential in the SNR. The SNR here has the 44.95 dB added by GetSignalToNoise1Hz
            // removed again, and the result is clamped below by s__dVolumetricArrayMinDirectionSD.
            if (transceiverProperties != null && transceiverProperties.ArrayType == TransducerType.Volumetric)
            {
                // Works out Phase SD using relationship derived in HPT_VR_32bit_Voxels.nb

                //Convert SignalNoiseRatio from ATOC to 1Hz
                double signalNoiseRatio_1Hz = dSignalToNoise1Hz - 10.0 * Math.Log10(250.0 * 125.0);

                // Convert frequency to KHz
                double freqKHz = USBLRangeObservation.FrequencyHz / 1000.0;

                double value1 = (3.3E-05 * freqKHz * freqKHz - 0.002656 * freqKHz + 0.06999) * Math.Exp(-0.166 * signalNoiseRatio_1Hz);

                USBLRangeObservation.DirectionSD = Math.Max(value1, s__dVolumetricArrayMinDirectionSD);
            }
            else
            {
                // Without settings, or with zero elements, the fixed five elements and head size
                // below are used.
                int dNumberOfTransducersForHeadingCalulations = transceiverProperties != null ? transceiverProperties.NumberofElements : 0;
                double dFlexonRadiusInMetres = transceiverProperties != null ? transceiverProperties.HeadSize : 0;

                if (dNumberOfTransducersForHeadingCalulations == 0)
                {
                    dNumberOfTransducersForHeadingCalulations = 5;
                    dFlexonRadiusInMetres = 0.0555;
                }

                // At an SNR of -60 dB or less, the direction SD stays at this large fallback,
                // apart from the later clamps.
                double dHeadingF = 1000000.0;
                if (dSignalNoiseRatio > -60)
                {
                    dHeadingF = speedSound / (2.0 * Math.PI * Math.Sqrt(2.0 * dNumberOfTransducersForHeadingCalulations) * dFlexonRadiusInMetres * Math.Pow(10.0, dSignaltoNoise1Hz / 20.0));
                }

                dHeadingF = Math.Max(dHeadingF, s__dDirectionSDFloor);

                // Always computed but used only when s__bUseSNRForDirectionSD is false. It passes
                // a fixed head size and the frequency, though only QJSum affects the result.
                double dFBCDirectionSD = GetDirectionSD(0.111, USBLRangeObservation.FrequencyHz, USBLRangeObservation.QJSum);

                if (s__bUseSNRForDirectionSD)
                {
                    USBLRangeObservation.DirectionSD = dHeadingF;
                }
                else
                {
                    USBLRangeObservation.DirectionSD = dFBCDirectionSD;
                }
            }

            // Final clamp for every array type: DirectionSD is never below 0.01, whatever the
            // floors above.
            USBLRangeObservation.DirectionSD = Math.Max(USBLRangeObservation.DirectionSD, 0.01);
            return tau;
        }

        /// <summary>
        /// Wraps a heading into [0, 360): -30 becomes 330 and 725 becomes 5. The % operator keeps
        /// the sign of the dividend, which is why negatives need the fix-up.
        /// </summary>
        private static double NormaliseHeading(double x)
        {
            x %= 360.0;
            if (x < 0.0)
            {
                x += 360.0;
            }

            return x;
        }

        /// <summary>
        /// Analyses range for rejection based on resolver or travel time calculations. MUST HAVE ALL REQUIRED PARAMS
        /// </summary>
        /// <param name="iTransceiver"></param>
        /// <param name="iUSBLRangeObs"></param>
        private static void AnalyseRangeForRejection(ITransceiver iTransceiver, ref IUSBLRangeObs iUSBLRangeObs, System.Type channelType)
        {
            // Does nothing unless the transceiver, observation and channel type are all given. A
            // strict subclass of WidebandChannel uses the wideband threshold and every other type
            // uses the tone threshold; IsSubclassOf is false for WidebandChannel itself. Example:
            // a tone channel with GoodSamples 4 and threshold 6 is flagged. With
            // RejectRangeOnSample off, its travel time stays valid, but Jx/Jy and Jz validity are
            // cleared and a resolver rejection event is published.
            if (iTransceiver != null && iUSBLRangeObs != null && channelType != null)
            {
                bool bResolverTechniqueToOrBelowConfiguredValue = false;

                if (channelType.IsSubclassOf(typeof(WidebandChannel)))
                {
                    if (iUSBLRangeObs.GoodSamples < s__nResolverTechniqueWB)
                    {
                        bResolverTechniqueToOrBelowConfiguredValue = true;
                    }
                }
                else if (iUSBLRangeObs.GoodSamples < s__nResolverTechniqueTone)
                {
                    bResolverTechniqueToOrBelowConfiguredValue = true;
                }

                // Both operands are plain booleans, so the single & gives the same result as &&.
                // The event carries the sample count and the tone threshold.
                if (s__bRejectRangeOnSample & bResolverTechniqueToOrBelowConfiguredValue)
                {
                    ((Device_Base)iTransceiver).PublishEvent(DeviceEvents.RangingDataSampledRejection, new List<string> { iUSBLRangeObs.GoodSamples.ToString(), s__nResolverTechniqueTone.ToString() });
                }

                // Travel-time validity is recomputed here, overwriting any earlier value. It is
                // valid only for a positive travel time that is not rejected on sample count.
                bool bTravelTimeGreaterThanZero = iUSBLRangeObs.Range.TravelTime.TotalMilliseconds > 0.0 && !(s__bRejectRangeOnSample & bResolverTechniqueToOrBelowConfiguredValue);

                iUSBLRangeObs.TravelTimeValid = bTravelTimeGreaterThanZero;

                if (!bTravelTimeGreaterThanZero)
                {
                    ((Device_Base)iTransceiver).PublishEvent(DeviceEvents.RangingTravelTimeRejection);
                }

                bool bXandYResolverChannelValid = !bResolverTechniqueToOrBelowConfiguredValue;

                // The vector's validity flags are only ever cleared here, never raised, so a
                // component already marked invalid stays invalid.
                if (iUSBLRangeObs.USBLVector.JxJyValid)
                {
                    iUSBLRangeObs.USBLVector.JxJyValid = bXandYResolverChannelValid;
                }

                if (iUSBLRangeObs.USBLVector.JzValid)
                {
                    iUSBLRangeObs.USBLVector.JzValid = bXandYResolverChannelValid;
                }

                if (!bXandYResolverChannelValid)
                {
                    ((Device_Base)iTransceiver).PublishEvent(DeviceEvents.RangingResolverRejection);
                }
            }
        }
        #endregion

        #region T3000Parsing
        /// <summary>
        /// Returns the first EVT number in the text, or int.MinValue when there is none. A number
        /// too large for an int makes TryParse leave 0.
        /// </summary>
        private static int GetEventIDFromString(string sData)
        {
            int EventID = int.MinValue;

            if (s__ParseEventID.IsMatch(sData))
            {
                Match match = s__ParseEventID.Match(sData);

                if (match != null)
                {
                    int.TryParse(match.Groups["EventID"].Value, out EventID);
                }
            }

            return EventID;
        }

        /// <summary>
        /// Same rule for SQ: int.MinValue when absent, and 0 when the digits overflow an int.
        /// </summary>
        private static int GetCycleIDFromString(string sData)
        {
            int nCycleID = int.MinValue;

            if (s__ParseCycleID.IsMatch(sData))
            {
                Match match = s__ParseCycleID.Match(sData);

                if (match != null)
                {
                    int.TryParse(match.Groups["CycleID"].Value, out nCycleID);
                }
            }

            return nCycleID;
        }

        private static int GetAddress(string sData)
        {
            int Address = int.MinValue;

            if (s__ParseAddress.IsMatch(sData))
            {
                Match match = s__ParseAddress.Match(sData);

                if (match != null)
                {
                    int.TryParse(match.Groups["Address"].Value, out Address);
                }
            }

            return Address;
        }

        /// <summary>
        /// Telemetry variant. The caller supplies the event number, used as both event and cycle,
        /// and the augmented flag, which decides the observation type for every block. Channel
        /// address, frequency and all diagnostics come from the whole reply rather than from each
        /// block, so all observations of one reply share them. Any exception in the loop is caught
        /// and logged, and true is returned only when the resulting info holds an observation.
        /// </summary>
        public static bool ParseTelemetryForKxKyRange(ITransceiver iTransceiver, string sReply, InstrumentTime TimeOfArrival, ref RangeReceivedInfo RangeReceivedInfo, DeviceUID originatorUID, bool bIsAugmented, ushort nEventID)
        {
            bool bFound = false;

            if (!string.IsNullOrEmpty(sReply) && iTransceiver != null)
            {
                // Same gate as the range-reply path; a rejected reply leaves RangeReceivedInfo
                // untouched.
                if (!IsRequiredRangeReply(iTransceiver, sReply, nEventID, nEventID, bIsAugmented))
                {
                    return false;
                }

                List<IDataItem> USBLRangeObservations = new List<IDataItem>();

                try
                {
                    int nPulseCount = 0;
                    MatchCollection Matches = s__ParseTelemetryRRData.Matches(sReply);

                    foreach (Match NextMatch in Matches)
                    {
                        // Do all the diagnostics required to create a pinpoint range observation exist
                        if (RequiredDiagnosticsExist(iTransceiver, NextMatch.Value))
                        {
                            IUSBLRangeObs USBLRangeObservation = null;

                            if (bIsAugmented)
                            {
                                USBLRangeObservation = new USBLRangeObsExternalAttitude();
                            }
                            else
                            {
                                USBLRangeObservation = new USBLRangeObs();
                            }

                            if (USBLRangeObservation != null)
                            {
                                long lRangeMicroSecs = 0;
                                long.TryParse(NextMatch.Groups["RangeMicroSecs"].Value, out lRangeMicroSecs);

                                // Create the range information
                                USBLRangeObservation.Range = new RangeObs();
                                USBLRangeObservation.Range.EventID = (int)nEventID;
                                USBLRangeObservation.Range.TravelTime = TimeSpan.FromTicks(10L * lRangeMicroSecs);
                                // Pulse length is fixed at 400 ms here, which gives the 3.98 dB
                                // pulse-length term in CalculateSD.
                                USBLRangeObservation.Range.PulseLength = TimeSpan.FromMilliseconds(400.0f);
                                USBLRangeObservation.Range.TravelTimeValid = true;
                                USBLRangeObservation.Range.TimeStamp = TimeOfArrival;

                                // Create the acoustic vector where the diagnostics/resolver info goes
                                USBLRangeObservation.USBLVector = new USBLVectorObs();

                                USBLRangeObservation.EventID = (int)nEventID;

                                try
                                {
                                    USBLRangeObservation.InternalRoll = double.NaN;
                                    USBLRangeObservation.InternalPitch = double.NaN;

                                    if (!string.IsNullOrEmpty(NextMatch.Groups["InternalRoll"].Value) && !string.IsNullOrEmpty(NextMatch.Groups["InternalPitch"].Value))
                                    {
                                        double dRawInternalRoll = double.Parse(NextMatch.Groups["InternalRoll"].Value, CultureInfo.InvariantCulture);
                                        double dRawInternalPitch = double.Parse(NextMatch.Groups["InternalPitch"].Value, CultureInfo.InvariantCulture);

                                        double dAttitudeSensorPitchFactoryCorrection = 0.0;
                                        double dAttitudeSensorRollFactoryCorrection = 0.0;

                                        iTransceiver.GetTransceiverFactoryCorrections(out dAttitudeSensorPitchFactoryCorrection, out dAttitudeSensorRollFactoryCorrection);

                                        USBLRangeObservation.InternalRoll = dRawInternalRoll - dAttitudeSensorRollFactoryCorrection;
                                        USBLRangeObservation.InternalPitch = dRawInternalPitch - dAttitudeSensorPitchFactoryCorrection;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log(ex.Message);
                                }

                                int nChannelAddress;

                                // Uses the first ':digits' in the whole reply; if there is none,
                                // TryParse leaves 0.
                                int.TryParse(s__Address.Match(sReply).Groups["Address"].Value, out nChannelAddress);
                                USBLRangeObservation.ChannelID = nChannelAddress;

                                if (!string.IsNullOrEmpty(NextMatch.Groups["QJSum"].Value))
                                {
                                    USBLRangeObservation.QJSum = double.Parse(NextMatch.Groups["QJSum"].Value, CultureInfo.InvariantCulture);
                                }

                                Frequency_Band fBand = iTransceiver.TransceiverBand;

                                // Looks up the channel from the address in the transceiver's band.
                                // Its first frequency and its bandwidth feed the SD calculation.
                                IChannel channel = FrequencyChart.GetChannelFromAddress(nChannelAddress, fBand);

                                USBLRangeObservation.TimeStamp = TimeOfArrival;
                                // No receive pulse is paired in this path, so ObsUID is null.
                                USBLRangeObservation.ObsUID = null;
                                USBLRangeObservation.SourceUID = iTransceiver.GetTransceiverUID();
                                USBLRangeObservation.FrequencyHz = channel.FrequencyHz[0];
                                USBLRangeObservation.SignalLevel = GetSignalLevel(sReply);

                                TransceiverProperties currentSettings = iTransceiver.GetCurrentSettings();

                                bool bIsUSBL = currentSettings.ArrayType != TransducerType.Volumetric;
                                int nBandwidthHz = channel.BandwidthHz;
                                double dRangeSD = CalculateSD(currentSettings, sReply, bIsUSBL, USBLRangeObservation, nBandwidthHz);
                                int nXC = GetCrossCorrelation(sReply, bIsUSBL);

                                ((IDiagnostics)USBLRangeObservation.Range).InterferenceLevelValue = GetSignalIFL(sReply);
                                ((IDiagnostics)USBLRangeObservation.Range).AmplitudeValue = GetSignalDBV(sReply);
                                ((IDiagnostics)USBLRangeObservation.Range).SignalToNoiseValue = ConvertCrossCorrelationToSINR(nXC);
                                ((IDiagnostics)USBLRangeObservation.Range).CrossCorrelationValue = nXC;

                                if (iTransceiver.GetCurrentSettings() is IDiagnostics)
                                {
                                    int phasedatasamples = 0;
                                    USBLRangeObservation.PhaseDataElementsNum = iTransceiver.GetCurrentSettings().NumberofElements;

                                    USBLRangeObservation.PhaseData = GetPhaseInformation(iTransceiver, sReply, ref phasedatasamples);
                                    USBLRangeObservation.PhaseDataSamplesNum = phasedatasamples;
                                }

                                if (USBLRangeObservation.SignalNoiseRatio == double.MinValue)
                                {
                                    USBLRangeObservation.SignalNoiseRatio = 11.0;     // set as SNR

                                    iTransceiver.RaiseEvent("Signal to noise ratio not being received");
                                }

                                dRangeSD = Math.Max(dRangeSD, s__dRangeSDFloor);
                                USBLRangeObservation.RangeSD = TimeSpan.FromTicks((long)(dRangeSD * 1e7));

                                if (!string.IsNullOrEmpty(NextMatch.Groups["ResolverTechnique"].Value))
                                {
                                    USBLRangeObservation.GoodSamples = int.Parse(NextMatch.Groups["ResolverTechnique"].Value);
                                    USBLRangeObservation.Jx = double.Parse(NextMatch.Groups["Jx"].Value, CultureInfo.InvariantCulture);
                                    USBLRangeObservation.Jy = double.Parse(NextMatch.Groups["Jy"].Value, CultureInfo.InvariantCulture);

                                    if (!string.IsNullOrEmpty(NextMatch.Groups["Jz"].Value))
                                    {
                                        USBLRangeObservation.Jz = double.Parse(NextMatch.Groups["Jz"].Value, CultureInfo.InvariantCulture);
                                    }

                                    bool bMBLmode = iTransceiver.GetLBLModeTransceiverSetting();
                                    bool bMBLmodePref = iTransceiver.GetLBLModeUserPreference();

                                    if ((USBLRangeObservation.GoodSamples <= 0) || (bMBLmode && bMBLmodePref) || (Math.Abs(USBLRangeObservation.Jx) < double.Epsilon && Math.Abs(USBLRangeObservation.Jy) < double.Epsilon))
                                    {
                                        USBLRangeObservation.JxJyValid = false;
                                    }

                                    try
                                    {
                                        AnalyseRangeForRejection(iTransceiver, ref USBLRangeObservation, channel.ChannelType);
                                    }
                                    catch (Exception ex)
                                    {
                                        WindowsEvent.Log(ex.Message);
                                    }
                                }

                                if (USBLRangeObservation.Range.TravelTime <= TimeSpan.FromSeconds(0.0))
                                {
                                    USBLRangeObservation.TravelTimeValid = false;
                                }

                                //Using the phase information field obtain phase information for each element and add this to the observation
                                if (iTransceiver.GetCurrentSettings() is IDiagnostics)
                                {
                                    int phasedatasamples = 0;
                                    USBLRangeObservation.PhaseDataElementsNum = iTransceiver.GetCurrentSettings().NumberofElements;

                                    USBLRangeObservation.PhaseData = GetPhaseInformation(iTransceiver, sReply, ref phasedatasamples);
                                    USBLRangeObservation.PhaseDataSamplesNum = phasedatasamples;
                                }

                                if (!string.IsNullOrEmpty(NextMatch.Groups["Tag"].Value))
                                {
                                    USBLRangeObservation.Tag = NextMatch.Groups["Tag"].Value;
                                }

                                if (bIsAugmented)
                                {
                                    UpdateAugmentedRangeParameters(iTransceiver, USBLRangeObservation, NextMatch);
                                }

                                USBLRangeObservations.Add(USBLRangeObservation);
                                CheckForPositionSubSeaPositionVectors(sReply, USBLRangeObservation);
                            }

                            nPulseCount++;
                            bFound = true;
                        }
                    }

                    // A reply with no range blocks but containing NO_REPLY yields one bare
                    // observation that carries only the address, time, source and event. int.Parse
                    // throws when the reply has no address, and the catch then leaves
                    // RangeReceivedInfo as it was passed in.
                    if (Matches.Count == 0 && sReply.Contains("NO_REPLY"))
                    {
                        USBLRangeObs USBLNoReplyObs = new USBLRangeObs();

                        int nChannelAddress = 0;
                        nChannelAddress = int.Parse(s__Address.Match(sReply).Groups["Address"].Value);
                        USBLNoReplyObs.ChannelID = nChannelAddress;

                        USBLNoReplyObs.TimeStamp = TimeOfArrival;
                        USBLNoReplyObs.SourceUID = iTransceiver.GetTransceiverUID();
                        USBLNoReplyObs.EventID = (int)nEventID;

                        USBLRangeObservations.Add(USBLNoReplyObs);
                    }

                    // The event number is used for both the event and the cycle of the info.
                    RangeReceivedInfo = new RangeReceivedInfo(USBLRangeObservations, (int)nEventID, (int)nEventID);
                    RangeReceivedInfo.ReceivedAt = TimeOfArrival;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex.Message);
                }
            }

            if (RangeReceivedInfo == null || RangeReceivedInfo.GetRangeObservations().Count == 0)
            {
                bFound = false;
            }

            return bFound;
        }

        #endregion

        /// <summary>
        /// Expects an external-attitude observation, since the as-cast gives null for any other
        /// type. Pitch and Roll must be present in the match: double.Parse throws on an empty
        /// group, and the exception reaches the caller's catch.
        /// </summary>
        private static void UpdateAugmentedRangeParameters(ITransceiver iTransceiver, IUSBLRangeObs USBLRangeObservation, Match match)
        {
            IUSBLRangeObsExternalAttitude USBLRangeObsExternalAttitude = USBLRangeObservation as IUSBLRangeObsExternalAttitude;

            // AHRS
            double dPitch = double.Parse(match.Groups["Pitch"].Value, CultureInfo.InvariantCulture);
            double dRoll = double.Parse(match.Groups["Roll"].Value, CultureInfo.InvariantCulture);

            USBLRangeObsExternalAttitude.Pitch = dPitch;
            USBLRangeObsExternalAttitude.Roll = dRoll;

            // AHRS assumed to be HP device providing aiding
            USBLRangeObsExternalAttitude.AttitudeSrcUID = iTransceiver.GetINSAidingDeviceUID();

            // Confirmed as AHRS data
            ((IPitchRollObs)USBLRangeObsExternalAttitude).AttitudeType = Ixmebex.Observations.AttitudeType.External;

            // Heading is taken unless an aiding device of the ScoutAHRSDeviceUID type is found
            // with UseHeading turned off.
            ScoutImpl SCOUT = (((Device_Base)iTransceiver).GetAidingDevice(typeof(ScoutAHRSDeviceUID)) as ScoutImpl);
            if (SCOUT == null || SCOUT.UseHeading)
            {
                if (!string.IsNullOrEmpty(match.Groups["Heading"].Value))
                {
                    ((IHeadingObs)USBLRangeObsExternalAttitude).Heading = double.Parse(match.Groups["Heading"].Value, CultureInfo.InvariantCulture);
                    // Standard heading from reply
                    ((IHeadingObs)USBLRangeObsExternalAttitude).HeadingType = HeadingType.Standard;

                    // Heading storage
                    if (iTransceiver is HPT3000 || iTransceiver is HPT2000 || iTransceiver is MRT)
                    {
                        // ensure HPT is compensating for local magnetic variation
                        double workingheading = ((IHeadingObs)USBLRangeObsExternalAttitude).Heading;

                        // For the three listed transceiver types, the magnetic heading offset from
                        // settings is added and the sum is wrapped into [0, 360). For example, 350
                        // plus an offset of 15 gives 5.
                        workingheading += iTransceiver.GetCurrentSettings().MagneticHeadingOffset;

                        ((IHeadingObs)USBLRangeObsExternalAttitude).Heading = NormaliseHeading(workingheading);
                    }
                }
            }

            // Scout/F200A (non high precision) device providing pitch/roll
            if (!string.IsNullOrEmpty(match.Groups["LSTimestamp"].Value))
            {
                // The AT timestamp, when present, is stored as INSTime.
                USBLRangeObsExternalAttitude.INSTime = double.Parse(match.Groups["LSTimestamp"].Value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// True only when the text has XC, SNR, IFL and DBV fields. Every call also writes the
        /// result to the DiagnosticsMissing flag of the transceiver settings.
        /// </summary>
        private static bool RequiredDiagnosticsExist(ITransceiver iTransceiver, string sRangeData)
        {
            bool bRequiredDiagnosticsSupplied = s__ParseXCData.IsMatch(sRangeData) && s__ParseSNRData.IsMatch(sRangeData) && s__ParseIFLData.IsMatch(sRangeData) && s__ParseDBVSData.IsMatch(sRangeData);

            if (iTransceiver != null && iTransceiver.GetCurrentSettings() != null)
            {
                iTransceiver.GetCurrentSettings().DiagnosticsMissing = !bRequiredDiagnosticsSupplied;
            }

            return bRequiredDiagnosticsSupplied;
        }

        /// <summary>
        /// Maps cross-correlation to SINR. XC is capped at 99.9 so that 1 - r never reaches zero;
        /// then r = (XC/100)^2, and the result is 10*log10(r/(1-r)) + 10*log10(31250) -
        /// 10*log10(125). XC 50 gives about -4.77 + 44.95 - 20.97 = 19.2, and zero returns 0.
        /// </summary>
        private static double ConvertCrossCorrelationToSINR(int nXC)
        {
            double dSINR = 0;

            if (nXC != 0)
            {
                double temp = Math.Pow(Math.Min((double)nXC, 99.9) / 100.0, 2.0);

                dSINR = 10.0 * Math.Log10(temp / (1 - temp)) +
                        10.0 * Math.Log10(31250) - 10.0 * Math.Log10(125.0);
            }

            return dSINR;
        }

        #region VHR Volumetric Headings xJy

        /// <summary>
        /// Runs only when the reply has a UCAL field and an observation is given, and builds a new
        /// BeaconVectorObs from the U-prefixed fields. TryParse sets its output to zero on failure,
        /// so any missing field becomes 0 rather than the MinValue it started with. A nonzero UCAL
        /// marks the vector as calibrated.
        /// </summary>
        private static void CheckForPositionSubSeaPositionVectors(string sReply, IRangeObs iRangeObs)
        {
            if (m_rgxExtendedVectorData.IsMatch(sReply))
            {
                if (iRangeObs != null)
                {
                    iRangeObs.BeaconVectorObs = new BeaconVectorObs();

                    double dUJx = double.MinValue;
                    double dUJy = double.MinValue;
                    double dUSV = double.MinValue;
                    double dUSNR = double.MinValue;
                    int nUCAL = int.MinValue;
                    int nUXC = int.MinValue;
                    int nUVG = int.MinValue;

                    double.TryParse(m_rgxExtendedVectorData.Match(sReply).Groups["UJx"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dUJx);
                    double.TryParse(m_rgxExtendedVectorData.Match(sReply).Groups["UJy"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dUJy);
                    double.TryParse(m_rgxExtendedVectorData.Match(sReply).Groups["USoundVelocity"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dUSV);
                    double.TryParse(s__ParseUSNRData.Match(sReply).Groups["USignalToNoise"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dUSNR);
                    int.TryParse(m_rgxExtendedVectorData.Match(sReply).Groups["UCalibrationFlag"].Value, out nUCAL);
                    int.TryParse(s__ParseUXCData.Match(sReply).Groups["UCrossCorrelation"].Value, out nUXC);
                    int.TryParse(s__ParseUdBVData.Match(sReply).Groups["UVoltageGain"].Value, out nUVG);

                    iRangeObs.BeaconVectorObs.Calibrated = Convert.ToBoolean(nUCAL);
                    iRangeObs.BeaconVectorObs.SoundVelocity = dUSV;
                    iRangeObs.BeaconVectorObs.Vector.Jx = dUJx;
                    iRangeObs.BeaconVectorObs.Vector.Jy = dUJy;
                    iRangeObs.BeaconVectorObs.Diagnostics.AmplitudeValue = nUVG;
                    iRangeObs.BeaconVectorObs.Diagnostics.SignalToNoiseValue = dUSNR;
                    iRangeObs.BeaconVectorObs.Diagnostics.CrossCorrelationValue = nUXC;
                }
            }
        }
        #endregion

        public override string ToString()
        {
            return String.Format("RR");
        }
    }
}
