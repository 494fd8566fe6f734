/*
 * Chooses whether the link health shown is a beacon's or a transceiver's.
 */
namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Enum used to determine what type of link health info to show.
    /// </summary>
    public enum LinkStatusType
    {
        Beacon,
        Transceiver
    }
}
