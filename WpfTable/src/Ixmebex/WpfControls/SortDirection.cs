/*
 * The direction a table column is sorted in.
 */
namespace Ixmebex.WpfControls
{
    public enum SortDirection
    {
        Ascending,
        Descending
    }
}
