/*
 * Registers the depth plugin with the host and builds its device instances. _PressureDepth lists
 * the three supported sensor types, and every Realize overload returns a PressureDepthImpl
 * wrapper. The wrapper holds no sensor until SetDeviceType creates one for the chosen type. After
 * that, Apply and SetProperties forward to the sensor, while Reset, Ignore, Retry and Fail do
 * nothing.
 */
using Ixmebex.DeviceManager.DepthInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.UID;
using System;
using System.Collections.Generic;

namespace Ixmebex.DeviceManager.Depth
{ 
    [Serializable]
    public class _PressureDepth : FusionPlugin
    {
        public _PressureDepth()
        {
            Name = "Depth";
            // The generic DepthSensor comes first, then the Midas and DigiQuartz classes.
            // GetAvailablePluginTypes returns this same array whatever its argument.
            m_AvailablePluginType = new System.Type[] { typeof(DepthSensor), typeof(ValeportMidasSVX2PressureSensor), typeof(DigiQuartzPressureSensor) };
        }

        public override System.Type[] GetAvailablePluginTypes(bool bReturnAllPluginType = false)
        {
            return m_AvailablePluginType;
        }

        /// <summary>
        /// Each entry pairs a type with its display name, a single "Port" setting and false.
        /// </summary>
        public override List<FusionPluginInformation> AvailableDeviceTypes()
        {
            List<FusionPluginInformation> availableDeviceTypes = new List<FusionPluginInformation>();

            if (availableDeviceTypes != null)
            {
                availableDeviceTypes.Add(new FusionPluginInformation(typeof(DepthSensor), "Depth Sensor", new List<string> { "Port" }, false));
                availableDeviceTypes.Add(new FusionPluginInformation(typeof(DigiQuartzPressureSensor), "DigiQuartz Pressure", new List<string> { "Port" }, false));
                availableDeviceTypes.Add(new FusionPluginInformation(typeof(ValeportMidasSVX2PressureSensor), "Midas SVX2 Pressure", new List<string> { "Port" }, false));
            }

            return availableDeviceTypes;
        }

        public override FusionInstance Realize()
        {
            return new PressureDepthImpl();
        }

        /// <summary>
        /// The requested type is ignored; the concrete sensor is chosen later through
        /// SetDeviceType.
        /// </summary>
        public override FusionInstance Realize(System.Type type)
        {
            return new PressureDepthImpl();
        }

        /// <summary>
        /// Returns null when the UID is null or the constructor throws. The exception is written to
        /// the Windows event log, not rethrown.
        /// </summary>
        public override FusionInstance Realize(DeviceUID InstanceUID)
        {
            FusionInstance instance = null;

            try
            {
                if (InstanceUID != null)
                {
                    instance = new PressureDepthImpl(InstanceUID);
                }
            }
            catch (Exception Exception)
            {
                WindowsEvent.Log(Exception.ToString());
            }

            return instance;
        }
    }

    /// <summary>
    /// Acts as the device the host sees and forwards calls to the sensor held in m_PressureDepth.
    /// </summary>
    class PressureDepthImpl : Device, IDepthSensor, IPressureSensor
    {
        private IDepthSensor m_PressureDepth;

        public PressureDepthImpl()
        {
            m_PressureDepth = null;
        }

        public PressureDepthImpl(DeviceUID InstanceUID)
            : base(InstanceUID)
        {
        }

        public override Ixmebex.UID.DeviceUID CreateUID()
        {
            return new DepthDeviceUID();
        }

        /// <summary>
        /// Does nothing until a sensor type has been chosen, and reports true either way.
        /// </summary>
        public override bool Apply()
        {
            if (m_PressureDepth != null)
            {
                (m_PressureDepth as DepthSensor).Apply();
            }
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
            if (m_PressureDepth != null)
            {
                (m_PressureDepth as DepthSensor).SetProperties(deviceProperties);
            }
        }

        /// <summary>
        /// Requires SetDeviceType to have created a sensor first.
        /// </summary>
        public override T GetDefaultProperties<T>()
        {
            return (m_PressureDepth as DepthSensor).GetDefaultProperties<T>();
        }

        /// <summary>
        /// Returns null until SetDeviceType has created a sensor.
        /// </summary>
        protected override System.Type GetDeviceType()
        {
            System.Type DeviceType = null;

            if (m_PressureDepth != null)
            {
                DeviceType = m_PressureDepth.GetType();
            }
            return DeviceType;
        }

        /// <summary>
        /// Autodetect leaves the current sensor untouched, and so does a request for the type
        /// already held, so that sensor keeps its state. A new sensor is created only when the type
        /// changes. The ready delegate fires only if CreateDevice yields an IDepthSensor, and the
        /// method returns true in every case.
        /// </summary>
        public override bool SetDeviceType(System.Type DepthType)
        {
            if (DepthType != typeof(Autodetect))
            {
                if (m_PressureDepth == null || m_PressureDepth.GetType() != DepthType)
                {
                    m_PressureDepth = CreateDevice(DepthType) as IDepthSensor;
                    if (m_PressureDepth != null)
                    {
                        m_DeviceInstanceReadyDelegate.Fire(this, new DeviceInstanceReadyEventArgs(m_InstanceUID, GetPropertiesCopy(), GetDeviceObservables()));
                    }
                }
            }
            return true;
        }
    }
}
