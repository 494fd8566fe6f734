/*
 * Sets a beacon's turn-around time by sending its index in a TT request, then reads back the value
 * the beacon reports. The requested time is fixed at construction. GetTurnAroundTimeIndex turns it
 * into an index when the command text is built. DecodeReply writes the confirmed value into the
 * current settings only when the acknowledged address matches.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;

namespace Devices
{
     class TT_Command : Compatt_Command
    {

        /// <summary>
        /// Singleline lets the dots cross line breaks. The greedy .* before the slash makes TAT the
        /// number after the last slash that is followed by digits. Example: "TT3,12 C: 12 ... E:
        /// 0000 .../187.5" gives TATIndex 3, Address2 12 and TAT 187.5.
        /// </summary>
        static Regex TTReplyParser = new Regex(
                @"(?<Command>TT)" //Command initated
                + @"(?<TATIndex>\d*),?" 	 //Get the TAT index
                + @"(?<Address>\d*)\s*C:\s*"  //Get the address
                + @"(?<Address2>\d*)\s*" //Get the address that is Acknoledging this is correct
                + @".*\s*E:\s*"//Get the Remainder up to the E:
                + @"(?<Part_A_Error>\d*).*/" //Get the error Returned
                + @"(?<TAT>[0-9]*.?[0-9]+)", //GET the turn around time actually set 
                RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        double     m_dTurnAroundTime;

        public TT_Command( Beacon_Base compatt):base( compatt)
        {
        }

        public TT_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTelemetryDevice, Beacon_Base iBeacon, double dTurnAroundTime)
            : base(iTelemetryDevice, iBeacon)
        {

            // The single-argument constructor never sets this field, so it stays 0 there.
            m_dTurnAroundTime = dTurnAroundTime;

        }

        protected override void PublishCommandInformation()
        {
            Ixmebex.DeviceManager.BeaconInterface.IBeacon beacon = GetBeacon();
            if (beacon != null && beacon.GetDesiredSettings() != null)
            {
                // Publishes the turn-around time from the desired settings, not the value this
                // command was built with.
                PublishCommandEvent(DeviceEvents.CommandTATSetting, beacon.GetDesiredSettings().TurnAroundTime.ToString());
            }
        }

        internal override string CreateCommand()
        {
            string sCommandToSend = string.Empty; 
            // Example: 187.5 for address 12 gives "TT3,12".
            return string.Format("TT{0},{1}", GetTurnAroundTimeIndex(), GetBeacon().Address.Value);
        }


        internal override bool DecodeReply(string sReply)
        {
            bool bSuccess = false;
            if (TTReplyParser.IsMatch(sReply))
            {
                Match ResponseMatch = TTReplyParser.Match(sReply);

                Beacon_Base beacon = GetBeacon();

                // The match is checked against Address2, the acknowledged address. int.Parse
                // raises FormatException if that capture is empty.
                if (beacon !=  null && beacon.CurrentSettings.Address.Value == int.Parse(ResponseMatch.Groups["Address2"].ToString()))
                {
                    double dTAT = 0;
                    // TryParse here uses the invariant culture. A value that fails to parse
                    // leaves the settings unchanged and returns false.
                    if (double.TryParse(ResponseMatch.Groups["TAT"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dTAT))
                    {
                        beacon.CurrentSettings.TurnAroundTime = dTAT;
                        bSuccess = true;
                    }
                }
            }
            return (bSuccess);
        }

        /// <summary>
        /// Maps each multiple of 62.5 from 62.5 to 875 to its multiple count, so index = time /
        /// 62.5; for example, 437.5 gives 7. Matching is exact, so any other value, including 0,
        /// returns int.MinValue. CreateCommand then writes that value into the text unchanged.
        /// </summary>
        private int GetTurnAroundTimeIndex()
        {
            int result = int.MinValue;
            if (m_dTurnAroundTime.Equals(62.5))//case 1
            {
                result = 1;
            }
            else if (m_dTurnAroundTime.Equals(125))//case 2
            {
                result = 2;
            }
            else if (m_dTurnAroundTime.Equals(187.5))//case 3
            {
                result = 3;
            }
            else if (m_dTurnAroundTime.Equals(250))//case 4
            {
                result = 4;
            }
            else if (m_dTurnAroundTime.Equals(312.5))//case 5
            {
                result = 5;
            }
            else if (m_dTurnAroundTime.Equals(375))//case 6
            {
                result = 6;
            }
            else if (m_dTurnAroundTime.Equals(437.5))//case 7
            {
                result = 7;
            }
            else if (m_dTurnAroundTime.Equals(500))//case 8
            {
                result = 8;
            }
            else if (m_dTurnAroundTime.Equals(562.5))//case 9
            {
                result = 9;
            }
            else if (m_dTurnAroundTime.Equals(625))//case 10
            {
                result = 10;
            }
            else if (m_dTurnAroundTime.Equals(687.5))//case 11
            {
                result = 11;
            }
            else if (m_dTurnAroundTime.Equals(750))//case 12
            {
                result = 12;
            }
            else if (m_dTurnAroundTime.Equals(812.5))//case 13
            {
                result = 13;
            }
            else if (m_dTurnAroundTime.Equals(875))//case 14
            {
                result = 14;
            }
            return result;

        }

        #region ToString

        public override string ToString()
        {
            // F1 always shows one decimal; for example, 125 prints as "125.0ms".
            return string.Format ("setting turn around time to {0:F1}ms", m_dTurnAroundTime);
        }
        #endregion
    }
}
