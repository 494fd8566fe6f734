/*
 * Queries the acoustic link status of a beacon and stores the returned link diagnostics in its
 * settings. CreateCommand builds the mnemonic with local/wakeup formatting; a remote tracking
 * query also gets a suffix named after the beacon's interrogation channel type. DecodeReply cuts
 * off any bracketed section of the reply and scans the rest for six independent tagged fields.
 * Each parsed value is written into the beacon's IExtendedDiagnostics settings. When no reply is
 * identified, NoReplyAction marks four link statuses as not available.
 */
using System;
using System.Text.RegularExpressions;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Acoustics;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.Interface;

namespace TypeIVCommandSet
{
    /// <summary>
    /// This class provides the ALS command.
    /// </summary>
    public class ALS_Command : _TypeIV_Command
    {
        /// <summary>
        /// Used only for remote commands; asks for link status while locked on to the beacon's
        /// interrogation channel.
        /// </summary>
        private bool m_bTracking;
        /// <summary>
        /// Sent only as the ,CN suffix for a wideband navigation channel, e.g. 2 gives ,CN2.
        /// </summary>
        private int m_nConnection;

        #region Regex Match Expressions
        /// <summary>
        /// Each pattern uses \d*, so a tag with no digits still matches. Its empty group then fails
        /// to parse and leaves the setting unchanged. Only the first occurrence of each tag in the
        /// reply is used.
        /// </summary>
        private static Regex DetectionElementParse = new Regex(
                    @"(EL(?<DetectionElement>\d*))",
                    RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        private static Regex CrossCorrelationParse = new Regex(
                    @"(XC(?<CrossCorrelation>\d*))",
                    RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        private static Regex SignalToNoiseParse = new Regex(
                    @"(SNR(?<SignalToNoise>\d*))",
                    RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Accepts any run of +, - or | before the digits. DBV-42 parses to -42 and DBV+3 to 3,
        /// while a value with | or two signs fails to parse.
        /// </summary>
        private static Regex AmplitudeParse = new Regex(
                    @"(DBV(?<Amplitude>[+|-]*\d*))",
                    RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        private static Regex InterferenceLevelParse = new Regex(
                    @"(IFL(?<InterferenceLevel>\d*))",
                    RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        private static Regex ForwardErrorCorrectionParse = new Regex(
                    @"(FEC(?<ForwardErrorCorrection>\d*))",
                    RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        #endregion Regex Match Expressions

        /// <summary>
        /// [Constructor] Instantiates an instance of the ALS_Command Status
        /// </summary>
        /// <param name="iTransceiver">An ITransceiver, if command is being sent locally, null otherwise</param>
        /// <param name="iBeacon">An IBeacon, if command is being sent remotely, null otherwise</param>
        /// <param name="bIsLocal">true if command is being sent locally, false otherwise</param>
        /// <param name="bTracking">true if link status is required whilst locked on to tracking-capable interrogation channel</param>
        /// <param name="nConnection">The connection index</param>
          public ALS_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal, bool bTracking, int nConnection = 0)
            : base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined, 0)
        {
            m_bTracking = bTracking;
            m_nConnection = nConnection;
            m_nRetries = 1;
        }

        /// <summary>
        /// This function returns the command mnemonic.
        /// </summary>
        /// <returns>A command mnemonic</returns>
        protected override string GetCommandMnemonic()
        {
            string sCommand = "<ALS:";
            FormatLocalAndCheckForWakeup(ref sCommand);

            return sCommand;
        }

        /// <summary>
        /// This function returns the correctly formed ALS command.
        /// </summary>
        /// <returns>A command string</returns>
        public override string CreateCommand()
        {
            string sCommand = string.Empty;
            // Local commands, and remote commands without tracking, get only the formatted
            // mnemonic.
            if (!IsLocalCommand)
            {
                sCommand = String.Format("{0}", GetCommandMnemonic());

                if (m_bTracking)
                    if (Beacon != null)
                        if (Beacon.InterrogateChannel != null)
                        {
                            // The channel type picks one suffix: common interrogate gives ,CIS,
                            // individual gives ,IIS, HPR gives ,HPR, and wideband navigation gives
                            // ,CN plus the connection index. Any other type, or a null beacon or
                            // channel, adds nothing.
                            if (Beacon.InterrogateChannel.ChannelType == typeof(WidebandCommonInterrogateChannel))
                                sCommand += ",CIS";
                            else
                            {
                                if (Beacon.InterrogateChannel.ChannelType == typeof(WidebandIndividualInterrogateChannel))
                                    sCommand += ",IIS";
                                else if (Beacon.InterrogateChannel.ChannelType == typeof(HPRChannel))
                                    sCommand += ",HPR";
                                else if (Beacon.InterrogateChannel.ChannelType == typeof(WidebandNavigationChannel))
                                    sCommand += String.Format(",CN{0}", m_nConnection);
                            }
                        }


            }
            else
            {
                sCommand = String.Format("{0}", GetCommandMnemonic());
            }

            return sCommand;
        }

        /// <summary>
        /// Returns the beacon's current settings as the diagnostics target, or null when there is
        /// no beacon, in which case decoded values are discarded.
        /// </summary>
        private IExtendedDiagnostics GetBeaconDiagnostsInterface()
        {
            IExtendedDiagnostics sdmIface = null;
            if (Beacon != null)
            {
                sdmIface = Beacon.GetCurrentSettings();
            }

            return sdmIface;
        }

        /// <summary>
        /// Keeps the first non-empty segment before a '[', e.g. EL3,XC80[x] gives EL3,XC80. Because
        /// empty entries are dropped, a reply that starts with '[' keeps the text after it, and an
        /// empty reply is returned unchanged.
        /// </summary>
        public string RemoveDiagnostics(string sReply)
        {
            string sToReturn = string.Empty;

            string[] splitReply = sReply.Split(new char[] {'['}, StringSplitOptions.RemoveEmptyEntries);

            if (splitReply.Length != 0)
                sToReturn = splitReply[0];
            else sToReturn = sReply;

            return sToReturn;
        }

        /// <summary>
        /// This function decodes the reply to an ALS command.
        /// </summary>
        /// <param name="sReply">Text string containing a complete command reply</param>
        /// <param name="TimeStamp">The time of reception of the reply</param>
        /// <returns>true if the command was successfully decoded, otherwise false</returns>
        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            bool bResult = false;

            if (base.DecodeReply(sReply, TimeStamp))
                if (CheckReplyPayload(sReply) == PayloadContent.Ok)
                {
                    //To address filter the returned replies
                    int nFromAddress = -1;
                    // Any reply from which an address can be read is accepted; the address value
                    // itself is not compared here.
                    if (GetAddress(sReply, ref nFromAddress))
                    {
                        // Bracketed text is removed before the tag scans, so its contents cannot
                        // match a tag.
                        sReply = RemoveDiagnostics(sReply);

                        // Success is set before any field is read, so a reply with no recognised
                        // tags still decodes as true.
                        bResult = true;

                        if (DetectionElementParse.IsMatch(sReply))
                        {
                            // Retrieve the status data from the reply and update 
                            // the observation information.
                            Match m = DetectionElementParse.Match(sReply);
                            int nValue = 0;

                            // A field is written only if it parses, and unparsed fields keep their
                            // previous value; the settings are fetched again for each field.
                            if (Int32.TryParse(m.Groups["DetectionElement"].Value, out nValue))
                            {
                                IExtendedDiagnostics pp = GetBeaconDiagnostsInterface();
                                if (pp != null)
                                {
                                    pp.DetectionElementValue = nValue;
                                }
                            }
                        }

                        if (CrossCorrelationParse.IsMatch(sReply))
                        {
                            // Retrieve the status data from the reply and update 
                            // the observation information.
                            Match m = CrossCorrelationParse.Match(sReply);
                            int nValue = 0;

                            if (Int32.TryParse(m.Groups["CrossCorrelation"].Value, out nValue))
                            {
                                IExtendedDiagnostics pp = GetBeaconDiagnostsInterface();
                                if (pp != null)
                                {
                                    pp.CrossCorrelationValue = nValue;
                                }
                            }
                        }

                        if (SignalToNoiseParse.IsMatch(sReply))
                        {
                            // Retrieve the status data from the reply and update 
                            // the observation information.
                            Match m = SignalToNoiseParse.Match(sReply);
                            int nValue = 0;

                            if (Int32.TryParse(m.Groups["SignalToNoise"].Value, out nValue))
                            {
                                IExtendedDiagnostics pp = GetBeaconDiagnostsInterface();
                                if (pp != null)
                                {
                                    pp.SignalToNoiseValue = nValue;
                                }
                            }
                        }

                        if (AmplitudeParse.IsMatch(sReply))
                        {
                            // Retrieve the status data from the reply and update 
                            // the observation information.
                            Match m = AmplitudeParse.Match(sReply);
                            int nValue = 0;

                            if (Int32.TryParse(m.Groups["Amplitude"].Value, out nValue))
                            {
                                IExtendedDiagnostics pp = GetBeaconDiagnostsInterface();
                                if (pp != null)
                                {
                                    pp.AmplitudeValue = nValue;
                                }
                            }
                        }

                        if (InterferenceLevelParse.IsMatch(sReply))
                        {
                            // Retrieve the status data from the reply and update 
                            // the observation information.
                            Match m = InterferenceLevelParse.Match(sReply);
                            int nValue = 0;

                            if (Int32.TryParse(m.Groups["InterferenceLevel"].Value, out nValue))
                            {
                                IExtendedDiagnostics pp = GetBeaconDiagnostsInterface();
                                if (pp != null)
                                {
                                    pp.InterferenceLevelValue = nValue;
                                }
                            }
                        }

                        if (ForwardErrorCorrectionParse.IsMatch(sReply))
                        {
                            // Retrieve the status data from the reply and update 
                            // the observation information.
                            Match m = ForwardErrorCorrectionParse.Match(sReply);
                            int nValue = 0;

                            if (Int32.TryParse(m.Groups["ForwardErrorCorrection"].Value, out nValue))
                            {
                                IExtendedDiagnostics pp = GetBeaconDiagnostsInterface();
                                if (pp != null)
                                {
                                    pp.ForwardErrorCorrectionValue = nValue;
                                }
                            }
                        }

                    }
                }
            return bResult;
        }

        /// <summary>
        /// This function is called if no message decode has been identified.
        /// It clears the the status in all relevant status interfaces
        /// </summary>
        protected override void NoReplyAction()
        {
            // Only the cross-correlation, interference, amplitude and SNR statuses are reset; the
            // stored detection element and FEC values stay as they were.
            BeaconProperties iDeviceBeaconProperties = (Beacon != null) ? Beacon.GetCurrentSettings() : null;
            if (iDeviceBeaconProperties != null)
            {
                iDeviceBeaconProperties.CrossCorrelationStatus = AcousticLinkStatus.Unknown;
                iDeviceBeaconProperties.InterferenceLevelStatus = AcousticLinkStatus.Unknown;
                iDeviceBeaconProperties.AmplitudeStatus = AcousticLinkStatus.Unknown;
                iDeviceBeaconProperties.SignalToNoiseStatus = AcousticLinkStatus.Unknown;
            }
        }

        /// <summary>
        /// This function overrides the ToString method.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return String.Format("Link Status");
        }
    }
}
