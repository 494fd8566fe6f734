/*
 * A logged calibration marker: what kind of calibration step it marks and its extra text.
 */
using Ixmebex.Observations;

namespace Ixmebex.Data.Calibration
{
    public interface ICalibrationEvent : IDataItem
    {
        eCalibrationType CalibrationType { get; set; }
        string Info { get; set; }
    }
}
