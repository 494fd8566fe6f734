/*
 * The tracker event IDs the reference-frame manager raises for its monitoring: a message about a
 * reference frame, and a frame's missing sensor data (the kind of data as the second parameter).
 */
using Ixmebex.NTracker;

namespace Ixmebex.NReferenceFrame
{
    public static class ReferenceFrameManagerEvents
    {
        public const int ReferenceFrame = (int)eTrackerEvents.ReferenceFrame;

        public const int MissingReferenceFrameData = (int)eTrackerEvents.MissingReferenceFrameData;
    }
}
