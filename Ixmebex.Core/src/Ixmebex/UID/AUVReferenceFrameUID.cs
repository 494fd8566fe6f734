/*
 * Names an autonomous underwater vehicle frame.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class AUVReferenceFrameUID : VehicleReferenceFrameUID
    {
    }
}
