/*
 * Identifies one sound speed observation. It is an ObservationUID of its own type, so a sound speed
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class SoundSpeedObsUID : ObservationUID
    {
        public static string CategoryName => "SoundSpeedObsUID";

        public SoundSpeedObsUID() : base()
        {
        }

        public SoundSpeedObsUID(Int64 value) : base(value)
        {
        }
    }
}
