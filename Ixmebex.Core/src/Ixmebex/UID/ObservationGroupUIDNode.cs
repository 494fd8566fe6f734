/*
 * The job tree entry grouping the observation entries of one observation kind under a frame, used
 * when the frame offers several kinds with different names.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class ObservationGroupUIDNode : BaseUIDNode
    {
        public EObservationType ObservationType { get; set; }
    }
}
