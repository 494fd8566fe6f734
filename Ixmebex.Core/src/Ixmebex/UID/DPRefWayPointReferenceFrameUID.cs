/*
 * Names the dynamic positioning reference waypoint.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class DPRefWayPointReferenceFrameUID : WayPointReferenceFrameUID
    {
    }
}
