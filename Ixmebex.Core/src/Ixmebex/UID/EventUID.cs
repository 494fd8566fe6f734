/*
 * Names an event. CategoryName is the name the logger files this kind of data under.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class EventUID : ObservationUID
    {
        public static string CategoryName => "EventUID";

        public EventUID()
        {
        }

        public EventUID(long nValue) : base(nValue)
        {
        }
    }
}
