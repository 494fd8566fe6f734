/*
 * Sends request datagrams to one time server over UDP and passes each reply to subscribers as a
 * packet of bytes stamped with the PC time of arrival. The constructor resolves the address, fixes
 * the remote end point on port 123 and opens a connected UdpClient. Each immediate send starts one
 * asynchronous receive, so one reply is read per request; DataReceived completes it and raises the
 * ReceiveData delegate. Timed sends use the same queue, 1 ms multimedia timer and
 * m_ScheduledCommsEvent hand-off as the serial port. The serial-style properties return fixed
 * values and ignore writes.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Ixmebex.Time;
using Ixmebex.Helpers;
using Multimedia;
using System.Threading;

namespace Ixmebex.Communication
{
    // A UDP port for use with sntp masters and devices
    public class SNTPPort : MarshalByRefObject, ICommunicationDevice
    {
        #region "Fields"
        /// <summary>
        /// Handlers invoked from DataReceived on the asynchronous receive callback.
        /// </summary>
        private ReceiveData m_DataReceivedEvent;
        private UdpClient m_UDPClient;
        /// <summary>
        /// Fixed at construction; Open always connects to this end point.
        /// </summary>
        private IPEndPoint m_endPointHost;
        /// <summary>
        /// Set only when the constructor was given a host name, so that GetName shows the name
        /// instead of the resolved address.
        /// </summary>
        private string m_sHostDomainName;
        private ITimeProvider m_iTimeProvider;
        AutoResetEvent m_ScheduledCommsEvent = new AutoResetEvent(false);
        private Object m_Lock = new object();
        /// <summary>
        /// Serialises timed Transmit calls. It is separate from m_Lock, which guards the queue
        /// itself.
        /// </summary>
        private Object m_TXLock = new object();
        /// <summary>
        /// Scratch list for entries removed after the foreach over the queue has finished.
        /// </summary>
        List<ScheduledData> RemoveScheduleDataList = new List<ScheduledData>();
        private List<ScheduledData> m_SheduledData = new List<ScheduledData>();
        private Multimedia.Timer m_TXScheduler = new Multimedia.Timer();
        #endregion

        #region "Constructor"

        // Construct UDP port
        public SNTPPort(string sAddress, ITimeProvider itp)
        {
            m_iTimeProvider = itp;
            IPAddress validatedIP;
            // A literal IP address is used as given. Anything else is resolved through DNS and the
            // first returned address is used; if DNS returns no addresses, validatedIP stays null.
            if (!IPAddress.TryParse(sAddress, out validatedIP))
            {
                m_sHostDomainName = sAddress;
                IPAddress[] ipaList = Dns.GetHostAddresses(sAddress);
                if (ipaList.Length != 0)
                {
                    validatedIP = ipaList[0];
                }
            }

            // Port 123 is the standard NTP/SNTP port.
            m_endPointHost = new IPEndPoint(validatedIP, 123);
            IpAddress = validatedIP;

            Open();

            m_TXScheduler.Mode = TimerMode.Periodic;
            m_TXScheduler.Resolution = 1;
            m_TXScheduler.Period = 1;
            m_TXScheduler.Tick += new EventHandler(m_TXScheduler_Elapsed);

        }

        #endregion

        public long TimestampOriginatorUID
        {
            get { return 1; }
        }

        public ITimeSync TimeSync
        {
            get { return null; }
        }

        public void SyncToTimeMessageNow()
        {
            //do nothing
        }


        #region "IsolateFromSerialPortMethods"
        
        /// <summary>
        /// Creates and connects a client only when none exists. If one already exists, the call
        /// just sleeps 2 s and returns, so Reconnect and Connect leave that client in place.
        /// </summary>
        public void Open()
        {
            try
            {
                if (m_UDPClient != null)
                {
                    System.Threading.Thread.Sleep(2000);
                    return;
                }

                // Close here stops the scheduler; because the client is still null at this point,
                // no socket is shut down.
                Close();
                m_UDPClient = new UdpClient();

                try
                {
                    if (m_UDPClient != null)
                    {
                        // Connect fixes the default remote end point, so Send needs no address and
                        // the socket only accepts datagrams from that end point.
                        m_UDPClient.Client.ReceiveTimeout = 10000;
                        m_UDPClient.Connect(m_endPointHost); // UDP is stateless, yes?
                    }
                }
                catch (Exception ex)
                {
                    // Connection failures are only logged and are not passed on to the caller.
                    WindowsEvent.Log(ex.Message);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Failed to open UDP port");
            }
        }

        /// <summary>
        /// Shuts down both directions and closes the socket. A receive still pending then ends with
        /// ObjectDisposedException, which DataReceived ignores.
        /// </summary>
        public void Close()
        {
            m_TXScheduler.Stop();

            if (m_UDPClient != null)
            {
                try
                {
                    m_UDPClient.Client.Shutdown(SocketShutdown.Both);

                    m_UDPClient.Close();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "Failed to shut down UDP port");
                }
                m_UDPClient = null;
            }
        }

        #endregion

        #region "ICommunicationDevice"
        /// <summary>
        /// Interface form of Close, which always reports success.
        /// </summary>
        bool ICommunicationDevice.Close()
        {
            Close();
            return true;
        }

        public void Flush()
        {
            //nothing to do here
        }

        /// <summary>
        /// Uses the host name when one was given, otherwise the address text, after the
        /// EthernetHelpers prefix.
        /// </summary>
        public virtual string GetName()
        {
            string sHostName = string.IsNullOrEmpty(m_sHostDomainName) ? m_endPointHost.Address.ToString() : m_sHostDomainName;
            return EthernetHelpers.s__NetAddressPrefix + sHostName;
        }

        public string GetPortType()
        {
            return "PC Network";
        }

        public bool SendBreak(Int32 nBreakLengthMs)
        {
            // not supported through UDP
            return false;
        }

        public void SetBreakState(bool bOn)
        {
            // not supported over UDP
        }

        public bool Transmit(byte[] bData, InstrumentTime TransmitTime, int nMessageID, InstrumentTime ValidityTime)
        {
            return Transmit(bData,TransmitTime);
        }

        /// <summary>
        /// A set time carrying originator 1 is queued for the timer; anything else is sent at once
        /// and that send's result is returned.
        /// </summary>
        public bool Transmit(byte[] DataToWrite, InstrumentTime TransmissionTime)
        {
            bool bResult = true;
            lock (m_TXLock)
            {
                if (TransmissionTime != InstrumentTime.MinValue && TransmissionTime.Originator == TimestampOriginatorUID)
                {
                    // Waits up to 10 s for a tick while entries are still pending.
                    if (m_SheduledData.Count > 0)
                        m_ScheduledCommsEvent.WaitOne(10000);

                    if (!m_TXScheduler.IsRunning)
                    {
                        m_TXScheduler.Start();
                    }

                    lock (m_Lock)
                    {
                        m_SheduledData.Add(new ScheduledData(((PCInstrumentTime)TransmissionTime), DataToWrite, this));
                    }
                }
                else
                {
                    bResult = Transmit(DataToWrite);
                }
            }

            return bResult;
        }

        

        /// <summary>
        /// Timer callback: it sends entries due within 100 ticks (10 µs) of their time, removes
        /// them and releases one waiting sender. Exceptions are logged, not rethrown.
        /// </summary>
        void m_TXScheduler_Elapsed(object sender, EventArgs e)
        {
            try
            {
                lock (m_Lock)
                {
                    PCInstrumentTime pcitNow = PCInstrumentTime.Now;

                    foreach (ScheduledData sd in m_SheduledData)
                    {
                        //allow a small window of time in which we might be in a position to send the data. We'll reduce the risk we'll miss sending it.
                        if (pcitNow >= sd.TransmissionTime - TimeSpan.FromTicks(100))
                        {
                            sd.Execute();
                            RemoveScheduleDataList.Add(sd);
                        }
                    }

                    foreach (ScheduledData sdToRemove in RemoveScheduleDataList)
                    {
                        m_SheduledData.Remove(sdToRemove);
                    }
                    RemoveScheduleDataList.Clear();

                    // Signalled on every tick, so waiting senders resume within about one tick.
                    m_ScheduledCommsEvent.Set();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Sends one datagram and starts one asynchronous receive for its reply. Returns false and
        /// logs when the send or the receive start throws.
        /// </summary>
        public bool Transmit(Byte[] bData)
        {
            bool bPending;
            lock (m_Lock)
            {
                bPending = m_SheduledData.Count > 0;
            }
            if (bPending)
                m_ScheduledCommsEvent.WaitOne(10000);

            bool bTransmitSuccess = true;
            try
            {
                m_UDPClient.Send(bData, bData.Length);
                // One receive is started per send, so each request gets exactly one reply read.
                // The state object passed here is not used by DataReceived.
                m_UDPClient.BeginReceive(this.DataReceived, new object());
            }
            catch (Exception ex)
            {
                bTransmitSuccess = false;
                WindowsEvent.Log(ex, "Failed to send data via UDP");
            }
            return bTransmitSuccess;
        }

        /// <summary>
        /// Completes the receive started by Transmit and publishes the whole datagram as a single
        /// packet.
        /// </summary>
        private void DataReceived(IAsyncResult ar)
        {
            try
            {
                IPEndPoint ipEndPoint = null;
                Byte[] bData;
                try
                {
                    // ipEndPoint is filled with the sender's address but not used. A closed client
                    // ends the receive with ObjectDisposedException, or Close has already cleared
                    // the field; either returns quietly.
                    if (m_UDPClient == null) return;
                    bData = m_UDPClient.EndReceive(ar, ref ipEndPoint);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                List<DataByte> dataBytes = new List<DataByte>();

                // The whole datagram arrives at once, so each byte is stamped with the current
                // time read per byte instead of being back-dated.
                foreach (Byte b in bData)
                {
                    dataBytes.Add(new DataByte(b, PCInstrumentTime.Now));
                }

                m_DataReceivedEvent?.Invoke(this, new ReceivedDataEventArgs(new DataPacket(dataBytes)));
            }
            catch (Exception ex)
            {
                // ArgumentException is passed over without logging; every other failure is logged
                // and swallowed.
                if (!(ex is ArgumentException)) // someone has shutdown the port, its ok...
                {
                    WindowsEvent.Log(ex.Message);
                }
            }
        }

        /// <summary>
        /// Always returns true; a handler added twice runs twice per packet.
        /// </summary>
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

        public bool CanSchedule()
        {
            return false;
        }


        #endregion

        /// <summary>
        /// Not supported over UDP.
        /// </summary>
        /// <param name="eHandShake"></param>
        public void SetHandshaking(System.IO.Ports.Handshake eHandShake)
        {
            //Do nothing here
        }

        public void SetPortFunction(PortFunction ePortFunction)
        {
            // a no-op
        }

        public bool SetTriggerType(bool bPositive)
        {
            // trigger types not allowed for SNTP network
            return false;
        }

        public bool SetTriggerLength(int nLengthMicroseconds)
        {
            // trigger lengths are not allowed for SNTP network
            return false;
        }

        public void SubscribeForIsConnected(Connected ConnectedHandler)
        {
            //no need, no link disconnections in UDP
        }
        public void UnSubscribeForIsConnected(Connected ConnectedHandler)
        {
        }



        public virtual bool SetPortVoltage(Voltages eVoltage)
        {
            return false;
        }
        public bool SetTriggerPortAssociation(string sName)
        {
            return false;
        }
        #region ICommunicationDevice Members

        /// <summary>
        /// Calls Open, which keeps an existing client instead of creating a new one.
        /// </summary>
        public void Reconnect()
        {
            Open();
        }

        #endregion

        /// <summary>
        /// Both Connect forms ignore their arguments and always return true; the connection always
        /// uses the end point fixed at construction.
        /// </summary>
        public bool Connect(IPAddress Address, int nPort)
        {
            Open();
            return true;
        }

        public bool Connect()
        {
            Open();
            return true;
        }
        #region ICommunicationDevice Members


        /// <summary>
        /// Only stored; this class never changes it itself.
        /// </summary>
        public int ReferenceCount
        {
            get;
            set;
        }

        #endregion

        #region IStandardSerial Members

        /// <summary>
        /// Serial line settings have no meaning over UDP. These getters return zero or None and the
        /// setters discard the value; DataParityStop always reports Invalid.
        /// </summary>
        public int BaudRate
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public int Databits
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public System.IO.Ports.Parity Parity
        {
            get
            {
                return System.IO.Ports.Parity.None;
            }
            set
            {
            }
        }

        public System.IO.Ports.StopBits Stopbits
        {
            get
            {
                return System.IO.Ports.StopBits.None;
            }
            set
            {
            }
        }

        public System.IO.Ports.Handshake FlowControl
        {
            get
            {
                return System.IO.Ports.Handshake.None;
            }
            set
            {
            }
        }

        public DataParityStop DataParityStop
        {
            get
            {
                return DataParityStop.Invalid;
            }
            set
            {
            }
        }
        #endregion

        #region IStandardSerial Members

        /// <summary>
        /// IpAddress holds the address resolved in the constructor; MacAddress is only stored.
        /// </summary>
        public IPAddress IpAddress { get; set; }

        public long MacAddress { get; set; }

        #endregion
    }
}
