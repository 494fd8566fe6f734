/*
 * A navigation sensor hub as seen by its ports: its UID, which stamps the times of the bytes it
 * delivers and of the sends it schedules, whether its ports must stay powered, and its time
 * synchronisation.
 */
namespace Ixmebex.Communication
{
    using Ixmebex.UID;

    public interface INavigationController : ITimeSync
    {
        NavControllerDeviceUID UID { get; }

        bool RequiresPermanentPower { get; set; }
    }
}
