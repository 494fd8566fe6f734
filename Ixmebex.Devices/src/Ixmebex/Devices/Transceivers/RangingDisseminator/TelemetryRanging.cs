/*
 * Pairs beacon telemetry replies with the commands that produced them and turns replies into
 * acoustic range observations plus a telemetry duration. AddTelemetryToken stores a pending
 * command under its transmit time, and ParsePositionableTelemetry offers a reply to each pending
 * command until one decodes it, then removes that token. CalculateTelemetryRangeObs parses ranges
 * through RR_Command, copies the beacon gain into its desired settings and works out how long the
 * telemetry took. Pending tokens live in one static dictionary shared across all transceivers and
 * calls, with no locking.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using TypeIVCommandSet;

namespace Ixmebex.Devices.Transceivers.RangingDisseminator
{
    /// <summary>
    /// Pending command record holding the transceiver's UID, the transmit time and the command.
    /// </summary>
    public class TelemetryToken
    {
        public int Address { get; private set; }
        public DeviceUID DeviceUid { get; private set; }
        public InstrumentTime TransmitTime { get; private set; }
        public _TypeIV_Command Command { get; private set; }

        public TelemetryToken(DeviceUID deviceUid, InstrumentTime time, _TypeIV_Command command)
        {
            this.DeviceUid = deviceUid;
            this.TransmitTime = time;
            this.Address = Address;
            this.Command = command;
        }
    }

    public static class TelemetryRanging
    {
        /// <summary>
        /// Command, Address and Reply must come before the optional R, JX, JY and RT fields, and
        /// only the trailing ;QJ number is required for a match.
        /// </summary>
        public static readonly Regex TelemetryRangeParser = new Regex(@",(?<Command>.+):(?<Address>\d+),(?<Reply>.+),(?:R(?<RangeMicroSecs>\d+))?(?:;JX(?<Jx>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))?(?:;JY(?<Jy>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))?(?:;RT(?<ResolverTechnique>\d+))?(?:;QJ(?<QJSum>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))",
          RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

        // for beacon processing, the prefix of ",Addxxx" is not sent back to the beacon.
        public static readonly Regex TelemetryRangeParser1 = new Regex(@"(?:R(?<RangeMicroSecs>\d+))?(?:;JX(?<Jx>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))?(?:;JY(?<Jy>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))?(?:;RT(?<ResolverTechnique>\d+))?(?:;QJ(?<QJSum>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))",
          RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Keyed by transmit time, so a second command at the same time replaces the first.
        /// </summary>
        private static readonly Dictionary<InstrumentTime, TelemetryToken> TelemetryTokens =
            new Dictionary<InstrumentTime, TelemetryToken>();

        /// <summary>
        /// Returns false without storing anything when the transceiver or command is null.
        /// </summary>
        public static bool AddTelemetryToken(ITransceiver iTransceiver, InstrumentTime time, _TypeIV_Command command)
        {
            if (iTransceiver == null || command == null)
            {
                return false;
            }

            if (TelemetryTokens.ContainsKey(time))
            {
                TelemetryTokens.Remove(time);
            }

            TelemetryTokens.Add(time, new TelemetryToken(iTransceiver.GetTransceiverUID(), time, command));
            return true;
        }

        /// <summary>
        /// Replies containing '&lt;' are rejected outright. The first token of the receiving
        /// transceiver, in dictionary order, whose DecodeReply accepts the reply wins. Removal happens after the loop because the
        /// dictionary cannot change while it is being enumerated. Returns null when nothing
        /// matches.
        /// </summary>
        public static TelemetryToken ParsePositionableTelemetry(ITransceiver iTransceiver, InstrumentTime time, string sTelemetry)
        {
            if (sTelemetry.Contains(@"<"))
            {
                return null;
            }

            InstrumentTime timeMatched = InstrumentTime.MinValue;
            TelemetryToken tokenMatched = null;

            foreach (KeyValuePair<InstrumentTime, TelemetryToken> token in TelemetryTokens)
            {
                if (iTransceiver != null && !Equals(token.Value.DeviceUid, iTransceiver.GetTransceiverUID()))
                {
                    continue;
                }

                if (token.Value.Command.DecodeReply(sTelemetry, time))
                {
                    timeMatched = token.Key;
                    tokenMatched = token.Value;
                    break;
                }
            }

            if (timeMatched != InstrumentTime.MinValue)
            {
                TelemetryTokens.Remove(timeMatched);                
            }

            return tokenMatched;
        }

        /// <summary>
        /// TelemetryRangeParser1 is unanchored, and every field but QJ is optional, so it matches
        /// any text holding ;QJ and a number. Returns null, with telemetryTime left at
        /// TimeSpan.MinValue, in these cases: a null transceiver, an arrival time at either
        /// InstrumentTime limit, a reply containing '&gt;' that has neither such a field nor
        /// NO_REPLY, or failed range parsing. beacon is used without a null check once parsing
        /// succeeds.
        /// </summary>
        public static List<IRangeObs> CalculateTelemetryRangeObs(ITransceiver iTransceiver, InstrumentTime timeOfArrival, string sTelemetry, out TimeSpan telemetryTime, IBeacon beacon, bool bIsAugmented, ushort nEventId)
        {
            telemetryTime = TimeSpan.MinValue;

            if (iTransceiver == null || timeOfArrival == InstrumentTime.MinValue || timeOfArrival == InstrumentTime.MaxValue || (!TelemetryRangeParser1.IsMatch(sTelemetry) && !sTelemetry.Contains(@"NO_REPLY")  && sTelemetry.Contains(@">")))
            {
                return null;
            }

            RangeReceivedInfo rangeReceivedInfo = new RangeReceivedInfo(new List<IDataItem>(), nEventId, nEventId);

            if (!TypeIVCommandSet.RR_Command.ParseTelemetryForKxKyRange(iTransceiver, sTelemetry, timeOfArrival, ref rangeReceivedInfo, iTransceiver.GetTransceiverUID(), bIsAugmented, nEventId))
                return null;

            List<IRangeObs> ranges = rangeReceivedInfo.GetRangeObservations();

            // A BeaconGain of -1 is not copied into the desired telemetry gain.
            if (ranges.Count > 0 && beacon.BeaconGain != -1)
            {
                beacon.GetDesiredSettings().TelemetryGain = beacon.BeaconGain;
            }

            // Calcualte the range for telemetry propagation
            TimeSpan timeOfFlightForData = DIAG_Command.GetTrueTimeOfFlightMicroseconds(sTelemetry);

            // if true time exists then calculate directly - we don't have transmit time otherwise so can't do this
            if (timeOfFlightForData != TimeSpan.MinValue && ranges.Count > 0)
            {                    
                // Telemetry time is the true time of flight minus the first range's acoustic
                // travel time, e.g. 2.5 s minus 1.2 s gives 1.3 s.
                telemetryTime = timeOfFlightForData - ranges[0].TravelTime;
            }
            else // Must be the LB which uses fixed telemetry so offset basically to calculate.
            {
                Transmit_Telemetry telemetry = beacon.TransmitTelemetry;

                // Without a true time of flight, the duration comes from the beacon's telemetry
                // mode. Long1, Long2 and Long3 have their own values and every other mode gets 401
                // ms; e.g. Long2 gives 1121 ms.
                int nTelemetryTimeMs = 401;
                switch (telemetry)
                {
                    case Transmit_Telemetry.Long1:
                        nTelemetryTimeMs = 2081;
                        break;

                    case Transmit_Telemetry.Long2:
                        nTelemetryTimeMs = 1121;
                        break;

                    case Transmit_Telemetry.Long3:
                        nTelemetryTimeMs = 641;
                        break;

                    default:
                        break;
                }
                telemetryTime = TimeSpan.FromMilliseconds(nTelemetryTimeMs);
            }

            return ranges;
        }
    }
}
