/*
 * Sends an NM command to a DPT to enable its normal mode and treats any reply without NO REPLY as
 * success. Both constructors accept only a DPT. CreateCommand supplies the text with the beacon's
 * address, and DecodeReply judges the reply without changing any beacon state.
 */
using System;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Communication;
using Ixmebex.Observations;

namespace Ixmebex.DeviceManager.Commands.xCompatt
{
    /// <summary>
    /// Diver Platoon Transceiver (DPT) NM command for enabling a DPT's normal mode
    /// </summary>
    internal class NM_Command : Compatt_Command
    {
        #region Constructor
        /// <summary>
        /// Integrated device constructor for NM command - this type of command does not
        /// need any timestamps or any other special parameters as it is normally invoked from the
        /// standard observations messages from the associated gyro / beacon.
        /// </summary>
        /// <param name="compatt">The beacon the gyro is integrated with</param>
        public NM_Command(DPT compatt) : base(compatt)
        {
        }

        /// <summary>
        /// A standard overloaded constructor for the NM_Command Class
        /// </summary>
        /// <param name="iTelemetryDevice">The transceiver to use to send this command</param>
        /// <param name="iBeacon">The DPT beacon to send this command to</param>
        public NM_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTelemetryDevice, DPT iBeacon)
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

            // The info event is published only when both the beacon and its desired settings
            // exist.
            if ((beacon != null) && (beacon.GetDesiredSettings() != null))
            {
                //send information out event to user.
                PublishCommandEvent(DeviceEvents.INF_NM_Nenable, "");
            }
        }
        #endregion Protected Methods

        #region Public Methods
        /// <summary>
        /// Method that creates the command sent to the DPT
        /// </summary>
        /// <returns>The constructed command string</returns>
        internal override string CreateCommand()
        {
            string sCommand = string.Empty;

            // Gives, e.g., NM1 for address 1, matching the sample reply below.
            return string.Format("NM{0}", GetBeacon().Address.Value);
        }

        /// <summary>
        /// Decodes the reply from the Beacon
        /// </summary>
        /// <param name="sReply">The reply as a string</param>
        /// <returns>True if the string was successfully decoded</returns>
        internal override bool DecodeReply(string sReply)
        {
            // eg. <NM1\r\n1\r>
            bool bSuccessful = true;

            // Only the NO REPLY marker fails. Any other text, even an empty reply, counts as
            // success.
            if (sReply.Contains("NO REPLY")) bSuccessful = false;

            return bSuccessful;
        }
        #endregion Public Methods

        #region object Overrides
        /// <summary>
        /// Base class override for outputting a string description of the object
        /// </summary>
        /// <returns>A descriptive string</returns>
        public override string ToString()
        {
            return String.Format(@"enabling normal mode");
        }
        #endregion object Overrides
    }
}
