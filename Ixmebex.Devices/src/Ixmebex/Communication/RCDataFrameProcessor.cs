/*
 * Splits a stream of timestamped bytes into DLE STX … DLE ETX frames and builds such frames for
 * sending. Each frame carries ASCII text followed by its CRC32 as eight hex characters.
 * DecodeFrame runs a small state machine over each byte and keeps its partial frame in instance
 * fields, so a frame split across several calls is still joined. At each closing DLE ETX it hands
 * the collected bytes to CheckAndRemoveCRC, which recomputes the CRC the same way CreateFrame
 * produced it. Frames that fail the check come back as the CRCERROR marker instead of their text.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Helpers;
using System.Security.Cryptography;
using System.Text;

namespace Ixmebex.Communication
{
    /// <summary>
    /// Frame state lives in instance fields, so one instance must see one byte stream in order;
    /// bytes from two streams fed through it would mix. CreateFrame is static and uses none of this
    /// state.
    /// </summary>
    public class RCDataFrameProcessor
    {
#region constructor
        public RCDataFrameProcessor()
        {
        }
#endregion

#region enumerations
        /// <summary>
        /// DLE_Received means the previous byte was a DLE. DLE_STX_Received means a frame is being
        /// collected. DLE_ETX_Received is also the idle state, in which ordinary bytes are ignored.
        /// </summary>
        public enum FrameAssemblyState
        {
            DLE_Received = 0x01,
            DLE_STX_Received,
            DLE_ETX_Received
        }
#endregion

#region const field definitions
        private const byte DLE = 0x10;
        private const byte STX = 0x02;
        private const byte ETX = 0x03;

        /// <summary>
        /// Stored in DecodeFrame's output in place of the text when a frame fails the CRC check or
        /// is too short to hold the eight CRC characters.
        /// </summary>
        public static string CRCERROR = "CRC_ERROR";
#endregion

#region local field definitions
        /// <summary>
        /// Starting in the idle state means bytes that arrive before the first DLE STX are dropped.
        /// </summary>
        private FrameAssemblyState m_FrameState = FrameAssemblyState.DLE_ETX_Received;
        /// <summary>
        /// Null whenever no frame is being collected. A fresh buffer is allocated at every DLE STX
        /// and cleared again at ETX or on overflow.
        /// </summary>
        private byte[] m_FrameAccumulator;
        private int m_nAccumulatorIndex;
#endregion

#region public methods
        /**
         * This function will check a stream of data to see if there are any
         * frames present. If so, it will extract the frames and validate them by
         * checking the CRC, removing the CRC and then converting them into 'real'
         * strings for onward usage.
         * 
         * @param inputBytes Time stamped bytes for processing
         * @returns          The frames found, as strings keyed by the time stamp of the byte that ended them.
         *                   Frames with an invalid CRC are returned as CRCERROR.
         */
        public SortedList<InstrumentTime, string> DecodeFrame(List<DataByte>  inputBytes)
        {
            // Each frame is keyed by the timestamp of the ETX byte that closed it, so results come
            // out in time order. SortedList.Add throws ArgumentException if two frames close with
            // the same timestamp.
            SortedList<InstrumentTime, string> SortedOutputStrings = new SortedList<InstrumentTime, string>();

            for (int nByteIndex = 0; nByteIndex < inputBytes.Count; nByteIndex++)
            {
                byte inputByte = inputBytes[nByteIndex].Data;
                InstrumentTime StampTime = inputBytes[nByteIndex].TimeStamp;
                // A raw STX or ETX byte is never stored as frame data in any state. It only acts
                // when it comes straight after a DLE; otherwise it is dropped.
                switch (inputByte)
                {
                    case STX: // Start-of-TeXt - used in addition to DLE to mean the beginning of a frame

                        if (m_FrameState == FrameAssemblyState.DLE_Received)
                        {
                            // A DLE STX inside a frame throws away the partial frame and starts
                            // again with an empty buffer.
                            m_FrameState = FrameAssemblyState.DLE_STX_Received;
                            
                            // Start a new frame
                            m_FrameAccumulator = new byte[65536];
                            m_nAccumulatorIndex = 0;
                        }
                        break;

                    case ETX: // End-of-TeXt - used in addition to DLE to mean the end of a frame

                        // Trace: DLE, STX, 'A', eight CRC digits, DLE, ETX stores nine bytes. The
                        // final ETX then copies those nine bytes out and checks them.
                        if (m_FrameState == FrameAssemblyState.DLE_Received)
                        {
                            m_FrameState = FrameAssemblyState.DLE_ETX_Received;

                            // An end of frame without a started frame carries no data
                            if (m_FrameAccumulator == null)
                            {
                                m_nAccumulatorIndex = 0;
                                break;
                            }

                            // Take a copy of the frame data for onward processing
                            byte[] frameData = new byte[m_nAccumulatorIndex];
                            // Only the filled part of the 65536-byte buffer is copied. The
                            // accumulator index equals the number of bytes stored.
                            Array.Copy(m_FrameAccumulator, frameData, m_nAccumulatorIndex);

                            // Check and remove the CRC as well as converting to an ASCII string
                            string inputString = string.Empty;
                            // The text goes into the output only when the CRC matches; otherwise
                            // the marker goes in under the same timestamp.
                            if(CheckAndRemoveCRC(frameData, out inputString))
                            {
                                SortedOutputStrings.Add(StampTime, inputString);
                            }
                            else
                            {
                                SortedOutputStrings.Add(StampTime, CRCERROR);
                            }

                            // Discard the frame
                            m_FrameAccumulator = null;
                            // Clearing the buffer here means a later DLE ETX with no new DLE STX
                            // takes the null branch above and adds nothing.
                            m_nAccumulatorIndex = 0;
                        }
                        break;

                    default:

                        // A DLE (Data-Link-Escape) marks that the next character may begin or end a frame
                        if (inputByte == DLE)
                        {
                            // While in this state, ordinary bytes are not stored because the state
                            // no longer equals DLE_STX_Received. A second DLE keeps the state as
                            // it is, and only an STX or ETX moves it on.
                            m_FrameState = FrameAssemblyState.DLE_Received;
                        }
                        else
                        { 
                            // If we're collecting a frame, store the byte and move the data position pointer on
                            if (m_FrameAccumulator != null && m_FrameState == FrameAssemblyState.DLE_STX_Received)
                            {
                                // Bound the write to the buffer so that an endless stream without
                                // a closing DLE ETX cannot run past it.
                                if (m_nAccumulatorIndex < m_FrameAccumulator.Length)
                                {
                                    m_FrameAccumulator[m_nAccumulatorIndex++] = inputByte;
                                }
                                else
                                {
                                    // The frame is longer than the accumulator; discard it and wait for the next frame start
                                    m_FrameAccumulator = null;
                                    m_nAccumulatorIndex = 0;
                                    // Going idle drops the rest of the oversized frame. Its
                                    // closing DLE ETX then finds a null buffer and yields no
                                    // output.
                                    m_FrameState = FrameAssemblyState.DLE_ETX_Received;
                                }
                            }
                        }
                        break;
                }
            }

            return SortedOutputStrings;
        }

        /**
         * This function converts a string into a byte array frame ready for
         * transmission.
         * This is done by:
         * 1. Converting the frame string into bytes using the ASCII encoding
         * 2. Calculating the CRC32 for the string and appending that to the message as
         *      an 8 character hexadecimal ASCII string.
         * 3. Add the DLE, STX to the front and DLE, ETX to the end of the byte array.
         * 
         * This then creates a frame that looks like this:
         * "DLE, STX, [PSONTMS, CRC32], DLE, ETX" whereby PSONTMS and CRC32 are ASCII encoded.
         * 
         * @param inputString Input string
         * @returns Formatted output byte[] containing the input string with CRC and framing added.
         */
        public static byte[] CreateFrame(string inputString)
        {
            // Convert to a byte array using the ASCII encoding
            byte[] inputData = Encoding.ASCII.GetBytes(inputString);

            // Create the frame byte array including the DLE, STX and CRC
            byte[] frameData = new byte[2 + inputData.Length + 8 + 2];             // 2 for DLE, STX + length of data + CRC32 + DLE, ETX

            // Create the CRC32 and append to the byte array
            HashAlgorithm crc32 = new Crc32();
            crc32.Initialize();
            // The CRC covers only the text bytes, not the framing. The first four hash bytes are
            // read as a UInt32 in machine byte order, which is exactly how CheckAndRemoveCRC
            // recomputes it, so both sides agree.
            UInt32 dwCRC = BitConverter.ToUInt32(crc32.ComputeHash(inputData), 0);

            // Convert to a fixed style ASCII string (0 padding it) and then back into a byte array
            string sCRC32 = dwCRC.ToString("X8");
            // "X8" always gives eight uppercase hex digits, so the CRC field has a fixed width.
            // For example 0x1A2B becomes "00001A2B". The decoder relies on that width.
            byte[] crcData = Encoding.ASCII.GetBytes(sCRC32);

            // Add the frame data
            frameData[0] = DLE;
            frameData[1] = STX;
            // Worked layout for "ABC": the array is 2+3+8+2 = 15 bytes. Text sits at indexes 2–4,
            // the CRC at 5–12, DLE at 13 and ETX at 14. Characters outside ASCII are turned into
            // '?' by the encoder before the CRC is taken.
            Array.Copy(inputData, 0, frameData, 2, inputData.Length);
            Array.Copy(crcData, 0, frameData, 2 + inputData.Length, crcData.Length);
            frameData[2 + inputData.Length + crcData.Length] = DLE;
            frameData[2 + inputData.Length + crcData.Length + 1] = ETX;

            return frameData;
        }

        /**
         * This function checks the CRC on a frame that has been received and then tries
         * to remove it, returning it as a string.
         * 
         * Not all strings may contain valid CRCs. This is certainly not uncommon
         * when in a noisy environment, so you need to check the return boolean to
         * make sure that the string is valid and the CRC was successfully removed
         * before trying to use the data.
         * 
         * To check and remove the CRC we:
         * 1. Duplicate the valid data up to, but not including, the CRC.
         * 2. Extract the CRC from the end of the string (= CRCExtracted)
         * 3. Recreate the CRC = CRC32(ASCIIString)
         * 4. Compare the CRC and the CRCExtracted
         * 5. If the same, then we remove the CRC, convert the rest of the bytes back into a string and return true.
         * 
         * @param inputBytes     Input buffer containing in our case bytes that forms the original output string
         *                       that had the CRC appended.
         * @param outputString   outputString is the new string that is returned.
         */
        private bool CheckAndRemoveCRC(byte[] inputBytes, out string outputString)
        {
            bool bValidCRC = false;
            outputString = string.Empty;

            // A frame shorter than eight bytes cannot hold the CRC field and fails. A frame of
            // exactly eight bytes is checked as the CRC of empty text.
            if (inputBytes.Length < 8)
            {
                return bValidCRC;
            }

            byte[] messageBytes = new byte[inputBytes.Length - 8];
            Array.Copy(inputBytes, messageBytes, messageBytes.Length);

            // Extract the CRC from the end of the data
            byte[] crcBytes = new byte[8];
            // The CRC characters are the last eight bytes, starting right after the message bytes.
            // An 11-byte frame gives 3 message bytes and CRC bytes 3–10.
            Array.Copy(inputBytes, messageBytes.Length, crcBytes, 0, 8);
            string strCRC32Extracted = Encoding.ASCII.GetString(crcBytes);

            // Generate a CRC32
            HashAlgorithm crc32 = new Crc32();
            crc32.Initialize();
            UInt32 dwCRC = BitConverter.ToUInt32(crc32.ComputeHash(messageBytes), 0);

            // Convert to a fixed style ASCII string
            string sCRC32 = dwCRC.ToString("X8");

            // The comparison is ordinal and case-sensitive, so a CRC sent in lowercase hex fails.
            // Only the exact "X8" form passes.
            if (strCRC32Extracted == sCRC32)
            {
                // Convert into a string ready for parsing
                outputString = Encoding.ASCII.GetString(messageBytes);
                bValidCRC = true;
            }

            return bValidCRC;
        }
#endregion
    }
}
