/*
 * Names a change of an alarm's state. CategoryName is the name the logger files this kind of data
 * under.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class AlarmStateChangeUID : ObservationUID
    {
        public static string CategoryName => "AlarmStateChangeUID";

        public AlarmStateChangeUID()
        {
        }

        public AlarmStateChangeUID(long nValue) : base(nValue)
        {
        }
    }
}
