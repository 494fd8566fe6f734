/*
 * Decodes colon-prefixed SON2 attitude lines carrying a hhmmssmmm clock, roll, pitch and heading
 * in thousandths of a degree, variance digits and an optional state letter. For each matched line
 * UpdateState turns the state letter into a published gyro status text and raises or clears the
 * no-GPS-aiding alarm. It does this only for topside devices and only when the letter changes;
 * subsea devices always clear the alarm. The clock fields go to UpdateTime with the packet
 * timestamp. Observations are published together after the loop, and every line is returned for
 * logging keyed by timestamp.
 */
using DeviceInterfaces;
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

namespace Ixmebex
{
    /// <summary>
    /// SON2 attitude Message
    /// </summary>
    [Serializable]
    public class SON2 : Attitude_Base
    {
        /// <summary>
        ///         
        /// Telegram regexp see
        /// ES_1115 - eStep SON2R LS Message Specification.pdf
        /// </summary>
        public static Regex m_SON2Parser = new Regex(@":(?<Hours>\d{2})(?<Minutes>\d{2})(?<Seconds>\d{2})(?<Milliseconds>\d{3})(?<Roll>[-\s]\d{6})(?<Pitch>[-\s]\d{6})\s?(?<Heading>-?\d{6})\s?(?<EstimatedVariance>\d+)(?<State>[a-zA-Z]?)",
                                        RegexOptions.IgnoreCase     |
                                        RegexOptions.Multiline      |
                                        RegexOptions.Compiled       |
                                        RegexOptions.Singleline     |
                                        RegexOptions.IgnorePatternWhitespace);
 
        /// <summary>
        /// Holds the last state letter handled on a topside device. It is compared
        /// case-sensitively, so 'A' then 'a' counts as a change. It starts empty, so a first line
        /// with no state letter publishes nothing.
        /// </summary>
        private string m_sCurrentStatus     = string.Empty;
        private string m_sFormingBuffer     = string.Empty;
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
        public SON2(Device                 device,
                    DeviceUID               DeviceUID,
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
            // Telegrams are marked as carrying UTC time; UseMessageTime is not changed here.
            MessageContainsUtcTime = true;
        }

        /// <summary>
        /// Raise the alarm of lost GPS aiding for Topside Surface 
        /// </summary>
        /// <param name="bRaise">Raise or clear the alarm</param>
        protected void RaiseNoGPSAidingAlarm(bool bRaise)
        {
            // Publishes on every call, not just on change; for a subsea device UpdateState calls
            // it with false for each matched line.
            if (bRaise)
                PublishAlarm(DeviceAlarms.NoGPS_AidingForInertialSystem, 
                            DeviceAlarmState.Raised);
            else
                PublishAlarm(DeviceAlarms.NoGPS_AidingForInertialSystem, 
                            DeviceAlarmState.Cleared);
        }

        /// <summary>
        /// Function to update internal state string if required and log this change in status string.
        /// For the Topside interface the inbuilt sensor status is raised as an error to the user, indicating 
        /// aiding is required.Both the error and status messages are raised only on a change.
        /// Case is ignored and so MLS and mls have the same meaning.
        /// </summary>
        /// <param name="sState"></param>
        private void UpdateState(string sState)
        {
            // Subsea devices never get a status event or a raised alarm: each line clears the
            // alarm and m_sCurrentStatus stays as it was.
            if (m_CurrentDeviceProperties.IsSubsea)
            {
                RaiseNoGPSAidingAlarm(false);
            }
            else if ((m_sCurrentStatus != sState) && (!m_CurrentDeviceProperties.IsSubsea))
            {
                //Check for case - Telemetry does not support wildcards for detecting 
                //upper / lower case replacments for the filter columns
                string sNormalised = sState.ToUpper();
                string sStateString = string.Empty;
                // Case selects the suffix: an upper-case letter equals its ToUpper form, so 'V'
                // reads 'VTG - Gyros settled.' and 'v' reads 'VTG - Gyros currently settling.'. In
                // either case A and G clear the alarm, while V and U raise it.
                if (string.Compare(sNormalised, sState) == 0)
                {
                    if (sState == "A")
                    {
                        sStateString = string.Format("VTG and GGA", new object[0]);
                        RaiseNoGPSAidingAlarm(false);
                    }
                    else if (sState == "V")
                    {
                        sStateString = string.Format("VTG", new object[0]);
                        RaiseNoGPSAidingAlarm(true);
                    }
                    else if (sState == "G")
                    {
                        sStateString = string.Format("GGA", new object[0]);
                        RaiseNoGPSAidingAlarm(false);
                    }
                    else if (sState == "U")
                    {
                        sStateString = string.Format("unsettled", new object[0]);
                        RaiseNoGPSAidingAlarm(true);
                    }
                    // Appended even when the letter is none of A, V, G or U. The alarm is then
                    // left as it was and only the suffix is published, which also happens for an
                    // empty state following a non-empty one.
                    sStateString += string.Format(" - Gyros settled.", new object[0]);
                }
                else
                {
                    if (sState == "a")
                    {
                        sStateString = string.Format("VTG and GGA", new object[0]);
                        RaiseNoGPSAidingAlarm(false);
                    }
                    else if (sState == "v")
                    {
                        sStateString = string.Format("VTG", new object[0]);
                        RaiseNoGPSAidingAlarm(true);
                    }
                    else if (sState == "g")
                    {
                        sStateString = string.Format("GGA", new object[0]);
                        RaiseNoGPSAidingAlarm(false);
                    }
                    else if (sState == "u")
                    {
                        sStateString = string.Format("unsettled", new object[0]);
                        RaiseNoGPSAidingAlarm(true);
                    }
                    sStateString += string.Format(" - Gyros currently settling.", new object[0]);
                }
                PublishEvent(DeviceEvents.GyroStatus, sStateString);
                // Stored after publishing, so the same letter on later lines produces no further
                // event or alarm call.
                m_sCurrentStatus = sState;
            }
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
            SortedList<InstrumentTime, string> lLogMessagePair = new SortedList<InstrumentTime, string>();

            // Splitting at CR LF (bytes 13, 10) gives one line per packet, each with its own
            // timestamp.
            List<DataPacket> skyPacket = GetDataPacketFromBytes(receivedData.DataPkt.RawData,
                                                new byte[] { 13, 10});

            // An exception anywhere inside, for example from double.Parse, ends processing of the
            // remaining packets and skips publishing this call's observations; the log entries
            // gathered so far are still returned.
            try
            {
                List<IDataItem> lObsList = new List<IDataItem>();
                for (int i = 0; i < skyPacket.Count; i++)
                {
                    DataPacket iDataPacket = skyPacket[i];
                    string unitTelegram = System.Text.Encoding.Default.GetString(iDataPacket.GetBytes());

                    // A matching line holds ':' then hhmmssmmm. Roll and pitch follow, each a sign
                    // character ('-' or space) plus six digits. Then come heading as six digits
                    // with an optional '-', the variance digits and an optional state letter, with
                    // optional spaces between heading and its neighbours.
                    Match regexMatch = m_SON2Parser.Match(unitTelegram);

                    if (regexMatch.Length > 0)
                    {
                        // Angles are in thousandths of a degree and parsed with the invariant
                        // culture, which accepts a leading space: roll ' 001234' gives 1.234,
                        // '-001234' gives -1.234 and heading '123456' gives 123.456.
                        double dPitch   = double.Parse(regexMatch.Groups["Pitch"].Value, CultureInfo.InvariantCulture)/1000;
                        double dRoll    = double.Parse(regexMatch.Groups["Roll"].Value, CultureInfo.InvariantCulture)/1000;
                        double dHeading = double.Parse(regexMatch.Groups["Heading"].Value, CultureInfo.InvariantCulture)/1000;

                        // Check to see if GGA and VTG telegrams rates are 0 (which means not aiding the system)
                        // state is used to signal aiding has been lost so raise the alarm via the state decoding method.
                        UpdateState(regexMatch.Groups["State"].Value);                        

                        IPitchRollHeadingObs pHObs =new PitchRollHeadingObs();
                        pHObs.AttitudeType      = AttitudeType.Roll_Pitch;
                        pHObs.SourceUID         = GetDeviceInstanceUID();
                        int iHours; bool bHour = int.TryParse(regexMatch.Groups["Hours"].Value, out iHours);
                        int iMinutes; bool bMinute = int.TryParse(regexMatch.Groups["Minutes"].Value, out iMinutes);
                        int iSeconds; bool bSeconds = int.TryParse(regexMatch.Groups["Seconds"].Value, out iSeconds);
                        int iMilliSeconds; bool bMilliseconds = int.TryParse(regexMatch.Groups["Milliseconds"].Value, out iMilliSeconds);
                        // Clock '123456789' gives 12 h, 34 min and 56 + 789/1000 = 56.789 s.
                        // Validity needs only the four parses, as there is no UTC status field.
                        double dMilliSeconds = (double) iMilliSeconds / 1000.0;
                        double dSeconds = (iSeconds + dMilliSeconds);
                        bool bValidTime = bHour && bMinute && bSeconds && bMilliseconds;

                        // No TimeStamp is assigned here; the observation's time is left to
                        // UpdateTime, which gets these fields, the packet timestamp and the
                        // validity flag.
                        UpdateTime(iHours, iMinutes, dSeconds, pHObs, iDataPacket.Timestamp, bValidTime);

                        SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll,
                                                    CapabilityStatus.Good);
                        //Trim Size this message as actual heading / subsea specific settings set by user for applicable
                        if ((m_DeviceContainer as IAttitude).UseHeading)
                        {
                            SetDeviceCapabilityAndStatus(DeviceCapability.Heading,
                                                        CapabilityStatus.Good);
                        }
                        else
                        {
                            SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Bad);
                        }
                        // Only matched lines update the telegram rate.
                        UpdateTelegramRate(iDataPacket.Timestamp);
                        pHObs.Pitch             = dPitch;
                        pHObs.Roll              = dRoll;
                        pHObs.Heading           = dHeading;
                        pHObs.HeadingType       = HeadingType.Measured;
                        pHObs.HeadingSD         = HeadingSD;
                        pHObs.AttitudeSD        = AttitudeSD;
                        // HeadingValid copies this decoder's UseHeading, while the heading
                        // capability status above follows the container's UseHeading.
                        pHObs.HeadingValid      = UseHeading;
                        lObsList.Add(pHObs);
                        bDecodedOk = true;
                    }

                    //Save, all data
                    if (!lLogMessagePair.ContainsKey(iDataPacket.Timestamp))
                    {
                        // Every line is logged, matched or not; a repeated timestamp keeps only
                        // the first line.
                        lLogMessagePair.Add(iDataPacket.Timestamp, unitTelegram);
                    }
                }

                if (lObsList.Count > 0)
                {
                    // All observations of this read are published in one call, and only when at
                    // least one line matched.
                    AddDeviceObservation(lObsList);
                }
            }
            catch (Exception)
            {
            }
            return lLogMessagePair;

        }
    }
}
