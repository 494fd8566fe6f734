/*
 * The job tree entry for a reference frame or device in a job tree; its UID is the frame's UID.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class ReferenceFrameUIDNode : BaseUIDNode
    {
    }
}
