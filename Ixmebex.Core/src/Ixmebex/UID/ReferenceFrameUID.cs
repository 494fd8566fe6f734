/*
 * Names a reference frame: the world, a vehicle, an array, a waypoint or a device's own frame. The
 * reference frame manager keys its frames by these UIDs, and the class of the UID says which kind
 * of frame it is. GetDerivedTypes lists this class and every loaded class deriving from it.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.UID
{
    [Serializable]
    public class ReferenceFrameUID : PhysicalObjectUID
    {
        public static List<Type> GetDerivedTypes()
        {
            return GetUIDTypesDerivedFrom(typeof(ReferenceFrameUID));
        }

        public ReferenceFrameUID()
        {
        }

        public ReferenceFrameUID(long nValue) : base(nValue)
        {
        }

        protected ReferenceFrameUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
