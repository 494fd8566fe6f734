/*
 * Names a device whose kind is not known yet, such as one being identified on a port.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class GenericDeviceUID : DeviceUID
    {
        public GenericDeviceUID()
        {
        }

        public GenericDeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
