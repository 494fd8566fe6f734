/*
 * Device wrapper that the plugin hands out, owning the actual ERA decoder in m_ERA. SetDeviceType
 * creates the decoder through CreateDevice and announces it with the instance-ready delegate.
 * GetDeviceType reports the decoder's runtime type, so it returns null until a type has been set.
 * The settings and retry hooks do nothing.
 */
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UID;
using System;
using System.ComponentModel;
using Ixmebex.Helpers;
using Ixmebex.Communication;
using Ixmebex.Observations;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Time;

namespace Ixmebex.DeviceManager.ERA_Interface
{
    [Serializable]
    public class ERAImpl : Device, IERA
    {
        /// <summary>
        /// Null until SetDeviceType creates a decoder; the constructor that takes a UID leaves it
        /// at its default null.
        /// </summary>
        IERA m_ERA;

        public ERAImpl()
        {
            m_ERA = null;
        }

        public ERAImpl(DeviceUID InstanceUID)
            :base (InstanceUID)
        {
        }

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
            return new ERA_DeviceUID(UIDType.Singular);
        }

        public override void SetProperties(DeviceProperties deviceProperties)
        {
        }
        
        [Description("Current")]
        [ReadOnly(true)]
        [Category("ERA")]
        protected override Type GetDeviceType()
        {
            Type devType = null;

            if (m_ERA != null)
            {
                devType = m_ERA.GetType();
            }

            return devType;
        }

        /// <summary>
        /// Always returns true. A null device clears the stored association instead of failing, and
        /// the base class is told in both cases.
        /// </summary>
        public override bool AssociateDevice(IDevice DeviceToAssociate)
        {
            var ret = false;

            if (DeviceToAssociate != null)
            {
                m_AssociatedDeviceUID = DeviceToAssociate.UID;
                ret = true;
            }
            else
            {
                m_AssociatedDeviceUID = null;
                ret = true;
            }

            base.AssociateDevice(DeviceToAssociate);

            return ret;
        }

        public override bool SetDeviceType(Type ERAType)
        {
            // Autodetect leaves the current decoder untouched and still returns true.
            if (ERAType != typeof(Autodetect))
            {
                if (m_ERA != null && m_ERA.GetType() != ERAType)
                {
                    (m_ERA as Device_Communicable).ShutDown();
                }

                if (m_ERA == null || m_ERA.GetType() != ERAType)
                {
                    // The ready event fires only when CreateDevice yields an IERA, and it passes a
                    // copy of the properties and the observables.
                    m_ERA = CreateDevice(ERAType) as IERA;
                    if (m_ERA != null)
                    {
                        m_DeviceInstanceReadyDelegate.Fire(this, new DeviceInstanceReadyEventArgs(m_InstanceUID, GetPropertiesCopy(), GetDeviceObservables()));
                    }
                }
            }
            return true;
        }
    }
}
