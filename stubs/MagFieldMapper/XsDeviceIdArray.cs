/*
 * Stand-in for the outside magnetic-field-mapper library's XsDeviceIdArray wrapper, an array of
 * device ids held by the library's native part, which is not here: it stands for no native object
 * and holds nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace MagFieldMapper
{
    public class XsDeviceIdArray
    {
        internal XsDeviceIdArray(IntPtr cPtr, bool cMemoryOwn)
        {
        }

        internal static HandleRef getCPtr(XsDeviceIdArray obj)
        {
            return new HandleRef(obj, IntPtr.Zero);
        }
    }
}
