/*
 * Stand-in for the outside magnetic-field-mapper library's XsDataPacketPtrArray wrapper, an array
 * of data packets held by the library's native part, which is not here: it stands for no native
 * object and holds nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace MagFieldMapper
{
    public class XsDataPacketPtrArray
    {
        internal XsDataPacketPtrArray(IntPtr cPtr, bool cMemoryOwn)
        {
        }

        internal static HandleRef getCPtr(XsDataPacketPtrArray obj)
        {
            return new HandleRef(obj, IntPtr.Zero);
        }
    }
}
