/*
 * Turns NMEA heading sentences arriving on a serial port into heading observations. The raw bytes
 * of each receive event are split at CR LF, and every piece is matched against one shared regular
 * expression. Each true-heading match becomes an observation stamped with the piece's timestamp
 * and given the configured standard deviation. That standard deviation is the only persisted
 * setting: Load reads it from the "HeadingSD" XML attribute, Save writes it back, and the
 * HeadingSD property exposes the same field. The read capability stays Unknown until the first
 * true-heading sentence is decoded, and is then marked Enabled.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;

using Ixmebex.Communication;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.HeadingInterface;
using Ixmebex;
using System.Globalization;
using Ixmebex.Time;


namespace Devices
{
    /// <summary>
    /// Supports NMEA4.0 HDT and HDM
    /// 
    /// $HEHDT,x.x,T*hh<CR><LF>
    /// 
    /// Field Number:  1) Heading Degrees, true.
    ///                2) T = True Heading.
    ///                3) Checksum.
    /// 
    /// $HEHDB,x.x,x.x,x.x,x.x,x.x*hh<CR><LF>
    /// Field Number: 1) ‘Measured’ angle between the forward (roll) axis of the
    ///                sensor and the horizontal plane, with <xHE> (port up/starboard down) being positive. 
    ///               2) ‘Measured’ angle (roll) between the starboard (pitch)
    ///                axis and the horizontal plane, with < xHE> (port up/ starboard down) being positive
    ///               3) Indicated (uncompensated compass) heading angle clockwise from
    ///                the sensor’s forward [longitudinal] axis (0-360 degrees).
    ///               4) Compensation offset; if the internal heading is offset clockwise
    ///                from the forward axis. T It will be a positive number.
    ///               5) Compensated heading.
    ///               6) Checksum.
    ///
    /// </summary>
    [Serializable]
    public class NMEA : Device_Communicable,IHeading
    {

        #region Constructors - NMEA

        //Need to implement locally wth full initialization 
        public NMEA(Device device,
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
            m_sFormingBuffer = string.Empty;
            // The 1 Hz required rate and the three-telegram averaging window are handed to the
            // base class, and the SG Brown ASCII decoder passes it the same pair.
            SetRequiredUpdateRateHz(1);
            MaxNumberOfTelegramsInAveragingWindow = 3;

            m_eCommandSequenceState = Ixmebex.DeviceManager.Interface.CommandSequenceState.Finished_OK;

             // Status starts as Unknown, and DecodeReceiveStream raises it to Enabled on the first
             // decoded true heading, so a port carrying no matching "T" sentences never shows as
             // enabled.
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
        /// Returns false only when reading the attribute throws; the exception is logged and
        /// m_dHeadingSD keeps its previous value.
        /// </summary>
        public override bool Load(XmlElement e)
        {
            bool bResult = false;

            try
            {
                // A missing attribute yields 0.1, which is also the value the field starts with.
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
        /// Returns false because nothing is ever written to the device.
        /// </summary>
        public override bool Apply()
        {
            //Configuration data sent to device is not necessary.
            return false;
        }
        #endregion

        #region DecodeReceiveStream
        /// <summary>
        /// Returns the matched sentence text keyed by telegram timestamp; bDecodedOk ends true only
        /// if at least one true-heading observation was produced in this call.
        /// </summary>
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            bDecodedOk = false;
            SortedList<InstrumentTime, string> decodedString = new SortedList<InstrumentTime, string>();

            if (receivedData != null)
            {
                // Each DataPacket is one CR LF delimited piece with its own timestamp, and every
                // observation built from it inherits that timestamp.
                List<DataPacket> telegrams = GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] { 0x0d, 0x0A }); //CR LF
                List<IDataItem> list = new List<IDataItem>();
                for (int i = 0; i < telegrams.Count; i++)
                {
                    DataPacket item = telegrams[i];

                    //Match a heading telegram
                    foreach (Match match in m_NMEAHeadinParser.Matches(System.Text.Encoding.Default.GetString(item.GetBytes())))
                    {
                        // An observation is built for every match, but only a "T" match reaches
                        // the observation list below.
                        IHeadingObs heading = new HeadingObs();
                        heading.SourceUID = GetDeviceInstanceUID();
                        heading.TimeStamp = item.Timestamp;
                        // The regex captures only an optional sign, digits and one decimal point,
                        // so this parse succeeds, and the invariant culture keeps "." as the
                        // separator on any locale; e.g. "$HEHDT,123.4,T*2C" gives 123.4 degrees.
                        heading.Heading = Double.Parse(match.Groups["Heading"].Value, CultureInfo.InvariantCulture);
                        heading.HeadingSD = m_dHeadingSD;

                        // The comparison is case-sensitive, and an "M" sentence is matched but
                        // produces no observation, status change or rate update.
                        if (match.Groups["Type"].Value == "T")
                        {
                            //Type is true heading
                            heading.HeadingType = HeadingType.Gyro;

                            list.Add(heading);
                            bDecodedOk = true;
                            SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Good);

                            // Only true-heading sentences feed the base class's telegram-rate
                            // tracking, each with its own timestamp.
                            UpdateTelegramRate(item.Timestamp);
                        }

                        // The returned text is keyed by timestamp, so when several matches share
                        // one timestamp only the first is kept; "M" sentences are recorded here
                        // too.
                        if (!decodedString.ContainsKey(heading.TimeStamp))
                        {
                            decodedString.Add(heading.TimeStamp, match.ToString());
                        }
                    }
                }

                // Observations go out as one batch per receive event, and nothing is sent when no
                // true heading was found.
                if (list.Count > 0)
                {
                    AddDeviceObservation(list);
                }
            }


            return decodedString;
        }
        #endregion

        #region IHeading
        /// <summary>
        /// Always returns Double.MinValue and ignores writes, because live headings are published
        /// only as observations.
        /// </summary>
        public double Heading
        {
            get { return Double.MinValue; }
            set {}
        }

        /// <summary>
        /// Backed by the same field that Load and Save persist, so a value set here is saved on the
        /// next Save.
        /// </summary>
        public double HeadingSD
        {
            get { return m_dHeadingSD; }
            set { m_dHeadingSD = value; }
        }
        #endregion

        #region Parsers
        private const RegexOptions regExOptions = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
        /// <summary>
        /// Static and compiled, shared by all instances: it needs "$", then "HD" somewhere after
        /// it, then a comma, a number, a comma and a type letter, with an optional "*" and two hex
        /// digits captured as Checksum.
        /// </summary>
        private static Regex m_NMEAHeadinParser = new Regex(@"\$.*HD.*,\s*(?<Heading>[-+]?[0-9]*\.?[0-9]+),\s*(?<Type>[T|M])\*?(?<Checksum>[a-fA-F0-9]{2})?", regExOptions);
        #endregion

        #region Member variables
        private string m_sFormingBuffer;
        /// <summary>
        /// Copied unchanged into every observation; it stays 0.1 until Load or the HeadingSD setter
        /// changes it.
        /// </summary>
        private double m_dHeadingSD = 0.1;

        #endregion


    }
}
