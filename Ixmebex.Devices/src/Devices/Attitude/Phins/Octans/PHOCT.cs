using Ixmebex.Communication;
using Ixmebex.DeviceManager.AttitudeInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Devices.Attitude.Phins.Octans
{
    /// <summary>
    /// PHins attitude Message
    /// </summary>
    [Serializable]
    public class PHOCT : Attitude_Base
    {
        /// <summary>
        /// The PHOCT message parser
        /// </summary>
        public static Regex m_PHOCTParser = new Regex(@"\$PHOCT,
(?<VersionID>\d*),
(?<Hours>\d{2})
(?<Minutes>\d{2})
(?<Seconds>\d{2}\.?\d+?),
(?<UTCTimeStatus>[E|T]),
(?<Latency>\d*),
(?<Heading>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*),
(?<HeadingStatus>[E|I|T]),
(?<Roll>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*),
(?<RollStatus>[E|I|T]),
(?<Pitch>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*),
(?<PitchStatus>[E|I|T]),
(?<RawHeave>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*),
(?<HeaveStatus>[E|I|T]),
(?<Heave>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*),
(?<Surge>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*),
(?<Sway>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*),
(?<HeaveSpeed>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*),
(?<SurgeSpeed>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*),
(?<SwaySpeed>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*),
(?<HeadingROT>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*)\*
(?<Checksum>[A-Fa-f0-9]*)
",
                                    RegexOptions.IgnoreCase   |
                                    RegexOptions.Multiline    |
                                    RegexOptions.Compiled     |
                                    RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        private string m_sFormingBuffer = string.Empty;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="device"></param>
        /// <param name="DeviceUID"></param>
        /// <param name="iCommsDevice"></param>
        /// <param name="PropertyUpdatedDelegate"></param>
        /// <param name="commandSequenceStateChangedDelegate"></param>
        /// <param name="operationalStatusChangedDelegate"></param>
        /// <param name="itp"></param>
        public PHOCT(Device                 device, 
                    DeviceUID               DeviceUID , 
                    ICommunicationDevice    iCommsDevice,
                    SuperDelegate PropertyUpdatedDelegate,
                    SuperDelegate commandSequenceStateChangedDelegate,
                    SuperDelegate operationalStatusChangedDelegate,
                    ITimeProvider itp)
            : base(device, 
                DeviceUID, 
                iCommsDevice, 
                PropertyUpdatedDelegate,
                commandSequenceStateChangedDelegate,
                operationalStatusChangedDelegate,
                itp)
        {
            // Inherited time settings: telegrams are marked as carrying UTC time, while the
            // message time is not selected for use.
            MessageContainsUtcTime  = true;
            UseMessageTime          = false;
        }

        /// <summary>
        /// Parsing function
        /// </summary>
        /// <param name="receivedData"></param>
        /// <param name="bDecodedOk"></param>
        /// <param name="ePortAllocation"></param>
        /// <returns></returns>
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            bDecodedOk                     = false;
            // Keyed by packet timestamp, so log entries come back in time order and only one line
            // per timestamp is kept.
            SortedList<InstrumentTime, string> lLogMessagePair = new SortedList<InstrumentTime, string>();

            // Splitting at CR LF (bytes 13, 10) gives one telegram line per packet, each with its
            // own timestamp.
            List<DataPacket> skyPacket = GetDataPacketFromBytes(receivedData.DataPkt.RawData,
                                                new byte[] { 13, 10});

            List<IDataItem> lObsList = new List<IDataItem>();
            for (int i = 0; i < skyPacket.Count; i++)
            {
                DataPacket iDataPacket = skyPacket[i];
                string unitTelegram = System.Text.Encoding.Default.GetString(iDataPacket.GetBytes());

                // IgnorePatternWhitespace removes the line breaks written into the pattern, so it
                // matches one comma-separated line. The fields are version, hhmmss time with
                // decimal seconds, UTC status and latency, then heading, roll, pitch and raw heave
                // each with a status letter, then heave, surge, sway, their speeds and heading
                // rate before the * and checksum.
                Match regexMatch = m_PHOCTParser.Match(unitTelegram);

                // A failed Match has Length 0. A matched line with any heading, roll or pitch
                // status other than T gives no observation but is still logged below.
                if (regexMatch.Length > 0 && DataFormatters.CheckNMEAChecksum(regexMatch.Value, regexMatch.Groups["Checksum"].Value) && CheckPHOCTStatus(regexMatch))
                {
                    double dHeading = 0.0;
                    double dRoll    = 0.0;
                    double dPitch   = 0.0;
                    // TryParse uses the invariant culture and leaves 0.0 when a field does not
                    // parse.
                    double.TryParse(regexMatch.Groups["Heading"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dHeading);
                    double.TryParse(regexMatch.Groups["Pitch"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dPitch);
                    double.TryParse(regexMatch.Groups["Roll"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dRoll);
                    IPitchRollHeadingObs  pHObs = new PitchRollHeadingObs();
                    if(pHObs != null)
                    {
                        pHObs.SourceUID      = GetDeviceInstanceUID();
                        pHObs.Heading        = dHeading;
                        pHObs.Roll           = dRoll;
                        // Pitch sign is reversed: a telegram pitch of 2.5 is stored as -2.5, while
                        // roll and heading keep their sign.
                        pHObs.Pitch          = dPitch * -1;
                        pHObs.HeadingSD      = HeadingSD;
                        pHObs.AttitudeSD     = AttitudeSD;
                        pHObs.HeadingType       = HeadingType.Measured;
                        // Time counts as valid only with UTC status T and all three clock fields
                        // parsed; '123456.78' gives 12 h, 34 min and 56.78 s.
                        bool bUTCTimeStatus = regexMatch.Groups["UTCTimeStatus"].Value == "T";
                        int iHours; bool bHour = int.TryParse(regexMatch.Groups["Hours"].Value, out iHours);
                        int iMinutes; bool bMinute = int.TryParse(regexMatch.Groups["Minutes"].Value, out iMinutes);
                        double dSeconds; bool bSeconds = double.TryParse(regexMatch.Groups["Seconds"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dSeconds);
                        bool bValidTime = bUTCTimeStatus && bHour && bMinute && bSeconds;
                        // No TimeStamp is assigned here, so the observation's time is left to
                        // UpdateTime, which gets the telegram clock, the packet arrival time and
                        // the validity flag.
                        UpdateTime(iHours, iMinutes, dSeconds, pHObs, iDataPacket.Timestamp, bValidTime);
                        pHObs.AttitudeType      = AttitudeType.Roll_Pitch;
                        // HeadingValid copies this decoder's UseHeading. The heading capability
                        // status below instead follows the device container's UseHeading, which
                        // requires m_DeviceContainer to be an IAttitude.
                        pHObs.HeadingValid      = UseHeading;
                        SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.Good);

                        if ((m_DeviceContainer as IAttitude).UseHeading)
                        {
                            SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Good);
                        }
                        else
                        {
                            SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Bad);
                        }
                        // Only accepted lines update the telegram rate.
                        UpdateTelegramRate(iDataPacket.Timestamp);
                        lObsList.Add(pHObs);
                    }
                }

                //Save, all data
                if (!lLogMessagePair.ContainsKey(iDataPacket.Timestamp))
                {
                    // Every line is kept for logging whether it matched or not; a later line with
                    // the same timestamp is dropped because SortedList keys must be unique.
                    lLogMessagePair.Add(iDataPacket.Timestamp, unitTelegram);
                }
            }

            if (lObsList.Count > 0)
            {
                AddDeviceObservation(lObsList);
            }

            return lLogMessagePair;

        }

        bool CheckPHOCTStatus(Match match)
        {
            bool bRet = false;
            try
            {
                string sHdgStatus = match.Groups["HeadingStatus"].Value;
                string sPitchStatus = match.Groups["PitchStatus"].Value;
                string sRollStatus = match.Groups["RollStatus"].Value;

                if (sHdgStatus == "T" && sPitchStatus == "T" && sRollStatus == "T")
                    bRet = true;

                if (sHdgStatus.Equals("E"))
                {
                    SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Bad);
                }
                if (sHdgStatus.Equals("I"))
                {
                    SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Warning);
                }

                if (sPitchStatus.Equals("E"))
                {
                    SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.Bad);
                }
                if (sPitchStatus.Equals("I"))
                {
                    SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.Warning);
                }

                if (sRollStatus.Equals("E"))
                {
                    SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.Bad);
                }
                if (sRollStatus.Equals("I"))
                {
                    SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.Warning);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return bRet;
        }

    }
}
