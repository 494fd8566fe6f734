/*
 * Registers the inertial navigation plugin, named "INS", whose only device type is Lodestar.
 * AvailableDeviceTypes describes Lodestar with a display name and one port label. Every Realize
 * overload produces a Ixmebex.INS.INSImpl, and the overload taking a UID returns null when that
 * UID is null.
 */
using System;
using System.Collections.Generic;

using Ixmebex;
using Ixmebex.DeviceManager;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Generic.DataTypes;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Devices
{
    [Serializable]
    public class _INS : FusionPlugin, IDisposable
    {
        #region Constructors
        public _INS()
            : base()
        {
            Name = "INS";
            // Only Lodestar can be offered, so GetAvailablePluginTypes returns a one-element
            // array.
            m_AvailablePluginType = new Type[] {typeof(Lodestar)};
        }

        #endregion

        #region IDisposable

        void IDisposable.Dispose()
        {
            
        }

        #endregion

        #region FusionPlugin
        public override List<FusionPluginInformation> AvailableDeviceTypes()
        {
            List<FusionPluginInformation> pluginList = new List<FusionPluginInformation>();
            // A single entry with the display name "Lodestar" and one port labelled "Lodestar
            // Port".
            pluginList.Add(new FusionPluginInformation(typeof(Lodestar), String.Format("{0}", "Lodestar"), new List<string> { "Lodestar Port" }, false));            
            return pluginList;
        }

        public override System.Type[] GetAvailablePluginTypes(bool bReturnAllPluginType = false )
        {
            return(m_AvailablePluginType);
        }


        /// <summary>
        /// Will create an INS autodetect with invalid UID.
        /// </summary>
        /// <returns></returns>
        public override FusionInstance Realize()
        {
            return new Ixmebex.INS.INSImpl();
        }

        /// <summary>
        /// Will create an INS of type "type", with invalid UID.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override FusionInstance Realize(Type type)
        {
            // The type argument is not used, and an INSImpl is returned whatever type is asked
            // for.
            return new Ixmebex.INS.INSImpl();
        }

        /// <summary>
        /// Wil return an INS with specific aboveUID
        /// </summary>
        /// <param name="InstanceUID"></param>
        /// <returns></returns>
        public override FusionInstance Realize(DeviceUID InstanceUID)
        {
            // Returns null when InstanceUID is null or when construction throws, and the exception
            // is logged.
            FusionInstance instance = null;

            try
            {
                if (InstanceUID != null)
                {
                    instance = new Ixmebex.INS.INSImpl(InstanceUID);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e.ToString());
            }

            return instance;
        }
        #endregion
    }
}
