/*
 * Battery reading: a voltage and an integer count, each paired with its own settable validity
 * flag.
 */
namespace Ixmebex.Observations
{
    /// <summary>
    /// The abstract class holding battery measurements
    /// </summary>
    public interface IBatteryObs : IDataItem
    {
        double Voltage { get; set; }
        int Count { get; set; }

        #region Validity Accesss
        /// <summary>
        /// Matching Get/Set of the validity of individual fields
        /// </summary>
        bool VoltageValid { get; set; }
        bool CountValid { get; set; }
        #endregion

    }
}
