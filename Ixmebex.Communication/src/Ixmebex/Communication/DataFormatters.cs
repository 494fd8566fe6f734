/*
 * Byte stuffing and checksums for device telegrams. A stuffed frame is DLE STX, the body with
 * every DLE doubled, then DLE ETX, the framing RCDataFrame also uses. Text commands get CR LF and,
 * when asked, four hex digits of the 16-bit sum of their characters, the form the GDT reply check
 * (ChecksumChecker.SUM) expects; binary telegrams get a trailing XOR byte instead. UnByteStuffEx
 * cuts received bytes into frames and keeps an unfinished frame for the next call, so each port
 * keeps its own instance. The NMEA helpers give and check the "*hh" sentence checksum.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;

    public class DataFormatters
    {
        private const byte DLE = 0x10;
        private const byte STX = 0x02;
        private const byte ETX = 0x03;

        private List<DataByte> m_Frame;
        private bool m_bAfterDLE;

        public string ByteStuff(string sData, bool bAddChecksum)
        {
            return _ByteStuff(sData, bAddChecksum);
        }

        public static string _ByteStuff(string sData, bool bAddChecksum)
        {
            string sBody = sData + "\r\n";
            if (bAddChecksum)
            {
                ushort nSum = 0;
                foreach (char c in sBody)
                {
                    nSum = (ushort)(nSum + c);
                }
                sBody += nSum.ToString("X4");
            }
            return Encoding.Default.GetString(Frame(Encoding.Default.GetBytes(sBody)).ToArray());
        }

        public List<byte> ByteStuffNoCrLf(List<byte> data, bool bAddChecksum)
        {
            List<byte> body = new List<byte>(data);
            if (bAddChecksum)
            {
                byte nXor = 0;
                foreach (byte b in data)
                {
                    nXor ^= b;
                }
                body.Add(nXor);
            }
            return Frame(body);
        }

        private static List<byte> Frame(IEnumerable<byte> body)
        {
            List<byte> frame = new List<byte> { DLE, STX };
            foreach (byte b in body)
            {
                frame.Add(b);
                if (b == DLE)
                {
                    frame.Add(DLE);
                }
            }
            frame.Add(DLE);
            frame.Add(ETX);
            return frame;
        }

        /// <summary>
        /// The complete frames found so far, unstuffed, each byte keeping its time. Bytes outside a
        /// frame are dropped; DLE STX inside a frame starts it again.
        /// </summary>
        public DataByte[][] UnByteStuffEx(DataByte[] data)
        {
            List<DataByte[]> frames = new List<DataByte[]>();
            foreach (DataByte db in data)
            {
                if (m_bAfterDLE)
                {
                    m_bAfterDLE = false;
                    if (db.Data == STX)
                    {
                        m_Frame = new List<DataByte>();
                    }
                    else if (db.Data == ETX)
                    {
                        if (m_Frame != null && m_Frame.Count > 0)
                        {
                            frames.Add(m_Frame.ToArray());
                        }
                        m_Frame = null;
                    }
                    else if (m_Frame != null)
                    {
                        m_Frame.Add(db);
                    }
                }
                else if (db.Data == DLE)
                {
                    m_bAfterDLE = true;
                }
                else if (m_Frame != null)
                {
                    m_Frame.Add(db);
                }
            }
            return frames.ToArray();
        }

        /// <summary>
        /// The bytes as text in the system default encoding; null for no bytes.
        /// </summary>
        public static string GetStringFromDataByteArray(DataByte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }
            byte[] bytes = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                bytes[i] = data[i].Data;
            }
            return Encoding.Default.GetString(bytes);
        }

        /// <summary>
        /// "*" and two uppercase hex digits: the XOR of the characters after the leading '$' or
        /// '!' up to any '*'.
        /// </summary>
        public static string GetNMEAChecksumString(string sSentence)
        {
            return "*" + NMEAChecksum(sSentence).ToString("X2");
        }

        public static bool CheckNMEAChecksum(string sSentence, string sChecksum)
        {
            int nChecksum;
            return Int32.TryParse(sChecksum, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out nChecksum)
                   && nChecksum == NMEAChecksum(sSentence);
        }

        private static byte NMEAChecksum(string sSentence)
        {
            byte nXor = 0;
            int nStart = (sSentence.Length > 0 && (sSentence[0] == '$' || sSentence[0] == '!')) ? 1 : 0;
            for (int i = nStart; i < sSentence.Length && sSentence[i] != '*'; i++)
            {
                nXor ^= (byte)sSentence[i];
            }
            return nXor;
        }
    }
}
