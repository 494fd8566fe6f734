/*
 * Names a heading sensor device. Computed and Manual are fixed UIDs offered beside the real
 * heading devices when a frame's heading source is chosen: heading worked out by the filters, or a
 * heading typed in by the user.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class HeadingDeviceUID : DeviceUID
    {
        public static readonly HeadingDeviceUID Computed = new HeadingDeviceUID(ComputedValue);

        public static readonly HeadingDeviceUID Manual = new HeadingDeviceUID(ManualValue);

        public static string Name => "Heading";

        private const long ComputedValue = 2;
        private const long ManualValue = 3;

        public HeadingDeviceUID()
        {
        }

        public HeadingDeviceUID(long nValue) : base(nValue)
        {
        }

        public HeadingDeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
