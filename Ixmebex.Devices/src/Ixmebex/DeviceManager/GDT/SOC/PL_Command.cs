/*
 * Sets the transmit power level with a PL telegram that carries the power setting as its integer
 * value. Values above TX_POWER_MAX are lowered to it inside CreateCommand. Any reply then writes
 * the stored level into both the current and desired settings.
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
  /// Set the transmit power level.
  /// </summary>
  [Serializable()]
  public class PL_Command : GDT_Command, System.IDisposable
  {
    private Telemetry_Power m_TelemetryPower;
    /// <summary>
    /// Constructor.
    /// </summary>
    public PL_Command(Transceiver_GDT GDTTransceiver, Telemetry_Power transmitPower)
      : base(GDTTransceiver)
    {
      m_TelemetryPower = transmitPower;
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

      // Only the upper bound is enforced. The clamp overwrites the field, so DecodeReply stores
      // the clamped level only when CreateCommand ran first.
      if (m_TelemetryPower > Telemetry_Power.Max)
      {
        m_TelemetryPower = Telemetry_Power.Max;
      }

      string sPowerCommand = string.Format("PL{0}", (int)m_TelemetryPower);

      return m_DataFormatter.ByteStuff(string.Format("<CC;A{0}{1}>", gdtTransceiver.Address, sPowerCommand), true);
    }

    protected override bool DecodeReply(string sReply)
    {
      // The reply text is not examined, and every call reports success.
      bool replyDecoded = true;
      Transceiver_GDT gdtTransceiver = GetTransceiver();
      gdtTransceiver.GetCurrentSettings().TelemetryPower = m_TelemetryPower;
      gdtTransceiver.GetDesiredSettings().TelemetryPower = m_TelemetryPower;

      return replyDecoded;
    }

    #endregion

  }
}
