/*
 * The remote control as a system component: the system manager hands it out, and the main window
 * reaches the remote control itself through it.
 */
namespace Ixmebex.RemoteControl
{
    public interface IRemoteControlCore
    {
        IRemoteControl RemoteControl { get; }
    }
}
