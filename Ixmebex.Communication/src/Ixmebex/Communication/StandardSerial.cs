/*
 * Wraps one PC serial port as a communication device that timestamps incoming bytes, sends data
 * either at once or at a scheduled PC time, drives break signalling and reports CTS changes. The
 * constructor opens the port and routes its receive callback to DataReceptionHandler. That handler
 * back-dates each byte from the arrival time using the baud, data, parity and stop settings, then
 * raises the subscribers' ReceiveData delegate. Timed sends are queued under m_Lock and drained by
 * a 1 ms multimedia timer. After every tick the timer signals m_ScheduledCommsEvent, so Transmit
 * callers waiting on a non-empty queue can go ahead. After EnableTriggerPortEvents, the same
 * subscribers also receive one-byte trigger packets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Multimedia;
using System.Net;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Threading;

namespace Ixmebex.Communication
{
    /// <summary>
    /// MarshalByRefObject lets other application domains call this port through a proxy, and
    /// InitializeLifetimeService below keeps that proxy valid indefinitely.
    /// </summary>
    [Serializable]
    public class StandardSerial : MarshalByRefObject, ICommunicationDevice, IStandardSerial
    {
        #region Fields

        /// <summary>
        /// Changed only through the ReferenceCount property; nothing in this class changes it by
        /// itself.
        /// </summary>
        private Int32 m_nReferenceCount;
        private bool m_bTriggerRising;
        /// <summary>
        /// Multicast delegate of reception handlers, invoked both from the port's receive callback
        /// and from the CTS pin-change handler.
        /// </summary>
        private ReceiveData m_DataReceivedEvent;
        private Serialport m_Serialport;
        /// <summary>
        /// Earliest timestamp the next received byte may get. It is carried between receive
        /// callbacks so that timestamps keep increasing even when back-dating would overlap the
        /// previous block.
        /// </summary>
        private PCInstrumentTime m_MinimumTimeForNextByte = PCInstrumentTime.MinValue;
        /// <summary>
        /// Static, so it is shared by all instances and is set true by the first constructor call.
        /// </summary>
        static private Boolean m_bIsInitialised;
        /// <summary>
        /// Makes EnableTriggerPortEvents attach the PinChanged handler only once, so repeated calls
        /// do not produce duplicate trigger packets.
        /// </summary>
        private bool m_bSubscribedAlready;
        internal ITimeProvider m_TimeProvider;
        private bool m_bExceptionThrown;
        /// <summary>
        /// Last value given to DataParityStop, returned unchanged by the getter, so it does not
        /// reflect later changes made through Databits, Parity or Stopbits.
        /// </summary>
        private DataParityStop m_eSerialPortSettings;
        /// <summary>
        /// Guards m_SheduledData between the timer tick and the timed Transmit that adds entries.
        /// </summary>
        private Object m_Lock = new object();
        /// <summary>
        /// Auto-reset event, so each timer tick releases one waiting Transmit call.
        /// </summary>
        private AutoResetEvent m_ScheduledCommsEvent = new AutoResetEvent(false);
        private Multimedia.Timer m_TXScheduler = new Multimedia.Timer();
        /// <summary>
        /// Pending timed sends; each entry is removed on the tick that executes it.
        /// </summary>
        private List<ScheduledData> m_SheduledData = new List<ScheduledData>();
        /// <summary>
        /// Time of the last reported CTS change, used to drop further changes within 100 ms.
        /// MinValue lets the first change through.
        /// </summary>
        private PCInstrumentTime m_LastPinChanged = PCInstrumentTime.MinValue;

        #endregion

        #region Constructor

        /// <summary>
        /// Opens the port at once. The scheduler timer is only configured here and is started by
        /// the first timed Transmit.
        /// </summary>
        public StandardSerial(string sPortName, ITimeProvider itp)
        {
            m_TimeProvider = itp;

            if (!m_bIsInitialised)
            {
                m_bIsInitialised = true;
            }

            // Failures of SerialPortFixer are swallowed, so construction still goes on to open the
            // port.
            try
            {
                SerialPortFixer.Execute(sPortName);
            }
            catch (Exception)
            {
            }
            // Set some defaults - will get adjusted as soon as they are used.
            m_Serialport = new Serialport(sPortName);

            if (m_Serialport != null)
            {
                // Every block the port receives goes through DataReceptionHandler before it
                // reaches any subscriber.
                m_Serialport.ReceiveDataEvent = new Serialport.DataReceivedEvent(DataReceptionHandler);
                m_Serialport.Open();
            }

            // Periodic ticks with period and resolution 1 give timed sends roughly millisecond
            // granularity. The timer runs from the first timed Transmit until Close.
            m_TXScheduler.Mode = TimerMode.Periodic;
            m_TXScheduler.Resolution = 1;
            m_TXScheduler.Period = 1;
            m_TXScheduler.Tick += new EventHandler(m_TXScheduler_Elapsed);
        }



        #endregion

        #region "Constructor Helpers"
        /// <summary>
        /// Fixed originator 1. Timed Transmit only queues times carrying this originator and sends
        /// all others immediately.
        /// </summary>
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


        #endregion
        /// <summary>
        /// Idempotent: however often this is called, the flag ensures the PinChanged handler is
        /// attached only once. It does nothing when there is no port object.
        /// </summary>
        public void EnableTriggerPortEvents()
        {
            if (m_Serialport != null)
            {
                if (m_bSubscribedAlready == false)
                {
                    m_bSubscribedAlready = true;
                    m_Serialport.PinChanged += new System.IO.Ports.SerialPinChangedEventHandler(m_Serialport_PinChanged);
                }
            }
        }

        [DllImport("KERNEL32")]
        private static extern bool QueryPerformanceCounter(out LARGE_INTEGER lpPerformanceCount);

        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(out LARGE_INTEGER lpFrequency);

        

        /// <summary>
        /// Returns the raw QueryPerformanceCounter value in counter units, not time units;
        /// converting it to seconds needs the QueryPerformanceFrequency value.
        /// </summary>
        public Int64 GetPerformanceCounter()
        {
            LARGE_INTEGER lpCounter;
            QueryPerformanceCounter(out lpCounter);

            return lpCounter.QuadPart;
        }

        /// <summary>
        /// Turns CTS transitions into a one-byte packet timestamped when the event is handled. DSR,
        /// ring and other pin events are ignored.
        /// </summary>
        private void m_Serialport_PinChanged(object sender, System.IO.Ports.SerialPinChangedEventArgs e)
        {
            // disregard X + RI (we just look at CTS)
            if (e.EventType != System.IO.Ports.SerialPinChange.CtsChanged)
                return;

            PCInstrumentTime itpc = PCInstrumentTime.Now;

            // Debounce: a change less than 100 ms after the last reported one is dropped and
            // leaves m_LastPinChanged alone. For example, changes at 0, 40 and 120 ms are reported
            // at 0 and 120 only, because 40 − 0 is not over 100.
            if (itpc - m_LastPinChanged > new TimeSpan(0, 0, 0, 0, 100))
            {
                if (e.EventType == System.IO.Ports.SerialPinChange.CtsChanged && m_DataReceivedEvent != null)
                {
                    DataByte b = new DataByte(64, itpc);

                    List<DataByte> lb = new List<DataByte>();
                    lb.Add(b);
                    DataPacket dp = new DataPacket(lb);
                    m_DataReceivedEvent.Invoke(this, new ReceivedDataEventArgs(dp));
                }
                // Updated even when no handler is subscribed, so the debounce window still
                // advances.
                m_LastPinChanged = itpc;
            }
        }

        /// <summary>
        /// DTR does not support variable length signalling
        /// </summary>
        /// <param name="nLengthMicroseconds"></param>
        /// <returns></returns>
        public bool SetTriggerLength(int nLengthMicroseconds)
        {
            return false;
        }


        public override object InitializeLifetimeService()
        {
            // objects are destroyed manually so we have a null lifetime service

            return null;
        }

        /// <summary>
        /// Reused scratch list. Entries cannot be removed from m_SheduledData inside its own
        /// foreach, so executed entries are gathered here and removed afterwards.
        /// </summary>
        private List<ScheduledData> RemoveList = new List<ScheduledData>();



        /// <summary>
        /// Rolling history filled only by DebugTrackingOfByteStream, capped at 1000 entries each.
        /// </summary>
        List<DataByte> m_DebugByteStream = new List<DataByte>();
        List<double> m_DebugDifferenceInMSBetweenAdjacentBytes = new List<double>();
        /// <summary>
        /// Runs on every timer tick: it sends every entry that is due, removes those entries, then
        /// signals the event for waiting Transmit callers. Any exception is logged to the Windows
        /// event log instead of escaping into the timer callback.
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
                            // Execute runs while m_Lock is held, so a timed Transmit that wants to
                            // add an entry waits until this completes.
                            RemoveList.Add(sd);
                            try
                            {
                                sd.Execute();
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex.ToString());
                            }
                        }
                    }

                    foreach (ScheduledData sdToRemove in RemoveList)
                    {
                        m_SheduledData.Remove(sdToRemove);
                    }
                    RemoveList.Clear();

                    // Set on every tick, even when nothing was sent, so a waiting Transmit is
                    // released within about one tick rather than after the 10 s timeout.
                    m_ScheduledCommsEvent.Set();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Does nothing unless the port is open and has a base stream.
        /// </summary>
        public void Flush()
        {
            if (m_Serialport != null && m_Serialport.IsOpen && m_Serialport.BaseStream != null)
            {
                m_Serialport.BaseStream.Flush();
            }
        }

        #region ICommunicationDevice Members


        /// <summary>
        /// Returns an empty string when no port object exists.
        /// </summary>
        public string GetName()
        {
            string sPort = string.Empty;
            if (m_Serialport != null)
            {
                sPort = m_Serialport.PortName;
            }
            return sPort;
        }

        public string GetPortType()
        {
            return "PC Serial";
        }

        /// <summary>
        /// not supported by serial port
        /// </summary>
        /// <param name="eVoltage"></param>
        /// <returns></returns>
        public bool SetPortVoltage(Voltages eVoltage)
        {
            return false;
        }

        /// <summary>
        /// Blocks the calling thread for the whole break length. Returns false if the port is
        /// closed or if setting the break state throws.
        /// </summary>
        public bool SendBreak(Int32 nBreakLengthMs)
        {
            bool bOK = false;
            try
            {
                if (m_Serialport != null && m_Serialport.IsOpen)
                {
                    // The break is held by sleeping, so a 50 ms request lasts at least 50 ms but
                    // may run longer.
                    m_Serialport.BreakState = true;
                    System.Threading.Thread.Sleep(nBreakLengthMs);
                    m_Serialport.BreakState = false;
                    bOK = true;
                }
            }
            catch { }
            return bOK;
        }

        /// <summary>
        /// Leaves the break on or off until the next call. While it is on, the immediate Transmit
        /// refuses to send and returns false.
        /// </summary>
        public void SetBreakState(bool bOn)
        {
            if (m_Serialport != null && m_Serialport.IsOpen)
            {
                m_Serialport.BreakState = bOn;
            }
        }

        /// <summary>
        /// Sends at once. If timed sends are queued, it first waits for the next scheduler tick,
        /// for at most 10 s. Returns false when the port is closed, in break state or the write
        /// throws.
        /// </summary>
        public bool Transmit(Byte[] Bytes)
        {
            if (m_SheduledData.Count > 0)
                m_ScheduledCommsEvent.WaitOne(10000);

            bool bOk = false;
            
            try
            {
                if (m_Serialport.IsOpen && !m_Serialport.BreakState)
                {
                    // Cleared before each write, so only a failure in this call leads to the
                    // reopen below.
                    m_bExceptionThrown = false;

                    m_Serialport.Write(Bytes, 0, Bytes.Length);
              
                    m_Serialport.BaseStream.Flush();
                    bOk = true;
                }
            }
            catch (Exception)
            {
                m_bExceptionThrown = true;
            }
            finally
            {
                // After a failed write the port is closed and reopened, but only when its name
                // equals one of the names the system currently lists. For example, with COM3
                // listed and this port named COM3 it is reopened; if COM3 is no longer listed it
                // is left as it is.
                if (m_bExceptionThrown)
                {
                    List<string> lsExistingPorts = new List<string>(System.IO.Ports.SerialPort.GetPortNames());
                    for(int i =0; i < lsExistingPorts.Count; i++)
                    {
                        string s = lsExistingPorts[i];
                        if (s != null && string.Equals(m_Serialport.PortName, s, StringComparison.OrdinalIgnoreCase))
                        {
                            m_Serialport.Close();
                            m_Serialport.Open();
                        }
                    }
                }
            }
            return bOk;
        }

        /// <summary>
        /// Queues the data when a time is given and it carries this port's originator; otherwise it
        /// sends at once. The method returns true in every case, whatever the immediate send
        /// reports.
        /// </summary>
        public bool Transmit(byte[] DataToWrite, InstrumentTime TransmissionTime)
        {
            bool bResult = false;

            // Locking the port object serialises concurrent callers of this method.
            lock (this.m_Serialport)
            {
                if (m_Serialport != null)
                {
                    if (TransmissionTime != InstrumentTime.MinValue && TransmissionTime.Originator == TimestampOriginatorUID)
                    {
                        // Waits up to 10 s for a tick before adding, so a tick has run since the
                        // queue was last seen non-empty.
                        if (m_SheduledData.Count > 0)
                            m_ScheduledCommsEvent.WaitOne(10000);

                        // The timer starts lazily on the first timed send and keeps running until
                        // Close.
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
                        Transmit(DataToWrite);
                    }
                }

                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Removing a handler that is not subscribed leaves the delegate unchanged. The method
        /// always returns false.
        /// </summary>
        public bool UnSubscribeForReception(ReceiveData RXDataHandler)
        {
            bool bSubscribed = false;

            if (m_Serialport != null)
            {
                //no exceptions thrown if we try to unsubscribe a function that isn't subscribed?
                m_DataReceivedEvent -= RXDataHandler;
            }

            return bSubscribed;
        }

        /// <summary>
        /// A handler added twice runs twice per packet. The method always returns false.
        /// </summary>
        public bool SubscribeForReception(ReceiveData RXDataHandler)
        {
            bool bSubscribed = false;

            if (m_Serialport != null)
            {
                m_DataReceivedEvent += RXDataHandler;
            }

            return bSubscribed;
        }

        /// <summary>
        /// Stops the scheduler before closing the port, so no queued send executes afterwards.
        /// Entries still queued stay in the list.
        /// </summary>
        public bool Close()
        {
            m_TXScheduler.Stop();
            m_Serialport.Close();
            return true;
        }

        /// <summary>
        /// Sets baud rate
        /// </summary>
        public int BaudRate
        {
            get 
            {
                return m_Serialport.BaudRate;
            }
            set
            {
                // An invalid value is logged to the Windows event log and the exception is not
                // passed on. The same pattern is used by the Databits, Parity and Stopbits setters
                // below.
                try
                {
                    if (m_Serialport != null)
                    {
                        m_Serialport.BaudRate = value;
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex.ToString());
                }
            }
        }

        public int Databits
        {
            get
            {
                return m_Serialport.DataBits;
            }
            set
            {
                try
                {
                    if (m_Serialport != null)
                    {
                        m_Serialport.DataBits = value;
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Sets parity
        /// </summary>
        public System.IO.Ports.Parity Parity
        {
            get
            {
                return m_Serialport.Parity;
            }
            set
            {
                try
                {
                    if (m_Serialport != null)
                    {
                        m_Serialport.Parity = value;
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Set Stop Bits
        /// </summary>
        public System.IO.Ports.StopBits Stopbits
        {
            get
            {
                return m_Serialport.StopBits;
            }
            set
            {
                try
                {
                    if (m_Serialport != null)
                    {
                        m_Serialport.StopBits = value;
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Converts the StopBits setting into a bit count for the timing in DataReceptionHandler;
        /// for example, OnePointFive gives 1.5 and None gives 0.
        /// </summary>
        private double GetStopBitCount()
        {
            double dStopBits = 0;
            switch (Stopbits)
            {
                case System.IO.Ports.StopBits.None:
                    {
                        dStopBits = 0;
                    }
                    break;
                case System.IO.Ports.StopBits.One:
                    {
                        dStopBits = 1;
                    }
                    break;
                case System.IO.Ports.StopBits.OnePointFive:
                    {
                        dStopBits = 1.5;
                    }
                    break;
                case System.IO.Ports.StopBits.Two:
                    {
                        dStopBits = 2;
                    }
                    break;
            }

            return dStopBits;
        }



        /// <summary>
        /// Back-dates a received block. The block is taken to end now and to have arrived at one
        /// character time per byte, so the first byte is stamped at now minus the block's
        /// transmission time and each later byte one character time after the one before.
        /// </summary>
        private void DataReceptionHandler(byte[] dataReceived)
        {
            //stamp a time - we'll allocate the bytes stamps that are just before now - using the arrival time of this packet
            PCInstrumentTime pcitpNow = PCInstrumentTime.Now;
            if (m_DataReceivedEvent != null)
            {
                if (dataReceived != null)
                {
                    // Character time in ticks: one start bit plus the data bits, plus one parity
                    // bit if parity is used, plus the stop bits, all divided by the baud rate. For
                    // example, 9600 baud with 8 data bits, no parity and 1 stop bit gives
                    // (1+8+0+1) × 10,000,000 / 9600 = 10416 ticks, about 1.04 ms.
                    long i64OneBitLengthInTicks = (Int64)((1 /*one bit per baud*/ + m_Serialport.DataBits + (m_Serialport.Parity == System.IO.Ports.Parity.None ? 0 : 1) + GetStopBitCount()) * TimeSpan.TicksPerSecond / m_Serialport.BaudRate);
                    TimeSpan tsOneBitLength = new TimeSpan(i64OneBitLengthInTicks);

                    // For example, 12 bytes at 9600 baud 8N1 span 12 × 10416 = 124992 ticks, so
                    // the first byte is stamped about 12.5 ms before now.
                    Int64 i64DataLenghtInTicks = i64OneBitLengthInTicks * dataReceived.Length;
                    TimeSpan tsByteStreamLength = new TimeSpan(i64DataLenghtInTicks);
                    PCInstrumentTime pcitpFirstByte = pcitpNow - tsByteStreamLength; //this is the assumption we'll make - that this is the time that the first bit of the first byte arrived.
                    //we know that the bit times are constant, and therefore we can interpellate
                    
                    List<DataByte> lsDatabytes = new List<DataByte>();
                    PCInstrumentTime pcitpNextClosestByte = PCInstrumentTime.MinValue;

                    // Clamps the start to the end of the previous block so timestamps never go
                    // backwards or overlap. When the clamp applies, the last bytes may be stamped
                    // later than now.
                    if(pcitpFirstByte <= m_MinimumTimeForNextByte)
                    {
                        pcitpNextClosestByte = m_MinimumTimeForNextByte;
                    }
                    else
                    {
                        pcitpNextClosestByte = pcitpFirstByte;
                    }

                    for (int i = 0; i < dataReceived.Length; i++)
                    {
                        DataByte dBytetoAdd = new DataByte(dataReceived[i], pcitpNextClosestByte);
                        lsDatabytes.Add(dBytetoAdd);
                        pcitpNextClosestByte += tsOneBitLength;
                    }

                    // Kept for the next call: one character time after the last byte of this
                    // block.
                    m_MinimumTimeForNextByte = pcitpNextClosestByte;

                    ReceiveData handler = m_DataReceivedEvent;
                    if (handler != null)
                    {
                        DataPacket dpReceived = new DataPacket(lsDatabytes);
                        
                        handler.Invoke(this, new ReceivedDataEventArgs(dpReceived));
                    }
                }
            }
        }

        /// <summary>
        /// Records the last 1000 byte stamps and the gaps between them in milliseconds. For
        /// example, bytes stamped 10416 ticks apart record 1.0416.
        /// </summary>
        private void DebugTrackingOfByteStream(DataByte b)
        {
            m_DebugByteStream.Add(b);

            if (m_DebugByteStream.Count > 1)
            {
                Int64 dt = 0;
                dt = m_DebugByteStream[m_DebugByteStream.Count - 1].TimeStamp.Ticks - m_DebugByteStream[m_DebugByteStream.Count - 2].TimeStamp.Ticks;

                m_DebugDifferenceInMSBetweenAdjacentBytes.Add(1000.0 * dt / TimeSpan.TicksPerSecond);

                if (m_DebugDifferenceInMSBetweenAdjacentBytes.Count > 1000)
                {
                    m_DebugDifferenceInMSBetweenAdjacentBytes.RemoveAt(0);
                }
            }

            if(m_DebugByteStream.Count > 1000)
            {
                m_DebugByteStream.RemoveAt(0);
            }
        }

        public int ReferenceCount
        {
            get
            {
                return m_nReferenceCount;
            }
            set
            {
                m_nReferenceCount = value;
            }
        }

        /// <summary>   
        /// Not supported by the serial port
        /// </summary>
        /// <param name="bRisingFalling"></param>
        /// <returns></returns>
        public bool SetTriggerType(bool bRisingFalling)
        {
            // Stores the edge choice and reports success. The pin-change handler reports every CTS
            // change whatever value is stored here.
            bool bResult = true;
            m_bTriggerRising = bRisingFalling;
            return bResult;
        }

        public void SetPortFunction(PortFunction ePortFunction)
        {
            // a no-op
        }

        /// <summary>   
        /// Not supported by the serial port
        /// </summary>
        /// <param name="nTriggerSlot"></param>
        /// <returns></returns>
        public bool SetTriggerPortAssociation(int nTriggerSlot)
        {
            return false;
        }

        /// <summary>   
        /// Not supported by the serial port
        /// </summary>
        /// <param name="sName"></param>
        /// <returns></returns>
        public bool SetTriggerPortAssociation(String sName)
        {
            return false;
        }

        /// <summary>   
        /// Not supported by the serial port
        /// </summary>
        /// <param name="nBaudRate"></param>
        /// <returns></returns>
        public bool SetBaudRate(int nBaudRate)
        {
            return false;
        }

        public void SubscribeForIsConnected(Connected ConnectedHandler)
        {
          //no need to filter out duplicates, this isn't actually used.
        }

        public void UnSubscribeForIsConnected(Connected ConnectedHandler)
        {
        }

        #endregion

        #region "Constructor Helpers"
        public ITimeProvider GetTimeSource()
        {
            return m_TimeProvider;
        }

        #endregion

        /// <summary>
        /// The message ID and validity time are ignored; this behaves exactly like the two-argument
        /// timed Transmit.
        /// </summary>
        public bool Transmit(byte[] bData, InstrumentTime TransmitTime, int nMessageID, InstrumentTime ValidityTime)
        {
            return Transmit(bData,TransmitTime);
        }

        

        #region ICommunicationDevice Members

        public void Reconnect()
        {
            //nothing for serial ports.
        }

        #endregion

        /// <summary>
        /// Same effect as setting FlowControl, except that it does nothing when there is no port
        /// object.
        /// </summary>
        public void SetHandshaking(System.IO.Ports.Handshake eHandShake)
        {
            if (m_Serialport != null)
            {
                m_Serialport.Handshake = eHandShake;
            }
        }

        #region IStandardSerial Members

        public System.IO.Ports.Handshake FlowControl
        {
            get
            {
                return m_Serialport.Handshake;
            }
            set
            {
                m_Serialport.Handshake = value;
            }
        }

        #endregion

        #region ICommunicationDevice Members


        public bool CanSchedule()
        {
            return false;
        }

        #endregion

        #region IStandardSerial Members

        /// <summary>
        /// The setter splits the combined value into data bits, parity and stop bits and applies
        /// them to the port at once.
        /// </summary>
        public DataParityStop DataParityStop
        {
            get
            {
                return m_eSerialPortSettings;
            }
            set
            {
                m_eSerialPortSettings = value;

                UpdateSerialPortSettings(m_eSerialPortSettings);
            }
        }

        /// <summary>
        /// IpAddress and MacAddress are only stored; nothing in this class reads them.
        /// </summary>
        public IPAddress IpAddress { get; set; }

        public Int64 MacAddress { get; set; }

        #endregion

        /// <summary>
        /// Applies the three settings in turn. If one assignment throws, the later ones are skipped
        /// and the exception reaches the caller, unlike the individual property setters, which log
        /// and continue.
        /// </summary>
        private void UpdateSerialPortSettings(DataParityStop eSerialPortSetting)
        {
            if (m_Serialport != null)
            {
                int nBits = -1;
                System.IO.Ports.Parity parity = System.IO.Ports.Parity.None;
                System.IO.Ports.StopBits stopbits = System.IO.Ports.StopBits.None;

                PortSettings.SplitDataParityStop(eSerialPortSetting, out nBits, out parity, out stopbits);

                m_Serialport.DataBits = nBits;
                m_Serialport.Parity = parity;
                m_Serialport.StopBits = stopbits;
            }
            else
            {
                WindowsEvent.Log("m_Serialport is null");
            }
        }
    }
}
