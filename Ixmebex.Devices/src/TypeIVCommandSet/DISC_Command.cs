/*
 * Builds a discovery request that asks the transceiver to listen for beacons on each requested
 * signal type for a set window, and turns the reply into a list of discovered beacons. The
 * constructor fixes the listen window and derives a longer command timeout from it. CreateCommand
 * then emits one RXW entry for each signal type. DecodeReply reads the band and signal type from
 * the reply header and builds one candidate for each ]-terminated record that carries an address.
 * It derives each candidate's channels from FrequencyChart and broadcasts the list through the
 * transceiver's IType4Device interface.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Helpers;
using Ixmebex.Acoustics;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using System.Collections.Generic;

namespace TypeIVCommandSet
{
    // Instructs target beacon or transceiver to perform discovery.
    public class DISC_Command : _TypeIV_Command
    {
        #region Class Data & Properties

        /// <summary>
        /// Listen window in whole milliseconds, sent with every RXW entry.
        /// </summary>
        private int m_nRXWValue = 0;
        /// <summary>
        /// Band requested by the caller; compared with the transceiver's own band to decide whether
        /// the LMF prefix is added.
        /// </summary>
        private Frequency_Band m_FreqBand = Frequency_Band.MF;
        private List<SignalType> m_BandList = new List<SignalType>();
        private List<int> m_nChannelsFound = new List<int>();

        public DISC_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTransceiver,
            Ixmebex.DeviceManager.BeaconInterface.IBeacon iBeacon, bool bIsLocal, List<SignalType> eBandList, double dTimeOutInMs, Frequency_Band freqBand) :
            base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined, 0)
        {
            // Rounds the window up, so 2500.4 ms becomes 2501. The extra timeout then becomes 2501
            // * 2 + 2000 = 7002 ms, which outlasts two listen windows.
            m_nRXWValue = (int)Math.Ceiling(dTimeOutInMs);
            m_nAdditionalTimeout_ms = (m_nRXWValue * 2) + 2000;
            m_BandList.AddRange(eBandList);
            m_FreqBand = freqBand;
            // Sets the inherited retry count to 1.
            m_nRetries = 1;
        }

        protected override string GetCommandMnemonic()
        {
            return "<DISC:";
        }

        protected override void PublishCommandInformation()
        {
            PublishCommandEvent(DeviceEvents.TypeIV_Generic_Command_DISC, "");
        }
        #endregion Class Data & Properties

        #region Member Functions

        /// <summary>
        /// This function builds up the command with the appropriate signal types 
        /// </summary>
        /// <returns>The calculated command</returns>
        public override string CreateCommand()
        {
            string sCommand = GetCommandMnemonic();

            // Runs before the channel list is appended, so its output comes before the first RXW
            // entry.
            FormatLocalAndCheckForWakeup(ref sCommand);

            sCommand += string.Format("{0}", GetChannelTypesToLookFor());

            return sCommand;
        }

        /// <summary>
        /// builds the channel types based on the known bands detected, 
        /// Legacy Fresnel 1600 is only available on LMF hence the (m_FreqBand == Frequency_Band.LMF) test
        /// </summary>
        /// <returns>Form of the command to look for different sonar nochannels </returns>
        private string GetChannelTypesToLookFor()
        {
            string sChannelTypes = string.Empty;

            string sLegacyFresel1600RF = "";
            // The LMF prefix is added only when an MF transceiver is asked to search the LMF band.
            if (Transceiver.TransceiverBand == Frequency_Band.MF && m_FreqBand == Frequency_Band.LMF)
            {
                sLegacyFresel1600RF = "LMF,";
            }

            // An empty band list yields an empty string, so the command ends at whatever
            // FormatLocalAndCheckForWakeup produced.
            for (int i = 0; i < m_BandList.Count; i++)
            {
                if (i > 0)
                {
                    sChannelTypes += ",";
                }

                string sChannel = string.Empty;

                // WBV1 never takes the LMF prefix; any signal type other than WBV1 or WBV2Plus is
                // sent as WBV2.
                switch (m_BandList[i])
                {
                    case SignalType.Wideband1:
                        sChannel = "WBV1";
                        break;
                    case SignalType.Wideband2Plus:
                        sChannel = sLegacyFresel1600RF + "WBV2+";
                        break;
                    case SignalType.Wideband2:
                    default:
                        sChannel = sLegacyFresel1600RF + "WBV2";
                        break;
                }
                // pass timeout to the transceiver in ms, RXW and RXHW expect values in ms
                sChannelTypes += string.Format("RXW{1},{0}", sChannel, m_nRXWValue);
            }

            return sChannelTypes;
        }

        /// <summary>
        /// The command reports the beacon address, 
        /// Jx and Jy (Cartesian co-ordinates used to rotate signal phase for better noise immunity), 
        /// retrans count (RT) and quality value (Sum of Amplitudes)
        /// </summary>
        /// <param name="sReply">The reply of the type IV command</param>
        /// <param name="TimeStamp">Time stamp that the reply was received</param>
        /// <returns>True if the command was decoded</returns>
        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            // Trailing line endings are stripped so the last record does not carry them; splitting
            // on ] treats each bracket-closed chunk as one beacon record.
            sReply = sReply.TrimEnd('\r', '\n');
            string[] sTempList = sReply.Split(']');

            DiscoveredBeaconsEventArgs discoveredBeaconList = new DiscoveredBeaconsEventArgs();

            Frequency_Band eFrequenceBand = Frequency_Band.Unknown;
            SignalType eSignalType = SignalType.None;

            // Getting known bands from transceiver reply
            if (DiscoveryTcvr.IsMatch(sReply))
            {
                int nTcvrAdress = Convert.ToInt32(DiscoveryTcvr.Match(sReply).Groups["Address"].Value);
                string sFrequencyFromTcvr = DiscoveryTcvr.Match(sReply).Groups["FreqBand"].Value;

                // These comparisons are case-sensitive while the header regex ignores case, so a
                // lower-case mf matches the header but maps to Undefined.
                if (sFrequencyFromTcvr.CompareTo("MF") == 0)
                {
                    eFrequenceBand = Frequency_Band.MF;
                }
                else if (sFrequencyFromTcvr.CompareTo("LMF") == 0)
                {
                    eFrequenceBand = Frequency_Band.LMF;
                }
                else if (sFrequencyFromTcvr.CompareTo("HF") == 0)
                {
                    eFrequenceBand = Frequency_Band.HF;
                }
                else if (sFrequencyFromTcvr.CompareTo("HMF") == 0)
                {
                    eFrequenceBand = Frequency_Band.HMF;
                }
                else
                {
                    eFrequenceBand = Frequency_Band.Unknown;
                }

                string sBandType = DiscoveryTcvr.Match(sReply).Groups["Band"].Value;

                // Getting signal type from transceiver reply
                if (sBandType.CompareTo("WBV1") == 0)
                {
                    eSignalType = SignalType.Wideband1;
                }
                else if (sBandType.CompareTo("WBV2") == 0)
                {
                    eSignalType = SignalType.Wideband2;
                }
                else if (sBandType.CompareTo("WBV2+") == 0)
                {
                    eSignalType = SignalType.Wideband2Plus;
                }
                else
                {
                    eSignalType = SignalType.None;
                }
            }

            foreach (string sTemp in sTempList)
            {
                DiscoveredBeacon newCandidate = new DiscoveredBeacon();
                // Chunks without AD followed by digits, such as the header or an empty trailing
                // piece, produce no candidate.
                if (AddressParser.IsMatch(sTemp))
                {
                    newCandidate.Address = Convert.ToInt32(AddressParser.Match(sTemp).Groups["Address"].Value);
                    newCandidate.FrequencyBand = eFrequenceBand;

                    // Jx, Jy and QJ are read only when the protocol version supports them; each is
                    // optional and keeps its default if absent.
                    if (ValidOptionForProtocolVersion(Transceiver, ProtocolOptions.DiscoveryJxJy, IsLocalCommand))
                    {
                        if (JxParser.IsMatch(sTemp))
                        {
                            newCandidate.Jx = Convert.ToDouble(JxParser.Match(sTemp).Groups["Jx"].Value, CultureInfo.InvariantCulture);
                        }

                        if (JyParser.IsMatch(sTemp))
                        {
                            newCandidate.Jy = Convert.ToDouble(JyParser.Match(sTemp).Groups["Jy"].Value, CultureInfo.InvariantCulture);
                        }

                        if (QjSumParser.IsMatch(sTemp))
                        {
                            newCandidate.QJSum = Convert.ToDouble(QjSumParser.Match(sTemp).Groups["QJSum"].Value, CultureInfo.InvariantCulture);
                        }
                    }

                    // Set from a ;R<number> field; ;RT<count> does not count, because a sign or
                    // digit must follow R directly.
                    newCandidate.IsTS9Capable = Range.IsMatch(sTemp);

                    // The interrogate channel depends on the address plus the band and signal type
                    // from the header; the reply channel is then derived from that interrogate
                    // channel.
                    newCandidate.InterrogateChannel = FrequencyChart.GetIndividualInterrogateChannelForAddress(newCandidate.Address, eSignalType, eFrequenceBand);
                    newCandidate.ReplyChannel = FrequencyChart.GetReplyChannelFromInterrogate(newCandidate.InterrogateChannel, newCandidate.Address);
                    // Every candidate starts with a fixed 320 ms turnaround and the InTransition
                    // state.
                    newCandidate.TurnAroundTimeMS = 320;
                    newCandidate.State = DiscoveredBeaconState.InTransition;

                    // Addresses below 1800 whose reply channel is WBV2 are dropped from the list.
                    if (newCandidate.Address < 1800 && newCandidate.ReplyChannel.SignalType == SignalType.Wideband2)
                        continue;

                    if (newCandidate != null)
                        discoveredBeaconList.AddBeacon(newCandidate);

                }
            }

            // The list is broadcast even when empty, and the method returns true whether or not
            // anything was found or broadcast.
            IType4Device transceiverDevice = Transceiver.GetType4DeviceInterface();

            if (transceiverDevice != null)
            {
                transceiverDevice.BroadCastBeaconDiscovery(discoveredBeaconList);
            }

            return true;
        }

        public override string ToString()
        {
            return string.Format("Discovery");
        }

        /// <summary>
        /// Header pattern, e.g. DISC:12,MF,WBV2. WBV2\+ is tried before WBV2 so a plus sign stays
        /// in the Band group.
        /// </summary>
        public static Regex DiscoveryTcvr = new Regex("DISC:(?<Address>\\d+),(?<FreqBand>MF|LMF|HMF|HF),(?<Band>WBV1|WBV2\\+|WBV2)", RegexOptions.IgnoreCase |
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Takes the first AD followed by digits in a record, in either case.
        /// </summary>
        public static Regex AddressParser = new Regex("AD(?<Address>\\d+)", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Jx, Jy, QJ and Range share one number form: optional sign, optional integer digits,
        /// optional point, at least one digit, then an optional exponent part.
        /// </summary>
        public static Regex JxParser = new Regex(@"(JX(?<Jx>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))", RegexOptions.IgnoreCase |
             RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        public static Regex JyParser = new Regex(@"(JY(?<Jy>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))", RegexOptions.IgnoreCase |
             RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        public static Regex QjSumParser = new Regex(@"(QJ(?<QJSum>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))", RegexOptions.IgnoreCase |
             RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        public static Regex Range = new Regex(@"(;R(?<Range>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))", RegexOptions.IgnoreCase |
             RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Whole-record form: an address, optionally followed by JX, JY, RT and QJ together in that
        /// order. DecodeReply reads fields with the separate parsers, so each field can be absent
        /// on its own.
        /// </summary>
        public static Regex DiscoveryParser = new Regex("AD(?<Address>\\d+)(;JX(?<Jx>[-+]?[0-9]*\\.?[0-9]+[eE]?[-+]?\\d*);JY(?<Jy>" +
            "[-+]?[0-9]*\\.?[0-9]+[eE]?[-+]?\\d*);RT(?<rt>\\d+);QJ(?<QJSum>[-+]?[0-9]*\\.?[0-9]+[eE]?[-+]?\\d*))?",
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        #endregion Member Functions
    }
}
