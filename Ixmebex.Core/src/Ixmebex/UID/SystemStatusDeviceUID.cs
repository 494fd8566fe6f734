/*
 * Names the system status output device.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class SystemStatusDeviceUID : DeviceUID
    {
        public SystemStatusDeviceUID()
        {
        }

        public SystemStatusDeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
