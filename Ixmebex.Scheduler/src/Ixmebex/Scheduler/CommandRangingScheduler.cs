/*
 * Ranges beacons by command while the system is in telemetry interrogation mode (the mode the
 * system takes when its transponders are SMS-tracking): on each pass it sends one beacon its
 * predicted position (latitude, longitude, depth and the time of the prediction) as a scheduled
 * telemetry command, and the beacon's reply gives the range. The send time is 100 ms ahead, or, when ranging is time-synchronised, the start of the next sync
 * window; a send is committed only if that time falls within 200 ms, otherwise a later pass takes
 * it. Each beacon is commanded at most once per its update rate, counted between send times and
 * kept per beacon address in m_lastCommandRanging; of the beacons that are due, the one commanded
 * longest ago goes first. With no valid prediction the command still goes out with a zero position
 * dated 1 January 1970.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
    [Serializable]
    public class CommandRangingScheduler : Task
    {
        private static readonly TimeSpan LeadTime = TimeSpan.FromMilliseconds(100);
        private static readonly TimeSpan LookAhead = TimeSpan.FromMilliseconds(200);
        private static readonly CommonTime NoPredictionTime = new CommonTime(1970, 1, 1);
        private const ushort MaxEventId = 99;

        /// <summary>
        /// Send time of the last command to each beacon, keyed by beacon address.
        /// </summary>
        public readonly Dictionary<int, PCInstrumentTime> m_lastCommandRanging = new Dictionary<int, PCInstrumentTime>();

        private ushort m_NextEventId;

        public CommandRangingScheduler(ISystemInterface pISystem, AcousticTimeline pAcousticTimeline, NSHMonitor pNSHMonitor)
            : base(pISystem, pAcousticTimeline, pNSHMonitor)
        {
        }

        public override PCInstrumentTime RunAcoustics()
        {
            PCInstrumentTime now = PCInstrumentTime.Now;
            PCInstrumentTime next = now + LeadTime;

            if (m_ISystem.GetInterrogationMode() != InterrogationMode.Telemetry)
                return next;

            PCInstrumentTime txTime = now + LeadTime;
            if (m_ISystem.IsTimeSynchronised)
                txTime = GetTimeInWindow(txTime);

            if (txTime >= now + LookAhead)
                return txTime - LookAhead;

            IBeacon target = null;
            PCInstrumentTime targetLast = PCInstrumentTime.MaxValue;
            foreach (DeviceUID uid in m_ISystem.GetMobileAndRefTransponders(true))
            {
                IBeacon beacon = m_ISystem.GetDevice(uid) as IBeacon;
                if (beacon == null || beacon.Address == null)
                    continue;

                PCInstrumentTime last;
                if (!m_lastCommandRanging.TryGetValue(beacon.Address.Value, out last))
                    last = PCInstrumentTime.MinValue;
                else if (txTime - last < m_ISystem.GetTpdrsUpdateRate(uid))
                    continue;

                if (target == null || last < targetLast)
                {
                    target = beacon;
                    targetLast = last;
                }
            }

            if (target != null)
            {
                BeaconProperties settings = target.GetCurrentSettings();
                List<IReplyChannelInfo> replies = new List<IReplyChannelInfo>() { new ReplyChannelInfo(target.ReplyChannel, settings.RequiresSpatialCorrelation) };
                ushort eventId = (ushort)(SmsEventIdOffset.Offset + m_NextEventId++);
                if (m_NextEventId > MaxEventId)
                    m_NextEventId = 0;

                if (target.ScheduleTelemetry(txTime, GetPosition(target, settings), target.InterrogateChannel, replies, eventId))
                    m_lastCommandRanging[target.Address.Value] = txTime;
            }

            return next;
        }

        /// <summary>
        /// The beacon's predicted position, or a zero position dated 1970-01-01 without one.
        /// </summary>
        private TypeIVCommandSet.LatLongPositionParameters GetPosition(IBeacon beacon, BeaconProperties settings)
        {
            ILatLongObs prediction = m_ISystem.PredictPositonUsingSprintFilter(beacon.GetDeviceInstanceUID());
            if (prediction != null && prediction.Valid)
            {
                return new TypeIVCommandSet.LatLongPositionParameters(
                    m_ISystem.TimeProvider.ConvertToCommonTime(prediction.TimeStamp), beacon.Address.Value,
                    prediction.Latitude, prediction.Longitude, -prediction.Altitude,
                    prediction.HorizontalPositionSD, prediction.VerticalPositionSD,
                    settings.SMSSpareDigits, settings.SmsExchangeMessageStatus);
            }

            return new TypeIVCommandSet.LatLongPositionParameters(NoPredictionTime, beacon.Address.Value,
                0.0, 0.0, 0.0, 0.0, 0.0, settings.SMSSpareDigits, settings.SmsExchangeMessageStatus);
        }

        /// <summary>
        /// The first sync-window start (window and offset from the scheduler settings, counted
        /// from midnight common time) at or after the given time.
        /// </summary>
        private PCInstrumentTime GetTimeInWindow(PCInstrumentTime start)
        {
            CommonTime startCommon = m_ISystem.TimeProvider.ConvertToCommonTime(start);
            double windowMs = m_ISystem.TimeSyncWindowSeconds * 1000.0;
            double offsetMs = m_ISystem.TimeSyncWindowOffsetSeconds * 1000.0;

            double windows = Math.Ceiling((startCommon.TimeOfDay.TotalMilliseconds - offsetMs) / windowMs);
            CommonTime windowCommon = startCommon.Date + TimeSpan.FromMilliseconds(windows * windowMs + offsetMs);
            return m_ISystem.TimeProvider.ConvertToPCInstrumentTime(windowCommon);
        }

        public override void Reset()
        {
            m_lastCommandRanging.Clear();
        }

        public override void NotifyDeviceAdded(IDevice pDevice)
        {
        }

        public override void NotifyDeviceRemoved(DeviceUID instanceUID)
        {
            IBeacon beacon = m_ISystem.GetDevice(instanceUID) as IBeacon;
            if (beacon != null && beacon.Address != null)
                m_lastCommandRanging.Remove(beacon.Address.Value);
        }

        public override void SaveToXML(ref XmlDocument doc, ref XmlElement root)
        {
        }

        public override void LoadFromXML(XmlDocument doc)
        {
        }

        /// <summary>
        /// A reply channel the beacon answers on and whether it needs spatial correlation.
        /// </summary>
        private class ReplyChannelInfo : IReplyChannelInfo
        {
            public ReplyChannelInfo(IChannel pChannel, bool pSpatialCorrelationRequired)
            {
                Channel = pChannel;
                SpatialCorrelationRequired = pSpatialCorrelationRequired;
            }

            public IChannel Channel { get; private set; }

            public bool SpatialCorrelationRequired { get; private set; }
        }
    }
}
