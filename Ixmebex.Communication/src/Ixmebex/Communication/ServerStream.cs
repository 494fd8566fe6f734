/*
 * Runs a network server link behind the Connection interface. Open builds a SocketServer from the
 * INetServer settings, points its status and reception events at the base class handlers, and
 * opens it. Status events update m_Connected, which gates Write, and received bytes reach outside
 * listeners through DataReceived. Close undoes that wiring, and GetCounters passes on the open
 * socket's per-second byte rates.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Net.Sockets;

    public class ServerStream : Connection
    {
        protected INetServer m_Config;
        protected NetworkClientBase m_Port;

        public ServerStream(INetServer ns)
            : base(ns)
        {
            this.m_Config = ns;
        }

        public override void Open()
        {
            SocketServer ss = new SocketServer((UInt16)this.m_Config.GetMaxConnections(), this.m_Config.GetIpAddress(), (int)this.m_Config.GetSocketId());
            ss.bUdp = m_Config.GetUdp();
            ss.Init();
            m_Port = (NetworkClientBase)ss;
            // Both subscriptions are made before m_Port.Open, so any status raised while opening
            // already reaches ConnectionUpdate.
            m_Port.SubscribeToConnectionStatus(this.ConnectionUpdate);
            m_Port.SubscribeForReception(this.DataReceived);
            m_Port.Open();
        }

        public override void UpdateConfig(IPortConfig sp)
        {
            m_Config = (INetServer)sp;
            base.UpdateConfig(sp);
        }


        public override void Close()
        {
            if (m_Port != null)
            {
                m_Port.UnSubscribeForReception(this.DataReceived);
                m_Port.Close();
                // Status is unsubscribed only after Close, so any status raised while closing can
                // still update m_Connected.
                m_Port.UnsubscribeToConnectionStatus(this.ConnectionUpdate);
            }
            base.Close();
        }

        public override void GetCounters(ref int nReceivedBytes, ref int nSentBytes)
        {
            if (m_Port != null)
            {
                m_Port.GetCounters(ref nReceivedBytes, ref nSentBytes);
            }
            else
            {
                // When no port has been opened yet, both rates read as zero.
                nReceivedBytes = 0;
                nSentBytes = 0;
            }
        }

        public override void Write(byte[] data)
        {
            // Writes are dropped without notice unless the last reported status was Connected.
            if (m_Connected == ConnectionStatus.Connected)
            {
                base.Write(data);
                m_Port.Transmit(data);
            }
        }


    }
}
