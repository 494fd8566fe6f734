/*
 * Decodes $PASHR telegrams, which carry UTC time, heading, roll, pitch, heave and accuracy fields,
 * into pitch, roll and heading observations. PASHR_TSS does all the decoding. PASHR_TateBryant
 * only sets a flag in its constructor that makes the decoder convert roll before storing it.
 * Observations accepted during one call are collected in a single list and handed to
 * AddDeviceObservation once all packets are processed. Each packet also updates the capability
 * status, so the last packet decides it.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;


using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.AttitudeInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;


namespace Devices.Attitude
{
  /// <summary>
  /// Decodes exactly as PASHR_TSS does, except that m_bUsingTaitBryant switches on the roll
  /// conversion.
  /// </summary>
  public class PASHR_TateBryant : PASHR_TSS
  {
    #region Constructors

    public PASHR_TateBryant
      (Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice
      , SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate
      , SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
      : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate
      , commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
    {
      m_bUsingTaitBryant = true;
    }

    #endregion
  }

  [Serializable]
	// ReSharper disable once InconsistentNaming
  public class PASHR_TSS : Attitude_Base
  {
    #region Member variables

    /// <summary>
    /// Hours and minutes are two digits each, and heading must be followed by ",T". Heave, the
    /// accuracy fields and the two trailing flags are captured but never read.
    /// </summary>
    public static Regex m_PASHRParser = new Regex
      (@"\$PASHR," + @"(?<Hours>\d{2})(?<Minutes>\d{2})(?<Seconds>[0-9]*\.[0-9]*)"
        + @",(?<Heading>[+-]?[0-9]*\.?[0-9]*),T" + @",(?<Roll>[+-]?[0-9]*\.?[0-9]*),(?<Pitch>[+-]?[0-9]*\.?[0-9]*)"
        + @",(?<Heave>[+-]?[0-9]*\.?[0-9]*),(?<RollAccuracy>[+-]?[0-9]*\.?[0-9]*),(?<PitchAccuracy>[+-]?[0-9]*\.?[0-9]*)"
        + @",(?<HeadingAccuracy>[+-]?[0-9]*\.?[0-9]*),?(?<HeadingFlag>\d)?,?(?<IMUFlag>\d)?"
      , RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);


    private string m_sFormingBuffer = string.Empty;

    // Flag stores whether a TateBryant is being used
    protected bool m_bUsingTaitBryant;

    #endregion


    #region Constructors

    public PASHR_TSS
      (Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice
      , SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate
      , SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
      : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate
      , commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
    {
      m_bUsingTaitBryant = false;
      MessageContainsUtcTime = true;
      // Message time is off by default for this decoder, although MessageContainsUtcTime is set.
      UseMessageTime = false;
    }

    #endregion

    #region Protected methods

    protected override SortedList<InstrumentTime, string> DecodeReceiveStream
      (ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
    {
      bDecodedOk = false;

      SortedList<InstrumentTime, string> telegramList = new SortedList<InstrumentTime, string>();

      List<DataPacket> packets = GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[]{(byte)0x0d, (byte)0x0a});

      // Shared across all packets of the call and flushed once after the loop.
      List<IDataItem> dataItems = new List<IDataItem>(1);
      for (int i = 0; i < packets.Count; i++)
      {
        DataPacket telegram = packets[i];
        string telegramString = Encoding.Default.GetString(telegram.GetBytes());

        Match pashr_Match = m_PASHRParser.Match(telegramString);

        // A failed match has Length 0, and a successful one always contains the literal "$PASHR,",
        // so this amounts to a success test.
        if (pashr_Match.Length != 0)
        {
          // Process the latest telegram
          double pitch = 0.0;
          // A TryParse failure silently leaves 0.0, so an empty field yields 0; the invariant
          // culture governs the parsing.
          double.TryParse(pashr_Match.Groups["Pitch"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out pitch);
          double roll = 0.0;
          double.TryParse(pashr_Match.Groups["Roll"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out roll);

          IDataItem dataItem = null;

          double heading = 0.0;
          double.TryParse(pashr_Match.Groups["Heading"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out heading);

					dataItem = new PitchRollHeadingObs();
					((PitchRollHeadingObs) dataItem).Heading = heading;
					((PitchRollHeadingObs) dataItem).HeadingType = HeadingType.Magnetic;
					((PitchRollHeadingObs) dataItem).HeadingSD = HeadingSD;
					((PitchRollHeadingObs) dataItem).HeadingValid = UseHeading;

					((PitchRollHeadingObs) dataItem).AttitudeType = AttitudeType.EulerAngleIntrinsicRotation_ZYX;

					((PitchRollHeadingObs) dataItem).Pitch = pitch;

					int hours, minutes;
          double seconds;
          bool conversion1 = int.TryParse(pashr_Match.Groups["Hours"].Value, out hours);
          bool conversion2 = int.TryParse(pashr_Match.Groups["Minutes"].Value, out minutes);
          bool conversion3 = double.TryParse(pashr_Match.Groups["Seconds"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
          bool conversionResult = (conversion1 && conversion2 && conversion3);

          UpdateTime(hours, minutes, seconds, dataItem, telegram.Timestamp, conversionResult);

          // The Tait-Bryan conversion computes roll' = asin(sin(roll)·cos(pitch)) in degrees. For
          // roll 30° and pitch 60°, this gives asin(0.5·0.5) = asin(0.25) ≈ 14.48°. The result
          // always lies within ±90°.
          if (!m_bUsingTaitBryant)
          {
            ((PitchRollHeadingObs) dataItem).Roll = roll;
          }
          else
          {
            ((PitchRollHeadingObs) dataItem).Roll =
              Math.Asin(Math.Sin(roll * Math.PI / 180.0) * Math.Cos(pitch * Math.PI / 180.0)) * 180.0 / Math.PI;
          }

          ((PitchRollHeadingObs) dataItem).AttitudeSD = AttitudeSD;
          dataItem.SourceUID = GetDeviceInstanceUID();

					//add attitude data item to list of observations for current full epoch
	        if (IsReceivedTimeCloseToCommonTime(telegram.Timestamp))
	        {
		        dataItems.Add(dataItem);
	        }

	        SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.Good);
          // Heading status is set to Ok whatever UseHeading is; only HeadingValid above reflects
          // that setting.
          SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Good);

          UpdateTelegramRate(telegram.Timestamp);

          bDecodedOk = true;
        }
        else
        {
          // Any non-matching packet sets both capabilities to Error, so within one call the status
          // left behind is that of the last packet processed.
          SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.Bad);
          SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Bad);
        }
        // When timestamps repeat, only the first packet's string is kept, whether or not it
        // matched.
        if (!telegramList.ContainsKey(telegram.Timestamp))
        {
          telegramList.Add(telegram.Timestamp, telegramString);
        }
      }

	    if (dataItems.Count > 0)
	    {
		    //add observations to list for current full epoch
				AddDeviceObservation(dataItems);
			}
      return telegramList;
    }

    #endregion
  }
}
