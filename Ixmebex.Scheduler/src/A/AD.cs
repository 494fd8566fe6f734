/*
 * Stand-in for the scheduler's hidden string table, which no part holds. Each entry is returned
 * as the letter A followed by its own number (invariant culture), so no entry is decoded and each
 * can still serve as an XML name, a thread name or a resource name.
 */
using System.Globalization;

namespace A
{
    internal static class AD
    {
        public static string B(int n)
        {
            return "A" + n.ToString(CultureInfo.InvariantCulture);
        }
    }
}
