/*
 * How many rows of a table are selected, or ticked in a checkbox column, as shown by the tristate
 * box in the column header.
 */
namespace Ixmebex.WpfControls
{
    public enum SelectionState
    {
        None,
        AtLeastOne,
        All
    }
}
