/*
 * Reads the AINS status bits from message bytes 34 to 41 and raises or clears six alarms. It
 * stores Suspect as its integrity if any of them is set.
 */
using System.Collections;

using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Communication;
using Ixmebex.INS.Interface;

namespace Ixmebex.INS.LodestarStatus
{
    internal class AINSStatusBlock : LodestarStatusBlock
    {

        public AINSStatusBlock(DeviceUID uidSource, IDeviceAlarmsAndEventsPublisher iDeviceAlarmsEventsPublisher) : 
            base(uidSource, iDeviceAlarmsEventsPublisher)
        {
            SetBlockIndexes(34, 41);
        }

        public override void CheckLodestarState(byte[] stateMessage)
        {
            LodestarIntegrity readIntegrity = LodestarIntegrity.OK;

            if (stateMessage != null)
            {
                byte[] messageBlock= GetStatusBlockFromBytes(stateMessage);
                
                if (messageBlock != null)
                {
                    // BitArray numbers bits from the least significant bit of the first byte. So
                    // bit 32 is bit 0 of block byte 4 (message byte 38), bits 32 to 36 are that
                    // byte's low five bits, and bit 31 is the top bit of message byte 37.
                    BitArray ba = new BitArray(messageBlock);
                    if (ba != null)
                    {
                        UpdateLodestarAlarms(INSDeviceAlarms.AINSUnitFault1, ba.Get(32), ref readIntegrity);
                        UpdateLodestarAlarms(INSDeviceAlarms.AINSUnitFault2, ba.Get(33), ref readIntegrity);
                        UpdateLodestarAlarms(INSDeviceAlarms.AINSProcessingFault, ba.Get(34), ref readIntegrity);
                        UpdateLodestarAlarms(INSDeviceAlarms.AINSVoltageFault, ba.Get(35), ref readIntegrity);
                        UpdateLodestarAlarms(INSDeviceAlarms.AINSUSBCardFault, ba.Get(36), ref readIntegrity);

                        // Shares the same integrity variable, so a calibration request on its own
                        // also makes the block Suspect.
                        UpdateLodestarAlarms(INSDeviceAlarms.PrimaryCalibrationRequest, ba.Get(31), ref readIntegrity);

                        // Set only after a non-null message; a null message keeps the previous
                        // integrity.
                        m_Integrity = readIntegrity;
                    }

                }
            }
        }

    }
}
