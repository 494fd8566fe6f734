/*
 * Builds the POSD command that stores a latitude, longitude and depth, with a date, on a beacon.
 * It also reads the stored position back from the reply into the beacon's current settings. The
 * command carries only integers, so each value is split into an integer part and a fixed-digit
 * fractional part: nine digits for the coordinates and two for depth. Execute converts the
 * requested PC time to instrument time before running. DecodeReply first defers to the base class,
 * then acts on the payload type, and the static regexes pick the fields back out of the reply.
 */
using System.Text.RegularExpressions;
using System.Globalization;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.Time;

namespace TypeIVCommandSet
{
    /// <summary>
    /// Issues the POSD command
    /// </summary>
    public class POSD_Command : _TypeIV_Command
    {
        /// <summary>
        /// Constructor for POSD command.Requires latlong position parameters struct to be passed from where this command is invoked.
        /// </summary>
        /// <param name="instrumentTime">The Prefered start time for command.</param>
        /// <param name="iTransceiver">The interface to the Transceiver.</param>
        /// <param name="iBeacon">The interface to the Beacon.</param>
        /// <param name="bIsLocal">The bool to indicate if the command is being sent locally or remote.</param>
        /// <param name="parameters">Latlong position Parameters</param>
        public POSD_Command(PCInstrumentTime instrumentTime, ITransceiver iTransceiver, IBeacon iBeacon,
                                   bool bIsLocal, LatLongPositionParameters parameters, ITimeConverter itc, CommandMode commandMode = CommandMode.Undefined)
                                    : base(iTransceiver, iBeacon, bIsLocal, commandMode)
        {
            // Kept for CreateCommand and Execute. The inherited m_nRetries is set to 1 for this
            // command.
            m_latLongPositionParameters = parameters;
            m_instrumentTime = instrumentTime;
            m_iTimeConverter = itc;
            m_nRetries = 1;
        }


        #region IDeviceCommand functions

        /// <summary>
        /// Get name of command
        /// </summary>
        /// <returns>The command mnemonic</returns>
        protected override string GetCommandMnemonic()
        {
            return "<POSD:";
        }

        /// <summary>
        /// Composes the command to send
        /// </summary>
        /// <returns>Returns the composed command</returns>
        public override string CreateCommand()
        {
            string sCommand = GetCommandMnemonic();

            // The local and wake-up formatting is applied before the position fields, so anything
            // it adds sits between the mnemonic and ,LAT.
            FormatLocalAndCheckForWakeup(ref sCommand, false);

            // The sign stays on the integer part only, because the fractional part is made
            // absolute. For example, -12.25 gives LAT-12 and DD_LAT250000000.
            int integerPartLat = GetIntegerPart(m_latLongPositionParameters.LatitudeDegrees);
            int fractionPartLat = GetFractionalPart(m_latLongPositionParameters.LatitudeDegrees, 9);
            int integerPartLong = GetIntegerPart(m_latLongPositionParameters.LongituteDegrees);
            int fractionPartLong = GetFractionalPart(m_latLongPositionParameters.LongituteDegrees, 9);
            int integerPartDepth = GetIntegerPart(m_latLongPositionParameters.Depth);
            // Depth keeps two decimal digits, so 12.5 is sent as DPTH12 and D_DPTH50.
            int fractionPartDepth = GetFractionalPart(m_latLongPositionParameters.Depth, 2);

            // Only the last two digits of the year are sent, through year % 100.
            var year = m_latLongPositionParameters.Time.Year;
            sCommand += string.Format(",LAT{0},DD_LAT{1},LON{2},DD_LON{3},DPTH{4},D_DPTH{5},DD{6},MM{7},YY{8}",
                          integerPartLat,
                          fractionPartLat,
                          integerPartLong,
                          fractionPartLong,
                          integerPartDepth,
                          fractionPartDepth,
                          m_latLongPositionParameters.Time.Day,
                          m_latLongPositionParameters.Time.Month,
                          year % 100);

            return sCommand;
        }

        /// <summary>
        /// Division to get the Integer Part of the Value
        /// </summary>
        /// <param name="dValue"> Value for which we need to get Integer Part</param>
        /// <returns>returns Integer part of Value</returns>
        static int GetIntegerPart(double dValue)
        {
            // The cast truncates toward zero rather than rounding, so 12.9 gives 12 and -12.9
            // gives -12.
            return (int)dValue;
        }

        /// <summary>
        /// Division to get the Fractional Part of the Value.
        /// </summary>
        /// <param name="dValue">Value for which we need to get Fractional Part</param>
        /// <param name="nPrecision">Precision needed for fractional part</param>
        /// <returns>returns Integer part of Value</returns>
        static int GetFractionalPart(double dValue, int nPrecision)
        {
            // dValue % 1 keeps the fraction with the value's sign, which is then scaled by
            // 10^nPrecision, rounded to the nearest integer and made absolute. For example, -12.25
            // at precision 9 gives 0.25 × 1e9 = 250000000. Digits beyond nPrecision are rounded.
            double dPower = System.Math.Pow(10, nPrecision);
            return (int)System.Math.Abs(System.Math.Round(dValue % 1 * dPower));
        }

        /// <summary>
        /// Publishes no command information for this command.
        /// </summary>
        protected override void PublishCommandInformation()
        {
            //Disabling this especially for latlong command as this was causing nframe to be null on ats and ats would try to execute the nframe if it was executable event 
            // when the event was a set command like latlong and null exception would be thrown
        }

        /// <summary>
        /// Official execution called by transceivers commands quue
        /// </summary>
        /// <returns>Whether the command was executed</returns>
        public override bool Execute()
        {
            bool bExecuted = false;

            if (Transceiver != null)
            {
                // The stored PC time is converted against the transceiver's timestamp originator
                // before the base Execute overload runs. Without a transceiver nothing runs and
                // false is returned.
                bExecuted = Execute(m_iTimeConverter.ConvertToInstrumentTime(m_instrumentTime, Transceiver.TimestampOriginatorUID));
            }

            return bExecuted;
        }

        /// <summary>
        /// Decodes the reply and stores the position on the beacon settings.
        /// </summary>
        /// <param name="sReply">The reply</param>
        /// <param name="TimeStamp">The time stamp of the reply</param>
        /// <returns>Whether the reply was valid</returns>
        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            bool bValid = false;

            // Without a beacon there is no address to compare and no settings to update, so the
            // reply is rejected.
            if (Beacon == null)
            {
                return false;
            }

            var sBeacon_ID = Beacon.Address.Value.ToString();

            // Try to authenticate 
            if (base.DecodeReply(sReply, TimeStamp))
            {
                // Only an Nframe with a matching address, or a No_Reply payload, yields true. Any
                // other payload type returns false.
                switch (CheckReplyPayload(sReply))
                {
                    case PayloadContent.Ok:

                        if (sReply.Contains("POSD"))
                        {
                            // The first colon followed by digits is taken as the replying beacon's
                            // address. It must equal this beacon's address text exactly.
                            if (Address.Match(sReply).Groups["Address"].Value == sBeacon_ID)
                            {
                                // Match returns the leftmost hit. LAT, LON and DPTH therefore pick
                                // the integer fields as long as each comes before its DD_ or D_
                                // counterpart, which is the order CreateCommand writes them in.
                                double dMetersPart1 = double.Parse(Latitude.Match(sReply).Groups["Latitude"].Value, CultureInfo.InvariantCulture);
                                // Dividing by 1e+9 reverses the nine-digit scaling. Because the
                                // digits carry no leading zeros, 0.05 sent as 50000000 comes back
                                // as 0.05.
                                double dFrap1 = double.Parse(DecimalLatitude.Match(sReply).Groups["DecimalLatitude"].Value) / 1e+9;
                                double dMetersPart2 = double.Parse(Longitude.Match(sReply).Groups["Longitude"].Value, CultureInfo.InvariantCulture);
                                double dFrap2 = double.Parse(DecimalLongitude.Match(sReply).Groups["DecimalLongitude"].Value) / 1e+9;
                                double dMetersPart3 = double.Parse(Depth.Match(sReply).Groups["Depth"].Value, CultureInfo.InvariantCulture);
                                double dFrap3 = double.Parse(DecimalDepth.Match(sReply).Groups["DecimalDepth"].Value, CultureInfo.InvariantCulture) / 100;

                                double dTempLatitude = dMetersPart1 < 0 ? dMetersPart1 - dFrap1 : dMetersPart1 + dFrap1;
                                double dTempLongitude = dMetersPart2 < 0 ? dMetersPart2 - dFrap2 : dMetersPart2 + dFrap2;
                                double dTempDepth = dMetersPart3 + dFrap3;

                                //Setting LAT LONG Depth on the beacon settings
                                Beacon.GetCurrentSettings().Latitude = dTempLatitude;
                                Beacon.GetCurrentSettings().Longitude = dTempLongitude;
                                Beacon.GetCurrentSettings().Depth = dTempDepth;

                                bValid = true;
                            }
                        }
                        break;

                    // A No_Reply payload is accepted as valid without touching the beacon
                    // settings.
                    case PayloadContent.No_Reply:
                        bValid = true;
                        break;
                }
            }

            return bValid;
        }

        /// <summary>
        /// Returns the command in readable format.
        /// </summary>
        /// <returns>Returns the command in readable format. Used for Telemetry Nframes</returns>
        public override string ToString()
        {
            return "getting battery status";
        }
        #endregion IDeviceCommand functions


        #region Private Members

        /// <summary>
        /// Shared options for all the reply parsers below. Compiled trades start-up cost for faster
        /// repeated matching.
        /// </summary>
        static RegexOptions RegexOption = RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
        public static Regex Address = new Regex(@":(?<Address>\d+)", RegexOption);
        public static Regex Latitude = new Regex(@"LAT(?<Latitude>-?\d+)", RegexOption);
        public static Regex DecimalLatitude = new Regex(@"DD_LAT(?<DecimalLatitude>\d+)", RegexOption);
        public static Regex Longitude = new Regex(@"LON(?<Longitude>-?\d+)", RegexOption);
        public static Regex DecimalLongitude = new Regex(@"DD_LON(?<DecimalLongitude>\d+)", RegexOption);
        public static Regex Depth = new Regex(@"DPTH(?<Depth>\d+)", RegexOption);
        public static Regex DecimalDepth = new Regex(@"D_DPTH(?<DecimalDepth>\d+)", RegexOption);
        public static Regex Day = new Regex(@"DD(?<Day>\d+)", RegexOption);
        public static Regex Month = new Regex(@"MM(?<Month>\d+)", RegexOption);
        public static Regex Year = new Regex(@"YY(?<Year>\d+)", RegexOption);

        private readonly LatLongPositionParameters m_latLongPositionParameters;
        private readonly PCInstrumentTime m_instrumentTime;
        private readonly ITimeConverter m_iTimeConverter;

        #endregion Private Members
    }
}
