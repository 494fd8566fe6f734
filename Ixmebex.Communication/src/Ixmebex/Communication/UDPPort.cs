/*
 * Sends and receives UDP datagrams for one configured port, and can switch that port's power over
 * a separate control channel. The constructor fixes the destination end point, finds a control
 * port by name, opens the receive socket and sets up a 1 ms periodic timer. Transmit either sends
 * at once through a short-lived socket per datagram, or queues a ScheduledData that a later timer
 * tick runs once its time is within 100 ticks. m_Lock guards the schedule list shared by Transmit
 * and the tick, and m_ScheduledCommsEvent lets senders wait for a tick to finish. Received
 * datagrams come in on an async receive loop that re-arms itself and routes each packet to either
 * the discovery subscribers or the data subscribers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.IO.Ports;
using Ixmebex.Helpers;
using Ixmebex.ApplicationSettings;
using Ixmebex.Time;
using System.Net.NetworkInformation;
using Ixmebex.NSH;
using static Ixmebex.NSH.NavigationSensorHub;

namespace Ixmebex.Communication
{
    /// <summary>
    /// Implements ICommunicationDevice over UDP, so the serial-line members return fixed neutral
    /// values and their setters discard input. MarshalByRefObject lets instances be used by
    /// reference across application domains.
    /// </summary>
    public class UDPPort : MarshalByRefObject, ICommunicationDevice
    {
        /// <summary>
        /// The name of the power port. It is used in the constructor to find the control port and
        /// is included in the GetName text.
        /// </summary>
        private String m_sNSHPowerPort = String.Empty;
        /// <summary>
        /// Invocation lists built by the Subscribe and UnSubscribe methods. Each is null while it
        /// has no handlers, so each is checked before it is invoked.
        /// </summary>
        private ReceiveData m_DataReceivedEvent;
        private ReceiveDiscoveredData m_DeviceDiscoveredEvent;
        /// <summary>
        /// Created by StartListening and closed by both Close methods. It stays null until the
        /// first listen, which is why Close checks it.
        /// </summary>
        private UdpClient m_UDPReceiveObj;
        protected IPAddress m_IPDestinationAddress;
        protected IPAddress m_IPSourceAddress;
        protected int m_nTxPort;
        protected int m_nRxPort;
        /// <summary>
        /// Built in the constructor and changed in place by the TransmitIPAddress and TxPort
        /// setters. It is read only by the wake-on-LAN path; Transmit builds its own end points on
        /// each call.
        /// </summary>
        protected IPEndPoint m_epDestinationAddressInfo;
        protected UDPTransferMode m_eUDPTransmitMode;
        protected UDPTransferMode m_eUDPReceiveMode;
        ConnectionStatus m_Connected;
        /// <summary>
        /// Guards m_SheduledData and RemoveScheduleDataList between Transmit callers and the timer
        /// tick.
        /// </summary>
        private object m_Lock = new object();
        /// <summary>
        /// Serialises callers of the timed Transmit, so only one caller at a time waits on the
        /// schedule event and enqueues.
        /// </summary>
        private object m_TXLock = new object();
        /// <summary>
        /// Auto-reset, so each Set releases one waiter and then resets. It is set at the end of
        /// every tick, even when nothing was due, so a waiter returns within about 1 ms while the
        /// timer runs, and after 10 s when the timer is stopped.
        /// </summary>
        private AutoResetEvent m_ScheduledCommsEvent = new AutoResetEvent(false);
        /// <summary>
        /// A scratch list, because items cannot be removed from m_SheduledData while a foreach is
        /// enumerating it.
        /// </summary>
        private List<ScheduledData> RemoveScheduleDataList = new List<ScheduledData>();
        private List<ScheduledData> m_SheduledData = new List<ScheduledData>();
        /// <summary>
        /// Do not, repeat do not, make this a Windows.Forms.Timer as they 
        /// do not give good enough resolution for this process and will
        /// cause transmission times to be erratic.
        /// </summary>
        private Multimedia.Timer m_TXScheduler = new Multimedia.Timer();
        private ITimeProvider m_iTimeProvider;
        private NCUControlPort m_NCUControlPort;
        /// <summary>
        /// Counts repeat calls to StartListening while a socket exists. It is reset to 0 by every
        /// received datagram.
        /// </summary>
        private int m_nStartListeningCount;

        /// <summary>
        /// In Broadcast mode sDestinationIPAdress is ignored. In the other modes IPAddress.Parse
        /// throws on null or malformed text, so construction fails. sSourceIPAdress is always
        /// parsed, so it must be a valid address even for broadcast.
        /// </summary>
        public UDPPort(UDPTransferMode eUDPTransmitMode, string sDestinationIPAdress, int nTxPort, UDPTransferMode eUDPReceiveMode, string sSourceIPAdress, int nRxPort, ITimeProvider itp, string sPowerPort = "")
        {
            m_iTimeProvider = itp;
            m_eUDPTransmitMode = eUDPTransmitMode;
            m_eUDPReceiveMode = eUDPReceiveMode;

            if (m_eUDPTransmitMode == UDPTransferMode.Broadcast)
            {
                m_IPDestinationAddress = IPAddress.Broadcast;
            }
            else
            {
                m_IPDestinationAddress = IPAddress.Parse(sDestinationIPAdress);
            }

            // Mirrors only the initial destination; later TransmitIPAddress changes do not update
            // it.
            IpAddress = m_IPDestinationAddress;
            m_IPSourceAddress = IPAddress.Parse(sSourceIPAdress);

            m_nTxPort = nTxPort;
            m_nRxPort = nRxPort;

            m_epDestinationAddressInfo = new IPEndPoint(m_IPDestinationAddress, m_nTxPort);
            // The first descriptor whose Name matches exactly supplies the control port. With no
            // match m_NCUControlPort stays null, so SetPortVoltage returns false and the interface
            // Close skips the power-off.
            if (!string.IsNullOrEmpty(sPowerPort))
            {
                m_sNSHPowerPort = sPowerPort;
                foreach (NCUPortDescriptor n in m_NCUPortList)
                {
                    if (n.Name == sPowerPort)
                    {
                        // The control channel is built from a fixed address plus the matched
                        // descriptor's ControlPort number.
                        m_NCUControlPort = new NCUControlPort(IPAddress.Parse("192.168.179.1"), n.ControlPort, itp);
                        break;
                    }
                }
            }

            // The timer is configured here but not started. Transmit starts it on the first
            // scheduled send.
            Open();
            // A 1 ms period with 1 ms resolution means m_TXScheduler_Elapsed checks the queue
            // about every millisecond.
            m_TXScheduler.Mode = Multimedia.TimerMode.Periodic;
            m_TXScheduler.Resolution = 1;
            m_TXScheduler.Period = 1;
            m_TXScheduler.Tick += new System.EventHandler(m_TXScheduler_Elapsed);

        }

        /// <summary>
        /// The constant 1 matches the Originator value that Transmit requires before it will
        /// schedule a send.
        /// </summary>
        public long TimestampOriginatorUID => 1;

        public ITimeSync TimeSync => null;

        public void SyncToTimeMessageNow()
        {
        }

        /// <summary>
        /// Listening starts only when RxPort is non-zero. RxPort 0 gives a transmit-only port that
        /// still reports Connected.
        /// </summary>
        public void Open()
        {
            try
            {
                m_Connected = ConnectionStatus.Connecting;

                if (m_nRxPort != 0)
                {
                    StartListening();
                }

                m_Connected = ConnectionStatus.Connected;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "Failed to open UDP port");
            }
        }

        /// <summary>
        /// Stops the timer, then leaves the multicast group, shuts down the socket and closes it,
        /// each in its own try so that one failure does not skip the later steps. Queued scheduled
        /// items stay in the list, and port power is left unchanged.
        /// </summary>
        public void Close()
        {
            m_TXScheduler.Stop();
            if (m_UDPReceiveObj != null)
            {
                try
                {
                    if (m_eUDPReceiveMode == UDPTransferMode.Multicast)
                    {
                        // A failure to leave the group is ignored, and the finally block still
                        // shuts the socket down.
                        m_UDPReceiveObj.DropMulticastGroup(m_IPSourceAddress);
                    }
                }
                catch
                {
                }
                finally
                {
                    try
                    {
                        m_UDPReceiveObj.Client?.Shutdown(SocketShutdown.Both);
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e, "Failed to shut down UDP Rx port");
                    }
                    try
                    {
                        m_UDPReceiveObj.Close();
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e, "Failed to close UDP Rx port");
                    }
                }
            }
            m_Connected = ConnectionStatus.NotConnected;
        }

        /// <summary>
        /// Reached only through an ICommunicationDevice reference. Unlike the public Close, it also
        /// sets the port power to Voltages.Zero when a control channel exists, and it always
        /// returns true whether or not that command succeeded.
        /// </summary>
        bool ICommunicationDevice.Close()
        {
            m_TXScheduler.Stop();
            if (m_UDPReceiveObj != null)
            {
                try
                {
                    if (m_eUDPReceiveMode == UDPTransferMode.Multicast)
                    {
                        DropMulticastGroup(m_UDPReceiveObj);
                    }
                }
                catch
                {
                }
                finally
                {
                    try
                    {
                        m_UDPReceiveObj.Client?.Shutdown(SocketShutdown.Both);
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e, "Failed to shut down UDP Rx port");
                    }
                    try
                    {
                        m_UDPReceiveObj.Close();
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e, "Failed to close UDP Rx port");
                    }
                }
            }
            m_Connected = ConnectionStatus.NotConnected;
            if (m_NCUControlPort != null)
            {
                SetPortVoltage(Voltages.Zero);
            }
            return true;
        }

        public void Flush()
        {
        }

        /// <summary>
        /// Virtual so that derived ports can report other settings. The text includes the power
        /// port name.
        /// </summary>
        public virtual string GetName()
        {
            return EthernetHelpers.FormatUDPSettings(m_eUDPTransmitMode, m_IPDestinationAddress.ToString(), m_nTxPort,
                m_eUDPReceiveMode, m_IPSourceAddress.ToString(), m_nRxPort, m_sNSHPowerPort);
        }

        public string GetPortType()
        {
            return "PC Network";

        }

        /// <summary>
        /// UDP has no line break, so this sends a wake-on-LAN packet instead, but only when
        /// MacAddress is non-zero. A length of -1 passes true to the packet builder and any other
        /// length passes false. It returns false when TxPort is 0, MacAddress is 0, building the
        /// packet throws, or no interface sent the packet.
        /// </summary>
        public bool SendBreak(int nBreakLengthMs)
        {
            if (m_nTxPort == 0)
            {
                return false;
            }
            bool bWOL = false;
            try
            {
                if (MacAddress != 0)
                {
                    var bWakeOnLan = nBreakLengthMs == -1;
                    // "X2" pads only to a minimum of two hex digits. For example, 0x1A2B gives
                    // "1A2B", not twelve digits.
                    var WakeOnLanPacket = EthernetHelpers.GetWakeOnLanPacket(MacAddress.ToString("X2"), bWakeOnLan);
                    bWOL = TransmitOnAllNetworkInterface(WakeOnLanPacket);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "Failed to send the magic packet via UDP");
            }
            return bWOL;
        }

        public void SetBreakState(bool bOn)
        {
        }

        /// <summary>
        /// Sends one copy from every local IPv4 address, each through its own client bound to an
        /// ephemeral port. DontRoute keeps each datagram on the directly attached network. It
        /// returns true if any address sent successfully; failures for individual addresses are
        /// swallowed.
        /// </summary>
        bool TransmitOnAllNetworkInterface(byte[] bData)
        {
            bool bResult = false;
            System.Net.IPHostEntry localHostEntry = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
            foreach (IPAddress hostIpAddress in localHostEntry.AddressList)
            {
                if ((null != hostIpAddress) && hostIpAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    try
                    {
                        {
                            var ipE=new IPEndPoint(hostIpAddress, 0);
                            using (var udpPort = new UdpClient(ipE))
                            {
                                udpPort.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, 1);
                                udpPort.Send(bData, bData.Length, m_epDestinationAddressInfo);
                                udpPort.Close();
                            }
                            bResult = true;
                        }
                    }
                    catch (Exception) { }
                }
            }
            return bResult;
        }

        /// <summary>
        /// nMessageID and ValidityTime are ignored.
        /// </summary>
        public bool Transmit(byte[] bData, InstrumentTime TransmitTime, int nMessageID, InstrumentTime ValidityTime)
        {
            return Transmit(bData, TransmitTime);
        }

        /// <summary>
        /// A send is scheduled only when a time is given and its Originator is 1; anything else
        /// goes out at once. On the scheduled path the result is true as soon as the data is
        /// queued, before it is sent.
        /// </summary>
        public bool Transmit(byte[] DataToWrite, InstrumentTime TransmissionTime)
        {
            bool bTimedIn = true;
            lock (m_TXLock)
            {
                if ((TransmissionTime != InstrumentTime.MinValue) && (TransmissionTime.Originator == 1))
                {
                    // convert transmission timein to PCTime as that's when it will be transmitted
                    // Only once the queue has cleared should we add the latest item.
                    if (m_SheduledData.Count > 0)
                    {
                        //Only wait to 10S for the Tx scheduler method to time out and return.
                        var ScheduleEventTimeout = m_ScheduledCommsEvent.WaitOne(10000);
                    }

                    // The timer is started lazily. Close stops it, and the next scheduled Transmit
                    // restarts it.
                    if (!m_TXScheduler.IsRunning)
                    {
                        m_TXScheduler.Start();
                    }
                    lock (m_Lock)
                    {
                        // The item keeps a reference to this port and the caller's array, and its
                        // Execute is run later on the timer thread.
                        m_SheduledData.Add(new ScheduledData((PCInstrumentTime)TransmissionTime, DataToWrite, this));
                    }
                }
                else
                {
                    //old functionality
                    bTimedIn = Transmit(DataToWrite);
                }
            }
            return bTimedIn;
        }

        /// <summary>
        /// Runs on the timer thread. Under m_Lock it executes, in list order, every item due within
        /// 100 ticks (10 µs, since a TimeSpan tick is 100 ns). For example, an item due at time T
        /// runs on the first tick at or after T minus 10 µs. Any exception is logged.
        /// </summary>
        private void m_TXScheduler_Elapsed(object sender, EventArgs e)
        {
            try
            {
                lock (m_Lock)
                {
                    var TimeNow = PCInstrumentTime.Now;
                    foreach (ScheduledData sd in m_SheduledData)
                    {
                        //Check out forst in first if we can start scheduling comms.
                        if (TimeNow >= sd.TransmissionTime - TimeSpan.FromTicks(100))
                        {
                            sd.Execute();
                            // Due items are collected here and removed after the loop, because
                            // changing the list inside the foreach would throw
                            // InvalidOperationException.
                            RemoveScheduleDataList.Add(sd);
                        }
                    }
                    foreach (ScheduledData sd in RemoveScheduleDataList)
                    {
                        m_SheduledData.Remove(sd);
                    }
                    RemoveScheduleDataList.Clear();
                    //Signal that scheduling is complete and no waiting on this being cleared is required.
                    m_ScheduledCommsEvent.Set();
                }
            }            
            catch (Exception exp)
            {
                WindowsEvent.Log(exp.ToString());
            }
        }

        /// <summary>
        /// When items are queued, it waits up to 10 s for a tick to complete, then sends whether or
        /// not the wait timed out. Every send uses a new client that is closed straight after, and
        /// exceptions are logged rather than thrown.
        /// </summary>
        public bool Transmit(byte[] bData)
        {
            bool bQueued;
            lock (m_Lock)
            {
                bQueued = m_SheduledData.Count > 0;
            }
            if (bQueued)
            {
                //Only wait to 10S for the Tx scheduler method to time out and return.
                var ScheduleEventTimeout = m_ScheduledCommsEvent.WaitOne(10000);
            }
            bool bSuccess = false;
            // A TxPort of 0 means sending is disabled.
            if (m_nTxPort == 0)
            {
                return false;
            }
            try
            {
                switch (m_eUDPTransmitMode)
                {
                    // The local end point comes from an interface in the same /24 as
                    // ReceiveIPAddress. If no interface matches, it is null, the client
                    // constructor throws, and the send is logged as failed.
                    case UDPTransferMode.Broadcast:
                        {
                            var localEndpoint = GetLocalEndpointFromTargetAddress(m_IPSourceAddress, 0);
                            var destEndpoint = new IPEndPoint(IPAddress.Broadcast, m_nTxPort);
                            using (var udpClient = new MyUdpClient(localEndpoint))
                            {
                                udpClient.Send(bData, bData.Length, destEndpoint);
                                udpClient.Client.Shutdown(SocketShutdown.Both);
                                udpClient.Close();
                            }
                            bSuccess = true;
                        }
                        break;
                    // The group address sent to is ReceiveIPAddress, not the destination address.
                    // The client binds any interface on an ephemeral port and joins and leaves the
                    // group around the single send.
                    case UDPTransferMode.Multicast:
                        {
                            var localEndpoint = new IPEndPoint(IPAddress.Any, 0);
                            var destEndpoint = new IPEndPoint(m_IPSourceAddress, m_nTxPort);
                            using (var udpClient = new MyUdpClient(localEndpoint))
                            {
                                udpClient.JoinMulticastGroup(m_IPSourceAddress);
                                udpClient.Send(bData, bData.Length, destEndpoint);
                                udpClient.DropMulticastGroup(m_IPSourceAddress);
                                udpClient.Client.Shutdown(SocketShutdown.Both);
                                udpClient.Close();
                            }
                            bSuccess = true;
                        }
                        break;
                    // The local end point must share a /24 with the destination; if none does,
                    // nothing is sent and nothing is logged.
                    case UDPTransferMode.Unicast:
                        {
                            var localEndpoint = GetLocalEndpointFromTargetAddress(m_IPDestinationAddress, 0);
                            var destEndpoint = new IPEndPoint(m_IPDestinationAddress, m_nTxPort);
                            if (localEndpoint != null)
                            {
                                // A loopback destination uses an unbound client, so the operating
                                // system picks the source address.
                                if (!m_IPDestinationAddress.Equals(IPAddress.Loopback))
                                {
                                    using (MyUdpClient udpClient = new MyUdpClient(localEndpoint))
                                    {
                                        udpClient.Send(bData, bData.Length, destEndpoint);
                                        udpClient.Close();
                                    }
                                }
                                else
                                {
                                    using (MyUdpClient udpClient1 = new MyUdpClient())
                                    {
                                        udpClient1.Send(bData, bData.Length, destEndpoint);
                                        udpClient1.Close();
                                    }
                                }
                                bSuccess = true;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "Failed to send data via UDP");
            }

            return bSuccess;
        }

        IPEndPoint GetLocalEndpointFromTargetAddress(IPAddress ipAddress, int nPort)
        {
            IPEndPoint ipEndPoint = null;
            if ((ipAddress != null) && ipAddress.Equals(IPAddress.Loopback))
            {
                return new IPEndPoint(ipAddress, nPort);  // loopback
            }
            System.Net.IPHostEntry localHostEntry = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
            foreach (IPAddress hostIpAddress in localHostEntry.AddressList)
            {
                // The IPv4 test comes first, and && skips the subnet check for IPv6 addresses,
                // whose byte length would not match the mask.
                if ((hostIpAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) &&
                    IpAddressExtensions.IsInSameSubnet(hostIpAddress, ipAddress, IPAddress.Parse("255.255.255.0")))
                {
                    ipEndPoint = new IPEndPoint(hostIpAddress, nPort);
                    break;
                }
            }
            return ipEndPoint;
        }

        private void StartListening()
        {
            // With a socket already open, the first three calls since the last received datagram
            // sleep 2 s and keep that socket. The postfix increment sees 0, 1 and 2 and then 3, so
            // the fourth call rebuilds the socket. No count is kept while no socket exists.
            if (m_UDPReceiveObj != null && m_nStartListeningCount++ < 3)
            {
                Thread.Sleep(2000);
                return;
            }
            // Close also stops the timer and sets NotConnected; Open sets Connected again after
            // this returns.
            Close();
            m_UDPReceiveObj = new UdpClient();
            try
            {
                if (m_UDPReceiveObj != null)
                {
                    IPEndPoint epLocalEndPoint = new IPEndPoint(IPAddress.Any, m_nRxPort);

                    // ReuseAddress has to be set before Bind to take effect. It lets other sockets
                    // bind the same RxPort.
                    m_UDPReceiveObj.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    m_UDPReceiveObj.Client.Bind(epLocalEndPoint);

                    if (m_eUDPReceiveMode == UDPTransferMode.Multicast)
                    {
                        // The group joined is ReceiveIPAddress, on each suitable local interface.
                        JoinMulticastGroup(m_UDPReceiveObj, m_IPSourceAddress);
                    }

                    // Starts the receive loop. The state object is passed on unchanged every time
                    // DataReceived re-arms it.
                    m_UDPReceiveObj.BeginReceive(new AsyncCallback(DataReceived), new object());
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e.Message);
            }
        }

        /// <summary>
        /// Handlers run on the receive callback thread before the next BeginReceive, so a slow
        /// handler delays reception. Any exception other than ObjectDisposedException also ends the
        /// loop without re-arming it.
        /// </summary>
        private void DataReceived(IAsyncResult ar)
        {
            try
            {
                IPEndPoint remoteIPEndPoint = null;
                byte[] receivedData;

                try
                {
                    receivedData = m_UDPReceiveObj.EndReceive(ar, ref remoteIPEndPoint);
                    // Any traffic proves the socket is alive, so the StartListening retry count
                    // starts over.
                    m_nStartListeningCount = 0;
                }
                catch (System.ObjectDisposedException)
                {
                    // data tried to arrive just after we'd closed the socket so ignore
                    // and return without the next BeginReceive.
                    return;
                }
                List<DataByte> DataBytesList = new List<DataByte>();

                // Datagrams from remote port 30000 are decoded as discovery details starting at
                // offset 0. They reach only discovery subscribers and are dropped when there are
                // none.
                if (remoteIPEndPoint.Port == 30000)
                {
                    var deviceDiscoveredEvent = m_DeviceDiscoveredEvent;
                    if (deviceDiscoveredEvent != null)
                    {
                        DiscoveredDeviceDetails ipflds = new DiscoveredDeviceDetails();
                        ipflds.DecodeFromBytes(receivedData, 0);
                        deviceDiscoveredEvent(this, ipflds);
                    }
                }
                else
                {
                    // PCInstrumentTime.Now is read once per byte, so bytes of one datagram may
                    // carry slightly different times.
                    for (int nByte = 0; nByte < receivedData.Length; nByte++)
                    {
                        DataBytesList.Add(new DataByte(receivedData[nByte], PCInstrumentTime.Now));
                    }
                    var dataReceivedEvent = m_DataReceivedEvent;
                    if (dataReceivedEvent != null)
                    {
                        dataReceivedEvent(this, new ReceivedDataEventArgs(new DataPacket(DataBytesList)));
                    }
                }

                // Re-arming after dispatch keeps exactly one receive pending at a time.
                m_UDPReceiveObj.BeginReceive(new AsyncCallback(DataReceived), ar.AsyncState);
            }
            catch (Exception e)
            {
                if (!(e is ArgumentException))      // Send UDP Data with zero length
                {
                    WindowsEvent.Log(e.Message);
                }
            }
        }

        /// <summary>
        /// For each unicast address on Ethernet, loopback or wireless interfaces, it leaves the
        /// ReceiveIPAddress group. Every error is ignored.
        /// </summary>
        private void DropMulticastGroup(UdpClient udpClient)
        {
            foreach (NetworkInterface netif in NetworkInterface.GetAllNetworkInterfaces())
            {
                if ((netif.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                    netif.NetworkInterfaceType == NetworkInterfaceType.Loopback ||
                    netif.NetworkInterfaceType == NetworkInterfaceType.Wireless80211))
                {
                    IPInterfaceProperties adapterProperties = netif.GetIPProperties();
                    foreach (UnicastIPAddressInformation ip in adapterProperties.UnicastAddresses)
                    {
                        try
                        {
                            {
                                udpClient.DropMulticastGroup(ReceiveIPAddress);
                            }
                        }
                        catch (Exception) { }
                    }
                }
            }
        }

        /// <summary>
        /// Joins the group once per IPv4 address on every Ethernet, loopback or wireless interface
        /// that is not down, so group traffic arriving on any of them is received. A failure on one
        /// address is ignored and the loop continues with the rest.
        /// </summary>
        private void JoinMulticastGroup(UdpClient udpClient, IPAddress ipMulticastAddress)
        {
            foreach (NetworkInterface netif in NetworkInterface.GetAllNetworkInterfaces())
            {
                if ((netif.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                    netif.NetworkInterfaceType == NetworkInterfaceType.Loopback ||
                    netif.NetworkInterfaceType == NetworkInterfaceType.Wireless80211))
                {
                    IPInterfaceProperties adapterProperties = netif.GetIPProperties();
                    if (netif.OperationalStatus != OperationalStatus.Down)
                    {
                        foreach (UnicastIPAddressInformation ip in adapterProperties.UnicastAddresses)
                        {
                            try
                            {
                                {
                                    if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                    {
                                        udpClient.JoinMulticastGroup(ipMulticastAddress, ip.Address);
                                    }
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handlers are combined into a multicast delegate and called in subscription order.
        /// Subscribing twice calls a handler twice, and every Subscribe and UnSubscribe method
        /// returns true.
        /// </summary>
        public bool SubscribeForDiscovery(ReceiveDiscoveredData RXDataHandler)
        {
            bool bSuccess = true;

            m_DeviceDiscoveredEvent += RXDataHandler;
            return bSuccess;
        }

        public bool UnSubscribeForDiscovery(ReceiveDiscoveredData RXDataHandler)
        {
            bool bSuccess = true;

            m_DeviceDiscoveredEvent -= RXDataHandler;
            return bSuccess;
        }

        public bool SubscribeForReception(ReceiveData RXDataHandler)
        {
            bool bSuccess = true;

            m_DataReceivedEvent += RXDataHandler;
            return bSuccess;
        }

        public bool UnSubscribeForReception(ReceiveData RXDataHandler)
        {
            bool bSuccess = true;

            m_DataReceivedEvent -= RXDataHandler;
            return bSuccess;
        }

        public bool CanSchedule()
        {
            return false;
        }

        public void SetHandshaking(Handshake eHandShake)
        {
            // not relevant to UDP.
        }

        public void SetPortFunction(PortFunction ePortFunction)
        {
            // not relevant to UDP.
        }

        public bool SetTriggerType(bool bPositive)  // true = positive, false = negative
        {
            return false;
        }

        public bool SetTriggerLength(int nLengthMicroseconds)
        {
            return false;
        }

        public void SubscribeForIsConnected(Connected ConnectedHandler)
        {
        }

        public void UnSubscribeForIsConnected(Connected ConnectedHandler)
        {
        }

        /// <summary>
        /// Sends ASCII "power NP" followed by CR LF, where N is the enum's integer value; for
        /// example, a member with value 12 gives "power 12P". It returns the control port's result,
        /// or false with no control port.
        /// </summary>
        public virtual bool SetPortVoltage(Voltages eVoltage)
        {
            bool bSuccess = false;
            if (m_NCUControlPort != null)
            {
                bSuccess = m_NCUControlPort.Transmit(Encoding.ASCII.GetBytes(String.Format("power {0}P\r\n",(int)eVoltage)));
            }
            return bSuccess;
        }

        public bool SetTriggerPortAssociation(string sName)
        {
            return false;
        }

        /// <summary>
        /// Need Connect/Disconnect/Reconnect due to using (COM) LightweightSocket
        /// </summary>
        public void Reconnect()
        {
            // A repeat call while a socket exists can block for 2 s in StartListening.
            Open();
        }
        /// <summary>
        /// Address and nPort are ignored, so the configured settings are used, and it always
        /// returns true.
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
        public int ReferenceCount { get; set; }

        public int BaudRate
        {
            get { return 0; }
            set { }
        }
        public int Databits
        {
            get { return 0; }
            set { }
        }
        public Parity Parity
        {
            get { return System.IO.Ports.Parity.None; }
            set { }
        }
        public StopBits Stopbits
        {
            get { return System.IO.Ports.StopBits.None; }
            set { }
        }
        public Handshake FlowControl
        {
            get { return System.IO.Ports.Handshake.None; }
            set { }
        }

        public DataParityStop DataParityStop
        {
            get { return DataParityStop.Invalid; }
            set { }
        }
        /// <summary>
        /// Unicast sends and wake-on-LAN read this, but IpAddress is not updated and the socket is
        /// not reopened.
        /// </summary>
        public IPAddress TransmitIPAddress
        {
            get { return m_IPDestinationAddress; }
            set 
            { 
                m_IPDestinationAddress = value;
                m_epDestinationAddressInfo.Address = m_IPDestinationAddress;
            }
        }
        /// <summary>
        /// This address is the multicast group for receive and send, and the subnet reference for
        /// broadcast. Changing it while listening does not rejoin, and Close leaves the new value's
        /// group.
        /// </summary>
        public IPAddress ReceiveIPAddress
        {
            get { return m_IPSourceAddress; }
            set { m_IPSourceAddress = value; }
        }
        /// <summary>
        /// Also updates the wake-on-LAN end point. Setting it to 0 disables all sending.
        /// </summary>
        public int TxPort
        {
            get { return m_nTxPort; }
            set 
            { 
                m_nTxPort = value;
                m_epDestinationAddressInfo.Port = m_nTxPort;
            }
        }
        /// <summary>
        /// Takes effect at the next Open. A value of 0 means Open does not listen.
        /// </summary>
        public int RxPort
        {
            get { return m_nRxPort; }
            set { m_nRxPort = value; }
        }
        /// <summary>
        /// Read on every Transmit. The broadcast branch always targets the broadcast address, so
        /// switching mode needs no address change.
        /// </summary>
        public UDPTransferMode Mode
        {
            get { return m_eUDPTransmitMode; }
            set { m_eUDPTransmitMode = value; }
        }
        public ConnectionStatus Connected
        {
            get { return m_Connected; }
        }
        public IPAddress IpAddress { get; set; }
        /// <summary>
        /// A value of 0 suppresses wake-on-LAN sending.
        /// </summary>
        public long MacAddress { get; set; }
    }

    


    /// <summary>
    /// Works byte by byte, so it handles IPv4 or IPv6 provided the address and mask have the same
    /// length.
    /// </summary>
    public static class IpAddressExtensions
    {
        public static IPAddress GetBroadcastAddress(this IPAddress address, IPAddress subnetMask)
        {
            byte[] ipAdressBytes = address.GetAddressBytes();
            byte[] subnetMaskBytes = subnetMask.GetAddressBytes();

            if (ipAdressBytes.Length != subnetMaskBytes.Length)
            {
                throw new ArgumentException("Lengths of IP address and subnet mask do not match.");
            }

            byte[] broadcastAddress = new byte[ipAdressBytes.Length];
            for (int i = 0; i < broadcastAddress.Length; i++)
            {
                broadcastAddress[i] = (byte)(ipAdressBytes[i] | (subnetMaskBytes[i] ^ 255));
            }
            return new IPAddress(broadcastAddress);
        }

        public static IPAddress GetNetworkAddress(this IPAddress address, IPAddress subnetMask)
        {
            byte[] ipAdressBytes = address.GetAddressBytes();
            byte[] subnetMaskBytes = subnetMask.GetAddressBytes(); 

            if (ipAdressBytes.Length != subnetMaskBytes.Length) 
            {
                throw new ArgumentException("Lengths of IP address and subnet mask do not match.");
            } 

            byte[] broadcastAddress = new byte[ipAdressBytes.Length];
            for (int i = 0; i < broadcastAddress.Length; i++)
            {
                broadcastAddress[i] = (byte)(ipAdressBytes[i] & (subnetMaskBytes[i]));
            } 
            return new IPAddress(broadcastAddress);
        }

        /// <summary>
        /// The order of the arguments does not matter. It throws ArgumentException when either
        /// address's length differs from the mask's.
        /// </summary>
        public static bool IsInSameSubnet(this IPAddress address2, IPAddress address, IPAddress subnetMask)
        {
            IPAddress network1 = address.GetNetworkAddress(subnetMask);
            IPAddress network2 = address2.GetNetworkAddress(subnetMask);

            return network1.Equals(network2);
        }
    }
    /// <summary>
    /// Every per-send client sets reuse address on and broadcast, do-not-route and debug to the
    /// values shown.
    /// </summary>
    public class MyUdpClient : UdpClient
    {
        public MyUdpClient(IPEndPoint ipLocalEndPoint) : base(ipLocalEndPoint)
        {
            this.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            this.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 0);
            this.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, 0);
            this.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Debug, 1);
        }
        /// <summary>
        /// Left unbound until Send, so the operating system picks the local address and port.
        /// </summary>
        public MyUdpClient()
        {
            this.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            this.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 0);
            this.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, 0);
            this.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Debug, 1);
        }
    }

}
