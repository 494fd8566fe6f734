/*
 * Groups the fix points of one leg under its ID; the list passed in is kept by reference, so later
 * changes to it show through Positions.
 */
using System.Collections.Generic;

namespace Ixmebex.UITools
{
    public class LegData
    {
        private bool m_isUsed;

        public static readonly long LiveDataLegID = -1;

        public LegData(long id, List<FixPoint> positions)
        {
            ID = id;
            Positions = positions;
        }

        public long ID { get; set; }

        public List<FixPoint> Positions { get; set; }

        public bool IsUsed
        {
            get { return m_isUsed; }
            set { m_isUsed = value; }
        }
    }
}
