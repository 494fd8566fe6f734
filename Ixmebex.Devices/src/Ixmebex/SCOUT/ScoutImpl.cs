/*
 * Adapts a heading and attitude sensor to the Device and IScoutAhrs contracts by holding one inner
 * Device_Communicable, which SetDeviceType creates from a type. Configuration, property and flag
 * calls are forwarded to that device cast to ScoutAHRS, and most fall back to a default when no
 * device exists yet. Ignore, Retry and Fail do nothing, and Reset returns null.
 */
using System;
using System.Security.Cryptography;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UID;
using Ixmebex.SCOUT;
using System.Xml.Serialization;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.DeviceInterfaces;

namespace Ixmebex.SCOUT
{
    public class ScoutImpl : Device, IScoutAhrs
    {
        /// <summary>
        /// The wrapped sensor device, null until SetDeviceType has created one.
        /// </summary>
        private Device_Communicable m_Scout;

        public ScoutImpl()
        {
        }

        public ScoutImpl(DeviceUID InstanceUID) : base(InstanceUID)
        {
        }


        #region Device Configuration Overrides

        /// <summary>
        /// Applies the inner device's configuration when there is one, and reports success in every
        /// case.
        /// </summary>
        public override bool Apply()
        {
            if (m_Scout != null)
                m_Scout.Apply();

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

        public override DeviceProperties Reset()
        {
            return null;
        }

        /// <summary>
        /// Each call creates a new ScoutAHRSDeviceUID of UIDType.Main.
        /// </summary>
        public override DeviceUID CreateUID()
        {
            return new ScoutAHRSDeviceUID(UIDType.Main);
        }

        /// <summary>
        /// Gives the runtime type of the inner device, or null before one exists.
        /// </summary>
        protected override Type GetDeviceType()
        {
            Type type = null;
            if (m_Scout != null)
                type = m_Scout.GetType();
            return type;
        }

        /// <summary>
        /// Any device already held is shut down and dropped, then one is created through
        /// CreateDevice(t). If the result is a Device_Communicable, the instance-ready delegate
        /// fires with this UID, a copy of the properties and the observables, and true is
        /// returned. Any other result leaves m_Scout null and returns false.
        /// </summary>
        public override bool SetDeviceType(Type t)
        {
            bool result = false;

            if (m_Scout != null)
            {
                m_Scout.ShutDown();
                m_Scout = null;
            }

            m_Scout = CreateDevice(t) as Device_Communicable;
            if (m_Scout != null)
            {
                result = true;
                this.m_DeviceInstanceReadyDelegate.Fire(this, new DeviceInstanceReadyEventArgs(this.m_InstanceUID, GetPropertiesCopy(), GetDeviceObservables()));
            }

            return result;
        }

        public override void SetProperties (DeviceProperties deviceProperties)
        {
            if (this.m_Scout != null)
                (this.m_Scout as ScoutAHRS).SetProperties (deviceProperties);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reads true when no device exists yet, and writes are dropped until one does.
        /// </summary>
        public bool UseHeading
        {
            get
            {
                bool useHeading = true;
                if (m_Scout != null)
                    useHeading = (m_Scout as ScoutAHRS).UseHeading;

                return useHeading;
            }
            set
            {
                if (m_Scout != null)
                    (m_Scout as ScoutAHRS).UseHeading = value;
            }
        }
        public bool Calibrating
        {
            get
            {
                // Reads false when no device exists.
                return m_Scout != null && (m_Scout as ScoutAHRS).Calibrating;
            }
            set
            {
                if (m_Scout != null)
                    (m_Scout as ScoutAHRS).Calibrating = value;
            }
        }

        public override T GetDefaultProperties<T>()
        {
            if (m_Scout == null)
            {
                return default(T);
            }
           return m_Scout.GetDefaultProperties<T>();
        }

        #endregion
    }
}
