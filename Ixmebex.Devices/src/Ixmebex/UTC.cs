/*
 * Reads time-of-day input from two serial ports and uses it to steer the shared time provider.
 * Decoded sentences on the primary port are parsed by the ZDA, UTC and third-format parsers in
 * that order. Trigger pulses arrive through the same DecodeReceiveStream entry point. Pulse timing
 * and sentence timing are paired through the shared fields m_dtLastPulse, m_dtLatestTime and
 * m_latestTimeDifference. These give the sentence-to-arrival offset that drives the sync-offset
 * alarm and the events sent to subscribers. A 3 s timer separately keeps the provider's
 * UTC-synchronised flag in step with whether data is arriving.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TODInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Time;
using System.Diagnostics;
using System.Timers;
using System.Security.Cryptography;

namespace Ixmebex
{
  /// <summary>
  /// Summary description for UTC.
  /// </summary>
  /// 
  [Serializable]
  public class UTC : Device_Communicable, ITOD
  {
    #region Private Variables

    /// <summary>
    /// Month abbreviations in calendar order; ParseUTC turns a match into a month number as index +
    /// 1. IndexOf is an exact, case-sensitive comparison, so only these spellings are accepted.
    /// </summary>
    private static readonly List<string> s_monthsList = new List<String>() { "JAN", "FEB", "MAR", "APR", "MAY", "JUN", "JLY", "AUG", "SEP", "OCT", "NOV", "DEC" };
    /// <summary>
    /// The unescaped dots match any single character, so the date separators need not be dots. The
    /// FixType and Satellites groups are matched but never read by ParseTrimble.
    /// </summary>
    private static readonly Regex s_trimbleParser = new System.Text.RegularExpressions.Regex(@"UTC\s(?<Year>\d*).(?<Month>\d*).(?<Day>\d*)\s(?<Hour>\d*):(?<Minute>\d*):(?<Second>\d*)\s(?<FixType>\d{1})(?<Satellites>\d{1,2})",
                                                                                      System.Text.RegularExpressions.RegexOptions.CultureInvariant |
                                                                                      System.Text.RegularExpressions.RegexOptions.Compiled |
                                                                                      System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                                                                                      System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace |
                                                                                      System.Text.RegularExpressions.RegexOptions.Multiline |
                                                                                      System.Text.RegularExpressions.RegexOptions.None); // UTC datestamp e.g.'UTC 2022.07.09 09:48:34 30' Garmin/GPS-18LVC 3DFix
    
    /// <summary>
    /// The debug fields below are written while sentences are decoded and only read by the logging
    /// in DecodeReceiveStream's catch block.
    /// </summary>
    private int m_nDebugTimeIndex = 0;
    private int m_nDebugSizeOfCollection = 0;
    private InstrumentTime m_debugInstrumentTime = InstrumentTime.MinValue;
    private string m_sDebugUtcTimeString = string.Empty;
    /// <summary>
    /// Set per pulse: true when the pulse's common-time millisecond is within 5 ms of a whole
    /// second.
    /// </summary>
    private bool m_lastPpsAligned = false;

    /// <summary>
    /// PC clock time at which the last pulse was handled; used to judge whether that pulse is
    /// recent enough (under 5 s) to trust for syncing.
    /// </summary>
    private PCInstrumentTime m_lastPps = PCInstrumentTime.MinValue;

    /// <summary>
    /// UTC time parsed from the most recent sentence; DateTime.MinValue means none is pending, and
    /// UpdateTimeSource resets it after use.
    /// </summary>
    private DateTime m_dtLatestTime = DateTime.MinValue;
    /// <summary>
    /// Last time a sentence matched the bad-offset condition; the alarm may clear only 2 s after
    /// this.
    /// </summary>
    private PCInstrumentTime m_syncAlarmRaisedTime = PCInstrumentTime.MinValue;
    private bool m_syncAlarmRaised = false;
    /// <summary>
    /// Sentence arrival time minus the time it carries; TimeSpan.MinValue marks that no trusted
    /// difference exists.
    /// </summary>
    private TimeSpan m_latestTimeDifference = TimeSpan.MinValue;
    private InstrumentTime m_dtLastPulse = InstrumentTime.MinValue;
    private InstrumentTime m_dtLastTimeString = InstrumentTime.MinValue;
    private TriggerDetection m_triggerDetection = TriggerDetection.Positive;
    /// <summary>
    /// Fired once for every trigger pulse decoded.
    /// </summary>
    public readonly SuperDelegate m_triggerInDelegate = new SuperDelegate("m_TriggerInDelegate");
    /// <summary>
    /// Fired with the latest sentence time, its difference and the current sync flag, from both the
    /// pulse and the sentence paths.
    /// </summary>
    public readonly SuperDelegate m_timeStringDelegate = new SuperDelegate("m_TimeStringDelegate");
    private bool m_ppsModeEnabled = true;    
    /// <summary>
    /// Interval is in milliseconds, so UpdateUtcSyncFlag runs every 3 s on a timer thread once
    /// started.
    /// </summary>
    private System.Timers.Timer m_UpdateUTCSyncFlagTimer = new Timer(3000);
    #endregion

    public UTC(Device device, DeviceUID deviceUID, ICommunicationDevice iCommsDevice, SuperDelegate propertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, Ixmebex.Time.ITimeProvider itp)
      : base(device, deviceUID, iCommsDevice, propertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
    {     
      MaxNumberOfTelegramsInAveragingWindow = 3;
      SetRequiredUpdateRateHz(1.0);
      // The alarm and timeout fields are inherited; the values here assume roughly one sentence
      // per second.
      m_nTimeBeforeAlarmTriggeredMS = 10000; // Even a 1Hz instrument could be up to 10 seconds after a PPS alignment and still be valid.
      m_nMaxTimeoutValue = 7000;

      // Started here and stopped only in ShutDown, so the sync flag is refreshed for the whole
      // life of the object.
      m_UpdateUTCSyncFlagTimer.Elapsed += UpdateUtcSyncFlag;
      m_UpdateUTCSyncFlagTimer.Start();
    }

    #region Suspend/Resume/Start/Stop
    public override void Suspend()
    {
      // SetUTCOperation itself checks the primary device and only touches the secondary when a
      // primary exists.
      if (m_ICommunicationDevice != null)
        SetUTCOperation(false);

      if (m_ISecondaryCommunicationDevice != null)
        SetUTCOperation(false);

      base.Suspend();
    }
    #endregion

    /// <summary>
    /// Writes the provider's flag directly, so whichever caller runs last decides the state.
    /// </summary>
    private void SetUtcSynchronisedFlag(bool isReceivingData)
    {
      // If we iare receiving data, the time is synchronised
      if (isReceivingData == true)
      {
        TimeProvider.SetUTCSynchronisedFlag(true);
        return;
      }

      TimeProvider.SetUTCSynchronisedFlag(false);
    }

    /// <summary>
    /// Timer handler: marks time synchronised only while the provider's source is TODSynchronised
    /// and data is arriving; any other combination clears the flag.
    /// </summary>
    public void UpdateUtcSyncFlag(object sender, ElapsedEventArgs e)
    {
      // Ensure we are using TOD as a time source, 
      // and that we are receiving time strings from TOD, 
      // otherwise time has to be marked as unsynced.
      if (TimeProvider.TimeSource == ETimeSource.TODSynchronised && ReceivingData)
      {
        SetUtcSynchronisedFlag(true);
        return;
      }

      SetUtcSynchronisedFlag(false);
    }

    public TriggerDetection GetDetectionType()
    {
      return m_triggerDetection;
    }

    public void SetPpsModeEnabled(bool ppsModeEnabled)
    {
      m_ppsModeEnabled = ppsModeEnabled;
    }

    public bool GetPpsModeEnabled()
    {
      // False when there is no secondary device, because the null-conditional yields null and null
      // == false is false. Also false when the secondary's name is empty; otherwise the stored
      // setting decides.
      return m_ISecondaryCommunicationDevice?.GetName().Equals(string.Empty) == false && m_ppsModeEnabled;
    }

    #region OpStatus / ShutDown / Reset

    public override void Ignore()
    { }

    public override void Retry()
    { }

    public override void Fail()
    { }

    public override void ShutDown()
    {
      // Port functions are released first and the timer stopped before the base shutdown. This
      // keeps the timer from setting the flag again after it is cleared on the last line.
      SetUTCOperation(false);
      m_UpdateUTCSyncFlagTimer.Stop();
      base.ShutDown();
      // Null-conditional because the provider may not be set on this path.
      TimeProvider?.SetUTCSynchronisedFlag(false);
    }
    #endregion

    #region Communications Interfaces

    /// <summary>
    /// Called once per port allocation; only the matching branch below runs.
    /// </summary>
    public override void SetCommunicationsInterface(ICommunicationDevice iCommsInterface, PortAllocation ePortAlloc)
    {
      base.SetCommunicationsInterface(iCommsInterface, ePortAlloc);
      if (ePortAlloc == PortAllocation.Primary)
      {
        if (m_ICommunicationDevice != null)
        {
          // Unsubscribing first keeps the handler from being attached twice when the same port is
          // assigned again.
          m_ICommunicationDevice.UnSubscribeForIsConnected(PrimaryConnectedEvent);
          m_ICommunicationDevice.SubscribeForIsConnected(PrimaryConnectedEvent);
          // Invoked directly so the port is configured now rather than on the next connection
          // change.
          PrimaryConnectedEvent(null, null);
          if (m_ICommunicationDevice as IStandardSerial != null)
            ((IStandardSerial)m_ICommunicationDevice).EnableTriggerPortEvents();
        }
      }
      if (ePortAlloc == PortAllocation.Secondary)
      {
        if (m_ISecondaryCommunicationDevice != null)
        {
          m_ISecondaryCommunicationDevice.UnSubscribeForIsConnected(SecondaryConnectedEvent);
          m_ISecondaryCommunicationDevice.SubscribeForIsConnected(SecondaryConnectedEvent);
          SecondaryConnectedEvent(null, null);
          if (m_ISecondaryCommunicationDevice as IStandardSerial != null)
            ((IStandardSerial)m_ISecondaryCommunicationDevice).EnableTriggerPortEvents();
        }
      }
    }
    #endregion

    #region Event Handlers

    /// <summary>
    /// The short sleep spaces commands to the device; the primary port is then switched to TOD
    /// input.
    /// </summary>
    private void PrimaryConnectedEvent(object o, EventArgs e)
    {
      System.Threading.Thread.Sleep(20);
      SetUTCOperation(true);
      Trace.WriteLine("Tod test: UTC PrimaryConnectedEvent");
    }

    private void SecondaryConnectedEvent(object o, EventArgs e)
    {
      System.Threading.Thread.Sleep(20);
      // Trigger detection is applied before operation is enabled, so the secondary port starts
      // with the stored edge setting.
      SetDetectionType(m_triggerDetection);
      System.Threading.Thread.Sleep(20);
      SetUTCOperation(true);
      Trace.WriteLine("Tod test: UTC SecondaryConnectedEvent");
    }

    #endregion
    #region Load and Save Settings
    /// <summary>
    /// Missing attributes fall back to RisingEdge and PPS mode on.
    /// </summary>
    public override bool Load(XmlElement e)
    {
      bool bChanged = false;

      m_triggerDetection = XMLHelper.LoadEnumAttribute(e, "TriggerDetection", TriggerDetection.Positive);
      m_ppsModeEnabled = XMLHelper.LoadAttribute(e, "PPSModeEnabled", true);

      return bChanged;
    }

    public override bool Save(XmlDocument doc, ref XmlElement settingsElement)
    {
      bool bChanged = false;

      XMLHelper.SaveEnumAttribute(ref doc, ref settingsElement, "TriggerDetection", m_triggerDetection);
      XMLHelper.SaveEnumAttribute(ref doc, ref settingsElement, "PPSModeEnabled", m_ppsModeEnabled);

      return bChanged;
    }

    /// <summary>
    /// Template data is the same two attributes that Save writes.
    /// </summary>
    public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement settingsElement)
    {
      return Save(doc, ref settingsElement);
    }

    #endregion
    #region Apply

    /// <summary>
    /// Runs AsyncApply through the invoker, with BooleanResultCallback receiving the completion.
    /// </summary>
    public override bool Apply()
    {
      GenericDelegate<bool, bool> td = AsyncApply;
      AsyncCallback acb = BooleanResultCallback;
      AsyncMethodInvoker<bool, bool> mi = new AsyncMethodInvoker<bool, bool>(true, td, acb);
      return mi.Execute();
    }

    /// <summary>
    /// For delegate asynchronous calls on .NET Framework, the IAsyncResult is a remoting
    /// AsyncResult whose AsyncDelegate is the invoked delegate. Calling EndInvoke completes the
    /// call and rethrows any exception from AsyncApply, which is then logged instead of being lost.
    /// </summary>
    internal void BooleanResultCallback(IAsyncResult ia)
    {
      System.Runtime.Remoting.Messaging.AsyncResult result = (System.Runtime.Remoting.Messaging.AsyncResult)ia;
      if (result != null)
      {
        GenericDelegate<bool, bool> gd = (GenericDelegate<bool, bool>)result.AsyncDelegate;
        if (gd != null)
        {
          try
          {
            gd.EndInvoke(ia);
          }
          catch (Exception e)
          {
            WindowsEvent.Log(e.ToString());
          }
        }
      }
    }

    private bool AsyncApply(bool b)
    {
      return (true);
    }
    #endregion

    #region Debugging Tools

    /// <summary>
    /// Matches a ZDA sentence such as "$GPZDA,094834.50,09,07,2022": hhmmss with fractional
    /// seconds, then day, month and four-digit year.
    /// </summary>
    private static Regex m_ZDAParser = new System.Text.RegularExpressions.Regex(@"(\$.*ZDA,(?<Hour>\d{2})(?<Minute>\d{2})(?<Second>\d{2}\.\d*),(?<Day>\d{2}),(?<Month>\d{2}),(?<Year>\d{4}))",
                                                                       System.Text.RegularExpressions.RegexOptions.CultureInvariant |
                                                                       System.Text.RegularExpressions.RegexOptions.Compiled |
                                                                       System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                                                                       System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace |
                                                                       System.Text.RegularExpressions.RegexOptions.Multiline |
                                                                       System.Text.RegularExpressions.RegexOptions.None);

    /// <summary>
    /// Matches "yyyy,MMM,dd,hhmmss.s" text; for example "2022,MAR,09,094834.50" gives March 9 at
    /// 09:48:34.5.
    /// </summary>
    private static Regex m_UTCParser = new System.Text.RegularExpressions.Regex(@"((?<Year>\d{4}),(?<Month>\w{3}),(?<Day>\d{2}),(?<Hour>\d{2})(?<Minute>\d{2})(?<Second>\d{2}\.\d*))",
                                                                       System.Text.RegularExpressions.RegexOptions.CultureInvariant |
                                                                       System.Text.RegularExpressions.RegexOptions.Compiled |
                                                                       System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                                                                       System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace |
                                                                       System.Text.RegularExpressions.RegexOptions.Multiline |
                                                                       System.Text.RegularExpressions.RegexOptions.None);



    /// <summary>
    /// Returns false and a default DateTime when the text does not match or a field will not parse.
    /// An impossible date such as month 13 throws in the constructor, is swallowed, and also yields
    /// false.
    /// </summary>
    internal static Boolean ParseZDA(String sPacket, out DateTime dt)
    {
      Boolean bDecoded = false;
      dt = new DateTime();

      Match matches = m_ZDAParser.Match(sPacket);
      if (matches.Length > 0)
      {
        int nYear = 0;
        int nMonth = 0;
        int nDay = 0;
        int nHour = 0;
        int nMinute = 0;
        double dSeconds = 0.0;
        if (Int32.TryParse(matches.Groups["Year"].Value, out nYear) &&
            Int32.TryParse(matches.Groups["Month"].Value, out nMonth) &&
            Int32.TryParse(matches.Groups["Day"].Value, out nDay) &&
            Int32.TryParse(matches.Groups["Hour"].Value, out nHour) &&
            Int32.TryParse(matches.Groups["Minute"].Value, out nMinute) &&
            Double.TryParse(matches.Groups["Second"].Value, out dSeconds))
        {
          try
          {
            // Seconds are added as a TimeSpan so the fraction is kept: "34.50" adds 34.5 s to
            // 09:48:00.
            dt = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0, DateTimeKind.Utc);
            dt += TimeSpan.FromSeconds(dSeconds);
            bDecoded = true;
          }
          catch (Exception)
          {
          }
        }
      }

      return (bDecoded);
    }


    /// <summary>
    /// Unlike ParseZDA there is no local catch, so an out-of-range date throws to the caller.
    /// DecodeReceiveStream's handler then logs it.
    /// </summary>
    internal static Boolean ParseTrimble(String sPacket, out DateTime dt)
    {
      Boolean bDecoded = false;
      dt = new DateTime();

      Match matches = s_trimbleParser.Match(sPacket);
      if (matches.Length > 0)
      {
        int nYear = 0;
        int nMonth = 0;
        int nDay = 0;
        int nHour = 0;
        int nMinute = 0;
        int nSecond = 0;
        if (Int32.TryParse(matches.Groups["Year"].Value, out nYear) &&
            Int32.TryParse(matches.Groups["Month"].Value, out nMonth) &&
            Int32.TryParse(matches.Groups["Day"].Value, out nDay) &&
            Int32.TryParse(matches.Groups["Hour"].Value, out nHour) &&
            Int32.TryParse(matches.Groups["Minute"].Value, out nMinute) &&
            Int32.TryParse(matches.Groups["Second"].Value, out nSecond))
        {
          dt = new DateTime(nYear, nMonth, nDay, nHour, nMinute, nSecond, DateTimeKind.Utc);
          bDecoded = true;
        }
      }

      return (bDecoded);
    }

    /// <summary>
    /// The month group is text, so it is converted through s_monthsList instead of being parsed as
    /// a number; an unknown abbreviation returns false.
    /// </summary>
    internal static Boolean ParseUTC(String sPacket, out DateTime dt)
    {
      Boolean bDecoded = false;
      dt = new DateTime();

      Match matches = m_UTCParser.Match(sPacket);
      if (matches.Length > 0)
      {
        int nYear = 0;
        int nMonth = 0;
        int nDay = 0;
        int nHour = 0;
        int nMinute = 0;
        double dSeconds = 0.0;
        if (Int32.TryParse(matches.Groups["Year"].Value, out nYear) &&
            Int32.TryParse(matches.Groups["Day"].Value, out nDay) &&
            Int32.TryParse(matches.Groups["Hour"].Value, out nHour) &&
            Int32.TryParse(matches.Groups["Minute"].Value, out nMinute) &&
            Double.TryParse(matches.Groups["Second"].Value, out dSeconds))
        {
          string month = matches.Groups["Month"].Value;
          int nMonthIndex = s_monthsList.IndexOf(month);
          if (nMonthIndex != -1)
          {
            nMonth = nMonthIndex + 1;
            dt = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0, DateTimeKind.Utc);
            dt += TimeSpan.FromSeconds(dSeconds);
            bDecoded = true;
          }
        }
      }

      return (bDecoded);
    }

    #endregion

    /// <summary>
    /// Runs only when both a pulse and a sentence time are held. It moves the provider to
    /// PCSerialPortTimestamped, marks it synchronised and notifies subscribers.
    /// </summary>
    private void UpdateTimeSource()
    {
      if (m_dtLastPulse != InstrumentTime.MinValue && m_dtLatestTime != DateTime.MinValue)
      {
        CommonTime nTriggerTime = TimeProvider.ConvertToCommonTime(m_dtLastPulse);
        CommonTime nSerialTime = new CommonTime(m_dtLatestTime);

        // Fix for the issue where sometimes UTC strings are supplied that are 1 second greater than Pri Time - therefore causing a 1 second error.
        //  Most UTC strings are supplied approx 500ms after the PPS, but some occasionally come out earlier.
        if (nSerialTime != CommonTime.MinValue)
        {
          // Drops the millisecond part so the sentence time sits on a whole second; 09:48:34.500
          // becomes 09:48:34.000.
          nSerialTime -= new TimeSpan(0, 0, 0, 0, nSerialTime.Millisecond);

          double timediff = (nTriggerTime - nSerialTime).TotalSeconds;
          TimeProvider.SetTimeSource(ETimeSource.PCSerialPortTimestamped);
          TimeProvider.SetUTCSynchronisedFlag(true);
          m_timeStringDelegate.Fire(this, new TODTimeStringEventArgs(GetDeviceInstanceUID(), m_dtLatestTime, m_latestTimeDifference, TimeProvider.IsUTCSynchronised()));
        }

        // Cleared so the same sentence is not paired with a later pulse; the next pulse does
        // nothing until a new sentence is decoded.
        m_dtLatestTime = DateTime.MinValue;
        m_latestTimeDifference = TimeSpan.MinValue;
      }
    }

    /// <summary>
    /// Returns the decoded items keyed by instrument timestamp. bDecodedOk reports whether pulse
    /// and sentence arrived within 1.5 s of each other. Any exception is logged and whatever was
    /// collected so far is returned.
    /// </summary>
    protected override SortedList<InstrumentTime, String> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
    {
      bDecodedOk = false;
      SortedList<InstrumentTime, string> collection = new SortedList<InstrumentTime, string>();
      try
      {
        // A first raw byte of 64 is handled as a trigger pulse; everything else is treated as
        // sentence text.
        if (receivedData.DataPkt.RawData[0].Data == 64)
        {
          m_dtLastPulse = receivedData.DataPkt.RawData[0].TimeStamp;
          CommonTime nCommonPulseTime = TimeProvider.ConvertToCommonTime(m_dtLastPulse);
          m_lastPps = PCInstrumentTime.Now;
          int millisecond = nCommonPulseTime.Millisecond;
          // Example: millisecond 998 or 3 counts as aligned; 12 or 500 does not.
          m_lastPpsAligned = millisecond < 5 || millisecond > 995;
          
          // SortedList.Add throws on a duplicate key, so every insert is guarded.
          if (collection.ContainsKey(m_dtLastPulse) == false)
            collection.Add(m_dtLastPulse, "Trigger In");

          // Only a secondary port of type "PC Serial" drives the time source from the pulse;
          // otherwise subscribers just get the latest sentence data.
          if (m_ISecondaryCommunicationDevice != null
            && m_ISecondaryCommunicationDevice.GetPortType() == "PC Serial")
          {
            UpdateTimeSource();
          }
          else
          {
            m_timeStringDelegate.Fire(this, new TODTimeStringEventArgs(GetDeviceInstanceUID(), m_dtLatestTime, m_latestTimeDifference, TimeProvider.IsUTCSynchronised()));
          }

          m_triggerInDelegate.Fire(this, new TriggerInEventArgs(GetDeviceInstanceUID()));

          // The pulse is accepted when it comes less than 1500 ms after the last decoded sentence.
          if (m_dtLastTimeString == InstrumentTime.MinValue)
            bDecodedOk = true;
          else if ((m_dtLastPulse - m_dtLastTimeString).TotalMilliseconds < 1500)
            bDecodedOk = true;
        }
        else
        {
          // Splits the raw bytes into packets on CR LF, so one read can yield several sentences.
          List<DataPacket> lPackets = GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] { 0x0d, 0x0a });

          // Process all packets in backlog
          for (int i = 0; i < lPackets.Count; i++)
          {
            DataPacket dataPkt = lPackets[i];

            byte[] packetBytes = dataPkt.GetBytes();
            // Encoding.Default is the system ANSI code page on .NET Framework; the parsers only
            // rely on ASCII characters.
            string receivedString = Encoding.Default.GetString(packetBytes);

            // Parse the ZD - minimum display rate will be before half second, so safe to take time
            DateTime utcDT = DateTime.MinValue;

            // Attempt to parse using the ZDA, UTC and Trimble Parsers in turn
            if (ParseZDA(receivedString, out utcDT) || ParseUTC(receivedString, out utcDT) || ParseTrimble(receivedString, out utcDT))
            {
              // Keep track of the last UTC Datetime associated with a string
              m_dtLatestTime = utcDT;

              // Check if we have had a pulse in the last 5s which is aligned +-5ms
              bool bLastPulseIsValidForSyncingTime = PCInstrumentTime.Now - m_lastPps < TimeSpan.FromSeconds(5) && m_lastPpsAligned;

              // If the time is already synced (by TOD) OR
              //      if TOD is not synced and last trigger pulse was aligned, then record a reliable instrument time
              InstrumentTime epInstrumentUTCTime;
              // A difference is only computed when the provider is already synchronised or a
              // recent aligned pulse vouches for the clock.
              if (TimeProvider.IsUTCSynchronised() || bLastPulseIsValidForSyncingTime)
              {
                CommonTime nCommonSentenceTime = TimeProvider.ConvertToCommonTime(dataPkt.Timestamp);
                CommonTime nDateTimeOfSentenceCT = new CommonTime(m_dtLatestTime);

                // Example: a sentence stamped 09:48:34 that arrives at 09:48:34.480 common time
                // gives a difference of 480 ms.
                m_latestTimeDifference = nCommonSentenceTime - nDateTimeOfSentenceCT;

                m_timeStringDelegate.Fire(this, new TODTimeStringEventArgs(GetDeviceInstanceUID(), m_dtLatestTime, m_latestTimeDifference, TimeProvider.IsUTCSynchronised()));

                // Differences of 10 s or more either way are not used for the alarm check.
                if (m_latestTimeDifference > TimeSpan.FromSeconds(-10) && m_latestTimeDifference < TimeSpan.FromSeconds(10) && m_ICommunicationDevice != null)
                {
                  var tss = m_ICommunicationDevice.TimeSync;

                  if (tss != null)
                  {
                    int nSycnOffset = tss.GetSyncOffset();
                    // Measures how close the difference, less the port's sync offset, lies to half
                    // a second modulo 1000 ms. With offset 0, a 480 ms difference gives
                    // |IEEERemainder(980, 1000)| = 20, which raises the alarm. A 20 ms difference
                    // gives |IEEERemainder(520, 1000)| = 480, which may clear it.
                    double dMatch = Math.Abs(Math.IEEERemainder((m_latestTimeDifference.TotalMilliseconds - nSycnOffset) + 500.0, 1000.0));
                    // Raise below 50 ms but clear only above 100 ms; the gap keeps the alarm from
                    // toggling on borderline readings.
                    if (dMatch < 50.0)
                    {
                      // Refreshed on every matching sentence, so the 2 s clearing delay counts
                      // from the last bad reading.
                      m_syncAlarmRaisedTime = PCInstrumentTime.Now;

                      if (m_syncAlarmRaised == false)
                      {
                        m_syncAlarmRaised = true;
                        PublishAlarm(DeviceAlarms.INCORRECT_SYNC_OFFSET, DeviceAlarmState.ALARM);
                      }
                    }
                    else if (dMatch > 100.0 && m_syncAlarmRaised == true)
                    {
                      // The alarm returns to ACTIVE only after 2 s without a matching sentence.
                      if (PCInstrumentTime.Now - m_syncAlarmRaisedTime > TimeSpan.FromSeconds(2.0))
                      {
                        m_syncAlarmRaised = false;
                        PublishAlarm(DeviceAlarms.INCORRECT_SYNC_OFFSET, DeviceAlarmState.ACTIVE);
                      }
                    }
                  }
                }
              }
              else
              {
                // Without a trusted clock no difference is kept, and any raised alarm is withdrawn
                // at once.
                m_latestTimeDifference = TimeSpan.MinValue;

                if (m_syncAlarmRaised == true)
                {
                  m_syncAlarmRaised = false;
                  PublishAlarm(DeviceAlarms.INCORRECT_SYNC_OFFSET, DeviceAlarmState.ACTIVE);
                }

                // With PPS mode on, sentence data reaches subscribers through the pulse path
                // instead.
                if (!GetPpsModeEnabled())
                {
                  m_timeStringDelegate.Fire(this, new TODTimeStringEventArgs(GetDeviceInstanceUID(), m_dtLatestTime, TimeSpan.MinValue, TimeProvider.IsUTCSynchronised()));
                }
              }

              m_nDebugSizeOfCollection = receivedData.DataPkt.RawData.Count;
              m_sDebugUtcTimeString = receivedString;
              epInstrumentUTCTime = dataPkt.Timestamp;
              m_debugInstrumentTime = epInstrumentUTCTime;

              if (!collection.ContainsKey(epInstrumentUTCTime))
                collection.Add(epInstrumentUTCTime, receivedString);

              // A sentence is accepted when it is the first one, when no pulse has been seen, or
              // when it comes less than 1500 ms after the last pulse.
              if (m_dtLastTimeString == InstrumentTime.MinValue)
                bDecodedOk = true;
              else if ((epInstrumentUTCTime - m_dtLastPulse).TotalMilliseconds < 1500 || m_dtLastPulse == InstrumentTime.MinValue)
                bDecodedOk = true;

              // Updated after the checks above, because the pulse branch compares against the
              // previous sentence.
              m_dtLastTimeString = epInstrumentUTCTime;

              UpdateTelegramRate(epInstrumentUTCTime);
            }
          }
        }
      }
      catch (Exception e)
      {
        // Logs the collected debug values alongside the exception to show which sentence was being
        // decoded.
        WindowsEvent.Log(e);
        WindowsEvent.Log(string.Format("Time index = {0}, Size of Time Collection = {1}, Time Used = {2}, Parsed String = {3}", m_nDebugTimeIndex, m_nDebugSizeOfCollection, m_debugInstrumentTime, m_sDebugUtcTimeString));
      }

      return collection;
    }

    /// <summary>
    /// Get the available trigger detection types
    /// </summary>
    /// <returns></returns>
    public object[] GetTriggerDetectionTypes()
    {
      // Only rising edge and high level are offered, matching the two trigger settings
      // SetDetectionType can send.
      return new object[] { TriggerDetection.Positive, TriggerDetection.HighLevel };
    }

    /// <summary>
    /// Set the detection type
    /// </summary>
    /// <param name="eDetection"></param>
    public bool SetDetectionType(TriggerDetection eDetection)
    {
      bool bRC = false;
      // Stored even without a secondary device, so SecondaryConnectedEvent applies it once that
      // port connects.
      m_triggerDetection = eDetection;

      if (m_ISecondaryCommunicationDevice != null)
      {
        // Rising edge sends true to the port; any other value, including HighLevel, sends false.
        if (eDetection == TriggerDetection.Positive)
        {
          bRC = m_ISecondaryCommunicationDevice.SetTriggerType(true);
        }
        else
        {
          bRC = m_ISecondaryCommunicationDevice.SetTriggerType(false);
        }
      }

      return bRC;
    }

    /// <summary>
    /// Switching on sets the primary port to TOD input and the secondary to TOD output, then ties
    /// the primary to the secondary's trigger port by name. Switching off resets only the primary.
    /// </summary>
    public bool SetUTCOperation(bool bOn)
    {
      bool bReturn = false;
      if (m_ICommunicationDevice != null)
      {
        if (bOn)
          m_ICommunicationDevice.SetPortFunction(PortFunction.TODIN);
        else
          m_ICommunicationDevice.SetPortFunction(PortFunction.NONE);

        if (m_ISecondaryCommunicationDevice != null)
        {
          // The 100 ms sleeps space consecutive commands to the devices.
          System.Threading.Thread.Sleep(100);
          if (bOn)
          {
            m_ISecondaryCommunicationDevice.SetPortFunction(PortFunction.TODOUT);
            System.Threading.Thread.Sleep(100);
            string sTriggerPortAssociation = m_ISecondaryCommunicationDevice.GetName();
            m_ICommunicationDevice.SetTriggerPortAssociation(sTriggerPortAssociation);
          }
        }
      }

      return bReturn;
    }
    /// <summary>
    /// Requires a primary device; the baud rate is written to it without a null check.
    /// </summary>
    public bool SetBaudRate(int nBaudRate)
    {
      bool bReturn = false;
      m_ICommunicationDevice.BaudRate = nBaudRate;
      return bReturn;
    }

    public bool IsTODReceiver()
    {
      return true;
    }

    /// <summary>
    /// nMaxNotifyRate is passed through to the delegate to limit how often the handler is called.
    /// </summary>
    public bool SubscribeTo_TriggerIn(BaseSuperDelegate handler, long nMaxNotifyRate)
    {
      bool bRC = false;
      if (m_triggerInDelegate != null)
      {
        m_triggerInDelegate.SubscribeTo(handler, nMaxNotifyRate);
        bRC = true;
      }

      return bRC;
    }

    public void UnSubscribeTo_TriggerIn(BaseSuperDelegate handler)
    {
      if (m_triggerInDelegate != null)
      {
        m_triggerInDelegate.UnSubscribeTo(handler);
      }
    }

    public bool SubscribeTo_TimeString(BaseSuperDelegate handler, long nMaxNotifyRate)
    {
      bool bRC = false;
      if (m_timeStringDelegate != null)
      {
        m_timeStringDelegate.SubscribeTo(handler, nMaxNotifyRate);
        bRC = true;
      }

      return bRC;
    }

    public void UnSubscribeTo_TimeString(BaseSuperDelegate handler)
    {
      if (m_timeStringDelegate != null)
      {
        m_timeStringDelegate.UnSubscribeTo(handler);
      }
    }
    #region Maximo H4023
    public bool HasSyncOffset()
    {
      return true;
    }

    public void SyncToTimeMessageNow()
    {
      // Passed straight to the primary device, which must be set.
      m_ICommunicationDevice.SyncToTimeMessageNow();
    }
    #endregion

    public void SetSNTPUpdateRate(int rateInSec)
    {

    }

    public SntpInfo GetSNTPInfo()
    {
      // NaN fields and DateTime.MinValue tell callers that this receiver reports no SNTP figures.
      return new SntpInfo(System.Double.NaN, System.Double.NaN, DateTime.MinValue);

    }

    public void SyncCommonTimeToPcTime()
    {
    }
  }
}
