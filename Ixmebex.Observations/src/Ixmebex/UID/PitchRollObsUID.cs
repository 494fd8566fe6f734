/*
 * Identifies one pitch/roll observation. It is an ObservationUID of its own type, so a pitch/roll
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class PitchRollObsUID : ObservationUID
    {
        public static string CategoryName => "PitchRollObsUID";

        public PitchRollObsUID() : base()
        {
        }

        public PitchRollObsUID(Int64 value) : base(value)
        {
        }
    }
}
