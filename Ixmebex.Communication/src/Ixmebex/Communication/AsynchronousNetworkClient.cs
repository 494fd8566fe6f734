/*
 * A TCP port to a networked device. Connect starts an asynchronous connect to the device's address
 * and port; once it succeeds the status becomes Connected, IsConnected subscribers are told, and
 * one receive stays pending. Each block received goes through DecodeData, which by default stamps
 * every byte with the PC time, and the packet goes to the reception subscribers. The peer closing
 * the link or a socket error sets NotConnected; Reconnect connects again to the same end point.
 * Sends are immediate; serial-line settings do not apply and read as neutral values.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Net;
    using System.Net.Sockets;
    using Ixmebex.Helpers;
    using Ixmebex.Time;

    public class AsynchronousNetworkClient : MarshalByRefObject, ICommunicationDevice
    {
        protected ITimeProvider m_TimeProvider;
        protected IPAddress m_ServerAddress = IPAddress.None;
        protected int m_nServerPort;
        protected bool m_bHighPriority;
        private Socket m_Socket;
        private readonly byte[] m_ReceiveBuffer = new byte[8192];
        private ReceiveData m_DataReceivedEvent;
        private Connected m_ConnectedEvent;
        private ConnectionStatus m_Connected = ConnectionStatus.NotConnected;

        public AsynchronousNetworkClient()
        {
        }

        public AsynchronousNetworkClient(IPAddress ipAddress, int nPort, ITimeProvider itp, bool bHighPriority = false)
        {
            m_TimeProvider = itp;
            Connect(ipAddress, nPort, bHighPriority);
        }

        public ConnectionStatus Connected
        {
            get { return m_Connected; }
        }

        /// <summary>
        /// Starts connecting and returns at once; false when the connect could not even start.
        /// </summary>
        public bool Connect(IPAddress ipAddress, int nPort, bool bHighPriority)
        {
            m_ServerAddress = ipAddress;
            m_nServerPort = nPort;
            m_bHighPriority = bHighPriority;
            CloseSocket();
            try
            {
                m_Connected = ConnectionStatus.Connecting;
                Socket socket = new Socket(ipAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                socket.NoDelay = true;
                m_Socket = socket;
                socket.BeginConnect(new IPEndPoint(ipAddress, nPort), OnConnect, socket);
                return true;
            }
            catch (Exception e)
            {
                m_Connected = ConnectionStatus.Failed;
                WindowsEvent.Log(e, "Failed to connect to " + ipAddress + ":" + nPort);
                return false;
            }
        }

        private void OnConnect(IAsyncResult ar)
        {
            Socket socket = (Socket)ar.AsyncState;
            try
            {
                socket.EndConnect(ar);
                m_Connected = ConnectionStatus.Connected;
                m_ConnectedEvent?.Invoke(this, EventArgs.Empty);
                socket.BeginReceive(m_ReceiveBuffer, 0, m_ReceiveBuffer.Length, SocketFlags.None, OnReceive, socket);
            }
            catch (Exception)
            {
                if (socket == m_Socket)
                {
                    m_Connected = ConnectionStatus.Failed;
                }
            }
        }

        private void OnReceive(IAsyncResult ar)
        {
            Socket socket = (Socket)ar.AsyncState;
            try
            {
                int nRead = socket.EndReceive(ar);
                if (nRead == 0)
                {
                    m_Connected = ConnectionStatus.NotConnected;
                    return;
                }
                byte[] data = new byte[nRead];
                Array.Copy(m_ReceiveBuffer, data, nRead);
                DataPacket packet = DecodeData(data);
                if (packet.Count > 0)
                {
                    m_DataReceivedEvent?.Invoke(this, new ReceivedDataEventArgs(packet));
                }
                socket.BeginReceive(m_ReceiveBuffer, 0, m_ReceiveBuffer.Length, SocketFlags.None, OnReceive, socket);
            }
            catch (Exception)
            {
                if (socket == m_Socket)
                {
                    m_Connected = ConnectionStatus.NotConnected;
                }
            }
        }

        protected virtual DataPacket DecodeData(byte[] actualbytesRead)
        {
            List<DataByte> bytes = new List<DataByte>(actualbytesRead.Length);
            foreach (byte b in actualbytesRead)
            {
                bytes.Add(new DataByte(b, PCInstrumentTime.Now));
            }
            return new DataPacket(bytes);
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

        public bool Close()
        {
            CloseSocket();
            m_Connected = ConnectionStatus.NotConnected;
            return true;
        }

        public void Reconnect()
        {
            Connect(m_ServerAddress, m_nServerPort, m_bHighPriority);
        }

        public bool Transmit(byte[] bData)
        {
            try
            {
                Socket socket = m_Socket;
                if (socket != null && m_Connected == ConnectionStatus.Connected && bData != null)
                {
                    socket.Send(bData);
                    return true;
                }
            }
            catch (Exception e)
            {
                m_Connected = ConnectionStatus.NotConnected;
                WindowsEvent.Log(e, "Failed to send data via TCP");
            }
            return false;
        }

        public bool Transmit(byte[] bData, InstrumentTime TransmitTime)
        {
            return Transmit(bData);
        }

        public bool Transmit(byte[] bData, InstrumentTime TransmitTime, int nMessageID, InstrumentTime ValidityTime)
        {
            return Transmit(bData);
        }

        public bool SubscribeForReception(ReceiveData RXDataHandler)
        {
            m_DataReceivedEvent += RXDataHandler;
            return true;
        }

        public bool UnSubscribeForReception(ReceiveData RXDataHandler)
        {
            m_DataReceivedEvent -= RXDataHandler;
            return true;
        }

        public void SubscribeForIsConnected(Connected ConnectedHandler)
        {
            m_ConnectedEvent += ConnectedHandler;
        }

        public void UnSubscribeForIsConnected(Connected ConnectedHandler)
        {
            m_ConnectedEvent -= ConnectedHandler;
        }

        public long TimestampOriginatorUID => 1;

        public ITimeSync TimeSync => null;

        public virtual void SyncToTimeMessageNow()
        {
        }

        public void Flush()
        {
        }

        public string GetName()
        {
            return EthernetHelpers.s__NetAddressPrefix + m_ServerAddress + ":" + m_nServerPort;
        }

        public string GetPortType()
        {
            return "PC Network";
        }

        public bool SendBreak(int nBreakLengthMs)
        {
            return false;
        }

        public void SetBreakState(bool bOn)
        {
        }

        public bool CanSchedule()
        {
            return false;
        }

        public void SetHandshaking(Handshake eHandShake)
        {
        }

        public virtual void SetPortFunction(PortFunction ePortFunction)
        {
        }

        public virtual bool SetTriggerType(bool bPositive)
        {
            return false;
        }

        public virtual bool SetTriggerLength(int nLengthMicroseconds)
        {
            return false;
        }

        public virtual bool SetTriggerPortAssociation(string sName)
        {
            return false;
        }

        public virtual bool SetPortVoltage(Voltages eVoltage)
        {
            return false;
        }

        public int ReferenceCount { get; set; }

        public int BaudRate
        {
            get { return 0; }
            set { }
        }

        public int Databits
        {
            get { return 0; }
            set { }
        }

        public Parity Parity
        {
            get { return Parity.None; }
            set { }
        }

        public StopBits Stopbits
        {
            get { return StopBits.None; }
            set { }
        }

        public Handshake FlowControl
        {
            get { return Handshake.None; }
            set { }
        }

        public DataParityStop DataParityStop
        {
            get { return DataParityStop.Invalid; }
            set { }
        }

        public IPAddress IpAddress { get; set; }

        public long MacAddress { get; set; }
    }
}
