/*
 * The job tree entry for the WayPoints category of a job tree.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class WayPointsRootUIDNode : BaseUIDNode
    {
    }
}
