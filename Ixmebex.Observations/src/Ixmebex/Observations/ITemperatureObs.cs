/*
 * Temperature in degrees centigrade with a settable flag saying whether it can be used.
 */
namespace Ixmebex.Observations
{    
    /// <summary>
    /// The abstract class holding temperature measurements
    /// </summary>
    public interface ITemperatureObs : IDataItem
    { 
        /// <summary>
        /// Temperature in degrees centigrade
        /// </summary>
        double Temperature { get; set; }

        bool Valid { get; set; }
    }
}
