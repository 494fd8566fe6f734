/*
 * Serializable event payload holding one velocity observation, set once in the constructor, as
 * passed to IFilters.FireVelocityUpdate.
 */
using System;
using Ixmebex.Observations;
                      

namespace Ixmebex.Filters
{
    [Serializable]
    public class VelocityUpdateEventArgs : EventArgs
    {
        public IVelocityObs VelocityObs { get; private set; }

        public VelocityUpdateEventArgs(IVelocityObs velocityObs)
        {
            VelocityObs = velocityObs;
        }
    }
}
