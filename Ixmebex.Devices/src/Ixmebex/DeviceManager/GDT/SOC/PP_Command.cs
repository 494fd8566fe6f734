/*
 * Sends the PP telegram '<CC;A{address}PP>' to the transceiver's Address and treats any reply as
 * success.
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
  ///\verbinclude GDT_Commands.dox
  /// <summary>
  /// Gets the delay time setting and orientation (depth, pitch and roll) from the instrument. 
  /// </summary>
  [Serializable()]
  public class PP_Command : GDT_Command, IDisposable
  {
    //Get Command Constructor
    public PP_Command(Transceiver_GDT GDTTransceiver)
        : base(GDTTransceiver)
    {
      // Cleared here as in the LUD, LW, PG and PL commands.
      m_bCheckAddress = false;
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
    }

    //Create the command
    protected override string CreateCommand()
    {
      Transceiver_GDT gdtTransceiver = GetTransceiver();

      // The telegram has no arguments: address 2 gives '<CC;A2PP>' before byte stuffing.
      return m_DataFormatter.ByteStuff(string.Format("<CC;A{0}PP>", gdtTransceiver.Address), true);
    }

    //Decode the reply
    protected override bool DecodeReply(string sReply)
    {
      // The reply is not parsed and no settings are updated, so every call returns true whatever
      // the reply contains.
      bool replyDecoded = true;

      Transceiver_GDT gdtTransceiver = GetTransceiver();

      return replyDecoded;
    }

    #endregion

  }
}
