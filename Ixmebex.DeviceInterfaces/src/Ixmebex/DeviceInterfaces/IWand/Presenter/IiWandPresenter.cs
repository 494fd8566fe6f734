namespace Ixmebex.DeviceInterfaces.IWand.Presenter
{
    using System.Collections.Generic;

    using Ixmebex.DeviceInterfaces.IWand;

    using Jalderen.DeviceInterfaces.IWand.Data;

    /// <summary>
    /// iWand module presenter interface.
    /// </summary>
    public interface IiWandPresenter : IPresenter<IiWandPresenter, IiWandView>
    {
        /// <summary>
        /// Attempt to connect the currently selected serial port, via the dongle.
        /// </summary>
        void Connect();

        /// <summary>
        /// Attempts to disconnect from the currently connected dongle.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Gets or sets the communications port selected to be used to talk to the dongle.
        /// </summary>
        string CommunicationsPort { get; set; }

        /// <summary>
        /// Attempts to retrieve details of the beacons paired with the dongle.
        /// </summary>
        void Retrieve();

        /// <summary>
        /// Retrieve details of the beacons from previously preserved information.
        /// </summary>
        /// <param name="sFilename">Name of the file containing the preserved data.</param>
        void RetrieveFromFile(string sFilename);

        /// <summary>
        /// Import the beacon details into iTools.
        /// </summary>
        /// <param name="importBeacons">Details of iWand's paired beacons.</param>
        void Import(IEnumerable<iWandBeaconPropertyContainer> importBeacons);

        /// <summary>
        /// Sort the beacon by the date added to iWand, with the most recently added at the top of the list.
        /// </summary>
        void SortByDate();

        /// <summary>
        /// Gets or sets the current selected beacon type (SMART, High Shock, Universal etc...).
        /// </summary>
        global::DeviceManager.Interface.DeviceTypeInformation CurrentBeaconType { get; set; }

        /// <summary>
        /// Import the beacon.
        /// </summary>
        /// <param name="handlesToSelectedBeaconsToBeImported">Gets the selecteds beacons to be 
        /// imported.</param>
        void Import(List<long> handlesToSelectedBeaconsToBeImported);

        /// <summary>
        /// Provides the enumerator to the port combobox.
        /// </summary>
        /// <param name="sender">The port combobox itself.</param>
        /// <returns>The list of object its content.</returns>
        List<object> PortComboBox_ContentEnumerator(object sender);

        /// <summary>
        /// Provides the enumerator to the beacon type combobox.
        /// </summary>
        /// <param name="sender">The beacon type combobox itself.</param>
        /// <returns>The list of object its content.</returns>
        List<object> BeaconTypeComboBox_ContentEnumerator(object sender);
    }
}
