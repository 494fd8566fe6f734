/*
 * One timed send waiting in a port's queue: the bytes, the PC time they are due, and the port that
 * sends them. The port's scheduler tick calls Execute once the time has come, which sends them at
 * once through the port.
 */
namespace Ixmebex.Communication
{
    using Ixmebex.Helpers;
    using Ixmebex.Time;

    public class ScheduledData
    {
        private readonly byte[] m_Data;
        private readonly ICommunicationDevice m_Port;

        public ScheduledData(PCInstrumentTime transmissionTime, byte[] data, ICommunicationDevice port)
        {
            TransmissionTime = transmissionTime;
            m_Data = data;
            m_Port = port;
        }

        public PCInstrumentTime TransmissionTime { get; private set; }

        public bool Execute()
        {
            return m_Port.Transmit(m_Data);
        }
    }
}
