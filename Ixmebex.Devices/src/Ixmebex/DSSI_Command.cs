/*
 * Sends the addressed responder-disable command and makes the beacon's responder trigger settings
 * agree with the outcome. A non-empty reply that contains "DSSI" and not "NO REPLY" copies the
 * desired trigger into the current settings and returns true. Any other reply copies the current
 * trigger back into the desired settings, so the two settings match either way. The status event
 * is raised only when desired settings exist.
 */
using System;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Communication;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;

namespace Ixmebex
{
    /// <summary>
    /// COMMAND TO DISABLE RESPONDER MODE
    /// Use:
    /// DSSI1000 (addressed to 1000)
    /// Response:
    /// DSSI 1000 8225 447 1246 100 A1C500 F
    /// </summary>
    internal class DSSI_Command : Compatt_Command
    {

        /// <summary>
        /// New command contructor
        /// </summary>
        public DSSI_Command(Beacon_Base compatt)
            : base(compatt)
        {
        }

        /// <summary>
        /// New command constructor for send retry capablilty
        /// </summary>
        public DSSI_Command(ITransceiver iTelemetryDevice, Beacon_Base iBeacon)
            : base(iTelemetryDevice, iBeacon)
        {
        }

        /// <summary>
        /// Creates the string that represents the byte sequence for the device command
        /// </summary>
        internal override string CreateCommand()
        {
            String strCmd = String.Empty;
            String strFormat = "DSSI{0}";

            // Address 1000 gives "DSSI1000".
            strCmd = string.Format(strFormat, this.GetBeacon().Address.Value); 
            return strCmd;		// Note; string returned without <CR> part of the Command Character string
        }

        /// <summary>
        /// Additional status event infomation
        /// </summary>
        protected override void PublishCommandInformation()
        {
            IBeacon beacon = this.GetBeacon();
            if (beacon != null)
            {
                if (beacon.GetDesiredSettings() != null)
                {
                    this.PublishCommandEvent(DeviceEvents.eResponderDisable, ""); 
                }
            }
        }

        /// <summary>
        /// Decode commands response and act-upon it
        /// </summary>
        /// <param name="sReply">
        ///     command response message just received
        /// </param>
        internal override bool DecodeReply(string sReply)
        {
            // Also stays false when GetBeacon returns null, and then neither settings object is
            // touched.
            bool bRet = false;

            Beacon_Base beacon = this.GetBeacon();
            if (beacon != null)
            {
                // Only the presence of the text is checked; the numeric fields shown in the sample
                // reply are not parsed.
                if (!string.IsNullOrEmpty(sReply)
                    && sReply.Contains("DSSI")
                    && !sReply.Contains("NO REPLY"))
                {
                    //Update the current settings.
                    beacon.CurrentSettings.ResponderTrigger = beacon.DesiredSettings.ResponderTrigger;
                    bRet = true;
                }
                else
                {
                    //Rescind the desired settings.
                    beacon.DesiredSettings.ResponderTrigger = beacon.CurrentSettings.ResponderTrigger;
                }
            }
            return bRet;
        }


        public override string ToString()
        {
            // Returns the fixed progress text for this command.
            return String.Format("disabling responder mode");
        }
    }
}
