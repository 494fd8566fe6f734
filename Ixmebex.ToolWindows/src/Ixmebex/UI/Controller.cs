/*
 * Declares only enums: one tags a device's role, the other a calibration run's stage.
 */
using System;
using Microsoft.Win32;

namespace Ixmebex.UI
{
    public enum PRHDeviceType
    {
        Reference1,
        Reference2,
        Calibrating
    };

    public enum PRHCalibrationState
    {
        /// <summary>
        /// Each stage has a fixed integer, and Unknown alone is negative.
        /// </summary>
        Unknown = -1,
        Started = 0,
        Calibrating = 1,
        Stopped = 2,
        Progress = 3,
        DataAcquisitionComplete = 4,
        ProcessingCompletedOK = 5,
        ProcessingFailed = 6,
        ProcessingCancelled = 7
    }

}
