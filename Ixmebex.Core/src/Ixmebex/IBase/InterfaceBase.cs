/*
 * Common base of the interfaces served by the core components (system manager, tracker, device
 * manager, scheduler, remote control, logger), so they can be listed together and told apart by
 * the interfaces they implement.
 */
namespace Ixmebex.IBase
{
    public interface InterfaceBase
    {
    }
}
