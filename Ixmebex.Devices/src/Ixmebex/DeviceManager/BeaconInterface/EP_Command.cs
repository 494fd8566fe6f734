/*
 * Sends the addressed EP command and, when the reply contains "FIXED", marks the beacon
 * enabled with the TX_TO_MT_WITH_PC telemetry speed. Only a reply containing "FIXED" counts as
 * success. On any other reply the desired speed is
 * rolled back to the current one. No status event is raised.
 */
using System;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Communication;

namespace Ixmebex.DeviceManager.BeaconInterface
{
    /// <summary>
    /// COMMAND TO ENABLE WIDEBAND MODE
    /// Use:
    /// EP (address)
    /// Response:
    /// FIXED
    /// </summary>
    internal class EP_Command : Compatt_Command
    {
        #region Constructors

        /// <summary>
        /// New command contructor
        /// </summary>
        public EP_Command(DPT compatt)
            : base(compatt)
        {
        }

        /// <summary>
        /// New command constructor for send retry capablilty
        /// </summary>
        public EP_Command(ITransceiver iTelemetryDevice, DPT iBeacon)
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
                // The desired settings are fetched but nothing is published.
                beacon.GetDesiredSettings();
            }
        }

        /// <summary>
        /// Creates the string that represents the byte sequence for the device command
        /// </summary>
        internal override string CreateCommand()
        {
            String strCmd = String.Empty;
            String fmtCommand = "EP{0}";

            // Address 1000 gives "EP1000".
            strCmd = string.Format(fmtCommand, this.GetBeacon().Address.Value);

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
            if (!sReply.Contains("FIXED"))
            {
                // Keeps the desired speed equal to the current speed when the beacon did not
                // confirm the change.
                GetBeacon().DesiredSettings.ReceiveTelemetrySpeed = GetBeacon().CurrentSettings.ReceiveTelemetrySpeed;
            }
            else
            {
                // Reached only when the reply contains "FIXED".
                GetBeacon().CurrentSettings.Enabled = true;
                GetBeacon().CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.AUTO;
                bRet = true;
            }

            return bRet;
        }

        public override string ToString()
        {
            return string.Format("enabling wideband mode");
        }

        #endregion
    }
}
