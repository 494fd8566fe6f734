/*
 * Names an inertial navigation device. Its name carries the USBL it is paired with; a standalone
 * INS drops that part when it is named.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class INSDeviceUID : DeviceUID
    {
        public static string Name => "INS USBL";

        public INSDeviceUID()
        {
        }

        public INSDeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
