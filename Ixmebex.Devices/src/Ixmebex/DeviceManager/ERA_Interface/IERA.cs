/*
 * Marks an ERA device: the ERA decoder and the device wrapper that hands it out.
 */
namespace Ixmebex.DeviceManager.ERA_Interface
{
    public interface IERA
    {
    }
}
