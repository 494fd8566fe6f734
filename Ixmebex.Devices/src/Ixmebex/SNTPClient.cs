/*
 * The client side of the simple network time protocol (48-byte packets, timestamps in seconds
 * since 1900 as 32.32 fixed point). GetTimeRequestPacket builds a version 4 client request
 * stamped with the current common time and the poll interval taken from the update rate.
 * IsResponseValid accepts only a complete server (or broadcast) reply from a synchronised server
 * of stratum 1 to 15. ParseData works out the round-trip delay and the local clock offset from the
 * four timestamps (request sent, received by the server, reply sent, reply arrived), moves common
 * time by that offset and marks the time provider as network synchronised;
 * SetTimeSourceBackToPC hands common time back to the PC clock.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Communication;
using Ixmebex.Helpers;
using Ixmebex.Time;

namespace Ixmebex
{
    public enum SNTPLeapIndicator
    {
        NoWarning,
        LastMinute61Seconds,
        LastMinute59Seconds,
        Alarm
    }

    public enum SNTPMode
    {
        Reserved,
        SymmetricActive,
        SymmetricPassive,
        Client,
        Server,
        Broadcast,
        ReservedNTPControl,
        ReservedPrivate
    }

    public enum SNTPStratum
    {
        Unspecified,
        PrimaryReference,
        SecondaryReference,
        Reserved
    }

    public class SNTPClient
    {
        private const int PacketLength = 48;
        private const int ReferenceIDIndex = 12;
        private const int RootDispersionIndex = 8;
        private const int OriginateTimestampIndex = 24;
        private const int ReceiveTimestampIndex = 32;
        private const int TransmitTimestampIndex = 40;

        private static readonly DateTime NTPEpoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly ITimeProvider m_iTimeProvider;

        public SNTPClient(ITimeProvider iTimeProvider)
        {
            m_iTimeProvider = iTimeProvider;
        }

        /// <summary>
        /// Seconds between requests; sent to the server as the poll interval (log2 seconds, 4 to 17).
        /// </summary>
        public int UpdateRateInSec { get; set; } = 600;

        public byte[] GetTimeRequestPacket()
        {
            byte[] packet = new byte[PacketLength];
            packet[0] = (byte)((int)SNTPLeapIndicator.NoWarning << 6 | 4 << 3 | (int)SNTPMode.Client);
            packet[2] = (byte)Math.Max(4, Math.Min(17, (int)Math.Round(Math.Log(Math.Max(1, UpdateRateInSec), 2))));
            WriteTimestamp(packet, TransmitTimestampIndex, m_iTimeProvider.ConvertToCommonTime(PCInstrumentTime.Now));
            return packet;
        }

        public bool IsResponseValid(List<DataByte> data)
        {
            if (data == null || data.Count < PacketLength)
            {
                return false;
            }

            SNTPMode eMode = (SNTPMode)(data[0].Data & 0x07);
            SNTPLeapIndicator eLeap = (SNTPLeapIndicator)(data[0].Data >> 6);
            byte nStratum = data[1].Data;
            return (eMode == SNTPMode.Server || eMode == SNTPMode.Broadcast)
                && eLeap != SNTPLeapIndicator.Alarm
                && nStratum >= 1 && nStratum <= 15
                && ReadTimestamp(data, TransmitTimestampIndex) != CommonTime.MinValue;
        }

        public SNTPInfo ParseData(List<DataByte> data, InstrumentTime timeOfArrival)
        {
            CommonTime t1 = ReadTimestamp(data, OriginateTimestampIndex);
            CommonTime t2 = ReadTimestamp(data, ReceiveTimestampIndex);
            CommonTime t3 = ReadTimestamp(data, TransmitTimestampIndex);
            CommonTime t4 = m_iTimeProvider.ConvertToCommonTime(timeOfArrival);

            // A broadcast reply answers no request, so it carries no originate time: the offset is
            // then taken from the transmit time alone.
            TimeSpan roundTrip = t1 == CommonTime.MinValue ? TimeSpan.Zero : (t4 - t1) - (t3 - t2);
            TimeSpan offset = t1 == CommonTime.MinValue
                ? t3 - t4
                : TimeSpan.FromTicks(((t2 - t1).Ticks + (t3 - t4).Ticks) / 2);

            byte nStratum = data[1].Data;
            SNTPStratum eStratum = nStratum == 0 ? SNTPStratum.Unspecified
                                 : nStratum == 1 ? SNTPStratum.PrimaryReference
                                 : nStratum <= 15 ? SNTPStratum.SecondaryReference
                                 : SNTPStratum.Reserved;

            string sReferenceID = eStratum == SNTPStratum.PrimaryReference
                ? new string(new[] { (char)data[ReferenceIDIndex].Data, (char)data[ReferenceIDIndex + 1].Data, (char)data[ReferenceIDIndex + 2].Data, (char)data[ReferenceIDIndex + 3].Data }).TrimEnd('\0')
                : string.Format("{0}.{1}.{2}.{3}", data[ReferenceIDIndex].Data, data[ReferenceIDIndex + 1].Data, data[ReferenceIDIndex + 2].Data, data[ReferenceIDIndex + 3].Data);

            double dRootDispersionMs = ReadUInt32(data, RootDispersionIndex) / 65536.0 * 1000.0;

            SNTPInfo info = new SNTPInfo((SNTPLeapIndicator)(data[0].Data >> 6),
                                         (byte)((data[0].Data >> 3) & 0x07),
                                         (SNTPMode)(data[0].Data & 0x07),
                                         eStratum,
                                         t3,
                                         Math.Pow(2, (sbyte)data[3].Data) * 1000.0,
                                         (uint)Math.Pow(2, data[2].Data),
                                         sReferenceID,
                                         dRootDispersionMs,
                                         (int)roundTrip.TotalMilliseconds,
                                         offset);

            m_iTimeProvider.SetExternalCommonTime(new TimeProvider.CommonTimeEventArgs(m_iTimeProvider.ConvertToCommonTime(PCInstrumentTime.Now) + offset));
            m_iTimeProvider.SetTimeSource(ETimeSource.Network);
            m_iTimeProvider.SetUTCSynchronisedFlag(true);
            return info;
        }

        public void SetTimeSourceBackToPC()
        {
            m_iTimeProvider.SetTimeSource(ETimeSource.Internal);
            m_iTimeProvider.SetUTCSynchronisedFlag(false);
        }

        private static uint ReadUInt32(List<DataByte> data, int nIndex)
        {
            return (uint)data[nIndex].Data << 24 | (uint)data[nIndex + 1].Data << 16 | (uint)data[nIndex + 2].Data << 8 | data[nIndex + 3].Data;
        }

        private static CommonTime ReadTimestamp(List<DataByte> data, int nIndex)
        {
            ulong nSeconds = ReadUInt32(data, nIndex);
            ulong nFraction = ReadUInt32(data, nIndex + 4);
            if (nSeconds == 0 && nFraction == 0)
            {
                return CommonTime.MinValue;
            }

            long nTicks = (long)(nSeconds * (ulong)TimeSpan.TicksPerSecond + (nFraction * (ulong)TimeSpan.TicksPerSecond >> 32));
            return new CommonTime(NTPEpoch.Ticks + nTicks);
        }

        private static void WriteTimestamp(byte[] packet, int nIndex, CommonTime time)
        {
            long nTicks = time.Ticks - NTPEpoch.Ticks;
            ulong nSeconds = (ulong)(nTicks / TimeSpan.TicksPerSecond);
            ulong nFraction = ((ulong)(nTicks % TimeSpan.TicksPerSecond) << 32) / (ulong)TimeSpan.TicksPerSecond;
            ulong nValue = nSeconds << 32 | nFraction;
            for (int i = 0; i < 8; i++)
            {
                packet[nIndex + i] = (byte)(nValue >> (56 - 8 * i));
            }
        }
    }
}
