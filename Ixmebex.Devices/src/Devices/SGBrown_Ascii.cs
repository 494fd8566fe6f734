/*
 * Decodes the ASCII output of an SG Brown gyro into heading observations. The bytes of each
 * receive event are split at CR LF. In each piece, the first run of four digits is taken as the
 * heading in tenths of a degree and divided by ten. The other fields in the line are ignored. Load
 * and Save persist the standard deviation attached to every observation, and the device is marked
 * read-enabled once a heading parses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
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
    public class SGBrown_Ascii : Device_Communicable, IHeading
    {
        #region Constructors - SGBrown_Ascii

        //Need to implement locally wth full initialization 
        public SGBrown_Ascii(Device device,
                                DeviceUID DeviceUID,
                                ICommunicationDevice iCommsDevice,
                                SuperDelegate PropertyUpdatedDelegate,
                                SuperDelegate commandSequenceStateChangedDelegate,
                                SuperDelegate operationalStatusChangedDelegate,
                                ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Functionality this device supports
            this.AddDeviceObservables(typeof(IHeadingObs));
            // The 1 Hz required rate and the three-telegram averaging window are handed to the
            // base class, matching the NMEA decoder.
            SetRequiredUpdateRateHz(1);
            MaxNumberOfTelegramsInAveragingWindow = 3;
            m_eCommandSequenceState = CommandSequenceState.Finished_OK;

            // Stays Unknown until a heading parses successfully in DecodeReceiveStream.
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
            //Configuration data is not sent to device thus this will always return false.
            return false;
        }
        #endregion  

        #region DecodeReceiveStream
        /// <summary>
        /// Returns the matched text of each line keyed by that line's timestamp; bDecodedOk is true
        /// only when at least one heading parsed. Exceptions are logged, and the strings gathered
        /// up to that point are returned.
        /// </summary>
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            bDecodedOk = false;
            SortedList<InstrumentTime, string> decodedString = new SortedList<InstrumentTime, string>();
            try
            {
                if (receivedData != null)
                {
                    // Each piece keeps its own timestamp, which is used both for the observation
                    // and as the key of the returned text.
                    List<DataPacket> telegrams = GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] { 0x0d, 0x0A }); //CR LF

                    List<IDataItem> list = new List<IDataItem>();
                    for (int i = 0; i < telegrams.Count; i++)
                    {
                        DataPacket item = telegrams[i];

                        // Only the first match in each line is used, whereas the NMEA decoder
                        // takes every match.
                        Match match = m_SGBrownHeadinParser.Match(System.Text.Encoding.Default.GetString(item.GetBytes()));

                        if (match.Success)
                        {
                            IHeadingObs heading = new HeadingObs();
                            heading.SourceUID = GetDeviceInstanceUID();
                            heading.TimeStamp = item.Timestamp;

                            // The rate is updated for every matching line, even one whose heading
                            // then fails to parse.
                            UpdateTelegramRate(item.Timestamp);

                            double dMag;
                            // TryParse sends a bad value to the log branch instead of throwing,
                            // and that line then produces no observation.
                            if (double.TryParse(match.Groups["Heading"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dMag))
                            {
                                SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Good);

                                // Converts tenths to degrees: "0034" gives 34 / 10 = 3.4 degrees,
                                // and "3599" gives 359.9.
                                heading.Heading = dMag / 10.0;
                                heading.HeadingSD = m_dHeadingSD;
                                heading.HeadingType = HeadingType.Gyro;
                                list.Add(heading);
                                bDecodedOk = true;
                            }
                            else
                            {
                                WindowsEvent.Log(this.ToString() + ": Input string was not in a correct format ( value received: " + match.Groups["Heading"].Value + ")");
                            }

                            // The line is recorded even when parsing failed; if two lines share a
                            // timestamp, only the first is kept.
                            if (!decodedString.ContainsKey(heading.TimeStamp))
                            {
                                decodedString.Add(heading.TimeStamp, match.ToString());
                            }
                        }                     
                    }

                    // Observations are sent as one batch, and only when there is at least one.
                    if (list.Count > 0)
                    {
                        AddDeviceObservation(list);
                    }
                }
            }
            catch (Exception ec)
            {
                // Logs the exception with its message, and the method then returns whatever
                // decodedString holds.
                WindowsEvent.Log(ec, ec.Message);
            }

            return decodedString;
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

        #region Parsers
        /// <summary>
        /// The heading pattern below has no letters or spaces, so IgnoreCase and
        /// IgnorePatternWhitespace do not affect it. The pattern is also unanchored, so in
        /// "3-0034-005" the lone "3" is skipped and "0034" is captured.
        /// </summary>
        private const RegexOptions regExOptions = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
        //Heading parser
        private static Regex m_SGBrownHeadinParser = new Regex(@"(?<Heading>\d{4}).*", regExOptions);

        #endregion

        #region Member variables
        /// <summary>
        /// Copied unchanged into every observation; it stays 0.1 until Load or the HeadingSD setter
        /// changes it.
        /// </summary>
        private double m_dHeadingSD = 0.1;
        #endregion


    }
}
