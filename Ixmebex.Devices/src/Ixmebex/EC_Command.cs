/*
 * Sends the addressed common interrogate enable command; no reply is expected, so DecodeReply
 * always reports success and changes no settings. The status event depends on the desired
 * interrogate channel type. A WidebandIndividualInterrogateChannel reports common interrogate. Any
 * other type reports a channel change with the text "CIS" and the channel ID.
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
    /// COMMAND TO ENABLE COMMON INTERROGATE MODE
    /// Use:
    /// EC (command address)
    /// Response:
    /// none
    /// </summary>
    internal class EC_Command : Compatt_Command
    {
        /// <summary>
        /// New command contructor
        /// </summary>
        public EC_Command(DPT compatt)
            : base(compatt)
        {      
        }

        /// <summary>
        /// New command constructor for send retry capablilty
        /// </summary>
        public EC_Command(ITransceiver iTelemetryDevice, DPT iBeacon)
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
                    // This is an exact Type equality check, so a derived channel type takes the
                    // else branch.
                    if (desiredSettings.InterrogateChannel.ChannelType == typeof(WidebandIndividualInterrogateChannel))
                    {
                        this.PublishCommandEvent(DeviceEvents.eCommonInterrogate, ""); 
                    }
                    else
                    {
                        // A channel ID of 5, for example, gives the event text "CIS 5".
                        this.PublishCommandEvent(DeviceEvents.eSettingInterrogateChannel, String.Format("CIS {0}", desiredSettings.InterrogateChannel.ChannelID)); 
                    }
                }
            }
        }

        /// <summary>
        /// Creates the string that represents the byte sequence for the device command
        /// </summary>
        internal override string CreateCommand()
        {
            String strCmd = String.Empty;
            String fmtCommand = "EC{0}";

            // Address 1000 gives "EC1000".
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
            // True for any reply, including one containing "NO REPLY"; neither settings object is
            // touched.
            return true;
        }

        public override string ToString()
        {
            return string.Format("enabling common interrogate mode");
        }
    }
}
