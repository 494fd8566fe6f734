/*
 * Identifies one pressure observation. It is an ObservationUID of its own type, so a pressure
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class PressureObsUID : ObservationUID
    {
        public static string CategoryName => "PressureObsUID";

        public PressureObsUID() : base()
        {
        }

        public PressureObsUID(Int64 value) : base(value)
        {
        }
    }
}
