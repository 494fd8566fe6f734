/*
 * Base of the states a beacon's interrogation state machine can be in. Beacon_Base holds the
 * current state; CompattState and its subclasses carry the behaviour of each mode.
 */
namespace Ixmebex.DeviceManager.BeaconInterface
{
    public abstract class BeaconState
    {
    }
}
