/*
 * Registers the sound velocity plugin. It offers SoundSpeed as its one available type and creates
 * SVImpl wrappers, either unbound or bound to an instance UID, which build the SoundSpeed device
 * itself once their type is set.
 */
using System;
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.DepthInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Ixmebex
{
    /// <summary>
    /// Represents sound speed plugin
    /// </summary>
    [global::System.Serializable]
    public class _SoundSpeed : FusionPlugin, ISoundSpeed
    {
        /// <summary>
        ///  Initializes a new instance of the <see cref="_SoundSpeed"/> class.
        /// </summary>
        public _SoundSpeed()
        {
            Name = "SoundVelocity";
            m_AvailablePluginType = new System.Type[] { typeof(SoundSpeed) };
        }

        /// <summary>
        /// Gets available plugin types.
        /// </summary>
        /// <returns>Plugin types</returns>
        public override Type[] GetAvailablePluginTypes(bool bReturnAllPluginType = false)
        {
            // Returns that single-type array whatever bReturnAllPluginType is.
            return m_AvailablePluginType;
        }

        /// <summary>
        /// Realizes a new SV device implementation.
        /// </summary>
        /// <returns></returns>
        public override FusionInstance Realize()
        {
            // Produces a wrapper with no inner device yet; SetDeviceType must be called before it
            // forwards anything.
            return new SVImpl();
        }

        /// <summary>
        /// Realizes the SV device implementation
        /// </summary>
        /// <param name="type">Plugin type.</param>
        /// <returns>null</returns>
        public override FusionInstance Realize(Type type)
        {
            // No instance is created for a requested type; callers always get null and must use
            // another overload.
            return null;
        }

        /// <summary>
        /// Realizes the SV Device implementation by using the specified instanceUID.
        /// </summary>
        /// <param name="InstanceUID">The instanceUID.</param>
        /// <returns>SV depth sensor device</returns>
        public override FusionInstance Realize(DeviceUID InstanceUID)
        {
            // Stays null when the UID is null or when construction throws; the exception is only
            // logged through WindowsEvent.Log.
            FusionInstance Device = null;
            try
            {
                if (InstanceUID != null)
                {
                    Device = new SVImpl(InstanceUID);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.ToString());
            }

            return Device;
        }
    }
}
