/*
 * Sends the LW listen-wait telegram, whose argument is a wait in whole seconds worked out from the
 * transceiver's maximum range and average sound speed. The same figure is computed afresh from the
 * current settings both when the LISTEN_WAIT event is published and when the telegram is built.
 * Any reply containing 'LW' counts as decoded.
 */
using System;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.UID;
namespace Ixmebex.DeviceManager.GDT.SOC
{
  [Serializable()]
  public class LW_Command : GDT_Command, IDisposable
  {
    const int MAX_TAT_SECS = 1;

    public LW_Command(Transceiver_GDT GDTTransceiver)
      : base(GDTTransceiver)
    {
      m_bCheckAddress = false;
    }

    #region IDisposable Members

    void IDisposable.Dispose()
    {
    }

    #endregion

    #region Overrides

    protected override void PublishCommandInformation()
    {
      PublishCommandEvent(DeviceEvents.LISTEN_WAIT, CalculateLBLWait().ToString());
    }

    protected override string CreateCommand()
    {
      string sCommand = string.Empty;
      Transceiver_GDT gdtTransceiver = GetTransceiver();
      if (gdtTransceiver != null)
      {
        sCommand = m_DataFormatter.ByteStuff(string.Format("<CC;A{0}LW{1}>", gdtTransceiver.Address, CalculateLBLWait()), true);
      }

      return sCommand;
    }

    private uint CalculateLBLWait()
    {
      //+1 to simulate turn around time.
      Transceiver_GDT gdtTransceiver = GetTransceiver();
      uint nWait = 0;

      if (gdtTransceiver != null)
      {
        double nRange = gdtTransceiver.GetCurrentSettings().MaximumRange;                //metres
        double nSoundSpeed = (uint)gdtTransceiver.GetCurrentSettings().AverageSoundSpeed; //ms^-1
        // This is the two-way travel time rounded up, plus one. A range of 1000 m and a speed of
        // 1500 m/s give ceil(1.33) + 1 = 3. The speed is truncated to a whole number first, so
        // 1500.9 is used as 1500.
        nWait = (uint)Math.Ceiling((nRange * 2) / nSoundSpeed) + 1;
      }

      return nWait;
    }

    protected override bool DecodeReply(string sReply)
    {
      bool bReplyDecodedCorrectly = false;

      if (sReply.Contains("LW"))
      {
        bReplyDecodedCorrectly = true;
      }

      return bReplyDecodedCorrectly;
    }

    #endregion
  }
}
