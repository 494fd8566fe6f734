/*
 * Reassembles sensor frames from bytes held by the DataBuffer base class and turns each reply into
 * status text, shared static fields and calls to listener delegates. ProcessData repeatedly calls
 * ProcessConfigModeData, which drops bytes up to the next FA FF pair and works out the frame
 * length from the normal or the extended length field. It then pops the complete frame and hands
 * it to DecodeReceivedXSensMsg, which switches on the message ID. Each popped frame sets
 * m_MtiReplyEvent, so a sender should reset the event, write its command and then call
 * WaitForXSensCommandReply. Decoded values such as baud rate, output rate, report type and
 * protocol variant live in static members shared by every instance.
 */
using System;
using System.Text;
using System.Threading;
using Ixmebex.Helpers;
using static XSensMTComms.Mtimessages;

namespace XSensMTComms
{
    public class XSensConfigMsgDecoder : DataBuffer
    {
        /// <summary>
        /// Last report type from a REPORT_TYPE_REPLY; a two-byte value is widened into it.
        /// </summary>
        public static uint m_ReportsType = 0x00;
        /// <summary>
        /// Last output rate in Hz, set from a two-byte skip-factor reply or a six-byte report-type
        /// reply.
        /// </summary>
        public static ushort m_FrequencyHz = 0;
        /// <summary>
        /// Last baud rate decoded from a baud-rate or port-config reply; stays 0 until one arrives.
        /// </summary>
        public static int BaudRateValue = 0;
        /// <summary>
        /// Invoked when a skip-factor reply carries anything other than two payload bytes, which is
        /// taken as the acknowledgement of a set.
        /// </summary>
        public static Action AckSkipFactorAction = null;
        public static Action AckPeriodAction = null;
        /// <summary>
        /// Status text of the last frame passed to DecodeReceivedXSensMsg. It is overwritten on
        /// every call, even when decoding throws.
        /// </summary>
        public static string ReplyStatusString = string.Empty;
        /// <summary>
        /// The whole CONFIG frame, header and checksum included.
        /// </summary>
        public static byte[] ConfigReply = null;
        public static byte[] ProprietaryMessageReply = null;
        /// <summary>
        /// The twelve payload bytes of the last twelve-byte port-config reply.
        /// </summary>
        public static byte[] LastPortConfig = null;
        /// <summary>
        /// Set only by a DID reply: an eight-byte payload marks Series600 and any other length
        /// marks Original. It stays Unknown until a serial number has been decoded.
        /// </summary>
        public static XSensProtocol Protocol { get; private set;} = XSensProtocol.Unknown;
        #region Serial response action delegates


        /// <summary>
        /// Protocol variant, detected from the layout of the serial-number reply.
        /// </summary>
        public enum XSensProtocol
        {
            Unknown,
            Original,     // MTi and MTi-G-700 (without GNSS/INS) = Original MTi Protocol
            Series600,    // MTi 100 Series = Series 600 Protocol
            MTSW
        }

        #region MTi 100 Series specific actions
        /// <summary>
        /// Receives the rate mapped from the device's baud code by both BAUDRATE_REPLY and
        /// PORT_CONFIG_REPLY.
        /// </summary>
        public static Action<int> UpdateMT300BaudRateAction = null;
        /// <summary>
        /// Invoked when a baud-rate reply has a payload other than one byte.
        /// </summary>
        public static Action AckUpdateMT3000BaudRateAction = null;
        /// <summary>
        /// Receives the report type from two-byte and six-byte report-type replies.
        /// </summary>
        public static Action<uint> UpdateReportsTypeAction = null;
        /// <summary>
        /// Invoked for report-type replies of any other length, such as an empty one.
        /// </summary>
        public static Action AckSetReportsTypeAction = null;
        #endregion

        /// <summary>
        /// Counts calibration frames so that only every tenth is forwarded; being static, it is
        /// shared across instances.
        /// </summary>
        private static int s_CalibrationDataMsgCounter = 0;
        /// <summary>
        /// Triggered whenever we receive an XP Calibration message
        /// </summary>
        public static Action<string> ReceivingCalibrationData = null;

        /// <summary>
        /// Triggered whenever we receive an XP Euler Angle message
        /// </summary>
        public static Action<string> ReceivingOrientationData = null;

        public static Action<int> UpdatePeriodAction = null;
        /// <summary>
        /// Receives output rates from the skip-factor reply and from the six-byte report-type
        /// reply.
        /// </summary>
        public static Action<ushort> UpdateOutputRateAction = null;
        public static Action<string> DeviceIDAction = null;
        public static Action<string> ProductCodeAction = null;
        public static Action<string> FirmWareVersionAction = null;
        public static Action WakeUp = null;
        #endregion

        /// <summary>
        /// Manual-reset event: once a frame sets it, it stays set until ResetXSensCommandEvent
        /// runs, so a wait without a prior reset returns at once.
        /// </summary>
        public ManualResetEvent m_MtiReplyEvent = new ManualResetEvent(false);

        public void SetMTCommandReplyEvent()
        {
            m_MtiReplyEvent.Set();
        }

        public void ResetXSensCommandEvent()
        {
            m_MtiReplyEvent.Reset();
        }

        public bool WaitForXSensCommandReply()
        {
            // Returns false if no frame is popped within 1000 ms. Any frame counts, not only the
            // reply to the last command.
            return m_MtiReplyEvent.WaitOne(1000);
        }

        /// <summary>
        /// Drains every complete frame now buffered, and stops once ProcessConfigModeData finds no
        /// complete frame or hits an exception.
        /// </summary>
        public override void ProcessData()
        {
            bool bResult = false;
            do
            {
                bResult = ProcessConfigModeData();

            } while (bResult == true);
        }

        private bool ProcessConfigModeData()
        {
            bool bResult = false;

            try
            {
                // Search buffer for message Header.
                bool bFoundPreamble = RemovePreamble(0xFA, 0xFF);
                // Read after the junk before the FA FF pair has been dropped, so this counts only
                // bytes from the preamble onward.
                int nBufferLen = m_DataBuffer.Count;
                if (bFoundPreamble == true && nBufferLen >= MIN_MSG_LENGTH)
                {
                    byte[] oBuffer = m_DataBuffer.ToArray();

                    // A value of 0xFF marks the extended form, where bytes 4 and 5 hold the real
                    // payload length.
                    int nPayloadLength = oBuffer[INDEX_LENGTH];
                    int nDecodedMsgLength = 0;

                    if (nPayloadLength == 0xFF)
                    {
                        if (nBufferLen >= MIN_EXT_MSG_LENGTH)
                        {
                            // Swapping bytes 5 and 4 before the little-endian ToInt16 reads them
                            // most significant first. The 7 adds four header bytes, two
                            // extended-length bytes and the checksum. Example: 01 2C gives 300 + 7
                            // = 307.
                            nDecodedMsgLength = BitConverter.ToInt16(new byte[] { oBuffer[5], oBuffer[4] }, 0) + 7;
                        }
                        else
                        {
                            // wait for remaining bits of header to arrive
                            nDecodedMsgLength = int.MaxValue;
                        }
                    }
                    else
                    {
                        // need '5' plus payload
                        nDecodedMsgLength = nPayloadLength + 5;
                    }

                    // Received msg should have FA / FF at start and then have checksum value in last byte.
                    if (nBufferLen >= nDecodedMsgLength)
                    {
                        // All bytes after the FA preamble, checksum included, must sum to zero.
                        byte nChecksum = 0;
                        for (int i = 1; i < nDecodedMsgLength; i++)
                        {
                            nChecksum += oBuffer[i];
                        }
                        if (nChecksum != 0)
                        {
                            // Not a valid frame: drop this preamble byte and search for the next header.
                            this.PopData(0, 1);
                            return true;
                        }

                        // Retrieve configuration message
                        byte[] buffer = this.PopData(0, nDecodedMsgLength);

                        string sStatusMsg = string.Empty;
                        DecodeReceivedXSensMsg(buffer, out sStatusMsg);
                        // Set for every popped frame, whether or not the decoder recognised it,
                        // which wakes WaitForXSensCommandReply.
                        m_MtiReplyEvent.Set();
                        // True once a frame has been popped, so ProcessData loops for the next
                        // one. An incomplete frame leaves the bytes in place and returns false
                        // until more arrive.
                        bResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }

            return bResult;
        }

        /// <summary>
        /// Pops bytes off the front one at a time until the first two equal b1 and b2. Returns
        /// false when fewer than two bytes remain, and a single leftover byte is kept for the next
        /// call.
        /// </summary>
        private bool RemovePreamble(byte b1, byte b2)
        {
            bool bResult = false;

            try
            {
                if (this.Data != null)
                {
                    while (this.GetBufferLength() >= 2 && bResult == false)
                    {
                        if ( (this.Data[0] == b1) &&
                             (this.Data[1] == b2) )
                        {
                            bResult = true;
                        }
                        else
                        {
                            this.PopData(0, 1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }

            return bResult;
        }

        /// <summary>
        /// This wrapper and the ones below call their delegate only when a listener is attached, so
        /// decoding runs with none set.
        /// </summary>
        private static void UpdateMT300BaudRate(int nValue)
        {
            if (UpdateMT300BaudRateAction != null)
            {
                UpdateMT300BaudRateAction(nValue);
            }
        }
        private static void AckUpdateMT3000BaudRate()
        {
            if (AckUpdateMT3000BaudRateAction != null)
            {
                AckUpdateMT3000BaudRateAction();
            }
        }

        private static void UpdateReportsType(uint nValue)
        {
            if (UpdateReportsTypeAction != null)
            {
                UpdateReportsTypeAction(nValue);
            }
        }

        private static void AckSetReportsType()
        {
            if (AckSetReportsTypeAction != null)
            {
                AckSetReportsTypeAction();
            }
        }

        /// <summary>
        /// Forwards only every tenth calibration frame, as hex text of the whole frame. The counter
        /// advances even with no listener attached.
        /// </summary>
        public static void CalibrationDataReceived(byte[] data)
        {
            try
            {
                s_CalibrationDataMsgCounter++;
                if (s_CalibrationDataMsgCounter >= 10)
                {
                    s_CalibrationDataMsgCounter = 0;
                    if (ReceivingCalibrationData != null)
                    {
                        string sValue = XPFormatForHEXDisplay(data);
                        ReceivingCalibrationData(sValue);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Forwards every orientation frame as hex text of the whole frame.
        /// </summary>
        public static void OrientationDataReceived(byte[] data)
        {
            try
            {
                if (ReceivingOrientationData != null)
                {
                    string sValue = XPFormatForHEXDisplay(data);
                    ReceivingOrientationData(sValue);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private static void UpdatePeriod(int nValue)
        {
            if (UpdatePeriodAction != null)
            {
                UpdatePeriodAction(nValue);
            }
        }

        private static void UpdateOutputRateHz(ushort nValue)
        {
            if (UpdateOutputRateAction != null)
            {
                UpdateOutputRateAction(nValue);
            }
        }
        
        private static void UpdateDeviceID(string sValue)
        {
            if (DeviceIDAction != null)
            {
                DeviceIDAction(sValue);
            }
        }

        private static void UpdateProductCode(string sValue)
        {
            if (ProductCodeAction != null)
            {
                ProductCodeAction(sValue);
            }
        }

        private static void UpdateFirmWareVersion(string sValue)
        {
            if (FirmWareVersionAction != null)
            {
                FirmWareVersionAction(sValue);
            }
        }

        private static void FireWakeUpEvent()
        {
            if (WakeUp != null)
            {
                WakeUp();
            }
        }

        /// <summary>
        /// Maps the device's one-byte baud code to bits per second. Any code not listed, for
        /// example 0x03, falls back to 115200, the same result as 0x02.
        /// </summary>
        public static int GetBaudRateFromMTiByteCode(byte iBaudRateCode)
        {
            int nBaudRate = 115200;

            try
            {
                switch (iBaudRateCode)
                {
                    case 0x02: nBaudRate = 115200; break;
                    case 0x04: nBaudRate = 57600; break;   
                    case 0x05: nBaudRate = 38400; break;
                    case 0x07: nBaudRate = 19200; break;
                    case 0x09: nBaudRate = 9600; break;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return nBaudRate;
        }

        /// <summary>
        /// Checks only against the raw length byte: the array must hold that many payload bytes
        /// plus five. A frame with length byte 0xFF therefore passes only when it is 260 bytes or
        /// longer.
        /// </summary>
        private static bool IsValidLength(byte[] msg)
        {
            bool bValid = false;

            try
            {
                if (msg != null && msg.Length > INDEX_LENGTH)
                {
                    int nPayloadLength = msg[INDEX_LENGTH];
                    if (msg.Length >= nPayloadLength + 5)
                    {
                        bValid = true;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bValid;
        }

        /// <summary>
        /// Returns true for replies it treats as answered. Calibration, orientation, reset, config,
        /// logging and unrecognised frames return false, though they may still set status text or
        /// call listeners. Any index past the frame end throws, is logged by the catch and leaves
        /// the result false.
        /// </summary>
        public static bool DecodeReceivedXSensMsg(byte[] msg, out string sStatusMsg)
        {
            bool bResult = false;

            sStatusMsg = string.Empty;

            try
            {
                if (IsValidLength(msg) )
                {
                    byte iMID = msg[INDEX_MID];

                    int nPayloadLength = msg[INDEX_LENGTH];
                    // For extended frames this becomes the extended length plus 7, the whole frame
                    // size, and that is the value the case checks below compare against.
                    if (nPayloadLength == 0xFF)
                    {
                        nPayloadLength = BitConverter.ToInt16(new byte[] { msg[5], msg[4] }, 0) + 7;
                    }

                    switch (iMID)
                    {
                        case Mtimessages.CALIBRATION_MID:
                            {
                                int nCorrectLength = (3 * 4 * 4);   // MT3000 => (3 * 4 * 4) = 48 bytes.

                                // Frames of any other length are dropped without status text.
                                if (nPayloadLength == nCorrectLength)
                                {
                                    CalibrationDataReceived(msg);
                                }
                            }
                            break;

                        case Mtimessages.ORIENTATION_DATA:
                            {
                                // Sixteen plus two gives 18 payload bytes; other lengths are
                                // dropped.
                                int nCorrectLength = (4 * 4) + 2;
                                if (nPayloadLength == nCorrectLength)
                                {
                                    OrientationDataReceived(msg);
                                }
                            }
                            break;

                        case Mtimessages.GO_TO_CONFIG_ACK:
                            {
                                sStatusMsg = "Device acknowledged configuration mode request";
                                bResult = true;
                            }
                            break;

                        case Mtimessages.GO_TO_MEASUREMENTS_ACK:
                            {
                                sStatusMsg = "Device acknowledged measurement mode request";
                                bResult = true;
                            }
                            break;

                        // Series 600 returns 0xD5 with a data length 
                        case Mtimessages.OUTPUT_SKIP_FACTOR_REPLY:
                            {                           
                                // Two payload bytes mean the device reports its current skip
                                // factor; any other length is taken as the acknowledgement of a
                                // set.
                                if (nPayloadLength == 2)
                                {
                                    int nValue = DecodeSkipFactor(msg[4], msg[5]);

                                    // With period 1152 this is 100 / (skip + 1) in integer steps:
                                    // skip 0 gives 100 Hz, 1 gives 50 and 2 gives 33.
                                    m_FrequencyHz = CalcOutputRateHz(1152, nValue);
                                    UpdateOutputRateHz(m_FrequencyHz);

                                    sStatusMsg = "Device returned output-rate: " + m_FrequencyHz;
                                }
                                else
                                {
                                    if (AckSkipFactorAction != null)
                                    {
                                        AckSkipFactorAction();
                                    }
                                    
                                    sStatusMsg = "Device acknowledged output-rate setting";
                                }
                                bResult = true;
                            }
                            break;

                        case Mtimessages.PERIOD_REPLY:
                            {
                                // Original MTi Protocol returns '0x05' when querying the XYZ axes override period.
                                sStatusMsg = "Device returned period value";
                                bResult = true;
                            }
                            break;

                        case Mtimessages.DID_REPLY:
                            {
                                string sSerialValue;
                                // Series 600 Protocol returns a 16 byte count of telegram; followed that by a 4 byte serial code
                                if (nPayloadLength == 8)
                                {
                                    // Here the serial code is the second four payload bytes,
                                    // indexes 8 to 11, printed as two hex digits each; 03 70 12 AB
                                    // gives the text 037012AB.
                                    Protocol = XSensProtocol.Series600;
                                    sSerialValue = string.Format("{0}{1}{2}{3}", msg[8].ToString("X2"), msg[9].ToString("X2"), msg[10].ToString("X2"), msg[11].ToString("X2"));
                                }
                                // Original MTi protocol sends only a 4 byte serial code immediately after the message length
                                else
                                {
                                    // Any other length is taken as Original and bytes 4 to 7 are
                                    // read. A payload under four bytes makes the index fail, and
                                    // the catch logs it.
                                    Protocol = XSensProtocol.Original;
                                    sSerialValue = string.Format("{0}{1}{2}{3}", msg[4].ToString("X2"), msg[5].ToString("X2"), msg[6].ToString("X2"), msg[7].ToString("X2"));
                                }

                                UpdateDeviceID(sSerialValue);
                                sStatusMsg = "Device returned serial number: " + sSerialValue;
                                bResult = true;
                            }
                            break;

                        case Mtimessages.PRODUCT_CODE_REPLY:
                            {
                                // Decodes exactly the payload bytes as ASCII and trims surrounding
                                // whitespace.
                                string sProdCode = Encoding.ASCII.GetString(msg, 4, nPayloadLength).Trim();

                                UpdateProductCode(sProdCode);
                                sStatusMsg = "Device returned product code: " + sProdCode;
                                bResult = true;
                            }
                            break;

                        case Mtimessages.FW_REVISION_REPLY:
                            {
                                // Prints three payload bytes as decimals, so 1, 6, 2 gives 1.6.2.
                                string sFWVer = string.Format("{0}.{1}.{2}", msg[4], msg[5], msg[6]);

                                UpdateFirmWareVersion(sFWVer);
                                sStatusMsg = "Device returned FW version: " + sFWVer;
                                bResult = true;
                            }
                            break;

                        // Series 600 returns 0x8F ALWAYS with no content. Original MTi protocol returns the length
                        // (0x02 = 2 bytes or 0x06 = 6 bytes depending on the feature enabled)
                        case Mtimessages.REPORT_TYPE_REPLY:
                            {
                                if (nPayloadLength == 2)
                                {
                                    // The two payload bytes are read big-endian.
                                    m_ReportsType = ByteArrayToUInt16BigEndian(msg, 4);
                                    UpdateReportsType(m_ReportsType);
                                    
                                    sStatusMsg = "Device returned output telegram Setting";
                                }
                                else if (nPayloadLength == 6)
                                {
                                    // Six bytes hold a 32-bit report type and then a 16-bit rate,
                                    // both big-endian, the layout
                                    // ConstructSetReportTypeMsgSeries600Format sends; 00 00 00 04
                                    // 00 64 gives 4 and 100 Hz.
                                    m_ReportsType = ByteArrayToUInt32BigEndian(msg, 4);
                                    UpdateReportsType(m_ReportsType);

                                    m_FrequencyHz = ByteArrayToUInt16BigEndian(msg, 8);
                                    UpdateOutputRateHz(m_FrequencyHz);
                                    
                                    sStatusMsg = "Device returned output telegram and frequency Setting";
                                }
                                else
                                {
                                    // Any other length, such as the empty reply, counts as the
                                    // acknowledgement of a set.
                                    AckSetReportsType();
                                    sStatusMsg = "Device acknowledged: output telegram setting";
                                }
                                bResult = true;
                            }
                            break;

                        case Mtimessages.BAUDRATE_REPLY:
                            {
                                if (nPayloadLength == 0x01)
                                {
                                    // One payload byte is the current baud code; other lengths
                                    // acknowledge a set.
                                    int nBaudRate = GetBaudRateFromMTiByteCode(msg[4]);
                                    UpdateMT300BaudRate(nBaudRate);

                                    sStatusMsg = "Device returned baud rate = " + nBaudRate;
                                    BaudRateValue = nBaudRate;
                                }
                                else
                                {
                                    AckUpdateMT3000BaudRate();
                                    sStatusMsg = "Device acknowledged baud rate setting";
                                }
                                bResult = true;
                            }
                            break;

                        case Mtimessages.PORT_CONFIG_REPLY:
                            {
                                if (nPayloadLength == 0x0C)
                                {
                                    // The baud code sits at frame index 11, payload offset 7.
                                    // Other lengths still return true, but with no status text and
                                    // no listener call.
                                    int nBaudRate = GetBaudRateFromMTiByteCode(msg[11]);
                                    UpdateMT300BaudRate(nBaudRate);

                                    LastPortConfig = new byte[12];
                                    // Copies only the payload, without header or checksum.
                                    Array.Copy(msg, 4, LastPortConfig, 0, 12);

                                    sStatusMsg = "Device returned baud rate = " + nBaudRate;
                                    BaudRateValue = nBaudRate;
                                }
                                bResult = true;
                            }
                            break;

                        case Mtimessages.WAKEUP:
                            {
                                FireWakeUpEvent();
                                sStatusMsg = "Wakeup message received from device";
                                bResult = true;
                            }
                            break;

                        case Mtimessages.LAT_LON_ALT_REPLY:
                            {
                                sStatusMsg = "Lat/Long reply received";

                                if (nPayloadLength == 24)
                                {
                                    // The payload holds big-endian doubles as built by
                                    // ConstructSetLatLonMsg; reversing restores host order for
                                    // BitConverter on a little-endian host.
                                    var latitudeBytes = new byte[8];
                                    var longitudeBytes = new byte[8];
                                    Array.Copy(msg, 4, latitudeBytes, 0, 8);
                                    Array.Copy(msg, 12, longitudeBytes, 0, 8);
                                    Array.Reverse(latitudeBytes);
                                    Array.Reverse(longitudeBytes);
                                    var latitude = BitConverter.ToDouble(latitudeBytes, 0);
                                    var longitude = BitConverter.ToDouble(longitudeBytes, 0);
                                }

                                bResult = true;
                            }
                            break;

                        case Mtimessages.RESET_ACK:
                            {
                                // Sets status text only; the result stays false.
                                sStatusMsg = "Device acknowledged reset following baud rate change";
                            }
                            break;

                        case Mtimessages.CONFIG:
                            {
                                // Keeps the whole frame; the result stays false and no status text
                                // is set.
                                ConfigReply = msg;
                            }
                            break;

                        case Mtimessages.PROPRIETARYMESSAGEFORLOGGING:
                            {
                                ProprietaryMessageReply = msg;
                            }
                            break;

                        default:
                            {
                                // Unrecognised IDs give a hex dump of the full frame as status and
                                // return false.
                                sStatusMsg = "Device returned: " + XPFormatForHEXDisplay(msg);
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            // Runs after the catch, so it holds whatever status was set before any exception.
            ReplyStatusString = sStatusMsg;
            return bResult;
        }

        private static uint ByteArrayToUInt32BigEndian(byte[] bytes, int startIndex)
        {
            // Reads four bytes most significant first, so 00 00 00 04 gives 4.
            return ((uint)bytes[startIndex] << 24)
                + ((uint)bytes[startIndex + 1] << 16)
                + ((uint)bytes[startIndex + 2] << 8)
                + bytes[startIndex + 3];
        }

        private static ushort ByteArrayToUInt16BigEndian(byte[] bytes, int startIndex)
        {
            // Reads two bytes most significant first, so 00 64 gives 100.
            return (ushort)((bytes[startIndex] << 8) + bytes[startIndex + 1]);
        }

        /// <summary>
        /// Decode the XSens output skip factor
        /// </summary>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        /// <returns></returns>
        public static int DecodeSkipFactor(byte val1, byte val2)
        {
            int nReply = 0;

            try
            {
                // Combines the bytes big-endian, so 0x00, 0x02 gives 2.
                nReply = val1;
                nReply = nReply << 8;
                nReply += val2;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return nReply;
        }

        /// <summary>
        /// Decode the XSens output period unit = 1152 / Hz
        /// </summary>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        /// <returns></returns>
        public static int DecodePeriod(byte val1, byte val2)
        {
            int nReply = 0;

            try
            {
                // Uses the same big-endian combination as DecodeSkipFactor; 0x04, 0x80 gives 1152,
                // the period passed to CalcOutputRateHz above.
                nReply = val1;
                nReply = nReply << 8;
                nReply += val2;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return nReply;
        }

        private static ushort CalcOutputRateHz(int nPeriod, int nSkipFactor)
        {
            ushort nHz = 0;

            try
            {
                if (nPeriod != 0)
                {
                    // Each step is integer division: 115200 / 1152 = 100, then divided by (skip +
                    // 1). A skip factor of -1 divides by zero, which the catch logs before 0 is
                    // returned. The ushort cast keeps only the low 16 bits.
                    nHz = (ushort)((115200 / nPeriod) / (nSkipFactor + 1));
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return nHz;
        }

        // Output Rate = 115200 / (Period * (Skip Factor + 1))
        public static int CalcSkipFactor(int nOutputRate, int nPeriod)
        {
            int nSkipFactor = 0;

            try
            {
                // A zero rate or period returns 0 instead of dividing.
                if (nOutputRate != 0 && nPeriod != 0)
                {
                    // Inverts CalcOutputRateHz with truncation: 50 Hz at period 1152 gives 2304 /
                    // 1152 - 1 = 1, while any rate above 100 Hz at that period gives -1.
                    nSkipFactor = ((115200 / nOutputRate) / nPeriod) - 1;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return nSkipFactor;
        }
    }
}
