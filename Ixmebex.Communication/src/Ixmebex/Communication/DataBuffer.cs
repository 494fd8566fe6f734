/*
 * One complete reply handed from a driver's receive side to the command waiting for it: the reply
 * bytes and the instrument time of its first byte. Text replies are held in the system default
 * encoding, the one readers decode them with. An aborted buffer carries no data and tells the
 * waiting command to stop trying.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Text;
    using Ixmebex.Helpers;

    [Serializable]
    public class DataBuffer
    {
        private readonly byte[] m_Data;
        private readonly InstrumentTime m_TimeStamp;

        public DataBuffer(byte[] data, InstrumentTime timeStamp, double dReserved = 0.0, long lReserved = 0L)
        {
            m_Data = data != null ? (byte[])data.Clone() : new byte[0];
            m_TimeStamp = timeStamp;
        }

        public DataBuffer(string sData, InstrumentTime timeStamp, double dReserved = 0.0, long lReserved = 0L)
            : this(Encoding.Default.GetBytes(sData ?? String.Empty), timeStamp)
        {
        }

        public DataBuffer(DataBuffer other)
            : this(other.m_Data, other.m_TimeStamp)
        {
            Aborted = other.Aborted;
        }

        public DataBuffer(bool bAborted)
            : this(new byte[0], InstrumentTime.MinValue)
        {
            Aborted = bAborted;
        }

        public bool Aborted { get; private set; }

        public byte[] GetDataAsArray()
        {
            return (byte[])m_Data.Clone();
        }

        public InstrumentTime GetTimeStamp()
        {
            return m_TimeStamp;
        }
    }
}
