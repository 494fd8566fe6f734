/*
 * Decodes two $PSXN sentence types into attitude observations stamped with the packet arrival
 * time. $PSXN,23 gives roll, pitch and heading in degrees and switches the decoder to heading mode
 * by adding the heading observable and setting UseHeadingFlag. $PSXN,10 gives roll and pitch in
 * radians, converted through RadianToDegrees. It switches heading off by removing the heading
 * capability and observable and clearing UseHeading and UseHeadingFlag. The mode therefore follows
 * whichever sentence arrived last. All lines are returned keyed by timestamp for logging, and
 * decoded observations are published once per call.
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

namespace Devices.Attitude.Phins.Octans
{
    /// <summary>
    /// 3DFOG PSXN$10 attitude sensor message. standard message interface for the 3DFOG roll/pitch RS232/422 serial string
    /// </summary>
    [Serializable]
    public class PSXN : Attitude_Base
    {
        /// <summary>
        /// Regex parser for PSXN message with roll, pitch, heading and heave (heading msg)
        /// </summary>
        public static Regex m_PSXN23Parser =
            new Regex(@"\$PSXN,23,(?<RollInDeg>[-+]?[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?),(?<PitchInDeg>[-+]?[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?),(?<HeadingInDeg>[-+]?[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?),(?<HeaveInMeter>[-+]?[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?)\*?(?<Checksum>[a-fA-F0-9]*)?",
                                    RegexOptions.IgnoreCase |
                                    RegexOptions.Multiline |
                                    RegexOptions.Compiled |
                                    RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Regex parser for PSXN message with 7/8 parameters (roll/pitch msg)
        /// </summary>
        public static Regex m_PSXN10Parser =
            new Regex(@"\$PSXN,10,(?<UserDefined>[0-9]+),(?<RollInRad>[-+]?[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?),(?<PitchInRad>[-+]?[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?),(?<HeaveInMeter>[-+]?[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?),(?<TimeInSecSince1970>[0-9]+),(?<EmptyField1>[-+]?[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?)?,(?<EmptyField2>[-+]?[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?)?\*?(?<Checksum>[a-fA-F0-9]*)?",
                        RegexOptions.IgnoreCase |
                        RegexOptions.Multiline |
                        RegexOptions.Compiled |
                        RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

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
        public PSXN(Device                 device, 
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
            UseMessageTime          = false; //As PSXN time is in UNIX time, so no need to use it resolve conflict with priority calc
            MessageContainsUtcTime  = false; //As in UNIX 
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

            // Splitting at CR LF (bytes 13, 10) gives one telegram per packet, each with its own
            // arrival timestamp.
            List<DataPacket> skyPacket = GetDataPacketFromBytes(receivedData.DataPkt.RawData,
                                                new byte[] { 13, 10});

            List<IDataItem> lObsList = new List<IDataItem>();
            for (int i = 0; i < skyPacket.Count; i++)
            {
                DataPacket iDataPacket = skyPacket[i];
                string unitTelegram = System.Text.Encoding.Default.GetString(iDataPacket.GetBytes());

                // $PSXN,23 lines hold roll, pitch, heading and heave as decimal or exponent
                // numbers, then an optional * and checksum. The two patterns need different
                // numbers after $PSXN, so a line fits at most one branch, and a line fitting
                // neither is only logged.
                if (m_PSXN23Parser.IsMatch(unitTelegram))
                {
                    // Re-adding the heading observable on every 23 line undoes the removal made by
                    // an earlier $PSXN,10 line, and the first 23 line after one turns UseHeading
                    // back on; later 23 lines leave the user's choice alone.
                    AddDeviceObservables(typeof(IPitchRollHeadingObs));
                    if (!UseHeadingFlag)
                    {
                        UseHeading = true;
                    }
                    UseHeadingFlag = true;

                    double dPitch = 0.0;
                    // TryParse uses the invariant culture and leaves 0.0 on failure; these values
                    // are already in degrees.
                    double.TryParse(m_PSXN23Parser.Match(unitTelegram).Groups["PitchInDeg"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dPitch);
                    double dRoll = 0.0;
                    double.TryParse(m_PSXN23Parser.Match(unitTelegram).Groups["RollInDeg"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dRoll);

                    PitchRollHeadingObs dataItem = new PitchRollHeadingObs();
                    double dHeading = 0.0;
                    double.TryParse(m_PSXN23Parser.Match(unitTelegram).Groups["HeadingInDeg"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dHeading);
                    dataItem.Heading = dHeading;
                    // HeadingValid follows UseHeading, which the $PSXN,10 branch sets to false.
                    dataItem.HeadingValid = UseHeading;
                    dataItem.HeadingType = HeadingType.Measured;
                    dataItem.HeadingSD = HeadingSD;

                    // With the null check, a container that is not an IAttitude sets heading
                    // capability Off instead of throwing.
                    IAttitude deviceContainer = m_DeviceContainer as IAttitude;
                    if (deviceContainer != null && deviceContainer.UseHeading)
                    {
                        SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Good);
                    }
                    else
                    {
                        SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Bad);
                    }
                    dataItem.AttitudeType = AttitudeType.Roll_Pitch;
                    dataItem.Pitch        = dPitch;
                    dataItem.Roll         = dRoll;
                    dataItem.AttitudeSD   = AttitudeSD;
                    dataItem.SourceUID    = GetDeviceInstanceUID();
                    // The observation time is the packet arrival timestamp.
                    dataItem.TimeStamp    = iDataPacket.Timestamp;
                    lObsList.Add(dataItem);

                    SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.Good);
                    UpdateTelegramRate(iDataPacket.Timestamp);
                    // Set by any decoded line of either type, so one good line marks the whole
                    // call as decoded.
                    bDecodedOk = true;
                }
                else if (m_PSXN10Parser.IsMatch(unitTelegram))
                {
                   
                    double dPitchInRad = 0.0;
                    // Roll and pitch arrive in radians and are converted when stored; a pitch of
                    // 0.05 rad becomes about 2.865 degrees.
                    double.TryParse(m_PSXN10Parser.Match(unitTelegram).Groups["PitchInRad"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dPitchInRad);
                    double dRollInRad = 0.0;
                    double.TryParse(m_PSXN10Parser.Match(unitTelegram).Groups["RollInRad"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dRollInRad);

                    PitchRollObs dataItem = new PitchRollObs();
                    // Heading support is withdrawn on every $PSXN,10 line, so a mixed stream
                    // switches heading on and off with each sentence type.
                    RemoveDeviceCapability(DeviceCapability.Heading);
                    RemoveDeviceObservables(typeof(IPitchRollHeadingObs));                   
                    UseHeading      = false;
                    UseHeadingFlag  = false;
                  
                    dataItem.AttitudeType   = AttitudeType.Roll_Pitch;
                    dataItem.Pitch          = RadianToDegrees(dPitchInRad);
                    dataItem.Roll           = RadianToDegrees(dRollInRad);
                    dataItem.AttitudeSD     = AttitudeSD;
                    dataItem.SourceUID      = GetDeviceInstanceUID();
                    dataItem.TimeStamp      = iDataPacket.Timestamp;
                    lObsList.Add(dataItem);

                    // Only the roll-pitch capability is marked as arriving here, as heading was
                    // just removed.
                    SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.Good);
                    UpdateTelegramRate(iDataPacket.Timestamp);
                    bDecodedOk = true;
                }
                //Save, all data
                if (!lLogMessagePair.ContainsKey(iDataPacket.Timestamp))
                {
                    // Every line is logged, matched or not; a repeated timestamp keeps only the
                    // first line.
                    lLogMessagePair.Add(iDataPacket.Timestamp, unitTelegram);
                }
               
            }

            // Observations from all lines of this read are published together, and only when at
            // least one line decoded.
            if (lObsList.Count > 0)
            {
                AddDeviceObservation(lObsList);
            }

            return lLogMessagePair;

        }

        /// <summary>
        /// Convert double value in radian to degrees
        /// </summary>
        /// <param name="dValueInRadian">double value</param>
        /// <returns></returns>
        double RadianToDegrees(double dValueInRadian)
        {
            // Multiplies by 180/π: 1 rad gives about 57.2958 degrees and π/2 gives 90.
            return dValueInRadian * 180.0 / Math.PI;
        }
      
    }
}
