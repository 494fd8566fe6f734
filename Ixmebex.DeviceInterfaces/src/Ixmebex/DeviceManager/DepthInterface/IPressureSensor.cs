/*
 * Marks a depth device that measures pressure, whose depth settings (units, atmospheric pressure)
 * the depth property screen shows.
 */
namespace Ixmebex.DeviceManager.DepthInterface
{
    public interface IPressureSensor
    {
    }
}
