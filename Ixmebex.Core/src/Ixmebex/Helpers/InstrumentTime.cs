/*
 * A time read from one clock: a tick count (100 ns units, DateTime range) and the UID of the clock
 * that produced it, the originator. Originator 0 is the common (UTC) time base, 1 is the PC's own
 * clock (see PCInstrumentTime) and any other value is a device's clock, e.g. an INS counting from
 * power-on. Ticks of different originators only compare meaningfully after an ITimeConverter has
 * brought them to one base. Equality and ordering use the ticks alone, so the Min/MaxValue markers
 * match whichever originator they are compared with. Arithmetic keeps the originator and the
 * runtime type, so a PC time moved by a TimeSpan is still a PCInstrumentTime.
 */
namespace Ixmebex.Helpers
{
    using System;
    using System.Globalization;

    [Serializable]
    public class InstrumentTime : IComparable, IComparable<InstrumentTime>
    {
        public static readonly InstrumentTime MinValue = new InstrumentTime(DateTime.MinValue.Ticks, 0);
        public static readonly InstrumentTime MaxValue = new InstrumentTime(DateTime.MaxValue.Ticks, 0);

        private readonly long m_Ticks;
        private readonly long m_Originator;

        /// <summary>
        /// A device's clock may count from any point, so ticks are taken as given, negative too.
        /// </summary>
        public InstrumentTime(long ticks, long originator)
        {
            m_Ticks = ticks;
            m_Originator = originator;
        }

        public long Ticks
        {
            get { return m_Ticks; }
        }

        public long Originator
        {
            get { return m_Originator; }
        }

        /// <summary>
        /// False for the MinValue marker, which stands for "no time" and failed conversions.
        /// </summary>
        public bool IsValid
        {
            get { return m_Ticks != DateTime.MinValue.Ticks; }
        }

        /// <summary>
        /// Same originator and runtime type, moved to the given ticks.
        /// </summary>
        protected virtual InstrumentTime At(long ticks)
        {
            return new InstrumentTime(ticks, m_Originator);
        }

        public InstrumentTime AddMilliseconds(double milliseconds)
        {
            return At(m_Ticks + (long)Math.Round(milliseconds * TimeSpan.TicksPerMillisecond));
        }

        public static InstrumentTime Min(InstrumentTime a, InstrumentTime b)
        {
            return (b.m_Ticks < a.m_Ticks) ? b : a;
        }

        public static InstrumentTime Max(InstrumentTime a, InstrumentTime b)
        {
            return (b.m_Ticks > a.m_Ticks) ? b : a;
        }

        /// <summary>
        /// "ticks:originator", invariant digits.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", m_Ticks, m_Originator);
        }

        #region Comparison

        public int CompareTo(InstrumentTime other)
        {
            return ReferenceEquals(other, null) ? 1 : m_Ticks.CompareTo(other.m_Ticks);
        }

        public int CompareTo(object obj)
        {
            if (obj != null && !(obj is InstrumentTime))
            {
                throw new ArgumentException("Object is not an InstrumentTime", nameof(obj));
            }

            return CompareTo((InstrumentTime)obj);
        }

        public override bool Equals(object obj)
        {
            InstrumentTime other = obj as InstrumentTime;
            return !ReferenceEquals(other, null) && other.m_Ticks == m_Ticks;
        }

        public override int GetHashCode()
        {
            return m_Ticks.GetHashCode();
        }

        #endregion

        #region Operators

        public static TimeSpan operator -(InstrumentTime a, InstrumentTime b)
        {
            return new TimeSpan(a.m_Ticks - b.m_Ticks);
        }

        public static InstrumentTime operator +(InstrumentTime a, TimeSpan span)
        {
            return a.At(a.m_Ticks + span.Ticks);
        }

        public static InstrumentTime operator -(InstrumentTime a, TimeSpan span)
        {
            return a.At(a.m_Ticks - span.Ticks);
        }

        public static bool operator ==(InstrumentTime a, InstrumentTime b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }

            return a.m_Ticks == b.m_Ticks;
        }

        public static bool operator !=(InstrumentTime a, InstrumentTime b)
        {
            return !(a == b);
        }

        public static bool operator <(InstrumentTime a, InstrumentTime b)
        {
            return a.m_Ticks < b.m_Ticks;
        }

        public static bool operator >(InstrumentTime a, InstrumentTime b)
        {
            return a.m_Ticks > b.m_Ticks;
        }

        public static bool operator <=(InstrumentTime a, InstrumentTime b)
        {
            return a.m_Ticks <= b.m_Ticks;
        }

        public static bool operator >=(InstrumentTime a, InstrumentTime b)
        {
            return a.m_Ticks >= b.m_Ticks;
        }

        #endregion
    }
}
