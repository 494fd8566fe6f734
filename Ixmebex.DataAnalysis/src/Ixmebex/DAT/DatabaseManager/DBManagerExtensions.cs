/*
 * Helpers the database manager applies to what it reads: Merge joins two reference-frame legends
 * (an entry already held keeps its name and colour), and CustomSort orders database file paths
 * with their numbers compared by value, so Job_2_Data.mdf comes before Job_10_Data.mdf.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ixmebex.DAT.DatabaseManager
{
    internal static class DBManagerExtensions
    {
        public static Dictionary<TKey, TValue> Merge<TKey, TValue>(this Dictionary<TKey, TValue> first, Dictionary<TKey, TValue> second)
        {
            Dictionary<TKey, TValue> merged = new Dictionary<TKey, TValue>(first);
            foreach (KeyValuePair<TKey, TValue> entry in second)
            {
                if (!merged.ContainsKey(entry.Key))
                {
                    merged.Add(entry.Key, entry.Value);
                }
            }
            return merged;
        }

        public static IEnumerable<string> CustomSort(this IEnumerable<string> paths)
        {
            return paths.OrderBy(p => Regex.Replace(p, @"\d+", m => m.Value.PadLeft(20, '0')), StringComparer.OrdinalIgnoreCase);
        }
    }
}
