/*
 * Reads the CCA status bits from message bytes 24 to 31 and raises or clears four alarms. It uses
 * the overload without integrity, so its Integrity always stays Good.
 */
using System.Collections;

using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Communication;

namespace Ixmebex.INS.LodestarStatus
{
    internal class CCAStatusBlock : LodestarStatusBlock
    {
        public CCAStatusBlock(DeviceUID uidSource, IDeviceAlarmsAndEventsPublisher iDeviceAlarmsEventsPublisher) 
            : base(uidSource, iDeviceAlarmsEventsPublisher)
        {
            SetBlockIndexes(24, 31);
        }

        public override void CheckLodestarState(byte[] stateMessage)
        {
            if (stateMessage != null)
            {
                byte[] messageBlock = GetStatusBlockFromBytes(stateMessage);
                if (messageBlock != null)
                {
                    BitArray ba = new BitArray(messageBlock);
                    if (ba != null)
                    {
                        // Bits 18 to 21 are bits 2 to 5 of message byte 26. Sensor 1 is read from
                        // bit 20 and sensor 2 from bit 19, so their order differs from the order
                        // of the bits.
                        UpdateLodestarAlarms(INSDeviceAlarms.CCAMemoryFault, ba.Get(18));
                        UpdateLodestarAlarms(INSDeviceAlarms.CCASensor1Fault, ba.Get(20));
                        UpdateLodestarAlarms(INSDeviceAlarms.CCASensor2Fault, ba.Get(19));
                        UpdateLodestarAlarms(INSDeviceAlarms.CCAStarboardPurgeFault, ba.Get(21));
                    }
                }

            }
        }

    }
}
