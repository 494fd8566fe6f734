/*
 * Which crossing of a frame's watch circle raises its alarm: entering it, or leaving it (Out,
 * the default, watches the object going out of the circle).
 */
using System;

namespace Ixmebex.Tracking
{
    [Serializable]
    public enum WatchCircleTransition
    {
        Entering,
        Leaving,
        Out = Leaving
    }
}
