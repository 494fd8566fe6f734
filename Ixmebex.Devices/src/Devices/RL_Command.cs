/*
 * Sends the RL request for a beacon address and reads whether the beacon accepted the release or
 * reported a count. DecodeReply records the outcome in two fields, which ReleaseAccepted and
 * ReleaseCount expose. It also publishes the outcome as a DeviceErrorStatusChanged event.
 */
using System.Text.RegularExpressions;

using System;

using Ixmebex.DeviceManager.TransceiverInterface;

namespace Devices
{
     class RL_Command : Compatt_Command
    {
        /// <summary>
        /// Both alternatives fill the same Release group. Without Singleline the dot stops at line
        /// ends, so everything from RL through E: must sit on one line. The greedy .* makes Error
        /// the last digit after E:. Example: "RL12 NO=3 E: 0" gives Release 3.
        /// </summary>
        static Regex RLReplyParser = new Regex(
                @"(?<Command>RL)(?<Address>\d*)" //Command initiated
                + @".*(NO=(?<Release>\d*)|(?<Release>ACCEPTED))" 
                + @".*E:.*(?<Error>\d)",
                RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        private bool m_bReleaseAccepted = false;
        private int m_nReleaseCount = 0;

        public RL_Command( DPT compatt):base( compatt)
        {
        }

        public RL_Command(ITransceiver iTelemetryDevice, DPT iBeacon)
            : base(iTelemetryDevice, iBeacon)
        {
            // Only this constructor sets the base blocking time to 4000; the single-argument one
            // keeps the base value.
            m_nBlockingTime = 4000;
        }

        #region Overridden Methods
        #region CommandSequence

        protected override void PublishCommandInformation()
        {
            Ixmebex.DeviceManager.BeaconInterface.IBeacon beacon = GetBeacon();
            if (beacon != null && beacon.GetDesiredSettings() != null)
            {
                PublishCommandEvent(Ixmebex.Communication.DeviceEvents.CommandRelease, "");
            }
        }

        internal override string CreateCommand()
        {
            string sCommandToSend = string.Empty;
            return string.Format("RL{0}", GetBeacon().Address.Value);
        }
        #endregion

        #region Others
        internal override bool DecodeReply(string sReply)
        {
            bool result = false;
            if (RLReplyParser.IsMatch(sReply))
            {
                // Any matching reply counts as success, whether it reports acceptance or a count.
                result = true;
                Match matchResults = RLReplyParser.Match(sReply);
                // ToUpper is needed because IgnoreCase lets "accepted" match in lower case.
                if (matchResults.Groups["Release"].ToString().ToUpper() == "ACCEPTED")
                {
                    m_bReleaseAccepted = true;
                    PublishCommandEvent(Ixmebex.Communication.DeviceEvents.DeviceErrorStatusChanged, "Accepted");
                }
                else
                {
                    m_nReleaseCount = 0;
                    // If Release holds no digits, TryParse leaves the count at 0 and no event is
                    // published. ReleaseAccepted is never set back to false in this class.
                    if (int.TryParse(matchResults.Groups["Release"].ToString(), out m_nReleaseCount))
                    {
                        PublishCommandEvent(Ixmebex.Communication.DeviceEvents.DeviceErrorStatusChanged, m_nReleaseCount.ToString());
                    }
                }

            }
            return result;
        }
        #endregion
        #endregion

        #region Public Methods
            public bool ReleaseAccepted { get { return m_bReleaseAccepted; } }
            public int ReleaseCount {get{ return m_nReleaseCount;}}
        #endregion


        #region ToString

            public override string ToString()
            {
                return string.Format ("enabling release");
            }
        #endregion
    }
}
