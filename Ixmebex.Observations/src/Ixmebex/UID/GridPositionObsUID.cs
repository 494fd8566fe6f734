/*
 * Identifies one grid position observation. It is an ObservationUID of its own type, so a grid position
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class GridPositionObsUID : ObservationUID
    {
        public static string CategoryName => "GridPositionObsUID";

        public GridPositionObsUID() : base()
        {
        }

        public GridPositionObsUID(Int64 value) : base(value)
        {
        }
    }
}
