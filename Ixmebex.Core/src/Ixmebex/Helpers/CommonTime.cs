/*
 * The system-wide common (UTC) time base, held as DateTime ticks. Instrument and PC times are
 * turned into common time by an ITimeConverter; CommonTime itself only wraps the tick count. It
 * reads like a DateTime (calendar fields, formats, parsing), subtracts to a TimeSpan, moves by a
 * TimeSpan, compares by ticks and converts to a UTC DateTime implicitly. MinValue (tick 0) doubles
 * as "no time" and Invalid. Values are immutable and serializable, so they cross remoting by
 * value, and they persist to XML as ticks.
 */
namespace Ixmebex.Helpers
{
    using System;
    using System.Globalization;
    using System.Xml;

    [Serializable]
    public class CommonTime : IComparable, IComparable<CommonTime>
    {
        public static readonly CommonTime MinValue = new CommonTime(DateTime.MinValue.Ticks);
        public static readonly CommonTime MaxValue = new CommonTime(DateTime.MaxValue.Ticks);
        public static readonly CommonTime Invalid = MinValue;

        private readonly long m_Ticks;

        public CommonTime() : this(DateTime.MinValue.Ticks)
        {
        }

        /// <summary>
        /// Ticks are DateTime ticks (100 ns since 0001-01-01 UTC); values outside the DateTime
        /// range throw ArgumentOutOfRangeException, as DateTime does.
        /// </summary>
        public CommonTime(long ticks)
        {
            if (ticks < DateTime.MinValue.Ticks || ticks > DateTime.MaxValue.Ticks)
            {
                throw new ArgumentOutOfRangeException(nameof(ticks), ticks, "CommonTime ticks out of range");
            }

            m_Ticks = ticks;
        }

        /// <summary>
        /// The DateTime is taken as a common (UTC) time whatever its Kind.
        /// </summary>
        public CommonTime(DateTime dateTime) : this(dateTime.Ticks)
        {
        }

        public CommonTime(CommonTime other) : this(other.m_Ticks)
        {
        }

        public CommonTime(int year, int month, int day) : this(new DateTime(year, month, day).Ticks)
        {
        }

        public CommonTime(int year, int month, int day, int hour, int minute, int second)
            : this(new DateTime(year, month, day, hour, minute, second).Ticks)
        {
        }

        public long Ticks
        {
            get { return m_Ticks; }
        }

        public DateTime DateTime
        {
            get { return new DateTime(m_Ticks, DateTimeKind.Utc); }
        }

        public int Year { get { return DateTime.Year; } }
        public int Month { get { return DateTime.Month; } }
        public int Day { get { return DateTime.Day; } }
        public int Hour { get { return DateTime.Hour; } }
        public int Minute { get { return DateTime.Minute; } }
        public int Second { get { return DateTime.Second; } }
        public int Millisecond { get { return DateTime.Millisecond; } }

        /// <summary>
        /// Midnight at the start of this day.
        /// </summary>
        public CommonTime Date
        {
            get { return new CommonTime(DateTime.Date.Ticks); }
        }

        public TimeSpan TimeOfDay
        {
            get { return DateTime.TimeOfDay; }
        }

        public double ToOADate()
        {
            return DateTime.ToOADate();
        }

        public string ToLongTimeString()
        {
            return DateTime.ToLongTimeString();
        }

        public override string ToString()
        {
            return DateTime.ToString();
        }

        public string ToString(string format)
        {
            return DateTime.ToString(format);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return DateTime.ToString(format, provider);
        }

        #region Parsing

        /// <summary>
        /// Invariant-culture parse; text without a zone is taken as UTC. Throws FormatException on
        /// bad text.
        /// </summary>
        public static CommonTime Parse(string s)
        {
            return new CommonTime(DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal));
        }

        /// <summary>
        /// Leaves result unchanged and returns false when the text does not parse.
        /// </summary>
        public static bool TryParse(string s, ref CommonTime result)
        {
            DateTime dt;

            if (!DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out dt))
            {
                return false;
            }

            result = new CommonTime(dt);
            return true;
        }

        /// <summary>
        /// A parsed local time is moved to UTC; on failure result is MinValue.
        /// </summary>
        public static bool TryParseExact(string s, string format, IFormatProvider provider, DateTimeStyles style, out CommonTime result)
        {
            DateTime dt;

            if (!DateTime.TryParseExact(s, format, provider, style, out dt))
            {
                result = MinValue;
                return false;
            }

            result = new CommonTime(dt.Kind == DateTimeKind.Local ? dt.ToUniversalTime() : dt);
            return true;
        }

        #endregion

        #region XML

        /// <summary>
        /// Reads ticks from the named attribute; a missing or unreadable attribute gives
        /// defaultValue.
        /// </summary>
        public static CommonTime LoadAttribute(XmlElement e, string sName, CommonTime defaultValue)
        {
            long ticks;

            if (e == null || e.Attributes[sName] == null ||
                !long.TryParse(e.Attributes[sName].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks) ||
                ticks < DateTime.MinValue.Ticks || ticks > DateTime.MaxValue.Ticks)
            {
                return defaultValue;
            }

            return new CommonTime(ticks);
        }

        public void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName)
        {
            XmlAttribute attribute = doc.CreateAttribute(sName);
            attribute.Value = m_Ticks.ToString(CultureInfo.InvariantCulture);
            e.Attributes.Append(attribute);
        }

        /// <summary>
        /// Reads ticks from the text of the first child element of that name; defaultValue when
        /// there is none or it does not parse.
        /// </summary>
        public static CommonTime LoadElement(XmlElement e, string sName, CommonTime defaultValue)
        {
            XmlElement child = e?[sName];
            long ticks;

            if (child == null ||
                !long.TryParse(child.InnerText, NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks) ||
                ticks < DateTime.MinValue.Ticks || ticks > DateTime.MaxValue.Ticks)
            {
                return defaultValue;
            }

            return new CommonTime(ticks);
        }

        public void SaveElement(ref XmlDocument doc, ref XmlElement e, string sName)
        {
            XmlElement child = doc.CreateElement(sName);
            child.InnerText = m_Ticks.ToString(CultureInfo.InvariantCulture);
            e.AppendChild(child);
        }

        #endregion

        #region Comparison

        public static int Compare(CommonTime a, CommonTime b)
        {
            return a.m_Ticks.CompareTo(b.m_Ticks);
        }

        public int CompareTo(CommonTime other)
        {
            return ReferenceEquals(other, null) ? 1 : m_Ticks.CompareTo(other.m_Ticks);
        }

        public int CompareTo(object obj)
        {
            if (obj != null && !(obj is CommonTime))
            {
                throw new ArgumentException("Object is not a CommonTime", nameof(obj));
            }

            return CompareTo((CommonTime)obj);
        }

        public override bool Equals(object obj)
        {
            CommonTime other = obj as CommonTime;
            return !ReferenceEquals(other, null) && other.m_Ticks == m_Ticks;
        }

        public override int GetHashCode()
        {
            return m_Ticks.GetHashCode();
        }

        #endregion

        #region Operators

        public static explicit operator CommonTime(DateTime dateTime)
        {
            return new CommonTime(dateTime);
        }

        public static implicit operator DateTime(CommonTime commonTime)
        {
            return commonTime.DateTime;
        }

        public static TimeSpan operator -(CommonTime a, CommonTime b)
        {
            return new TimeSpan(a.m_Ticks - b.m_Ticks);
        }

        public static CommonTime operator +(CommonTime a, TimeSpan span)
        {
            return new CommonTime(a.m_Ticks + span.Ticks);
        }

        public static CommonTime operator -(CommonTime a, TimeSpan span)
        {
            return new CommonTime(a.m_Ticks - span.Ticks);
        }

        public static bool operator ==(CommonTime a, CommonTime b)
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

        public static bool operator !=(CommonTime a, CommonTime b)
        {
            return !(a == b);
        }

        public static bool operator <(CommonTime a, CommonTime b)
        {
            return a.m_Ticks < b.m_Ticks;
        }

        public static bool operator >(CommonTime a, CommonTime b)
        {
            return a.m_Ticks > b.m_Ticks;
        }

        public static bool operator <=(CommonTime a, CommonTime b)
        {
            return a.m_Ticks <= b.m_Ticks;
        }

        public static bool operator >=(CommonTime a, CommonTime b)
        {
            return a.m_Ticks >= b.m_Ticks;
        }

        #endregion
    }
}
