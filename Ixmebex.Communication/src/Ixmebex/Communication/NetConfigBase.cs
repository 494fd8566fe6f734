/*
 * Common settings for network links: an IP address, a socket number and a UDP flag. Each sits
 * behind a setter that raises m_bChanged only when the value differs. The derived client and
 * server configs expose these through their interfaces and return the same flag from
 * UpdateDetails.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Net;


    public abstract class NetConfigBase : IPortConfig
    {
        #region public members
        /// <summary>
        /// IP address for the connection
        /// </summary>
        public IPAddress IpAddress
        {
            set
            {
                if( !object.Equals(this.m_IpAddress, value))
                {
                    this.m_IpAddress = value;
                    m_bChanged = true;
                }
            }
            get { return this.m_IpAddress; }
        }

        /// <summary>
        /// Tcp Port number
        /// </summary>
        public uint SocketId
        {
            set
            {
                if (this.m_SocketId != value)
                {
                    this.m_SocketId = value;
                    m_bChanged = true;
                }
            }
            get { return this.m_SocketId; }
        }

        /// <summary>
        /// UDP setting
        /// </summary>
        public bool Udp
        {
            set
            {
                if (this.m_Udp != value)
                {
                    this.m_Udp = value;
                    m_bChanged = true;
                }
            }
            get { return this.m_Udp; }
        }
        #endregion
        #region member variables
        protected IPAddress m_IpAddress;
        protected UInt32 m_nSeq;
        protected bool m_bChanged;
        protected UInt32 m_SocketId;
        protected bool m_Udp;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public NetConfigBase()
        {
            // Uses the first address DNS returns for the local host name. A lookup failure or an
            // empty result makes the constructor throw.
            this.IpAddress = Dns.GetHostAddresses(Dns.GetHostName())[0];
            // m_nSeq is a per-object field that starts at zero, so a new config starts at socket
            // 5000.
            this.SocketId = 5000 + m_nSeq++;
            // m_Udp is already false, so this does not raise the flag; the address and socket
            // assignments above do.
            this.Udp = false;
        }


    }

}
