/*
 * Event data raised when a device instance is ready. It carries the device's UID, a cloned
 * snapshot of its properties and the set of observable types it offers.
 */
using System;
using System.Collections.Generic;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class DeviceInstanceReadyEventArgs : EventArgs
    {
        private DeviceUID       m_DeviceUID;
        private DeviceProperties     m_DeviceProperties;
        private HashSet<Type>   m_Observables = new HashSet<Type>();

        public DeviceInstanceReadyEventArgs(DeviceUID deviceUID, DeviceProperties dp, HashSet<Type> Observables)
        {
            m_DeviceUID        = deviceUID;
            // Cloning means later changes to the caller's properties object are not seen here. A
            // null dp throws at this call.
            m_DeviceProperties = dp.Clone();
            // The set is stored by reference, so changes the caller makes to it later show through
            // Observables.
            m_Observables      = Observables;
        }

        public HashSet<Type> Observables
        {
            get { return m_Observables; }
        }

        #region Get methods
        public DeviceUID InstanceUID
        {
            get{ return m_DeviceUID; }
        }
        public DeviceProperties DeviceProperties
        {
            get { return m_DeviceProperties; }
        }
        #endregion

    }
}
