/*
 * The PC's own instrument time, originator 1. Now reads the performance counter, converted to
 * 100 ns ticks and counted from a fixed epoch (1 Jan 2000), so it is monotonic, unaffected by
 * changes to the system clock, and the same in every process on the machine. The time provider
 * maps it to common time with an offset. Moving a PC time by a TimeSpan gives a PC time again.
 */
namespace Ixmebex.Helpers
{
    using System;
    using System.Diagnostics;

    [Serializable]
    public class PCInstrumentTime : InstrumentTime
    {
        public const long PCOriginator = 1;

        public static new readonly PCInstrumentTime MinValue = new PCInstrumentTime(DateTime.MinValue.Ticks);
        public static new readonly PCInstrumentTime MaxValue = new PCInstrumentTime(DateTime.MaxValue.Ticks);

        private static readonly long s_EpochTicks = new DateTime(2000, 1, 1).Ticks;

        public PCInstrumentTime(long ticks) : base(ticks, PCOriginator)
        {
        }

        public static PCInstrumentTime Now
        {
            get
            {
                long counter = Stopwatch.GetTimestamp();
                long frequency = Stopwatch.Frequency;
                // Whole seconds and the remainder are scaled apart so the product cannot overflow.
                long ticks = (counter / frequency) * TimeSpan.TicksPerSecond + (counter % frequency) * TimeSpan.TicksPerSecond / frequency;
                return new PCInstrumentTime(s_EpochTicks + ticks);
            }
        }

        protected override InstrumentTime At(long ticks)
        {
            return new PCInstrumentTime(ticks);
        }

        public new PCInstrumentTime AddMilliseconds(double milliseconds)
        {
            return (PCInstrumentTime)base.AddMilliseconds(milliseconds);
        }

        public PCInstrumentTime Subtract(TimeSpan span)
        {
            return this - span;
        }

        public static PCInstrumentTime Min(PCInstrumentTime a, PCInstrumentTime b)
        {
            return (b.Ticks < a.Ticks) ? b : a;
        }

        public static PCInstrumentTime Max(PCInstrumentTime a, PCInstrumentTime b)
        {
            return (b.Ticks > a.Ticks) ? b : a;
        }

        public static PCInstrumentTime operator +(PCInstrumentTime a, TimeSpan span)
        {
            return new PCInstrumentTime(a.Ticks + span.Ticks);
        }

        public static PCInstrumentTime operator -(PCInstrumentTime a, TimeSpan span)
        {
            return new PCInstrumentTime(a.Ticks - span.Ticks);
        }
    }
}
