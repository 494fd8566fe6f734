/*
 * Alarm severities as the usage-counter viewer groups alarm counters. The values are the alarm
 * model's severity numbers, which alarm event messages carry in their "Sv<n>St<m>" prefix:
 * Critical 4, Major (High) 3, Minor (Low) 2.
 */
namespace Ixmebex.UsageCounters
{
    public enum eSeverity
    {
        Minor = 2,
        Major = 3,
        Critical = 4,
        Low = Minor,
        High = Major
    }
}
