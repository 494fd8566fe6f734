/*
 * Sends a PS command to a beacon and stores the power settings from its reply on the beacon's
 * current settings. DecodeReply matches a fixed layout and maps each numeric power code through
 * GetPowerLevel, or GetGainLevel for the gain. It stores the first telemetry pulse code as
 * BeaconRangingPower by a direct cast. The current settings must be DPTProperties, and success
 * means the reply matched and its values were stored.
 */
using System;
using System.Text.RegularExpressions;
using Ixmebex.Helpers;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Observations;
using Ixmebex.DeviceManager.TransceiverInterface;

namespace Ixmebex.DeviceManager.BeaconInterface
{
    /// <summary>
    /// Parser for the PS? command, which returns the current power status (WTS Release Manager only)
    /// </summary>
    internal class PS_Command : Compatt_Command
    {
        #region Constructor
        /// <summary>
        /// Command Constructor
        /// </summary>
        public PS_Command(Beacon_Base compatt) : base(compatt)
        {
        }

        /// <summary>
        /// A standard overloaded constructor.
        /// </summary>
        /// <param name="iTelemetryDevice">The transceiver to use to send this command</param>
        /// <param name="iBeacon">The beacon to send this command to</param>
        public PS_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTelemetryDevice, Beacon_Base iBeacon)
            : base(iTelemetryDevice, iBeacon)
        {
        }
        #endregion Constructor

        #region Protected Methods
        /// <summary>
        /// Publishes the command information
        /// </summary>
        protected override void PublishCommandInformation()
        {
            IBeacon beacon = GetBeacon();

            if ((beacon != null) && (beacon.GetDesiredSettings() != null))
            {
                //send information out event to user.
                PublishCommandEvent(DeviceEvents.INF_PS_Req, "");
            }
        }
        #endregion Protected Methods

        #region Public Methods
        /// <summary>
        /// Override method for creating a command string
        /// </summary>
        /// <returns>Command string</returns>
        internal override string CreateCommand()
        {
            string sCommand = string.Empty;
            // Gives, e.g., PS2 for address 2.
            return string.Format("PS{0}", GetBeacon().Address.Value);
        }

        /// <summary>
        /// Decodes the reply from the PGT
        /// </summary>
        /// <param name="sReply">The reply as a string</param>
        /// <returns>True if the string was successfully decoded</returns>
        internal override bool DecodeReply(string sReply)
        {
            // A new regex is built on every call. The reply must carry, in order, PS, the address,
            // C:, the acknowledgement address and PWR:, then the L, S, T, J, U and G values, then
            // E:.
            bool bSuccessful = false;

            //declare the parser for this command
            //A regular expression for parsing a PS command reply for a 634B
            Regex PS_634 = new Regex(
                @"(?<Command>PS)" + "\r\n" +
                @"(?<Address>\d*)" + @"\s*" +
                @"C:" + @"\s*" + "\r\n" +
                @"(?<AckAddress>\d*)" + @"\s*" +
                @"PWR:" + "\r\n" +
                @"L(?<LBLReplyPower>\d+)" + @"\s*" + "\r\n" +
                @"S(?<FirstTelemetryPulsePower>\d+)" + @"\s*" + "\r\n" +
                @"T(?<TelemetryPower>\d+)" + @"\s*" + "\r\n" +
                @"J(?<JitterSupressionPower>\d+)" + @"\s*" + "\r\n" +
                @"U(?<USBLPower>\d+)" + @"\s*" + "\r\n" +
                @"G(?<GainLevel>\d+)" + @"\s*" + "\r\n" +
                @"E:" + @"\s" + @"*(?<ErrorValue>\d*)" + @".*",
                RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

            if (PS_634.IsMatch(sReply))
            {
                Match m = PS_634.Match(sReply);

                //store power settings from PS reply
                Beacon_Base beacon = GetBeacon();
                if (beacon != null)
                {
                    // The current settings must be DPTProperties for the assignments below.
                    DPTProperties dptProps = beacon.CurrentSettings as DPTProperties;

                    // The T value, not S, feeds TotalPower. L, J and U go to their own fields, and
                    // G goes to the receive gain.
                    dptProps.LBLPower = GetPowerLevel(m.Groups["LBLReplyPower"].ToString());
                    dptProps.TotalPower = GetPowerLevel(m.Groups["TelemetryPower"].ToString());
                    dptProps.JitterSupressionPower = GetPowerLevel(m.Groups["JitterSupressionPower"].ToString());
                    dptProps.USBLPower = GetPowerLevel(m.Groups["USBLPower"].ToString());
                    dptProps.BeaconReceiveGain = GetGainLevel(m.Groups["GainLevel"].ToString());
        
                    // The S code is cast straight to Transmit_Power without mapping, so S3 stores
                    // (Transmit_Power)3.
                    int iValue = System.Convert.ToInt32(m.Groups["FirstTelemetryPulsePower"].ToString()); 
                    dptProps.BeaconRangingPower = (Transmit_Power)iValue; 

                    bSuccessful = true;
                }
            }

            return bSuccessful;
        }

        /// <summary>
        /// Extract power level from command reply
        /// </summary>
        /// <param name="sPowerLevelString">power level string</param>
        /// <returns>Power Level</returns>
        private Power_Levels GetPowerLevel(string sPowerLevelString)
        {
            // Codes 1 to 4 map to Low, Medium, Medium_Plus and Full, and any other code gives
            // None. So L4 gives Full_Power and L0 gives None.
            int iPowerLevel = int.Parse(sPowerLevelString);

            Power_Levels enPowerLevel = Power_Levels.Unknown;

            switch (iPowerLevel)
            {
                case 4:
                    enPowerLevel = Power_Levels.Max;
                    break;

                case 3:
                    enPowerLevel = Power_Levels.High;
                    break;

                case 2:
                    enPowerLevel = Power_Levels.Medium;
                    break;

                case 1:
                    enPowerLevel = Power_Levels.Low;
                    break;
            }

            return enPowerLevel;
        }

        /// <summary>
        /// Extract gain level from command reply
        /// </summary>
        /// <param name="sPowerLevelString">gain level string</param>
        /// <returns>Power Level</returns>
        private Gain_Levels GetGainLevel(string sPowerLevelString)
        {
            // Uses the same 1 to 4 mapping as GetPowerLevel, but into Gain_Levels, so G2 gives
            // Medium and G0 gives Unknown.
            int iPowerLevel = int.Parse(sPowerLevelString);

            Gain_Levels enPowerLevel = Gain_Levels.Unknown;

            switch (iPowerLevel)
            {
                case 4:
                    enPowerLevel = Gain_Levels.Max;
                    break;

                case 3:
                    enPowerLevel = Gain_Levels.High;
                    break;

                case 2:
                    enPowerLevel = Gain_Levels.Medium;
                    break;

                case 1:
                    enPowerLevel = Gain_Levels.Low;
                    break;
            }

            return enPowerLevel;
        }
        #endregion Public Methods

        #region object Overrides
        /// <summary>
        /// Base class override for outputting a string description of the object
        /// </summary>
        /// <returns>A descriptive string</returns>
        public override string ToString()
        {
            return String.Format(@"getting power status");
        }
        #endregion object Overrides
    }
}
