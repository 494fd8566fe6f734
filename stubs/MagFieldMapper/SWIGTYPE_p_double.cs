/*
 * Stand-in for the outside magnetic-field-mapper library's SWIGTYPE_p_double wrapper, a pointer
 * to native numbers held by the library's native part, which is not here: it stands for no native
 * object and holds nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace MagFieldMapper
{
    public class SWIGTYPE_p_double
    {
        internal SWIGTYPE_p_double(IntPtr cPtr, bool cMemoryOwn)
        {
        }

        internal static HandleRef getCPtr(SWIGTYPE_p_double obj)
        {
            return new HandleRef(obj, IntPtr.Zero);
        }
    }
}
