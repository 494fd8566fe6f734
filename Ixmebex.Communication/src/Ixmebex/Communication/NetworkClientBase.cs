/*
 * Shared base for the socket client and server wrappers. It holds the target address and port,
 * relays received bytes and status changes to subscribers, and turns running byte totals into
 * per-second rates. Subclasses implement the link itself through the abstract Open, Close,
 * Transmit, IsOpen and read/write callbacks, and call ConnectionUpdate and DataReceived when
 * events occur. The rate ticker runs only while the status is Connected, because ConnectionUpdate
 * starts and stops it.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Timers;

    using System.Net;
    using System.Net.Sockets;


    /// <summary>
    /// Base class for network stream interfaces.
    /// Based on synchronous read/write methods
    /// </summary>
    public abstract class NetworkClientBase : MarshalByRefObject
    {
        #region public members
        /// <summary>
        /// ServerStream and ClientStream set this public flag from the config before calling Init.
        /// </summary>
        public bool bUdp;
        #endregion
        #region protected members
        protected IPAddress m_ServerAddress;
        protected Int32 m_ServerPortNumber = int.MinValue;

        protected ConnectionStatus m_Connected = ConnectionStatus.NotConnected;

        protected DataReceivedDelegate m_ReceiveDataEvent;
        protected ConnectionStatusDelegate m_ConnectedEvent;

        /// <summary>
        /// Running totals for the current second. m_tmTicker_Elapsed moves them into m_nBpsRead and
        /// m_nBpsSent and then zeroes them.
        /// </summary>
        protected int m_totalBytesRead;
        protected int m_totalBytesSent;
        protected Int32 m_nBpsRead;
        protected Int32 m_nBpsSent;
        protected Timer m_tmTicker;
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="nPort"></param>
        public NetworkClientBase(IPAddress ipAddress, int nPort)
        {
            m_ServerAddress = ipAddress;
            m_ServerPortNumber = nPort;
            m_totalBytesRead = 0;
            m_totalBytesSent = 0;
            m_nBpsRead = 0;
            m_nBpsSent = 0;
            // The ticker is created here but starts only when ConnectionUpdate reports Connected.
            m_tmTicker = new Timer(1000.0);
            m_tmTicker.Elapsed += new ElapsedEventHandler(m_tmTicker_Elapsed);
        }

        /// <summary>
        /// Updates on IDLE gives us conunts
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_tmTicker_Elapsed(object sender, ElapsedEventArgs e)
        {
            // For example, 2048 bytes sent during one tick become m_nBpsSent = 2048 until the next
            // tick, and the running total restarts at 0.
            m_nBpsSent = m_totalBytesSent;
            m_nBpsRead = m_totalBytesRead;
            m_totalBytesRead = 0;
            m_totalBytesSent = 0;
        }

        #region Common methods
        /// <summary>
        /// retrieves the counters for the two directions of traffic
        /// </summary>
        public void GetCounters(ref int nReceivedBytes, ref int nSentBytes)
        {
            // Returns the last completed second, not the running totals. After a disconnect the
            // ticker stops and these keep their final values.
            nReceivedBytes = m_nBpsRead;
            nSentBytes = m_nBpsSent;
        }


        #region IE4232Port Members

        /// <summary>
        /// Begins asynchronous reception from port
        /// </summary>
        /// <param name="RXDataHandler"></param>
        public void SubscribeForReception(DataReceivedDelegate RXDataHandler)
        {
            // Adding the same handler twice makes it run twice per receive.
            m_ReceiveDataEvent += RXDataHandler;
        }

        /// <summary>
        /// Finishes asynchronous reception from port 
        /// </summary>
        /// <param name="RXDataHandler"></param>
        public void UnSubscribeForReception(DataReceivedDelegate RXDataHandler)
        {
            m_ReceiveDataEvent -= RXDataHandler;
        }

        /// <summary>
        /// Raised when data is received to relay message to outer classes
        /// </summary>
        /// <param name="data"></param>
        protected void DataReceived(ref byte[] data)
        {
            // check to see if anyone is wired up to the Received data event.
            if (m_ReceiveDataEvent != null)
            {
                // Now raise the event by invoking the delegate. Pass in the object.
                m_ReceiveDataEvent(ref data);
            }
        }

        /// <summary>
        /// Listen for connection events
        /// </summary>
        /// <param name="ev"></param>
        public void SubscribeToConnectionStatus(ConnectionStatusDelegate ev)
        {
            m_ConnectedEvent += ev;
        }

        /// <summary>
        /// Cancels subscription to conneciton events
        /// </summary>
        /// <param name="ev"></param>
        public void UnsubscribeToConnectionStatus(ConnectionStatusDelegate ev)
        {
            m_ConnectedEvent -= ev;
        }

        /// <summary>
        /// Called when the underlying connection changes  state
        /// </summary>
        /// <param name="conn"></param>
        protected void ConnectionUpdate(ConnectionStatus conn)
        {
            // The status is stored before subscribers are told, so a handler that reads Connected
            // sees the new value.
            m_Connected = conn;
            // raise event if anyone is listening
            if (m_ConnectedEvent != null)
            {
                // fire the event
                m_ConnectedEvent(conn);
            }
            // Any status other than Connected, including Connecting, stops the ticker and freezes
            // the reported rates.
            if (m_Connected == ConnectionStatus.Connected)
            {
                m_tmTicker.Start();
            }
            else
            {
                m_tmTicker.Stop();
            }
        }

        /// <summary>
        /// Read only property to return connection status
        /// </summary>
        public ConnectionStatus Connected
        {
            get { return m_Connected; }
        }

        #endregion

        #endregion

        #region command
        /// <summary>
        /// get isopen
        /// </summary>
        /// <returns>whether connection is open</returns>
        public abstract bool IsOpen();

        /// <summary>
        /// Attempts to open a connection to the server using the port number supplied and IP address of listening server.
        /// Once a connection is established, it is assumed the traffic is bi-directional;
        /// </summary>
        public abstract void Open();

        /// <summary>
        /// closure of the connection
        /// </summary>
        public abstract void Close();

        /// <summary>
        /// Function through which data is transmitted
        /// Blocking send
        /// </summary>
        /// <param name="DataToWrite"></param>
        /// <returns></returns>
        public abstract bool Transmit(byte[] DataToWrite);


        #endregion

        /// <summary>
        /// Thread used for Asynchronous Read Methods
        /// </summary>
        /// <param name="asyncResult">Status of read</param>
        protected abstract void OnCompleteRead(IAsyncResult asyncResult);

        /// <summary>
        /// Thread used for Asynchronous Send Method
        /// </summary>
        /// <param name="asyncResult">Status of write</param>
        protected abstract void OnCompleteWrite(IAsyncResult asyncResult);

        /// <summary>
        /// Log a message
        /// </summary>
        /// <param name="sMsg">the message to log</param>
        protected void Log(string sMsg)
        {
        }
        /// <summary>
        /// Override object so that object never times out for .NET framework remoting system
        /// </summary>
        /// <returns>object always returns null</returns>
        public override object InitializeLifetimeService()
        {
            // Returning null gives the object an infinite .NET remoting lease, so a remote proxy
            // to it does not expire.
            return null;
        }
    }

}
