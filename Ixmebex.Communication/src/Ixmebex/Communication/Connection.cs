/*
 * Abstract base for every link type. It owns the current configuration, the last connection
 * status, the last error text, and two events that carry received bytes and status changes to the
 * outside. Subclasses pass their own DataReceived and ConnectionUpdate methods to the port they
 * open. Port events therefore land here, update m_Connected, and are raised again for anyone who
 * called AddListener or AddConnectionStatus. Subclasses check m_Connected before writing and
 * report failures through setError instead of throwing.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public abstract class Connection
    {
        /// <summary>
        /// current port configuration
        /// </summary>
        protected IPortConfig m_pc;

        /// <summary>
        /// Read-and-clear: after this call, getLastError returns an empty string until a new error
        /// is set.
        /// </summary>
        public string getLastError()
        {
            string lastError = m_sLastError;
            m_sLastError = "";
            return lastError;
        }

        protected void setError(string s)
        {
            // Only the latest error is kept; an earlier one that was not read yet is overwritten.
            m_sLastError = s;
        }

        /// <summary>
        /// last error text
        /// </summary>
        private string m_sLastError = "";

        /// <summary>
        /// Connection Status
        /// </summary>
        public ConnectionStatus m_Connected = ConnectionStatus.NotConnected;

        /// <summary>
        /// message received delegate
        /// </summary>
        protected event DataReceivedDelegate m_DataReceived;

        /// <summary>
        /// connection status update delegte
        /// </summary>
        protected event ConnectionStatusDelegate m_ConnectionUpdate;

        /// <summary>
        /// Connection Constructor
        /// </summary>
        /// <param name="pc"></param>
        public Connection(IPortConfig pc)
        {
            m_pc = pc;
            m_Connected = ConnectionStatus.NotConnected;
        }

        /// <summary>
        /// Open a connection
        /// </summary>
        public abstract void Open();

        /// <summary>
        /// closure of the connection
        /// </summary>
        public virtual void Close()
        {
            // Listeners added from outside through AddListener and AddConnectionStatus stay
            // subscribed after Close and will hear the next Open.
            RemoveConnectionStatus(this.ConnectionUpdate);
            RemoveListener(this.DataReceived);
        }

        /// <summary>
        /// Update the configuration once a connection is up
        /// </summary>
        /// <param name="sp"></param>
        public virtual void UpdateConfig(IPortConfig sp)
        {
            // Subclasses read the configuration only in Open, so a change takes effect on the next
            // Open.
            m_pc = sp;
        }

        /// <summary>
        /// Write transmit buffer out through connection
        /// </summary>
        /// <param name="data">Data to be transmitted</param>
        public virtual void Write(byte[] data)
        {
        }

        /// <summary>
        /// Get the rates for sent and received data
        /// </summary>
        /// <param name="nReceivedBytes"></param>
        /// <param name="nSentBytes"></param>
        public abstract void GetCounters(ref int nReceivedBytes, ref int nSentBytes);

        /// <summary>
        /// Send a break siganl 
        /// </summary>
        /// <param name="nDuration">Duration of the break</param>
        public virtual void SendBreak(int nDuration)
        {
        }

        /// <summary>
        /// Add a received data event
        /// </summary>
        /// <param name="eventHandler"></param>
        public void AddListener(DataReceivedDelegate eventHandler)
        {
            // Handlers combine into one multicast delegate, so adding the same handler twice makes
            // it run twice per receive.
            m_DataReceived += eventHandler;
        }

        /// <summary>
        /// remove a received data event
        /// </summary>
        /// <param name="eventHandler"></param>
        public void RemoveListener(DataReceivedDelegate eventHandler)
        {
            m_DataReceived -= eventHandler;
        }

        /// <summary>
        /// Called when data is received
        /// </summary>
        /// <param name="data">data received on the connection</param>
        /// <returns></returns>
        protected bool DataReceived(ref byte[] data)
        {
            // With no listeners the result is false.
            bool bContinueNotifying = false;
            // check to see if anyone is wired up to the Received data event.
            if (m_DataReceived != null)
            {
                // With several listeners, each runs in turn and the result is the value returned
                // by the last one. They share data by reference, so a listener that replaces the
                // array changes what later listeners see.
                try
                {
                    // Now raise the event by invoking the delegate. Pass in the object.
                    bContinueNotifying = m_DataReceived(ref data);
                }
                catch (Exception e)
                {
                    // A listener that throws stops the remaining ones for this block, and the
                    // result stays false. The exception text is kept for getLastError.
                    setError(String.Format("Parsing error {0}", e.ToString()));
                }
            }
            return bContinueNotifying;
        }

        /// <summary>
        /// this part checks if the given array contains a CR or LF
        /// </summary>
        /// <param name="bData"></param>
        /// <returns></returns>
        private bool hasLineEnd(Byte[] bData)
        {
            bool bFoundEOL = false;
            int i = bData.Count();

            while (!bFoundEOL && --i >= 0)
            {
                bFoundEOL = bData[i] == '\n' || bData[i] == '\r';
            }
            return bFoundEOL;
        }

        /// <summary>
        /// Insert a timestamp into the byte array passed
        /// if the nIndex parameter if greater than 0 it is used to 
        /// determine where the time stamp is inserted, otherwise 
        /// the time stamp is just prepended.
        /// </summary>
        /// <returns></returns>
        protected byte[] InsertTimestamp(byte[] bData, int nInsertPoint)
        {
            // Builds a new array with the UTC time spliced in as ASCII: a CR LF, a space, the date
            // and the time to hundredths of a second, and a trailing space, 26 characters in all.
            ASCIIEncoding converter = new ASCIIEncoding();
            // In a custom format string, '/' and ':' are replaced by the current culture's date
            // and time separators.
            String Timestamp = DateTime.UtcNow.ToString("\r\n yyyy/MM/dd HH:mm:ss.ff ");
            int nBufferLen = bData == null ? 0 : bData.Length;
            List<byte> arrayConstruction = new List<byte>(nBufferLen + Timestamp.Length);
            // The timestamp is inserted only strictly inside the buffer. With 10 bytes and
            // nInsertPoint 4, the result is 4 data bytes, 26 timestamp bytes, then the other 6
            // data bytes, 36 in total. An insert point of 0, a negative one, or 10 or more
            // prepends the timestamp instead.
            if (nBufferLen > nInsertPoint && nInsertPoint > 0)
            {
                arrayConstruction.AddRange(bData.Take(nInsertPoint));
                arrayConstruction.AddRange(converter.GetBytes(Timestamp));
                arrayConstruction.AddRange(bData.Skip(nInsertPoint));
            }
            else
            {
                arrayConstruction.AddRange(converter.GetBytes(Timestamp));
                // A null or empty buffer yields just the timestamp bytes.
                if (nBufferLen > 0)
                {
                    arrayConstruction.AddRange(bData);
                }
            }
            return arrayConstruction.ToArray();

        }

        /// <summary>
        /// A delegate to notify of connection status updates
        /// </summary>
        /// <param name="ev"></param>
        public void AddConnectionStatus(ConnectionStatusDelegate ev)
        {
            m_ConnectionUpdate += ev;
        }

        /// <summary>
        /// unsubscribe from connection updates
        /// </summary>
        /// <param name="ev"></param>
        public void RemoveConnectionStatus(ConnectionStatusDelegate ev)
        {
            m_ConnectionUpdate -= ev;
        }

        /// <summary>
        /// connectionstatus
        /// </summary>
        /// <param name="conn"></param>
        protected void ConnectionUpdate(ConnectionStatus conn)
        {
            // m_Connected is updated before the event fires, so a listener that calls Write sees
            // the new status.
            m_Connected = conn;
            // raise event if anyone is listening
            if (m_ConnectionUpdate != null)
            {
                // fire the event
                m_ConnectionUpdate(conn);
            }
        }


    }
}
