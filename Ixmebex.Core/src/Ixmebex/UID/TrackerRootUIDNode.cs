/*
 * The job tree entry for the Tracker category of a job tree.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class TrackerRootUIDNode : BaseUIDNode
    {
    }
}
