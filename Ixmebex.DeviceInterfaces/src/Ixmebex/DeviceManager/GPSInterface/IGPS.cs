/*
 * Marks a device that gives vessel positions from satellite navigation (GGA, GLL or SSB position
 * telegrams), so that tools can pick the GPS devices out of the device list.
 */
namespace Ixmebex.DeviceManager.GPSInterface
{
    public interface IGPS
    {
    }
}
