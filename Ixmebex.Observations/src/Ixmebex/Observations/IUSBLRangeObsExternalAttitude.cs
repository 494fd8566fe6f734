/*
 * Full attitude from an external source, with the source's UID and an INS time held as a plain
 * double.
 */
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    /// <summary>
    /// External attitude information for USBL style ranges
    /// </summary>
    public interface IUSBLRangeObsExternalAttitude : IPitchRollHeadingObs
    {
        double INSTime { get; set; }

        BaseUID AttitudeSrcUID { get; set; }
    }
}
