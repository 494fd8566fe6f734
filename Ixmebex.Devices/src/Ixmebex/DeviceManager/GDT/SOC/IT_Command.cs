/*
 * Builds the IT telegram that tells a transceiver which acoustic pulses to transmit for an event,
 * and parses IT replies back into pulse schedules. The constructor used decides the form of the
 * telegram: with no event it sends a bare address query, with an event but no pulses it sends
 * NONE, and otherwise each pulse becomes a D…G…P…L… block. CreateCommand reads the address from
 * the transceiver's current settings each time it runs. DecodeReply only looks for the IT text.
 * The static GenerateAcousticsFromString does the real parsing with the two shared regexes, so it
 * needs no command instance.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;


namespace Ixmebex.DeviceManager.GDT.SOC
{
  //Instrument Transmit Command
  [Serializable()]
  public class IT_Command : GDT_Command, IDisposable
  {
    //Displays a listing of the Transceivers current delay times and acoustic channels - '<IT;D6000G01>'
    public static Regex ITAcousticDataParse = new Regex(@"D(?<DelayFromT0>\d+)(?<ChannelMnemonic>GMCI|GMCR|GMII|GM|GB|GV|G)
(?<Channel>\d+)P?(?<TransmitPower>\d+)?",
        RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

    /// <summary>
    /// Takes the first run of digits that is followed by Z and more digits. For example,
    /// 'A11Z0D02000' gives address 11 and event 0.
    /// </summary>
    public static Regex ITEventDescription = new Regex(@"(?<TransceiverAddress>\d+)Z(?<Event>\d+)",
        RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

    //<<<IT;A34Z12345D00001GB011D07000GM062,0001,0032,0064<IT;A0OK>>>

    //Power
    //0      MIN
    //1      25F
    //2      25
    //3      MAX
    static int s__nMinimumPowerLevel = 0;
    static int s__nMaximumPowerLevel = 3;

    /// <summary>
    /// -1 selects the query form of the telegram in CreateCommand. Any other value is sent after Z
    /// as the event number.
    /// </summary>
    int m_nEventID = -1;
    /// <summary>
    /// Null or empty sends the NONE form for the event. The list is the caller's own, and
    /// CreateCommand sorts it in place.
    /// </summary>
    private List<ITransmitPulse> m_TransmitPulses = null;

    //Get Information Constructor
    public IT_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver GDTTransceiver)
      : base(GDTTransceiver as Transceiver_GDT)
    {
      m_nEventID = -1;
      m_TransmitPulses = null;
      m_nTimeout = 1000;
    }
    /// <summary>
    /// Keeps a reference to the caller's list rather than a copy, so the caller sees the sort done
    /// when the telegram is built.
    /// </summary>
    public IT_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver GDTTransceiver,
    int nEventID,
    List<ITransmitPulse> TransmitPulses)
        : base(GDTTransceiver as Transceiver_GDT)
    {
      m_nEventID = nEventID;
      m_TransmitPulses = TransmitPulses;
      m_nTimeout = 1000;
    }

    #region IDisposable Members

    void IDisposable.Dispose()
    {
    }

    #endregion

    #region Overrides

    //Log commands that are sent
    protected override void PublishCommandInformation()
    {
      return;
    }

    //Create the command
    protected override string CreateCommand()
    {
      string sCommand = string.Empty;
      Transceiver_GDT gdtTransceiver = GetTransceiver();
      if (gdtTransceiver != null)
      {
        if (m_nEventID == -1)
        {
          //<IT;A1<r>
          sCommand = string.Format(m_DataFormatter.ByteStuff(string.Format(@"<IT;A{0}", gdtTransceiver.GetCurrentSettings().Address), true));
        }
        else if (m_TransmitPulses == null || m_TransmitPulses.Count == 0)
        {
          //<IT;A1Z1NONE>
          sCommand = string.Format("<IT;A{0}Z{1}NONE>", gdtTransceiver.GetCurrentSettings().Address, m_nEventID);
          sCommand = string.Format(m_DataFormatter.ByteStuff(sCommand, true));

        }
        else
        {
          //<IT;A0Z12345
          //D1000G01P0000
          //D2000G02P0001>

          //Add in event identifier
          m_TransmitPulses.Sort();
          // For example, address 1, event 7 and one pulse with delay 1000, power 5 and pulse
          // length 50 give '<IT;A1Z7D1000G…P3L50>' before byte stuffing. The text after G comes
          // from GetChannelMnemonic, and the power is clamped by AlignPowerLevel.
          sCommand = string.Format("<IT;A{0}Z{1}", gdtTransceiver.GetCurrentSettings().Address, m_nEventID);
          //Smallest-level units are addressed first, which is from 1 upwards to 128 and then
          //  starts again at 129 and continues to 255. These are all the G.I.IIs, GIIIs and GIVs.After these
          //  all the G.Is are addressed, again starting at the lowest and rising to the highest, which is level 32.
          foreach (ITransmitPulse TransmitPulse in m_TransmitPulses)
          {
            // Pulses on channel NONE are left out. If every pulse is NONE, the telegram holds only
            // the address and event, as in '<IT;A1Z7>', and not the NONE form.
            if (TransmitPulse.Channel.ChannelEnum != ChannelEnumerate.None)
            {
              sCommand += string.Format("D{0}G{1}P{2}L{3}", TransmitPulse.DelayTime, GetChannelMnemonic(TransmitPulse.Channel), AlignPowerLevel(TransmitPulse.PowerLevel), TransmitPulse.Channel.PulseLengthMs);
            }
          }

          //Finish off the command
          sCommand += string.Format(">");
          sCommand = string.Format(m_DataFormatter.ByteStuff(sCommand, true));
        }
      }

      return sCommand;
    }

    /// <summary>
    /// Clamps a requested power into the range 0 to 3 set by the two static limits: -2 becomes 0, 5
    /// becomes 3, and 2 is kept.
    /// </summary>
    private int AlignPowerLevel(int nPowerLevel)
    {
      int nNewPowerLevel = nPowerLevel;
      if (nPowerLevel < s__nMinimumPowerLevel)
      {
        nNewPowerLevel = s__nMinimumPowerLevel;
      }
      else if (nPowerLevel > s__nMaximumPowerLevel)
      {
        nNewPowerLevel = s__nMaximumPowerLevel;
      }
      return nNewPowerLevel;
    }

    //Decode the reply
    protected override bool DecodeReply(string sReply)
    {
      bool bReplyDecoded = false;

      // Any reply that contains 'IT' anywhere counts as decoded. The pulse content is not checked
      // here.
      if (sReply.Contains("IT"))
      {
        Transceiver_GDT gdtTransceiver = GetTransceiver();
        bReplyDecoded = true;
      }

      return bReplyDecoded;
    }

    #endregion

    #region === Acoustic and Event Decoding ===

    //<IT;A11Z0D02000GM13P001L050D04000GV2P000L030{IT;0OK}>
    //Transceiver Address: 11
    //Event: 0 
    //Channel 1: Medium Range - Mined 
    //Pulse Length: 50mS
    //Delay From T0: 0.2s
    //Channel 2: Vehicle Positioning
    //Pulse Length: 20mS
    //Delay From T0: 0.4s
    //Reply OK

    //<IT;A11Z002000GV22P003L050}>
    //Transceiver Address: 11
    //Event: 0
    //Channel 1: Vehicle Positioning
    //Power Level: 2
    //Pulse Length: 50mS
    //Delay From T0: 0.2s
    //Reply OK

    //All telegrams with an event associated with it, response with the telegram that executed the trigger.

    //There is another function which does this check, this is purely for decoding what is in the replies.
    public static TransmitterAcousticInfo GenerateAcousticsFromString(UID.DeviceUID tcvrUID, string sReply, Frequency_Band freqBand)
    {
      TransmitterAcousticInfo transmitterInfo = null;
      // Returns null when the reply is empty or has no '{IT' marker. A reply with the marker but
      // no address-Z-event pair yields an info object with event int.MinValue, no pulse list and a
      // false flag.
      if (sReply != string.Empty && sReply.Contains("{IT"))
      {
        Match eventMatch = ITEventDescription.Match(sReply);
        if (eventMatch != null && ITEventDescription.IsMatch(sReply))
        {
          //Get the transceiver adddress and event
          int nTransceiverAddress = Convert.ToInt32(eventMatch.Groups["TransceiverAddress"].Value);
          int nEventNumber = Convert.ToInt32(eventMatch.Groups["Event"].Value);

          //Create empty list of Transmit pulses
          List<ITransmitPulse> transmitPulses = new List<ITransmitPulse>();
          // IgnorePatternWhitespace means the line break inside ITAcousticDataParse is not part of
          // the pattern. For 'D02000GM13P001L050', the match gives delay '02000', mnemonic 'GM',
          // channel '13' and power '001'. The L050 is not captured.
          MatchCollection matches = ITAcousticDataParse.Matches(sReply);
          foreach (Match pulseMatch in matches)
          {
            int nChannel = Convert.ToInt32(pulseMatch.Groups["Channel"].Value);
            // Power is read for each pulse from its own P value. Pulses without one get
            // int.MinValue. For 'GM13P001…GV2P000', the pulses get power 1 and 0.
            int nTransmitPower = int.MinValue;

            //Get the power if it exists
            if (pulseMatch.Groups["TransmitPower"].Value != string.Empty)
            {
              nTransmitPower = Convert.ToInt32(pulseMatch.Groups["TransmitPower"].Value);
            }

            //Get the delay and pulse length
            double dDelayFromT0 = Convert.ToDouble(pulseMatch.Groups["DelayFromT0"].Value);

            IChannel pChannel = FrequencyChart.GetChannelFromTypeAndAddress(
                GDT_Command.GetChannelTypeFromMnemonic(
                pulseMatch.Groups["ChannelMnemonic"].Value,
                ProductSettings.IsRanger2OBC5G()),
                nChannel,
                freqBand);

            // Each match becomes one pulse, in the order it appears in the reply. This list is not
            // sorted.
            transmitPulses.Add(new TransmitPulse(pChannel,
                                                 nTransmitPower,
                                                 dDelayFromT0,
                                                 0));
          }

          transmitterInfo = new TransmitterAcousticInfo(
              tcvrUID,
              nEventNumber,
              transmitPulses,
              true);
        }
        else
        {
          transmitterInfo = new TransmitterAcousticInfo(
              tcvrUID,
              int.MinValue,
              null,
              false);
        }
      }

      return transmitterInfo;
    }
  }
  #endregion
}
