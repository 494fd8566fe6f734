/*
 * Choices for quick track beacons when the tool closes, each with a Description text. Values run
 * from 0 to 2, so LeaveAsQuickTrack is the default.
 */
using System;
using System.ComponentModel;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// Possible actions on quick track beacons
    /// </summary>
    public enum ActionOnToolClose
    {
        [Description("Keep Quick Track Beacons")]
        LeaveAsQuickTrack,
        [Description("Convert To Permanent Beacons")]
        ConvertToPerm,
        [Description("Remove Beacons")]
        Remove
    }
}
