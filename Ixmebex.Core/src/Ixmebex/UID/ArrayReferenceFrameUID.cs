/*
 * Names a seabed array frame.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class ArrayReferenceFrameUID : ReferenceFrameUID
    {
        public ArrayReferenceFrameUID()
        {
        }

        public ArrayReferenceFrameUID(long nValue) : base(nValue)
        {
        }
    }
}
