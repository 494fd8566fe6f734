/*
 * Turns serial output from sound velocity sensors into sound speed observations. Incoming bytes
 * are split into lines terminated by CR LF. Each line is tried against three patterns in a fixed
 * order: a $PSONSS sentence, then a line containing a salinity reading in MS/CM, and finally a
 * bare leading number. Only speeds strictly between 1400 and 1600 m/s are flagged valid. The
 * observations from one receive call are passed on together, and every line is also returned,
 * keyed by timestamp, as unprocessed data. Loading, saving and applying settings keep no state and
 * always report success.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Timers;
using System.Text.RegularExpressions;
using System.Xml;
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.DepthInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.Observations;

namespace Ixmebex
{
    /// <summary>
    /// Represents the sound speed device which decodes $PSONSS telegrams and plain sound velocity output.
    /// </summary>
    [global::System.Serializable]
    public class SoundSpeed : Device_Communicable, ISoundSpeed
    {
        #region Variables / Properties / Delegates
        /// <summary>
        /// Captures a depth field and a sound velocity field after $PSONSS. Every character in both
        /// groups is optional, so the velocity group can match empty, for example in
        /// "$PSONSS,12.5,".
        /// </summary>
        public static Regex PSONSS_Regex = new Regex(@"\$PSONSS,(?<Depth>[-+]?[0-9]*\.?[0-9]*),(?<SoundVelocity>[-+]?[0-9]*\.?[0-9]*)",
                                 RegexOptions.CultureInvariant | RegexOptions.Compiled
                                 | RegexOptions.Singleline
                                 | RegexOptions.IgnorePatternWhitespace
                                 | RegexOptions.IgnoreCase);

        /// <summary>
        /// Every element is optional, so this pattern matches any string, at worst as an empty
        /// match at the start; that is why it is tried last and why its group is checked for
        /// emptiness.
        /// </summary>
        public static Regex Valeport_Regex = new Regex(@"^\s*(?<SoundVelocity>[-+]?[0-9]*\.?[0-9]*)",
                                 RegexOptions.CultureInvariant | RegexOptions.Compiled
                                 | RegexOptions.Singleline
                                 | RegexOptions.IgnorePatternWhitespace
                                 | RegexOptions.IgnoreCase);

        /// <summary>
        /// Only the salinity group and its MS/CM unit are required; sound speed, pressure and
        /// temperature may each be absent. A line such as "23.1 C 41.2 MS/CM" therefore matches
        /// with an empty SoundSpeed group. Units match in any letter case.
        /// </summary>
        public static Regex Valeport2_Regex = new Regex(@"((?<SoundSpeed>[0-9]*\.?[0-9]+)\s*M/SEC)?\s*((?<Pressure>[0-9]*\.?[0-9]+)\s*DBAR)?\s*((?<Temperature>[0-9]*\.?[0-9]+)\s*C)?\s*((?<Salinity>[0-9]*\.?[0-9]+)\s*MS/CM)",
                                 RegexOptions.CultureInvariant | RegexOptions.Compiled
                                 | RegexOptions.Singleline
                                 | RegexOptions.IgnorePatternWhitespace
                                 | RegexOptions.IgnoreCase);

        /// <summary>
        /// These are exclusive bounds in m/s: a value must be greater than 1400 and less than 1600,
        /// so exactly 1400 or 1600 is rejected.
        /// </summary>
        private const int _MIN_METERS_PER_SECOND = 1400;
        private const int _MAX_METERS_PER_SECOND = 1600;


        //ManualOverride management
        private NonReEntrantTimer m_ManualOverrideTimer = new NonReEntrantTimer();


        #endregion

        #region Public Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="SoundSpeed"/> class.
        /// </summary>
        /// <param name="device">The parent device.</param>
        /// <param name="DeviceUID">The device UID.</param>
        /// <param name="iCommsDevice">The communications device.</param>
        public SoundSpeed(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Sets a required update rate of 1 Hz and limits the averaging window to at most 10
            // telegrams for this device.
            SetRequiredUpdateRateHz(1.0); //SV processing
            MaxNumberOfTelegramsInAveragingWindow = 10;

            m_eCommandSequenceState = CommandSequenceState.Idle;

            //Declare observables
            AddDeviceObservables(typeof(ISoundSpeedObs));
        }

        /// <summary>
        /// Pings this instance.
        /// </summary>
        protected override bool PingDevice()
        {
            // Always reports the device as reachable, without sending anything.
            return true;
        }

        /// <summary>
        /// Ignores this instance.
        /// </summary>
        public override void Ignore()
        {
        }

        /// <summary>
        /// Do a retry
        /// </summary>
        public override void Retry()
        {
        }

        /// <summary>
        /// Fails the device
        /// </summary>
        public override void Fail()
        {
        }
        /// <summary>
        /// Loads the specified device settings from file and set them on device.
        /// </summary>
        /// <param name="xmlSettings">The XML settings.</param>
        /// <returns>Returns true if successfully loaded and applied.</returns>
        public override bool Load(XmlElement xmlSettings)
        {
            // Nothing is read from xmlSettings; the method always reports success.
            bool bStatus = false;
            try
            {
                bStatus = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.ToString());
                bStatus = false;
            }

            return bStatus;
        }

        /// <summary>
        /// Saves the device specifc settings to given XML file.
        /// </summary>
        /// <param name="deviceElement">XmlElement representing settings for this instrument.</param>
        /// <returns>Returns true if successfully saved.</returns>
        public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            // Nothing is written to the element; the result is always true.
            bool bStatus = false;
            try
            {
                bStatus = true;                
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.ToString());
                bStatus = false;
            }

            return bStatus;
        }

        /// <summary>
        /// Saves the device template settings to given XML file.
        /// </summary>
        /// <param name="deviceElement">XmlElement representing settings for this instrument.</param>
        /// <returns>Returns true if successfully saved.</returns>
        public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
        {
            // Template data is the same as the ordinary settings, which here means nothing is
            // written.
            return Save(doc, ref SettingsElement);
        }

        /// <summary>
        /// Sets the properties.
        /// </summary>
        /// <param name="deviceProperties">The device properties.</param>
        public override void SetProperties(DeviceProperties deviceProperties)
        {
        }

        /// <summary>
        /// Applies the specified settings on hardware.
        /// </summary>
        /// <returns>Returns true, if successfully applied.</returns>
        public override bool Apply()
        {
            // Nothing is sent to the hardware; success is always reported.
            return true;
        }


        #endregion

        #region Private\Protected methods

        /// <summary>
        /// Decodes the receive stream.
        /// </summary>
        /// <param name="receivedData">The received data.</param>
        /// <param name="bDecodedOk">if set to <c>true</c> [b decoded ok].</param>
        /// <param name="ePortAllocation">In case of sensor device it indicates port allocation in case of sensor type sensors on which sensor hardware receives data
        /// on which Port Allocation sensot was taken control or neworking done without sensor taking the control</param>
        /// <returns></returns>
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            // Stays false on every path, whatever is decoded.
            bDecodedOk = false;
            // Holds every received line, matched or not, keyed by its packet timestamp.
            SortedList<InstrumentTime, string> UnprocessedData = new SortedList<InstrumentTime, string>();

            // Splits the raw bytes into one packet per line terminated by CR LF, each packet with
            // its own timestamp.
            List<DataPacket> dataPackets = GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] { 0x0D, 0x0A });

            List<IDataItem> collectionOfDataItems = new List<IDataItem>();
            for (int packetIndex = 0; packetIndex < dataPackets.Count; packetIndex++)
            {
                DataPacket dataPkt = dataPackets[packetIndex];

                byte[] telegramBytes = dataPkt.GetBytes();
                // On .NET Framework, Encoding.Default is the system's active ANSI code page.
                string tmpString = System.Text.Encoding.Default.GetString(telegramBytes);

                // A new observation is made for each line and stamped with this instance's UID and
                // the packet time; it is passed on only if one of the branches below adds it.
                ISoundSpeedObs svObs = new SoundSpeedObs();
                svObs.SourceUID = GetDeviceInstanceUID();
                svObs.TimeStamp = dataPkt.Timestamp;

                // The order matters: PSONSS is tried first, then the salinity format, and the
                // bare-number pattern last because it matches any line.
                if (PSONSS_Regex.IsMatch(tmpString))
                {
                    if (!String.IsNullOrEmpty(PSONSS_Regex.Match(tmpString).Groups["SoundVelocity"].Value))
                    {
                        // Example: "$PSONSS,12.5,1498.3" gives 1498.3, which is inside the range
                        // and accepted; a reading of 1605.0 would be dropped without any message.
                        double sv;

                        if (double.TryParse(PSONSS_Regex.Match(tmpString).Groups["SoundVelocity"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out sv)
                            && (sv > _MIN_METERS_PER_SECOND) && (sv < _MAX_METERS_PER_SECOND))
                        {
                            svObs.Speed = sv;  // meters per second
                            svObs.ValidSpeed = true;
                            collectionOfDataItems.Add(svObs);
                            // In this branch, only accepted speeds count towards the telegram
                            // rate.
                            UpdateTelegramRate(dataPkt.Timestamp);
                        }
                    }                   
                }
                else if (Valeport2_Regex.IsMatch(tmpString))
                {
                    double d;
                    // TryParse fails on an empty SoundSpeed group, so ValidSpeed is never set, but
                    // the line is still handled below.
                    if (double.TryParse(Valeport2_Regex.Match(tmpString).Groups["SoundSpeed"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    {
                        if ((d > _MIN_METERS_PER_SECOND) && (d < _MAX_METERS_PER_SECOND))
                        {
                            svObs.Speed = d;  // meters per second
                            svObs.ValidSpeed = true;
                        }
                    }
                    // even though we might not have a valid sound speed value for umodel to use we still pass the temperature measurement through to UModel
                    // as this is of value to UModel.
                    collectionOfDataItems.Add(svObs);
                    // Unlike the other two branches, this one counts the telegram and adds the
                    // observation even when the speed was absent or out of range.
                    UpdateTelegramRate(dataPkt.Timestamp);
                }
                else if (Valeport_Regex.IsMatch(tmpString))
                {
                    // Filters out the empty match that this pattern gives for lines with no
                    // leading number.
                    if (!String.IsNullOrEmpty(Valeport_Regex.Match(tmpString).Groups["SoundVelocity"].Value))
                    {
                        double d;
                        if (double.TryParse(Valeport_Regex.Match(tmpString).Groups["SoundVelocity"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                        {
                            if (d > 0)
                            {
                                // Readings above 1600 are treated as thousandths: 1498300 becomes
                                // 1498.3 and is accepted, while 1605 becomes 1.605 and is then
                                // rejected by the range check.
                                if (d > _MAX_METERS_PER_SECOND)
                                {
                                    // values above the valid range are scaled down by 1000
                                    svObs.Speed = d / 1000.0;
                                }
                                else
                                {
                                    svObs.Speed = d; //m/s
                                }                                

                                // Zero, negative and out-of-range values never produce an
                                // observation here and do not count towards the telegram rate.
                                if ((svObs.Speed > _MIN_METERS_PER_SECOND) && (svObs.Speed < _MAX_METERS_PER_SECOND))
                                {
                                    svObs.ValidSpeed = true;
                                    collectionOfDataItems.Add(svObs);
                                    UpdateTelegramRate(dataPkt.Timestamp);
                                }
                            }
                        }
                    }
                }

                // When two lines share a timestamp only the first string is kept, because
                // SortedList does not allow duplicate keys.
                if (!UnprocessedData.ContainsKey(dataPkt.Timestamp))
                {
                    UnprocessedData.Add(dataPkt.Timestamp, tmpString);
                }
            }

            // All observations from one call are passed on together in a single
            // AddDeviceObservation call, and no call is made when nothing was added.
            if (collectionOfDataItems.Count > 0)
            {
                AddDeviceObservation(collectionOfDataItems);
            }

            return UnprocessedData;
        }

        /// <summary>
        /// Converts the feet to meters.
        /// </summary>
        /// <param name="dMeters">The d meters.</param>
        private static double ConvertFeetToMeters(double dMeters)
        {
            // Multiplies by 0.3048 metres per foot, so 10 gives 3.048.
            return dMeters * 0.3048;
        }
        
        
        #endregion

    }
}
