/*
 * The tracker as a system component: the system manager creates it and hands it to the scheduler,
 * the remote control and the status providers, which reach the tracker itself through it.
 */
namespace Ixmebex.NTracker
{
    public interface ITrackerCore
    {
        ITracker TrackerInterface { get; }
    }
}
