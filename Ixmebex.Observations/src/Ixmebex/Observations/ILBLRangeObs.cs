using System;
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    /// <summary>
    /// LBL Observation Class
    /// </summary>
    public interface ILBLRangeObs : IRangeObs
    {
        /// <summary>
        /// Acquired Base Range 
        /// </summary>
        IRangeObs Range { get; set; }

        /// <summary>
        /// Acquired Depth
        /// </summary>
        double Depth { get; set; }

        /// <summary>
        /// Acquired Temperature
        /// </summary>
        double Temperature { get; set; }
    }
}
