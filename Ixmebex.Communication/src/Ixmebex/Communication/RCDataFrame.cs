/*
 * Frames text messages for a byte stream and recovers them again. CreateFrame wraps ASCII text and
 * its CRC-32, written as eight uppercase hex characters, between DLE STX and DLE ETX. DecodeFrame
 * feeds received bytes through a small state machine that keeps its state and its partial frame
 * between calls, so a frame may arrive split across several calls. Each completed frame goes
 * through CheckAndRemoveCRC, and only frames whose CRC matches are returned. Control bytes are
 * never stored, so any 0x02, 0x03 or 0x10 byte inside a message is lost.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Security.Cryptography;
    using System.Diagnostics;
    public class RCDataFrame
    {
        public enum FrameAssemblyState
        {
            DLE_Received = 1,
            DLE_STX_Received = 2,
            DLE_ETX_Received = 3
        }

        /// <summary>
        /// Starts in the state that follows a completed frame, so decoding waits for DLE STX.
        /// </summary>
        private FrameAssemblyState m_FrameState = FrameAssemblyState.DLE_ETX_Received;/* rcslint::initAvariables */

        private const byte DLE = 0x10;
        private const byte STX = 0x02;
        private const byte ETX = 0x03;

        /// <summary>
        /// Non-null only while a frame is being collected; when it is null, incoming data bytes are
        /// ignored.
        /// </summary>
        private byte[] m_FrameAccumulator;
        private int m_nAccumulatorIndex;

        /// <summary>
        /// Accepts an array of byte and extracts a number of strings, CRCs these.
        /// Adheres to the command and response frame specified in Telegram_Handler_2.0.pdf
        /// </summary>
        /// <param name="inputBytes">Bytes received from stream interface</param>
        /// <returns>Udlst of valid messages received</returns>
        public List<String> DecodeFrame(byte[] inputBytes)
        {
            List<String> ReceivedMessages = new List<string>();
            // A null input throws NullReferenceException here.
            for (int i = 0; i < inputBytes.Length; i++)
            {
                byte singleByte = inputBytes[i];
                switch (singleByte)
                {
                    case STX:
                        {
                            // STX starts a frame only right after DLE. A fresh 64 KB buffer
                            // replaces any unfinished frame, which is dropped. A lone STX is
                            // neither stored nor acted on.
                            if (m_FrameState == FrameAssemblyState.DLE_Received)
                            {
                                m_FrameState = FrameAssemblyState.DLE_STX_Received;
                                m_FrameAccumulator = new byte[65536];
                                m_nAccumulatorIndex = 0;
                            }
                            break;
                        }
                    case ETX:
                        {
                            // The state changes only on control bytes, so ETX closes the frame
                            // whenever the last control byte seen was DLE, even if data bytes came
                            // in between. With no frame in progress, ETX is ignored.
                            if (m_FrameState == FrameAssemblyState.DLE_Received && m_FrameAccumulator != null)
                            {
                                m_FrameState = FrameAssemblyState.DLE_ETX_Received;
                                // For example, "AB" plus its 8 CRC characters gives a 10-byte
                                // array to check.
                                byte[] messageData = new byte[m_nAccumulatorIndex]; 
                                Array.Copy(m_FrameAccumulator,messageData,m_nAccumulatorIndex);
                                // Copy to correct size then check
                                String sOutput = String.Empty;
                                if (this.CheckAndRemoveCRC(messageData, out sOutput))
                                {
                                    ReceivedMessages.Add(sOutput);
                                }
                                else
                                {
                                    Trace.WriteLine("CRC32 check failed. Data was corrupted on receive");
                                }
                                // The buffer is dropped whether or not the CRC passed, so the next
                                // frame needs a new DLE STX.
                                m_FrameAccumulator = null;
                                m_nAccumulatorIndex = 0;
                            }
                            break;
                        }
                    case DLE:
                        {
                            // DLE only arms the next STX or ETX and is never stored.
                            m_FrameState = FrameAssemblyState.DLE_Received;
                            break;
                        }
                    default:
                        {
                            if (m_FrameAccumulator != null)
                            {
                                // Up to 65536 data bytes fit. The next data byte discards the
                                // whole frame, and later data bytes are ignored until a new DLE
                                // STX.
                                if (m_nAccumulatorIndex < m_FrameAccumulator.Length)
                                {
                                    // Append to message buffer
                                    m_FrameAccumulator[m_nAccumulatorIndex++] = singleByte;
                                }
                                else
                                {
                                    Trace.WriteLine("Frame exceeded buffer size and was discarded");
                                    m_FrameAccumulator = null;
                                    m_nAccumulatorIndex = 0;
                                }
                            }
                            break;
                        }
                }
            }
            return ReceivedMessages;
        }

        /// <summary>
        /// Creates a CRC appended and framed byte array from a string
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        public static byte[] CreateFrame(String inputString)
        {
            byte[] frameBuffer;
            byte[] crcBytes;
            // Encoding.ASCII replaces characters outside 7-bit ASCII with '?', so the CRC covers
            // those substituted bytes.
            byte[] messageBytes = Encoding.ASCII.GetBytes(inputString);
            // The frame holds DLE STX, the message, 8 CRC characters, then DLE ETX, so "AB" gives
            // 2 + 2 + 8 + 2 = 14 bytes.
            frameBuffer = new byte[2 + messageBytes.Length + 8 + 2];
            // Start array with DLE STX
            // Calc CRC
            HashAlgorithm crcGenerator = new Crc32();
            uint crcValue;
            string crcString;
            crcGenerator.Initialize();
            // The hash bytes are read in host byte order into a uint and written as eight
            // uppercase hex digits. CheckAndRemoveCRC repeats the same steps, so both sides
            // produce the same text.
            crcValue = BitConverter.ToUInt32(crcGenerator.ComputeHash(messageBytes), 0);
            crcString = crcValue.ToString("X8");
            crcBytes = Encoding.ASCII.GetBytes(crcString);
            frameBuffer[0] = DLE;
            frameBuffer[1] = STX;
            // Copy in message
            System.Array.Copy(messageBytes, 0, frameBuffer, 2, messageBytes.Length);
            // Copy in CRC
            System.Array.Copy(crcBytes, 0, frameBuffer, 2 + messageBytes.Length, crcBytes.Length);
            // End with DLE ETX
            frameBuffer[2 + messageBytes.Length + crcBytes.Length] = DLE;
            frameBuffer[2 + messageBytes.Length + crcBytes.Length + 1] = ETX;
            return frameBuffer;
        }

        /// <summary>
        /// Check the CRC of a message and extract the message if the CRC is valid
        /// </summary>
        /// <param name="inputBytes"></param>
        /// <param name="outputString"></param>
        /// <returns></returns>
        private bool CheckAndRemoveCRC(byte[] inputBytes, out string outputString)
        {
            bool bCRCValid = false;
            outputString = String.Empty;
            // Fewer than 8 bytes cannot hold the CRC text, so the frame is rejected. Exactly 8
            // bytes means an empty message checked against its CRC.
            if (inputBytes == null || inputBytes.Length < 8)
            {
                return bCRCValid;
            }
            byte[] messageBytes = new byte[inputBytes.Length - 8];
            Array.Copy(inputBytes, messageBytes, messageBytes.Length);
            byte[] crcBytes = new byte[8];
            // The last 8 bytes are the CRC text, and everything before them is the message.
            Array.Copy(inputBytes, messageBytes.Length, crcBytes, 0, 8);
            String checkCRC = System.Text.Encoding.ASCII.GetString(crcBytes);
            // Calc CRC
            HashAlgorithm crcGenerator = new Crc32();
            uint crcValue;
            string crcString;
            crcGenerator.Initialize();
            crcValue = BitConverter.ToUInt32(crcGenerator.ComputeHash(messageBytes), 0);
            crcString = crcValue.ToString("X8");
            // The comparison is an exact string match, so a sender that writes lowercase hex fails
            // the check.
            if (checkCRC == crcString)
            {
                // Decoding as ASCII turns any byte above 0x7F into '?'.
                outputString = System.Text.Encoding.ASCII.GetString(messageBytes);
                bCRCValid = true;
            }
            return bCRCValid;
        }
    }
}
