/*
 * Plugin that offers the BWC and RMB guidance drivers and wraps the chosen one in a GuidanceImpl
 * device instance. The wrapper holds at most one IGuidance driver, created by SetDeviceType, and
 * forwards every guidance call to it. Until a driver exists, those calls do nothing and the
 * getters fall back to null, NaN or false. Changing the driver type shuts the old driver down, and
 * the wrapper announces itself as ready once the new one has been created.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

using Ixmebex.DeviceManager.GuidanceInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.Helpers;

namespace Ixmebex
{
    namespace DeviceManager
    {
        [Serializable]
        public class _Guidance : FusionPlugin, IDisposable
        {
            public _Guidance()
            {
                Name = "Guidance";
                // This list is returned whatever flag GetAvailablePluginTypes receives.
                m_AvailablePluginType = new Type[] { typeof(BWC),typeof(RMB)};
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
                return new GuidanceImpl();
            }

            /// <summary>
            /// The requested type isn't used; the driver is chosen later by SetDeviceType.
            /// </summary>
            public override FusionInstance Realize(Type type)
            {
                return new GuidanceImpl();
            }

            /// <summary>
            /// Returns null for a null UID or when construction throws; the exception is logged,
            /// not rethrown.
            /// </summary>
            public override FusionInstance Realize(DeviceUID instanceUID)
            {
                FusionInstance Impl = null; 

                try
                {
                    if (instanceUID != null)
                        Impl = new GuidanceImpl(instanceUID);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex.ToString());
                }

                return Impl;
            }
        }

        [Serializable]
        public class GuidanceImpl : Device,IGuidance
        {
            IGuidance m_guidance = null;

            public GuidanceImpl()
            {
                m_guidance = null;
            }

            public GuidanceImpl(DeviceUID InstanceUID) : base(InstanceUID) { ; }

            /// <summary>
            /// For a BWC driver this is its live current property set, not a copy.
            /// </summary>
            public RMBInterface.GuidanceProperties GetProperties()
            {
                RMBInterface.GuidanceProperties props = null;
                if (m_guidance != null)
                    props = m_guidance.GetProperties();
                return props;
            }

            public void TransmitData(string sData)
            {
                // With no driver the text is dropped silently.
                if (m_guidance != null)
                    m_guidance.TransmitData(sData);
            }

            public void SubscribeTo_Data(BaseSuperDelegate handler)
            {
                if (m_guidance != null)
                    m_guidance.SubscribeTo_Data(handler);
            }

            public void UnSubscribeTo_Data(BaseSuperDelegate handler)
            {
                if (m_guidance != null)
                    m_guidance.UnSubscribeTo_Data(handler);
            }

            public BaseUID DestinationWayPointUID
            {
                get {
                    BaseUID uid = null;
                    if (m_guidance != null)
                        uid = m_guidance.DestinationWayPointUID;
                    return uid;
                }

                set {
                    if (m_guidance != null)
                        m_guidance.DestinationWayPointUID = value;
                }
            }

            public BaseUID OriginWayPointUID
            {
                get 
                {
                    BaseUID uid = null;
                    if (m_guidance != null)
                        uid = m_guidance.OriginWayPointUID;
                    return uid;
                }

                set 
                {
                    if (m_guidance != null)
                        m_guidance.OriginWayPointUID = value;
                }
            }

            public Double ArrivalCircle
            {
                get
                {
                    // NaN stands for no arrival circle, both when no driver exists and when the
                    // driver is BWC.
                    Double value = m_guidance?.ArrivalCircle ?? Double.NaN;
                    return value;
                }

                set
                {
                    if (m_guidance != null)
                        m_guidance.ArrivalCircle = value;
                }
            }

            /// <summary>
            /// Both type checks answer false until a driver is set.
            /// </summary>
            public bool IsRMB() { return m_guidance?.IsRMB() ?? false; }

            public bool IsBWC() { return m_guidance?.IsBWC() ?? false; }


            #region IDevice Members

            public override DeviceProperties Reset()
            {
                return null;
            }

            /// <summary>
            /// With no driver, nothing is applied and false is returned; otherwise the driver's own
            /// result is returned.
            /// </summary>
            public override bool Apply()
            {
                bool bResult = false;
                if (m_guidance != null)
                    bResult = m_guidance.Apply();

                return bResult;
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
                return new GuidanceDeviceUID(UIDType.Ixmebex);
            }

            /// <summary>
            /// Properties passed to the wrapper itself are ignored.
            /// </summary>
            public override void SetProperties(DeviceProperties deviceProperties)
            {
            }

            protected override Type GetDeviceType() 
            {
                Type type = null;
                if (m_guidance != null)
                    type = m_guidance.GetType();
                return type;
            }
            #endregion

            /// <summary>
            /// Records the associated UID, or clears it when given null, before handing over to the
            /// base class. It returns true in both cases.
            /// </summary>
            public override bool AssociateDevice(IDevice deviceToAssociate)
            {
                bool assigned = false;

                if (deviceToAssociate != null)
                {
                    m_AssociatedDeviceUID = deviceToAssociate.UID;
                    assigned = true;
                }
                else
                {
                    m_AssociatedDeviceUID = null;
                    assigned = true;
                }

                base.AssociateDevice(deviceToAssociate);

                return assigned;
            }

            public override bool SetDeviceType(Type type)
            {
                // An Autodetect request changes nothing and still returns true.
                if (type != typeof(Autodetect))
                {
                    if ((m_guidance != null) && (m_guidance.GetType() != type))
                    {
                        // The hard cast throws InvalidCastException if the driver isn't a
                        // Device_Communicable. An existing driver of another type is shut down
                        // here.
                        Device_Communicable dev = (Device_Communicable)(m_guidance); //We need the base capability of a device that supportsthis setcion
                        dev.ShutDown();
                    }

                    //Select the correct device if it has changed
                    if ((m_guidance == null) || (m_guidance.GetType() != type))
                    {
                        // This hard cast throws if the created object isn't an IGuidance. A null
                        // result leaves no driver and fires no ready event.
                        m_guidance = (IGuidance)CreateDevice(type);
                        // The ready event carries this wrapper's instance UID, a copy of its
                        // properties and its observables.
                        if (m_guidance != null)
                            m_DeviceInstanceReadyDelegate.Fire(this, new DeviceInstanceReadyEventArgs(m_InstanceUID, GetPropertiesCopy(), GetDeviceObservables()));
                    }
                }

                return true;
            }

        }
    }
}
