/*
 * Picks the transceiver that interrogates in the next ranging cycle: of the transceivers enabled
 * for tracking that can transmit, the one whose last interrogation (the use tick the programmer
 * records in the shared registers) is oldest, so interrogation rotates between transmitters.
 * Returns null when no transceiver can transmit.
 */
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
    public class InterrogatorSelector
    {
        private readonly ISystemInterface m_ISystem;
        private readonly Registers m_pRegisters;

        public InterrogatorSelector(ISystemInterface pISystem, Registers pRegisters)
        {
            m_ISystem = pISystem;
            m_pRegisters = pRegisters;
        }

        public DeviceUID Search()
        {
            DeviceUID interrogator = null;
            PCInstrumentTime oldestUse = PCInstrumentTime.MaxValue;

            foreach (DeviceUID tcvr in m_ISystem.GetTransceivers(true))
            {
                if (tcvr == null || !m_ISystem.IsTcvrTransmitter(tcvr))
                    continue;

                PCInstrumentTime lastUsed = m_pRegisters.GetDeviceInterrogationUseTick(tcvr);
                if (interrogator == null || lastUsed < oldestUse)
                {
                    interrogator = tcvr;
                    oldestUse = lastUsed;
                }
            }

            return interrogator;
        }
    }
}
