/*
 * Holds the settings for a network server link: the address, socket number and UDP flag from
 * NetConfigBase, plus the number of connections to accept. INetServer Get/Set pairs wrap the
 * properties, and ServerStream reads them when it builds its SocketServer. UpdateDetails copies
 * another INetServer through the change-tracking setters.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Net;

    /// <summary>
    /// Network server configuration class
    /// </summary>
    public class NetServerConfig : NetConfigBase, INetServer
    {
        protected UInt16 m_MaxConnections;

        /// <summary>
        /// Maximum number of connections accepted by the server
        /// </summary>
        public UInt16 MaxConnections
        {
            get { return m_MaxConnections; }

            set
            {
                if (m_MaxConnections != value)
                {
                    m_MaxConnections = value;
                    m_bChanged = true;
                }
            }
        }

        public NetServerConfig()
        {
            // m_MaxConnections starts at zero, so setting 1 here raises the change flag on every
            // new object.
            MaxConnections = 1;
        }

        /// <summary>
        /// Ordinal status
        /// </summary>
        /// <returns>just the connection type</returns>
        public override string ToString()
        {
            return "Server";
        }

        /// <summary>
        /// Get the IP Address of the connection
        /// </summary>
        /// <returns></returns>
        public IPAddress GetIpAddress()
        {
            return IpAddress;
        }

        /// <summary>
        /// Set the IP Address of the connection
        /// </summary>
        /// <param name="n"></param>
        public void SetIpAddress(IPAddress n)
        {
            IpAddress = n;
        }

        public UInt32 GetSocketId()
        {
            return this.SocketId;
        }

        /// <summary>
        /// Set socket id
        /// </summary>
        /// <param name="n">u32 Socket number</param>
        public void SetSocketId(UInt32 n)
        {
            SocketId = n;
        }

        /// <summary>
        /// ServerStream passes this value to SocketServer as the connection limit.
        /// </summary>
        public UInt16 GetMaxConnections()
        {
            return MaxConnections;
        }

        public void SetMaxConnections(UInt16 n)
        {
            MaxConnections = n;
        }

        /// <summary>
        /// Get the Udp setting for this connection,
        /// if false, the connection will be TCP
        /// </summary>
        /// <returns>bool</returns>
        public bool GetUdp()
        {
            return this.Udp;
        }

        /// <summary>
        /// Set the UDP setting for this connection,
        /// if false, the connection will be TCP
        /// </summary>
        /// <param name="b"></param>
        public void SetUdp(bool b)
        {
            Udp = b;
        }

        public bool UpdateDetails(IPortConfig pc)
        {
            try
            {
                // A config that is not an INetServer throws here; the exception is swallowed and
                // nothing is copied.
                INetServer tcps = (INetServer)pc;
                this.SocketId = tcps.GetSocketId();
                IpAddress = tcps.GetIpAddress();
                this.Udp = tcps.GetUdp();
                this.MaxConnections = tcps.GetMaxConnections();
            }
            catch (Exception e)
            {
                return false;
            }
            // Returns the setters' shared flag without clearing it, so a true result can come from
            // earlier changes, such as those made during construction.
            return m_bChanged;
        }
    }
}
