/*
 * Decides, on each scheduler pass, whether and when to send a telemetry update to subsea
 * transponders, and does so only in passive interrogation mode. RunAcoustics collects the beacons
 * whose telemetry transceiver is tracking and derives a spacing from their update rates. It then
 * finds the beacon whose reference frame is due next. From there it either sends a large payload
 * to one queued device or, when the due time is close, groups beacons sharing a wideband
 * interrogate, builds predicted ship and beacon positions, and passes them to the beacon's
 * ScheduleTelemetry. Between passes the task keeps the per-channel last-update map, the
 * large-payload queue, the flag that alternates large and regular updates, the two alarm handles
 * and the rolling event id.
 */
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Ixmebex.Scheduler
{
    /// <summary>
    /// Scheduler task responsible for scheduling telemetry updates
    /// </summary>
    class TelemetryUpdateTask : Task
    {
        #region Fields

        /// <summary>
        /// Task UID used to dump alarms
        /// </summary>
        private UID.DataObjectUID m_Alarm_TrackingNotAvailable;

        /// <summary>
        /// Task UID used to dump alarms
        /// </summary>
        private UID.DataObjectUID m_Alarm_NoTelemetryRangingNoGNSS;

        /// <summary>
        /// Next rolling id for scheduling smes
        /// </summary>
        private ushort m_NextId;

        /// <summary>
        /// Maximum number of Ids used for scheduling sms transforms
        /// </summary>
        private const ushort MaxScheduledSmsId = 99;

        /// <summary>
        /// SMS's that interrogate on the wideband Common Interrogate frequency (so must send large payload)
        /// </summary>
        private readonly List<IBeacon> m_LargeSMSDevices = new List<IBeacon>();

        /// <summary>
        /// Duration of global, scheduled and SMS payload data
        /// </summary>
        private readonly TimeSpan m_GlobalSMSDuration = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// Minimum time between now and a scheduled SMS, if SMS interrogation is required.
        /// </summary>
        private TimeSpan m_SMSTimelineCollisionAvoidanceTime = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Dictionary of the last update time, indexed by interrogate channel, if SMS interrogation is not required (already scheduled)
        /// </summary>
        internal readonly Dictionary<int, PCInstrumentTime> LastTelemetryUpdateTime = new Dictionary<int, PCInstrumentTime>();

        /// <summary>
        /// Indicates if the last scheduled activity was an sms
        /// </summary>
        private bool m_SMSLastScheduled = false;

        /// <summary>
        /// Upper limit on how many beacons that share one wideband interrogate channel are updated
        /// in a single pass. The default of 10 is replaced from the settings store in the
        /// constructor.
        /// </summary>
        private int m_MaxNumberOfSMSsToUpdate = 10;

        /// <summary>
        /// Multiplier applied to the frequency band when generating a channel map index
        /// </summary>
        private static int ChannelMapBandStride = 10000000;

        #endregion

        #region Constructors

        /// <summary>
        /// Construcitng of class
        /// </summary>
        /// <param name="pSystem">Pointer back to ISystem object</param>
        /// <param name="pTimeline">Debug time line object</param>
        /// <param name="pNSHMonitor">The NSHMonitor</param>
        public TelemetryUpdateTask(ISystemInterface pSystem, AcousticTimeline pTimeline, NSHMonitor pNSHMonitor) :
            base(pSystem, pTimeline, pNSHMonitor)
        {
            // The defaults above stay in force only when no settings serializer opens. Once one
            // opens, both values must parse, or Parse throws and the task is not constructed.
            ApplicationSerializer settingsSerializer = ApplicationSerializer.Open(false);
            if (settingsSerializer != null)
            {
                // The stored value is in seconds and may be fractional. With the invariant
                // culture, "2.5" always gives 2.5 s, whatever the machine's locale.
                m_SMSTimelineCollisionAvoidanceTime = TimeSpan.FromSeconds(double.Parse(settingsSerializer.GetSettingsData("Schedule_Settings", "SMSTimelineCollisionAvoidanceTime"), CultureInfo.InvariantCulture));
                m_MaxNumberOfSMSsToUpdate = Int32.Parse(settingsSerializer.GetSettingsData("Schedule_Settings", "MaxNumberOfSMSsToUpdatePerSchedulerIteration"));
            }
        }

        #endregion

        #region Local Methods

        /// <summary>
        /// Used to generate an UID to identify an Int::Int pair.
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="band"></param>
        /// <returns></returns>
        private int GenerateChannelMapIndex(int channel, Ixmebex.Acoustics.Interfaces.Frequency_Band band)
        {
            // Packs band and channel into one dictionary key. For example, a band whose enum value
            // is 3 with channel 12 gives 30000012. Keys stay distinct as long as channel IDs stay
            // below the stride.
            return ChannelMapBandStride * (int)band + channel;
        }

        /// <summary>
        /// Checks if any of the uncloaked devices is a position device
        /// </summary>
        /// <returns></returns>
        private bool IsPositionDeviceAvailable()
        {
            bool positionDeviceAvailable = false;
            // Returns true at the first uncloaked device whose UID is a PositionDeviceUID.
            // ScheduleSMS uses this to choose between raising and clearing the no-GNSS alarm.
            foreach (UID.DeviceUID deviceUid in m_ISystem.ReferenceFrameManager.GetUncloakedDeviceUIDs())
            {
                if (deviceUid is UID.PositionDeviceUID)
                {
                    positionDeviceAvailable = true;
                    break;
                }
            }
            return positionDeviceAvailable;
        }

        /// <summary>
        /// Gets or creates an alarm for TELEMETRY_TRACKING_NOT_AVAILABLE
        /// </summary>
        private void RaiseTrackingNotAvailableAlarm()
        {
            // Without a component UID there is nothing to attach the alarm to, so raising is
            // skipped.
            if (m_ISystem == null || m_ISystem.ComponentUID == null)
                return;

            // Create an alarm if one is not present already
            if (m_Alarm_TrackingNotAvailable == null)
                m_Alarm_TrackingNotAvailable = m_ISystem.RaiseAlarm(new UID.PhysicalObjectUID(m_ISystem.ComponentUID.Value), null, null, AlarmModel.eSeverity.INFO, eSchedulerAlarms.TELEMETERY_TRACKING_NOT_AVAILABLE, new List<string>());
        }

        /// <summary>
        /// Clear an existing alarm from alarm list
        /// Indicate that telemetry tracking is no longer unavailable
        /// </summary>
        private void ClearTrackingNotAvailableAlarm()
        {
            if (m_ISystem == null || m_ISystem.ComponentUID == null)
                return;

            // Clear an alarm if one is present already
            if (m_Alarm_TrackingNotAvailable == null)
                return;

            // Clearing comes before nulling the handle, so the stored handle is the one passed to
            // ClearAlarm. Once it is null, RaiseTrackingNotAvailableAlarm will raise again.
            m_ISystem.ClearAlarm(m_Alarm_TrackingNotAvailable, new UID.PhysicalObjectUID(m_ISystem.ComponentUID.Value), eSchedulerAlarms.TELEMETERY_TRACKING_NOT_AVAILABLE);
            m_Alarm_TrackingNotAvailable = null;
        }

        /// <summary>
        /// The result depends only on the product setting and on the transceiver list, never on the
        /// beacon passed in, so callers may pass null. It is true when telemetry tracking is
        /// supported and any transceiver has a global payload other than String.Empty. A
        /// transceiver whose current settings are null also matches, because the null-conditional
        /// yields null, which differs from String.Empty.
        /// </summary>
        private bool Is6GandGlobalPayload(IBeacon pBeacon)
        {
            bool is6gandSendGlobal = false;

            // The null-conditionals give a null list when the system or device manager is absent,
            // and the later FirstOrDefault then leaves the result false.
            List<ITransceiver> transceivers = m_ISystem?.DeviceManager?.GetDeviceListByType<ITransceiver>();
            if (ProductSettings.SupportsTelemetryTracking)
            {
                if (transceivers?.FirstOrDefault(t => t.GetCurrentSettings()?.SmsGlobalPayload != String.Empty) != null)
                    is6gandSendGlobal = true;
            }

            return is6gandSendGlobal;
        }

        /// <summary>
        /// Extracts a list of Beacons who are incommunication range.
        /// </summary>
        /// <returns></returns>
        private List<IBeacon> GetVisibleBeacons()
        {
            // A beacon is kept only if all of these hold: it is SMS tracking or a global payload
            // applies; its telemetry transceiver is a 6G device; that transceiver is in the relay
            // list; and the transceiver's top-level reference frame is tracking. Beacons that fail
            // any test are dropped silently.
            List<IBeacon> beacons = new List<IBeacon>();

            List<UID.DeviceUID> relayUids = m_ISystem.GetTransceivers(true);
            // Both mobile and reference transponders are scanned. Devices that are not IBeacon are
            // skipped.
            foreach (UID.DeviceUID transponderUid in m_ISystem.GetMobileAndRefTransponders(true))
            {
                IBeacon beacon = m_ISystem.GetDevice(transponderUid) as IBeacon;

                // Ignore any devices that are not SMS tracking!
                if (beacon != null && (beacon.GetCurrentSettings().SmsTrackingEnabled || Is6GandGlobalPayload(beacon)))
                {
                    if (beacon.TelemetryTransceiver != null && m_ISystem.Is6GDevice(beacon.TelemetryTransceiver.GetTransceiverUID()))
                    {
                        // Restricting to transceivers returned by GetTransceivers(true) keeps
                        // updates to beacons that can be reached through an available relay.
                        if (relayUids.Contains(beacon.TelemetryTransceiver.GetTransceiverUID()))
                        {
                            // Skip over if reference frame not ready
                            UID.ReferenceFrameUID topLevelUid = m_ISystem.ReferenceFrameManager.GetTopLevelParent(beacon.TelemetryTransceiver.GetTransceiverUID());
                            Ixmebex.NReferenceFrame.IReferenceFrame referenceFrame = m_ISystem.ReferenceFrameManager.GetReferenceFrame(topLevelUid);
                            if (referenceFrame != null && referenceFrame.GetState() == Tracking.State.Tracking)
                                beacons.Add(beacon);
                        }
                    }
                }
            }

            return beacons;
        }

        /// <summary>
        /// Gets the overall update rate of all sms transponders 
        /// NOTE: This will return a value of 0 if any of the B6GTTs update rates are not similar enough (100ms)
        /// </summary>
        /// <param name="pBeacons"></param>
        /// <returns></returns>
        private TimeSpan GetUpdateRate(List<IBeacon> pBeacons)
        {
            // When time is synchronised, the spacing term is zero. Timing then comes from the sync
            // windows applied in GetEarliestTimeAfterBusy.
            if (m_ISystem.IsTimeSynchronised)
                return TimeSpan.Zero;

            // The set counts distinct interrogate channels, so beacons that share an interrogate
            // count once in the division below.
            HashSet<int> interroagateChannelIds = new HashSet<int>();
            double referenceUpdateTime = double.NaN;

            // N.B no spatial corr here as will offset refrence update rate by spatial corr update rate
            foreach (IBeacon b in pBeacons)
            {
                // The added flag is not used. Only the final size of the set matters.
                int channelMapIndex = GenerateChannelMapIndex(b.InterrogateChannel.ChannelID, b.InterrogateChannel.Band);
                bool added = interroagateChannelIds.Add(channelMapIndex);

                // Uses the beacon's own frame rate rather than its top-level frame, which excludes
                // the spatial correlation time noted above.
                double beaconUpdateTime = m_ISystem.ReferenceFrameManager.GetReferenceFrame(b.GetDeviceInstanceUID()).GetEffectiveUpdateRateSeconds();

                // The first beacon sets the reference rate. A later beacon differing by 0.1 s or
                // more gives zero. For example, 2.0 s and 2.05 s pass, while 2.0 s and 2.1 s
                // return TimeSpan.Zero.
                if (double.IsNaN(referenceUpdateTime))
                    referenceUpdateTime = beaconUpdateTime;
                else if (Math.Abs(referenceUpdateTime - beaconUpdateTime) >= 0.1)
                    return TimeSpan.Zero;
            }

            // No sms transponders
            if (interroagateChannelIds.Count == 0)
                return TimeSpan.Zero;

            // Want all channels to be evenly interleaved over the entire update time
            return TimeSpan.FromSeconds(referenceUpdateTime / interroagateChannelIds.Count);
        }

        /// <summary>
        /// Main scheduling function
        /// </summary>
        /// <returns></returns>
        public override PCInstrumentTime RunAcoustics()
        {
            // The default return is 250 ms ahead. It is returned when nothing is scheduled and no
            // beacon is pending.
            PCInstrumentTime now = PCInstrumentTime.Now + TimeSpan.FromMilliseconds(250);

            InterrogationMode imode = m_ISystem.GetInterrogationMode();

            // Only telemetry track when in passive
            if (imode != InterrogationMode.Telemetry)
            {
                // Leaving passive mode clears both alarms, so no alarm about telemetry tracking
                // stays raised while telemetry tracking is not in use.
                ClearTrackingAlarm();
                ClearTrackingNotAvailableAlarm();
                return now;
            }

            List<IBeacon> pBeacons = GetVisibleBeacons();
            // Computed before the empty check. An empty list gives TimeSpan.Zero.
            TimeSpan updateRate = GetUpdateRate(pBeacons);

            // If no telemetry to update, clear the tracking not available alarm
            if (pBeacons.Count == 0)
                ClearTrackingNotAvailableAlarm();

            // Schedule the next earliest interrogation
            PCInstrumentTime nextEarliestScheduledTime = PCInstrumentTime.MaxValue;
            PCInstrumentTime earliestNewRefUpdate = PCInstrumentTime.MaxValue;
            IBeacon earliestRefTransponder = null;
            bool smsScheduled = false;

            // Selects the beacon whose reference frame update is earliest. The chosen
            // nextEarliestScheduledTime may be later than that update because of the spacing term.
            // A beacon not yet interrogated reports MinValue and so wins, and on ties the first
            // beacon in the list is kept.
            foreach (IBeacon b in pBeacons)
            {
                PCInstrumentTime nextScheduledTime, nextRefUpdate;
                nextScheduledTime = GetNextRefScheduleTime(b.GetDeviceInstanceUID(), updateRate, out nextRefUpdate);

                if (nextRefUpdate < earliestNewRefUpdate)
                {
                    earliestNewRefUpdate = nextRefUpdate;
                    nextEarliestScheduledTime = nextScheduledTime;
                    earliestRefTransponder = b;
                }
            }

            // A large payload is considered only right after a regular update, or when the next
            // regular update is more than the collision-avoidance time away. Together with the
            // m_SMSLastScheduled toggles, this alternates the two kinds of update.
            if (!smsScheduled && (m_SMSLastScheduled || nextEarliestScheduledTime > PCInstrumentTime.Now + m_SMSTimelineCollisionAvoidanceTime))
            {
                // Re-build devices that require large sms payload list
                foreach (IBeacon device in pBeacons)
                {
                    // Queue membership follows each device's LargeSMSPayload setting. Devices not
                    // visible on this pass keep their current membership.
                    if (device == null) continue;
                    BeaconProperties audBeaconProps = device.GetCurrentSettings();
                    bool isExist = m_LargeSMSDevices.Contains(device);
                    if (audBeaconProps.LargeSMSPayload && !isExist)
                        m_LargeSMSDevices.Add(device);
                    else if (!audBeaconProps.LargeSMSPayload && isExist)
                    {
                        bool removed = m_LargeSMSDevices.Remove(device);
                    }
                }

                // The queue is served only when the command flag is false.
                if (m_LargeSMSDevices.Count > 0 && !TypeIVCommandSet.SMS_Command.RDARECEIVEDINTS9)
                {
                    PCInstrumentTime next = PCInstrumentTime.Now;
                    // Passing now twice gives now plus 100 ms, or the next sync window when
                    // synchronised. The payload goes out only if that falls within 200 ms of now.
                    PCInstrumentTime earliestTimeToSchedule = GetEarliestTimeAfterBusy(next, next);
                    if (earliestTimeToSchedule < next + m_GlobalSMSDuration + m_GlobalSMSDuration)
                    {
                        // Takes the head of the queue and removes it. If the device still needs a
                        // large payload, the next pass appends it at the end again, so queued
                        // devices take turns.
                        IBeacon refTransponder = m_LargeSMSDevices[0];
                        m_LargeSMSDevices.Remove(refTransponder);

                        // Cleared so that the next pass only considers another large payload when
                        // the next regular update is far enough away.
                        m_SMSLastScheduled = false;
                        smsScheduled = true;

                        // The reply frequencies to wait for are from the leading spatial correlation beacon.
                        // This allows a user to clearly select a smaller payload trackers input reply frequencies
                        // Using the interrogate frequency.
                        int address = refTransponder.Address.Value;
                        var signalType = refTransponder.Address.ChannelInformation.SignalType;
                        var band = refTransponder.Address.ChannelInformation.Band;
                        Ixmebex.Acoustics.Interfaces.IChannel toUse = null;

                        if (TypeIVCommandSet.SMS_Command.RDARECEIVEDINTS9)
                        {
                            toUse = (Ixmebex.Acoustics.FrequencyChart.GetCommonInterrogateForAddress(address, band))[0];
                        }
                        else
                        {
                            // Interrogate channel derived from the transponder's own address and
                            // band, rather than its configured interrogate channel.
                            toUse = Ixmebex.Acoustics.FrequencyChart.GetIndividualInterrogateChannelForAddress(address, band);
                        }
                        // A single reply entry is built from the transponder's reply channel and
                        // its spatial correlation setting.
                        ChannelInformation info = new ChannelInformation(toUse, 
                            new ReplyChannelInfo(refTransponder.ReplyChannel, 
                            refTransponder.GetCurrentSettings().RequiresSpatialCorrelation));


                        // A large payload update does not record LastTelemetryUpdateTime, so the
                        // regular spacing of channels is not shifted by it.
                        ScheduleSMS(new List<IBeacon>() { refTransponder }, refTransponder, earliestTimeToSchedule, info);
                    }
                }
            }

            // Together with m_GlobalSMSDuration, this sets a 200 ms look-ahead: a regular update
            // due within that window is scheduled now.
            TimeSpan combinedTransmissionDuration = TimeSpan.FromMilliseconds(100);
            PCInstrumentTime currentTime = PCInstrumentTime.Now;

            if (!smsScheduled)
            {
                // For example, a beacon never interrogated has a due time of MinValue. That passes
                // this test, and GetEarliestTimeAfterBusy then moves it to currentTime plus 100
                // ms.
                if (nextEarliestScheduledTime <= currentTime + m_GlobalSMSDuration + combinedTransmissionDuration && earliestRefTransponder != null)
                {
                    PCInstrumentTime earliestTimeToSchedule = GetEarliestTimeAfterBusy(nextEarliestScheduledTime, currentTime);
                    // If the slot is too far ahead, the task returns 200 ms before it. For
                    // example, a slot at current plus 500 ms returns current plus 300 ms, so the
                    // task runs again just in time.
                    if (earliestTimeToSchedule < currentTime + m_GlobalSMSDuration + m_GlobalSMSDuration)
                    {
                        List<IBeacon> refTransponders = new List<IBeacon>();

                        // Fills refTransponders with the group sharing the earliest beacon's
                        // wideband interrogate, or with that beacon alone on a normal channel.
                        ChannelInformation info = GetAllInterrogateChannels(earliestRefTransponder, ref refTransponders);
                        IBeacon maxPowerTransponder = earliestRefTransponder;

                        // Pick the greatest power transceiver, this will be the one we use for updating telemetry as it
                        // is most likely the last link we will be able to maintain.
                        foreach (var refTransponder in refTransponders)
                        {
                            // The highest TelemetryPower among the group is carried over to the
                            // sender below. The earliest beacon is the starting candidate even
                            // when the group excludes it.
                            if (refTransponder.GetCurrentSettings().TelemetryPower > maxPowerTransponder.GetCurrentSettings().TelemetryPower)
                                maxPowerTransponder = refTransponder;
                        }

                        // Send the SMS via the transponder with the shortest activity time, using the greatest power.
                        earliestRefTransponder = refTransponders.FirstOrDefault(e => e.GetCurrentSettings().ActivityTime == refTransponders.Min(t => t.GetCurrentSettings().ActivityTime));

                        // Happens when every beacon on the wideband channel was filtered out.
                        // Nothing is sent and no time is recorded.
                        if (earliestRefTransponder == null)
                            return now;

                        // Only the desired setting is written. The current settings of the sender
                        // are left for the device to update.
                        earliestRefTransponder.GetDesiredSettings().TelemetryPower = maxPowerTransponder.GetCurrentSettings().TelemetryPower;

                        ScheduleSMS(refTransponders, earliestRefTransponder, earliestTimeToSchedule, info);

                        // Record the time of this update against the interrogate channel
                        int channelMapIndex = GenerateChannelMapIndex(info.Interrogate.ChannelID, info.Interrogate.Band);
                        // Keyed by the earliest beacon's interrogate channel.
                        // GetNextRefScheduleTime reads this map to space later updates.
                        LastTelemetryUpdateTime[channelMapIndex] = earliestTimeToSchedule;
                        m_SMSLastScheduled = true;
                    }
                    else
                        now = earliestTimeToSchedule - m_GlobalSMSDuration - m_GlobalSMSDuration;

                    // After a due update is handled or deferred, the method returns here, so the
                    // later return is not reached.
                    return now;
                }
            }

            // Not yet due: returns 100 ms before the due time. When there are no beacons, the 250
            // ms default stands.
            if (earliestRefTransponder != null)
                now = nextEarliestScheduledTime - m_GlobalSMSDuration;

            return now;
        }

        /// <summary>
        /// Schedules a telemetry update, with the predicted positions if they are available, otherwise with an empty payload
        /// </summary>
        /// <param name="transponders"></param>
        /// <param name="transponder"></param>
        /// <param name="eventTime"></param>
        /// <param name="info"></param>
        private void ScheduleSMS(List<IBeacon> transponders, IBeacon transponder, PCInstrumentTime eventTime, ChannelInformation info)
        {
            TypeIVCommandSet.SystemPredictedPositions ssParams = new TypeIVCommandSet.SystemPredictedPositions();
            // On success, positions are sent and the no-GNSS alarm is cleared. On failure, the
            // update is still sent but with an empty position set.
            if (CreateUserParams(transponders, ref ssParams))
            {
                ClearTrackingAlarm();
                ScheduleTelemetryUpdate(transponder, eventTime, ssParams, info);
            }
            else
            {
                UID.PhysicalObjectUID physicalUid = new UID.PhysicalObjectUID(m_ISystem.ComponentUID.Value);
                bool isSMSTracking = false;
                // Any member of the group that is SMS tracking counts, not only the sender.
                isSMSTracking = transponder.GetCurrentSettings().SmsTrackingEnabled;

                if (!isSMSTracking)
                {
                    foreach (var b in transponders)
                    {
                        if (b.GetCurrentSettings().SmsTrackingEnabled)
                        {
                            isSMSTracking = true;
                            break;
                        }
                    }
                }

                // Raised once, and only when no position device exists and SMS tracking is
                // involved. While that alarm is up and the condition still holds, neither branch
                // runs and the alarm stays.
                if (!IsPositionDeviceAvailable() && m_Alarm_NoTelemetryRangingNoGNSS == null && isSMSTracking)
                {
                    List<string> args = new List<string>();
                    m_Alarm_NoTelemetryRangingNoGNSS = m_ISystem.RaiseAlarm(physicalUid, null, null, AlarmModel.eSeverity.Error, eSchedulerAlarms.NO_TELEMETRY_RANGING_NO_GNSS, args);
                }
                else if (IsPositionDeviceAvailable() || !isSMSTracking)
                    ClearTrackingAlarm();
                // A fresh SystemPredictedPositions is passed, so partial data that
                // CreateUserParams wrote into ssParams is not sent.
                ScheduleTelemetryUpdate(transponder, eventTime, new TypeIVCommandSet.SystemPredictedPositions(), info);
            }
        }

        private void ScheduleTelemetryUpdate(IBeacon pBeacon, PCInstrumentTime pScheduleTime, TypeIVCommandSet.SystemPredictedPositions pUserParams, ChannelInformation pInfo)
        {
            // Without product support nothing is sent and the not-available alarm is raised.
            // Otherwise that alarm is cleared before scheduling.
            if (!ProductSettings.SupportsTelemetryTracking)
            {
                RaiseTrackingNotAvailableAlarm();
                return;
            }

            ClearTrackingNotAvailableAlarm();

            // Update sms schedule
            pBeacon.ScheduleTelemetry(pScheduleTime, pUserParams, pInfo.Interrogate, pInfo.Replies, (ushort)(SmsEventIdOffset.Offset + m_NextId++));
            // The counter runs from 0 to 99. For example, at 99 the id uses offset plus 99, the
            // counter becomes 100, and it is reset to 0.
            if (m_NextId > MaxScheduledSmsId)
            {
                m_NextId = 0;
            }
        }

        /// <summary>
        /// Create the Parameter for sms - With spatial correlation!
        /// </summary>
        /// <param name="pBeaconList"></param>
        /// <param name="pUserParams"></param>
        /// <returns></returns>
        private bool CreateUserParams(List<IBeacon> pBeaconList, ref TypeIVCommandSet.SystemPredictedPositions pUserParams)
        {
            // Returns true only if at least one beacon position is valid. The ship entry alone
            // does not count.
            if (pBeaconList == null || pBeaconList.Count == 0)
                return false;

            bool userParamsCreated = false;
            // The ship position comes from the top-level frame of the first beacon's telemetry
            // transceiver.
            ITransceiver transceiver = pBeaconList[0].TelemetryTransceiver;
            if (transceiver == null)
                return false;

            UID.ReferenceFrameUID uid = m_ISystem.ReferenceFrameManager.GetTopLevelParent(transceiver.GetTransceiverUID());
            // An invalid ship prediction skips all beacons and returns false.
            Ixmebex.Observations.ILatLongObs positionResult = m_ISystem.PredictPositon(uid);
            if (positionResult != null && positionResult.Valid)
            {
                CommonTime positionTimeStamp = m_ISystem.TimeProvider.ConvertToCommonTime(positionResult.TimeStamp);
                // The ship entry uses address 0 with zeroed trailing fields. Altitude is passed
                // negated.
                pUserParams.Ship = new TypeIVCommandSet.LatLongPositionParameters(
                    positionTimeStamp, 0, positionResult.Latitude, positionResult.Longitude,
                    -positionResult.Altitude, positionResult.HorizontalPositionSD, positionResult.VerticalPositionSD,
                    0, 0);

                pUserParams.Beacons = new List<TypeIVCommandSet.LatLongPositionParameters>();

                // Add position data for all transponders
                foreach (IBeacon transponder in pBeaconList)
                {
                    // Each beacon is predicted from its own device UID. Beacons with no valid
                    // prediction are left out, and the remaining ones are still sent.
                    Ixmebex.Observations.ILatLongObs positionResultB = m_ISystem.PredictPositonUsingSprintFilter(transponder.GetDeviceInstanceUID());
                    if (positionResultB != null && positionResultB.Valid)
                    {
                        if (transponder.GetCurrentSettings().SMSSpareDigits > 0)
                        {
                            // The flag is set on the current settings object of any beacon that
                            // carries spare digits in this payload.
                            transponder.GetCurrentSettings().SMSSpareDigitResetRequired = true;
                        }
                        CommonTime positionTimeStampB = m_ISystem.TimeProvider.ConvertToCommonTime(positionResultB.TimeStamp);
                        pUserParams.Beacons.Add(new TypeIVCommandSet.LatLongPositionParameters(
                            positionTimeStampB, transponder.Address.Value, positionResultB.Latitude, positionResultB.Longitude,
                            -positionResultB.Altitude, positionResultB.HorizontalPositionSD, positionResultB.VerticalPositionSD,
                            transponder.GetCurrentSettings().SMSSpareDigits, transponder.GetCurrentSettings().SmsExchangeMessageStatus));
                        // Assume none of them failed
                        userParamsCreated = true;
                    }
                }
            }

            return userParamsCreated;
        }

        /// <summary>
        /// Check if a beacon is updating at all.
        /// </summary>
        /// <param name="pBeacon"></param>
        /// <returns></returns>
        private bool IsBeaconUpdating(IBeacon pBeacon)
        {
            bool isUpdated = false;
            if (pBeacon != null)
            {
                // Uses the state of the top-level frame. A missing frame or a null beacon counts
                // as not updating.
                UID.ReferenceFrameUID topLevelUid = m_ISystem.ReferenceFrameManager.GetTopLevelParent(pBeacon.GetDeviceInstanceUID());
                Ixmebex.NReferenceFrame.IReferenceFrame refSS = m_ISystem.ReferenceFrameManager.GetReferenceFrame(topLevelUid);
                if (refSS != null)
                    isUpdated = refSS.GetState() == Tracking.State.Tracking;
            }
            return isUpdated;
        }

        /// <summary>
        /// Get the interrogates for the earliest beacon.  If it's Spatial correlation, then get all the interrogates
        /// beacons with the same interrogate.
        /// </summary>
        /// <param name="pBeacon"></param>
        /// <param name="pBeacons"></param>
        /// <returns></returns>
        private ChannelInformation GetAllInterrogateChannels(IBeacon pBeacon, ref List<IBeacon> pBeacons)
        {
            // Gives an info object with a null interrogate channel and no replies.
            if (pBeacon == null)
                return new ChannelInformation();

            // Select all the transceivers which have the same interrogate signal, providing they
            // are updating correctly.
            List<IReplyChannelInfo> replies = null;
            // The earliest beacon's channel is saved and always used as the interrogate, even if
            // that beacon is filtered out of the group.
            Acoustics.Interfaces.IChannel savedInterrogateChannel = pBeacon.InterrogateChannel;

            if ((pBeacon.InterrogateChannel.ChannelType == typeof(Acoustics.WidebandCommonInterrogateChannel) ||
                pBeacon.InterrogateChannel.ChannelType == typeof(Acoustics.WidebandNavigationChannel)))
            {
                // The group is drawn from every beacon known to the device manager, not only those
                // visible in this pass. Equality is tested on the values cast to
                // Acoustics.Channel.
                List<IBeacon> completeBeaconList = m_ISystem.DeviceManager.GetDeviceListByType<IBeacon>();
                List<IBeacon> beacons = completeBeaconList.FindAll(b => ((Acoustics.Channel)b.InterrogateChannel == (Acoustics.Channel)pBeacon.InterrogateChannel && IsBeaconUpdating(b)));
                if (beacons.Count > 0)
                {
                    if (beacons.Count > m_MaxNumberOfSMSsToUpdate)
                    {
                        beacons.Sort((IBeacon b1, IBeacon b2) => b1.LastUpdateTime.Ticks.CompareTo(b2.LastUpdateTime.Ticks));
                        beacons = beacons.Take(m_MaxNumberOfSMSsToUpdate).ToList();
                    }

                    foreach (IBeacon b in beacons)
                    {
                        UID.DeviceUID uid = b.GetDeviceInstanceUID();
                        Ixmebex.NReferenceFrame.IReferenceFrame beaconFrame = m_ISystem.ReferenceFrameManager.GetReferenceFrame(uid);
                        UID.ReferenceFrameUID refSSUid = m_ISystem.ReferenceFrameManager.GetTopLevelParent(uid);
                        Ixmebex.NReferenceFrame.IReferenceFrame refSS = m_ISystem.ReferenceFrameManager.GetReferenceFrame(refSSUid);
                        // Requires the beacon's own frame as well as a tracking top-level frame.
                        if (beaconFrame != null && refSS != null && refSS.GetState() == Tracking.State.Tracking)
                        {
                            // Only include devices that are SMS tracking or sending a global payload
                            if (!b.GetCurrentSettings().SmsTrackingEnabled && !Is6GandGlobalPayload(null))
                                continue;

                            pBeacons.Add(b);
                            IChannel replyChannel = b.ReplyChannel;

                            // Reply entries are added in the same order as the beacons are added
                            // to pBeacons.
                            if (replies == null)
                                replies = new List<IReplyChannelInfo>() { new ReplyChannelInfo(replyChannel, b.GetCurrentSettings().RequiresSpatialCorrelation) };
                            else
                                replies.Add(new ReplyChannelInfo(replyChannel, b.GetCurrentSettings().RequiresSpatialCorrelation));
                            // Only beacons actually included are stamped, so excluded ones keep
                            // their place in the oldest-first order.
                            b.LastUpdateTime = PCInstrumentTime.Now;
                        }
                    }
                }
            }
            else // Normal Interrogate Channel, ignore all other devices
                pBeacons.Add(pBeacon);

            return new ChannelInformation(savedInterrogateChannel, replies);
        }

        /// <summary>
        /// Clears the Alarm informing the user that we are not telemetry tracking due to the GNSS
        /// position not being available.
        /// </summary>
        private void ClearTrackingAlarm()
        {
            if (m_Alarm_NoTelemetryRangingNoGNSS != null)
            {
                // Skipped when no alarm is held, so calling this repeatedly is harmless.
                UID.PhysicalObjectUID physicalUid = new UID.PhysicalObjectUID(m_ISystem.ComponentUID.Value);
                m_ISystem.ClearAlarm(m_Alarm_NoTelemetryRangingNoGNSS, physicalUid, eSchedulerAlarms.NO_TELEMETRY_RANGING_NO_GNSS);
                m_Alarm_NoTelemetryRangingNoGNSS = null;
            }
        }

        /// <summary>
        /// The result is the later of pCurrentTime and pEarliestTimeAfterBusy plus 100 ms. When
        /// synchronised, it then moves to the start of a sync window. For example, a current time
        /// of T+50 ms with earliest T gives T+100 ms.
        /// </summary>
        private PCInstrumentTime GetEarliestTimeAfterBusy(PCInstrumentTime pCurrentTime, PCInstrumentTime pEarliestTimeAfterBusy)
        {
            PCInstrumentTime calculatedTime = pCurrentTime;

            // Minimum time
            if (calculatedTime < pEarliestTimeAfterBusy + m_GlobalSMSDuration)
                calculatedTime = pEarliestTimeAfterBusy + m_GlobalSMSDuration;

            if (m_ISystem.IsTimeSynchronised)
                calculatedTime = GetTimeInWindow(calculatedTime, m_ISystem.TimeProvider);

            return calculatedTime;
        }

        private PCInstrumentTime GetTimeInWindow(PCInstrumentTime pStartTime, Time.ITimeConverter pTimeProvider)
        {
            // Works back 30 ms from the start time, so a window boundary just before the start can
            // still be chosen.
            CommonTime startTimeCommon = pTimeProvider.ConvertToCommonTime(pStartTime - TimeSpan.FromMilliseconds(30));
            TimeSpan timeOfDay = startTimeCommon.TimeOfDay;
            double syncWindowMs = m_ISystem.TimeSyncWindowSeconds * 1000.0;

            // Calculate actual phase offset on top of sync window
            double phaseOffset = m_ISystem.TimeSyncWindowOffsetSeconds * 1000.0;

            double timeOfDayDotPhase = (timeOfDay.TotalMilliseconds - phaseOffset);
            double numWindowsThisDay = timeOfDayDotPhase / syncWindowMs;
            // Finds the next window boundary after the phase-shifted time of day. For example, a 2
            // s window, a 0.5 s offset and a time of day of 10.3 s give (10300 - 500) / 2000 =
            // 4.9. That truncates to 4, so (1 + 4) × 2000 + 500 = 10500 ms. The cast truncates
            // toward zero.
            CommonTime scheduleTimeCommon = startTimeCommon.Date + TimeSpan.FromMilliseconds((1 + (double)(int)numWindowsThisDay) * syncWindowMs + phaseOffset);

            PCInstrumentTime scheduleTime = pTimeProvider.ConvertToPCInstrumentTime(scheduleTimeCommon);
            // If the converted boundary lands before the shifted start, it is moved one window
            // later.
            if (scheduleTime < pStartTime - TimeSpan.FromMilliseconds(30))
                scheduleTime += TimeSpan.FromMilliseconds(syncWindowMs);
            return scheduleTime;
        }

        /// <summary>
        /// Gets the next update time for the reference frame which the transponder is attached to after interrogation
        /// </summary>
        /// <param name="beaconUid"></param>
        /// <param name="updateRate"></param>
        /// <param name="nextRefUpdate"></param>
        /// <returns></returns>
        private PCInstrumentTime GetNextRefScheduleTime(UID.DeviceUID beaconUid, TimeSpan updateRate, out PCInstrumentTime nextRefUpdate)
        {
            // Stays MaxValue when the beacon or its frame is missing, or the frame is not
            // tracking, so such a beacon is never chosen over a live one.
            PCInstrumentTime nextScheduleTime = PCInstrumentTime.MaxValue;
            nextRefUpdate = PCInstrumentTime.MaxValue;

            UID.ReferenceFrameUID topLevelUid = m_ISystem.ReferenceFrameManager.GetTopLevelParent(beaconUid);
            Ixmebex.NReferenceFrame.IReferenceFrame refSS;
            IBeacon b;

            refSS = m_ISystem.ReferenceFrameManager.GetReferenceFrame(topLevelUid);
            b = m_ISystem.DeviceManager.GetDevice(beaconUid) as IBeacon;

            // Latest telemetry update time on any interrogate channel
            PCInstrumentTime nextUpdate = PCInstrumentTime.MinValue;
            // The latest update on any channel. Every beacon's slot is spaced at least updateRate
            // after it.
            foreach (PCInstrumentTime updateTime in LastTelemetryUpdateTime.Values)
            {
                if (updateTime > nextUpdate)
                    nextUpdate = updateTime;
            }

            if (b != null && refSS != null)
            {
                if (refSS.GetState() == Tracking.State.Tracking)
                {
                    int channelMapIndex = GenerateChannelMapIndex(b.InterrogateChannel.ChannelID, b.InterrogateChannel.Band);
                    PCInstrumentTime lastScheduledTime;

                    if (LastTelemetryUpdateTime.TryGetValue(channelMapIndex, out lastScheduledTime))
                    {
                        // The top-level frame's full update rate, which the comment above says
                        // includes spatial correlation, is added to this channel's last update
                        // time.
                        TimeSpan interrogateDurationIncludesSpatialCorr = TimeSpan.FromSeconds(refSS.GetUpdateRateSeconds());
                        nextScheduleTime = lastScheduledTime + interrogateDurationIncludesSpatialCorr;
                    }
                    else // Not yet interrogated.
                        nextScheduleTime = PCInstrumentTime.MinValue;
                }
            }
            // The earliest-beacon choice in RunAcoustics compares this unspaced due time, before
            // the spacing is applied.
            nextRefUpdate = nextScheduleTime;

            if (nextUpdate.IsValid)
            {
                // For example, if this channel was last updated at T with a 4 s rate, and another
                // channel at T+3 s with a 2 s spacing, the result is T+5 s while nextRefUpdate
                // stays T+4 s.
                if (nextUpdate + updateRate > nextScheduleTime)
                    nextScheduleTime = nextUpdate + updateRate;
            }

            return nextScheduleTime;
        }

        #endregion

        #region Public methods

        #region Task Methods
        /// <summary>
        /// Called when User/Software Needs to reset Scheduler to a known state
        /// </summary>
        public override void Reset()
        {
        }
        #endregion Task methods

        #region INotify Methods
        /// <summary>
        /// Called when a device is added to the system
        /// </summary>
        /// <param name="pDevice">Device which has been added</param>
        public override void NotifyDeviceAdded(IDevice pDevice)
        {
        }

        /// <summary>
        /// Called when a device disconnects from the system. This function should purge all caches such that memory 
        /// does not grow should the system constantly re-evaluate devices
        /// </summary>
        /// <param name="instanceUid">Unique ID of the device which has disconnected</param>
        public override void NotifyDeviceRemoved(UID.DeviceUID instanceUid)
        {
            // The beacon must still be resolvable by UID here, or nothing is purged.
            IBeacon removedBeacon = m_ISystem.DeviceManager.GetDevice(instanceUid) as IBeacon;
            if (removedBeacon == null)
                return;

            // Ensure that any data associated with the transponder is purged only when all transponders
            // with that data are removed (e.g, any S/C transponders)
            List<IBeacon> remainingMatchingBeacons = m_ISystem.DeviceManager.GetDeviceListByType<IBeacon>().FindAll(b => b != removedBeacon && (Acoustics.Channel)b.InterrogateChannel == (Acoustics.Channel)removedBeacon.InterrogateChannel);
            // The channel's time entry is removed only when no beacon shares the interrogate
            // channel any more, so a spatially correlated group keeps its spacing while any member
            // remains.
            if (remainingMatchingBeacons.Count == 0)
            {
                // Find the time of last TX for associated interrogate channel and remove it
                int channelMapIndex = GenerateChannelMapIndex(removedBeacon.InterrogateChannel.ChannelID, removedBeacon.InterrogateChannel.Band);
                bool removed = LastTelemetryUpdateTime.Remove(channelMapIndex);
            }
        }
        #endregion INotify Methods

        #region Persistence

        /// <summary>
        /// Saves the task into an XML file.
        /// </summary>
        /// <param name="doc">Output XML document</param>
        /// <param name="root">Output XML element</param>
        public override void SaveToXML(ref XmlDocument doc, ref XmlElement root)
        {
        }

        /// <summary>
        /// Loads the application from an XML file.
        /// </summary>
        /// <param name="doc">Input XML document</param>
        public override void LoadFromXML(XmlDocument doc)
        {
        }

        #endregion SaveLoad

        #endregion // Public Methods

        #region Nested Types

        /// <summary>
        /// Interrogate channel and reply channels used for a telemetry update
        /// </summary>
        private class ChannelInformation
        {
            /// <summary>
            /// Used when no beacon is given. Both the interrogate and the replies are null.
            /// </summary>
            public ChannelInformation()
            {
                Interrogate = null;
                Replies = null;
            }

            public ChannelInformation(IChannel pInterrogate, List<IReplyChannelInfo> pReplies)
            {
                Interrogate = pInterrogate;
                Replies = pReplies;
            }

            /// <summary>
            /// Wraps a single reply in a one-item list, as used for large payload updates.
            /// </summary>
            public ChannelInformation(IChannel pInterrogate, IReplyChannelInfo pReply)
            {
                Interrogate = pInterrogate;
                Replies = new List<IReplyChannelInfo>() { pReply };
            }

            /// <summary>
            /// Private setters fix both values at construction.
            /// </summary>
            public IChannel Interrogate { get; private set; }

            public List<IReplyChannelInfo> Replies { get; private set; }
        }

        /// <summary>
        /// Reply channel and whether it requires spatial correlation
        /// </summary>
        private class ReplyChannelInfo : IReplyChannelInfo
        {
            /// <summary>
            /// Immutable pair of a reply channel and its spatial correlation requirement, built
            /// from each beacon's current settings.
            /// </summary>
            public ReplyChannelInfo(IChannel pChannel, bool pSpatialCorrelationRequired)
            {
                Channel = pChannel;
                SpatialCorrelationRequired = pSpatialCorrelationRequired;
            }

            public IChannel Channel { get; private set; }

            public bool SpatialCorrelationRequired { get; private set; }
        }

        #endregion
    }
}
