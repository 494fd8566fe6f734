/*
 * Sensor readings reported by one beacon, identified by BeaconAddress. Each measured quantity has
 * two matching flags: Requested records whether it was asked for, and Valid records whether the
 * returned value can be used. A quantity that was requested but is not valid was asked for and has
 * no usable value.
 */
using Ixmebex.UID;

namespace Ixmebex.Observations
{    
    /// <summary>
    /// The abstract class holding beacon sensor measurements
    /// </summary>
    public interface IBeaconSensorObs : IDataItem
    { 
        int BeaconAddress { get; set; }
        double Depth { get; set; }
        double Pitch { get; set; }
        double Roll { get; set; }
        double Heading { get; set; }
        /// <summary>
        /// AttitudeType and BeaconAddress have no validity or request flags, unlike the quantities
        /// around them.
        /// </summary>
        AttitudeType AttitudeType { get; set; }
        double Temperature { get; set; }
        double SoundSpeed { get; set; }

        #region Validity Accesss
        /// <summary>
        /// Matching Get/Set of the validity of individual fields
        /// </summary>
        bool DepthValid { get; set; }
        bool PitchValid { get; set; }
        bool RollValid { get; set; }
        bool HeadingValid { get; set; }
        bool TemperatureValid { get; set; }
        bool SoundSpeedValid { get; set; }
        #endregion

        #region Requested Accesss
        /// <summary>
        /// Matching Get/Set of whether the individual fields were requested
        /// </summary>
        bool DepthRequested { get; set; }
        bool PitchRequested { get; set; }
        bool RollRequested { get; set; }
        bool HeadingRequested { get; set; }
        bool TemperatureRequested { get; set; }
        bool SoundSpeedRequested { get; set; }
        #endregion
    }
}
