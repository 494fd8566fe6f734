/*
 * Plugin that offers the GPGGA, GPGLL and SSB position drivers and wraps the chosen one in a
 * GPSImpl device instance. A wrapper starts with no driver. It creates one when SetDeviceType is
 * given a type, and once the new driver exists it fires its instance-ready event with its UID, a
 * property copy and its observables.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

using Ixmebex.DeviceManager.GPSInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Devices;

namespace Ixmebex
{
    namespace DeviceManager
    {
        [Serializable]
        public class _GPS : FusionPlugin , IDisposable
        {
            public _GPS()
            {
                Name = "G.P.S";
                // This list is returned whatever flag GetAvailablePluginTypes receives.
                m_AvailablePluginType = new Type[] { typeof(GPGGA),typeof(GPGLL),typeof(SSB) };
            }

            #region IDisposable Members

            void IDisposable.Dispose()
            {
            }

            #endregion

            public override Type[] GetAvailablePluginTypes(Boolean bReturnAllPluginType = false)
            {
                return m_AvailablePluginType;
            }

            public override FusionInstance Realize()
            {
                return new GPSImpl();
            }

            /// <summary>
            /// The requested type is not used here; the driver type is chosen later through
            /// SetDeviceType.
            /// </summary>
            public override FusionInstance Realize(Type type)
            {
                return new GPSImpl();
            }

            /// <summary>
            /// Returns null when the UID is null or when constructing the wrapper throws. The
            /// exception is logged, not rethrown.
            /// </summary>
            public override FusionInstance Realize(DeviceUID InstanceUID)
            {
                FusionInstance Impl = null; 

                try
                {
                    if (InstanceUID != null)
                        Impl = new GPSImpl(InstanceUID);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex.ToString());
                }

                return Impl;
            }
        }

        [Serializable]
        public class GPSImpl : Device,IGPS
        {
            IGPS m_GPS = null;

            public GPSImpl()
            {
                m_GPS = null;
            }

            public GPSImpl(DeviceUID InstanceUID) : base(InstanceUID) { }

            public override DeviceProperties Reset()
            {
                return null;
            }

            public override bool Apply()
            {
                return true;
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

            public override DeviceUID CreateUID()
            {
                 return new PositionDeviceUID(UIDType.Ixmebex);
            }

            public override void SetProperties(DeviceProperties deviceProperties)
            {
            }

            /// <summary>
            /// Null until SetDeviceType has created a driver.
            /// </summary>
            protected override Type GetDeviceType()
            {
                Type Type = null;
                if (m_GPS != null)
                    Type = m_GPS.GetType();
                return Type;
            }

            public override bool SetDeviceType(Type GPSType)
            {
                // A driver is only rebuilt when none exists or a different type is requested.
                // Repeating the current type keeps the existing instance and fires no event.
                if ((m_GPS == null) || (GPSType != m_GPS.GetType()))
                {
                    // The as cast yields null when the created object doesn't implement IGPS. In
                    // that case no ready event fires, and the method still returns true.
                    m_GPS = CreateDevice(GPSType) as IGPS;
                    if (m_GPS != null)
                    {
                        m_DeviceInstanceReadyDelegate.Fire(this, new DeviceInstanceReadyEventArgs(m_InstanceUID, GetPropertiesCopy(), GetDeviceObservables()));
                    }                    
                }

                return true;
            }
        }
    }
}
