/*
 * Which crossing of a frame's depth threshold raises its alarm: rising above it, or falling
 * below it (In, the default, watches the object falling in below the threshold).
 */
using System;

namespace Ixmebex.Tracking
{
    [Serializable]
    public enum DepthThresholdTransition
    {
        Rising,
        Falling,
        In = Falling
    }
}
