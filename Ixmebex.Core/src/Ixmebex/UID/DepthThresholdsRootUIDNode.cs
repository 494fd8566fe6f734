/*
 * The job tree entry for the Depth Alarms category of a job tree.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class DepthThresholdsRootUIDNode : BaseUIDNode
    {
    }
}
