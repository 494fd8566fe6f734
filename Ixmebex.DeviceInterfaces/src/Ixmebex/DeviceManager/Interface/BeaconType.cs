/*
 * Beacon type codes a beacon reports as BeaconProperties.BeaconType, as far as the parts tell them
 * apart: the two WSM6 L variants (with and without Compatt addressing). -1 means the type is not
 * known.
 */
namespace Ixmebex.DeviceManager.Interface
{
    public enum BeaconType
    {
        BT_UNKNOWN = -1,
        BT_WSM6L,
        BT_WSM6Lnf
    }
}
