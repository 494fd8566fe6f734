/*
 * Names a device instance. Every device also has a reference frame of the same UID, so a DeviceUID
 * is a ReferenceFrameUID; the subclasses say what kind of device it is. Name is the category name
 * reported for a device of no more specific kind.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class DeviceUID : ReferenceFrameUID
    {
        public static string Name => "Device";

        public DeviceUID()
        {
        }

        public DeviceUID(long nValue) : base(nValue)
        {
        }

        protected DeviceUID(UIDType tUID) : base(tUID)
        {
        }
    }
}
