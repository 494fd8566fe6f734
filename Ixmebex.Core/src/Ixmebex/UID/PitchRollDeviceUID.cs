/*
 * Names a pitch and roll sensor device. Internal is the fixed UID offered beside the real devices
 * when a frame's attitude source is chosen, meaning the frame's own internal sensor.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class PitchRollDeviceUID : DeviceUID
    {
        public static readonly PitchRollDeviceUID Internal = new PitchRollDeviceUID(InternalValue);

        public static string Name => "PitchRoll";

        private const long InternalValue = 4;

        public PitchRollDeviceUID()
        {
        }

        public PitchRollDeviceUID(long nValue) : base(nValue)
        {
        }
    }
}
