/*
 * Identifies one speed observation. It is an ObservationUID of its own type, so a speed
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class SpeedObsUID : ObservationUID
    {
        public static string CategoryName => "SpeedObsUID";

        public SpeedObsUID() : base()
        {
        }

        public SpeedObsUID(Int64 value) : base(value)
        {
        }
    }
}
