/*
 * How far a beacon's position is established: provisional (READY for calibration), being
 * calibrated, calibrated (a FIXED position), or unlocked for recalibration; NotSet before a state
 * is known. CostType is the name the main window's nav text rule gives the calibrated state.
 */
using System;

namespace Ixmebex.Tracking
{
    [Serializable]
    public enum BeaconCalibrationState
    {
        ProvisionalPosition,
        READY = ProvisionalPosition,
        Calibrating,
        Calibrated,
        FIXED = Calibrated,
        Unlocked,
        NotSet,
        CalibrationFailed,
        NotInUse,
        IsFieldCalibrated,
        IsSupraBeacon,
        CostType = Calibrated
    }
}
