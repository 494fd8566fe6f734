/*
 * Identifies one acceleration observation. It is an ObservationUID of its own type, so a acceleration
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class AccelerationObsUID : ObservationUID
    {
        public static string CategoryName => "AccelerationObsUID";

        public AccelerationObsUID() : base()
        {
        }

        public AccelerationObsUID(Int64 value) : base(value)
        {
        }
    }
}
