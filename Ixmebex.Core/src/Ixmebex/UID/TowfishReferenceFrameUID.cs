/*
 * Names a towfish frame.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class TowfishReferenceFrameUID : VehicleReferenceFrameUID
    {
    }
}
