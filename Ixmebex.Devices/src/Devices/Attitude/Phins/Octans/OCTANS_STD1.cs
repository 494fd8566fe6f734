/*
 * Builds pitch, roll and heading observations from two separate telegram types: $HEHDT carries
 * heading, and $PHTRO carries pitch and roll with sign letters. Each decoded value is stored in a
 * field that outlives the call. An observation built after one telegram therefore combines its
 * values with the latest ones from the other type. Every packet that decodes produces its own
 * observation, timestamped with its receive time and passed to AddDeviceObservation straight away.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Globalization;


using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.AttitudeInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;


namespace Devices.Attitude.Phins.Octans
{
	[Serializable]
	// ReSharper disable once InconsistentNaming
  public class OCTANS_STD1 : Attitude_Base
  {
    #region Private member variables

    private static Regex m_HEHDTParser = new Regex
      (@"\$HEHDT," + @"(?<Heading>[+|-]?(\d*\.\d*))" + @"\," + @"(?<letter>.)" + @"\*(?<CheckSum>\d*)"
      , RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

    /// <summary>
    /// PitchSign and RollSign each capture the single character after their value; the code below
    /// tests them for "P" and "B".
    /// </summary>
    private static Regex m_PHTROParser = new Regex
      (@"\$PHTRO,"+@"(?<Pitch>[+|-]?(\d*\.\d*))" +@"\,"+@"(?<PitchSign>.)"
        +@"\,"+@"(?<Roll>[+|-]?(\d*\.\d*))" +@"\,"+@"(?<RollSign>.)"+@"\*(?<CheckSum>\d*)"
      , RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

    /// <summary>
    /// These stay NaN until the matching telegram type first decodes, and they are never reset, so
    /// older values keep being reused.
    /// </summary>
    private double m_dPitch = double.NaN;
    private double m_dRoll = double.NaN;
    private double m_dHeading = double.NaN;

    #endregion

    #region Constructors

    public OCTANS_STD1
      (Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice
      , SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate
      , SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
      : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate
      , commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
    {
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// There is no exception handling here, so a failing double.Parse propagates out of this
    /// method.
    /// </summary>
    protected override SortedList<InstrumentTime, string> DecodeReceiveStream
      (ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
    {
      bDecodedOk = false;

      SortedList<InstrumentTime, string> telegramList = new SortedList<InstrumentTime, string>();

      List<DataPacket> packets = GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] { (byte)0x0d, (byte)0x0a });

      for (int i = 0; i < packets.Count; i++)
      {
        bool bMatch = false;
        DataPacket telegram = packets[i];

        List<IDataItem> dataItems = new List<IDataItem>(1);
        string telegramString = Encoding.Default.GetString(telegram.GetBytes());

        // Both patterns run on every packet; the Contains tests below decide which result is used.
        Match headingMatch = m_HEHDTParser.Match(telegramString);
        Match pitchRollMatch = m_PHTROParser.Match(telegramString);

        // A packet with neither prefix changes no status and builds no observation, but it is
        // still recorded in the returned list.
        if (telegramString.Contains("$HEHDT"))
        {
          if (headingMatch.Success)
          {
            m_dHeading = double.Parse(headingMatch.Groups["Heading"].Value, CultureInfo.InvariantCulture);

            if ((m_DeviceContainer as IAttitude).UseHeading)
            {
              SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Good);
            }
            else
            {
              SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.NotApplicable);
            }

            bMatch = true;
          }
          else
          {
            // The prefix is present but the pattern failed, so the heading capability is marked
            // Error.
            SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Bad);
          }
				}
        else if (telegramString.Contains("$PHTRO"))
        {
          if (pitchRollMatch.Success)
          {
            m_dPitch = double.Parse(pitchRollMatch.Groups["Pitch"].Value, CultureInfo.InvariantCulture);
            m_dRoll = double.Parse(pitchRollMatch.Groups["Roll"].Value, CultureInfo.InvariantCulture);

            SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.Good);

            // The sign letters flip the parsed magnitude. For example, "$PHTRO,2.50,P,1.20,B*…"
            // gives pitch -2.50 and roll -1.20, while any other letters keep both values positive.
            if (pitchRollMatch.Groups["PitchSign"].Value == "P")
            {
              m_dPitch *= -1.0;
            }
            if (pitchRollMatch.Groups["RollSign"].Value == "B")
            {
              m_dRoll *= -1.0;
            }
            bMatch = true;
          }
          else
          {
						SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.Bad);
          }
        }

        // update data items only till both messages are received...

        if (bMatch && !(double.IsNaN(m_dPitch) || double.IsNaN(m_dRoll) || Double.IsNaN(m_dHeading)))
        {
          IPitchRollHeadingObs pitchRollHeadingObs = new PitchRollHeadingObs();
          pitchRollHeadingObs.AttitudeType = AttitudeType.EulerAngleIntrinsicRotation_ZYX;

          pitchRollHeadingObs.SourceUID = GetDeviceInstanceUID();
          // The receive time is used because neither telegram type carries time fields.
          pitchRollHeadingObs.TimeStamp = telegram.Timestamp;

          UpdateTelegramRate(telegram.Timestamp);

          pitchRollHeadingObs.Pitch = m_dPitch;
          pitchRollHeadingObs.Roll = m_dRoll;
          pitchRollHeadingObs.Heading = m_dHeading;
          pitchRollHeadingObs.HeadingType = HeadingType.True;
          // HeadingSD comes from the device setting, as HEHDT carries no accuracy field.
          pitchRollHeadingObs.HeadingSD = HeadingSD;
          pitchRollHeadingObs.AttitudeSD = AttitudeSD;
          pitchRollHeadingObs.HeadingValid = UseHeading;

          dataItems.Add(pitchRollHeadingObs);

          bDecodedOk = true;
        }

        // When timestamps repeat, only the first packet's string is kept.
        if (!telegramList.ContainsKey(telegram.Timestamp))
        {
          telegramList.Add(telegram.Timestamp, telegramString);
        }

        // At most one observation per packet, added immediately rather than batched per call.
        if (dataItems.Count > 0)
        {
          AddDeviceObservation(dataItems);
        }
      }
      return telegramList;
    }

    #endregion
  }
}
