/*
 * An ordered run of time-stamped bytes. Ports deliver one per receive; drivers also use one as a
 * buffer, pushing received bytes on the end and popping complete messages off the front. The
 * packet's time is that of its first byte.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixmebex.Helpers;
    using Ixmebex.Time;

    [Serializable]
    public class DataPacket
    {
        public DataPacket()
        {
            RawData = new List<DataByte>();
        }

        public DataPacket(List<DataByte> dataBytes)
        {
            RawData = dataBytes ?? new List<DataByte>();
        }

        public List<DataByte> RawData { get; private set; }

        public int Count
        {
            get { return RawData.Count; }
        }

        /// <summary>
        /// Time of the first byte; MinValue for an empty packet.
        /// </summary>
        public InstrumentTime Timestamp
        {
            get { return RawData.Count > 0 ? RawData[0].TimeStamp : InstrumentTime.MinValue; }
        }

        public byte[] GetBytes()
        {
            return RawData.Select(b => b.Data).ToArray();
        }

        public void PushData(List<DataByte> dataBytes)
        {
            RawData.AddRange(dataBytes);
        }

        /// <summary>
        /// Returns the bytes from nStart up to, not including, nEnd, and removes every byte before
        /// nEnd, so anything ahead of nStart is dropped.
        /// </summary>
        public List<DataByte> PopData(int nStart, int nEnd)
        {
            nEnd = Math.Min(nEnd, RawData.Count);
            List<DataByte> popped = RawData.GetRange(nStart, Math.Max(0, nEnd - nStart));
            RawData.RemoveRange(0, nEnd);
            return popped;
        }

        public void Clear()
        {
            RawData.Clear();
        }
    }
}
