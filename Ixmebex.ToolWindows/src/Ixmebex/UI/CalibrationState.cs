/*
 * States of the two-half calibration; Rotate marks the pause in which the unit is turned.
 */
namespace Ixmebex.UI
{
    using System;

    // The possible states of the calibration tool
    public enum CalibrationState
    {
        Unknown = -1,
        Started,
        Calibrating,
        Rotate,
        Stopped,
        Progress,
        Complete,
    }
}
