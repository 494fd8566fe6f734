/*
 * Builds the <IT: request and turns a transceiver's IT reply into a TransmitterAcousticInfo
 * listing the transmit pulses it is set up with. An instance only checks that a reply is a valid
 * IT answer. All parsing is done by the static GenerateAcousticsFromString, which reads the
 * transceiver address and the event number from a header. It then runs five parsers over the same
 * reply, each appending TransmitPulse objects to one shared list and each using its own compiled
 * static Regex. The list is sorted only after all five have run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ixmebex.UID;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;

namespace TypeIVCommandSet
{
    public class IT_Command : _TypeIV_Command
    {
        /// <summary>
        /// Keeps the event number and the expected pulse list; the base is given no beacon and the
        /// local flag set, so the request goes to the transceiver itself.
        /// </summary>
        public IT_Command(ITransceiver iTransceiver, int nEventID, List<ITransmitPulse> TransmitPulses)
            : base(iTransceiver, null, true, CommandMode.Undefined, 0)
        {
            m_nEventID = nEventID;
            m_TransmitPulses = TransmitPulses;
        }
        /// <summary>
        /// Names the event, then lists each pulse, in the pulses' own order, as its channel
        /// mnemonic, delay and power ("CI0003;D0;NPL8"), the form the reply echoes back and
        /// GenerateAcousticsFromString reads; with no pulses the event ends with NONE.
        /// </summary>
        public override string CreateCommand()
        {
            string command = GetCommandMnemonic();

            FormatLocalAndCheckForWakeup(ref command);

            if (m_TransmitPulses == null || m_TransmitPulses.Count == 0)
            {
                return command + string.Format("EVT{0},NONE", m_nEventID);
            }

            command += string.Format("EVT{0}", m_nEventID);
            m_TransmitPulses.Sort();

            foreach (ITransmitPulse pulse in m_TransmitPulses)
            {
                if (pulse.Channel != null)
                {
                    command += string.Format(",{0};D{1};NPL{2}", GetPulseMnemonic(pulse.Channel), (int)pulse.DelayTime, pulse.PowerLevel);
                }
            }

            return command;
        }

        /// <summary>
        /// The channel clause of a pulse; wideband channels in another band than the
        /// transceiver's carry the LM or M prefix, and unlisted types fall back to CR.
        /// </summary>
        private string GetPulseMnemonic(IChannel channel)
        {
            string sModifier = "";

            if (channel.Band != Frequency_Band.Unknown && channel.Band != Transceiver.TransceiverBand)
            {
                if (channel.Band == Frequency_Band.LMF)
                    sModifier = "LM";
                else if (channel.Band == Frequency_Band.MF)
                    sModifier = "M";
            }

            if (channel.ChannelType == typeof(WidebandNavigationChannel))
                return string.Format("N{0}", channel.ChannelID);
            if (channel.ChannelType == typeof(WidebandCommonInterrogateChannel))
                return string.Format("{1}CI{0:0000}", channel.ChannelID, sModifier);
            if (channel.ChannelType == typeof(WidebandIndividualInterrogateChannel))
                return string.Format("{1}II{0:0000}", channel.ChannelID, sModifier);
            if (channel.ChannelType == typeof(WidebandIndividualReplyChannel))
                return string.Format("{1}IR{0:0000}", channel.ChannelID, sModifier);
            if (channel.ChannelType == typeof(NodalUniqueInterrogateChannel))
                return string.Format("UI{0:0000}", channel.ChannelID % 10000);
            if (channel.ChannelType == typeof(HPR300InterrogateChannel))
                return string.Format("HI3{0}", channel.ChannelID);
            if (channel.ChannelType == typeof(AODCChannel))
                return channel.ChannelID == FrequencyChart.GetChannelFromEnum(ChannelEnumerate.AODC24m, Frequency_Band.MF).ChannelID ? "HMAA" : "HMAB";
            return string.Format("{1}CR{0:0000}", channel.ChannelID, sModifier);
        }

        protected override string GetCommandMnemonic()
        {
            return "<IT:";
        }
        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            bool bReplyDecoded = false;

            // All three checks must pass in this order: payload validity, then the base decode,
            // then the presence of "IT". A failure skips the later checks and returns false.
            if (CheckReplyPayload(sReply) == PayloadContent.Ok)
            {
                if (base.DecodeReply(sReply, TimeStamp))
                {
                    if (sReply.Contains(@"IT"))
                    {
                        bReplyDecoded = true;
                    }
                }
            }
            return bReplyDecoded;
        }
        #region Command Details
        //The list of Tx Pulses we expect the Transceiver to have.
        private List<ITransmitPulse> m_TransmitPulses;
        private int m_nEventID = int.MinValue;
        #endregion

        #region Utility Return Acoustics from String
        public static Dictionary<int, ITransmitPulse> MR2ResponderModeTxPulsesDictionary = new Dictionary<int, ITransmitPulse>();


        /// <summary>
        /// Returns null when sReply is empty or lacks "IT" or "&gt;", and also when the header does
        /// not yield both numbers; sReply must not be null, because Contains would throw. The
        /// address is read as hex, so "U3A;EVT7" gives address 58 and event 7. Word characters
        /// outside 0-9 and A-F in the address group make Convert.ToInt32 throw a FormatException.
        /// </summary>
        public static TransmitterAcousticInfo GenerateAcousticsFromString(DeviceUID tcvrUID, string sReply, Frequency_Band freqBand)
        {
            TransmitterAcousticInfo toReturn = null;

            if (sReply != string.Empty && sReply.Contains("IT") && sReply.Contains(">"))
            {
                // Regex.Match returns a Match object even when nothing is found. Its groups are
                // then empty, so both numbers stay int.MinValue and the method returns null.
                Match matchED = IT_Command.ITEventDescription.Match(sReply);
                if (matchED != null)
                {
                    int transceiverAddress = int.MinValue;
                    if (!string.IsNullOrEmpty(matchED.Groups["TransceiverAddress"].Value))
                        transceiverAddress = Convert.ToInt32(matchED.Groups["TransceiverAddress"].Value, 16);

                    int eventID = int.MinValue;
                    if (!string.IsNullOrEmpty(matchED.Groups["Event"].Value))
                        eventID = Convert.ToInt32(matchED.Groups["Event"].Value);

                    // A result is built only when both the address and the event number were
                    // found, even if no pulses are found afterwards.
                    if (transceiverAddress != int.MinValue && eventID != int.MinValue)
                    {
                        //See if we have any standard beacon pulses to list.
                        List<ITransmitPulse> iTransmitPulses = new List<ITransmitPulse>();

                        PopulateStandardChannels(ref iTransmitPulses, sReply, freqBand);
                        PopulateSSTChannels(ref iTransmitPulses, sReply, freqBand);
                        PopulateHPRChannels(ref iTransmitPulses, sReply, freqBand);
                        PopulateAODCChannels(ref iTransmitPulses, sReply, freqBand);
                        PopulateOBCChannels(ref iTransmitPulses, sReply, freqBand);

                        // The list is sorted with its default comparer once all parsers have
                        // finished, so the order of the calls above does not decide the order of
                        // the result.
                        iTransmitPulses.Sort();
                        toReturn = new TransmitterAcousticInfo(tcvrUID, eventID, iTransmitPulses, true);
                    }
                }
                else
                    toReturn = new TransmitterAcousticInfo(tcvrUID, int.MinValue, null, false);
            }
            return toReturn;
        }

        /// <summary>
        /// Turns every ITEventData match into one pulse; for example "CI3;D0;NPL8" gives mnemonic
        /// CI, channel 3, delay 0 and power 8. The power of the first match is kept and reused for
        /// all later pulses, and the delay is stored as a double.
        /// </summary>
        private static void PopulateStandardChannels(ref List<ITransmitPulse> iTransmitPulses, string sReply, Frequency_Band tcvrFreqBand)
        {
            int iTxPower = int.MinValue;
            int iChannel = int.MinValue;
            double d = double.MinValue;
            string sDelay = string.Empty, sChannelMnemonic = string.Empty, sTxPower = string.Empty;
            Type channelType = null;
            Frequency_Band freqBand = Frequency_Band.Unknown;

            //See if we have any standard beacon pulses to list.
            foreach (Match m in ITEventData.Matches(sReply))
            {
                iChannel = Convert.ToInt32(m.Groups["Channel"].Value);
                if (iTxPower == int.MinValue)
                {
                    if (m.Groups["TransmitPower"].Value != string.Empty)
                        iTxPower = Convert.ToInt32(m.Groups["TransmitPower"].Value);
                }
                d = Convert.ToDouble(m.Groups["DelayFromT0"].Value);
                string sChannelHolder = m.Groups["ChannelMnemonic"].Value;
                // The channel type and the frequency band are both looked up from the matched
                // mnemonic; the band lookup also receives the transceiver's own band.
                channelType = GetChannelTypeFromMnemonic(sChannelHolder);
                //For networked cheese the tcvrFreqBand is Networked.
                freqBand = GetFrequencyBandFromMnemonic(sChannelHolder, tcvrFreqBand);
                //Need to kludge in whether we are a slave responder here.
                if (channelType == typeof(NodalUniqueInterrogateChannel))
                    iChannel = (Int32.Parse(string.Format("{0:0}{1:0000}", 1, iChannel)));

                // For nodal unique interrogate channels, the channel number was prefixed with 1
                // and padded to four digits above, so channel 23 becomes 10023 before this lookup.
                TransmitPulse tp = new TransmitPulse(FrequencyChart.GetChannelFromTypeAndAddress(channelType, iChannel, freqBand), iTxPower, d, (int)freqBand);
                iTransmitPulses.Add(tp);
            }
        }

        /// <summary>
        /// Adds one pulse per channel found by GetMultiInterrogateChannels. That pattern captures
        /// no power, so each pulse gets int.MinValue as its power and the first pulse's delay as
        /// its delay.
        /// </summary>
        private static void PopulateSSTChannels(ref List<ITransmitPulse> iTransmitPulses, string sReply, Frequency_Band freqBand)
        {
            int iTxPower = int.MinValue;

            foreach (KeyValuePair<IChannel, int> kvp in GetMultiInterrogateChannels(sReply))
            {
                iTransmitPulses.Add(new TransmitPulse(kvp.Key, iTxPower, kvp.Value, (int)freqBand));
            }
        }

        /// <summary>
        /// Works like the SST case but takes its channels from GetChannelsFromPulses, so OBC pulses
        /// also carry int.MinValue power and the first pulse's delay.
        /// </summary>
        private static void PopulateOBCChannels(ref List<ITransmitPulse> iTransmitPulses, string sReply, Frequency_Band freqBand)
        {
            int iTxPower = int.MinValue;
            foreach (KeyValuePair<IChannel, int> kvp in GetChannelsFromPulses(sReply))
            {
                iTransmitPulses.Add(new TransmitPulse(kvp.Key, iTxPower, kvp.Value, (int)freqBand));
            }
        }

        //Only for SSTs so far
        public static Regex SSTChannelParser = new Regex(@"M?VI(?<SSTChannel1>1);D(?<Delay1>\d+)(;NPL\d+)?,M?VI(?<SSTChannel2>[2|3]);D(?<Delay2>\d+)(;NPL\d+),?((M?VI(?<SSTChannel3>[2|3]);?D(?<Delay3>\d+))?)",
                                                            RegexOptions.Compiled | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Matches two or three HVI pulses: the first on 1, the second on 2, and an optional third
        /// on 1 or 3. NPL is optional only on the first pulse, and any pulse may start with M.
        /// </summary>
        public static Regex OBCChannelParser = new Regex(@"M?HVI(?<Channel1>1);D(?<Delay1>\d+)(;NPL\d+)?,M?HVI(?<Channel2>2);D(?<Delay2>\d+)(;NPL\d+),?((M?HVI(?<Channel3>[1|3]);?D(?<Delay3>\d+)(;NPL\d+))?)",
                                                            RegexOptions.Compiled | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Resolves each OBC match into one channel. The delays are made relative to the first
        /// pulse and keyed by pulse position 1, 2 and 3 rather than by the parsed numbers. For
        /// "HVI1;D10,HVI2;D52;NPL8,HVI3;D90;NPL8" the map is {1:0, 2:42, 3:80}, and the channel
        /// FrequencyChart picks is stored with delay 10.
        /// </summary>
        private static Dictionary<IChannel, int> GetChannelsFromPulses(string sReply)
        {
            Dictionary<IChannel, int> toReturn = new Dictionary<IChannel, int>();
            if (OBCChannelParser.IsMatch(sReply))
            {
                foreach (Match m in OBCChannelParser.Matches(sReply))
                {
                    Dictionary<int, int> channelDelayDictionary = new Dictionary<int, int>();
                    List<int> channelsFromPulses = new List<int>();
                    int channel1 = Int32.Parse(m.Groups["Channel1"].Value);
                    channelsFromPulses.Add(channel1);
                    int delay1 = Int32.Parse(m.Groups["Delay1"].Value);

                    int channel2 = Int32.Parse(m.Groups["Channel2"].Value);
                    channelsFromPulses.Add(channel2);
                    int delay2 = Int32.Parse(m.Groups["Delay2"].Value);

                    int channel3 = 0;
                    int delay3 = 0;
                    if (!string.IsNullOrEmpty(m.Groups["Channel3"].Value))
                    {
                        channel3 = Int32.Parse(m.Groups["Channel3"].Value);
                        channelsFromPulses.Add(channel3);
                        delay3 = Int32.Parse(m.Groups["Delay3"].Value);
                    }

                    // Delays are differences from the first pulse. Without a third pulse delay3
                    // stays 0 and VCLT3Delay is negative, but it is then not added.
                    int VCLT1Delay = 0;
                    int VCLT2Delay = delay2 - delay1;
                    int VCLT3Delay = delay3 - delay1;

                    channelDelayDictionary.Add(1, VCLT1Delay);
                    channelDelayDictionary.Add(2, VCLT2Delay);
                    if (channel3 > 0)
                        channelDelayDictionary.Add(3, VCLT3Delay);

                    // A delay pattern that FrequencyChart does not recognise gives null and is
                    // dropped without error.
                    var channel = FrequencyChart.GetOBCChannelFromInterFrequencyDelay(channelDelayDictionary, channelsFromPulses);
                    if (channel != null)
                        toReturn.Add(channel, delay1);
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Works like the OBC version, except that the map is keyed by the parsed channel numbers.
        /// For "VI1;D5,VI2;D27;NPL8,VI3;D45" the map is {1:0, 2:22, 3:40}, and the resolved channel
        /// is returned with delay 5.
        /// </summary>
        private static Dictionary<IChannel, int> GetMultiInterrogateChannels(string sReply)
        {
            Dictionary<IChannel, int> toReturn = new Dictionary<IChannel, int>();
            if (SSTChannelParser.IsMatch(sReply))
            {
                foreach (Match m in SSTChannelParser.Matches(sReply))
                {
                    Dictionary<int, int> channelDelayDictionary = new Dictionary<int, int>();
                    int channel1 = Int32.Parse(m.Groups["SSTChannel1"].Value);
                    int delay1 = Int32.Parse(m.Groups["Delay1"].Value);

                    int channel2 = Int32.Parse(m.Groups["SSTChannel2"].Value);
                    int delay2 = Int32.Parse(m.Groups["Delay2"].Value);

                    int channel3 = 0;
                    int delay3 = 0;
                    if (!string.IsNullOrEmpty(m.Groups["SSTChannel3"].Value))
                    {
                        channel3 = Int32.Parse(m.Groups["SSTChannel3"].Value);
                        delay3 = Int32.Parse(m.Groups["Delay3"].Value);
                    }

                    int VCLT1Delay = 0;
                    int VCLT2Delay = delay2 - delay1;
                    int VCLT3Delay = delay3 - delay1;

                    channelDelayDictionary.Add(channel1, VCLT1Delay);
                    channelDelayDictionary.Add(channel2, VCLT2Delay);
                    if (channel3 > 0)
                        channelDelayDictionary.Add(channel3, VCLT3Delay);

                    var channel = FrequencyChart.GetVLCTChannelFromInterFrequencyDelay(channelDelayDictionary);
                    if (channel != null)
                        toReturn.Add(channel, delay1);
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Builds one HPR pulse per pair of HI4 pulses. The channel number is the digits of both
        /// pulse codes joined together, and only the first pulse's delay and power are used.
        /// "MHI41034;D0;NPL14,MHI41032;D69;NPL14" gives channel 10341032, delay 0 and power 14. The
        /// band is always Standard, whatever freqBand is passed.
        /// </summary>
        private static void PopulateHPRChannels(ref List<ITransmitPulse> iTransmitPulses, string sReply, Frequency_Band freqBand)
        {
            int iTxPower = int.MinValue;
            int iChannel = int.MinValue;
            double d = double.MinValue;
            string sDelay = string.Empty, sTxPower = string.Empty;
            
            foreach (Match ma in ITHPREventData.Matches(sReply))
            {
                string firstPulse = ma.Groups["HPRPulse1"].Value;
                string secondPulse = ma.Groups["HPRPulse2"].Value;
                // The joined codes can exceed the int range, and the first pulse's delay and power
                // may be missing. Each TryParse here then drops the pair instead of throwing.
                if (!string.IsNullOrEmpty(firstPulse) && !string.IsNullOrEmpty(firstPulse) && Int32.TryParse(firstPulse+secondPulse, out iChannel))
                {
                    if(double.TryParse(ma.Groups["Pulse1Delay"].Value, out d))
                    {
                        if (Int32.TryParse(ma.Groups["Pulse1Power"].Value, out iTxPower))
                        {
                            TransmitPulse tp = new TransmitPulse(FrequencyChart.GetChannelFromTypeAndAddress(typeof(HPRChannel), iChannel, Frequency_Band.MF), iTxPower, d, 0);
                            iTransmitPulses.Add(tp);
                        }
                    }
                }
            }
        }
        //Example HPR data :HMI41034;D0;NPL14,MHI41032;D69;NPL14

        private static void PopulateAODCChannels(ref List<ITransmitPulse> iTransmitPulses, string sReply, Frequency_Band freqBand)
        {
            // Maps the two AODC mnemonics to fixed Standard-band channels: HMAA to the 24 m
            // channel and HMAB to the 18 m channel. As in the standard parser, the power of the
            // first match is kept for all later pulses.
            int iTxPower = int.MinValue;
            double d = double.MinValue;
            string sChannelHolder = string.Empty;
         
            foreach (Match ma in ITAODCEventData.Matches(sReply))
            {
                sChannelHolder = ma.Groups["Channel"].Value;
                if (iTxPower == int.MinValue)
                {
                    if(ma.Groups["TransmitPower"].Value != string.Empty)
                        iTxPower = Convert.ToInt32(ma.Groups["TransmitPower"].Value);
                }
                d = Convert.ToDouble(ma.Groups["DelayFromT0"].Value);
                IChannel iChannel = null;
                if(sChannelHolder == "HMAA")
                    iChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.AODC24m, Frequency_Band.MF);
                else if (sChannelHolder == "HMAB")
                    iChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.AODC18m, Frequency_Band.MF);

                TransmitPulse tp = new TransmitPulse(iChannel, iTxPower, d, 0);
                iTransmitPulses.Add(tp);

            }
        }
        #endregion

        /// <summary>
        /// Example reply of a MR2 :IT>TIV3011;MHI580;D0;NPL8,MHI581;D62;NPL8,VI1;D0,VI11;D22,CI3;D0;NPL8    
        /// </summary>
        /// <returns>little string message to send for logging.</returns>
        public override string ToString()
        {
            return String.Format("IT");
        }
        #region MR2Regex

        //TIV3011, ADDRESS, event#, command mnemonic, startdelay, txpowertyperange, pdc(pulsedurationcoefficient)
        public static Regex ITEventDescription = new Regex(@"U(?<TransceiverAddress>\w+).*EVT(?<Event>\d+)",
                                                            RegexOptions.Compiled | RegexOptions.Multiline | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Every alternative needs digits after the mnemonic, plus both the D and NPL fields. The
        /// optional L and M prefixes become part of the captured mnemonic, which the lookups then
        /// receive whole.
        /// </summary>
        public static Regex ITEventData = new Regex(@"(?<ChannelMnemonic>L?M?CI|L?M?CR|L?M?HI3|L?M?IR|L?M?II|L?M?MF|L?M?B|HMAB|HMAA|N|UI|GI)(?<Channel>\d+);D(?<DelayFromT0>\d+);NPL(?<TransmitPower>\d+)",
                                                            RegexOptions.Compiled | RegexOptions.Multiline | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Here the D marker and the delay and power digits are optional. NPL? makes only the L
        /// optional, so NP must still appear in each pulse.
        /// </summary>
        public static Regex ITHPREventData = new Regex(@"M?HI4(?<HPRPulse1>\d+);?D?(?<Pulse1Delay>\d+)?;?NPL?(?<Pulse1Power>\d+)?,M?HI4(?<HPRPulse2>\d+);?D?(?<Pulse2Delay>\d+)?;?NPL?(?<Pulse2Power>\d+)?",
                                                            RegexOptions.Compiled | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Needs no digits after HMAA or HMAB, unlike ITEventData, which requires them.
        /// </summary>
        public static Regex ITAODCEventData = new Regex(@"(?<Channel>HMAA|HMAB);D(?<DelayFromT0>\d+);NPL(?<TransmitPower>\d+)",
                                                            RegexOptions.Compiled | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        #endregion
    }
}
