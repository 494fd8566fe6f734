/*
 * Network server link under ServerStream. Open listens on the configured address and port. Over
 * TCP it accepts up to the maximum number of clients (further ones are closed at once), reports
 * Connected while at least one client is attached and Connecting while it waits for one, and
 * passes every block received from any client to the reception subscribers. Over UDP (bUdp) it
 * reports Connected once bound and remembers the senders it has heard from, up to the maximum.
 * Transmit sends the same bytes to every attached client or remembered sender.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Sockets;

    public class SocketServer : NetworkClientBase
    {
        private readonly UInt16 m_nMaxConnections;
        private Socket m_Listener;
        private readonly List<Socket> m_Clients = new List<Socket>();
        private readonly List<EndPoint> m_UdpPeers = new List<EndPoint>();

        private class ClientState
        {
            public Socket Socket;
            public byte[] Buffer = new byte[4096];
            public EndPoint From = new IPEndPoint(IPAddress.Any, 0);
        }

        public SocketServer(UInt16 nMaxConnections, IPAddress ipAddress, int nPort)
            : base(ipAddress, nPort)
        {
            m_nMaxConnections = nMaxConnections;
        }

        public void Init()
        {
            m_Clients.Clear();
            m_UdpPeers.Clear();
        }

        public override bool IsOpen()
        {
            return m_Listener != null;
        }

        public override void Open()
        {
            try
            {
                if (bUdp)
                {
                    m_Listener = new Socket(m_ServerAddress.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                    m_Listener.Bind(new IPEndPoint(m_ServerAddress, m_ServerPortNumber));
                    ConnectionUpdate(ConnectionStatus.Connected);
                    BeginUdpReceive(new ClientState { Socket = m_Listener, Buffer = new byte[65536] });
                }
                else
                {
                    m_Listener = new Socket(m_ServerAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                    m_Listener.Bind(new IPEndPoint(m_ServerAddress, m_ServerPortNumber));
                    m_Listener.Listen(m_nMaxConnections);
                    ConnectionUpdate(ConnectionStatus.Connecting);
                    m_Listener.BeginAccept(OnAccept, m_Listener);
                }
            }
            catch (Exception e)
            {
                Log(e.Message);
                ConnectionUpdate(ConnectionStatus.Failed);
            }
        }

        private void OnAccept(IAsyncResult ar)
        {
            Socket listener = (Socket)ar.AsyncState;
            try
            {
                Socket client = listener.EndAccept(ar);
                lock (m_Clients)
                {
                    if (m_Clients.Count >= m_nMaxConnections)
                    {
                        client.Close();
                        client = null;
                    }
                    else
                    {
                        m_Clients.Add(client);
                    }
                }
                if (client != null)
                {
                    ConnectionUpdate(ConnectionStatus.Connected);
                    ClientState state = new ClientState { Socket = client };
                    client.BeginReceive(state.Buffer, 0, state.Buffer.Length, SocketFlags.None, OnCompleteRead, state);
                }
                listener.BeginAccept(OnAccept, listener);
            }
            catch (Exception)
            {
                // The listener was closed.
            }
        }

        private void BeginUdpReceive(ClientState state)
        {
            state.From = new IPEndPoint(IPAddress.Any, 0);
            state.Socket.BeginReceiveFrom(state.Buffer, 0, state.Buffer.Length, SocketFlags.None, ref state.From, OnCompleteRead, state);
        }

        protected override void OnCompleteRead(IAsyncResult asyncResult)
        {
            ClientState state = (ClientState)asyncResult.AsyncState;
            try
            {
                int nRead;
                if (bUdp)
                {
                    nRead = state.Socket.EndReceiveFrom(asyncResult, ref state.From);
                    lock (m_UdpPeers)
                    {
                        if (!m_UdpPeers.Contains(state.From) && m_UdpPeers.Count < m_nMaxConnections)
                        {
                            m_UdpPeers.Add(state.From);
                        }
                    }
                }
                else
                {
                    nRead = state.Socket.EndReceive(asyncResult);
                    if (nRead == 0)
                    {
                        DropClient(state.Socket);
                        return;
                    }
                }
                m_totalBytesRead += nRead;
                byte[] data = new byte[nRead];
                Array.Copy(state.Buffer, data, nRead);
                DataReceived(ref data);
                if (bUdp)
                {
                    BeginUdpReceive(state);
                }
                else
                {
                    state.Socket.BeginReceive(state.Buffer, 0, state.Buffer.Length, SocketFlags.None, OnCompleteRead, state);
                }
            }
            catch (Exception)
            {
                if (!bUdp)
                {
                    DropClient(state.Socket);
                }
            }
        }

        private void DropClient(Socket client)
        {
            bool bNoneLeft;
            lock (m_Clients)
            {
                if (!m_Clients.Remove(client))
                {
                    return;
                }
                bNoneLeft = m_Clients.Count == 0;
            }
            client.Close();
            if (bNoneLeft && m_Listener != null)
            {
                ConnectionUpdate(ConnectionStatus.Connecting);
            }
        }

        public override void Close()
        {
            Socket listener = m_Listener;
            m_Listener = null;
            if (listener != null)
            {
                listener.Close();
            }
            lock (m_Clients)
            {
                foreach (Socket client in m_Clients)
                {
                    client.Close();
                }
                m_Clients.Clear();
            }
            ConnectionUpdate(ConnectionStatus.NotConnected);
        }

        public override bool Transmit(byte[] DataToWrite)
        {
            bool bSent = false;
            if (DataToWrite == null)
            {
                return false;
            }
            try
            {
                if (bUdp)
                {
                    lock (m_UdpPeers)
                    {
                        foreach (EndPoint peer in m_UdpPeers)
                        {
                            m_totalBytesSent += m_Listener.SendTo(DataToWrite, peer);
                            bSent = true;
                        }
                    }
                }
                else
                {
                    lock (m_Clients)
                    {
                        foreach (Socket client in m_Clients)
                        {
                            m_totalBytesSent += client.Send(DataToWrite);
                            bSent = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log(e.Message);
            }
            return bSent;
        }

        protected override void OnCompleteWrite(IAsyncResult asyncResult)
        {
            try
            {
                ((ClientState)asyncResult.AsyncState).Socket.EndSend(asyncResult);
            }
            catch (Exception e)
            {
                Log(e.Message);
            }
        }
    }
}
