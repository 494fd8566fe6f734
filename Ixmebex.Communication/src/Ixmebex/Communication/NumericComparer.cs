/*
 * Adapts StringLogicalComparer to the non-generic IComparer that Array.Sort accepts;
 * Serialport.GetPortNames uses it to order port numbers.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Collections;

    public class NumericComparer : IComparer
    {
        public NumericComparer()
        {
        }

        #region IComparer Members

        public int Compare(object x, object y)
        {
            if ((x is String) && y is String)
            {
                return StringLogicalComparer.Compare((String)x, (String)y);
            }
            else
            {
                // For any pair that is not two strings, x is reported as the smaller.
                return -1;
            }
        }

        #endregion
    }
}
