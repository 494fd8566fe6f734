/*
 * Names a position sensor device, such as a GNSS receiver.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class PositionDeviceUID : DeviceUID
    {
        public static string Name => "GPS";

        public PositionDeviceUID()
        {
        }

        public PositionDeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
