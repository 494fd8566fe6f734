/*
 * Stand-in for the outside magnetic-field-mapper library's XsVersion wrapper, a version number
 * held by the library's native part, which is not here: it stands for no native object and holds
 * nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace MagFieldMapper
{
    public class XsVersion
    {
        internal XsVersion(IntPtr cPtr, bool cMemoryOwn)
        {
        }
    }
}
