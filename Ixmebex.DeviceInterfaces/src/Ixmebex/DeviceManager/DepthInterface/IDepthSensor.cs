/*
 * Marks a device that reports depth, whether from pressure or from a sound velocity probe.
 */
namespace Ixmebex.DeviceManager.DepthInterface
{
    public interface IDepthSensor
    {
    }
}
