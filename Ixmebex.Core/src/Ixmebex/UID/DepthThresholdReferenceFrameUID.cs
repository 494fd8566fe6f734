/*
 * Names a depth threshold (depth alarm) frame.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class DepthThresholdReferenceFrameUID : ReferenceFrameUID
    {
    }
}
