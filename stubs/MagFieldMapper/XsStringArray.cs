/*
 * Stand-in for the outside magnetic-field-mapper library's XsStringArray wrapper, an array of
 * strings held by the library's native part, which is not here: it stands for no native object
 * and holds nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace MagFieldMapper
{
    public class XsStringArray
    {
        internal static HandleRef getCPtr(XsStringArray obj)
        {
            return new HandleRef(obj, IntPtr.Zero);
        }
    }
}
