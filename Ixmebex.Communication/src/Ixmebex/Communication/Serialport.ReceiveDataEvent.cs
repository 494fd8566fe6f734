/*
 * A plain receive callback for owners of a Serialport that want each received block as it is,
 * without the reference-passing reception delegates. Assigning ReceiveDataEvent hooks a relay into
 * the port's reception event (once, however often it is set); every block the port reads is then handed to it.
 */
namespace Ixmebex.Communication
{
    public partial class Serialport
    {
        public delegate void DataReceivedEvent(byte[] data);

        private DataReceivedEvent m_ReceiveDataCallback;

        public DataReceivedEvent ReceiveDataEvent
        {
            get { return m_ReceiveDataCallback; }
            set
            {
                m_ReceiveDataEvent -= RelayReceivedData;
                m_ReceiveDataEvent += RelayReceivedData;
                m_ReceiveDataCallback = value;
            }
        }

        private bool RelayReceivedData(ref byte[] data)
        {
            DataReceivedEvent callback = m_ReceiveDataCallback;
            if (callback != null)
            {
                callback(data);
            }
            return true;
        }
    }
}
