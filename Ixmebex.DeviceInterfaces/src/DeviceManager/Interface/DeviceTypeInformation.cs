/*
 * Describes one kind of device that can be created: its runtime Type, display name, ports offered
 * for manual creation, port labels, an optional associated type, and the LodestarRequired and
 * Is6GDevice flags. All values come from the constructor and are exposed read-only. ToString
 * returns the display name, so an instance can be shown directly in a list. The class is marked
 * Serializable.
 */
using System;
using System.Collections.Generic;

namespace DeviceManager.Interface
{
    /// <summary>
    /// Defines meta-data for a 'Devices', e.g. Device Manager's ability to create new device's.
    /// </summary>
    [Serializable]
    public class DeviceTypeInformation
    {
        private Type m_AssociatedDeviceType;
        private string[] m_AvailablePorts;
        private Type m_DeviceType;
        private bool m_bLodestarRequired;
        readonly private bool m_bIs6GDevice;
        private string m_sDeviceTypeName = string.Empty;
        /// <summary>
        /// The constructor replaces this new list with the caller's PortIdentifiers argument, held
        /// by reference. A null argument therefore makes PortIdentifiers null, and changes to the
        /// caller's list show through.
        /// </summary>
        private List<string> m_PortIdentifiers = new List<string>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">device type, e.g.typeof(Beacon)</param>
        /// <param name="sType">user friendly name of device type e.g. "Beacon"</param>
        /// <param name="availablePorts">ports supported when manually creating the device</param>
        /// <param name="PortIdentifiers">port identifiers for when you need to specify a type of port</param>
        /// <param name="bLodestarRequired">indicates if Lodestar is required to use this device</param>
        /// <param name="bIs6GDevice">indicates if type should use 6G Ports</param>
        /// <param name="associatedDeviceType">used for creating lodestar devices that consist of an LRT and Transceiver</param>
        public DeviceTypeInformation(Type type, string sType, string[] availablePorts,List<string> PortIdentifiers, bool bLodestarRequired, bool bIs6GDevice ,Type associatedDeviceType = null )
        {
            m_DeviceType = type;
            m_sDeviceTypeName  = sType;
            m_PortIdentifiers = PortIdentifiers;
            m_bLodestarRequired = bLodestarRequired;
            // Only a non-empty array is copied; for null or an empty array m_AvailablePorts stays
            // null, so AvailablePorts never returns an empty array. Because of the copy, later
            // changes to the caller's array are not seen, but whoever reads the returned array can
            // still change its elements.
            if (availablePorts != null && availablePorts.Length > 0)
            {
                m_AvailablePorts = new string[availablePorts.Length];
                availablePorts.CopyTo(m_AvailablePorts,0);
            }
            m_AssociatedDeviceType = associatedDeviceType;
            m_bIs6GDevice = bIs6GDevice;
        }

        /// <summary>
        /// property to identify if this device is a Ixmebex 6G device
        /// </summary>
        public bool Is6GDevice
        {
            get { return m_bIs6GDevice; }
        }

        /// <summary>
        /// property to identify associated device port
        /// </summary>
        public Type AssociatedDeviceType
        {
            get { return m_AssociatedDeviceType; }
        }

        /// <summary>
        /// Property to Identify the type of device
        /// </summary>
        public Type Type
        {
            get { return m_DeviceType; }
        }

        /// <summary>
        /// property for the name
        /// </summary>
        public string Name
        {
            get { return m_sDeviceTypeName; }
        }

        /// <summary>
        /// available ports for this device type. e.g. this may be null in some cases when we are able to find a port 
        /// with USB devices otherwise
        /// </summary>
        public string[] AvailablePorts
        {
            get { return m_AvailablePorts; }
        }

        /// <summary>
        /// overridden to return the associated string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns the display name, e.g. "Beacon", so list controls can show the type without
            // a display member.
            return m_sDeviceTypeName;
        }

        /// <summary>
        /// port identifiers e.g. port 0 = "Port 0 Identifier" and port 1 = "Port 1 Identifier"
        /// </summary>
        public List<string> PortIdentifiers
        {
            get { return m_PortIdentifiers; }
        }

        /// <summary>
        /// true if Lodestar needed to use this device
        /// </summary>
        public bool LodestarRequired
        {
            get { return m_bLodestarRequired; }
        }
    }
}
