/*
 * Names an attitude and heading reference system device (compass with pitch and roll).
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class ScoutAHRSDeviceUID : DeviceUID
    {
        public ScoutAHRSDeviceUID()
        {
        }

        public ScoutAHRSDeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
