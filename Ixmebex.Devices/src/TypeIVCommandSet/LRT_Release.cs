/*
 * Builds the three text commands for an acoustic release through a long range transceiver and
 * sends them in sequence. A GetCommandsForRelease method fills three strings, each prefixed with
 * the transceiver ID: an IT string of transmit channels with delays and power, an IR string giving
 * the receive window, reply channel and gain, and a BR string that reads back the result.
 * SendReleaseCommand issues IT, then IR, then BR after a one-second pause. It counts the release
 * as seen when the BR reply holds a range. Both steps yield empty strings or false when the
 * transceiver or beacon is null.
 */
using Ixmebex.Acoustics;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Ixmebex.Communication;

namespace TypeIVCommandSet
{
    /// <summary>
    /// Use a long range transceiver to LRT release a TR/RR beacon.
    /// </summary>
    public class LRT_Release
    {
        #region Private Members

        /// <summary>
        /// Both are read on every call, and a null in either makes every method return empty
        /// commands or false.
        /// </summary>
        private readonly ITransceiver m_iTransceiver;
        private readonly IBeacon m_iBeacon;

        #endregion Private Members

        #region Public Properties

        /// <summary>
        /// Captures the digits after ;R, so ;R1523 gives 1523.
        /// </summary>
        public static Regex m_rangeRegex =
               new Regex(@";R(?<Range>\d*)",
                   RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.Singleline |
                   RegexOptions.IgnorePatternWhitespace);

        #endregion Public Properties

        #region Constructor

        public LRT_Release(ITransceiver iTransceiver,
            IBeacon iBeacon)
        {
            m_iTransceiver = iTransceiver;
            m_iBeacon = iBeacon;
        }

        #endregion Constructor

        #region Core Commands

        /// <summary>
        /// The IT channels, their order and their base delays come from the beacon's OBC
        /// interrogate channel list.
        /// </summary>
        public void GetCommandsForRelease1(out string sItCommand, out string sIrCommand, out string sBrCommand)
        {
            sItCommand = string.Empty;
            sIrCommand = string.Empty;
            sBrCommand = string.Empty;

            if (m_iTransceiver == null || m_iBeacon == null)
            {
                return;
            }

            // 166 stays as the power level unless the transceiver settings are Type 4 properties,
            // which instead map the beacon's ranging power setting.
            int nRangePower = 166;
            var beaconCurrSettings = m_iBeacon.GetCurrentSettings();
            var transceiverCurrSettings = m_iTransceiver.GetCurrentSettings();
            var type4 = transceiverCurrSettings as IType4Properties;

            //common between IT & IR
            var requiredPowerLevelSetting = beaconCurrSettings.TransceiverRangingPower;
            var transceiverId = transceiverCurrSettings.TransceiverID;

            //Translate beacon power level to nav but not cmo as low power may not be suitable for LRT release.
            if (type4 != null)
            {
                nRangePower = type4.GetNavRangePowerFromEnum(requiredPowerLevelSetting);
            }

            var obcInterrogateChannel = beaconCurrSettings.InterrogateChannel as OBCInterrogateChannel;
            // The response and processing delays together fix when HVI3 fires: 60 + 50 = 110.
            int releaseRespDelayMillisecs = 60;
            int releaseProcessingDelayMillisecs = 50; //under ideal test conditions releases were identified when this was zero

            // need to construct for IL command:
            sItCommand = $"<U{transceiverId},IT:EVT7";

            // Added to every channel written after HVI3 has been inserted, and zero before that.
            var xtraIlDelayInMilli = 0;
            if (obcInterrogateChannel != null)
            {
                // An entry is written only when the frequency list is as long as the channel list
                // and its frequency maps to an HV channel ID; if the counts differ, no channel
                // fields and no HVI3 are written.
                for (var i = 0; i < obcInterrogateChannel.InterrogationChannelListAndDelay.Count; i++)
                {
                    var item = obcInterrogateChannel.InterrogationChannelListAndDelay.ElementAt(i);
                    //HV Channel ID

                    if (obcInterrogateChannel.FrequencyHz.Count ==
                        obcInterrogateChannel.InterrogationChannelListAndDelay.Count &&
                        obcInterrogateChannel.InterrogateChannelFrequencyPulseId.TryGetValue(
                            obcInterrogateChannel.FrequencyHz[i],
                            out var hvChannelId))
                    {
                        sItCommand += $",HVI{hvChannelId};D{item.Value + releaseProcessingDelayMillisecs + xtraIlDelayInMilli};NPL{nRangePower}";

                        // HVI3 follows the first entry. Example: delays 0 and 20 mapped to HV
                        // channels 1 and 2 at power 166 give HVI1;D50, then HVI3;D110, then
                        // HVI2;D130 (20 + 50 + 60), each with NPL166. If entry 0 is skipped, HVI3
                        // is never added.
                        if (i == 0)
                        {
                            sItCommand +=
                                $",HVI3;D{releaseRespDelayMillisecs + releaseProcessingDelayMillisecs};NPL{nRangePower}";
                            xtraIlDelayInMilli = 60; //most significant transceiver IL component?
                        }
                    }
                }

                sItCommand += "\r\n";
            }


            // IR command
            var replyChannel = beaconCurrSettings.ReplyChannel as OBCReplyChannel;
            // The receive window grows with the transceiver's MaximumRange through the shared
            // timeout helper.
            var nReceiveWindowLengthMs = Command.CalculateTimeoutMillisecsFromOperatingRange(transceiverCurrSettings.MaximumRange);
            var transceiverGain = beaconCurrSettings.TransceiverGain;
            // Any negative gain is replaced by 40.
            if (transceiverGain < 0)
            {
                transceiverGain = 40;
            }

            // HVR falls back to 0 when the reply channel is not an OBCReplyChannel, giving for
            // example <U5,IR:EVT7,RXW3000,HVR0;LG40 with a line ending.
            sIrCommand = $"<U{transceiverId},IR:EVT7,RXW{nReceiveWindowLengthMs},HVR{replyChannel?.ChannelID ?? 0};LG{transceiverGain}\r\n";

            // BR command to see the range result after delay
            sBrCommand = $"<U{transceiverId},BR:EVT7\r\n";
        }

        /// <summary>
        /// Produces exactly the same three commands as GetCommandsForRelease1.
        /// </summary>
        public void GetCommandsForRelease2(out string sItCommand, out string sIrCommand, out string sBrCommand)
        {
            GetCommandsForRelease1(out sItCommand, out sIrCommand, out sBrCommand);
        }

        /// <summary>
        /// Uses the fixed channels HVI1, HVI2 and HVI3 in place of the beacon's interrogate channel
        /// list, with delays taken from the reply channel.
        /// </summary>
        public void GetCommandsForRelease3(out string sItCommand, out string sIrCommand, out string sBrCommand)
        {
            sItCommand = string.Empty;
            sIrCommand = string.Empty;
            sBrCommand = string.Empty;

            if (m_iTransceiver == null || m_iBeacon == null)
            {
                return;
            }

            int nRangePower = 166;
            var beaconCurrSettings = m_iBeacon.GetCurrentSettings();
            var transceiverCurrSettings = m_iTransceiver.GetCurrentSettings();
            var type4 = transceiverCurrSettings as IType4Properties;

            //common between IT & IR
            var requiredPowerLevelSetting = beaconCurrSettings.TransceiverRangingPower;
            var transceiverId = transceiverCurrSettings.TransceiverID;

            //Translate beacon power level to nav but not cmo as low power may not be suitable for LRT release.
            if (type4 != null)
            {
                nRangePower = type4.GetNavRangePowerFromEnum(requiredPowerLevelSetting);
            }


            int releaseRespDelayMillisecs = 60;
            // The processing delay grows by 10 ms per reply channel number. Reply channel 4 gives
            // 340 ms, so HVI1 fires at 50, HVI2 at 110 and HVI3 at 450.
            int releaseProcessingDelayMillisecs = 300 + 10 * beaconCurrSettings.ReplyChannel.ChannelID;
            int initialDelayMillisecs = 50; //under ideal test conditions releases were identified when this was zero

            sItCommand = $"<U{transceiverId},IT:EVT7,HVI1;D{initialDelayMillisecs};NPL{nRangePower},HVI2;D{initialDelayMillisecs + releaseRespDelayMillisecs};NPL{nRangePower},HVI3;D{initialDelayMillisecs + releaseRespDelayMillisecs + releaseProcessingDelayMillisecs};NPL{nRangePower}\r\n";

            // need to construct for IR command:
            var transceiverGain = beaconCurrSettings.TransceiverGain;
            var replyChannel = beaconCurrSettings.ReplyChannel as OBCReplyChannel;

            var nReceiveWindowLengthMs = Command.CalculateTimeoutMillisecsFromOperatingRange(transceiverCurrSettings.MaximumRange);
            if (transceiverGain < 0)
            {
                transceiverGain = 40;
            }

            sIrCommand = $"<U{transceiverId},IR:EVT7,RXW{nReceiveWindowLengthMs},HVR{replyChannel?.ChannelID ?? 0};LG{transceiverGain}\r\n";

            // BR command to see the range result after delay
            sBrCommand = $"<U{transceiverId},BR:EVT7\r\n";
        }

        /// <summary>
        /// Each step runs only if the previous TransmitReceive succeeded, and any failure returns
        /// false without sending the remaining commands; the pause before BR blocks the calling
        /// thread.
        /// </summary>
        public bool SendReleaseCommand(string itCommand, string irCommand, string brCommand)
        {
            if (m_iTransceiver == null || m_iBeacon == null)
            {
                return false;
            }

            bool bReleased = false;

            DataBuffer dbEvent = null;
            // issue command
            if (m_iTransceiver.TransmitReceive(itCommand, 10000, 0, out dbEvent, 0, true, InstrumentTime.MinValue, true))
            {
                if (m_iTransceiver.TransmitReceive(irCommand, 10000, 0, out dbEvent, 0, true, InstrumentTime.MinValue, true))
                {
                    // if issued correctly, wait minimum length of time that the release takes to execute
                    Thread.Sleep(1000);

                    // use the BR command to determine the result of the release process
                    if (m_iTransceiver.TransmitReceive(brCommand, 10000, 0, out dbEvent, 0, true, InstrumentTime.MinValue, true))
                    {
                        if (dbEvent != null)
                        {
                            // The BR reply bytes are decoded with the system default code page
                            // before matching.
                            string s = Encoding.Default.GetString(dbEvent.GetDataAsArray());

                            if (m_rangeRegex.IsMatch(s))
                            {
                                // The first ;R field whose value parses to zero or more sets the
                                // result, so a reply holding ;R1523 returns true.
                                foreach (Match match in m_rangeRegex.Matches(s))
                                {
                                    if (double.TryParse(match.Groups["Range"].Value, out double dRange) &&
                                        dRange >= 0.0)
                                    {
                                        bReleased = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return bReleased;
        }

        #endregion Core Commands

        public override string ToString()
        {
            return "LRT Release";
        }
    }
}
