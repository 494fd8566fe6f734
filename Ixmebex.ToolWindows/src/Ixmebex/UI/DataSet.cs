/*
 * One and Two are 0 and 1, the indexes of the two-element data set array.
 */
namespace Ixmebex.UI
{
    // The possible data sets
    public enum DataSet
    {
        Unknown = -1,
        One,
        Two
    }
}
