/*
 * Sends a free-form command text, wrapped as '<CC;A{address}{text}>', at a requested transmit time
 * and reports the reply through the transceiver's manual command delegate. Execute replaces the
 * base send path. It converts the PC transmit time to instrument time, calls TransmitReceive once
 * with the stored timeout, and pulls out the text between the outer brackets with a static regex.
 * It then fires the delegate with that reply, with an 'Invalid Reply Received' message, or with
 * 'No reply received.'. GetReply then returns the last reply extracted.
 */
using System;
using System.Text.RegularExpressions;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;
namespace Ixmebex.DeviceManager.GDT.SOC
{
  /// <summary>
  /// The ManualCommand class issues a transmit a command and wait for a response.
  /// </summary>
  [Serializable()]
  public class Manual_Command : GDT_Command
  {
    private ITimeProvider m_TimeProvider;
    private string m_sManualCommand;
    private string m_sReply;

    private PCInstrumentTime m_TXTime = PCInstrumentTime.MinValue;

    //WORKAROUND due to the GCA not always sending commands on time.
    const int MINIMUM_TIME_OUT_MANUAL_COMMAND = 30000;
    /// <summary>
    /// The constructor always replaces this default with its nTimeOut argument.
    /// </summary>
    int m_nTimeOut = MINIMUM_TIME_OUT_MANUAL_COMMAND;

    public Manual_Command(Transceiver_GDT GDTTransceiver, string sCommand, PCInstrumentTime TXTime, int nTimeOut, ITimeProvider itp)
      : base(GDTTransceiver)
    {
      m_sManualCommand = sCommand;
      m_TXTime = TXTime;
      m_nTimeOut = nTimeOut;
      m_TimeProvider = itp;
    }

    public ITimeProvider TimeProvider { get { return m_TimeProvider; } }

    public override bool Execute()
    {
      bool bCommandSucessful = false;
      Transceiver_GDT gdtTransceiver = GetTransceiver();
      if (gdtTransceiver != null)
      {
        DataBuffer answerBuffer = null;

        long nTimestampOriginatorUID = Transceiver.TimestampOriginatorUID;
        // The transmit time is expressed against the transceiver's timestamp originator, which
        // needs the time provider passed to the constructor.
        InstrumentTime TransmitTime = TimeProvider.ConvertToInstrumentTime(m_TXTime, nTimestampOriginatorUID);

        if (gdtTransceiver.TransmitReceive(CreateCommand(), m_nTimeOut, 2, out answerBuffer, 0, false, TransmitTime, false))
        {
          if (answerBuffer != null)
          {
            // Success only means that some reply arrived. A reply that fails the regex, or that
            // throws while being decoded, still returns true after the delegate fires or the error
            // is logged.
            bCommandSucessful = true;
            try
            {
              if (regex.IsMatch(System.Text.Encoding.Default.GetString(answerBuffer.GetDataAsArray())))
              {
                Match match = regex.Match(System.Text.Encoding.Default.GetString(answerBuffer.GetDataAsArray()));
                m_sReply = match.Groups["Reply"].Value;
                gdtTransceiver.m_ManualCommandDelegate.Fire(this, new ManualCommand.ManualCommandReplyEventArgs(m_sReply, PCInstrumentTime.Now, true));
              }
              else
              {
                gdtTransceiver.m_ManualCommandDelegate.Fire(this, new ManualCommand.ManualCommandReplyEventArgs(string.Format("Invalid Reply Received - {0}", System.Text.Encoding.Default.GetString(answerBuffer.GetDataAsArray())), PCInstrumentTime.Now, true));
              }
            }
            catch (Exception e)
            {
              WindowsEvent.Log(e.ToString());
            }

          }
        }
        else
        {
          gdtTransceiver.m_ManualCommandDelegate.Fire(this, new ManualCommand.ManualCommandReplyEventArgs(string.Format("No reply received."), PCInstrumentTime.Now, true));
        }
      }

      return bCommandSucessful;
    }

    #region Overrides

    protected override string CreateCommand()
    {
      string sCommand = string.Empty;
      Transceiver_GDT gdtTransceiver = GetTransceiver();
      if (gdtTransceiver != null)
      {
        sCommand = string.Format("<CC;A{0}{1}>", gdtTransceiver.GetCurrentSettings().Address, m_sManualCommand);
        sCommand = m_DataFormatter.ByteStuff(sCommand, true);
      }

      return sCommand;
    }

    public string GetReply()
    {
      // Null until Execute has decoded a reply that matched the regex.
      return m_sReply;
    }

    #endregion

    #region Members

    /// <summary>
    /// '[{|&lt;]' accepts '{', '|' or '&lt;'. The greedy Singleline Reply group runs up to the last
    /// closing character that is directly followed by CR LF. For example, '{CC;A0OK}' followed by
    /// CR LF gives 'CC;A0OK'.
    /// </summary>
    private static Regex regex = new Regex(@"[{|<](?<Reply>.*)[}|>]\r\n", RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
    #endregion
  }
}
