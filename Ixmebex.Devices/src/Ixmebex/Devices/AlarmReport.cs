/*
 * Factory for the alarm-report device. It lists NMEA_AlarmReport as the only type it can create
 * and hands out AlarmReportImpl wrappers, whose inner device is chosen later through their
 * SetDeviceType.
 */
using System;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Observations;
using Ixmebex.UID;
using ICommsDevice = Ixmebex.Communication.ICommunicationDevice;

namespace Ixmebex.Devices
{
    [Serializable()]
    public class AlarmReport : FusionPlugin, IDisposable
    {
        /// <summary>
        /// IDisposable required function
        /// </summary>
        /// <returns></returns>
        void IDisposable.Dispose()
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public AlarmReport()
        {
            Name = "NMEA_AlarmReport";
            // The type list is built once here. GetAvailablePluginTypes returns this same array
            // whatever its flag, so a caller that edits the array changes it for this plugin.
            m_AvailablePluginType = new Type[] { typeof(NMEA_AlarmReport) };
        }

        /// <summary>
        /// Returns the device types that this plugin can create
        /// </summary>
        /// <returns>Array of available plugin types</returns>
        public override Type[] GetAvailablePluginTypes(bool bReturnAllPluginType = false)
        {
            return m_AvailablePluginType;
        }

        /// <summary>
        /// Returns an instance for this plugin with an automatically generated DeviceUID
        /// </summary>
        /// <returns>A fusion instance of this FusionPlugin</returns>
        public override FusionInstance Realize()
        {
            return new AlarmReportImpl();
        }

        /// <summary>
        /// Returns an instance for this plugin for the type passed.
        /// </summary>
        /// <param name="type">Type of device to return an instance for.</param>
        /// <returns>A fusion instance of this FusionPlugin</returns>
        public override FusionInstance Realize(Type type)
        {
            // The requested type is ignored. Every call returns a new AlarmReportImpl with no
            // inner device yet.
            return new AlarmReportImpl();
        }

        /// <summary>
        /// Returns an instance for this plugin using the UID passed.
        /// </summary>
        /// <param name="instanceUID">The device Id cooresponding to the instance of this ImplementationPlugin we want</param>
        /// <returns>A fusion instance of this FusionPlugin</returns>
        public override FusionInstance Realize(DeviceUID instanceUID)
        {
            // Returns null when instanceUID is null or when construction throws. The exception is
            // logged, so callers must check the result for null.
            FusionInstance newDevice = null;

            try
            {
                // Argument validation
                if (instanceUID != null)
                {
                    // Create new alarm report instance
                    newDevice = new AlarmReportImpl(instanceUID);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e.ToString());
            }

            return newDevice;
        }
    }
}
