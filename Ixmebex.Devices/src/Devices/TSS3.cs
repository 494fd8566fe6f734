/*
 * Decodes TSS3 telegrams into external pitch-and-roll observations; the telegram carries remote
 * heave, heave, a status letter, roll and pitch, but no heading. The constructor turns heading off
 * and removes the heading observables and capability, so only attitude is reported. On each call,
 * every packet is matched against a shared static regex and roll and pitch are divided by 100.
 * Changes of the status letter, tracked in m_sCurrentStatus across calls, publish an event and set
 * or clear the heading and attitude-flag warnings. The text of every packet is returned keyed by
 * timestamp.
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
            public class TSS3 : Attitude_Base
            {
                const RegexOptions m_Options = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
                /// <summary>
                /// Pattern: a colon and the letter R (either case, because of IgnoreCase), remote
                /// heave, whitespace, heave, a required status letter, roll, whitespace, pitch.
                /// Example: ":R 0010 -0020F 0150 -0075" gives status 'F', roll 150 / 100 = 1.5 and
                /// pitch -75 / 100 = -0.75. The heave groups are matched but not read.
                /// </summary>
                public static Regex m_TSS3Parser = new Regex(@":R(?<RemoteHeave>[\s-]\d{4})\s(?<Heave>[\s-]\d{4})(?<Status>[a-zA-Z])(?<Roll>[\s-]\d*)\s(?<Pitch>[\s-]\d*)", m_Options);

                /// <summary>
                /// Starts at (char)0, which no status letter equals, so the first decoded status
                /// always publishes an event and both alarm states.
                /// </summary>
                private char m_sCurrentStatus = (char)0;
                //the parsing buffer
                private string m_sFormingBuffer = string.Empty;

                public TSS3(Device device, DeviceUID DeviceUID, Ixmebex.Communication.ICommunicationDevice iCommsDevice,
                             SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate,
                            SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
                    : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate,
                             operationalStatusChangedDelegate, itp)
                {
                    // HasHeading is false, so the device reports that it has no heading source at
                    // all.
                    this.HasHeading = false;
                    //TSS3 does not supply a heading so this flag is fixed to false.
                    UseHeading = false;
                    //this is used for TSS2 and TSS3 where we have to flag the heading as invalid.
                    UseHeadingFlag = false;

                    //remove attitude observables as this is not a 3rd party ship attitude so the drift and initial bias will
                    //be misleading unless the transducer is mounted perfectly level on the ship.
                    RemoveDeviceObservables(typeof(IPitchRollHeadingObs));

                    //TSS3 should be autonomous so we ignore heading.
                    RemoveDeviceCapability(DeviceCapability.Heading);
                }

                /// <summary>
                /// Runs once per received block. bDecodedOk becomes true if any packet matches, the
                /// pitch-roll observations are queued in one AddDeviceObservation call, and every
                /// packet's text is returned keyed and sorted by timestamp.
                /// </summary>
                protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
                {
                    bDecodedOk = false;
                    SortedList<InstrumentTime, string> nmeaData = new SortedList<InstrumentTime, string>();
                    List<DataPacket> dataPackets = this.GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] { 13, 10 });

                    List<IDataItem> lstPitchRoll = new List<IDataItem>();

                    for (int i = 0; i < dataPackets.Count; i++)
                    {
                        DataPacket packet = dataPackets[i];
                        string rawString = ASCIIEncoding.Default.GetString(packet.GetBytes());

                        Match parseResults = m_TSS3Parser.Match(rawString);

                        double dRoll;
                        double dPitch;
                        if (parseResults.Length > 0
                            && double.TryParse(parseResults.Groups["Roll"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dRoll)
                            && double.TryParse(parseResults.Groups["Pitch"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dPitch))
                        {
                            // A leading space in a field such as " 0150" is accepted by
                            // double.TryParse as white space, so the sign character may be a space or
                            // a minus.
                            dRoll /= 100.0;
                            dPitch /= 100.0;

                            char cStatus;
                            // The pattern requires a status letter, so a successful match always
                            // yields one character here.
                            if (char.TryParse(parseResults.Groups["Status"].Value, out cStatus))
                            {

                                string sEventString = TssStatusDecoder.DecodeStatus(cStatus);

                                if (!cStatus.Equals(m_sCurrentStatus))
                                {
                                    m_sCurrentStatus = cStatus;

                                    PublishEvent(DeviceEvents.DE_AttitudeStatus_Change, new List<string> { sEventString });

                                    // Only an uppercase 'U' sets the heading warning. A lowercase
                                    // 'u' clears the heading warning and, through the check below,
                                    // sets the attitude-flag warning.
                                    if (m_sCurrentStatus == 'U')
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

                            IPitchRollObs pitchRollObs = new global::Ixmebex.Observations.PitchRollObs();
                            pitchRollObs.AttitudeType = global::Ixmebex.Observations.AttitudeType.External;
                            pitchRollObs.SourceUID = GetDeviceInstanceUID();
                            pitchRollObs.TimeStamp = packet.Timestamp;

                            // Capability is marked good and the telegram rate is updated for every
                            // matched packet, whatever its status letter.
                            SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.Good);
                            UpdateTelegramRate(packet.Timestamp);

                            pitchRollObs.Pitch = dPitch;
                            pitchRollObs.Roll = dRoll;
                            pitchRollObs.AttitudeSD = AttitudeSD;
                            lstPitchRoll.Add(pitchRollObs);

                            bDecodedOk = true;
                        }
                        // When packets share a timestamp, only the first text is kept, because
                        // SortedList.Add throws on a duplicate key.
                        if (!nmeaData.ContainsKey(packet.Timestamp))
                        {
                            nmeaData.Add(packet.Timestamp, rawString);
                        }
                    }

                    // The observation call is skipped when no packet matched in this block.
                    if (lstPitchRoll.Count > 0)
                    {
                        this.AddDeviceObservation(lstPitchRoll);
                    }
                    return nmeaData;
                }
            }
		}
    }
}
