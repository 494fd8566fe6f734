/*
 * One usage counter: its category, its details (name-value pairs), how many times it was
 * counted and when it was first and last counted (UTC).
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.UsageCounters
{
    [Serializable]
    public class Counter
    {
        public Category Category { get; set; }
        public List<NameValue> Values { get; set; } = new List<NameValue>();
        public int Count { get; set; }
        public DateTime FirstTime { get; set; }
        public DateTime LastTime { get; set; }

        /// <summary>
        /// The value of the named detail, or an empty string when the counter has none.
        /// </summary>
        public string GetValue(string name)
        {
            foreach (NameValue nv in Values)
            {
                if (nv.Name == name)
                {
                    return nv.Value ?? string.Empty;
                }
            }
            return string.Empty;
        }

        internal bool Matches(Category category, List<NameValue> values)
        {
            if (Category != category || Values.Count != values.Count)
            {
                return false;
            }
            foreach (NameValue nv in values)
            {
                if (!Values.Exists(v => v.Name == nv.Name && v.Value == nv.Value))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
