namespace DeviceInterfaces.Discovery
{
    using Ixmebex.Acoustics.Interfaces;

    using System.Collections.Generic;

    using Ixmebex.DeviceInterfaces;
    using Ixmebex.DeviceManager.BeaconInterface;
    using Ixmebex.DeviceManager.TransceiverInterface;

    /// <summary>
    /// Describes the functionality of the BeaconAssignment's Discovery presenter.
    /// </summary>
    public interface IDiscoveryPresenter : IPresenter<IDiscoveryPresenter, IDiscoveryView>
    {
        /// <summary>
        /// Can we obtain 3D information on the beacon's position?
        /// </summary>
        bool CanProvideBeaconPositionInformation { get; }

        /// <summary>
        /// Currently selected transceiver to use for communications.
        /// </summary>
        ITransceiver CurrentTransceiver { get; set; }

        /// <summary>
        /// Currently selected frequency band to use for communications.
        /// </summary>
        SignalType CurrentSignalType { get; set; }

        /// <summary>
        /// The current beacon type being discovered (this is used to apply the correct operating profile).
        /// </summary>
        global::DeviceManager.Interface.DeviceTypeInformation CurrentBeaconType { get; set; }

        /// <summary>
        /// Attempt to discover beacons reachable with the transceiver/frequency band configured.
        /// </summary>
        /// <returns>Returns true if the operation was successful, else false.</returns>
        bool DiscoverBeacons();

        /// <summary>
        /// Cancel the requested discover operation.
        /// </summary>
        void CancelCurrentOperation();

        /// <summary>
        /// Request an action/identification is made on one or more discovered beacons.
        /// </summary>
        /// <param name="listOfHandles">List of one or more beacon handles to identify.</param>
        void IdentifyBeacons(List<long> listOfHandles);

        /// <summary>
        /// Request one or more discovered beacons are imported into iTools.
        /// </summary>
        /// <param name="listOfHandles">Collection of one or more beacon handles to import.</param>
        /// <returns>Returns true if the operation to import is successful, else false.</returns>
        bool ImportBeacons(List<long> listOfHandles);

        /// <summary>
        /// Clear collection of previously imported/discovered beacons.
        /// </summary>
        void ClearDiscoveredBeacons();

        /// <summary>
        /// Provides the maximum operating range of the transceivers and beacons in two-way range time (seconds).
        /// </summary>
        double GetOperatingRangeTwoWayRangeTimeSeconds();

        /// <summary>
        /// Provides the enumerator to the transceiver combobox.
        /// </summary>
        /// <param name="sender">The transceiver combobox itself.</param>
        /// <returns>The list of object its content.</returns>
        List<object> TransceiverComboBox_ContentEnumerator(object sender);

        /// <summary>
        /// Provides the enumerator to the frequency band combobox.
        /// </summary>
        /// <param name="sender">The frequency band combobox itself.</param>
        /// <returns>The list of object its content.</returns>
        List<object> FrequencyBandComboBox_ContentEnumerator(object sender);

        /// <summary>
        /// Provides the enumerator to the beacon type combobox.
        /// </summary>
        /// <param name="sender">The beacon type combobox itself.</param>
        /// <returns>The list of object its content.</returns>
        List<object> BeaconTypeComboBox_ContentEnumerator(object sender);
    }
}
