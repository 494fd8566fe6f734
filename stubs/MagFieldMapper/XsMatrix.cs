/*
 * Stand-in for the outside magnetic-field-mapper library's XsMatrix wrapper, a matrix held by the
 * library's native part, which is not here: it stands for no native object and holds nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace MagFieldMapper
{
    public class XsMatrix
    {
        internal XsMatrix(IntPtr cPtr, bool cMemoryOwn)
        {
        }

        internal static HandleRef getCPtr(XsMatrix obj)
        {
            return new HandleRef(obj, IntPtr.Zero);
        }
    }
}
