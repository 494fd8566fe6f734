/*
 * Builds one checksummed $PSONBCN sentence, ending in CRLF, that gives a beacon's position, depth,
 * timing, reply frequency and error estimates at a given time.
 */
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.INS.Interface;
using Ixmebex.UID;

namespace Ixmebex.INS
{
    public class PSONBCN
    {
        public static string GeneratePSONBCN(LodestarBeacon LodestarBeacon, IBeacon iBeacon, double dTime)
        {
            string psonbcn = string.Empty;

            if (iBeacon != null)
            {
                // The depth is written negated. The first reply-channel frequency is used. The
                // position and errors come from LodestarBeacon, and the address and turnaround
                // time come from iBeacon.
                psonbcn += string.Format("$PSONBCN,{0:F6},{1},{2:F7},{3:F7},{4:F3},{5:F3},{6},{7:F1},{8:F1}",
                    dTime,
                    iBeacon.Address,
                    LodestarBeacon.Latitude,
                    LodestarBeacon.Longitude,
                    -LodestarBeacon.Depth,
                    iBeacon.TurnAroundTime,
                    iBeacon.ReplyChannel.FrequencyHz[0],
                    LodestarBeacon.HorizontalError,
                    LodestarBeacon.VerticalError
                    );
                psonbcn = psonbcn + "*";

                // The checksum is taken only after '*' has been appended, because
                // CalculateChecksum stops at the '*'.
                psonbcn = psonbcn + OutputHelper.CalculateChecksum(psonbcn) + "\r\n";
            }
            return psonbcn;
        }
    }
}
