/*
 * How a tracked frame's state is qualified on its tracking button: plain, with a notification,
 * or with a warning.
 */
using System;

namespace Ixmebex.Tracking
{
    [Serializable]
    public enum StateQualifier
    {
        OK,
        Notification,
        Warning
    }
}
