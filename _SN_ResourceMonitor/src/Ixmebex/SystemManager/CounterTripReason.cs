/*
 * Bit flags for which warning or severe, peak or sustained threshold tripped a counter; values
 * combine with bitwise OR, and All sets all four.
 */
using System;

namespace Ixmebex.SystemManager
{
    /// <summary>
    /// Specifies the the reasons a counter tripped.
    /// </summary>
    [Flags]
    public enum CounterTripReason: uint
    {
        None = 0,
        WarningPeakThresholdExceeded = 1 << 0,
        WarningSustainedThresholdExceeded = 1 << 1,
        SeverePeakThresholdExceeded = 1 << 2,
        SevereSustainedThresholdExceeded = 1 << 3,
        All = WarningPeakThresholdExceeded | WarningSustainedThresholdExceeded | SeverePeakThresholdExceeded | SevereSustainedThresholdExceeded
    }
}
