/*
 * Builds the addressed sound speed query and turns the reply into a sound speed observation.
 * CreateCommand formats the query from the beacon's address. DecodeReply then matches the reply
 * with the shared static regex and parses the speed. It sets a validity flag from the optional
 * error code and broadcasts a single observation. PublishCommandInformation raises the status
 * event only when the beacon reports desired settings. The retry constructor stores its count in
 * the inherited m_nRetries.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Communication;
using Ixmebex.Observations;


namespace Ixmebex
{
    /// <summary>
    /// COMMAND TO GET SOUND SPEED
    /// Use:
    /// CSS1000 (addressed to 1000)
    /// Response:
    /// SS=153.3620 E: 123 (sound speed is 1533620, E! code!) OR
    /// SS=153.3620
    /// </summary>
    internal class CSS_Command : Compatt_Command
    {
        /// <summary>
        /// New command contructor
        /// </summary>
        public CSS_Command(DPT compatt)
            : base(compatt)
        {
        }

        /// <summary>
        /// New command constructor for send retry capablilty
        /// </summary>
        public CSS_Command(ITransceiver iTelemetryDevice, DPT iBeacon, int nRetries)
            : base(iTelemetryDevice, iBeacon)
        {
            // Stores the retry count in the field inherited from Compatt_Command, so the base send
            // logic can use it; the single-argument constructor does not touch it.
            m_nRetries = nRetries;
        }

        /// <summary>
        /// Additional status event infomation
        /// </summary>
        protected override void PublishCommandInformation()
        {
            // No status event is raised unless both the beacon and its desired settings are
            // present.
            IBeacon beacon = this.GetBeacon();
            if (beacon != null)
            {
                if (beacon.GetDesiredSettings() != null)
                {
                    this.PublishCommandEvent(DeviceEvents.eCSS, ""); 
                }
            }
        }

        /// <summary>
        /// Creates the string that represents the byte sequence for the device command
        /// </summary>
        internal override string CreateCommand()
        {
            String strCmd = String.Empty;
            String fmtCommand = "CSS{0}";

            // The address is appended with no separator, so address 1000 gives "CSS1000"; a beacon
            // with an address must exist before this is called.
            strCmd = String.Format(fmtCommand, GetBeacon().Address.Value);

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
            bool bRet = m_SoundSpeedDecoder.IsMatch(sReply);
            // Cleared first so that the broadcast list holds only the observation from this reply.
            CommandResultList.Clear();

            if (bRet)
            {
                Match matchResults = m_SoundSpeedDecoder.Match(sReply);
                if (matchResults != null)
                {
                    Double speed = Double.MinValue;
                    // The TryParse result is not checked: on failure speed is set to 0, and that
                    // value is still published.
                    Double.TryParse(matchResults.Groups["SoundSpeed"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out speed);

                    Boolean valid = true;
                    int errorCode = int.MinValue;
                    // The ErrorCode group keeps its leading space, which int.TryParse accepts.
                    // "SS=153.3620 E: 123" gives 123, which is not zero, so valid becomes false.
                    // "SS=153.3620" leaves the group empty, the parse fails, and valid stays true.
                    if ((int.TryParse(matchResults.Groups["ErrorCode"].Value, out errorCode))
                        && (errorCode != 0))
                    {
                        valid = false;
                    }

                    ISoundSpeedObs soundSpeedObs = new SoundSpeedObs();
                    soundSpeedObs.Speed = speed;
                    soundSpeedObs.TimeStamp = PCInstrumentTime.Now;
                    soundSpeedObs.SourceUID = GetBeacon().GetDeviceInstanceUID();
                    // The observation is published even when the error code marks it invalid;
                    // consumers must check ValidSpeed.
                    soundSpeedObs.ValidSpeed = valid;
                    CommandResultList.Add(soundSpeedObs);
                    GetBeacon().BroadcastObservations(new DeviceObservationEventArgs(CommandResultList));
                }
            }
            // False when the reply does not match the pattern, so the caller sees a decode
            // failure.
            return bRet;
        }

        public override string ToString()
        {
            return String.Format("getting sound speed");
        }

        /// <summary>
        /// The first group captures a signed decimal with an optional exponent after "SS=". The
        /// optional second group captures " E:" and the digits that follow. The regex is static and
        /// compiled, so all instances share it.
        /// </summary>
        public static Regex m_SoundSpeedDecoder = new Regex(
            @"(SS=(?<SoundSpeed>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))" +
            @"(\sE:(?<ErrorCode>\s\d+))?", RegexOptions.CultureInvariant | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
    }
}
