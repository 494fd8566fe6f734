/*
 * Identifies one latitude/longitude observation. It is an ObservationUID of its own type, so a latitude/longitude
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class LatLongObsUID : ObservationUID
    {
        public static string CategoryName => "LatLongObsUID";

        public LatLongObsUID() : base()
        {
        }

        public LatLongObsUID(Int64 value) : base(value)
        {
        }
    }
}
