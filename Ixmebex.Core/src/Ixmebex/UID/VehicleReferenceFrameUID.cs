/*
 * Names a vehicle frame; the surface vessel and subsea vehicle kinds derive from it.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class VehicleReferenceFrameUID : ReferenceFrameUID
    {
    }
}
