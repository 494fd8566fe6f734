/*
 * Decodes the four-byte binary heading telegrams of a Robertson SKR82 compass into heading
 * observations. Received bytes are appended to a buffer that is kept across receive events, so a
 * telegram split between two events is still found. DecodeReceiveStream calls GetHeading
 * repeatedly. GetHeading asks GetNextRawTelegramFromBuffer for the next four aligned bytes and
 * converts them to degrees. Each heading becomes an observation stamped with the time of the
 * telegram's first byte. Load and Save persist only the standard deviation that every observation
 * carries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using Ixmebex.Communication;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.HeadingInterface;
using Ixmebex.Time;


namespace Devices
{
    /// <summary>
    /// http://www.knudsen.dk/index.php/downloads/194-skr82
    /// 
    /// </summary>
    [Serializable]
    public class RobertsonSKR82 : Device_Communicable, IHeading
    {
        #region Constructors - RobertsonSKR82

        //Need to implement locally wth full initialization 
        public RobertsonSKR82(Device device,
                                DeviceUID DeviceUID,
                                ICommunicationDevice iCommsDevice,
                                SuperDelegate PropertyUpdatedDelegate,
                                SuperDelegate commandSequenceStateChangedDelegate,
                                SuperDelegate operationalStatusChangedDelegate,
                                ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Logging in hex format
            m_bLogDataInHexadecimal = true;

            // Functionality this device supports
            this.AddDeviceObservables(typeof(IHeadingObs));
            // No commands are sent to this device, so the sequence state is set once here and this
            // class never changes it.
            m_eCommandSequenceState = CommandSequenceState.Finished_OK;
            // Carries incomplete telegrams over between receive events; DecodeReceiveStream
            // appends to it and GetNextRawTelegramFromBuffer removes from its front.
            m_Buffer = new List<DataByte>();

            // Stays Unknown until DecodeReceiveStream decodes the first heading and sets it to
            // Enabled.
            SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Unknown);
        }
        #endregion

        #region Command/control/configuration
        public override void Ignore()
        {
            
        }
        public override void Retry()
        {

        }
        public override void Fail()
        {

        }

        /// <summary>
        /// Returns false only if reading the attribute throws; the error is logged and the previous
        /// standard deviation stays.
        /// </summary>
        public override bool Load(XmlElement e)
        {
            bool bResult = false;
            try
            {
                // Falls back to 0.1 when the attribute is absent.
                m_dHeadingSD = XMLHelper.LoadAttribute(e, "HeadingSD", 0.1);
                bResult = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                bResult = false;
            }
            return bResult;
        }
        public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            bool bResult = false;

            try
            {
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "HeadingSD", m_dHeadingSD);
                bResult = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                bResult = false;
            }

            return bResult;
        }
        /// <summary>
        /// The template holds the same single "HeadingSD" attribute as the normal settings.
        /// </summary>
        public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
        {
            return Save(doc, ref SettingsElement);
        }

        /// <summary>
        /// Always false, since nothing is configured on the device.
        /// </summary>
        public override bool Apply()
        {
            //This Device can only receive heading telegrams. 
            return false;
        }
        #endregion    

        #region Helpers - RobertsonSKR82

        /**************************************************
        * HEADING TELEGRAM FORMAT FOR ROBERTSON SKR82
            __________________________________
           | Hundreds | Tens | Units | Tenths |
           | 0x3'     | 0x2' | 0x1'  | 0x0'   |
            ¯¯¯¯¯¯¯¯¯¯
        * Restrict the use to 4 digits of data
         * *************************************************/

        static Byte Hundreds = 48; //0x30
        /// <summary>
        /// Each tag is the value of bits 4 and 5 of a byte (mask 0x30), and the low nibble carries
        /// the decimal digit.
        /// </summary>
        static Byte Tens = 32; //0x20
        static Byte Units = 16; //0x10
        /// <summary>
        /// A tenths byte has bits 4 and 5 clear, so its value is the digit itself.
        /// </summary>
        static Byte Tenths = 0; //0x00

        /// <summary>
        /// A telegram is exactly four bytes, ordered tenths, units, tens, hundreds.
        /// </summary>
        static int MsgLength = 4; 

        /// <summary>
        /// Slides through the buffer one byte at a time until four consecutive bytes carry the tags
        /// 0x00, 0x10, 0x20 and 0x30 in that order, then cuts them out. It returns false, with
        /// RawTelegram null, once fewer than four bytes remain, so up to three trailing bytes wait
        /// for the next receive event.
        /// </summary>
        bool GetNextRawTelegramFromBuffer(out List<DataByte> RawTelegram)
        {
            bool foundLine = false;
            RawTelegram = null;
            // Loop until we've processed all the complete lines we can find!
            while (m_Buffer.Count >= MsgLength && !foundLine)
            {
                // Check that we've got valid bytes for each element of heading

                foundLine = (Byte)(m_Buffer[0].Data & 0x30) == Tenths &&
                               (Byte)(m_Buffer[1].Data & 0x30) == Units &&
                               (Byte)(m_Buffer[2].Data & 0x30) == Tens &&
                               (Byte)(m_Buffer[3].Data & 0x30) == Hundreds;
                if (!foundLine)
                {
                    // Dropping one byte per failed test guarantees progress and realigns the
                    // stream; e.g. 0x31,0x05,0x13,0x22,0x31 loses the leading 0x31 and then yields
                    // 0x05,0x13,0x22,0x31.
                    m_Buffer.RemoveAt(0); // ALWAYS delete the first element of our buffer to avoid getting stuck!

                }
                else
                {
                    // If we have a valid messages, extract it from the buffer so we can turn it into
                    // an IOM
                    RawTelegram = m_Buffer.GetRange(0, MsgLength);
                    // Removing the bytes consumes the telegram, so the next search starts right
                    // after it.
                    m_Buffer.RemoveRange(0, MsgLength);
                }
            }

            return foundLine;
        }


        /// <summary>
        /// Converts the next buffered telegram to degrees. The bytes are consumed even when the
        /// value is rejected. A false result ends the caller's loop, leaving any later buffered
        /// bytes for the next receive event.
        /// </summary>
        private bool GetHeading(out double dHeading, out List<DataByte> TelegramAsBytes)
        {
            bool bReturnValue = false;
            dHeading = 0.0;
            TelegramAsBytes = null;

            List<DataByte> localTelegramAsBytes = null;
            if (GetNextRawTelegramFromBuffer(out localTelegramAsBytes))
            {
                //Remove the left nibble to extract the magnitude
                Byte Tenthsmag = (Byte)((Byte)localTelegramAsBytes[0].Data - Tenths);
                // Subtracting each tag leaves the digit; e.g. 0x13 minus 16 gives 3 units.
                Byte Unitsmag = (Byte)((Byte)localTelegramAsBytes[1].Data - Units);
                Byte Tensmag = (Byte)((Byte)localTelegramAsBytes[2].Data - Tens);
                Byte Hundredsmag = (Byte)((Byte)localTelegramAsBytes[3].Data - Hundreds);
                // For the bytes 0x05,0x13,0x22,0x31 this gives 1*100 + 2*10 + 3 + 5*0.1 = 123.5
                // degrees.
                dHeading = (Hundredsmag*100) + (Tensmag*10) + Unitsmag + (Tenthsmag*0.1);

                // Values outside 0 to 359.9 return false with TelegramAsBytes left null.
                if (dHeading >= 0.0 && dHeading <= 359.9)
                {
                    TelegramAsBytes = localTelegramAsBytes;
                    bReturnValue = true;
                }
            }


            return bReturnValue;
        }
        #endregion

        #region DecodeReceiveStream
        /// <summary>
        /// Returns each decoded telegram's bytes as text, keyed by its first byte's timestamp;
        /// bDecodedOk is true if any heading was produced. Any exception is logged, and the strings
        /// collected up to that point are still returned.
        /// </summary>
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            bDecodedOk = false;
            SortedList<InstrumentTime, string> decodedString = new SortedList<InstrumentTime, string>();
            try
            {
                if (receivedData != null)
                {

                    // Make sure each new comms event fills the saved buffer so that messages
                    // can span comms events.
                    m_Buffer.AddRange(receivedData.DataPkt.RawData);

                    
                    // Parse buffer and add data to queue for processing
                    //
                    string sHeading = string.Empty;
                    double dHeading = 0.0;
                    List<DataByte> TelegramAsBytes = null;

                    List<IDataItem> list = new List<IDataItem>();

                    // Loops until GetHeading supplies no further valid telegram, so one receive
                    // event can yield several observations.
                    while (GetHeading(out dHeading, out TelegramAsBytes))
                    {
                        // Send as heading obs
                        //
                        IHeadingObs heading = new HeadingObs();

                        heading.SourceUID = GetDeviceInstanceUID();
                        // The tenths byte arrives first, and its timestamp stands for the whole
                        // telegram.
                        heading.TimeStamp = TelegramAsBytes[0].TimeStamp;

                        heading.Heading = dHeading;
                        heading.HeadingSD = m_dHeadingSD;
                        // Each accepted telegram counts once in the base class's telegram-rate
                        // tracking.
                        UpdateTelegramRate(TelegramAsBytes[0].TimeStamp);

                        SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Good);

                        heading.Heading = dHeading;
                        heading.HeadingType = HeadingType.Gyro;

                        // Add to list
                        //
                        list.Add(heading);
                        bDecodedOk = true;

                        // Copies the four bytes into a packet so they can be rendered as text with
                        // the system default encoding.
                        DataPacket decodedItem = new DataPacket(TelegramAsBytes.GetRange(0, MsgLength));
                        // If two telegrams share a timestamp, only the text of the first is
                        // returned.
                        if (decodedItem != null && !decodedString.ContainsKey(TelegramAsBytes[0].TimeStamp))
                        {
                            decodedString.Add(TelegramAsBytes[0].TimeStamp, System.Text.Encoding.Default.GetString(decodedItem.GetBytes()));
                        }
                    }

                    // Called once per receive event, with an empty list when no telegram was
                    // decoded.
                    AddDeviceObservation(list);
                }
            }
            catch (Exception ex)
            {
                // Only the exception text is logged, and the method still returns whatever
                // decodedString holds.
                WindowsEvent.Log(ex.ToString());
            }

            return decodedString;
        }

        /// <summary>
        /// Renders each byte as two upper-case hex digits followed by a space; e.g. {0x05, 0x31}
        /// gives "05 31 ".
        /// </summary>
        private static string TelegramToString(List<Byte> data)
        {
            string sMsg = "";

            foreach (Byte B in data)
            {
                sMsg += B.ToString("X2") + " ";
            }

            return sMsg;
        }
        #endregion

        #region IHeading
        /// <summary>
        /// Always returns Double.MinValue and ignores writes, because headings leave this class
        /// only as observations.
        /// </summary>
        public double Heading
        {
            get { return Double.MinValue; }
            set {}
        }

        public double HeadingSD
        {
            get { return m_dHeadingSD; }
            set { m_dHeadingSD = value; }
        }
        #endregion

        #region Member variables
        /// <summary>
        /// Received bytes in arrival order, each with its own timestamp, kept between receive
        /// events.
        /// </summary>
        private List<DataByte> m_Buffer;
        /// <summary>
        /// Copied unchanged into every observation; it stays 0.1 until Load or the HeadingSD setter
        /// changes it.
        /// </summary>
        private double m_dHeadingSD = 0.1;
        #endregion

    }
}
