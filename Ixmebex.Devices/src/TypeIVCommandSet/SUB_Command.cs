/*
 * Turns a beacon's desired connection settings into a SUB request for one connection slot, and
 * writes the connection list the device reports back into both the current and the desired beacon
 * settings. CreateCommand only adds connection fields in Set mode, and only if at least one of the
 * six tracked properties has been modified; otherwise it sends the bare request. DecodeReply
 * resets the current connection collection first, then fills each reported active slot in both
 * settings objects. Beacon-wide state (Enabled, interrogate mode, IsFullySet, ranging power) is
 * only written from the reply entry whose number equals the slot this command was built for.
 */
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using System;
using System.Text.RegularExpressions;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;

namespace TypeIVCommandSet
{
    /// <summary>
    /// Command class that encapsulates the SUB command - a Type IV command to set 802 beacon 
    /// connections.
    /// </summary>
    public class SUB_Command : _TypeIV_Command
    {
        /// <summary>
        /// Connection number to apply changes on
        /// </summary>
        private readonly int m_nSystemIndex;
        /// <summary>
        /// Beacon active state
        /// </summary>
        private readonly bool m_bActive = true;
        /// <summary>
        /// Constructor that takes a transceiver and an optional beacon and connection for reply
        /// decoding. This command can be executed locally (<see cref="_Command.IsLocalCommand"/>
        /// == true) and using set (<see cref="CommandMode.Set"/>) and get
        /// (<see cref="CommandMode.Get"/>)
        /// </summary>
        /// <param name="iTransceiver">Transceiver instance</param>
        /// <param name="iBeacon">Optional beacon instance or null</param>
        /// <param name="nSystemIndex">The connection number to relate to the connected
        /// transceiver</param>
        /// <param name="bIsLocal">Is sent to the transceiver and does not address a
        /// beacon</param>
        /// <param name="eCommandMode">Whether it is for a Set or Get command</param>
        /// <param name="bActive">Whether the beacon should be active</param>
        public SUB_Command(ITransceiver iTransceiver, IBeacon iBeacon, int nSystemIndex,
            bool bIsLocal, CommandMode eCommandMode = CommandMode.Get, bool bActive = true) :
            base(iTransceiver, iBeacon, bIsLocal, eCommandMode)
        {
            // The slot number is used twice: it is sent as the CN field, and in DecodeReply it
            // picks the one reply entry that may also change beacon-wide settings.
            m_nSystemIndex = nSystemIndex;
            // When false, CreateCommand sends ";INACTIVE" for the slot instead of any channel,
            // timing or power fields, and the inverted value is passed on to the wakeup
            // formatting.
            m_bActive = bActive;
        }

        /// <summary>
        /// Gets the command mnemomic
        /// </summary>
        /// <returns>The command mnemonic string</returns>
        protected override string GetCommandMnemonic()
        {
            // Every request starts with this text. The reply regex then looks for ",CN" entries
            // after it.
            return "<SUB:";
        }

        /// <summary>
        /// Creates the command itself
        /// </summary>
        /// <returns>A complete command string, before any specific command logic</returns>
        public override string CreateCommand()
        {
            string sCommand = GetCommandMnemonic();

            // This must run before any fields are added, because it may append to the mnemonic and
            // the fields follow whatever it leaves.
            FormatLocalAndCheckForWakeup(ref sCommand, !m_bActive);

            // In Get mode nothing more is added, so the request is the formatted mnemonic alone,
            // and the reply is handled by DecodeReply.
            if (Mode.HasFlag(CommandMode.Set))
            {

                // Any one of these six flags is enough to send a full slot configuration. If none
                // is set, the else branch only announces that the existing configuration is kept.
                if ((Beacon.GetDesiredSettings().ArePropertiesModified(BeaconPropertyModified.InterrogateChannel) ||
                    Beacon.GetDesiredSettings().ArePropertiesModified(BeaconPropertyModified.ReplyChannel) ||
                    Beacon.GetDesiredSettings().ArePropertiesModified(BeaconPropertyModified.TurnAroundTime) ||
                    Beacon.GetDesiredSettings().ArePropertiesModified(BeaconPropertyModified.BeaconTransmitPower) ||
                    Beacon.GetDesiredSettings().ArePropertiesModified(BeaconPropertyModified.Enabled) ||
                    Beacon.GetDesiredSettings().ArePropertiesModified(BeaconPropertyModified.ActivityTime)))
                {

            	    PublishCommandEvent(DeviceEvents.VirtualBeaconConfigurationCommand);

                    // the connection number in which to apply the parameters
                    sCommand += string.Format(",CN{0}", m_nSystemIndex);

                    // A slot is configured field by field only when it should be active and the
                    // desired interrogate mode is Standard. Any other case ends with ";INACTIVE"
                    // after the CN field.
                    if (m_bActive && Beacon.GetDesiredSettings().InterrogateMode ==
                        InterrogateMode.STANDARD)
                    {
                        if (Beacon.GetDesiredSettings().ArePropertiesModified(
                            BeaconPropertyModified.InterrogateChannel))
                        {
                            // RX carries the interrogate channel ID and TX carries the reply
                            // channel ID. DecodeReply maps them back the same way, so a round trip
                            // keeps each channel on its own property.
                            sCommand += string.Format(";RX{0}", Beacon.GetDesiredSettings()
                                .InterrogateChannel.ChannelID);

                            PublishCommandEvent(DeviceEvents.VirtualBeaconReceiveChannel,
                                string.Format("{0}",Beacon.GetDesiredSettings().ReplyChannel.ChannelID));
                        }

                        if (Beacon.GetDesiredSettings().ArePropertiesModified(
                            BeaconPropertyModified.ReplyChannel))
                        {
                            sCommand += string.Format(";TX{0}", Beacon.GetDesiredSettings().
                                ReplyChannel.ChannelID);

                            PublishCommandEvent(DeviceEvents.VirtualBeaconTransmitChannel,
                                string.Format("{0}",Beacon.GetDesiredSettings().InterrogateChannel.ChannelID));
                        }

                        if (Beacon.GetDesiredSettings().ArePropertiesModified(
                            BeaconPropertyModified.TurnAroundTime))
                        {
                            // The turnaround time is formatted with the default ToString of its
                            // type, so whatever text that produces is sent after TAT.
                            sCommand += string.Format(";TAT{0}", Beacon.GetDesiredSettings().
                                TurnAroundTime);

                            PublishCommandEvent(DeviceEvents.VirtualBeaconTurnAroundTime,
                                Beacon.GetDesiredSettings().TurnAroundTime.ToString());
                        }

                        if (Beacon.GetDesiredSettings().ArePropertiesModified(
                            BeaconPropertyModified.ActivityTime))
                        {
                            // Only AT is sent for activity time. No console event is published for
                            // it, unlike the other fields.
                            sCommand += string.Format(";AT{0}", Beacon.GetDesiredSettings().
                                ActivityTime);
                        }

                        if (Beacon.GetDesiredSettings()
                            .ArePropertiesModified(BeaconPropertyModified.BeaconTransmitPower))
                        {
                            int nNup = 0;
                            int nInt = 0;
                            int nNav = 0;

                            // AlignPowerLevels is called on the current settings with the desired
                            // ranging power and fills three levels by reference. All three start
                            // at 0, so any level it does not set is sent as 0.
                            Beacon.GetCurrentSettings().AlignPowerLevels(Beacon.GetDesiredSettings().
                                BeaconRangingPower, ref nNup, ref nInt, ref nNav);

                            // Only the first and third levels are sent, as NPL and TPL. For
                            // example, if the levels come back as 2, 1 and 3, this adds
                            // ";NPL2;TPL3".
                            sCommand += string.Format(";NPL{0};TPL{1}", nNup, nNav);

                            // Both power events show the enum description text rather than the
                            // numeric levels that were sent.
                            PublishCommandEvent(DeviceEvents.VirtualBeaconRangingPower,
                                EnumSupport.GetDescriptionAttributeFromEnumValue
                                (Beacon.GetDesiredSettings().BeaconRangingPower));

                            PublishCommandEvent(DeviceEvents.BeaconTelemetryPower,
                                EnumSupport.GetDescriptionAttributeFromEnumValue
                                (Beacon.GetDesiredSettings().TelemetryPower));
                        }

                        // ";ACTIVE" is added when Enabled was changed, when the beacon is tracked,
                        // or when the current settings show this slot as inactive. This index into
                        // the collection assumes the slot exists there.
                        if (Beacon.GetDesiredSettings().ArePropertiesModified(BeaconPropertyModified.Enabled) ||
                            Beacon.GetCurrentSettings().IsTracked ||
                            !Beacon.GetCurrentSettings().VirtualBeaconCollection[m_nSystemIndex].Active)
                        {
                            sCommand += ";ACTIVE";
                        }
                    }
                    else
                    {
                        // Only the slot number and this flag are sent, even if channel or power
                        // properties are marked modified.
                        sCommand += ";INACTIVE";
                    }
                }
                else
                {
                	// No fields are added here, so a Set with no tracked changes sends the same
                	// text as a Get.
                	PublishCommandEvent(DeviceEvents.VirtualBeaconExistingConfiguration);
                }
            }

            // Example: for slot 1, active, Standard mode, with only the interrogate channel (ID 4)
            // and TAT (50) modified, the fields added after the formatted mnemonic are
            // ",CN1;RX4;TAT50". ";ACTIVE" follows if the condition above holds.
            return sCommand;
        }

        /// <summary>
        /// Decodes the reply of a SUB command
        /// </summary>
        /// <param name="sReply">The command reply</param>
        /// <param name="timeStamp">Timestamp of the reply sentence</param>
        /// <returns>Success of reception and applied parameters</returns>
        public override bool DecodeReply(string sReply, InstrumentTime timeStamp)
        {
            bool bReceived = false;

            // A reply counts as received if it holds at least one complete connection entry. A
            // reply with only "NONE" also counts; anything else returns false and changes nothing.
            if (s__ConnectionRegex.IsMatch(sReply))
            {
                bReceived = true;

                MatchCollection lConnectionMatches = s__ConnectionRegex.Matches(sReply);

                // The reset comes before any entry is applied, so slots missing from this reply do
                // not keep values from an earlier reply.
                Beacon.GetCurrentSettings().VirtualBeaconCollection.Reset();
                SignalType eChannelType = Beacon.GetCurrentSettings().InterrogateChannel.SignalType;
                var eBand = Beacon.GetCurrentSettings().FrequencyBand;
                // A reply can list several slots, and each is applied in turn. For example,
                // ",CN2;RX5;TX6;TAT100;BLK3;NPL2;AT1;ACTIVE" gives connection 2, TransmitChannel
                // 5, ReceiveChannel 6, turnaround 100, navigation power 2, activity 1 and status
                // ACTIVE. The optional DET and TPL parts are skipped when they are absent.
                foreach (Match match in lConnectionMatches)
                {
                    int connection = Convert.ToInt32(match.Groups["Connection"].Value);
                    // Entries for slot numbers that return null from the collection are skipped
                    // entirely.
                    if (Beacon.GetCurrentSettings().VirtualBeaconCollection[connection] != null)
                    {
                        int nReceive = Convert.ToInt32(match.Groups["ReceiveChannel"].Value);
                        int nTransmit = Convert.ToInt32(match.Groups["TransmitChannel"].Value);
                        double dTurnAround = Convert.ToDouble(match.Groups["TurnAroundTime"].Value);
                        string sStatus = match.Groups["Status"].Value;

                        // The status is compared ordinally with "ACTIVE". Any other word, such as
                        // INACTIVE, clears the slot's Active flag.
                        Beacon.GetCurrentSettings().VirtualBeaconCollection[
                            connection].Active = (string.CompareOrdinal(sStatus, "ACTIVE") == 0);

                        // For inactive slots only the Active flag is written. Their channels,
                        // timings and activity stay as the reset left them, and the desired
                        // settings are not touched.
                        if (Beacon.GetCurrentSettings().VirtualBeaconCollection[
                            connection].Active)
                        {
                            if (connection == m_nSystemIndex)
                            {
                                // This branch is only reached when the status equals ACTIVE, so
                                // Enabled is always set to true here.
                                Beacon.GetCurrentSettings().Enabled = (string.CompareOrdinal(sStatus, "ACTIVE") == 0);
                                Beacon.GetCurrentSettings().InterrogateMode = InterrogateMode.STANDARD;
                                Beacon.GetDesiredSettings().InterrogateMode = InterrogateMode.STANDARD;
                                Beacon.GetCurrentSettings().IsFullySet = true;
                            }
                            
                            ChannelEnumerate eChannelReceive = ChannelEnumerate.None;
                            ChannelEnumerate eChannelTransmit = ChannelEnumerate.None;

                            // The pair of indexes decides which channel table is used: advanced
                            // (true) or standard (false). Both channels are looked up in the same
                            // table.
                            if (FrequencyChart.IsAdvancedNavigationChannelIndexes(nTransmit, nReceive))
                            {
                                eChannelReceive = FrequencyChart.GetNavigationChannelFromIndex(nReceive, true);
                                eChannelTransmit = FrequencyChart.GetNavigationChannelFromIndex(nTransmit, true);
                            }
                            else
                            {
                                eChannelReceive = FrequencyChart.GetNavigationChannelFromIndex(nReceive, false);
                                eChannelTransmit = FrequencyChart.GetNavigationChannelFromIndex(nTransmit, false);
                            }

                            // Desired and current are given identical values, so both reflect what
                            // the device reports for this slot.
                            Beacon.GetDesiredSettings().VirtualBeaconCollection[
                                connection].ConnectionNumber = connection;

                            Beacon.GetDesiredSettings().VirtualBeaconCollection[
                                connection].ActivityTime = Convert.ToInt32(match.Groups["ActivityIndex"].Value);

                            // The reply's TX number is stored as the reply channel and its RX
                            // number as the interrogate channel. This matches how CreateCommand
                            // builds RX and TX.
                            Beacon.GetDesiredSettings().VirtualBeaconCollection[
                                connection].ReplyChannel =
                                FrequencyChart.GetChannelFromEnum(eChannelReceive, eBand);

                            Beacon.GetDesiredSettings().VirtualBeaconCollection[
                                connection].InterrogateChannel =
                                FrequencyChart.GetChannelFromEnum(eChannelTransmit, eBand);

                            Beacon.GetDesiredSettings().VirtualBeaconCollection[
                                connection].TurnAroundTime = dTurnAround;

                            Beacon.GetCurrentSettings().VirtualBeaconCollection[
                                connection].ConnectionNumber = connection;

                            Beacon.GetCurrentSettings().VirtualBeaconCollection[
                                connection].ActivityTime = Convert.ToInt32(match.Groups["ActivityIndex"].Value);

                            Beacon.GetCurrentSettings().VirtualBeaconCollection[
                                connection].ReplyChannel =
                                FrequencyChart.GetChannelFromEnum(eChannelReceive, eBand);

                            Beacon.GetCurrentSettings().VirtualBeaconCollection[
                                connection].InterrogateChannel =
                                FrequencyChart.GetChannelFromEnum(eChannelTransmit, eBand);

                            Beacon.GetCurrentSettings().VirtualBeaconCollection[
                                connection].TurnAroundTime = dTurnAround;

                            // Ranging power is only taken from the entry for this command's own
                            // slot. It uses that entry's NPL number, converted to the enum by each
                            // settings object.
                            if (connection == m_nSystemIndex &&
                                s__ParseNavigationPower.IsMatch(sReply))
                            {
                                Beacon.GetDesiredSettings().BeaconRangingPower =
                                        ((IType4Properties)Beacon.GetDesiredSettings()).GetEnumFromRangePower(
                                            Convert.ToInt32(match.Groups["NavigationPower"].Value));

                                Beacon.GetCurrentSettings().BeaconRangingPower =
                                        ((IType4Properties)Beacon.GetCurrentSettings()).GetEnumFromRangePower(
                                            Convert.ToInt32(match.Groups["NavigationPower"].Value));
                            }
                        }
                    }
                }
            }
            else if (sReply.Contains("NONE"))
            {
                // connection wasn't allocated, it might be a coded beacon running on board the
                // modem using modem configuration commands. Reset the acquired configuration,
                // set in the COF SetChannelPair
                Beacon.GetCurrentSettings().VirtualBeaconCollection.Reset();
                bReceived = true;
            }
            // True if connection entries were parsed or "NONE" was seen, even when every entry was
            // skipped or inactive.
            return bReceived;
        }

        /// <summary>
        /// ToString override
        /// </summary>
        /// <returns>Description of the command</returns>
        public override string ToString()
        {
            return string.Format("Virtual beacon configuration");
        }

        /// <summary>
        /// Reply parsing regex
        /// </summary>
        static Regex s__ParseNavigationPower = new Regex(@"NPL(?<NavigationPower>\d+)",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Reply regex
        /// </summary>
        public static Regex s__ConnectionRegex = new Regex(@",CN(?<Connection>\d+);RX(?<TransmitChannel>\d+);TX(?<ReceiveChannel>\d+);TAT(?<TurnAroundTime>\d+)(;DET(?<DetectionLevel>\d+))?;BLK(?<BlockingPeriod>\d+);NPL(?<NavigationPower>\d+)(;TPL(?<TelemetrtyPower>\d+))?;AT(?<ActivityIndex>\d+);(?<Status>[A-Z]+)",
            RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
    }
}
