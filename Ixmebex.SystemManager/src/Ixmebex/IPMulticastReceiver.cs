/*
 * Receives datagrams sent to a multicast group on one port and hands each one, trimmed to its
 * received length, to ReceivedIPMulticastEvent on a background thread. The port is shared, so
 * several receivers on one PC each get every datagram. The group is joined on every available
 * adapter, or on the loopback adapter alone when MulticastOnLocalHost is set. OnNetworkChanged
 * rejoins on the adapters present now.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Ixmebex
{
    public class IPMulticastReceiver
    {
        public delegate void ReceivedIPMulticastDelegate(byte[] data);
        public event ReceivedIPMulticastDelegate ReceivedIPMulticastEvent;

        private Socket m_Socket;
        private Thread m_Thread;
        private volatile bool m_bRunning;

        public string MultiCastGroupDottedAddress { get; set; }
        public int MaxMulticastReceiveSize { get; set; }
        public int MulticastReceivePort { get; set; }
        public bool MulticastOnLocalHost { get; set; }

        public void Start()
        {
            IPAddress group = IPAddress.Parse(MultiCastGroupDottedAddress);

            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            socket.ReceiveTimeout = 500;
            socket.Bind(new IPEndPoint(IPAddress.Any, MulticastReceivePort));

            foreach (IPAddress address in MulticastOnLocalHost ? new[] { IPAddress.Loopback } : IPHelpers.GetAvailableIPAddresses(false).ToArray())
            {
                try
                {
                    socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(group, address));
                }
                catch (SocketException e)
                {
                    Trace.WriteLine("IPMulticastReceiver: cannot join " + group + " on " + address + ": " + e.Message);
                }
            }

            m_Socket = socket;
            m_bRunning = true;
            m_Thread = new Thread(ReceiveThread);
            m_Thread.Name = "Multicast " + group + ":" + MulticastReceivePort;
            m_Thread.IsBackground = true;
            m_Thread.Start(socket);
        }

        public void Stop()
        {
            m_bRunning = false;
            if (m_Thread != null)
            {
                m_Thread.Join();
                m_Thread = null;
            }
            if (m_Socket != null)
            {
                m_Socket.Close();
                m_Socket = null;
            }
        }

        public void OnNetworkChanged()
        {
            Stop();
            Start();
        }

        private void ReceiveThread(object data)
        {
            Socket socket = (Socket)data;
            byte[] buffer = new byte[MaxMulticastReceiveSize];

            while (m_bRunning)
            {
                int nReceived;
                try
                {
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    nReceived = socket.ReceiveFrom(buffer, ref from);
                }
                catch (SocketException)
                {
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }

                byte[] received = new byte[nReceived];
                Buffer.BlockCopy(buffer, 0, received, 0, nReceived);
                ReceivedIPMulticastEvent?.Invoke(received);
            }
        }
    }
}
