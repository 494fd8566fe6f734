/*
 * Stand-in for the outside magnetic-field-mapper library's XsByteArray wrapper, an array of bytes
 * held by the library's native part, which is not here: it stands for no native object and holds
 * nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace MagFieldMapper
{
    public class XsByteArray
    {
        internal XsByteArray(IntPtr cPtr, bool cMemoryOwn)
        {
        }

        internal static HandleRef getCPtr(XsByteArray obj)
        {
            return new HandleRef(obj, IntPtr.Zero);
        }
    }
}
