/*
 * How a column's cells are compared when the table is sorted on it, as given by the SortContentAs
 * attribute of the header definition. AlphaNumeric, the default, is sorted as numbers when every
 * cell of the column is numeric.
 */
namespace Ixmebex.WpfControls
{
    public enum SortContentAs
    {
        AlphaNumeric,
        AlphaOnly,
        NumericOnly,
        Double,
        DateTime,
        CommPortFormat
    }
}
