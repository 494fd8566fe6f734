/*
 * Decodes $PRDID lines holding pitch, roll and an optional heading into attitude observations
 * stamped with the packet's arrival time. Each CR LF delimited packet is matched against
 * m_PRDIDParser. When the heading field parses, a pitch-roll-heading observation is built and
 * heading capability status follows the device container's UseHeading. Otherwise heading
 * capability and observables are removed, UseHeading is cleared and a pitch-roll observation is
 * produced. Every line is returned for logging keyed by timestamp.
 */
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

namespace Devices.Attitude.Phins
{
    [Serializable]
    public class PRDID : Attitude_Base
    {
        /// <summary>
        /// Each numeric field may be empty, and the trailing comma, * and checksum are optional.
        /// For '$PRDID,1.5,-0.3,*4A' pitch is 1.5, roll is -0.3, heading is empty and the checksum
        /// group holds 4A.
        /// </summary>
        public static Regex m_PRDIDParser = new Regex(@"(\$PRDID,(?<Pitch>[-+]?[0-9]*\.?[0-9]*),(?<Roll>[-+]?[0-9]*\.?[0-9]*),(?<Heading>[-+]?[0-9]*\.?[0-9]*),?\*?(?<Checksum>[a-fA-F0-9]*)?)",
                                    RegexOptions.IgnoreCase   |
                                    RegexOptions.Multiline    |
                                    RegexOptions.Compiled     |
                                    RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        private string m_sFormingBuffer = string.Empty;
     
        /// <summary>
        /// Passes everything to the base; no time settings are changed here, and the lines carry no
        /// clock field.
        /// </summary>
        public PRDID(Device                 device, 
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

        }

        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            bDecodedOk                     = false;
            SortedList<InstrumentTime, string> lLogMessagePair = new SortedList<InstrumentTime, string>();

            List<DataPacket> skyPacket = GetDataPacketFromBytes(receivedData.DataPkt.RawData,
                                                new byte[] { 13, 10});

            List<IDataItem> lObsList = new List<IDataItem>();
            for (int i = 0; i < skyPacket.Count; i++)
            {
                DataPacket iDataPacket = skyPacket[i];
                string unitTelegram = System.Text.Encoding.Default.GetString(iDataPacket.GetBytes());

                Match regexMatch = m_PRDIDParser.Match(unitTelegram);

                if (regexMatch.Length > 0)
                {
                    double dPitch = 0.0;
                    // TryParse uses the invariant culture; an empty pitch or roll field leaves 0.0
                    // without changing the observation type.
                    double.TryParse(regexMatch.Groups["Pitch"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dPitch);
                    double dRoll = 0.0;
                    double.TryParse(regexMatch.Groups["Roll"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dRoll);
                    IDataItem dataItem  = null;
                    // Only heading decides the type: a parsable value gives PitchRollHeadingObs,
                    // while an empty or unparsable one takes the pitch-roll branch.
                    if (double.TryParse(regexMatch.Groups["Heading"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double dHeading))
                    {
                        dataItem = new PitchRollHeadingObs();
                        (dataItem as PitchRollHeadingObs).Heading      = dHeading;
                        (dataItem as IHeadingObs).HeadingType            = HeadingType.Measured;
                        (dataItem as IHeadingObs).HeadingSD              = HeadingSD;
                        (dataItem as PitchRollHeadingObs).HeadingValid   = UseHeading;
                        if ((m_DeviceContainer as IAttitude).UseHeading)
                        {
                            SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Good);
                        }
                        else
                        {
                            SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Bad);
                        }

                    }
                    else
                    {
                        // Runs on every heading-less line, removing the heading capability and
                        // observable type and clearing UseHeading, which the heading branch copies
                        // into HeadingValid.
                        RemoveDeviceCapability(DeviceCapability.Heading);
                        RemoveDeviceObservables(typeof(IPitchRollHeadingObs));                   
                        UseHeading  = false;
                        dataItem    = new PitchRollObs();
                    }

                    if (dataItem != null)
                    {
                        (dataItem as IPitchRollObs).AttitudeType = AttitudeType.Roll_Pitch;
                        (dataItem as IPitchRollObs).Pitch        = dPitch;
                        (dataItem as IPitchRollObs).Roll         = dRoll;
                        (dataItem as IPitchRollObs).AttitudeSD   = AttitudeSD;
                        dataItem.SourceUID = GetDeviceInstanceUID();
                        // The packet arrival timestamp is the observation time, and pitch keeps
                        // its telegram sign.
                        dataItem.TimeStamp = iDataPacket.Timestamp;
                        lObsList.Add(dataItem);

                        SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.Good);
                        UpdateTelegramRate(iDataPacket.Timestamp);
                        // Set by any decoded line, so one good line reports the whole call as
                        // decoded.
                        bDecodedOk = true;
                    }

                }
                //Save, all data
                if (!lLogMessagePair.ContainsKey(iDataPacket.Timestamp))
                {
                    // Every line is logged, matched or not; a repeated timestamp keeps only the
                    // first line.
                    lLogMessagePair.Add(iDataPacket.Timestamp, unitTelegram);
                }
            }

            if (lObsList.Count > 0)
            {
                AddDeviceObservation(lObsList);
            }

            return lLogMessagePair;

        }
    }
}
