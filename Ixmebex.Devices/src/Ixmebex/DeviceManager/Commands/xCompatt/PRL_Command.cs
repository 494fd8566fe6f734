/*
 * Sends a PRL command to a PGT and checks the reply for a release acknowledgement. Both
 * constructors accept only a PGT, and the command text uses its CommandAddress rather than
 * Address. The transceiver constructor also sets a 4000 blocking time. DecodeReply only tests the
 * reply against RLReplyParser and changes no state.
 */
using System;
using System.Text.RegularExpressions;
using Ixmebex.Helpers;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Observations;
using Ixmebex.DeviceManager.TransceiverInterface;

namespace Ixmebex.DeviceManager.Commands.xCompatt
{
    /// <summary>
    /// Parser for the PRL? command, which returns the release value (WTS Release Manager only)
    /// </summary>
    internal class PRL_Command : Compatt_Command
    {
        #region PRL Command Data
        /// <summary>
        /// A Regular expression for parsing a CRL reply
        /// </summary>
        private static Regex RLReplyParser =
            new Regex(@"(?<Command>RL)" +
                      @"(?<Address>\d*)" +
                      @".*(NO=(?<Release>\d*)|(?<Release>ACCEPTED))" +
                      @".*E:.*(?<Error>\d)",
                      RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        #endregion PRL Command Data

        #region Constructor
        /// <summary>
        /// Command Constructor
        /// </summary>
        public PRL_Command(PGT compatt) : base(compatt)
        {
        }

        /// <summary>
        /// A standard overloaded constructor.
        /// </summary>
        /// <param name="iTelemetryDevice">The transceiver to use to send this command</param>
        /// <param name="iBeacon">The beacon to send this command to</param>
        public PRL_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTelemetryDevice, PGT iBeacon)
            : base(iTelemetryDevice, iBeacon)
        {
            // Stores 4000 in m_nBlockingTime. The beacon-only constructor does not set it.
            m_nBlockingTime = 4000;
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
                // Published only when both the beacon and its desired settings exist.
                PublishCommandEvent(DeviceEvents.INF_PRL_RRelease, "");
            }
        }
        #endregion Public Methods

        #region Public Methods
        /// <summary>
        /// Override method for creating a command string
        /// </summary>
        /// <returns>Command string</returns>
        internal override string CreateCommand()
        {
            string sCommand = string.Empty;
            // Gives, e.g., PRL7 for CommandAddress 7.
            return string.Format("PRL{0}", GetBeacon().CommandAddress.Value);
        }

        /// <summary>
        /// Decodes the reply from the PGT
        /// </summary>
        /// <param name="sReply">The reply as a string</param>
        /// <returns>True if the string was successfully decoded</returns>
        internal override bool DecodeReply(string sReply)
        {
            bool bSuccessful = false;

            // A reply matches, ignoring case, when it holds RL and optional address digits. It
            // must then have either NO= with digits or ACCEPTED, and finally E: with a digit
            // somewhere after it.
            if (RLReplyParser.IsMatch(sReply))
            {
                bSuccessful = true;
            }

            return bSuccessful;
        }
        #region object Overrides
        /// <summary>
        /// Base class override for outputting a string description of the object
        /// </summary>
        /// <returns>A descriptive string</returns>
        public override string ToString()
        {
            return String.Format(@"enabling release");
        }
        #endregion Public Methods
        #endregion object Overrides
    }
}
