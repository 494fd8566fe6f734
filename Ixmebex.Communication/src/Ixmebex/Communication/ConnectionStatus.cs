/*
 * State of a link as reported by ports, sockets and connections: not connected, connecting,
 * connected, or failed after an error.
 */
namespace Ixmebex.Communication
{
    public enum ConnectionStatus
    {
        NotConnected = 0,
        Connecting = 1,
        Connected = 2,
        Failed = 3
    }
}
