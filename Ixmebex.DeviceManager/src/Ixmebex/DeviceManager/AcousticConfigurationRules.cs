/*
 * Checks candidate reply channels against the channels other beacons already use. For each
 * candidate it runs three checks in a fixed order: individual reply, pulse-position data channels,
 * then common reply. All three write into one ConfigurationResult, and each match overwrites
 * Reason and Result, so the last match found decides what is returned. Channels are compared by
 * casting both sides to Acoustics.Channel.
 */
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using System.Collections.Generic;

namespace Ixmebex.DeviceManager
{
    /// <summary>
    /// Acoustic Configuration Rules as defined in `Mark 2 Beacon Supported Acoustic Modes.xlsx`
    /// </summary>
    public static class AcousticConfigurationRules
    {
        /// <summary>
        /// Formatted with the candidate channel's ToString.
        /// </summary>
        private static readonly string p_resultBadChannel = "Channel {0} already is use this may cause command an control issues.\r\n";
        private static readonly string p_resultBadCommonChannel = "Common reply channel already is use.\r\n";
        /// <summary>
        /// Arguments are the channel ID, the beacon address and one of the two suffixes below,
        /// which supply the line break. For channel ID 5 and address 12, the text ends "beacon 12
        /// for pulse position depth measurement." followed by CRLF.
        /// </summary>
        private static readonly string p_resultChannelInUse = "Channel {0} is use by beacon {1} for {2}";
        private static readonly string p_resultDepth = "pulse position depth measurement.\r\n";
        private static readonly string p_resultAngle = "pulse position angle measurement.\r\n";

        /// <summary>
        /// Checks an IChannel to see if a clash with any existing reply channels of other beacons exists.
        /// </summary>
        /// <returns>
        /// List of channels and a configuration result for each.
        /// </returns>
        public static Dictionary<IChannel, ConfigurationResult> CheckAcousticConfiguration(List<IBeacon> iBeaconList, List<IChannel> iChannelsToCheck)
        {
            // An empty candidate list gives an empty dictionary, and a candidate that matches
            // nothing keeps a fresh ConfigurationResult.
            Dictionary<IChannel, ConfigurationResult> result = new Dictionary<IChannel, ConfigurationResult>();

            for (int i = 0; i < iChannelsToCheck.Count; i++)
            {
                ConfigurationResult currentOperationResult = new ConfigurationResult();
                // Order matters: every check sets Failed on a match, and the last match found
                // decides the Reason.
                DoesIndividualReplySignalClash(iBeaconList, iChannelsToCheck[i], ref currentOperationResult);
                DoesPulsePositionChannelClash(iBeaconList, iChannelsToCheck[i], ref currentOperationResult);
                DoesCommonReplyClash(iBeaconList, iChannelsToCheck[i], ref currentOperationResult);
                // Uses the indexer rather than Add, so a candidate listed twice keeps the result
                // of its last check instead of throwing.
                result[iChannelsToCheck[i]] = currentOperationResult;
            }
            return result;
        }

        /// <summary>
        /// Fails when any beacon's current reply channel equals the individual reply channel
        /// derived from the candidate's ID and band; every matching beacon writes the same message.
        /// </summary>
        public static void DoesIndividualReplySignalClash(List<IBeacon> iBeaconList, IChannel iChannel, ref ConfigurationResult result)
        {
            for (int i = 0; i < iBeaconList.Count; i++)
            {
                //This is compared as "known unknown" here so we only use the ID values of the channels
                if ((Acoustics.Channel)iBeaconList[i].GetCurrentSettings().ReplyChannel == (Acoustics.Channel)FrequencyChart.GetIndividualReplyChannelForAddress(iChannel.ChannelID, iChannel.Band))
                {
                    result.Reason = string.Format(p_resultBadChannel, iChannel.ToString());
                    result.Result = Result.Failed;
                }
            }
        }
        public static void DoesPulsePositionChannelClash(List<IBeacon> iBeaconList, IChannel iChannel, ref ConfigurationResult result)
        {
            for (int i = 0; i < iBeaconList.Count; i++)
            {
                List<IChannel> PulseList = new List<IChannel>();
                // Only beacons replying with depth or angle pulse-position data are checked; other
                // reply types are skipped.
                if (iBeaconList[i].GetCurrentSettings().DataReplyType == CompattDataReplyType.EnablePulsePositionDepth)
                {
                    // The data channels come from that beacon's own reply channel, and the
                    // candidate is matched against each one; the last matching beacon's address
                    // ends up in Reason.
                    PulseList = FrequencyChart.GetPulsePositionDataChannelsForChannel(Acoustics.Interfaces.PulsePositionDataType.Depth, iBeaconList[i].GetCurrentSettings().ReplyChannel);
                    for (int j = 0; j < PulseList.Count; j++)
                    {
                        if ((Acoustics.Channel)PulseList[j] == (Acoustics.Channel)iChannel)
                        {
                            result.Reason = string.Format(p_resultChannelInUse, iChannel.ChannelID, iBeaconList[i].Address.Value.ToString(), p_resultDepth);
                            result.Result = Result.Failed;
                        }
                    }
                }
                else if (iBeaconList[i].GetCurrentSettings().DataReplyType == CompattDataReplyType.PulsedPositionalDataAngle)
                {
                    PulseList = FrequencyChart.GetPulsePositionDataChannelsForChannel(Acoustics.Interfaces.PulsePositionDataType.Riser, iBeaconList[i].GetCurrentSettings().ReplyChannel);
                    for (int x = 0; x < PulseList.Count; x++)
                    {
                        if ((Acoustics.Channel)PulseList[x] == (Acoustics.Channel)iChannel)
                        {
                            result.Reason = string.Format(p_resultChannelInUse, iChannel.ChannelID, iBeaconList[i].Address.Value.ToString(), p_resultAngle);
                            result.Result = Result.Failed;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fails when any beacon's reply channel equals the common reply channel for the
        /// candidate's ID and band.
        /// </summary>
        public static void DoesCommonReplyClash(List<IBeacon> iBeaconList, IChannel iChannel, ref ConfigurationResult result)
        {
            for (int i = 0; i < iBeaconList.Count; i++)
            {
                //This is compared as "known unknown" here so we only use the ID values of the channels
                if ((Acoustics.Channel)iBeaconList[i].GetCurrentSettings().ReplyChannel == (Acoustics.Channel)FrequencyChart.GetCommonReplyChannelForAddress(iChannel.ChannelID, iChannel.Band))
                {
                    // The format has no placeholders, so the text is used as it stands.
                    result.Reason = string.Format(p_resultBadCommonChannel);
                    result.Result = Result.Failed;
                }
            }
        }
    }
}
