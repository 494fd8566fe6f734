/*
 * The event IDs the tracker and its managers raise through IEventAndAlarm and write with
 * WindowsEvent.Log; the tracker's event resource file gives each ID its text.
 */
using System;

namespace Ixmebex.NTracker
{
    [Serializable]
    public enum eTrackerEvents
    {
        ExceptionCaught = 1,
        DeviceCreateFailed,
        DeviceRemoveFailed,
        ReferenceFrameBeaconCalibrationStateChanged,
        ReferenceFrame,
        MissingReferenceFrameData
    }
}
