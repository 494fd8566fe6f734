/*
 * Identifies one temperature observation. It is an ObservationUID of its own type, so a temperature
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class TemperatureObsUID : ObservationUID
    {
        public static string CategoryName => "TemperatureObsUID";

        public TemperatureObsUID() : base()
        {
        }

        public TemperatureObsUID(Int64 value) : base(value)
        {
        }
    }
}
