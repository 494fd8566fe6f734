/*
 * Identifies one GNSS latitude/longitude observation. It is an ObservationUID of its own type, so a GNSS latitude/longitude
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class GPSLatLongObsUID : ObservationUID
    {
        public GPSLatLongObsUID() : base()
        {
        }

        public GPSLatLongObsUID(Int64 value) : base(value)
        {
        }
    }
}
