/*
 * Collects units that announce themselves over UDP discovery and links them to configured
 * communication devices. StartDiscovery opens the discovery port and registers
 * DiscoveredDeviceReceived, which passes only DiscoveredDeviceDetails arguments on to
 * AddDiscoveredDevice. That method records each UniqueID once, then copies it into the MacAddress
 * of every factory device whose IpAddress matches. StopDiscovery relies on StartDiscovery having
 * run first, because only StartDiscovery creates the port.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.Communication
{
    [Serializable]
    public class DeviceDiscovery
    {
        private UDPPort m_UdpDicovery;
        private CommunicationFactory m_communicationFactory;

        /// <summary>
        /// Keeps only the first report for each UniqueID.
        /// </summary>
        private List<DiscoveredDeviceDetails> m_DiscoveredDevices = new List<DiscoveredDeviceDetails>();

        /// <summary>
        /// Reloaded from the factory on every report, so devices added since the previous report
        /// are also matched.
        /// </summary>
        private List<ICommunicationDevice> m_iCommsDevice = new List<ICommunicationDevice>();

        public DeviceDiscovery(CommunicationFactory commsFactory)
        {
            m_communicationFactory = commsFactory;
        }

        public void StartDiscovery()
        {
            m_UdpDicovery = new UDPPort(UDPTransferMode.Broadcast, EthernetHelpers.s__DefaultIpAddress, EthernetHelpers.s__nDefaultPort, UDPTransferMode.Multicast, EthernetHelpers.s__sDiscoveryMulticastAddress, EthernetHelpers.s__nDiscoveryPort, null, "");
            m_UdpDicovery.SubscribeForDiscovery(DiscoveredDeviceReceived);
        }

        private void DiscoveredDeviceReceived(object sender, EventArgs e)
        {

            DiscoveredDeviceDetails devDiscovered = e as DiscoveredDeviceDetails;

            if (devDiscovered != null)
            {
                AddDiscoveredDevice(devDiscovered);
            }
        }

        public void StopDiscovery()
        {
            m_UdpDicovery.Close();
        }

        public void AddDiscoveredDevice(DiscoveredDeviceDetails devDiscovered)
        {
            bool bAlreadyAdded = false;
            // Lets make sure its not already in the list
            foreach (DiscoveredDeviceDetails thisDevice in m_DiscoveredDevices)
            {
                if (thisDevice.UniqueID == devDiscovered.UniqueID)
                {
                    bAlreadyAdded = true;
                }
            }

            if (!bAlreadyAdded)
            {
                m_DiscoveredDevices.Add(devDiscovered);
            }

            // Check to see if this is the device we should be connected to based upon IP addresses, update our MacAddress with the received UniqueID
            m_iCommsDevice = m_communicationFactory.GetCommunicationDevices();

            // This step runs for repeat announcements too, so a unit that reports again reapplies
            // its UniqueID.
            foreach (ICommunicationDevice thisDevice in m_iCommsDevice)
            {
                if (devDiscovered.DeviceIPAddress.Equals(thisDevice.IpAddress))
                {
                    thisDevice.MacAddress = devDiscovered.UniqueID;
                }
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers see units added later.
        /// </summary>
        public List<DiscoveredDeviceDetails> GetDiscoveredDevices()
        {
            return m_DiscoveredDevices;
        }
    }
}
