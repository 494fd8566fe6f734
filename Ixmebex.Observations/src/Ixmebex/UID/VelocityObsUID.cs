/*
 * Identifies one velocity observation. It is an ObservationUID of its own type, so a velocity
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class VelocityObsUID : ObservationUID
    {
        public static string CategoryName => "VelocityObsUID";

        public VelocityObsUID() : base()
        {
        }

        public VelocityObsUID(Int64 value) : base(value)
        {
        }
    }
}
