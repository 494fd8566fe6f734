/*
 * Names an alarm. CategoryName is the name the logger files this kind of data under.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class AlarmUID : ObservationUID
    {
        public static string CategoryName => "AlarmUID";

        public AlarmUID()
        {
        }

        public AlarmUID(long nValue) : base(nValue)
        {
        }
    }
}
