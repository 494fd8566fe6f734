/*
 * Names a remote control device, an external controller of the system.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class RCDDeviceUID : DeviceUID
    {
        public RCDDeviceUID()
        {
        }

        public RCDDeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
