/*
 * Turns the hub's timestamped serial stream into bytes with instrument times. Received data is a
 * run of 32-bit big-endian words: an all-ones marker word, then a whole-seconds word, then data
 * words that carry one byte in the low eight bits and a sub-second count in bits 8 to 29.
 * DecodeData first calls FixNshSecondRollover, which may move a leading data word behind the
 * marker and seconds word. It then walks the words in received order. The current second, the
 * previous word and the previous timestamp live in fields, so this state carries across successive
 * receive buffers. Without timestamping, each byte is simply stamped with the PC clock.
 */
namespace Ixmebex.NSH
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Diagnostics;
    using Ixmebex.Helpers;
    using Ixmebex.Communication;
    using Ixmebex.Time;
    using Ixmebex.UID;

    [Serializable]
	public class NCUDataPort : AsynchronousNetworkClient
    {
        /// <summary>
        /// Counts 32-bit words received while timestamping, counted before duplicate words are
        /// dropped; only ResetRawByteCount clears it.
        /// </summary>
        private ulong m_nRawByteCount;
        private bool m_bTimeStamping;
        private bool m_bLastBytesWereSeconds;
        private UInt32 m_nCurrentSecond;
        private bool m_bSecondSynced;
        /// <summary>
        /// When true, a word identical to the one before it is discarded; DontFixDuplicateBytes
        /// turns this off for the life of the instance.
        /// </summary>
        private bool m_bFixDuplicateBytes = true;
        /// <summary>
        /// Starting value for the duplicate check, which differs from the all-ones marker. Because
        /// the field outlives each call, a word repeated across two receive buffers is also
        /// dropped.
        /// </summary>
        private UInt32 m_nPreviousDataWord = 0x3fffffff;
        /// <summary>
        /// Timestamp of the last byte emitted. Each new seconds word resets it to MinValue, so the
        /// first byte after that word is never compared with a byte from the old second.
        /// </summary>
        private InstrumentTime m_previousByteTimestanp = InstrumentTime.MinValue;
        private static Byte[] s_rollover = new Byte[] { 0xff, 0xff, 0xff, 0xff };
        /// <summary>
        /// Minimum gap between logged timestamp-ordering reports; m_lastRolloverFailMessageTime
        /// holds the earliest time the next report may be logged.
        /// </summary>
        private readonly TimeSpan m_minMessageInterval = TimeSpan.FromMinutes(10.0);
        private PCInstrumentTime m_lastRolloverFailMessageTime = PCInstrumentTime.MinValue;
        /// <summary>
        /// Gathers one line per backwards timestamp until the text is logged, then is emptied.
        /// </summary>
        private String m_sRolloverFailMessage = "";
        private Ixmebex.UID.NavControllerDeviceUID m_nshDeviceUID;
        
        public NCUDataPort(IPAddress ipAddress, Int32 nPort, Boolean bTimestamping, ITimeProvider itp, NavControllerDeviceUID nshDeviceUID, Boolean bHighPriority = false ) : base(ipAddress, nPort, itp, bHighPriority )
        {
            m_bTimeStamping = bTimestamping;
            m_nshDeviceUID = nshDeviceUID;

        }

        /// <summary>
        /// Address and port are not set here, and m_nshDeviceUID stays null, so decoded timestamps
        /// carry originator -1.
        /// </summary>
        public NCUDataPort( Boolean bTimestamping, ITimeProvider itp )
        {
            m_TimeProvider = itp;
            m_bTimeStamping = bTimestamping;
        }
        public override object InitializeLifetimeService()
        {
            // This means only one of these is created per AppDomain - that's what we want
            return null;
        }

        /// <summary>
        /// Returns every decoded byte in one packet. An exception is logged, and whatever was
        /// decoded before it is still returned. With timestamping on but no time provider, the
        /// packet is empty.
        /// </summary>
        protected override DataPacket DecodeData(Byte[] actualbytesRead)
        {
            var newReceivedData = new List<DataByte>();

            try
            {
                if (m_bTimeStamping)
                {
                    if (m_TimeProvider != null)
                    {
                        // Reversing the whole buffer reverses the word order and also turns each
                        // big-endian word into native order. That is why the loop below runs from
                        // the end of the array back to the start: it visits the words in the order
                        // they were received.
                        if (BitConverter.IsLittleEndian)
                            Array.Reverse( actualbytesRead, 0, actualbytesRead.Length );

                        FixNshSecondRollover( ref actualbytesRead );

                        m_nRawByteCount += (UInt64)(actualbytesRead.Length / 4);
                        // Offsets step back from Length - 4, so when the length is not a multiple
                        // of four, the leftover bytes at the front of the reversed array are not
                        // read.
                        for (Int32 offset = actualbytesRead.Length - 4; offset >= 0; offset -= 4)
                        {
                            UInt32 nDataWord = BitConverter.ToUInt32(actualbytesRead, offset);

                            if (nDataWord != m_nPreviousDataWord || m_bFixDuplicateBytes == false)
                            {
                                m_nPreviousDataWord = nDataWord;

                                // A marker arms m_bLastBytesWereSeconds, so the next word is taken
                                // as the count of whole seconds rather than as data.
                                if (DataWordIsRollover(nDataWord) && m_bLastBytesWereSeconds == false)
                                {
                                    m_bLastBytesWereSeconds = true;
                                }
                                else if (m_bLastBytesWereSeconds)
                                {
                                    m_nCurrentSecond = nDataWord;
                                    m_bSecondSynced = true;
                                    m_bLastBytesWereSeconds = false;
                                    m_previousByteTimestanp = InstrumentTime.MinValue;
                                }
                                else // got a data byte
                                {
                                    var actualByte = (byte)(nDataWord & 0x0ff);

                                    InstrumentTime dbInstrumentTime = InstrumentTime.MinValue;
                                    // Data bytes that arrive before the first seconds word are not
                                    // added, since there is no second to stamp them against.
                                    if (m_bSecondSynced)
                                    {
                                        Int64 nTenMicroseconds = nDataWord &= 0x3fffff00;
                                        long originatorUID = -1;
                                        if (m_nshDeviceUID != null)
                                        {
                                            originatorUID = m_nshDeviceUID.Value;
                                        }
                                        // Example: second 5 with data word 0x00012341 gives byte
                                        // 0x41 and masked value 0x00012300 = 74496, so the time is
                                        // 5 * 10,000,000 + 744 ticks. The division by 100 mirrors
                                        // the multiplication by 100 in
                                        // NCUPort.ConvertForTransmission.
                                        dbInstrumentTime = new InstrumentTime(m_nCurrentSecond * TimeSpan.TicksPerSecond + nTenMicroseconds / 100, originatorUID);

                                        // A byte stamped earlier than the one before it is treated
                                        // as a missed change of second. Its details are queued for
                                        // the log, the byte is moved one second later, and the
                                        // current second is advanced so the bytes that follow line
                                        // up.
                                        if (dbInstrumentTime < m_previousByteTimestanp)
                                        {
                                            m_sRolloverFailMessage += dbInstrumentTime.ToString() + " " + m_previousByteTimestanp.ToString() + " " +
                                                (actualbytesRead.Length - 4 - offset).ToString() + "\n";
                                            PCInstrumentTime nowTime = PCInstrumentTime.Now;
                                            // Logs on the first failure, once the ten-minute
                                            // interval has passed, or when the queued text exceeds
                                            // 1000 characters, so a burst of failures goes into
                                            // one entry.
                                            if (m_lastRolloverFailMessageTime == PCInstrumentTime.MinValue || 
                                                nowTime > m_lastRolloverFailMessageTime || 
                                                m_sRolloverFailMessage.Length > 1000 )
                                            {
                                                WindowsEvent.Log("Second rollover failed : Port " + m_nServerPort + "\n" + m_sRolloverFailMessage, EventLogEntryType.Information);
                                                m_lastRolloverFailMessageTime = nowTime + m_minMessageInterval;
                                                m_sRolloverFailMessage = "";
                                            }
                                            dbInstrumentTime += TimeSpan.FromSeconds(1.0);
                                            ++m_nCurrentSecond;
                                        }

                                        DataByte LogItem = new DataByte(actualByte, dbInstrumentTime);
                                        m_previousByteTimestanp = dbInstrumentTime;
                                        newReceivedData.Add(LogItem);
                                    }
                                    m_bLastBytesWereSeconds = false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i != actualbytesRead.Length; ++i)
                    {
                        // Each byte is stamped with the PC clock as it is added, not with hardware
                        // time.
                        DataByte LogItem = new DataByte( actualbytesRead[i], PCInstrumentTime.Now );
                        newReceivedData.Add(LogItem);
                    }
                }
            }
            catch (Exception excep)
            {
                WindowsEvent.Log(excep.ToString());
            }

            return new DataPacket(newReceivedData);
        }

        /// <summary>
        /// Acts only when the second received word is the marker; GetWord numbers words from 1 in
        /// received order. The first word is moved behind the marker and seconds word in four
        /// cases: there are exactly three words; word 4 is another marker; with six or more words,
        /// word 5 is a marker; or word 4's sub-second count exceeds word 1's. Otherwise the buffer
        /// is left unchanged.
        /// </summary>
        internal static void FixNshSecondRollover( ref Byte[] actualBytesRead )
        {
            int numWords = actualBytesRead.Length / 4;
            if ( numWords >= 3 && DataWordIsRollover( GetWord( actualBytesRead, 2 ) ) )
            {
                if ( numWords < 4 )
                {
                    ReorderFirst3Words( ref actualBytesRead );
                    return;
                }

                UInt32 b = GetWord( actualBytesRead, 1 );
                UInt32 c = GetWord( actualBytesRead, 4 );

                if ( DataWordIsRollover( c ) )
                {
                    ReorderFirst3Words( ref actualBytesRead );
                    return;
                }

                if ( numWords >= 6 )
                {
                    if ( DataWordIsRollover( GetWord( actualBytesRead, 5 ) ) )
                    {
                        ReorderFirst3Words( ref actualBytesRead );
                        return;
                    }

                    // Bits 30 and 31 are masked off, so both values are non-negative and the
                    // difference cannot overflow. A positive difference means word 4 lies later in
                    // its second than word 1.
                    int a = (int)b & 0x3fffff00;

                    if ( (int)( c & 0x3fffff00 ) - a > 0 )
                    {
                        ReorderFirst3Words( ref actualBytesRead );
                        return;
                    }
                }
                else
                {
                    int a = (int)b & 0x3fffff00;

                    if ( (int)( c & 0x3fffff00 ) - a > 0 )
                    {
                        ReorderFirst3Words( ref actualBytesRead );
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// On the reversed buffer, index 1 reads the last four bytes, which is the first word
        /// received. An index of zero, or one beyond the word count, reads outside the array and
        /// throws.
        /// </summary>
        private static UInt32 GetWord( Byte[] bytes, int index )
        {
            return BitConverter.ToUInt32( bytes, bytes.Length - index * 4 );
        }

        /// <summary>
        /// On the reversed buffer, received words [d, marker, s] become [marker, s, d]. Word 3 is
        /// copied into word 2's place before word 1 overwrites word 3, and the marker is written
        /// last. Buffers shorter than 12 bytes are left untouched.
        /// </summary>
        internal static void ReorderFirst3Words( ref Byte[] actualBytesRead )
        {
            if ( actualBytesRead.Length >= 12 )
            {
                Array.Copy( actualBytesRead, actualBytesRead.Length - 12, actualBytesRead, actualBytesRead.Length - 8, 4 );
                Array.Copy( actualBytesRead, actualBytesRead.Length - 4, actualBytesRead, actualBytesRead.Length - 12, 4 );

                Array.Copy( s_rollover, 0, actualBytesRead, actualBytesRead.Length - 4, 4 );
            }
        }

        public void DontFixDuplicateBytes()
        {
            m_bFixDuplicateBytes = false;
        }

        public void ResetRawByteCount()
        {
            m_nRawByteCount = 0;
        }

        public UInt64 RawByteCount { get { return m_nRawByteCount; } }

        private static Boolean DataWordIsRollover(UInt32 nDataWord)
        {
            bool bSecondsRollOver = false;
            if (nDataWord == 0xffffffff)
                bSecondsRollOver = true;
            return bSecondsRollOver;
        }
    }
}
