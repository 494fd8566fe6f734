/*
 * Abstract base for scheduled acoustic tasks. It holds the system interface and shared acoustic
 * timeline for subclasses, keeps a duplicate-free list of subscribed devices, and keeps a
 * devices-changed flag. NotifyDevicesChanged sets the flag, and a subclass reads and clears it
 * through GetHaveDevicesChanged when it next runs, so each change is seen once. Late starts go to
 * the NSH monitor only when one was supplied.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;

namespace Ixmebex.Scheduler
{
    /// <summary>
    /// A scheduler task that can be used on or off the ship
    /// </summary>
    [Serializable]
    public abstract class Task : EverlastingMarshalByRefObject
    {
        protected ISystemInterface m_ISystem; // interface to access subsystems
        protected AcousticTimeline m_AcousticTimeline;
        private NSHMonitor m_pNSHMonitor; // manages notification to user of late instrument starts

        /// <summary>
        /// Starts true, so the first GetHaveDevicesChanged call after construction returns true.
        /// </summary>
        private bool m_bDevicesChanged = true; // Indicates if the devices list has changed (Added or removed from)
        /// <summary>
        /// Stays free of duplicates because AddToListOfSubscribedDevices checks Contains before
        /// adding.
        /// </summary>
        private List<DeviceUID> m_pSubscribedDevices = new List<DeviceUID>(); // The subscribed device UIDs

        /// <summary>
        /// Protected constructor. Sets up access to the shared AcousticTimeline object.
        /// </summary>
        /// <param name="pAcousitcTimeline">The AcousticTimeline object to which you will add this AcousticTask.</param>
        protected Task(ISystemInterface pISystem, AcousticTimeline pAcousitcTimeline, NSHMonitor pNSHMonitor)
        {
            m_ISystem = pISystem;
            m_AcousticTimeline = pAcousitcTimeline;
            m_pNSHMonitor = pNSHMonitor;
        }

        public abstract PCInstrumentTime RunAcoustics();

        public abstract void Reset();

        public void NotifyDevicesChanged()
        {
            m_bDevicesChanged = true;
        }

        public abstract void NotifyDeviceAdded(IDevice pDevice);

        public abstract void NotifyDeviceRemoved(DeviceUID instanceUID); 

        /// <summary>
        /// Indicates if the task's devices have changed since the last time the task was run, and clears the devices changed flag
        /// </summary>
        /// <returns>true if the list of devices have changed since this task was last run, otherwise false</returns>
        protected bool GetHaveDevicesChanged()
        {
            // Reads and clears in one step: a second call without a NotifyDevicesChanged in
            // between returns false.
            bool pHasDeviceListChanged = m_bDevicesChanged;
            m_bDevicesChanged = false;
            return pHasDeviceListChanged;
        }

        public abstract void SaveToXML(ref XmlDocument doc, ref XmlElement root);
        public abstract void LoadFromXML(XmlDocument doc);

        /// <summary>
        /// Returns true only for a UID not yet in the list; a repeat returns false and changes
        /// nothing.
        /// </summary>
        protected bool AddToListOfSubscribedDevices(DeviceUID oDevice)
        {
            bool IsNewDevice = false;

            if (!m_pSubscribedDevices.Contains(oDevice))
            {
                m_pSubscribedDevices.Add(oDevice);
                IsNewDevice = true;
            }
            return IsNewDevice;
        }

        protected void RemoveFromListOfSubscribedDevices(DeviceUID InstanceUID)
        {
            // Removing a UID that is not in the list does nothing.
            m_pSubscribedDevices.Remove(InstanceUID);
        }

        protected void RegisterLateInstrumentStart()
        {
            // With a null monitor, late starts are not reported; otherwise the current instrument
            // time is registered.
            if (m_pNSHMonitor != null)
            {
                m_pNSHMonitor.RegisterLateInstrumentStart(PCInstrumentTime.Now);
            }
        }
    }
}
