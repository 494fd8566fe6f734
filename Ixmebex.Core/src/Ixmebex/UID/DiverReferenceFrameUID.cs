/*
 * Names a diver frame.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class DiverReferenceFrameUID : VehicleReferenceFrameUID
    {
    }
}
