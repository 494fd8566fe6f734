/*
 * Network server link settings read by ServerStream when it builds its SocketServer.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Net;

    public interface INetServer : IPortConfig
    {
        IPAddress GetIpAddress();
        UInt32 GetSocketId();
        bool GetUdp();
        UInt16 GetMaxConnections();
    }
}
