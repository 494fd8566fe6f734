/*
 * Lists a view's four expand and collapse states: two settled, two in transition.
 */
namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Holds the expand and collapse states of a view
    /// </summary>
    public enum ExpandCollapseState
    {
        Expanded,
        Collapsed,
        Expanding,
        Collapsing
    }
}
