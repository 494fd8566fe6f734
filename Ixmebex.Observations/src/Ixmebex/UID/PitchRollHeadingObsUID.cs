/*
 * Identifies one pitch/roll/heading observation. It is an ObservationUID of its own type, so a pitch/roll/heading
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class PitchRollHeadingObsUID : ObservationUID
    {
        public static string CategoryName => "PitchRollHeadingObsUID";

        public PitchRollHeadingObsUID() : base()
        {
        }

        public PitchRollHeadingObsUID(Int64 value) : base(value)
        {
        }
    }
}
