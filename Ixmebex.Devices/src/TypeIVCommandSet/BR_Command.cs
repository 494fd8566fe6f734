/*
 * Builds and sends the broadcast command that starts a numbered event and cycle on the
 * transceiver, and reads those two numbers back from the broadcaster's reply. The constructor
 * fixes the event and cycle IDs and stores the send time in common time. Execute converts that
 * time back to instrument time for the transceiver's current timestamp originator and sends the
 * text from CreateCommand once. CreateCommand rebuilds the text on every call, with an optional
 * schedule prefix and an optional sensor request. GenerateBroadcastInfoConfiguration parses the
 * same EVT/SQ pair out of a reply.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Ixmebex.UID;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Time;

namespace TypeIVCommandSet
{
  /// <summary>
  /// Sends a Type IV '<BR' command.
  ///
  /// ITransceiver interface to a Broadcaster.
  /// </summary>
  public class BR_Command : _TypeIV_Command
  {
    #region Members

    /// <summary>
    /// The constructor always overwrites both IDs; they are written into the command text as EVT
    /// and SQ.
    /// </summary>
    private readonly int m_nEventID = int.MinValue;
    private readonly int m_nCycleID = int.MinValue;
    /// <summary>
    /// When this is false and the transceiver is multi-dropped, Execute reports success without
    /// sending anything.
    /// </summary>
    private readonly bool m_bIsTransmitter;
    /// <summary>
    /// The time converter to convert between instrument time and absolute time.
    /// </summary>
    private ITimeConverter m_TimeConverter;


    /// <summary>
    /// Matches the EVT&lt;n&gt;,SQ&lt;n&gt; pair that CreateCommand writes; it is unanchored, so
    /// the pair is found anywhere in a longer reply.
    /// </summary>
    public static Regex BRIParser = new Regex(
        @"EVT(?<EventID>\d+),SQ(?<CycleID>\d+)",
        RegexOptions.Multiline
        | RegexOptions.CultureInvariant
        | RegexOptions.Compiled
        | RegexOptions.IgnorePatternWhitespace);

    /// <summary>
    /// If Time synchonisation is switched on plus the key within the ApplicationSetttings.ini
    /// is set to true and a JSM is selected as the transceiver or we are swapping transceiver
    /// type to JSM then we can use SCHED with the BR command
    /// </summary>
    private static readonly bool s__UseTimeSyncOnBR = Convert.ToBoolean(s__ApplicationSettings.GetSettingsData("DeviceManager", "UseTimeSyncOnBR", "false"));

    #endregion

    #region Construction Destruction

    /// <summary>
    /// Initialises a new instance of the <see cref="BR_Command"/> class.
    /// </summary>
    /// <param name="iTransceiver">The remote modem</param>
    /// <param name="nEventID">Event ID</param>
    /// <param name="nThreadID">Cycle ID</param>
    /// <param name="bIsTransmitter">Command is being sent from a transmitter true or false else.</param>
    /// <param name="TxTime">Transmit Time for command</param>
    /// <param name="itc">Reference to the time converter</param>
    public BR_Command(ITransceiver iTransceiver, int nEventID, int nThreadID, bool bIsTransmitter, PCInstrumentTime TxTime, ITimeConverter itc)
        : base(iTransceiver, null, true, CommandMode.Undefined, 0)
    {
      // The constructor's nThreadID argument becomes the cycle ID.
      m_nEventID = nEventID;
      m_nCycleID = nThreadID;
      // The time is stored in common time and converted back to instrument time only in Execute,
      // using the timestamp originator the transceiver reports at that moment.
      this.m_messageValidityTime = itc.ConvertToCommonTime(TxTime);
      m_bIsTransmitter = bIsTransmitter;
      this.ProtocolOption = TypeIVCommandSet.ProtocolOptions.Time;
      this.m_TimeConverter = itc;
    }

    /// <summary>
    /// Generate the Broadcast Init Info configuratio
    /// </summary>
    /// <param name="tcvrUID">Transceiver UID</param>
    /// <param name="sReply">Reply sent back from broadcaster at conclusion of successfully sent <BR event</param>
    public static BroadcastInitialiseInfo GenerateBroadcastInfoConfiguration(DeviceUID tcvrUID, string sReply)
    {
      // This stays null, and null is returned, unless the reply contains "BR:" and an EVT/SQ pair;
      // a null reply throws at Contains.
      BroadcastInitialiseInfo broadCastInitialiseInfo = null;
      if (sReply.Contains(@"BR:") && BR_Command.BRIParser.IsMatch(sReply))
      {
        Match matches = BR_Command.BRIParser.Match(sReply);
        if (matches != null)
        {
          // The groups hold only digits, but a run beyond the int range makes Convert.ToInt32
          // throw OverflowException. A reply containing "BR:" and "EVT12,SQ3" yields event 12 and
          // cycle 3.
          int nEventID = Convert.ToInt32(matches.Groups["EventID"].Value);
          int nCycleID = Convert.ToInt32(matches.Groups["CycleID"].Value);
          broadCastInitialiseInfo = new BroadcastInitialiseInfo(nEventID, nCycleID);
        }
      }
      return broadCastInitialiseInfo;
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Get the command mnemonic.
    /// </summary>
    protected override string GetCommandMnemonic()
    {
      return "<BR:";
    }

    /// <summary>
    /// Create the command ready to be transmitted by the transceiver.
    /// </summary>
    public override string CreateCommand()
    {
      // Always create the command from scratch as options may have changed.
      string sCommand = string.Empty;

      // Check whether we need to sync to instrument time as per JSM4.
      // if so send SCHED command with Time in instrument time as command
      // will only be executed at that specific time in Ticks (i.e. absolute
      // instrument time)
      if (BR_Command.s__UseTimeSyncOnBR && _TypeIV_Command.s__bUseTimeSync)
      {
        // The schedule text must come before the mnemonic, so it is written first and the mnemonic
        // is appended to it.
        sCommand = GetScheduledTimeString();
      }

      sCommand += GetCommandMnemonic();

      // The text is passed by reference so the shared base step can rewrite what has been built so
      // far, before the event fields are appended.
      FormatLocalAndCheckForWakeup(ref sCommand, false);

      // New option - request sensor data be sent.
      string sSensors = string.Empty;
      // This condition if added due to Issue No: EVO-3443, EVO-3703
      if(ValidOptionForProtocolVersion(Transceiver, ProtocolOptions.HPTInternalAttitudeCapability, true))
      {
        // The sensor request is added only when the transceiver's protocol version supports
        // internal attitude data.
        sSensors = ",SENS;INC";
      }

      // For event 12 and cycle 3 with sensors, this appends EVT12,SQ3,U0,SENS;INC and CR LF;
      // without sensors the text ends at U0.
      sCommand += string.Format("EVT{0},SQ{1},U0{2}\r\n", m_nEventID, m_nCycleID, sSensors);

      return sCommand;
    }

    /// <summary>
    /// Command specific execution.
    /// </summary>
    /// <returns>True if executed successfully else False</returns>
    public override bool Execute()
    {
      bool bOK = false;
      if (Transceiver != null)
      {
        // The try count goes up once per Execute; there is no retry loop here.
        Command.IncrementCommandTryCount();

        if (Transceiver != null)
        {
          // A receiver on a multi-dropped link returns true without sending, so the broadcast is
          // not repeated on failover.
          if ((m_bIsTransmitter == false) && (Transceiver.IsMultiDropped))
          {
            // Avoid multiple broadcasts on failover.
            bOK = true;
          }
          else
          {
            DataBuffer oBufferOnText = null;

            long unGetOriginatorUID = Transceiver.TimestampOriginatorUID;
            InstrumentTime instrumentTime = this.m_TimeConverter.ConvertToInstrumentTime(this.m_messageValidityTime, unGetOriginatorUID);

            // The command is sent once with a zero timeout. The reply buffer is discarded, so the
            // result is only TransmitReceive's success flag.
            bOK = Transceiver.TransmitReceive(CreateCommand(), 0, 0, out oBufferOnText, 0, false, instrumentTime, false);
          }
        }
      }
      return bOK;
    }

    /// <summary>
    /// To string Override
    /// </summary>
    public override string ToString()
    {
      return string.Format("Broadcast");
    }
    #endregion

  }
}
