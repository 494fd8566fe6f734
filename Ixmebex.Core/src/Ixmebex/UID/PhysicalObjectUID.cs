/*
 * Names a physical object: a reference frame, a device, or a sensor output the software treats as
 * a source (alarm and event sources, job tree observation entries). Reference frames and devices
 * derive from it, so any of them can stand where a source is expected.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class PhysicalObjectUID : BaseUID
    {
        public PhysicalObjectUID()
        {
        }

        public PhysicalObjectUID(long nValue) : base(nValue)
        {
        }

        protected PhysicalObjectUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
