/*
 * Status block for the AHRS that reads nothing: its check is empty, it keeps no alarms, no byte
 * range is set and its Integrity always stays Good.
 */
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;

namespace Ixmebex.INS.LodestarStatus
{
    internal class AHRSStatusBlock : LodestarStatusBlock
    {
        public AHRSStatusBlock(DeviceUID uidSource, IDeviceAlarmsAndEventsPublisher iDeviceAlarmsEventsPublisher)
            : base(uidSource, iDeviceAlarmsEventsPublisher)
        {
        }

        public override void CheckLodestarState(byte[] stateMessage)
        {
        }

    }
}
