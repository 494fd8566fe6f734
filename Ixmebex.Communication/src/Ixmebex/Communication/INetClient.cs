/*
 * Network client link settings read by ClientStream when it builds its SocketClient.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Net;

    public interface INetClient : IPortConfig
    {
        IPAddress GetIpAddress();
        UInt32 GetSocketId();
        bool GetUdp();
        bool GetRetry();
    }
}
