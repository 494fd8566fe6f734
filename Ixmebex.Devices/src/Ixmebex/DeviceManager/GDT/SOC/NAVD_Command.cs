/*
 * Switches navigation diagnostics on or off with a NAVD telegram and checks that the reply came
 * from this transceiver. The flag chosen at construction drives both the published event,
 * DIAGNOSTICS_ON or DIAGNOSTICS_OFF, and the ON or OFF suffix of the telegram. The one-argument
 * constructor leaves the flag false. DecodeReply finds the first NAVD echo in the reply and
 * accepts it only when its address equals the address in the current settings.
 */
using System;
using System.Text.RegularExpressions;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.GDT.SOC
{
  /// <summary>
  /// This command is used to request the latest navigation Diagnostic data or Position observation that is held in the beacon NAV message buffer,
  /// note this function also reports the current Time of Day.
  ///
  /// Requests the latest Navigation Diagnostic data or Position observation that is held in the beacon Nav message buffer.
  ///
  /// Examples:
  /// <<<NAVD;A00ON>>> // Request NAVD data
  /// <<<NAVO;A01OFF>>> // Request NAVO data
  /// >>>{NAVD;A00ON@202124004H19112021V1SPEED0.12,RATE0.02,SPDRS3.0,SPDRSRC1,SPDRSW3.0,SPDRSWRC1,DEPTH1591156746.6,BEATVEL1463.0,SNR_AA406726.4,SNR_BB17.8,RSSI0.0,AREA2402982655.9,TRUEH356.7,RELH146.7,HUPD24,
  /// HUSRC10,HUQ4,HUIP3,HERR2.1,ROLL-1.2,PITCH-2.0,HHERR1.9,CURDEV82.8,CURQ3,GYRTMPC-3.7,INVALID263}112231,191120,0.000000,0.350633,2.06575E-06,-0.764964,-7.76026E-07,-1.46505,1.39,29
  /// 4F6C3E3F6C4E4E3A4C3B3D3D3F393F3B40383E37401A7840285E40466D4B536C565D6B625C8403100100010010010090950A6E5E245109}>>>
  /// </summary>
  [Serializable()]
  public class NAVD_Command : GDT_Command, IDisposable
  {
    /// <summary>
    /// False unless set by the two-argument constructor. False sends OFF.
    /// </summary>
    private bool m_bDiagnostics;

    //Regex to parse NAVD Output
    static Regex NAVDReplyParser = new Regex(@"[<|{](?<Command>NAVD;)A(?<Address>\d*)(?<Diagnostics>ON|OFF)[>|}]",
        RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

    //Command Constructor
    public NAVD_Command(Transceiver_GDT GDTTransceiver)
        : base(GDTTransceiver)
    {

    }
    public NAVD_Command(Transceiver_GDT GDTTransceiver, bool bDiagnostics)
        : base(GDTTransceiver)
    {
      m_bDiagnostics = bDiagnostics;
    }

    #region IDisposable Members

    void IDisposable.Dispose()
    {
    }

    #endregion

    #region Overrides

    protected override void PublishCommandInformation()
    {
      if (m_bDiagnostics)
      {
        PublishCommandEvent(DeviceEvents.DIAGNOSTICS_ON, "");
      }
      else
      {
        PublishCommandEvent(DeviceEvents.DIAGNOSTICS_OFF, "");
      }
    }

    protected override string CreateCommand()
    {
      string sCommand = string.Empty;
      Transceiver_GDT gdtTransceiver = GetTransceiver();

      if (gdtTransceiver != null)
      {
        string sNavDiagnostics = "OFF";
        if (m_bDiagnostics)
        {
          sNavDiagnostics = "ON";
        }

        // For example, address 0 with diagnostics on gives '<NAVD;A0ON>' before byte stuffing.
        sCommand = string.Format(m_DataFormatter.ByteStuff(string.Format("<NAVD;A{0}{1}>", gdtTransceiver.GetCurrentSettings().Address, sNavDiagnostics), true));
      }

      return sCommand;
    }

    protected override bool DecodeReply(string sReply)
    {
      bool bReplyDecoded = false;

      //19<{NAVD;A00OFF 16BBCE58BEB81D3BB6EE1F3AB43A06395652526537E945684529BDA9
      //07760998FA499AE93201F77D067BB5F850411E7002C1B2EF5C4ABE1A8030F6D3EC1F0200}><<<NAVO;A0ON
      //27<{NAVO;A00ON 27400D500D1A0D01BDF56136B1BE2215ED0319120624Z1292308976807.24-00488.71-
      //966.29AF2217C4...200}><<<NAVO;A0OFF

      if (NAVDReplyParser.IsMatch(sReply))
      {
        // The pattern needs ON or OFF directly followed by '>' or '}' and ignores case. It does
        // not compare the ON or OFF it finds with m_bDiagnostics. '<NAVD;A0ON>' gives address '0'.
        Match NAVDReplyMatch = NAVDReplyParser.Match(sReply);
        if (NAVDReplyMatch != null)
        {
          Transceiver_GDT gdtTransceiver = GetTransceiver();
          if (gdtTransceiver != null)
          {
            int nAddress = -1;
            // TryParse sets nAddress to 0 when it fails, so an empty address group is treated as
            // address 0 and the -1 start value is never kept. '00' also parses as 0.
            int.TryParse(NAVDReplyMatch.Groups["Address"].Value, out nAddress);

            if (gdtTransceiver.GetCurrentSettings().Address == nAddress)
            {
              bReplyDecoded = true;
            }
          }
        }
      }

      return bReplyDecoded;
    }
  }
  #endregion
}
