/*
 * Requests battery level and internal roll and pitch from a DPTi beacon with a RAS command and
 * broadcasts them as observations. Before the base send, Execute converts the required PC transmit
 * time into instrument time for the transceiver's timestamp originator. DecodeReply, which Parse
 * also reaches, matches the reply and checks that it names this beacon's address. It then builds a
 * battery observation and a pitch-roll observation and broadcasts both together. A NO REPLY reply
 * instead stores an invalid riser angle status on the DPTi.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Communication;
using Ixmebex.Observations;
using Ixmebex.Time;
using Devices;

namespace Ixmebex.DeviceManager.Commands.xCompatt
{
    /// <summary>
    /// This class is designed to encapsulate the Ranging & Status (RAS) command
    /// </summary>
    internal class RAS_Command : Compatt_Command
    {
        #region Private data
        #region private delegates
        //This delegate is used to decode and optionally save the data to the configuration file.
        private delegate void ExtractAndSaveData(Match m, BeaconProperties devicedata, bool bWriteToCfg);
        #endregion

        /// <summary>
        /// Execute needs this to convert m_RequiredTxTime, and both constructors set it.
        /// </summary>
        private ITimeConverter m_TimeConverter = null;

        // Required owner tx time
        private PCInstrumentTime m_RequiredTxTime = PCInstrumentTime.MinValue;

        #region Regular Expression Definition
        // <RAS01C:4\r\nBAT=97%\r\nRP=+0.78,+0.02\r\nXRP=-0.39,-0.13\r\nGATE=N\r\nE:0>
        private Regex m_RASReplyParser =
            new Regex(
                @"(?<Command>RAS)" +
                @"(?<Address>\d*)" + @"\s*" +
                @"C:" + @"\s*" +
                @"(?<AckAddressA>\d*)" + @"\s*" +
                @"BAT=" + @"\s*" + @"(?<Battery>\d*)" + @"\%(?<BatteryError>E?)" + @"\s*" +
                @"RP=(?<InternalRollSign>\+|\-)(?<InternalRoll>[0-9]*\.?[0-9]*)(?<InternalRollError>E?)" + @"," +
                @"(?<InternalPitchSign>\+|\-)(?<InternalPitch>[0-9]*\.?[0-9]*)(?<InternalPitchError>E?)" + @"\s*" +
                @"XRP=(?<ExtRollSign>\+|\-)(?<ExtRoll>[0-9]*\.?[0-9]*)(?<ExtRollError>E?)" + @"," +
                @"(?<ExtPitchSign>\+|\-)(?<ExtPitch>[0-9]*\.?[0-9]*)(?<ExtPitchError>E?)" +
                @"",
                RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        #endregion Regular Expression Definition

        #endregion Private data

        #region Constructor
        /// <summary>
        /// Diver compatt constructor for ranging and supervision commands - this type of command does not
        /// need any timestamps or any other special parameters as it is normally invoked from the
        /// standard observations messages from the asset.. returns only once so requires diver to 
        /// spend 1 second monitoring compatt supervision.
        /// </summary>
        /// <param name="compatt">The beacon this command is executed on</param>
        /// <param name="itc">The timing converter to display local time</param>
        public RAS_Command(Beacon_Base compatt, ITimeConverter itc) : base(compatt)
        {
            // This constructor sets only the converter, so m_RequiredTxTime stays at MinValue.
            m_TimeConverter = itc;
        }

        /// <summary>
        /// A standard overloaded constructor for the RAS_Command Class
        /// </summary>
        /// <param name="iTelemetryDevice">The transceiver to use to send this command</param>
        /// <param name="iBeacon">The beacon to send this command to</param>
        /// <param name="requiredTxTime">The T2 time for which the R1 pressure needs to be in the message</param>
        /// <param name="nRetries">The number of retries</param>
        /// <param name="itc">The timing converter to display local time</param>
        public RAS_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTelemetryDevice, Beacon_Base iBeacon, PCInstrumentTime requiredTxTime, int nRetries, ITimeConverter itc)
            : base(iTelemetryDevice, iBeacon)
        {
            m_nRetries = nRetries;
            // The required transmit time is kept in PC time and converted only when Execute runs.
            m_RequiredTxTime = requiredTxTime;
            m_TimeConverter = itc;
        }
        #endregion Constructor
        #region Protected Methods
        /// <summary>
        /// Publishes the command information
        /// </summary>
        protected override void PublishCommandInformation()
        {
            IBeacon beacon = GetBeacon();

            // Nothing is published without a beacon and its desired settings. The identifier is
            // always empty.
            if ((beacon != null) && (beacon.GetDesiredSettings() != null))
            {
                //send information out event to user.
                string sIdentifier = "";

                PublishCommandEvent(DeviceEvents.INF_RAS_Get, sIdentifier);
            }
        }
        #endregion Public Methods

        #region Public Methods
        /// <summary>
        /// Method that creates the command sent to the compatt asset
        /// </summary>
        /// <returns>The constructed command string</returns>
        internal override string CreateCommand()
        {
            string sCommand = string.Empty;

            // Gives, e.g., RAS1 for address 1.
            return string.Format("RAS{0}", GetBeacon().Address.Value);
        }
        /// <summary>
        /// Executes the command and calls the decode method if there is any response from the device via the transceiver
        /// </summary>
        /// <returns>True if command successfully completed.</returns>
        public override bool Execute()
        {
            // The conversion is made for the transceiver's TimestampOriginatorUID, so
            // m_iTelemetryDevice must be set before Execute.
            var tcrAddr = m_iTelemetryDevice.TimestampOriginatorUID;
            InstrumentTime requiredTxTime = m_TimeConverter.ConvertToInstrumentTime(m_RequiredTxTime, tcrAddr);

            // Passes the constructor's retry count, with the converted time as the required
            // transmit time.
            return Execute(m_nRetries, true, true, requiredTxTime, false, 0);
        }

        /// <summary>
        /// Decodes the reply from the Beacon
        /// </summary>
        /// <param name="sReply">The reply as a string</param>
        /// <returns>True if the string was successfully decoded</returns>
        internal override bool DecodeReply(string sReply)
        {
            // The result list is cleared before any check, so a failed decode leaves it empty.
            bool bSuccessful = false;

            //initialize the variables
            bool bPitchErrorFlag = true;
            bool bRollErrorFlag = true;

            double dInternalRoll = 0.0;
            double dInternalPitch = 0.0;

            //ensure the command result list is cleared, as we only have
            //results from this command.
            CommandResultList.Clear();

            // Check the received response
            if (sReply.Contains("NO REPLY") == false)
            {
                // A parse failure, such as an empty address or battery group, a battery value
                // above 255, or a sign with no digits, throws inside this try. The exception is
                // logged and the result stays false.
                try
                {
                    if (m_RASReplyParser.IsMatch(sReply))
                    {
                        Match m = m_RASReplyParser.Match(sReply);

                        DPTi dpt = GetBeacon() as DPTi;
                        // The sample RAS01 parses to address 1. Replies for another address, or a
                        // beacon that is not DPTi, are ignored and return false.
                        if (dpt != null && dpt.CurrentSettings.Address.Value == int.Parse(m.Groups["Address"].ToString()))
                        {
                            GetTransceiver();
                            Beacon_Base beacon = GetBeacon();

                            #region Battery
                            // An E right after the percent sign marks the battery reading invalid.
                            // BAT=97% gives a valid count of 97.
                            var batteryLevelValid = m.Groups["BatteryError"].ToString() == "";
                            var batteryLevel = byte.Parse(m.Groups["Battery"].ToString());
                            var batteryObs = new BatteryObs {
                                Count = batteryLevel,
                                CountValid = batteryLevelValid,
                                TimeStamp = PCInstrumentTime.Now,
                                SourceUID = beacon.GetDeviceInstanceUID()
                            };
                            CommandResultList.Add(batteryObs);
                            #endregion

                            #region Roll Pitch
                            // An E after either internal value sets this one flag, and the flag
                            // invalidates both roll and pitch below.
                            bPitchErrorFlag = m.Groups["InternalRollError"].ToString() == "E" || m.Groups["InternalPitchError"].ToString() == "E";

                            // The sign and digits are joined and parsed with the invariant
                            // culture. RP=+0.78,+0.02 gives roll 0.78 and pitch 0.02.
                            dInternalRoll = double.Parse(m.Groups["InternalRollSign"].ToString() + m.Groups["InternalRoll"].ToString(), CultureInfo.InvariantCulture);
                            dInternalPitch = double.Parse(m.Groups["InternalPitchSign"].ToString() + m.Groups["InternalPitch"].ToString(), CultureInfo.InvariantCulture);

                            var rollPitchObs = new PitchRollObs();
                            rollPitchObs.Roll = dInternalRoll;
                            rollPitchObs.Pitch = dInternalPitch;
                            rollPitchObs.AttitudeType = AttitudeType.TILTSENSORCCS;
                            rollPitchObs.RollValid = !bPitchErrorFlag;
                            rollPitchObs.PitchValid = !bPitchErrorFlag;
                            rollPitchObs.TimeStamp = PCInstrumentTime.Now;
                            rollPitchObs.SourceUID = beacon.GetDeviceInstanceUID();
                            CommandResultList.Add(rollPitchObs);
                            #endregion

                            // Both observations go out in one broadcast, and success is set only
                            // after it.
                            beacon.BroadcastObservations(new DeviceObservationEventArgs(CommandResultList));
                            bSuccessful = true;
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
            else
            {
                DPTi dpt = GetBeacon() as DPTi;
                if (dpt != null)
                {
                    // On NO REPLY the DPTi gets a zeroed status with AttitudeType.Invalid, which
                    // replaces any earlier reading. The method still returns false.
                    RiserAngleStatusData rasData = new RiserAngleStatusData((byte)0, false, 0.0, 0.0, 0.0, 0.0, false, true, AttitudeType.Invalid);
                    dpt.CurrentSettings.RiserAngleStatus = rasData;
                }
            }

            return bSuccessful;
        }

        /// <summary>
        /// Parses a single response from the DPT device
        /// </summary>
        /// <param name="sData">Data to be parsed</param>
        public override void Parse(string sData)
        {
            // Parse discards the result of DecodeReply, so its callers get no success flag.
            DecodeReply(sData);
        }


        #endregion Public Methods

        #region object Overrides
        /// <summary>
        /// Base class override for outputting a string description of the object
        /// </summary>
        /// <returns>A descriptive string</returns>
        public override string ToString()
        {
            return String.Format(@"getting pitch, roll & heading");
        }
        #endregion object Overrides
    }
}
