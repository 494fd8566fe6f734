/*
 * Names a guidance output device.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class GuidanceDeviceUID : DeviceUID
    {
        public GuidanceDeviceUID()
        {
        }

        public GuidanceDeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
