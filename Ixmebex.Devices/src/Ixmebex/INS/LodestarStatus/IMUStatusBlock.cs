/*
 * Reads the IMU block at message bytes 8 to 15 and maps a single status bit to one alarm and to
 * the block's integrity.
 */
using System.Collections;

using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Communication;
using Ixmebex.INS.Interface;

namespace Ixmebex.INS.LodestarStatus
{
    internal class IMUStatusBlock : LodestarStatusBlock
    {
        public IMUStatusBlock(DeviceUID uidSource, IDeviceAlarmsAndEventsPublisher iDeviceAlarmsEventsPublisher)
            : base(uidSource, iDeviceAlarmsEventsPublisher)
        {
            SetBlockIndexes(8, 15);
        }

        public override void CheckLodestarState(byte[] stateMessage)
        {
            LodestarIntegrity readIntegrity = LodestarIntegrity.OK;

            if (stateMessage != null)
            {
                byte[] messageBlock= GetStatusBlockFromBytes(stateMessage);
                if (messageBlock != null)
                {
                    BitArray ba = new BitArray(messageBlock);
                    if (ba != null)
                    {
                        // Bit 0 is the least significant bit of message byte 8. When set, it
                        // raises IMUStatus and makes the block Suspect; when clear, the block's
                        // integrity returns to Good for this message.
                        UpdateLodestarAlarms(INSDeviceAlarms.IMUStatus, ba.Get(0), ref readIntegrity);

                        m_Integrity = readIntegrity;
                    }

                }
            }
        }
    }
}
