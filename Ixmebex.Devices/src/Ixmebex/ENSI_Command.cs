/*
 * Sends the addressed responder-enable command and makes the beacon's responder trigger settings
 * agree with the outcome. A non-empty reply that contains "ENSI" and not "NO REPLY" copies the
 * desired trigger into the current settings and returns true. Any other reply copies the current
 * trigger back into the desired settings, so the two settings always end up equal. The status
 * event is raised only when desired settings exist.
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
    //--------------------------------------------------------------------------------

    /// <summary>
    /// COMMAND TO ENABLE RESPONDER MODE
    /// Use:
    /// ENSI1000 (addressed to 1000)
    /// Response:
    /// ENSI 1000 5858 33 1735 100 A1C500 F
    /// </summary>
    internal class ENSI_Command : Compatt_Command
    {

        /// <summary>
        /// New command contructor
        /// </summary>
        public ENSI_Command(Beacon_Base compatt)
            : base(compatt)
        {
        }

        /// <summary>
        /// New command constructor for send retry capablilty
        /// </summary>
        public ENSI_Command(ITransceiver iTelemetryDevice, Beacon_Base iBeacon)
            : base(iTelemetryDevice, iBeacon)
        {
        }

        /// <summary>
        /// Creates the string that represents the byte sequence for the device command
        /// </summary>
        internal override string CreateCommand()
        {
            String strCmd = String.Empty;
            String strFormat = "ENSI{0}";

            // Address 1000 gives "ENSI1000".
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
                    this.PublishCommandEvent(DeviceEvents.eResponderEnable, ""); 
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
            // Also stays false when GetBeacon returns null, in which case no setting is changed.
            bool bRet = false;

            Beacon_Base beacon = this.GetBeacon();
            if (beacon != null)
            {
                // Only the presence of the text is checked; the numeric fields in the sample reply
                // are not parsed.
                if (!string.IsNullOrEmpty(sReply)
                    && sReply.Contains("ENSI")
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
            return String.Format("enabling responder mode");
        }
    }
}
