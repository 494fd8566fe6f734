/*
 * Hands a Lodestar state message to five status blocks, each of which reads its own byte range and
 * raises or clears its alarms, then combines their integrities. All blocks share one source UID
 * and publisher. Integrity reflects only the most recent CheckStatusBlockMessage call.
 */
using System.Collections.Generic;

using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.AlarmModel;
using Ixmebex.Communication;
using System.Xml.Serialization;
using Ixmebex.INS.Interface;


namespace Ixmebex.INS.LodestarStatus
{
    /// <summary>
    /// This class manages the bits within the Message STATE
    /// </summary>
    internal class LodestarStatus
    {
        /// <summary>
        /// The order of this list sets the order in which blocks process a message and publish
        /// their alarm changes.
        /// </summary>
        List<LodestarStatusBlock> m_StatusBlocks = new List<LodestarStatusBlock>();

        public LodestarStatus(DeviceUID uidSource, IDeviceAlarmsAndEventsPublisher iDeviceAlarmsEventsPublisher)
        {
            m_StatusBlocks.Add(new IMUStatusBlock(uidSource, iDeviceAlarmsEventsPublisher));
            m_StatusBlocks.Add(new CommsStatusBlock(uidSource, iDeviceAlarmsEventsPublisher));
            m_StatusBlocks.Add(new CCAStatusBlock(uidSource, iDeviceAlarmsEventsPublisher));
            m_StatusBlocks.Add(new AHRSStatusBlock(uidSource, iDeviceAlarmsEventsPublisher));
            m_StatusBlocks.Add(new AINSStatusBlock(uidSource, iDeviceAlarmsEventsPublisher));
        }

        /// <summary>
        /// Get the status integrity from all reported blocks.
        /// </summary>
        public LodestarIntegrity Integrity
        {
            get
            {
                // Starts at Good and keeps the lowest enum value seen, so a single block with a
                // lower value decides the result; blocks that never change m_Integrity always
                // count as Good.
                LodestarIntegrity readingIntegrity = LodestarIntegrity.OK;
                foreach (LodestarStatusBlock statusBlock in m_StatusBlocks)
                {
                    LodestarIntegrity blockIntegrity = statusBlock.Integrity;
                    if (blockIntegrity < readingIntegrity)
                    {
                        readingIntegrity = blockIntegrity;
                    }
                }
                return readingIntegrity;
            }

        }

        public void CheckStatusBlockMessage(byte[] stateMessage)
        {
            // Every block gets the whole message and cuts out its own range, so the message must
            // reach the highest index used (byte 41 for the AINS block) or Array.Copy throws.
            foreach (LodestarStatusBlock statusBlock in m_StatusBlocks)
            {
                statusBlock.CheckLodestarState(stateMessage);
            }
        }

    }
}
