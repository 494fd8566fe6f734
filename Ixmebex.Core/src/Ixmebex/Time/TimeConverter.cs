/*
 * An immutable set of clock offsets, as handed out by TimeProvider.GetTimeConverterSnapshot. Each
 * clock is mapped to common time by adding an offset in ticks: 0 for the common base (originator
 * 0), the PC offset for PC instrument time (originator 1) and a learnt offset per device
 * originator. A few arrival times have an overriding common time of their own, which wins over the
 * offset of their clock. Being serializable, a snapshot travels with data over remoting, so the
 * data can later be timed exactly as it was when the snapshot was taken.
 */
namespace Ixmebex.Time
{
    using System;
    using System.Collections.Generic;
    using Ixmebex.Helpers;

    [Serializable]
    internal sealed class TimeConverter : ITimeConverter
    {
        private const long CommonOriginator = 0;

        private readonly long m_PCOffsetTicks;
        private readonly Dictionary<long, long> m_OriginatorOffsets;
        private readonly Dictionary<long, KeyValuePair<long, CommonTime>> m_Overrides;

        internal TimeConverter(long pcOffsetTicks, Dictionary<long, long> originatorOffsets, Dictionary<long, KeyValuePair<long, CommonTime>> overrides)
        {
            m_PCOffsetTicks = pcOffsetTicks;
            m_OriginatorOffsets = originatorOffsets;
            m_Overrides = overrides;
        }

        internal long PCOffsetTicks
        {
            get { return m_PCOffsetTicks; }
        }

        private bool TryGetOffset(long nOriginatorUID, out long offset)
        {
            if (nOriginatorUID == CommonOriginator)
            {
                offset = 0;
                return true;
            }

            if (nOriginatorUID == PCInstrumentTime.PCOriginator)
            {
                offset = m_PCOffsetTicks;
                return true;
            }

            return m_OriginatorOffsets.TryGetValue(nOriginatorUID, out offset);
        }

        private static bool InRange(long ticks)
        {
            return ticks > DateTime.MinValue.Ticks && ticks < DateTime.MaxValue.Ticks;
        }

        /// <summary>
        /// Common ticks of a time, or false when it is a marker or its clock is unknown. MaxValue is
        /// reported as such so that "no limit" survives conversion.
        /// </summary>
        private bool TryGetCommonTicks(InstrumentTime time, out long commonTicks)
        {
            commonTicks = 0;
            long offset;
            KeyValuePair<long, CommonTime> overridden;

            if (ReferenceEquals(time, null) || !time.IsValid)
            {
                return false;
            }

            if (time.Ticks == DateTime.MaxValue.Ticks)
            {
                commonTicks = DateTime.MaxValue.Ticks;
                return true;
            }

            if (m_Overrides.TryGetValue(time.Ticks, out overridden) && overridden.Key == time.Originator)
            {
                commonTicks = overridden.Value.Ticks;
                return true;
            }

            if (!TryGetOffset(time.Originator, out offset))
            {
                return false;
            }

            commonTicks = time.Ticks + offset;
            return InRange(commonTicks);
        }

        private InstrumentTime FromCommonTicks(long commonTicks, long nOriginatorUID)
        {
            long offset;

            if (commonTicks == DateTime.MaxValue.Ticks)
            {
                return (nOriginatorUID == PCInstrumentTime.PCOriginator) ? PCInstrumentTime.MaxValue : new InstrumentTime(commonTicks, nOriginatorUID);
            }

            if (!TryGetOffset(nOriginatorUID, out offset) || !InRange(commonTicks - offset))
            {
                return (nOriginatorUID == PCInstrumentTime.PCOriginator) ? PCInstrumentTime.MinValue : InstrumentTime.MinValue;
            }

            if (nOriginatorUID == PCInstrumentTime.PCOriginator)
            {
                return new PCInstrumentTime(commonTicks - offset);
            }

            return new InstrumentTime(commonTicks - offset, nOriginatorUID);
        }

        public CommonTime ConvertToCommonTime(InstrumentTime time)
        {
            long commonTicks;
            return TryGetCommonTicks(time, out commonTicks) ? new CommonTime(commonTicks) : CommonTime.MinValue;
        }

        public PCInstrumentTime ConvertToPCInstrumentTime(InstrumentTime time)
        {
            if (!ReferenceEquals(time, null) && time.Originator == PCInstrumentTime.PCOriginator)
            {
                return (time as PCInstrumentTime) ?? new PCInstrumentTime(time.Ticks);
            }

            return (PCInstrumentTime)ConvertToInstrumentTime(time, PCInstrumentTime.PCOriginator);
        }

        public PCInstrumentTime ConvertToPCInstrumentTime(CommonTime time)
        {
            return (PCInstrumentTime)ConvertToInstrumentTime(time, PCInstrumentTime.PCOriginator);
        }

        public InstrumentTime ConvertToInstrumentTime(InstrumentTime time, long nOriginatorUID)
        {
            long commonTicks;

            if (!ReferenceEquals(time, null) && time.Originator == nOriginatorUID)
            {
                return time;
            }

            if (!TryGetCommonTicks(time, out commonTicks))
            {
                return (nOriginatorUID == PCInstrumentTime.PCOriginator) ? PCInstrumentTime.MinValue : InstrumentTime.MinValue;
            }

            return FromCommonTicks(commonTicks, nOriginatorUID);
        }

        public InstrumentTime ConvertToInstrumentTime(CommonTime time, long nOriginatorUID)
        {
            if (ReferenceEquals(time, null) || time == CommonTime.MinValue)
            {
                return (nOriginatorUID == PCInstrumentTime.PCOriginator) ? PCInstrumentTime.MinValue : InstrumentTime.MinValue;
            }

            return FromCommonTicks(time.Ticks, nOriginatorUID);
        }

        public CommonTime GetApproximateCommonTime()
        {
            return ConvertToCommonTime(PCInstrumentTime.Now);
        }
    }
}
