/*
 * Gyro and accelerometer bias terms for X, Y and Z. There are no validity flags, so every value is
 * read as given.
 */
namespace Ixmebex.Observations
{    
    /// <summary>
    /// The abstract class holding instrumentation matrix (range, navigation, surface) measurements
    /// </summary>
    public interface IDXMatrixObs : IDataItem
    { 
        double BiasGyroX { get; set; }
        double BiasGyroY { get; set; }
        double BiasGyroZ { get; set; }
        double BiasAccelX { get; set; }
        double BiasAccelY { get; set; }
        double BiasAccelZ { get; set; }
    }
}
