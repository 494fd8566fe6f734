/*
 * Identifies one depth observation. It is an ObservationUID of its own type, so a depth
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class DepthObsUID : ObservationUID
    {
        public static string CategoryName => "DepthObsUID";

        public DepthObsUID() : base()
        {
        }

        public DepthObsUID(Int64 value) : base(value)
        {
        }
    }
}
