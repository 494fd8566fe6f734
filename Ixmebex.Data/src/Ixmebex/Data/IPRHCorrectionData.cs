/*
 * A logged pitch, roll and heading correction.
 */
using Ixmebex.Observations;

namespace Ixmebex.Data
{
    public interface IPRHCorrectionData : IDataItem
    {
        double Pitch { get; set; }
        double Roll { get; set; }
        double Heading { get; set; }
    }
}
