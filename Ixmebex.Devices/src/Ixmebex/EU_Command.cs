/*
 * Sends the addressed HPR mode enable command. No reply is expected, so DecodeReply accepts any
 * reply and changes no settings. The status event is raised only when the beacon has desired
 * settings.
 */
using System;

using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Communication;
using Ixmebex.Acoustics;

namespace Ixmebex
{
    /// <summary>
    /// COMMAND TO ENABLE HPR MODE
    /// Use:
    /// EU (command address)
    /// Response:
    /// none
    /// </summary>
    internal class EU_Command : Compatt_Command
    {
        /// <summary>
        /// New command contructor
        /// </summary>
        public EU_Command(DPT compatt)
            : base(compatt)
        {
        }

        /// <summary>
        /// New command constructor for send retry capablilty
        /// </summary>
        public EU_Command(ITransceiver iTelemetryDevice, DPT iBeacon)
            : base(iTelemetryDevice, iBeacon)
        {
        }

        /// <summary>
        /// Additional status event infomation
        /// </summary>
        protected override void PublishCommandInformation()
        {
            IBeacon beacon = this.GetBeacon();

            if (beacon != null)
            {
                var desiredSettings = beacon.GetDesiredSettings();
                if (desiredSettings != null)
                {
                    // The event carries no extra text.
                    this.PublishCommandEvent(DeviceEvents.eHPR, "");
                }
            }
        }

        /// <summary>
        /// Creates the string that represents the byte sequence for the device command
        /// </summary>
        internal override string CreateCommand()
        {
            String strCmd = String.Empty;
            String fmtCommand = "EU{0}";

            // Address 1000 gives "EU1000".
            strCmd = string.Format(fmtCommand, GetBeacon().Address.Value); 

            return strCmd;		// Note; string returned without <CR> part of the Command Character string
        }

        /// <summary>
        /// Decode commands response and act-upon it
        /// </summary>
        /// <param name="sReply">
        ///     command response message just received
        /// </param>
        internal override bool DecodeReply(string sReply)
        {
            // True for any reply, including one containing "NO REPLY".
            return true;
        }

        public override string ToString()
        {
            return string.Format("enabling HPR mode");
        }
    }
}
