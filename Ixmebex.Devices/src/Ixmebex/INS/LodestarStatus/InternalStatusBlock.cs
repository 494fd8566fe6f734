/*
 * Status block whose check does nothing, so it keeps no alarms, sets no byte range and its
 * Integrity always stays Good.
 */
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;


namespace Ixmebex.INS.LodestarStatus
{
    internal class InternalStatusBlock : LodestarStatusBlock
    {
        public InternalStatusBlock(DeviceUID uidSource, IDeviceAlarmsAndEventsPublisher iDeviceAlarmsEventsPublisher)
            : base(uidSource, iDeviceAlarmsEventsPublisher)
        {
        }

        public override void CheckLodestarState(byte[] stateMessage)
        {
        }

    }
}
