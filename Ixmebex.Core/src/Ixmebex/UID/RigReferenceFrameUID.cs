/*
 * Names a rig frame.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class RigReferenceFrameUID : SurfaceVesselReferenceFrameUID
    {
    }
}
