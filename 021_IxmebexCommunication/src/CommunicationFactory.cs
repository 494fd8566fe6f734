/*
 * Hands out communication ports by name and keeps one open port per name, reference counted.
 * A UDP settings name opens a UDPPort, a "NET:" name an SNTPPort, and any other name a PC serial
 * port. GetDeviceAddRef counts a user in; ReleaseDevice counts one out and closes the port when no
 * user is left. GetCommunicationDevices lists the open ports.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixmebex.Time;

    public class CommunicationFactory
    {
        private readonly ITimeProvider m_TimeProvider;
        private readonly bool m_bIsESH;
        private readonly Dictionary<string, ICommunicationDevice> m_Devices = new Dictionary<string, ICommunicationDevice>();
        private readonly object m_Lock = new object();

        public CommunicationFactory(ITimeProvider itp, bool bIsESH)
        {
            m_TimeProvider = itp;
            m_bIsESH = bIsESH;
        }

        /// <summary>
        /// The open port of that name, opened now if needed, without counting a user.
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
                    device = CreateDevice(sName);
                    m_Devices.Add(sName, device);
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
                    device.Close();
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

        private ICommunicationDevice CreateDevice(string sName)
        {
            UDPSettings udp = EthernetHelpers.DecodeUDPString(sName);
            if (udp != null)
            {
                return new UDPPort(udp.TransmitMode, udp.TransmitIPAddress, udp.TxPort, udp.ReceiveMode,
                                   udp.ReceiveIPAddress, udp.RxPort, m_TimeProvider, udp.NSHPowerPort);
            }
            if (EthernetHelpers.IsNetworkAddress(sName))
            {
                return new SNTPPort(EthernetHelpers.DecodeNetworkAddress(sName), m_TimeProvider);
            }
            return new StandardSerial(sName, m_TimeProvider);
        }
    }
}
