/*
 * Holds a mutable first and last DateTime; the constructor does not check their order.
 */
using System;

namespace Ixmebex.WpfControls
{
    public class DateTimeFromTo
    {
        public DateTimeFromTo(DateTime first, DateTime last)
        {
            FirstTime = first;
            LastTime = last;
        }

        public DateTime FirstTime { get; set; }
        public DateTime LastTime { get; set; }

    }
}
