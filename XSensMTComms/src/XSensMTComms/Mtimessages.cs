/*
 * Builds outgoing command frames for the sensor and holds the message IDs shared with the decoder.
 * Every frame has the same layout: preamble 0xFA, address 0xFF, message ID, payload length, the
 * payload, then a checksum. The ConstructMsg overloads assemble that layout and CalcCheckSum fills
 * the last byte; the named Construct methods only choose an ID and a payload. In every request and
 * reply pair shown here the reply ID is the request ID plus one, for example GO_TO_CONFIG 0x30 and
 * GO_TO_CONFIG_ACK 0x31. XSensConfigMsgDecoder switches on the public reply constants, and all
 * members are static with no state kept between calls.
 */
using System;
using System.Linq;
using Ixmebex.Helpers;

namespace XSensMTComms
{

    public class Mtimessages
    {
        /// <summary>
        /// Smallest possible frame: four header bytes plus the checksum, with an empty payload.
        /// </summary>
        public const int MIN_MSG_LENGTH = 5;
        /// <summary>
        /// Smallest frame that still holds the two extended-length bytes at indexes 4 and 5, plus
        /// the checksum (4 + 2 + 1).
        /// </summary>
        public const int MIN_EXT_MSG_LENGTH = 7;

        /// <summary>
        /// Byte offsets within a frame; INDEX_EXTENDED_LENGTH only applies when the byte at
        /// INDEX_LENGTH is 0xFF.
        /// </summary>
        public static int INDEX_PREAMBLE = 0;
        public static int INDEX_ADDRESS = 1;
        public static int INDEX_MID = 2;
        public static int INDEX_LENGTH = 3;
        public static int INDEX_EXTENDED_LENGTH = 4;
        /// <summary>
        /// Every frame starts with these two bytes, and the decoder's RemovePreamble resynchronises
        /// on the same pair.
        /// </summary>
        public static byte PREAMBLE = 0xFA;
        public static byte ADDRESS = 0xFF;

        /// <summary>
        /// Reply and acknowledgement IDs that the decoder's switch recognises.
        /// </summary>
        public const byte DID_REPLY = 0x01;
        public const byte PRODUCT_CODE_REPLY = 0x1D;
        public const byte FW_REVISION_REPLY = 0x13;
        public const byte WAKEUP = 0x3E;
        public const byte REPORT_TYPE_REPLY = 0x8F;
        public const byte GO_TO_CONFIG_ACK = 0x31;
        public const byte GO_TO_MEASUREMENTS_ACK = 0x11;
        public const byte BAUDRATE_REPLY = 0x19;
        public const byte OUTPUT_SKIP_FACTOR_REPLY = 0xD5;
        public const byte RESET_ACK = 0x41;
        public const byte PROPRIETARYMESSAGEFORLOGGING = 0x91;
        public const byte CONFIG = 0x0D;
        public const byte GO_TO_CONFIG = 0x30;
        public const byte GO_TO_MEASUREMENTS = 0x10;
        public const byte CALIBRATION_MID = 0x36;
        public const byte ORIENTATION_DATA = 0x32;

        public const byte PORT_CONFIG_REPLY = 0x8D;
        public const byte PERIOD_REPLY = 0x05;
        public const byte SET_LAT_LON_ALT = 0x6e;
        public const byte LAT_LON_ALT_REPLY = 0x6F;
        public const byte GET_SET_PORT_CONFIG = 0x8C;

        // sent messages only
        private const byte REPORT_TYPE = 0x8E;
        /// <summary>
        /// Sent in answer to a received WAKEUP, which the decoder reports through its WakeUp
        /// action.
        /// </summary>
        private const byte WAKEUP_ACK = 0x3F;
        private const byte RESET = 0x40;
        private const byte REQ_DID = 0x00;
        private const byte REQ_PRODUCT_CODE = 0x1C;
        private const byte REQ_FW_REVISION = 0x12;
        private const byte BAUD_RATE = 0x18;
        private const byte HEADING = 0x82;

        private const byte PERIOD = 0x04;
        private const byte OUTPUT_SKIP_FACTOR = 0xD4;

        private const byte RESTORT_FACTORY_SETTINGS = 0x0E;

        // Device agnostic
        public const byte REQ_CONFIG = 0x0C;

        /// <summary>
        /// Subtracts every byte from the address up to the byte before the checksum slot, so
        /// address, ID, length, payload and checksum together sum to zero modulo 256. The preamble
        /// and the last slot are skipped, so whatever the slot holds beforehand does not matter.
        /// Example for FA FF 30 00 __: 0 - 0xFF - 0x30 - 0x00 wraps to 0xD1, and 0xFF + 0x30 + 0xD1
        /// = 0x200.
        /// </summary>
        public static byte CalcCheckSum(byte[] msg)
        {
            byte checksum = 0x00;

            // A null array is caught and logged here and yields 0; an array of two bytes or fewer
            // never enters the loop and also yields 0.
            try
            {
                for (int i = 1; i < msg.Length - 1; ++i)
                {
                    // Byte subtraction wraps modulo 256, which is what keeps the running sum at
                    // zero.
                    checksum -= msg[i];
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return checksum;
        }

        public static byte[] ConstructRestoreFactorySettingsMsg()
        {
            return ConstructMsg(RESTORT_FACTORY_SETTINGS);
        }

        public static byte[] ConstructReqDIDMsg()
        {
            // This yields FA FF 00 00 01; the decoder tells the protocol variant from the payload
            // length of the reply.
            return ConstructMsg(REQ_DID);
        }

        public static byte[] ConstructReqProductCodeMsg()
        {
            return ConstructMsg(REQ_PRODUCT_CODE);
        }

        public static byte[] ConstructConfigurationMsg()
        {
            // Produces the same frame as ConstructReqOutputConfigurationMsg and
            // ConstructReqConfigurationMsg; the decoder keeps the whole CONFIG reply in
            // ConfigReply.
            return ConstructMsg(REQ_CONFIG);
        }

        public static byte[] ConstructProprietaryMsgForLogging()
        {
            // Returns the fixed 0x90 frame; the decoder stores its PROPRIETARYMESSAGEFORLOGGING
            // reply in ProprietaryMessageReply.
            return ConstructReqEmtsMsg();
        }

        public static byte[] ConstructReqFWRevMsg()
        {
            // The decoder prints the reply's three payload bytes as a dotted version.
            return ConstructMsg(REQ_FW_REVISION);
        }

        public static byte[] ConstructResetMsg()
        {
            return ConstructMsg(RESET);
        }

        public static byte[] ConstructGoToMeasurementMsg()
        {
            return ConstructMsg(GO_TO_MEASUREMENTS);
        }

        public static byte[] ConstructGoToConfigMsg()
        {
            return ConstructMsg(GO_TO_CONFIG);
        }

        public static byte[] ConstructReqPeriodMsg()
        {
            return ConstructMsg(PERIOD);
        }

        public static byte[] ConstructSetLatLonMsg(double latDeg, double lonDeg, double altitudeM)
        {
            // BitConverter returns host byte order, so on a little-endian host reversing puts each
            // double's most significant byte first; the decoder's LAT_LON_ALT_REPLY case reverses
            // them back the same way.
            var latitudeBytes = BitConverter.GetBytes(latDeg).Reverse().ToArray();
            var longitudeBytes = BitConverter.GetBytes(lonDeg).Reverse().ToArray();
            var altitudeBytes = BitConverter.GetBytes(altitudeM).Reverse().ToArray();

            // The 24-byte payload holds latitude at 0, longitude at 8 and altitude at 16, matching
            // the reply length the decoder checks for.
            var bytes = new byte[24];
            Array.Copy(latitudeBytes, 0, bytes, 0, 8);
            Array.Copy(longitudeBytes, 0, bytes, 8, 8);
            Array.Copy(altitudeBytes, 0, bytes, 16, 8);

            // Uses the params overload, giving a 29-byte frame with length byte 24.
            return ConstructMsg(SET_LAT_LON_ALT, bytes);
        }

        public static byte[] ConstructReqOutputSkipFactorMsg()
        {
            return ConstructMsg(OUTPUT_SKIP_FACTOR);
        }

        public static byte[] ConstructSetOutputSkipFactorMsg(int nSkipFactor)
        {
            // Splits the value into big-endian bytes, so 1000 gives 0x03, 0xE8; only the low 16
            // bits are sent. CalcSkipFactor in the decoder derives this value from a wanted rate.
            byte val1 = (byte)(nSkipFactor >> 8);
            byte val2 = (byte)(nSkipFactor & 0x00FF);

            // The decoder reads a two-byte skip-factor reply as the current value and any other
            // length as the acknowledgement of this set.
            return ConstructMsg(OUTPUT_SKIP_FACTOR, val1, val2);
        }

        public static byte[] ConstructReqReportTypeMsg()
        {
            // An empty payload queries the current setting; the reply's payload length (2 or 6)
            // tells the decoder which layout the device uses.
            return ConstructMsg(REPORT_TYPE);
        }

        /// <summary>
        /// OriginalFormat = for MTi and MTi-G-700 (up to 62 e.g 00 40 = 0x40)
        /// Always use 0x00 for the first data byte and then 
        /// the required report type/telegram in the second data byte.
        /// only setting fot his is support is 200Hz binary orientation 0x04
        /// For other telegram id format, see MT Low Level Communication Protocol documentation SDK 2019.1
        /// </summary>
        public static byte[] ConstructSetReportTypeMsgOriginalFormat(byte requiredTelegrams)
        {
            // Yields the 7-byte frame FA FF 8E 02 00 <telegrams> <checksum> through the fixed
            // two-byte overload.
            return ConstructMsg(REPORT_TYPE, 0x00, requiredTelegrams);
        }

        /// <summary>
        /// OriginalFormat = for MTi 100 series only (e.g. 0x6080 0064)
        /// Requires from 1 to 4 data bytes. 
        /// One data byte in case the setting has to be the same for all interfaces 
        /// and the required report type/telegram is placed in order from M0 to M7 
        /// With two bytes up to 16 (2*8) different interface can be controlled 
        /// and the wanted port number must be given in the second data byte 
        /// The third and fourth data bytes are used to set the output frequency 
        /// for the port or ports defined. 
        /// Also, for the 2 byte lenght setting the bytes will be in m0 to m7 order.
        /// </summary>
        public static byte[] ConstructSetReportTypeMsgSeries600Format(uint requiredTelegrams, ushort frequencyHz)
        {
            // On a little-endian host GetBytes gives least significant byte first, so indexes 3 to
            // 0 and then 1 to 0 send both values most significant byte first. Example: telegrams
            // 0x00000004 at 100 Hz give the payload 00 00 00 04 00 64, which is the layout the
            // decoder reads from a six-byte REPORT_TYPE_REPLY.
            var reportsTypeBytes = BitConverter.GetBytes(requiredTelegrams);
            var frequencyBytes = BitConverter.GetBytes(frequencyHz);
            // as two data bytes the settings will be from m0 to m7
            return ConstructMsg(REPORT_TYPE, reportsTypeBytes[3], reportsTypeBytes[2], reportsTypeBytes[1], reportsTypeBytes[0], frequencyBytes[1], frequencyBytes[0]);
        }

        public static byte[] ConstructReqHeadingMsg()
        {
            return ConstructMsg(HEADING);
        }

        public static byte[] ConstructReqBaudRateMsg()
        {
            return ConstructMsg(BAUD_RATE);
        }

        public static byte[] ConstructReqPortConfigMsg()
        {
            return ConstructMsg(GET_SET_PORT_CONFIG);
        }

        public static byte[] ConstructSetBaudRateMsg(byte nBaudRate)
        {
            // Built by hand, but with the same layout as ConstructMsg: one payload byte holding
            // the device's baud code, which GetBaudRateFromMTiByteCode maps back (0x02 to 115200,
            // for example).
            byte[] msgSetBaudRate = new byte[]{ PREAMBLE, ADDRESS, BAUD_RATE, 0x01, nBaudRate, 0X00};

            msgSetBaudRate[msgSetBaudRate.Length - 1] = CalcCheckSum(msgSetBaudRate);

            return msgSetBaudRate;
        }

        public static byte[] ConstructReqOutputConfigurationMsg()
        {
            return ConstructMsg(REQ_CONFIG);
        }

        public static byte[] ConstructReqOutputModeMsg()
        {
            // An empty payload queries this ID, while the two methods below set it with two data
            // bytes.
            return ConstructMsg(0xD0);
        }

        public static byte[] ConstructSetOutputModeToRawDataMsg()
        {
            return ConstructMsg(0xD0, 0x40, 0x00);
        }

        public static byte[] ConstructSetOutputModeToOrientationMsg()
        {
            return ConstructMsg(0xD0, 0x00, 0x04);
        }

        public static byte[] ConstructWakeUpAckMsg()
        {
            return ConstructMsg(WAKEUP_ACK);
        }

        public static byte[] ConstructReqConfigurationMsg()
        {
            return ConstructMsg(REQ_CONFIG);
        }

        /// <summary>
        /// Returns a fixed 21-byte frame: four header bytes with length 0x10, sixteen data bytes
        /// and the checksum (4 + 16 + 1 = 21). Only the checksum is computed here.
        /// </summary>
        public static byte[] ConstructSetConfigurationMsg()
        {
            // 6.10.0 needs to continue to use just this one setting
            byte[] config = new byte[21]
            {
            0xFA,
            0xFF,
            0xC0,
            0x10,
            0xC0,
            0x20,
            0x00, 
            0x64,
            0xE0, 
            0x20,
            0x00, 
            0x64,
            0x10, 
            0x60, 
            0x00, 
            0x64,
            0x20, 
            0x10, 
            0x00, 
            0x64, 
            0x00, 
            };

            // Calcualte and insert check sum in last byte
            config[config.Length - 1] = CalcCheckSum(config);

            return config;
        }

        /// <summary>
        /// Gives the same bytes as ConstructMsg(0x90, 0x00, 0xFF).
        /// </summary>
        public static byte[] ConstructReqEmtsMsg()
        {
            // Device agnostic proprietary message for logging
            byte[] emtsConfig = new byte[]
            {
                0xFA,
                0xFF,
                0x90,   // proprietary message for logging
                0x02,   // msg length
                0x00,   // first parameter
                0xFF,   // second parameter
                0x00    // Checksum
            };

            // Calcualte and insert check sum in last byte
            emtsConfig[emtsConfig.Length - 1] = CalcCheckSum(emtsConfig);

            return emtsConfig;
        }

        /// <summary>
        /// Empty-payload frame, with length byte 0 and the checksum at index 4.
        /// </summary>
        public static byte[] ConstructMsg(byte ID)
        {
            byte[] msg = new byte[5] { PREAMBLE, ADDRESS, ID, 0x00, 0x00 };
            msg[4] = CalcCheckSum(msg);

            return msg;
        }

        /// <summary>
        /// Calls with exactly two byte arguments bind to this overload rather than the params one;
        /// both produce identical frames.
        /// </summary>
        public static byte[] ConstructMsg(byte ID, byte val1, byte val2)
        {
            byte[] msg = new byte[7] { PREAMBLE, ADDRESS, ID, 0x02, val1, val2, 0x00 };
            msg[6] = CalcCheckSum(msg);

            return msg;
        }

        /// <summary>
        /// Total length is the payload plus five. The length byte keeps only the low 8 bits of the
        /// payload size, and a payload of 255 would read as the 0xFF extended-length marker in the
        /// decoder, so payloads here must stay at 254 bytes or fewer.
        /// </summary>
        public static byte[] ConstructMsg(byte ID, params byte[] bytes)
        {
            byte[] msg = new byte[bytes.Length + 5];

            msg[0] = PREAMBLE;
            msg[1] = ADDRESS;
            msg[2] = ID;
            msg[3] = (byte)bytes.Length;
            Array.Copy(bytes, 0, msg, 4, bytes.Length);
            msg[msg.Length - 1] = CalcCheckSum(msg);

            return msg;
        }
    }
}
