/*
 * Identifies one ERA observation. It is an ObservationUID of its own type, so a ERA
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class ERAObsUID : ObservationUID
    {
        public ERAObsUID() : base()
        {
        }

        public ERAObsUID(Int64 value) : base(value)
        {
        }
    }
}
