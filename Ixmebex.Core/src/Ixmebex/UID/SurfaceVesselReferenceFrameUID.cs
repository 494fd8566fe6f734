/*
 * Names a surface vessel frame; ship, rig and USV derive from it.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class SurfaceVesselReferenceFrameUID : VehicleReferenceFrameUID
    {
    }
}
