/*
 * Names a PAN device, which works through an associated transceiver.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class PANDeviceUID : DeviceUID
    {
        public PANDeviceUID()
        {
        }

        public PANDeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
