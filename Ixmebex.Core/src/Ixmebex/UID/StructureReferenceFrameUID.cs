/*
 * Names a tracked subsea structure frame.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class StructureReferenceFrameUID : VehicleReferenceFrameUID
    {
    }
}
