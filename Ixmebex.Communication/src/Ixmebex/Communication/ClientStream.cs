/*
 * Runs a network client link behind Connection. Open builds a SocketClient from the INetClient
 * settings, including the UDP and retry flags, subscribes the base class status and reception
 * handlers, and opens it. Write forwards bytes only while the last reported status is Connected.
 * GetCounters passes through the socket's per-second byte rates.
 */
namespace Ixmebex.Communication
{
    using System.Net.Sockets;

    public class ClientStream : Connection
    {
        protected NetworkClientBase m_Port;
        protected INetClient m_Config;
        protected NetworkClientBase m_CtlPort;

        public ClientStream(INetClient nc)
            : base(nc)
        {
            m_Config = nc;
        }

        public override void Open()
        {
            SocketClient tc = new SocketClient(m_Config.GetIpAddress(), (int)m_Config.GetSocketId());
            tc.bUdp = m_Config.GetUdp();
            tc.bRetry = m_Config.GetRetry();
            tc.Init();
            m_Port = (NetworkClientBase)tc;
            // Subscribing before Open lets any status raised while connecting reach
            // ConnectionUpdate.
            m_Port.SubscribeToConnectionStatus(this.ConnectionUpdate);
            m_Port.SubscribeForReception(this.DataReceived);
            m_Port.Open();
        }

        /// <summary>
        /// Network links have no break signal, so this override does nothing.
        /// </summary>
        public override void SendBreak(int nDuration)
        {
        }

        public override void UpdateConfig(IPortConfig sp)
        {
            m_Config = ((INetClient)sp);
            base.UpdateConfig(sp);
        }

        public override void Close()
        {
            if (m_Port != null)
            {
                m_Port.Close();
            }
            if (m_CtlPort != null)
            {
                m_CtlPort.Close();
            }
            base.Close();
        }

        public override void GetCounters(ref int nReceivedBytes, ref int nSentBytes)
        {
            // When there is no port, the caller's values are left as they were.
            if (m_Port != null)
            {
                m_Port.GetCounters(ref nReceivedBytes, ref nSentBytes);
            }
        }

        public override void Write(byte[] data)
        {
            if (m_Connected == ConnectionStatus.Connected)
            {
                base.Write(data);
                m_Port.Transmit(data);                
            }
        }
    }
}
