/*
 * Sends the addressed fast telemetry enable command and records the outcome in the beacon's
 * receive telemetry speed. CreateCommand marks the beacon enabled in its current settings before
 * formatting, so that flag is set whatever the reply turns out to be. DecodeReply handles three
 * cases. On "NO REPLY" it rolls the desired speed back to the current speed. On "ENABLED" it sets
 * the current speed to TX_TO_MT and returns true. Any other reply changes nothing and returns
 * false.
 */
using System;

using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Communication;

namespace Ixmebex.DeviceManager.BeaconInterface
{
    /// <summary>
    /// COMMAND TO ENABLE FAST TELEMETRY
    /// Use:
    /// EF (address)
    /// Response:
    /// ENABLED
    /// </summary>
    internal class EF_Command : Compatt_Command
    {
        /// <summary>
        /// New command contructor
        /// </summary>
        public EF_Command(DPT compatt)
            : base(compatt)
        {
        }

        /// <summary>
        /// New command constructor for send retry capablilty
        /// </summary>
        public EF_Command(ITransceiver iTelemetryDevice, DPT iBeacon)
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
                // The desired settings are fetched but no status event is raised.
                beacon.GetDesiredSettings();
            }
        }

        /// <summary>
        /// Creates the string that represents the byte sequence for the device command
        /// </summary>
        internal override string CreateCommand()
        {
            String strCmd = String.Empty;
            String fmtCommand = "EF{0}";

            //Hack for beacon present test.
            GetBeacon().CurrentSettings.Enabled = true;

            // Address 1000 gives "EF1000".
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
            bool bRet = false;
            //Pointless checking if NO REPLY.
            if (sReply.Contains("NO REPLY"))
            {
                // Rolls desired back to current, so the settings do not claim a speed the beacon
                // never confirmed.
                GetBeacon().DesiredSettings.ReceiveTelemetrySpeed = GetBeacon().CurrentSettings.ReceiveTelemetrySpeed;
            }
            else if (sReply.Contains("ENABLED"))
            {
                // Only the current speed is updated; the desired speed is left as it was.
                GetBeacon().CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.NB_HDR;
                bRet = true;
            }

            return bRet;
        }

        public override string ToString()
        {
            return string.Format("enabling fast telemetry");
        }
    }
}
