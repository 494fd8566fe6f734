/*
 * Decodes TSS1 attitude telegrams into external pitch-and-roll observations for one device.
 * DecodeReceiveStream cuts each received block into timestamped packets and matches each packet
 * against one shared static regex. Roll and pitch are divided by 100, and the last status letter
 * is kept in m_CurrentStatus between calls, so status events and alarms are published only when
 * that letter changes. The constructor switches heading off, so only pitch and roll reach the
 * observation pipeline. The text of every packet is returned, keyed by its timestamp.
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
            public class TSS1 : Attitude_Base
            {
                /// <summary>
                /// Holds the last status letter across calls. It starts at (char)0, which the
                /// letter-only Status group can never equal, so the first decoded status always
                /// counts as a change and publishes an event and an alarm state.
                /// </summary>
                private char m_CurrentStatus = (char)0;
                //the parsing buffer
                private string m_sFormingBuffer = string.Empty;

                const RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
                /// <summary>
                /// Pattern for one telegram: a colon, two and four alphanumeric fields, one
                /// whitespace, then heave, an optional status letter, roll and pitch. Each number
                /// is four digits with an optional leading minus or space. Only Roll, Pitch and
                /// Status are read; the earlier groups fix their positions. Being static, one
                /// compiled matcher is shared by all TSS1 instances.
                /// </summary>
                private static Regex m_TSS1Parser = new Regex(@"(?<StartOfPacket>:)(?<HorizonalAcceleration>[A-Za-z0-9]{2})(?<VerticalAcceleration>[A-Za-z0-9]{4})(?<SpaceCharacter>\s{1})(?<Heave>[-\s]?\d{4})(?<Status>[a-zA-Z]?)(?<Roll>[-\s]?\d{4})(?<OptonalSpace>\s?)(?<Pitch>[-\s]?\d{4})", options);

                public TSS1(Device device, DeviceUID DeviceUID, Ixmebex.Communication.ICommunicationDevice iCommsDevice,
                             SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate,
                            SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
                    : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate,
                             operationalStatusChangedDelegate, itp)
                {
                    // Clearing the heading flags here, together with the removals below, leaves
                    // this device supplying attitude only.
                    this.HasHeading = false;
                    UseHeading = false;
                    UseHeadingFlag = false;

                    //remove attitude observables as this is not a 3rd party ship attitude so the drift and initial bias will
                    //be misleading unless the transducer is mounted perfectly level on the ship.
                    RemoveDeviceObservables(typeof(IPitchRollHeadingObs));

                    //TSS1 should be autonomous if 3rd party attitude then we ignore heading.
                    RemoveDeviceCapability(DeviceCapability.Heading);
                }

                /// <summary>
                /// Runs once per received data block. bDecodedOk becomes true if at least one
                /// packet matched. All matched observations go out in one AddDeviceObservation
                /// call, and the raw text of every packet, matched or not, is returned sorted by
                /// packet timestamp.
                /// </summary>
                protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
                {
                    bDecodedOk = false;
                    SortedList<InstrumentTime, string> nmeaData = new SortedList<InstrumentTime, string>();
                    // The CR LF byte pair is passed to GetDataPacketFromBytes as the telegram
                    // terminator; each returned packet carries its own Timestamp.
                    List<DataPacket> dataPackets = this.GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] { 13, 10 });

                    List<IDataItem> lstPitchRoll = new List<IDataItem>();

                    for (int i = 0; i < dataPackets.Count; i++)
                    {
                        DataPacket packet = dataPackets[i];
                        string rawString = ASCIIEncoding.Default.GetString(packet.GetBytes());

                        // Match searches the whole string, so bytes before the colon do not
                        // prevent a match; a failed match has Length 0.
                        Match parseResults = m_TSS1Parser.Match(rawString);

                        if (parseResults.Length > 0)
                        {
                            // The fields are whole hundredths: "-0123" gives -123 / 100 = -1.23. A
                            // leading space, as in " 0450", is accepted by double.Parse as white
                            // space, giving 4.5.
                            double dRoll = double.Parse(parseResults.Groups["Roll"].Value, CultureInfo.InvariantCulture) / 100.0;
                            double dPitch = double.Parse(parseResults.Groups["Pitch"].Value, CultureInfo.InvariantCulture) / 100.0;

                            IPitchRollObs pitchRollObs = new global::Ixmebex.Observations.PitchRollObs();
                            pitchRollObs.AttitudeType = global::Ixmebex.Observations.AttitudeType.External;
                            pitchRollObs.SourceUID = GetDeviceInstanceUID();
                            pitchRollObs.TimeStamp = packet.Timestamp;

                            // Capability is marked good and the telegram rate is updated for every
                            // matched packet, before the status letter is examined.
                            SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.Good);
                            UpdateTelegramRate(packet.Timestamp);

                            pitchRollObs.Pitch = dPitch;
                            pitchRollObs.Roll = dRoll;
                            pitchRollObs.AttitudeSD = AttitudeSD;
                            lstPitchRoll.Add(pitchRollObs);

                            char sStatus;
                            // TryParse fails when the optional Status group is empty, so a
                            // telegram without a status letter changes no event or alarm.
                            if (char.TryParse(parseResults.Groups["Status"].Value, out sStatus))
                            {

                                string eventString = TssStatusDecoder.DecodeStatus(sStatus);

                                if (!sStatus.Equals(m_CurrentStatus))
                                {
                                    m_CurrentStatus = sStatus;
                                    PublishEvent(DeviceEvents.DE_AttitudeStatus_Change, new List<string> { eventString });

                                    // A lowercase status letter sets the TSS attitude-flag warning
                                    // and an uppercase one clears it. For example, 'F' followed by
                                    // 'f' publishes two events: first a reset, then a set.
                                    if (char.IsLower(sStatus))
                                    {
                                        PublishAlarm(DeviceAlarms.DA_WARNING_TSSAttitudeFlag, DeviceAlarmState.DAS_Set);
                                    }
                                    else
                                    {
                                        PublishAlarm(DeviceAlarms.DA_WARNING_TSSAttitudeFlag, DeviceAlarmState.DAS_Reset);
                                    }
                                }
                            }

                            bDecodedOk = true;
                        }

                        // When packets share a timestamp, only the first text is kept, because
                        // SortedList.Add throws on a duplicate key.
                        if (!nmeaData.ContainsKey(packet.Timestamp))
                        {
                            nmeaData.Add(packet.Timestamp, rawString);
                        }
                    }

                    // The observation call is skipped when no packet matched.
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
