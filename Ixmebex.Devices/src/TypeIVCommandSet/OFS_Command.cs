/*
 * Builds the OFS request that carries or asks for a transceiver's gyro mounting offsets, and
 * decodes the reply. When three offsets are supplied, CreateCommand writes the transceiver ID,
 * yaw, pitch, roll, a zero depth and the day, month and two-digit year of the approximate time;
 * otherwise only the mnemonic is sent. DecodeReply accepts any reply that passes the base decode
 * and the payload check. When a process-wide setting allows it, DecodeReply also passes non-zero,
 * dated yaw, pitch and roll back to the transceiver's callback and broadcasts them as a property
 * update.
 */
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.ApplicationSettings;
using Ixmebex.Communication;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace TypeIVCommandSet
{
    /// <summary>
    /// Gets the location of the spigot (transducers) relative to the centre of the Type IV telemetry unit.
    /// </summary>
    public class OFS_Command : _TypeIV_Command
    {
        #region Protected Members

        /// <summary>
        /// Options shared by every parser below; because IgnorePatternWhitespace is set, a literal
        /// space added to any pattern would be dropped rather than matched.
        /// </summary>
        private static RegexOptions s__RegexOptions = RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
        public static Regex s__TrcvUIDParser = new Regex("U(?<UID>[0-9a-fA-F]+)", s__RegexOptions);

        /// <summary>
        /// Offsets to write, read by CreateCommand as pitch at index 0, roll at 1 and yaw at 2;
        /// null or any other length turns the command into a bare mnemonic.
        /// </summary>
        private PitchRollHeading m_TransceiverOffsets = null;

        /// <summary>
        /// Supplies the approximate time for the DD, MM and YY fields; it is read only when offsets
        /// are written.
        /// </summary>
        private ITimeConverter m_TimeConverter = null;

        #endregion Protected Members

        #region Public Properties

        #region RegEx Parser

        /// <summary>
        /// Each parser captures an optional sign and a decimal number after its tag, so YAW-1.250
        /// gives -1.250 and PITCH.5 gives .5.
        /// </summary>
        public static Regex s__YawParser = new Regex("YAW(?<Yaw>[+|-]?[0-9]*\\.?[0-9]+)", s__RegexOptions);
        public static Regex s__PitchParser = new Regex("PITCH(?<Pitch>[+|-]?[0-9]*\\.?[0-9]+)", s__RegexOptions);
        public static Regex s__RollParser = new Regex("ROLL(?<Roll>[+|-]?[0-9]*\\.?[0-9]+)", s__RegexOptions);
        public static Regex s__DrmsParser = new Regex("DRMS(?<Drms>[+|-]?[0-9]*\\.?[0-9]+)", s__RegexOptions);
        public static Regex s__DepthParser = new Regex("DPTH(?<Depth>[+|-]?[0-9]*\\.?[0-9]+)", s__RegexOptions);

        /// <summary>
        /// The date parsers are only used to test that DD, MM and YY digits are present;
        /// DecodeReply never reads their values.
        /// </summary>
        public static Regex s__DayParser = new Regex("DD(?<Day>[0-9]+)", s__RegexOptions);
        public static Regex s__MonthParser = new Regex("MM(?<Month>[0-9]+)", s__RegexOptions);
        public static Regex s__YearParser = new Regex("YY(?<Year>[0-9]+)", s__RegexOptions);

        #endregion RegEx Parser

        #endregion Public Properties

        /// <summary>
        /// Enables and disables functionality which is able to retrieve and update the transceiver offsets
        /// automatically from incoming replies from an OFS command passing.
        /// </summary>
        private static bool m_bGetGyroOffsetFeature = true;

        /// <summary>
        /// Gets or sets the ITransceiver object to be used with this command.
        /// </summary>
        /// <param name="iTransceiver">Ixmebex.DeviceManager.ITransceiver.ITransceiver</param>
        /// <param name="iBeacon">Ixmebex.DeviceManager.IBaccon.IBeacon</param>
        /// <param name="bIsLocal">bool</param>
        /// <param name="itc">A valid ITimeConverter object that is used to generate the time field</param>
        /// <param name="offsets">PitchRollHeading - current offsets</param>
        /// <param name="nRetries">Look in base comment for further details.</param>
        public OFS_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTransceiver, Ixmebex.DeviceManager.BeaconInterface.IBeacon iBeacon, bool bIsLocal, ITimeConverter itc,
                                PitchRollHeading offsets = null,
                                int nRetries = 1)
            : base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined)
        {
            m_nRetries = nRetries;

            // Transceivers that have the ability to return current offsets don't like appending with their UID
            m_bCheckAddress = false;

            m_TransceiverOffsets = offsets;
            m_TimeConverter = itc;
        }

        /// <summary>
        /// Runs once before the class is first used, so the setting applies to every OFS command in
        /// the process; if the settings store cannot be opened, the feature stays on.
        /// </summary>
        static OFS_Command()
        {
            // Alter behaviour of getting transceiver gyro offsets via an application setting
            ApplicationSerializer aS = ApplicationSerializer.Open(false);

            if (aS != null)
            {
                // bool.TryParse accepts only true or false, in any letter case, and "true" is passed
                // as the fallback value for the GetTransceiverOffset entry; any other text leaves
                // the feature on.
                bool bGetGyroOffset;
                if (bool.TryParse(aS.GetSettingsData("DeviceManager", "GetTransceiverOffset", "true"), out bGetGyroOffset))
                    m_bGetGyroOffsetFeature = bGetGyroOffset;
            }
        }

        #region Creation and Decoding

        /// <summary>
        /// Returns the mnemonic of this command
        /// </summary>
        /// <returns>String</returns>
        protected override string GetCommandMnemonic()
        {
            return "<OFS:";
        }

        /// <summary>
        /// Publishes details about this command class
        /// </summary>
        protected override void PublishCommandInformation()
        {
            PublishCommandEvent(DeviceEvents.OFS, "");
        }

        /// <summary>
        /// Builds the command
        /// </summary>
        public override string CreateCommand()
        {
            string sCommand = GetCommandMnemonic();

            // Only a full set of three offsets adds the fields; any other case leaves just the
            // mnemonic to go through the wakeup formatting.
            if (m_TransceiverOffsets != null && m_TransceiverOffsets.Length == 3)
            {
                CommonTime time = m_TimeConverter.GetApproximateCommonTime();
                // Example: pitch 1.5, roll -0.25 and yaw 2 on transceiver 7 give
                // U7,YAW2.000,PITCH1.500,ROLL-0.250,DPTH0, followed by two-digit day, month and
                // year fields; depth is always sent as zero.
                sCommand += string.Format("U{0},YAW{1:F3},PITCH{2:F3},ROLL{3:F3},DPTH0,DD{4},MM{5},YY{6}",
                                            Transceiver.GetCurrentSettings().TransceiverID,
                                            m_TransceiverOffsets[2],
                                            m_TransceiverOffsets[0],
                                            m_TransceiverOffsets[1],
                                            time.ToString("dd"),
                                            time.ToString("MM"),
                                            time.ToString("yy"));
            }

            // There is no address field in the OFS command for the Type VII that we can use, and we don't want to tag the U0 on the
            // end of the command, so FormatLocalAndCheckForWakeup() is used here instead of FormatAndCheckForWakeup().

            FormatLocalAndCheckForWakeup(ref sCommand);

            return sCommand;
        }

        /// <summary>
        /// Decodes the OFS reply
        /// </summary>
        /// <param name="sReply">The reply to be decoded</param>
        /// <param name="TimeStamp">Time stamp for this decode operation</param>
        /// <returns>bool - True indicates success</returns>
        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            bool bDecoded = false;

            // The reply counts as decoded once both checks pass, even when it carries no usable
            // offsets.
            if (base.DecodeReply(sReply, TimeStamp) && CheckReplyPayload(sReply) == PayloadContent.Ok)
            {
                bDecoded = true;

                // NONE or ? in the reply means there are no offsets to read; otherwise the YAW,
                // ROLL and PITCH fields must all be present for the three parses to succeed.
                if (!sReply.Contains("NONE") && !sReply.Contains("?"))
                {
                    double dYaw = double.Parse(s__YawParser.Match(sReply).Groups["Yaw"].Value, CultureInfo.InvariantCulture);
                    double dRoll = double.Parse(s__RollParser.Match(sReply).Groups["Roll"].Value, CultureInfo.InvariantCulture);
                    double dPitch = double.Parse(s__PitchParser.Match(sReply).Groups["Pitch"].Value, CultureInfo.InvariantCulture);

                    if (m_bGetGyroOffsetFeature)
                    {
                        if (dYaw != 0 || dRoll != 0 || dPitch != 0) // no point in updating with 0.0,0.0,0.0 - useless!
                        {
                            // The values are passed on only when DD, MM and YY fields are all
                            // present, so an update always comes from a dated reply.
                            if (
                                s__DayParser.IsMatch(sReply) &&
                                s__MonthParser.IsMatch(sReply) &&
                                s__YearParser.IsMatch(sReply))
                            {
                                // The values go in pitch, roll, yaw order, matching the index
                                // order CreateCommand writes from. The callback runs before the
                                // broadcast. Each is skipped without error when Transceiver or the
                                // callback is null, and the broadcast is also skipped when
                                // Transceiver is not a Device_Base.
                                PitchRollHeading offsets = new PitchRollHeading(dPitch, dRoll, dYaw);

                                // Parse current transceiver offsets and ask the callback class to update
                                Transceiver?.SetGyroUsblOffsetCallback?.Invoke(offsets);

                                // Broadcast a device update message
                                (Transceiver as Device_Base)?.BroadcastDevicePropertyUpdate(
                                    new Ixmebex.DeviceManager.Interface.TransceiverGyroOffsetEventArgs(Transceiver.GetDeviceInstanceUID(),
                                                                                               offsets));
                            }
                        }
                    }
                }
            }

            return bDecoded;
        }
        #endregion Creation and Decoding

        public override string ToString()
        {
            return $"getting transceiver offsets";
        }
    }
}
