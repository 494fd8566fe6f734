/*
 * Names a signal tower (status light) device.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class SignalTowerDeviceUID : DeviceUID
    {
        public SignalTowerDeviceUID()
        {
        }

        public SignalTowerDeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
