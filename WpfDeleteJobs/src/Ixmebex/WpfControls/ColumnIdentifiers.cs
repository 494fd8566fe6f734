/*
 * Holds the string keys by which the delete tool and its table find cells and choose a sort
 * column.
 */
namespace Ixmebex.WpfControls
{
    public class ColumnIdentifiers
	{
        public const string Invalid = "Invalid";        //Last element on the right of most types of table, it is a 'catch all' for overflowing cells
        public const string Select = "Select";
        public const string Name = "Name";
        public const string LastModified = "LastModified";
        public const string Summary = "Summary";
    }
}
