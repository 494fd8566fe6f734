/*
 * The dual-redundancy link's servers: one TCP listener on a free port of each available IPv4
 * address (loopback too when asked), whose endpoints are announced to peers. Every accepted peer
 * connection is read on its own thread and each chunk of bytes received is handed on with the
 * peer's endpoint; a listener that stops reports its address and the reason.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Ixmebex.SystemManager
{
    public class TCPIPServerManager
    {
        private readonly object m_Lock = new object();
        private readonly List<TcpListener> m_Listeners = new List<TcpListener>();
        private readonly List<TcpClient> m_Clients = new List<TcpClient>();
        private bool m_bIncludeLoopback;

        public List<IPEndPoint> Start(bool bIncludeLoopback, Action<IPAddress, string> closed, Action<IPEndPoint> accepted, Action<IPEndPoint, byte[]> dataReceived)
        {
            List<IPEndPoint> endPoints = new List<IPEndPoint>();
            lock (m_Lock)
            {
                m_bIncludeLoopback = bIncludeLoopback;
                foreach (IPAddress address in IPHelpers.GetAvailableIPAddresses(bIncludeLoopback))
                {
                    try
                    {
                        TcpListener listener = new TcpListener(address, 0);
                        listener.Start();
                        m_Listeners.Add(listener);
                        endPoints.Add((IPEndPoint)listener.LocalEndpoint);
                        Thread t = new Thread(() => AcceptLoop(listener, address, closed, accepted, dataReceived));
                        t.IsBackground = true;
                        t.Start();
                    }
                    catch (SocketException ex)
                    {
                        closed?.Invoke(address, ex.Message);
                    }
                }
            }
            return endPoints;
        }

        public List<IPEndPoint> NotifyNetworkChanged(Action<IPAddress, string> closed, Action<IPEndPoint> accepted, Action<IPEndPoint, byte[]> dataReceived)
        {
            Stop();
            return Start(m_bIncludeLoopback, closed, accepted, dataReceived);
        }

        public void Stop()
        {
            lock (m_Lock)
            {
                foreach (TcpListener listener in m_Listeners)
                {
                    listener.Stop();
                }
                m_Listeners.Clear();
                foreach (TcpClient client in m_Clients)
                {
                    client.Close();
                }
                m_Clients.Clear();
            }
        }

        private void AcceptLoop(TcpListener listener, IPAddress address, Action<IPAddress, string> closed, Action<IPEndPoint> accepted, Action<IPEndPoint, byte[]> dataReceived)
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (m_Lock)
                    {
                        m_Clients.Add(client);
                    }
                    IPEndPoint remote = (IPEndPoint)client.Client.RemoteEndPoint;
                    accepted?.Invoke(remote);
                    Thread t = new Thread(() => ReadLoop(client, remote, dataReceived));
                    t.IsBackground = true;
                    t.Start();
                }
            }
            catch (Exception ex)
            {
                closed?.Invoke(address, ex.Message);
            }
        }

        private void ReadLoop(TcpClient client, IPEndPoint remote, Action<IPEndPoint, byte[]> dataReceived)
        {
            byte[] buffer = new byte[8192];
            try
            {
                NetworkStream stream = client.GetStream();
                int nRead;
                while ((nRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    byte[] chunk = new byte[nRead];
                    Array.Copy(buffer, chunk, nRead);
                    dataReceived?.Invoke(remote, chunk);
                }
            }
            catch (Exception)
            {
            }
            lock (m_Lock)
            {
                m_Clients.Remove(client);
            }
            client.Close();
        }
    }
}
