/*
 * Names an iWand communications device.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class iWandDeviceUID : DeviceUID
    {
    }
}
