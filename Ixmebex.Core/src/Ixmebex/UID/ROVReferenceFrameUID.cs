/*
 * Names a remotely operated vehicle frame.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class ROVReferenceFrameUID : VehicleReferenceFrameUID
    {
    }
}
