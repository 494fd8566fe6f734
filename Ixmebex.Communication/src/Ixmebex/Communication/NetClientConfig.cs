/*
 * Holds the settings for a network client link. The address, socket number and UDP flag come from
 * NetConfigBase, and this class adds a retry flag. Get/Set pairs expose the properties through
 * INetClient, and ClientStream reads them when it builds its SocketClient. UpdateDetails copies
 * any INetClient into this object through the change-tracking setters.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Net;



    /// <summary>
    /// Netowrk client configuration class
    /// </summary>
    public class NetClientConfig : NetConfigBase, INetClient
    {
        protected bool m_bRetry;

        /// <summary>
        /// Connection retry flag 
        /// Not used - clashes with thread abort used to terminate thread
        /// </summary>
        public bool Retry
        {
            get { return m_bRetry; }

            set
            {
                // As with the base setters, only a real change raises m_bChanged.
                if (m_bRetry != value)
                {
                    m_bRetry = value;
                    m_bChanged = true;
                }
            }
        }

        public NetClientConfig()
        {
            // m_bRetry already defaults to false, so this assignment does not raise the change
            // flag.
            Retry = false;
        }

        /// <summary>
        /// Ordinal status
        /// </summary>
        /// <returns>just the connection type</returns>
        public override string ToString()
        {
            // Returns the link type label, not the settings.
            return "Client";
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

        /// <summary>
        /// Get the Udp setting for this connection,
        /// if false, the connection wil be TCP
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
        /// <summary>
        /// Not used, clashes with thread abort used to terminate thread
        /// </summary>
        /// <returns></returns>
        public bool GetRetry()
        {
            return Retry;
        }

        /// <summary>
        /// Not used, clashes with thread abort used to terminate thread
        /// </summary>
        /// <param name="b"></param>
        public void SetRetry(bool b)
        {
            Retry = b;
        }

        public bool UpdateDetails(IPortConfig pc)
        {
            try
            {
                // A config that is not an INetClient throws here; the exception is swallowed and
                // nothing is copied.
                INetClient tcpc = (INetClient)pc;
                this.SocketId = tcpc.GetSocketId();
                IpAddress = tcpc.GetIpAddress();
                this.Udp = tcpc.GetUdp();
                this.Retry = tcpc.GetRetry();
            }
            catch (Exception e)
            {
                return false;
            }
            // Returns the flag shared with the setters without clearing it. It therefore also
            // reflects earlier changes, including the address and socket set by the base
            // constructor.
            return m_bChanged;
        }

    }

}
