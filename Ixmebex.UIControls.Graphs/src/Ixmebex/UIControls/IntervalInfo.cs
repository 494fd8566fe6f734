/*
 * Holds a time span in seconds, a date-time format string and an array of major and minor gap
 * pairs. Each instance groups one span with the gap choices offered for it.
 */
namespace Ixmebex.UIControls
{
    public class IntervalInfo
    {
        public IntervalInfo(int spanSecs, string dateTimeFormat, MMG[] intervals)
        {
            TimeSpanSeconds = spanSecs;
            DateTimeFormat = dateTimeFormat;
            AvailableIntervals = intervals;
        }

        public int TimeSpanSeconds
        {
            get;
            set;
        }

        public string DateTimeFormat
        {
            get;
            set;
        }

        public MMG[] AvailableIntervals
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Pairs a major gap with a minor gap; IntervalInfo keeps an array of these for each span.
    /// </summary>
    public class MMG
    {
        public MMG(int majorGap, int minorGap)
        {
            MajorGap = majorGap;
            MinorGap = minorGap;
        }

        public int MajorGap
        {
            get;
            set;
        }

        public int MinorGap
        {
            get;
            set;
        }
    }
}
