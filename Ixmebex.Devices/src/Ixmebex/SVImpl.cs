/*
 * Wraps a sound speed device behind the framework's depth sensor device interface. The wrapper
 * starts empty. SetDeviceType creates the inner ISoundSpeed from a concrete type and announces it,
 * and after that Apply and SetProperties are forwarded to it. Before then these calls do nothing
 * and GetDeviceType returns null; Reset always returns null.
 */
using System;
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.DepthInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.Observations;

namespace Ixmebex
{
    /// <summary>
    /// Represents Generic Device for depth sensor interface.
    /// </summary>
    public class SVImpl : Device, IDepthSensor
    {
        /// <summary>
        /// Null until SetDeviceType creates it; every forwarding method checks it first.
        /// </summary>
        private ISoundSpeed m_SVDevice = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="SVImpl"/> class.
        /// </summary>
        public SVImpl()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SVImpl"/> class.
        /// </summary>
        /// <param name="InstanceUID">The instance UID.</param>
        public SVImpl(DeviceUID InstanceUID)
            : base(InstanceUID)
        {

        }

        /// <summary>
        /// Creates the UID.
        /// </summary>
        /// <returns>UID based on device type</returns>
        public override DeviceUID CreateUID()
        {
            // Each call produces a new sound speed UID drawn from the UID table.
            return new SoundSpeedDeviceUID(UIDType.Use_UID_Table);
        }

        /// <summary>
        /// Responsible for performing any necessary internal activities to apply newly
        /// discovered settings from a SetProperties() call.
        /// </summary>
        public override bool Apply()
        {
            // Forwards to the inner device when one exists; the result is true either way.
            if (null != m_SVDevice)
            {
                ((SoundSpeed)m_SVDevice).Apply();
            }
            return true;            
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        /// <returns>null</returns>
        public override DeviceProperties Reset()
        {
            return null;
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
        /// Sets properties/setting of the device.
        /// </summary>
        /// <param name="deviceProperties">The device properties/settings.</param>
        public override void SetProperties(DeviceProperties deviceProperties)
        {
            // Settings that arrive before the inner device exists are discarded.
            if (m_SVDevice != null)
            {
                (m_SVDevice as SoundSpeed).SetProperties(deviceProperties);
            }
        }

        /// <summary>
        /// Returns the runtime type of the inner device, or null before SetDeviceType has created
        /// one.
        /// </summary>
        protected override Type GetDeviceType()
        {
            Type tmp = null;
            if (m_SVDevice != null)
                tmp = m_SVDevice.GetType();
            return tmp;
        }

        /// <summary>
        /// Sets the device type.
        /// </summary>
        /// <param name="SVType">Type of the sound speed device.</param>
        public override bool SetDeviceType(Type SVType)
        {
            // Autodetect leaves everything untouched. A concrete type recreates the inner device
            // only when it differs from the current one, so repeated calls with the same type keep
            // the instance.
            if (SVType != typeof(Autodetect))
            {
                if (m_SVDevice == null || m_SVDevice.GetType() != SVType)
                {
                    m_SVDevice = CreateDevice(SVType) as ISoundSpeed;
                    if (m_SVDevice != null)
                    {
                        // Raised only when creation yields an ISoundSpeed, passing the instance
                        // UID, a copy of the properties and the declared observables.
                        m_DeviceInstanceReadyDelegate.Fire(this, new DeviceInstanceReadyEventArgs(m_InstanceUID, GetPropertiesCopy(), GetDeviceObservables()));
                    }
                }
            }

            return true;
        }

    }
}
