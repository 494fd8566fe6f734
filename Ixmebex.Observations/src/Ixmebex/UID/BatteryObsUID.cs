/*
 * Identifies one battery observation. It is an ObservationUID of its own type, so a battery
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class BatteryObsUID : ObservationUID
    {
        public static string CategoryName => "BatteryObsUID";

        public BatteryObsUID() : base()
        {
        }

        public BatteryObsUID(Int64 value) : base(value)
        {
        }
    }
}
