/*
 * Names the frame that groups the beacons of an array.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class BeaconGroupReferenceFrameUID : ReferenceFrameUID
    {
    }
}
