/*
 * The common base of the settings that say how to reach a device (for a network device its
 * address and port). It carries nothing itself; each kind of link adds its own values.
 */
namespace Ixmebex.Communication
{
    public abstract class DeviceCommunicationsSettings
    {
    }
}
