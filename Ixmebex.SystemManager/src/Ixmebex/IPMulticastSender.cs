/*
 * Sends datagrams to a multicast group from a chosen local adapter, to every port of a port range,
 * with the configured time to live. One socket is kept per local address; OnNetworkChanged drops
 * them so the next send binds afresh. With MulticastOnLocalHost set, every datagram leaves through
 * the loopback adapter instead, so instances on one PC find each other without a network.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Ixmebex
{
    public class IPMulticastSender
    {
        private readonly object m_Lock = new object();
        private Dictionary<IPAddress, Socket> m_Sockets;

        public string MultiCastGroupDottedAddress { get; set; }
        public int MulticastTTL { get; set; }
        public int MulticastSendPortStart { get; set; }
        public int MulticastSendPortEnd { get; set; }
        public bool MulticastOnLocalHost { get; set; }

        public void Start()
        {
            lock (m_Lock)
            {
                m_Sockets = new Dictionary<IPAddress, Socket>();
            }
        }

        public void Stop()
        {
            lock (m_Lock)
            {
                CloseSockets();
                m_Sockets = null;
            }
        }

        public void OnNetworkChanged()
        {
            lock (m_Lock)
            {
                CloseSockets();
            }
        }

        /// <summary>
        /// Sends the buffer to the group on each port of the range, through the adapter that owns
        /// localAddress. Nothing is sent before Start or after Stop.
        /// </summary>
        public void Send(IPAddress localAddress, byte[] buffer)
        {
            IPAddress group = IPAddress.Parse(MultiCastGroupDottedAddress);
            IPAddress from = MulticastOnLocalHost ? IPAddress.Loopback : localAddress;

            lock (m_Lock)
            {
                if (m_Sockets == null)
                    return;

                Socket socket;
                if (!m_Sockets.TryGetValue(from, out socket))
                {
                    socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    socket.Bind(new IPEndPoint(from, 0));
                    socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, from.GetAddressBytes());
                    socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, MulticastTTL);
                    socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastLoopback, true);
                    m_Sockets.Add(from, socket);
                }

                for (int nPort = MulticastSendPortStart; nPort <= MulticastSendPortEnd; nPort++)
                {
                    socket.SendTo(buffer, new IPEndPoint(group, nPort));
                }
            }
        }

        private void CloseSockets()
        {
            if (m_Sockets == null)
                return;

            foreach (Socket socket in m_Sockets.Values)
            {
                socket.Close();
            }
            m_Sockets.Clear();
        }
    }
}
