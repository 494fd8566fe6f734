/*
 * Registers ScoutAHRS as the only device type of the "Scout" plugin and creates ScoutImpl
 * instances for the host.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.SCOUT;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Ixmebex
{
    [Serializable]
    public class _Scout : Ixmebex.FusionPlugin, IDisposable
    {
        public _Scout()
        {
            Name = "Scout";

            // The same single-type array is returned by GetAvailablePluginTypes whatever its flag
            // says.
            m_AvailablePluginType = new Type[] { typeof(ScoutAHRS) };
        }

        #region IDisposable Implementation

        void IDisposable.Dispose()
        {
        }

        #endregion IDisposable Implementation

        #region Plugin Methods

        public override List<FusionPluginInformation> AvailableDeviceTypes()
        {
            // One entry describes the device with its display name and its single port, "Internal
            // HPR Port".
            return new List<FusionPluginInformation>()
            {
                new FusionPluginInformation(typeof(ScoutAHRS), String.Format("Scout Internal HPR"), new List<string>() { "Internal HPR Port" }, false)
            };
        }

        public override Type[] GetAvailablePluginTypes(bool bReturnAllPluginType = false)
        {
            return m_AvailablePluginType;
        }

        public override FusionInstance Realize()
        {
            return new ScoutImpl();
        }

        public override FusionInstance Realize(Type type)
        {
            // The requested type is not consulted; a ScoutImpl is always returned.
            return new ScoutImpl();
        }

        /// <summary>
        /// Returns null when InstanceUID is null or when construction throws, in which case the
        /// exception is logged.
        /// </summary>
        public override FusionInstance Realize(DeviceUID InstanceUID)
        {
            FusionInstance iter = null;
            try
            {
                if (InstanceUID != null)
                {
                    iter = new ScoutImpl(InstanceUID);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.ToString());
            }
            return iter;
        }

        #endregion Plugin Methods
    }
}
