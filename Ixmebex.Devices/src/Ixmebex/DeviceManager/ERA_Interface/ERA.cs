/*
 * Decodes angle sentences from the instrument into observations. The base class passes each
 * received buffer to DecodeReceiveStream, which splits it into packets and matches each against
 * the sentence pattern. Each match becomes one ERAObs, with its four flags read by GetValidity and
 * its sentence type by GetTelegramType. A match also enables the device capability, updates the
 * telegram rate and drives the riser or stack validity alarm. Observations from one buffer are
 * published together, and every packet's text, matched or not, is returned keyed by its timestamp.
 */
using Ixmebex.Communication;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Ixmebex.DeviceManager.ERA_Interface
{
    [Serializable]
    public class ERA : Device_Communicable, IERA
    {
        /// <summary>
        /// The pattern is unanchored, so a sentence can start anywhere in a packet. It reads an
        /// optional two-character talker, an optional P plus three-character proprietary ID, a
        /// three-character type, four angle and flag pairs, then an asterisk and checksum; each
        /// angle needs a decimal point.
        /// </summary>
        private static Regex m_ERAParser = new Regex(@"\$(?<Talker>\w{2})?(P(?<ProprietaryID>\w{3}))?(?<ERAType>\w{3})\,(?<RiserAngleX>[+|-]?(\d*\.\d*))\,(?<RiserAngleXValidity>\w)\,(?<RiserAngleY>[+|-]?(\d*\.\d*))\,(?<RiserAngleYValidity>\w)\,(?<StackAngleX>[+|-]?(\d*\.\d*))\,(?<StackAngleXValidity>\w)\,(?<StackAngleY>[+|-]?(\d*\.\d*))\,(?<StackAngleYValidity>\w)\*(?<CheckSum>\w+)",
        RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant );

        /// <summary>
        /// Starts with the command sequence state Complete; nothing in this class sends commands.
        /// </summary>
        public ERA(Device device, DeviceUID DeviceUID, Communication.ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp) : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            m_eCommandSequenceState = CommandSequenceState.Finished_OK;
        }

        protected override bool PingDevice()
        {
            return true;
        }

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
        /// Has no settings of its own, so loading and saving succeed without touching the XML.
        /// </summary>
        public override bool Load(XmlElement e)
        {
            return true;
        }

        public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            return true;
        }

        public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
        {
            return Save(doc, ref SettingsElement);
        }

        public override void SetProperties(DeviceManager.Interface.DeviceProperties deviceProperties)
        {
        }

        /// <summary>
        /// Returns false, unlike Load and Save, since there are no properties to apply.
        /// </summary>
        public override bool Apply()
        {
            return false;
        }

        /// <summary>
        /// Example: "$XXRIB,+1.5,A,-0.2,A,0.0,V,0.3,A*1F" gives riser X 1.5 valid, riser Y -0.2
        /// valid, stack X 0.0 invalid, stack Y 0.3 valid and type RIB, and because one flag is not
        /// A the riser alarm is cleared. bDecodedOk ends true if at least one packet matched.
        /// </summary>
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, Interface.PortAllocation ePortAllocation)
        {
            bDecodedOk = false;
            var ret = new SortedList<InstrumentTime, string>();

            // CR LF (13, 10) is passed as the packet delimiter.
            var dataPackets = GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] { 13, 10 });
            // Any exception ends the loop. Packets already added stay in the returned list, and
            // observations from this buffer are not published.
            try
            {
                List<IDataItem> observations = new List<IDataItem>();

                for (int i = 0; i < dataPackets.Count; i++)
                {
                    DataPacket packet = dataPackets[i];

                    string strPacket = Encoding.Default.GetString(packet.GetBytes());
                    var match = m_ERAParser.Match(strPacket);
                    double dRiserAngleX;
                    double dRiserAngleY;
                    double dStackAngleX;
                    double dStackAngleY;

                    bool bRiserAngleXValid;
                    bool bRiserAngleYValid;
                    bool bStackAngleXValid;
                    bool bStackAngleYValid;

                    // A failed Match has Length zero, so a non-matching packet yields no
                    // observation but is still returned below.
                    // Parsing uses the invariant culture, so the decimal separator is always
                    // '.', whatever the machine locale. A packet with an unparsable angle yields
                    // no observation but is still returned below.
                    if (match.Length > 0
                        && double.TryParse(match.Groups["RiserAngleX"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dRiserAngleX)
                        && double.TryParse(match.Groups["RiserAngleY"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dRiserAngleY)
                        && double.TryParse(match.Groups["StackAngleX"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dStackAngleX)
                        && double.TryParse(match.Groups["StackAngleY"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dStackAngleY))
                    {
                        bRiserAngleXValid = GetValidity(match.Groups["RiserAngleXValidity"].Value);
                        bRiserAngleYValid = GetValidity(match.Groups["RiserAngleYValidity"].Value);
                        bStackAngleXValid = GetValidity(match.Groups["StackAngleXValidity"].Value);
                        bStackAngleYValid = GetValidity(match.Groups["StackAngleYValidity"].Value);
                        var sERAType = match.Groups["ERAType"].Value;
                        IERAObs ERAObservation = new ERAObs();
                        ERAObservation.RiserAngleX = dRiserAngleX;
                        ERAObservation.RiserAngleXValid = bRiserAngleXValid;
                        ERAObservation.RiserAngleY = dRiserAngleY;
                        ERAObservation.RiserAngleYValid = bRiserAngleYValid;
                        ERAObservation.StackAngleX = dStackAngleX;
                        ERAObservation.StackAngleXValid = bStackAngleXValid;
                        ERAObservation.StackAngleY = dStackAngleY;
                        ERAObservation.StackAngleYValid = bStackAngleYValid;
                        ERAObservation.Type = GetTelegramType(sERAType);
                        ERAObservation.SourceUID = GetDeviceInstanceUID();
                        ERAObservation.TimeStamp = packet.Timestamp;

                        // Each matched sentence re-enables the capability and records its time for
                        // the telegram rate.
                        SetDeviceCapabilityAndStatus(Interface.DeviceCapability.ERA, Interface.CapabilityStatus.Good);
                        UpdateTelegramRate(packet.Timestamp);
                        observations.Add(ERAObservation);

                        // Only RIB and RIY sentences touch alarms. RIB maps to the riser alarm and
                        // RIY to the stack alarm, but both test all four flags.
                        if (ERAObservation.Type == ERAType.Blue || ERAObservation.Type == ERAType.Yellow)
                        {
                            DeviceAlarms eAlarm;
                            if (ERAObservation.Type == ERAType.Blue)
                            {
                                eAlarm = DeviceAlarms.ERAValidRiserAlarm;
                            }
                            else
                            {
                                eAlarm = DeviceAlarms.ERAValidStackAlarm;
                            }

                            // The alarm is raised only when all four flags are A, and any other
                            // flag clears it, so its state follows the latest sentence of each
                            // type.
                            if (bRiserAngleXValid && bRiserAngleYValid && bStackAngleXValid && bStackAngleYValid)
                            {
                                base.PublishAlarm(eAlarm, DeviceAlarmState.Raise);
                            }
                            else
                            {
                                base.PublishAlarm(eAlarm, DeviceAlarmState.Clear);
                            }
                        }

                        bDecodedOk = true;
                    }

                    // SortedList rejects duplicate keys, so when two packets share a timestamp
                    // only the first one's text is kept.
                    if (!ret.ContainsKey(packet.Timestamp))
                    {
                        ret.Add(packet.Timestamp, strPacket);
                    }
                }

                if (observations.Count > 0)
                {
                    AddDeviceObservation(observations);
                }
            }
            catch (Exception) { }

            return ret;
        }

        /// <summary>
        /// The comparison is case-sensitive, so lowercase types, which the case-insensitive pattern
        /// still accepts, map to Unknown.
        /// </summary>
        private ERAType GetTelegramType(string sERAType)
        {
            var ret = ERAType.Unknown;

            if (sERAType == "RIB")
            {
                ret = ERAType.Blue;
            }
            else if (sERAType == "RIY")
            {
                ret = ERAType.Yellow;
            }

            return ret;
        }

        /// <summary>
        /// Only an exact uppercase A counts as valid; any other flag, including lowercase a, is
        /// invalid.
        /// </summary>
        private bool GetValidity(String sStatus)
        {
            return sStatus == "A";
        }



    }
}
