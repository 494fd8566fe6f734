/*
 * Marks a data item that carries a water-current sensor data collection, which can be both read
 * and replaced.
 */
namespace Ixmebex.Observations
{
    public interface IWaterCurrentObs : IDataItem
    {
        WaterCurrentSensorDataCollection WaterCurrentSensorDataCollection { get; set; }
    }
}
