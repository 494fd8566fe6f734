/*
 * Sends the addressed slow telemetry enable command and, on "ENABLED", marks the beacon enabled
 * with the TX_TO_MT_PC_MODE telemetry speed. On "NO REPLY" the desired speed is rolled back to the
 * current one. Any other reply changes nothing and returns false. No status event is raised.
 */
using System;

using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Communication;

namespace Ixmebex.DeviceManager.BeaconInterface
{
    /// <summary>
    /// COMMAND TO ENABLE SLOW TELEMETRY
    /// Use:
    /// ES (address)
    /// Response:
    /// ENABLED
    /// </summary>
    internal class ES_Command : Compatt_Command
    {
        #region Constructors

        /// <summary>
        /// New command contructor
        /// </summary>
        public ES_Command(DPT compatt)
            : base(compatt)
        {
        }

        /// <summary>
        /// New command constructor for send retry capablilty
        /// </summary>
        public ES_Command(ITransceiver iTelemetryDevice, DPT iBeacon)
            : base(iTelemetryDevice, iBeacon)
        {
        }

        #endregion Constructors
        #region Sequence Init/Set Command

        /// <summary>
        /// Additional status event infomation
        /// </summary>
        protected override void PublishCommandInformation()
        {
            IBeacon beacon = this.GetBeacon();
            if (beacon != null)
            {
                // The desired settings are fetched but no event is published.
                beacon.GetDesiredSettings();
            }
        }

        /// <summary>
        /// Creates the string that represents the byte sequence for the device command
        /// </summary>
        internal override string CreateCommand()
        {
            String strCmd = String.Empty;
            String fmtCommand = "ES{0}";

            // Address 1000 gives "ES1000".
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
                // Rolls the desired speed back so that it matches what the beacon is known to use.
                GetBeacon().DesiredSettings.ReceiveTelemetrySpeed = GetBeacon().CurrentSettings.ReceiveTelemetrySpeed;
            }
            else if (sReply.Contains("ENABLED"))
            {
                GetBeacon().CurrentSettings.Enabled = true;
                // Only the current settings change; the desired speed is left as it was.
                GetBeacon().CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.HE;
                bRet = true;
            }
            
            return bRet;
        }

        public override string ToString()
        {
            return string.Format("enabling slow telemetry");
        }

        #endregion
    }
}
