/*
 * Stand-in for the outside magnetic-field-mapper library's XsVector wrapper, a vector of numbers
 * held by the library's native part, which is not here: it stands for no native object, so every
 * vector is empty.
 */
using System;

namespace MagFieldMapper
{
    public class XsVector
    {
        internal XsVector(IntPtr cPtr, bool cMemoryOwn)
        {
        }

        public XsVector()
        {
        }

        public uint size()
        {
            return 0;
        }

        public double value(uint index)
        {
            throw new ArgumentOutOfRangeException(nameof(index));
        }
    }
}
