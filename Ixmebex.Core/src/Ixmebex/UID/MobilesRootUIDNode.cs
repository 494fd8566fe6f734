/*
 * The job tree entry for the Mobile Objects category of a job tree, holding vehicles and mobile beacons.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class MobilesRootUIDNode : BaseUIDNode
    {
    }
}
