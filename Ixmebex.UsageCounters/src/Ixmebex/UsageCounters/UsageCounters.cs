/*
 * A set of usage counters, as written to and read from one counter file (since install, since
 * last startup or in the last hour). Incrementing finds the counter with the same category and
 * details or adds one. The viewer queries it by category, by event type and by alarm severity,
 * optionally filtered by text (matched in any detail, ignoring case) and by event ID.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.UsageCounters
{
    [Serializable]
    public class UsageCounters
    {
        public List<Counter> Counters { get; set; } = new List<Counter>();

        public void Increment(Category category, List<NameValue> values, int count, DateTime now)
        {
            Counter counter = Counters.Find(c => c.Matches(category, values));
            if (counter == null)
            {
                counter = new Counter { Category = category, Values = new List<NameValue>(values), FirstTime = now };
                Counters.Add(counter);
            }
            counter.Count += count;
            counter.LastTime = now;
        }

        public List<Counter> GetCounters(Category category, bool bFilter, string sFilterText, bool bFilterEventID, int nEventID)
        {
            return Counters.FindAll(c => c.Category == category && Passes(c, bFilter, sFilterText, bFilterEventID, nEventID));
        }

        /// <summary>
        /// Counters of the category whose EventType detail is the given event type.
        /// </summary>
        public List<Counter> GetCounters(Category category, string sEventType, bool bFilter, string sFilterText, bool bFilterEventID, int nEventID)
        {
            return GetCounters(category, bFilter, sFilterText, bFilterEventID, nEventID).FindAll(c => c.GetValue("EventType") == sEventType);
        }

        /// <summary>
        /// Event counters whose message carries an alarm severity prefix of the given severity.
        /// </summary>
        public List<Counter> GetAlarmCounters(eSeverity severity, bool bFilter, string sFilterText, bool bFilterEventID, int nEventID)
        {
            return GetCounters(Category.Events, bFilter, sFilterText, bFilterEventID, nEventID).FindAll(c =>
            {
                var match = CounterComparer.SeverityMatcher.Match(c.GetValue("Message"));
                return match.Success && int.Parse(match.Groups[1].Value) == (int)severity;
            });
        }

        private static bool Passes(Counter counter, bool bFilter, string sFilterText, bool bFilterEventID, int nEventID)
        {
            if (bFilter && !string.IsNullOrEmpty(sFilterText) &&
                !counter.Values.Exists(v => v.Value != null && v.Value.IndexOf(sFilterText, StringComparison.OrdinalIgnoreCase) >= 0))
            {
                return false;
            }
            return !bFilterEventID || counter.GetValue("EventID") == nEventID.ToString();
        }
    }
}
