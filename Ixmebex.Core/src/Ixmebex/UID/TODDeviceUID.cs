/*
 * Names a time-of-day source device.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class TODDeviceUID : DeviceUID
    {
        public TODDeviceUID()
        {
        }

        public TODDeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
