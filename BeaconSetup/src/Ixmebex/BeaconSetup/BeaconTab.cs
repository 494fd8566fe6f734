/*
 * Numbers the dialog's tabs from zero; TotalTabs comes last, so its value, seven, is the tab
 * count.
 */
namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Holds the list of tab indexes for this dialog
    /// </summary>
    public enum BeaconTab
    {
        Main,
        Tracking,
        HardwareStatus,
        Advanced,
        SensorsConfig,
        AdditionalStatus,
        SensorData,
        TotalTabs
    }
}
