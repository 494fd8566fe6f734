/*
 * Base of the UIDs that may identify a registered software component. A component registers with
 * the alarm, event and logging managers under a DataObjectUID, and callers that only need "some
 * component's UID" hold it as ComponentUID or IComponentUID.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public abstract class ComponentUID : BaseUID, IComponentUID
    {
        protected ComponentUID()
        {
        }

        protected ComponentUID(long nValue) : base(nValue)
        {
        }

        protected ComponentUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
