/*
 * Identifies one noise measurement observation. It is an ObservationUID of its own type, so a noise measurement
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class NoiseObsUID : ObservationUID
    {
        public NoiseObsUID() : base()
        {
        }

        public NoiseObsUID(Int64 value) : base(value)
        {
        }
    }
}
