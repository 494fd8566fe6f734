/*
 * Builds the RLY command that switches a beacon's covert mode on or off. It applies the covert
 * state reported in the reply to the beacon's LPT properties, then publishes that state as a
 * CovertModeChange event.
 */
using System.Text.RegularExpressions;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;

namespace TypeIVCommandSet
{
    public class RLY_Command : _TypeIV_Command
    {
        /// <summary>
        /// Constructor for RLY command
        /// </summary>
        /// <param name="iTransceiver">The interface to the Transceiver.</param>
        /// <param name="iBeacon">The interface to the Beacon.</param>
        /// <param name="bIsLocal">Whether the command is sent locally or remote.</param>
        /// <param name="bCovertModeStatus">Whether covert mode is enabled.</param>
        public RLY_Command(ITransceiver iTransceiver, IBeacon iBeacon,
                                   bool bIsLocal, bool bCovertModeStatus)
                                    : base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined)
        {
            m_bCovertModeStatus = bCovertModeStatus;
        }

        /// <summary>
        /// Gets the command mnemonic
        /// </summary>
        /// <returns>The command mnemonic</returns>
        protected override string GetCommandMnemonic()
        {
            return "<RLY:";
        }

        /// <summary>
        /// Composes the command to send
        /// </summary>
        /// <returns>Returns the composed command</returns>
        public override string CreateCommand()
        {
            var command = GetCommandMnemonic();

            // Formatting with default arguments runs before the covert field, so |CVT:ON or
            // |CVT:OFF always ends the command.
            FormatLocalAndCheckForWakeup(ref command);


            if (m_bCovertModeStatus)
            {
                command += "|CVT:ON";
            }
            else
            {
                command += "|CVT:OFF";
            }

            return command;
        }

        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            var bValid = false;

            // The reply is accepted only if it mentions RLY, a beacon is attached and its settings
            // are LPTBeaconProperties. Otherwise false is returned and nothing is published.
            if (!string.IsNullOrEmpty(sReply) && sReply.Contains("RLY") && Beacon != null)
            {

                var properties = Beacon.GetCurrentSettings() as LPTBeaconProperties;
                if (properties != null)
                {
                    // The event reports CovertMode after parsing, so a reply without a usable CVT
                    // field republishes the previous state.
                    PopulateBeaconProperties(sReply, ref properties);
                    ((Beacon_Base)Beacon).PublishEvent(Ixmebex.Communication.DeviceEvents.CovertModeChange,
                                        properties.CovertMode ? "ON" : "OFF");
                    bValid = true;
                }
            }

            return bValid;
        }

        public static void PopulateBeaconProperties(string sReply, ref LPTBeaconProperties properties)
        {

            // Only a captured value exactly equal to ON or OFF changes CovertMode. Any other
            // capture, or no CVT: field at all, leaves it unchanged.
            if (s__CovertStatus.IsMatch(sReply))
            {
                var status = s__CovertStatus.Match(sReply).Groups["CovertStatus"].Value;
                if (status == "ON")
                {
                    properties.CovertMode = true;
                }
                else if (status == "OFF")
                {
                    properties.CovertMode = false;
                }
            }
        }

        public override string ToString()
        {
            return string.Format(m_bCovertModeStatus
                                     ? "Enabling covert mode"
                                     : "Disabling covert mode");
        }

        #region Private Members

        /// <summary>
        /// Captures the word characters after CVT:, so CVT:OFF yields OFF and CVT:ON yields ON.
        /// </summary>
        public static Regex s__CovertStatus =
            new Regex(@"CVT:(?<CovertStatus>\w+)", RegexOptions.Multiline | RegexOptions.Compiled |
                                                          RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// The requested state, used for both the command text and ToString.
        /// </summary>
        private bool m_bCovertModeStatus;

        #endregion Private Members
    }
}
