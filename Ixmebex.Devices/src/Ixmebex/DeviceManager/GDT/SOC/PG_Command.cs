/*
 * Sets the telemetry receive gain with a PG telegram whose argument is the gain converted to an
 * index by PowerAndGainLookupTable. Any reply is accepted. The raw gain value, not the index, is
 * then written to both the current and desired settings of the transceiver.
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
  /// Set the telemetry receive gain.
  /// </summary>
  [Serializable()]
  public class PG_Command : GDT_Command, System.IDisposable
  {
    int m_TelemetryGain;
    /// <summary>
    /// Constructor.
    /// </summary>
    public PG_Command(Transceiver_GDT GDTTransceiver, int TelemetryGain)
        : base(GDTTransceiver)
    {
      m_TelemetryGain = TelemetryGain;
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
    }

    protected override string CreateCommand()
    {
      Transceiver_GDT gdtTransceiver = GetTransceiver();

      string sPowerCommand = string.Format("PG{0}", PowerAndGainLookupTable.ConvertGDTGainToIndex(m_TelemetryGain));

      // Uses the transceiver's Address property, not the current-settings address that the LUD and
      // Manual commands read.
      return m_DataFormatter.ByteStuff(string.Format("<CC;A{0}{1}>", gdtTransceiver.Address, sPowerCommand), true);
    }

    protected override bool DecodeReply(string sReply)
    {
      // The reply text is never read. Reaching this method is enough to record the gain as
      // applied.
      bool replyDecoded = true;
      Transceiver_GDT gdtTransceiver = GetTransceiver();
      gdtTransceiver.GetCurrentSettings().TelemetryGain = m_TelemetryGain;
      gdtTransceiver.GetDesiredSettings().TelemetryGain = m_TelemetryGain;

      return replyDecoded;
    }

    #endregion

  }
}
