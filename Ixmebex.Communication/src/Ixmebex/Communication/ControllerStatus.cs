/*
 * The connection state a navigation controller reports: not yet set up, connected, disconnected
 * after a connection, or unable to connect at all.
 */
namespace Ixmebex.Communication
{
    public class ControllerStatus
    {
        public enum State
        {
            NotInitialised,
            Connected,
            Disconnected,
            UnableToConnect
        }
    }
}
