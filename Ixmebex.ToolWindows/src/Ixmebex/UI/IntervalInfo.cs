/*
 * Describes one chart time-axis option: a span in seconds and a date format, paired with the major
 * and minor gaps allowed at that span.
 */
namespace Ixmebex.UI
{
    public class IntervalInfo
    {
        public IntervalInfo(int spanSecs, string dateTimeFormat, MMG[] intervals)
        {
            TimeSpanSeconds = spanSecs;
            DateTimeFormat = dateTimeFormat;
            // Keeps the caller's array reference, not a copy.
            AvailableIntervals = intervals;
        }

        public int TimeSpanSeconds { get; set; }
        public string DateTimeFormat { get; set; }
        public MMG[] AvailableIntervals { get; set; }
    }

    public class MMG
    {
        public MMG(int majorGap, int minorGap)
        {
            MajorGap = majorGap;
            MinorGap = minorGap;
        }

        public int MajorGap { get; set; }
        public int MinorGap { get; set; }
    }
}
