/*
 * Names a beacon (transponder) device and its reference frame.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class BeaconDeviceUID : AcousticDeviceUID
    {
        public static string Name => "Beacon";

        public BeaconDeviceUID()
        {
        }

        public BeaconDeviceUID(long nValue) : base(nValue)
        {
        }

        public BeaconDeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
