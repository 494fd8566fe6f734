/*
 * The PC's own ports as a communications controller. Primary owns the PC serial (COM) ports,
 * Secondary the UDP ports named by a UDP settings string, Tertiary the network time (SNTP) ports
 * named "NET:<address>". Only serial ports can be listed; UDP and network names are typed in.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixmebex.Time;

    public class LocalPortController : ICommunicationsController
    {
        private readonly ControllerType m_eType;
        private readonly ITimeProvider m_TimeProvider;

        public LocalPortController(ControllerType eType, ITimeProvider itp)
        {
            m_eType = eType;
            m_TimeProvider = itp;
        }

        public bool OwnsPort(string sName)
        {
            bool bUDP = EthernetHelpers.DecodeUDPString(sName) != null;
            bool bNet = !bUDP && EthernetHelpers.IsNetworkAddress(sName);
            switch (m_eType)
            {
                case ControllerType.Primary:
                    return !bUDP && !bNet;
                case ControllerType.Secondary:
                    return bUDP;
                case ControllerType.Tertiary:
                    return bNet;
                default:
                    return false;
            }
        }

        public ICommunicationDevice CreateDevice(string sName, bool bHighPriority)
        {
            switch (m_eType)
            {
                case ControllerType.Primary:
                    return new StandardSerial(sName, m_TimeProvider);
                case ControllerType.Secondary:
                    UDPSettings udp = EthernetHelpers.DecodeUDPString(sName);
                    return new UDPPort(udp.TransmitMode, udp.TransmitIPAddress, udp.TxPort, udp.ReceiveMode,
                                       udp.ReceiveIPAddress, udp.RxPort, m_TimeProvider, udp.NSHPowerPort);
                case ControllerType.Tertiary:
                    return new SNTPPort(EthernetHelpers.DecodeNetworkAddress(sName), m_TimeProvider);
                default:
                    return null;
            }
        }

        public List<string> GetAvailablePorts(string sPortType, bool bIncludePCPorts)
        {
            if (m_eType != ControllerType.Primary || !bIncludePCPorts || (sPortType != null && sPortType != "Serial"))
            {
                return new List<string>();
            }
            return Serialport.GetPortNames().Where(s => !String.IsNullOrEmpty(s)).ToList();
        }

        public void Close()
        {
        }
    }
}
