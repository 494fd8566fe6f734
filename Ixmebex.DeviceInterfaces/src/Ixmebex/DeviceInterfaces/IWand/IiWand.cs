using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.DeviceInterfaces.IWand
{
    /// <summary>
    /// Represents the methods and properties of an iWand device.
    /// </summary>
    public interface IiWand
    {
        /// <summary>
        /// Imports the data.
        /// </summary>
        void Import();

        /// <summary>
        /// Imports the data from file.
        /// </summary>
        /// <param name="sFileName">Name of the file.</param>
        void ImportFromFile(string sFileName);

        /// <summary>
        /// Exports the data.
        /// </summary>
        void Export();

        /// <summary>
        /// Subscribe to the connection state of the iWand device.
        /// </summary>
        /// <param name="DeviceAlarmHandler">The device alarm handler.</param>
        /// <param name="nMaxNotifyRate">The maximum notify rate.</param>
        void SubScribeTo_ConnectionState(BaseSuperDelegate DeviceAlarmHandler, long nMaxNotifyRate);

        /// <summary>
        /// Unsubscribe from the connection state of the iWand device.
        /// </summary>
        /// <param name="DeviceAlarmHandler">The device alarm handler.</param>
        void UnSubscribeTo_ConnectionState(BaseSuperDelegate DeviceAlarmHandler);

        /// <summary>
        /// Subscribe to data-import events from the iWand device.
        /// </summary>
        /// <param name="DeviceAlarmHandler">The device alarm handler.</param>
        /// <param name="nMaxNotifyRate">The maximum notify rate.</param>
        void SubscribeTo_DataImport(BaseSuperDelegate DeviceAlarmHandler, long nMaxNotifyRate);

        /// <summary>
        /// Unsubscribe from data-import events from the iWand device.
        /// </summary>
        /// <param name="DeviceAlarmHandler">The device alarm handler.</param>
        void UnSubscribeTo_DataImport(BaseSuperDelegate DeviceAlarmHandler);
    }

    /// <summary>
    /// Represents the import method for the iWand device
    /// </summary>
    public enum eWandImportType
    {
        /// <summary>
        /// Import device configuration data from binary file
        /// </summary>
        File,

        /// <summary>
        /// Import device configuration data via a serial channel
        /// </summary>
        Serial
    }
}
