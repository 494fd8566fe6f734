/*
 * Orders rows ascending by their stored RowIndex, putting a sorted table back in its original row
 * order.
 */
using System.Collections.Generic;

namespace Ixmebex.WpfControls
{
    public class RowIndexSorter : IComparer<DataRowState>
    {
        public int Compare(DataRowState rowA, DataRowState rowB) 
        {
            int rowIndexA = rowA.RowIndex;
            int rowIndexB = rowB.RowIndex;
            if (rowIndexA != rowIndexB)
            {
                return rowIndexA < rowIndexB ? -1 : 1;
            }
            return 0;
        }
    }
}
