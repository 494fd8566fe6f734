/*
 * Names an unmanned surface vehicle frame.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class USVReferenceFrameUID : SurfaceVesselReferenceFrameUID
    {
    }
}
