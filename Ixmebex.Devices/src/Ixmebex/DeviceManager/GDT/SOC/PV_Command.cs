/*
 * Requests the beacon PV report with '<PV;A{address}P2>', using the address from the current
 * settings, and publishes a GOT_PV event when it is sent. The reply is accepted without being
 * read.
 */
using System;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.UID;
namespace Ixmebex.DeviceManager.GDT.SOC
{
  ///\verbinclude GDT_Commands.dox
  /// <summary>
  /// Report the beacons PV voltage.
  /// </summary>
  [Serializable()]
  public class PV_Command : GDT_Command, IDisposable
  {
    public PV_Command(Transceiver_GDT GDTTransceiver)
      : base(GDTTransceiver)
    {
    }

    #region IDisposable Members

    void IDisposable.Dispose()
    {
    }

    #endregion

    #region Overrides

    protected override void PublishCommandInformation()
    {
      PublishCommandEvent(DeviceEvents.GOT_PV, "");
    }

    protected override string CreateCommand()
    {
      string sCommand = string.Empty;
      Transceiver_GDT gdtTransceiver = GetTransceiver();
      // Without a transceiver, the command text stays empty.
      if (gdtTransceiver != null)
      {
        //Minimum reply time is 6 seconds.
        sCommand = m_DataFormatter.ByteStuff(string.Format("<PV;A{0}P2>", gdtTransceiver.GetCurrentSettings().Address), true);
      }

      return sCommand;
    }

    protected override bool DecodeReply(string sReply)
    {
      // Always true. No voltage value is taken from the reply, so nothing is stored or published
      // from it.
      bool replyDecoded = true;
      
      //This may change to ATM2PAS<<<PC;A0PV{PC;A011.01P0011.29P_02926V12.242}@0z3AdqsUu>>>
      return replyDecoded;
    }

    #endregion

  }
}
