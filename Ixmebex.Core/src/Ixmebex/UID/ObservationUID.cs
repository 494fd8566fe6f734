/*
 * Names one observation or other logged data item. The subclasses say which kind, and their
 * CategoryName is the name the logger files that kind under.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class ObservationUID : DataObjectUID
    {
        public ObservationUID()
        {
        }

        public ObservationUID(long nValue) : base(nValue)
        {
        }

        public ObservationUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
