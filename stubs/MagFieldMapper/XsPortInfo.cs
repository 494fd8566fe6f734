/*
 * Stand-in for the outside magnetic-field-mapper library's XsPortInfo wrapper, a port description
 * held by the library's native part, which is not here: it stands for no native object and holds
 * nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace MagFieldMapper
{
    public class XsPortInfo
    {
        internal static HandleRef getCPtr(XsPortInfo obj)
        {
            return new HandleRef(obj, IntPtr.Zero);
        }
    }
}
