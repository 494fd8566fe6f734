/*
 * Holds one timestamped position fix with its leg and point identifiers, its validity and
 * rejection flags, and a count of how often it fell outside the proximity limit, which starts at
 * zero.
 */
using Ixmebex.Helpers;

namespace Ixmebex.UITools
{
    public class FixPoint
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ct"></param>
        public FixPoint(CommonTime ct, double x, double y, double z, long legID, long pointID)
        {
            Timestamp = ct;
            X = x;
            Y = y;
            Z = z;
            NotWithinProximityCount = 0;
            LegID = legID;
            PointID = pointID;
            IsValid = true;
        }

        public CommonTime Timestamp { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        /// <summary>
        /// Z negated, so a Z of -12.5 gives a depth of 12.5.
        /// </summary>
        public double Depth { get { return (Z * -1); } }

        public int NotWithinProximityCount { get; set; }

        public bool IsValid { get; set; }

        public bool IsRejected { get; set; }

        public long LegID { get; set; }

        public long PointID { get; set; }
    }
}
