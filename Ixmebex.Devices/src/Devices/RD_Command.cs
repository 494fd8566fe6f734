/*
 * Builds the RD request for a beacon address and decodes its single reply into the beacon's
 * current settings. Every constructor runs ConfigureTelemetry first, which may clear telemetry
 * modes before anything is sent. DecodeReply writes settings only when the whole reply matches
 * RDReplyParser. It fills the interrogate and reply channels from fixed values and the address,
 * not from the reply text.
 */
using System.Globalization;
using System.Text.RegularExpressions;

using Ixmebex.Acoustics;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;

namespace Devices
{
    class RD_Command:Compatt_Command
    {
        #region Consts and Statics
        //E:        000000 0, 0000
        static Regex RDReplyParser = new Regex(
            @"(?<Command>RD)" //Command initiated
            + @"(?<Address>\d*)\s*C:\s*" //address stated
            + @"(?<AckAddressA>\d*)\s*" //address confirmed in this command
            + @"(?<ReplyType>RF?|IRS?)\s*" //Get the reply type, to set your receiver
            + @"(?<ReplyChannel>\d*)/" // get the reply channel
            + @"(?<TurnAroundTime>[0-9]*.?[0-9]+)\s*" //get the turn around time
            + @"(?<BatteryType>N|A|L2|L)?(?<SimultaneousReceiver>S?)" //Get the state of the 8 channel receiver,
            + @"(?<JitterSupression>J?)" //supression
            + @"(?<LowTransmitPower>P?)" //power
            + @"(?<BatteryOverride>O?)" //battery override
            + @"(?<BatteryLow>B?)" //battery low / tilt flag
            + @"(?<Enabled>E?|D?)V(?<FirwareVersion>[0-9]*.?[0-9]+)\s*" //enabled and version follow
            + @"E:(?<PartA_Error>\s*\d*)", //display some part A Errors
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        #endregion


        #region To allow for reset which calls to TC to if fitted.
        /// <summary>
        /// to allow reset which calls TC command which is not supported here.
        /// </summary>
        /// <param name="compatt"></param>
        public RD_Command(Beacon_Base compatt)
            : base(compatt)
        {
            ConfigureTelemetry();
        }
        #endregion

        public RD_Command(ITransceiver iTelemetryDevice, Beacon_Base iBeacon) : base(iTelemetryDevice, iBeacon)
        {
            ConfigureTelemetry();
        }

        public RD_Command(ITransceiver iTelemetryDevice, Beacon_Base iBeacon, CompattWakeupMethod eWakeupMethod) : base(iTelemetryDevice, iBeacon, eWakeupMethod)
        {
            ConfigureTelemetry();
        }

        /// <summary>
        /// Publishes CommandGetAddress with empty text, and only when a beacon with desired
        /// settings exists.
        /// </summary>
        protected override void PublishCommandInformation()
        {
            IBeacon beacon = GetBeacon();
            if (beacon != null && beacon.GetDesiredSettings() != null)
            {
                base.PublishCommandEvent(DeviceEvents.CommandGetAddress, "");
            }
        }

        internal override string CreateCommand()
        {
            string sCommandToSend = string.Empty;
            // Example: address 12 gives "RD12".
            return string.Format("RD{0}", GetBeacon().Address.Value);
        }

        /// <summary>
        /// Settings are cleared only when the desired transmit speed is SP_ON or the transceiver is
        /// not a GDT one. With a GDT transceiver and any other desired transmit speed, both
        /// settings objects are left as they are. When the clearing applies, receive telemetry
        /// becomes NONE in both desired and current settings, and the current transmit speed
        /// becomes SP_OFF. The desired transmit speed is kept.
        /// </summary>
        private void ConfigureTelemetry()
        {
            IBeacon beacon = GetBeacon();

            if (beacon != null)
            {//If we are not an 8 channel device with 3010 address, then allow the transmit mode to stay, (this allows security commands.
                if ((beacon.GetDesiredSettings().TransmitTelemetrySpeed == Transmit_Telemetry.SP_ON) ||
                    !Compatt_Command.IsGDTTransceiver(this.GetTransceiver()))
                {
                    beacon.GetDesiredSettings().ReceiveTelemetrySpeed = Receive_Telemetry.None;
                    beacon.GetCurrentSettings().ReceiveTelemetrySpeed = Receive_Telemetry.None;
                    beacon.GetCurrentSettings().TransmitTelemetrySpeed = Transmit_Telemetry.SP_OFF;

                }
            }

        }

        /// <summary>
        /// Returns true only when the reply matches and a beacon exists. A reply that does not
        /// match leaves the settings untouched and returns false.
        /// </summary>
        internal override bool DecodeReply(string sReply)
        {
            bool bSuccess = false;
            if (RDReplyParser.IsMatch(sReply))
            {
                Match ResponseMatch = RDReplyParser.Match(sReply);

                Beacon_Base beacon = GetBeacon();

                if (beacon != null)
                {
                    // Expects the current settings to be DPTProperties. The as cast gives null
                    // otherwise, and the next assignment would then throw.
                    DPTProperties properties = beacon.CurrentSettings as DPTProperties;

                    // Parsed with the invariant culture, so a dot is the decimal separator
                    // whatever the machine locale; 62.5 stays 62.5.
                    properties.TurnAroundTime = double.Parse(ResponseMatch.Groups["TurnAroundTime"].ToString(), CultureInfo.InvariantCulture);
                    properties.BatteryType = Compatt_Command.GetBatteryType(ResponseMatch.Groups["BatteryType"].ToString());
                    properties.BatteryLow = Compatt_Command.IsOptionFittedOrEnabled(ResponseMatch.Groups["BatteryLow"].ToString());
                    properties.EightChannelReceiver = Compatt_Command.IsOptionFittedOrEnabled(ResponseMatch.Groups["SimultaneousReceiver"].ToString());
                    properties.JitterSupression = Compatt_Command.IsOptionFittedOrEnabled(ResponseMatch.Groups["JitterSupression"].ToString());
                    properties.TiltFlag = Compatt_Command.IsOptionFittedOrEnabled(ResponseMatch.Groups["BatteryLow"].ToString());
                    properties.LowPowerTransmit = Compatt_Command.IsOptionFittedOrEnabled(ResponseMatch.Groups["LowTransmitPower"].ToString());
                    properties.BatteryTiltFlagOverride = Compatt_Command.IsOptionFittedOrEnabled(ResponseMatch.Groups["BatteryOverride"].ToString());
                    properties.CIFReceiverEnabled = Receiver_Mode.Tone;
                    // The interrogate channel is always channel 2 of band 2. The reply channel is
                    // then derived from it and the beacon address, so these two lines must stay in
                    // this order.
                    properties.InterrogateChannel = FrequencyChart.GetChannelFromEnum(Ixmebex.Acoustics.Interfaces.ChannelEnumerate.CH2, Ixmebex.Acoustics.Interfaces.Frequency_Band.Band2);
                    properties.ReplyChannel = FrequencyChart.GetReplyChannelFromInterrogate(properties.InterrogateChannel, beacon.Address.Value);
                    properties.FirmwareVersion = ResponseMatch.Groups["FirwareVersion"].ToString();

                    bSuccess = true;
                }
                // Blocks the calling thread for two seconds after any matching reply, including
                // when no beacon was found.
                System.Threading.Thread.Sleep(2000);
            }

            return bSuccess;
        }


        public override string ToString()
        {
            return string.Format("resetting to defaults");
        }
    }
}
