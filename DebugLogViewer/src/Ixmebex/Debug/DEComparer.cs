/*
 * Orders debug-log entries newest first, so the most recent event is the first row the viewer
 * lists and selects.
 */
using System.Collections.Generic;

namespace Ixmebex.Debug
{
    public class DEComparer : IComparer<DE>
    {
        public int Compare(DE x, DE y)
        {
            return y.Time.CompareTo(x.Time);
        }
    }
}
