/*
 * Identifies one heading observation. It is an ObservationUID of its own type, so a heading
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class HeadingObsUID : ObservationUID
    {
        public static string CategoryName => "HeadingObsUID";

        public HeadingObsUID() : base()
        {
        }

        public HeadingObsUID(Int64 value) : base(value)
        {
        }
    }
}
