/*
 * Names a report (telegram output) device.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class ReportDeviceUID : DeviceUID
    {
        public ReportDeviceUID()
        {
        }

        public ReportDeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
