/*
 * Decodes TSS2 telegrams that carry heading as well as pitch and roll, producing external
 * pitch-roll-heading observations labelled as true heading. Each packet is matched against a
 * shared static regex, and the heading, roll and pitch fields are divided by 100. The status
 * letter drives a status-change event plus heading and attitude-flag alarms, and is kept in
 * m_sCurrentStatus between calls so these fire only on a change. Heading capability follows the
 * UseHeading setting of the device container. Unlike TSS1 and TSS3, the constructor leaves the
 * base heading flags and observables in place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.AttitudeInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Devices
{
    namespace Attitude
    {
        namespace TSS
        {

		[Serializable()]   
           public class TSS2 : Attitude_Base
            {
                const RegexOptions m_Options = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
                /// <summary>
                /// Pattern: a colon, a five-digit heading, whitespace, heave, a required status
                /// letter, roll, whitespace, pitch, then a heading-status letter. Roll and pitch
                /// accept any number of digits after their sign-or-space character. Because of
                /// IgnoreCase, the [A-Z] in HeadingStatus also matches lowercase letters.
                /// </summary>
                public static Regex m_TSS2Parser = new Regex(@":(?<Heading>\d{5})\s(?<Heave>[\s-]\d{4})(?<Status>[a-zA-Z])(?<Roll>[\s-]\d*)\s(?<Pitch>[\s-]\d*)(?<HeadingStatus>[A-Z])", m_Options);

                /// <summary>
                /// Starts at (char)0, which no status letter equals, so the first parsed status
                /// always publishes an event and both alarm states.
                /// </summary>
                private char m_sCurrentStatus = (char)0;
                //the parsing buffer
                private string m_sFormingBuffer = string.Empty;

                /// <summary>
                /// No flags are changed here, so HasHeading, UseHeading and the heading observables
                /// keep whatever the base class sets.
                /// </summary>
                public TSS2(Device device, DeviceUID DeviceUID, Ixmebex.Communication.ICommunicationDevice iCommsDevice,
                             SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate,
                            SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
                    : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate,
                             operationalStatusChangedDelegate, itp)
                {
                }

                /// <summary>
                /// Uses the same packet loop as TSS1. bDecodedOk becomes true when any packet
                /// matches, the observations go out in a single AddDeviceObservation call, and each
                /// packet's text is returned keyed by its timestamp.
                /// </summary>
                protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
                {
                    bDecodedOk = false;
                    SortedList<InstrumentTime, string> nmeaData = new SortedList<InstrumentTime, string>();
                    List<DataPacket> dataPackets = this.GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] { 13, 10 });

                    List<IDataItem> lstPitchRollHeading = new List<IDataItem>();

                    for (int i = 0; i < dataPackets.Count; i++)
                    {
                        DataPacket packet = dataPackets[i];
                        string rawString = ASCIIEncoding.Default.GetString(packet.GetBytes());

                        Match parseResults = m_TSS2Parser.Match(rawString);                        

                        double dRoll;
                        double dPitch;
                        if (parseResults.Length > 0
                            && double.TryParse(parseResults.Groups["Roll"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dRoll)
                            && double.TryParse(parseResults.Groups["Pitch"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dPitch))
                        {
                            dRoll /= 100.0;
                            dPitch /= 100.0;
                            // The heading is five digits of hundredths: "12345" / 100 = 123.45. A
                            // roll of " 0250" gives 2.5.
                            double dHeading = double.Parse(parseResults.Groups["Heading"].Value.ToString(), CultureInfo.InvariantCulture) / 100.0;

                            char cStatus;
                            // The pattern requires a status letter, so a successful match always
                            // yields exactly one character here.
                            if (char.TryParse(parseResults.Groups["Status"].Value, out cStatus))
                            {

                                string sEventString = TssStatusDecoder.DecodeStatus(cStatus);

                                if (!cStatus.Equals(m_sCurrentStatus))
                                {
                                    m_sCurrentStatus = cStatus;

                                    PublishEvent(DeviceEvents.DE_AttitudeStatus_Change, new List<string> { sEventString });

                                    // 'H' or 'h' sets the heading warning, and every other letter
                                    // clears it. This check and the lowercase check below are
                                    // independent: 'h' sets both warnings, while 'H' sets the
                                    // heading warning and clears the attitude flag.
                                    if (m_sCurrentStatus == 'H' || m_sCurrentStatus == 'h')
                                    {
                                        PublishAlarm(DeviceAlarms.DA_WARNING_Heading, DeviceAlarmState.DAS_Set);
                                    }
                                    else
                                    {
                                        PublishAlarm(DeviceAlarms.DA_WARNING_Heading, DeviceAlarmState.DAS_Reset);
                                    }

                                    if (char.IsLower(cStatus))
                                    {
                                        PublishAlarm(DeviceAlarms.DA_WARNING_TSSAttitudeFlag, DeviceAlarmState.DAS_Set);
                                    }
                                    else
                                    {
                                        PublishAlarm(DeviceAlarms.DA_WARNING_TSSAttitudeFlag, DeviceAlarmState.DAS_Reset);
                                    }
                                }
                            }

                            IPitchRollHeadingObs pitchRollHeadingObs = new global::Ixmebex.Observations.PitchRollHeadingObs();
                            pitchRollHeadingObs.AttitudeType = global::Ixmebex.Observations.AttitudeType.External;
                            pitchRollHeadingObs.SourceUID = GetDeviceInstanceUID();
                            pitchRollHeadingObs.TimeStamp = packet.Timestamp;

                            SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.Good);
                            // Heading capability is taken from the UseHeading of
                            // m_DeviceContainer, read through IAttitude, whereas HeadingValid
                            // below uses this object's own UseHeading.
                            if ((m_DeviceContainer as IAttitude).UseHeading)
                            {
                                SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Good);
                            }
                            else
                            {
                                SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Bad);

                            }
                            UpdateTelegramRate(packet.Timestamp);

                            pitchRollHeadingObs.Pitch = dPitch;
                            pitchRollHeadingObs.Roll = dRoll;
                            pitchRollHeadingObs.Heading = dHeading;
                            // Every heading produced here is labelled as true heading.
                            pitchRollHeadingObs.HeadingType = HeadingType.True;
                            pitchRollHeadingObs.HeadingSD = this.HeadingSD;
                            pitchRollHeadingObs.AttitudeSD = AttitudeSD;
                            pitchRollHeadingObs.HeadingValid = UseHeading;
                            lstPitchRollHeading.Add(pitchRollHeadingObs);

                            bDecodedOk = true;
                        }
                        // When packets share a timestamp, only the first text is kept, because
                        // SortedList.Add throws on a duplicate key.
                        if (!nmeaData.ContainsKey(packet.Timestamp))
                        {
                            nmeaData.Add(packet.Timestamp, rawString);
                        }
                    }

                    // AddDeviceObservation is called only when at least one packet produced an
                    // observation.
                    if (lstPitchRollHeading.Count > 0)
                    {
                        this.AddDeviceObservation(lstPitchRollHeading);
                    }

                    return nmeaData;
                }
            }
		}
    }
}
