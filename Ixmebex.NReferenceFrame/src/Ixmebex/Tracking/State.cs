/*
 * Whether a reference frame is being tracked. Tracked, Active, ENABLED, Operational and
 * ConfidentIterated (the main window's nav text) are the other names callers use for Tracking;
 * LOCATION_UPDATE_PENDING is a new frame's state before its first update.
 */
using System;

namespace Ixmebex.Tracking
{
    [Serializable]
    public enum State
    {
        NotSet,
        NotTracking,
        Tracking,
        Tracked = Tracking,
        Active = Tracking,
        ENABLED = Tracking,
        Operational = Tracking,
        LOCATION_UPDATE_PENDING,
        Deleted,
        ConfidentIterated = Tracking
    }
}
