/*
 * Names an ERA (event and release) device.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class ERA_DeviceUID : DeviceUID
    {
        public ERA_DeviceUID()
        {
        }

        public ERA_DeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
