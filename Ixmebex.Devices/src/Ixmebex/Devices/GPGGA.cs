/*
 * Turns raw bytes from a positioning receiver into position and speed observations and relays
 * selected sentences to other devices. DecodeReceiveStream splits incoming bytes into CR LF
 * terminated telegrams and forwards time, course and position sentences to pass-through devices.
 * It turns course sentences into a speed, and turns position sentences into a latitude/longitude
 * observation with quality, precision and standard deviations, then publishes everything from one
 * batch together. Position sentences also drive the HDOP, fix-quality and checksum alarms through
 * helpers that keep previous values in fields to decide when to publish. A rolling position
 * history gives a computed speed from LatLongDelta whenever no course sentence has arrived for 5
 * seconds.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Collections;
using System.IO.Ports;
using System.Globalization;

using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Observations;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.DeviceManager.GPSInterface;

namespace Ixmebex.Devices
{
    /// <summary>
    /// All decoding happens in DecodeReceiveStream as data arrives; the fields below carry state
    /// from one call to the next (last HDOP, last quality, position history, checksum count), so
    /// each telegram's outcome can depend on earlier ones.
    /// </summary>
    [Serializable]
    public class GPGGA : Device_Communicable, IGPS
    {
        #region Properties
  
        public double Longitude
        {
            get { return m_MostRecentLatLongObs.Longitude; }
        }

        public double Latitude
        {
            get { return m_MostRecentLatLongObs.Latitude; }
        }

        public int SatellitesUsed
        {
            get { return m_MostRecentLatLongObs.Satellites; }
        }

        #endregion Properties

        #region Internals

        /// <summary>
        /// PC time of the last course sentence that held a km/h speed. It starts at the minimum
        /// value, so computed speeds are allowed until the first such sentence is seen.
        /// </summary>
        private PCInstrumentTime m_lastVtgReceived = PCInstrumentTime.MinValue;

        /// <summary>
        /// Previous HDOP, initially 0, so the first reading above a threshold always counts as a
        /// crossing.
        /// </summary>
        private double m_dLastHdop;
        /// <summary>
        /// Starts at the enum's default value; m_LastQualityValueUpdated tells the first recorded
        /// quality apart from a real change.
        /// </summary>
        private GPSFixQuality m_LastQualityValue;
        private bool m_LastQualityValueUpdated;

        IGPSLatLongObs m_MostRecentLatLongObs;

        /// <summary>
        /// Static, so all instances share these thresholds: above 2 raises a one-off HDOP event,
        /// above 4 sets the degraded-positioning alarm.
        /// </summary>
        static double m_dLowHDOP = 2;
        static double m_dVeryBadHDOP = 4;

        /// <summary>
        /// Set only from application settings. While false, every matching position telegram is
        /// accepted without a checksum test.
        /// </summary>
        private bool m_bUseNMEAChecksum;

        /// <summary>
        /// Positions inside the speed window, oldest first. Index 0 is the trailing point used for
        /// the computed speed, and the last entry is the newest.
        /// </summary>
        private readonly List<ILatLongObs> m_LatLongHistory = new List<ILatLongObs>();

        /// <summary>
        /// Counts checksum failures since the last accepted position telegram. Once it reaches 10
        /// it stops rising, and the failure branch switches to alarming.
        /// </summary>
        private int m_nChecksumErrorCount;

        //\0x9fVTG,<Course True (0.0-359.9)>,T,<Course Magnetic (0.0-359.9)>,M,<Speed Knots (0.0-3000.0)>,N,<Speed KM/H (0.0-5555.2)>,K,<Mode>*<Checksum>\x0D\x0A

        //Parser to interpret the $GPVTG Sentences
        Regex m_VTGParser = new Regex(@"\$.*VTG," + //
                                       (@"(?<COGTrue>[0-9]*\.?[0-9]+)?,T?,") +
                                       (@"(?<COGMag>[0-9]*\.?[0-9]+)?,M?,") +
                                       (@"(?<SOGKnots>[0-9]*\.?[0-9]+)?,N?,") +
                                       (@"(?<SOGKmHr>[0-9]*\.?[0-9]+)?,K?,") +
                                       (@"(?<Mode>[a-zA-Z])?\*(?<Checksum>[a-fA-F0-9]*)"),
                                       (RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant));

        /// <summary>
        /// Matches any talker prefix before GGA. Latitude needs exactly two degree digits and
        /// longitude three, each followed by decimal minutes. Altitude is mandatory, while HDOP,
        /// geoidal separation and checksum may be empty. Any text before the '$' is ignored, and a
        /// telegram missing the mandatory fields gives a zero-length match and is skipped.
        /// </summary>
        Regex m_GGAParser = new Regex(@"\$.*GGA,(?<Hour>\d{2})(?<Minute>\d{2})(?<Second>\d{2}\.?\d*),(?<LatitudeDeg>[0-9]{2})(?<LatitudeMin>[0-9]{2}\.?[0-9]*),(?<NS>[NS]),(?<LongitudeDeg>[0-9]{3})(?<LongitudeMin>[0-9]{2}\.?[0-9]*),(?<EW>[EW]),(?<GPSQuality>\d*),(?<SatellitesInUse>\d*)," +
                                                        "(?<HDOP>[-+]?[0-9]*\\.?[0-9]+)?,(?<Altitude>[-+]?[0-9]*\\.?[0-9]+),(?<AltitudeUnits>M?),(?<GeoidalSeparation>[-+]?[0-9]*\\.?[0-9]+)?,(?<GeoidalSeparationUnits>M?),(?<AgeOfDifferentialData>[-+]?[0-9]*\\.?[0-9]+)?,(?<DifferentialRefStation>\\w*)\\*?(?<Checksum>[a-fA-F0-9]*)?",
                                                   (System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace | System.Text.RegularExpressions.RegexOptions.CultureInvariant));

        //    ($GPGGA,hhmmss.sss,ddmm.mmmmmmm,(N|S),dddmm.mmmmmmm,(E|W),d,dd,x.x,+/-x.x,M,+/-x.x,M,x.x,llll*CC)
        //for example:                    //   $GPGGA,170834,4124.8963,N,08151.6838,W,1,05,1.5,280.2,M,-34.0,M,2.0,0031*4F
        //System reboot (or reset from Host): $GPGGA,000000.000,4546.9586,N,00410.7444,E,1,08,1.1,-18.24,M,39.21,M,,0000*34

        private double m_dVerticalSDScaleFactor = 1;

        #endregion Internals

        #region Constructors

        /// <summary>
        /// Defaults are no checksum testing, a vertical scale factor of 1 and a 20 s speed window.
        /// The three settings override them only when the application settings can be opened. The
        /// capability starts Disabled and becomes Enabled once a position telegram is decoded.
        /// </summary>
        public GPGGA(Device device,
                     DeviceUID deviceUID,
                     ICommunicationDevice iCommsDevice,
                     SuperDelegate propertyUpdatedDelegate,
                     SuperDelegate commandSequenceStateChangedDelegate,
                     SuperDelegate operationalStatusChangedDelegate,
                     ITimeProvider itp)
            : base(device, deviceUID, iCommsDevice, propertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            m_MostRecentLatLongObs = null;

            SetRequiredUpdateRateHz(1.0);

            MaxNumberOfTelegramsInAveragingWindow = 3;

            m_eCommandSequenceState = CommandSequenceState.Idle;

            SetDeviceCapabilityAndStatus(DeviceCapability.Position, CapabilityStatus.NotApplicable);

            AddDeviceObservables(typeof(ILatLongObs));

            m_nMaxTimeoutValue = 7000;

            // Settings are read with the invariant culture, so values such as "1.5" parse the same
            // on every machine. If the serializer is null, all three defaults stay in force.
            var applicationSerializer = ApplicationSettings.ApplicationSerializer.Open(false);
            if (applicationSerializer != null)
            {
                m_bUseNMEAChecksum = bool.Parse(applicationSerializer.GetSettingsData("DeviceManager", "UseNMEAChecksum"));
                m_dVerticalSDScaleFactor = double.Parse(applicationSerializer.GetSettingsData("DeviceManager", "PositionDeviceVerticalSDScaleFactor"), CultureInfo.InvariantCulture);
                m_GnssSpeedCalculationWindow = TimeSpan.FromSeconds(double.Parse(applicationSerializer.GetSettingsData("DeviceManager", "GnssSpeedCalculationWindow"), CultureInfo.InvariantCulture));
            }
        }

        #endregion Constructors

        #region Override Methods

        //Ignore, Retry and Fail Methods are no longer needed.
        public override void Ignore()
        { }

        public override void Retry()
        { }

        public override void Fail()
        { }

        //Loading or saving not implemented
        public override bool Load(XmlElement e)
        {
            return true;
        }

        public override bool Save(XmlDocument doc, ref XmlElement settingsElement)
        {
            return true;
        }

        public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement settingsElement)
        {
            return Save(doc, ref settingsElement);
        }

        /// <summary>
        /// No properties dialog for these devices.
        /// </summary>
        /// <param name="deviceProperties"></param>
        public override void SetProperties(DeviceProperties deviceProperties)
        {
            return;
        }

        /// <summary>
        /// Set the communications interface
        /// </summary>
        /// <param name="iCommsInterface"></param>
        /// <param name="ePortAlloc"></param>
        public override void SetCommunicationsInterface(ICommunicationDevice iCommsInterface, PortAllocation ePortAlloc)
        {
            // The base class stores the interface first, so m_ICommunicationDevice below already
            // refers to the new one.
            base.SetCommunicationsInterface(iCommsInterface, ePortAlloc);

            if (m_ICommunicationDevice != null)
            {
                //Any special connections can be placed here....
                m_ICommunicationDevice.SetHandshaking(Handshake.RequestToSend);
            }
        }

        /// <summary>
        /// Re-applies RTS handshaking to the current interface, as SetCommunicationsInterface does.
        /// The method always reports false.
        /// </summary>
        public override bool Apply()
        {
            if (m_ICommunicationDevice != null)
            {
                //Any special connections can be placed here....
                m_ICommunicationDevice.SetHandshaking(Handshake.RequestToSend);
            }
            return false;
        }

        /// <summary>
        /// Reacts only to threshold crossings, using m_dLastHdop. Example sequence 1.5, 2.5, 3, 5,
        /// 6, 3: 2.5 publishes the too-high event because the last value was not above 2; 3
        /// publishes nothing; 5 sets the degraded alarm; 6 publishes nothing; 3 cancels the alarm.
        /// The event has no matching cancel and can fire again only after HDOP falls to 2 or below.
        /// </summary>
        protected void RaiseHDOPEventAlarmsIfRequired(double dHDOP)
        {
            //Have the Horizontal Diluation of Precision High
            if (dHDOP > m_dLowHDOP && !(m_dLastHdop > m_dLowHDOP))
            {
                PublishEvent(DeviceEvents.GPS_HDOP_TOO_HIGH, dHDOP.ToString(CultureInfo.InvariantCulture));
            }

            if (dHDOP > m_dVeryBadHDOP)
            {
                // Have a very bad HDOP
                if (!(m_dLastHdop > m_dVeryBadHDOP))
                {
                    PublishAlarm(DeviceAlarms.ALARM_POSITIONING_SYSTEM_DEGRADED, DeviceAlarmState.SET);
                }
            }
            else if (m_dLastHdop > m_dVeryBadHDOP)
            {
                // HDOP is ok now so cancel any alarms
                PublishAlarm(DeviceAlarms.ALARM_POSITIONING_SYSTEM_DEGRADED, DeviceAlarmState.CANCELLED);
            }

            // Finally, remember HDOP for next time around.
            m_dLastHdop = dHDOP;
        }

        /// <summary>
        /// The first quality that differs from the field's default is only recorded. Each later
        /// change publishes the old and new values as strings, in that order.
        /// </summary>
        protected void RaiseEventIfQualityValueChanged(GPSFixQuality eQuality)
        {
            //See if the quality has changed:
            if (eQuality != m_LastQualityValue)
            {
                if (m_LastQualityValueUpdated)
                {
                    //We only raise an event if the value has changed.
                    List<string> strings = new List<string> { m_LastQualityValue.ToString(), eQuality.ToString() };
                    PublishEvent(DeviceEvents.GPS_FIX_QUALITY_CHANGED, strings);
                }

                //Now update for next time:
                m_LastQualityValue = eQuality;
                m_LastQualityValueUpdated = true;
            }
        }

        /// <summary>
        /// Publishes the degraded-fix alarm on every call, never only on change. Invalid,
        /// estimated, manual and simulated set it with a quoted label, and every other quality,
        /// including differential and RTK fixes, cancels it. The return value sets the valid flags
        /// on the position.
        /// </summary>
        protected bool IsGPSFixQualityOK(GPSFixQuality eQuality)
        {
            //Now see if we have a valid quality
            bool bQualityOK = true;

            switch (eQuality)
            {
                case GPSFixQuality.Invalid:
                case GPSFixQuality.Estim:
                case GPSFixQuality.Manual:
                case GPSFixQuality.Simul:
                        bQualityOK = false;
                        break;
            }
            string sQualityString = string.Empty;
            switch (eQuality)
            {
                case GPSFixQuality.Invalid:
                    sQualityString = "'Invalid'";
                    break;
                case GPSFixQuality.Estim:
                    sQualityString = "'Estimated'";
                    break;
                case GPSFixQuality.Manual:
                    sQualityString = "'Manual'";
                    break;
                case GPSFixQuality.Simul:
                    sQualityString = "'Simulated'";
                    break;
            }

            if (!bQualityOK)
            {
                PublishAlarm(DeviceAlarms.ALARM_GPS_FIX_QUALITY_DEGRADED, DeviceAlarmState.SET, new List<string> { sQualityString });
            }
            else
            {
                PublishAlarm(DeviceAlarms.ALARM_GPS_FIX_QUALITY_DEGRADED, DeviceAlarmState.CANCELLED);
            }

            return bQualityOK;
        }

        /// <summary>
        /// Decodes a telegram stream from the comms interface into the 
        /// sorted list of telegrams and returns them.
        /// </summary>
        /// <param name="receivedData"></param>
        /// <param name="bDecodedOk"></param>
        /// <param name="ePortAllocation"></param>
        /// <returns></returns>
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(
            ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            // Stays false unless a position telegram passes checksum and is fully parsed. A batch
            // holding only course sentences returns false.
            bDecodedOk = false;
            SortedList<InstrumentTime, string> receivedTelegrams = new SortedList<InstrumentTime, string>();

            try
            {
                // Convert bytes to datapackets
                byte[] terminator = new byte[2] { 0x0d, 0x0a };
                // Splits the raw bytes at CR LF. Each resulting packet carries its own timestamp,
                // which later keys the returned list and dates untimed positions.
                List<DataPacket> dataPackets = GetDataPacketFromBytes(receivedData.DataPkt.RawData, terminator);
                List<IDataItem> dataItemsReceived = new List<IDataItem>();

                foreach (DataPacket dataPacket in dataPackets)
                {
                    byte[] packetBytes = dataPacket.GetBytes();
                    // Forwarded bytes are trimmed and re-terminated with exactly one CR LF,
                    // whatever whitespace the receiver sent.
                    string telegram = Encoding.Default.GetString(packetBytes);
                    byte[] telegramBytesToPass = Encoding.ASCII.GetBytes(telegram.Trim() + "\r\n");

                    // Time sentences are only relayed, never parsed, and go only to devices that
                    // cannot schedule; course and position sentences go to every pass-through
                    // communication device.
                    if (telegram.Contains("ZDA"))
                    {
                        foreach (var device in GetPassThroughDevices())
                        {
                            ICommunicationDevice commsDevice = device as ICommunicationDevice;
                            if (commsDevice is object && !commsDevice.CanSchedule())
                            {
                                commsDevice.Transmit(telegramBytesToPass, InstrumentTime.MinValue, 61, dataPacket.Timestamp);
                            }
                        }
                    }

                    // First look for $GPVTG (course & speed over ground)
                    // $--VTG,x.x,T,x.x,M,x.x,N,x.x,K\r\n

                    Match vtgMatch = m_VTGParser.Match(telegram);
                    // The course parser accepts empty fields, so a sentence with no km/h value
                    // still matches and is forwarded but adds no speed.
                    if (vtgMatch.Length > 0)
                    {
                        foreach (var device in GetPassThroughDevices())
                        {
                            ICommunicationDevice commsDevice = device as ICommunicationDevice;
                            if (commsDevice is object)
                            {
                                commsDevice.Transmit(telegramBytesToPass, InstrumentTime.MinValue, 66, dataPacket.Timestamp);
                            }
                        }

                        {
                            string sSOGKmHr = vtgMatch.Groups["SOGKmHr"].Value;

                            if (!String.IsNullOrEmpty(sSOGKmHr))
                            {
                                // Converts km/h to m/s. Example: 36 km/h gives 36 * 1000 / 60 / 60
                                // = 10 m/s.
                                double dSOGMyS = (double.Parse(sSOGKmHr, CultureInfo.InvariantCulture) * 1000) / 60 / 60;

                                SpeedObs speedObservation = new SpeedObs();
                                speedObservation.SourceUID = (BaseUID)GetDeviceInstanceUID();
                                speedObservation.TimeStamp = PCInstrumentTime.Now;
                                speedObservation.Speed = dSOGMyS;

                                dataItemsReceived.Add(speedObservation);

                                // Recording the time here suppresses the position-derived speed
                                // for the next 5 seconds, so the course sentence's speed takes
                                // priority.
                                m_lastVtgReceived = PCInstrumentTime.Now;
                            }
                        }
                    }

                    // A packet can match both parsers in turn; each match is handled on its own.
                    Match match = m_GGAParser.Match(telegram);
                    if (match.Length > 0)
                    {
                        IEnumerable<IDevice> passThroughDevices = GetPassThroughDevices();
                        string sChecksum = match.Groups["Checksum"].Value;

                        // Accepts the telegram when checksum testing is off, when it carries no
                        // checksum, or when the checksum verifies. Only a present checksum that
                        // fails the test reaches the failure branch.
                        if (!m_bUseNMEAChecksum || String.IsNullOrEmpty(sChecksum) || (m_bUseNMEAChecksum && DataFormatters.CheckNMEAChecksum(telegram, sChecksum)))
                        {
                            // One accepted telegram is enough to cancel an integrity alarm and
                            // restart the failure count.
                            if (m_nChecksumErrorCount > 0)
                            {
                                PublishAlarm(DeviceAlarms.ALARM_TELEGRAM_INTEGRITY_CHECK, DeviceAlarmState.CANCELLED);
                                m_nChecksumErrorCount = 0;
                            }

                            foreach (var device in passThroughDevices)
                            {
                                ICommunicationDevice commsDevice = device as ICommunicationDevice;
                                if (commsDevice is object)
                                {
                                    commsDevice.Transmit(telegramBytesToPass, InstrumentTime.MinValue, 64, dataPacket.Timestamp);
                                }
                            }

                            {
                                // These Parse calls throw on bad text. Any throw jumps to the
                                // outer catch, which drops this packet, all later packets in the
                                // batch and every observation collected so far.
                                double dLatDeg = double.Parse(match.Groups["LatitudeDeg"].Value, CultureInfo.InvariantCulture);
                                {
                                    double dLatMin = double.Parse(match.Groups["LatitudeMin"].Value, CultureInfo.InvariantCulture);
                                    {
                                        double dLonDeg = double.Parse(match.Groups["LongitudeDeg"].Value, CultureInfo.InvariantCulture);
                                        {
                                            double dLonMin = double.Parse(match.Groups["LongitudeMin"].Value, CultureInfo.InvariantCulture);
                                            {
                                                // The quality field may be empty under the pattern;
                                                // int.Parse then throws and the packet is lost the
                                                // same way.
                                                GPSFixQuality eQuality = (GPSFixQuality)int.Parse(match.Groups["GPSQuality"].Value);
                                                {
                                                    double dAltitude = double.Parse(match.Groups["Altitude"].Value, CultureInfo.InvariantCulture);
                                                    {
                                                        double dGeoidalSeparation = 0;
                                                        // The optional fields use TryParse, so an empty
                                                        // geoidal separation, satellite count or HDOP
                                                        // becomes 0. An HDOP of 0 counts as good precision
                                                        // in the alarm check.
                                                        double.TryParse(match.Groups["GeoidalSeparation"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dGeoidalSeparation);
                                                        {
                                                            ushort uSatellitesInUse = 0;
                                                            ushort.TryParse(match.Groups["SatellitesInUse"].Value, out uSatellitesInUse);
                                                            {
                                                                double dHDOP = 0;
                                                                double.TryParse(match.Groups["HDOP"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dHDOP);

                                                                // Alarms and the quality-change event are published
                                                                // before the observation is built, so they fire even
                                                                // if the position is later held back.
                                                                RaiseHDOPEventAlarmsIfRequired(dHDOP);

                                                                //See if we need to raise an event if the Quality Value has changed:
                                                                RaiseEventIfQualityValueChanged(eQuality);

                                                                // Finally process and publish the data.
                                                                // First work out Latitude and Longitude
                                                                dLatDeg += (dLatMin / 60.0);
                                                                // Degrees plus decimal minutes over 60. Example:
                                                                // "4124.8963,N" gives 41 + 24.8963 / 60 ≈ 41.41494,
                                                                // and "08151.6838,W" gives 81 + 51.6838 / 60 ≈
                                                                // 81.86140, negated to -81.86140 for W.
                                                                dLonDeg += (dLonMin / 60.0);

                                                                // Hemisphere letters are compared case-sensitively;
                                                                // south and west become negative.
                                                                if (match.Groups["EW"].Value == "W")
                                                                {
                                                                    dLonDeg *= (-1);
                                                                }

                                                                if (match.Groups["NS"].Value == "S")
                                                                {
                                                                    dLatDeg *= (-1);
                                                                }

                                                                IGPSLatLongObs geoLatLongNED = new GPSLatLongObs();
                                                                geoLatLongNED.SourceUID = (BaseUID)GetDeviceInstanceUID();

                                                                int nHour = 0, nMin = 0;
                                                                double dSec = 0;
                                                                // The sentence's own time of day is used only when
                                                                // the time provider is UTC-synchronised and all
                                                                // three parts parse. Otherwise the packet's receive
                                                                // timestamp is used and both clock-offset alarms are
                                                                // cleared.
                                                                if (TimeProvider.IsUTCSynchronised() && int.TryParse(match.Groups["Hour"].Value, out nHour) && int.TryParse(match.Groups["Minute"].Value, out nMin) && double.TryParse(match.Groups["Second"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dSec))
                                                                {
                                                                    // Example: "170834" gives Hour 17, Minute 08 and
                                                                    // Second 34, a 17:08:34 time of day passed to
                                                                    // GetObservationUTCTime.
                                                                    TimeSpan ts = new TimeSpan(nHour, nMin, 0) + TimeSpan.FromSeconds(dSec);
                                                                    geoLatLongNED.TimeStamp = GetObservationUTCTime(ts);
                                                                    geoLatLongNED.UTCTime = new DateTime(geoLatLongNED.TimeStamp.Ticks, DateTimeKind.Utc);

                                                                    CheckForUtcTelegramTimeInTheFuture(geoLatLongNED.TimeStamp, dataPacket.Timestamp);
                                                                    CheckForUtcTelegramTimeInThePast(geoLatLongNED.TimeStamp, dataPacket.Timestamp);
                                                                }
                                                                else
                                                                {
                                                                    ClearUtcTelegramTimeInTheFutureAlarm();
                                                                    ClearUtcTelegramTimeInThePastAlarm();

                                                                    geoLatLongNED.TimeStamp = dataPacket.Timestamp;
                                                                }

                                                                //Update LastTelegram Timestamp
                                                                UpdateTelegramRate(dataPacket.Timestamp);
                                                                // Any decoded position telegram enables the
                                                                // capability, whatever its fix quality.
                                                                SetDeviceCapabilityAndStatus(DeviceCapability.Position, CapabilityStatus.Good);
                                                                PublishOperationalStatus();

                                                                geoLatLongNED.Latitude = dLatDeg;
                                                                geoLatLongNED.Longitude = dLonDeg;
                                                                geoLatLongNED.Quality = eQuality;
                                                                geoLatLongNED.Altitude = dAltitude;
                                                                geoLatLongNED.Satellites = uSatellitesInUse;
                                                                geoLatLongNED.HDOP = dHDOP;
                                                                geoLatLongNED.GeoidalSeparation = dGeoidalSeparation;
                                                                m_MostRecentLatLongObs = geoLatLongNED;

                                                                // Standard deviations are fixed by fix quality: 1.0
                                                                // for differential or PPS, 0.1 for RTK fixed or
                                                                // float, and 10.0 for everything else, including
                                                                // invalid fixes.
                                                                switch (eQuality)
                                                                {
                                                                    case GPSFixQuality.DGPS:
                                                                    case GPSFixQuality.PPS:
                                                                        geoLatLongNED.HorizontalPositionSD = 1.0;
                                                                        break;

                                                                    case GPSFixQuality.RTKfi:
                                                                    case GPSFixQuality.RTKfl:
                                                                        geoLatLongNED.HorizontalPositionSD = 0.1;
                                                                        break;

                                                                    default:
                                                                        geoLatLongNED.HorizontalPositionSD = 10.0;
                                                                        break;
                                                                }

                                                                // Example: with a scale factor of 1.5 from settings,
                                                                // a differential fix gets a vertical SD of 1.0 * 1.5
                                                                // = 1.5; with the default of 1 both SDs match.
                                                                geoLatLongNED.VerticalPositionSD = geoLatLongNED.HorizontalPositionSD * m_dVerticalSDScaleFactor;

                                                                // Low-quality positions are still published, with
                                                                // all three valid flags false, and still go into the
                                                                // speed history.
                                                                bool bQualityOK = IsGPSFixQualityOK(eQuality);
                                                                {
                                                                    //If the quality is no good, mark the position invalid:
                                                                    geoLatLongNED.LatitudeValid = bQualityOK;
                                                                    geoLatLongNED.LongitudeValid = bQualityOK;
                                                                    geoLatLongNED.AltitudeValid = bQualityOK;

                                                                    // We have received a valid Telegram. Calculate the speed.
                                                                    // If we have a history with a must recent Telegram time from a different device (e.g. DHU could not get time from GPS)
                                                                    // then clear out our history before we add a different device multidata telegram.
                                                                    if (m_LatLongHistory.Count > 0)
                                                                    {
                                                                        // The history is cleared when the timestamp source
                                                                        // changes, because positions dated by different
                                                                        // clocks cannot be compared. Only the oldest entry's
                                                                        // originator is checked, which is enough since every
                                                                        // addition goes through this test.
                                                                        if (m_LatLongHistory[0].TimeStamp.Originator != geoLatLongNED.TimeStamp.Originator)
                                                                        {
                                                                            m_LatLongHistory.Clear();
                                                                        }
                                                                    }

                                                                    // If the recorded packet is newer than the time stamp of the we received, also invalidate the history.
                                                                    if (m_LatLongHistory.Count > 0 && m_LatLongHistory[m_LatLongHistory.Count - 1].TimeStamp > geoLatLongNED.TimeStamp)
                                                                    {
                                                                        // A newest entry later than the incoming fix means
                                                                        // time went backwards, so the history is restarted.
                                                                        m_LatLongHistory.Clear();
                                                                    }

                                                                    // Remove historic telegrams that are outside the skill window.
                                                                    while (m_LatLongHistory.Count > 0 && m_LatLongHistory[0].TimeStamp < geoLatLongNED.TimeStamp - m_GnssSpeedCalculationWindow - TimeSpan.FromSeconds(1))
                                                                    {
                                                                        // Keeps entries no older than window plus 1 s.
                                                                        // Example with the default 20 s window: a fix at t =
                                                                        // 100 s drops entries before t = 79 s.
                                                                        m_LatLongHistory.RemoveAt(0);
                                                                    }

                                                                    // Add the current telegram
                                                                    m_LatLongHistory.Add(geoLatLongNED);

                                                                    // Issue #6475 Speed from $VTG message is unreliable
                                                                    // Only add the calculated speed if we haven't received a $VTG message recently
                                                                    if (m_lastVtgReceived < (PCInstrumentTime.Now - TimeSpan.FromSeconds(5)))
                                                                    {
                                                                        // The oldest retained point sets the baseline, so
                                                                        // the speed is averaged over nearly the whole window
                                                                        // rather than between neighbouring fixes.
                                                                        ILatLongObs trailingPosition = m_LatLongHistory[0];
                                                                        TimeSpan span = (geoLatLongNED.TimeStamp - trailingPosition.TimeStamp);

                                                                        // Only provide speed observations once we have completed our window.
                                                                        // If we've only just started receiving data (i.e. don't have a full window yet)
                                                                        // it will underestimate the speed.
                                                                        { 
                                                                            // Include a little leeway in case we're using a skill window that's too low.
                                                                            // e.g. in SHT1-841 51s travelled in a 50s skill window.
                                                                            if (span > m_GnssSpeedCalculationWindow - TimeSpan.FromSeconds(1))
                                                                            {
                                                                                // Calculate displacement in m/s
                                                                                double dSOGMyS = this.LatLongDelta(trailingPosition.Latitude, trailingPosition.Longitude, geoLatLongNED.Latitude, geoLatLongNED.Longitude) / span.TotalSeconds;

                                                                                // Published only when the span exceeds the window
                                                                                // minus 1 s. Example: with 1 Hz fixes and a 20 s
                                                                                // window, the first speed comes when the oldest
                                                                                // point is 20 s old; 20 > 19, so speed = distance /
                                                                                // 20.
                                                                                SpeedObs speedObservation = new SpeedObs();
                                                                                speedObservation.SourceUID = (BaseUID)GetDeviceInstanceUID();
                                                                                speedObservation.TimeStamp = PCInstrumentTime.Now;
                                                                                speedObservation.Speed = dSOGMyS;

                                                                                dataItemsReceived.Add(speedObservation);
                                                                            }
                                                                        }
                                                                    }

                                                                    // The position is added only when the packet's
                                                                    // receive time is close to common time. The computed
                                                                    // speed above is added either way.
                                                                    if (IsReceivedTimeCloseToCommonTime(dataPacket.Timestamp))
                                                                    {
                                                                        dataItemsReceived.Add(geoLatLongNED);
                                                                    }

                                                                    //Done!!
                                                                    bDecodedOk = true;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Invalid telegram.
                            if (m_nChecksumErrorCount == 10)
                            {
                                // Reached only after ten failures have been counted. The count
                                // then stays at 10, so every further failure sets the alarm again
                                // and logs the whole telegram until an accepted telegram resets
                                // it.
                                PublishAlarm(DeviceAlarms.ALARM_TELEGRAM_INTEGRITY_CHECK, DeviceAlarmState.SET);

                                WindowsEvent.Log("Failed checksum : " + telegram);
                            }
                            else
                            {
                                // The first ten failures each publish a checksum-fail event and
                                // are counted.
                                m_nChecksumErrorCount++;
                                PublishEvent(DeviceEvents.EVENT_NMEA_CHECKSUM_FAIL);
                            }

                        }

                        // Add the telegram to the received list.
                        if (!receivedTelegrams.ContainsKey(dataPacket.Timestamp))
                        {
                            // Only position telegrams are returned, whether their checksum passed
                            // or not. A second telegram with the same packet timestamp is dropped
                            // from this list.
                            receivedTelegrams.Add(dataPacket.Timestamp, telegram);
                        }
                    }
                }

                if (dataItemsReceived.Count > 0)
                {
                    // Speeds and positions from the whole batch go out in one call, in packet
                    // order.
                    AddDeviceObservation(dataItemsReceived);
                }


            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed; the caller still gets whatever telegrams
                // were collected before the failure.
                WindowsEvent.Log(e);
            }

            // Returns an empty list when nothing matched the position parser.
            return receivedTelegrams;
        }


        /// <summary>
        ///  Calculates the distance in metres between two positions, used to derive an approximate speed for the instrument.
        /// </summary>
        /// <param name="lat1"></param>
        /// <param name="lon1"></param>
        /// <param name="lat2"></param>
        /// <param name="lon2"></param>
        /// <returns></returns>
        private double LatLongDelta(double lat1, double lon1,
                                        double lat2, double lon2)
        {
            // Each angle is multiplied by the same constant before the Math trigonometric calls.
            // The longitude difference replaces lon2, which leaves only the relative longitude in
            // the formulas below.
            double lat1r = lat1 * 0.0174532925199432957;
            double lon1r = lon1 * 0.0174532925199432957;
            double lat2r = lat2 * 0.0174532925199432957;
            double lon2r = (lon2 * 0.0174532925199432957) - lon1r; // remember lon1 = 0

            // x and y form the sine of the central angle between the points, and a is its cosine;
            // both are computed so the angle can be recovered over its full 0 to pi range.
            double cosLat2CosLon2 = Math.Cos(lat2r) * Math.Cos(lon2r);
            double y = Math.Sin(lat2r) * Math.Cos(lat1r) - cosLat2CosLon2 * Math.Sin(lat1r);
            double x = Math.Cos(lat2r) * Math.Sin(lon2r);
            double a = Math.Sin(lat1r) * Math.Sin(lat2r) + cosLat2CosLon2 * Math.Cos(lat1r);
            double h = Math.Sqrt(x * x + y * y);// h is some meta-distance

            // Identical points give h = 0. Returning early also avoids dividing by sin(nrb / 2) =
            // 0 in the correction term.
            if (h == 0.0)
                return 0.0;

            double nrb;
            // Asin only returns up to pi/2, so a negative cosine means the points are more than a
            // quarter circle apart and the angle becomes pi minus asin(h). a is made positive for
            // the later 1 + a divisor.
            if (a > 0) {
                nrb = Math.Asin(h);
            } else {
                a = -a;
                nrb = Math.PI - Math.Asin(h);
            }
            
            // The central angle times the semi-major axis gives a spherical distance in metres.
            // The flattening term then corrects it for the ellipsoid, using the sums and
            // differences of the latitudes' sines.
            const double fSemiMajorAxis = 6378137.0;
            const double fQuarterFlattening = 0.0008382026661868701;

            double d = fSemiMajorAxis * (nrb - fQuarterFlattening * ((nrb + 3 * h) / (2 * Sqr(Math.Sin(nrb / 2))) * Sqr(Math.Sin(lat1r) - Math.Sin(lat2r))
                                                                    + (nrb - 3 * h) / (1 + a) * Sqr(Math.Sin(lat1r) + Math.Sin(lat2r))));

            return d;
        }
        /// <summary>
        /// Squares its argument; used to keep the correction formula readable.
        /// </summary>
        static double Sqr(double d)
        {
            return d * d;
        }


        /// <summary>
        /// Default span for computed speed, 20 s, replaced by the GnssSpeedCalculationWindow
        /// setting in seconds. It sets both the history pruning limit (window + 1 s) and the
        /// minimum span before a speed is produced (window - 1 s).
        /// </summary>
        private TimeSpan m_GnssSpeedCalculationWindow = TimeSpan.FromSeconds(20);
        #endregion Override Methods
    }
}
