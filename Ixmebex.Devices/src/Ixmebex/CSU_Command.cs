/*
 * Sends the addressed ambient noise query and, when a reply comes back, updates the beacon's
 * locked status and publishes a noise-measured event. A reply is accepted only if it is non-empty,
 * contains "CSU", lacks "NO REPLY", and the beacon's current settings are DPTProperties. The
 * locked flag is parsed with the regex owned by CSL_Command. The noise level numbers in the reply
 * are not extracted.
 */
using System;
using System.Text.RegularExpressions;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Communication;
using Ixmebex.Observations;


namespace Ixmebex
{
    /// <summary>
    /// COMMAND TO GET AMBIENT NOISE LEVEL
    /// Use:
    /// CSU1000 (addressed to 1000)
    /// Response:
    /// CSU
    ///      26012                   Unlocked Ambient Noise level in dB re uPa after 32 HNS
    ///      62123                   Locked Ambient Noise level in dB re uPa after 32 HNS
    /// </summary>
    internal class CSU_Command : Compatt_Command
    {
        /// <summary>
        /// New command contructor
        /// </summary>
        public CSU_Command(Beacon_Base compatt)
            : base(compatt)
        {
        }

        /// <summary>
        /// New command constructor for send retry capablilty
        /// </summary>
        public CSU_Command(ITransceiver iTelemetryDevice, Beacon_Base iBeacon)
            : base(iTelemetryDevice, iBeacon)
        {
        }

        /// <summary>
        /// Creates the string that represents the byte sequence for the device command
        /// </summary>
        internal override string CreateCommand()
        {
            String strCmd = String.Empty;
            String strFormat = "CSU{0}";

            // The address is appended directly, so address 1000 gives "CSU1000".
            strCmd = string.Format(strFormat, this.GetBeacon().Address.Value); 
            return strCmd;		// Note; string returned without <CR> part of the Command Character string
        }
        /// <summary>
        /// Decode commands response and act-upon it
        /// </summary>
        internal override bool DecodeReply(string sReply)
        {
            // Stays false unless every reply check passes and the settings cast succeeds.
            bool bRet = false;

            Beacon_Base beacon = GetBeacon();
            if (!string.IsNullOrEmpty(sReply)
                && sReply.Contains("CSU")
                && !sReply.Contains("NO REPLY")
                && beacon != null)
            {
                // The "as" cast yields null for any other settings type; then nothing is changed
                // and false is returned.
                DPTProperties currentSettings = beacon.CurrentSettings as DPTProperties;
                if (currentSettings != null)
                {
                    // Must run before the event, because the event text is taken from
                    // BeaconLockedStatus after this update.
                    CSL_Command.PopulateBeaconProperties(sReply, ref currentSettings);
                    // The event text is "locked" or "unlocked", taken from the possibly updated
                    // flag.
                    beacon.PublishEvent(DeviceEvents.eNoiseLevelMeasured, currentSettings.BeaconLockedStatus ? "locked" : "unlocked");
                    bRet = true;
                }
            }

            return bRet;
        }
    }
}
