/*
 * Sends the addressed EW enable command and, on "ENABLED", marks the beacon enabled in both
 * current and desired settings. The third constructor passes a wakeup method to the base class.
 * DecodeReply returns false on "NO REPLY" and on any other reply without "ENABLED", and in those
 * cases it changes no setting. No status event is raised.
 */
using System;

using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Communication;

namespace Ixmebex
{
    /// <summary>
    /// COMMAND TO ENABLE WIDEBAND MODE
    /// Use:
    /// EW (address)
    /// Response:
    /// ENABLED
    /// </summary>
    internal class EW_Command : Compatt_Command
    {
        #region Constructors

        /// <summary>
        /// New command contructor
        /// </summary>
        public EW_Command(DPT compatt)
            : base(compatt)
        {
        }

        /// <summary>
        /// New command constructor for send retry capablilty
        /// </summary>
        public EW_Command(ITransceiver iTelemetryDevice, DPT iBeacon)
            : base(iTelemetryDevice, iBeacon)
        {
        }

        /// <summary>
        /// New command constructor for wakeup method
        /// </summary>
        public EW_Command(ITransceiver iTelemetryDevice, DPT iBeacon, CompattWakeupMethod eWakeupMethod)
            : base(iTelemetryDevice, iBeacon, eWakeupMethod)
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
            String fmtCommand = "EW{0}";

            // Address 1000 gives "EW1000".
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
                // Unlike the telemetry commands, nothing is rolled back here; both settings stay
                // as they were.
                bRet = false;
            }
            else if (sReply.Contains("ENABLED"))
            {
                GetBeacon().CurrentSettings.Enabled = true;
                // Both settings are set to true, so desired and current agree after a confirmed
                // enable.
                GetBeacon().DesiredSettings.Enabled = true;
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
