/*
 * Holds static, shared state for acoustic ranging across every transceiver. That state covers
 * per-device parser delegates, transmit configurations keyed by event, receive configurations
 * keyed by transceiver and then event, and the current beacon and transceiver sets.
 * ParseInformation is the single entry point: each message goes through telemetry decoding,
 * transmit and receive configuration, range replies, broadcast and go handling, responder triggers
 * and telemetry ranging, in that order. Range replies are matched to beacons, turned into travel
 * times from the recorded transmit time, given node lists, limited to the product range and
 * broadcast through the transceiver. Counts of expected versus accounted receive pulses decide
 * when an event's configuration is discarded and a cycle-complete notice sent. Initialise must
 * supply the time provider before messages arrive, because time conversions use it.
 */
using System;
using System.Diagnostics;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.ApplicationSettings;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.UsageCounters;
using System.Globalization;

namespace Ixmebex.Devices.Transceivers.RangingDisseminator
{
  public static class RangingDisseminator
  {
    #region Declarations
    //time synchronisation
    static ITimeProvider m_TimeProvider              = null;

    //events
    private static UpdateNodalBeacons UpdateNodalBeaconsHandler = null;

    //transceiver lists
    private static HashSet<int>                                  m_TelemetryRangeAvailable     = new HashSet<int>();
    /// <summary>
    /// Set when the class is first touched. ParseInformation drops every message that arrives
    /// within one second of this moment.
    /// </summary>
    private static PCInstrumentTime                              m_StartTime                   = PCInstrumentTime.Now;
    /// <summary>
    /// Running sum of absolute changes between consecutive ranges passed through the maximum range
    /// check.
    /// </summary>
    private static double                                        m_AccumulatedDifference       = 0.0;
    /// <summary>
    /// Last range in metres computed by the maximum range check, shared by all transceivers.
    /// Because that check stops at the first range inside the alarm margin, PublishMaxRangeAlarm
    /// quotes the triggering range.
    /// </summary>
    private static double                                        m_CurrentRange                = 0.0;
    /// <summary>
    /// This field and the next three track one acoustic cycle at a time across all transceivers.
    /// They hold the event and cycle of the latest range reply, the receive pulses expected for it,
    /// and the pulses accounted for so far.
    /// </summary>
    private static int                                           m_currentEvent                = 0;
    private static int                                           m_currentCycle                = 0;
    private static int                                           m_requiredRanges              = 0;
    /// <summary>
    /// Increased by the receive pulse count of each valid range reply. It is reset when it reaches
    /// or passes m_requiredRanges, or when a reply for another event or cycle arrives.
    /// </summary>
    private static int                                           m_nReceivedRanges             = 0;
    /// <summary>
    /// Beacons keyed by UID, replaced as a whole by UpdateAvailableBeacons. Every beacon lookup in
    /// this class scans or indexes this map.
    /// </summary>
    private static ConcurrentDictionary<DeviceUID,IBeacon>       m_Beacons                     = new ConcurrentDictionary<DeviceUID, IBeacon>();
    /// <summary>
    /// Per-transceiver latch for the maximum range alarm. The alarm is raised once when ranges come
    /// near the limit and cleared once when they move away, not on every reply.
    /// </summary>
    private static ConcurrentDictionary<DeviceUID,Boolean>       m_TransceiverMaxAlarmSentList = new ConcurrentDictionary<DeviceUID, bool>();
    /// <summary>
    /// Transceivers seen in incoming messages, added by UpdateTransceiverList. Used to find
    /// transmit times, responder mode, implied responder channels and display names.
    /// </summary>
    private static ConcurrentDictionary<DeviceUID,ITransceiver>  m_Transceivers                = new ConcurrentDictionary<DeviceUID,ITransceiver>();

    //event containers
    private static ConcurrentDictionary<int, TransmitterAcousticInfo>                                 m_TransmitAcoustics            = new ConcurrentDictionary<int, TransmitterAcousticInfo>();
    /// <summary>
    /// Optional per-transceiver hook run on each range matched to a beacon, before gain control and
    /// timing. It receives the range by reference, so it may replace the observation.
    /// </summary>
    private static ConcurrentDictionary<DeviceUID, PostRangeCalculationsFunction>                     m_PostRangeCalc                = new ConcurrentDictionary<DeviceUID, PostRangeCalculationsFunction>();
    /// <summary>
    /// Range reply parsers keyed by transceiver UID. A message only turns into ranges when its
    /// transceiver has an entry here.
    /// </summary>
    private static ConcurrentDictionary<DeviceUID, RangeReceivedFunction>                             m_RangesReceivedParsers        = new ConcurrentDictionary<DeviceUID, RangeReceivedFunction>();
    /// <summary>
    /// Transmit, receive and broadcast parsers keyed by transceiver UID. The matching parse step is
    /// skipped for a transceiver with no entry.
    /// </summary>
    private static ConcurrentDictionary<DeviceUID, TransmitConfiguration>                             m_TransmitConfigParsers        = new ConcurrentDictionary<DeviceUID, TransmitConfiguration>();
    private static ConcurrentDictionary<DeviceUID, ReceiverConfiguration>                             m_ReceiverConfigParsers        = new ConcurrentDictionary<DeviceUID, ReceiverConfiguration>();
    private static ConcurrentDictionary<DeviceUID, BroadcastConfiguration>                            m_BroadcastInitParser          = new ConcurrentDictionary<DeviceUID, BroadcastConfiguration>();
    /// <summary>
    /// Receive configurations keyed by transceiver UID and then by event ID, so each transceiver
    /// holds at most one receive configuration per event. The cycle index stored in each entry is
    /// checked on every lookup.
    /// </summary>
    private static ConcurrentDictionary<DeviceUID, ConcurrentDictionary<int, ReceiverAcousticInfo>>   m_ReceiveAcoustics            = new ConcurrentDictionary<DeviceUID, ConcurrentDictionary<int, ReceiverAcousticInfo>>();

    /// <summary>
    /// Shared by all patterns below. Matching ignores case, and literal whitespace in the patterns
    /// is ignored.
    /// </summary>
    private static RegexOptions                                                                       m_RegexOptions                 = (RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

    /// <summary>
    /// Responder trigger text such as "D250,[UID:abc],E2" yields a delay of 250, UID "abc" and
    /// event 2. The event is a single digit, and an empty delay fails to parse later.
    /// </summary>
    private static Regex                                                                              Trigger_Regex                  = new Regex(@"D(?<Delay>\d*),\[UID:(?<UID>.*)\],E(?<Event>\d)", m_RegexOptions);
    /// <summary>
    /// 5G broadcast-go fields: "Z3" gives EventID 3, and the cycle follows '#', so "#12" gives
    /// CycleID 12.
    /// </summary>
    private static Regex                                                                              BREventParser5G                = new Regex(@"Z(?<EventID>\d+)", m_RegexOptions);
    private static Regex                                                                              BRCycleParser5G                = new Regex(@"\#(?<CycleID>\d+)", m_RegexOptions);
    /// <summary>
    /// 6G broadcast fields: "EVT4" gives EventID 4. The cycle pattern needs one non-whitespace
    /// character before Q, so "SQ12" gives CycleID 12.
    /// </summary>
    private static Regex                                                                              BREventParser6G                = new Regex(@"EVT(?<EventID>\d+)", m_RegexOptions);
    private static Regex                                                                              BRCycleParser6G                = new Regex(@"\SQ(?<CycleID>\d+)", m_RegexOptions);
    /// <summary>
    /// Takes the first colon followed by digits. In "{SMS:211:0:0,TIM:006092}" this yields 211,
    /// which is compared with beacon addresses.
    /// </summary>
    private static Regex                                                                              ParseAddress                   = new Regex(@":(?<Address>\d+)", m_RegexOptions);
    /// <summary>
    /// "RDA1" sets the large payload flag and "ID42" gives acknowledgement ID 42. Both are read
    /// from each telemetry segment.
    /// </summary>
    private static Regex                                                                              m_smsRdaParser                 = new Regex(@"RDA(?<RemoveDataAvailable>\d+)", m_RegexOptions);
    private static Regex                                                                              m_smsIdParser                  = new Regex(@"ID(?<AckId>\d+)", m_RegexOptions);

    // Number of millisecs added onto the broadcast go time
    static readonly Double                                                                            FIXED_TRANSCEIVER_DELAY_MILLISECS = 30;
    /// <summary>
    /// Upper bound in milliseconds for receive windows. The value here applies only when the
    /// settings file cannot be opened; otherwise the static constructor replaces it.
    /// </summary>
    static readonly int                                                                               MAX_RR_TIMEOUT = 20000;

    /// <summary>
    /// Delegate shapes for the per-device parsers registered below. Each parser takes the raw
    /// message text and returns a configuration or range object for one event, or null when the
    /// text holds none.
    /// </summary>
    public delegate RangeReceivedInfo GetRangeInformation(ITransceiver iTransceiver, string sReceivedData, InstrumentTime TimeOfArrival);
    public delegate void TelemetryParseFunction(DeviceUID deviceUID, string sData);
    public delegate TransmitterAcousticInfo TransmitConfiguration(DeviceUID deviceUID, string sData, Frequency_Band txFreqBand);
    public delegate ReceiverAcousticInfo ReceiverConfiguration(DeviceUID deviceUID, string sData, Frequency_Band rxFreqBand);
    public delegate BroadcastInitialiseInfo BroadcastConfiguration(DeviceUID deviceUID, string sData);
    /// <summary>
    /// Called with the originator UID and an augmented flag so that relayed data can be attributed
    /// to the device that first produced it.
    /// </summary>
    public delegate RangeReceivedInfo RangeReceivedFunction(ITransceiver iTransceiver, string sReceivedData, InstrumentTime TimeOfArrival, bool bIsAugmented, DeviceUID originatorUID);
    public delegate void UpdateNodalBeacons(IChannel receivedChannel);
    /// <summary>
    /// The range is passed by reference so the post-processor can substitute a new observation. The
    /// replaced value is the one used for gain, timing and nodes.
    /// </summary>
    public delegate void PostRangeCalculationsFunction(ref IRangeObs iRange, IReceivePulse iReceivePulse);
    #endregion //Declarations

    #region Setup
    /// <summary>
    /// Reads MaxRRTimeoutSeconds, default "30", with invariant culture and converts it to
    /// milliseconds. For example "30" becomes 30000 and "2.5" becomes 2500.
    /// </summary>
    static RangingDisseminator()
    {
      ApplicationSerializer appSettings = ApplicationSerializer.Open(false);
      if (appSettings != null)
      {
        MAX_RR_TIMEOUT = (int)(1000.0 * double.Parse(appSettings.GetSettingsData("DeviceManager", "MaxRRTimeoutSeconds", "30"), CultureInfo.InvariantCulture));
      }
    }
    /// <summary>
    /// Must run before messages are parsed. Broadcast-go diagnostics and range timing convert times
    /// through this provider, and any exception aborts the rest of that message inside
    /// ParseInformation.
    /// </summary>
    public static void Initialise(ITimeProvider itp)
    {
      m_TimeProvider = itp;

    }

    /// <summary>
    /// Only drops the beacon from wakeup tone tracking; the beacon map is refreshed separately
    /// through UpdateAvailableBeacons.
    /// </summary>
    public static void DeviceRemoved(DeviceUID deviceUID)
    {
      WakeupToneControl.RemoveBeacon(deviceUID);
    }

    /// <summary>
    /// Removes the range, transmit, receive and broadcast parsers for the device and forgets the
    /// transceiver. A missing transceiver entry is logged rather than thrown.
    /// </summary>
    public static void RemoveAllParsers(DeviceUID deviceUID)
    {
      if (m_RangesReceivedParsers.ContainsKey(deviceUID))
      {
        m_RangesReceivedParsers.Remove(deviceUID);
      }
      if (m_TransmitConfigParsers.ContainsKey(deviceUID))
      {
        m_TransmitConfigParsers.Remove(deviceUID);
      }
      if (m_ReceiverConfigParsers.ContainsKey(deviceUID))
      {
        m_ReceiverConfigParsers.Remove(deviceUID);
      }
      if (m_BroadcastInitParser.ContainsKey(deviceUID))
      {
        m_BroadcastInitParser.Remove(deviceUID);
      }
      ITransceiver iTemp = null;
      if (m_Transceivers.TryRemove(deviceUID, out iTemp)==false)
      {
        WindowsEvent.Log("Failed to remove transceiver "+deviceUID+" from list");
      }
    }
    /// <summary>
    /// Stores a single handler; a later call replaces the previous one, and null disables
    /// forwarding.
    /// </summary>
    public static void SetNodalBeaconHandler(UpdateNodalBeacons handler)
    {
      RangingDisseminator.UpdateNodalBeaconsHandler = handler;
    }
    /// <summary>
    /// Forwards to the stored handler, and does nothing when none is set.
    /// </summary>
    public static void UpdateNodalBeacon(IChannel iChannel)
    {
      if (RangingDisseminator.UpdateNodalBeaconsHandler != null)
      {
        RangingDisseminator.UpdateNodalBeaconsHandler(iChannel);
      }
    }
    /// <summary>
    /// The first registration for a UID wins. Later calls for the same UID are ignored until
    /// RemoveAllParsers runs, and the other Add methods below follow the same rule.
    /// </summary>
    public static void AddRangesReceivedParser(DeviceUID deviceUID, RangeReceivedFunction RangesReceivedParser)
    {
      if (!m_RangesReceivedParsers.ContainsKey(deviceUID))
      {
        m_RangesReceivedParsers.Add(deviceUID, RangesReceivedParser);
      }
    }
    public static void AddPostRangeCalculator(DeviceUID deviceUID, PostRangeCalculationsFunction PostRangeCalculator)
    {
      if (!m_PostRangeCalc.ContainsKey(deviceUID))
      {
        m_PostRangeCalc.Add(deviceUID, PostRangeCalculator);
      }
    }

    public static void AddTransmitConfigurationParser(DeviceUID deviceUID, TransmitConfiguration TransmitConfigurationParser)
    {
      if (!m_TransmitConfigParsers.ContainsKey(deviceUID))
      {
        m_TransmitConfigParsers.Add(deviceUID, TransmitConfigurationParser);
      }
    }
    public static void AddReceiverConfigurationParser(DeviceUID deviceUID, ReceiverConfiguration ReceiverConfigurationParser)
    {
      if (!m_ReceiverConfigParsers.ContainsKey(deviceUID))
      {
        m_ReceiverConfigParsers.Add(deviceUID, ReceiverConfigurationParser);
      }
    }
    public static void AddBroadcastInitialiseParser(DeviceUID deviceUID, BroadcastConfiguration BroadcastInitialiseParser)
    {
      if (!m_BroadcastInitParser.ContainsKey(deviceUID))
      {
        m_BroadcastInitParser.Add(deviceUID, BroadcastInitialiseParser);
      }
    }

    /// <summary>
    /// Errors in any step are logged and swallowed, so an exception in one parser skips every later
    /// step for that message but leaves earlier state changes in place.
    /// </summary>
    public static void ParseInformation(ITransceiver iTransceiver, string sDataToParse, InstrumentTime TimeOfArrival, bool bIsAugmented = false, DeviceUID originatorUID = null, bool bIsLocal = false)
    {
      try
      {
        // Ignore data if received too soon after startup.
        if ((PCInstrumentTime.Now - m_StartTime).TotalMilliseconds < 1000) {
          return;
        }
        // Steps run in a fixed order: the transceiver is registered first so later lookups find
        // it. Transmit and receive configurations are stored before range replies in the same
        // message are matched against them, and broadcast cycle indexes are set before the go time
        // triggers range recovery.
        if (iTransceiver != null && !string.IsNullOrEmpty(sDataToParse))
        {
          UpdateTransceiverList(iTransceiver);
          ParseTelemetry(sDataToParse);
          ParseTransmitPulseInformation(iTransceiver, sDataToParse, TimeOfArrival);
          ParseReceivePulseInformation(iTransceiver, sDataToParse, TimeOfArrival);
          ParseRangeReceivedInformation(iTransceiver, sDataToParse, TimeOfArrival, bIsAugmented, originatorUID);
          ParseBroadcastInformation(iTransceiver, sDataToParse, TimeOfArrival);
          ParseBroadcastGoInformation(iTransceiver, sDataToParse, TimeOfArrival);
          ParseResponderInformation(sDataToParse);

          CheckForPositionableTelemetry(iTransceiver, TimeOfArrival, sDataToParse, bIsAugmented);
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    /// <summary>
    /// Adds a receive pulse for the channel to an existing event configuration of the device.
    /// Nothing happens when the device or event has no configuration yet.
    /// </summary>
    public static void AddReceivePulse(int nEventId, int nCycleId, DeviceUID deviceUid, IChannel channel)
    {
      try
      {
        ConcurrentDictionary<int, ReceiverAcousticInfo> iInfoDictionary = null;
        ReceiverAcousticInfo iRecieveInfo;
        if (m_ReceiveAcoustics.TryGetValue(deviceUid, out iInfoDictionary))
        {
          if(iInfoDictionary.TryGetValue(nEventId,out iRecieveInfo))
          {
            // Channels are compared after casting to Channel, so a channel already present for
            // this event is not added twice.
            if (iRecieveInfo.ReceivePulses.FirstOrDefault(rp=>(rp.Channel as Channel) == (channel as Channel))==null)
            {
              iRecieveInfo.ReceivePulses.Add(new ReceivePulse(channel));
            }
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    /// <summary>
    /// Removes every receive pulse on the channel from the device's configuration for the event; a
    /// missing device or event is ignored.
    /// </summary>
    public static void RemoveReceivePulse(int nEventId, int nCycleId, DeviceUID deviceUID, IChannel channel)
    {
      try
      {
        ConcurrentDictionary<int, ReceiverAcousticInfo> iReceiveInfos = null;
        ReceiverAcousticInfo iInfoForEvent = null;
        if (m_ReceiveAcoustics.TryGetValue(deviceUID, out iReceiveInfos))
        {
          if(iReceiveInfos.TryGetValue(nEventId, out iInfoForEvent))
          {
            iInfoForEvent.ReceivePulses.RemoveAll(rp=>(rp.Channel as Channel) == (channel as Channel));
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    /// <summary>
    /// Clears and refills the beacon map. Beacons without a UID are skipped, and for duplicate UIDs
    /// the first one in the list is kept.
    /// </summary>
    public static void UpdateAvailableBeacons(List<IBeacon> iBeaconlist)
    {
      m_Beacons.Clear();
      foreach (IBeacon iBeacon in iBeaconlist)
      {
        DeviceUID iUID = iBeacon.GetDeviceInstanceUID();
        if (iUID != null)
        {
          m_Beacons.TryAdd(iUID, iBeacon);
        }
      }
    }
    #endregion // Setup

    #region Telemetry
    /// <summary>
    /// Turns SMS telemetry replies into range observations. It finds the beacon by SMS address,
    /// updates its SMS flags, computes telemetry ranges, corrects them with the single transmit
    /// pulse configured for the cycle, and broadcasts each range with a three-node path. A
    /// cycle-complete notice with event -1 follows when any range was sent.
    /// </summary>
    private static void CheckForPositionableTelemetry(ITransceiver iTransceiver, InstrumentTime rxTime, string sTelemetry, bool bIsAugmented)
    {
      // Both the telemetry end marker and an SMS token are required; other messages leave this
      // method at once.
      if (!sTelemetry.Contains(">"))
        return;

      if (!sTelemetry.Contains("SMS:"))
        return;

      List<IRangeObs> iAllTelemetryRanges = new List<IRangeObs>();
      // A normal V900 projector/receiver message consists of the Telemetry starter token "<"; several V900 tokens
      // each separated by a comma; and the V900 message terminated by the telemetry ender token ">".
      // For example...
      //    <{SMS:200:0:0,TIM:006541};{SMS:211:0:0,TIM:006092};{SMS:212::RDA1,TIM:006093}>
      //
      // The telemetry is split on the '>' character and empty entries are discarded.
      string[] sArrTelemetryReceived = sTelemetry.Split(
                                              new char[] { '>' },
                                              StringSplitOptions.RemoveEmptyEntries);
      // We except not to receive an empty string set.
      if (sArrTelemetryReceived == null || sArrTelemetryReceived.Length == 0)
        return;

      // Set once any range has been broadcast, so gain control and the cycle-complete notice run
      // at most once per message.
      bool bHasTelemetryRanged = false;

      // Parse each V900 message in turn.
      foreach (string sTelemArray in sArrTelemetryReceived)
      {
        if (string.IsNullOrEmpty(sTelemArray))
          return;

        // Each telemetry message should contain a numeric SMS address.
        // The parseAddress regular expression therefore looks for a colon ':' followed by numeric characters (representing the address).
        if (ParseAddress.IsMatch(sTelemArray))
        {
          // found match so extract the address
          int nSMCAddress = int.Parse(ParseAddress.Match(sTelemArray).Groups["Address"].Value);

          // A linear scan over all beacons; the first beacon whose address value equals the parsed
          // address is used, and segments without a matching beacon are ignored.
          IBeacon iSMCUnit = null;
          foreach (KeyValuePair<DeviceUID, IBeacon> kStoredBeacon in m_Beacons)
          {
            if (kStoredBeacon.Value.Address != null && (kStoredBeacon.Value.Address.Value == nSMCAddress))
            {
              iSMCUnit = kStoredBeacon.Value;
              break;
            }
          }

          if (iSMCUnit != null)
          {
            // The flag is false unless the segment carries "RDA1", so a segment without the token
            // clears a previously set flag on both current and desired settings.
            bool bRemoveDataAvailable = false;

            if (m_smsRdaParser.IsMatch(sTelemArray))
            {
              bRemoveDataAvailable = (m_smsRdaParser.Match(sTelemArray).Groups["RemoveDataAvailable"].Value == "1");
            }
            iSMCUnit.GetCurrentSettings().LargeSMSPayload = bRemoveDataAvailable;
            iSMCUnit.GetDesiredSettings().LargeSMSPayload = bRemoveDataAvailable;

            // An acknowledgement ID that does not fit in 16 bits fails TryParse and leaves the
            // stored status unchanged.
            if (m_smsIdParser.IsMatch(sTelemArray))
            {
              UInt16 ustemp;
              if (UInt16.TryParse(m_smsIdParser.Match(sTelemArray).Groups["AckId"].Value, out ustemp))
              {
                iSMCUnit.GetCurrentSettings().SmsExchangeMessageStatus = ustemp;
                iSMCUnit.GetDesiredSettings().SmsExchangeMessageStatus = ustemp;
              }

            }

            // Log the cycle ID if we are telemetry ranging.
            ushort usCycle = 0;
            // Stays 0 when no cycle field is present; the value then selects the transmit
            // configuration stored under key 0.
            if (BRCycleParser6G.IsMatch(sTelemArray))
            {
              UInt16.TryParse(BRCycleParser6G.Match(sTelemArray).Groups["CycleID"].Value, out usCycle);
            }

            // The spare digit values get removed after the first transmission.
            if ((iSMCUnit.Address.Value == nSMCAddress) && (iSMCUnit.GetCurrentSettings().SMSSpareDigitResetRequired))
            {
              // The reset flag makes this a one-shot: after the first telemetry reply from the
              // beacon, its spare digits stay at zero in both current and desired settings.
              iSMCUnit.GetCurrentSettings().SMSSpareDigits = 0;
              iSMCUnit.GetDesiredSettings().SMSSpareDigits = 0;
              iSMCUnit.GetCurrentSettings().SMSSpareDigitResetRequired = false;
            }

            // Calculate the range based on the data received.
            TimeSpan recieveLatency;
            // Also returns the receive latency, which is added to the range timestamp below when
            // the transmit time is found.
            List<IRangeObs> iTelemetryRangeList =Transceivers.RangingDisseminator.TelemetryRanging.CalculateTelemetryRangeObs(iTransceiver, rxTime, sTelemArray, out recieveLatency, iSMCUnit, bIsAugmented, usCycle);

            // Get the maximum transmit pulse length and add onto calculated range & add to the list
            List<ITransmitPulse> iMaxTransmitPulseList = GetTransmitPulseConfigurationForEvent(usCycle);

            // The cycle number is used as the event key for the transmit configuration. Exactly
            // one transmit pulse is required, so zero or several configured pulses produce no
            // telemetry ranges.
            if ((iTelemetryRangeList != null) && (iMaxTransmitPulseList != null) && (iMaxTransmitPulseList.Count == 1))
            {
              for (int itr = 0; itr < iTelemetryRangeList.Count; itr++)
              {
                IUSBLRangeObs itrRange = iTelemetryRangeList[itr] as IUSBLRangeObs;
                if (itrRange != null)
                {
                  // Get new TravelTime here Amend TimeStamp - Amend USBL Vector - Use Earliest Time Stamp.
                  IRangeObs suRange = itrRange.Range;
                  // Non-responder timing: the transmitting transceiver's recorded time for the
                  // range's event sets TimeOfTransmission and TimeStamp, and the pulse delay is
                  // subtracted from the travel time.
                  CalculateAcousticRangeTime(iTransceiver, ref suRange, iMaxTransmitPulseList[0], iMaxTransmitPulseList[0].Channel, false, usCycle, recieveLatency);


                  // Broadcast goes ahead when a transmit time was found, or when the travel time
                  // is zero.
                  if ((suRange.TimeOfTransmission != InstrumentTime.MinValue) || (suRange.TravelTime == TimeSpan.Zero))
                  {
                    double fTurnAroundTime = iSMCUnit.GetCurrentSettings().TurnAroundTime;
                    // An address flagged by the previous reply gets a fixed 320 ms turnaround
                    // once, and the flag is then removed. The node below converts it at 10000
                    // ticks per millisecond, giving 3,200,000 ticks.
                    if (m_TelemetryRangeAvailable.Contains(nSMCAddress))
                    {
                      fTurnAroundTime = 320.0;
                      m_TelemetryRangeAvailable.Remove(nSMCAddress);
                    }
                    // The address is flagged for the next reply when this reply carries RDA1 and
                    // the SMS command setting RDARECEIVEDINTS9 is false.
                    if (bRemoveDataAvailable && TypeIVCommandSet.SMS_Command.RDARECEIVEDINTS9 == false)
                    {
                      m_TelemetryRangeAvailable.Add(nSMCAddress);
                    }

                    // Path from the transceiver to the beacon and back to the same transceiver.
                    // Only the middle node carries the turnaround, so range checks later subtract
                    // it once and halve the result.
                    itrRange.Nodes.Add(new Node(TimeSpan.FromMilliseconds(0), iTransceiver.GetDeviceInstanceUID()));
                    itrRange.Nodes.Add(new Node(new TimeSpan((long)(10000 * fTurnAroundTime)), iSMCUnit.GetDeviceInstanceUID()));
                    itrRange.Nodes.Add(new Node(TimeSpan.FromMilliseconds(0), iTransceiver.GetDeviceInstanceUID()));
                    itrRange.ObsUID = new ObservationUID();

                    List<IDataItem> ObservationList2 = new List<IDataItem> { itrRange };

                    OutputRangeDiags(iTransceiver, ObservationList2, usCycle);

                    int Tag_offset = 173;
                    // Signal level is the amplitude diagnostic plus a fixed offset of 173, minus
                    // the transceiver's telemetry gain. For example, amplitude 20 and gain 40 give
                    // 153.
                    itrRange.SignalLevel = itrRange.Diagnostics.AmplitudeValue + Tag_offset - iTransceiver.GetCurrentSettings().TelemetryGain;  
                    bHasTelemetryRanged = true;
                    iAllTelemetryRanges.Add(iTelemetryRangeList[itr]);
                    // Broadcast observations.

                    iTransceiver.BroadcastObservations(new AcousticObservationEventArgs(ObservationList2, iTransceiver.GetCurrentSettings().AverageSoundSpeed, iTransceiver.GetCurrentSettings().SurfaceSoundSpeed));
                  }

                }
              }
            }
          }
        }
      }

      if (bHasTelemetryRanged)
      {
        // Gain is adjusted using all ranges gathered in this message. The cycle-complete notice is
        // sent after that adjustment, as the existing note requires.
        AutoGainControl.SetGainLevelForTelemetry(iTransceiver, m_Beacons.Values,iAllTelemetryRanges);

        // Cycle Complete event must come after the above for Portal.
        iTransceiver.BroadcastObservations(new CycleCompleteEventArgs(-1));
      }
    }
    #endregion // Telemetry

    #region Parsers
    /// <summary>
    /// Handles responder trigger reports. The delay and event are stored on the beacon whose Base64
    /// UID equals the UID in the message.
    /// </summary>
    private static void ParseResponderInformation(string sDataToParse)
    {
      if (!string.IsNullOrEmpty(sDataToParse))
      {
        if (sDataToParse.Contains("TRG"))
        {
          // The Regex expression will find a match in the string i.e. the TRG DATA.  It will enumerate all the needed named constants as well
          Match iMatch = Trigger_Regex.Match(sDataToParse);

          // Check if the expression has been matched.
          if (iMatch != null)
          {
            // Place matched parameter values into named constants
            string sUID = iMatch.Groups["UID"].Value;
            foreach (KeyValuePair<DeviceUID, IBeacon> kBeacon in m_Beacons)
            {
              IBeacon iBeacon = kBeacon.Value;
              DeviceUID iBeaconUID = kBeacon.Key;
              if (iBeacon != null)
              {
                // Only the first beacon with that UID whose delay and event both parse is updated;
                // parsing failures leave the beacon unchanged and the scan continues.
                if (iBeaconUID.ValueAsBase64String() == sUID)
                {
                  double dDelay = 0.0;
                  int nEvent = 0;
                  bool bDelayParsed = double.TryParse(iMatch.Groups["Delay"].Value, out dDelay);
                  bool bEventParsed = int.TryParse(iMatch.Groups["Event"].Value, out nEvent);
                  if (bDelayParsed && bEventParsed)
                  {
                    // The delay is read as milliseconds. For example, D250 on event 2 gives 250
                    // ms, which GetResponderDelay later returns for ranges of event 2.
                    iBeacon.SetResponderDelay(TimeSpan.FromMilliseconds(dDelay), nEvent);
                    break;
                  }
                }
              }
            }
          }
        }
      }
    }
    /// <summary>
    /// Every known beacon sees every message and decodes whatever telemetry applies to it, so this
    /// runs regardless of which transceiver sent the text.
    /// </summary>
    private static void ParseTelemetry(string sDataToParse)
    {
      foreach (KeyValuePair<DeviceUID, IBeacon> kBeacon in m_Beacons)
      {
        IBeacon iBeacon = kBeacon.Value;
        if (iBeacon != null)
        {
          iBeacon.DecodeTelemetry(sDataToParse);
        }
      }
    }

    /// <summary>
    /// Stamps the cycle index onto the transceiver's receive configuration for the event and onto
    /// the event's transmit configuration. Later lookups only match entries whose cycle index
    /// equals the cycle of the range reply.
    /// </summary>
    private static void AssignBroadcastCycleIndexToReceiveEvent(ITransceiver iTransceiver, DeviceUID deviceUID, int nEventID, int nCycleID)
    {
      // Update Receive configuration with new BRG information
      ConcurrentDictionary<int, ReceiverAcousticInfo> iCurrentReceiveInfo=null;
      if(m_ReceiveAcoustics.TryGetValue(deviceUID,out iCurrentReceiveInfo))
      {
        ReceiverAcousticInfo iInfoForEvent = null;
        if(iCurrentReceiveInfo.TryGetValue(nEventID,out iInfoForEvent))
        {
          iInfoForEvent.CycleIndex = nCycleID;
        }
      }

      // Update Transmit configuration with new BRG information.
      TransmitterAcousticInfo iTransmitterInfo = null;
      if (m_TransmitAcoustics.TryGetValue(nEventID, out iTransmitterInfo))
      { 
        iTransmitterInfo.CycleIndex = nCycleID;
      }
    }

    /// <summary>
    /// Returns null for a null transceiver, which makes every parse step skip its work.
    /// </summary>
    private static DeviceUID GetUID(ITransceiver iTransceiver)
    {
      DeviceUID iUID = null;
      if (iTransceiver != null)
      {
        iUID = iTransceiver.GetTransceiverUID();
      }

      return iUID;
    }

    /// <summary>
    /// TryAdd keeps the first instance registered under a UID; later messages from the same UID do
    /// not replace it.
    /// </summary>
    private static void UpdateTransceiverList(ITransceiver iTransceiver)
    {
      if (iTransceiver != null)
      {
        m_Transceivers.TryAdd(iTransceiver.GetTransceiverUID(), iTransceiver);
      }
    }

    /// <summary>
    /// Publishes the transmit and receive configuration for one event and cycle as diagnostics on
    /// the given device, if it is a Device_Base.
    /// </summary>
    private static void OutputCurrentAcousticConfigurationForEvent(Object tcvr, int nEvent, int nCycle)
    {
      // Transmit information
      OutputTransmitInformation(tcvr, nEvent, nCycle);

      // Receive Information
      OutputReceiveInformation(tcvr, nEvent, nCycle);
    }

    /// <summary>
    /// Lists, for every transceiver whose configuration for the event carries this cycle, the IDs
    /// of its receive channels separated by spaces.
    /// </summary>
    private static void OutputReceiveInformation(Object o, int nEvent, int nCycle)
    {
      foreach (KeyValuePair<DeviceUID, ConcurrentDictionary<int, ReceiverAcousticInfo>> kvp in m_ReceiveAcoustics)
      {
        ReceiverAcousticInfo receiverAcousticInfo = null;
        if ((kvp.Value.TryGetValue(nEvent, out receiverAcousticInfo)) && (receiverAcousticInfo != null) && (receiverAcousticInfo.CycleIndex == nCycle))
        {
          List<IReceivePulse> receivePulses = receiverAcousticInfo.ReceivePulses;
          string configInfo = string.Format("Event {0} Cycle {1} Receive configuration for transceiver {2} is ", receiverAcousticInfo.EventID, receiverAcousticInfo.CycleIndex, receiverAcousticInfo.TransceiverUID);
          for (int iC = 0; iC < receivePulses.Count; iC++)
          {
            if (receivePulses[iC].Channel != null)
            {
              configInfo += receivePulses[iC].Channel.ChannelID.ToString();
              configInfo += " ";
            }
          }

          OutputDiagnostics(o, DeviceEvents.AcousticConfiguration, new List<string> { configInfo });
        }
      }
    }
    /// <summary>
    /// The transmit line is published whenever the event has a configuration, whatever its cycle
    /// index; channel IDs are appended without separators, and missing channels add nothing.
    /// </summary>
    private static void OutputTransmitInformation(Object o, int nEvent, int nCycle)
    {
      TransmitterAcousticInfo transmitAcousticInfo = null;
      if (m_TransmitAcoustics.TryGetValue(nEvent, out transmitAcousticInfo))
      {
        string configInfo = string.Format("Event {0} Cycle {1} Transmit configuration for transceiver {2} is ", nEvent, nCycle, transmitAcousticInfo.TransceiverUID);
        for (int iC = 0; iC < transmitAcousticInfo.TransmitPulses.Count; iC++)
        {
          configInfo += transmitAcousticInfo.TransmitPulses[iC].Channel?.ChannelID.ToString();
        }
        OutputDiagnostics(o, DeviceEvents.AcousticConfiguration, new List<string> { configInfo });
      }
    }

    /// <summary>
    /// Handles broadcast-go messages in the 5G form ("BRG" with Z event and optional # cycle) or
    /// the 6G form ("BR:" with EVT and SQ, both required). It records the transmission time and
    /// starts range recovery for that event.
    /// </summary>
    private static void ParseBroadcastGoInformation(ITransceiver iTransceiver, string sBroadcastGo, InstrumentTime TimeofBRG)
    {
      bool bBroadcastFound = false;
      if (iTransceiver != null)
      {
        Match brEventMatch = null;
        Match BRCycleMatch = null;

        // A message containing "BRG" never reaches the 6G branch, even when it also contains
        // "BR:".
        if (sBroadcastGo.Contains("BRG"))
        {
          if (BREventParser5G.IsMatch(sBroadcastGo))
          {
            brEventMatch = BREventParser5G.Match(sBroadcastGo);
            if (BRCycleParser5G.IsMatch(sBroadcastGo))
            {
              BRCycleMatch = BRCycleParser5G.Match(sBroadcastGo);
            }
            bBroadcastFound = true;
          }
        }
        else if (sBroadcastGo.Contains("BR:") && BREventParser6G.IsMatch(sBroadcastGo) && BRCycleParser6G.IsMatch(sBroadcastGo))
        {
          brEventMatch = BREventParser6G.Match(sBroadcastGo);
          BRCycleMatch = BRCycleParser6G.Match(sBroadcastGo);
          bBroadcastFound = true;
        }
        // For example "BRG Z3 #12" gives event 3 and cycle 12, while "BRG Z3" gives event 3 with
        // cycle Int32.MinValue.
        if (bBroadcastFound)
        {
          int nEventID = System.Convert.ToInt32(brEventMatch.Groups["EventID"].Value);
          int nCycleID = Int32.MinValue;
          if (BRCycleMatch!=null && BRCycleMatch.Groups["CycleID"] != null && !string.IsNullOrEmpty(BRCycleMatch.Groups["CycleID"].Value))
          {
            nCycleID = System.Convert.ToInt32(BRCycleMatch.Groups["CycleID"].Value);
          }

          // Update Transmit configuration with new transmission time
          iTransceiver.SetTransmissionTime(nEventID, TimeofBRG + TimeSpan.FromMilliseconds(FIXED_TRANSCEIVER_DELAY_MILLISECS));
          // Transmission time is the message arrival plus the fixed 30 ms, so a BRG arriving at
          // 10:00:00.000 records 10:00:00.030 for the event.
          iTransceiver.RequestRangeRecovery(nEventID,nCycleID);
          OutputDiagnostics(iTransceiver, DeviceEvents.ReceivedTransceiverMessage, new List<string> { nEventID + " BRG", m_TimeProvider.ConvertToCommonTime(TimeofBRG).ToString("HH:mm:ss.fff") });
        }
      }
    }

    /// <summary>
    /// Handles messages with transmit configuration tokens, either "{IT" or ",IT" inside a
    /// terminated message. The device's transmit parser builds the event configuration, which is
    /// merged into the shared buffer.
    /// </summary>
    private static void ParseTransmitPulseInformation(ITransceiver iTransceiver, string sTransmitConfigurationData, InstrumentTime TimeOfArrival)
    {
      if (sTransmitConfigurationData.Contains("{IT") || (sTransmitConfigurationData.Contains(">") && sTransmitConfigurationData.Contains(",IT")))
      {
        DeviceUID iUID = GetUID(iTransceiver);
        if (iUID != null && m_TransmitConfigParsers.ContainsKey(iUID))
        {
          // Get Transmit Pulses
          TransmitterAcousticInfo TXinfo = m_TransmitConfigParsers[iUID](iUID, sTransmitConfigurationData, iTransceiver.TransceiverBand);
          if (TXinfo != null)
          {
            // The buffer call is made once when the configuration has any transmit pulse; a
            // configuration with no pulses is never stored.
            if (TXinfo.TransmitPulses.Count > 0)
            {
              AddTransmitConfigurationToBuffer(TXinfo);
            }
          }
        }
      }
    }

    /// <summary>
    /// Merges a transmit configuration into m_TransmitAcoustics, which holds one configuration per
    /// event ID. A different transceiver's entry for the same event is either extended or evicted.
    /// The sending transceiver's own entry is replaced, and an absent event is added only when the
    /// configuration is a transmitter.
    /// </summary>
    public static void AddTransmitConfigurationToBuffer(TransmitterAcousticInfo TXinfo)
    {
      if (TXinfo != null)
      {
        bool bFoundTransmitter = false;

        foreach (KeyValuePair<int, TransmitterAcousticInfo> kvp in m_TransmitAcoustics)
        {
          TransmitterAcousticInfo iTXInfo = kvp.Value;
          if (iTXInfo != null)
          {
            // Transmitter configurations from Beacons from multiple Transceivers need to be merged.
            if (iTXInfo.TransceiverUID != TXinfo.TransceiverUID && iTXInfo.EventID == TXinfo.EventID && iTXInfo.Transmitter == true)
            {
              TransmitterAcousticInfo info = null;
              bool bIsResponder = false;
              // When the sender runs in implied responder mode, its pulses are appended to the
              // other transceiver's existing entry. For example, event 5 owned by transceiver A
              // with one pulse gains B's pulse and keeps A as owner.
              if (m_Transceivers.ContainsKey(TXinfo.TransceiverUID) == true)
              {
                ITransceiver iTransceiver = m_Transceivers[TXinfo.TransceiverUID];
                if ((iTransceiver != null) && (iTransceiver.GetCurrentSettings() != null))
                {
                  bIsResponder = iTransceiver.GetCurrentSettings().ImpliedResponderMode;
                }
              }

              if (bIsResponder)
              {
                if (m_TransmitAcoustics.TryGetValue(iTXInfo.EventID, out info))
                {
                  info.TransmitPulses.AddRange(TXinfo.TransmitPulses);
                }

              }
              else if (m_TransmitAcoustics.TryRemove(iTXInfo.EventID, out info))
              {
                continue;
              }
            }

            // Check if the configuration will replace existing configuration data i.e. the configuration is valid for more than one frame.
            if (m_TransmitAcoustics.Count > 0)
            {
              // The same transceiver sending the same event again overwrites its entry, so the
              // newest configuration is used for later frames.
              if (iTXInfo.TransceiverUID == TXinfo.TransceiverUID && iTXInfo.EventID == TXinfo.EventID && iTXInfo.Transmitter == true)
              {
                if (!m_TransmitAcoustics.ContainsKey(TXinfo.EventID))
                {
                  if (!m_TransmitAcoustics.TryAdd(TXinfo.EventID, TXinfo))
                  {
                    continue;
                  }
                  bFoundTransmitter = true;
                  break;
                }
                else
                {
                  m_TransmitAcoustics[TXinfo.EventID] = TXinfo;
                  bFoundTransmitter = true;
                  break;
                }
              }
            }
          }
        }

        // Add the new configuration as this was not previously configured
        if (bFoundTransmitter == false && TXinfo.Transmitter == true && !m_TransmitAcoustics.ContainsKey(TXinfo.EventID))
        {
          // TryAdd can only fail if another thread stored the event after the ContainsKey check;
          // that case is logged and the other entry is kept.
          if (!m_TransmitAcoustics.TryAdd(TXinfo.EventID, TXinfo))
          {
            WindowsEvent.Log("Failed to add transmit configuration for event {0}", TXinfo.EventID);
          }
        }
      }
    }

    /// <summary>
    /// Handles receive configuration tokens, either "{IR" or ",IR:" inside a terminated message,
    /// and stores the parsed configuration for the sending transceiver.
    /// </summary>
    private static void ParseReceivePulseInformation(ITransceiver iTransceiver, string sReceiverData, InstrumentTime TimeOfArrival)
    {
      if (sReceiverData.Contains("{IR") || (sReceiverData.Contains(">") && sReceiverData.Contains(",IR:")))
      {
        if (iTransceiver != null)
        {
          DeviceUID iUID = GetUID(iTransceiver);
          if (iUID != null && m_ReceiverConfigParsers.ContainsKey(iUID))
          {
            ReceiverAcousticInfo rxInfo = m_ReceiverConfigParsers[iUID](iUID, sReceiverData, iTransceiver.TransceiverBand);
            if (rxInfo != null)
            {
              AddReceivePulseToContainer(iUID, rxInfo);
            }
          }
        }
      }
    }

    /// <summary>
    /// Stores the configuration under the transceiver and event, replacing any earlier
    /// configuration for that event, including its cycle index, until a broadcast message stamps a
    /// new one.
    /// </summary>
    private static void AddReceivePulseToContainer(DeviceUID deviceUID, ReceiverAcousticInfo newReceiveInfo)
    {
      //Add the new configuration as this was not previously configured
      try
      {
        ConcurrentDictionary<int, ReceiverAcousticInfo> deviceReceiveConfigurations = m_ReceiveAcoustics.GetOrAdd(deviceUID, new ConcurrentDictionary<int, ReceiverAcousticInfo>());
        if (deviceReceiveConfigurations != null)
        {
          deviceReceiveConfigurations[newReceiveInfo.EventID] = newReceiveInfo;
        }
        else
        {
          WindowsEvent.Log("AddReceivePulseToContainer - deviceReceiveConfigurations == null!");
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    /// <summary>
    /// Sums receive pulses over all transceivers whose configuration for the event carries this
    /// cycle. For example, two transceivers with 2 and 3 pulses give 5 expected ranges.
    /// </summary>
    private static int GetTotalNumberOfExpectedReceivePulsesForEvent(int nEventID, int nCycleID)
    {
      int nReceivePulses = 0;
      foreach (KeyValuePair<DeviceUID, ConcurrentDictionary<int, ReceiverAcousticInfo>> kvp in m_ReceiveAcoustics)
      {
        DeviceUID deviceUID = kvp.Key;
        ConcurrentDictionary<int, ReceiverAcousticInfo> receiveInfos = kvp.Value;
        if (m_ReceiveAcoustics.TryGetValue(deviceUID, out receiveInfos) && receiveInfos != null)
        {
          ReceiverAcousticInfo receiveInfo = null;
          if (receiveInfos.TryGetValue(nEventID, out receiveInfo) && receiveInfo != null && receiveInfo.CycleIndex == nCycleID)
          {
            if (receiveInfo.ReceivePulses != null)
            {
              nReceivePulses += receiveInfo.ReceivePulses.Count;
            }
          }

        }
      }
      return nReceivePulses;
    }

    /// <summary>
    /// Returns a new list, empty when the transceiver, event or cycle does not match. Callers may
    /// modify it without touching stored configurations.
    /// </summary>
    public static List<IReceivePulse> GetReceivePulseConfigurationForEvent(int nEventID, int nCycleIndex, DeviceUID deviceUID)
    {
      List<IReceivePulse> iReceivePulseList = new List<IReceivePulse>();

      try
      {
        ConcurrentDictionary<int, ReceiverAcousticInfo> iReceiveInfos = null;
        if (m_ReceiveAcoustics.TryGetValue(deviceUID, out iReceiveInfos))
        {
          ReceiverAcousticInfo receiveInfo = null;
          if (iReceiveInfos.TryGetValue(nEventID, out receiveInfo))
          {
            if ((receiveInfo != null) && (receiveInfo.CycleIndex == nCycleIndex))
            {
              if (receiveInfo.ReceivePulses != null)
              {
                iReceivePulseList.AddRange(receiveInfo.ReceivePulses);
              }
            }
          }
        }
      }
      catch(Exception ex)
      {
        WindowsEvent.Log(ex);
      }
      return iReceivePulseList;
    }

    /// <summary>
    /// Takes the latest receive window stop time over the event's pulses. For example, stops of
    /// 1200 and 4500 give 4500; 40000 is clamped to the timeout, 30000 with the default setting. No
    /// pulses give 0.
    /// </summary>
    public static double GetMaximumReceiveWindowForAcousticCycle(int nEventID, int nCycleID,DeviceUID transceiverUID)
    {
      double dMaxTravelTime = 0;

      List<IReceivePulse> receivePulses = GetReceivePulseConfigurationForEvent(nEventID, nCycleID, transceiverUID);
      foreach (IReceivePulse rp in receivePulses)
      {
        dMaxTravelTime = Math.Max(rp.AcousticWindowStopTime , dMaxTravelTime);
      }

      // Prevent requests for too large timeouts that could cause errors on the dongle.
      if (dMaxTravelTime > MAX_RR_TIMEOUT)  // ms
      {
        dMaxTravelTime = MAX_RR_TIMEOUT;
      }
      return dMaxTravelTime;
    }

    /// <summary>
    /// Returns the event's transmit pulses only when the stored configuration is marked as a
    /// transmitter. The cycle index is not checked here.
    /// </summary>
    private static List<ITransmitPulse> GetTransmitPulseConfigurationForEvent(int nEventID)
    {
      List<ITransmitPulse> iTransmitPulseList = new List<ITransmitPulse>();

      // Only configured on transceivers.
      TransmitterAcousticInfo transmitAcoustics = null;
      if (m_TransmitAcoustics.TryGetValue(nEventID, out transmitAcoustics) && transmitAcoustics != null && transmitAcoustics.Transmitter)
      {
        if (transmitAcoustics.TransmitPulses != null)
        {
          iTransmitPulseList.AddRange(transmitAcoustics.TransmitPulses);
        }
      }
      return iTransmitPulseList;
    }

    /// <summary>
    /// Returns the owner of the event's transmit configuration only when its cycle index matches.
    /// Otherwise it returns null, which GenerateNodeListForEvent turns into an empty node list.
    /// </summary>
    private static DeviceUID GetTransmittingDeviceUIDForEvent(int nEventID, int nCycle)
    {
      DeviceUID iReturnUID = null;
      try
      {
        TransmitterAcousticInfo info = null;
        if (m_TransmitAcoustics.TryGetValue(nEventID, out info) && info.CycleIndex == nCycle)
        {
          iReturnUID = info.TransceiverUID;
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
      return iReturnUID;
    }

    /// <summary>
    /// Finds the beacon behind a 6G range. Untagged ranges match on reply channel ID and band, then
    /// either on responder trigger or on the beacon's interrogate channel matching one of the
    /// transmit pulses. Tagged ranges match on reply channel tag, and VLCT interrogations also need
    /// identical per-channel delays.
    /// </summary>
    private static IBeacon GetBeaconFrom6GRange(IRangeObs iRange, IList<ITransmitPulse> iTXPulseList=null)
    {
      IBeacon iReceivingBeacon = null;
      foreach (KeyValuePair<DeviceUID, IBeacon> kBeacon in m_Beacons)
      {
        IBeacon iBeacon = kBeacon.Value;
        if (iBeacon != null)
        {
          if (iBeacon.ReplyChannel != null)
          {
            // Only USBL ranges can match when the range has no tag.
            if (string.IsNullOrEmpty(iRange.Tag))
            {
              Frequency_Band replyBand = iBeacon.ReplyChannel.Band;
              if ((iBeacon.ReplyChannel.ChannelID == iRange.ChannelID) && (iRange is IUSBLRangeObs) && ((int)replyBand == iRange.FrequencyBand))
              {
                // Responder-triggered beacons need no transmit pulse, because they are fired by
                // trigger rather than by an acoustic interrogation.
                if ((iBeacon.GetCurrentSettings() != null) && iBeacon.GetCurrentSettings().ResponderTrigger) 
                {
                  iReceivingBeacon = iBeacon;
                  break;
                }
                else
                {
                  foreach (ITransmitPulse TXPulse in iTXPulseList)
                  {
                    if (iBeacon.InterrogateChannel != null)
                    {
                      Frequency_Band interrogateBand = iBeacon.InterrogateChannel.Band;
                      // For the two signal types 0x400 and 0x800, signal type, channel ID and band
                      // must all match. The pulse then takes the beacon's interrogate channel
                      // object, which GetTransmitPulse later compares by equality.
                      if (((int)iBeacon.InterrogateChannel.SignalType == 0x400) || ((int)iBeacon.InterrogateChannel.SignalType == 0x800))
                      {
                        if ((iBeacon.InterrogateChannel.SignalType == TXPulse.Channel.SignalType) && (iBeacon.InterrogateChannel.ChannelID == TXPulse.Channel.ChannelID) && ((int)interrogateBand == TXPulse.FrequencyBand))
                        {
                          TXPulse.Channel = iBeacon.InterrogateChannel;
                          iReceivingBeacon = iBeacon;
                          break;
                        }
                      }
                      else if ((iBeacon.InterrogateChannel.ChannelEnum == TXPulse.Channel.ChannelEnum) && ((int)interrogateBand == TXPulse.FrequencyBand))
                      {
                        iReceivingBeacon = iBeacon;
                        break;
                      }
                    }
                  }
                }
              }
            }
            else
            {
              // Ordinal comparison, so tags differing only in case do not match.
              if (string.CompareOrdinal(iBeacon.ReplyChannel.ChannelTag, iRange.Tag) == 0)
              {
                if (iBeacon.InterrogateChannel is VLCTChannel)
                {
                  // Each transmit pulse's VLCT delay map is compared with the beacon's. A pulse
                  // matches only when both maps have the same size and every key maps to an equal
                  // delay, for example {1:20, 3:40} against {1:20, 3:40}.
                  for (int i = 0; i < iTXPulseList.Count; i++)
                  {
                    VLCTChannel beaconVLCTChannel = iBeacon.InterrogateChannel as VLCTChannel;
                    VLCTChannel pulseVLCTChannel = iTXPulseList[i].Channel as VLCTChannel;
                    var beaconDelays = beaconVLCTChannel.InterrogationChannelListAndDelay;
                    if(pulseVLCTChannel  != null)
                    {
                      var pulseDelays = pulseVLCTChannel.InterrogationChannelListAndDelay;
                      int iMatch = 0;
                      if (pulseDelays.Count == beaconDelays.Count)
                      {
                        foreach (int key in pulseDelays.Keys)
                        {
                          if (beaconDelays.ContainsKey(key) && (pulseDelays[key] == beaconDelays[key]))
                          {
                            ++iMatch;
                          }
                        }
                      }
                      // A pulse whose maps differ in size leaves iMatch at 0, so it still matches
                      // when its own map is empty.
                      if (iMatch == pulseDelays.Count)
                      {
                        iReceivingBeacon = iBeacon;
                        break;
                      }
                    }
                  }
                }
                else
                {
                  iReceivingBeacon = iBeacon;
                }
              }
            }
          }
        }
      }
      return iReceivingBeacon;
    }

    /// <summary>
    /// Finds the beacon behind a receive pulse on non-6G transceivers. The rule depends on the
    /// pulse's channel family: HPR subclasses, SST or OBC reply channels, or any other channel.
    /// </summary>
    private static IBeacon GetBeaconFromRXPulse(IReceivePulse iRXPulse, int nEventID = 0, int nSequenceID = 0)
    {
      IBeacon ReceivingBeacon = null;
      if (iRXPulse != null)
      {
        // HPR: the beacon's reply channel must equal the pulse channel and also be an HPR
        // subclass.
        if (iRXPulse.Channel.ChannelType.IsSubclassOf(typeof(HPRChannel)))
        {
          foreach(KeyValuePair<DeviceUID, IBeacon> kBeacon in m_Beacons)
          {
            IBeacon iBeacon = kBeacon.Value;
            if (iBeacon != null && iBeacon.ReplyChannel != null)
            {
              if ((iBeacon.ReplyChannel as Channel) == (iRXPulse.Channel as Channel))
              {
                if (iBeacon.ReplyChannel.ChannelType.IsSubclassOf(typeof(HPRChannel)))
                {
                  ReceivingBeacon = iBeacon;
                  break;
                }
              }
            }
          }
        }
        else if(iRXPulse.Channel.ChannelType.IsEquivalentTo(typeof(SSTReplyChannel)) || iRXPulse.Channel.ChannelType.IsEquivalentTo(typeof(OBCReplyChannel)))
        {
          // SST and OBC replies can share a reply channel, so the beacon's interrogate channel
          // must also appear among the event's transmit pulses.
          List<ITransmitPulse> transmitPulseList = GetTransmitPulseConfigurationForEvent(nEventID);
          foreach (KeyValuePair<DeviceUID, IBeacon> kBeacon in m_Beacons)
          {
            IBeacon iBeacon = kBeacon.Value;
            if ((iBeacon != null) && (iBeacon.ReplyChannel != null) && ((iBeacon.ReplyChannel as Channel) == (iRXPulse.Channel as Channel)))
            {
              foreach(ITransmitPulse tp in transmitPulseList)
              {
                if((tp.Channel as Channel) == (iBeacon.InterrogateChannel as Channel))
                {
                  ReceivingBeacon = iBeacon;
                  break;
                }
              }
            }
          }
        }
        else
        {
          // Other channels also need the band of the beacon's address to equal the pulse band.
          foreach (KeyValuePair<DeviceUID, IBeacon> kBeacon in m_Beacons)
          {
            IBeacon iBeacon = kBeacon.Value;

            if (iBeacon != null)
            {
              int iFreqBand = (int)iBeacon.Address.ChannelInformation.Band;
              if (iBeacon.ReplyChannel!=null && ((iBeacon.ReplyChannel as Channel) == (iRXPulse.Channel as Channel)) && (iFreqBand == iRXPulse.FrequencyBand))
              {
                ReceivingBeacon = iBeacon;
                break;
              }
            }
          }
        }
      }
      return ReceivingBeacon;
    }

    /// <summary>
    /// Handles broadcast initialisation messages. Any text containing "BR", including BRG and BR:,
    /// is offered to the transceiver's broadcast parser, whose event and cycle are stamped onto the
    /// stored configurations.
    /// </summary>
    private static void ParseBroadcastInformation(ITransceiver iTransceiver, string sReceivedData, InstrumentTime TimeOfArrival)
    {
      // Not all transceivers will have a BR: or BRG: information
      if (sReceivedData.Contains("BR"))
      {
        if (iTransceiver != null)
        {
          DeviceUID iUID = GetUID(iTransceiver);

          if (iUID != null)
          {
            BroadcastConfiguration parser = null;
            if (m_BroadcastInitParser.TryGetValue(iUID, out parser))
            {
              // Get BR Information
              BroadcastInitialiseInfo iBroadcastInfo = parser(iUID, sReceivedData);

              if (iBroadcastInfo != null)
              {
                AssignBroadcastCycleIndexToReceiveEvent(iTransceiver, iUID, iBroadcastInfo.EventID, iBroadcastInfo.CycleIndex);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns the first pulse whose channel equals the given channel through Equals, or null; a
    /// null channel therefore matches nothing.
    /// </summary>
    private static ITransmitPulse GetTransmitPulse(List<ITransmitPulse> transmitPulseList,IChannel interrogateChannel)
    {
      ITransmitPulse tp=null;
      for (int iT = 0; iT < transmitPulseList.Count; iT++)
      {
        if (transmitPulseList[iT].Channel.Equals(interrogateChannel))
        {
          tp = transmitPulseList[iT];
          break;
        }
      }
      return tp;
    }
    /// <summary>
    /// Turns a range reply into observations. It pairs each configured receive pulse with the range
    /// at the same position, finds the beacon or implied responder, corrects the travel time,
    /// builds nodes, adds pulse-position data, then limits and broadcasts the result. Pulse counts
    /// decide when the cycle is complete.
    /// </summary>
    private static void ParseRangeReceivedInformation(ITransceiver iTransceiver, string sReceivedData, InstrumentTime TimeOfArrival, bool bIsAugmented = false, DeviceUID originatorUID = null)
    {
      List<IDataItem> ObservationList = new List<IDataItem>();

      // Not all transceivers will have a RR: information
      if (sReceivedData.Contains("{RR") || (sReceivedData.Contains(">") && sReceivedData.Contains(",RR:")))
      {
        if (iTransceiver != null)
        {
          DeviceUID iUID = GetUID(iTransceiver);
          if (iUID != null && m_RangesReceivedParsers.ContainsKey(iUID))
          {
            RangeReceivedInfo iRangeInfo = m_RangesReceivedParsers[iUID](iTransceiver, sReceivedData, TimeOfArrival, bIsAugmented, originatorUID);
            if (iRangeInfo != null)
            {
              int nEventID = iRangeInfo.GetEventID();
              int nCycle = iRangeInfo.GetCycleIndex();
              List<IRangeObs> iRangeObsList = iRangeInfo.GetRangeObservations();

              // Both lists come from stored configuration. The receive pulses must already carry
              // this cycle index, from an earlier broadcast message, or the list is empty and no
              // ranges are produced.
              List<IReceivePulse> iReceivePulseList = GetReceivePulseConfigurationForEvent(nEventID, nCycle, iUID);
              List<ITransmitPulse> iTransmitPulseList = GetTransmitPulseConfigurationForEvent(nEventID);

              if ((iReceivePulseList != null) && (iTransmitPulseList != null) && iRangeInfo.IsValid())
              {
                OutputCurrentAcousticConfigurationForEvent(iTransceiver, nEventID, nCycle);
                // A reply for a new event or cycle ends the previous one. If any ranges were
                // counted, a cycle-complete notice goes out and the count restarts before the new
                // expected total is computed.
                if (nEventID != m_currentEvent || nCycle != m_currentCycle)
                {
                  if (m_nReceivedRanges>0)
                  {
                    iTransceiver.BroadcastObservations(new CycleCompleteEventArgs(m_currentEvent));
                    m_nReceivedRanges = 0;
                    OutputDiagnostics(iTransceiver, DeviceEvents.AcousticConfiguration, new List<string> { $"Event {m_currentEvent} Cycle {m_currentCycle} Partial range cycle complete." });

                  }
                  m_currentEvent = nEventID;
                  m_currentCycle = nCycle;
                  // Expected ranges cover every transceiver's receive pulses for this event and
                  // cycle, so a cycle heard by two transceivers completes only after both have
                  // replied.
                  m_requiredRanges = GetTotalNumberOfExpectedReceivePulsesForEvent(nEventID,nCycle);
                  OutputDiagnostics(iTransceiver, DeviceEvents.AcousticConfiguration, new List<string> {$"Event {nEventID} Cycle {nCycle} Expected number of ranges = {m_requiredRanges}"});
                }

                // Receive pulses beyond the number of returned ranges are skipped, so the parser
                // must list ranges in the order of the receive configuration.
                for (int iRP = 0; iRP < iReceivePulseList.Count; iRP++)
                {
                  IReceivePulse iRXPulse = iReceivePulseList[iRP];
                  if (iRXPulse != null)
                  {
                    int nPulseIndex = -1;
                    for (int iPlsIdx = 0; iPlsIdx < iReceivePulseList.Count; iPlsIdx++)
                    {
                      if (iReceivePulseList[iPlsIdx].PulseUID == iRXPulse.PulseUID)
                      {
                        nPulseIndex = iPlsIdx;
                        break;
                      }
                    }

                    // nPulseIndex equals iRP unless two receive pulses share a PulseUID, in which
                    // case the first one's range is used.
                    if (nPulseIndex < iRangeObsList.Count)
                    {
                      IRangeObs iRange = iRangeObsList[nPulseIndex];
                      IBeacon iBeacon = null;
                      // The range's source transceiver decides the lookup: 6G transceivers match
                      // on the range's channel, band and tag, others on the receive pulse's
                      // channel. An unknown source leaves iBeacon null and leads to the implied
                      // responder path.
                      if (iRange.SourceUID != null && m_Transceivers.ContainsKey(iRange.SourceUID as TransceiverDeviceUID) && m_Transceivers[iRange.SourceUID as TransceiverDeviceUID] != null)
                      {
                        if ((m_Transceivers[iRange.SourceUID as TransceiverDeviceUID].GetCurrentSettings() != null) && m_Transceivers[iRange.SourceUID as TransceiverDeviceUID].GetCurrentSettings().Is6GTransceiver)
                        {
                          iBeacon = GetBeaconFrom6GRange(iRange,iTransmitPulseList);
                        }
                        else
                        {
                          iBeacon = GetBeaconFromRXPulse(iRXPulse, nEventID, nCycle);
                        }
                      }
                      if ((iRange != null) && (iBeacon != null))
                      {
                        // Can be used for vendor specific post-processing
                        if (m_PostRangeCalc.ContainsKey(iUID))
                        {
                          // Runs before gain and timing, so any change to the range by the hook
                          // flows into everything below.
                          m_PostRangeCalc[iUID](ref iRange, iRXPulse);
                        }
                        
                        Transceivers.RangingDisseminator.AutoGainControl.SetGainLevelForChannel(iTransceiver, iBeacon, iRange);

                        // The transmit pulse must be on the beacon's interrogate channel; without
                        // one, only responder-triggered beacons continue.
                        ITransmitPulse iTXPulse = GetTransmitPulse(iTransmitPulseList,iBeacon.InterrogateChannel);

                        if (iTXPulse != null || iBeacon.GetCurrentSettings().ResponderTrigger)
                        {
                          TimeSpan recieveLatency;
                          if (iTXPulse != null && iRange.BeaconVectorObs != null && iRange.BeaconVectorObs.Vector != null)
                          {
                            var x = iRange.BeaconVectorObs;
                            x.Vector.DirectionSD = TypeIVCommandSet.RR_Command.GetDirectionSD(x.Diagnostics.CrossCorrelationValue, x.Diagnostics.SignalToNoiseValue, iTXPulse.Channel, iBeacon as IDevice, 26000.0, 1500.0);
                          }

                          // No telemetry latency applies to acoustic ranges.
                          recieveLatency = TimeSpan.MinValue;

                          // Responder-triggered beacons take their delay from the last TRG message
                          // rather than from the transmit pulse.
                          CalculateAcousticRangeTime(iTransceiver, ref iRange, iTXPulse, iBeacon.ReplyChannel, iBeacon.GetCurrentSettings().ResponderTrigger, nCycle, recieveLatency);


                          // Only positive travel times update the wakeup tone schedule. The
                          // transmitting transceiver's recorded transmit time is used when known,
                          // otherwise the current time.
                          if (iRange.TravelTime.TotalMilliseconds > 0)
                          {
                            InstrumentTime TimeOfBRG = (InstrumentTime)PCInstrumentTime.Now;
                            DeviceUID iTXUID = GetTransmittingDeviceUIDForEvent(nEventID, nCycle);
                            if ((iTXUID != null) && (m_Transceivers.ContainsKey(iTXUID)))
                            {
                              TimeOfBRG = m_Transceivers[iTXUID].GetTransmissionTime(iRange.EventID);
                            }
                            WakeupToneControl.SetInterrogationTime(iBeacon.GetCurrentSettings().DeviceUID, m_TimeProvider.ConvertToPCInstrumentTime(TimeOfBRG));
                          }

                          // The observation takes the receive pulse's UID so it can be traced back
                          // to its configured pulse.
                          iRange.ObsUID = iRXPulse.PulseUID;
                          // int.MinValue means the parser gave no channel, so the receive pulse's
                          // channel ID fills it.
                          if (iRange.ChannelID == int.MinValue)
                          {
                            iRange.ChannelID = iRXPulse.Channel.ChannelID;
                          }
                          GenerateNodeListForEvent(iTransceiver, ref iRange, iBeacon, iTransceiver.GetTransceiverUID(), nEventID, nCycle);
                          // Pulse-position data is only decoded for reply types other than the
                          // plain vertical, raw and disabled types.
                          if ((iBeacon.GetCurrentSettings().DataReplyType != CompattDataReplyType.cdrtVerticalReply) &&
                              (iBeacon.GetCurrentSettings().DataReplyType != CompattDataReplyType.cdrtRawReply) &&
                              (iBeacon.GetCurrentSettings().DataReplyType != CompattDataReplyType.DisablePPReplies))
                          {
                            CalculatePulsePositionData(iTransceiver, iBeacon, iTransceiver.GetTransceiverUID(), iTXPulse, iReceivePulseList, iRange, ref iRangeObsList, ref ObservationList, nEventID, nCycle);
                          }

                          // An empty node list means a node had no UID, and the range is dropped.
                          if (iRange.Nodes.Count > 0)
                            ObservationList.Add(iRange);
                        }
                      }
                      else if ((iRange != null) && (iBeacon == null))
                      {
                        // No beacon owns this channel, so the pulse is checked against every
                        // transceiver's implied responder channel; a match treats the range as a
                        // responder reply from that transceiver.
                        ITransceiver iTX = GetTransceiverFromTransmitChannel(iRXPulse.Channel);

                        if (iTX != null)
                        {
                          ITransmitPulse iTXPulse = GetTransmitPulse(iTransmitPulseList, iTX.GetCurrentSettings().ImpliedResponderChannel);

                          if (iTXPulse != null)
                          {
                            TimeSpan receiveLatency = TimeSpan.MinValue;
                            // Timed as a responder range on the implied responder channel, so any
                            // beacon sharing that reply channel supplies the delay and latency.
                            CalculateAcousticRangeTime(iTransceiver, ref iRange, iTXPulse, iTX.GetCurrentSettings().ImpliedResponderChannel, true, nCycle, receiveLatency);
                            iRange.ObsUID = iRXPulse.PulseUID;
                            GenerateNodeListForEvent(iTX, ref iRange, null, iTransceiver.GetTransceiverUID(), nEventID, nCycle);

                            if (iRange.Nodes[0] != null)
                            {
                              ObservationList.Add(iRange);
                            }
                          }
                          else
                          {
                            WindowsEvent.Log("Could not find transmitting transceiver when trying to calculate implied responder range.", EventLogEntryType.Warning);
                          }
                        }
                      }
                      else
                      {
                        // Probably not a problem, but this happens when another acoustic product on the same frequency schedule transmits an interrogation.
                        WindowsEvent.Log("No beacon or transceiver configured on detected acoustic pulse, unable to determine origin of signal.", System.Diagnostics.EventLogEntryType.Information);
                      }
                    }
                  }
                }

                if (ObservationList.Count > 0 && iTransceiver != null)
                {
                  OutputRangeDiags(iTransceiver, ObservationList, nCycle);

                  // Transceiver max ranges - Limit the number of published observations to match the limits of the dongle
                  var output = GetRangesWithinDongleLimit(iTransceiver, ObservationList);
                  // Only ranges inside the product limit are broadcast, while the maximum range
                  // check below sees all of them.
                  if( output.Count > 0)
                  {
                    // Broadcast observations.
                    iTransceiver.BroadcastObservations(new AcousticObservationEventArgs(output, iTransceiver.GetCurrentSettings().AverageSoundSpeed, iTransceiver.GetCurrentSettings().SurfaceSoundSpeed));
                  }

                  // Runs after broadcast and may raise or clear the maximum range alarm for this
                  // transceiver.
                  CheckIfObservationsAreApproachingMaxRange(iTransceiver, ObservationList);

                }

                // Adds the number of configured receive pulses, not the number of observations
                // produced, so timed-out or unmatched pulses still count toward completion.
                m_nReceivedRanges += iReceivePulseList.Count;
              }

              // For example, with 4 expected ranges, replies of 2 and 2 reach 4. The event's
              // receive and transmit configuration is then removed and the cycle-complete notice
              // sent.
              if (m_nReceivedRanges == m_requiredRanges && m_nReceivedRanges>0 && m_requiredRanges>0)
              {
                RemoveRXConfigurationForEvent(nEventID, nCycle);
                RemoveTXConfigurationForEvent(nEventID, nCycle);

                iTransceiver.BroadcastObservations(new CycleCompleteEventArgs(nEventID));
                OutputDiagnostics(iTransceiver, DeviceEvents.AcousticConfiguration, new List<string> { $"Event {nEventID} Cycle {nCycle} is COMPLETE range = {m_nReceivedRanges}" });
                m_nReceivedRanges = 0;
              }
              else if (m_nReceivedRanges>m_requiredRanges)
              {
                OutputDiagnostics(iTransceiver, DeviceEvents.AcousticConfiguration, new List<string> { $"Event {nEventID} Cycle {nCycle} Received too many ranges." });
                m_nReceivedRanges=0;
              }
            }
          }
        }
      }
    }
    #endregion // Parsers

    #region Post Processing Range Observations

    /// <summary>
    /// Converts each valid range to metres and raises the alarm when any comes within 10% of the
    /// transceiver's maximum range. It clears the alarm when none does.
    /// </summary>
    private static void CheckIfObservationsAreApproachingMaxRange(ITransceiver iTransceiver, List<IDataItem> iObservationList)
    {
      if (iTransceiver != null && iObservationList != null && iObservationList.Count > 0)
      {
        try
        {
          uint maxRange = iTransceiver.GetCurrentSettings().MaximumRange;
          double soundSpeed = iTransceiver.GetCurrentSettings().AverageSoundSpeed;
          // The alarm margin is 10% of the maximum range, for example 100 m for a 1000 m limit.
          double percentage = maxRange * 0.1;
          bool bSendAlarm = false;

          for (int iOBS = 0; iOBS < iObservationList.Count; ++iOBS)
          {
            IRangeObs iRangeObs = iObservationList[iOBS] as IRangeObs;

            if (iRangeObs != null)
            {
              if (iRangeObs.TravelTimeValid)
              {
                double ThisRange = iRangeObs.TravelTime.TotalSeconds * soundSpeed;

                // Three or more nodes mean a two-way path: the middle node's turnaround is
                // removed, then the distance is halved. For example, 1.3 s at 1500 m/s with 0.05 s
                // turnaround gives (1950 − 75) / 2 = 937.5 m.
                if (iRangeObs.Nodes.Count > 2)
                {
                  ThisRange = ThisRange - (iRangeObs.Nodes[1].TurnAroundTime.TotalSeconds * soundSpeed); // For SST/CCST
                  ThisRange = ThisRange / 2;
                }
                else
                {
                  // Two nodes mean a one-way path, with the first node's turnaround removed.
                  ThisRange = ThisRange - (iRangeObs.Nodes[0].TurnAroundTime.TotalSeconds * soundSpeed); // For CID
                }

                double index = maxRange - ThisRange;
                m_AccumulatedDifference += Math.Abs(ThisRange - m_CurrentRange);
                m_CurrentRange = ThisRange;
                // With a 1000 m limit, 937.5 m leaves 62.5 m, which is inside the 100 m margin, so
                // the alarm is sent and no further ranges are checked.
                if (index <= percentage)
                {
                  bSendAlarm = true;
                  break;
                }
              }
            }
          }

          // Called even when no range qualified, so the latch can be cleared.
          PublishMaxRangeAlarm(iTransceiver, bSendAlarm);
        }
        catch (Exception ex)
        {
          WindowsEvent.Log(ex.Message);
        }
      }
    }
    /// <summary>
    /// Keeps only range observations shorter than the product's maximum operating range, computed
    /// with the larger of average and surface sound speed. Other data items and longer ranges are
    /// dropped, and each dropped range is reported as a diagnostic.
    /// </summary>
    private static List<IDataItem> GetRangesWithinDongleLimit(ITransceiver iTransceiver, List<IDataItem> iAllObservationList)
    {
      List<IDataItem> iObservationList = new List<IDataItem>();
      if (iTransceiver != null && iAllObservationList != null && iAllObservationList.Count > 0)
      {
        try
        {
          // Use whichever is greater between average sound and surface.
          double soundSpeed = iTransceiver.GetCurrentSettings().AverageSoundSpeed > iTransceiver.GetCurrentSettings().SurfaceSoundSpeed ? iTransceiver.GetCurrentSettings().AverageSoundSpeed : iTransceiver.GetCurrentSettings().SurfaceSoundSpeed;
          // Same distance conversion as the maximum range check. For example, 1.0 s one-way with
          // no turnaround at 1520 m/s is 1520 m.
          foreach (IDataItem iObs in iAllObservationList)
          {
            IRangeObs iRangeObs = iObs as IRangeObs;
            if (iRangeObs != null)
            {
              double ThisRange = iRangeObs.TravelTime.TotalSeconds * soundSpeed;

              if (iRangeObs.Nodes.Count > 2)
              {
                ThisRange = ThisRange - (iRangeObs.Nodes[1].TurnAroundTime.TotalSeconds * soundSpeed); // For SST/CCST
                ThisRange = ThisRange / 2;
              }
              else
              {
                ThisRange = ThisRange - (iRangeObs.Nodes[0].TurnAroundTime.TotalSeconds * soundSpeed); // For CID
              }

              UInt32 dongleMax = ProductSettings.GetMaximumOperatingRangePossible();
              // The comparison is strict, so a range exactly at the limit is dropped.
              if (ThisRange < ProductSettings.GetMaximumOperatingRangePossible())
              {
                iObservationList.Add(iObs);
              }
              else
              {
                OutputDiagnostics(iTransceiver, DeviceEvents.MaximumConfiguredRangeIgnoredSystemMaximumImposed, new List<string> { $"{iRangeObs.ChannelID}", $"{dongleMax}" });
              }
            }
          }
        }
        catch (Exception ex)
        {
          WindowsEvent.Log(ex.Message);
        }
      }
      return iObservationList;
    }
    /// <summary>
    /// Publishes the maximum range alarm once per transceiver until it is cleared. A new alarm
    /// first publishes a clear and then an alarmed state with a message saying whether the range is
    /// approaching or beyond the limit.
    /// </summary>
    private static void PublishMaxRangeAlarm(ITransceiver iTransceiver, bool bSendAlarm)
    {
      if (iTransceiver != null)
      {
        bool bAlarmSent = false;
        DeviceUID iUID = iTransceiver.GetTransceiverUID();
        if (bSendAlarm)
        {
          string alarmInfo = string.Empty;
          if (m_CurrentRange <= iTransceiver.GetCurrentSettings().MaximumRange)
          {
            alarmInfo = String.Format("{0} measured a range of {1:0}m this is approaching the maximum specified limit of {2}m.", GetDeviceNameFromUID(iTransceiver.GetTransceiverUID()), m_CurrentRange, iTransceiver.GetCurrentSettings().MaximumRange);
          }
          else
          {
            alarmInfo = String.Format("{0} measured a range of {1:0}m this is beyond the maximum specified limit of {2}m.", GetDeviceNameFromUID(iTransceiver.GetTransceiverUID()), m_CurrentRange, iTransceiver.GetCurrentSettings().MaximumRange);
          }

          // A transceiver with no latch entry, or with the latch false, is alarmed; while the
          // latch is true, repeats are suppressed.
          if (!m_TransceiverMaxAlarmSentList.TryGetValue(iUID, out bAlarmSent) || (bAlarmSent == false))
          {
            ((Transceiver_Base)iTransceiver).PublishAlarm(DeviceAlarms.MaximumConfiguredRangeIndicatorActive, DeviceAlarmState.CleardDown);
            ((Transceiver_Base)iTransceiver).PublishAlarm(DeviceAlarms.MaximumConfiguredRangeIndicatorActive, DeviceAlarmState.Alarmed, new List<string> { alarmInfo });
            m_TransceiverMaxAlarmSentList[iUID] = true;
          }
        }
        else
        {
          // Clearing happens only for a transceiver previously alarmed, so transceivers never
          // alarmed publish nothing.
          if (m_TransceiverMaxAlarmSentList.TryGetValue(iUID, out bAlarmSent))
          {
            if (bAlarmSent == true)
            {
              ((Transceiver_Base)iTransceiver).PublishAlarm(DeviceAlarms.MaximumConfiguredRangeIndicatorActive, DeviceAlarmState.CleardDown);
              m_TransceiverMaxAlarmSentList[iUID] = false;
            }
          }
        }
      }
    }
    #endregion Post Processing Range Observations



    /// <summary>
    /// Publishes one diagnostic line per range, shaped by node count: two-way with the beacon's
    /// turnaround, one-way, or a data pulse. Ranges with no travel time also raise a failed-range
    /// event and increment the timeout counter.
    /// </summary>
    private static void OutputRangeDiags(ITransceiver iTransceiver, List<IDataItem> iRangeObsList,int nCycle)
    {
      string sLogIt = string.Empty;
      ITimeProvider provider = m_TimeProvider;
      string sOutputString = string.Empty;
      foreach (IDataItem obs in iRangeObsList)
      {
        IRangeObs iRangeObs = obs as IRangeObs;
        if (iRangeObs != null)
        {
          bool isCovertModeCompatt = false;
          // A two-way range's beacon is the middle node, and its covert mode suppresses all output
          // for that range.
          if (iRangeObs.Nodes.Count > 2)  // If the Range obs is a TTR, it should have 3 nodes.
          {
            isCovertModeCompatt = GetCovertMode(iRangeObs.Nodes[1].NodeID);
            string sRouteName = string.Format("Direct (2-Way)");
            // Indirect when the receiving node differs from the transmitting node.
            if ((iRangeObs.Nodes.Count >= 3) && (iRangeObs.Nodes[0].NodeID != iRangeObs.Nodes[2].NodeID))
            {
              sRouteName = string.Format("Indirect (2-Way)");
            }
            sLogIt = string.Format("Event {0}, Cycle {1}, Range : {2:F3}ms, TAT : {3}ms Nodes : ({4} => {5} => {6}), Valid : {7}, {8}, {9}", iRangeObs.EventID, nCycle, iRangeObs.TravelTime.TotalMilliseconds, GetTurnAroundTime(iRangeObs.Nodes[1].NodeID), GetDeviceNameFromUID(iRangeObs.Nodes[0].NodeID), GetDeviceNameFromUID(iRangeObs.Nodes[1].NodeID), GetDeviceNameFromUID(iRangeObs.Nodes[2].NodeID), iRangeObs.TravelTimeValid.ToString(), sRouteName, provider.ConvertToCommonTime(iRangeObs.TimeStamp).ToString("HH:mm:ss.fff"));
            sOutputString = string.Format("{0}", GetDeviceNameFromUID(iRangeObs.Nodes[1].NodeID));
          }
          else if (iRangeObs.Nodes.Count==2)  //If the range obs is a navigation range, it should have 2 nodes
          {
            string sRouteName = string.Format("Direct (1-Way)");
            sLogIt = string.Format("Range : {0:F3}ms, TAT : {1}ms, Nodes : ({2} => {3}), Valid : {4}, {5}, {6}", iRangeObs.TravelTime.TotalMilliseconds, GetTurnAroundTime(iRangeObs.Nodes[0].NodeID), GetDeviceNameFromUID(iRangeObs.Nodes[0].NodeID), GetDeviceNameFromUID(iRangeObs.Nodes[1].NodeID), iRangeObs.TravelTimeValid.ToString(), sRouteName, provider.ConvertToCommonTime(iRangeObs.TimeStamp).ToString("HH:mm:ss.fff"));
            sOutputString = string.Format("{0}", GetDeviceNameFromUID(iRangeObs.Nodes[0].NodeID));
          }
          else
          {
            sLogIt = string.Format("TravelTime : {0}ms Validity : {1} - Data Pulse", iRangeObs.TravelTime.TotalMilliseconds, iRangeObs.TravelTimeValid.ToString());
            sOutputString = sLogIt;
          }
            
          if (isCovertModeCompatt == false)
          {
            // Report that the range could not be calculated.
            if (iRangeObs.TravelTime.TotalMilliseconds <= 0.0)
            {
              OutputDiagnostics(iTransceiver, DeviceEvents.FailedToCalculateRange, new List<string> { sOutputString });
              UsageCounterManager.IncrementCounter(Category.Timeouts);
            }

            OutputDiagnostics(iTransceiver, DeviceEvents.AcousticConfiguration, new List<string> { sLogIt });
          }
        }
      }
    }
    /// <summary>
    /// Unknown devices report double.MaxValue, which then appears in the diagnostic text.
    /// </summary>
    private static double GetTurnAroundTime(DeviceUID deviceUID)
    {
      double dReturnValue = double.MaxValue;
      IBeacon beacon = null;

      if (m_Beacons.TryGetValue(deviceUID, out beacon) && (beacon != null))
      {
        dReturnValue = beacon.TurnAroundTime;
      }

      return dReturnValue;
    }

    private static bool GetCovertMode(DeviceUID deviceUID)
    {
      bool bReturnValue = false;
      IBeacon beacon = null;

      if (m_Beacons.TryGetValue(deviceUID, out beacon) && (beacon != null))
      {
        bReturnValue = beacon.CovertMode;
      }

      return bReturnValue;
    }
    /// <summary>
    /// Decodes pulse-position data replies. Each address pulse range is reduced by the responder
    /// delay and then differenced against the previous pulse, starting from the navigation range.
    /// The differences go to the beacon's decoder together with half the navigation travel time.
    /// </summary>
    private static void CalculatePulsePositionData(ITransceiver iTransceiver, IBeacon iBeacon, DeviceUID RXDeviceUID, ITransmitPulse iTXPulse, List<IReceivePulse> iReceivePulseList, IRangeObs iNavRange, ref List<IRangeObs> iAllRanges, ref List<IDataItem> iObsList, int nEvent, int nCycle)
    {
      List<TimeSpan> ppdDifferentialDelayTimes = new List<TimeSpan>();

      if ((iBeacon != null) && (iNavRange != null) && (iNavRange.TravelTime > TimeSpan.FromMilliseconds(0)))
      {
        TimeSpan responderDelay = TimeSpan.FromMilliseconds(0);
        if (iTXPulse != null)
        {
          responderDelay = TimeSpan.FromMilliseconds(iTXPulse.DelayTime);
        }

        //now that we have all the data we can build up the rest of the observations.
        List<int> iRangeAddressIndexList = CalculatePulsePositionAddressIndexes(iTransceiver, iBeacon, iReceivePulseList, iAllRanges);

        // The reference starts at the navigation travel time and moves to each address pulse in
        // turn, so each difference is measured from the pulse before it.
        TimeSpan referenceTravelTime = new TimeSpan(iNavRange.TravelTime.Ticks); //set the reference travel time

        // Index -1 from a channel without a matching pulse, or any out-of-range index, is skipped.
        // Nothing happens when only one range exists.
        foreach (int nRangeIndex in iRangeAddressIndexList)
        {
          if (iAllRanges.Count > 1)
          {
            if ((nRangeIndex > -1) && (nRangeIndex < iAllRanges.Count))
            {
              Transceivers.RangingDisseminator.AutoGainControl.SetGainLevelForChannel(iTransceiver, iBeacon, iAllRanges[nRangeIndex]);

              // Adjust Range for Beacon receive latency in the address pulse - Address Pulse
              TimeSpan responderTravelTime = new TimeSpan(iAllRanges[nRangeIndex].TravelTime.Ticks);


              // Adjust for responder latency in the address pulse.
              if (responderTravelTime > TimeSpan.FromMilliseconds(0))
              {
                TimeSpan responderLatency = TimeSpan.Zero;

                // Without a transmit pulse use the responder delay and latency.
                if (iTXPulse == null)
                {
                  double TaT;
                  // Without a transmit pulse, the beacon's last trigger delay and its latency
                  // remainder are subtracted instead.
                  responderDelay = TimeSpan.FromMilliseconds(GetResponderDelay(iTransceiver, iAllRanges[nRangeIndex],iBeacon.ReplyChannel,0.0,m_TimeProvider,out TaT,out responderLatency));
                  responderTravelTime -= responderLatency;
                }

                // Address ranges are marked invalid so they are not used as navigation ranges.
                responderTravelTime -= responderDelay;
                iAllRanges[nRangeIndex].TravelTime = responderTravelTime;
                iAllRanges[nRangeIndex].TravelTimeValid = false;

                // For example, navigation 800 ms and address pulses at 850 and 910 ms with a 20 ms
                // delay give 830 − 800 = 30 ms, then 890 − 830 = 60 ms.
                TimeSpan diffTime = responderTravelTime - referenceTravelTime;
                ppdDifferentialDelayTimes.Add(diffTime);


                // Copy the navigation range nodes onto the address pulse range.
                foreach (INode iN in iNavRange.Nodes)
                {
                  Node temp = new Node(iN.TurnAroundTime, iN.NodeID);
                  iAllRanges[nRangeIndex].Nodes.Add(temp);
                }
                // Non-6G address ranges take the channel ID of the receive pulse at the same
                // index.
                if ((iTransceiver !=null) && (!iTransceiver.GetCurrentSettings().Is6GTransceiver))
                {
                  iAllRanges[nRangeIndex].ChannelID = iReceivePulseList[nRangeIndex].Channel.ChannelID;
                }
                iObsList.Add(iAllRanges[nRangeIndex]);
              }
              else
              {
                // If no address range then an incorrectly received TTx
                ppdDifferentialDelayTimes.Add(TimeSpan.FromMilliseconds(0));
                // Copy the navigation range nodes onto the address pulse range.
                foreach (INode iN in iNavRange.Nodes)
                {
                  Node temp = new Node(iN.TurnAroundTime, iN.NodeID);
                  iAllRanges[nRangeIndex].Nodes.Add(temp);
                }
                iAllRanges[nRangeIndex].ChannelID = iReceivePulseList[nRangeIndex].Channel.ChannelID;
                iObsList.Add(iAllRanges[nRangeIndex]);
              }
              // For a non-positive pulse, the reference becomes that pulse's unadjusted travel
              // time.
              referenceTravelTime = new TimeSpan(responderTravelTime.Ticks);
            }
          }
        }
        if (ppdDifferentialDelayTimes.Count > 0)
        {
          // Half the navigation travel time, for example 400 ms from 800 ms, is passed with the
          // range timestamp.
          TimeSpan navRangeTwoWayTime = TimeSpan.FromTicks(iNavRange.TravelTime.Ticks / 2);
          iBeacon.DecodeDataReply(ppdDifferentialDelayTimes, navRangeTwoWayTime, iNavRange.TimeStamp);
        }
      }
    }
    /// <summary>
    /// Maps the beacon's pulse-position data channels to indexes. SST replies use the interrogate
    /// channel for HPR beacons and the reply channel otherwise, and CST replies use the reply
    /// channel. The indexes point into the range list for 6G transceivers and into the receive
    /// pulses for others, with -1 when absent.
    /// </summary>
    private static List<int> CalculatePulsePositionAddressIndexes(ITransceiver iTransceiver, IBeacon iBeacon, List<IReceivePulse> iReceivePulses, List<IRangeObs> iAllRanges)
    {
      List<int> iIndexList = new List<int>();
      if (iBeacon != null)
      {
        BeaconProperties iBeaconProperties = iBeacon.GetCurrentSettings();
        List<IChannel> iReceiveChannels = new List<IChannel>();

        if (iBeaconProperties != null)
        {
          // Other reply types yield no channels and so no indexes.
          if (iBeaconProperties.DataReplyType == CompattDataReplyType.cdrtVerticalReplySST)
          {
            if (iBeaconProperties.InterrogateChannel is HPRChannel)
            {
              iReceiveChannels = FrequencyChart.GetPulsePositionDataChannelsForChannel(PulsePositionDataType.SST, iBeaconProperties.InterrogateChannel);
            }
            else
            {
              iReceiveChannels = FrequencyChart.GetPulsePositionDataChannelsForChannel(PulsePositionDataType.SST, iBeaconProperties.ReplyChannel);
            }
          }
          else if (iBeaconProperties.DataReplyType == CompattDataReplyType.cdrtVerticalReply)
          {
            iReceiveChannels = FrequencyChart.GetPulsePositionDataChannelsForChannel(PulsePositionDataType.CST, iBeaconProperties.ReplyChannel);
          }
        }

        if (iTransceiver != null)
        {
          if (iTransceiver.GetCurrentSettings().Is6GTransceiver)
          {
            foreach (IChannel ic in iReceiveChannels)
            {
              iIndexList.Add(iAllRanges.FindIndex(pulse =>
              pulse.ChannelID == ic.ChannelID && pulse.FrequencyBand == (int)ic.Band));
            }
          }
          else
          {
            foreach (IChannel ic in iReceiveChannels)
            {
              iIndexList.Add(iReceivePulses.FindIndex(pulse => (pulse.Channel as Channel) == (ic as Channel)));
            }
          }
        }
      }
      return iIndexList;
    }

    /// <summary>
    /// Sets the transmission time and timestamp from the recorded transmit time, then removes the
    /// transmit delay from the travel time. Responder ranges also use the beacon's trigger delay,
    /// turnaround and latency. Ranges with no positive travel time are left untouched.
    /// </summary>
    private static void CalculateAcousticRangeTime(ITransceiver iTransceiver, ref IRangeObs iRange, ITransmitPulse TXPulse, IChannel iChannel, bool bIsResponderRange, int nCycle, TimeSpan telemetryTime)
    {
      bool bFoundTransmitTime = false;
      ITimeProvider provider = m_TimeProvider;

      double fTXPulseDelayTime = 0.0;
      if (TXPulse != null)
      {
        fTXPulseDelayTime = TXPulse.DelayTime;
      }

      if ((iRange != null) && (iRange.TravelTime > TimeSpan.Zero))
      {
        InstrumentTime timeOfTransmitPulse = InstrumentTime.MinValue;

        foreach (KeyValuePair<DeviceUID, ITransceiver> kvPair in m_Transceivers)
        {
          ITransceiver transceiver = kvPair.Value;
          // Non-responder ranges take the transmit time from the transceiver recorded as owning
          // this event and cycle; without one it stays MinValue and the timestamp is not set.
          if ((transceiver != null) && !bIsResponderRange)
          {
            DeviceUID transceiverUID = transceiver.GetTransceiverUID();
            DeviceUID txDeviceUID = GetTransmittingDeviceUIDForEvent(iRange.EventID, nCycle);
            if (transceiverUID == txDeviceUID)
            {
              timeOfTransmitPulse = transceiver.GetTransmissionTime(iRange.EventID);
              if (bFoundTransmitTime)
              {
                break;
              }
              OutputDiagnostics(transceiver, DeviceEvents.AcousticConfiguration, new List<string> { "Event " + iRange.EventID.ToString() + " BR Time = " + provider.ConvertToCommonTime(timeOfTransmitPulse).ToString("HH:mm:ss.fff") });
              bFoundTransmitTime = true;
              break;
            }
          }
          else
          {
            // Responder ranges use the receiving transceiver's own transmission time for the
            // event, taken on the loop's first pass.
            timeOfTransmitPulse = iTransceiver.GetTransmissionTime(iRange.EventID);
            if (timeOfTransmitPulse != InstrumentTime.MinValue)
            {
              if (bFoundTransmitTime)
              {
                break;
              }
              OutputDiagnostics(iTransceiver, DeviceEvents.AcousticConfiguration, new List<string> { "Event " + iRange.EventID.ToString() + " BR Time = " + provider.ConvertToCommonTime(timeOfTransmitPulse).ToString("HH:mm:ss.fff") });
              bFoundTransmitTime = true;
              break;
            }
          }
        }

        double dRespondertAT = 0.0;
        TimeSpan responderLatency = TimeSpan.Zero;
        if (bIsResponderRange)
        {
          fTXPulseDelayTime = GetResponderDelay(iTransceiver, iRange, iChannel, fTXPulseDelayTime, provider,out dRespondertAT,out responderLatency);
        }

        // Timestamp is transmit time plus raw travel time, plus the telemetry latency when one was
        // given. For example, 10:00:00.030 plus 1200 ms gives 10:00:01.230.
        if (timeOfTransmitPulse != InstrumentTime.MinValue)
        {
          iRange.TimeOfTransmission = timeOfTransmitPulse;
          iRange.TimeStamp = timeOfTransmitPulse + iRange.TravelTime;

          if (telemetryTime != TimeSpan.MinValue)
          {
            iRange.TimeStamp += telemetryTime;
          }
        }

        // For example, 1200 ms travel with a 30 ms pulse delay becomes 1170 ms.
        iRange.TravelTime = iRange.TravelTime - TimeSpan.FromMilliseconds(fTXPulseDelayTime);
        // For a responder with 200 ms delay, 50 ms turnaround and 3 ms latency, 1500 ms travel
        // becomes 1297 ms, and the transmission time moves 253 ms later.
        if (bIsResponderRange)
        {
          iRange.TimeOfTransmission = iRange.TimeOfTransmission + (TimeSpan.FromMilliseconds(fTXPulseDelayTime+dRespondertAT) + responderLatency);
          iRange.TravelTime -= responderLatency; 
        }
        // Negative results are clamped to zero and marked invalid; later steps treat zero travel
        // time as a failed range.
        if (iRange.TravelTime.TotalMilliseconds <= 0.0)
        {
          iRange.TravelTime = TimeSpan.Zero;
          iRange.TravelTimeValid = false;
        }
      }
    }

    /// <summary>
    /// Uses the first beacon whose reply channel equals the given channel. It always returns that
    /// beacon's turnaround and latency, and returns its stored delay for the event when one exists;
    /// otherwise the caller's delay comes back unchanged.
    /// </summary>
    private static double GetResponderDelay(ITransceiver iTransceiver, IRangeObs iRange,IChannel iChannel, double dDelayTime,Ixmebex.Time.ITimeConverter itp,out double TaT,out TimeSpan responderLatencyIntegerMillisecondsRemainder)
    {
      TaT = 0;
      responderLatencyIntegerMillisecondsRemainder = TimeSpan.Zero;
      foreach (KeyValuePair<DeviceUID, IBeacon> kvPair in m_Beacons)
      {
        IBeacon beacon = kvPair.Value;
        if ((beacon != null) && ((beacon.ReplyChannel as Channel) == (iChannel as Channel)))
        {
          TimeSpan responderDelayTimeSpan = beacon.GetResponderDelay(iRange.EventID);
          TaT = beacon.TurnAroundTime;
          responderLatencyIntegerMillisecondsRemainder = beacon.ResponderLatencyIntegerMillisecondsRemainder;
          // MinValue means no trigger delay is stored for the event.
          if (responderDelayTimeSpan != TimeSpan.MinValue)
          {
            Ixmebex.Helpers.PCInstrumentTime timeOfTrigger = beacon.GetTimeOfLastTrigger(iRange.EventID);
            dDelayTime = responderDelayTimeSpan.TotalMilliseconds;
            OutputDiagnostics(iTransceiver, DeviceEvents.AcousticConfiguration, new List<string> { "Event " + iRange.EventID.ToString() + " TRG Time = " + itp.ConvertToCommonTime(timeOfTrigger).ToString("HH:mm:ss.fff") });
          }
          break;
        }
      }
      return dDelayTime;
    }
    /// <summary>
    /// Replaces the range's nodes with the signal path. An interrogated beacon gives transmitter,
    /// beacon and receiver nodes; a responder-triggered beacon gives beacon and receiver; no beacon
    /// gives transceiver and receiver. Only the beacon node carries the turnaround.
    /// </summary>
    private static void GenerateNodeListForEvent(ITransceiver iTransceiver, ref IRangeObs iRangeObs, IBeacon iBeacon,DeviceUID receivingDeviceUID, int nEvent, int nCycle)
    {
      if (iRangeObs != null)
      {
        iRangeObs.Nodes = new List<INode>();

        if (iRangeObs.Nodes != null)
        {
          if (iBeacon != null)
          {
            if (!iBeacon.GetCurrentSettings().ResponderTrigger)
            {
              iRangeObs.Nodes.Add(new Node(TimeSpan.FromMilliseconds(0), GetTransmittingDeviceUIDForEvent(nEvent, nCycle)));
              // Turnaround in milliseconds becomes ticks at 10000 per millisecond, for example 50
              // ms gives 500,000 ticks.
              iRangeObs.Nodes.Add(new Node(new TimeSpan((long)(10000 * iBeacon.TurnAroundTime)), iBeacon.GetDeviceInstanceUID()));
              iRangeObs.Nodes.Add(new Node(TimeSpan.FromMilliseconds(0), receivingDeviceUID));
            }
            else
            {
              iRangeObs.Nodes.Add(new Node(new TimeSpan((long)(10000 * iBeacon.TurnAroundTime)), iBeacon.GetDeviceInstanceUID()));
              iRangeObs.Nodes.Add(new Node(TimeSpan.FromMilliseconds(0), receivingDeviceUID));
            }
          }
          else
          {
            iRangeObs.Nodes.Add(new Node(TimeSpan.FromMilliseconds(0), iTransceiver.GetTransceiverUID()));
            iRangeObs.Nodes.Add(new Node(TimeSpan.FromMilliseconds(0), receivingDeviceUID));
          }
          // Any node without a UID, such as an unknown transmitter for the event and cycle,
          // empties the list so callers drop the range.
          for (int iNode = 0; iNode < iRangeObs.Nodes.Count; iNode++)
          {
            if (iRangeObs.Nodes[iNode].NodeID == null)
            {
              iRangeObs.Nodes.Clear();
              return;
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns the first transceiver whose implied responder channel equals the given channel, or
    /// null.
    /// </summary>
    private static ITransceiver GetTransceiverFromTransmitChannel(IChannel transmitChannel)
    {
      ITransceiver iReturnTransceiver = null;
      foreach (KeyValuePair<DeviceUID, ITransceiver> kvTrancevier in m_Transceivers)
      {
        ITransceiver iTrx = kvTrancevier.Value;
        if (iTrx != null && (iTrx.GetCurrentSettings().ImpliedResponderChannel as Channel) == (transmitChannel as Channel))
        {
          iReturnTransceiver = iTrx;
          break;
        }
      }

      return iReturnTransceiver;
    }

    /// <summary>
    /// Returns an empty string for unknown UIDs; a beacon's address text takes precedence over a
    /// transceiver name under the same UID.
    /// </summary>
    private static string GetDeviceNameFromUID(DeviceUID deviceUID)
    {
      string sDeviceName = string.Empty;
      ITransceiver iTransceiver = null;
      if (m_Transceivers.TryGetValue(deviceUID, out iTransceiver) && (iTransceiver != null))
      {
        sDeviceName = ((Device_Base)iTransceiver).GetComputedDeviceDisplayName();
      }

      IBeacon iBeacon = null;
      if (m_Beacons.TryGetValue(deviceUID, out iBeacon) && (iBeacon != null))
      {
        sDeviceName = iBeacon.Address.ToString();
      }

      return sDeviceName;
    }

    /// <summary>
    /// Forgets all transmit and receive configuration and all transceivers; beacons and registered
    /// parsers are kept.
    /// </summary>
    public static void ClearDownAcoustics()
    {
      RemoveAllTXConfiguration();
      RemoveAllRXConfiguration();
      RemoveAllTransceivers();
    }
    private static void RemoveAllTransceivers()
    {
      m_Transceivers.Clear();
    }
    private static void RemoveAllTXConfiguration()
    {
      m_TransmitAcoustics.Clear();
    }

    private static void RemoveAllRXConfiguration()
    {
      m_ReceiveAcoustics.Clear();
    }

    /// <summary>
    /// Removes the event's transmit configuration only when its cycle index matches, so a
    /// configuration already stamped with a newer cycle survives.
    /// </summary>
    public static void RemoveTXConfigurationForEvent(int nEventID, int nCycleID)
    {
      TransmitterAcousticInfo info = null;
      if (m_TransmitAcoustics.TryGetValue(nEventID, out info) && info!=null)
      {
        if (info.CycleIndex == nCycleID)
        {
          if (m_TransmitAcoustics.TryRemove(nEventID, out info) == false)
          {
            if (info != null)
            {
              WindowsEvent.Log(string.Format("Failed to remove transmit configuration for event {0}", info.EventID));
            }
          }
        }
      }
    }

    /// <summary>
    /// Removes the event's receive configuration from every transceiver without checking the cycle.
    /// </summary>
    public static void RemoveRXConfigurationForEvent(int nEventID, int nCycleID)
    {
      foreach (ConcurrentDictionary<int, ReceiverAcousticInfo> eventReceiverAccousticsForTransceiver in m_ReceiveAcoustics.Values)
      {
        if(eventReceiverAccousticsForTransceiver != null)
        {
          ReceiverAcousticInfo rxInfo = null;
          eventReceiverAccousticsForTransceiver.TryRemove(nEventID, out rxInfo);
        }
      }
    }

    /// <summary>
    /// Iterates a snapshot of the values, so removing entries during the loop does not disturb the
    /// enumeration.
    /// </summary>
    public static void RemoveTXConfigurationsForTransceiver(DeviceUID dUID)
    {
      foreach (TransmitterAcousticInfo TX in m_TransmitAcoustics.Values)
      {
        if ((TX != null)  && (TX.TransceiverUID == dUID))
        {
          TransmitterAcousticInfo info=null;
          if (m_TransmitAcoustics.TryRemove(TX.EventID, out info) == false)
          {
            WindowsEvent.Log(string.Format("Failed to remove transmit configuration for event {0} on transceiver {1}", TX.EventID, TX.TransceiverUID));
          }
        }
      }
    }

    /// <summary>
    /// Drops every receive configuration of the transceiver at once.
    /// </summary>
    public static void RemoveRXConfigurationsForTransceiver(DeviceUID deviceUID)
    {
      ConcurrentDictionary<int, ReceiverAcousticInfo> eventMap = null;
      m_ReceiveAcoustics.TryRemove(deviceUID, out eventMap);
    }
    public static void SetBeaconsUsedInCycle(List<IReceivePulse> iReceivePulseList)
    {
      WakeupToneControl.SetBeaconsUsedInCycle(iReceivePulseList);
    }

    /// <summary>
    /// Passes the current beacon set so wakeup tones can be added to the transmit pulses for this
    /// cycle.
    /// </summary>
    public static void ApplyWakeupTonesIfNeeeded(ITransceiver iTransceiver, ref List<ITransmitPulse> iTransmitPulseList)
    {
      WakeupToneControl.ApplyWakupTonesIfNeeded(m_TimeProvider, ref iTransmitPulseList, m_Beacons);
    }
    /// <summary>
    /// Only Device_Base instances publish; any other object, or null, is ignored.
    /// </summary>
    private static void OutputDiagnostics(Object iDeviceObject, DeviceEvents eEvent, List<string> sParams)
    {
      Device_Base iTrans = iDeviceObject as Device_Base;
      if (iTrans != null)
      {
        iTrans.PublishEvent(eEvent, sParams);
      }
    }
  }
}
