/*
 * The dual-redundancy link's client side: one TCP connection to each peer's server endpoint.
 * Connect waits up to the given time; a send on an endpoint whose connection was lost connects
 * again first. A watcher thread per connection reports when the peer closes it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Ixmebex.SystemManager
{
    public class TCPIPClientManager
    {
        private class Link
        {
            public TcpClient Client;
            public int TimeoutMs;
            public Action<IPEndPoint, string> Closed;
        }

        private readonly Dictionary<IPEndPoint, Link> m_Links = new Dictionary<IPEndPoint, Link>();

        public bool Connect(IPEndPoint endPoint, int timeoutMs, Action<IPEndPoint, string> closed)
        {
            Link link;
            lock (m_Links)
            {
                if (!m_Links.TryGetValue(endPoint, out link))
                {
                    link = new Link { TimeoutMs = timeoutMs, Closed = closed };
                    m_Links.Add(endPoint, link);
                }
                if (link.Client != null && link.Client.Connected)
                {
                    return true;
                }
            }
            TcpClient client = new TcpClient(endPoint.AddressFamily);
            try
            {
                if (!client.ConnectAsync(endPoint.Address, endPoint.Port).Wait(timeoutMs) || !client.Connected)
                {
                    client.Close();
                    return false;
                }
            }
            catch (Exception)
            {
                client.Close();
                return false;
            }
            lock (m_Links)
            {
                link.Client = client;
            }
            Thread t = new Thread(() => WatchLoop(endPoint, link, client));
            t.IsBackground = true;
            t.Start();
            return true;
        }

        public void Disconnect(IPEndPoint endPoint)
        {
            lock (m_Links)
            {
                if (m_Links.TryGetValue(endPoint, out Link link))
                {
                    m_Links.Remove(endPoint);
                    link.Client?.Close();
                }
            }
        }

        public bool Send(IPEndPoint endPoint, byte[] buffer)
        {
            Link link;
            lock (m_Links)
            {
                if (!m_Links.TryGetValue(endPoint, out link))
                {
                    return false;
                }
            }
            if ((link.Client == null || !link.Client.Connected) && !Connect(endPoint, link.TimeoutMs, link.Closed))
            {
                return false;
            }
            try
            {
                link.Client.GetStream().Write(buffer, 0, buffer.Length);
                return true;
            }
            catch (Exception)
            {
                link.Client.Close();
                return false;
            }
        }

        private void WatchLoop(IPEndPoint endPoint, Link link, TcpClient client)
        {
            string reason = "Closed by peer";
            try
            {
                byte[] buffer = new byte[256];
                while (client.GetStream().Read(buffer, 0, buffer.Length) > 0)
                {
                }
            }
            catch (Exception ex)
            {
                reason = ex.Message;
            }
            client.Close();
            link.Closed?.Invoke(endPoint, reason);
        }
    }
}
