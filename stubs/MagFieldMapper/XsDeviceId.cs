/*
 * Stand-in for the outside magnetic-field-mapper library's XsDeviceId wrapper, a device id held
 * by the library's native part, which is not here: it stands for no native object and holds
 * nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace MagFieldMapper
{
    public class XsDeviceId
    {
        internal XsDeviceId(IntPtr cPtr, bool cMemoryOwn)
        {
        }

        public XsDeviceId(uint deviceId)
        {
        }

        internal static HandleRef getCPtr(XsDeviceId obj)
        {
            return new HandleRef(obj, IntPtr.Zero);
        }
    }
}
