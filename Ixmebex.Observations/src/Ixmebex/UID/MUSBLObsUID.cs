/*
 * Identifies one matrix USBL observation. It is an ObservationUID of its own type, so a matrix USBL
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class MUSBLObsUID : ObservationUID
    {
        public static string CategoryName => "MUSBLObsUID";

        public MUSBLObsUID() : base()
        {
        }

        public MUSBLObsUID(Int64 value) : base(value)
        {
        }
    }
}
