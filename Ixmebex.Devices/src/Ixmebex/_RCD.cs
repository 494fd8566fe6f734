/*
 * Provides the plugin entry point for the remote-control device and the facade instances that the
 * device manager works with. _RCD names itself "RemoteControl", advertises RCD as its only device
 * type, and creates RCDImpl objects through its Realize overloads. An RCDImpl starts with no inner
 * device; SetDeviceType creates it through CreateDevice and then fires the instance-ready
 * delegate. Every IRCD and settings call on the facade is forwarded to that inner device and
 * returns null, false or nothing while it is still missing.
 */
namespace Ixmebex
{
    using System;
    using System.ComponentModel;

    using Ixmebex.DeviceInterfaces;
    using Ixmebex.DeviceManager.RCDInterface;
    using Ixmebex.Generic.DataTypes;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Observations;
    using Ixmebex.UID;

    /// <summary>
    /// An RCD (Remote control device) implementing the IFusionPlugin inteface.
    /// </summary>
    [Serializable]
    public class _RCD : Ixmebex.FusionPlugin, IDisposable
    {
        // <summary>
        // Construction
        // </summary>
        public _RCD()
            : base()
        {
            // The name this plugin reports to the device manager.
            Name = "RemoteControl";

            // RCD is the only type offered, so SetDeviceType normally receives typeof(RCD).
            this.m_AvailablePluginType = new Type[] { typeof(RCD) };
        }

        /// <summary>
        /// Nothing is held that needs releasing.
        /// </summary>
        void IDisposable.Dispose()
        {
        }
        #region IFusionPlugin Members

        public override Type[] GetAvailablePluginTypes(bool bReturnAllPluginType = false)
        {
            // The flag is ignored, and the field's own array is returned, so a caller that writes
            // into it changes what later calls return.
            return this.m_AvailablePluginType;
        }

        /// <summary>
        /// Create an empty RCD interface to a remote control device.
        /// </summary>
        /// <returns>
        ///	The interface to the RCD.
        /// </returns>
        public override FusionInstance Realize()
        {
            // Returns a facade with no instance UID and no inner device.
            return new RCDImpl();
        }

        /// <summary>
        /// Create an RCD interface to a remote control device.
        /// </summary>
        /// <param name="type">
        /// The requested type (not used)
        /// </param>
        /// <returns>
        ///	The interface to the RCD.
        /// </returns>
        public override FusionInstance Realize(Type type)
        {
            // The requested type is ignored; the result matches the parameterless overload.
            return new RCDImpl();
        }

        /// <summary>
        /// Create an RCD interface to a Remote control device.
        /// </summary>
        /// <param name="InstanceUID">
        /// The InstanceUID to use for the RCD interface
        /// </param>
        /// <returns>
        ///	The interface to the RCD device or null if no UID was given or creation failed.
        /// </returns>
        public override FusionInstance Realize(DeviceUID InstanceUID)
        {
            // Stays null when InstanceUID is null or the constructor throws, and the exception is
            // logged rather than rethrown.
            FusionInstance instance = null;

            try
            {
                if (InstanceUID != null)
                {
                    instance = new RCDImpl(InstanceUID);
                }
            }
            catch (Exception e)
            {
                Ixmebex.Helpers.WindowsEvent.Log(e.ToString());
            }
            return instance;
        }

        #endregion
    }

    [Serializable]
        public class RCDImpl : Device, Ixmebex.DeviceManager.RCDInterface.IRCD
    {
        /// <summary>
        /// Null until SetDeviceType creates a device; every forwarding member checks it first.
        /// </summary>
        private Ixmebex.DeviceManager.RCDInterface.IRCD m_RCD = null;

        /// <summary>
        /// RCD constructor.
        /// </summary>
        public RCDImpl() : base()
        {
        }

        /// <summary>
        /// RCD constructor.
        /// </summary>
        /// <param name="InstanceUID">
        /// The UID to use for the current RCD instance.
        /// </param>
        public RCDImpl(DeviceUID InstanceUID)
            : base(InstanceUID)
        {
        }

        #region IRCD Members
        /// <summary>
        /// Private shortcut method to Device Instance
        /// </summary>
        /// <returns>
        /// </returns>
        public RCDProperties GetRCDProperties()
        {
            // Null is returned while no inner device exists.
            RCDProperties properties = null;

            if (null != m_RCD)
            {
                properties = m_RCD.GetRCDProperties();
            }

            return properties;
        }

        public void TransmitData(IRemoteControlData iRCD)
        {
            // Data sent before an inner device exists is dropped silently.
            if (m_RCD != null)
            {
                m_RCD.TransmitData(iRCD);
            }
        }

        /// <summary>
        /// Subscribe some object method(s) to RemoteControlDataEventArgs 
        /// </summary>
        /// <param name="handler">
        /// The object method to subscribe
        /// </param>
        public void SubscribeTo_RemoteControlData(BaseSuperDelegate handler)
        {
            // Subscriptions are stored on the inner device, so a handler registered while m_RCD is
            // null is lost, and handlers on a replaced device stay with that device.
            if (m_RCD != null)
            {
                m_RCD.SubscribeTo_RemoteControlData(handler);
            }
        }

        /// <summary>
        /// Unsubscribe some object method(s) to RemoteControlDataEventArgs 
        /// </summary>
        /// <param name="handler">
        /// The object method to unsubscribe
        /// </param>
        public void UnSubscribeTo_RemoteControlData(BaseSuperDelegate handler)
        {
            if (m_RCD != null)
            {
                m_RCD.UnSubscribeTo_RemoteControlData(handler);
            }
        }
        #endregion

        #region ISettings Members

        public override Ixmebex.DeviceManager.Interface.DeviceProperties Reset()
        {
            // Always null; no reset settings are produced.
            return null;
        }

        public override bool Apply()
        {
            // Returns false when there is no inner device to apply to.
            bool bApplied = false;
            if (m_RCD != null)
            {
                bApplied = m_RCD.Apply();
            }

            return bApplied;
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

        #endregion ISettings Members

        #region IFusionInstance Members

        public override DeviceUID CreateUID()
        {
            // Each call creates a new device-type UID; nothing is cached.
            return new RCDDeviceUID(UIDType.Device);
        }

        public override void SetProperties(Ixmebex.DeviceManager.Interface.DeviceProperties deviceProperties)
        {
            if (null != this.m_RCD)
            {
                ((RCD)this.m_RCD).SetProperties(deviceProperties);
            }
        }

        public override T GetDefaultProperties<T>()
        {
            // Without an inner device this stays default(T), which is null for reference types.
            T properties = default(T);
            if (null != this.m_RCD)
            {
                properties = ((RCD)this.m_RCD).GetDefaultProperties<T>();
            }

            return properties;
        }

        #endregion IFusionInstance Members

        #region RCD Members

        [Description("Current")]
        [ReadOnly(true)]
        [Category("RCD")]
        protected override Type GetDeviceType()
        {
            Type type = null;

            if (null != this.m_RCD)
            {
                // Reports the runtime type of the inner device, or null before one is created.
                type = m_RCD.GetType();
            }

            return type;
        }

        #endregion


        #region IDevice Members

        /// <summary>
        /// Associate a device with this instance
        /// </summary>

        public override bool AssociateDevice(Ixmebex.DeviceManager.Interface.IDevice DeviceToAssociate)
        {
            bool bWasAssociated = false;

            // Both branches report success: a non-null device has its UID recorded, and null
            // clears the association.
            if (null != DeviceToAssociate)
            {
                m_AssociatedDeviceUID = DeviceToAssociate.UID;
                bWasAssociated = true;

            }
            else
            {
                m_AssociatedDeviceUID = null;
                bWasAssociated = true;
            }

            // The base association runs in both cases, after the UID field has been updated.
            base.AssociateDevice(DeviceToAssociate);

            return bWasAssociated;
        }

        #endregion

        #region IStartable Members

        public override bool SetDeviceType(Type RCDType)
        {
            // Autodetect requests are ignored and leave any current device in place.
            if (typeof(Autodetect) != RCDType)
            {
                // Cleanup existing RCD
                if ((m_RCD != null) && (m_RCD.GetType() != RCDType))
                {
                    ((Device_Communicable)m_RCD).ShutDown();
                }

                // Create new RCD
                if ((m_RCD == null) || (m_RCD.GetType() != RCDType))
                {
                    // The explicit cast throws if CreateDevice returns an object that is not an
                    // IRCD.
                    m_RCD = (IRCD)CreateDevice(RCDType);

                    if (this.m_RCD != null)
                    {
                        // Announces the instance with its UID, a copy of its properties and its
                        // observables, so listeners only hear of it once a real device sits behind
                        // the facade.
                        m_DeviceInstanceReadyDelegate.Fire(this, new DeviceManager.Interface.DeviceInstanceReadyEventArgs(m_InstanceUID, this.GetPropertiesCopy(), this.GetDeviceObservables()));
                    }
                }
            }

            // True is returned in every case, including Autodetect and a null result from
            // CreateDevice.
            return true;
        }

        #endregion IStartable Members
    }
}
