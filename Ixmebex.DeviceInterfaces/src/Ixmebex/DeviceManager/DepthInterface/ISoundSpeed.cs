/*
 * Marks a device that reports the speed of sound in water.
 */
namespace Ixmebex.DeviceManager.DepthInterface
{
    public interface ISoundSpeed
    {
    }
}
