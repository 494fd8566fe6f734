/*
 * Names a depth sensor device. Computed and Manual are fixed UIDs offered beside the real depth
 * devices when a beacon's depth aiding is chosen: depth from the position solution, or a depth
 * typed in by the user.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class DepthDeviceUID : DeviceUID
    {
        public static readonly DepthDeviceUID Computed = new DepthDeviceUID(ComputedValue);

        public static readonly DepthDeviceUID Manual = new DepthDeviceUID(ManualValue);

        private const long ComputedValue = 5;
        private const long ManualValue = 6;

        public DepthDeviceUID()
        {
        }

        private DepthDeviceUID(long nValue) : base(nValue)
        {
        }
    }
}
