/*
 * An ordered run of time-stamped bytes. Ports deliver one per receive; drivers also use one as a
 * buffer, pushing received bytes on the end and popping complete messages off the front, or
 * cutting them at a terminator. The packet's time is that of its first byte.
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
        /// Removes and returns the nEnd - nStart bytes at the front. The positions are those of
        /// the buffer before the caller's first pop, so a caller cutting several messages out of
        /// one buffer passes each message's start and end as found there.
        /// </summary>
        public List<DataByte> PopData(int nStart, int nEnd)
        {
            int nCount = Math.Min(Math.Max(0, nEnd - nStart), RawData.Count);
            List<DataByte> popped = RawData.GetRange(0, nCount);
            RawData.RemoveRange(0, nCount);
            return popped;
        }

        /// <summary>
        /// Adds the bytes to this buffer and cuts off every complete message, each ending with the
        /// terminator; the bytes after the last terminator stay for the next call.
        /// </summary>
        public List<DataPacket> GetDataPacketFromBytes(List<DataByte> dataBytes, byte[] terminator)
        {
            PushData(dataBytes);
            List<DataPacket> packets = new List<DataPacket>();
            int nStart = 0;
            for (int i = terminator.Length - 1; i < RawData.Count; i++)
            {
                int n = 0;
                while (n < terminator.Length && RawData[i - n].Data == terminator[terminator.Length - 1 - n])
                {
                    n++;
                }
                if (n == terminator.Length && i + 1 - terminator.Length >= nStart)
                {
                    packets.Add(new DataPacket(RawData.GetRange(nStart, i + 1 - nStart)));
                    nStart = i + 1;
                }
            }
            RawData.RemoveRange(0, nStart);
            return packets;
        }

        public void Clear()
        {
            RawData.Clear();
        }
    }
}
