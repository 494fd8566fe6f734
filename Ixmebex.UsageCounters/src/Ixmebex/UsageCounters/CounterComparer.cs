/*
 * Orders counters for display: ByID sorts by the numeric EventID detail (counters without a
 * numeric ID go last). SeverityMatcher finds the "Sv<n>St<m>" severity and state prefix that
 * the alarm model puts in front of alarm event messages.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ixmebex.UsageCounters
{
    public class CounterComparer : IComparer<Counter>
    {
        public enum SortBy
        {
            ByID
        }

        public static readonly Regex SeverityMatcher = new Regex(@"^Sv(\d)St(\d)");

        public CounterComparer(SortBy sortBy)
        {
        }

        public int Compare(Counter x, Counter y)
        {
            return ID(x).CompareTo(ID(y));
        }

        private static int ID(Counter counter)
        {
            int id;
            return int.TryParse(counter.GetValue("EventID"), out id) ? id : int.MaxValue;
        }
    }
}
