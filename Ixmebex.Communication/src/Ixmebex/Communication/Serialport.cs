/*
 * Extends System.IO.Ports.SerialPort with event-driven I/O. After Open, one asynchronous read is
 * kept pending on the base stream; each completion copies the bytes out, raises the reception
 * event and starts the next read. Writes are started asynchronously and finished in a callback. A
 * one-second ticker turns running byte totals into per-second rates, and a break timer clears the
 * break state after the requested time. Status changes go through UpdateConnectionState, which
 * raises the status event only on a real change. Errors are kept as text rather than thrown.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.IO.Ports;

    /// <summary>
    /// Each inherited constructor also builds the callbacks and timers, so no instance exists
    /// without them.
    /// </summary>
    public partial class Serialport : SerialPort
    {

        #region public members

        /// <summary>
        /// Read-and-clear: returns the latest error text and empties it.
        /// </summary>
        public string getLastError()
        {
            string lastError = m_sLastError;
            m_sLastError = "";
            return lastError;
        }

        protected void setError(string sErr)
        {
            m_sLastError = sErr;
        }

        // last error text
        protected string m_sLastError = "";

        // UART BREAK settle time (ms) - duration of break signal requested
        public int m_nBreakDuration = 80;

        

          /// <summary>
        /// Connection status for the Serial Port Object
        /// </summary>
        public ConnectionStatus m_Connected = ConnectionStatus.NotConnected;

        /// <summary>
        /// Public event
        /// </summary>
        public event DataReceivedDelegate m_ReceiveDataEvent;

        /// <summary>
        /// Public event
        /// </summary>
        public event ConnectionStatusDelegate m_ConnectedEvent;
        #endregion

        /// <summary>
        /// Constructors
        /// </summary>
        public Serialport() : base()
        {
            // Field initializers, including m_nBreakDuration and the receive buffer, run before
            // this body, so the break timer is created with the 80 ms default.
            InitialiseAsyncCallbackSubSystem();
        }
        public Serialport(string sPortName) : base(sPortName)
        {
            InitialiseAsyncCallbackSubSystem();
        }

        public Serialport(System.ComponentModel.IContainer iContainer) : base(iContainer)
        {
            InitialiseAsyncCallbackSubSystem();
        }

        public Serialport(string sPortName, int nBaudRate) : base(sPortName, nBaudRate)
        {
            InitialiseAsyncCallbackSubSystem();
        }

        public Serialport(string sPortName, int baudrate, Parity parity) : base(sPortName, baudrate, parity)
        {
            InitialiseAsyncCallbackSubSystem();
        }

        public Serialport(string sPortName, int baudrate, Parity parity, int databits) : base(sPortName, baudrate, parity, databits)
        {
            InitialiseAsyncCallbackSubSystem();
        }
        public Serialport(string sPortName, int baudrate, Parity parity, int databits,
                          System.IO.Ports.StopBits stopbits): base(sPortName,baudrate,parity,databits,stopbits)
        {
            InitialiseAsyncCallbackSubSystem();
        }


        /// <summary>
        /// Opens a COM Port, setting the baud rate, stop bits, etc
        /// </summary>
        public void Open()
        {
            // This method hides SerialPort.Open instead of overriding it. It runs only when called
            // through a Serialport reference, as SerialStream does.
            try
            {
                // Counters restart at zero, so the first rates after a reopen do not include
                // traffic from an earlier session.
                m_BpsRead = 0;
                m_BpsSent = 0;
                m_totalReceivedBytes = 0;
                m_totalSentBytes = 0;
                // Status goes to Connecting, then to Connected once the port is open and the first
                // read is pending, or to Failed if any step throws.
                UpdateConnectionState(ConnectionStatus.Connecting);
                base.Open();
                // The first read is armed before Connected is reported; while the port stays open,
                // OnCompleteRead keeps one read pending.
                BaseStream.BeginRead(m_ReceiveBuffer, 0, m_ReceiveBuffer.Length, this.m_AsyncReadCallback, this);
                UpdateConnectionState(ConnectionStatus.Connected);
                // The ticker starts only on success, so after a failed Open the rates stay at
                // zero.
                m_tmTicker.Start();
            }
            catch (Exception e)
            {
                UpdateConnectionState(ConnectionStatus.Failed);
                setError(e.ToString());
            }
        }

        /// <summary>
        /// closes a com port connection
        /// </summary>
        public void Close()
        {
            try
            {
                // Stopping the ticker first freezes the reported rates at their last values.
                m_tmTicker.Stop();
                // Subscribers hear NotConnected while the port is still open, before the base
                // close runs.
                UpdateConnectionState(ConnectionStatus.NotConnected);
                base.Close();
            }
            catch (Exception e)
            {
                setError(e.ToString());
            }
        }

        /// <summary>
        /// Asynchronous write to a serial port
        /// </summary>
        /// <param name="DataToWrite">the data to transmit via the port</param>
        public void WriteAsync(byte[] DataToWrite)
        {
            try
            {
                // Null data, or a stream that is closed or cannot write, makes this call do
                // nothing, without an error.
                if ((IsOpen == true) && (DataToWrite != null) && (this.BaseStream.CanWrite == true))
                {
                    BaseStream.BeginWrite(DataToWrite, 0, DataToWrite.Length, m_AsyncWriteCallback, this);
                    // Bytes count toward the rate when the write starts, not when it finishes. If
                    // starting the write throws, the status becomes Failed.
                    System.Threading.Interlocked.Add(ref m_totalSentBytes, DataToWrite.Length);
                }
            }
            catch (Exception e)
            {
                UpdateConnectionState(ConnectionStatus.Failed);
                setError(e.ToString());
            }
        }


        /// <summary>
        /// retrieves the per-second counters for received and sent bytes
        /// </summary>
        public void GetCounters(ref int nRead, ref int nSent)
        {
            // Both values are the totals of the last completed one-second tick. For example, 960
            // bytes received during that second reads as 960 until the next tick. They stay frozen
            // while the ticker is stopped.
            nRead = m_BpsRead;
            nSent = m_BpsSent;
        }

        /// <summary>
        /// sends a break signal on the Uart
        /// </summary>
        public void SendBreak()
        {
            try
            {
                if (IsOpen == true)
                {
                    // System.Timers.Timer rejects intervals of zero or less, so such a duration
                    // keeps the previous interval.
                    if (m_nBreakDuration > 0)
                    {
                        m_tmBreakTimer.Interval = m_nBreakDuration;
                    }
                    // The line is held in the break state until m_tmBreakTimer elapses and clears
                    // it.
                    this.BreakState = true;
                    m_tmBreakTimer.Start();
                }
            }
            catch (Exception e)
            {
                setError(e.ToString());
            }
        }




        /// <summary>
        /// adds a data received event
        /// </summary>
        /// <param name="RXDataHandler"></param>
        public void SubscribeForReception(DataReceivedDelegate RXDataHandler)
        {
            m_ReceiveDataEvent += RXDataHandler;
        }

        /// <summary>
        /// removes a data received event
        /// </summary>
        /// <param name="RXDataHandler"></param>
        public void UnSubscribeForReception(DataReceivedDelegate RXDataHandler)
        {
            m_ReceiveDataEvent -= RXDataHandler;
        }

        /// <summary>
        /// Raised when data is received so events are raised
        /// </summary>
        /// <param name="data"></param>
        protected void SendDataReceived(ref byte[] data)
        {
            System.Threading.Interlocked.Add(ref m_totalReceivedBytes, data.Length);
            // check to see if anyone is wired up to the Received data event.
            if (m_ReceiveDataEvent != null)
            {

                // Now raise the event by invoking the delegate. Pass in the object.
                m_ReceiveDataEvent(ref data);
            }
        }
        /// <summary>
        /// Subscribe to connection status changes
        /// </summary>
        /// <param name="ev"></param>
        public void SubscribeToConnectionStatus(ConnectionStatusDelegate ev)
        {
            m_ConnectedEvent += ev;
        }

        /// <summary>
        /// Subscribe to connection status changes
        /// </summary>
        /// <param name="ev"></param>
        public void UnsubscribeToConnectionStatus(ConnectionStatusDelegate ev)
        {
            m_ConnectedEvent -= ev;
        }

        /// <summary>
        /// Called when the connection state changes so that external
        /// classes are synced
        /// </summary>
        /// <param name="newState"></param>
        protected void UpdateConnectionState(ConnectionStatus newState)
        {
            // Repeated states are suppressed, so subscribers hear a given status once even when
            // several callbacks report it.
            if (newState != m_Connected)
            {
                m_Connected = newState;
                if (m_ConnectedEvent != null)
                {
                    m_ConnectedEvent(m_Connected);
                }
            }
        }

        /// <summary>
        /// readonly connection status accessor
        /// </summary>
        public ConnectionStatus Connected
        {
            get { return m_Connected; }
        }

        #region private members



        /// <summary>
        /// Subscribe to an event that is raised when any of the control lines changes 
        /// </summary>
        private void SubscribeToControlLineChange()
        {
        }

        /// <summary>
        /// InitialiseAsyncCallbackSubSystem
        /// </summary>
        private void InitialiseAsyncCallbackSubSystem()
        {
            try
            {

                // The ticker fires every 1000 ms, so the totals it collects are bytes per second.
                m_tmTicker = new System.Timers.Timer(1000.0);
                m_tmTicker.Elapsed += new System.Timers.ElapsedEventHandler(m_tmTicker_Elapsed);
                // The read and write callbacks are created once and reused for every asynchronous
                // call.
                m_AsyncReadCallback = new AsyncCallback(this.OnCompleteRead);
                m_AsyncWriteCallback = new AsyncCallback(this.OnCompleteWrite);
                // support for the break signal
                m_tmBreakTimer = new System.Timers.Timer(m_nBreakDuration);
                m_tmBreakTimer.Elapsed += new System.Timers.ElapsedEventHandler(m_tmBreakTimer_Elapsed);
            }
            catch (Exception e)
            {
                // A failure here is recorded as Failed status, but during construction no
                // subscriber exists yet to hear it.
                UpdateConnectionState(ConnectionStatus.Failed);
                setError(e.ToString());
            }
        }

        /// <summary>
        /// timer for break, like a retrigger one shot timer.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_tmBreakTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer repeats by default, so it is stopped here to act once per
            // SendBreak.
            if (IsOpen == true)
            {
                BreakState = false;
                m_tmBreakTimer.Stop();
            }
        }

        /// <summary>
        /// timer for bitrate calculation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_tmTicker_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Each tick moves the running totals into the per-second values and restarts the
            // totals at zero.
            m_BpsSent = System.Threading.Interlocked.Exchange(ref m_totalSentBytes, 0);
            m_BpsRead = System.Threading.Interlocked.Exchange(ref m_totalReceivedBytes, 0);

        }


        /// <summary>
        /// Callback when serial read has completed
        /// </summary>
        /// <param name="asyncResult"></param>
        private void OnCompleteRead(IAsyncResult asyncResult)
        {
            try
            {
                // After Close the port is no longer open, so a read that completes then is dropped
                // and no new read is armed, which ends the loop.
                if ((IsOpen == true) && (BaseStream.CanRead == true))
                {
                    int NbBytesRead = BaseStream.EndRead(asyncResult);
                    // A zero-byte completion raises nothing but still re-arms the read below.
                    if (NbBytesRead > 0)
                    {
                        // Bytes are counted even when nobody listens, so the rates still reflect
                        // traffic without subscribers.
                        System.Threading.Interlocked.Add(ref m_totalReceivedBytes, NbBytesRead);
                        if (this.m_ReceiveDataEvent != null)
                        {
                            // The bytes are copied into a right-sized array because the next read
                            // reuses m_ReceiveBuffer. For example, a 5-byte read delivers a 5-byte
                            // array, not the 1024-byte buffer.
                            byte[] DataBuffer = new byte[NbBytesRead];
                            Array.Copy(m_ReceiveBuffer, DataBuffer, NbBytesRead);
                            Array.Clear(m_ReceiveBuffer, 0, m_ReceiveBuffer.Length);
                            // Handlers run on this callback thread before the next read starts, so
                            // a slow handler delays further reception.
                            this.m_ReceiveDataEvent(ref DataBuffer);
                        }
                    }
                    if (IsOpen == true)
                    {
                        // The next read reuses the same buffer, callback and state object.
                        BaseStream.BeginRead(m_ReceiveBuffer, 0, m_ReceiveBuffer.Length, m_AsyncReadCallback, asyncResult.AsyncState);
                    }
                }
            }
            catch (Exception e)
            {
                // Any read error marks the port Failed, keeps the error text, and closes the port,
                // which then also reports NotConnected.
                UpdateConnectionState(ConnectionStatus.Failed);
                setError(e.ToString());
                // stop this port
              
                this.Close();
            }
        }

        /// <summary>
        /// Callback when an asynchronous write operation has completed
        /// </summary>
        /// <param name="asyncResult"></param>
        private void OnCompleteWrite(IAsyncResult asyncResult)
        {
            try
            {
                if (IsOpen == true)
                {
                    // EndWrite is where a failed asynchronous write surfaces as an exception.
                    BaseStream.EndWrite(asyncResult);
                }
            }
            catch (Exception e)
            {
                UpdateConnectionState(ConnectionStatus.Failed);
                setError(e.ToString());
            }
        }

        private AsyncCallback m_AsyncReadCallback;
        private AsyncCallback m_AsyncWriteCallback;
        private int m_totalReceivedBytes;
        private int m_totalSentBytes;
        private int m_BpsRead;
        private int m_BpsSent;
        private System.Timers.Timer m_tmTicker;
        private System.Timers.Timer m_tmBreakTimer;
        /// <summary>
        /// Each read delivers at most 1024 bytes, so a longer burst arrives over several reads.
        /// </summary>
        private byte[] m_ReceiveBuffer = new byte[1024];

        #endregion

        /// <summary>
        /// Gets a list of the ports available
        /// </summary>
        /// <returns>string array of ports NoneFound on failure.</returns>
        public static string[] GetPortNames()
        {
            // If the system query throws, this one-element array with a null entry is returned.
            string[] ports = new string[1];

            try
            {
                ports = System.IO.Ports.SerialPort.GetPortNames();
                // remove COM and sort numerically
                for (int i = 0; i != ports.Length; i++)
                {
                    // Strips the first three characters, so "COM10" becomes "10" and
                    // NumericComparer compares only the remaining text.
                    ports[i] = ports[i].Remove(0, 3);
                }

                Array.Sort(ports, new NumericComparer());
                // put back the COM
                for (int i = 0; i != ports.Length; i++)
                {
                    // Restores the prefix, so "10" becomes "COM10" again.
                    ports[i] = ports[i].Insert(0, "COM");
                }

            }
            catch (Exception e)
            {
            }

            return ports;
        }

    }

}
