/*
 * Sets up the receive windows for one acoustic event. CreateCommand turns a list of receive pulses
 * into an IR command with one clause per pulse, giving the channel code, window start, width, gain
 * and optional flags. While building, it reads the transceiver's current settings and protocol
 * options and records the latest window close, which callers read afterwards through
 * GetMaxReceiveWindow. GenerateAcousticsFromString does the reverse: it parses an IR reply into a
 * ReceiverAcousticInfo with rebuilt pulses, so the two sides must agree on the clause format.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.UID;
using TypeIVCommandSet;

namespace TypeIVCommandSet {
    public class IR_Command : _TypeIV_Command {
        /// <summary>
        /// Holds the same list the caller passed in, and CreateCommand sorts that list.
        /// </summary>
        private List<IReceivePulse> m_ReceivePulses;
        private int m_nEventID;
        /// <summary>
        /// Captures the transceiver address after U and the event number after the first EVT that
        /// follows it.
        /// </summary>
        public static Regex IREventDescription = new Regex(@"U(?<TransceiverAddress>\w+).*EVT(?<EventID>\d+)", RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace);
        /// <summary>
        /// Yields one match per clause: mnemonic, optional channel number, then RG start, W width
        /// and LG gain, with an optional TG tag. Alternatives are tried left to right, so HRE and
        /// HRO are tried before plain HR.
        /// </summary>
        public static Regex IREventData = new Regex(@"(?<ChannelMnemonic>CI|L?M?CR|HRE|HRO|HR|HMAR|HVR|VR|N|II|IR|M|B|UR|GR)(?<Channel>\d+)?;RG(?<StartTimeMilliseconds>\d+);W(?<RangeWindowWidthMilliseconds>\d+(?:\.\d+)?);LG(?<LinearGain>\d+)(;TG)?(?<ChannelTag>\w+)?", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnorePatternWhitespace | RegexOptions.Multiline);
        /// <summary>
        /// Stays 0.0 until CreateCommand runs, so GetMaxReceiveWindow is meaningful only after the
        /// command has been built.
        /// </summary>
        private double m_dMaxClose = 0.0;

        public IR_Command(ITransceiver iTransceiver, int nEventID, List<IReceivePulse> ReceivePulses)
            : base(iTransceiver, null, true, CommandMode.Direct, 0) {
            m_nEventID = nEventID;
            m_ReceivePulses = ReceivePulses;
        }

        protected override string GetCommandMnemonic() {
            return "<IR:";
        }

        public override string CreateCommand() {
            string command = GetCommandMnemonic();

            this.FormatLocalAndCheckForWakeup(ref command);

            // With no pulses the command still names the event but ends it with NONE, and the
            // close time is left untouched.
            if (m_ReceivePulses == null || m_ReceivePulses.Count == 0) {
                command += string.Format("EVT{0},NONE", m_nEventID);
            }
            else {
                // EVT is the event ID
                command += string.Format("EVT{0}", m_nEventID);
                // Sorts the caller's list in place using the pulses' own ordering, so the clauses
                // go out in that order.
                m_ReceivePulses.Sort();
                // Seeds the close time with the configured MaximumClose before any pulse is
                // considered.
                m_dMaxClose = Transceiver.GetCurrentSettings().MaximumClose;

                foreach (IReceivePulse pulse in m_ReceivePulses) {
                    Frequency_Band freqResult = pulse.Channel != null ? pulse.Channel.Band : Frequency_Band.Unknown;
                    string sModifier = "";

                    // A band prefix is added only when the pulse's band is known and differs from
                    // the transceiver's own band. Only LM and M produce one, and only the IR, CI
                    // and CR clauses use it.
                    if (freqResult != Frequency_Band.Unknown && freqResult != Transceiver.TransceiverBand) {
                        if (freqResult == Frequency_Band.LMF) {
                            sModifier = "LM";
                        }
                        else if (freqResult == Frequency_Band.MF) {
                            sModifier = "M";
                        }
                    }

                    if (pulse.Channel != null) {
                        // MV is the vehicle to ship frequency based on the address 
                        if (pulse.Channel.ChannelType == typeof(SSTReplyChannel)) {
                            // SST reply channels are written as MVR followed by the plain channel
                            // ID, with no band prefix or padding.
                            command += string.Format(",MVR{0}", pulse.Channel.ChannelID);
                        }
                            // HV is the vehicle to ship frequency based on the address 
                        else if (pulse.Channel.ChannelType == typeof(OBCReplyChannel)) {
                            command += string.Format(",HVR{0}", pulse.Channel.ChannelID);
                        }
                        else if (pulse.Channel.ChannelType == typeof(WidebandNavigationChannel))
                        {
                            command += string.Format(",N{0}", pulse.Channel.ChannelID);
                        }
                        else if (pulse.Channel.ChannelType == typeof(WidebandIndividualReplyChannel))
                        {
                            command += string.Format(",{1}IR{0:0000}", pulse.Channel.ChannelID, sModifier);
                        }
                        else if (pulse.Channel.ChannelType == typeof(WidebandCommonInterrogateChannel))
                        {
                            command += string.Format(",{1}CI{0:0000}", pulse.Channel.ChannelID, sModifier);
                        }
                        else if (pulse.Channel.ChannelType == typeof(AODCChannel))
                        {
                            // AODC channels are written as HMAR with no channel number.
                            command += ",HMAR";
                        }
                        else if (pulse.Channel.ChannelType == typeof(HPR300ReplyChannel) ||
                                 pulse.Channel.ChannelType == typeof(HPR300InterrogateChannel)) {
                            command += string.Format(",HR3{0}", pulse.Channel.ChannelID);
                        }
                        else if (pulse.Channel.ChannelType == typeof(HPR400ReplyChannel) ||
                            pulse.Channel.ChannelType == typeof(HPR400InterrogateChannel) ||
                            pulse.Channel.ChannelType == typeof(AODCChannel))
                        {
                            string sHPR400Type = "E";

                            if (pulse.Channel as HPR400ReplyChannel != null)
                            {
                                HPR400ReplyChannel bob = pulse.Channel as HPR400ReplyChannel;

                                if (bob != null)
                                {
                                    if (bob.ChannelEnum.ToString().Contains("EVEN")) {
                                        sHPR400Type = "E";
                                    }
                                    else {
                                        sHPR400Type = "O";
                                    }
                                }

                                // Writes E or O according to the channel enum name, then a fixed
                                // 4, then the last digit of the ID, so an even channel with ID 23
                                // becomes ",HRE43".
                                command += string.Format(",HR{0}4{1}", sHPR400Type, pulse.Channel.ChannelID % 10);
                            }
                            else if (pulse.Channel as HPR400InterrogateChannel != null)
                            {
                                HPR400InterrogateChannel bob = pulse.Channel as HPR400InterrogateChannel;

                                if (bob != null)
                                {
                                    if (bob.HPRReplyChannel.ToString().Contains("EVEN")) {
                                        sHPR400Type = "E";
                                    }
                                    else {
                                        sHPR400Type = "O";
                                    }
                                }

                                command += string.Format(",HR{0}4{1}", sHPR400Type, pulse.Channel.ChannelID % 10);
                            }
                            else if (pulse.Channel as AODCChannel != null)
                            {
                                AODCChannel bob = pulse.Channel as AODCChannel;

                                if(bob != null)
                                {
                                    if (bob.ChannelID % 2 == 0) {
                                        sHPR400Type = "E";
                                    }
                                    else {
                                        sHPR400Type = "O";
                                    }
                                }

                                command += string.Format(",HR{0}", sHPR400Type, pulse.Channel.ChannelID);
                            }
                           
                        }
                        else if (pulse.Channel.ChannelType == typeof(NodalUniqueReplyChannel)) {
                            // Keeps only the last four digits, so ID 10042 is written as "UR0042";
                            // GenerateAcousticsFromString restores the leading 1.
                            command += string.Format(",UR{0:0000}", pulse.Channel.ChannelID % 10000);
                        }
                        else if (pulse.Channel.ChannelType == typeof(NodalGroupReplyChannel)) {
                            // Group IDs are padded to two digits, so group 5 becomes ",GR05".
                            command += string.Format(",GR{0:00}", pulse.Channel.ChannelID);
                        }
                        else {
                            // Any other channel type falls back to a CR clause with the band
                            // prefix and a four-digit ID, so ID 7 on an LM channel seen by a
                            // transceiver in another band gives ",LMCR0007".
                            command += string.Format(",{1}CR{0:0000}", pulse.Channel.ChannelID, sModifier);
                        }

                        // ED, TEL and SXC are each added only when the setting or pulse asks for
                        // them and the transceiver's protocol version supports that option.
                        if (Transceiver.GetCurrentSettings().ExtendedDoppler == true &&
                            ValidOptionForProtocolVersion(Transceiver, ProtocolOptions.ExtendedDoppler)) {
                            command += string.Format(";ED");
                        }

                        if (pulse.HasTelemetry &&
                            ValidOptionForProtocolVersion(Transceiver, ProtocolOptions.PVTTelemetryParameter)) {
                            command += string.Format(";TEL");
                        }

                        if (pulse.SpatialCorrelation &&
                            ValidOptionForProtocolVersion(Transceiver, ProtocolOptions.SXCPerChannelParameter)) {
                            command += string.Format(";SXC");
                        }

                        double dRg = pulse.AcousticWindowStartTime;

                        // A negative start time is clamped to zero before it is written as whole
                        // milliseconds.
                        if (dRg < 0.0) {
                            dRg = 0;
                        }

                        int nGain = 0;

                        // A gain of -1 or lower means no explicit gain was set, so the
                        // transceiver's maximum gain for this event and channel is used.
                        if (pulse.Gain > -1) {
                            nGain = pulse.Gain;
                        }
                        else {
                            nGain = Transceiver.GetMaxGain(m_nEventID, pulse.Channel);
                        }

                        // A five-element Pentad array always gets gain 0, overriding both choices
                        // above.
                        if (Transceiver.GetCurrentSettings().ArrayType == TransducerType.Volumetric &&
                            Transceiver.GetCurrentSettings().NumberofElements == 5) {
                            nGain = 0;
                        }

                        int nPulseLength = pulse.Channel.PulseLengthMs;

                        // RG is the start time truncated to whole milliseconds. W runs from that
                        // truncated start to the stop time, plus the pulse length. With start
                        // 12.7, stop 40.5 and a 10 ms pulse this gives RG12;W38.50, so RG plus W
                        // comes to 50.5.
                        command += string.Format(";RG{0};W{1:F2};LG{2}", (int)dRg, pulse.AcousticWindowStopTime - (int)dRg + nPulseLength, nGain);

                        // A tag is added only for the channel types listed in IsTaggingRequired,
                        // and only if the protocol allows tagging for this command as local or
                        // remote.
                        if (ValidOptionForProtocolVersion(Transceiver, ProtocolOptions.CommandTagging, this.IsLocalCommand) &&
                            this.IsTaggingRequired(pulse.Channel)) {
                            command += string.Format(";TG{0}", pulse.Channel.ChannelTag);
                        }

                        // Each pulse raises the value if needed, so after the loop it holds the
                        // largest of all pulses' stop times and MaximumClose.
                        m_dMaxClose = Math.Max(pulse.AcousticWindowStopTime, m_dMaxClose);
                    }
                }
            }

            return command;
        }

        /// <summary>
        /// Lists the channel types whose clauses carry a TG tag, which the reply parser uses to
        /// look the exact channel up again.
        /// </summary>
        private bool IsTaggingRequired(IChannel iChannel) {
            bool bRetVal = false;

            if (iChannel.ChannelType == typeof(HPR300ReplyChannel) ||
                iChannel.ChannelType == typeof(HPR300InterrogateChannel) ||
                iChannel.ChannelType == typeof(HPR400ReplyChannel) ||
                iChannel.ChannelType == typeof(HPR400InterrogateChannel) ||
                iChannel.ChannelType == typeof(HPRChannel) ||
                iChannel.ChannelType == typeof(AODCChannel) ||
                iChannel.ChannelType == typeof(SSTReplyChannel) ||
                iChannel.ChannelType == typeof(OBCReplyChannel)) {
                bRetVal = true;
            }

            return bRetVal;
        }

        public double GetMaxReceiveWindow() {
            return m_dMaxClose;
        }

        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp) {
            bool bSuccess = false;

            // The payload check runs before base decoding. A reply passes only if both succeed and
            // it also contains "IR".
            if (this.CheckReplyPayload(sReply) == PayloadContent.Ok && base.DecodeReply(sReply, TimeStamp) && sReply.Contains("IR")) {
                bSuccess = true;
            }

            return bSuccess;
        }

        public List<IReceivePulse> GetReceivePulses() {
            return m_ReceivePulses;
        }

        /// <summary>
        /// Returns null unless the reply contains "&gt;" and "IR:", the event pattern matches, and
        /// a transceiver address is present.
        /// </summary>
        public static ReceiverAcousticInfo GenerateAcousticsFromString(DeviceUID tcvrUID, string sReply, Frequency_Band tcvrFreqBand) {
            ReceiverAcousticInfo analogue = null;

            if (sReply != string.Empty && sReply.Contains(">") && sReply.Contains("IR:")) {
                Match eventmatch = IREventDescription.Match(sReply);
                int nEventID = int.MinValue;

                if (eventmatch != null && IREventDescription.IsMatch(sReply)) {
                    nEventID = Convert.ToInt32(eventmatch.Groups["EventID"].Value);

                    if (!string.IsNullOrEmpty(eventmatch.Groups["TransceiverAddress"].Value)) {
                        Convert.ToInt32(eventmatch.Groups["TransceiverAddress"].Value, 16);
                        List<IReceivePulse> pulses = new List<IReceivePulse>();
                        MatchCollection match = IREventData.Matches(sReply);

                        // Each matching clause yields one pulse; text the clause pattern doesn't
                        // match is skipped without error.
                        foreach (Match datamatch in match) {
                            int nLinearGain = Convert.ToInt32(datamatch.Groups["LinearGain"].Value);
                            int nChannel = 0;

                            if (!string.IsNullOrEmpty(datamatch.Groups["Channel"].Value)) {
                                nChannel = Convert.ToInt32(datamatch.Groups["Channel"].Value);
                            }

                            double dStartWindow = Convert.ToDouble(datamatch.Groups["StartTimeMilliseconds"].Value);
                            double dWindowWidth = Convert.ToDouble(datamatch.Groups["RangeWindowWidthMilliseconds"].Value);
                            string sChannelMnemonic = datamatch.Groups["ChannelMnemonic"].Value;
                            string sChannelTag = datamatch.Groups["ChannelTag"].Value;

                            Type channelType = GetChannelTypeFromMnemonic(sChannelMnemonic);
                            Frequency_Band eBand = GetFrequencyBandFromMnemonic(sChannelMnemonic, tcvrFreqBand);

                            IChannel channel = null;

                            // A channel tag takes precedence: the channel is looked up by tag and
                            // band, and the parsed channel number is not used.
                            if (!string.IsNullOrEmpty(sChannelTag)) {
                                channel = FrequencyChart.GetChannelFromTag(sChannelTag, eBand);
                            }
                            else {
                                if (channelType == typeof(NodalUniqueReplyChannel)) {
                                    // Restores the leading 1 that was removed when the command was
                                    // built, so channel 42 becomes 10042 before the lookup.
                                    nChannel = int.Parse(string.Format("{0:0}{1:0000}", 1, nChannel));
                                }

                                channel = FrequencyChart.GetChannelFromTypeAndAddress(channelType, nChannel, eBand);
                            }


                            // The stop time is rebuilt as start plus width, so a clause RG12;W38
                            // gives a window from 12 to 50 milliseconds.
                            pulses.Add(new ReceivePulse(channel, nLinearGain, 0, 0, dStartWindow, dStartWindow + dWindowWidth, 1, false, false));
                        }

                        analogue = new ReceiverAcousticInfo(tcvrUID, nEventID, pulses);
                    }
                }
            }

            return analogue;
        }

        public override string ToString() {
            return string.Format("{0}", "IR");
        }
    }
}
