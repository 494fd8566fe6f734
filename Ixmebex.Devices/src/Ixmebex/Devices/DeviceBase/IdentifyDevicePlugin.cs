/*
 * Plugin descriptor that advertises IdentifyDevice as its only plugin type and builds
 * IdentifyDeviceImpl instances on request. The parameterless and Type-based Realize overloads
 * always return a fresh default instance and ignore the type argument, while the UID-based
 * overload binds the new instance to the given UID. Disposal does nothing.
 */
using System;
using Ixmebex.Helpers;
using Ixmebex.UID;
namespace Ixmebex.Devices.DeviceBase
{
    [Serializable]
    public class IdentifyDevicePlugin : FusionPlugin, IDisposable
    {
        #region constructs & destructor

        public IdentifyDevicePlugin()
        {
            Name = "IdentifyDevice";
            m_AvailablePluginType = new Type[] { typeof(IdentifyDevice) };
        }

        void IDisposable.Dispose()
        {
        }
        #endregion //constructs & destructor

        #region FusionInfo Overrides


        public override Type[] GetAvailablePluginTypes(bool bReturnAllPluginType = false)
        {
            return m_AvailablePluginType;
        }

        public override FusionInstance Realize()
        {
            return new IdentifyDeviceImpl();
        }

        public override FusionInstance Realize(Type type)
        {
            return new IdentifyDeviceImpl();
        }

        public override FusionInstance Realize(DeviceUID InstanceUID)
        {
            // Returns null when the UID is null or the constructor throws; the exception goes to
            // the Windows event log rather than to the caller.
            FusionInstance fusIstance = null;
            try
            {
                if (InstanceUID != null)
                {
                    fusIstance = new IdentifyDeviceImpl(InstanceUID);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.ToString());
            }
            return fusIstance;
        }

        #endregion //FusionInfo Overrides

    }
}
