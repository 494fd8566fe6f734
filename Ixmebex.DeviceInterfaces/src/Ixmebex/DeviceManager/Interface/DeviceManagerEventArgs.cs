/*
 * Event argument types the device manager raises to tell its screens that the device list changed,
 * that a device type was removed, that a device instance was added, updated or removed, and
 * whether the navigation controller is healthy. Each takes its data in the constructor and exposes
 * it read-only. Lists, arrays and sets are kept as passed, not copied, so handlers share them with
 * the code that raised the event. All are marked Serializable.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.DeviceManager.Interface
{
    /// <summary>
    /// argument for when the device UI is updated
    /// </summary>
    [Serializable]
    public class DevicesUpdatedEventArgs : EventArgs
    {
        private List<IDevice> m_DeviceList;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceList">device list in event args</param>
        public DevicesUpdatedEventArgs(List<IDevice> deviceList)
        {
            // The list is kept by reference, so a handler reading Devices sees later additions or
            // removals made by the raiser, and the handler can change the list itself.
            m_DeviceList = deviceList;
        }

        /// <summary>
        /// ReadOnly property to retrieve all devices
        /// </summary>
        public List<IDevice> Devices
        {
            get { return m_DeviceList; }
        }
    }

    /// <summary>
    /// argument for when a device type has been removed
    /// </summary>
    [Serializable]
    public class DeviceTypeRemovedEventArgs : EventArgs
    {
        private Type m_DeviceType;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="DeviceType">device type removed</param>
        public DeviceTypeRemovedEventArgs(Type DeviceType)
        {
            m_DeviceType = DeviceType;
        }

        /// <summary>
        /// identifies the class device type
        /// </summary>
        public Type UID
        {
            // Despite its name, UID returns the removed device Type given to the constructor.
            get
            {
                return m_DeviceType;
            }
        }
    }

    /// <summary>
    /// event args for when a device instance has been added or updated
    /// </summary>
    [Serializable]
    public class DeviceInstanceAddedEventArgs : EventArgs
    {
        private UID.DeviceUID m_InstanceUID;
        private Type m_Type;
        private String m_sName;
        private String m_sType;
        private String m_sPort;
        private String m_sState;
        private Type[] m_TypesArray;
        /// <summary>
        /// Holds Types; being a HashSet, each type appears at most once.
        /// </summary>
        private HashSet<Type> m_Observables;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="TypeUID">device type uid</param>
        /// <param name="InstanceUID">uid for the device instance</param>
        /// <param name="sName">device name e.g. SST 100</param>
        /// <param name="sType">device type e.g. SST</param>
        /// <param name="sPort">port the device is on</param>
        /// <param name="sState">condition/state of the device e.g. OK/Stopped</param>
        /// <param name="TypesArray">types supported by the device</param>
        /// <param name="Observables">list of event handlers that support observables interface for this device</param>
        public DeviceInstanceAddedEventArgs(Type TypeUID, UID.DeviceUID InstanceUID, string sName, string sType, string sPort, string sState, Type[] TypesArray, HashSet<Type> Observables)
        {
            // The parameter called TypeUID is a Type and is what DeviceType returns; InstanceUID
            // identifies this particular device.
            m_Type = TypeUID;
            m_InstanceUID = InstanceUID;
            m_sName = sName;
            m_sType = sType;
            m_sPort = sPort;
            m_sState = sState;
            // TypesArray and Observables are stored as passed, so a null stays null and handlers
            // share the same array and set with the caller.
            m_TypesArray = TypesArray;
            m_Observables = Observables;
        }

        /// <summary>
        /// device instance uid
        /// </summary>
        public UID.DeviceUID InstanceUID
        {
            get
            {
                return m_InstanceUID;
            }
        }

        /// <summary>
        /// type of device
        /// </summary>
        public Type DeviceType
        {
            get
            {
                return m_Type;
            }
        }

        /// <summary>
        /// device name e.g. SST 100
        /// </summary>
        public string Name
        {
            get
            {
                return m_sName;
            }
        }

        /// <summary>
        /// device type e.g. SST
        /// </summary>
        public string TypeString
        {
            get
            {
                return m_sType;
            }
        }

        /// <summary>
        /// port the device is on
        /// </summary>
        public string Port
        {
            get
            {
                return m_sPort;
            }
        }

        /// <summary>
        /// condition/state of the device e.g. OK/Stopped
        /// </summary>
        public string State
        {
            get
            {
                // State is free text as supplied, e.g. OK or Stopped; nothing here restricts its
                // values.
                return m_sState;
            }
        }

        /// <summary>
        /// types supported by the device
        /// </summary>
        public Type[] Types
        {
            get
            {
                // Returns the caller's array itself, so writes to its elements are seen by every
                // holder.
                return m_TypesArray;
            }
        }

        /// <summary>
        /// list of event handlers that support observables interface for this device
        /// </summary>
        public HashSet<Type> Observables
        {
            get
            {
                return m_Observables;
            }
        }
    }

    /// <summary>
    /// Argument for device instance removed event
    /// </summary>
    [Serializable]
    public class DeviceInstanceRemovedEventArgs : EventArgs
    {
        private UID.DeviceUID m_n64TypeUID;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="InstanceUID">the device instance uid</param>
        public DeviceInstanceRemovedEventArgs(UID.DeviceUID InstanceUID)
        {
            // The field named m_n64TypeUID holds the instance UID passed in, and the UID property
            // returns it.
            m_n64TypeUID = InstanceUID;
        }

        /// <summary>
        /// Instance UID that was removed
        /// </summary>
        public UID.DeviceUID UID
        {
            get
            {
                return m_n64TypeUID;
            }
        }
    }

    /// <summary>
    /// contains the health state of the navigation controller
    /// </summary>
    [Serializable]
    public class NavigationControllerHealthEventArgs : EventArgs
    {
        private bool m_bHealthOK;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="bHealthOK">true if health is ok</param>
        public NavigationControllerHealthEventArgs(bool bHealthOK)
        {
            // The value is fixed at construction, so each change in health needs a new instance.
            m_bHealthOK = bHealthOK;
        }

        /// <summary>
        /// read only property that contains the health result
        /// </summary>
        public bool HealthOK
        {
            get
            {
                return m_bHealthOK;
            }
        }
    }
}
