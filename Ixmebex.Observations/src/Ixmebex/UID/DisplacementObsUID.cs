/*
 * Identifies one displacement observation. It is an ObservationUID of its own type, so a displacement
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class DisplacementObsUID : ObservationUID
    {
        public static string CategoryName => "DisplacementObsUID";

        public DisplacementObsUID() : base()
        {
        }

        public DisplacementObsUID(Int64 value) : base(value)
        {
        }
    }
}
