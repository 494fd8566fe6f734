/*
 * Beacon transducer kind; Translator maps it to the DeviceManager enum, sending non-Omni values as
 * Directional.
 */
namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Beacon transducer type
    /// </summary>
    public enum TransducerType
    {
        Omni = 0,
        Directional = 1,
    }
}
