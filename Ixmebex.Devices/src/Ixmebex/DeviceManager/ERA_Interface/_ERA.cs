/*
 * Plugin entry point that offers ERA as its only available type and creates ERAImpl instances
 * through its Realize overloads. These overloads ignore the Type argument, and the type list
 * ignores the all-types flag.
 */
using Ixmebex.Communication;
using Ixmebex.Helpers;
using Ixmebex.UID;
using System;
using Ixmebex.Time;



namespace Ixmebex.DeviceManager.ERA_Interface
{
    [Serializable]
    public class _ERA : FusionPlugin, IDisposable
    {
        public _ERA()
            : base()
        {
            Name = "ERA";
            m_AvailablePluginType = new Type[] { typeof(ERA) };
        }

        void IDisposable.Dispose()
        {
        }

        public override Type[] GetAvailablePluginTypes(bool bReturnAllPluginType = false)
        {
            return m_AvailablePluginType;
        }

        public override FusionInstance Realize()
        {
            var ret = new ERAImpl();

            return ret;
        }

        public override FusionInstance Realize(Type type)
        {
            var ret = new ERAImpl();

            return ret;
        }

        /// <summary>
        /// Returns null for a null UID, or when construction throws, in which case the exception
        /// text is logged through WindowsEvent.Log.
        /// </summary>
        public override FusionInstance Realize(DeviceUID InstanceUID)
        {
            FusionInstance ret = null;
            try
            {
                if (InstanceUID != null)
                {
                    ret = new ERAImpl(InstanceUID);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.ToString());
            }

            return ret;
        }
    }
}
