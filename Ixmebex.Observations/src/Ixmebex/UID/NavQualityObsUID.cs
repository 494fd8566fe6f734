/*
 * Identifies one navigation quality observation. It is an ObservationUID of its own type, so a navigation quality
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class NavQualityObsUID : ObservationUID
    {
        public NavQualityObsUID() : base()
        {
        }

        public NavQualityObsUID(Int64 value) : base(value)
        {
        }
    }
}
