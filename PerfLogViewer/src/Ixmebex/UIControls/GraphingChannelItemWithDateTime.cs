/*
 * One time-stamped point whose UID and status text come from the caller rather than a counter.
 */
using System;

namespace Ixmebex.UIControls
{
    public class GraphingChannelItemWithDateTime
    {
        public GraphingChannelItemWithDateTime(long uid, string name, DateTime x, double y, String status)
        {
            UID         = uid;
            Name        = name;
            X           = x;
            Y           = y;
            // Every point starts unhighlighted; only code that sets Highlighed changes that.
            Highlighed  = false;
            Status      = status;
        }

        public long UID { get; set; }
        public string Name { get; set; }

        public DateTime X { get; set; }
        public double Y { get; set; }
        public bool Highlighed { get; set; }
        public string Status { get; set; }
    }
}
