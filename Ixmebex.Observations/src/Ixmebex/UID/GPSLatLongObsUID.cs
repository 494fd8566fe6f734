/*
 * Identifies one GNSS latitude/longitude observation. It is a LatLongObsUID of its own type, as a
 * GNSS observation is a latitude/longitude observation. A new one takes a fresh value; one rebuilt
 * from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class GPSLatLongObsUID : LatLongObsUID
    {
        public static string CategoryName => "GPSLatLongObsUID";

        public GPSLatLongObsUID() : base()
        {
        }

        public GPSLatLongObsUID(Int64 value) : base(value)
        {
        }
    }
}
