namespace DeviceInterfaces.Discovery
{
    using System.Collections.Generic;

    using Ixmebex.DeviceInterfaces;
    using Ixmebex.DeviceManager.TransceiverInterface;

    /// <summary>
    /// Describes the functionality of the BeaconAssignment's Discovery view.
    /// </summary>
    public interface IDiscoveryView : IView<IDiscoveryView, IDiscoveryPresenter>
    {
        /// <summary>
        /// Force an update of a collection of beacons.
        /// </summary>
        /// <param name="listOfBeacons">List of currently reachable beacons.</param>
        void UpdateBeacons(List<DiscoveredBeacon> listOfBeacons);

        /// <summary>
        /// Show an asynchronous message box to the user.
        /// </summary>
        /// <param name="sMessage">Message to show.</param>
        /// <param name="bShowOKCancel">Should show OK, Cancel buttons.</param>
        /// <returns>Return true if the user selects OK, otherwise false.</returns>
        bool ShowMessageAsync(string sMessage, bool bShowOKCancel);

        /// <summary>
        /// Show a synchronous message box to the user.
        /// </summary>
        /// <param name="sMessage">Message to show.</param>
        /// <param name="bShowOKCancel">Should show OK, Cancel buttons.</param>
        /// <returns>Return true if the user selects OK, otherwise false.</returns>
        bool ShowMessageSync(string sMessage, bool bShowOKCancel);
    }
}
