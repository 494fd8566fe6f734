/*
 * Represents one serial port on the hub as a communication device made of two network connections.
 * A control connection takes text commands such as baud, parity, power, break and flash; a data
 * connection carries the port's bytes. Ordinary hubs use NCUDataPort for hardware-timestamped data
 * and ConvertForTransmission to encode outgoing words. ESH units use a UDPPort instead, and ESH
 * trigger ports get no connections at all. Whenever the control connection comes up, the cached
 * serial settings are sent again on a pool thread. Slot power is shared through a static reference
 * count, and Close powers a slot down only when that count allows it.
 */
namespace Ixmebex.NSH
{
    using System;
    using System.IO.Ports;
    using System.Collections.Generic;
    using Ixmebex.Communication;
    using System.Text;
    using Ixmebex.Helpers;
    using System.Threading;
    using Ixmebex.Time;
    using System.Net;
    using System.Text.RegularExpressions;
    using Ixmebex.ApplicationSettings;

    [Serializable]
	public class NCUPort : MarshalByRefObject, ICommunicationDevice
    {
        /// <summary>
        /// Set once a zero-volt flash succeeds; together with the next field, it lets
        /// FlashPortVoltage send at most one flash of each kind for the life of the instance.
        /// </summary>
        private Boolean m_bZeroVoltFlashSent;
        private Boolean m_bNonZeroVoltageFlashSent;
        private Boolean m_bHighPriority;
        private Boolean m_bIsESH;
        private Connected m_ConnectedEvent;
        /// <summary>
        /// Refreshed from the NSHPermanentPortPower setting on every SetPortVoltage call, and false
        /// until the first call.
        /// </summary>
        private Boolean m_bPermitPermanentPower;
        /// <summary>
        /// True while this instance holds a reference in the slot power dictionary.
        /// </summary>
        private Boolean m_bHoldsSlotReference;

        #region Constuctors and Destructors
        public NCUPort( IPAddress ipAddress, Int32 nDataPort, Int32 nControlPort, String sName, Int32 nBaudRate, String sPortType, INavigationController iNavController, ITimeProvider itp, Boolean bHighPriority, Boolean bIsESH )
        {
            ApplicationSerializer appSerializer = ApplicationSerializer.Open( false );
            if ( appSerializer != null )
            {
                // The VoltageDropDelay setting is in milliseconds, with 5000 used when the setting
                // is absent. If settings can't be opened, the field's initial 500 stays. A
                // non-numeric value throws from the constructor.
                m_nVoltageDropOffDelay = Int32.Parse( appSerializer.GetSettingsData( "DeviceManager", "VoltageDropDelay", "5000" ) );
            }

            m_bHighPriority = bHighPriority;
            m_IPAddress = ipAddress;
            m_nDataPort = nDataPort;
            m_nCtrlPort = nControlPort;

            // Only use the Timestamp control for ctrl port traffic
            // (with DataPort we augment the data for byte-by-byte timestamping)
            m_TimeProvider = itp;

            m_NavigationController = iNavController;

            m_bIsESH = bIsESH;

            // ESH trigger ports skip all connections, so every method that checks m_NCUControlPort
            // does nothing for them.
            if (sPortType != "Trigger" || m_bIsESH == false)
            {
                if ( m_bIsESH )
                {
                    // ESH data is sent unicast to the port's address and received on the shared
                    // multicast address, on the same port number.
                    m_NCUDataPortUDP = new UDPPort(UDPTransferMode.Unicast, m_IPAddress.ToString(), nDataPort,
                                                                                    UDPTransferMode.Multicast, EthernetHelpers.s__sESHMulticastAddress, nDataPort, m_TimeProvider, "");
                }
                else if ( m_NavigationController != null )
                {
                    // An ordinary hub without a navigation controller gets only the control
                    // connection, with no data connection.
                    m_NCUDataPort = new NCUDataPort( ipAddress, nDataPort, true, itp, m_NavigationController.UID, bHighPriority );
                }

                m_nBaudRate = (m_bIsESH) ? 115200 : 9600;
                m_NCUControlPort = new NCUControlPort();
                // Subscribing before Connect means the very first connection already triggers
                // SetupPort.
                m_NCUControlPort.SubscribeForIsConnected( new Connected(ConnectedEvent) );

                m_NCUControlPort.Connect( ipAddress, nControlPort, false );
            }

            m_sNCUPortName = sName;
            m_sPortType = sPortType;

            if (sPortType != "Trigger" || m_bIsESH == false)
            {
                // Runs only after m_sNCUPortName is assigned, because the slot number is parsed
                // from the name. The condition matches the one above, so only ports that own
                // connections take a slot reference.
                UpdateSlotPowerDictionary(true);
            }
        }
        #endregion

        #region ITimeProvider

        /// <summary>
        /// Reads the navigation controller's UID, so reading it throws when the port was built
        /// without a controller. Transmit compares scheduled timestamps against this value.
        /// </summary>
        public Int64 TimestampOriginatorUID
        {
            get { return m_NavigationController.UID.Value; }
        }

        public ITimeSync TimeSync
        {
            get
            {
                return m_NavigationController;
            }
        }

        /// <summary>
        /// Only the control connection takes part in time sync; the data connection timestamps
        /// bytes itself.
        /// </summary>
        public void SyncToTimeMessageNow()
        {
            if ( m_NCUControlPort != null )
            {
                m_NCUControlPort.SyncToTimeMessageNow();
            }
        }
        #endregion

        #region ICommunicationsDevice

        #region Connect/Disconnect

        private void ConnectedEvent(Object o, EventArgs e)
        {
            // Setup is queued to the thread pool so this callback returns at once. Subscribers are
            // raised afterwards and may run before the settings have been re-sent.
            ThreadPool.QueueUserWorkItem(new WaitCallback(SetupPort));
            if (m_ConnectedEvent != null)
            {
                m_ConnectedEvent(this, null);
            }
        }

        /// <summary>
        /// Waits half a second, then assigns each cached setting to itself. Each setter sends its
        /// command, so this re-applies the last baud, bits, stop and parity values to the hub after
        /// every connect.
        /// </summary>
        private void SetupPort(Object o)
        {
            Thread.Sleep(500);

            BaudRate = BaudRate;
            Databits = Databits;
            Stopbits = Stopbits;
            Parity = Parity;

            if (m_NCUControlPort != null)
            {
                m_NCUControlPort.SetTriggerDefaults();
            }
        }

        public void SubscribeForIsConnected(Connected ConnectedHandler)
        {
            m_ConnectedEvent += ConnectedHandler;
        }

        public void UnSubscribeForIsConnected(Connected ConnectedHandler)
        {
            m_ConnectedEvent -= ConnectedHandler;
        }

        /// <summary>
        /// Reuses the existing connections when the control connection exists; otherwise it builds
        /// new ones. New ESH connections go to the fixed ESH address rather than m_IPAddress.
        /// Returns false on any exception, or when the data connection of the relevant kind exists
        /// but isn't Connected; the control connection's state is not checked.
        /// </summary>
        public Boolean ReConnect()
        {
            Boolean bConnected = false;
            try
            {
                if (m_NCUControlPort != null)
                {
                    if (m_NCUDataPort != null)
                    {
                        m_NCUDataPort.Reconnect();
                    }

                    if (m_NCUDataPortUDP != null)
                    {
                        m_NCUDataPortUDP.Reconnect();
                    }

                    m_NCUControlPort.Reconnect();

                    bConnected = true;
                }
                else
                {
                    if (m_bIsESH == false)
                    {
                        // Needs a navigation controller for its UID; without one the exception is
                        // caught below and the result is false.
                        m_NCUDataPort = new NCUDataPort(m_IPAddress, m_nDataPort, true, m_TimeProvider, m_NavigationController.UID, false);
                    }
                    else
                    {
                        m_NCUDataPortUDP = new UDPPort(UDPTransferMode.Unicast, EthernetHelpers.s__sESHIpAddress, m_nDataPort,
                                                                                UDPTransferMode.Multicast, EthernetHelpers.s__sESHMulticastAddress, m_nDataPort, m_TimeProvider, "");
                    }

                    m_NCUControlPort = new NCUControlPort();

                    if (m_NCUDataPort != null)
                    {
                        m_NCUDataPort.Connect(m_IPAddress, m_nDataPort, m_bHighPriority);
                    }

                    if (m_NCUDataPortUDP != null)
                    {
                        m_NCUDataPortUDP.Connect();
                    }

                    if (m_NCUControlPort != null)
                    {
                        // Removing the handler before adding it keeps it from being registered
                        // twice on the control connection.
                        m_NCUControlPort.UnSubscribeForIsConnected(new Connected(ConnectedEvent));
                        m_NCUControlPort.SubscribeForIsConnected(new Connected(ConnectedEvent));
                        m_NCUControlPort.Connect(m_IPAddress, m_nCtrlPort, false);
                    }

                    bConnected = true;
                }

                UpdateSlotPowerDictionary(true);
            }
            catch ( Exception exception )
            {
                WindowsEvent.Log( exception.ToString() );
            }

            if (m_bIsESH == false)
            {
                if (m_NCUDataPort != null)
                {
                    if (m_NCUDataPort.Connected != ConnectionStatus.Connected)
                    {
                        bConnected = false;
                    }
                }
            }
            else
            {
                if (m_NCUDataPortUDP != null)
                {
                    if (m_NCUDataPortUDP.Connected != ConnectionStatus.Connected)
                    {
                        bConnected = false;
                    }
                }
            }
            return bConnected;
        }

        /// <summary>
        /// Drops this port's slot reference first, so CanTurnPortPowerOff counts only the other
        /// ports on the slot. It then closes the data connection, sends "power 0" if allowed, and
        /// closes the control connection. Always returns true.
        /// </summary>
        public Boolean Close()
        {
            UpdateSlotPowerDictionary(false);
            if ( m_bIsESH )
            {
                if ( m_NCUDataPortUDP != null )
                {
                    m_NCUDataPortUDP.Close();
                }
            }
            else
            {
                if ( m_NCUDataPort != null)
                    m_NCUDataPort.Close();                
            }  

            if (m_NCUControlPort != null)
            {
                if (CanTurnPortPowerOff())
                {
                    m_NCUControlPort.Transmit(System.Text.Encoding.ASCII.GetBytes("power 0\r\n"));
                }
                m_NCUControlPort.Close();
            }

            return true;
        }

        #endregion

        #region Data Transfer

        public Boolean SendBreak(Int32 nBreakLengthMs)
        {
            Boolean bResult = false;

            // Pending control output is flushed before the break command is queued.
            Flush();

            try
            {
                // Only positive lengths send a break; the wait below happens either way, so a zero
                // length still blocks for 5 ms.
                if ( nBreakLengthMs > 0 )
                {
                    bResult = m_NCUControlPort.Transmit(System.Text.Encoding.ASCII.GetBytes("break " + nBreakLengthMs + "\r\n"));
                }
            }
            catch ( Exception exception )
            {
                WindowsEvent.Log( exception.ToString() );
            }

            Thread.Sleep( nBreakLengthMs + 5 );

            return bResult;
        }

        public void SetBreakState(Boolean bOn)
        {
        }

        /// <summary>
        /// False when there is no navigation controller.
        /// </summary>
        private Boolean RequiresPermanentPower()
        {
            Boolean bNeedPermanent = false;
            if ( m_NavigationController != null )
            {
                bNeedPermanent = m_NavigationController.RequiresPermanentPower;
            }
            return bNeedPermanent;
        }

        /// <summary>
        /// Takes the slot number from a port name of the form NSH\ followed by digits, ignoring
        /// case; for example "NSH\4" gives slot 4. Names without this pattern take no part in slot
        /// counting.
        /// </summary>
        public static Regex m_SlotParser = new Regex(@"NSH\\(?<SlotNumber>\d+)", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.Multiline | RegexOptions.Singleline);
        private static object LockObject = new object();
        /// <summary>
        /// Static, so every NCUPort in the process shares it; maps slot number to the count of
        /// ports holding that slot.
        /// </summary>
        private static Dictionary<int, int> s__SlotPowerDictionary = new Dictionary<int, int>();
        /// <summary>
        /// Adding a reference creates the entry at 1 and raises it by one at a time, up to at most
        /// 2. Removing lowers an existing entry with no lower bound, and does nothing for a slot
        /// with no entry. Each port holds at most one reference, so adding while it holds one, or
        /// removing while it holds none, does nothing.
        /// </summary>
        private void UpdateSlotPowerDictionary(Boolean bAddReference)
        {
            if (bAddReference == m_bHoldsSlotReference)
            {
                return;
            }
            m_bHoldsSlotReference = bAddReference;

            int nSlotNumber = 0;
            if (m_SlotParser.IsMatch(m_sNCUPortName) && int.TryParse(m_SlotParser.Match(m_sNCUPortName).Groups["SlotNumber"].Value, out nSlotNumber))
            {
                if (bAddReference)
                {
                    if (!s__SlotPowerDictionary.ContainsKey(nSlotNumber))
                    {
                        s__SlotPowerDictionary.Add(nSlotNumber, 1);
                    }
                    else if (s__SlotPowerDictionary[nSlotNumber] < 2)
                    {
                        s__SlotPowerDictionary[nSlotNumber]++;
                    }
                }
                else
                {
                    if (s__SlotPowerDictionary.ContainsKey(nSlotNumber))
                    {
                        s__SlotPowerDictionary[nSlotNumber]--;
                    }
                }
            }
        }



        /// <summary>
        /// Returns 0 when the name has no slot or the slot has no entry. A failed match yields an
        /// empty group value, which TryParse rejects.
        /// </summary>
        private Int32 ReferenceCountOnSlot()
        {
            Int32 nSlotReferences = 0;
            int nSlotNumber = 0;
            if ( int.TryParse( m_SlotParser.Match( m_sNCUPortName ).Groups[ "SlotNumber" ].Value, out nSlotNumber ) && s__SlotPowerDictionary.ContainsKey(nSlotNumber))
            {
                nSlotReferences = s__SlotPowerDictionary[nSlotNumber];
            }
            return nSlotReferences;
        }
        
        private Boolean CanTurnPortPowerOff()
        {
            Boolean bCanPowerDown = false;
            // Flag to allow permanent power to NSH slots.
            if (m_bPermitPermanentPower)
            {
               // Permanent power, when permitted, keeps every slot on at close.
               return bCanPowerDown;
            }

            if ( m_SlotParser.IsMatch( m_sNCUPortName ) )
            {
                int nSlotNumber = 0;
                if ( int.TryParse( m_SlotParser.Match( m_sNCUPortName ).Groups[ "SlotNumber" ].Value, out nSlotNumber ) )
                {
                    // Only slots 3 to 5 can be powered down, and only when their count is missing
                    // or at most zero. Ports on other slots, or with names that don't match, are
                    // never powered off by Close.
                    if ( nSlotNumber >= 3 && nSlotNumber <= 5 )
                    {
                        if ( s__SlotPowerDictionary.ContainsKey(nSlotNumber) == false )
                        {
                            bCanPowerDown = true;
                        }
                        else if ( s__SlotPowerDictionary[nSlotNumber] <= 0 )
                        {
                            bCanPowerDown = true;
                        }
                    }
                }
            }
            return bCanPowerDown;
        }

        /// <summary>
        /// Blocks the caller on the normal path: the drop-off delay, up to 1.5 s for a flash, then
        /// a further 500 ms.
        /// </summary>
        public Boolean SetPortVoltage(Voltages eVoltage)
        {
            Boolean bResult = false;
            // Flag to allow permanent power to NSH slots.
            ApplicationSerializer appSerializer = ApplicationSerializer.Open(false);
            if (appSerializer != null)
            {
                // This read is outside the try, so a value other than true or false throws to the
                // caller.
                m_bPermitPermanentPower = Boolean.Parse(appSerializer.GetSettingsData("DeviceManager", "NSHPermanentPortPower", "false"));
            }

            if ( m_NCUControlPort != null )
            {
                try
                {
                    // Needs all three conditions: the controller requires permanent power, the
                    // setting permits it, and the voltage is non-zero. The voltage is then sent
                    // with the P suffix, and no zero-volt step is taken.
                    if ( RequiresPermanentPower() && m_bPermitPermanentPower && eVoltage != 0 )
                    {
                        bResult = m_NCUControlPort.Transmit(System.Text.Encoding.ASCII.GetBytes(String.Format("power {0}P\r\n", (Int32)eVoltage)));
                        bResult &= FlashPortVoltage(eVoltage);
                    }
                    else
                    {
                        // The normal path sends zero with the P suffix and waits
                        // m_nVoltageDropOffDelay. It then flashes, waits 500 ms, and finally sends
                        // the enum's integer value without the suffix.
                        m_NCUControlPort.Transmit(System.Text.Encoding.ASCII.GetBytes(String.Format("power {0}P\r\n", 0)));

                        Thread.Sleep(m_nVoltageDropOffDelay);

                        Boolean bFlashSent = FlashPortVoltage(eVoltage);

                        Thread.Sleep(500);

                        bResult = m_NCUControlPort.Transmit(System.Text.Encoding.ASCII.GetBytes(String.Format("power {0}\r\n", (Int32)eVoltage)));
                        bResult &= bFlashSent;
                    }
                }
                catch ( Exception exception )
                {
                    WindowsEvent.Log( exception.ToString() );
                }
            }

            return bResult;
        }

        /// <summary>
        /// Once a non-zero flash has succeeded, every later call returns true without flashing. A
        /// zero-volt request flashes only if neither flag is set. A failed flash leaves its flag
        /// clear, so the next call tries again.
        /// </summary>
        private Boolean FlashPortVoltage(Voltages eVoltage)
        {
            Boolean bTransmissionSuccessful = false;

            if ( m_bNonZeroVoltageFlashSent )
            {
                bTransmissionSuccessful = true;
            }
            else
            {
                if ( eVoltage == 0 )
                {
                    if ( m_bZeroVoltFlashSent )
                    {
                        bTransmissionSuccessful = true;
                    }
                    else
                    {
                        bTransmissionSuccessful = Flash();
                        m_bZeroVoltFlashSent = bTransmissionSuccessful;
                    }
                }
                else
                {
                    bTransmissionSuccessful = Flash();
                    m_bNonZeroVoltageFlashSent = bTransmissionSuccessful;
                }
            }


            return bTransmissionSuccessful;
        }

        /// <summary>
        /// Returns false when there is no control connection.
        /// </summary>
        private Boolean Flash()
        {
            if ( m_NCUControlPort != null )
            {
                Boolean bTransmissionSuccessful = m_NCUControlPort.Transmit( System.Text.Encoding.ASCII.GetBytes( String.Format( "flash\r\n" ) ) );

                // Wait for the flash command to happen.
                // This is a bit of a fudge for the Arbitrary Time Source devices which flash at 3Hz
                // The alternative would be to provide a method that queries the status of a NSH port
                // waiting until is has finished flashing.
                Thread.Sleep( 1500 );

                return bTransmissionSuccessful;
            }
            else
            {
                return false;
            }
        }


        public Boolean Transmit(Byte[] DataToWrite)
        {
            return Transmit( DataToWrite, InstrumentTime.MinValue );
        }

        /// <summary>
        /// InstrumentTime.MinValue means send now. Any other time is a scheduled send. It is
        /// dropped, with a log entry, unless the time provider reports NSH or ESH time as stable
        /// and the timestamp's originator is this hub's controller UID.
        /// </summary>
        public Boolean Transmit(Byte[] DataToWrite, InstrumentTime TransmissionTime)
        {
            Boolean bResult = false;
            if ( TransmissionTime != InstrumentTime.MinValue )
            {
                if ( ! m_TimeProvider.IsNshOrEshTimeStable() )
                {
                    WindowsEvent.Log( "Discarding Scheduled comms - PTP not synchronised" );
                    return bResult;
                }
                else if ( TransmissionTime.Originator != TimestampOriginatorUID )
                {
                    WindowsEvent.Log( "Discarding Scheduled comms - wrong originator timestamp" );
                    return bResult;
                }
            }

            // ESH units pass the time to UDPPort unchanged; ordinary hubs encode it into the word
            // stream through ConvertForTransmission.
            if ( m_bIsESH )
            {
                if ( m_NCUDataPortUDP != null )
                {
                    bResult = m_NCUDataPortUDP.Transmit( DataToWrite, TransmissionTime );
                }
            }
            else if ( m_NCUDataPort != null)
            {
                bResult = m_NCUDataPort.Transmit( ConvertForTransmission( DataToWrite, TransmissionTime ) );
            }
            return bResult;
        }

        /// <summary>
        /// Flushes only the control connection; data already handed to the data connection is not
        /// affected.
        /// </summary>
        public void Flush()
        {
            if (m_NCUControlPort != null)
            {
                m_NCUControlPort.Flush();
            }
        }

        /// <summary>
        /// Encodes each byte as a 32-bit word, sent most significant byte first. An immediate send
        /// sets UART_TRANSMIT on every word. A scheduled send starts with the all-ones marker and
        /// the whole-seconds word, then the first byte with the sub-second count and bit 31 clear,
        /// then the remaining bytes with UART_TRANSMIT set. An empty input throws on the first
        /// index; the exception is logged and null is returned.
        /// </summary>
        static public Byte[] ConvertForTransmission(Byte[] BytesToTransmit, InstrumentTime TimeofTransmission)
        {
            UInt32[] uintsToTransmit = null;
            Int32 nOffset = 0;

            UInt32 dataWord;
            Byte[] bytesToTransmit = null;
            String temp = System.Text.Encoding.ASCII.GetString( BytesToTransmit );
            try
            {
                if ( TimeofTransmission == InstrumentTime.MinValue )
                {
                    uintsToTransmit = new UInt32[BytesToTransmit.Length];

                    dataWord = UART_TRANSMIT | BytesToTransmit[0];

                    uintsToTransmit[nOffset++] = dataWord;
                }
                else
                {
                    InstrumentTime txTime = TimeofTransmission;

                    uintsToTransmit = new UInt32[BytesToTransmit.Length + 2];

                    uintsToTransmit[nOffset++] = 0xffffffff;
                    Int64 txTicks = txTime.Ticks;
                    // Whole seconds of the tick count, truncated to 32 bits.
                    uintsToTransmit[nOffset++] = (UInt32)(txTicks / TimeSpan.TicksPerSecond);

                    // The remaining ticks are multiplied by 100, the inverse of the decode step.
                    // For example, 0.25 s is 2,500,000 ticks; times 1,000,000 and divided by
                    // 10,000 that gives 250,000,000 (0x0EE6B280). Masking then keeps 0x0EE6B200
                    // before the byte is ORed in.
                    dataWord = (UInt32)(((txTicks - (uintsToTransmit[1] * TimeSpan.TicksPerSecond)) * 1000000) / TimeSpan.TicksPerMillisecond);

                    uintsToTransmit[nOffset++] = (dataWord & 0x7fffff00) | BytesToTransmit[0];
                }
                // Four bytes per word: one word per input byte, plus two more words for a
                // scheduled send.
                bytesToTransmit = new byte[uintsToTransmit.Length * 4];
                // Starts at index 1 because the first byte has already been placed in its word
                // above.
                for (int i = 1; i != BytesToTransmit.Length; ++i)
                {
                    dataWord = UART_TRANSMIT | BytesToTransmit[i];

                    uintsToTransmit[nOffset++] = dataWord;
                }

                int indexter = -1;
                foreach (var word in uintsToTransmit)
                {
                    // BitConverter returns bytes in host order; taking index 3 first writes each
                    // word big-endian on a little-endian host, matching the reversal NCUDataPort
                    // applies on receive.
                    var bits = BitConverter.GetBytes(word);
                    bytesToTransmit[++indexter] = bits[3];
                    bytesToTransmit[++indexter] = bits[2];
                    bytesToTransmit[++indexter] = bits[1];
                    bytesToTransmit[++indexter] = bits[0];
                }
            }
            catch ( Exception exception )
            {
                WindowsEvent.Log( exception.ToString() );
            }

            return bytesToTransmit;
        }

        /// <summary>
        /// Uses the UDP connection for ESH units and NCUDataPort otherwise. Returns false when that
        /// connection doesn't exist or the call throws.
        /// </summary>
        public Boolean UnSubscribeForReception(ReceiveData RXDataHandler)
        {
            Boolean bResult = false;
            if ( m_bIsESH )
            {
                if ( m_NCUDataPortUDP != null )
                {
                    try
                    {
                        m_NCUDataPortUDP.UnSubscribeForReception( RXDataHandler );
                        bResult = true;
                    }
                    catch ( Exception exception )
                    {
                        WindowsEvent.Log( exception.ToString() );
                    }
                }
            }
            else
            {
                if ( m_NCUDataPort != null )
                {
                    try
                    {
                        m_NCUDataPort.UnSubscribeForReception( RXDataHandler );
                        bResult = true;
                    }
                    catch ( Exception exception )
                    {
                        WindowsEvent.Log( exception.ToString() );
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Same routing and result rules as UnSubscribeForReception: the handler goes to the data
        /// connection for this unit's kind only.
        /// </summary>
        public Boolean SubscribeForReception(ReceiveData RXDataHandler)
        {
            Boolean bResult = false;
            if ( m_bIsESH )
            {
                if ( m_NCUDataPortUDP != null )
                {
                    try
                    {
                        m_NCUDataPortUDP.SubscribeForReception( RXDataHandler );
                        bResult = true;
                    }
                    catch ( Exception exception )
                    {
                        WindowsEvent.Log( exception.ToString() );
                    }
                }
            }
            else
            {
                if ( m_NCUDataPort != null )
                {
                    try
                    {
                        m_NCUDataPort.SubscribeForReception( RXDataHandler );
                        bResult = true;
                    }
                    catch ( Exception exception )
                    {
                        WindowsEvent.Log( exception.ToString() );
                    }
                }
            }
            return bResult;
        }

        #endregion
        #endregion

        #region IPort
        public String GetName()
        {
            return m_sNCUPortName;
        }

        public String GetPortType()
        {
            return m_sPortType;
        }   
        #endregion

        #region ITransceiver

        #region Public properties

        public IPAddress IpAddress { get; set; }

        public Int64 MacAddress { get; set; }

        public Int32 ReferenceCount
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
        /// Each settings setter caches the value, then sends its command on the control connection
        /// and pauses before returning; SetupPort relies on these sends to restore settings. This
        /// setter also flushes and waits 100 ms; Databits, Parity and Stopbits wait 200 ms.
        /// </summary>
        public Int32 BaudRate
        {
            get
            {
                return m_nBaudRate;
            }
            set
            {
                m_nBaudRate = value;
                String strParameters = String.Format( "baud {0}\r\n", m_nBaudRate );

                if ( m_NCUControlPort != null )
                {
                    m_NCUControlPort.Transmit(System.Text.Encoding.ASCII.GetBytes(strParameters.ToLower()));
                    this.Flush();
                    Thread.Sleep( 100 );
                }
            }
        }

        public Int32 Databits
        {
            get
            {
                return m_nDataBits;
            }
            set
            {
                // The cached value changes even when there is no control connection, so SetupPort
                // sends it after the next connect.
                m_nDataBits = value;
                String strParameters = String.Format( "bits {0}\r\n", m_nDataBits );

                if ( m_NCUControlPort != null )
                {
                    m_NCUControlPort.Transmit(System.Text.Encoding.ASCII.GetBytes(strParameters.ToLower()));
                    Thread.Sleep( 200 );
                }
            }
        }

        public Parity Parity
        {
            get
            {
                return m_Parity;
            }
            set
            {
                m_Parity = value;
                // The enum name is lowercased, so Parity.None sends "parity none".
                String strParameters = String.Format( "parity {0}\r\n", m_Parity );
                if ( m_NCUControlPort != null )
                {
                    m_NCUControlPort.Transmit(System.Text.Encoding.ASCII.GetBytes(strParameters.ToLower()));
                    Thread.Sleep( 200 );
                }
            }
        }

        public StopBits Stopbits
        {
            get
            {
                return m_StopBits;
            }
            set
            {
                m_StopBits = value;
                // Sends the enum's number rather than its name; for example, StopBits.One sends
                // "stop 1".
                String strParameters = String.Format( "stop {0}\r\n", (Int32)m_StopBits );
                if ( m_NCUControlPort != null )
                {
                    m_NCUControlPort.Transmit(System.Text.Encoding.ASCII.GetBytes(strParameters.ToLower()));
                    Thread.Sleep( 200 );
                }
            }
        }
        #endregion

        #region Public Event handlers

        /// <summary>
        /// The control connection must be Connected before the data connection's state is reported.
        /// While the control connection is Connecting, that state is returned. The first block
        /// serves ESH units through the UDP connection. The second needs an NCUDataPort, which ESH
        /// units never have. With connections missing, the result is NotConnected.
        /// </summary>
        public ConnectionStatus Connected
        {
            get
            {
                ConnectionStatus cs = ConnectionStatus.NotConnected;
                if (m_bIsESH)
                {
                    if (m_NCUControlPort != null && m_NCUDataPortUDP !=  null)
                    {
                        switch (m_NCUControlPort.Connected)
                        {
                            case ConnectionStatus.NotConnected:
                                cs = ConnectionStatus.NotConnected;
                                break;
                            case ConnectionStatus.Connected:
                                cs = m_NCUDataPortUDP.Connected;
                                break;
                            case ConnectionStatus.Connecting:
                                cs = m_NCUControlPort.Connected;
                                break;
                        }
                    }
                }

                if (m_NCUControlPort != null && m_NCUDataPort != null)
                {
                    switch (m_NCUControlPort.Connected)
                    {
                        case ConnectionStatus.NotConnected:
                            cs = ConnectionStatus.NotConnected;
                            break;
                        case ConnectionStatus.Connected:
                            cs = m_NCUDataPort.Connected;
                            break;
                        case ConnectionStatus.Connecting:
                            cs = m_NCUControlPort.Connected;
                            break;
                    }
                }
                return cs;
            }
        }

        /// <summary>
        /// The trigger methods forward to the control connection and return false, or do nothing,
        /// when it is absent.
        /// </summary>
        public Boolean SetTriggerType(Boolean bPositive)
        {
            Boolean bResult = false;
            if (m_NCUControlPort != null)
            {
                bResult = m_NCUControlPort.SetTriggerType(bPositive);
            }
            return bResult;
        }

        public void SetPortFunction(PortFunction ePortFunction)
        {
            if (m_NCUControlPort != null)
            {
                m_NCUControlPort.SetPortFunction(ePortFunction);
            }
        }

        public Boolean SetTriggerPortAssociation(String sName)
        {
            Boolean bResult = false;
            if (m_NCUControlPort != null)
            {
                bResult = m_NCUControlPort.SetTriggerPortAssociation(sName);
            }
            return bResult;
        }

        public Boolean SetTriggerLength(Int32 nLengthMicroseconds)
        {
            Boolean bResult = false;
            if (m_NCUControlPort != null)
            {
                bResult = m_NCUControlPort.SetTriggerLength(nLengthMicroseconds);
            }
            return bResult;
        }

        #endregion
        #endregion

        // Added to support the new Subsea NCU Hardware
        #region External Subsea Changes

        public void DontFixDuplicateBytes()
        {
            if ( m_bIsESH == false && m_NCUDataPort != null )
            {
                m_NCUDataPort.DontFixDuplicateBytes();
            }
        }

        public void ResetRawByteCount()
        {
            if ( m_bIsESH == false && m_NCUDataPort != null )
            {
                m_NCUDataPort.ResetRawByteCount();
            }
        }

        /// <summary>
        /// The count is in 32-bit words, not bytes. ESH units, and ports without an NCUDataPort,
        /// report 0.
        /// </summary>
        public UInt64 RawByteCount
        {
            get
            {
                if ( m_bIsESH == false && m_NCUDataPort != null )
                {
                    return m_NCUDataPort.RawByteCount;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// True for every non-ESH port, whether or not a data connection exists.
        /// </summary>
        public Boolean CanProvideTime
        {
            get
            {
                return m_bIsESH == false;
            }
        }
        #endregion

        // Added to support the new Subsea NCU Hardware - AutoRange
        public Boolean Transmit( Byte[] bData, InstrumentTime TransmitTime, Int32 nMessageID, InstrumentTime ValidityTime )
        {
            return Transmit( bData, TransmitTime );
        }

        /// <summary>
        /// Unlike ReConnect, creates nothing: it reconnects only the connections that already
        /// exist, and needs a control connection.
        /// </summary>
        public void Reconnect()
        {
            if (m_NCUDataPort != null)
            {
                m_NCUDataPort.Reconnect();
            }
            if (m_NCUDataPortUDP != null)
            {
                m_NCUDataPortUDP.Reconnect();
            }

            m_NCUControlPort.Reconnect();

            UpdateSlotPowerDictionary(true);
        }

        public void SetHandshaking(Handshake eHandShake)
        {

        }

        public Handshake FlowControl
        {
            get
            {
                return Handshake.None;
            }
            set
            {

            }
        }

        // Capability discovery 
        public Boolean CanSchedule()
        {
            // Always true, for ESH and ordinary hubs alike.
            return true;
        }

        public DataParityStop DataParityStop
        {
            get
            {
                // Built from the three cached values, so no query is sent to the hub.
                return PortSettings.CombineDataParityStop( Databits, Parity, Stopbits );
            }
            set
            {
                Int32 nDataBits = -1;
                Parity parity = Parity.None;
                StopBits eStopbits = StopBits.None;

                // The split values are applied in the order bits, parity, stop, each with its own
                // command and 200 ms pause.
                PortSettings.SplitDataParityStop( value, out nDataBits, out parity, out eStopbits );

                Databits = nDataBits;
                Parity = parity;
                Stopbits = eStopbits;
            }
        }


        #region Private data members

        private NCUDataPort m_NCUDataPort;
        private NCUControlPort m_NCUControlPort;

        private UDPPort m_NCUDataPortUDP;
        private INavigationController m_NavigationController;

        private Int32 m_nDataPort = Int32.MinValue;
        private Int32 m_nCtrlPort = Int32.MinValue;
        private String m_sNCUPortName = String.Empty;
        private IPAddress m_IPAddress = IPAddress.None;

        /// <summary>
        /// Used only when settings can't be opened; otherwise the constructor replaces it with the
        /// VoltageDropDelay setting.
        /// </summary>
        private Int32 m_nVoltageDropOffDelay = 500;

        /// <summary>
        /// The constructor replaces this with 115200 for ESH or 9600 otherwise, for ports that get
        /// connections.
        /// </summary>
        private Int32 m_nBaudRate = 9600;
        private Int32 m_nDataBits = 8;
        private StopBits m_StopBits = StopBits.One;
        private Parity m_Parity;
        private int m_nReferenceCount;
        private string m_sPortType = String.Empty;
        #endregion

        #region Constants
        /// <summary>
        /// Set on every word of an immediate send, and on every word after the first in a scheduled
        /// send.
        /// </summary>
        private const UInt32 UART_TRANSMIT = 0x80000000;
        #endregion

        private ITimeProvider m_TimeProvider;
    }
}
