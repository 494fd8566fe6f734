/*
 * Names a ship frame.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class ShipReferenceFrameUID : SurfaceVesselReferenceFrameUID
    {
    }
}
