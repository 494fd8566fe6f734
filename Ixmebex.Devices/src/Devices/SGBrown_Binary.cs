/*
 * Decodes the binary heading stream of an SG Brown gyro, four bytes per heading, into heading
 * observations. Bytes from each receive event are appended to a buffer that persists between
 * events, so a telegram may span two events. GetHeading first discards bytes until one tagged as a
 * hundreds digit heads the buffer. It then takes four bytes (hundreds, tens, units, tenths),
 * checks each byte's tag and rebuilds the value in degrees. DecodeReceiveStream calls it until it
 * fails. Load and Save persist the standard deviation copied into every observation.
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
using Ixmebex;
using Ixmebex.Generic.DataTypes;
using Ixmebex.Time;




namespace Devices
{
    /// <summary>
    // Typically, the SG Brown data is per the format below. 
    // Dashes are used as delimiters as shown.
    // [Data flow control–format string 3]–[HHHH]–[EEE]-[PPP]-[RRR]-[TCCCC]-[GG]-[TTT]-[LL]
    //
    //	HHHH	is the heading in tenths of degree. e.g. 0034 = 3.4 degrees.
    //	EEE		is the Elevation in degrees, + or – relative to the deck.
    //	PPP		is the Pitch in degrees, + or – relative to the deck.
    //	RRR		is the Roll (cross level) in degrees, + or – relative to the deck.
    //	TCCCC	is the average temperature of the drum as a two digit integer and one decimal point, + or –, e.g. 22.1
    //	GG		is the target gimbal position in a 24 step compass rose e.g. “00” = North, “22” = NNE. Consult SG-Brown.
    //	TTT		is the current temperature of each of the three thermistor i.e. the left, right and centre of the drum. e.g. “021433” reads as the left being at +2, the centre at +14, and the right at 33 degrees Celsius. The number representing the temperature is an integer, i.e. “14” is 14 degrees Celsius and not 1.4 degrees Celsius.
    //
    //It is normal for this string to be output at 5 Hz or more. Some systems might benefit from a lower rate, such as 2 Hz since this is more than fast enough to keep projectors aimed dynamically.
    //Scanning Speed (i.e. 3)
    //If data flow control–format-string 3 is used this changes the output string by only outputting the first four fields i.e.
    //
    //	[Data flow control–format string 3]–[HHHH]–[EEE]-[PPP]-[RRR]
    //
    //	HHHH	is the Heading in tenths of a degree
    //	EEE		is the Elevation in degrees, + or – relative to the deck.
    //	PPP		is the Pitch in degrees, + or – relative to the deck.
    //	RRR		is the Roll (cross level) in degrees, + or – relative to the deck.
    //
    //It is normal for this string to be output at 10 Hz or more. Some systems might benefit from a lower rate, such as 4-5 Hz.
    /// </summary>
    [Serializable]
    public class SGBrown_Binary : Device_Communicable, IHeading
    {
        #region Constructors - SGBrown

        //Need to implement locally wth full initialization 
        public SGBrown_Binary(Device device,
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
            // No commands are sent, so the sequence state is set once here and this class never
            // changes it.
            m_eCommandSequenceState = CommandSequenceState.Finished_OK;
            // Holds incomplete telegrams between receive events; DecodeReceiveStream appends to
            // it, while RemoveIncompleteTelegramData and GetHeading consume from its front.
            m_Buffer = new List<DataByte>();

            // Stays Unknown until the first heading is decoded.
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
        /// value stays.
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

        public override bool Apply()
        {
            //This Device can only receive heading telegrams. 
            return false;
        }
        #endregion

        #region Helpers - SGBrown

        /**************************************************
        * HEADING TELEGRAM FORMAT FOR SG BROWN BINARY
         * 
         * SGB OUTPUTS BINARY DATA IN A STREAM SO HAVE TO 
         * DECODE THE BYTES TO DECODE THE INDIVIDUAL MEANING.  
         * 
         * HEADING MAGNITUDE IS OUTPUT AS A NIBBLE (4-BITS).


        
            ____________byte_x______________
           </ hundreds | tens | units | tenths>
           | 1   1   | 1 0| 1 0 | 0 0 | 0 0 |
           | 0xC0' | 0x80' | 0x40' | 0' |
            ¯¯¯¯¯¯¯¯¯¯¯¯¯¯        
        *
        * THE MAGNITUDE REPRESENTED BY THEBYTES ABOVE IS :
        * 
        * HEADING = HUNDREDS + TENS + UNITS + TENTHS
        * WHERE TENTHS IS THE DEGREE DIVIDED BY 10
         *
        * TO REMOVE THE MASK BYTE, SUBTRACT THE AMOUNT FROM THE BYTES EG;
        * HUNDREDS = 0X30 - MASK(0xC0) = 48DEC - 48DEC = 0 HUNDREDS
         * *************************************************/

        static Byte Hundreds = 48; //0b11
        /// <summary>
        /// 48, 32, 16 and 0 are 0x30, 0x20, 0x10 and 0x00, so the tag sits in bits 4 and 5 and the
        /// low nibble holds the digit.
        /// </summary>
        static Byte Tens = 32; //0b10
        static Byte Units = 16; //0b01
        /// <summary>
        /// With a tag of zero, the tenths check in GetValueForMagnitude needs bits 4 and 5 clear
        /// and subtracts nothing.
        /// </summary>
        static Byte Tenths = 0; //0b00

        /// <summary>
        /// Byte 0 is hundreds, 1 is tens, 2 is units and 3 is tenths, which is the opposite order
        /// to the SKR82 decoder.
        /// </summary>
        static int MsgLength = 4; //Num bytes in heading

        /// <summary>
        /// Stops at the first byte with both bits 4 and 5 set, and an empty buffer is simply left
        /// empty; e.g. 0x05,0x31,0x22 loses 0x05 and keeps 0x31,0x22.
        /// </summary>
        void RemoveIncompleteTelegramData()
        {
            //Ensure the buffer contains all the heading telegram start bytes.
            while (m_Buffer.Count > 0 && !IsMagnitude(m_Buffer[0].Data, Hundreds))
            {
                m_Buffer.RemoveAt(0);
            }
        }

        /// <summary>
        /// Succeeds when the tag bits 4 and 5 of val equal MagnitudeMask, and then returns val minus
        /// the mask; e.g. 0x22 with mask 0x20 gives 2, while 0x12 or 0x32 with mask 0x20 fails and
        /// leaves retval at 0.
        /// </summary>
        bool GetValueForMagnitude(Byte val, Byte MagnitudeMask, out Byte retval)
        {
            bool bReturnValue = false;
            retval = 0;

            if ((Byte)(val & Hundreds) == MagnitudeMask)
            {
                retval = (Byte)(val - MagnitudeMask);
                bReturnValue = true;
            }

            return bReturnValue;
        }
        /// <summary>
        /// Tests that every bit of MagnitudeMask is set in val, without the subtraction;
        /// RemoveIncompleteTelegramData uses it with Hundreds to find a telegram start.
        /// </summary>
        bool IsMagnitude(Byte val, Byte MagnitudeMask)
        {
            bool bReturnValue = false;
            if ((Byte)(val & MagnitudeMask) == MagnitudeMask)
            {
                bReturnValue = true;
            }
            return bReturnValue;
        }
        /// <summary>
        /// Returns false when fewer than four bytes follow the aligned start, or when the telegram
        /// is rejected. Only a rejected telegram's start byte is gone, and the false result ends
        /// the caller's loop, so the remaining bytes wait for the next receive event.
        /// </summary>
        private bool GetHeading(out double dHeading, out List<DataByte> TelegramAsBytes)
        {
            bool bReturnValue = false;
            dHeading = 0.0;
            TelegramAsBytes = null;

            //Remove any excess data, ensure the next item in the buffer is a valid start.
            RemoveIncompleteTelegramData();

            //Once the data is validated, ensure there is the correct amount of data
            //and pull them out of the buffer for parsing.
            if (m_Buffer.Count >= MsgLength)
            {
                // Only the start byte is removed before validation, so after a bad telegram the
                // buffer is rescanned from its second byte and a following start byte is kept.
                List<DataByte> localTelegramAsBytes = m_Buffer.GetRange(0, MsgLength);
                m_Buffer.RemoveAt(0);

                //Parse the data and calculate the magnitudes.
                Byte Hundredsmag = 0;
                Byte Tensmag = 0;
                Byte Unitsmag = 0;
                Byte Tenthsmag = 0;

                // The checks run from tenths up to hundreds, and && stops at the first failure.
                // For 0x31,0x22,0x13,0x05 they yield 1, 2, 3 and 5, giving 1*100 + 2*10 + 3 +
                // 5*0.1 = 123.5 degrees.
                if (GetValueForMagnitude(localTelegramAsBytes[3].Data, Tenths, out Tenthsmag) &&
                    GetValueForMagnitude(localTelegramAsBytes[2].Data, Units, out Unitsmag)&&
                    GetValueForMagnitude(localTelegramAsBytes[1].Data, Tens, out Tensmag)&&
                    GetValueForMagnitude(localTelegramAsBytes[0].Data, Hundreds, out Hundredsmag))
                {

                    //Convert to the degree as a double
                    dHeading = (Hundredsmag * 100) + (Tensmag * 10) + Unitsmag + (Tenthsmag * 0.1);

                    //Headings can only accept values between 0 and 359.9 degrees.
                    if (dHeading >= 0.0 && dHeading <= 359.9)
                    {
                        m_Buffer.RemoveRange(0, MsgLength - 1);
                        // A copy of the four bytes is handed back for timestamping and for the
                        // returned text.
                        TelegramAsBytes = localTelegramAsBytes.GetRange(0, MsgLength);
                        bReturnValue = true;
                    }
                }
            }


            return bReturnValue;
        }
        #endregion

        #region DecodeReceiveStream
        /// <summary>
        /// Returns each telegram's bytes as text, keyed by the timestamp of its hundreds byte;
        /// bDecodedOk is true when at least one heading was produced. This method has no exception
        /// handler, so exceptions reach the caller.
        /// </summary>
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            bDecodedOk = false;
            SortedList<InstrumentTime, string> decodedString = new SortedList<InstrumentTime, string>();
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

                // One receive event can yield several observations, and the loop ends at the first
                // telegram GetHeading cannot supply.
                while (GetHeading(out dHeading, out TelegramAsBytes))
                {
                    // Send as heading obs
                    //
                    IHeadingObs heading = new HeadingObs();

                    heading.SourceUID = GetDeviceInstanceUID();
                    // The hundreds byte arrives first, and its timestamp stands for the whole
                    // telegram.
                    heading.TimeStamp = TelegramAsBytes[0].TimeStamp;

                    heading.Heading = dHeading;
                    heading.HeadingSD = m_dHeadingSD;
                    // Each accepted telegram counts once in the base class's telegram-rate
                    // tracking.
                    UpdateTelegramRate(TelegramAsBytes[0].TimeStamp);

                    heading.HeadingType = HeadingType.Gyro;


                    // Set on every decoded telegram, not only on the first one.
                    SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Good);

                    // Add to list
                    //
                    list.Add(heading);
                    bDecodedOk = true;

                    // The four raw bytes become the returned text through the system default
                    // encoding.
                    DataPacket decodedItem = new DataPacket(TelegramAsBytes.GetRange(0, MsgLength));
                    // If two telegrams share a timestamp, only the first one's text is returned.
                    if (decodedItem != null && !decodedString.ContainsKey(TelegramAsBytes[0].TimeStamp))
                    {
                        decodedString.Add(TelegramAsBytes[0].TimeStamp, System.Text.Encoding.Default.GetString(decodedItem.GetBytes()));
                    }
                }

                // Observations are sent as one batch, and only when at least one was decoded.
                if (list.Count > 0)
                {
                    AddDeviceObservation(list);
                }
            }

            return decodedString;
        }

        /// <summary>
        /// Renders each byte as two upper-case hex digits followed by a space; e.g. {0x31, 0x05}
        /// gives "31 05 ".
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

        /// <summary>
        /// Backed by the same field that Load and Save persist.
        /// </summary>
        public double HeadingSD
        {
            get { return m_dHeadingSD; }
            set { m_dHeadingSD = value; }
        }
        #endregion

        #region Member variables
        /// <summary>
        /// Timestamped bytes kept between receive events until a full telegram can be taken.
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
