/*
 * Whether a header column is the one the table is sorted on. A new or cleared column is None,
 * which is the same as Unsorted: clicking it makes it the Primary column.
 */
namespace Ixmebex.WpfControls
{
    public enum SortType
    {
        None,
        Unsorted = None,
        Primary
    }
}
