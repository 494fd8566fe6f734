/*
 * Adds the start and end constructor to Range. Both ends are inclusive, so Range(2, 5) selects
 * indices 2 to 5, a slice of four elements with unit stride.
 */
namespace CenterSpace.NMath.Core
{
    public partial class Range
    {
        public Range(int nStart, int nEnd) : base(nStart, nEnd - nStart + 1)
        {
        }
    }
}
