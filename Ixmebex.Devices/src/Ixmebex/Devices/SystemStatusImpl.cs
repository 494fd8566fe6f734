/*
 * Wraps a concrete system-status device behind ISystemStatus and the generic device base by
 * forwarding each call to the held device. While no device is held, the forwarding calls do
 * nothing or return null or false. SetDeviceType creates the held device from a type and announces
 * it, so it must run before any forwarding call has an effect.
 */
using System;

using System.ComponentModel;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.SystemStatusInterface;
using Ixmebex.Helpers;
using Observations = Ixmebex.Observations;
using Devices = Ixmebex.Devices;

using Ixmebex.UID;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.Devices
{
    [Serializable]

    public class SystemStatusImpl : Device, ISystemStatus
    {
        /// <summary>
        /// The device that all calls are forwarded to; it is null until SetDeviceType creates one.
        /// </summary>
        ISystemStatus m_SystemStatus;

        public SystemStatusImpl()
        {
            this.m_SystemStatus = null;
        }
        /// <summary>
        /// This constructor also leaves m_SystemStatus at its default of null.
        /// </summary>
        public SystemStatusImpl(DeviceUID InstanceUID)
            : base(InstanceUID)
        {
        }

        #region ISystemStatus methods
        public SystemStatusProperties GetSystemStatusProperties()
        {
            SystemStatusProperties status = null;
            if (this.m_SystemStatus != null)
            {
                status = this.m_SystemStatus.GetSystemStatusProperties();
            }
            return status;
        }
        public void TransmitData(Observations.ISystemStatusData iSystemStatusData)
        {
            if (this.m_SystemStatus != null)
            {
                this.m_SystemStatus.TransmitData(iSystemStatusData);
            }
        }
        public void TransmitData(string sData)
        {
            if (this.m_SystemStatus != null)
            {
                this.m_SystemStatus.TransmitData(sData);
            }
        }

        public void SubscribeTo_SystemStatusData(BaseSuperDelegate handler)
        {
            if (this.m_SystemStatus != null)
            {
                this.m_SystemStatus.SubscribeTo_SystemStatusData(handler);
            }
        }
        public void UnSubscribeTo_SystemStatusData(BaseSuperDelegate handler)
        {
            if (this.m_SystemStatus != null)
            {
                this.m_SystemStatus.UnSubscribeTo_SystemStatusData(handler);
            }
        }
        #endregion  //ISystemStatus methods

        #region Device Override Functions

        /// <summary>
        /// Returns null and resets nothing.
        /// </summary>
        public override DeviceProperties Reset()
        {
            return null;
        }

        /// <summary>
        /// Returns false when no device is held; otherwise it returns the held device's result.
        /// </summary>
        public override bool Apply()
        {
            bool bSuccess = false;
            if (this.m_SystemStatus != null)
            {
                bSuccess = this.m_SystemStatus.Apply();
            }
            return bSuccess;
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

        #endregion  //Device Override Functions

        #region Creation Functions

        /// <summary>
        /// Each call creates a new UID of type OBC.
        /// </summary>
        public override DeviceUID CreateUID()
        {
            return  new SystemStatusDeviceUID(UIDType.OBC);
        }

        /// <summary>
        /// The request is dropped without notice when no device is held.
        /// </summary>
        public override void SetProperties(DeviceProperties deviceProperties)
        {
            if (this.m_SystemStatus != null)
            {
                (this.m_SystemStatus as SystemStatus).SetProperties(deviceProperties);
            }
        }

        public override T GetDefaultProperties<T>()
        {
            if (this.m_SystemStatus == null)
            {
                return default(T);
            }
            return (this.m_SystemStatus as SystemStatus).GetDefaultProperties<T>();
        }

        #endregion  //Creation Functions

        #region Device Type

        /// <summary>
        /// Reports the runtime type of the held device, or null before SetDeviceType has run.
        /// </summary>
        [Description("Current")]
        [ReadOnly(true)]
        [Category("SystemStatus")]
        protected override System.Type GetDeviceType()
        {
            System.Type DeviceType = null;
            if (this.m_SystemStatus != null)
            {
                DeviceType = this.m_SystemStatus.GetType();
            }
            return DeviceType;
        }

        /// <summary>
        /// Stores the given device's UID, or clears it when null is passed. The same argument then
        /// always goes to the base, and true is returned in both cases.
        /// </summary>
        public override bool AssociateDevice(IDevice deviceToAssociate)
        {
            bool bRet = false;
            if (deviceToAssociate != null)
            {
                m_AssociatedDeviceUID = deviceToAssociate.UID;
                bRet = true;
            }
            else
            {
                m_AssociatedDeviceUID = null;
                bRet = true;
            }

            base.AssociateDevice(deviceToAssociate);
            return bRet;
        }

        /// <summary>
        /// Autodetect requests are ignored. For any other type, a new one is created when none is
        /// held or the held one has a different type, and a held device is then shut down first.
        /// Always returns true.
        /// </summary>
        public override bool SetDeviceType(Type type)
        {
            if (type != typeof(Autodetect))
            {
                if ((this.m_SystemStatus == null) || (!(this.m_SystemStatus.GetType() == type)))
                {
                    if (this.m_SystemStatus != null)
                    {
                        ((Device_Communicable)this.m_SystemStatus).ShutDown();
                    }
                    // The as cast leaves m_SystemStatus null if the created object does not
                    // implement ISystemStatus, and in that case no ready event fires.
                    this.m_SystemStatus = this.CreateDevice(type) as ISystemStatus;
                    if (this.m_SystemStatus != null)
                    {
                        // The ready event carries this wrapper's instance UID, its properties and
                        // its observables, so listeners learn about the new device only after it
                        // exists.
                        m_DeviceInstanceReadyDelegate.Fire(this, new DeviceInstanceReadyEventArgs(m_InstanceUID, GetPropertiesCopy(), GetDeviceObservables()));
                    }
                }
            }
            return true;
        }

        #endregion  //Device Type
    }
}
