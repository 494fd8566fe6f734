using System;

namespace Ixmebex.Observations
{
    /// <summary>
    /// The DateTime observations
    /// </summary>
    public interface ITimeObs : IDataItem
    {
        /// <summary>
        /// The actual time
        /// </summary>
        DateTime Time { get; set; }

        /// <summary>
        /// Whether or not the Time field is a valid representation of time at the moment
        /// </summary>
        bool Valid { get; set; }
    }
}
