/*
 * Pitch and roll with per-angle settable validity, a combined standard deviation in radians and
 * the attitude source type.
 */
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    public interface IPitchRollObs : IDataItem
    {
        double Pitch { get; set; }

        double Roll { get; set; }

        /// <summary>
        /// PitchRollValid and Valid are both read-only; only the per-angle flags are set directly.
        /// </summary>
        bool PitchRollValid { get; }

        bool RollValid { get; set; }
        bool PitchValid { get; set; }

        bool Valid { get; }

        /// <summary>
        /// Standard deviation of combined Pitch and Roll, radians
        /// </summary>
        double AttitudeSD { get; set; }

        /// <summary>
        /// Type of attitude solution used to generate these measurements
        /// </summary>
        AttitudeType AttitudeType { get; set; }

    }
}
