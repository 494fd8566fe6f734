/*
 * States of the transceiver-to-ship tool; unlike CalibrationState, it has no Rotate step.
 */
namespace Ixmebex.UI
{
    using System;

    // The possible states of the calibration tool
    public enum PRHCalibrationState
    {
        Unknown = -1,
        Started,
        Calibrating,
        Stopped,
        Progress,
        Complete,
    }
}
