/*
 * Accumulates received bytes and cuts them into telegrams. DataBuffer keeps the bytes in a List,
 * appends with AddToDataBuffer and then calls the virtual ProcessData. AsciiTelegramDecoder
 * overrides ProcessData to drop leading bytes until a known header sits at the front, then takes
 * either a text sentence up to CR-LF or a 10-byte binary packet starting 00 90. It repeats this
 * until nothing more can be taken. Each telegram goes to the static ActionDecodedAsciiTelegramData
 * as text prefixed with "> ", either as decoded characters or as hex. Bytes of an unfinished
 * telegram stay buffered until later appends complete them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Ixmebex.Helpers;

namespace XSensMTComms
{
    /// <summary>
    /// Processes telegram data consisting of DataBufferRegister byte streams
    /// </summary>
    public class AsciiTelegramDecoder: DataBuffer
    {
        /// <summary>
        /// Decoded data action that passes the telegram text to anything else using the actual data
        /// </summary>
        public static Action<string> ActionDecodedAsciiTelegramData;

        /// <summary>
        /// The data decoder has decoded data into text format and passes it on.
        /// </summary>
        /// <param name="sData"></param>
        public static void FireTelegramDataAction(string sData)
        {
            // The action is static, so every decoder instance reports to the same handler; with no
            // handler attached, the text is dropped.
            if (ActionDecodedAsciiTelegramData != null)
                    ActionDecodedAsciiTelegramData(sData);
        }


        /// <summary>
        /// Process any complete telegrams
        /// </summary>
        public override void ProcessData()
        {
            ProcessTelegrams();
        }

        /// <summary>
        /// Process any complete telegrams
        /// </summary>
        private void ProcessTelegrams()
        {
            try
            {
                if (base.GetBufferLength() >= 0)
                {
                    byte[] actualTelegram = null;
                    // Loop round while there are still telegrams to be decoded
                    do
                    {
                        // Reset on each pass. The loop only continues when a telegram was actually
                        // extracted, so it ends as soon as the data is incomplete or absent.
                        actualTelegram = null;
                        // Discards unusable leading bytes and reports which kind of header, if
                        // any, is now at the front.
                        TelegramTypeAvailable telegramAvailable = RemoveTelegramPreamble();

                        if (telegramAvailable == TelegramTypeAvailable.eAscii)
                        {
                            // Returns null when no CR-LF has arrived yet, leaving the partial
                            // sentence in the buffer for the next call.
                            actualTelegram = ParsePacketForCompleteMessage(TELEGRAM_END_SEQUENCE);

                            // Text is decoded with Encoding.Default, the system ANSI code page
                            // under .NET Framework, and keeps its trailing CR-LF.
                            if (actualTelegram != null)
                            {
                                // Data Request
                                FireTelegramDataAction("> " + System.Text.Encoding.Default.GetString(actualTelegram));
                            }
                        }
                        else if (telegramAvailable == TelegramTypeAvailable.eBinary)
                        {
                            // A binary packet is fixed at 10 bytes. With fewer bytes buffered
                            // nothing is taken, and the loop ends until more data arrives.
                            if (m_DataBuffer.Count >= 10)
                            {
                                if (m_DataBuffer[0] == 0x00 && m_DataBuffer[1] == 0x90)
                                {
                                    // Example: a buffer starting 00 90 followed by eight more
                                    // bytes gives display text beginning "> 00 90 ", with each
                                    // byte shown as two hex digits and a space.
                                    actualTelegram = PopData(0, 10);
                                    FireTelegramDataAction("> " + XPFormatForHEXDisplay(actualTelegram));
                                }
                            }
                        }

                    } while (actualTelegram != null);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        enum TelegramTypeAvailable
        {
            eNone,
            eBinary,
            eAscii
        }
        /// <summary>
        /// Removes leading bytes until the buffer starts with the 6 bytes that indicate the start of a telegram
        /// </summary>
        private TelegramTypeAvailable RemoveTelegramPreamble()
        {
            TelegramTypeAvailable telegramAvailable = TelegramTypeAvailable.eNone;
            try
            {
                if (m_DataBuffer != null)
                {
                    // Six bytes are needed to test for a header. A buffer of five or fewer bytes
                    // is left untouched and reported as eNone, which keeps a header that is still
                    // arriving.
                    while (m_DataBuffer.Count >= 6 && telegramAvailable == TelegramTypeAvailable.eNone)
                    {
                        byte[] checkForSections = new byte[6];
                        // Copies the whole list on each pass just to read its first six bytes.
                        Array.Copy(m_DataBuffer.ToArray(), 0, checkForSections, 0, 6);
                        // ASCII headers are tested before the 00 90 binary start, so a front that
                        // matches both is treated as text.
                        if (IsTelegramPresent(checkForSections))
                        {
                            telegramAvailable = TelegramTypeAvailable.eAscii;   // do not remove the telegram text as it is needed
                        }
                        else if (checkForSections[0] == 0x00 && checkForSections[1] == 0x90)
                        {
                            // Binary packet detection
                            telegramAvailable = TelegramTypeAvailable.eBinary; // do not remove the binary preamble as it is needed
                        }
                        else
                        {
                            // Example: a buffer holding "xy$HCHDG..." loses x, then y, and matches
                            // on the third pass.
                            m_DataBuffer.RemoveAt(0);   // delete the first byte because nothing could be decoded from it
                            telegramAvailable = TelegramTypeAvailable.eNone;    // and try again
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return telegramAvailable;
        }

        /// <summary>
        /// Packets always end in Carriage Return - Line Feed 0x0D 0x0A
        /// This is the method that filters the data stream on this time to create a telegram
        /// </summary>
        /// <param name="terminatingSequence">It is the sequence that can be used to identify 
        /// a sequence which indicates a terminating sequence has arrived</param>
        /// <returns>the complete message removed from the buffer, or null if none was found</returns>
        private byte[] ParsePacketForCompleteMessage(byte[] terminatingSequence)
        {
            byte[] newMsg = null;
            int index = 0;

            try
            {
                do
                {
                    // Data is a copy of the buffer, and each pass finds the next CR at or after
                    // index.
                    index = Array.IndexOf(Data, terminatingSequence[0], index);
                    if (index != -1)
                    {
                        // A CR with no LF after it, or a CR as the last byte, fails the check, and
                        // the search resumes one byte later.
                        if (IsSequencePresentAtIndex(Data, terminatingSequence, index))
                        {
                            // then we have found the end of our new message at index
                            int newMsgLength = index + terminatingSequence.Length;
                            // The message runs from the front through the terminator: a CR at
                            // index 10 gives 12 bytes popped, from the header through CR-LF.
                            newMsg = PopData(0, newMsgLength);
                        }
                        else
                        {
                            index++;
                        }
                    }
                } while (index != -1 && newMsg == null);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return newMsg; 
        }

        /// <summary>
        /// Checks the data sequence to find the PacketSequence at the index given.
        /// </summary>
        /// <param name="bytes">bytes to be check</param>
        /// <param name="PacketSequences">byte array to search after for</param>
        /// <param name="nStartIndex">position in bytes to look for PacketSequences</param>
        /// <returns>truth is they are</returns>
        private static bool IsSequencePresentAtIndex(byte[] bytes, byte[] PacketSequences, int nStartIndex)
        {
            bool falseOrtrue = false;
            try
            {
                int index = 0;

                // The length check keeps the comparison in bounds, so a sequence that would run
                // past the end counts as absent rather than throwing.
                if (bytes != null && PacketSequences != null && bytes.Length >= nStartIndex + PacketSequences.Length)
                {
                    for (int j = 0; j < PacketSequences.Length; j++)
                    {
                        if (bytes[nStartIndex + j] == PacketSequences[j])
                        {
                            index++;
                        }
                    }
                    // True only when every byte matched.
                    falseOrtrue = (index == PacketSequences.Length);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return falseOrtrue;
        }

        /// <summary>
        /// Checks to see whehter the specific header is present in the data at the start
        /// </summary>
        /// <param name="data">data</param>
        /// <returns>true or false</returns>
        public static bool IsTelegramPresent(byte[] data)
        {
            bool TelegramIsPresent = false;
            try
            {
                // Called with the first six buffer bytes, so the decoded text is six characters
                // long.
                String TestForm = System.Text.Encoding.Default.GetString(data);

                // Every alternative in the pattern is six characters long, so a match in six
                // characters can only start at the front. That front must be a colon and five
                // digits, or one of the listed dollar headers in any letter case.
                if (m_TelegramParser.Match(TestForm).Length > 0)
                    TelegramIsPresent = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return TelegramIsPresent;
        }

        /// <summary>
        /// CR then LF. ParsePacketForCompleteMessage searches for the first byte and then checks
        /// the whole sequence.
        /// </summary>
        private static byte[] TELEGRAM_END_SEQUENCE = new byte[] { 0x0D, 0x0A };

        private static Regex m_TelegramParser = new Regex(
            "(?::\\d{5}|\\$PRDID|\\$HCHDM|\\$HCHDG|\\$PHTRO)",
            RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
    }


    /// <summary>
    /// A generic data buffer that stores data to be processed.
    /// </summary>
    public class DataBuffer
    {
        /// <summary>
        /// Formats each byte as two uppercase hex digits followed by a space, so {0x0A, 0xFF} gives
        /// "0A FF ". Null input is logged and yields an empty string.
        /// </summary>
        public static string XPFormatForHEXDisplay(byte[] data)
        {
            string strTelegram = string.Empty;
            try
            {
                for (int i = 0; i < data.Length; i++)
                {
                    uint ui = (uint)(data[i] & 0xff);
                    strTelegram += String.Format("{0:X2} ", ui);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return strTelegram;
        }

    /// <summary>
    /// Get the data buffer contents
    /// </summary>
    public byte[] Data
    {
            // Returns a new array on each call, so callers can search it while the list changes.
            get { return m_DataBuffer.ToArray(); }
    }

    /// <summary>
    /// Clear any data in the data buffer
    /// </summary>
    public void ClearDataBuffer()
    {
        try
        {
            if (m_DataBuffer != null)
                m_DataBuffer.Clear();
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex);
        }
    }

    /// <summary>
    /// Get the buffer length
    /// </summary>
    /// <returns></returns>
    public int GetBufferLength()
    {
        int nLength = 0;
        try
        {
            if (m_DataBuffer != null)
                nLength = m_DataBuffer.Count;
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex);
        }
        return nLength;
    }

    /// <summary>
    /// Add data to data buffer
    /// </summary>
    /// <param name="data">data to add</param>
    public void AddToDataBuffer(byte[] data)
    {
        try
        {
            // Null or empty input is ignored and ProcessData is not run.
            if (data != null && m_DataBuffer != null && data.Length > 0)
            {
                m_DataBuffer.AddRange(data);
                // Processing runs on the caller's thread straight after appending, so telegrams
                // are extracted as soon as their last byte arrives.
                ProcessData();
            }
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex);
        }
    }

    /// <summary>
    /// Process the data as appropriate
    /// </summary>
    public virtual void ProcessData()
    {
    }

    /// <summary>
    /// Pop a message from the data buffer
    /// </summary>
    /// <param name="nStartIndex">start of message</param>
    /// <param name="nLength">length of message</param>
    /// <returns>message</returns>
    public byte[] PopData(int nStartIndex, int nLength)
    {
        // If the range does not fit in the buffer, the empty list is returned as an empty array
        // and nothing is removed.
        List<byte> retVal = new List<byte>();

        try
        {
            if (nStartIndex + nLength <= m_DataBuffer.Count)
            {
                // Copies the range before removing it, so the returned bytes stay valid.
                retVal = m_DataBuffer.GetRange(nStartIndex, nLength);
                m_DataBuffer.RemoveRange(nStartIndex, nLength);
            }

        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex);
        }

        return retVal.ToArray();
    }

        /// <summary>
        /// Remove a range of values from the data buffer
        /// </summary>
        /// <param name="nStartIndex">start of message</param>
        /// <param name="nLength">length of message</param>
        public void RemoveRange(int nStartIndex, int nLength)
        {
            try
            {
                // A range that does not fit leaves the buffer unchanged, as in PopData.
                if (nStartIndex + nLength <= m_DataBuffer.Count)
                    m_DataBuffer.RemoveRange(nStartIndex, nLength);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        /// <summary>
        /// Shared with AsciiTelegramDecoder, which reads and trims it directly; the initial
        /// capacity only presizes the list.
        /// </summary>
        protected List<byte> m_DataBuffer = new List<byte>(256); //store for building up a string
    }
}
