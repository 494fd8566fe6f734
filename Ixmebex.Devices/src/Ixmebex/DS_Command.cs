/*
 * Sends the disable command after a fixed pause. When the reply confirms the disabled state, it
 * marks the beacon disabled in both current and desired settings and broadcasts a property update.
 * The PGT legacy constructor sets m_bPGTCommand and stores the PGT's command address, which
 * CreateCommand then uses instead of GetAddress(). DecodeReply requires a reply that matches
 * DSParser and contains "DISABLED". Its C: address must equal the current address, unless the
 * command is in legacy mode.
 */
using System;
using System.Text.RegularExpressions;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Communication;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using System.Threading;

namespace Ixmebex
{
    //--------------------------------------------------------------------------------

    /// <summary>
    /// COMMAND TO DISABLE BEACON
    /// Use:
    /// DS1000 (addressed to 1000)
    /// Response:
    /// DS 1000 4292 214 3025 100 A1C500 F
    /// </summary>
    /// 
    internal class DS_Command :
        Compatt_Command
    {
        #region Private

        /// <summary>
        /// Finds "DS", then any text, whitespace and "C:", and captures the digits after it as
        /// Address; it is case-insensitive, and with ExplicitCapture only the named group is kept.
        /// For example, "DS 1000 ... C: 1000 DISABLED" yields Address "1000".
        /// </summary>
        private static Regex DSParser = new Regex(
            @"(?:DS.*\sC:\s*(?<Address>\d*)\s*)",
             RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.ExplicitCapture);

        #endregion

        #region Constructors

        /// <summary>
        /// New command contructor
        /// </summary>
        public DS_Command(Beacon_Base compatt)
            : base(compatt)
        {
        }

        /// <summary>
        /// New command constructor for send retry capablilty
        /// </summary>
        public DS_Command(ITransceiver iTelemetryDevice, Beacon_Base iBeacon)
            : base(iTelemetryDevice, iBeacon)
        {
        }

        //Legacy constructor for PGT.
        public DS_Command(ITransceiver iTelemetryDevice, PGT iBeacon, Boolean bLegacySupport)
            : base(iTelemetryDevice, iBeacon, bLegacySupport)
        {
            //We know there isn't a PGT command for DS yet.
            m_bPGTCommand = true;
            // Stored so that CreateCommand addresses the PGT by its command address rather than by
            // GetAddress().
            m_CommandAddress = iBeacon.CommandAddress.Value;
             
        }

        /// <summary>
        /// Passes the legacy flag to the base without setting m_bPGTCommand, so CreateCommand uses
        /// GetAddress() for this beacon.
        /// </summary>
        public DS_Command(ITransceiver iTelemetryDevice, Beacon_Base iBeacon, Boolean bLegacySupport)
            : base(iTelemetryDevice, iBeacon, bLegacySupport)
        {
        }
        #endregion Constructors
        #region Sequence Init/Set Command

        /// <summary>
        /// Additional status event information
        /// </summary>
        protected override void PublishCommandInformation()
        {
            IBeacon beacon = this.GetBeacon();

            if (beacon != null)
            {
                // The desired settings are fetched but no status event is raised for this command.
                beacon.GetDesiredSettings();
            }
        }

        /// <summary>
        /// Creates the string that represents the byte sequence for the device command
        /// </summary>
        internal override string CreateCommand()
        {
            string command = string.Empty;
            //Add an initial delay on disable to prevent responses.
            Thread.Sleep(500);

            // True only after the PGT constructor, which is also the only place m_CommandAddress
            // is set.
            if (m_bPGTCommand)
            {
                //No PGT command for DS yet.
                command = string.Format("DS{0}", m_CommandAddress);
            }
            else
            {
                command = string.Format("DS{0}", GetAddress());
            }

            return command;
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
                bRet = false;
            }
            else 
            {
                Beacon_Base baseBeacon = this.GetBeacon();
                // The current address is read before matching because the address captured from
                // the reply is compared against it below.
                Beacon_Address currentAdress = baseBeacon.GetCurrentSettings().Address;

                if (DSParser.IsMatch(sReply))
                {
                    Match matchResults = DSParser.Match(sReply);
                    if (matchResults != null && baseBeacon != null)
                    {
                        // Only a reply that contains "DISABLED" changes state; a match without it
                        // returns false.
                        if (sReply.Contains("DISABLED"))
                        {
                            // Force Update once we gauranteed the disabled state.
                            if (Convert.ToInt32(matchResults.Groups["Address"].Value) == currentAdress.Value || IsLegacyMode())
                            {
                                // Both settings are set to false so that desired and current
                                // agree. The broadcast is made after both changes, so the
                                // properties copy reflects the disabled state.
                                baseBeacon.CurrentSettings.Enabled = false;
                                baseBeacon.DesiredSettings.Enabled = false;
                                baseBeacon.BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetBeacon().GetDeviceInstanceUID(), GetBeacon().GetPropertiesCopy()));   
                                bRet = true;
                            }
                        }
                    }
                }
            }

            return bRet;
        }

        public override string ToString()
        {
            return string.Format("disabling beacon");
        }
        #endregion
    }
}
