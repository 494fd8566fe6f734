/*
 * Stand-in for the scheduler's hidden string table, which no part holds. Each entry is returned
 * as its own number in text (the entry's number, invariant culture), so no entry is decoded.
 */
using System.Globalization;

namespace A
{
    internal static class AD
    {
        public static string B(int n)
        {
            return n.ToString(CultureInfo.InvariantCulture);
        }
    }
}
