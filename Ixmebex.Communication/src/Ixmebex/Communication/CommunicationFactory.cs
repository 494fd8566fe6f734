/*
 * Hands out communication ports by name and keeps one open port per name, reference counted. The
 * ports come from communications controllers held under UIDs: the PC's serial, UDP and network
 * time ports (Primary, Secondary, Tertiary) and navigation sensor hubs. A name is opened by the
 * first controller that owns it, hubs being asked before the PC's ports. Devices that pass data on
 * (an INS) are offered as ports named by their port type. GetDeviceAddRef counts a user in;
 * ReleaseDevice counts one out and closes the port when no user is left, ReleaseDeviceDontClose
 * only forgets it. Property changes of every navigation controller are relayed to subscribers.
 * Save writes the navigation controllers under an "NSHs" element and Load adds them back from it;
 * marked as a template, the layer also gives that section as template data. Hubs that answer at
 * one IP address make the network ambiguous: each such hub has an alarm raised until it is alone.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.NSH;
    using Ixmebex.Time;
    using Ixmebex.UID;

    public class CommunicationFactory
    {
        private readonly ITimeProvider m_TimeProvider;
        private readonly bool m_bIsESH;
        private readonly Dictionary<string, ICommunicationDevice> m_Devices = new Dictionary<string, ICommunicationDevice>();
        private readonly List<KeyValuePair<DeviceUID, ICommunicationsController>> m_Controllers = new List<KeyValuePair<DeviceUID, ICommunicationsController>>();
        private readonly List<ICommunicationDevice> m_PassThroughDevices = new List<ICommunicationDevice>();
        private readonly SuperDelegate m_NavControllerPropertyChanged = new SuperDelegate("m_NavControllerPropertyChanged");
        private readonly SuperDelegate m_DeviceAlarms = new SuperDelegate("m_DeviceAlarms");
        private readonly HashSet<DeviceUID> m_AmbiguousControllers = new HashSet<DeviceUID>();
        private readonly object m_Lock = new object();
        private bool m_bTemplate;

        public CommunicationFactory(ITimeProvider itp, bool bIsESH)
        {
            m_TimeProvider = itp;
            m_bIsESH = bIsESH;
        }

        #region Controllers

        public bool AddController(ControllerType eType, DeviceUID uid)
        {
            switch (eType)
            {
                case ControllerType.Primary:
                case ControllerType.Secondary:
                case ControllerType.Tertiary:
                    return AddController(new LocalPortController(eType, m_TimeProvider), uid);
                case ControllerType.NSH:
                case ControllerType.ESH:
                    return AddController(new NavigationSensorHub(uid as NavControllerDeviceUID, m_TimeProvider, eType == ControllerType.ESH), uid);
                default:
                    return false;
            }
        }

        /// <summary>
        /// False when a controller is already held under that UID.
        /// </summary>
        public bool AddController(ICommunicationsController controller, DeviceUID uid)
        {
            lock (m_Lock)
            {
                if (controller == null || m_Controllers.Any(c => c.Key == uid))
                {
                    return false;
                }
                m_Controllers.Add(new KeyValuePair<DeviceUID, ICommunicationsController>(uid, controller));
            }
            INavigationController nav = controller as INavigationController;
            if (nav != null)
            {
                nav.SubscribeTo_NavControllerPropertyChanged(NavControllerPropertyChangedRelay);
            }
            return true;
        }

        /// <summary>
        /// A hub saved by Save: added under the UID its element names and given the element's
        /// settings. False, with navController left null, when the element names no hub UID or
        /// the hub cannot be added.
        /// </summary>
        public bool AddController(XmlElement element, ref INavigationController navController)
        {
            NavControllerDeviceUID uid = BaseUID.GenerateUIDFromXML(element.GetElementsByTagName("UID")[0] as XmlElement) as NavControllerDeviceUID;
            if (uid == null || !AddController(m_bIsESH ? ControllerType.ESH : ControllerType.NSH, uid))
            {
                return false;
            }
            navController = GetCommunicatonsController(uid) as INavigationController;
            navController.Update(element);
            return true;
        }

        /// <summary>
        /// Forgets the controller without closing it; its owner uninitialises it.
        /// </summary>
        public bool RemoveController(DeviceUID uid)
        {
            ICommunicationsController controller;
            lock (m_Lock)
            {
                int nIndex = m_Controllers.FindIndex(c => c.Key == uid);
                if (nIndex < 0)
                {
                    return false;
                }
                controller = m_Controllers[nIndex].Value;
                m_Controllers.RemoveAt(nIndex);
            }
            INavigationController nav = controller as INavigationController;
            if (nav != null)
            {
                nav.UnSubscribeTo_NavControllerPropertyChanged(NavControllerPropertyChangedRelay);
            }
            return true;
        }

        public List<ICommunicationsController> GetControllers()
        {
            lock (m_Lock)
            {
                return m_Controllers.Select(c => c.Value).ToList();
            }
        }

        public ICommunicationsController GetCommunicatonsController(DeviceUID uid)
        {
            lock (m_Lock)
            {
                return m_Controllers.FirstOrDefault(c => c.Key == uid).Value;
            }
        }

        public INavigationController GetFirstNavigationController()
        {
            return GetAllNavigationControllers().FirstOrDefault();
        }

        public List<INavigationController> GetAllNavigationControllers()
        {
            return GetControllers().OfType<INavigationController>().ToList();
        }

        public List<NavControllerDeviceUID> GetNavControllerDeviceUIDs()
        {
            lock (m_Lock)
            {
                return m_Controllers.Select(c => c.Key).OfType<NavControllerDeviceUID>().ToList();
            }
        }

        public bool SubscribeTo_NavControllerPropertyChanged(BaseSuperDelegate del, int nMaxNotifyRateMs)
        {
            m_NavControllerPropertyChanged.SubscribeTo(del, nMaxNotifyRateMs);
            return true;
        }

        public bool SubscribeTo_DeviceAlarms(BaseSuperDelegate del, int nMaxNotifyRateMs)
        {
            m_DeviceAlarms.SubscribeTo(del, nMaxNotifyRateMs);
            return true;
        }

        /// <summary>
        /// False: the layer publishes no device events of its own, only alarms.
        /// </summary>
        public bool SubscribeTo_DeviceEvents(BaseSuperDelegate del, int nMaxNotifyRateMs)
        {
            return false;
        }

        /// <summary>
        /// Raises the ambiguous-network alarm on each hub whose IP address another hub also has,
        /// and clears it on a hub that is alone again or gone. Each alarm is sent on a change only.
        /// </summary>
        public void CheckForAmbiguousNetworkConfiguration()
        {
            List<INavigationController> navs = GetAllNavigationControllers();
            HashSet<DeviceUID> ambiguous = new HashSet<DeviceUID>(navs
                .Where(n => !String.IsNullOrEmpty(n.GetIPAddress()))
                .GroupBy(n => n.GetIPAddress())
                .Where(g => g.Count() > 1)
                .SelectMany(g => g.Select(n => (DeviceUID)n.UID)));
            foreach (INavigationController nav in navs.Where(n => ambiguous.Contains(n.UID) && !m_AmbiguousControllers.Contains(n.UID)))
            {
                m_DeviceAlarms.Fire(this, new DeviceAlarmEventArgs(nav.UID, DeviceAlarms.AmbiguousNetworkConfiguration, DeviceAlarmState.RAISED, new List<string> { nav.Name, nav.GetIPAddress() }));
            }
            foreach (DeviceUID uid in m_AmbiguousControllers.Where(u => !ambiguous.Contains(u)))
            {
                INavigationController nav = navs.FirstOrDefault(n => n.UID == uid);
                m_DeviceAlarms.Fire(this, new DeviceAlarmEventArgs(uid, DeviceAlarms.AmbiguousNetworkConfiguration, DeviceAlarmState.CLEARED,
                                                                   new List<string> { nav != null ? nav.Name : String.Empty, nav != null ? nav.GetIPAddress() : String.Empty }));
            }
            m_AmbiguousControllers.Clear();
            m_AmbiguousControllers.UnionWith(ambiguous);
        }

        private void NavControllerPropertyChangedRelay(object sender, IList<EventArgs> eaList)
        {
            m_NavControllerPropertyChanged.Fire(sender, eaList);
        }

        /// <summary>
        /// The names of the ports offered, by port type (null for all): each controller's, hubs
        /// first, then the pass-through devices whose port type matches.
        /// </summary>
        public List<string> GetAvailablePorts(string sPortType, bool bIncludePCPorts)
        {
            List<string> ports = new List<string>();
            foreach (ICommunicationsController controller in OrderedControllers())
            {
                ports.AddRange(controller.GetAvailablePorts(sPortType, bIncludePCPorts).Where(p => !ports.Contains(p)));
            }
            lock (m_Lock)
            {
                ports.AddRange(m_PassThroughDevices.Select(d => d.GetPortType())
                               .Where(p => (sPortType == null || p == sPortType) && !ports.Contains(p)));
            }
            return ports;
        }

        public List<string> GetAvailablePorts(bool bIncludePCPorts)
        {
            return GetAvailablePorts(null, bIncludePCPorts);
        }

        private List<ICommunicationsController> OrderedControllers()
        {
            List<ICommunicationsController> controllers = GetControllers();
            return controllers.OfType<INavigationController>().Cast<ICommunicationsController>()
                              .Concat(controllers.Where(c => !(c is INavigationController))).ToList();
        }

        #endregion

        public bool Save(XmlDocument doc, XmlElement root)
        {
            XmlElement nshs = doc.CreateElement("NSHs");
            root.AppendChild(nshs);
            foreach (INavigationController nav in GetAllNavigationControllers())
            {
                nav.Save(doc, nshs);
            }
            return true;
        }

        /// <summary>
        /// Adds a hub for each child of an "NSHs" element written by Save. False when one of them
        /// could not be added; the others are still added.
        /// </summary>
        public bool Load(XmlElement nshs)
        {
            bool bLoaded = true;
            foreach (XmlElement element in nshs.ChildNodes.OfType<XmlElement>())
            {
                INavigationController nav = null;
                bLoaded &= AddController(element, ref nav);
            }
            return bLoaded;
        }

        public void SetAsTemplate(bool bTemplate)
        {
            m_bTemplate = bTemplate;
        }

        public bool ContainsTemplateData()
        {
            return m_bTemplate;
        }

        public bool GetTemplateData(XmlDocument doc, XmlElement root)
        {
            return m_bTemplate && Save(doc, root);
        }

        #region Pass-through devices

        public void AddLodestarpassThroughCommunications(ICommunicationDevice device)
        {
            lock (m_Lock)
            {
                if (device != null && !m_PassThroughDevices.Contains(device))
                {
                    m_PassThroughDevices.Add(device);
                }
            }
        }

        /// <summary>
        /// The device stops being offered and is forgotten by every name it was handed out under,
        /// without being closed.
        /// </summary>
        public void RemoveLodestarPassthroughCommunications(ICommunicationDevice device)
        {
            lock (m_Lock)
            {
                m_PassThroughDevices.Remove(device);
                foreach (string sName in m_Devices.Where(kv => kv.Value == device).Select(kv => kv.Key).ToList())
                {
                    m_Devices.Remove(sName);
                }
            }
        }

        public void ClearLodestarPassthroughCommunications()
        {
            lock (m_Lock)
            {
                foreach (ICommunicationDevice device in m_PassThroughDevices.ToList())
                {
                    RemoveLodestarPassthroughCommunications(device);
                }
            }
        }

        #endregion

        #region Ports

        /// <summary>
        /// The open port of that name, opened now if needed, without counting a user. Null when no
        /// controller or pass-through device owns the name.
        /// </summary>
        public ICommunicationDevice GetDevice(string sName, bool bHighPriority)
        {
            if (String.IsNullOrEmpty(sName))
            {
                return null;
            }
            lock (m_Lock)
            {
                ICommunicationDevice device;
                if (!m_Devices.TryGetValue(sName, out device))
                {
                    device = m_PassThroughDevices.FirstOrDefault(d => d.GetPortType() == sName);
                    if (device == null)
                    {
                        ICommunicationsController controller = OrderedControllers().FirstOrDefault(c => c.OwnsPort(sName));
                        device = controller != null ? controller.CreateDevice(sName, bHighPriority) : null;
                    }
                    if (device != null)
                    {
                        m_Devices.Add(sName, device);
                    }
                }
                return device;
            }
        }

        public ICommunicationDevice GetDeviceAddRef(string sName, bool bHighPriority)
        {
            lock (m_Lock)
            {
                ICommunicationDevice device = GetDevice(sName, bHighPriority);
                if (device != null)
                {
                    device.ReferenceCount++;
                }
                return device;
            }
        }

        /// <summary>
        /// Counts one user out; the port is closed and forgotten when none is left. False when no
        /// port of that name is open.
        /// </summary>
        public bool ReleaseDevice(string sName)
        {
            return Release(sName, true);
        }

        /// <summary>
        /// As ReleaseDevice, but the port is only forgotten, not closed: for a device that passes
        /// data on and lives on as a device of its own.
        /// </summary>
        public bool ReleaseDeviceDontClose(string sName)
        {
            return Release(sName, false);
        }

        private bool Release(string sName, bool bClose)
        {
            lock (m_Lock)
            {
                ICommunicationDevice device;
                if (sName == null || !m_Devices.TryGetValue(sName, out device))
                {
                    return false;
                }
                if (--device.ReferenceCount <= 0)
                {
                    m_Devices.Remove(sName);
                    if (bClose)
                    {
                        device.Close();
                    }
                }
                return true;
            }
        }

        public List<ICommunicationDevice> GetCommunicationDevices()
        {
            lock (m_Lock)
            {
                return m_Devices.Values.ToList();
            }
        }

        /// <summary>
        /// Closes every open port except pass-through devices, then closes and forgets the job's
        /// navigation controllers; the PC's own controllers stay for the next job.
        /// </summary>
        public void Close()
        {
            List<ICommunicationDevice> devices;
            List<KeyValuePair<DeviceUID, ICommunicationsController>> controllers;
            lock (m_Lock)
            {
                devices = m_Devices.Values.Distinct().Where(d => !m_PassThroughDevices.Contains(d)).ToList();
                controllers = m_Controllers.Where(c => c.Value is INavigationController).ToList();
                m_Devices.Clear();
            }
            foreach (ICommunicationDevice device in devices)
            {
                device.Close();
            }
            foreach (KeyValuePair<DeviceUID, ICommunicationsController> controller in controllers)
            {
                RemoveController(controller.Key);
                controller.Value.Close();
            }
        }

        #endregion
    }
}
