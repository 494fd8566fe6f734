/*
 * Logged filter metrics for one observation: which observation, its measurement error,
 * residual and innovation.
 */
using Ixmebex.NLogger.Repository;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.Data.Tracker
{
    public interface IObsTrackerMetrics : IDataItem
    {
        DataItemType ObservationType { get; set; }
        DataObjectUID ObservationUID { get; set; }
        double MeasurementError { get; set; }
        double Residual { get; set; }
        double Innovation { get; set; }
    }
}
