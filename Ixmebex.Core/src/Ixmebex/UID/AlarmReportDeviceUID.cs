/*
 * Names the alarm report output device.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class AlarmReportDeviceUID : DeviceUID
    {
        public AlarmReportDeviceUID()
        {
        }

        public AlarmReportDeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
