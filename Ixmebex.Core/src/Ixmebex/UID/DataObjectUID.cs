/*
 * Names a data object: an observation, an alarm, an event, a logged table or job, or a registered
 * software component.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class DataObjectUID : ComponentUID
    {
        public DataObjectUID()
        {
        }

        public DataObjectUID(long nValue) : base(nValue)
        {
        }

        protected DataObjectUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
