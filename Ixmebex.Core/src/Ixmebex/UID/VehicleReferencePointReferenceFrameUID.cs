/*
 * Names a reference point fixed on a vehicle.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class VehicleReferencePointReferenceFrameUID : ReferenceFrameUID
    {
    }
}
