/*
 * Wraps a single observation item that callers can both read and replace.
 */
using Ixmebex.Observations;

namespace Ixmebex.TrackerObservations
{
    /// <summary>
    /// Used for storing latest updates AND to pass to the next update
    /// </summary>
    public interface ITrackerObservation
    {
        IDataItem Observation { get; set; }
    }
}
