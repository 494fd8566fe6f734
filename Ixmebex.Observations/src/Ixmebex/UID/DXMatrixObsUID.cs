/*
 * Identifies one state-estimate matrix observation. It is an ObservationUID of its own type, so a state-estimate matrix
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class DXMatrixObsUID : ObservationUID
    {
        public static string CategoryName => "DXMatrixObsUID";

        public DXMatrixObsUID() : base()
        {
        }

        public DXMatrixObsUID(Int64 value) : base(value)
        {
        }
    }
}
