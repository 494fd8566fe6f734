/*
 * The system's time provider. Common time is PC instrument time plus an offset that starts from
 * the PC system clock. Every PCSystemTimeUpdateIntervalMinutes the offset is checked against the
 * system clock again: a correction up to MaximumTimeOffsetAcceptanceThresholdMs is taken and the
 * time is stable; a larger one (the system clock was stepped) is refused and the time reads
 * unstable until the clock agrees again. A common time set from outside (SetExternalCommonTime,
 * or a steering offset report) replaces the system clock as reference for good. Devices with a
 * clock of their own register as originators; once a second the provider asks each for a fresh
 * pair of readings and learns its offset from the answer. Arrival times can be given their own
 * common time (OverrideCommonTime); the most recent 256 are kept. Every change publishes a new
 * immutable TimeConverter, which all conversions use and which GetTimeConverterSnapshot returns;
 * it also becomes the process's TimeReference.
 */
namespace Ixmebex.Time
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Timers;
    using Ixmebex.Helpers;

    public class TimeProvider : EverlastingMarshalByRefObject, ITimeProvider
    {
        /// <summary>
        /// Carries a common time, e.g. one read from an instrument, to SetExternalCommonTime.
        /// </summary>
        [Serializable]
        public class CommonTimeEventArgs : EventArgs
        {
            public CommonTimeEventArgs(CommonTime commonTime)
            {
                CommonTime = commonTime;
            }

            public CommonTime CommonTime { get; private set; }
        }

        private const int MaximumOverrides = 256;

        private readonly object m_Lock = new object();
        private readonly Dictionary<long, long> m_OriginatorOffsets = new Dictionary<long, long>();
        private readonly Dictionary<long, KeyValuePair<long, CommonTime>> m_Overrides = new Dictionary<long, KeyValuePair<long, CommonTime>>();
        private readonly Queue<long> m_OverrideOrder = new Queue<long>();
        private readonly Dictionary<long, Action> m_TimeOriginators = new Dictionary<long, Action>();
        private readonly Stopwatch m_SinceSystemTimeCheck = Stopwatch.StartNew();
        private readonly NonReEntrantTimer m_Timer = new NonReEntrantTimer(1000);

        private long m_PCOffsetTicks;
        private bool m_bExternalCommonTime;
        private volatile TimeConverter m_Converter;
        private volatile bool m_bUTCSynchronised;
        private volatile bool m_bTimeStable = true;
        private volatile ETimeSource m_TimeSource = ETimeSource.Internal;
        private int m_nPCSystemTimeUpdateIntervalMinutes = 60;
        private double m_dMaximumTimeOffsetAcceptanceThresholdMs = 1000.0;

        public TimeProvider()
        {
            m_PCOffsetTicks = SystemClockOffsetTicks();
            Publish();

            m_Timer.Elapsed += OnTimerElapsed;
            m_Timer.Start();
        }

        private static long SystemClockOffsetTicks()
        {
            return DateTime.UtcNow.Ticks - PCInstrumentTime.Now.Ticks;
        }

        /// <summary>
        /// Call with m_Lock held.
        /// </summary>
        private void Publish()
        {
            m_Converter = new TimeConverter(m_PCOffsetTicks,
                                            new Dictionary<long, long>(m_OriginatorOffsets),
                                            new Dictionary<long, KeyValuePair<long, CommonTime>>(m_Overrides));
            TimeReference.Publish(m_Converter);
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            List<Action> requests;

            lock (m_Lock)
            {
                requests = new List<Action>(m_TimeOriginators.Values);
            }

            foreach (Action request in requests)
            {
                try
                {
                    request();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            int nInterval = m_nPCSystemTimeUpdateIntervalMinutes;

            if (nInterval > 0 && m_SinceSystemTimeCheck.Elapsed >= TimeSpan.FromMinutes(nInterval))
            {
                m_SinceSystemTimeCheck.Restart();
                CheckSystemClock();
            }
        }

        private void CheckSystemClock()
        {
            lock (m_Lock)
            {
                if (m_bExternalCommonTime)
                {
                    return;
                }

                long newOffset = SystemClockOffsetTicks();
                double dCorrectionMs = Math.Abs(newOffset - m_PCOffsetTicks) / (double)TimeSpan.TicksPerMillisecond;

                m_bTimeStable = dCorrectionMs <= m_dMaximumTimeOffsetAcceptanceThresholdMs;

                if (m_bTimeStable)
                {
                    m_PCOffsetTicks = newOffset;
                    Publish();
                }
                else
                {
                    WindowsEvent.Log(string.Format("PC system clock differs from common time by {0:F0} ms; correction refused", dCorrectionMs));
                }
            }
        }

        /// <summary>
        /// Call with m_Lock held.
        /// </summary>
        private void SetCommonTimeAt(long pcTicks, long commonTicks)
        {
            m_PCOffsetTicks = commonTicks - pcTicks;
            m_bExternalCommonTime = true;
            m_bTimeStable = true;
        }

        #region ITimeConverter

        public CommonTime ConvertToCommonTime(InstrumentTime time)
        {
            return m_Converter.ConvertToCommonTime(time);
        }

        public PCInstrumentTime ConvertToPCInstrumentTime(InstrumentTime time)
        {
            return m_Converter.ConvertToPCInstrumentTime(time);
        }

        public PCInstrumentTime ConvertToPCInstrumentTime(CommonTime time)
        {
            return m_Converter.ConvertToPCInstrumentTime(time);
        }

        public InstrumentTime ConvertToInstrumentTime(InstrumentTime time, long nOriginatorUID)
        {
            return m_Converter.ConvertToInstrumentTime(time, nOriginatorUID);
        }

        public InstrumentTime ConvertToInstrumentTime(CommonTime time, long nOriginatorUID)
        {
            return m_Converter.ConvertToInstrumentTime(time, nOriginatorUID);
        }

        public CommonTime GetApproximateCommonTime()
        {
            return m_Converter.GetApproximateCommonTime();
        }

        #endregion

        #region ITimeProvider

        public ITimeConverter GetTimeConverterSnapshot()
        {
            return m_Converter;
        }

        public bool IsUTCSynchronised()
        {
            return m_bUTCSynchronised;
        }

        public void SetUTCSynchronisedFlag(bool bSynchronised)
        {
            m_bUTCSynchronised = bSynchronised;
        }

        public bool IsTimeStable()
        {
            return m_bTimeStable;
        }

        public bool HaveNshOrEsh
        {
            get
            {
                ETimeSource source = m_TimeSource;
                return source == ETimeSource.NSH || source == ETimeSource.NSH_PPS || source == ETimeSource.ESH_PPS;
            }
        }

        public bool IsNshOrEshTimeStable()
        {
            return HaveNshOrEsh && m_bTimeStable;
        }

        public ETimeSource TimeSource
        {
            get { return m_TimeSource; }
        }

        public void SetTimeSource(ETimeSource timeSource)
        {
            m_TimeSource = timeSource;
        }

        public int PCSystemTimeUpdateIntervalMinutes
        {
            get { return m_nPCSystemTimeUpdateIntervalMinutes; }
            set { m_nPCSystemTimeUpdateIntervalMinutes = value; }
        }

        public double MaximumTimeOffsetAcceptanceThresholdMs
        {
            get { return m_dMaximumTimeOffsetAcceptanceThresholdMs; }
            set { m_dMaximumTimeOffsetAcceptanceThresholdMs = value; }
        }

        public void SetExternalCommonTime(CommonTimeEventArgs e)
        {
            if (e == null || e.CommonTime == null || e.CommonTime == CommonTime.MinValue)
            {
                return;
            }

            lock (m_Lock)
            {
                SetCommonTimeAt(PCInstrumentTime.Now.Ticks, e.CommonTime.Ticks);
                Publish();
            }
        }

        public void RegisterTimeOriginator(long nOriginatorUID, Action requestTimeOffset)
        {
            lock (m_Lock)
            {
                m_TimeOriginators[nOriginatorUID] = requestTimeOffset;
            }
        }

        public void DeregisterTimeOriginator(long nOriginatorUID)
        {
            lock (m_Lock)
            {
                m_TimeOriginators.Remove(nOriginatorUID);

                if (m_OriginatorOffsets.Remove(nOriginatorUID))
                {
                    Publish();
                }
            }
        }

        public void NewTimeOffsetHandler(long nOriginatorUID, InstrumentTime instrumentTime, CommonTime commonTime, InstrumentTime timeOfArrival, bool bSteerCommonTime, TimeSpan? arrivalLatency)
        {
            if (instrumentTime == null || !instrumentTime.IsValid || commonTime == null || commonTime == CommonTime.MinValue)
            {
                return;
            }

            lock (m_Lock)
            {
                m_OriginatorOffsets[nOriginatorUID] = commonTime.Ticks - instrumentTime.Ticks;

                if (bSteerCommonTime && timeOfArrival != null && timeOfArrival.IsValid)
                {
                    PCInstrumentTime pcArrival = m_Converter.ConvertToPCInstrumentTime(timeOfArrival);

                    if (pcArrival.IsValid)
                    {
                        SetCommonTimeAt(pcArrival.Ticks - arrivalLatency.GetValueOrDefault().Ticks, commonTime.Ticks);
                    }
                }

                Publish();
            }
        }

        public void OverrideCommonTime(InstrumentTime timeOfArrival, long nOriginatorUID, InstrumentTime instrumentTime, CommonTime commonTime)
        {
            if (timeOfArrival == null || !timeOfArrival.IsValid || commonTime == null || commonTime == CommonTime.MinValue)
            {
                return;
            }

            lock (m_Lock)
            {
                if (!m_Overrides.ContainsKey(timeOfArrival.Ticks))
                {
                    m_OverrideOrder.Enqueue(timeOfArrival.Ticks);

                    if (m_OverrideOrder.Count > MaximumOverrides)
                    {
                        m_Overrides.Remove(m_OverrideOrder.Dequeue());
                    }
                }

                m_Overrides[timeOfArrival.Ticks] = new KeyValuePair<long, CommonTime>(timeOfArrival.Originator, commonTime);

                if (instrumentTime != null && instrumentTime.IsValid)
                {
                    m_OriginatorOffsets[nOriginatorUID] = commonTime.Ticks - instrumentTime.Ticks;
                }

                Publish();
            }
        }

        #endregion
    }
}
