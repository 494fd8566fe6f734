/*
 * Requests a beacon's full status with TS and copies every field of the two-part reply into the
 * beacon's current settings. DecodeReply acts only when TSReplyParser matches and the reported
 * address equals the address in the current settings. It then updates the tilt alarm and parses
 * the timings and receiver states. Finally it chooses the interrogate and reply channels from the
 * receiver mode, the beacon's band and an optional F token found by InterrogateChannelParser.
 */
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using System;
using System.Text.RegularExpressions;

namespace Ixmebex.DeviceManager.BeaconInterface
{
     class TS_Command : Compatt_Command
    {

        #region Consts 
        //E:        000000 0, 0000
        static Regex TSReplyParser = new Regex(
            @"(?<Command>TS\d*?)\s*C:\s*" //Command initiated
            + @"(?<Address>\d*)" //address stated
            + @"\s*(?<ReplyType>RF?|IRS?)" //Get the reply type, to set your receiver
            + @"\s*(?<ReplyChannel>\d*)/" // get the reply channel 
            + @"(?<TurnAroundTime>[0-9]*.?[0-9]+)\s*" //get the turn around time
            + @"(?<BatteryType>L2|[N|A|L]?)" //get the battery type
            + @"(?<SimultaneousReceiver>S?)" //Get the state of the 8 channel receiver,
            + @"(?<JitterSupression>J?)" //supression 
            + @"(?<LowTransmitPower>P?)" //power
            + @"(?<BatteryOverride>O?)" //battery override
            + @"(?<BatteryLow>B?)" //battery low / tilt flag
            + @"(?<Enabled>E?|D?)V(?<FirwareVersion>[0-9]*.?[0-9]+)\s*" //enabled and version follow
            + @"E:(?<PartA_Error>\s*\d*)" //display some part A Errors
            + @"\s*C:\s*" //AckAddress 
            + @"(?<AckAddressB>\d*)\s*" //address confirmed in this command
            + @"(?<ReplyMode>CRF|FSI|RLY|(F(?<IIFReplyChannel>\d*)))" //reply mode 
            + @"\s*T(?<WaitBeforeTransmission>[0-9]*.?[0-9]+)/" //wait before transmission
            + @"(?<WaitDuringReceive>[0-9]*.?[0-9]+)/" //wait during receive
            + @"(?<WaitCycles>[0-9]*.?[0-9]+)\s*" //wait during cycles
            + @"(?<CIFReceiverState>[W|E|D]?)" //CIF receiver status
            + @"(?<IIFReceiverState>[W|E|D]?)" //IIF receiver status
            + @"(?<HPRReceiverState>[W|E|D]?)" //HPR receiver status
            + @"(?<LockStatus>L?)\s*" //Lock status for 6G interrogate enabling
            + @"E:(?<PartB_Error>\s*\d*)" //display some part B Errors
            + @".*", //nothing else matters in command set TS
            RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        
        /// <summary>
        /// Finds a separate F token with whitespace on both sides anywhere in the reply. For
        /// example, " F3 " yields 3, which is used below as an index into the common interrogate
        /// list.
        /// </summary>
        static Regex InterrogateChannelParser = new Regex(@"\sF(?<InterrogateChannel>\d+)\s",RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        #endregion



        #region Constructor

        public TS_Command(Beacon_Base iBeacon) : base(iBeacon)
        {
        }

        public TS_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTelemetryDevice, Beacon_Base iBeacon) : base(iTelemetryDevice, iBeacon)
        {
        }

        #endregion

        /// <summary>
        /// Publishes CommandGetStatus with empty text, and only when a beacon with desired settings
        /// exists.
        /// </summary>
        protected override void PublishCommandInformation()
        {
            IBeacon beacon = GetBeacon();
            if (beacon != null && beacon.GetDesiredSettings() != null)
            {
                PublishCommandEvent(DeviceEvents.CommandGetStatus, "");
            }
        }

        /// <summary>
        /// Example: address 12 gives "TS12".
        /// </summary>
        internal override string CreateCommand()
        {
            string sCommandToSend = string.Empty;
            return string.Format("TS{0}", GetBeacon().Address.Value);
        }

        internal override bool DecodeReply(string sReply)
        {
            bool bSuccess = false;
            if (TSReplyParser.IsMatch(sReply))
            {
                Match ResponseMatch = TSReplyParser.Match(sReply);

                Beacon_Base beacon = GetBeacon();

                if (beacon != null)
                {
                    DPTProperties properties = beacon.CurrentSettings as DPTProperties;
                    // int.Parse needs digits in the Address capture; an empty capture raises
                    // FormatException. A different address returns false with nothing updated.
                    if (properties.Address.Value == int.Parse(ResponseMatch.Groups["Address"].Value))//confirm that the address is correct
                    {
                        properties.TurnAroundTime = double.Parse(ResponseMatch.Groups["TurnAroundTime"].Value, System.Globalization.CultureInfo.InvariantCulture);
                        properties.BatteryType = Compatt_Command.GetBatteryType(ResponseMatch.Groups["BatteryType"].Value);
                        properties.EightChannelReceiver = Compatt_Command.IsOptionFittedOrEnabled(ResponseMatch.Groups["SimultaneousReceiver"].Value);
                        properties.JitterSupression = Compatt_Command.IsOptionFittedOrEnabled(ResponseMatch.Groups["JitterSupression"].Value);
                        properties.TiltFlag = Compatt_Command.IsOptionFittedOrEnabled(ResponseMatch.Groups["BatteryLow"].Value);
                        properties.BatteryTiltFlagOverride = Compatt_Command.IsOptionFittedOrEnabled(ResponseMatch.Groups["BatteryOverride"].Value);

                        // The tilt alarm is set only when the tilt flag is present and the
                        // override flag is absent. Every other combination resets it, so each
                        // decoded reply republishes the alarm state.
                        if (properties.TiltFlag)
                        {
                            if (!properties.BatteryTiltFlagOverride)
                            {
                                beacon.PublishAlarm(Ixmebex.Communication.DeviceAlarms.TiltAlarm, Ixmebex.Communication.DeviceAlarmState.AlarmSet);
                            }
                            else
                            {
                                beacon.PublishAlarm(Ixmebex.Communication.DeviceAlarms.TiltAlarm, Ixmebex.Communication.DeviceAlarmState.AlarmReset);
                            }

                        }
                        else
                        {
                            beacon.PublishAlarm(Ixmebex.Communication.DeviceAlarms.TiltAlarm, Ixmebex.Communication.DeviceAlarmState.AlarmReset);
                        }

                        properties.LowPowerTransmit = Compatt_Command.IsOptionFittedOrEnabled(ResponseMatch.Groups["LowTransmitPower"].Value);

                        properties.FirmwareVersion = ResponseMatch.Groups["FirwareVersion"].Value;
                        properties.BatteryLow = Compatt_Command.IsOptionFittedOrEnabled(ResponseMatch.Groups["BatteryLow"].Value);
                        properties.Enabled = Compatt_Command.IsOptionFittedOrEnabled(ResponseMatch.Groups["Enabled"].Value);

                        properties.Replymode = Compatt_Command.GetReplyMode(ResponseMatch.Groups["ReplyMode"].Value);
                        // The three timings are parsed with the invariant culture, so "T1.5/2/3"
                        // gives 1.5, 2 and 3 whatever the machine locale.
                        properties.WaitBeforeTransmission = double.Parse(ResponseMatch.Groups["WaitBeforeTransmission"].Value, System.Globalization.CultureInfo.InvariantCulture);
                        properties.WaitDuringReception = double.Parse(ResponseMatch.Groups["WaitDuringReceive"].Value, System.Globalization.CultureInfo.InvariantCulture);
                        properties.WaitDuringCycle = double.Parse(ResponseMatch.Groups["WaitCycles"].Value, System.Globalization.CultureInfo.InvariantCulture);

                        properties.CIFReceiverEnabled = Compatt_Command.GetReceiverStatus(ResponseMatch.Groups["CIFReceiverState"].Value);
                        properties.IIFReceiverEnabled = Compatt_Command.GetReceiverStatus(ResponseMatch.Groups["IIFReceiverState"].Value);
                        properties.HPRReceiverEnabled = Compatt_Command.GetReceiverStatus(ResponseMatch.Groups["HPRReceiverState"].Value);

                        // The comparison is case-sensitive, so a lower-case l, which IgnoreCase
                        // lets the parser accept, still gives false.
                        properties.BeaconLockedStatus = ResponseMatch.Groups["LockStatus"].Value == "L" ? true : false;

                        // The band is read from the beacon's interrogate channel before the new
                        // channel is assigned below.
                        Frequency_Band band = GetBeacon().InterrogateChannel.Band;
                        
                        // Unless the CIF receiver is continuously enabled, the channel comes from
                        // the address's common interrogate list. The F token's number picks the
                        // entry, and entry 0 is used when no token is present. Continuous mode
                        // uses the address's individual interrogate channel instead.
                        if (properties.CIFReceiverEnabled != Receiver_Mode.ENABLED_CONTINUOUS)
                        {
                            if (TS_Command.InterrogateChannelParser.IsMatch(sReply))
                            {
                                Match feedbackMatch = TS_Command.InterrogateChannelParser.Match(sReply);
                                // The number is used directly as an index, so it must lie within
                                // the list that GetCommonInterrogateForAddress returns.
                                int frequencyEnum = Convert.ToInt32(feedbackMatch.Groups["InterrogateChannel"].Value);

                                properties.InterrogateChannel = Ixmebex.Acoustics.FrequencyChart.GetCommonInterrogateForAddress(properties.Address.Value, band)[frequencyEnum];
                                // The reply channel is always derived from the interrogate channel
                                // just set, so it must follow that assignment.
                                properties.ReplyChannel = Ixmebex.Acoustics.FrequencyChart.GetReplyChannelFromInterrogate(properties.InterrogateChannel, properties.Address.Value);
                            }
                            else
                            {
                                properties.InterrogateChannel = Ixmebex.Acoustics.FrequencyChart.GetCommonInterrogateForAddress(properties.Address.Value, band)[0];
                                properties.ReplyChannel = Ixmebex.Acoustics.FrequencyChart.GetReplyChannelFromInterrogate(properties.InterrogateChannel, properties.Address.Value);
                            }
                        }
                        else
                        {
                            properties.InterrogateChannel = Ixmebex.Acoustics.FrequencyChart.GetIndividualInterrogateChannelForAddress(properties.Address.Value, band);
                            properties.ReplyChannel = Ixmebex.Acoustics.FrequencyChart.GetReplyChannelFromInterrogate(properties.InterrogateChannel, properties.Address.Value);
                        }

                        bSuccess = true;
                    }
                }
            }
            return bSuccess;
        }

        public override string ToString()
        {
            return string.Format("getting beacon status");
        }

    }
}
