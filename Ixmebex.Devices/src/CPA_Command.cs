/*
 * Sets a beacon's transmit power and records the level the beacon reports back. CreateCommand
 * sends the chosen level with the address, using the CPS tag for ultra low and CPA otherwise.
 * After the base class sends it, DecodeReply stores the power digit echoed in the reply as the
 * beacon's current ranging power.
 */
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using System.Text.RegularExpressions;

internal class CPA_Command : Compatt_Command
    {
        private Transmit_Power m_ePowerLevel;

        /// <summary>
        /// With IgnorePatternWhitespace the line breaks in this pattern are ignored, so it matches
        /// one run of text. That run is the tag, one power digit, an optional comma and address,
        /// then, after any text, the PWR: block with L, S, T, J, U and G values and an E: error
        /// count. IgnoreCase also accepts lower-case tags.
        /// </summary>
        private static Regex CPAReplyParser = new Regex(@"(?<Command>CPA|CPS)
(?<PowerLevel>\d{1}),?
(?<Address>\d*)\s*.*
PWR:
L(?<LBLReplyPower>\d+)\s*
S(?<FirstTelemetryPulsePower>\d+)\s*
T(?<TelemetryPower>\d+)\s*
J(?<JitterSupressionPower>\d+)\s*
U(?<USBLPower>\d+)\s*
G(?<GainLevel>\d+)\s*
E:\s*(?<ErrorValue>\d*)
.*", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        public CPA_Command(DPT compatt)
            : base(compatt)
        {

        }

        public CPA_Command(ITransceiver iTelemetryDevice, DPT iBeacon, Transmit_Power ePowerLevel)
            : base(iTelemetryDevice, iBeacon)
        {
            m_ePowerLevel = ePowerLevel;
        }

        protected override void PublishCommandInformation()
        {
            IBeacon iBeacon = GetBeacon();
            if (iBeacon != null)
            {
                if (iBeacon.GetDesiredSettings() != null)
                {
                    PublishCommandEvent(DeviceEvents.SetPowerLevel, EnumSupport.GetDescriptionAttributeFromEnumValue(iBeacon.GetDesiredSettings().BeaconRangingPower));
                }
            }
        }

        internal override string CreateCommand()
        {
            string sCommand = string.Empty;

            // Special case for ultra low command
            if (m_ePowerLevel == Transmit_Power.UltraLow)
            {
                // The level goes out as the enum's integer value, followed by a comma and the
                // decimal address.
                sCommand = string.Format("CPS{0},{1}", (int)m_ePowerLevel, GetBeacon().Address.Value);
            }
            else
            {
                sCommand = string.Format("CPA{0},{1}", (int)m_ePowerLevel, GetBeacon().Address.Value);
            }
            
            return sCommand;
        }

        internal override bool DecodeReply(string sReply)
        {
            bool bReplyParseResult = false;

            if (CPAReplyParser.IsMatch(sReply))
            {
                // The stored level is the one the beacon echoes, not the one requested, so a
                // different reported level is recorded as reported. Only one digit is read.
                int nPowerLevel = int.Parse((CPAReplyParser.Match(sReply).Groups["PowerLevel"]).ToString());
                GetBeacon().CurrentSettings.BeaconRangingPower = (Transmit_Power)nPowerLevel;
                bReplyParseResult = true;
            }
            return bReplyParseResult;
        }

        public override string ToString()
        {
            string sPowerDescription = string.Empty;
            switch( m_ePowerLevel )
            {
                case Transmit_Power.UltraLow:   { sPowerDescription = "ultra low";  break; }
                case Transmit_Power.Low:        { sPowerDescription = "low";        break; }
                case Transmit_Power.Med:     { sPowerDescription = "medium";     break; }
                case Transmit_Power.High:       { sPowerDescription = "high";       break; }
                case Transmit_Power.Max:    { sPowerDescription = "maximum";    break; }
                default:
                    break;
            }
            // An unlisted level gives an empty power description.
            string sDescription = string.Format(string.Format("setting power to {0}", sPowerDescription));
            return sDescription;
        }
    }
