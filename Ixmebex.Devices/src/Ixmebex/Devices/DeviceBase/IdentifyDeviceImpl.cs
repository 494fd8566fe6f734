/*
 * A device wrapper that holds one concrete identifier, chosen by SetDeviceType, and forwards the
 * IIdentifyDevice calls to it. SetDeviceType creates the instance for a new type, gives it the
 * current communications interface and announces the device as ready. Until that happens, the
 * forwarded members have no instance to call. The remaining Device overrides do nothing or return
 * fixed values.
 */
namespace Ixmebex.Devices.DeviceBase
{
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.UID;
    using System;
    using System.Collections.Generic;
    using Ixmebex.DeviceInterfaces;
    using Ixmebex.Helpers;

    public class IdentifyDeviceImpl : Device, IIdentifyDevice
    {
        #region Constructor

        public IdentifyDeviceImpl() { }

        public IdentifyDeviceImpl(DeviceUID InstanceUID)
            : base(InstanceUID)
        { }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Each call produces a new random UID.
        /// </summary>
        public override DeviceUID CreateUID()
        {
            return new GenericDeviceUID(UIDType.RandomUID);
        }

        public override bool Apply()
        {
            return true;
        }

        public override DeviceProperties Reset()
        {
            return null;
        }

        public override void Ignore()
        {
        }

        public override void Retry()
        {
        }

        public override void Fail()
        {
        }

        public override void SetProperties(DeviceProperties deviceProperties)
        {
        }

        /// <summary>
        /// Returns null until SetDeviceType has created an instance.
        /// </summary>
        protected override Type GetDeviceType()
        {
            Type mType = null;
            if (m_IdentifyDevice != null)
            {
                mType = m_IdentifyDevice.GetType();
            }
            return mType;
        }

        /// <summary>
        /// The Autodetect type, or a type equal to the current instance's, leaves the instance in
        /// place, while any other type replaces it. Always returns true.
        /// </summary>
        public override bool SetDeviceType(Type type)
        {
            if (type != typeof(Autodetect))
            {
                if (m_IdentifyDevice == null || m_IdentifyDevice.GetType() != type)
                {
                    m_IdentifyDevice = (IIdentifyDevice)CreateDevice(type);
                    (m_IdentifyDevice as Device_Communicable).SetCommunicationsInterface(m_iCurrentCommsDevice, PortAllocation.Primary);
                    m_DeviceBase = m_IdentifyDevice as Device_Communicable;
                    if (m_IdentifyDevice != null)
                    {
                        // Fired only after a new instance is created, carrying a copy of the
                        // properties and the device's observables.
                        m_DeviceInstanceReadyDelegate.Fire(this,
                            new DeviceInstanceReadyEventArgs(this.m_InstanceUID, GetPropertiesCopy(), GetDeviceObservables()));
                    }
                }
            }
            return true;
        }

        #endregion Public Methods

        #region IIdentifyDevice Implementation

        /// <summary>
        /// This and the other forwarded members need SetDeviceType to have created an instance
        /// first.
        /// </summary>
        bool IIdentifyDevice.IsBusy
        {
            get { return m_IdentifyDevice.IsBusy; }
        }

        IdentifiedDeviceType IIdentifyDevice.TypeIdentified
        {
            get { return m_IdentifyDevice.TypeIdentified; }
        }

        bool IIdentifyDevice.TestPort(Action<object, IList<EventArgs>> actResponse)
        {
            return m_IdentifyDevice.TestPort(actResponse);
        }

        #endregion IIdentifyDevice Implementation

        #region Private Variables

        private IIdentifyDevice m_IdentifyDevice;

        #endregion Private Variables
    }
}
