/*
 * Holds one predicted position, with its time, address, latitude, longitude, depth, spreads and
 * two ushort status values; every setter is private, so the values are fixed by the constructor.
 * As a command payload it is sent as one position entry, laid out as in SystemPredictedPositions.
 */
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Helpers;

namespace TypeIVCommandSet
{
    public class LatLongPositionParameters : ICommandParameters
    {
        public CommonTime Time { get; private set; }
        public int Address { get; private set; }
        public double LatitudeDegrees { get; private set; }
        public double LongituteDegrees { get; private set; }
        public double Depth { get; private set; }
        public double HorizontalSd { get; private set; }
        public double VerticalSd { get; private set; }
        public ushort SpareDigits { get; private set; }
        public ushort MessageExchangeStatus { get; private set; }

        /// <summary>
        /// Each argument is stored in the property of matching meaning. SystemPredictedPositions
        /// pads Address to four digits, so 7 becomes 0007.
        /// </summary>
        public LatLongPositionParameters(CommonTime time,
            int nAddress,
            double dLatitudeDegrees, double dLongitudeDegrees, double dDepth, double dHorizontalSd, double dVerticalSd, ushort nSpareDigits, ushort messageExchangeStatus)
        {
            Time = time;
            Address = nAddress;
            LatitudeDegrees = dLatitudeDegrees;
            LongituteDegrees = dLongitudeDegrees;
            Depth = dDepth;
            HorizontalSd = dHorizontalSd;
            VerticalSd = dVerticalSd;
            SpareDigits = nSpareDigits;
            MessageExchangeStatus = messageExchangeStatus;
        }

        public string ConvertToSmsHexPayload()
        {
            return System.FormattableString.Invariant($"{Address:D4};{Time:HHmmss.fff};{LatitudeDegrees:F6};{LongituteDegrees:F6};{Depth:F1};{HorizontalSd:F1};{MessageExchangeStatus};{SpareDigits}");
        }
    }
}
