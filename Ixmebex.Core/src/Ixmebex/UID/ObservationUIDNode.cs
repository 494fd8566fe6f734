/*
 * The job tree entry for one observation a frame or device offers: the frame it comes from, its
 * kind and its sub-kind, which together say what a graph or output subscribes to.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class ObservationUIDNode : BaseUIDNode
    {
        public ReferenceFrameUID SourceUID { get; set; }

        public EObservationType ObservationType { get; set; }

        public EObservationSubType ObservationSubType { get; set; }
    }
}
