/*
 * Stand-in for the outside magnetic-field-mapper library's XsEuler wrapper, a set of Euler angles
 * held by the library's native part, which is not here: it stands for no native object and holds
 * nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace MagFieldMapper
{
    public class XsEuler
    {
        internal static HandleRef getCPtr(XsEuler obj)
        {
            return new HandleRef(obj, IntPtr.Zero);
        }
    }
}
