/*
 * Names a sound velocity sensor device.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class SoundSpeedDeviceUID : DeviceUID
    {
        public SoundSpeedDeviceUID()
        {
        }

        public SoundSpeedDeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
