/*
 * The navigation sensor hub (NSH, or ESH for the external subsea hub) as a communications
 * controller. Its ports are the entries of its port table, each opened as an NCUPort on the hub's
 * address with the entry's data and control socket numbers; the table is static because UDPPort
 * looks a power port up in it by name. The hub is managed over one TCP connection to its address
 * and management port, with ASCII lines ending CR LF as the ports' control sockets take them: the
 * requests "network", "version", "date", "time" and "psu" are sent when asked for and, except the
 * clock, whenever the connection comes up. The hub answers with lines of the forms
 *   port <name> <data port> <control port> <type> <trigger position> <trigger association> <baud>
 *   version <firmware version>
 *   psu <48v|24v|5v|3v3|temp|tcvr3|tcvr4|tcvr5> <PSUStatus name> [<volts> <amps>]
 * and its date and time answers are not kept. A port line replaces the table entry of that name;
 * the firmware and supply answers are announced as property changes. The name, the address, the
 * management port, the sync offset and the port table are saved in the job and read back by
 * Update, which connects again to the saved address. A new hub has no address until one is given,
 * and connects nowhere before then.
 */
namespace Ixmebex.NSH
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Xml;
    using Ixmebex.Communication;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Helpers;
    using Ixmebex.Time;
    using Ixmebex.UID;

    public class NavigationSensorHub : INavigationController
    {
        public static List<NCUPortDescriptor> m_NCUPortList = new List<NCUPortDescriptor>();

        private const int DEFAULT_MGMT_PORT = 30002;
        private static readonly string[] s_Supplies = { "48v", "24v", "5v", "3v3", "temp", "tcvr3", "tcvr4", "tcvr5" };
        private static readonly NavControllerPropertyField[] s_SupplyFields =
        {
            NavControllerPropertyField.Temp48VPSUStatus, NavControllerPropertyField.Temp24V5PSUStatus, NavControllerPropertyField.Temp5VPSUStatus,
            NavControllerPropertyField.Temp3V36PSUStatus, NavControllerPropertyField.Temp, NavControllerPropertyField.Tcvr3SupplyInfo,
            NavControllerPropertyField.Tcvr4SupplyInfo, NavControllerPropertyField.Tcvr5SupplyInfo
        };

        private readonly ITimeProvider m_TimeProvider;
        private readonly bool m_bIsESH;
        private readonly AsynchronousNetworkClient m_Management = new AsynchronousNetworkClient();
        private readonly DataPacket m_Replies = new DataPacket();
        private readonly SuperDelegate m_PropertyChanged = new SuperDelegate("m_NavControllerPropertyChanged");
        private readonly PSUStatus[] m_PSUStatus = new PSUStatus[s_Supplies.Length];
        private readonly double[] m_dVolts = Enumerable.Repeat(double.MinValue, s_Supplies.Length).ToArray();
        private readonly double[] m_dAmps = Enumerable.Repeat(double.MinValue, s_Supplies.Length).ToArray();
        private string m_sName = String.Empty;
        private bool m_bConfigDataItem;
        private IPAddress m_IPAddress;
        private int m_nMgmtPort = DEFAULT_MGMT_PORT;
        private int m_nSyncOffsetMs;
        private string m_sFirmware = String.Empty;

        public NavigationSensorHub(NavControllerDeviceUID uid, ITimeProvider itp, bool bIsESH)
        {
            UID = uid;
            m_TimeProvider = itp;
            m_bIsESH = bIsESH;
            m_Management.SubscribeForReception(ManagementDataReceived);
            m_Management.SubscribeForIsConnected(ManagementConnected);
        }

        public NavControllerDeviceUID UID { get; private set; }

        public bool RequiresPermanentPower { get; set; }

        public string Name
        {
            get { return m_sName; }
        }

        public void SetName(string sName)
        {
            m_sName = sName;
            Fire(NavControllerPropertyField.Id);
        }

        public int GetSyncOffset()
        {
            return m_nSyncOffsetMs;
        }

        public void SetSyncOffset(int nOffsetMs)
        {
            m_nSyncOffsetMs = nOffsetMs;
            Fire(NavControllerPropertyField.SyncOffset);
        }

        #region Ports

        public bool OwnsPort(string sName)
        {
            lock (m_NCUPortList)
            {
                return m_NCUPortList.Any(p => p.Name == sName);
            }
        }

        public ICommunicationDevice CreateDevice(string sName, bool bHighPriority)
        {
            NCUPortDescriptor port;
            lock (m_NCUPortList)
            {
                port = m_NCUPortList.First(p => p.Name == sName);
            }
            return new NCUPort(m_IPAddress, port.DataPort, port.ControlPort, port.Name, port.BaudRate, port.PortType, this, m_TimeProvider, bHighPriority, m_bIsESH);
        }

        public List<string> GetAvailablePorts(string sPortType, bool bIncludePCPorts)
        {
            lock (m_NCUPortList)
            {
                return m_NCUPortList.Where(p => sPortType == null || p.PortType == sPortType).Select(p => p.Name).ToList();
            }
        }

        /// <summary>
        /// Drops the management connection and forgets the port table.
        /// </summary>
        public void Close()
        {
            m_Management.Close();
            lock (m_NCUPortList)
            {
                m_NCUPortList.Clear();
            }
        }

        public void UnInitialise()
        {
            Close();
        }

        #endregion

        #region Management connection

        public void Connect(IPAddress ipAddress, int nMgmtPort)
        {
            m_IPAddress = ipAddress;
            m_nMgmtPort = nMgmtPort;
            m_Management.Connect(ipAddress, nMgmtPort, false);
            Fire(NavControllerPropertyField.IPAddress | NavControllerPropertyField.MgmtPort);
        }

        /// <summary>
        /// NotInitialised until an address is given and while connecting; UnableToConnect when the
        /// connection could not be made, Disconnected once it is lost.
        /// </summary>
        public ControllerStatus.State GetStatus()
        {
            if (m_IPAddress == null)
            {
                return ControllerStatus.State.NotInitialised;
            }
            switch (m_Management.Connected)
            {
                case ConnectionStatus.Connected:
                    return ControllerStatus.State.Connected;
                case ConnectionStatus.Failed:
                    return ControllerStatus.State.UnableToConnect;
                case ConnectionStatus.NotConnected:
                    return ControllerStatus.State.Disconnected;
                default:
                    return ControllerStatus.State.NotInitialised;
            }
        }

        public string GetIPAddress()
        {
            return m_IPAddress == null ? String.Empty : m_IPAddress.ToString();
        }

        public int GetMgmtPort()
        {
            return m_nMgmtPort;
        }

        public string GetFirmware()
        {
            return m_sFirmware;
        }

        public void RequestNetworkSettings()
        {
            Send("network");
        }

        public void RequestVersionInfo()
        {
            Send("version");
        }

        public void RequestDate()
        {
            Send("date");
        }

        public void RequestTime()
        {
            Send("time");
        }

        public void RequestPSUStatus()
        {
            Send("psu");
        }

        private void Send(string sRequest)
        {
            m_Management.Transmit(Encoding.ASCII.GetBytes(sRequest + "\r\n"));
        }

        private void ManagementConnected(object sender, EventArgs e)
        {
            RequestNetworkSettings();
            RequestVersionInfo();
            RequestPSUStatus();
        }

        private void ManagementDataReceived(object sender, ReceivedDataEventArgs e)
        {
            foreach (DataPacket reply in m_Replies.GetDataPacketFromBytes(e.DataPkt.RawData, new byte[] { 0x0D, 0x0A }))
            {
                string[] words = Encoding.ASCII.GetString(reply.GetBytes()).Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int nSupply = words.Length > 2 && words[0] == "psu" ? Array.IndexOf(s_Supplies, words[1]) : -1;
                if (words.Length > 1 && words[0] == "version")
                {
                    m_sFirmware = String.Join(" ", words.Skip(1));
                    Fire(NavControllerPropertyField.Firmware);
                }
                else if (words.Length == 8 && words[0] == "port")
                {
                    NCUPortDescriptor port = new NCUPortDescriptor(words[1], Int32.Parse(words[2]), Int32.Parse(words[3]), words[4], words[5], Int32.Parse(words[6]), Int32.Parse(words[7]));
                    lock (m_NCUPortList)
                    {
                        m_NCUPortList.RemoveAll(p => p.Name == port.Name);
                        m_NCUPortList.Add(port);
                    }
                }
                else if (nSupply >= 0 && Enum.TryParse(words[2], true, out m_PSUStatus[nSupply]))
                {
                    m_dVolts[nSupply] = words.Length > 4 ? Double.Parse(words[3], CultureInfo.InvariantCulture) : double.MinValue;
                    m_dAmps[nSupply] = words.Length > 4 ? Double.Parse(words[4], CultureInfo.InvariantCulture) : double.MinValue;
                    Fire(s_SupplyFields[nSupply]);
                }
            }
        }

        #endregion

        #region Supplies

        public PSUStatus Get48VoltsPSUStatus()
        {
            return m_PSUStatus[0];
        }

        public PSUStatus Get24VoltsPSUStatus()
        {
            return m_PSUStatus[1];
        }

        public PSUStatus Get5VoltsPSUStatus()
        {
            return m_PSUStatus[2];
        }

        public PSUStatus Get3v3VoltsPSUStatus()
        {
            return m_PSUStatus[3];
        }

        public PSUStatus GetTempPSUStatus()
        {
            return m_PSUStatus[4];
        }

        public PSUStatus GetTcvr3PSUStatus()
        {
            return m_PSUStatus[5];
        }

        public PSUStatus GetTcvr4PSUStatus()
        {
            return m_PSUStatus[6];
        }

        public PSUStatus GetTcvr5PSUStatus()
        {
            return m_PSUStatus[7];
        }

        public double GetTcvr3Voltage()
        {
            return m_dVolts[5];
        }

        public double GetTcvr4Voltage()
        {
            return m_dVolts[6];
        }

        public double GetTcvr5Voltage()
        {
            return m_dVolts[7];
        }

        public double GetTcvr3Current()
        {
            return m_dAmps[5];
        }

        public double GetTcvr4Current()
        {
            return m_dAmps[6];
        }

        public double GetTcvr5Current()
        {
            return m_dAmps[7];
        }

        #endregion

        #region Job

        /// <summary>
        /// Writes an element named by this class's full name (the name the job's XPaths look for)
        /// under parent: the settings as attributes, the UID, then one Port element a table entry.
        /// </summary>
        public void Save(XmlDocument doc, XmlElement parent)
        {
            XmlElement e = doc.CreateElement(GetType().FullName);
            parent.AppendChild(e);
            XMLHelper.SaveAttribute(ref doc, ref e, "Name", m_sName);
            XMLHelper.SaveAttribute(ref doc, ref e, "ConfigDataItem", m_bConfigDataItem);
            XMLHelper.SaveAttribute(ref doc, ref e, "IPAddress", GetIPAddress());
            XMLHelper.SaveAttribute(ref doc, ref e, "MgmtPort", m_nMgmtPort);
            XMLHelper.SaveAttribute(ref doc, ref e, "SyncOffset", m_nSyncOffsetMs);
            BaseUID.SaveUIDToXML(ref doc, ref e, "UID", UID);
            lock (m_NCUPortList)
            {
                m_NCUPortList.ForEach(p => p.Save(doc, e));
            }
        }

        /// <summary>
        /// Takes the settings and port table of an element written by Save and connects to the
        /// saved address, if there is one.
        /// </summary>
        public void Update(XmlElement element)
        {
            m_sName = XMLHelper.LoadAttribute(element, "Name", m_sName);
            m_bConfigDataItem = XMLHelper.LoadAttribute(element, "ConfigDataItem", false);
            m_nSyncOffsetMs = XMLHelper.LoadAttribute(element, "SyncOffset", 0);
            lock (m_NCUPortList)
            {
                m_NCUPortList.Clear();
                m_NCUPortList.AddRange(element.GetElementsByTagName("Port").OfType<XmlElement>().Select(p => new NCUPortDescriptor(p)));
            }
            IPAddress address;
            if (IPAddress.TryParse(XMLHelper.LoadAttribute(element, "IPAddress", String.Empty), out address))
            {
                Connect(address, XMLHelper.LoadAttribute(element, "MgmtPort", DEFAULT_MGMT_PORT));
            }
        }

        #endregion

        #region Notifications

        public void SubscribeTo_NavControllerPropertyChanged(BaseSuperDelegate del, long nMaxNotifyRateMs = 0)
        {
            m_PropertyChanged.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_NavControllerPropertyChanged(BaseSuperDelegate del)
        {
            m_PropertyChanged.UnSubscribeTo(del);
        }

        /// <summary>
        /// Nothing subscribes to the hub's connection state: the device manager reads GetStatus
        /// on its health timer instead.
        /// </summary>
        public void UnSubscribeTo_CommunicationState(BaseSuperDelegate del)
        {
        }

        private void Fire(NavControllerPropertyField eField)
        {
            m_PropertyChanged.Fire(this, new NavControllerPropertyUpdateEventArgs(UID, eField));
        }

        #endregion
    }
}
