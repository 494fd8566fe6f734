/*
 * How far a beacon's position is established: provisional (READY for calibration), being
 * calibrated, calibrated (a FIXED position), or unlocked for recalibration; NotSet before a state
 * is known.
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
        CostType,
        IsFieldCalibrated,
        IsSupraBeacon,
        InReference
    }
}
