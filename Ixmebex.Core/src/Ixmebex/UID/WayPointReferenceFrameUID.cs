/*
 * Names a waypoint frame.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class WayPointReferenceFrameUID : ReferenceFrameUID
    {
    }
}
