/*
 * Network client link under ClientStream. Open connects a TCP socket to the server address and
 * port (or, with bUdp, a UDP socket aimed at them), reports Connecting then Connected, and keeps
 * one asynchronous receive pending; each block received goes to the reception subscribers. A
 * failed connect reports Failed and, with bRetry, is tried again every second until Close. The
 * server closing the link reports NotConnected. Transmit sends synchronously.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;

    public class SocketClient : NetworkClientBase
    {
        public bool bRetry;

        private Socket m_Socket;
        private byte[] m_ReceiveBuffer = new byte[4096];
        private bool m_bClosing;

        public SocketClient(IPAddress ipAddress, int nPort)
            : base(ipAddress, nPort)
        {
        }

        public void Init()
        {
            m_bClosing = false;
        }

        public override bool IsOpen()
        {
            return m_Socket != null && m_Connected == ConnectionStatus.Connected;
        }

        public override void Open()
        {
            m_bClosing = false;
            ConnectionUpdate(ConnectionStatus.Connecting);
            try
            {
                m_Socket = bUdp ? new Socket(m_ServerAddress.AddressFamily, SocketType.Dgram, ProtocolType.Udp)
                                : new Socket(m_ServerAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                m_Socket.BeginConnect(new IPEndPoint(m_ServerAddress, m_ServerPortNumber), OnConnect, m_Socket);
            }
            catch (Exception)
            {
                ConnectFailed();
            }
        }

        private void OnConnect(IAsyncResult ar)
        {
            Socket socket = (Socket)ar.AsyncState;
            try
            {
                socket.EndConnect(ar);
                ConnectionUpdate(ConnectionStatus.Connected);
                socket.BeginReceive(m_ReceiveBuffer, 0, m_ReceiveBuffer.Length, SocketFlags.None, OnCompleteRead, socket);
            }
            catch (Exception)
            {
                if (!m_bClosing)
                {
                    ConnectFailed();
                }
            }
        }

        private void ConnectFailed()
        {
            ConnectionUpdate(ConnectionStatus.Failed);
            CloseSocket();
            if (bRetry && !m_bClosing)
            {
                ThreadPool.QueueUserWorkItem(o =>
                {
                    Thread.Sleep(1000);
                    if (!m_bClosing)
                    {
                        Open();
                    }
                });
            }
        }

        public override void Close()
        {
            m_bClosing = true;
            CloseSocket();
            ConnectionUpdate(ConnectionStatus.NotConnected);
        }

        private void CloseSocket()
        {
            Socket socket = m_Socket;
            m_Socket = null;
            if (socket != null)
            {
                try
                {
                    if (socket.Connected)
                    {
                        socket.Shutdown(SocketShutdown.Both);
                    }
                }
                catch (Exception)
                {
                }
                socket.Close();
            }
        }

        public override bool Transmit(byte[] DataToWrite)
        {
            bool bSent = false;
            try
            {
                if (IsOpen() && DataToWrite != null)
                {
                    m_totalBytesSent += m_Socket.Send(DataToWrite);
                    bSent = true;
                }
            }
            catch (Exception e)
            {
                Log(e.Message);
                ConnectionUpdate(ConnectionStatus.Failed);
            }
            return bSent;
        }

        protected override void OnCompleteRead(IAsyncResult asyncResult)
        {
            Socket socket = (Socket)asyncResult.AsyncState;
            try
            {
                int nRead = socket.EndReceive(asyncResult);
                if (nRead == 0 && !bUdp)
                {
                    // The server closed its end.
                    CloseSocket();
                    ConnectionUpdate(ConnectionStatus.NotConnected);
                    return;
                }
                m_totalBytesRead += nRead;
                byte[] data = new byte[nRead];
                Array.Copy(m_ReceiveBuffer, data, nRead);
                DataReceived(ref data);
                socket.BeginReceive(m_ReceiveBuffer, 0, m_ReceiveBuffer.Length, SocketFlags.None, OnCompleteRead, socket);
            }
            catch (Exception)
            {
                if (!m_bClosing && socket == m_Socket)
                {
                    CloseSocket();
                    ConnectionUpdate(ConnectionStatus.Failed);
                }
            }
        }

        protected override void OnCompleteWrite(IAsyncResult asyncResult)
        {
            try
            {
                ((Socket)asyncResult.AsyncState).EndSend(asyncResult);
            }
            catch (Exception e)
            {
                Log(e.Message);
            }
        }
    }
}
