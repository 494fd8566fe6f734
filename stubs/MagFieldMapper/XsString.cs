/*
 * Stand-in for the outside magnetic-field-mapper library's XsString wrapper, a string held by the
 * library's native part, which is not here: it stands for no native object and holds nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace MagFieldMapper
{
    public class XsString
    {
        internal XsString(IntPtr cPtr, bool cMemoryOwn)
        {
        }

        public XsString(string text)
        {
        }

        internal static HandleRef getCPtr(XsString obj)
        {
            return new HandleRef(obj, IntPtr.Zero);
        }
    }
}
