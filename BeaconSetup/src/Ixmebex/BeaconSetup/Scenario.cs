/*
 * Tells whether one beacon or several are tracked; Translator maps it to DM_BeaconScenario.
 */
namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Beacon operating scenario
    /// </summary>
    public enum Scenario
    {
        SingleBeaconTracking = 0,
        MultipleBeaconTracking = 1,
    }
}
