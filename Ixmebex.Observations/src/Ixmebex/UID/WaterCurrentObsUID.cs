/*
 * Identifies one water current observation. It is an ObservationUID of its own type, so a water current
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class WaterCurrentObsUID : ObservationUID
    {
        public static string CategoryName => "WaterCurrentObsUID";

        public WaterCurrentObsUID() : base()
        {
        }

        public WaterCurrentObsUID(Int64 value) : base(value)
        {
        }
    }
}
