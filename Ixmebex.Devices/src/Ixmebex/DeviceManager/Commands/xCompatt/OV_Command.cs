/*
 * Sends an OV command to a beacon to set its battery override and records the result on the
 * beacon. Any reply that does not contain NO REPLY counts as success and sets
 * BatteryTiltFlagOverride on the beacon's current settings. This code only ever sets the flag to
 * true and never clears it.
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
    /// Diver Platoon Transceiver (DPT) OV command for setting battery override.
    /// </summary>
    internal class OV_Command : Compatt_Command
    {
        #region Constructor

        /// <summary>
        /// Integrated device constructor for OV command
        /// </summary>
        /// <param name="compatt">The beacon the gyro is integrated with</param>
        public OV_Command(Beacon_Base compatt) : base(compatt)
        {
        }

        /// <summary>
        /// A standard overloaded constructor for the OV_Command Class
        /// </summary>
        /// <param name="iTelemetryDevice">The transceiver to use to send this command</param>
        /// <param name="iBeacon">The beacon to send this command to</param>
        public OV_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTelemetryDevice, Beacon_Base iBeacon)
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
                PublishCommandEvent(DeviceEvents.INF_OV_Set, "");
            }
        }
        #endregion Protected Methods

        #region Public Methods
        /// <summary>
        /// Method that creates the command sent to the beacon
        /// </summary>
        /// <returns>The constructed command string</returns>
        internal override string CreateCommand()
        {
            string sCommand = string.Empty;

            // Gives, e.g., OV4 for address 4, matching the sample reply below.
            return string.Format("OV{0}", GetBeacon().Address.Value);
        }

        /// <summary>
        /// Decodes the reply from the Beacon
        /// </summary>
        /// <param name="sReply">The reply as a string</param>
        /// <returns>True if the string was successfully decoded</returns>
        internal override bool DecodeReply(string sReply)
        {
            // eg. <OV4\r\n\r>
            bool bSuccessful = true;

            // A NO REPLY reply leaves the flag untouched. Anything else, including empty text,
            // sets it.
            if (sReply.Contains("NO REPLY")) 
                bSuccessful = false;
            else
            {
                //update the beacon's properties
                Beacon_Base beacon = GetBeacon();
                // The beacon check guards only the settings update, because success has already
                // been decided above.
                if (beacon != null) beacon.CurrentSettings.BatteryTiltFlagOverride = true;    
            }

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
            return String.Format(@"setting battery override");
        }
        #endregion object Overrides
    }
}
