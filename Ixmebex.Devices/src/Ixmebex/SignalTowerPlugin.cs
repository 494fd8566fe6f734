/*
 * Registers a signal tower plugin and supplies the device object the framework works with. The
 * plugin class offers SignalTower as its one available type and realizes SignalTowerImpl
 * instances, either unbound or bound to a given instance UID. Each SignalTowerImpl holds a single
 * inner device, which is created only when SetDeviceType receives a concrete type. Until then
 * every forwarding call (alarm signal, properties, raw command) does nothing or returns null or
 * false. Once the inner device exists, settings, apply, default properties and alarm signals are
 * passed through to it.
 */
using System;
using System.ComponentModel;
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.SignalTowerInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.Devices;

namespace Ixmebex
{
    /// <summary>
    /// Signal Tower fusion
    /// </summary>
    [global::System.Serializable]
    public class _SignalTower : FusionPlugin, IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="_SignalTower"/> class.
        /// </summary>
        public _SignalTower()
        {
            // The name and the single-entry type array set here are what GetAvailablePluginTypes
            // and the framework see; SignalTower is the only device type this plugin offers.
            Name = "SignalTower";
            m_AvailablePluginType = new Type[] { typeof(SignalTower) };
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        /// <summary>
        /// Gets available plugin types.
        /// </summary>
        /// <param name="bReturnAllPluginType">if set to <c>true</c> [b return all plugin type].</param>
        /// <returns></returns>
        public override Type[] GetAvailablePluginTypes(bool bReturnAllPluginType = false)
        {
            // Returns the same array whatever bReturnAllPluginType is, so callers always see only
            // SignalTower.
            return m_AvailablePluginType;
        }

        /// <summary>
        /// Realizes a new signal tower device implementation.
        /// </summary>
        /// <returns></returns>
        public override FusionInstance Realize()
        {
            return new SignalTowerImpl();
        }

        /// <summary>
        /// Realizes the specified plugin type.
        /// </summary>
        /// <param name="type">Plugin type.</param>
        /// <returns></returns>
        public override FusionInstance Realize(Type type)
        {
            // The requested type is not consulted; every call yields a new, unbound
            // SignalTowerImpl, the same as the parameterless overload.
            return new SignalTowerImpl();
        }

        /// <summary>
        /// Realizes the specified instanceUID.
        /// </summary>
        /// <param name="InstanceUID">The instanceUID.</param>
        /// <returns></returns>
        public override FusionInstance Realize(DeviceUID InstanceUID)
        {
            // Stays null when no UID is given or when construction throws, so callers must check
            // the result; the exception is only logged through WindowsEvent.Log.
            FusionInstance Device = null;
            try
            {
                if (InstanceUID != null)
                {
                    Device = new SignalTowerImpl(InstanceUID);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.ToString());
            }

            return Device;
        }
    }

    /// <summary>
    /// device implemneting SignalTowerInterface.ISignalTower interface.
    /// </summary>
    [global::System.Serializable]
    public class SignalTowerImpl : Device, ISignalTower
    {
        /// <summary>
        /// signal tower device instance
        /// </summary>
        private ISignalTower m_SignalTower = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="SignalTowerImpl"/> class.
        /// </summary>
        public SignalTowerImpl()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SignalTowerImpl"/> class.
        /// </summary>
        /// <param name="InstanceUID">The instance UID.</param>
        public SignalTowerImpl(DeviceUID InstanceUID)
            : base(InstanceUID)
        {

        }

        /// <summary>
        /// Resets the device settings to ones defined by factory.
        /// </summary>
        public override DeviceProperties Reset()
        {
            // No factory defaults are produced; callers always receive null.
            return null;
        }


        /// <summary>
        /// Responsible for performing any necessary internal activities to apply newly
        /// discovered settings from a SetProperties() call.
        /// </summary>
        public override bool Apply()
        {
            // Before SetDeviceType has created the inner device there is nothing to apply, yet the
            // method still reports success.
            if (m_SignalTower != null)
            {
                (m_SignalTower as SignalTower).Apply();
            }
            return true;
        }

        /// <summary>
        /// Ignores this instance.
        /// </summary>
        public override void Ignore()
        {
        }

        /// <summary>
        /// Do a retry
        /// </summary>
        public override void Retry()
        {
        }
        /// <summary>
        /// Fails the device
        /// </summary>
        public override void Fail()
        {
        }

        /// <summary>
        /// Creates the UID.
        /// </summary>
        /// <returns>UID based on device type</returns>
        public override DeviceUID CreateUID()
        {
            // Each call builds a new UID of the signal tower kind, drawn from the UID table.
            return new SignalTowerDeviceUID(UIDType.Use_UID_Table);
        }

        /// <summary>
        /// Sets properties/setting of the device.
        /// </summary>
        /// <param name="deviceProperties">The device properties/settings.</param>
        public override void SetProperties(DeviceProperties deviceProperties)
        {
            // Settings given before the inner device exists are dropped, not kept for later.
            if (m_SignalTower != null)
            {
                (m_SignalTower as SignalTower).SetProperties(deviceProperties);
            }
        }


        /// <summary>
        /// Gets the default DeviceProperties.
        /// </summary>
        /// <typeparam name="T">Type of given device properties.</typeparam>
        /// <returns>Default properties for the device.</returns>
        public override T GetDefaultProperties<T>()
        {
            // Defaults come from the inner device; until SetDeviceType has
            // created the inner device there are none and the default of T is returned.
            if (m_SignalTower == null)
            {
                return default(T);
            }
            return (m_SignalTower as SignalTower).GetDefaultProperties<T>();
        }

        /// <summary>
        /// Transmit the specified command and receives the data.
        /// </summary>
        /// <param name="sCommand">Command to transmit</param>
        /// <param name="data">If on successful transaction, received data</param>
        public void TransmitReceive(string sCommand, out DataBuffer data)
        {
            // Cleared first so that the out value is null whenever there is no inner device to
            // carry the command.
            data = null;
            if (m_SignalTower != null)
            {
                (m_SignalTower as SignalTower).TransmitReceive(sCommand, out data);
            }
        }


        /// <summary>
        /// Gets the type of the signal tower device.
        /// </summary>
        [Description("Current")]
        [ReadOnly(true)]
        [Category("SignalTower")]
        protected override Type GetDeviceType()
        {
            // Null until SetDeviceType has created an inner device; after that, the runtime type
            // of that device.
            Type tmp = null;
            if (m_SignalTower != null)
                tmp = m_SignalTower.GetType();
            return tmp;
        }

        /// <summary>
        /// Associates the correct specified device instance.
        /// </summary>
        /// <param name="DeviceToAssociate">The device to associate.</param>
        /// <returns>true if succeeded</returns>
        public override bool AssociateDevice(IDevice DeviceToAssociate)
        {
            // Both branches report success: a device has its UID recorded, while null clears the
            // association.
            bool bStatus = false;
            if (DeviceToAssociate != null)
            {
                m_AssociatedDeviceUID = DeviceToAssociate.UID;
                bStatus = true;
            }
            else
            {
                m_AssociatedDeviceUID = null;
                bStatus = true;
            }

            // Runs after the UID is recorded here, so the base class is called with the
            // association already stored locally.
            base.AssociateDevice(DeviceToAssociate);

            return bStatus;
        }

        /// <summary>
        /// Sets the device type.
        /// </summary>
        /// <param name="SignalTowerType">Type of the signal-tower.</param>
        public override bool SetDeviceType(Type SignalTowerType)
        {
            // Autodetect creates nothing and leaves any existing device in place, but the method
            // still returns true.
            if (SignalTowerType != typeof(Autodetect))
            {
                // Rebuilding only when the type changes means that setting the same type again
                // keeps the current instance and raises no second ready event.
                if (m_SignalTower == null || m_SignalTower.GetType() != SignalTowerType)
                {
                    m_SignalTower = CreateDevice(SignalTowerType) as ISignalTower;
                    if (m_SignalTower != null)
                    {
                        // Raised only after creation yields an ISignalTower, carrying a copy of
                        // the properties and the observables so listeners see the new device; any
                        // other result leaves the field null and raises nothing.
                        m_DeviceInstanceReadyDelegate.Fire(this, new DeviceInstanceReadyEventArgs(m_InstanceUID, GetPropertiesCopy(), GetDeviceObservables()));
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Sets the signal.
        /// </summary>
        /// <param name="alarm"> signal-tower type </param>
        /// <returns> true on succes, false on failure </returns>
        public bool SetSignal(SignalTowerAlarmType alarm)
        {
            bool bStatus = false;
            if (m_SignalTower != null)
            {
                // False when there is no device; otherwise whatever the inner device reports for
                // the alarm.
                bStatus = m_SignalTower.SetSignal(alarm);
            }

            return bStatus;
        }

        /// <summary>
        /// Gets the signal-tower properties.
        /// </summary>
        /// <returns> signal tower properties </returns>
        public SignalTowerProperties GetSignalTowerProperties()
        {
            SignalTowerProperties signalTowerProperties = null;
            if (m_SignalTower != null)
            {
                // Null while there is no inner device.
                signalTowerProperties = m_SignalTower.GetSignalTowerProperties();
            }

            return signalTowerProperties;
        }
    }
}
