/*
 * Registers the system-status plug-in under its display name, advertises SystemStatus as its only
 * device type, and builds a new SystemStatusImpl wrapper on every Realize call.
 */
using System;
using Ixmebex;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;

namespace Ixmebex.Devices
{
    [Serializable]
    public class _SystemStatus : FusionPlugin, IDisposable
    {
        public _SystemStatus()
        {
            this.Name = "System Status";
            m_AvailablePluginType = new System.Type[] { typeof(SystemStatus) };
        }


        void IDisposable.Dispose()
        {
            
        }

        /// <summary>
        /// The flag is ignored, and the same single-type array is always returned.
        /// </summary>
        public override Type[] GetAvailablePluginTypes(bool bReturnAllPluginType = false)
        {
            return m_AvailablePluginType;
        }
        public override FusionInstance Realize()
        {
            return new SystemStatusImpl();
        }
        /// <summary>
        /// The requested type is ignored.
        /// </summary>
        public override FusionInstance Realize(Type type)
        {
            return new SystemStatusImpl();
        }
        /// <summary>
        /// A null UID gives null, and so does an exception from the constructor, which is logged
        /// first.
        /// </summary>
        public override FusionInstance Realize(DeviceUID instanceUID)
        {
            FusionInstance sut = null;
            try
            {
                if (instanceUID != null)
                {
                    sut = new SystemStatusImpl(instanceUID);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex.ToString());
            }
            return sut;
        }
    }
}
