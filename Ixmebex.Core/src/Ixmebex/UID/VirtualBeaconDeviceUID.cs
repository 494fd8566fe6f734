/*
 * Names the virtual beacon that stands for one group-mode interrogation group, so the scheduler
 * can address a whole group like a single device.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class VirtualBeaconDeviceUID : DeviceUID
    {
    }
}
