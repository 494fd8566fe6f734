/*
 * Identifies one USBL range observation. It is an ObservationUID of its own type, so a USBL range
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class USBLRangeObsUID : ObservationUID
    {
        public static string CategoryName => "USBLRangeObsUID";

        public USBLRangeObsUID() : base()
        {
        }

        public USBLRangeObsUID(Int64 value) : base(value)
        {
        }
    }
}
