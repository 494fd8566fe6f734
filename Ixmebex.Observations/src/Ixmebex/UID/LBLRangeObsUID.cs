/*
 * Identifies one LBL range observation. It is an ObservationUID of its own type, so a LBL range
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class LBLRangeObsUID : ObservationUID
    {
        public static string CategoryName => "LBLRangeObsUID";

        public LBLRangeObsUID() : base()
        {
        }

        public LBLRangeObsUID(Int64 value) : base(value)
        {
        }
    }
}
