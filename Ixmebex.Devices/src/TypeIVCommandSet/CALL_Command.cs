/*
 * Asks a receive array for its per-element phase calibration values and stores them on the
 * transceiver, one set per frequency. Execute sends the text from CreateCommand and hands each
 * reply to DecodeReply. It retries until a reply decodes, the attempts run out or the command is
 * cancelled. DecodeReply splits the reply on commas and matches each piece against patterns for 4,
 * 5, 7, 10 or 13 elements, keeping the one that agrees with the transceiver's configured element
 * count. Each decoded frequency and its value array go to AddPhaseCalibrationData, and a reply
 * that stores nothing publishes a no-response event.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Threading;
using Ixmebex.UID;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Time;

namespace TypeIVCommandSet
{
  /// <summary>
  /// Sends a Type IV '<CALL' command.
  ///
  /// ITransceiver interface to a Receive Array.
  /// </summary>
  public class CALL_Command : _TypeIV_Command
  {
    #region Members

    /// <summary>
    /// Each pattern lists frequency, time offset, correlation, SNR and level, then one signed value
    /// per element, matched case-insensitively. The patterns are unanchored, so a piece with more
    /// elements also matches every shorter pattern; this is why DecodeReply also checks the
    /// configured element count. A value without a decimal point does not match.
    /// </summary>
    private static Regex CALL4ReplyParser = new Regex(@"F(?<Frequency>\d+);T(?<TimeOffset>\d+);XC(?<CorrelationScore>\d+\.\d+);SNR(?<SignalToNoise>\d+\.\d+);DBV(?<SignalLevel>[-+]?\d+\.\d+);A(?<RcvrA>[-+]?\d+\.\d+);B(?<RcvrB>[-+]?\d+\.\d+);C(?<RcvrC>[-+]?\d+\.\d+);D(?<RcvrD>[-+]?\d+\.\d+)",
        RegexOptions.Multiline
        | RegexOptions.CultureInvariant
        | RegexOptions.Compiled
        | RegexOptions.IgnorePatternWhitespace
        | RegexOptions.IgnoreCase);
    private static Regex CALL5ReplyParser = new Regex(@"F(?<Frequency>\d+);T(?<TimeOffset>\d+);XC(?<CorrelationScore>\d+\.\d+);SNR(?<SignalToNoise>\d+\.\d+);DBV(?<SignalLevel>[-+]?\d+\.\d+);A(?<RcvrA>[-+]?\d+\.\d+);B(?<RcvrB>[-+]?\d+\.\d+);C(?<RcvrC>[-+]?\d+\.\d+);D(?<RcvrD>[-+]?\d+\.\d+);E(?<RcvrE>[-+]?\d+\.\d+)",
        RegexOptions.Multiline
        | RegexOptions.CultureInvariant
        | RegexOptions.Compiled
        | RegexOptions.IgnorePatternWhitespace
        | RegexOptions.IgnoreCase);
    private static Regex CALL7ReplyParser = new Regex(@"F(?<Frequency>\d+);T(?<TimeOffset>\d+);XC(?<CorrelationScore>\d+\.\d+);SNR(?<SignalToNoise>\d+\.\d+);DBV(?<SignalLevel>[-+]?\d+\.\d+);A(?<RcvrA>[-+]?\d+\.\d+);B(?<RcvrB>[-+]?\d+\.\d+);C(?<RcvrC>[-+]?\d+\.\d+);D(?<RcvrD>[-+]?\d+\.\d+);E(?<RcvrE>[-+]?\d+\.\d+);F(?<RcvrF>[-+]?\d+\.\d+);G(?<RcvrG>[-+]?\d+\.\d+)",
        RegexOptions.Multiline
        | RegexOptions.CultureInvariant
        | RegexOptions.Compiled
        | RegexOptions.IgnorePatternWhitespace
        | RegexOptions.IgnoreCase);
    private static Regex CALL10ReplyParser = new Regex(@"F(?<Frequency>\d+);T(?<TimeOffset>\d+);XC(?<CorrelationScore>\d+\.\d+);SNR(?<SignalToNoise>\d+\.\d+);DBV(?<SignalLevel>[-+]?\d+\.\d+);A(?<RcvrA>[-+]?\d+\.\d+);B(?<RcvrB>[-+]?\d+\.\d+);C(?<RcvrC>[-+]?\d+\.\d+);D(?<RcvrD>[-+]?\d+\.\d+);E(?<RcvrE>[-+]?\d+\.\d+);F(?<RcvrF>[-+]?\d+\.\d+);G(?<RcvrG>[-+]?\d+\.\d+);H(?<RcvrH>[-+]?\d+\.\d+);I(?<RcvrI>[-+]?\d+\.\d+);J(?<RcvrJ>[-+]?\d+\.\d+)",
        RegexOptions.Multiline
        | RegexOptions.CultureInvariant
        | RegexOptions.Compiled
        | RegexOptions.IgnorePatternWhitespace
        | RegexOptions.IgnoreCase);
    private static Regex CALL13ReplyParser = new Regex(@"F(?<Frequency>\d+);T(?<TimeOffset>\d+);XC(?<CorrelationScore>\d+\.\d+);SNR(?<SignalToNoise>\d+\.\d+);DBV(?<SignalLevel>[-+]?\d+\.\d+);A(?<RcvrA>[-+]?\d+\.\d+);B(?<RcvrB>[-+]?\d+\.\d+);C(?<RcvrC>[-+]?\d+\.\d+);D(?<RcvrD>[-+]?\d+\.\d+);E(?<RcvrE>[-+]?\d+\.\d+);F(?<RcvrF>[-+]?\d+\.\d+);G(?<RcvrG>[-+]?\d+\.\d+);H(?<RcvrH>[-+]?\d+\.\d+);I(?<RcvrI>[-+]?\d+\.\d+);J(?<RcvrJ>[-+]?\d+\.\d+);K(?<RcvrK>[-+]?\d+\.\d+);L(?<RcvrL>[-+]?\d+\.\d+);M(?<RcvrM>[-+]?\d+\.\d+)",
        RegexOptions.Multiline
        | RegexOptions.CultureInvariant
        | RegexOptions.Compiled
        | RegexOptions.IgnorePatternWhitespace
        | RegexOptions.IgnoreCase);

    /// <summary>
    /// The time converter to perform time coversion.
    /// </summary>
    private ITimeConverter m_TimeConverter;

    /// <summary>
    /// States whether or not we wish to update the receiver etc.
    /// </summary>
    private bool m_bUpdateTransceiver;

    #endregion

    #region Construction Destruction

    /// <summary>
    /// Initialises a new instance of the <see cref="CALL_Command"/> class.
    /// </summary>
    /// <param name="iTransceiver">The remote modem</param>
    /// <param name="bUpdateTransceiver">True to update receiver</param>
    /// <param name="oTXTime">Time the message should be sent at.</param>
    /// <param name="itc">Reference to the time converter</param>
    public CALL_Command(ITransceiver iTransceiver, bool bUpdateTransceiver, PCInstrumentTime oTXTime, ITimeConverter itc)
        : base(iTransceiver, null, true, CommandMode.Undefined, 0)
    {
      // The send time is kept in common time and converted to instrument time again on every
      // attempt in Execute.
      this.m_TimeConverter = itc;
      this.m_messageValidityTime = itc.ConvertToCommonTime(oTXTime);

      // Set whether if we wish to use the transceiver settings in this command.
      m_bUpdateTransceiver = bUpdateTransceiver;
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Get the command mnemonic.
    /// </summary>
    protected override string GetCommandMnemonic()
    {
      // The shared formatting step is applied here to the mnemonic itself; Execute adds the line
      // terminator later.
      string sCommand = string.Format("<CALL:A1");
      FormatLocalAndCheckForWakeup(ref sCommand, false);
      return sCommand;
    }

    /// <summary>
    /// Create the command ready to be transmitted by the transceiver.
    /// </summary>
    public override string CreateCommand()
    {
      // Returns the formatted mnemonic unchanged, without CR LF.
      return string.Format("{0}", GetCommandMnemonic());
    }

    /// <summary>
    /// Command specific execution.
    /// </summary>
    /// <returns>True if executed successfully else False</returns>
    public override bool Execute()
    {
      // Counts the attempts made. The post-increment test allows exactly m_nRetries attempts; when
      // m_nRetries is zero none are made and Execute returns false.
      int nRetriesLeft = 0;
      bool bOK = false;

      if (Transceiver != null)
      {
        DataBuffer oBuffer = null;
        Command.IncrementCommandTryCount();

        // Base timeout in milliseconds for local commands; the send below triples it, giving 30000
        // ms.
        int nDefaultTimeout = 10000; //10secs(?!)
        if (!IsLocalCommand)
        {
          // Remote commands use the beacon's telemetry wait multiplied by 1000. For example, a
          // wait of 5 gives 5000, and the send then uses 15000.
          nDefaultTimeout = (int)Beacon.TelemetryWait * 1000;
        }

        // The loop stops as soon as a reply decodes, the attempts run out, or the command is
        // cancelled between attempts.
        while (!bOK && (nRetriesLeft++ < m_nRetries) && !m_bCancelled)
        {
          // The text is rebuilt and terminated with CR LF on every attempt.
          string sCommand = CreateCommand();
          sCommand += "\r\n";

          if (!IsLocalCommand)
          {
            // Remote sends pause 150 ms beforehand, local ones 50 ms.
            Thread.Sleep(150);
          }
          else
          {
            Thread.Sleep(50);
          }

          long unGetOriginatorUID = Transceiver.TimestampOriginatorUID;
          // Recomputed on every attempt from the stored common time and the transceiver's current
          // timestamp originator.
          InstrumentTime instrumentTime = this.m_TimeConverter.ConvertToInstrumentTime(this.m_messageValidityTime, unGetOriginatorUID);

          // Note that for local commands, the timeout needs to be set to take into account
          // sending to both the Receive Array and another receiver/concentrator.
          // 
          // Current receiver/concentrator does not respond to "<CALL:A1\r\n"
          if (Transceiver.TransmitReceive(sCommand, nDefaultTimeout * 3, 0, out oBuffer, 0, true, instrumentTime, false))
          {
            // A send that fails or returns no buffer leaves bOK false and moves on to the next
            // attempt without publishing any event.
            if (oBuffer != null)
            {
              // The bytes are decoded with the system default code page. Every failed decode
              // publishes a no-response event from DecodeReply, so several attempts can publish
              // several events.
              bOK = DecodeReply(Encoding.Default.GetString(oBuffer.GetDataAsArray()), oBuffer.GetTimeStamp());
            }
          }
        }
      }
      return bOK;
    }

    /// <summary>
    /// Decde reply from ReceiveArray after response to call me!.
    /// </summary>
    /// <returns>True if decoded successfully else False</returns>
    public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
    {
      // This becomes true once at least one piece of the reply is stored, or at once when the
      // command was built to update the transceiver.
      bool bOK = false;

      // oReceiver refers to the same transceiver. Each branch checks it for null before storing,
      // but the element-count tests read Transceiver directly.
      ITransceiver oReceiver = Transceiver;

      // xcorr reply samples.
      // F25000;T0;XC0.008;SNR1.284;DBV-106.032;A-107.144;B-108.862;C-109.851;D-110.086
      string[] sings = System.Text.RegularExpressions.Regex.Split(sReply, ",");
      // In update mode the reply is not parsed at all and nothing is added to the calibration
      // data.
      if (m_bUpdateTransceiver)
      {
        bOK = true;
      }
      else
      {
        // Each comma-separated piece is one frequency's result, like the sample above, and is
        // handled on its own; one stored piece is enough for success.
        foreach (string sing in sings)
        {
          //
          // 5 Element replies
          //
          if (CALL5ReplyParser.IsMatch(sing))
          {
            // The five-value pattern is tried first and serves arrays configured with 4 or 5
            // elements; for any other count the piece falls through to the chain below.
            if ((Transceiver.GetCurrentSettings().NumberofElements == 5) ||
              (Transceiver.GetCurrentSettings().NumberofElements == 4))
            {
              Match matches = CALL5ReplyParser.Match(sing);
              if ((matches != null) && (oReceiver != null))
              {
                double dFrequency = 0.0;
                // Values are stored in letter order A to E, one per element.
                double[] phaseCal = new double[5];

                // Invariant culture keeps '.' as the decimal point whatever the machine's locale.
                dFrequency = Double.Parse(matches.Groups["Frequency"].Value, System.Globalization.CultureInfo.InvariantCulture);
                phaseCal[0] = Double.Parse(matches.Groups["RcvrA"].Value, System.Globalization.CultureInfo.InvariantCulture);
                phaseCal[1] = Double.Parse(matches.Groups["RcvrB"].Value, System.Globalization.CultureInfo.InvariantCulture);
                phaseCal[2] = Double.Parse(matches.Groups["RcvrC"].Value, System.Globalization.CultureInfo.InvariantCulture);
                phaseCal[3] = Double.Parse(matches.Groups["RcvrD"].Value, System.Globalization.CultureInfo.InvariantCulture);
                phaseCal[4] = Double.Parse(matches.Groups["RcvrE"].Value, System.Globalization.CultureInfo.InvariantCulture);

                // A rejected set leaves bOK unchanged. Either way, the continue statements skip
                // the remaining patterns for this piece.
                if (!oReceiver.AddPhaseCalibrationData(dFrequency, phaseCal))
                {
                  continue;
                }

                bOK = true;
              }
              continue;
            }
          }

          //
          // 7 Element replies
          //
          if (CALL7ReplyParser.IsMatch(sing) && (Transceiver.GetCurrentSettings().NumberofElements == 7))
          {
            Match matches = CALL7ReplyParser.Match(sing);
            if ((matches != null) && (oReceiver != null))
            {
              double dFrequency = 0.0;
              // Seven values, A to G, in element order.
              double[] phaseCal = new double[7];

              dFrequency = Double.Parse(matches.Groups["Frequency"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[0] = Double.Parse(matches.Groups["RcvrA"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[1] = Double.Parse(matches.Groups["RcvrB"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[2] = Double.Parse(matches.Groups["RcvrC"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[3] = Double.Parse(matches.Groups["RcvrD"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[4] = Double.Parse(matches.Groups["RcvrE"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[5] = Double.Parse(matches.Groups["RcvrF"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[6] = Double.Parse(matches.Groups["RcvrG"].Value, System.Globalization.CultureInfo.InvariantCulture);

              if (oReceiver.AddPhaseCalibrationData(dFrequency, phaseCal))
              {
                bOK = true;
              }
            }
          }
          //
          // 10 Element replies
          //
          else if (CALL10ReplyParser.IsMatch(sing) && (Transceiver.GetCurrentSettings().NumberofElements == 10))
          {
            Match matches = CALL10ReplyParser.Match(sing);
            if ((matches != null) && (oReceiver != null))
            {
              double dFrequency = 0.0;
              double[] phaseCal = new double[10];

              // The frequency group holds digits only; for example, F25000 gives 25000.0.
              dFrequency = Double.Parse(matches.Groups["Frequency"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[0] = Double.Parse(matches.Groups["RcvrA"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[1] = Double.Parse(matches.Groups["RcvrB"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[2] = Double.Parse(matches.Groups["RcvrC"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[3] = Double.Parse(matches.Groups["RcvrD"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[4] = Double.Parse(matches.Groups["RcvrE"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[5] = Double.Parse(matches.Groups["RcvrF"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[6] = Double.Parse(matches.Groups["RcvrG"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[7] = Double.Parse(matches.Groups["RcvrH"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[8] = Double.Parse(matches.Groups["RcvrI"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[9] = Double.Parse(matches.Groups["RcvrJ"].Value, System.Globalization.CultureInfo.InvariantCulture);

              if (oReceiver.AddPhaseCalibrationData(dFrequency, phaseCal))
              {
                bOK = true;
              }
            }
          }
          //
          // 13 Element replies
          //
          else if (CALL13ReplyParser.IsMatch(sing) && (Transceiver.GetCurrentSettings().NumberofElements == 13))
          {
            // Worked case: a 13-value piece with the array set to 13 matches the five-value
            // pattern but fails its count test. It then matches the 7 and 10 patterns but fails
            // their counts too, and is parsed only here.
            Match matches = CALL13ReplyParser.Match(sing);
            if ((matches != null) && (oReceiver != null))
            {
              double dFrequency = 0.0;
              // Sized from the configured element count, which the condition above has fixed at
              // 13.
              double[] phaseCal = new double[Transceiver.GetCurrentSettings().NumberofElements];

              dFrequency = Double.Parse(matches.Groups["Frequency"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[0] = Double.Parse(matches.Groups["RcvrA"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[1] = Double.Parse(matches.Groups["RcvrB"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[2] = Double.Parse(matches.Groups["RcvrC"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[3] = Double.Parse(matches.Groups["RcvrD"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[4] = Double.Parse(matches.Groups["RcvrE"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[5] = Double.Parse(matches.Groups["RcvrF"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[6] = Double.Parse(matches.Groups["RcvrG"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[7] = Double.Parse(matches.Groups["RcvrH"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[8] = Double.Parse(matches.Groups["RcvrI"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[9] = Double.Parse(matches.Groups["RcvrJ"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[10] = Double.Parse(matches.Groups["RcvrK"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[11] = Double.Parse(matches.Groups["RcvrL"].Value, System.Globalization.CultureInfo.InvariantCulture);
              phaseCal[12] = Double.Parse(matches.Groups["RcvrM"].Value, System.Globalization.CultureInfo.InvariantCulture);

              if (oReceiver.AddPhaseCalibrationData(dFrequency, phaseCal))
              {
                bOK = true;
              }
            }
          }
          //
          // 4 Element replies
          //
          else if (CALL4ReplyParser.IsMatch(sing))
          {
            // For a 4- or 5-element array this branch is reached only when the five-value pattern
            // did not match, so it handles pieces with just four values, A to D.
            if ((Transceiver.GetCurrentSettings().NumberofElements == 5) ||
              (Transceiver.GetCurrentSettings().NumberofElements == 4))
            {
              Match matches = CALL4ReplyParser.Match(sing);
              if ((matches != null) && (oReceiver != null))
              {
                double dFrequency = 0.0;
                double[] phaseCal = new double[4];

                dFrequency = Double.Parse(matches.Groups["Frequency"].Value, System.Globalization.CultureInfo.InvariantCulture);
                phaseCal[0] = Double.Parse(matches.Groups["RcvrA"].Value, System.Globalization.CultureInfo.InvariantCulture);
                phaseCal[1] = Double.Parse(matches.Groups["RcvrB"].Value, System.Globalization.CultureInfo.InvariantCulture);
                phaseCal[2] = Double.Parse(matches.Groups["RcvrC"].Value, System.Globalization.CultureInfo.InvariantCulture);
                phaseCal[3] = Double.Parse(matches.Groups["RcvrD"].Value, System.Globalization.CultureInfo.InvariantCulture);

                if (oReceiver.AddPhaseCalibrationData(dFrequency, phaseCal))
                {
                  bOK = true;
                }
              }
            }
          }
        }
      }
      // A reply in which no piece was stored publishes a no-response event; update mode never
      // reaches this.
      if (!bOK)
      {
        PublishCommandEvent(DeviceEvents.ModemNoResponse, "");
      }

      return bOK;
    }

    protected override void PublishCommandInformation()
    {
      // Publishes the phase-calibrated event with an empty message.
      PublishCommandEvent(DeviceEvents.PhaseCalibrated, "");
    }

    /// <summary>
    /// To string override
    /// </summary>
    public override string ToString()
    {
      return string.Format("Phase Cal");
    }
    #endregion

  }
}
