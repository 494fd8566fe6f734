/*
 * Sound speed together with the depth, pressure, temperature and salinity behind it. Each quantity
 * has its own settable validity flag.
 */
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    /// <summary>
    /// The abstract class holding sound speed measurements
    /// </summary>
    public interface ISoundSpeedObs : IDataItem
    {
        #region Misc Validity Checks
        /// <summary>
        /// Matching Get/Set of the validity of individual fields
        /// </summary>
        double Speed { get; set; }
        bool ValidSpeed { get; set; }
        double Depth { get; set; }
        bool ValidDepth { get; set; }
        double Pressure { get; set; }
        bool ValidPressure { get; set; }
        double Temperature { get; set; }
        bool ValidTemperature { get; set; }
        double Salinity { get; set; }
        bool ValidSalinity { get; set; }
        /// <summary>
        /// Valid and AllValid are read-only, so validity is changed through the five per-field
        /// flags.
        /// </summary>
        bool Valid { get; }
        bool AllValid { get; }
        #endregion      
    }
}
