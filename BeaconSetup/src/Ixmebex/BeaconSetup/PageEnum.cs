/*
 * Names the add-beacon wizard's pages. None is the answer of a page that has no follower yet, and
 * Finish the answer of the last page once it is complete.
 */
namespace Ixmebex.BeaconSetup
{
    public enum PageEnum
    {
        None,
        SelectBeaconType,
        SelectBeaconAddress,
        Finish
    }
}
