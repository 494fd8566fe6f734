/*
 * Names a frame that exists only while an edit is in progress, such as a target category a beacon
 * is being moved to.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class TemporaryReferenceFrameUID : ReferenceFrameUID
    {
        public TemporaryReferenceFrameUID()
        {
        }

        public TemporaryReferenceFrameUID(long nValue) : base(nValue)
        {
        }
    }
}
