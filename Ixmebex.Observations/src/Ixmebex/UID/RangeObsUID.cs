/*
 * Identifies one range observation. It is an ObservationUID of its own type, so a range
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class RangeObsUID : ObservationUID
    {
        public static string CategoryName => "RangeObsUID";

        public RangeObsUID() : base()
        {
        }

        public RangeObsUID(Int64 value) : base(value)
        {
        }
    }
}
