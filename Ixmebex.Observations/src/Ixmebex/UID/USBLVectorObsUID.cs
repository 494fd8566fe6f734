/*
 * Identifies one USBL vector observation. It is an ObservationUID of its own type, so a USBL vector
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class USBLVectorObsUID : ObservationUID
    {
        public static string CategoryName => "USBLVectorObsUID";

        public USBLVectorObsUID() : base()
        {
        }

        public USBLVectorObsUID(Int64 value) : base(value)
        {
        }
    }
}
