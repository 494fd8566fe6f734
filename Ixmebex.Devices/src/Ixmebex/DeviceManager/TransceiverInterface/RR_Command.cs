/*
 * Builds the range-request command sent to a transceiver and turns its text replies into range
 * observations. GetRangeReceivedInformation first filters each reply through IsRequiredRangeReply.
 * That method keeps static state for each transceiver to notice switches between augmented and
 * standard replies. The reply then goes to the phase-data, LBL and Kx/Ky parsers in turn, and the
 * first that succeeds supplies the result. Each parser pairs regex matches with the receive pulses
 * registered for the reply's event and cycle, filling placeholder observations made beforehand.
 * Accuracy comes from GetRangeSD and GetDirectionSD, and AnalyseRangeForRejection flags
 * observations with too few good samples.
 */
using Ixmebex;
using Ixmebex.ApplicationSettings;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UsageCounters;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Ixmebex.DeviceManager.TransceiverInterface
{
    /// <summary>
    /// Each instance stands for one range request for a given acoustic event and cycle. Everything
    /// used to decode replies is static, so replies are decoded without an instance.
    /// </summary>
    [Serializable]
    public class RR_Command : GDT_Command, IRangeReply
    {
        /// <summary>
        /// Record kept by IsRequiredRangeReply for each device instance UID. It is used to tell
        /// augmented replies from standard ones and to raise each change-over notice only once.
        /// </summary>
        private class TransceiverRangeRequiredState
        {
            /// <summary>
            /// Time of the last non-augmented reply. MinValue means none has been seen yet, which
            /// makes the first such reply required.
            /// </summary>
            public PCInstrumentTime LastRangeReply = PCInstrumentTime.MinValue;

            /// <summary>
            /// Time of the last augmented reply. While it is still MinValue, any standard reply
            /// counts as overdue and is required.
            /// </summary>
            public PCInstrumentTime LastAugmentedReply = PCInstrumentTime.MinValue;

            /// <summary>
            /// Interval between the last two non-augmented replies. It scales the timeout after
            /// which standard replies are taken as the active format.
            /// </summary>
            public TimeSpan ApproximateUpdateRate = TimeSpan.MinValue;

            /// <summary>
            /// Set once the augmented notice has been raised, and cleared when the standard notice
            /// is raised, so the two notices alternate.
            /// </summary>
            public bool bSentAugmentedEvent;

            /// <summary>
            /// Counterpart of bSentAugmentedEvent for the standard-reply notice.
            /// </summary>
            public bool bSentStandardUSBLMessage;
        }

        // removal of warnings about elements collections and the like used here.
#pragma warning disable 314
        // removal of warnings about elements declared but unused
#pragma warning disable 169

        private static ITimeProvider m_TimeProvider;

        /// <summary>
        /// Settings store opened in the static constructor to read the four DeviceManager values
        /// below.
        /// </summary>
        private static ApplicationSerializer s__ApplicationSettings;

        /// <summary>
        /// Minimum GoodSamples count an observation needs to pass AnalyseRangeForRejection. The
        /// default is 6, and the NumberOfSamples setting can override it.
        /// </summary>
        private static int s__nAcceptableSamples;

        /// <summary>
        /// Lower clamp applied by GetDirectionSD; the default is 1E-06.
        /// </summary>
        private static double s__dDirectionSDFloor;

        /// <summary>
        /// Lower clamp applied by GetRangeSD, in seconds before conversion to a TimeSpan; the
        /// default is 0.0001.
        /// </summary>
        private static double s__dRangeSDFloor;

        /// <summary>
        /// When true, a sample count below s__nAcceptableSamples also invalidates the travel time.
        /// When false, only Jx/Jy validity is affected.
        /// </summary>
        private static bool s__bRejectRangeOnSample;

        /// <summary>
        /// Finds "RR;A" plus the address digits. IsValidForDevice uses it to match a reply to the
        /// addressed transceiver.
        /// </summary>
        private static Regex RR_Reply1;

        /// <summary>
        /// Event of the last reply accepted by the first test in IsRequiredRangeReply; it starts at
        /// int.MinValue.
        /// </summary>
        private static int m_nLastEvent;

        /// <summary>
        /// Cycle paired with m_nLastEvent, also starting at int.MinValue.
        /// </summary>
        private static int m_nLastCycle;

        /// <summary>
        /// Keyed by device instance UID, so several transceivers keep independent
        /// augmented/standard tracking.
        /// </summary>
        private static Dictionary<UID.DeviceUID, TransceiverRangeRequiredState> m_RangeRequiredState;

        /// <summary>
        /// Event of the last reply handled by ParseForKxKyRange. A reply repeating it, together
        /// with the same cycle and transceiver UID, is emptied as a duplicate.
        /// </summary>
        private static int m_LastRREvent;

        /// <summary>
        /// Cycle paired with m_LastRREvent in the same duplicate test.
        /// </summary>
        private static int m_LastRRCycle;

        /// <summary>
        /// Transceiver UID in Base64 form, compared in the duplicate test of ParseForKxKyRange.
        /// </summary>
        private static string m_sLastTcvrUID;

        /// <summary>
        /// "Z" followed by digits, in either case. The first occurrence in a reply gives its event
        /// ID.
        /// </summary>
        private static Regex EventIDParser;

        /// <summary>
        /// "#" followed by digits. The first occurrence in a reply gives its cycle index.
        /// </summary>
        private static Regex CycleIndexParser;

        /// <summary>
        /// Matches "R", then a number not starting with 0, then "S". IsRequiredRangeReply uses it
        /// to route replies that carry such a range field into its per-transceiver branch.
        /// </summary>
        private static Regex s__ValidRange;

        /// <summary>
        /// Range, signal level, signal-to-noise and Doppler groups without Kx/Ky, used for LBL
        /// replies.
        /// </summary>
        private static Regex LBL_RR_Reply;

        /// <summary>
        /// Full USBL reply: range in microseconds, signal, noise, Doppler, Kx, Ky, QbSum, sample
        /// count, roll and pitch. An optional heading and timestamp follow in augmented replies.
        /// </summary>
        private static Regex RR_Reply;

        /// <summary>
        /// A "Z" number followed by a "T" number. Its presence anywhere in a text marks a whole
        /// reply, or a single match, as augmented.
        /// </summary>
        private static Regex Augmented;

        /// <summary>
        /// Range groups, then five element lines A to E, each holding eight real/imaginary pairs of
        /// 3 or 4 hex digits. Roll and pitch follow in hex or decimal, then the optional heading
        /// and timestamp.
        /// </summary>
        private static Regex PhaseReplyParser;

        /// <summary>
        /// Event placed in the Z field of the command when a BRI command is active; the executing
        /// thread goes in the # field.
        /// </summary>
        private int m_nAcousticEventID = int.MinValue;

        private int m_nExecutingThread = int.MinValue;

        private InstrumentTime m_BRTransmissionTime = InstrumentTime.MinValue;

        /// <summary>
        /// Sets compiled defaults first, so a failure while reading settings still leaves usable
        /// values. The try block then overrides them in order. If, say, DirectionSDFloor cannot be
        /// converted, NumberOfSamples keeps its loaded value and the remaining three keep their
        /// defaults.
        /// </summary>
        static RR_Command()
        {
            s__ApplicationSettings = ApplicationSerializer.Open(openReadOnly:false);
            s__nAcceptableSamples = 6;
            s__dDirectionSDFloor = 1E-06;
            s__dRangeSDFloor = 0.0001;
            RR_Reply1 = new Regex("RR;A(?<Address>[0-9]*)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
            m_nLastEvent = int.MinValue;
            m_nLastCycle = int.MinValue;
            m_RangeRequiredState = new Dictionary<UID.DeviceUID, TransceiverRangeRequiredState>();
            m_LastRREvent = int.MinValue;
            m_LastRRCycle = int.MinValue;
            m_sLastTcvrUID = string.Empty;
            EventIDParser = new Regex("Z(?<EventID>\\d+)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
            CycleIndexParser = new Regex("\\#(?<CycleIndex>\\d+)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
            s__ValidRange = new Regex("R[1-9]\\d*S", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
            LBL_RR_Reply = new Regex("(?<RangeMicrosecs>\\d+)S(?<SignalLevel>[-+]?[0-9]*\\.?[0-9]+)N(?<SignalToNoise>[-+]?[0-9]*\\.?[0-9]+)D(?<DopplerShiftHz>\\d*)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
            // Built without IgnoreCase, so the field letters must appear in the case shown. Z and
            // T are optional, so standard and augmented replies share this pattern.
            RR_Reply = new Regex("R(?<RangeMicrosecs>\\d+)S(?<SignalLevel>[-+]?[0-9]*\\.?[0-9]+)N(?<SignalToNoise>[-+]?[0-9]*\\.?[0-9]+)D(?<DopplerShiftHz>[-+]?[0-9]*\\.?[0-9]+)Kx(?<Kx>[-+]?[0-9]*\\.?[0-9]+)Ky(?<Ky>[-+]?[0-9]*\\.?[0-9]+)Qb(?<QbSum>[-+]?[0-9]*\\.?[0-9]+)S(?<Samples>\\d+)X(?<Roll>[-+]?[0-9]*\\.?[0-9]+)Y(?<Pitch>[-+]?[0-9]*\\.?[0-9]+)Z?(?<Heading>[-+]?[0-9]*\\.?[0-9]+)?T?(?<LSTimestamp>[-+]?[0-9]*\\.?[0-9]+)?", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
            Augmented = new Regex("Z(?<Heading>[-+]?[0-9]*\\.?[0-9]+)T(?<LSTimestamp>[-+]?[0-9]*\\.?[0-9]+)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant);
            PhaseReplyParser = new Regex("R(?<RangeMicrosecs>\\d+)\r\nS(?<SignalLevel>[-+]?[0-9]*\\.?[0-9]+)\r\nN(?<SignalToNoise>[-+]?[0-9]*\\.?[0-9]+)\r\nD(?<DopplerShiftHz>[-+]?[0-9]*\\.?[0-9]+)\r\n[DX]A((?<PhaseData_RealA>[0-9A-Fa-f]{3,4})(?<PhaseData_ImaginaryA>[0-9A-Fa-f]{3,4})){8}\r\n[DX]B((?<PhaseData_RealB>[0-9A-Fa-f]{3,4})(?<PhaseData_ImaginaryB>[0-9A-Fa-f]{3,4})){8}\r\n[DX]C((?<PhaseData_RealC>[0-9A-Fa-f]{3,4})(?<PhaseData_ImaginaryC>[0-9A-Fa-f]{3,4})){8}\r\n[DX]D((?<PhaseData_RealD>[0-9A-Fa-f]{3,4})(?<PhaseData_ImaginaryD>[0-9A-Fa-f]{3,4})){8}\r\n[DX]E((?<PhaseData_RealE>[0-9A-Fa-f]{3,4})(?<PhaseData_ImaginaryE>[0-9A-Fa-f]{3,4})){8}\r\nAX(?<Roll>[-+]?[0-9a-fA-F]*\\.?[0-9a-fA-F]+)AY(?<Pitch>[-+]?[0-9a-fA-F]*\\.?[0-9a-fA-F]+)Z?(?<Heading>[-+]?[0-9]*\\.?[0-9]+)?T?(?<LSTimestamp>[-+]?[0-9]*\\.?[0-9]+)?", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
            try
            {
                // Each setting is given its default text as the fallback, so an absent entry
                // yields the same value as the compiled default.
                s__nAcceptableSamples = Convert.ToInt32(s__ApplicationSettings.GetSettingsData("DeviceManager", "NumberOfSamples", "6"));
                s__dDirectionSDFloor = Convert.ToDouble(s__ApplicationSettings.GetSettingsData("DeviceManager", "DirectionSDFloor", "0.000001"));
                s__dRangeSDFloor = Convert.ToDouble(s__ApplicationSettings.GetSettingsData("DeviceManager", "RangeSDFloor", "0.0001"));
                s__bRejectRangeOnSample = Convert.ToBoolean(s__ApplicationSettings.GetSettingsData("DeviceManager", "RejectRangeOnSample", "false"));
            }
            catch (Exception ex)
            {
                // Only the message is logged. The type carries on with whatever values were set
                // before the exception.
                WindowsEvent.Log(ex.Message);
            }
        }

        /// <summary>
        /// Stores the event and executing thread that CreateCommand sends. It also replaces the
        /// shared time provider used by every static parser. The timeout of 10000 is in the units
        /// the base class defines.
        /// </summary>
        public RR_Command(ITransceiver GDTTransceiver, int nEventID, int nExecutingThread, ITimeProvider itp)
            : base(GDTTransceiver as Transceiver_GDT)
        {
            m_TimeProvider = itp;
            m_nAcousticEventID = nEventID;
            m_nExecutingThread = nExecutingThread;
            m_nTimeout = 10000;
        }

        private static ITimeProvider TimeProvider => m_TimeProvider;

        /// <summary>
        /// Builds the request text for the current transceiver address. With no BRI command pending
        /// it is "&lt;RR;A{address}&gt;", for example "&lt;RR;A3&gt;". Otherwise event and cycle
        /// are appended, giving "&lt;RR;A3Z42#7&gt;" for event 42 and thread 7. That is the form
        /// GetEventIDFromString and GetCycleIDFromString read back. The text is byte-stuffed before
        /// it is returned.
        /// </summary>
        protected override string CreateCommand()
        {
            string sCommand = string.Empty;
            Transceiver_GDT gdt = GetTransceiver();
            if (gdt != null)
            {
                if (gdt.m_CurrentBRICommand == null)
                {
                    sCommand = string.Format(m_DataFormatter.ByteStuff(string.Format("<RR;A{0}>", gdt.GetCurrentSettings().Address), true));
                }
                else
                {
                    sCommand = string.Format(m_DataFormatter.ByteStuff(string.Format("<RR;A{0}Z{1}#{2}>", gdt.GetCurrentSettings().Address, m_nAcousticEventID, m_nExecutingThread), true));
                }
            }
            // The usage counter is incremented even when no transceiver is available and an empty
            // command is returned.
            UsageCounterManager.IncrementCounter(Category.TransceiverCommands, 1, false);
            return sCommand;
        }

        public int EventID => m_nAcousticEventID;

        public int CycleID => m_nExecutingThread;

        /// <summary>
        /// Returns true for every reply; the current settings are only read.
        /// </summary>
        protected bool DecodeReply(string sReply, InstrumentTime TimeOfArrival)
        {
            bool bReturn = true;
            Transceiver_GDT gdtTransceiver = GetTransceiver();
            if (gdtTransceiver != null && !gdtTransceiver.GetCurrentSettings().UseLBLMode)
            {
                _ = gdtTransceiver.GetCurrentSettings().UseInternalMultifixMode;
            }
            return bReturn;
        }

        /// <summary>
        /// Accepts a reply only when its first "RR;A" field holds exactly this address, so "RR;A12"
        /// is valid for address 12 but not for 1. An "RR;A" with no digits makes int.Parse throw;
        /// the error is logged and the result stays false.
        /// </summary>
        protected static bool IsValidForDevice(int nDeviceAddress, string sReply)
        {
            bool bValid = false;
            if (RR_Reply1.IsMatch(sReply))
            {
                Match match = RR_Reply1.Match(sReply);
                if (match != null)
                {
                    try
                    {
                        int nAddress = int.Parse(match.Groups["Address"].Value);
                        if (nAddress == nDeviceAddress)
                        {
                            bValid = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex.ToString());
                    }
                }
            }
            return bValid;
        }

        /// <summary>
        /// Returns null when the reply is not required, or when the transceiver or reply is empty.
        /// Otherwise the parsers run in the order phase data, LBL, Kx/Ky, and the &amp;&amp; chain
        /// stops at the first that returns true.
        /// </summary>
        public static RangeReceivedInfo GetRangeReceivedInformation(ITransceiver iTransceiver, string sReply, InstrumentTime TimeOfArrival, bool bAugmented, UID.DeviceUID originatorUID)
        {
            RangeReceivedInfo rangeReceivedInfo = null;
            // Both IDs are int.MinValue when absent, and IsRequiredRangeReply compares them in
            // that form against its stored values.
            int nEventIDFromString = GetEventIDFromString(sReply);
            int nCycleIDFromString = GetCycleIDFromString(sReply);
            if (!IsRequiredRangeReply(iTransceiver, sReply, nEventIDFromString, nCycleIDFromString, bAugmented))
            {
                return null;
            }
            // A parser returning false may still have stored a placeholder result in
            // rangeReceivedInfo. A later parser replaces it only if it reaches its own assignment.
            if (iTransceiver != null && !string.IsNullOrEmpty(sReply) && !ParseForPhaseData(iTransceiver, sReply, TimeOfArrival, ref rangeReceivedInfo, originatorUID) && !ParseForLBLRanges(iTransceiver, sReply, TimeOfArrival, ref rangeReceivedInfo))
            {
                ParseForKxKyRange(iTransceiver, sReply, TimeOfArrival, ref rangeReceivedInfo, originatorUID);
            }
            return rangeReceivedInfo;
        }

        /// <summary>
        /// Returns the first Z number, e.g. 42 from "...Z42#7...", or int.MinValue when there is
        /// none. int.TryParse sets the value to 0 if the digits overflow an int.
        /// </summary>
        private static int GetEventIDFromString(string sData)
        {
            int nEventIDNumber = int.MinValue;
            if (EventIDParser.IsMatch(sData))
            {
                Match eventIDmatch = EventIDParser.Match(sData);
                if (eventIDmatch != null)
                {
                    int.TryParse(eventIDmatch.Groups["EventID"].Value, out nEventIDNumber);
                }
            }
            return nEventIDNumber;
        }

        /// <summary>
        /// Works like GetEventIDFromString for the "#" cycle index: "#7" gives 7, and absence gives
        /// int.MinValue.
        /// </summary>
        private static int GetCycleIDFromString(string sData)
        {
            int nCycleIndexNumber = int.MinValue;
            if (CycleIndexParser.IsMatch(sData))
            {
                Match cycleIDmatch = CycleIndexParser.Match(sData);
                if (cycleIDmatch != null)
                {
                    int.TryParse(cycleIDmatch.Groups["CycleIndex"].Value, out nCycleIndexNumber);
                }
            }
            return nCycleIndexNumber;
        }

        /// <summary>
        /// Decides whether a reply should be parsed. A reply with a new event, a new cycle and no
        /// nonzero-range field is accepted and recorded. Every other reply goes through the
        /// per-transceiver state. There, augmented replies are always accepted. Standard replies
        /// are accepted on the first reply, or once augmented replies have stopped for longer than
        /// twice the measured reply interval, and at least 10 seconds.
        /// </summary>
        private static bool IsRequiredRangeReply(ITransceiver iTransceiver, string sReply, int nEvent, int nCycle, bool bIsAugmented)
        {
            bool bRequired = false;
            if (iTransceiver != null && !string.IsNullOrEmpty(sReply))
            {
                // Both event and cycle must differ from the last accepted values. A reply with a
                // new event but the same cycle falls to the state-based branch.
                if (nEvent != m_nLastEvent && nCycle != m_nLastCycle && !s__ValidRange.IsMatch(sReply))
                {
                    bRequired = true;
                    m_nLastEvent = nEvent;
                    m_nLastCycle = nCycle;
                }
                else
                {
                    UID.DeviceUID tcvrUID = ((Device_Base)iTransceiver).GetDeviceInstanceUID();
                    // A transceiver seen for the first time gets fresh state with all times at
                    // MinValue.
                    if (!m_RangeRequiredState.TryGetValue(tcvrUID, out TransceiverRangeRequiredState reqState))
                    {
                        reqState = new TransceiverRangeRequiredState();
                        m_RangeRequiredState[tcvrUID] = reqState;
                    }
                    // An augmented reply refreshes LastAugmentedReply. It raises the notice only
                    // on the first augmented reply after a standard period.
                    if (bIsAugmented)
                    {
                        bRequired = true;
                        reqState.LastAugmentedReply = PCInstrumentTime.Now;
                        if (!reqState.bSentAugmentedEvent)
                        {
                            reqState.bSentAugmentedEvent = true;
                            reqState.bSentStandardUSBLMessage = false;
                            iTransceiver.RaiseEvent(string.Format("Receiving augmented acoustic replies"));
                        }
                    }
                    else
                    {
                        // The first standard reply from a transceiver is always accepted.
                        if (reqState.LastRangeReply == PCInstrumentTime.MinValue)
                        {
                            bRequired = true;
                        }
                        PCInstrumentTime tNow = PCInstrumentTime.Now;
                        // Measured from the previous standard reply; on the first reply it is
                        // measured from MinValue.
                        reqState.ApproximateUpdateRate = tNow - reqState.LastRangeReply;
                        // Example: standard replies arrive every 3 s and the last augmented one
                        // was 12 s ago. The limit is max(6, 10) = 10 s, so the reply is accepted
                        // and the standard notice is raised once. Had the augmented reply been 5 s
                        // ago, the reply would not be accepted unless it was the first. With
                        // replies every 8 s, the limit grows to 16 s.
                        if ((tNow - reqState.LastAugmentedReply).TotalSeconds > Math.Max(reqState.ApproximateUpdateRate.TotalSeconds * 2.0, 10.0))
                        {
                            if (!reqState.bSentStandardUSBLMessage)
                            {
                                reqState.bSentAugmentedEvent = false;
                                reqState.bSentStandardUSBLMessage = true;
                                iTransceiver.RaiseEvent(string.Format("Receiving standard USBL replies"));
                            }
                            bRequired = true;
                        }
                        else if (bIsAugmented)
                        {
                            reqState.bSentAugmentedEvent = true;
                            reqState.bSentStandardUSBLMessage = false;
                            reqState.LastAugmentedReply = tNow;
                            bRequired = true;
                        }
                        // Recorded after the test, so the next call measures the interval between
                        // consecutive standard replies.
                        reqState.LastRangeReply = tNow;
                    }
                }
            }
            return bRequired;
        }

        /// <summary>
        /// Decodes USBL replies holding "{RR" and the Kx/Ky fields for this transceiver's address.
        /// The event and cycle select the registered receive pulses, one placeholder is made per
        /// pulse, and the n-th match fills the n-th placeholder. Returns true only when every
        /// placeholder was filled and the reply does not repeat the last event, cycle and
        /// transceiver. Any exception ends the parse, with the result as it stood and
        /// RangeReceivedInfo as last assigned.
        /// </summary>
        private static bool ParseForKxKyRange(ITransceiver iTransceiver, string sReply, InstrumentTime TimeOfArrival, ref RangeReceivedInfo RangeReceivedInfo, UID.DeviceUID originatorUID)
        {
            bool bReturn = false;
            try
            {
                if (!string.IsNullOrEmpty(sReply) && sReply.Contains("{RR") && iTransceiver != null)
                {
                    bool bAugmented = false;
                    Transceiver_GDT gdtTransceiver = iTransceiver as Transceiver_GDT;
                    List<IDataItem> USBLRangeObsList = new List<IDataItem>();
                    List<Acoustics.Interfaces.IReceivePulse> receivePulses = null;
                    // The reply must match the full USBL pattern and be addressed to this
                    // transceiver before any pulses are looked up.
                    if (RR_Reply.IsMatch(sReply) && IsValidForDevice(iTransceiver.Address, sReply))
                    {
                        Match match = RR_Reply.Match(sReply);
                        bAugmented = IsAugmented(sReply);
                        Match eventIDFromReply = EventIDParser.Match(sReply);
                        Match cycleIDFromReply = CycleIndexParser.Match(sReply);
                        int nCycleIndex = int.MinValue;
                        if (cycleIDFromReply != null && !string.IsNullOrEmpty(cycleIDFromReply.Groups["CycleIndex"].Value))
                        {
                            nCycleIndex = int.Parse(cycleIDFromReply.Groups["CycleIndex"].Value);
                        }
                        // A missing event ID becomes 0 here, while a missing cycle stays
                        // int.MinValue. Both are passed to the pulse lookup.
                        int nEventID = 0;
                        if (!string.IsNullOrEmpty(eventIDFromReply.Groups["EventID"].Value))
                        {
                            nEventID = Convert.ToInt32(eventIDFromReply.Groups["EventID"].Value);
                        }
                        receivePulses = iTransceiver.GetReceivePulsesForEvent(nEventID, nCycleIndex);
                        // The placeholder type follows the whole reply: external-attitude
                        // observations when any Z…T… pair is present. A single match can only be
                        // augmented if the whole reply is, so the placeholders already have that
                        // type when the cast below is reached.
                        CreateEmptyUSBLRangeObservationList(nEventID, USBLRangeObsList, receivePulses, iTransceiver, bAugmented);
                        // Without registered receive pulses no observations are built and
                        // RangeReceivedInfo is left as passed in.
                        if (match != null && iTransceiver != null && receivePulses != null)
                        {
                            int nReadIndex = 0;
                            MatchCollection range_Reply_match_collection2 = RR_Reply.Matches(sReply);
                            foreach (Match RR_data_item_match in range_Reply_match_collection2)
                            {
                                // Matches beyond the number of receive pulses are ignored.
                                // nReadIndex advances only for matches paired with a pulse.
                                if (nReadIndex <= receivePulses.Count - 1)
                                {
                                    Acoustics.Interfaces.IReceivePulse receivePulse = receivePulses[nReadIndex];
                                    TimeSpan PulseLength = new TimeSpan(0, 0, 0, 0, receivePulse.Channel.PulseLengthMs);
                                    // RangeMicrosecs times 10 gives 100-ns ticks, so "R12345"
                                    // becomes 123,450 ticks, a travel time of 12.345 ms.
                                    TimeSpan TravelTime = new TimeSpan(10 * long.Parse(RR_data_item_match.Groups["RangeMicrosecs"].Value));
                                    double dSignalLevel = double.Parse(RR_data_item_match.Groups["SignalLevel"].Value, CultureInfo.InvariantCulture);
                                    double dSignalToNoise = double.Parse(RR_data_item_match.Groups["SignalToNoise"].Value, CultureInfo.InvariantCulture);
                                    double dDopplerShiftHz = double.Parse(RR_data_item_match.Groups["DopplerShiftHz"].Value, CultureInfo.InvariantCulture);
                                    double dKx = double.Parse(RR_data_item_match.Groups["Kx"].Value, CultureInfo.InvariantCulture);
                                    double dKy = double.Parse(RR_data_item_match.Groups["Ky"].Value, CultureInfo.InvariantCulture);
                                    double dQbSum = double.Parse(RR_data_item_match.Groups["QbSum"].Value, CultureInfo.InvariantCulture);
                                    int nSamples = int.Parse(RR_data_item_match.Groups["Samples"].Value);
                                    double dPitch = double.Parse(RR_data_item_match.Groups["Pitch"].Value, CultureInfo.InvariantCulture);
                                    double dRoll = double.Parse(RR_data_item_match.Groups["Roll"].Value, CultureInfo.InvariantCulture);
                                    double iTransceiverCorrectionPitch = 0.0;
                                    double iTransceiverCorrectionRoll = 0.0;
                                    IUSBLRangeObs iUSBLRangeObs = USBLRangeObsList[nReadIndex] as IUSBLRangeObs;
                                    double dIMUTime = 0.0;
                                    // Re-checked for each match, so a match lacking its own Z…T…
                                    // pair is handled as a standard one.
                                    bAugmented = IsAugmented(RR_data_item_match.Value);
                                    if (bAugmented)
                                    {
                                        IUSBLRangeObsExternalAttitude ex_ang_observations = iUSBLRangeObs as IUSBLRangeObsExternalAttitude;
                                        ex_ang_observations.Pitch = dPitch;
                                        ex_ang_observations.Roll = dRoll;
                                        ex_ang_observations.AttitudeSrcUID = iTransceiver.GetINSAidingDeviceUID();
                                        ex_ang_observations.AttitudeType = AttitudeType.PassThrough;
                                        // Heading and timestamp are optional groups. An empty
                                        // group leaves the placeholder's value unchanged.
                                        if (!string.IsNullOrEmpty(RR_data_item_match.Groups["Heading"].Value))
                                        {
                                            ex_ang_observations.Heading = double.Parse(RR_data_item_match.Groups["Heading"].Value, CultureInfo.InvariantCulture);
                                            ex_ang_observations.HeadingType = HeadingType.External;
                                        }
                                        if (!string.IsNullOrEmpty(RR_data_item_match.Groups["LSTimestamp"].Value))
                                        {
                                            ex_ang_observations.INSTime = double.Parse(RR_data_item_match.Groups["LSTimestamp"].Value, CultureInfo.InvariantCulture);
                                            dIMUTime = ex_ang_observations.INSTime;
                                        }
                                    }
                                    ITimeProvider itp = TimeProvider;
                                    // The observation takes the pulse's UID, which ties it to the
                                    // pulse it was paired with by index.
                                    iUSBLRangeObs.ObsUID = receivePulse.PulseUID;
                                    iUSBLRangeObs.SourceUID = iTransceiver.GetTransceiverUID();
                                    iUSBLRangeObs.TimeStamp = TimeOfArrival;
                                    // The arrival time is replaced by the INS timestamp only for
                                    // augmented matches, and only when the provider is
                                    // UTC-synchronised on its internal source. The timestamp in
                                    // seconds times 1E+07 gives ticks, so 12.5 becomes 125,000,000
                                    // ticks tagged with the originator UID value.
                                    if (itp.IsUTCSynchronised() && itp.TimeSource == ETimeSource.Internal & bAugmented)
                                    {
                                        iUSBLRangeObs.TimeStamp = new InstrumentTime((long)(dIMUTime * 1E+07), originatorUID.Value);
                                    }
                                    // The factory pitch and roll corrections are subtracted below,
                                    // so InternalRoll is the reported roll minus the roll
                                    // correction.
                                    iTransceiver.GetTransceiverFactoryCorrections(out iTransceiverCorrectionPitch, out iTransceiverCorrectionRoll);
                                    iUSBLRangeObs.Range = new RangeObs(TravelTime, true, dSignalLevel, dSignalToNoise, dDopplerShiftHz, PulseLength, nEventID);
                                    iUSBLRangeObs.USBLVector = new USBLVectorObs();
                                    iUSBLRangeObs.GoodSamples = nSamples;
                                    iUSBLRangeObs.InternalRoll = dRoll - iTransceiverCorrectionRoll;
                                    iUSBLRangeObs.InternalPitch = dPitch - iTransceiverCorrectionPitch;
                                    iUSBLRangeObs.EventID = nEventID;
                                    // For the two interrogate channel types, the observation
                                    // frequency is the reply channel's LF-band frequency. If the
                                    // chart has no such channel, the frequency the observation
                                    // already holds is kept.
                                    if (receivePulse.Channel.ChannelType == typeof(Acoustics.HPR400InterrogateChannel))
                                    {
                                        Acoustics.Interfaces.IChannel ReplyChannel = Acoustics.FrequencyChart.GetChannelFromEnum(((Acoustics.Interfaces.IHPR400InterrogateChannel)receivePulse.Channel).HPRReplyChannel, Acoustics.Interfaces.Frequency_Band.LF);
                                        if (ReplyChannel != null)
                                        {
                                            iUSBLRangeObs.FrequencyHz = ReplyChannel.FrequencyHz[0];
                                        }
                                    }
                                    else if (receivePulse.Channel.ChannelType == typeof(Acoustics.HPR300InterrogateChannel))
                                    {
                                        Acoustics.Interfaces.IChannel ReplyChannel2 = Acoustics.FrequencyChart.GetChannelFromEnum(((Acoustics.Interfaces.IHPR300InterrogateChannel)receivePulse.Channel).HPRReplyChannel, Acoustics.Interfaces.Frequency_Band.LF);
                                        if (ReplyChannel2 != null)
                                        {
                                            iUSBLRangeObs.FrequencyHz = ReplyChannel2.FrequencyHz[0];
                                        }
                                    }
                                    else
                                    {
                                        iUSBLRangeObs.FrequencyHz = receivePulse.Channel.FrequencyHz[0];
                                    }
                                    // Jx and Jy are set only when the transceiver reported at
                                    // least one good sample. Otherwise they keep their placeholder
                                    // values.
                                    if (nSamples > 0)
                                    {
                                        iUSBLRangeObs.Jx = dKx / iUSBLRangeObs.FrequencyHz;
                                        iUSBLRangeObs.Jy = dKy / iUSBLRangeObs.FrequencyHz;
                                    }
                                    // QbSum is divided by 5 × (head size × sin 36° × frequency)².
                                    // For example, head size 0.1 and 20,000 Hz give a divisor of 5
                                    // × 1175.6², about 6.91E+06.
                                    iUSBLRangeObs.QJSum = dQbSum / (5.0 * Math.Pow(iTransceiver.GetHeadSize() * Math.Sin(Math.PI / 5.0) * iUSBLRangeObs.FrequencyHz, 2.0));
                                    iUSBLRangeObs.RangeSD = GetRangeSD(receivePulse.Channel.BandwidthHz, PulseLength, dSignalToNoise);
                                    // Uses the pulse channel's own frequency, not the reply
                                    // frequency chosen above.
                                    iUSBLRangeObs.DirectionSD = GetDirectionSD(iTransceiver.GetHeadSize(), receivePulse.Channel.FrequencyHz[0], dQbSum);
                                    nReadIndex++;
                                    try
                                    {
                                        // Only observations with a positive travel time are
                                        // analysed; the others are marked invalid just below
                                        // instead.
                                        if (receivePulse != null && receivePulse != null && iUSBLRangeObs.Range.TravelTime > TimeSpan.Zero)
                                        {
                                            AnalyseRangeForRejection(iTransceiver, ref iUSBLRangeObs, receivePulse.Channel.ChannelType);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        WindowsEvent.Log(ex.Message);
                                    }
                                    if (iUSBLRangeObs.Range.TravelTime <= TimeSpan.FromSeconds(0.0))
                                    {
                                        iUSBLRangeObs.TravelTimeValid = false;
                                    }
                                    bReturn = true;
                                }
                            }
                            // If fewer pulses were filled than placeholders exist, the partly
                            // filled list is replaced by fresh placeholders and the result is
                            // false. A partly decoded reply therefore yields only placeholders.
                            if (nReadIndex != USBLRangeObsList.Count)
                            {
                                USBLRangeObsList.Clear();
                                CreateEmptyUSBLRangeObservationList(nEventID, USBLRangeObsList, receivePulses, iTransceiver, bAugmented);
                                bReturn = false;
                            }
                            RangeReceivedInfo = new RangeReceivedInfo(USBLRangeObsList, nEventID, nCycleIndex);
                        }
                        // A reply repeating the last event and cycle for the same transceiver UID
                        // has its observations cleared and returns false. Any other reply becomes
                        // the new last event and cycle.
                        if (nEventID == m_LastRREvent && nCycleIndex == m_LastRRCycle && gdtTransceiver.GetDeviceInstanceUID().ValueAsBase64String() == m_sLastTcvrUID)
                        {
                            bReturn = false;
                            RangeReceivedInfo.GetRangeObservations().Clear();
                        }
                        else
                        {
                            m_LastRREvent = nEventID;
                            m_LastRRCycle = nCycleIndex;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return bReturn;
        }

        /// <summary>
        /// Decodes LBL replies. These contain "RR" but not "Kx", are addressed to this transceiver
        /// and carry range, signal, noise and Doppler groups. Each match becomes a new LBL
        /// observation that replaces the placeholder at the same index. Unlike the USBL parsers, no
        /// rejection analysis runs here; a zero travel time just yields an observation marked
        /// invalid.
        /// </summary>
        private static bool ParseForLBLRanges(ITransceiver iTransceiver, string sReply, InstrumentTime TimeOfArrival, ref RangeReceivedInfo RangeInformation)
        {
            bool bReturn = false;
            Transceiver_GDT gdtTransceiver = iTransceiver as Transceiver_GDT;
            List<IDataItem> LBLRangeObsList = new List<IDataItem>();
            Match eventIDMatch = EventIDParser.Match(sReply);
            if (sReply != string.Empty && sReply.Contains("RR") && !sReply.Contains("Kx") && IsValidForDevice(iTransceiver.Address, sReply) && LBL_RR_Reply.IsMatch(sReply))
            {
                // The event ID is read from the first Z field of the reply, and the cycle from the
                // first # field.
                int nEventID = Convert.ToInt32(eventIDMatch.Groups["EventID"].Value);
                Match cycleIDFromReply = CycleIndexParser.Match(sReply);
                int nCycleIndex = int.MinValue;
                if (cycleIDFromReply != null && !string.IsNullOrEmpty(cycleIDFromReply.Groups["CycleIndex"].Value))
                {
                    nCycleIndex = int.Parse(cycleIDFromReply.Groups["CycleIndex"].Value);
                }
                List<Acoustics.Interfaces.IReceivePulse> receivePulses = iTransceiver.GetReceivePulsesForEvent(nEventID, nCycleIndex);
                CreateEmptyLBLRangeObservationList(nEventID, LBLRangeObsList, receivePulses, iTransceiver);
                // Pulses and matches are paired by position, as in the USBL parsers; extra matches
                // are ignored.
                if (LBL_RR_Reply.Match(sReply) != null && gdtTransceiver != null)
                {
                    int nReadIndex = 0;
                    MatchCollection range_Reply_match_collection = LBL_RR_Reply.Matches(sReply);
                    foreach (Match RR_data_item_match in range_Reply_match_collection)
                    {
                        if (nReadIndex <= receivePulses.Count - 1)
                        {
                            Acoustics.Interfaces.IReceivePulse receivePulse = receivePulses[nReadIndex];
                            TimeSpan PulseLength = new TimeSpan(0, 0, 0, 0, receivePulse.Channel.PulseLengthMs);
                            // Microseconds times 10 gives ticks, so a range field of 5000 is
                            // 50,000 ticks, or 5 ms.
                            TimeSpan TravelTime = new TimeSpan(10 * long.Parse(RR_data_item_match.Groups["RangeMicrosecs"].Value));
                            double dSignalLevel = double.Parse(RR_data_item_match.Groups["SignalLevel"].Value, CultureInfo.InvariantCulture);
                            double dSignalToNoise = double.Parse(RR_data_item_match.Groups["SignalToNoise"].Value, CultureInfo.InvariantCulture);
                            double dDopplerShiftHz = double.Parse(RR_data_item_match.Groups["DopplerShiftHz"].Value, CultureInfo.InvariantCulture);
                            // Only an exactly zero travel time is invalid; a range field of 0
                            // gives validTravelTime false.
                            bool validTravelTime = false;
                            if (TravelTime != TimeSpan.Zero)
                            {
                                validTravelTime = true;
                            }
                            ILBLRangeObs iLBLRangeObs = new LBLRangeObs();
                            iLBLRangeObs.ObsUID = receivePulse.PulseUID;
                            iLBLRangeObs.SourceUID = gdtTransceiver.GetDeviceInstanceUID();
                            iLBLRangeObs.TimeStamp = TimeOfArrival;
                            iLBLRangeObs.Range = new RangeObs(TravelTime, validTravelTime, dSignalLevel, dSignalToNoise, dDopplerShiftHz, PulseLength, nEventID);
                            (iLBLRangeObs as IRangeObs).EventID = nEventID;
                            (iLBLRangeObs as IRangeObs).RangeSD = GetRangeSD(receivePulse.Channel.BandwidthHz, PulseLength, dSignalToNoise);
                            // The new observation replaces the placeholder, so the list keeps one
                            // entry per receive pulse in pulse order.
                            LBLRangeObsList[nReadIndex] = iLBLRangeObs;
                            nReadIndex++;
                            bReturn = true;
                        }
                    }
                    // Same all-or-nothing rule as the USBL parsers. A count mismatch restores
                    // plain placeholders and returns false, while still passing them out through
                    // RangeInformation.
                    if (nReadIndex != LBLRangeObsList.Count)
                    {
                        LBLRangeObsList.Clear();
                        CreateEmptyLBLRangeObservationList(nEventID, LBLRangeObsList, receivePulses, iTransceiver);
                        bReturn = false;
                    }
                    RangeInformation = new RangeReceivedInfo(LBLRangeObsList, nEventID, nCycleIndex);
                }
            }
            return bReturn;
        }

        /// <summary>
        /// Decodes replies carrying raw phase samples from five elements. Each match is paired with
        /// a receive pulse, and its hex samples are placed in a real/imaginary array.
        /// ExternalMultifix then computes Kx, Ky and QbSum for each sample, plus their means and
        /// the good sample count. Direction, accuracy and validity are derived from those results
        /// as in ParseForKxKyRange. Returns false when the reply has no Z event ID or the phase
        /// pattern does not match.
        /// </summary>
        private static bool ParseForPhaseData(ITransceiver iTransceiver, string sReply, InstrumentTime TimeOfArrival, ref RangeReceivedInfo RangeInformation, UID.DeviceUID originatorUID)
        {
            bool bReturn = false;
            bool bAugmented = false;
            Transceiver_GDT gdtTransceiver = iTransceiver as Transceiver_GDT;
            List<IDataItem> USBLRangeObsList = new List<IDataItem>();
            if (sReply != null && sReply != string.Empty)
            {
                Match eventIDFromReply = EventIDParser.Match(sReply);
                if (!string.IsNullOrEmpty(eventIDFromReply.Groups["EventID"].Value))
                {
                    int nEventID = Convert.ToInt32(eventIDFromReply.Groups["EventID"].Value);
                    int nCycleIndex = int.MinValue;
                    Match cycleIDFromReply = CycleIndexParser.Match(sReply);
                    if (cycleIDFromReply != null && !string.IsNullOrEmpty(cycleIDFromReply.Groups["CycleIndex"].Value))
                    {
                        nCycleIndex = int.Parse(cycleIDFromReply.Groups["CycleIndex"].Value);
                    }
                    List<Acoustics.Interfaces.IReceivePulse> receivePulses = iTransceiver.GetReceivePulsesForEvent(nEventID, nCycleIndex);
                    // Placeholders use the external-attitude type when the reply has any Z…T…
                    // pair.
                    bAugmented = IsAugmented(sReply);
                    CreateEmptyUSBLRangeObservationList(nEventID, USBLRangeObsList, receivePulses, iTransceiver, bAugmented);
                    // Proceeds only with at least one receive pulse. Otherwise the placeholder
                    // list is built but never passed out.
                    if (PhaseReplyParser.IsMatch(sReply) && receivePulses.Count > 0)
                    {
                        int nReadIndex = 0;
                        if (PhaseReplyParser.Match(sReply) != null && gdtTransceiver != null)
                        {
                            MatchCollection range_Reply_match_collection = PhaseReplyParser.Matches(sReply);
                            foreach (Match RR_data_item_match in range_Reply_match_collection)
                            {
                                // An exception in a match, such as more matches than pulses, skips
                                // the rest of that match. Because nReadIndex has not advanced yet,
                                // the next match is paired with the same pulse.
                                try
                                {
                                    Acoustics.Interfaces.IReceivePulse receivePulse = receivePulses[nReadIndex];
                                    TimeSpan PulseLength = new TimeSpan(0, 0, 0, 0, receivePulse.Channel.PulseLengthMs);
                                    TimeSpan TravelTime = new TimeSpan(10 * long.Parse(RR_data_item_match.Groups["RangeMicrosecs"].Value));
                                    double dSignalLevel = double.Parse(RR_data_item_match.Groups["SignalLevel"].Value, CultureInfo.InvariantCulture);
                                    double dSignalToNoise = double.Parse(RR_data_item_match.Groups["SignalToNoise"].Value, CultureInfo.InvariantCulture);
                                    double dDopplerShiftHz = double.Parse(RR_data_item_match.Groups["DopplerShiftHz"].Value, CultureInfo.InvariantCulture);
                                    double dPitch = 0.0;
                                    // Attitude values containing a dot are decimal. Otherwise they
                                    // are 16-bit two's-complement hex divided by 14.1083: "0100"
                                    // gives 256 / 14.1083 ≈ 18.15, and "FF9C" gives -100 / 14.1083
                                    // ≈ -7.09. More than four hex digits overflow Int16, and the
                                    // match is skipped.
                                    if (RR_data_item_match.Groups["Pitch"].Value.Contains("."))
                                    {
                                        dPitch = double.Parse(RR_data_item_match.Groups["Pitch"].Value, CultureInfo.InvariantCulture);
                                    }
                                    else
                                    {
                                        dPitch = Convert.ToInt16(RR_data_item_match.Groups["Pitch"].Value, 16) / 14.1083;
                                    }
                                    double dRoll = 0.0;
                                    if (RR_data_item_match.Groups["Roll"].Value.Contains("."))
                                    {
                                        dRoll = double.Parse(RR_data_item_match.Groups["Roll"].Value, CultureInfo.InvariantCulture);
                                    }
                                    else
                                    {
                                        dRoll = Convert.ToInt16(RR_data_item_match.Groups["Roll"].Value, 16) / 14.1083;
                                    }
                                    // Each element group repeats eight times, so Captures holds
                                    // all eight values in order, not only the last.
                                    CaptureCollection PhaseData_RealA = RR_data_item_match.Groups["PhaseData_RealA"].Captures;
                                    CaptureCollection PhaseData_ImaginaryA = RR_data_item_match.Groups["PhaseData_ImaginaryA"].Captures;
                                    CaptureCollection PhaseData_RealB = RR_data_item_match.Groups["PhaseData_RealB"].Captures;
                                    CaptureCollection PhaseData_ImaginaryB = RR_data_item_match.Groups["PhaseData_ImaginaryB"].Captures;
                                    CaptureCollection PhaseData_RealC = RR_data_item_match.Groups["PhaseData_RealC"].Captures;
                                    CaptureCollection PhaseData_ImaginaryC = RR_data_item_match.Groups["PhaseData_ImaginaryC"].Captures;
                                    CaptureCollection PhaseData_RealD = RR_data_item_match.Groups["PhaseData_RealD"].Captures;
                                    CaptureCollection PhaseData_ImaginaryD = RR_data_item_match.Groups["PhaseData_ImaginaryD"].Captures;
                                    CaptureCollection PhaseData_RealE = RR_data_item_match.Groups["PhaseData_RealE"].Captures;
                                    CaptureCollection PhaseData_ImaginaryE = RR_data_item_match.Groups["PhaseData_ImaginaryE"].Captures;
                                    IUSBLRangeObs iUSBLRangeObs = USBLRangeObsList[nReadIndex] as IUSBLRangeObs;
                                    // Re-checked for each match, so a match without its own Z…T…
                                    // pair keeps the arrival time and internal attitude only.
                                    bAugmented = IsAugmented(RR_data_item_match.Value);
                                    double dIMUTime = 0.0;
                                    if (bAugmented)
                                    {
                                        IUSBLRangeObsExternalAttitude ex_ang_observations = iUSBLRangeObs as IUSBLRangeObsExternalAttitude;
                                        ex_ang_observations.Pitch = dPitch;
                                        ex_ang_observations.Roll = dRoll;
                                        ex_ang_observations.AttitudeSrcUID = iTransceiver.GetINSAidingDeviceUID();
                                        ex_ang_observations.AttitudeType = AttitudeType.PassThrough;
                                        if (!string.IsNullOrEmpty(RR_data_item_match.Groups["Heading"].Value))
                                        {
                                            ex_ang_observations.Heading = double.Parse(RR_data_item_match.Groups["Heading"].Value, CultureInfo.InvariantCulture);
                                            ex_ang_observations.HeadingType = HeadingType.External;
                                        }
                                        if (!string.IsNullOrEmpty(RR_data_item_match.Groups["LSTimestamp"].Value))
                                        {
                                            ex_ang_observations.INSTime = double.Parse(RR_data_item_match.Groups["LSTimestamp"].Value, CultureInfo.InvariantCulture);
                                            dIMUTime = ex_ang_observations.INSTime;
                                        }
                                    }
                                    iUSBLRangeObs.ObsUID = receivePulse.PulseUID;
                                    iUSBLRangeObs.SourceUID = gdtTransceiver.GetDeviceInstanceUID();
                                    // Calibration for the pulse channel's frequency, in radians,
                                    // passed to Multifix together with the samples.
                                    double[] PhaseCalibrationData = gdtTransceiver.GetPhaseCalibrationDataInRadians(receivePulse.Channel.FrequencyHz[0]);
                                    // Indexed as [quadrature, element, sample]. Each of the ten
                                    // loops below copies the eight samples of one element's real
                                    // or imaginary part.
                                    int[,,] PhaseData = new int[2, TransceiverElements.MaxElements, 8];
                                    // ConvertPhaseHEXtoInteger throws on a malformed value, which
                                    // abandons this match through the catch below.
                                    int[] PhaseData_Real0 = ConvertPhaseHEXtoInteger(PhaseData_RealA);
                                    int[] PhaseData_Real1 = ConvertPhaseHEXtoInteger(PhaseData_RealB);
                                    int[] PhaseData_Real2 = ConvertPhaseHEXtoInteger(PhaseData_RealC);
                                    int[] PhaseData_Real3 = ConvertPhaseHEXtoInteger(PhaseData_RealD);
                                    int[] PhaseData_Real4 = ConvertPhaseHEXtoInteger(PhaseData_RealE);
                                    int[] PhaseData_Imag0 = ConvertPhaseHEXtoInteger(PhaseData_ImaginaryA);
                                    int[] PhaseData_Imag1 = ConvertPhaseHEXtoInteger(PhaseData_ImaginaryB);
                                    int[] PhaseData_Imag2 = ConvertPhaseHEXtoInteger(PhaseData_ImaginaryC);
                                    int[] PhaseData_Imag3 = ConvertPhaseHEXtoInteger(PhaseData_ImaginaryD);
                                    int[] PhaseData_Imag4 = ConvertPhaseHEXtoInteger(PhaseData_ImaginaryE);
                                    for (int i = 0; i <= 7; i++)
                                    {
                                        PhaseData[QuadratureType.Real, TransceiverElements.Element_A, i] = PhaseData_Real0[i];
                                    }
                                    for (int i = 0; i <= 7; i++)
                                    {
                                        PhaseData[QuadratureType.Real, TransceiverElements.Element_B, i] = PhaseData_Real1[i];
                                    }
                                    for (int i = 0; i <= 7; i++)
                                    {
                                        PhaseData[QuadratureType.Real, TransceiverElements.Element_C, i] = PhaseData_Real2[i];
                                    }
                                    for (int i = 0; i <= 7; i++)
                                    {
                                        PhaseData[QuadratureType.Real, TransceiverElements.Element_D, i] = PhaseData_Real3[i];
                                    }
                                    for (int i = 0; i <= 7; i++)
                                    {
                                        PhaseData[QuadratureType.Real, TransceiverElements.Element_E, i] = PhaseData_Real4[i];
                                    }
                                    for (int i = 0; i <= 7; i++)
                                    {
                                        PhaseData[QuadratureType.Imag, TransceiverElements.Element_A, i] = PhaseData_Imag0[i];
                                    }
                                    for (int i = 0; i <= 7; i++)
                                    {
                                        PhaseData[QuadratureType.Imag, TransceiverElements.Element_B, i] = PhaseData_Imag1[i];
                                    }
                                    for (int i = 0; i <= 7; i++)
                                    {
                                        PhaseData[QuadratureType.Imag, TransceiverElements.Element_C, i] = PhaseData_Imag2[i];
                                    }
                                    for (int i = 0; i <= 7; i++)
                                    {
                                        PhaseData[QuadratureType.Imag, TransceiverElements.Element_D, i] = PhaseData_Imag3[i];
                                    }
                                    for (int i = 0; i <= 7; i++)
                                    {
                                        PhaseData[QuadratureType.Imag, TransceiverElements.Element_E, i] = PhaseData_Imag4[i];
                                    }
                                    // A channel counts as wideband only when its type derives
                                    // directly from WidebandChannel; deeper derivation does not
                                    // count.
                                    bool bWidebandChannel = receivePulse.Channel.ChannelType.BaseType == typeof(Acoustics.WidebandChannel);
                                    // Multifix needs the head size from the current settings and
                                    // the first pulse frequency. Its per-sample arrays are stored
                                    // on the observation alongside the raw phase data.
                                    MultifixResult multifixResult = ExternalMultifix.Multifix(PhaseData, receivePulse.Channel.FrequencyHz[0], bWidebandChannel, PhaseCalibrationData, AmbiguityResolverType.Standard, gdtTransceiver.GetCurrentSettings().HeadSize);
                                    iUSBLRangeObs.TimeStamp = TimeOfArrival;
                                    iUSBLRangeObs.Range = new RangeObs(TravelTime, true, dSignalLevel, dSignalToNoise, dDopplerShiftHz, PulseLength, nEventID);
                                    iUSBLRangeObs.USBLVector = new USBLVectorObs();
                                    iUSBLRangeObs.PhaseData = PhaseData;
                                    iUSBLRangeObs.QBSumMultiFixData = multifixResult.QBSums;
                                    iUSBLRangeObs.KxMultiFixData = multifixResult.Kxs;
                                    iUSBLRangeObs.KyMultiFixData = multifixResult.Kys;
                                    iUSBLRangeObs.GoodSamples = multifixResult.GoodSamples;
                                    iUSBLRangeObs.USBLPhaseDataValid = true;
                                    ITimeProvider itp = TimeProvider;
                                    // Same timestamp rule as in ParseForKxKyRange, written as
                                    // nested tests.
                                    if (itp.IsUTCSynchronised())
                                    {
                                        if (itp.TimeSource == ETimeSource.Internal)
                                        {
                                            if (bAugmented)
                                            {
                                                iUSBLRangeObs.TimeStamp = new InstrumentTime((long)(dIMUTime * 1E+07), originatorUID.Value);
                                            }
                                        }
                                    }
                                    // Here only the first interrogate channel type is mapped to
                                    // its reply channel. All other channel types take the pulse
                                    // channel's first frequency.
                                    if (receivePulse.Channel.ChannelType == typeof(Acoustics.HPR400InterrogateChannel))
                                    {
                                        Acoustics.Interfaces.IChannel ReplyChannel = Acoustics.FrequencyChart.GetChannelFromEnum(((Acoustics.Interfaces.IHPR400InterrogateChannel)receivePulse.Channel).HPRReplyChannel, Acoustics.Interfaces.Frequency_Band.LF);
                                        if (ReplyChannel != null)
                                        {
                                            iUSBLRangeObs.FrequencyHz = ReplyChannel.FrequencyHz[0];
                                        }
                                    }
                                    else
                                    {
                                        iUSBLRangeObs.FrequencyHz = receivePulse.Channel.FrequencyHz[0];
                                    }
                                    // Mean Kx and Ky are converted only when Multifix found good
                                    // samples and the travel time is positive.
                                    if (multifixResult.GoodSamples > 0 && iUSBLRangeObs.Range.TravelTime > TimeSpan.FromMilliseconds(0.0))
                                    {
                                        iUSBLRangeObs.Jx = multifixResult.MeanKx / iUSBLRangeObs.FrequencyHz;
                                        iUSBLRangeObs.Jy = multifixResult.MeanKy / iUSBLRangeObs.FrequencyHz;
                                    }
                                    // Uses the same divisor as ParseForKxKyRange, applied to the
                                    // Multifix mean QbSum.
                                    iUSBLRangeObs.QJSum = multifixResult.MeanQbSum / (5.0 * Math.Pow(gdtTransceiver.GetHeadSize() * Math.Sin(Math.PI / 5.0) * iUSBLRangeObs.FrequencyHz, 2.0));
                                    double iTransceiverInternalCorrectionPitch = 0.0;
                                    double iTransceiverInternalCorrectionRoll = 0.0;
                                    gdtTransceiver.GetTransceiverFactoryCorrections(out iTransceiverInternalCorrectionPitch, out iTransceiverInternalCorrectionRoll);
                                    iUSBLRangeObs.InternalRoll = dRoll - iTransceiverInternalCorrectionRoll;
                                    iUSBLRangeObs.InternalPitch = dPitch - iTransceiverInternalCorrectionPitch;
                                    iUSBLRangeObs.EventID = nEventID;
                                    // Stores the same object back, so the properties set after
                                    // this line still reach the list entry.
                                    USBLRangeObsList[nReadIndex] = iUSBLRangeObs;
                                    iUSBLRangeObs.RangeSD = GetRangeSD(receivePulse.Channel.BandwidthHz, PulseLength, dSignalToNoise);
                                    iUSBLRangeObs.DirectionSD = GetDirectionSD(gdtTransceiver.GetHeadSize(), receivePulse.Channel.FrequencyHz[0], multifixResult.MeanQbSum);
                                    nReadIndex++;
                                    try
                                    {
                                        // Unlike ParseForKxKyRange, every decoded observation is
                                        // analysed, including ones with zero travel time, which
                                        // the analysis then marks invalid.
                                        if (receivePulse != null && receivePulse != null)
                                        {
                                            AnalyseRangeForRejection(iTransceiver, ref iUSBLRangeObs, receivePulse.Channel.ChannelType);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        WindowsEvent.Log(ex.Message);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                            // Set once all matches are processed. The count check that follows can
                            // still clear the list and return false.
                            RangeInformation = new RangeReceivedInfo(USBLRangeObsList, nEventID, nCycleIndex);
                            bReturn = true;
                        }
                        // Runs even when no transceiver is available, in which case nReadIndex is
                        // 0 and placeholders are rebuilt.
                        if (nReadIndex != USBLRangeObsList.Count)
                        {
                            USBLRangeObsList.Clear();
                            CreateEmptyUSBLRangeObservationList(nEventID, USBLRangeObsList, receivePulses, iTransceiver, bAugmented);
                            bReturn = false;
                        }
                    }
                }
            }
            return bReturn;
        }

        /// <summary>
        /// Builds one default LBL observation per non-null pulse, in pulse order, carrying the
        /// pulse UID, transceiver UID and event ID. A null pulse list gives an empty list.
        /// </summary>
        private static void CreateEmptyLBLRangeObservationList(int nEventID, List<IDataItem> LBLRangeObsList, List<Acoustics.Interfaces.IReceivePulse> RXPulses, ITransceiver GDTTransceiver)
        {
            if (RXPulses != null)
            {
                foreach (Acoustics.Interfaces.IReceivePulse receivePulse in RXPulses)
                {
                    if (receivePulse != null)
                    {
                        RangeObs rangeObs = new RangeObs();
                        rangeObs.EventID = nEventID;
                        ILBLRangeObs iLBLRangeObs = new LBLRangeObs();
                        iLBLRangeObs.ObsUID = receivePulse.PulseUID;
                        iLBLRangeObs.SourceUID = GDTTransceiver.GetTransceiverUID();
                        iLBLRangeObs.Range = rangeObs;
                        (iLBLRangeObs as IRangeObs).EventID = nEventID;
                        LBLRangeObsList.Add(iLBLRangeObs);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one default USBL observation per pulse that has a channel, using the
        /// external-attitude type when bAugmented is set. Time and attitude values start at
        /// MinValue, and range and vector are default objects.
        /// </summary>
        private static void CreateEmptyUSBLRangeObservationList(int nEventID, List<IDataItem> USBLRangeObsList, List<Acoustics.Interfaces.IReceivePulse> RXPulses, ITransceiver iTransceiver, bool bAugmented)
        {
            if (RXPulses != null)
            {
                foreach (Acoustics.Interfaces.IReceivePulse receivePulse in RXPulses)
                {
                    if (receivePulse != null && receivePulse.Channel != null)
                    {
                        UID.USBLRangeObsUID uSBLRangeObsUID = receivePulse.PulseUID as UID.USBLRangeObsUID;
                        UID.DeviceUID SourceUID = iTransceiver.GetTransceiverUID();
                        InstrumentTime TimeStamp = InstrumentTime.MinValue;
                        // The first channel frequency becomes the placeholder frequency. The
                        // parsers may later replace it with a reply channel frequency.
                        double dFrequency = receivePulse.Channel.FrequencyHz[0];
                        RangeObs rangeObs = new RangeObs();
                        USBLVectorObs uSBLVectorObs = new USBLVectorObs();
                        if (bAugmented)
                        {
                            USBLRangeObsExternalAttitude uSBLRangeObsExtAtt = new USBLRangeObsExternalAttitude(uSBLRangeObsUID, SourceUID, null, null, TimeStamp, rangeObs, uSBLVectorObs, null, double.MinValue, double.MinValue, double.MinValue, nEventID, dFrequency);
                            USBLRangeObsList.Add(uSBLRangeObsExtAtt);
                        }
                        else
                        {
                            USBLRangeObs obj = new USBLRangeObs(uSBLRangeObsUID, SourceUID, null, null, TimeStamp, rangeObs, uSBLVectorObs, double.MinValue, double.MinValue, nEventID, dFrequency);
                            USBLRangeObsList.Add(obj);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Perform analysis of the range reply to determine if it's validity is acceptable or not.
        /// If an invalid range is found, then report this by generating a benign debug event.
        /// </summary>
        private static void AnalyseRangeForRejection(ITransceiver iTransceiver, ref IUSBLRangeObs iUSBLRangeObs, System.Type channelType)
        {
            // Example: GoodSamples 4 against the default 6 is sampling-rejected. With
            // RejectRangeOnSample true, RangeRejectedDueToSampling is published with "4" and "6",
            // TravelTimeValid becomes false and InvalidRange is published. With it false, only
            // InvalidJxJyOnSampling is published, and the travel time stays valid if positive.
            if (iTransceiver != null && iUSBLRangeObs != null && channelType != null)
            {
                bool bSamplingRejected = false;
                if (iUSBLRangeObs.GoodSamples < s__nAcceptableSamples)
                {
                    bSamplingRejected = true;
                }
                if (s__bRejectRangeOnSample && bSamplingRejected)
                {
                    List<string> list = new List<string>();
                    list.Add(iUSBLRangeObs.GoodSamples.ToString());
                    list.Add(s__nAcceptableSamples.ToString());
                    iTransceiver.PublishEvent(DeviceEvents.RangeRejectedDueToSampling, list);
                }
                bool bRangeOk = iUSBLRangeObs.Range.TravelTime.TotalMilliseconds > 0.0 && !(s__bRejectRangeOnSample && bSamplingRejected);
                // Overwrites any earlier value, so a positive travel time with acceptable sampling
                // marks the range valid again.
                iUSBLRangeObs.TravelTimeValid = bRangeOk;
                if (!bRangeOk)
                {
                    iTransceiver.PublishEvent(DeviceEvents.InvalidRange, new List<string>());
                }
                bool bJxJyOk = !bSamplingRejected;
                // Jx/Jy validity can only be lowered here, never raised from false.
                if (iUSBLRangeObs.USBLVector.JxJyValid)
                {
                    iUSBLRangeObs.USBLVector.JxJyValid = bJxJyOk;
                }
                if (!bJxJyOk)
                {
                    // Published whenever sampling is rejected, whatever RejectRangeOnSample says.
                    iTransceiver.PublishEvent(DeviceEvents.InvalidJxJyOnSampling, new List<string>());
                }
            }
        }

        /// <summary>
        /// Converts each 3- or 4-digit hex capture to a signed 16-bit value. A 3-digit value is
        /// padded on the right, so "ABC" becomes "ABC0", which is -21568, while "0123" is 291. Any
        /// other length throws, which abandons the phase match.
        /// </summary>
        private static int[] ConvertPhaseHEXtoInteger(CaptureCollection PhaseCalData)
        {
            int[] aOutput = new int[PhaseCalData.Count];
            int index = 0;
            foreach (Capture aItem in PhaseCalData)
            {
                string sString = aItem.Value;
                if (sString.Length == 3)
                {
                    sString = sString.PadRight(4, '0');
                }
                if (sString.Length == 4)
                {
                    aOutput[index++] = Convert.ToInt16(sString, 16);
                    continue;
                }
                throw new Exception("Invalid PhaseData");
            }
            return aOutput;
        }

        /// <summary>
        /// True when the text holds a Z number followed directly by a T number, in either letter
        /// case.
        /// </summary>
        private static bool IsAugmented(string sReply)
        {
            return Augmented.IsMatch(sReply);
        }

        /// <summary>
        /// Bounds the direction standard deviation between s__dDirectionSDFloor and 1. Example:
        /// head size 0.1, 20,000 Hz and QbSum 0.01 give 0.1 × sin 36° × 20,000 / 1490 ≈ 0.789. Then
        /// sqrt(0.0106 / (5 × 0.6225)) ≈ 0.0584. The 0.0006 term gives a nonzero result when QbSum
        /// is 0.
        /// </summary>
        private static double GetDirectionSD(double dHeadSize, double dFrequencyHz, double dQBSum)
        {
            double dMaxPhaseDiffRadians = dHeadSize * Math.Sin(Math.PI / 5.0) * dFrequencyHz / 1490.0;
            double dDirectionSD = Math.Sqrt((dQBSum + 0.0006) / (5.0 * Math.Pow(dMaxPhaseDiffRadians, 2.0)));
            if (dDirectionSD > 1.0)
            {
                dDirectionSD = 1.0;
            }
            else if (dDirectionSD < s__dDirectionSDFloor)
            {
                dDirectionSD = s__dDirectionSDFloor;
            }
            return dDirectionSD;
        }

        /// <summary>
        /// Converts the signal-to-noise in dB to a linear value after adding 10·log10(125). It then
        /// divides 1 by bandwidth × sqrt(2 × SNR × pulse seconds). Example: 10 dB gives about 1250
        /// linear, and with 1000 Hz and a 10 ms pulse, sqrt(2 × 1250 × 0.01) = 5. The result is 1 /
        /// 5000 = 0.0002 s, returned as 2000 ticks. Results below s__dRangeSDFloor are raised to
        /// it.
        /// </summary>
        private static TimeSpan GetRangeSD(double dBandwidthHz, TimeSpan tsPulseLength, double dSignalToNoise)
        {
            double dLinearSNR = (dSignalToNoise + 10.0 * Math.Log10(125.0)) / 10.0;
            dLinearSNR = Math.Pow(10.0, dLinearSNR);
            // Milliseconds is the millisecond component of the TimeSpan, so only the part below
            // one second enters the formula.
            double dRangeSD = 1.0 / (dBandwidthHz * Math.Sqrt(2.0 * dLinearSNR * tsPulseLength.Milliseconds / 1000.0));
            if (dRangeSD < s__dRangeSDFloor)
            {
                dRangeSD = s__dRangeSDFloor;
            }
            return new TimeSpan((long)(1E+07 * dRangeSD));
        }
    }
    // restore elements/fields warning
#pragma warning restore 314
    // restore unused field warning
#pragma warning restore 169
}
