/*
 * Common base of the devices that take part in acoustic ranging, beacons and transceivers, so
 * callers can tell acoustic devices from the rest with one type test.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public abstract class AcousticDeviceUID : DeviceUID
    {
        protected AcousticDeviceUID()
        {
        }

        protected AcousticDeviceUID(long nValue) : base(nValue)
        {
        }

        protected AcousticDeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
