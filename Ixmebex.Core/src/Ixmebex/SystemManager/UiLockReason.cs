/*
 * Why the user interface is locked, as flags, so one change can report several reasons at once.
 * Unlocked (no bits) is the only unlocked value. UILR_AnyReason is set alongside the specific
 * reasons whenever the interface is locked at all, so a handler can test for "locked for any
 * reason" with HasFlag. UILR_UiAccessLocked is the lock held while a remote controller has
 * exclusive control; UILR_DongleEnforcedTrackingLock is the lock the security key's settings
 * impose while the system tracks acoustically.
 */
using System;

namespace Ixmebex.SystemManager
{
    [Flags]
    public enum UiLockReason
    {
        Unlocked = 0,
        UILR_AnyReason = 0x01,
        UILR_UiAccessLocked = 0x02,
        UILR_DongleEnforcedTrackingLock = 0x04,
        ApUpdate = 0x08,
        TransceiverUpdate = 0x10
    }
}
