/*
 * Identifies one salinity observation. It is an ObservationUID of its own type, so a salinity
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class SalinityObsUID : ObservationUID
    {
        public static string CategoryName => "SalinityObsUID";

        public SalinityObsUID() : base()
        {
        }

        public SalinityObsUID(Int64 value) : base(value)
        {
        }
    }
}
