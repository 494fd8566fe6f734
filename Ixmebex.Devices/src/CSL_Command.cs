/*
 * Asks a beacon for its lock status and publishes the result. DecodeReply accepts a reply that
 * echoes CSL without the no-reply marker, provided the beacon's current settings are
 * DPTProperties. It sets the locked flag from the WDD field and publishes locked or unlocked from
 * that flag.
 */
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using System.Text.RegularExpressions;

internal class CSL_Command : Compatt_Command
    {
        /// <summary>
        /// Captures at most one word character after WDD; only L counts as locked.
        /// </summary>
        public static Regex s__ParseLockedFlag = new Regex(@"WDD(?<LockedFlag>\w?)", 
            RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        public CSL_Command(Beacon_Base compatt )
            : base(compatt)
        {
            
        }

        public CSL_Command(ITransceiver iTelemetryDevice, Beacon_Base iBeacon)
            : base(iTelemetryDevice, iBeacon)
        {
            
        }

        internal override string CreateCommand()
        {
            string sCommand = string.Empty;
            string sAddress = GetBeacon().Address.Value.ToString();

            sCommand = string.Format("CSL{0}", sAddress);
            return sCommand;
        }

        internal override bool DecodeReply(string sReply)
        {
            bool bResult = false;

            Beacon_Base iBeacon = GetBeacon();

            if (!string.IsNullOrEmpty(sReply))
            {
                if (sReply.Contains("CSL") && !sReply.Contains("NO REPLY") && iBeacon != null)
                {
                    DPTProperties properties = iBeacon.CurrentSettings as DPTProperties;
                    if (properties != null)
                    {
                        PopulateBeaconProperties(sReply, ref properties);
                        // Reads the stored flag after the update. A reply without a WDD field
                        // reports whatever value the flag already had.
                        iBeacon.PublishEvent(DeviceEvents.GetLocked, properties.BeaconLockedStatus ? "locked" : "unlocked");
                        bResult = true;
                    }
                }
            }

            return bResult;
        }

        internal static void PopulateBeaconProperties(string sReply, ref DPTProperties properties)
        {
            // Only the first WDD match is examined: an L flag sets the status and any other flag,
            // including an empty one, clears it.
            Match lockedMatch = s__ParseLockedFlag.Match(sReply);
            if ( lockedMatch.Success )
            {
                properties.BeaconLockedStatus = ( lockedMatch.Groups[ "LockedFlag" ].Value == "L" );
            }
        }
    }
