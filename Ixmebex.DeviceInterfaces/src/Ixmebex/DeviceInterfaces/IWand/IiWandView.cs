namespace Ixmebex.DeviceInterfaces.IWand
{
    using System.Collections.Generic;
    using Ixmebex.DeviceInterfaces.IWand.Presenter;
    using Jalderen.DeviceInterfaces.IWand.Data;

    /// <summary>
    /// iWand module view interface.
    /// </summary>
    public interface IiWandView : IView<IiWandView, IiWandPresenter>
    {
        /// <summary>
        /// Populates a list of serial ports on the user interface.
        /// </summary>
        /// <param name="portList">List of string port names.</param>
        void PopulateAvailableSerialPorts(object[] portList);

        /// <summary>
        /// Update the contents of the imported beacons group-box.
        /// </summary>
        /// <param name="importedBeacons">Collection of beacons imported through the device.</param>
        void PopulateImportedBeacons(IEnumerable<iWandBeaconPropertyContainer> importedBeacons);

        /// <summary>
        /// Update general device information based on the device's current state.
        /// </summary>
        /// <param name="eIWandState">The current state of the device and presenter.</param>
        void SetWandState(IWand.Enumerates.iWandState eIWandState);

        /// <summary>
        /// Shows a warning to the user. This is used occurs when the device has configuration issues.
        /// </summary>
        /// <param name="sMessage">Message to show to the user.</param>
        /// <param name="bOkCancel">Show OK and Cancel buttons when set to true.</param>
        /// <returns>Return true if the user clicked the OK button.</returns>
        bool DisplayConfigurationWarnings(string sMessage, bool bOkCancel);

        /// <summary>
        /// Update the progress bar on the configuration dialogue.
        /// </summary>
        /// <param name="dPercentComplete">Percentage of the progress that the bar should reflect.</param>
        void UpdateProgressBar(double dPercentComplete);
    }
}
