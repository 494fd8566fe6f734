/*
 * Logged filter metrics for one estimate: which estimate, its weight, prediction, minimum
 * detectable error and w-test.
 */
using Ixmebex.NLogger.Repository;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.Data.Tracker
{
    public interface IEstimateTrackerMetrics : IDataItem
    {
        DataItemType EstimateType { get; set; }
        DataObjectUID EstimateUID { get; set; }
        double Weight { get; set; }
        double Predicted { get; set; }
        double MDE { get; set; }
        double WTest { get; set; }
    }
}
