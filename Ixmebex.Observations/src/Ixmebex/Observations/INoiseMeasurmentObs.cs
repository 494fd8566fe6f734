/*
 * Wideband noise, level and gain in dB, plus keyed noise data. The dictionary keys are doubles, so
 * lookups need exact key equality.
 */
using System.Collections.Generic;

namespace Ixmebex.Observations
{
    /// <summary>
    /// INoiseMeasurmentObs
    /// </summary>
    public interface INoiseMeasurmentObs : IDataItem
    {
        double WidebandNoisedB { get; set; }
        double WidebandLeveldB { get; set; }
        double WidebandGaindB { get; set; }
        int NarrowBandGaindB { get; set; }
        Dictionary<double, double> NoiseMeasurementData { get; set; }
    }
}
