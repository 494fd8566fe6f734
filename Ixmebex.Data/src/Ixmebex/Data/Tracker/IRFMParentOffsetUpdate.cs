/*
 * A logged update of a reference frame's offset from its parent: position with variances and
 * attitude, each with a validity flag.
 */
using Ixmebex.Observations;

namespace Ixmebex.Data.Tracker
{
    public interface IRFMParentOffsetUpdate : IDataItem
    {
        double VarianceX { get; set; }
        double VarianceY { get; set; }
        double VarianceZ { get; set; }
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
        bool XValid { get; set; }
        bool YValid { get; set; }
        bool ZValid { get; set; }
        double Pitch { get; set; }
        double Roll { get; set; }
        double Heading { get; set; }
        bool PitchValid { get; set; }
        bool RollValid { get; set; }
        bool HeadingValid { get; set; }
    }
}
